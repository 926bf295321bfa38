using System.Collections.Generic;

namespace Elvezo
{
	/// <summary>
	/// スキルデータ
	/// </summary>
	/// <remarks>
	/// A value type: GetSkillData hands out a copy, so an action may override costs and target
	/// of its own copy (ActionInfo.Create) and clear it (ActionInfo.Clear) without touching the
	/// master table.
	/// </remarks>
	public struct SkillData
	{
		/// <summary>
		/// 使用場所（usedPlace）
		/// </summary>
		public enum PLACE
		{
			ALL		= 1,	// フィールド・戦闘
			BATTLE	= 2,	// 戦闘のみ
			FIELD	= 3,	// フィールドのみ
			WEAPON	= 4,	// 武器スキル
		}

		/// <summary>
		/// 消費リソース（ch*_SpendRes*）。0 は消費なし。
		/// </summary>
		public enum RES
		{
			NONE	= 0,
			MP		= 1,
			HP		= 2,
		}

		/// <summary>
		/// 対象（target）。PLAYER と ENEMY は使用者から見た側ではなく、味方パーティと敵の側。
		/// </summary>
		public enum TARGET
		{
			PLAYER					= 1,	// 生存している味方ひとり
			PLAYER_ALL				= 2,	// 生存している味方全体
			ENEMY					= 3,	// 敵ひとり
			ENEMY_ALL				= 4,	// 敵全体
			SELF					= 5,	// 自分
			SELF_AND_RIVAL			= 6,	// 自分と相手ひとり
			SELF_AND_RIVAL_ALL		= 7,	// 自分と相手全体
			FRIEND					= 8,	// 仲間ひとり
			FRIEND_ALL				= 9,	// 仲間全体
			DEAD_PLAYER				= 10,	// 戦闘不能の味方ひとり
			DEAD_PLAYER_ALL			= 11,	// 戦闘不能の味方全体
			LIVE_DEAD_PLAYER		= 12,	// 生死問わず味方ひとり
			LIVE_DEAD_PLAYER_ALL	= 13,	// 生死問わず味方全体
			ALL						= 14,	// 全員
			PLAYER_AND_ENEMY_ALL	= 15,	// 味方と敵の全員
			ITEM_TO_ALL				= 16,	// アイテムを全体化して使う
			ITEM_DOUBLE_UP			= 17,	// アイテムを倍の効果で使う
		}

		/// <summary>
		/// 通常攻撃のスキルID（CharacterParameter.UpdateCommandSkill が割り当てるもの）
		/// </summary>
		private static readonly int[] NORMAL_ATTACK_SKILL_ID = { 30001, 31001, 32001, 33001, 34001, 35001, 36001, 37999 };

		public string name;                     // 名前
		public string description;              // 説明
		public string sound;                    // サウンド（キューシート）
		public int usedCharaId1;                // 使用キャラID1
		public int usedCharaId2;                // 使用キャラID2
		public int usedCharaId3;                // 使用キャラID3
		public int needSkillId1;                // 必要スキルID1
		public int needSkillId2;                // 必要スキルID2
		public int needSkillId3;                // 必要スキルID3
		public int id;                          // ID
		public int elvezoId;                    // 戦技ID
		public int ch1_SpendValue1;             // 消費量1 ch1
		public int ch1_SpendValue2;             // 消費量2 ch1
		public int ch2_SpendValue1;             // 消費量1 ch2
		public int ch2_SpendValue2;             // 消費量2 ch2
		public int ch3_SpendValue1;             // 消費量1 ch3
		public int ch3_SpendValue2;             // 消費量2 ch3
		public short usedPlace;                 // 使用場所（PLACE）
		public short target;                    // 対象（TARGET）
		public short detective;                 // 判定
		public short ch1_SpendRes1;             // 消費リソース1 ch1（RES）
		public short ch1_SpendRes2;             // 消費リソース2 ch1
		public short ch2_SpendRes1;             // 消費リソース1 ch2
		public short ch2_SpendRes2;             // 消費リソース2 ch2
		public short ch3_SpendRes1;             // 消費リソース1 ch3
		public short ch3_SpendRes2;             // 消費リソース2 ch3
		public short ch1_activeInitialValue;    // アクティブ初期値 ch1
		public short ch2_activeInitialValue;    // アクティブ初期値 ch2
		public short ch3_activeInitialValue;    // アクティブ初期値 ch3
		public short ch1_elvezoAdditionValue;   // 戦技ゲージ加算値 ch1
		public short ch2_elvezoAdditionValue;   // 戦技ゲージ加算値 ch2
		public short ch3_elvezoAdditionValue;   // 戦技ゲージ加算値 ch3
		public bool shadowAvoid;                // かげろう回避
		public bool magicReflection;            // 魔法反射
		public bool damageMultiHit;             // 多段ヒット

