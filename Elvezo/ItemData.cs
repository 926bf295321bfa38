using UnityEngine;

namespace Elvezo
{
	/// <summary>
	/// ITEMデータクラス
	/// </summary>
	public class ItemData
	{
		/// <summary>
		/// アイテムパラメータ
		/// </summary>
		public ItemParameter param;

		/// <summary>
		/// アイテムタイプ
		/// </summary>
		public ITEM_TYPE type;

		/// <summary>
		/// パラメータクリア
		/// </summary>
		public void Clear()
		{
			// Resets only some fields; physicalDefense, magicDefense, the up/max values,
			// resistances, slot arrays, buffs and sublimation data keep their previous values.
			type = ITEM_TYPE.NONE;
			
			param.name = null;
			param.description = null;
			param.model = null;
			param.releaseFlg = null;
			param.skillId = 0;
			param.id = 0;
			param.element = ELEMENT.NONE;
			param.sellPrice = 0;
			param.buyPrice = 0;
			param.physicalAttack = 0;
			param.magicAttack = 0;
		}

		/// <summary>
		/// アクセサリーか？
		/// </summary>
		public bool IsAccessory
		{
			// An item counts as an accessory only by its type field, so SlotNum returns zero for
			// every other type even when slotTypes is filled.
			get { return type == ITEM_TYPE.ACCESSORY; }
		}

		/// <summary>
		/// ダミーストーンか？
		/// </summary>
		public bool IsMateria
		{
			// Despite the property name, this is true only for DUMMYSTONE items.
			get { return type == ITEM_TYPE.DUMMYSTONE; }
		}

		/// <summary>
		/// 料理か？
		/// </summary>
		public bool IsCooking
		{
			get { return type == ITEM_TYPE.COOKING; }
		}

		/// <summary>
		/// 装着可能なスロット数
		/// </summary>
		public int SlotNum
		{
			get
			{
				// Non-accessories report no slots without touching param.slotTypes, which may be
				// null for them.
				if(!IsAccessory)
				{
					return 0;
				}

				int num = 0;
				// Counts every filled slot wherever it sits in the array, so a gap in the middle
				// would not end the count.
				for(int i = 0; i < param.slotTypes.Length; ++i)
				{
					if(param.slotTypes[i] != SLOT_TYPE.SLOT_TYPE_NONE)
					{
						++num;
					}
				}

				return num;
			}
		}
	}

	/// <summary>
	/// アイテムパラメータ
	/// </summary>
	public struct ItemParameter
	{
		/// <summary>
		/// 装備対象
		/// </summary>
		[System.Flags]
		public enum EQUIP_CHARACTER
		{
			CLEAR			= 0,
			PLAYER			= 2,	//無殿
			ELVEZO			= 4,	//刹那
			TSUKUSHI		= 8,	//紬
			YOMI			= 16,	//ヨミ
			KISHIL			= 32,	//キシロ
			SION			= 64,	//紫苑
			GRIMREAPER		= 128,	//グリム
		};

