/*
 * Holds the data types a battle uses to describe buffs, debuffs, actions, counters and loaded
 * master data. BuffInfo and DebuffInfo are each built from one BuffDebuffGlobalData row, and they
 * create a BuffDebuffCharaFlash and up to two BuffDebuffEffect objects only when the row's color
 * and effect id columns call for them. ActionInfo is a struct filled by one of two Create
 * overloads, one for a skill and one for an item, and reset by Clear. DivideSequenceData keeps its
 * own copy of an ActionInfo with resume flags set. The counter classes size their arrays from the
 * END member of their enum and zero them in Initialize, while the Set methods copy marshaled
 * master rows into plain objects.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Elvezo
{
	/// <summary> Passiveスキルパラメータ </summary>
	public struct PassiveSkillData
	{
		public BUFF_TYPE type;
		public float value;
		public float randValue;

		#region 定数配列

		/// <summary> 単独属性効果リスト </summary>
		public static BUFF_TYPE[] zoneList = new BUFF_TYPE[]
		{
			BUFF_TYPE.ZONE_1,  BUFF_TYPE.ZONE_2,  BUFF_TYPE.ZONE_3,  BUFF_TYPE.ZONE_4,
			BUFF_TYPE.ZONE_5,  BUFF_TYPE.ZONE_6,  BUFF_TYPE.ZONE_7,  BUFF_TYPE.ZONE_8,
			BUFF_TYPE.ZONE_9, BUFF_TYPE.ZONE_10,
		};

		#endregion
	}

	#region デバフ算出データクラス

	public class CalcDebuffData
	{
		public float advent;
		public short type;
	}

	#endregion

	#region バフ・デバフエフェクトクラス

	/// <summary>
	/// Describes one visual effect tied to a buff or debuff; BuffInfo and DebuffInfo build up to
	/// two of these, one from the effectId1 group of their row and one from the effectId2 group.
	/// </summary>
	public class BuffDebuffEffect
	{
		public string effectId;
		public BuffDebuffGlobalData.EFFECT_TYPE effectType;
		public string parentName;
		public bool tracePos;
		public bool traceAngle;
		public Vector3 offsetPos;

		public BuffDebuffEffect(string effectId, short effectType, string effectParent, bool effectTracePos, bool effectTraceAngle, float offsetX, float offsetY, float offsetZ)
		{
			this.effectId = effectId;
			// The short from the row is cast straight to EFFECT_TYPE; C# does not check the range,
			// so a number with no matching member is stored as is.
			this.effectType = (BuffDebuffGlobalData.EFFECT_TYPE)effectType;
			parentName = effectParent;
			tracePos = effectTracePos;
			traceAngle = effectTraceAngle;
			// The three separate offset floats are packed into one Vector3, so callers can pass
			// the row's columns directly.
			offsetPos = new Vector3(offsetX, offsetY, offsetZ);
		}
	}

	#endregion

	#region バフ・デバフキャラ点滅クラス

	/// <summary>
	/// Color and fade time for a character flash; BuffInfo and DebuffInfo build one only when the
	/// row passes their color check.
	/// </summary>
	public class BuffDebuffCharaFlash
	{
		public Color color;
		public float fadeTime;

		public BuffDebuffCharaFlash(short r, short g, short b, short a, float time)
		{
			// Each short is cast to byte, which keeps only the low 8 bits (300 becomes 44). The
			// Color32 is then converted to Color by dividing each channel by 255, so 255 gives 1.0
			// and 128 gives about 0.502.
			color = new Color32((byte)r, (byte)g, (byte)b, (byte)a);
			fadeTime = time;
		}
	}

	#endregion

	#region バフ情報クラス

	/// <summary>
	/// Runtime state of one buff, copied from a BuffDebuffGlobalData row plus the element and skill
	/// id given at creation; DebuffInfo repeats the same layout for debuffs.
	/// </summary>
	public class BuffInfo
	{
		public BUFF_TYPE buffType;
		public string displayName;
		public float orgValue;
		public float value;
		public float time;
		public float removeTime;
		public BuffDebuffGlobalData.TIME_TYPE timeType;
		public float removeTime2;
		public BuffDebuffGlobalData.TIME_TYPE timeType2;
		public BuffDebuffGlobalData.OVERLAP_TYPE overlapType;
		public bool isNoDispel;
		public bool disableWandering;
		public bool stopMotion;
		public string seCueName;
		public BuffDebuffCharaFlash charaFlash;
		public BuffDebuffEffect effect1;
		public BuffDebuffEffect effect2;
		public ELEMENT selectElement;
		public float valueTime;
		public float countTime;
		public float countTime2;
		public BuffDebuffGlobalData.SKILLUP_TYPE skillupType;
		public float skillupValue;
		public bool isCritical;
		public int overWriteType;
		public int overWriteType2;
		public int overWriteType3;
		public int overWriteType4;
		public int overWriteType5;
		public int unavailableType;
		public int unavailableType2;
		public int unavailableType3;
		public int unavailableType4;
		public int unavailableType5;
		public List<int> skillIdList;
		public float shieldMaxHp;

		/// <summary>
		/// The row is passed by ref but only read here, never written, so the caller's row is left
		/// as it was.
		/// </summary>
		public BuffInfo(BUFF_TYPE buffType, ref BuffDebuffGlobalData buffDebuffData, ELEMENT selectElement = ELEMENT.NONE, int skillId = 0)
		{
			this.buffType = buffType;
			// displayName comes from the UI message table keyed by the row's msgId, not from the
			// row itself.
			ParameterManager.GetUIMessageData(buffDebuffData.msgId, out displayName);
			// orgValue and value both start from the row's value, so orgValue keeps the starting
			// amount even if value is later changed on this object.
			orgValue = buffDebuffData.value;
			value = buffDebuffData.value;
			time = buffDebuffData.time;
			removeTime = buffDebuffData.removeTime;
			timeType = (BuffDebuffGlobalData.TIME_TYPE)buffDebuffData.timeType;
			removeTime2 = buffDebuffData.removeTime2;
			timeType2 = (BuffDebuffGlobalData.TIME_TYPE)buffDebuffData.timeType2;
			overlapType = (BuffDebuffGlobalData.OVERLAP_TYPE)buffDebuffData.overlapType;
			isNoDispel = buffDebuffData.isNoDispel;
			disableWandering = buffDebuffData.disableWandering;
			stopMotion = buffDebuffData.stopMotion;
			seCueName = buffDebuffData.seCueName;
			// A flash is built only when at least one of R, G and B is above zero and alpha is
			// above zero. For example, (255,0,0,128) builds one, while (0,0,0,255) or
			// (255,255,255,0) leave charaFlash null.
			if ((buffDebuffData.charaFlashR > 0 || buffDebuffData.charaFlashG > 0 || buffDebuffData.charaFlashB > 0) && buffDebuffData.charaFlashA > 0)
				charaFlash = new BuffDebuffCharaFlash(buffDebuffData.charaFlashR, buffDebuffData.charaFlashG, buffDebuffData.charaFlashB, buffDebuffData.charaFlashA, buffDebuffData.charaFlashTime);
			else
				charaFlash = null;
			// Each effect slot is filled only when its id is not null or empty; otherwise the slot
			// is null, so readers must check effect1 and effect2 before use.
			if (!OtherExtention.IsNullOrEmpty(buffDebuffData.effectId1))
				effect1 = new BuffDebuffEffect(buffDebuffData.effectId1, buffDebuffData.effectType1, buffDebuffData.effectParent1, buffDebuffData.effectTracePos1, buffDebuffData.effectTraceAngle1, buffDebuffData.effectOffset1X, buffDebuffData.effectOffset1Y, buffDebuffData.effectOffset1Z);
			else
				effect1 = null;
			if (!OtherExtention.IsNullOrEmpty(buffDebuffData.effectId2))
				effect2 = new BuffDebuffEffect(buffDebuffData.effectId2, buffDebuffData.effectType2, buffDebuffData.effectParent2, buffDebuffData.effectTracePos2, buffDebuffData.effectTraceAngle2, buffDebuffData.effectOffset2X, buffDebuffData.effectOffset2Y, buffDebuffData.effectOffset2Z);
			else
				effect2 = null;
			this.selectElement = selectElement;
			// The three timers and isCritical always start at zero or false, whatever the row
			// holds.
			valueTime = 0f;
			countTime = 0f;
			countTime2 = 0f;
			skillupType = (BuffDebuffGlobalData.SKILLUP_TYPE)buffDebuffData.skillUpType;
			skillupValue = buffDebuffData.skillUpValue;
			isCritical = false;
			// The five overWriteType and five unavailableType values are copied unchanged as ints;
			// this class does not interpret them.
			overWriteType = buffDebuffData.overWriteType;
			overWriteType2 = buffDebuffData.overWriteType2;
			overWriteType3 = buffDebuffData.overWriteType3;
			overWriteType4 = buffDebuffData.overWriteType4;
			overWriteType5 = buffDebuffData.overWriteType5;
			unavailableType = buffDebuffData.unavailableType;
			unavailableType2 = buffDebuffData.unavailableType2;
			unavailableType3 = buffDebuffData.unavailableType3;
			unavailableType4 = buffDebuffData.unavailableType4;
			unavailableType5 = buffDebuffData.unavailableType5;
			// skillIdList has no initializer and nothing earlier in the constructor sets it, so
			// SafeAdd is called on null and its return value becomes the list.
			skillIdList = skillIdList.SafeAdd(skillId);
			// shieldMaxHp starts at 0; it is the one field BuffInfo has that DebuffInfo lacks.
			shieldMaxHp = 0;
		}
	}

	#endregion

	#region デバフ情報クラス

	/// <summary>
	/// Debuff counterpart of BuffInfo: it has the same fields and constructor steps, keyed by
	/// DEBUFF_TYPE, without shieldMaxHp.
	/// </summary>
	public class DebuffInfo
	{
		public DEBUFF_TYPE debuffType;
		public string displayName;
		public float orgValue;
		public float value;
		public float time;
		public float removeTime;
		public BuffDebuffGlobalData.TIME_TYPE timeType;
		public float removeTime2;
		public BuffDebuffGlobalData.TIME_TYPE timeType2;
		public BuffDebuffGlobalData.OVERLAP_TYPE overlapType;
		public bool isNoDispel;
		public bool disableWandering;
		public bool stopMotion;
		public string seCueName;
		public BuffDebuffCharaFlash charaFlash;
		public BuffDebuffEffect effect1;
		public BuffDebuffEffect effect2;
		public ELEMENT selectElement;
		public float valueTime;
		public float countTime;
		public float countTime2;
		public BuffDebuffGlobalData.SKILLUP_TYPE skillupType;
		public float skillupValue;
		public bool isCritical;
		public int overWriteType;
		public int overWriteType2;
		public int overWriteType3;
		public int overWriteType4;
		public int overWriteType5;
		public int unavailableType;
		public int unavailableType2;
		public int unavailableType3;
		public int unavailableType4;
		public int unavailableType5;
		public List<int> skillIdList;

		public DebuffInfo(DEBUFF_TYPE debuffType, ref BuffDebuffGlobalData buffDebuffData, ELEMENT selectElement = ELEMENT.NONE, int skillId = 0)
		{
			this.debuffType = debuffType;
			ParameterManager.GetUIMessageData(buffDebuffData.msgId, out displayName);
			orgValue = buffDebuffData.value;
			value = buffDebuffData.value;
			time = buffDebuffData.time;
			removeTime = buffDebuffData.removeTime;
			timeType = (BuffDebuffGlobalData.TIME_TYPE)buffDebuffData.timeType;
			removeTime2 = buffDebuffData.removeTime2;
			timeType2 = (BuffDebuffGlobalData.TIME_TYPE)buffDebuffData.timeType2;
			overlapType = (BuffDebuffGlobalData.OVERLAP_TYPE)buffDebuffData.overlapType;
			isNoDispel = buffDebuffData.isNoDispel;
			disableWandering = buffDebuffData.disableWandering;
			stopMotion = buffDebuffData.stopMotion;
			seCueName = buffDebuffData.seCueName;
			// Same flash rule as BuffInfo: some RGB channel and alpha must both be above zero, or
			// charaFlash is null.
			if ((buffDebuffData.charaFlashR > 0 || buffDebuffData.charaFlashG > 0 || buffDebuffData.charaFlashB > 0) && buffDebuffData.charaFlashA > 0)
				charaFlash = new BuffDebuffCharaFlash(buffDebuffData.charaFlashR, buffDebuffData.charaFlashG, buffDebuffData.charaFlashB, buffDebuffData.charaFlashA, buffDebuffData.charaFlashTime);
			else
				charaFlash = null;
			if (!OtherExtention.IsNullOrEmpty(buffDebuffData.effectId1))
				effect1 = new BuffDebuffEffect(buffDebuffData.effectId1, buffDebuffData.effectType1, buffDebuffData.effectParent1, buffDebuffData.effectTracePos1, buffDebuffData.effectTraceAngle1, buffDebuffData.effectOffset1X, buffDebuffData.effectOffset1Y, buffDebuffData.effectOffset1Z);
			else
				effect1 = null;
			if (!OtherExtention.IsNullOrEmpty(buffDebuffData.effectId2))
				effect2 = new BuffDebuffEffect(buffDebuffData.effectId2, buffDebuffData.effectType2, buffDebuffData.effectParent2, buffDebuffData.effectTracePos2, buffDebuffData.effectTraceAngle2, buffDebuffData.effectOffset2X, buffDebuffData.effectOffset2Y, buffDebuffData.effectOffset2Z);
			else
				effect2 = null;
			this.selectElement = selectElement;
			valueTime = 0f;
			countTime = 0f;
			countTime2 = 0f;
			skillupType = (BuffDebuffGlobalData.SKILLUP_TYPE)buffDebuffData.skillUpType;
			skillupValue = buffDebuffData.skillUpValue;
			isCritical = false;
			overWriteType = buffDebuffData.overWriteType;
			overWriteType2 = buffDebuffData.overWriteType2;
			overWriteType3 = buffDebuffData.overWriteType3;
			overWriteType4 = buffDebuffData.overWriteType4;
			overWriteType5 = buffDebuffData.overWriteType5;
			unavailableType = buffDebuffData.unavailableType;
			unavailableType2 = buffDebuffData.unavailableType2;
			unavailableType3 = buffDebuffData.unavailableType3;
			unavailableType4 = buffDebuffData.unavailableType4;
			unavailableType5 = buffDebuffData.unavailableType5;
			// As in BuffInfo, the field is still null here, so the list comes from what SafeAdd
			// returns.
			skillIdList = skillIdList.SafeAdd(skillId);
		}
	}

	#endregion

	#region デバフ無効時間情報クラス

	/// <summary>
	/// Pairs a debuff type with a short ignoreTurn count and a display name; the constructor stores
	/// the three values as given.
	/// </summary>
	public class DebuffInvalidTime
	{
		public DEBUFF_TYPE debuffType;
		public short ignoreTurn;
		public string displayName;

		public DebuffInvalidTime(DEBUFF_TYPE debuffType, short ignoreTurn, string displayName)
		{
			this.debuffType = debuffType;
			this.ignoreTurn = ignoreTurn;
			this.displayName = displayName;
		}
	}

	#endregion

	#region 自動発動パラメータ

	/// <summary>
	/// 自動発動パラメータクラス.
	/// </summary>
	public struct ActiveTimeParam
	{
		public float countTime;
		public float orgSpeedRate;
		public float nowSpeedRate;
		public float elvezoGaugePoint;
		/// <summary>
		/// Derived, not stored: the number of whole 100-point units in elvezoGaugePoint.
		/// </summary>
		public int elvezoGaugeStock
		{
			// FloorToInt rounds down, so 250 gives 2, 99.9 gives 0, and a negative point such as
			// -50 gives -1.
			get { return Mathf.FloorToInt(elvezoGaugePoint / 100f); }
		}
	}

	#endregion

	#region 分割シーケンスデータクラス

	/// <summary>
	/// 攻撃コマンド分割シーケンスデータクラス.
	/// </summary>
	public class DivideSequenceData
	{
		public ActionInfo actInfo;
		public int resumeTurn;
		public int countTurn;

		/// <summary>
		/// ActionInfo is a struct, so the parameter is a copy. The flags below are set on the
		/// stored copy only, while its list fields still point at the same lists as the caller's.
		/// </summary>
		public DivideSequenceData(ActionInfo actInfo, int resumeTurn)
		{
			this.actInfo = actInfo;
			// The stored action is marked as a resumed divide that ignores resource cost;
			// countTurn starts at 0 while resumeTurn is kept as passed.
			this.actInfo.isResumeDivide = true;
			this.actInfo.ignoreResource = true;
			this.resumeTurn = resumeTurn;
			this.countTurn = 0;
		}
	}

	#endregion

	#region 行動データクラス

	/// <summary>
	/// Value type: assigning an ActionInfo copies its fields, but userList, targetList, elvezoList
	/// and coopOpenuserList are references. Copies therefore share those lists, and Clear(true) on
	/// one empties them for all.
	/// </summary>
	public struct ActionInfo
	{
		public ACTION_TYPE actionType;
		public SkillData useSkill;
		public ItemData useItem;
		public List<BattleCharacter> userList;
		public List<BattleCharacter> targetList;
		public List<ElvezoSystemData> elvezoList;
		public int elvezoCharaId;
		public ELEMENT selectElement;
		public short colValueRatio;
		public bool isFinalAttack;
		public bool isChase;
		public bool isCounter;
		public bool isInterrupt;
		public bool isResumeDivide;
		public bool isResumeDivideEnableElvezoSys;
		public bool isResumeDivideSuccessElvezoSys;
		public bool isElvezoSysAction;
		public bool isExtraAttack;
		public bool isPhaseShiftAttack;
		public int phaseShiftDamage;
		public bool ignoreResource;
		public short useResourceRatio;
		public List<BattleCharacter> coopOpenuserList;
		public BattleCharacter ownerChara;
		public bool isSublimateElvezoAttack;

		public int useItemSkillId;

		/// <summary>
		/// Fills the struct for a skill action. useItem is not assigned here, so it keeps whatever
		/// the struct last held; after Clear it is null.
		/// </summary>
		public void Create(BattleCharacter owner, List<BattleCharacter> targetList, List<BattleCharacter> userList, ref SkillData useSkill, int elvezoCharaId = -1, ELEMENT selectElement = ELEMENT.NONE)
		{
			actionType = ACTION_TYPE.USE_SKILL;
			ownerChara = owner;
			this.targetList = targetList;
			this.userList = userList;
			this.useSkill = useSkill;
			elvezoList = null;
			this.elvezoCharaId = elvezoCharaId;
			this.selectElement = selectElement;
			// colValueRatio and useResourceRatio start at 100, and phaseShiftDamage starts at -1,
			// the same values Clear restores.
			colValueRatio = 100;
			isFinalAttack = false;
			isChase = false;
			isCounter = false;
			isInterrupt = false;
			isResumeDivide = false;
			isResumeDivideEnableElvezoSys = false;
			isResumeDivideSuccessElvezoSys = false;
			isElvezoSysAction = false;
			isExtraAttack = false;
			isPhaseShiftAttack = false;
			phaseShiftDamage = -1;
			ignoreResource = false;
			useResourceRatio = 100;
			coopOpenuserList = null;
			isSublimateElvezoAttack = false;
			useItemSkillId = 0;
		}

		/// <summary>
		/// This overload resets isSublimateElvezoAttack, so no value carries over from an
		/// earlier use of the same struct.
		/// </summary>
		public void Create(BattleCharacter owner, List<BattleCharacter> targetList, List<BattleCharacter> userList, ItemData useItem, ref SkillData itemUseSkillData, int elvezoCharaId)
		{
			// selectElement is forced to NONE, and elvezoCharaId has no default in this overload.
			// colValueRatio is set only at the end of the method, where it depends on the item's
			// flags.
			this.actionType = ACTION_TYPE.USE_ITEM;
			this.ownerChara = owner;
			this.targetList = targetList;
			this.userList = userList;
			this.useItem = useItem;
			this.elvezoList = null;
			this.elvezoCharaId = elvezoCharaId;
			this.selectElement = ELEMENT.NONE;
			this.isFinalAttack = false;
			this.isChase = false;
			this.isCounter = false;
			this.isInterrupt = false;
			this.isResumeDivide = false;
			this.isResumeDivideEnableElvezoSys = false;
			this.isResumeDivideSuccessElvezoSys = false;
			this.isElvezoSysAction = false;
			this.isExtraAttack = false;
			this.isPhaseShiftAttack = false;
			this.phaseShiftDamage = -1;
			this.ignoreResource = false;
			this.useResourceRatio = 100;
			this.coopOpenuserList = null;
			this.isSublimateElvezoAttack = false;
			this.useItemSkillId = 0;

			SkillData selectUseSkill;
			// The skill comes from the item's own skillId, not from itemUseSkillData;
			// itemUseSkillData only alters it through the three flags checked below.
			ParameterManager.GetSkillData(useItem.param.skillId, out selectUseSkill);
			this.useSkill = selectUseSkill;

			short upRate = 0;
			// IsTargetItemAny overwrites both spend resource and value pairs, and the active
			// initial and elvezo addition values, of the looked-up skill with those of
			// itemUseSkillData.
			if (itemUseSkillData.IsTargetItemAny)
			{
				this.useSkill.ch1_SpendRes1 = itemUseSkillData.ch1_SpendRes1;
				this.useSkill.ch1_SpendValue1 = itemUseSkillData.ch1_SpendValue1;
				this.useSkill.ch1_SpendRes2 = itemUseSkillData.ch1_SpendRes2;
				this.useSkill.ch1_SpendValue2 = itemUseSkillData.ch1_SpendValue2;
				this.useSkill.ch1_activeInitialValue = itemUseSkillData.ch1_activeInitialValue;
				this.useSkill.ch1_elvezoAdditionValue = itemUseSkillData.ch1_elvezoAdditionValue;
			}

			// IsTargetItemToAll widens the target to the matching _ALL kind. The checks run in the
			// order player, enemy, dead player, live-or-dead player; the first true one wins, and
			// if none is true the target stays as it was.
			if(itemUseSkillData.IsTargetItemToAll)
			{
				if(this.useSkill.IsTargetPlayer)
				{
					this.useSkill.target = (short)SkillData.TARGET.PLAYER_ALL;
				}
				else if(this.useSkill.IsTargetEnemy)
				{
					this.useSkill.target = (short)SkillData.TARGET.ENEMY_ALL;
				}
				else if(this.useSkill.IsTargetDeadPlayer)
				{
					this.useSkill.target = (short)SkillData.TARGET.DEAD_PLAYER_ALL;
				}
				else if(this.useSkill.IsTargetLiveDeadPlayer)
				{
					this.useSkill.target = (short)SkillData.TARGET.LIVE_DEAD_PLAYER_ALL;
				}

				this.useItemSkillId = itemUseSkillData.id;

				// upRate turns the owner's skill-up multiplier into whole percent points: 1.15
				// gives round(15.0) = 15, and 0.9 gives -10.
				upRate = (short)Mathf.Round((CalcParameter.CalcSkillUpRate(owner, false) - 1.0f) * 100f);
			}

			// IsTargetItemDoubleUp recomputes upRate the same way and adds it to 200. With a rate
			// of 1.2, DoubleUp gives 220, ToAll alone gives 120, and neither flag gives 100
			// because upRate stays 0.
			if (itemUseSkillData.IsTargetItemDoubleUp)
			{
				upRate = (short)Mathf.Round((CalcParameter.CalcSkillUpRate(owner, false) - 1f) * 100f);
				this.colValueRatio = (short)(200 + upRate);

				// useItemSkillId is set only by ToAll or DoubleUp; otherwise it keeps the 0
				// assigned above.
				this.useItemSkillId = itemUseSkillData.id;
			}
			else
				this.colValueRatio = (short)(100 + upRate);
		}

		/// <summary>
		/// Resets the struct to an empty action. With listClear true, the lists are first emptied
		/// in place, which also empties them for any other holder. With false, only this struct's
		/// references are dropped and the lists keep their items.
		/// </summary>
		public void Clear(bool listClear = true)
		{
			actionType = ACTION_TYPE.NONE;
			// useItemSkillId and isSublimateElvezoAttack are not reset here, so they keep their
			// last values until the next Create.
			useSkill.Clear();
			useItem = null;
			if (listClear)
			{
				if (null != userList) userList.Clear();
				if (null != targetList) targetList.Clear();
				if (null != elvezoList) elvezoList.Clear();
			}
			ownerChara = null;
			userList = null;
			targetList = null;
			elvezoList = null;
			// elvezoCharaId goes back to -1, the same default the skill Create uses.
			elvezoCharaId = -1;
			selectElement = ELEMENT.NONE;
			colValueRatio = 100;
			isFinalAttack = false;
			isChase = false;
			isCounter = false;
			isInterrupt = false;
			isResumeDivide = false;
			isResumeDivideEnableElvezoSys = false;
			isResumeDivideSuccessElvezoSys = false;
			isElvezoSysAction = false;
			isExtraAttack = false;
			isPhaseShiftAttack = false;
			phaseShiftDamage = -1;
			ignoreResource = false;
			useResourceRatio = 100;
			coopOpenuserList = null;
		}
	}

	#endregion

	#region セットアップ項目

	#region バトル時解析データ

	/// <summary>
	/// Per-battle tallies held as a struct. Initialize must run before use, since lastHitCharIdList
	/// is null in a default struct until it does.
	/// </summary>
	public struct BattleAnalyzeParam
	{
		public int totalUseHp;
		public int turnUseHp;
		public int turnDamage;
		public bool playedFirstHitDamageVoice;
		public short totalActionCount;
		public short totalActionCountForAutoElvezo;
		public int lastHitSkillId;
		public ELEMENT lastHitElement;
		public List<int> lastHitCharIdList;
		public short buffNum;
		public bool wasUseItemAction;
		public bool isDamage;
		public bool isUseElvezo;
		public bool isSublimate;
		public bool isAction;

		/// <summary>
		/// Resets every field except buffNum, which keeps its value. lastHitCharIdList gets a new
		/// list instead of being cleared, so a list taken earlier from this struct keeps its items;
		/// lastHitSkillId is set to -1.
		/// </summary>
		public void Initialize()
		{
			this.totalUseHp = 0;
			this.turnUseHp = 0;
			this.turnDamage = 0;
			this.playedFirstHitDamageVoice = false;
			this.totalActionCount = 0;
			this.totalActionCountForAutoElvezo = 0;
			this.lastHitSkillId = -1;
			this.lastHitElement = ELEMENT.NONE;
			this.lastHitCharIdList = new List<int>();
			this.wasUseItemAction = false;
			this.isDamage = false;
			this.isUseElvezo = false;
			this.isSublimate = false;
			this.isAction = false;
		}
	}

	#endregion

	#region 戦闘時パーティカウンター

	/// <summary>
	/// Party-wide battle counters: counter and resetFlag are sized so that each COUNT_TYPE member
	/// before END has one slot.
	/// </summary>
	public class BattlePartyCounterParam
	{
		/// <summary>
		/// END is not a counter; its value, 12, is the slot count. New members must go before END
		/// so that the arrays grow with them.
		/// </summary>
		public enum COUNT_TYPE
		{
			HIT_COMBO = 0,
			SKILL_COMBO,
			SAME_ELEMENT_COMBO,
			DIFFERENT_ELEMENT_COMBO,
			COOP_SKILL_COUNT,
			DEATH_COUNT,
			TOTAL_DAMAGE,
			TOTAL_TURN,
			NOW_ALL_DEATH_COUNT,
			DROP,
			SUBLIATE,
			ELVEZO_SYS_COUNT,
			END
		}

		public int[] counter;
		public bool[] resetFlag;
		public int num;
		public ELEMENT nowElement;
		public ELEMENT oldElement;
		public List<int> killEnemyList;
		public bool useTalkSkill;
		public bool isCritical;

		public BattlePartyCounterParam()
		{
			// num is taken from END, so both arrays have 12 entries, all 0 or false until set.
			num = (int)COUNT_TYPE.END;
			counter = new int[num];
			resetFlag = new bool[num];
			killEnemyList = new List<int>();
			useTalkSkill = false;
			isCritical = false;
		}

		/// <summary>
		/// Zeroes each counter and flag and resets the elements, kill list and both bools; the
		/// arrays themselves are reused, not reallocated.
		/// </summary>
		public void Initialize()
		{
			for (short i = 0; i < num; ++i)
			{
				counter[i] = 0;
				resetFlag[i] = false;
			}

			nowElement = ELEMENT.NONE;
			oldElement = ELEMENT.NONE;
			killEnemyList.Clear();
			useTalkSkill = false;
			isCritical = false;
		}
	}

	#endregion

	#region 戦闘時パーソナルカウンター

	/// <summary>
	/// Per-character counters laid out like the party ones: 10 slots from COUNT_TYPE.END, plus the
	/// owning character and a list of action ids.
	/// </summary>
	public class BattlePersonalCounterParam
	{
		public enum COUNT_TYPE
		{
			ACTION_COUNT = 0,
			ACTION_TYPE,
			TOTAL_HEAL,
			DAMAGE_COUNT,
			TOTAL_DAMAGE,
			CRITICAL_COUNT,
			ELVEZO_ATTACK_COUNT,
			ELVEZO_DEFFENCE_COUNT,
			ELVEZO_USE_COUNT,
			ELVEZO_NON_USE_COUNT,
			END
		}

		public BattleCharacter battleChara;
		public int[] counter;
		public bool[] resetFlag;
		public int num;
		public List<int> actionIdList;

		public BattlePersonalCounterParam(BattleCharacter battleChara)
		{
			this.battleChara = battleChara;

			num = (int)COUNT_TYPE.END;
			counter = new int[num];
			resetFlag = new bool[num];

			actionIdList = new List<int>();
		}

		/// <summary>
		/// Only the counter and resetFlag arrays are reset; battleChara and actionIdList are left
		/// as they are, so actionIdList keeps its items.
		/// </summary>
		public void Initialize()
		{
			for (short i = 0; i < num; ++i)
			{
				counter[i] = 0;
				resetFlag[i] = false;
			}
		}
	}

	#endregion

	#endregion

	#region マスターデータ

	#region 刹那・システムデータ

	/// <summary>
	/// 刹那・システムデータクラス.
	/// </summary>
	public class ElvezoSystemData
	{
		public string	name;
		public string	description;
		public int		id;
		public int		skillId;
		public float	value;
		public float	value2;
		public short	type;
		public short	timing;
		public short	priority;
		public bool		isOverlap;
		public bool		isCoop;

		/// <summary>
		/// Copies the marshaled row field by field; name and description are not set here and keep
		/// whatever they held.
		/// </summary>
		public void Set(MarshalElvezoSystemData _elvezoData)
		{
			this.id			= _elvezoData.id;
			this.skillId	= _elvezoData.skillId;
			this.value		= _elvezoData.value;
			this.value2		= _elvezoData.value2;
			this.type		= _elvezoData.type;
			this.timing		= _elvezoData.timing;
			this.priority	= _elvezoData.priority;
			this.isOverlap	= _elvezoData.isOverlap;
			this.isCoop		= _elvezoData.isCoop;
		}
	}

	#endregion

	#region 刹那・自動発動システムデータ

	/// <summary>
	/// 刹那・自動発動システムデータクラス.
	/// </summary>
	public class AutoElvezoSystemData
	{
		public string	name;
		public string	description;
		public int		id;
		public float	value1;
		public float	value2;
		public float	hpBorder;
		public float	rate1;
		public float	rate2;
		public float	removeTime;
		public short	type;
		public short	removeType;
		/// <summary>
		/// timeCount and turnCount start at zero and are not touched by Set, so calling Set again
		/// on the same object keeps their running values.
		/// </summary>
		public float	timeCount = 0f;
		public int		turnCount = 0;

		/// <summary>
		/// Copies every marshaled value except name and description, which stay as they were.
		/// </summary>
		public void Set(MarshalAutoElvezoSystemData _autoElvezoData)
		{
			this.id			= _autoElvezoData.id;
			this.value1		= _autoElvezoData.value1;
			this.value2		= _autoElvezoData.value2;
			this.hpBorder	= _autoElvezoData.hpBorder;
			this.rate1		= _autoElvezoData.rate1;
			this.rate2		= _autoElvezoData.rate2;
			this.removeTime	= _autoElvezoData.removeTime;
			this.type		= _autoElvezoData.type;
			this.removeType	= _autoElvezoData.removeType;
		}
	}

	#endregion

	#region アクションシーケンス情報

	/// <summary>
	/// Clear stores TIMING and METHOD members as shorts in eventTimingName and methodName, so those
	/// fields hold the numbers of these nested enums.
	/// </summary>
	public struct BattleActionSequenceData
	{
		public enum ANGLE
		{
			NONE = 0,
			CHARA,
			TARGET,
			HIT_POS,
			RANDOM,
		}

		public enum BOOL_VAL
		{
			NONE = 0,
			FALSE,
			TRUE,
		}

		/// <summary>
		/// This enum and several below start at 1 with no zero member, so default(T) or an
		/// uninitialized 0 matches no named value.
		/// </summary>
		public enum CHANGE_TARGET_TYPE
		{
			RETURN = 1,
			OTHER,
			PLAYER,
			ENEMY,
			CHARA_ID,
			PLAYER_1,
			PLAYER_2,
			PLAYER_3,
		}

		public enum CHARA_NODE_TYPE
		{
			NONE = 0,
			HEAD,
			HAND_RIGHT,
			HAND_LEFT,
			FOOT_RIGHT,
			FOOT_LEFT,
			WEAPON_RIGHT,
			WEAPON_LEFT,
			ROOT,
			TARGET_POS,
		}

		public enum COLOR_CHARA_TYPE
		{
			CHARA = 1,
			TARGET,
			TARGET_ALL,
			PARTY_ALL,
		}

		public enum COLOR_FILTER_TYPE
		{
			ADD = 1,
			BLEND,
		}

		public enum ENEMY_OR_PLAYER
		{
			NONE = 0,
			ENEMY,
			PLAYER,
		}

		public enum METHOD
		{
			NONE = 0,
			CHARA_MOVE,
			CHARA_MOTION_PLAY,
			CREATE_COLLISION,
			EFFECT_PLAY,
			SCREEN_FADE,
			WAIT_TIME,
			CHARA_ROTATE,
			SE_PLAY,
			SE_STOP,
			SHAKE_CAMERA,
			CHARA_MOTION_LOCK,
			HIDE_WEAPON,
			SHOW_WEAPON,
			SHOW_SYSTEM_TEXT,
			ESCAPE,
			ELVEZO_INPUT,
			CHARA_MOTION_PLAY_NEXT,
			RESERVE_SKILL,
			DIVIDE_SEQUENCE,
			HIDE_CHARA,
			SHOW_CHARA,
			SUMMON_ENEMY,
			EFFECT_STOP,
			COLOR_FILTER,
			SCREEN_FILTER,
			CLEAR_FILTER,
			CHANGE_TARGET,
			FORCE_CHANGE_AUTO_ELVEZO,
			CHANGE_USER,
			VOICE_PLAY,
			SET_CHARA_COLOR,
			CLEAR_CHARA_COLOR,
			VOICE_PLAY_ID,
			CHARA_MOTION_PAUSE,
			CHARA_MOTION_RESUME,
		}

		public enum MOTION_CHARA_TYPE
		{
			CHARA = 1,
			TARGET,
			TARGET_ALL,
			PARTY_ALL,
			PLAYER_ALL,
			ENEMY_ALL,
		}

		public enum MOVE_TYPE
		{
			RETURN = 1,
			TARGET,
			STRAIGHT,
			BACK,
			TARGET_BACK,
			TARGET_NORTH,
			TARGET_SOUTH,
			TARGET_EAST,
			TARGET_WEST,
			TARGET_NORTH_EAST,
			TARGET_NORTH_WEST,
			TARGET_SOUTH_EAST,
			TARGET_SOUTH_WEST,
		}

		public enum POINT
		{
			NONE = 0,
			CHARA,
			CHARA_CHILD,
			TARGET,
			HIT_POS,
			CENTER,
			TARGET_CHILD,
			HIT_POS_CHILD,
			BATTLE_CENTER,
			CHARA_TRACE_POS,
			TARGET_TRACE_POS,
			HIT_POS_TRACE_POS,
		}

		public enum ROT_TYPE
		{
			RETURN = 1,
			TARGET,
			TARGET_ENEMY,
		}

		public enum SCALE_COLLISION_TYPE
		{
			NONE = 0,
			ATTACK,
			HEAL,
			SUPPORT,
		}

		public enum SCREEN_FILTER_TYPE
		{
			MONOCHROME = 1,
			SEPIA,
		}

		public enum SHOW_TEXT_TYPE
		{
			NONE = 0,
			PLAYER_TEXT,
			ENEMY_TEXT,
		}

		/// <summary>
		/// SKILL_START is 1, so the later members count up from 2; NONE, at 0, is what Clear writes
		/// into each timing.
		/// </summary>
		public enum TIMING
		{
			NONE = 0,
			SKILL_START = 1,
			COLLISION_START,
			COLLISION_END,
			COLLISION_HIT_ALL,
			COLLISION_HIT_PLAYER,
			COLLISION_HIT_ENEMY,
			COLLISION_HIT_TARGET,
			COLLISION_HIT_TARGET_ONE,
			COLLISION_HIT_MISS,
		}

		public enum VOICE_CHARA_TYPE
		{
			CHARA = 1,
			TARGET,
			TARGET_ALL,
			TARGET_RANDOM,
			COOP_RANDOM,
		}

		public enum VOICE_ID
		{
			NONE = 0,
			BATTLE_START_01,
			BATTLE_START_02,
			BOSSBATTLE_START_01,
			DAMAGE_01,
			DAMAGE_02,
			DAMAGE_03,
			LARGE_DAMAGE_01,
			LARGE_DAMAGE_02,
			LARGE_DAMAGE_03,
			THANKS_01,
			THANKS_02,
			DEAD_01,
			WIN_EASY_01,
			WIN_NORMAL_01,
			WIN_HARD_01,
			ATTACK_01,
			ATTACK_02,
			SKILL_01,
			SKILL_02,
			MIDDLE_SKILL_01,
			MIDDLE_SKILL_02,
			STRONG_SKILL_01,
			STRONG_SKILL_02,
			SUPPORT_01,
			SUPPORT_02,
			STRONG_SUPPORT_01,
			STRONG_SUPPORT_02,
			COOP_01,
			COOP_02,
			COOP_03,
			BEGIN_ACT_01,
			BEGIN_ACT_02,
		}

		public enum WAIT_ACTION_TYPE
		{
			NONE = 0,
			MOVE,
			MOTION,
		}

		/// <summary>
		/// Each string constant equals its own name.
		/// </summary>
		public const string TARGET		= "TARGET";
		public const string OTHER_MEMBER_1 = "OTHER_MEMBER_1";
		public const string OTHER_MEMBER_2 = "OTHER_MEMBER_2";
		public const string COOP_MEMBER_1 = "COOP_MEMBER_1";
		public const string COOP_MEMBER_2 = "COOP_MEMBER_2";
		public const string COOP_MEMBER_3 = "COOP_MEMBER_3";
		public int id;
		public List<BattleActionEventTiming> eventTimingList;

		/// <summary>
		/// Resets id to 0, then goes through every timing: it sets the timing's name to NONE,
		/// blanks each method's name and ten arguments, and clears and nulls its method list. It
		/// finally clears and nulls eventTimingList.
		/// </summary>
		public void Clear()
		{
			this.id = 0;

			// When IsNullOrEmpty holds, the method returns with only id reset, so an empty list
			// stays a list rather than becoming null.
			if (eventTimingList.IsNullOrEmpty()) return;

			for (int i = 0; i < eventTimingList.Count; ++i)
			{
				// Each entry is read into a local, changed and written back by index, which is
				// needed for the change to stick if the element type is a value type.
				BattleActionEventTiming tempEventTiming = eventTimingList[i];
				tempEventTiming.eventTimingName = (short)TIMING.NONE;

				if (tempEventTiming.methodList.IsNullOrEmpty()) continue;

				for (int j = 0; j < tempEventTiming.methodList.Count; ++j)
				{
					BattleActionMethod tempMethod = tempEventTiming.methodList[j];
					tempMethod.methodName = (short)METHOD.NONE;
					tempMethod.argument1 = null;
					tempMethod.argument2 = null;
					tempMethod.argument3 = 0f;
					tempMethod.argument4 = 0f;
					tempMethod.argument5 = 0f;
					tempMethod.argument6 = 0f;
					tempMethod.argument7 = 0f;
					tempMethod.argument8 = 0f;
					tempMethod.argument9 = 0f;
					tempMethod.argument10 = 0f;

					tempEventTiming.methodList[j] = tempMethod;
				}
				// The method list is emptied in place before its reference is dropped, so any
				// other holder of the same list sees it empty too.
				tempEventTiming.methodList.Clear();
				tempEventTiming.methodList = null;

				eventTimingList[i] = tempEventTiming;
			}

			// Copies of this struct share eventTimingList by reference, so clearing it here also
			// empties it for any copy made before Clear.
			this.eventTimingList.Clear();
			this.eventTimingList = null;
		}
	}

	#endregion

	#endregion
}