		/// <summary>
		/// テーブルの固定長部分を設定する。名前・説明・サウンドは呼び出し側が設定する。
		/// </summary>
		public void Set(MarshalSkillData data)
		{
			usedCharaId1 = data.usedCharaId1;
			usedCharaId2 = data.usedCharaId2;
			usedCharaId3 = data.usedCharaId3;
			needSkillId1 = data.needSkillId1;
			needSkillId2 = data.needSkillId2;
			needSkillId3 = data.needSkillId3;
			id = data.id;
			elvezoId = data.elvezoId;
			ch1_SpendValue1 = data.ch1_SpendValue1;
			ch1_SpendValue2 = data.ch1_SpendValue2;
			ch2_SpendValue1 = data.ch2_SpendValue1;
			ch2_SpendValue2 = data.ch2_SpendValue2;
			ch3_SpendValue1 = data.ch3_SpendValue1;
			ch3_SpendValue2 = data.ch3_SpendValue2;
			usedPlace = data.usedPlace;
			target = data.target;
			detective = data.detective;
			ch1_SpendRes1 = data.ch1_SpendRes1;
			ch1_SpendRes2 = data.ch1_SpendRes2;
			ch2_SpendRes1 = data.ch2_SpendRes1;
			ch2_SpendRes2 = data.ch2_SpendRes2;
			ch3_SpendRes1 = data.ch3_SpendRes1;
			ch3_SpendRes2 = data.ch3_SpendRes2;
			ch1_activeInitialValue = data.ch1_activeInitialValue;
			ch2_activeInitialValue = data.ch2_activeInitialValue;
			ch3_activeInitialValue = data.ch3_activeInitialValue;
			ch1_elvezoAdditionValue = data.ch1_elvezoAdditionValue;
			ch2_elvezoAdditionValue = data.ch2_elvezoAdditionValue;
			ch3_elvezoAdditionValue = data.ch3_elvezoAdditionValue;
			shadowAvoid = data.shadowAvoid;
			magicReflection = data.magicReflection;
			damageMultiHit = data.damageMultiHit;
		}

		/// <summary>
		/// パラメータクリア
		/// </summary>
		public void Clear()
		{
			this = new SkillData();
		}

		#region 種別

		/// <summary>
		/// 連携技か（必要スキルが 2 つ以上ある）
		/// </summary>
		public bool IsCoop
		{
			get
			{
				int needNum = 0;
				if (needSkillId1 != 0) ++needNum;
				if (needSkillId2 != 0) ++needNum;
				if (needSkillId3 != 0) ++needNum;
				return (needNum >= 2);
			}
		}

		/// <summary>
		/// 通常攻撃か
		/// </summary>
		public bool IsNormalAttack
		{
			get { return System.Array.IndexOf(NORMAL_ATTACK_SKILL_ID, id) >= 0; }
		}

		/// <summary>
		/// 専用の戦技システムを持つスキルか
		/// </summary>
		public bool IsElvezoSystem
		{
			// The same test GetElvezoList uses to add a skill's own system.
			get { return elvezoId > 0; }
		}

		/// <summary>
		/// 逃走するスキルか（行動データに逃走がある）
		/// </summary>
		public bool IsEscapeSkill
		{
			get { return HasMethod(BattleActionSequenceData.METHOD.ESCAPE); }
		}