		/// <summary>
		/// 名前
		/// </summary>
		public string name;
		/// <summary>
		/// 説明
		/// </summary>
		public string description;
		/// <summary>
		/// モデル
		/// </summary>
		public string model;
		/// <summary>
		/// 取得状態
		/// </summary>
		public string releaseFlg;
		/// <summary>
		/// ITEMID
		/// </summary>
		public int id;
		/// <summary>
		/// ITEMのスキルのリソースID
		/// </summary>
		public int skillId;
		/// <summary>
		/// 売却値段
		/// </summary>
		public int sellPrice;
		/// <summary>
		/// 購入値段
		/// </summary>
		public int buyPrice;
		/// <summary>
		/// 装備キャラ（武器専用）
		/// </summary>
		public EQUIP_CHARACTER equipCharacter;
		/// <summary>
		/// 属性（武器専用）
		/// </summary>
		public ELEMENT element;
		/// <summary>
		/// 物理補正値（武器専用）
		/// </summary>
		public short physicalAttack;
		/// <summary>
		/// 物理防御補正値（武器専用）
		/// </summary>
		public short physicalDefense;
		/// <summary>
		/// 魔法補正値（武器専用）
		/// </summary>
		public short magicAttack;
		/// <summary>
		/// 魔法防御補正値（武器専用）
		/// </summary>
		public short magicDefense;
		/// <summary>
		/// 最大強化値（武器専用）
		/// </summary>
		public short maxWeaponLevel;
		/// <summary>
		/// 上昇物理補正値（武器専用）
		/// </summary>
		public short upPhysicalAttack;
		/// <summary>
		/// 上昇物理防御補正値（武器専用）
		/// </summary>
		public short upPhysicalDefense;
		/// <summary>
		/// 上昇魔法補正値（武器専用）
		/// </summary>
		public short upMagicAttack;
		/// <summary>
		/// 上昇魔法防御補正値（武器専用）
		/// </summary>
		public short upMagicDefense;
		/// <summary>
		/// 最大物理補正値（武器専用）
		/// </summary>
		public short maxPhysicalAttack;
		/// <summary>
		/// 最大物理防御補正値（武器専用）
		/// </summary>
		public short maxPhysicalDefense;
		/// <summary>
		/// 最大魔法補正値（武器専用）
		/// </summary>
		public short maxMagicAttack;
		/// <summary>
		/// 最大魔法防御補正値（武器専用）
		/// </summary>
		public short maxMagicDefense;
		/// <summary>
		/// 炎耐性（武器専用）
		/// </summary>
		public short fireRegist;
		/// <summary>
		/// 水耐性（武器専用）
		/// </summary>
		public short waterRegist;
		/// <summary>
		/// 聖耐性（武器専用）
		/// </summary>
		public short holyRegist;
		/// <summary>
		/// 闇耐性（武器専用）
		/// </summary>
		public short darkRegist;
		/// <summary>
		/// 時静耐性（武器専用）
		/// </summary>
		public short chronoRegist;
		/// <summary>
		/// 昇華ID　配列（アクセサリ専用）
		/// </summary>
		public int[] sublimationId;
		/// <summary>
		/// アクセのスロット配列（アクセサリ専用）
		/// </summary>
		public SLOT_TYPE[] slotTypes;
		/// <summary>
		/// コマンドで使用するアイテムのスロットタイプ（ダミーストーン専用）
		/// </summary>
		public SLOT_TYPE slotType;
		/// <summary>
		/// 付加を行うバフ効果（アクセ、ヌーレン、ダミーストーン専用）
		/// </summary>
		public BUFF_TYPE buffType;
		/// <summary>
		/// 付加を行うバフ効果２（ダミーストーン専用）
		/// </summary>
		public BUFF_TYPE buffType2;
		/// <summary>
		/// 付加を行うバフ効果３（ダミーストーン専用）
		/// </summary>
		public BUFF_TYPE buffType3;
		/// <summary>
		/// 必要なレベル（ダミーストーン専用）
		/// </summary>
		public short needLevel;
		/// <summary>
		/// 修得力（アクセサリ専用）
		/// </summary>
		public short strength;
		/// <summary>
		/// バフの補正値（アクセ、ヌーレン、ダミーストーン専用）
		/// </summary>
		public short value;
		/// <summary>
		/// 補正値２（ダミーストーン専用）
		/// </summary>
		public short value2;
		/// <summary>
		/// 補正値３（ダミーストーン専用）
		/// </summary>
		public short value3;
		/// <summary>
		/// 必要な昇華量の減衰率（ダミーストーン専用）
		/// </summary>
		public float attenuationRate;
		/// <summary>
		/// ランダムにバフ効果がつくかのパーセント（ダミーストーン専用）
		/// </summary>
		public float randValue;
		/// <summary>
		/// 昇華ポイント消費有
		///   0：消費無
		///   1：消費有
		/// </summary>
		public bool canSublimation;
		/// <summary>
		/// 昇華後の名前
		/// </summary>
		public string sublimationName;
		/// <summary>
		/// 昇華後の説明
		/// </summary>
		public string sublimationDescription;

		/// <summary>
		/// マーシャルアイテムデータセット
		/// </summary>
		/// <param name="_itemParam"></param>
		public void Set(MarshalItem _itemParam)
		{
			// Only the common fields are copied; name, description and model are left as they
			// were.
			releaseFlg = _itemParam.releaseFlg;
			id = _itemParam.id;
			skillId = _itemParam.skillId;
			sellPrice = _itemParam.sellPrice;
			buyPrice = _itemParam.buyPrice;
		}

