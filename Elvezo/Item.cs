/*
 * Keeps the player's inventory as a fixed pool of HaveItemInfo records split between a held list
 * and a free list, both owned by SaveDataManager. AddHaveItem takes records from the free list and
 * RemoveHaveItem gives them back, so ItemManager.Initialize must refill the pool before anything
 * is added. Category queries rescan the held list on every call, checking each record's catalog
 * data from ParameterManager against type tests such as IsWeapon or EnableUseBattle.
 * UpdateSortItemList keeps a saved, ordered array of unique ids in step with what is currently
 * held.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Elvezo
{
	/// <summary>
	/// 所持アイテム
	/// </summary>
	public class HaveItemInfo
	{
		/// <summary>
		/// Pooled inventory record. The ten-slot values array holds sublimation ids, and slots 0 to
		/// 3 are also read and written by the Up* stat properties.
		/// </summary>
		public HaveItemInfo()
		{
			values = new int[10];
		}

		/// <summary>
		/// Resets every field except uniqueId, so a record can be reused from the pool. AddHaveItem
		/// calls this before assigning a new itemId.
		/// </summary>
		public void Initialize()
		{
			haveNum = 0;
			itemId = 0;

			for(int i=0;i<10;i++)
			{
				values[i] = 0;
			}
			isNew = false;
			itemName = string.Empty;
		}

		public int UpPhysicalAttack
		{
			get { return values[0]; }
			set { values[0] = value; }
		}
		public int UpPhysicalDefense
		{
			get { return values[1]; }
			set { values[1] = value; }
		}
		public int UpMagicAttack
		{
			get { return values[2]; }
			set { values[2] = value; }
		}
		public int UpMagicDefense
		{
			get { return values[3]; }
			set { values[3] = value; }
		}

		/// <summary>
		/// Out-of-range indexes return 0, the same value as an empty slot, so callers such as
		/// HasSublimation treat them alike.
		/// </summary>
		public int SublimationId(int index)
		{
			if(index < 0 || 10 <= index)
			{
				return 0;
			}
			return values[index];
		}

		/// <summary>
		/// Writes id into the first slot holding zero or less. For example, with slots [4,7,0,...]
		/// the id goes to slot 2. When all ten slots are positive, the id is dropped without
		/// notice.
		/// </summary>
		public void Sublimate(int id)
		{
			for(int i=0;i<10;i++)
			{
				if(values[i] <= 0)
				{
					Sublimate(i,id);
					return;
				}
			}
		}

		/// <summary>
		/// Filling the last slot (index 9) unlocks the limit-sublimation trophy, whether the write
		/// came from the free-slot search or a direct call.
		/// </summary>
		public void Sublimate(int index, int id)
		{
			if(index < 0 || 10 <= index)
			{
				return;
			}
			values[index] = id;

			if(index == 10-1)
			{
				TrophyManager.Unlock(TrophyManager.TROPHY_ID.TROPHY_LIMIT_SUBLIMATE);
			}
		}

		/// <summary>
		/// Counts only positive slots, so zero or negative entries count as empty.
		/// </summary>
		public short GetSublimationCount()
		{
			short count = 0;
			for(int i=0;i<10;i++)
			{
				if(0 < values[i]) count ++;
			}
			return count;
		}

		/// <summary>
		/// The count is built from this record's positive slots, plus the ids in any result entries
		/// whose uniqueItemId matches this record's uniqueId, plus nextSublimationId. The list
		/// starts as null and the result of each SafeAdd call is assigned back to it.
		/// </summary>
		public short GetSublimationTypeCount(List<BattleResultData.SublimationData> sublimationTypeList, short nextSublimationId)
		{
			List<int> typeList = null;
			for(int i=0;i<10;i++)
			{
				if(0 < values[i])
				{
					typeList = typeList.SafeAdd(values[i]);
				}
			}

			for(int i=0;i<sublimationTypeList.Count;i++)
			{
				if(sublimationTypeList[i].uniqueItemId == uniqueId)
				{
					for(int j=0;j<sublimationTypeList[i].list.Count;j++)
					{
						typeList = typeList.SafeAdd(sublimationTypeList[i].list[j]);
					}
				}
			}

			typeList = typeList.SafeAdd(nextSublimationId);

			return (short)typeList.Count;
		}

		/// <summary>
		/// Counts exact matches. Passing 0 counts the slots that hold exactly zero.
		/// </summary>
		public short GetSublimationCount(int sublimationId)
		{
			short count = 0;
			for(int i=0;i<10;i++)
			{
				if(sublimationId == values[i]) count ++;
			}
			return count;
		}

		/// <summary>
		/// Looks up each filled slot's catalog entry and compares its type as an int. Slots whose
		/// lookup fails are skipped rather than treated as a mismatch.
		/// </summary>
		public bool HasSublimation(SUBLIMATION_TYPE type)
		{
			for(int i=0;i<10;i++)
			{
				// 昇華なし.
				if(SublimationId(i) == 0)
				{
					continue;
				}

				SublimationData data;
				if(ParameterManager.GetSublimationData(SublimationId(i), out data))
				{
					if((int)type == (int)data.type) return true;
				}
			}
			return false;
		}

		/// <summary>
		/// itemId 0 marks a free record. It returns false with a default ItemData without querying
		/// the catalog.
		/// </summary>
		public bool GetItemData(out ItemData itemData)
		{
			if(this.itemId == 0)
			{
				itemData = new ItemData();
				return false;
			}

			return ParameterManager.GetItemData(this.itemId, out itemData);
		}

		/// <summary>
		/// A non-empty itemName overrides the catalog name. The result is empty when the record is
		/// free or the catalog lookup fails.
		/// </summary>
		public string GetItemName()
		{
			if(itemName.IsNullOrEmpty() == false) return itemName;
			ItemData itemData;
			if(GetItemData(out itemData))
			{
				return itemData.param.name;
			}
			return string.Empty;
		}

		public bool IsStayingItem()
		{
			// Both comparison ids are converted from string keys through Common.ItemIdToIndex on
			// every call.
			if(this.itemId == Common.ItemIdToIndex("ITEM_CNS_014") || this.itemId == Common.ItemIdToIndex("ITEM_CNS_015"))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Index into SaveDataManager.GetHaveItemInfo() plus one. GetItemInfoFromUniqueId reads
		/// element uniqueId-1, and this class never assigns the field.
		/// </summary>
		public short uniqueId;
		public ushort haveNum;
		public int itemId;
		public int[] values;
		public string itemName;
		public bool isNew;
	}

	/// <summary>
	/// Static inventory operations over SaveDataManager's lists. Only GetFreeItemInfo is an
	/// instance method, which is why AddHaveItem fetches the singleton instance.
	/// </summary>
	public sealed class ItemManager : SingletonMonoBehaviour<ItemManager>
	{

		/// <summary>
		/// フィールド用所持アイテム
		/// </summary>
		/// <value>The have field item list.</value>
		public static List<HaveItemInfo> HaveFieldItemList
		{
			// Builds a new list on every read. The records themselves are shared, so editing one
			// changes the saved inventory.
			get
			{
				List<HaveItemInfo> result = new List<HaveItemInfo>(128);
				List<HaveItemInfo> array = SaveDataManager.GetHaveItemList();

				for (int i=0; i<array.Count; i++)
				{
					if(array[i].itemId == 0) continue;

					ItemData itemData;
					if (ParameterManager.GetItemData(array[i].itemId, out itemData))
					{
						if (EnableUseField(ref itemData))
						{
							result.Add(array[i]);
						}
					}
				}
				return result;
			}
		}

		/// <summary>
		/// 戦闘用所持アイテム
		/// </summary>
		/// <value>The have battle item list.</value>
		public static List<HaveItemInfo> HaveBattleItemList
		{
			// Same scan as the field list, but filtered with EnableUseBattle, which applies no
			// item-type check.
			get
			{
				List<HaveItemInfo> result = new List<HaveItemInfo>(128);
				List<HaveItemInfo> array = SaveDataManager.GetHaveItemList();

				for (int i=0; i<array.Count; i++)
				{
					if(array[i].itemId == 0) continue;

					ItemData itemData;
					if (ParameterManager.GetItemData(array[i].itemId, out itemData))
					{
						if (EnableUseBattle(ref itemData))
						{
							result.Add(array[i]);
						}
					}
				}
				return result;
			}
		}

		/// <summary>
		///戦闘用アイテム所持
		/// </summary>
		/// <value><c>true</c> if have battle item; otherwise, <c>false</c>.</value>
		public static bool HaveBattleItem
		{
			// Stops at the first battle-usable record instead of building a list, so it is cheaper
			// than testing HaveBattleItemList.Count.
			get
			{
				List<HaveItemInfo> array = SaveDataManager.GetHaveItemList();

				for (int i=0; i<array.Count; i++)
				{
					if(array[i].itemId == 0) continue;

					ItemData itemData;
					if (ParameterManager.GetItemData(array[i].itemId, out itemData))
					{
						if (EnableUseBattle(ref itemData))
						{
							return true;
						}
					}
				}

				return false;
			}
		}

		/// <summary>
		/// フィールドと戦闘両方の所持アイテム
		/// </summary>
		/// <value>The have field and battle item list.</value>
		public static List<HaveItemInfo> HaveFieldAndBattleItemList
		{
			// Keeps consumable or cooking items usable in either place. Because of the type
			// filter, a battle-only item of another type is left out.
			get
			{
				List<HaveItemInfo> result = new List<HaveItemInfo>(128);
				List<HaveItemInfo> array = SaveDataManager.GetHaveItemList();

				for (int i=0; i<array.Count; i++)
				{
					if(array[i].itemId == 0) continue;

					ItemData itemData;
					if (ParameterManager.GetItemData(array[i].itemId, out itemData))
					{
						//消費アイテムのみ.
						if(itemData.type != ITEM_TYPE.CONSUM && itemData.type != ITEM_TYPE.COOKING) continue;

						if (EnableUseField(ref itemData) || EnableUseBattle(ref itemData))
						{
							result.Add(array[i]);
						}
					}
				}
				return result;
			}
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public static void Initialize()
		{
			// Clearing both lists before refilling stops a record from appearing twice. The loop
			// expects GetHaveItemInfo to hold at least 4096 records.
			List<HaveItemInfo> haveList = SaveDataManager.GetHaveItemList();
			haveList.Clear();

			List<HaveItemInfo> freeList = SaveDataManager.GetFreeItemList();
			freeList.Clear();

			HaveItemInfo[] haveItems = SaveDataManager.GetHaveItemInfo();
			for (int i=0; i<4096; i++)
			{
				haveItems[i].Initialize();
				freeList.Add(haveItems[i]);
			}
		}

		/// <summary>
		/// Returns 0 both for items never obtained and for items whose record has been released.
		/// </summary>
		public static ushort GetHaveItemNum(int itemId)
		{
			HaveItemInfo info = GetItemInfo(itemId);
			if(info == null) return 0;

			return info.haveNum;
		}

		/// <summary>
		/// Checks against the catalog's itemMaxPossession, not the 99 clamp that AddHaveItem
		/// applies. For example, holding 95 and adding 5 gives 100, which returns false when the
		/// maximum is 99.
		/// </summary>
		public static bool IsAddItem(int itemId, ushort addNum)
		{
			ushort haveNum = GetHaveItemNum(itemId);

			haveNum += addNum;

			if(haveNum <= ParameterManager.GetGlobalData().itemMaxPossession) return true;

			return false;
		}

		/// <summary>
		/// 所持アイテム情報を所得.
		/// </summary>
		/// <param name="itemId">Item identifier.</param>
		public static HaveItemInfo GetItemInfo(int itemId)
		{
			// Linear search of the held list that returns the first match. Stackable items have
			// one record each, while weapons and stones can have several, and only the first is
			// returned.
			List<HaveItemInfo> array = SaveDataManager.GetHaveItemList();

			for (int i = 0; i < array.Count; i++)
			{
				if (array[i].itemId == itemId)
				{
					return array[i];
				}
			}

			return null;
		}

		/// <summary>
		/// Returns null when the free list is empty or holds no record with itemId 0, which makes
		/// AddHaveItem fail or stop early.
		/// </summary>
		private HaveItemInfo GetFreeItemInfo()
		{
			List<HaveItemInfo> array = SaveDataManager.GetFreeItemList();

			for (int i = 0; i < array.Count; i++)
			{
				if (array[i].itemId == 0)
				{
					return array[i];
				}
			}

			return null;
		}

		/// <summary>
		/// アイテムを加算する.
		/// </summary>
		/// <param name="itemId">アイテムＩＤ</param>
		/// <param name="addNum">加算個数</param>
		public static HaveItemInfo AddHaveItem(int itemId, ushort addNum)
		{
			// Returns null for ids missing from the catalog. For non-stacking types it returns the
			// last record added, and for stackable types the single shared record.
			ItemManager instance = SingletonMonoBehaviour<ItemManager>.Instance;

			//アイテム情報を所得.
			ItemData itemData;
			if(ParameterManager.GetItemData(itemId, out itemData) == false) return null;

			HaveItemInfo haveItem = null;

			//武器orマテリア.
			if(itemData.type == ITEM_TYPE.DUMMYSTONE || itemData.type == ITEM_TYPE.WEAPON)
			{
				// Weapons and this stone type never stack. Each unit takes its own pooled record
				// with haveNum 1, so one call with addNum 3 uses three records. When the pool runs
				// out, the loop stops and the units already added stay.
				for(ushort i = 0; i < addNum; i++)
				{
					// GetFreeItemInfo is searched again for each unit, because the record taken on
					// the previous pass has already been moved to the held list.
					HaveItemInfo info = instance.GetFreeItemInfo();
					if(info == null) break;
					info.Initialize();
					info.itemId = itemId;
					info.haveNum = 1;

					//新しく取得.
					info.isNew |= SaveDataManager.AddNewItem(itemId);

					haveItem = info;

					//遊び状態からリストに取る.
					SaveDataManager.GetFreeItemList().Remove(haveItem);
					//所持リストに加える.
					SaveDataManager.GetHaveItemList().Add(haveItem);
				}
			}
			else
			{
				//アイテムの所持数情報を所得.
				haveItem = GetItemInfo(itemId);

				//まだ取得したことがなければ
				if (haveItem == null)
				{
					//遊んでいるIDを所得する.
					haveItem = instance.GetFreeItemInfo();

					if (haveItem != null)
					{
						haveItem.Initialize();
						haveItem.itemId = itemId;

						{
							haveItem.isNew |= SaveDataManager.AddNewItem(itemId);

							//遊び状態からリストに取る.
							SaveDataManager.GetFreeItemList().Remove(haveItem);
							//所持リストに加える.
							SaveDataManager.GetHaveItemList().Add(haveItem);
							//スクロールポジションを戻す.
							BattleUiSaveCursor.ResetItemScroolPosition();
						}
					}
					else
					{
						// Pool exhausted. Nothing is changed and no count is added.
						return null;
					}
				}

				// Extra units are discarded: holding 90 and adding 20 gives 110, which the clamp
				// brings down to 99.
				haveItem.haveNum += addNum;

				haveItem.haveNum = (ushort)Mathf.Clamp(haveItem.haveNum, 0, 99);
			}
			return haveItem;
		}

		/// <summary>
		/// 所持しているアイテムを減算する.
		/// </summary>
		/// <param name="itemId">アイテムＩＤ.</param>
		/// <param name="removeNum">減算個数.</param>
		public static void RemoveHaveItem(int itemId, ushort removeNum)
		{
			//アイテム情報を所得.
			ItemData item;
			// Ids missing from the catalog are ignored even if a held record exists for them.
			if(ParameterManager.GetItemData(itemId, out item) == false) return;

			HaveItemInfo haveItem;
			//アイテムの所持数情報を所得.
			haveItem = GetItemInfo(itemId);

			//所持していないのにどうやって減らすねん.
			if (haveItem == null || haveItem.haveNum <= 0) return;

			//比較がおかしな場合.
			if (haveItem.haveNum < removeNum)
			{
				haveItem.haveNum = 0;
			}
			else
			{
				haveItem.haveNum -= removeNum;
			}

			// At zero the record is released. Setting itemId to 0 lets GetFreeItemInfo find it
			// again, and its other fields stay as they are until AddHaveItem calls Initialize.
			if (haveItem.haveNum <= 0)
			{
				//遊んでいるIDに戻す.
				haveItem.itemId = 0;
				//遊び状態にリストに戻す.
				SaveDataManager.GetFreeItemList().Add(haveItem);
				//所持リストからきれいに消す.
				SaveDataManager.GetHaveItemList().Remove(haveItem);
				//スクロールポジションを戻す.
				BattleUiSaveCursor.ResetItemScroolPosition();
			}
		}

		/// <summary>
		/// Looks the record up by slot instead of by item id. removeNum is not read: the whole
		/// record is set to zero and released.
		/// </summary>
		public static void RemoveHaveInfoItem(int uniqueId, ushort removeNum)
		{
			HaveItemInfo haveItem = GetItemInfoFromUniqueId((short)uniqueId);

			//所持していないのにどうやって減らすねん.
			if (haveItem == null || haveItem.haveNum <= 0) return;

			haveItem.haveNum = 0;

			if (haveItem.haveNum <= 0)
			{
				//遊んでいるIDに戻す.
				haveItem.itemId = 0;
				//遊び状態にリストに戻す.
				SaveDataManager.GetFreeItemList().Add(haveItem);
				//所持リストからきれいに消す.
				SaveDataManager.GetHaveItemList().Remove(haveItem);
				//スクロールポジションを戻す.
				BattleUiSaveCursor.ResetItemScroolPosition();
			}
		}
		
		/// <summary>
		/// このキャラが持っている武器を所得
		/// </summary>
		/// <returns>The weapon.</returns>
		/// <param name="charaId">Chara identifier.</param>
		public static List<HaveItemInfo> HaveWeapon(int charaId)
		{
			// Relies on IsWeapon's type check and equip mask, so only weapons that charaId can
			// equip are returned.
			List<HaveItemInfo> result = new List<HaveItemInfo>(128);
			List<HaveItemInfo> array = SaveDataManager.GetHaveItemList();
			
			for (int i=0; i<array.Count; i++)
			{
				ItemData itemData;
				if (ParameterManager.GetItemData(array[i].itemId, out itemData))
				{
					if (IsWeapon(charaId, itemData))
					{
						result.Add(array[i]);
					}
				}
			}
			
			return result;
		}

		/// <summary>
		/// アクセサリーをもっているか.
		/// </summary>
		public static List<HaveItemInfo> HaveAccessory()
		{
			// Keeps every accessory, with no per-character check.
			List<HaveItemInfo> result = new List<HaveItemInfo>(128);
			List<HaveItemInfo> array = SaveDataManager.GetHaveItemList();
			
			for (int i=0; i<array.Count; i++)
			{
				ItemData itemData;
				if (ParameterManager.GetItemData(array[i].itemId, out itemData))
				{
					if (IsAccessory(itemData))
					{
						result.Add(array[i]);
					}
				}
			}
			
			return result;
		}

		/// <summary>
		/// マテリアをもっているか.
		/// </summary>
		public static List<HaveItemInfo> HaveMateria()
		{
			// Passing -1 to IsMateria skips the equip-mask test, so all records of the stone type
			// are returned.
			List<HaveItemInfo> result = new List<HaveItemInfo>(128);
			List<HaveItemInfo> array = SaveDataManager.GetHaveItemList();
			
			for (int i=0; i<array.Count; i++)
			{
				ItemData itemData;
				if (ParameterManager.GetItemData(array[i].itemId, out itemData))
				{
					if (IsMateria(-1, itemData))
					{
						result.Add(array[i]);
					}
				}
			}
			
			return result;
		}

		/// <summary>
		/// 装備してないマテリアを所得する.
		/// </summary>
		public static List<HaveItemInfo> NotEquipmentMateria()
		{
			// Rescans every character's materia slots for each held stone. A stone equipped by any
			// character is left out, matched by uniqueId against uniqueItemID.
			List<HaveItemInfo> allMateria = HaveMateria();

			List<HaveItemInfo> haveMateria = new List<HaveItemInfo>();

			for(int i=0; i<allMateria.Count; i++)
			{
				bool isEquipment = false;
				for (int j = 0; j < ParameterManager.CharacterParameter.Count; j++)
				{
					CharacterParameter charaParam = ParameterManager.CharacterParameter[j];
					for(int k=0; k<charaParam.Materia.materiaSlot.Length; k++)
					{
						if(allMateria[i].uniqueId == charaParam.Materia.materiaSlot[k].uniqueItemID)
						{
							isEquipment = true;
							break;
						}
					}
					if(isEquipment)
					{
						break;
					}
				}
				if(isEquipment) continue;
				haveMateria.Add (allMateria[i]);
			}
			return haveMateria;
		}

		/// <summary>
		/// 素材をもっているか.
		/// </summary>
		public static List<HaveItemInfo> HaveMaterial()
		{
			// Plain type filter over the held list.
			List<HaveItemInfo> result = new List<HaveItemInfo>(128);
			List<HaveItemInfo> array = SaveDataManager.GetHaveItemList();
			
			for (int i=0; i<array.Count; i++)
			{
				ItemData itemData;
				if (ParameterManager.GetItemData(array[i].itemId, out itemData))
				{
					if (IsMaterial(itemData))
					{
						result.Add(array[i]);
					}
				}
			}
			
			return result;
		}

		/// <summary>
		/// イベントをもっているか.
		/// </summary>
		public static List<HaveItemInfo> HaveEvent()
		{
			// Plain type filter over the held list.
			List<HaveItemInfo> result = new List<HaveItemInfo>(128);
			List<HaveItemInfo> array = SaveDataManager.GetHaveItemList();
			
			for (int i=0; i<array.Count; i++)
			{
				ItemData itemData;
				if (ParameterManager.GetItemData(array[i].itemId, out itemData))
				{
					if (IsEvent(itemData))
					{
						result.Add(array[i]);
					}
				}
			}
			
			return result;
		}

		public static List<HaveItemInfo> HaveIntensify()
		{
			// Plain type filter over the held list.
			List<HaveItemInfo> result = new List<HaveItemInfo>(128);
			List<HaveItemInfo> array = SaveDataManager.GetHaveItemList();

			for (int i = 0; i < array.Count; i++)
			{
				ItemData itemData;
				if (ParameterManager.GetItemData(array[i].itemId, out itemData))
				{
					if (IsIntensify(itemData))
					{
						result.Add(array[i]);
					}
				}
			}

			return result;
		}

		/// <summary>
		/// フィールドで使用可能かどうか.
		/// </summary>
		/// <returns><c>true</c>, if use field was enabled, <c>false</c> otherwise.</returns>
		/// <param name="itemData">このアイテムのパラメータ</param>
		public static bool EnableUseField(ref ItemData itemData)
		{
			// Only consumable or cooking items whose skill has usedPlace 1 or 3 qualify. A value
			// of 1 passes both this check and EnableUseBattle.
			if(itemData.type != ITEM_TYPE.CONSUM && itemData.type != ITEM_TYPE.COOKING) return false;

			SkillData skill;
			if(ParameterManager.GetSkillData(itemData.param.skillId, out skill) == false) return false;

			return (skill.usedPlace == 1 || skill.usedPlace == 3);
		}

		/// <summary>
		/// 戦闘で使用可能かどうか.
		/// </summary>
		/// <returns><c>true</c>, if use battle was enabled, <c>false</c> otherwise.</returns>
		/// <param name="itemData">このアイテムのパラメータ</param>
		public static bool EnableUseBattle(ref ItemData itemData)
		{
			SkillData skill;
			// No item-type check here, so any item whose skill has usedPlace 1 or 2 qualifies.
			if(ParameterManager.GetSkillData(itemData.param.skillId, out skill) == false) return false;

			return (skill.usedPlace == 1 || skill.usedPlace == 2);
		}

		/// <summary>
		/// マテリア調査で全て調べられるようになるかどうか.
		/// </summary>
		public static bool IsDetectiveAll(ref ItemData itemData)
		{
			SkillData skill;
			// Items without a catalog skill return false.
			if(ParameterManager.GetSkillData(itemData.param.skillId, out skill) == false) return false;

			return(skill.detective == 2);
		}

		/// <summary>
		/// このアイテムが武器かどうか.
		/// </summary>
		/// <returns><c>true</c>, if weapon was ised, <c>false</c> otherwise.</returns>
		/// <param name="charaId">装備者キャラＩＤ</param>
		/// <param name="itemData">このアイテムのパラメータ</param>
		public static bool IsWeapon(int charaId, ItemData itemData)
		{
			if(itemData.type != ITEM_TYPE.WEAPON) return false;

			// equipCharacter is a bit mask indexed by character id. For example, a mask of 5
			// (binary 101) allows characters 0 and 2.
			if(((int)itemData.param.equipCharacter & (1 << charaId)) != 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// アクセサリーかどうか.
		/// </summary>
		/// <returns><c>true</c>, if accessory was ised, <c>false</c> otherwise.</returns>
		/// <param name="itemData">このアイテムのパラメータ</param>
		public static bool IsAccessory(ItemData itemData)
		{
			if(itemData.type != ITEM_TYPE.ACCESSORY) return false;
			return true;
		}

		/// <summary>
		/// マテリアかどうか.
		/// </summary>
		/// <returns><c>true</c>, if materia was ised, <c>false</c> otherwise.</returns>
		/// <param name="charaId">装備者キャラＩＤ</param>
		/// <param name="itemData">このアイテムのパラメータ</param>
		public static bool IsMateria(int charaId, ItemData itemData)
		{
			if(itemData.type != ITEM_TYPE.DUMMYSTONE) return false;
			
			// Passive-slot stones qualify for every character, whatever the mask says.
			if(itemData.param.slotType == SLOT_TYPE.SLOT_TYPE_PASSIVE)
			{
				return true;
			}

			// A charaId of -1 or below accepts every stone. Otherwise the same bit test as
			// IsWeapon applies.
			if(charaId <= -1 || ((int)itemData.param.equipCharacter & (1 << charaId)) != 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// 素材かどうか.
		/// </summary>
		/// <returns><c>true</c>, if material was ised, <c>false</c> otherwise.</returns>
		/// <param name="itemData">このアイテムのパラメータ</param>
		public static bool IsMaterial(ItemData itemData)
		{
			// Plain type test.
			if(itemData.type != ITEM_TYPE.MATERIAL) return false;
			return true;
		}

		/// <summary>
		/// イベントかどうか.
		/// </summary>
		/// <returns><c>true</c>, if event was ised, <c>false</c> otherwise.</returns>
		/// <param name="itemData">このアイテムのパラメータ</param>
		public static bool IsEvent(ItemData itemData)
		{
			// Plain type test.
			if(itemData.type != ITEM_TYPE.EVENT) return false;
			return true;
		}

		public static bool IsIntensify(ItemData _itemData)
		{
			// Plain type test.
			if (_itemData.type != ITEM_TYPE.INTENSIFY) return false;
			return true;
		}

		/// <summary>
		/// uniqueIDからInfomationを手に入れる.
		/// </summary>
		/// <param name="uniqueId">Unique identifier.</param>
		public static HaveItemInfo GetItemInfoFromUniqueId(short uniqueId)
		{
			var array = SaveDataManager.GetHaveItemInfo();

			// Accepts only 1 to 4096: uniqueId 1 maps to element 0 and 4096 maps to element 4095.
			// The returned record may be free, with itemId 0.
			if(uniqueId <= 0 || 4096 < uniqueId) return null;

			return array[uniqueId-1];
		}

		/// <summary>
		/// uniqueIDからアイテム情報を手に入れる.
		/// </summary>
		/// <param name="uniqueId">Unique identifier.</param>
		public static bool GetItemDataFromUniqueId(short uniqueId, out ItemData itemData)
		{
			// Each failure path assigns a default ItemData, because an out parameter must be set
			// before returning.
			if(uniqueId <= 0)
			{
				itemData = new ItemData();
				return false;
			}

			var haveInfo = GetItemInfoFromUniqueId(uniqueId);
			if(haveInfo == null)
			{
				itemData = new ItemData();
				return false;
			}

			if(haveInfo.GetItemData(out itemData) == false)
			{
				itemData = new ItemData();
				return false;
			}

			return true;
		}

		/// <summary>
		/// ソート済み配列を適宜変更する.
		/// </summary>
		public static void UpdateSortItemList(ITEM_TYPE _itemType, int _charaId = -1)
		{
			// The switch covers five types. Any other type leaves haveInfo empty, so every entry
			// of sortList ends as zero.
			var sortList = SaveDataManager.GetSortItemInfo(_itemType, _charaId);
			List<HaveItemInfo> haveInfo = new List<HaveItemInfo>();

			switch(_itemType)
			{
			case ITEM_TYPE.CONSUM:		haveInfo = HaveFieldAndBattleItemList;								break;
			case ITEM_TYPE.ACCESSORY:	haveInfo = HaveAccessory();											break;
			case ITEM_TYPE.MATERIAL:	haveInfo = HaveMaterial();											break;
			case ITEM_TYPE.EVENT:		haveInfo = HaveEvent();												break;
			case ITEM_TYPE.WEAPON:		haveInfo = HaveWeapon(_charaId);									break;
			}

			//後方のソート前の場合は、先頭詰めしながらソート.
			if(sortList[0] == 0)
			{
				int index = 0;
				for(int i = haveInfo.Count-1; i >= 0; i--)
				{
					sortList[index] = haveInfo[i].uniqueId;
					++index;
				}

				//空いた場所を初期値で埋める.
				for(int i = index; i < sortList.Length; i++)
				{
					sortList[i] = 0;
				}
			}
			else
			{
				//現在の配列にて持ち物に応じて要素を削除する.
				for(int i = 0; i < sortList.Length; i++)
				{
					bool findFlag = false;
					for(int sIndex = 0; sIndex < haveInfo.Count; sIndex++)
					{
						if(sortList[i] == haveInfo[sIndex].uniqueId)
						{
							findFlag = true;
							break;
						}
					}

					if(findFlag == false)
					{
						sortList[i] = 0;
					}
				}

				//アイテム数を元に、配列には存在しないアイテム要素を先頭に追加する.
				for(int i = 0; i < haveInfo.Count; i++)
				{
					bool findFlag = false;

					//存在する場合は、後続の処理を行わない.
					for(int sIndex = 0; sIndex < sortList.Length; sIndex++)
					{
						if(haveInfo[i].uniqueId == sortList[sIndex])
						{
							findFlag = true;
							break;
						}
					}

					if(findFlag) continue;

					//次に入る要素の空きを作る.
					for(int sIndex = sortList.Length-1; sIndex >= 0; sIndex--)
					{
						if(sIndex+1 >= sortList.Length) continue;
						if(sortList[sIndex] <= 0) continue;

						sortList[sIndex+1] = sortList[sIndex];
						sortList[sIndex] = 0;
					}

					//リストの先頭にアイテムIDを格納する.
					sortList[0] = haveInfo[i].uniqueId;
				}

				//隙間がなくなるようにソート置換を行う.
				for(int i = 0; i < sortList.Length; i++)
				{
					if(i == 0) continue;
					//配列の先頭がUniqueIDが入ってなかったら、次に入ってるものを先頭にする.
					if(sortList[i-1] == 0)
					{
						//隙間を無視して前に詰める.
						bool bSet = false;
						for(int j = i; j < sortList.Length; j++)
						{
							if(sortList[j] == 0) continue;

							bSet = true;
							sortList[i-1] = sortList[j];
							sortList[j] = 0;
							break;
						}

						if(bSet == false) break;
					}
				}
			}

			// The array is written back through the setter after it has been edited in place.
			SaveDataManager.SetSortItemInfo(_itemType, sortList, _charaId);
		}
	}
}