		/// <summary>
		/// 行動が分割されるスキルか（行動データに分割がある）
		/// </summary>
		public bool HasDivideSequence
		{
			get { return HasMethod(BattleActionSequenceData.METHOD.DIVIDE_SEQUENCE); }
		}

		/// <summary>
		/// 攻撃判定を持つスキルか
		/// </summary>
		public bool IsAttackSkill
		{
			get
			{
				return GetCollisionDataList().FindIndex(x => x.manageParamList != null && x.IsAttackCollision) >= 0;
			}
		}

		/// <summary>
		/// 回復判定を持つスキルか
		/// </summary>
		public bool IsHealSkill
		{
			get
			{
				return GetCollisionDataList().FindIndex(x => x.manageParamList != null && x.IsHealCollision) >= 0;
			}
		}

		/// <summary>
		/// 属性を選んで使うスキルか
		/// </summary>
		public bool HasSelectElement
		{
			get
			{
				return GetCollisionDataList().FindIndex(x => x.HasSelectElement) >= 0;
			}
		}

		/// <summary>
		/// 指定の威力管理を持つ当たり判定があるか
		/// </summary>
		public bool HasPowManageCollision(BattleCollisionData.POWER_MANAGE_TYPE powManageType)
		{
			List<BattleCollisionData> cols = GetCollisionDataList();
			for (int i = 0; i < cols.Count; ++i)
			{
				if (cols[i].manageParamList == null) continue;
				for (int j = 0; j < cols[i].manageParamList.Count; ++j)
				{
					CollisionManageParameter manageParam = cols[i].manageParamList[j];
					// A power-manage row names its kind in argument1.
					if (BattleCommon.IsPowerManageCollision(manageParam.valueType) &&
						(int)manageParam.argument1 == (int)powManageType)
					{
						return true;
					}
				}
			}
			return false;
		}

		#endregion

		#region 対象

		public bool IsTargetPlayer				{ get { return target == (short)TARGET.PLAYER; } }
		public bool IsTargetAllPlayer			{ get { return target == (short)TARGET.PLAYER_ALL; } }
		public bool IsTargetEnemy				{ get { return target == (short)TARGET.ENEMY; } }
		public bool IsTargetAllEnemy			{ get { return target == (short)TARGET.ENEMY_ALL; } }
		public bool IsTargetSelf				{ get { return target == (short)TARGET.SELF; } }
		public bool IsTargetSelfAndRival		{ get { return target == (short)TARGET.SELF_AND_RIVAL; } }
		public bool IsTargetSelfAndRivalAll		{ get { return target == (short)TARGET.SELF_AND_RIVAL_ALL; } }
		public bool IsTargetDeadPlayer			{ get { return target == (short)TARGET.DEAD_PLAYER; } }
		public bool IsTargetAllDeadPlayer		{ get { return target == (short)TARGET.DEAD_PLAYER_ALL; } }
		public bool IsTargetLiveDeadPlayer		{ get { return target == (short)TARGET.LIVE_DEAD_PLAYER; } }
		public bool IsTargetAllLiveDeadPlayer	{ get { return target == (short)TARGET.LIVE_DEAD_PLAYER_ALL; } }
		public bool IsTargetAll					{ get { return target == (short)TARGET.ALL; } }
		public bool IsTargetPlayerAndEnemyAll	{ get { return target == (short)TARGET.PLAYER_AND_ENEMY_ALL; } }
		public bool IsTargetItemToAll			{ get { return target == (short)TARGET.ITEM_TO_ALL; } }
		public bool IsTargetItemDoubleUp		{ get { return target == (short)TARGET.ITEM_DOUBLE_UP; } }

		/// <summary>
		/// アイテムを対象とするスキルか
		/// </summary>
		public bool IsTargetItemAny
		{
			get { return IsTargetItemToAll || IsTargetItemDoubleUp; }
		}

		/// <summary>
		/// 自分を含む対象か
		/// </summary>
		public bool IsTargetSelfAny
		{
			get { return IsTargetSelf || IsTargetSelfAndRival || IsTargetSelfAndRivalAll; }
		}