		/// <summary>
		/// マーシャル武器データセット
		/// </summary>
		/// <param name="_weaponParam"></param>
		public void Set(MarshalWeaponItem _weaponParam)
		{
			releaseFlg = _weaponParam.releaseFlg;
			model = _weaponParam.model;
			id = _weaponParam.id;
			skillId = _weaponParam.skillId;
			// The character id becomes a single flag bit: id 1 gives PLAYER (2), id 3 gives
			// TSUKUSHI (8); id 0 gives 1, which matches no named flag.
			equipCharacter = (EQUIP_CHARACTER)(1 << _weaponParam.equipCharId);
			sellPrice = _weaponParam.sellPrice;
			buyPrice = _weaponParam.buyPrice;
			// The raw element number is cast straight to ELEMENT with no range check.
			element = (ELEMENT)_weaponParam.element;
			physicalAttack = _weaponParam.physicalAtk;
			magicAttack = _weaponParam.magicAtk;
			physicalDefense = _weaponParam.physicalDef;
			magicDefense = _weaponParam.magicDef;
			upPhysicalAttack = _weaponParam.upPhysicalAtk;
			upMagicAttack = _weaponParam.upMagicAtk;
			upPhysicalDefense = _weaponParam.upPhysicalDef;
			upMagicDefense = _weaponParam.upMagicDef;
			maxPhysicalAttack = _weaponParam.maxPhysicalAtk;
			maxMagicAttack = _weaponParam.maxMagicAtk;
			maxPhysicalDefense = _weaponParam.maxPhysicalDef;
			maxMagicDefense = _weaponParam.maxMagicDef;
			fireRegist = _weaponParam.fireResist;
			waterRegist = _weaponParam.waterResist;
			holyRegist = _weaponParam.holyResist;
			darkRegist = _weaponParam.darkResist;
			chronoRegist = _weaponParam.chronoResist;
			buffType = (BUFF_TYPE)_weaponParam.buffType;
			value = _weaponParam.value;
		}

		/// <summary>
		/// マーシャルアクセサリアイテムデータセット
		/// </summary>
		/// <param name="_accessoryParam"></param>
		public void Set(MarshalAccessoryItem _accessoryParam)
		{
			releaseFlg = _accessoryParam.releaseFlg;
			id = _accessoryParam.id;
			skillId = _accessoryParam.skillId;
			sellPrice = _accessoryParam.sellPrice;
			buyPrice = _accessoryParam.buyPrice;
			// Always allocates a new three-entry array, replacing any array set earlier.
			sublimationId = new int[3];
			strength = _accessoryParam.strength;
			sublimationId[0] = _accessoryParam.sublimationType1;
			sublimationId[1] = _accessoryParam.sublimationType2;
			sublimationId[2] = _accessoryParam.sublimationType3;
			buffType = (BUFF_TYPE)_accessoryParam.buffType;
			value = _accessoryParam.value;

			//スロットのセット
			slotTypes = new SLOT_TYPE[4];

			// One write index is shared by all three loops, so slots fill in the order multi,
			// command, passive.
			int slotIndex = 0;

			//アクセのスロットに必要な情報
			//マルチ
			for(int i = 0; i < _accessoryParam.multiSlotNum; ++i)
			{
				// Each loop stops once four slots are used; for example 3 multi, 2 command and 1
				// passive gives three MULTI and one COMMAND, and the rest are dropped.
				if(slotIndex >= 4)
				{
					break;
				}

				// Any entries not reached keep the default enum value of the new array.
				slotTypes[slotIndex] = SLOT_TYPE.SLOT_TYPE_MULTI;
				++slotIndex;
			}

			//コマンド
			for(int i = 0; i < _accessoryParam.commandSlotNum; ++i)
			{
				if(slotIndex >= 4)
				{
					break;
				}

				slotTypes[slotIndex] = SLOT_TYPE.SLOT_TYPE_COMMAND;
				++slotIndex;
			}

			//パッシブ
			for(int i = 0; i < _accessoryParam.passiveSlotNum; ++i)
			{
				if(slotIndex >= 4)
				{
					break;
				}

				slotTypes[slotIndex] = SLOT_TYPE.SLOT_TYPE_PASSIVE;
				++slotIndex;
			}
		}

		/// <summary>
		/// マーシャルダミーストーンデータセット
		/// </summary>
		/// <param name="_materiaParam"></param>
		public void Set(MarshalMateria _materiaParam)
		{
			releaseFlg = _materiaParam.releaseFlg;
			id = _materiaParam.id;
			skillId = _materiaParam.skillId;
			sellPrice = _materiaParam.sellPrice;
			// Same single-bit mapping as for weapons: the equip character id is turned into one
			// EQUIP_CHARACTER flag.
			equipCharacter = (EQUIP_CHARACTER)(1 << _materiaParam.equipCharId);
			slotType = (SLOT_TYPE)_materiaParam.type;
			// Dummy stones carry a single sublimation id, unlike the three for accessories.
			sublimationId = new int[1];
			sublimationId[0] = _materiaParam.sublimationType;
			needLevel = _materiaParam.needLv;
			buffType = (BUFF_TYPE)_materiaParam.buffType;
			buffType2 = (BUFF_TYPE)_materiaParam.buffType2;
			buffType3 = (BUFF_TYPE)_materiaParam.buffType3;
			value = _materiaParam.value;
			value2 = _materiaParam.value2;
			value3 = _materiaParam.value3;
			attenuationRate = _materiaParam.attenuationRate;
			randValue = _materiaParam.randValue;
			canSublimation = _materiaParam.canSublimation;
		}

		/// <summary>
		/// マーシャル強化アイテムデータセット
		/// </summary>
		/// <param name="_intensifyParam"></param>
		public void Set(MarshalIntensifyItem _intensifyParam)
		{
			// skillId is not set here, so an intensify item keeps whatever skillId the record
			// already had.
			releaseFlg = _intensifyParam.releaseFlg;
			id = _intensifyParam.id;
			sellPrice = _intensifyParam.sellPrice;
			buyPrice = _intensifyParam.buyPrice;
			upPhysicalAttack = _intensifyParam.upPhysicalAtk;
			upMagicAttack = _intensifyParam.upMagicAtk;
			upPhysicalDefense = _intensifyParam.upPhysicalDef;
			upMagicDefense = _intensifyParam.upMagicDef;
		}
	}

	/// <summary>
	/// ITEM_TYPE拡張メソッド
	/// </summary>
	public static class ITEM_TYPEExt
	{
		/// <summary>
		/// 日本語に変換する
		/// </summary>
		/// <param name="_type"></param>
		/// <returns></returns>
		public static string ToJapanese(this ITEM_TYPE _type)
		{
			// Types without a case return an empty string, never null.
			string message = string.Empty;
			switch (_type)
			{
				case ITEM_TYPE.CONSUM:
					// The return value of the lookup is ignored; message holds whatever the out
					// parameter receives.
					ParameterManager.GetUIMessageData("ITEM01", out message);
					break;
				case ITEM_TYPE.MATERIAL:
					ParameterManager.GetUIMessageData("ITEM02", out message);
					break;
				case ITEM_TYPE.EVENT:
					ParameterManager.GetUIMessageData("ITEM03", out message);
					break;
			}
			return message;
		}

		/// <summary>
		/// 名称を返す
		/// </summary>
		/// <param name="_type"></param>
		/// <returns></returns>
		public static string ToMessage(this ITEM_TYPE _type)
		{
			// Only CONSUM, MATERIAL and EVENT have help text; other types return an empty string.
			string message = string.Empty;
			switch (_type)
			{
				case ITEM_TYPE.CONSUM:
					ParameterManager.GetUIMessageData("HELP09", out message);
					break;
				case ITEM_TYPE.MATERIAL:
					ParameterManager.GetUIMessageData("HELP12", out message);
					break;
				case ITEM_TYPE.EVENT:
					ParameterManager.GetUIMessageData("HELP10", out message);
					break;
			}
			return message;
		}

		/// <summary>
		/// タイプがアイテムでないと返す
		/// </summary>
		/// <param name="_type"></param>
		/// <returns></returns>
		public static string ToNotContent(this ITEM_TYPE _type)
		{
			// Gives the "none of this type" message for the three listed types; other types return
			// an empty string.
			string message = string.Empty;
			switch (_type)
			{
				case ITEM_TYPE.CONSUM:
					ParameterManager.GetUIMessageData("ITEM05", out message);
					break;
				case ITEM_TYPE.MATERIAL:
					ParameterManager.GetUIMessageData("ITEM06", out message);
					break;
				case ITEM_TYPE.EVENT:
					ParameterManager.GetUIMessageData("ITEM07", out message);
					break;
			}
			return message;
		}
	}
}