		/// <summary>
		/// 戦闘不能の味方を対象にできるか
		/// </summary>
		public bool IsTargetDeadAny
		{
			get { return IsTargetDeadPlayer || IsTargetAllDeadPlayer || IsTargetLiveDeadPlayer || IsTargetAllLiveDeadPlayer; }
		}

		/// <summary>
		/// 生存しているキャラクターだけの全体対象か
		/// </summary>
		public bool IsTargetAllLive
		{
			get
			{
				return IsTargetAll || IsTargetPlayerAndEnemyAll || IsTargetAllPlayer || IsTargetAllEnemy ||
					IsTargetSelfAndRivalAll || target == (short)TARGET.FRIEND_ALL;
			}
		}

		/// <summary>
		/// 全体対象か（生死を問う全体対象を含む）
		/// </summary>
		public bool IsTargetAllAny
		{
			get { return IsTargetAllLive || IsTargetAllDeadPlayer || IsTargetAllLiveDeadPlayer; }
		}

		#endregion

		#region 行動データ

		/// <summary>
		/// 当たり判定の一覧（行動データで生成されるもの、生成順）
		/// </summary>
		public List<BattleCollisionData> GetCollisionDataList()
		{
			List<BattleCollisionData> ret = new List<BattleCollisionData>();
			List<BattleActionMethod> methods = GetMethodList(BattleActionSequenceData.METHOD.CREATE_COLLISION);
			for (int i = 0; i < methods.Count; ++i)
			{
				// argument1 holds the collision id as text; an id that does not parse or has no
				// collision data is skipped.
				int collisionId;
				BattleCollisionData colData;
				if (int.TryParse(methods[i].argument1, out collisionId) &&
					ParameterManager.GetBattleCollisionData(collisionId, out colData))
				{
					ret.Add(colData);
				}
			}
			return ret;
		}

		/// <summary>
		/// 行動データで再生するエフェクトのID（無ければ null）
		/// </summary>
		public List<string> GetEffectIdList()
		{
			List<string> ret = null;
			List<BattleActionMethod> methods = GetMethodList(BattleActionSequenceData.METHOD.EFFECT_PLAY);
			for (int i = 0; i < methods.Count; ++i)
			{
				string effectId = methods[i].argument1;
				if (string.IsNullOrEmpty(effectId)) continue;
				if (ret == null) ret = new List<string>();
				if (!ret.Contains(effectId)) ret.Add(effectId);
			}
			return ret;
		}

		/// <summary>
		/// 召喚するキャラクターのID（無ければ null）
		/// </summary>
		public List<int> GetSummonCharaIdList()
		{
			List<int> ret = null;
			List<BattleActionMethod> methods = GetMethodList(BattleActionSequenceData.METHOD.SUMMON_ENEMY);
			for (int i = 0; i < methods.Count; ++i)
			{
				int charaId;
				if (!int.TryParse(methods[i].argument1, out charaId) || charaId <= 0) continue;
				if (ret == null) ret = new List<int>();
				ret.Add(charaId);
			}
			return ret;
		}

		/// <summary>
		/// 付与するバフ（無ければ null）
		/// </summary>
		public List<BUFF_TYPE> GetBuffList()
		{
			List<BUFF_TYPE> ret = null;
			ForEachManageParam(delegate (CollisionManageParameter p)
			{
				if (IsGrantParam(p.valueType))
				{
					AddType(ref ret, (BUFF_TYPE)p.buffType1, BUFF_TYPE.NONE);
					AddType(ref ret, (BUFF_TYPE)p.buffType2, BUFF_TYPE.NONE);
					AddType(ref ret, (BUFF_TYPE)p.buffType3, BUFF_TYPE.NONE);
				}
			});
			return ret;
		}

		/// <summary>
		/// 付与するデバフ（無ければ null）
		/// </summary>
		public List<DEBUFF_TYPE> GetDebuffList()
		{
			List<DEBUFF_TYPE> ret = null;
			ForEachManageParam(delegate (CollisionManageParameter p)
			{
				if (IsGrantParam(p.valueType))
				{
					AddType(ref ret, (DEBUFF_TYPE)p.debuffType1, DEBUFF_TYPE.NONE);
					AddType(ref ret, (DEBUFF_TYPE)p.debuffType2, DEBUFF_TYPE.NONE);
					AddType(ref ret, (DEBUFF_TYPE)p.debuffType3, DEBUFF_TYPE.NONE);
				}
			});
			return ret;
		}

		/// <summary>
		/// 解除するバフ（無ければ null）
		/// </summary>
		public List<BUFF_TYPE> GetHealBuffList()
		{
			List<BUFF_TYPE> ret = null;
			ForEachManageParam(delegate (CollisionManageParameter p)
			{
				if (BattleCommon.IsBuffHealCollision(p.valueType))
				{
					AddType(ref ret, (BUFF_TYPE)p.buffType1, BUFF_TYPE.NONE);
					AddType(ref ret, (BUFF_TYPE)p.buffType2, BUFF_TYPE.NONE);
					AddType(ref ret, (BUFF_TYPE)p.buffType3, BUFF_TYPE.NONE);
				}
			});
			return ret;
		}

		/// <summary>
		/// 連携技の使用キャラクター（連携技でなければ null）
		/// </summary>
		public List<BattleCharacter> GetCoopUserList()
		{
			if (!IsCoop)
			{
				return null;
			}
			// Members already found are passed as the ignore list, so several enemies with the
			// same id each fill their own slot.
			List<BattleCharacter> ret = new List<BattleCharacter>();
			int[] charaIds = { usedCharaId1, usedCharaId2, usedCharaId3 };
			for (int i = 0; i < charaIds.Length; ++i)
			{
				if (charaIds[i] <= 0) continue;
				BattleCharacter chara = BattleManager.GetBattleChara(charaIds[i], false, ret);
				if (chara != null)
				{
					ret.Add(chara);
				}
			}
			return ret;
		}

		/// <summary>
		/// 当たり判定で付与側として扱われる行か（BattleHitCollision が SetBuffDebuffParameter に回すもの）
		/// </summary>
		private static bool IsGrantParam(short valueType)
		{
			if (BattleCommon.IsDebuffHealCollision(valueType) || BattleCommon.IsBuffHealCollision(valueType))
			{
				return false;
			}
			// Manage rows only adjust other rows, except ADD_BUFF_DEBUFF whose slots are applied.
			return !BattleCommon.IsManageTypeCollision(valueType) || BattleCommon.IsAddBuffDebuffCollision(valueType);
		}

		private static void AddType<T>(ref List<T> list, T type, T none)
		{
			if (EqualityComparer<T>.Default.Equals(type, none)) return;
			if (list == null) list = new List<T>();
			if (!list.Contains(type)) list.Add(type);
		}

		private void ForEachManageParam(System.Action<CollisionManageParameter> action)
		{
			List<BattleCollisionData> cols = GetCollisionDataList();
			for (int i = 0; i < cols.Count; ++i)
			{
				if (cols[i].manageParamList == null) continue;
				for (int j = 0; j < cols[i].manageParamList.Count; ++j)
				{
					action(cols[i].manageParamList[j]);
				}
			}
		}

		private bool HasMethod(BattleActionSequenceData.METHOD method)
		{
			return GetMethodList(method).Count > 0;
		}

		/// <summary>
		/// このスキルの行動データ（スキルIDと同じID）から指定のメソッドを順に集める
		/// </summary>
		private List<BattleActionMethod> GetMethodList(BattleActionSequenceData.METHOD method)
		{
			List<BattleActionMethod> ret = new List<BattleActionMethod>();
			BattleActionSequenceData seqData;
			if (!ParameterManager.GetBattleActionSequenceData(id, out seqData) || seqData.eventTimingList == null)
			{
				return ret;
			}
			for (int i = 0; i < seqData.eventTimingList.Count; ++i)
			{
				List<BattleActionMethod> methodList = seqData.eventTimingList[i].methodList;
				if (methodList == null) continue;
				for (int j = 0; j < methodList.Count; ++j)
				{
					if ((BattleActionSequenceData.METHOD)methodList[j].methodName == method)
					{
						ret.Add(methodList[j]);
					}
				}
			}
			return ret;
		}

		#endregion
	}
}
