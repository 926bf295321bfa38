/*
 * Decides whether skills and items can be used, adjusts their MP and HP costs, picks which elvezo
 * system entries may start, computes per-hit damage and healing, applies HP and MP changes with
 * their drain side effects, and offers target, range and special-battle helpers. Availability
 * flows from IsAvailableSkill into CheckCoopSkillUserActive and CheckSkillUseResource, which
 * prices each cost through GetSpendValueAtBattle before CheckResourceChara compares it. Damage
 * flows from GetDamage into one of the physical, magic, special or heal routines, which share
 * GetCalcResultColPowerRatio, GetSpecialPower, GetDecayPower, GetAttackElement and
 * GetElementFixDamage. HpDamage, MpDamage, HpRecovery and MpRecovery then apply results to
 * characters and the battle window. The class keeps no state of its own beyond constants and
 * lookup tables, but several helpers write to characters and BattleManager: critical flags, buff
 * use counts, personal counters, the phase-shift store and the chosen auto elvezo data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace Elvezo
{
    /// <summary>
    /// Shared battle rules. Everything here is static and reads or changes live battle state
    /// through BattleManager, ParameterManager and ItemManager, so results depend on the current
    /// battle as well as on the arguments.
    /// </summary>
    public static class BattleCommon
    {
        /// <summary>
        /// Public tuning values and message ids shared with the wider battle code. Some are read
        /// further down as plain numbers rather than for their named purpose, so a change to one of
        /// them can also change a power formula or a cap.
        /// </summary>
        public const int BATTLE_CHARA_MAX_NUM = 9;
        /// <summary>
        /// GetElvezoProportionalityPower and GetElvezoInverseProportionalityPower divide the
        /// current gauge points by this, so raising it lowers both gauge-based power bonuses for
        /// the same gauge.
        /// </summary>
        public const int ELVEZO_GAUGE_MAX_POINT = 300;
        /// <summary>
        /// Three of these points fit into ELVEZO_GAUGE_MAX_POINT.
        /// </summary>
        public const int ELVEZO_GAUGE_STOCK_POINT = 100;
        public const float ELVEZO_SYSTEM_INPUT_TIME = 0.5f;
        public const float BLOCK_CONTINUOUS_INPUT_TIME = 0.4f;
        public const float ELVEZO_SYSTEM_ADD_SEQ_DELAY = 0.2f;
        public const float AUTO_ELVEZO_SYSTEM_LIMIT_TIME = 30.0f;
        /// <summary>
        /// Also used by GetNoElvezoSystemPower as the divisor for the count of actions taken
        /// without an elvezo, so changing the time-out changes that power bonus as well.
        /// </summary>
        public const float ACTION_TIME_OUT_SEC = 20.0f;
        public const string MSG_ID_MISS = "BTL09";
        public const string MSG_ID_CAN_NOT_ESCAPE = "BTL16";
        /// <summary>
        /// GetDebuffInvalidTime looks this id up through ParameterManager.GetUIMessageData and
        /// appends the text to a debuff's own message. The other ids here are only declared.
        /// </summary>
        public const string MSG_ID_INVALID = "BTL17";
        public const string KILL_MSG_ID_OVERKILL = "BTL18";
        public const string KILL_MSG_ID_JUST = "BTL19";
        public const string KILL_MSG_ID_FIRE = "BTL20";
        public const string KILL_MSG_ID_WATER = "BTL21";
        public const string KILL_MSG_ID_HOLY = "BTL22";
        public const string KILL_MSG_ID_DARK = "BTL23";
        public const string KILL_MSG_ID_CHRONO = "BTL24";
        public const string KILL_MSG_ID_ELVEZO = "BTL25";
        public const string KILL_MSG_ID_DEBUFFKILL = "BTL26";
        public const string KILL_MSG_ID_LINK = "BTL27";
        public const string MSG_ID_HIT_COMBO = "BTL28";
        public const string MSG_ID_SKILL_COMBO = "BTL29";
        public const string MSG_ID_SAME_ELEMENT_COMBO = "BTL30";
        public const string MSG_ID_DIFF_ELEMENT_COMBO = "BTL31";
        public const string MSG_ID_ACTION_NUM_COUNT = "BTL32";
        public const string MSG_ID_ACTION_TYPE_COUNT = "BTL33";
        public const string MSG_ID_USE_COOP_COUNT = "BTL34";
        public const string MSG_ID_USE_ELVEZO_COUNT = "BTL35";
        public const string MSG_ID_UNUSE_ELVEZO_COUNT = "BTL36";
        public const string MSG_ID_TOTAL_HEAL = "BTL37";
        public const string MSG_ID_DAMAGE_COUNT = "BTL38";
        public const string MSG_ID_TOTAL_DAMAGE = "BTL39";
        public const string MSG_ID_CRITICAL_COUNT = "BTL40";
        public const string MSG_ID_ELVEZO_COMBO = "BTL41";
        public const string MSG_ID_ELVEZO_ATTACK_COUNT = "BTL46";
        public const string MSG_ID_ELVEZO_DEFFENCE_COUNT = "BTL47";
        public const string MSG_ID_ALL = "BTL42";
        public const string MSG_ID_ALL_PLAYER = "BTL43";
        public const string MSG_ID_ALL_ENEMY = "BTL44";
        public const string MSG_ID_SEC = "BTL49";
        /// <summary>
        /// Beyond its role as the default hit rate, this 100 turns percentages into fractions for
        /// ignore-defense, element resistance, ZONE_8 healing and physical critical damage, and it
        /// is the forced value for sure hits and sure criticals.
        /// </summary>
        private const float DEFAULT_HIT_RATE = 100.0f;
        private const int DEFAULT_CRITICAL_RATE = 0;
        private const float ATTACK_ELEMENT_RATIO_DEFAULT = 1.0f;
        /// <summary>
        /// GetElementFixDamage starts from this and adds CalcParameter.CalcElementBonusRatio when
        /// the element buff, the skill element and (for physical and special attacks) the user
        /// element all match.
        /// </summary>
        private const float ATTACK_ELEMENT_RATIO_BONUS = 1.3f;
        /// <summary>
        /// Critical bases per routine. Each routine adds CriticalDamage/100 to its base, so
        /// CriticalDamage raises all four by the same amount.
        /// </summary>
        private const float CRITICAL_DAMAGE_RATIO_PHYSIC_ATK = 1.5f;
        private const float CRITICAL_DAMAGE_RATIO_MAGIC_ATK = 1.4f;
        private const float CRITICAL_DAMAGE_RATIO_SPECIAL_ATK = 1.8f;
        private const float CRITICAL_DAMAGE_RATIO_STATUS_HEAL = 1.8f;
        /// <summary>
        /// GetCriticalRate multiplies the user's Critical stat by this when IsUniqueCriticalAttack
        /// reports a counter, chase or extra attack whose buff has its critical flag set.
        /// </summary>
        private const float UNIQUE_CRITICAL_ATTACK_RATIO = 1.2f;
        private const float BOOST_POWER_UP_RATIO = 50.0f;
        public const float BATTLE_TARGET_FADE_COLOR_TIME = 1.0f;
        public const int SUBLIMATE_ELVEZOSYSTEM_ID = 16113;
        public const short NEAR_HATE_RATIO = 40;
        public const short NOT_NEAR_HATE_RATIO = 20;
        public const int SCREEN_FILTER_INDEX_BOSS_DEAD = 2;
        public const int FINAL_TALK_SKILL_ID = 10816;
        public const int ONE_BATTLE_SUBLIMATION_MAX = 9;
        public const float CRITICAL_BUFFDEBUFF_HIT_RATIO = 1.5f;
        public const float CRITICAL_BUFFDEBUFF_VALUE_RATIO = 1.2f;
        public const float CRITICAL_BUFFDEBUFF_SECOND_RATIO = 1.2f;
        public const float CRITICAL_BUFFDEBUFF_TURN_RATIO = 1.2f;
        public const float CRITICAL_BUFFDEBUFF_COUNT_RATIO = 1.2f;
        public static readonly string[] DEFAULT_ELVEZO_SYSTEM_INPUT_START_ANIM_NAME = new string[]
        {
            "attack", 
            "magic", 
            "skill", 
            "special", 
            "useItem"
        };
        public static readonly Vector3 ELVEZO_SYS_EFFECT_OFFSET = new Vector3(0.0f, 3.0f, 0.0f);
        public static readonly Vector3 SUBLIMATION_EFFECT_OFFSET = new Vector3(0.0f, 3.0f, 0.0f);
        public static readonly Color BATTLE_TARGET_FADE_COLOR_FROM = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public static readonly Color BATTLE_TARGET_FADE_COLOR_TO = new Color(1.0f, 1.0f, 1.0f, 0.5f);
        /// <summary>
        /// Tint pairs for two fade steps: the first pair fades the same tint from transparent to
        /// opaque, the second from opaque back to transparent.
        /// </summary>
        public static readonly Color COLOR_FILTER_BOSS_DEAD_01_FROM = new Color32(255, 192, 224, 0);
        public static readonly Color COLOR_FILTER_BOSS_DEAD_01_TO = new Color32(255, 192, 224, 255);
        public static readonly Color COLOR_FILTER_BOSS_DEAD_02_FROM = new Color32(255, 192, 224, 255);
        public static readonly Color COLOR_FILTER_BOSS_DEAD_02_TO = new Color32(255, 192, 224, 0);
        /// <summary>
        /// Resolved once, when the class is first initialized, through Common.CharacterIdToIndex.
        /// The special-battle tables below hold these values.
        /// </summary>
        private static readonly int EC_BABA_01 = Common.CharacterIdToIndex("EC_BABA_01");
        private static readonly int EB_END1_01 = Common.CharacterIdToIndex("EB_END1_01");
        private static readonly int EB_DRAG_01 = Common.CharacterIdToIndex("EB_DRAG_01");
        private static readonly int EB_DRAG_03 = Common.CharacterIdToIndex("EB_DRAG_03");
        /// <summary>
        /// Tables read by IsSpecialBattleEnemy through Array.IndexOf. Adding a value to a table
        /// puts that enemy under the matching rule, and each table may list several enemies.
        /// </summary>
        public static readonly int[] SP_BATTLE_INVINCIBILITY_ENEMY_ID = new int[]
        {
            EC_BABA_01
        };
        public static readonly int[] SP_BATTLE_X_TURN_BATTLE_END_ENEMY_ID = new int[]
        {
            EC_BABA_01
        };
        public static readonly int[] SP_BATTLE_ADD_BUFF_ON_START_SELF_REGENE_1_ENEMY_ID = new int[]
        {
            EB_END1_01
        };
        public static readonly int[] SP_BATTLE_NOT_MOVE_ENEMY_ID = new int[]
        {
            EB_DRAG_01, EB_DRAG_03
        };
        #region IsAvailable
        /// <summary>
        /// Checks in a fixed order whether a skill can be used now: the skill exists, every user is
        /// alive and present, users are active, the chrono-accel auto mode is off for coop skills,
        /// no user is locked by a status, paralysis (except for normal attacks), battle items are
        /// held, and resources suffice. Each ignore flag skips one of these checks. useResRatio
        /// scales the resource cost in percent.
        /// </summary>
        public static bool IsAvailableSkill(BattleCharacter user, int skillId, bool enableLog, bool ignoreActive = false, bool ignoreRes = false, bool ignoreChronoAccel = false, short useResRatio = 100, bool isLook = false, List<BattleCharacter> coopOpenCharaList = null)
        {
            SkillData skill;
            // An unknown skill id fails before any character is examined.
            if (!ParameterManager.GetSkillData(skillId, out skill))
            {
                return false;
            }
            // A coop skill brings its own user list. Any other skill is checked against the given
            // user alone, so a null user with a non-coop skill is always rejected.
            List<BattleCharacter> userCharaList = skill.GetCoopUserList();
            if (userCharaList.IsNullOrEmpty())
            {
                if (user == null)
                {
                    return false;
                }
                // The result of SafeAdd is assigned back, and from here on the list holding the
                // given user is what every later check walks.
                userCharaList = userCharaList.SafeAdd(user);
            }
            List<BUFF_TYPE> healBuffList = skill.GetHealBuffList();
            // A skill that heals BREAKAWAY (or SELF_BREAKAWAY) may still be used by a user who
            // carries that buff. Other coop members carrying it still block the skill.
            bool healBreakaway = !healBuffList.IsNullOrEmpty() && healBuffList.FindIndex(x => x == BUFF_TYPE.BREAKAWAY) >= 0;
            bool healSelfBreakaway = !healBuffList.IsNullOrEmpty() && healBuffList.FindIndex(x => x == BUFF_TYPE.SELF_BREAKAWAY) >= 0;
            // One dead member, or one member under either away buff, rejects the skill. Example: a
            // non-coop skill whose heal list holds BREAKAWAY, used by a user who carries
            // BREAKAWAY, passes this step, while the same user with SELF_BREAKAWAY still fails
            // unless SELF_BREAKAWAY is also in the list.
            if (userCharaList.FindIndex(x => !x.IsLive) >= 0 || userCharaList.FindIndex(x => (!healBreakaway || x != user) && x.IsBuff(BUFF_TYPE.BREAKAWAY)) >= 0 || userCharaList.FindIndex(x => (!healSelfBreakaway || x != user) && x.IsBuff(BUFF_TYPE.SELF_BREAKAWAY)) >= 0)
            {
                return false;
            }
            if (!ignoreActive)
            {

                // Coop skills check each member's coop readiness instead of IsActive. A member
                // without coop readiness still passes when it has the skill as an always-usable
                // coop skill.
                if (skill.IsCoop)
                {
                    // CheckCoopSkillUserActive looks the members up again through BattleManager by
                    // usedCharaId1 to usedCharaId3 rather than reading userCharaList, so both
                    // sources must name the same characters for the two checks to agree.
                    if (!CheckCoopSkillUserActive(ref skill))
                    {
                        return false;
                    }
                }
                else
                {
                    // For a non-coop skill the list holds only the user, so this is the user's
                    // IsActive flag.
                    if (userCharaList.FindIndex(x => !x.IsActive) >= 0)
                    {
                        return false;
                    }
                }
            }
            // While the CHRONO_ACCEL auto mode runs, coop skills are refused unless the caller
            // opts out.
            if (!ignoreChronoAccel && skill.IsCoop && BattleManager.IsAutoElvezoSystemEnable(AUTO_ELVEZO_SYSTEM_TYPE.CHRONO_ACCEL))
            {
                return false;
            }
            // Stone, freeze, stop and stun block every skill. Paralysis below blocks everything
            // except the normal attack.
            if (userCharaList.FindIndex(x => x.IsDebuffAny(new DEBUFF_TYPE[]
            {
                DEBUFF_TYPE.STONE,
                DEBUFF_TYPE.FREEZE,
                DEBUFF_TYPE.STOP,
                DEBUFF_TYPE.STAN
            })) >= 0)
            {
                return false;
            }
            if (!skill.IsNormalAttack)
            {
                if (userCharaList.FindIndex(x => x.IsDebuff(DEBUFF_TYPE.PARALYSIS)) >= 0)
                {
                    return false;
                }
            }
            // A skill that targets items needs at least one battle item on hand.
            if (skill.IsTargetItemAny && !ItemManager.HaveBattleItem)
            {
                return false;
            }
            // Costs are checked last, so a skill blocked by death, status or missing items is
            // refused before any price is computed. useResRatio, isLook and coopOpenCharaList
            // reach the cost logic only through this call.
            if (!ignoreRes && !CheckSkillUseResource(ref skill, user, useResRatio, isLook,coopOpenCharaList))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Item version of the availability check. It has no resource check and, unlike
        /// IsAvailableSkill, no paralysis check. Only consumables also need a stock of at least
        /// one.
        /// </summary>
        public static bool IsAvailableItem(BattleCharacter user, ITEM_TYPE itemType, int itemId, bool enableLog, bool ignoreActive = false)
        {
            // user must be a live reference; unlike IsAvailableSkill there is no null test and no
            // coop member list, so only this one character is checked.
            if (!user.IsLive || user.IsBuffAny(new BUFF_TYPE[]
            {
                BUFF_TYPE.BREAKAWAY,
                BUFF_TYPE.SELF_BREAKAWAY
            }))
            {
                return false;
            }
            // ignoreActive lets a user that is not active pass while every other rule still
            // applies.
            if (!ignoreActive && !user.IsActive)
            {
                return false;
            }
            if (user.IsDebuffAny(new DEBUFF_TYPE[]
            {
                DEBUFF_TYPE.STONE,
                DEBUFF_TYPE.FREEZE,
                DEBUFF_TYPE.STOP,
                DEBUFF_TYPE.STAN
            }))
            {
                return false;
            }

            if (itemType == ITEM_TYPE.CONSUM)
            {
                if (ItemManager.GetHaveItemNum(itemId) <= 0)
                {
                    return false;
                }
            }
            return true;
        }
        #endregion
        #region Coop
        /// <summary>
        /// Every coop member named by usedCharaId1..3 (ids of 0 or less are skipped) must be
        /// present, alive, not away, and either coop-active or holding one of the three required
        /// skills as always usable.
        /// </summary>
        private static bool CheckCoopSkillUserActive(ref SkillData skill)
        {
            // Non-coop skills pass without any lookup.
            if (!skill.IsCoop)
            {
                return true;
            }
            if (skill.usedCharaId1 > 0)
            {
                // Each lookup here passes false and no list, while CheckCoopSkillEnemyEnable
                // passes true and the members found so far.
                BattleCharacter chara = BattleManager.GetBattleChara(skill.usedCharaId1, false, null);
                if (chara == null || !chara.IsLive || chara.IsBuffAny(new BUFF_TYPE[]
                {
                    BUFF_TYPE.BREAKAWAY,
                    BUFF_TYPE.SELF_BREAKAWAY
                }) || (!chara.IsCoopActive && !chara.charaParam.IsAlwaysUseCoopSkill(new int[]
                {
                    skill.needSkillId1,
                    skill.needSkillId2,
                    skill.needSkillId3
                })))
                {
                    return false;
                }
            }
            // Members 2 and 3 repeat the same test. Each block returns on its first failure, so
            // later members are not looked up once one fails.
            if (skill.usedCharaId2 > 0)
            {
                BattleCharacter chara = BattleManager.GetBattleChara(skill.usedCharaId2, false, null);
                if (chara == null || !chara.IsLive || chara.IsBuffAny(new BUFF_TYPE[]
                {
                    BUFF_TYPE.BREAKAWAY,
                    BUFF_TYPE.SELF_BREAKAWAY
                }) || (!chara.IsCoopActive && !chara.charaParam.IsAlwaysUseCoopSkill(new int[]
                {
                    skill.needSkillId1,
                    skill.needSkillId2,
                    skill.needSkillId3
                })))
                {
                    return false;
                }
            }
            if (skill.usedCharaId3 > 0)
            {
                BattleCharacter chara = BattleManager.GetBattleChara(skill.usedCharaId3, false, null);
                if (chara == null || !chara.IsLive || chara.IsBuffAny(new BUFF_TYPE[]
                {
                    BUFF_TYPE.BREAKAWAY,
                    BUFF_TYPE.SELF_BREAKAWAY
                }) || (!chara.IsCoopActive && !chara.charaParam.IsAlwaysUseCoopSkill(new int[]
                {
                    skill.needSkillId1,
                    skill.needSkillId2,
                    skill.needSkillId3
                })))
                {
                    return false;
                }
            }
            // Reached when every named member passed, and also when no member id is above 0.
            return true;
        }

        /// <summary>
        /// Checks that every coop member id resolves to a battle character. The list of members
        /// found so far is passed to each lookup, and any miss fails the whole skill.
        /// </summary>
        public static bool CheckCoopSkillEnemyEnable(ref SkillData skill)
        {
            if (!skill.IsCoop)
            {
                return true;
            }
            List<BattleCharacter> userCharaList = new List<BattleCharacter>();
            if (skill.usedCharaId1 > 0)
            {
                BattleCharacter userChara = BattleManager.GetBattleChara(skill.usedCharaId1, true, userCharaList);
                if (userChara == null)
                {
                    return false;
                }
                // A member is added only after a successful lookup, so the list passed to the next
                // lookup never holds null.
                userCharaList.Add(userChara);
            }
            if (skill.usedCharaId2 > 0)
            {
                BattleCharacter userChara = BattleManager.GetBattleChara(skill.usedCharaId2, true, userCharaList);
                if (userChara == null)
                {
                    return false;
                }
                userCharaList.Add(userChara);
            }
            if (skill.usedCharaId3 > 0)
            {
                BattleCharacter userChara = BattleManager.GetBattleChara(skill.usedCharaId3, true, userCharaList);
                if (userChara == null)
                {
                    return false;
                }
                userCharaList.Add(userChara);
            }
            // A coop skill with no member id above 0 also returns true.
            return true;
        }

        /// <summary>
        /// Matches by reference. A null list means nobody is coop-open.
        /// </summary>
        public static bool IsCoopOpenCharacter(ref BattleCharacter chara, List<BattleCharacter> coopOpenCharaList)
        {
            if(coopOpenCharaList == null)
            {
                return false;
            }

            for (int cnt = 0; cnt < coopOpenCharaList.Count; cnt++)
            {
                if (chara == coopOpenCharaList[cnt])
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Adjusts a raw MP/HP cost in this order: BOOST, coop-open or always-support surcharge,
        /// coop MP saving, then sublimation saving for non-coop skills. A null character leaves the
        /// cost unchanged.
        /// </summary>
        public static int GetSpendValueAtBattle(BattleCharacter battleChara, int orgSpendValue, ref SkillData skillData, bool isLook = false, bool isCoopOpen = false)
        {
            if (battleChara != null)
            {
                if (battleChara.IsBuff(BUFF_TYPE.BOOST))
                {
                    // GetBuffInfo is read only after IsBuff confirmed BOOST, and the buff value
                    // drives the surcharge formula below.
                    BuffInfo boostBuffInfo = battleChara.charaParam.GetBuffInfo(BUFF_TYPE.BOOST);
                    float hitRate = boostBuffInfo.value;
                    // The surcharge is ceil(cost * (1.5 - value/100)). For example, a cost of 20
                    // with value 30 gives ceil(24.0) = 24. Taking the max with the original means
                    // a large value can never lower the cost.
                    int boostMp = Mathf.CeilToInt(orgSpendValue * (1.5f - hitRate / 100.0f));
                    orgSpendValue = Mathf.Max(orgSpendValue, boostMp);
                }
                // When previewing (isLook), an inactive character that is coop-open or
                // always-support pays the surcharge. When not previewing, the caller decides this
                // through isCoopOpen.
                if (((isLook && !battleChara.IsActive && (battleChara.IsBuff(BUFF_TYPE.COOP_OPEN) || battleChara.charaParam.IsAlwaysUseCoopSkill(new int[]
                {
                        skillData.needSkillId1,
                        skillData.needSkillId2,
                        skillData.needSkillId3
                })))) || (!isLook && isCoopOpen))
                {
                    // Inside the surcharge branch COOP_OPEN is checked first, so a character with
                    // that buff never takes the always-support formula even when it also has an
                    // always-usable coop skill.
                    if (battleChara.IsBuff(BUFF_TYPE.COOP_OPEN))
                    {
                        BuffInfo coopOpenBuffInfo = battleChara.charaParam.GetBuffInfo(BUFF_TYPE.COOP_OPEN);
                        float hitRate = coopOpenBuffInfo.value;
                        // Same formula as BOOST. Example: a cost of 20 with a buff value of 50
                        // gives ceil(20 * 1.0) = 20, so there is no surcharge, and any value above
                        // 50 is held back to the original cost by the max.
                        int upMp = Mathf.CeilToInt(orgSpendValue * (1.5f - hitRate / 100.0f));
                        orgSpendValue = Mathf.Max(orgSpendValue, upMp); // 元の値とで大きいほうを採用
                    }
                    else // 常時控えメンバー支援
                    {
                        short materiaUniqueItemId = battleChara.charaParam.GetMateriaUniqueItemIdFromSkillId(skillData.id); // スキルデータでしかわからないのでこちらに持ってきく
                        float ratio = Mathf.Min(CalcParameter.CalcAlwaysCoopOpenMpRate(materiaUniqueItemId), 1f);
                        // Example: a cost of 10 gives max(15, 20) = 20. With a ratio of 0.4,
                        // round(10 * 0.6) = 6 is subtracted, so the cost is 14. The ratio is
                        // capped at 1, so the reduction is never negative.
                        int boostMp = Mathf.Max(Mathf.FloorToInt(orgSpendValue * 1.5f), (orgSpendValue + 10)); // 1.5倍と＋10の高いほう
                        int reduceMp = Mathf.RoundToInt(orgSpendValue * (1f - ratio));
                        orgSpendValue = boostMp - reduceMp; // 最後に減算
                    }
                }
                // GetCoopPower with COOP_SAVE_MP returns a value only for the member whose CharaId
                // matches battleChara, so each coop member's cost is reduced only by its own
                // saving passive.
                if (skillData.IsCoop)
                {
                    // 合体スキル
                    float reduceMp = GetCoopPower(battleChara.charaParam, ref skillData, BUFF_TYPE.COOP_SAVE_MP);
                    // The reduction is cut to a whole number toward zero, and the cost is floored
                    // at 0.
                    orgSpendValue -= (short)reduceMp;
                    if (orgSpendValue < 0)
                    {
                        orgSpendValue = 0;
                    }
                }
                // Non-coop skills subtract CalcParameter.CalcSublimateSavingMp instead, which
                // receives the cost already raised by BOOST and any surcharge and cast to short.
                if (!skillData.IsCoop)
                {
                    // 合体時以外の合体昇華による節約処理
                    orgSpendValue -= CalcParameter.CalcSublimateSavingMp(ref battleChara, (short)orgSpendValue, skillData.id);
                }
            }
            return orgSpendValue;
        }
        #endregion
        #region IgnoreBuffSpendValues
        /// <summary>
        /// Non-coop skills charge two resources to the user. Coop skills charge each member its own
        /// ch1/ch2/ch3 costs. The first member is always checked. Members 2 and 3 are checked only
        /// when their id is above 0.
        /// </summary>
        private static bool CheckSkillUseResource(ref SkillData skill, BattleCharacter user, short useResRatio = 100, bool isLook = false, List<BattleCharacter> coopOpenCharaList = null)
        {
            // Every cost reaches CheckResourceChara already priced by GetSpendValueAtBattle. The
            // percent scaling by useResRatio is applied after that, inside CheckResourceChara.
            if (skill.IsCoop == false)
            {
                // Non-coop costs are priced with isLook and the coop-open flag left at their
                // defaults and with a non-coop skill, so only BOOST and sublimation saving can
                // change them here.
                if (!CheckResourceChara(skill.ch1_SpendRes1, GetSpendValueAtBattle(user, skill.ch1_SpendValue1, ref skill), user, useResRatio))
                {
                    return false;
                }
                if (!CheckResourceChara(skill.ch1_SpendRes2, GetSpendValueAtBattle(user, skill.ch1_SpendValue2, ref skill), user, useResRatio))
                {
                    return false;
                }
            }
            else // 合体スキルの場合
            {
                // Member 1 is read without the id test used for members 2 and 3. The same
                // checkUser variable is then reassigned, and each member is tested against its own
                // ch1, ch2 or ch3 cost pair.
                BattleCharacter checkUser = BattleManager.GetBattleChara(skill.usedCharaId1, false, null);
                // The coop-open flag is worked out per member from coopOpenCharaList, and it
                // decides whether the surcharge applies when not previewing.
                if (!CheckResourceChara(skill.ch1_SpendRes1, GetSpendValueAtBattle(checkUser, skill.ch1_SpendValue1, ref skill, isLook, IsCoopOpenCharacter(ref checkUser, coopOpenCharaList)), checkUser, useResRatio))
                {
                    return false;
                }
                if (!CheckResourceChara(skill.ch1_SpendRes2, GetSpendValueAtBattle(checkUser, skill.ch1_SpendValue2, ref skill, isLook, IsCoopOpenCharacter(ref checkUser, coopOpenCharaList)), checkUser, useResRatio))
                {
                    return false;
                }
                if (skill.usedCharaId2 > 0)
                {
                    checkUser = BattleManager.GetBattleChara(skill.usedCharaId2, false, null);

                    if (!CheckResourceChara(skill.ch2_SpendRes1, GetSpendValueAtBattle(checkUser, skill.ch2_SpendValue1, ref skill, isLook, IsCoopOpenCharacter(ref checkUser, coopOpenCharaList)), checkUser, useResRatio))
                    {
                        return false;
                    }
                    if (!CheckResourceChara(skill.ch2_SpendRes2, GetSpendValueAtBattle(checkUser, skill.ch2_SpendValue2, ref skill, isLook, IsCoopOpenCharacter(ref checkUser, coopOpenCharaList)), checkUser, useResRatio))
                    {
                        return false;
                    }
                }
                if (skill.usedCharaId3 > 0)
                {
                    checkUser = BattleManager.GetBattleChara(skill.usedCharaId3, false, null);

                    if (!CheckResourceChara(skill.ch3_SpendRes1, GetSpendValueAtBattle(checkUser, skill.ch3_SpendValue1, ref skill, isLook, IsCoopOpenCharacter(ref checkUser, coopOpenCharaList)), checkUser, useResRatio))
                    {
                        return false;
                    }
                    if (!CheckResourceChara(skill.ch3_SpendRes2, GetSpendValueAtBattle(checkUser, skill.ch3_SpendValue2, ref skill, isLook, IsCoopOpenCharacter(ref checkUser, coopOpenCharaList)), checkUser, useResRatio))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// A resource type of 0 or a cost of 0 always passes. A ratio other than 100 scales the
        /// cost with rounding up: a cost of 15 at 50% needs 8.
        /// </summary>
        public static bool CheckResourceChara(short resType, int needValue, BattleCharacter battleChara, short useRatio = 100)
        {
            if (resType == 0 || needValue == 0)
            {
                return true;
            }

            // Example of a ratio of 0: every positive cost becomes 0 and still goes on to the
            // comparison, so MP always passes and HP passes while Hp is above 0.
            if (useRatio != 100)
            {
                needValue = Mathf.CeilToInt(((float)needValue * (float)useRatio / 100.0f));
            }
            switch ((SkillData.RES)resType)
            {
                case SkillData.RES.MP:
                    // battleChara must be a live reference once a nonzero type and cost reach the
                    // switch.
                    if (battleChara.charaParam.Mp < needValue)
                        return false;
                    break;
                case SkillData.RES.HP:
                    // HP uses <=, so a skill can never spend the user's last HP point. MP may be
                    // spent down to exactly 0. Resource types other than MP and HP always pass.
                    if (battleChara.charaParam.Hp <= needValue)
                        return false;
                    break;
            }
            return true;
        }
        #endregion
        #region ElvezoSys
        /// <summary>
        /// True when any command-slot materia grants a skill that has the given power-manage
        /// collision. Slots whose item or skill cannot be resolved are skipped.
        /// </summary>
        public static bool HasPowManageTypeMaterial(BattleCharacter chara, BattleCollisionData.POWER_MANAGE_TYPE powManageType)
        {
            for (int i = 0; i < chara.charaParam.Materia.materiaSlot.Length; i++)
            {
                MateriaSlot materiaSlotData = chara.charaParam.Materia.materiaSlot[i];
                ItemData invokeItemData;
                if (!ItemManager.GetItemDataFromUniqueId(materiaSlotData.uniqueItemID, out invokeItemData))
                {
                    continue;
                }
                // Only command-slot materia count here. HasElvezoTypeMaterial and GetElvezoList
                // scan the non-command slots instead.
                if (invokeItemData.param.slotType != SLOT_TYPE.SLOT_TYPE_COMMAND)
                {
                    continue;
                }
                SkillData useSkill;
                if (!ParameterManager.GetSkillData(invokeItemData.param.skillId, out useSkill))
                {
                    continue;
                }
                if (useSkill.HasPowManageCollision(powManageType))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// セツナシステム：自動発動
        /// </summary>
        /// <param name="chara"></param>
        /// <returns></returns>
        public static bool CheckAdventAutoElvezoSystem(BattleCharacter chara)
        {
            // Auto mode needs the global permission and at least one gauge stock.
            if (!BattleManager.CanAutoElvezoSystemAdvent || chara.atParam.elvezoGaugeStock <= 0)
            {
                return false;
            }

            // The global base rate is read on each call, so a change to the global data takes
            // effect on the next check.
            float baseAdventRatio = ParameterManager.GetGlobalData().elvezoAdventRatio; // 発動率基本
            float everyActionCountRatio = 2.0f; // 行動回数補正
            // The chance grows by 2 points per action counted for auto mode. It is capped at 50
            // (the BOOST_POWER_UP_RATIO value is reused as the cap). Example: a base of 10 with 5
            // actions gives 20%.
            float adventRatio = baseAdventRatio + chara.analyzeParam.totalActionCountForAutoElvezo * everyActionCountRatio;
            adventRatio = Mathf.Min(adventRatio, BOOST_POWER_UP_RATIO);
            // The chance is compared with an integer roll from Common.RandomRange(1, 100). A
            // chance of 0 or less never triggers.
            if (adventRatio < Common.RandomRange(1, 100))
            {
                return false;
            }

            List<AutoElvezoSystemData> elvezoList = ParameterManager.GetAutoElvezoSystemDataList();
            // An empty table makes the method return false even when the chance roll succeeded.
            if (elvezoList.IsNullOrEmpty())
            {
                return false;
            }

            // Each entry uses rate1 while HP% is above its hpBorder and rate2 otherwise. The sum
            // of these weights is the range for the weighted pick below.
            float nowHpRatio = ((float)chara.charaParam.Hp / (float)chara.charaParam.MaxHp) * 100.0f;
            // The same weight rule runs twice, once to build the total and once during the walk,
            // so both loops must use the same comparison or the pick range and the bands stop
            // matching.
            float nowRatioTotal = 0;
            for (int cnt = 0; cnt < elvezoList.Count; cnt++)
            {
                // Example: Hp 40 of 100 gives 40. An entry with hpBorder 50 adds rate2, and one
                // with hpBorder 30 adds rate1. An HP percentage exactly equal to the border counts
                // as not above, so it uses rate2.
                nowRatioTotal += nowHpRatio > elvezoList[cnt].hpBorder ? elvezoList[cnt].rate1 : elvezoList[cnt].rate2;
            }

            AutoElvezoSystemData selectedElvezoData = null;
            // Weighted pick over the running sum. Example: weights 30 and 70 pick the first entry
            // for rolls up to 30. When the pick fails, the method still returns true, but no data
            // is registered.
            float nextFindRatio = UnityEngine.Random.Range(1.0f, nowRatioTotal); // 1始まり
            // Weights are summed in list order, so the order of the table decides which roll band
            // belongs to which entry.
            float foundRatioAnchor = 0;
            for (int cnt = 0; cnt < elvezoList.Count; cnt++)
            {
                foundRatioAnchor += nowHpRatio > elvezoList[cnt].hpBorder ? elvezoList[cnt].rate1 : elvezoList[cnt].rate2;
                if (nextFindRatio <= foundRatioAnchor)
                {
                    selectedElvezoData = elvezoList[cnt];
                    break;
                }
            }
            if (selectedElvezoData != null)
            {
                // 発動するのに成功したら、後にシステムによってスキルを発動してもらうため準備する
                BattleManager.SetAutoElvezoSystemData(selectedElvezoData);
            }
            return true;
        }

        /// <summary>
        /// Same scan as HasPowManageTypeMaterial, but only non-command slots are checked, and the
        /// match is on the elvezo system type of the skill.
        /// </summary>
        public static bool HasElvezoTypeMaterial(BattleCharacter chara, ELVEZO_SYSTEM_TYPE elvezoType)
        {
            for (int i = 0; i < chara.charaParam.Materia.materiaSlot.Length; i++)
            {
                MateriaSlot materiaSlotData = chara.charaParam.Materia.materiaSlot[i];
                ItemData invokeItemData;
                if (!ItemManager.GetItemDataFromUniqueId(materiaSlotData.uniqueItemID, out invokeItemData))
                {
                    continue;
                }
                if (invokeItemData.param.slotType == SLOT_TYPE.SLOT_TYPE_COMMAND)
                {
                    continue;
                }
                SkillData useSkill;
                if (!ParameterManager.GetSkillData(invokeItemData.param.skillId, out useSkill))
                {
                    continue;
                }
                ElvezoSystemData elvezoSysData;
                if (!ParameterManager.GetElvezoSystemData(useSkill.elvezoId, out elvezoSysData))
                {
                    continue;
                }
                // type is stored as an int and compared with the enum value cast to int. The
                // method returns on the first matching slot.
                if (elvezoSysData.type == (int)elvezoType)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// セツナシステムを開始可能なリストを取得
        /// </summary>
        /// <param name="chara"></param>
        /// <param name="elvezoType"></param>
        /// <param name="timing"></param>
        public static List<ElvezoSystemData> GetElvezoList(BattleCharacter chara, ref SkillData useSkill, ELVEZO_SYSTEM_TIMING timing)
        {
            // 敵の場合は発動しない
            // セツナシステム不可状態は発動しない

            if (chara.IsEnemy || chara.atParam.elvezoGaugeStock <= 0 || chara.IsDebuff(DEBUFF_TYPE.SEALED))
            {
                // null, not an empty list, is the no-elvezo result. The final return also turns an
                // empty list into null, so callers only need to test for null.
                return null;
            }

            // 合体スキルで合体パーティの状態が発動受付可能か除外
            if (useSkill.IsCoop)
            {
                // パーティメンバーが使用不可のもの
                if (useSkill.usedCharaId1 > 0)
                {
                    // A missing coop member, one without a gauge stock, or one under SEALED
                    // rejects every elvezo for this action, not only the coop ones.
                    BattleCharacter useCoopChara = BattleManager.GetBattleChara(useSkill.usedCharaId1, false);
                    if (useCoopChara == null || useCoopChara.atParam.elvezoGaugeStock <= 0 || useCoopChara.IsDebuff(DEBUFF_TYPE.SEALED))
                    {
                        return null;
                    }
                }
                if (useSkill.usedCharaId2 > 0)
                {
                    BattleCharacter useCoopChara = BattleManager.GetBattleChara(useSkill.usedCharaId2, false);
                    if (useCoopChara == null || useCoopChara.atParam.elvezoGaugeStock <= 0 || useCoopChara.IsDebuff(DEBUFF_TYPE.SEALED))
                    {
                        return null;
                    }
                }
                if (useSkill.usedCharaId3 > 0)
                {
                    BattleCharacter useCoopChara = BattleManager.GetBattleChara(useSkill.usedCharaId3, false);
                    if (useCoopChara == null || useCoopChara.atParam.elvezoGaugeStock <= 0 || useCoopChara.IsDebuff(DEBUFF_TYPE.SEALED))
                    {
                        return null;
                    }
                }
            }

            // Sources are added in this order: the skill's own elvezo, the materia in slot order,
            // then the three special buffs. Only the first entry of each type is kept, so an
            // earlier source wins when two sources share a type.
            List<ElvezoSystemData> useableElvezoList = new List<ElvezoSystemData>();
            // スキル専用セツナシステムを追加
            if (useSkill.elvezoId > 0)
            {
                // GetAvailableElvezoSystemData filters by timing and coop use, and for link combo
                // and revival counter it writes the skill to run into the returned data.
                ElvezoSystemData elvezoSysData = GetAvailableElvezoSystemData(chara, ref useSkill, useSkill.elvezoId, timing);
                if (elvezoSysData != null && useableElvezoList.FindIndex(x => x.type == elvezoSysData.type) < 0)
                {
                    useableElvezoList.Add(elvezoSysData);
                }
            }
            // キャラクターに装備しているセツナシステムを追加
            for (int i = 0; i < chara.charaParam.Materia.materiaSlot.Length; i++)
            {
                MateriaSlot materiaSlotData = chara.charaParam.Materia.materiaSlot[i];
                ItemData invokeItemData;
                if (!ItemManager.GetItemDataFromUniqueId(materiaSlotData.uniqueItemID, out invokeItemData))
                {
                    continue;
                }
                if (invokeItemData.param.slotType == SLOT_TYPE.SLOT_TYPE_COMMAND)
                {
                    continue;
                }
                SkillData useMateriaSkill;
                if (!ParameterManager.GetSkillData(invokeItemData.param.skillId, out useMateriaSkill))
                {
                    continue;
                }
                // The acting skill is what gets tested here. Only the elvezo id comes from the
                // materia's skill, so timing, coop and link-combo checks are made against the
                // action being taken.
                ElvezoSystemData elvezoSysData = GetAvailableElvezoSystemData(chara, ref useSkill, useMateriaSkill.elvezoId, timing);
                if (elvezoSysData != null && useableElvezoList.FindIndex(x => x.type == elvezoSysData.type) < 0)
                {
                    useableElvezoList.Add(elvezoSysData);
                }
            }

            // 特殊なセツナシステム
            List<BuffInfo> spElvezoInfo = chara.charaParam.GetBuffInfoAny(new BUFF_TYPE[]
            {
                BUFF_TYPE.ELVEZO_NOT_DAMAGE,
                BUFF_TYPE.ELVEZO_REPLAY_SEQUENCE,
                BUFF_TYPE.ZONE_10
            });
            // Each of the three buffs stores an elvezo id in its orgValue. Buff types not present
            // add nothing.
            if (!spElvezoInfo.IsNullOrEmpty())
            {
                for (int cnt = 0; cnt < spElvezoInfo.Count; cnt++)
                {
                    // -1 means no id was read. An id of 0 read from a buff is still looked up.
                    int elvezoId = -1;
                    if (spElvezoInfo[cnt].buffType == BUFF_TYPE.ELVEZO_NOT_DAMAGE)
                    {
                        // orgValue is used rather than value so that skill-level scaling does not
                        // change the elvezo id.
                        elvezoId = (int)chara.charaParam.GetBuffInfo(BUFF_TYPE.ELVEZO_NOT_DAMAGE).orgValue; // プレイヤー側パッシブで付与する場合はスキルLVアップによる影響を受けない、素の値を参照する
                    }
                    else if (spElvezoInfo[cnt].buffType == BUFF_TYPE.ELVEZO_REPLAY_SEQUENCE)
                    {
                        elvezoId = (int)chara.charaParam.GetBuffInfo(BUFF_TYPE.ELVEZO_REPLAY_SEQUENCE).orgValue; // プレイヤー側パッシブで付与する場合はスキルLVアップによる影響を受けない、素の値を参照する
                    }
                    else if (spElvezoInfo[cnt].buffType == BUFF_TYPE.ZONE_10)
                    {
                        elvezoId = (int)chara.charaParam.GetBuffInfo(BUFF_TYPE.ZONE_10).orgValue; // プレイヤー側パッシブで付与する場合はスキルLVアップによる影響を受けない、素の値を参照する
                    }
                    if (elvezoId >= 0)
                    {
                        ElvezoSystemData elvezoSysData = GetAvailableElvezoSystemData(chara, ref useSkill, elvezoId, timing);
                        if (elvezoSysData != null && useableElvezoList.FindIndex(x => x.type == elvezoSysData.type) < 0)
                        {
                            useableElvezoList.Add(elvezoSysData);
                        }
                    }
                }
            }

            // 二つ以上のセツナシステムが使用可能の場合、ランダムで一つだけ選出する
            List<ElvezoSystemData> overlapElvezoSysData = useableElvezoList.FindAll(x => !x.isOverlap);
            // Entries with isOverlap set are always kept. Among the rest only the highest priority
            // survives, and ties are broken by Common.RandomFromList. Example: non-overlap entries
            // with priorities 2, 5 and 5 leave one of the two 5s next to every overlap entry.
            if (!overlapElvezoSysData.IsNullOrEmpty())
            {
                short maxPriority = overlapElvezoSysData.Max(x => x.priority);
                List<ElvezoSystemData> maxPriorityElvezoList = overlapElvezoSysData.FindAll(x => x.priority == maxPriority);
                ElvezoSystemData selectedElvezoData = Common.RandomFromList(maxPriorityElvezoList);
                // Removal compares references, so the chosen entry stays even if another entry
                // holds equal values.
                useableElvezoList.RemoveAll(x => !x.isOverlap && x != selectedElvezoData);
            }

            return useableElvezoList.Count > 0 ? useableElvezoList : null;
        }

        /// <summary>
        /// セツナシステムが発動可能かデータを取得
        /// </summary>
        private static ElvezoSystemData GetAvailableElvezoSystemData(BattleCharacter chara, ref SkillData useSkill, int elvezoId, ELVEZO_SYSTEM_TIMING timing)
        {
            ElvezoSystemData elvezoSysData;
            if (!ParameterManager.GetElvezoSystemData(elvezoId, out elvezoSysData))
            {
                return null;
            }
            // Timing is stored as an int, and an entry for any other timing is dropped.
            if (elvezoSysData.timing != (int)timing)
            {
                return null;
            }
            if (elvezoSysData.isCoop && !useSkill.IsCoop) // 合体スキルではないけど、合体スキルで発動させようとした
            {
                return null;
            }
            ELVEZO_SYSTEM_TYPE elvezoType = (ELVEZO_SYSTEM_TYPE)elvezoSysData.type;
            // 発動条件をチェックする　可能であれば、skillIdを書き換えて発動してもらう
            // リンクコンボ、リバイバルカウンター
            if (elvezoType == ELVEZO_SYSTEM_TYPE.LINK_COMBO) // リンクコンボ
            {
                // Link combo is offered only when BattleManager reports a skill id above 0 for
                // this character and skill. That id is written into skillId so the entry carries
                // the skill to run.
                int invokeSkillId = BattleManager.CheckLinkComboInvocation(chara, useSkill.id);
                if (invokeSkillId <= 0)
                {
                    return null;
                }
                elvezoSysData.skillId = invokeSkillId;
            }
            // Revival counter follows the same pattern, with the skill id chosen by
            // CheckRevivalCounterInvocation.
            if (elvezoType == ELVEZO_SYSTEM_TYPE.REVIVAL_COUNTER) // リバイバルカウンター
            {
                int invokeSkillId = CheckRevivalCounterInvocation(chara, elvezoSysData);
                if (invokeSkillId <= 0)
                {
                    return null;
                }
                elvezoSysData.skillId = invokeSkillId;
            }
            // Other elvezo types pass through with no further condition once timing and coop use
            // match.
            return elvezoSysData;
        }

        /// <summary>
        /// リバイバルカウンターの発動判定
        /// </summary>
        private static int CheckRevivalCounterInvocation(BattleCharacter user, ElvezoSystemData elvezoSysData)
        {
            // value is a percent of max HP. Example: MaxHp 2000 with value 25 gives a border of
            // 500, so the counter is possible at Hp 500 or below.
            float hpBorder = user.charaParam.MaxHp * (elvezoSysData.value / 100.0f); // 発動条件に対する本表示値
            if (user.charaParam.Hp > hpBorder)
            {
                return -1;
            }
            // 戦闘用の合体スキルから攻撃スキルを一つ選ぶ
            List<CharacterParameter.CommandSkill> commandSkillList = user.charaParam.commandSkillList.FindAll(x => x.isBattle && x.isCoop);
            // Only coop command skills marked for battle are candidates. With none the counter is
            // not offered.
            if (commandSkillList.IsNullOrEmpty())
            {
                return -1;
            }
            // Candidates are tried in random order. A candidate must be an attack skill that
            // passes IsAvailableSkill with the activity and chrono-accel checks ignored, and its
            // cost scaled by value2 percent.
            while (commandSkillList.Count > 0)
            {
                CharacterParameter.CommandSkill command = Common.RandomFromList(commandSkillList);
                int useSkillId = command.skillId;
                SkillData useSkill;
                if (ParameterManager.GetSkillData(useSkillId, out useSkill))
                {
                    if (useSkill.IsAttackSkill && IsAvailableSkill(user, useSkillId, false, true, false, true, (short)elvezoSysData.value2))
                    {
                        return useSkillId;
                    }
                }
                // The failed candidate is removed, so the loop ends after at most one try per
                // skill.
                commandSkillList.Remove(command);
            }
            // -1 when every candidate failed, which GetAvailableElvezoSystemData treats as not
            // available.
            return -1;
        }
        #endregion
        #region API
        /// <summary>
        /// セツナシステム自動発動のスキルID
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static bool IsAutoElvezoSystem(int id)
        {
            // Every id at or above the start index counts as an auto elvezo skill, and every id
            // below it as an ordinary skill.
            return Common.AUTO_ELVEZO_ID_START_INDEX <= id; //スキルIDは「99999未満」の仕様、ヘルプ表示にも絡むので勝手にケタを増やして対応しないように
        }

        /// <summary>
        /// Resolves one hit: miss roll, critical roll, damage by collision type, collision ratio,
        /// the PHASE_SHIFT sublimation bonus, elvezo cut or nullify, then a clamp to at least 0.
        /// An unknown skill id returns an empty NONE result before any roll.
        /// </summary>
        public static Damage GetDamage(BattleCharacter user, BattleCharacter target, ref CollisionManageParameter manageParam, List<CollisionManageParameter> powerManageList, BattleActionSequence btlActSeq, int skillId, int hitEnemyNum, float distanceCollisionAndTarget, short colValueRatio, bool isExtraAttack)
        {
            Damage damage;

            // Damage is a struct used without new, so every field is set before any return. The
            // zeroed NONE result is what an unknown skill id gets.
            damage.valueHp = 0;
            damage.valueMp = 0;
            damage.ratio = 0;
            damage.isCritical = false;
            damage.element = ELEMENT.NONE;
            damage.judge = Damage.JUDGE.NONE;
            damage.elvezoSysDmg = false;

            SkillData skillData;
            if (!ParameterManager.GetSkillData(skillId, out skillData))
            {
                return damage;
            }
            // 命中率の計算
            float hitRate = GetHitRate(user, target, ref manageParam, skillData.shadowAvoid);
            // Random.Range over floats includes 100, so a hit rate of 100 or more always hits. A
            // rate below 1 always misses.
            if (UnityEngine.Random.Range(1.0f, 100.0f) > hitRate)
            {
                // A miss returns before the critical roll, so a missed hit never touches the
                // critical flags or the critical counter.
                damage.judge = Damage.JUDGE.MISS;
                return damage;
            }

            // クリティカル率計算
            float criticalRate = GetCriticalRate(user, target, ref manageParam, btlActSeq, isExtraAttack);
            // Same kind of roll as the hit check: a rate of 100 or more is always critical and a
            // rate below 1 never is. Example: a rate of 25 is critical for rolls from 1 up to 25.
            if (UnityEngine.Random.Range(1.0f, 100.0f) <= criticalRate)
            {
                damage.isCritical = true;
                // The critical flag is also stored on the user and on BattleManager.
                // GetCriticalPower reads it later in the same hit.
                user.IsCritical = true;
                // フェーズカウンター
                BattleManager.AddBattlePersonalCounter(user, BattlePersonalCounterParam.COUNT_TYPE.CRITICAL_COUNT, 1, -1, false);
                // This method only ever sets BattleManager.IsCritical to true, while
                // user.IsCritical is set on every hit that passes the hit roll.
                BattleManager.IsCritical = true;
            }
            else
            {
                // Cleared on a non-critical roll so that a flag left from an earlier hit does not
                // carry into this one.
                user.IsCritical = false;
            }

            // Exactly one branch runs, chosen by the collision value type. The attack routines
            // fill damage through ref, and each sets its own judge.
            if (IsPhysicalAttackCollision(manageParam.valueType))
            {
                GetPhysicalAttackDamage(user, target, ref manageParam, powerManageList, btlActSeq, ref skillData, hitEnemyNum,
                    distanceCollisionAndTarget, ref damage, isExtraAttack);
            }
            else if (IsMagicAttackCollision(manageParam.valueType))
            {
                GetMagicAttackDamage(user, target, ref manageParam, powerManageList, btlActSeq, ref skillData, hitEnemyNum,
                    distanceCollisionAndTarget, ref damage);
            }
            else if (IsSpecialAttackCollision(manageParam.valueType))
            {
                GetSpecialAttackDamage(user, target, ref manageParam, powerManageList, btlActSeq, ref skillData, hitEnemyNum,
                    distanceCollisionAndTarget, ref damage);
            }
            else if (IsRatioAttackCollision(manageParam.valueType))
            {
                // Ratio attacks leave the value at 0 and pass the percentage in ratio. Fixed
                // attacks put the same amount into both HP and MP, and the judge decides which one
                // applies.
                damage.ratio = manageParam.argument1;
                // For ratio and fixed attacks argument2 names the attack target (HP, MP or both),
                // while the attack routines read the same field as the element.
                switch ((BattleCollisionData.ATTACK_TYPE)(int)manageParam.argument2)
                {
                    case BattleCollisionData.ATTACK_TYPE.HP:
                        damage.judge = Damage.JUDGE.RATIO_HP;
                        break;
                    case BattleCollisionData.ATTACK_TYPE.MP:
                        damage.judge = Damage.JUDGE.RATIO_MP;
                        break;
                    case BattleCollisionData.ATTACK_TYPE.ALL:
                        damage.judge = Damage.JUDGE.RATIO_ALL;
                        break;
                }
            }
            else if (IsFixAttackCollision(manageParam.valueType))
            {
                // Fixed damage is argument1 rounded down, placed in both values.
                damage.valueHp = Mathf.FloorToInt(manageParam.argument1);
                damage.valueMp = (short)Mathf.FloorToInt(manageParam.argument1);
                switch ((BattleCollisionData.ATTACK_TYPE)(int)manageParam.argument2)
                {
                    case BattleCollisionData.ATTACK_TYPE.HP:
                        damage.judge = Damage.JUDGE.FIX_HP;
                        break;
                    case BattleCollisionData.ATTACK_TYPE.MP:
                        damage.judge = Damage.JUDGE.FIX_MP;
                        break;
                    case BattleCollisionData.ATTACK_TYPE.ALL:
                        damage.judge = Damage.JUDGE.FIX_ALL;
                        break;
                }
            }
            else if (IsHealCollision(manageParam.valueType, false, false))
            {
                // GetHealDamage rebuilds the Damage through out, so the critical flag rolled above
                // is passed in to keep it, and isBattle is true so the in-battle multipliers
                // apply.
                GetHealDamage(user.charaParam, target.charaParam, ref manageParam, powerManageList, out damage, target.IsLive, 
                    btlActSeq.SelectActiontype, btlActSeq.IsSublimateElvezoAttack, btlActSeq.IsElvezoSysAction, skillData.IsCoop, true, damage.isCritical);
            }
            else
            {
                damage.judge = Damage.JUDGE.NONE;
            }
            // A negative colValueRatio means the ratio is not applied. Example: 250 damage at 40
            // gives 100.
            if (colValueRatio >= 0)
            {
                // 当たり判定の数値率を適用
                damage.valueHp = Mathf.FloorToInt(damage.valueHp * ((float)colValueRatio / 100.0f));
                damage.valueMp = (short)Mathf.FloorToInt(damage.valueMp * ((float)colValueRatio / 100.0f));
            }

            // 合体昇華システム
            // 装備している武器の合体昇華に応じて威力アップ
            if (user.IsPlayer && BattleManager.IsAutoElvezoSystemEnable(AUTO_ELVEZO_SYSTEM_TYPE.PHASE_SHIFT))
            {
                // A unique id of 0 skips the sublimation bonus.
                short selectWeponUniqueId = user.charaParam.GetMateriaUniqueItemIdFromSkillId(skillId);
                if (selectWeponUniqueId != 0)
                {
                    // 武器の昇華数を獲得
                    HaveItemInfo itemInfo = ItemManager.GetItemInfoFromUniqueId(selectWeponUniqueId);
                    int sublimationCount = itemInfo.GetSublimationCount();
                    if (sublimationCount > 0)
                    {
                        // Each sublimation adds floor(damage * value2/100) again. Example: 200
                        // damage, value2 = 10 and 3 sublimations give 200 + 3*20 = 260. This runs
                        // before CUT_DAMAGE, so the cut applies to the raised value.
                        damage.valueHp += sublimationCount * Mathf.FloorToInt(damage.valueHp * (BattleManager.AutoElvezoSystemData.value2 / 100.0f));
                        damage.valueMp += (short)(sublimationCount * Mathf.FloorToInt(damage.valueMp * (BattleManager.AutoElvezoSystemData.value2 / 100.0f)));
                    }
                }
            }

            if (IsPhysicalAttackCollision(manageParam.valueType) ||
                IsMagicAttackCollision(manageParam.valueType) ||
                IsSpecialAttackCollision(manageParam.valueType))
            {
                // 使用アクションにセツナシステムの特殊行動条件が含まれる場合は弾き判定
                if (btlActSeq.IsElvezoSysTypeEnable(ELVEZO_SYSTEM_TYPE.CUT_DAMAGE))
                {
                    BattleCharacter elvezoSysPlayer = BattleManager.GetBattleChara(btlActSeq.ElvezoUserId);
                    // Cut and nullify protect only the player who started the elvezo, and only
                    // against attack collisions.
                    if (target.IsPlayer && target == elvezoSysPlayer)
                    {
                        // The value is the percent kept, not the percent removed. Example: 300
                        // damage with a cut value of 40 becomes 120.
                        float cutDamageRatio = btlActSeq.GetElvezoSysValue(ELVEZO_SYSTEM_TYPE.CUT_DAMAGE);
                        if (cutDamageRatio > 0)
                        {
                            damage.valueHp = Mathf.FloorToInt(damage.valueHp * ((float)cutDamageRatio / 100.0f));
                            damage.valueMp = (short)Mathf.FloorToInt(damage.valueMp * ((float)cutDamageRatio / 100.0f));
                        }
                    }
                }
                // Runs after the cut, so with both types active the protected player takes 0.
                if (btlActSeq.IsElvezoSysTypeEnable(ELVEZO_SYSTEM_TYPE.NOT_DAMAGE))
                {
                    BattleCharacter elvezoSysPlayer = BattleManager.GetBattleChara(btlActSeq.ElvezoUserId);
                    if (target.IsPlayer && target == elvezoSysPlayer)
                    {
                        damage.valueHp = 0;
                        damage.valueMp = 0;
                    }
                }
            }
            // Final floor. The decay and resistance steps can push damage below 0.
            if (damage.valueHp < 0)
            {
                damage.valueHp = 0;
            }
            if (damage.valueMp < 0)
            {
                damage.valueMp = 0;
            }
            return damage;
        }

        /// <summary>
        /// Physical formula: attack minus half the defense, after the user's ignore-defense
        /// percentage. Collision power is applied as a percent, then the special power and decay,
        /// then the element, the critical multiplier, PHASE_SHIFT absorption, and the
        /// PHYSICAL_COUNTER block.
        /// </summary>
        public static void GetPhysicalAttackDamage(BattleCharacter user, BattleCharacter target, ref CollisionManageParameter manageParam, List<CollisionManageParameter> powerManageList, BattleActionSequence btlActSeq, ref SkillData skillData, int hitEnemyNum, float distanceCollisionAndTarget, ref Damage damage, bool isExtraAttack)
        {
            // The judge is set first, and the PHYSICAL_COUNTER block at the end may overwrite it
            // with MISS.
            damage.judge = Damage.JUDGE.ATK_PHYSIC;
            int atk = user.charaParam.Attack;
            // Example: defense 100 with 20% ignored gives floor(80/2) = 40.
            int def = Mathf.FloorToInt((target.charaParam.Defense - target.charaParam.Defense * (user.charaParam.IgnorePhysicalDefence / 100.0f)) / 2.0f);
            // An IgnorePhysicalDefence above 100 would make the halved defense negative, so it is
            // held at 0 before any further reduction.
            if (def < 0)
            {
                def = 0;
            }
            if (IsIgnoreDefCollision(manageParam.valueType))
            {
                float ignoreDefenseRatio = manageParam.argument4; // 無視防御率
                if (ignoreDefenseRatio > 0.0f)
                {
                    // Ignore-defense collisions remove argument4% of the already halved defense.
                    def -= Mathf.FloorToInt(def * (ignoreDefenseRatio / DEFAULT_HIT_RATE));
                }
            }
            // 与えるダメージの計算
            damage.valueHp = atk - def;
            if (damage.valueHp < 0)
            {
                damage.valueHp = 0;
            }
            // 当たり判定威力＆スキル習得レベルによる威力計算
            float collisionPower = manageParam.argument1;
            // argument1 is the collision power in percent. CalcCollisionPower adds to it, and
            // every POWER_RATIO entry in powerManageList then scales the sum.
            collisionPower += CalcParameter.CalcCollisionPower(user.charaParam, true, (ELEMENT)(int)manageParam.argument2, btlActSeq.IsElvezoSysAction, skillData.IsCoop);
            collisionPower = GetCalcResultColPowerRatio(collisionPower, powerManageList);
            // スキルアップを参照して威力を増加させる
            if (!skillData.IsNormalAttack)
            {
                // Skill-up, coop, elvezo and BOOST multipliers apply only to non-normal attacks.
                // Normal attacks use counter, chase or extra-attack percentages instead.
                collisionPower *= CalcParameter.CalcSkillUpRate(user, damage.isCritical);
                // 合体昇華システムスキル威力アップ倍率（合体スキルのみ＆セツナシステムのみ）
                if (skillData.IsCoop)
                {
                    collisionPower *= user.sublimationBonus.coopDamageRate;
                }
                if (btlActSeq.IsElvezoSysAction)
                {
                    collisionPower *= user.sublimationBonus.elvezoRate;
                }
                // ブースト
                if (user.IsBuff(BUFF_TYPE.BOOST))
                {
                    // BOOST multiplies power by 1.5.
                    collisionPower = collisionPower + (collisionPower / 2);
                }
            }
            else
            {
                // 反撃によるスキル倍率を反映（通常攻撃のみ）
                if (user.IsCounter && user.IsBuff(BUFF_TYPE.PHYSICAL_COUNTER))
                {
                    // Counter and chase are exclusive: a counter with PHYSICAL_COUNTER is checked
                    // first, and a chase uses PHYSICAL_CHASE before MAGIC_CHASE. A buff value of 0
                    // or less leaves the power unchanged.
                    BuffInfo counterInfo = user.charaParam.GetBuffInfo(BUFF_TYPE.PHYSICAL_COUNTER);
                    if (counterInfo.value > 0.0f)
                    {
                        // Example: a power of 120 with a counter value of 150 becomes 180.
                        collisionPower *= counterInfo.value / 100.0f;
                    }
                }
                else if (user.IsChase)
                {
                    if (user.IsBuff(BUFF_TYPE.PHYSICAL_CHASE))
                    {
                        BuffInfo chaseInfo = user.charaParam.GetBuffInfo(BUFF_TYPE.PHYSICAL_CHASE);
                        if (chaseInfo.value > 0.0f)
                        {
                            collisionPower *= chaseInfo.value / 100.0f;
                        }
                    }
                    else if (user.IsBuff(BUFF_TYPE.MAGIC_CHASE))
                    {
                        BuffInfo chaseInfo = user.charaParam.GetBuffInfo(BUFF_TYPE.MAGIC_CHASE);
                        if (chaseInfo.value > 0.0f)
                        {
                            collisionPower *= chaseInfo.value / 100.0f;
                        }
                    }
                }
                // The extra-attack multiplier stacks on top of any counter or chase multiplier
                // already applied.
                if (isExtraAttack && user.IsBuff(BUFF_TYPE.EXTRA_ATTACK))
                {
                    BuffInfo chaseInfo = user.charaParam.GetBuffInfo(BUFF_TYPE.EXTRA_ATTACK);
                    if (chaseInfo.value > 0.0f)
                    {
                        collisionPower *= chaseInfo.value / 100.0f;
                    }
                }
            }
            // Example: a base of 200 with a collision power of 150 gives 300.
            damage.valueHp = Mathf.FloorToInt(damage.valueHp * (collisionPower / 100.0f));
            // The skill element is stored in argument2 as a float and cast through int.
            ELEMENT skillElement = ((ELEMENT)(int)manageParam.argument2);
            damage.element = GetAttackElement(skillElement, btlActSeq, user, true);
            float addValue = GetSpecialPower(user.charaParam, target.charaParam, powerManageList, ref skillData, damage.element, damage.isCritical, btlActSeq.IsElvezoSysAction);
            float addRate = GetDecayPower(ref manageParam, powerManageList, hitEnemyNum, distanceCollisionAndTarget, target);
            // The special power adds addValue per 180 points of damage, and the decay removes
            // addRate percent. Example: 360 damage with addValue 20 and addRate 10 gives (360 +
            // 40) * 0.9 = 360. An addRate above 100 makes the result negative, and GetDamage
            // clamps it afterward.
            damage.valueHp = Mathf.FloorToInt((damage.valueHp + addValue * (damage.valueHp / 180.0f)) * ((100 - addRate) / 100));
            // 属性攻撃力が通常攻撃力を上回っている場合は上書きする。
            damage.valueHp = GetElementFixDamage(damage.valueHp, user, target, skillElement, damage.element, true, powerManageList, btlActSeq);
            // クリティカル威力によるダメージの補正
            if (damage.isCritical)
            {
                float criticalPer = user.charaParam.CriticalDamage / DEFAULT_HIT_RATE;
                // The critical multiplier is 1.5 plus CriticalDamage/100. For example,
                // CriticalDamage 20 gives x1.7.
                damage.valueHp = Mathf.FloorToInt(damage.valueHp * (CRITICAL_DAMAGE_RATIO_PHYSIC_ATK + criticalPer));
            }
            // フェーズシフトの吸収判定
            if (target.IsBuff(BUFF_TYPE.PHASE_SHIFT))
            {
                // The absorbed damage is handed to the target's return store before being zeroed.
                target.AddPhaseShiftReturnDamage(damage.valueHp);
                damage.valueHp = 0;
            }
            // 遮断判定（反撃は不可）
            if (target.IsBuff(BUFF_TYPE.PHYSICAL_COUNTER))
            {
                // A target with PHYSICAL_COUNTER turns the hit into a miss with 0 damage, and the
                // collision is still reported as hit.
                damage.judge = Damage.JUDGE.MISS;
                damage.valueHp = 0;
                BattleManager.CollisionHit(manageParam.valueType);
            }
        }

        /// <summary>
        /// Same pipeline as physical, using magic stats. The user's own element is not added, there
        /// are no counter or chase modifiers, there is no counter block, and the critical base is
        /// 1.4.
        /// </summary>
        public static void GetMagicAttackDamage(BattleCharacter user, BattleCharacter target, ref CollisionManageParameter manageParam, List<CollisionManageParameter> powerManageList, BattleActionSequence btlActSeq, ref SkillData skillData, int hitEnemyNum, float distanceCollisionAndTarget, ref Damage damage)
        {
            // Set to ATK_MAGIC, and nothing later in this routine changes it.
            damage.judge = Damage.JUDGE.ATK_MAGIC;
            int atk = user.charaParam.MagicAttack;
            // Example: magic defense 80 with 25 percent ignored gives floor(60 / 2) = 30.
            int def = Mathf.FloorToInt((target.charaParam.MagicDefense - target.charaParam.MagicDefense * (user.charaParam.IgnoreMagicDefence / 100.0f)) / 2.0f);
            if (def < 0)
            {
                def = 0;
            }
            if (IsIgnoreDefCollision(manageParam.valueType))
            {
                float ignoreDefenseRatio = manageParam.argument4; // 無視防御率
                if (ignoreDefenseRatio > 0.0f)
                {
                    def -= Mathf.FloorToInt(def * (ignoreDefenseRatio / DEFAULT_HIT_RATE));
                }
            }
            // 与えるダメージの計算
            damage.valueHp = atk - def;
            if (damage.valueHp < 0)
            {
                damage.valueHp = 0;
            }
            // 当たり判定威力＆スキル習得レベルによる威力計算
            float collisionPower = manageParam.argument1;
            collisionPower += CalcParameter.CalcCollisionPower(user.charaParam, true, (ELEMENT)(int)manageParam.argument2, btlActSeq.IsElvezoSysAction, skillData.IsCoop);
            collisionPower = GetCalcResultColPowerRatio(collisionPower, powerManageList);

            // スキルアップを参照して威力を増加させる
            if (!skillData.IsNormalAttack)
            {
                collisionPower *= CalcParameter.CalcSkillUpRate(user, damage.isCritical);
                // 合体昇華システムスキル威力アップ倍率（合体スキルのみ＆セツナシステムのみ）
                if (skillData.IsCoop)
                {
                    collisionPower *= user.sublimationBonus.coopDamageRate;
                }
                if (btlActSeq.IsElvezoSysAction)
                {
                    collisionPower *= user.sublimationBonus.elvezoRate;
                }
                // ブースト
                if (user.IsBuff(BUFF_TYPE.BOOST))
                {
                    collisionPower = collisionPower + (collisionPower / 2);
                }

            }

            damage.valueHp = Mathf.FloorToInt(damage.valueHp * (collisionPower / 100.0f));
            ELEMENT skillElement = ((ELEMENT)(int)manageParam.argument2);
            // false keeps the user's own element out of the attack. The same flag goes to
            // GetElementFixDamage, so the element bonus does not require the user element either.
            damage.element = GetAttackElement(skillElement, btlActSeq, user, false);
            float addValue = GetSpecialPower(user.charaParam, target.charaParam, powerManageList, ref skillData, damage.element, damage.isCritical, btlActSeq.IsElvezoSysAction);
            float addRate = GetDecayPower(ref manageParam, powerManageList, hitEnemyNum, distanceCollisionAndTarget, target);
            damage.valueHp = Mathf.FloorToInt((damage.valueHp + addValue * (damage.valueHp / 180.0f)) * ((100 - addRate) / 100));
            damage.valueHp = GetElementFixDamage(damage.valueHp, user, target, skillElement, damage.element, false, powerManageList, btlActSeq);
            // クリティカル威力によるダメージの補正
            if (damage.isCritical)
            {
                // Example: CriticalDamage 10 gives a multiplier of 1.5.
                float criticalPer = user.charaParam.CriticalDamage / 100.0f;
                damage.valueHp = Mathf.FloorToInt(damage.valueHp * (CRITICAL_DAMAGE_RATIO_MAGIC_ATK + criticalPer));
            }
            // フェーズシフトの吸収判定
            if (target.IsBuff(BUFF_TYPE.PHASE_SHIFT))
            {
                target.AddPhaseShiftReturnDamage(damage.valueHp);
                damage.valueHp = 0;
            }
        }

        public static void GetSpecialAttackDamage(BattleCharacter user, BattleCharacter target, ref CollisionManageParameter manageParam, List<CollisionManageParameter> powerManageList, BattleActionSequence btlActSeq, ref SkillData skillData, int hitEnemyNum, float distanceCollisionAndTarget, ref Damage damage)
        {
            // Special attacks use the higher of attack and magic attack, with ties counted as
            // physical. They are defended by half of the lower defense. The critical base is 1.8.
            damage.judge = user.charaParam.Attack >= user.charaParam.MagicAttack ? Damage.JUDGE.ATK_PHYSIC : Damage.JUDGE.ATK_MAGIC;
            int atk = Mathf.Max(user.charaParam.Attack, user.charaParam.MagicAttack);
            // Each defense is first reduced by its own ignore percentage, then the lower one is
            // halved. Example: defense 100 and magic defense 60 with nothing ignored give min(100,
            // 60) / 2 = 30.
            int pDef = Mathf.FloorToInt(target.charaParam.Defense - target.charaParam.Defense * (user.charaParam.IgnorePhysicalDefence / 100.0f));
            int mDef = Mathf.FloorToInt(target.charaParam.MagicDefense - target.charaParam.MagicDefense * (user.charaParam.IgnoreMagicDefence / 100.0f));
            int def = Mathf.FloorToInt(Mathf.Min(pDef, mDef) / 2.0f);
            if (def < 0)
            {
                def = 0;
            }
            if (IsIgnoreDefCollision(manageParam.valueType))
            {
                float ignoreDefenseRatio = manageParam.argument4; // 無視防御率
                if (ignoreDefenseRatio > 0.0f)
                {
                    def -= Mathf.FloorToInt(def * (ignoreDefenseRatio / DEFAULT_HIT_RATE));
                }
            }
            // 与えるダメージの計算
            damage.valueHp = atk - def;
            if (damage.valueHp < 0)
            {
                damage.valueHp = 0;
            }
            // 当たり判定威力＆スキル習得レベルによる威力計算
            float collisionPower = manageParam.argument1;
            collisionPower += CalcParameter.CalcCollisionPower(user.charaParam, true, (ELEMENT)(int)manageParam.argument2, btlActSeq.IsElvezoSysAction, skillData.IsCoop);
            collisionPower = GetCalcResultColPowerRatio(collisionPower, powerManageList);
            // スキルアップを参照して威力を増加させる
            if (!skillData.IsNormalAttack)
            {
                collisionPower *= CalcParameter.CalcSkillUpRate(user, damage.isCritical);
                // 合体昇華システムスキル威力アップ倍率（合体スキルのみ＆セツナシステムのみ）
                if (skillData.IsCoop)
                {
                    collisionPower *= user.sublimationBonus.coopDamageRate;
                }
                if (btlActSeq.IsElvezoSysAction)
                {
                    collisionPower *= user.sublimationBonus.elvezoRate;
                }
                // ブースト
                if (user.IsBuff(BUFF_TYPE.BOOST))
                {
                    collisionPower = collisionPower + (collisionPower / 2);
                }
            }
            damage.valueHp = Mathf.FloorToInt(damage.valueHp * (collisionPower / 100.0f));
            ELEMENT skillElement = ((ELEMENT)(int)manageParam.argument2);
            // true adds the user's element, as for physical attacks, and the same flag goes to
            // GetElementFixDamage.
            damage.element = GetAttackElement(skillElement, btlActSeq, user, true);
            float addValue = GetSpecialPower(user.charaParam, target.charaParam, powerManageList, ref skillData, damage.element, damage.isCritical, btlActSeq.IsElvezoSysAction);
            float addRate = GetDecayPower(ref manageParam, powerManageList, hitEnemyNum, distanceCollisionAndTarget, target);
            damage.valueHp = Mathf.FloorToInt((damage.valueHp + addValue * (damage.valueHp / 180.0f)) * ((100 - addRate) / 100));
            damage.valueHp = GetElementFixDamage(damage.valueHp, user, target, skillElement, damage.element, true, powerManageList, btlActSeq);
            // クリティカル威力によるダメージの補正
            if (damage.isCritical)
            {
                float criticalPer = user.charaParam.CriticalDamage / 100.0f;
                // Example: CriticalDamage 20 gives a multiplier of 2.0.
                damage.valueHp = Mathf.FloorToInt(damage.valueHp * (CRITICAL_DAMAGE_RATIO_SPECIAL_ATK + criticalPer));
            }
            // フェーズシフトの吸収判定
            if (target.IsBuff(BUFF_TYPE.PHASE_SHIFT))
            {
                target.AddPhaseShiftReturnDamage(damage.valueHp);
                damage.valueHp = 0;
            }
        }

        /// <summary>
        /// Healing amount. Dead targets use argument4 as their base power instead of argument1. The
        /// result is capped at 999 for HP and 999 for MP after any item bonus.
        /// </summary>
        public static void GetHealDamage(CharacterParameter userCharaParam, CharacterParameter targetCharaParam, ref CollisionManageParameter manageParam, List<CollisionManageParameter> powerManageList, out Damage damage, bool targetIsLive = true, ACTION_TYPE actionType = ACTION_TYPE.NONE, bool isSublimateElvezoAttack = false, bool isElvezoAct = false, bool isCoop = false, bool isBattle = false, bool isCritical = false)
        {
            // damage is an out struct, so every field is assigned here, and the two switches below
            // set the judge.
            damage.valueHp = 0;
            damage.valueMp = 0;
            damage.ratio = 0;
            damage.isCritical = isCritical;
            damage.element = ELEMENT.NONE;
            damage.elvezoSysDmg = false;

            float baseHealPower = targetIsLive ? manageParam.argument1 : manageParam.argument4;
            baseHealPower = GetCalcResultColPowerRatio(baseHealPower, powerManageList); // 補正
            // 昇華攻撃スキル
            if (isSublimateElvezoAttack)
            {
                // The elvezo rate is read from the battle character found by the user's CharaId,
                // so the user must be in battle for this path.
                BattleCharacter listenerUser = BattleManager.GetBattleChara(userCharaParam.CharaId);
                // A sublimation elvezo attack replaces the base power: 5 per 0.05 of elvezoRate
                // above 1. For example, a rate of 1.15 gives 15.
                baseHealPower = 5.0f * ((listenerUser.sublimationBonus.elvezoRate - 1.0f) / 0.05f);
            }

            // argument2 selects what is healed: HP, MP or both. An unknown value gives NONE, but
            // the value-type switch below still fills the amounts.
            switch ((BattleCollisionData.HEAL_TYPE)(int)manageParam.argument2)
            {
                case BattleCollisionData.HEAL_TYPE.HP:
                    damage.judge = Damage.JUDGE.HEAL_HP;
                    break;
                case BattleCollisionData.HEAL_TYPE.MP:
                    damage.judge = Damage.JUDGE.HEAL_MP;
                    break;
                case BattleCollisionData.HEAL_TYPE.ALL:
                    damage.judge = Damage.JUDGE.HEAL_ALL;
                    break;
                default:
                    damage.judge = Damage.JUDGE.NONE;
                    break;
            }

            // The value type decides the formula: STATUS_HEAL scales a base stat, while FIX_HEAL
            // and RATIO_HEAL use the power directly.
            switch ((BattleCollisionData.VALUE)manageParam.valueType)
            {
                case BattleCollisionData.VALUE.STATUS_HEAL:
                    int baseParam = 0;
                    // argument3 picks the stat. Any other value leaves the stat at 0, so only the
                    // power counts.
                    switch ((BattleCollisionData.HEAL_PARAM)(int)manageParam.argument3)
                    {
                        case BattleCollisionData.HEAL_PARAM.POWER:
                            baseParam = userCharaParam.BaseAttack;
                            break;
                        case BattleCollisionData.HEAL_PARAM.MAGIC:
                            baseParam = userCharaParam.BaseMagicAttack;
                            break;
                        default:
                            break;
                    }
                    // The power-up, skill-up, coop and elvezo multipliers apply only when called
                    // in battle. BOOST applies always.
                    if (isBattle)
                    {
                        BattleCharacter listenerUser = BattleManager.GetBattleChara(userCharaParam.CharaId);
                        baseHealPower += CalcParameter.CalcCollisionPower(userCharaParam, false, (ELEMENT)(int)manageParam.argument2, isElvezoAct, isCoop);// 威力アップ
                        baseHealPower *= CalcParameter.CalcSkillUpRate(listenerUser, damage.isCritical);  // スキルアップ計算
                        // 合体昇華システムスキル威力アップ倍率（合体スキルのみ＆セツナシステムのみ）
                        if (isCoop)
                        {
                            baseHealPower *= listenerUser.sublimationBonus.coopDamageRate;
                        }
                        if (isElvezoAct)
                        {
                            baseHealPower *= listenerUser.sublimationBonus.elvezoRate;
                        }
                    }
                    if (userCharaParam.IsBuff(BUFF_TYPE.BOOST))
                    {
                        // Example: a power of 40 becomes 60.
                        baseHealPower = baseHealPower + (baseHealPower / 2);
                    }
                    switch (damage.judge)
                    {
                        case Damage.JUDGE.HEAL_MP:
                            // Status heal is (stat + power) * 1.8 for HP and * 0.1 for MP.
                            // Example: stat 100 with power 50 gives 270 HP or 15 MP.
                            damage.valueMp = (short)Mathf.FloorToInt((baseParam + baseHealPower) * 0.1f);
                            break;
                        case Damage.JUDGE.HEAL_HP:
                            damage.valueHp = Mathf.FloorToInt((baseParam + baseHealPower) * 1.8f);
                            break;
                        case Damage.JUDGE.HEAL_ALL:
                            damage.valueHp = Mathf.FloorToInt((baseParam + baseHealPower) * 1.8f);
                            damage.valueMp = (short)Mathf.FloorToInt((baseParam + baseHealPower) * 0.1f);
                            break;
                        default:
                            // A heal with an unknown judge still restores HP with the HP formula.
                            damage.valueHp = Mathf.FloorToInt((baseParam + baseHealPower) * 1.8f);
                            break;
                    }
                    // クリティカル威力によるダメージの補正
                    if (damage.isCritical)
                    {
                        float criticalPer = userCharaParam.CriticalDamage / 100.0f;
                        // Example: 270 HP with CriticalDamage 20 gives floor(270 * 2.0) = 540
                        // before the cap.
                        damage.valueHp = Mathf.FloorToInt(damage.valueHp * (CRITICAL_DAMAGE_RATIO_STATUS_HEAL + criticalPer));
                        damage.valueMp = (short)Mathf.FloorToInt((damage.valueMp) * (CRITICAL_DAMAGE_RATIO_STATUS_HEAL + criticalPer));
                    }
                    break;
                case BattleCollisionData.VALUE.FIX_HEAL:
                    // Fixed heal places the same power in HP and MP, and the judge decides which
                    // one is used.
                    damage.valueHp = Mathf.FloorToInt(baseHealPower);
                    damage.valueMp = (short)Mathf.FloorToInt(baseHealPower);
                    break;
                case BattleCollisionData.VALUE.RATIO_HEAL:
                    // Ratio heal is a percent of the target's max HP and max MP. Both values are
                    // filled in, and the judge decides which one is used.
                    damage.valueHp = Mathf.FloorToInt(targetCharaParam.MaxHp * (baseHealPower / 100.0f));
                    damage.valueMp = (short)Mathf.FloorToInt(targetCharaParam.MaxMp * (baseHealPower / 100.0f));
                    break;
                default:
                    // Any other value type gives NONE with both amounts at 0.
                    damage.judge = Damage.JUDGE.NONE;
                    break;
            }
            // アイテムの場合はさらに所持キャラのアイテムボーナスの威力計算する
            if (actionType == ACTION_TYPE.USE_ITEM)
            {
                // The item bonus is a percent added on top. Example: 200 with an ItemBonus of 25
                // gives 250.
                damage.valueHp = Mathf.FloorToInt(damage.valueHp + (damage.valueHp * (userCharaParam.ItemBonus / 100.0f)));
                damage.valueMp = (short)Mathf.FloorToInt(damage.valueMp + (damage.valueMp * (userCharaParam.ItemBonus / 100.0f)));
            }
            // The cap runs after the critical and item bonuses. Example: 800 HP with an ItemBonus
            // of 50 gives 1200, which is capped to 999.
            damage.valueHp = Mathf.Min(damage.valueHp, 999);
            damage.valueMp = (short)Mathf.Min(damage.valueMp, 999);
        }

        /// <summary>
        /// ドレインによるダメージを算出
        /// </summary>
        /// <param name="damage">Damage.</param>
        /// <param name="manageParam">Manage parameter.</param>
        public static Damage GetDrainDamage(int orgDamageValue, ref CollisionManageParameter manageParam)
        {
            Damage damage;
            // Created with new, so ratio, isCritical and element keep their default values.
            damage = new Damage();
            damage.judge = Damage.JUDGE.NONE;
            damage.elvezoSysDmg = false;
            damage.valueHp = 0;
            damage.valueMp = 0;
            // argument4 is the drain percent. Example: 300 damage with argument4 of 25 restores
            // 75.
            float drainRatio = manageParam.argument4 / 100.0f;
            // The HP and MP drain types do not overlap, so at most one branch applies.
            if (IsHpDrainCollision(manageParam.valueType))
            {
                damage.judge = Damage.JUDGE.HEAL_HP;
                damage.valueHp = Mathf.FloorToInt(orgDamageValue * drainRatio);
            }
            else if (IsMpDrainCollision(manageParam.valueType))
            {
                damage.judge = Damage.JUDGE.HEAL_MP;
                damage.valueMp = (short)Mathf.FloorToInt(orgDamageValue * drainRatio);
            }
            // A collision of neither drain kind returns NONE with both values at 0.
            return damage;
        }

        /// <summary>
        /// Evasion counts in full against physical attacks, half against magic, and a quarter
        /// against special. A hitRate of 0 in the data means the default of 100. Non-attack
        /// collisions always hit.
        /// </summary>
        private static float GetHitRate(BattleCharacter user, BattleCharacter target, ref CollisionManageParameter manageParam, bool shadowAvoid)
        {
            float hitRate = 0;
            if (IsPhysicalAttackCollision(manageParam.valueType))
            {
                // A data hit rate of exactly 0 means 100. Example: rate 0, target Avoid 30 and
                // user Hit 10 give 100 - 30 + 10 = 80 for physical, 95 for magic and 102.5 for
                // special.
                hitRate = (manageParam.hitRate.SafeEquals(0.0f) ? DEFAULT_HIT_RATE : manageParam.hitRate) - target.charaParam.Avoid;
                hitRate += user.charaParam.Hit;
            }
            else if (IsMagicAttackCollision(manageParam.valueType))
            {
                hitRate = (manageParam.hitRate.SafeEquals(0.0f) ? DEFAULT_HIT_RATE : manageParam.hitRate) - target.charaParam.Avoid / 2.0f;
                hitRate += user.charaParam.Hit;
            }
            else if (IsSpecialAttackCollision(manageParam.valueType))
            {
                hitRate = (manageParam.hitRate.SafeEquals(0.0f) ? DEFAULT_HIT_RATE : manageParam.hitRate) - target.charaParam.Avoid / 4.0f;
                hitRate += user.charaParam.Hit;
            }
            else
            {
                hitRate = 100;
            }
            // 攻撃に影分身効果があるならば、ターゲットの回避率を0に
            if (IsPhysicalAttackCollision(manageParam.valueType) ||
                IsMagicAttackCollision(manageParam.valueType) ||
                IsSpecialAttackCollision(manageParam.valueType))
            {
                // Precedence is clone, then absolute hit against absolute avoid (enemies lose that
                // contest, players win it), then either absolute buff alone, then a negative data
                // rate as a sure hit. Each buff that decides the result has its use counted.
                if (target.IsBuff(BUFF_TYPE.CLONE_TECHNIQUE) && shadowAvoid)
                {
                    // CLONE_TECHNIQUE dodges only skills marked shadowAvoid. For other skills it
                    // is passed over and the absolute buffs are checked next.
                    hitRate = 0;
                    target.CountUpBuffUpdate(BUFF_TYPE.CLONE_TECHNIQUE);
                }
                else if (user.IsBuff(BUFF_TYPE.ABSOLUTE_HIT) && target.IsBuff(BUFF_TYPE.ABSOLUTE_AVOID))
                {
                    if (user.IsEnemy)
                    {
                        hitRate = 0;
                        target.CountUpBuffUpdate(BUFF_TYPE.ABSOLUTE_AVOID);
                    }
                    else
                    {
                        hitRate = DEFAULT_HIT_RATE;
                        user.CountUpBuffUpdate(BUFF_TYPE.ABSOLUTE_HIT);
                    }
                }
                else if (user.IsBuff(BUFF_TYPE.ABSOLUTE_HIT))
                {
                    hitRate = DEFAULT_HIT_RATE;
                    user.CountUpBuffUpdate(BUFF_TYPE.ABSOLUTE_HIT);
                }
                else if (target.IsBuff(BUFF_TYPE.ABSOLUTE_AVOID))
                {
                    hitRate = 0;
                    target.CountUpBuffUpdate(BUFF_TYPE.ABSOLUTE_AVOID);
                }
                else if (manageParam.hitRate < 0)
                {
                    // Without this branch a negative data rate would enter the formula above as is
                    // and lower the hit rate, so it is turned into a sure hit when no buff decided
                    // the result.
                    hitRate = DEFAULT_HIT_RATE;
                }
            }
            return hitRate;
        }

        /// <summary>
        /// Builds the critical percent in order: a base from Critical with any unique-critical
        /// factor, then a forced or added value from buffs or elvezo types, then the sublimation
        /// multiplier, then the auto elvezo bonus. GetDamage compares the result with a roll from 1
        /// to 100, so any value of 100 or more is a sure critical.
        /// </summary>
        private static float GetCriticalRate(BattleCharacter user, BattleCharacter target, ref CollisionManageParameter manageParam, BattleActionSequence btlActSeq, bool isExtraAttack = false)
        {
            float criticalRate = 0;
            float uniqueCriticalRatio = 1.0f;

            if (IsUniqueCriticalAttack(ref user, isExtraAttack))
            {
                // Example: Critical 20 on a counter whose buff has its critical flag set gives 24.
                uniqueCriticalRatio = UNIQUE_CRITICAL_ATTACK_RATIO;
            }

            // クリティカル確率の計算（通常攻撃のみ補正）
            if (IsPhysicalAttackCollision(manageParam.valueType)
                || IsMagicAttackCollision(manageParam.valueType)
                || IsSpecialAttackCollision(manageParam.valueType))
            {
                // A negative argument3 adds no critical bonus. Status heals get half the critical
                // rate, and other non-attack collisions get the plain rate.
                float gainCritical = manageParam.argument3 < 0 ? 0 : manageParam.argument3;
                // Example: Critical 10 with argument3 of 15 gives 25.
                criticalRate = user.charaParam.Critical * uniqueCriticalRatio + gainCritical;
            }
            else if (IsStatusHealCollision(manageParam.valueType))
            {
                criticalRate = user.charaParam.Critical * uniqueCriticalRatio / 2;
            }
            else
            {
                criticalRate = user.charaParam.Critical * uniqueCriticalRatio;
            }
            if (criticalRate <= 0)
            {
                criticalRate = 0;
            }

            // 攻撃に絶対クリティカルがあるなら100%
            if (user.IsBuff(BUFF_TYPE.ABSOLUTE_CRITICAL))
            {
                // At most one of these four branches applies, in this order. The ABSOLUTE_CRITICAL
                // buff also has its use counted, while the elvezo form does not.
                criticalRate = DEFAULT_HIT_RATE;
                user.CountUpBuffUpdate(BUFF_TYPE.ABSOLUTE_CRITICAL);
            }
            else if (btlActSeq.IsElvezoSysTypeEnable(ELVEZO_SYSTEM_TYPE.ABSOLUTE_CRITICAL))
            {
                criticalRate = DEFAULT_HIT_RATE;
            }
            else if (btlActSeq.IsElvezoSysTypeEnable(ELVEZO_SYSTEM_TYPE.CRITICAL_UP))
            {
                // Under CRITICAL_UP the first hit on each target is a sure critical, and later
                // hits add the elvezo value to the rate.
                if (btlActSeq.IsFirstHit(target))
                {
                    criticalRate = DEFAULT_HIT_RATE;
                }
                else
                {
                    criticalRate += btlActSeq.GetElvezoSysValue(ELVEZO_SYSTEM_TYPE.CRITICAL_UP);
                }
            }
            else if (user.IsBuff(BUFF_TYPE.CRITICAL_RATE_UP))
            {
                criticalRate += user.charaParam.GetBuffInfo(BUFF_TYPE.CRITICAL_RATE_UP).value;
            }

            // 合体昇華システムのクリティカル倍率
            criticalRate *= user.sublimationBonus.otherRate;

            // The sublimation multiplier runs after the forced values, so a forced 100 can be
            // scaled by otherRate before this bonus is added.
            if (user.IsPlayer && BattleManager.IsAutoElvezoSystemEnable(AUTO_ELVEZO_SYSTEM_TYPE.RATIO_UP))
            {
                criticalRate += BattleManager.AutoElvezoSystemData.value1;
            }
            return criticalRate;
        }

        /// <summary>
        /// 補正により当たり判定威力を増減する
        /// </summary>
        /// <param name="collisionPower"></param>
        /// <param name="powerManageList"></param>
        private static float GetCalcResultColPowerRatio(float collisionPower, List<CollisionManageParameter> powerManageList)
        {
            if (!powerManageList.IsNullOrEmpty())
            {
                for (int cnt = 0; cnt < powerManageList.Count; cnt++)
                {
                    // Every POWER_RATIO entry multiplies in turn. Example: 200 with entries of 50
                    // and 80 gives 200 * 0.5 * 0.8 = 80. Other entry types are ignored here.
                    if ((int)powerManageList[cnt].argument1 == (int)BattleCollisionData.POWER_MANAGE_TYPE.POWER_RATIO) // リンクによる威力減少計算
                    {
                        float ratio = powerManageList[cnt].argument2;
                        collisionPower *= ratio / 100.0f;
                    }
                }
            }
            return collisionPower;
        }
        /// <summary>
        /// パワー管理（威力変更)
        /// </summary>
        /// <param name="userParam"></param>
        /// <param name="targetParam"></param>
        /// <param name="powerManageList"></param>
        /// <param name="attackElement"></param>
        /// <param name="isCritical"></param>
        /// <returns></returns>
        private static float GetSpecialPower(CharacterParameter userParam, CharacterParameter targetParam, List<CollisionManageParameter> powerManageList, ref SkillData skillData, ELEMENT attackElement, bool isCritical, bool isElvezoSysAction)
        {
            float retPower = 0.0f;
            if (powerManageList != null)
            {
                for (int i = 0; i < powerManageList.Count; i++)
                {
                    BattleCollisionData.POWER_MANAGE_TYPE pmType = (BattleCollisionData.POWER_MANAGE_TYPE)(int)powerManageList[i].argument1;
                    float powerVal = powerManageList[i].argument2;
                    // argument2 is the base power and argument3 the random spread, so each entry
                    // adds between argument2 and argument2 + argument3. The roll is taken for
                    // every entry, even types that add nothing.
                    float randVal = UnityEngine.Random.Range(0.0f, powerManageList[i].argument3);

                    switch (pmType)
                    {
                        case BattleCollisionData.POWER_MANAGE_TYPE.REMAIN_HP: // 所持者のHP割合に反比例して威力アップ
                            retPower += GetHpInverseProportionalityPower(userParam, powerVal, randVal);
                            break;
                        case BattleCollisionData.POWER_MANAGE_TYPE.WEAK_SPECIFIC: // 相手の弱点属性に対して攻撃時のみ威力アップ
                            retPower += GetWeakSpecificPower(userParam, targetParam, attackElement, powerVal, randVal);
                            break;
                        case BattleCollisionData.POWER_MANAGE_TYPE.ELVEZO_GAUGE: // 所持者のセツナゲージ割合に比例して威力アップ
                            retPower += GetElvezoProportionalityPower(userParam, powerVal, randVal);
                            break;
                        case BattleCollisionData.POWER_MANAGE_TYPE.ACTION_TYPE: // 所持者の使用攻撃タイプで分類し、戦闘終了するまでの使用回数に比例して威力アップ
                            retPower += GetActionTypeCountPower(userParam, powerVal, randVal);
                            break;
                        case BattleCollisionData.POWER_MANAGE_TYPE.SUBLIM_NUM: // 装備しているアイテムの合体昇華数の総数に比例して威力アップ
                            retPower += GetOwnSublimationNumPower(userParam, powerVal, randVal);
                            break;
                        case BattleCollisionData.POWER_MANAGE_TYPE.TOTAL_HEAL: // 所持者の回復量の合計に比例して威力アップ
                            retPower += GetTotalHealPower(userParam, powerVal, randVal);
                            break;
                        case BattleCollisionData.POWER_MANAGE_TYPE.BUFF_NUM: // パーティ内で付与されているバフ数に比例して威力アップ
                            retPower += GetOwnBuffNumPower(userParam, powerVal, randVal);
                            break;
                        case BattleCollisionData.POWER_MANAGE_TYPE.TOTAL_DMG_NUM: // 所持者が与えたダメージ回数に比例して威力アップ
                            retPower += GetDamageCountPower(userParam, powerVal, randVal);
                            break;
                        case BattleCollisionData.POWER_MANAGE_TYPE.DEAD_CHARA_NUM: // パーティ内の戦闘不能になった数の総数に比例して威力アップ
                            retPower += GetDeadCountPower(powerVal, randVal);
                            break;
                        case BattleCollisionData.POWER_MANAGE_TYPE.CRITICAL: // 所持者がクリティカルを発動していれば威力アップ
                            // CRITICAL counts only when this hit is critical, and GetCriticalPower
                            // also checks the user's own flag.
                            if (isCritical)
                            {
                                retPower += GetCriticalPower(userParam, powerVal, randVal);
                            }
                            break;
                        case BattleCollisionData.POWER_MANAGE_TYPE.CRITICAL_NUM: // 所持者のクリティカル回数に比例して威力アップ
                            retPower += GetCriticalCountPower(userParam, powerVal, randVal);
                            break;
                        case BattleCollisionData.POWER_MANAGE_TYPE.DEBUFF_NUM: // 相手のデバフ数に比例して威力アップ
                            retPower += GetTargetDebuffNumPower(targetParam, powerVal, randVal);
                            break;
                        case BattleCollisionData.POWER_MANAGE_TYPE.ELVEZO_UNUSE: // セツナ未使用回数に比例して威力アップ
                            retPower += GetNoElvezoSystemPower(userParam, powerVal, randVal);
                            break;
                        case BattleCollisionData.POWER_MANAGE_TYPE.REMAIN_MP: // 所持者のMP割合に反比例して威力アップ
                            retPower += GetMpInverseProportionalityPower(userParam, powerVal, randVal);
                            break;
                        case BattleCollisionData.POWER_MANAGE_TYPE.REMAIN_HP_2: // 所持者のHP割合に比例して威力アップ
                            retPower += GetHpProportionalityPower(userParam, powerVal, randVal);
                            break;
                        case BattleCollisionData.POWER_MANAGE_TYPE.ELVEZO_NUM: // セツナシステム使用回数に比例して威力アップ
                            retPower += GetElvezoSystemPower(userParam, powerVal, randVal);
                            break;
                        case BattleCollisionData.POWER_MANAGE_TYPE.TOTAL_DMG_VAL: // 所持者の与えたダメージ量の合計に比例して威力アップ
                            retPower += GetDamageValuePower(userParam, powerVal, randVal);
                            break;
                        case BattleCollisionData.POWER_MANAGE_TYPE.TOTAL_ACTION_NUM: // 所持者の行動回数の合計に比例して威力アップ
                            retPower += GetActionCountPower(userParam, powerVal, randVal);
                            break;
                        case BattleCollisionData.POWER_MANAGE_TYPE.REMAIN_MP_2: // 所持者のMP割合に比例して威力アップ
                            retPower += GetMpProportionalityPower(userParam, powerVal, randVal);
                            break;
                        case BattleCollisionData.POWER_MANAGE_TYPE.USED_HP: // ターン中に使用したHP数分を威力に上乗せ（使用したHPが威力換算の最大値と成る）
                            retPower += GetUsedHpInTurnProportionalityPower(userParam, powerVal, randVal);
                            break;
                        case BattleCollisionData.POWER_MANAGE_TYPE.ELVEZO_GAUGE2: // 所持者のセツナゲージ割合に反比例して威力アップ
                            retPower += GetElvezoInverseProportionalityPower(userParam, powerVal, randVal);
                            break;
                        case BattleCollisionData.POWER_MANAGE_TYPE.SUBLIMATE_POWER: // 装備している武器に援護効果のついた合体昇華が発動している場合に威力アップ
                            retPower += GetSublimatePower(userParam, ref skillData, isCritical);
                            break;
                    }
                }
            }

            // Passives come from every coop member for a coop skill, otherwise only from the
            // battle character found by the user's CharaId.
            List<BattleCharacter> listenerUserList = null;
            if (skillData.IsCoop)
            {
                listenerUserList = skillData.GetCoopUserList();
            }
            else
            {
                BattleCharacter listenerUser = BattleManager.GetBattleChara(userParam.CharaId);
                listenerUserList = listenerUserList.SafeAdd(listenerUser);
            }
            for (int cnt = 0; cnt < listenerUserList.Count; cnt++)
            {
                CharacterParameter listenerCharaParam = listenerUserList[cnt].charaParam;
                // 総合特化型の判定
                if (listenerCharaParam.lastStatus.passiveSlillList != null)
                {
                    for (int i = 0; i < listenerCharaParam.lastStatus.passiveSlillList.Count; i++)
                    {
                        BUFF_TYPE pmType = listenerCharaParam.lastStatus.passiveSlillList[i].type;
                        float powerVal = listenerCharaParam.lastStatus.passiveSlillList[i].value;
                        // As with the manage entries, the random roll is taken for every passive,
                        // even types that add nothing.
                        float randVal = UnityEngine.Random.Range(0.0f, listenerCharaParam.lastStatus.passiveSlillList[i].randValue);
                        switch (pmType)
                        {
                            case BUFF_TYPE.HP_PROPORTIONALITY: // 所持者のHP割合に比例して威力アップ
                                retPower += GetHpProportionalityPower(listenerCharaParam, powerVal, randVal);
                                break;
                            case BUFF_TYPE.HP_INVERSE_PROPORTIONALITY: // 所持者のHP割合に反比例して威力アップ
                                retPower += GetHpInverseProportionalityPower(listenerCharaParam, powerVal, randVal);
                                break;
                            case BUFF_TYPE.MP_PROPORTIONALITY: // 所持者のMP割合に比例して威力アップ
                                retPower += GetMpProportionalityPower(listenerCharaParam, powerVal, randVal);
                                break;
                            case BUFF_TYPE.MP_INVERSE_PROPORTIONALITY: // 所持者のMP割合に反比例して威力アップ
                                retPower += GetMpInverseProportionalityPower(listenerCharaParam, powerVal, randVal);
                                break;
                            case BUFF_TYPE.ELVEZO_PROPORTIONALITY: // 所持者のセツナゲージ割合に比例して威力アップ
                                retPower += GetElvezoProportionalityPower(listenerCharaParam, powerVal, randVal);
                                break;
                            case BUFF_TYPE.ELVEZO_INVERSE_PROPORTIONALITY: // 所持者のセツナゲージ割合に反比例して威力アップ
                                retPower += GetElvezoInverseProportionalityPower(listenerCharaParam, powerVal, randVal);
                                break;
                            case BUFF_TYPE.WEAK_SPECIFIC: // 相手の弱点属性に対して攻撃時のみ威力アップ
                                retPower += GetWeakSpecificPower(listenerCharaParam, targetParam, attackElement, powerVal, randVal);
                                break;
                            case BUFF_TYPE.BUFF_NUM: // パーティ内で付与されているバフ数に比例して威力アップ
                                retPower += GetOwnBuffNumPower(listenerCharaParam, powerVal, randVal);
                                break;
                            case BUFF_TYPE.SUBLIMATION_NUM: // 装備しているアイテムの合体昇華数の総数に比例して威力アップ
                                retPower += GetOwnSublimationNumPower(listenerCharaParam, powerVal, randVal);
                                break;
                            case BUFF_TYPE.COOKING: // フィールドで食事スキルの効果を受けていたら威力アップ
                                retPower += GetCookingPower(powerVal, randVal);
                                break;
                            case BUFF_TYPE.DEBUFF_NUM: // 相手のデバフ数に比例して威力アップ
                                retPower += GetTargetDebuffNumPower(targetParam, powerVal, randVal);
                                break;
                            case BUFF_TYPE.HIT_COMBO: // ヒットコンボ数に比例して威力アップ
                                retPower += GetHitComboPower(powerVal, randVal);
                                break;
                            case BUFF_TYPE.SKILL_COMBO: // スキルコンボ数に比例して威力アップ
                                retPower += GetSkillComboPower(powerVal, randVal);
                                break;
                            case BUFF_TYPE.SAME_ELEMENT_COMBO: // 同属性スキルコンボ数に比例して威力アップ
                                retPower += GetSameElementComboPower(powerVal, randVal);
                                break;
                            case BUFF_TYPE.DIFFERENT_ELEMENT_COMBO: // 異属性スキルコンボ数に比例して威力アップ
                                retPower += GetDifferentElementComboPower(powerVal, randVal);
                                break;
                            case BUFF_TYPE.COOP_SKILL_NUM: // パーティ内の合体スキル使用回数に比例して威力アップ
                                retPower += GetCoopSkillNumPower(powerVal, randVal);
                                break;
                            case BUFF_TYPE.ELVEZO_ATTACK_NUM: // 所持者のセツナシステム(攻撃)使用回数に比例して威力アップ
                                // Both elvezo-count passives read the acting user's counter rather
                                // than the listener's, so in a coop skill each member's passive
                                // scales with the same count.
                                retPower += GetElvezoSystemNumPower(
                                    BattleManager.GetBattlePersonalCounter(
                                        BattleManager.GetBattleChara(userParam.CharaId),
                                        BattlePersonalCounterParam.COUNT_TYPE.ELVEZO_ATTACK_COUNT), powerVal, randVal);
                                break;
                            case BUFF_TYPE.ELVEZO_DEFFENCE_NUM: // 所持者のセツナシステム(守護)使用回数に比例して威力アップ
                                retPower += GetElvezoSystemNumPower(
                                    BattleManager.GetBattlePersonalCounter(
                                        BattleManager.GetBattleChara(userParam.CharaId),
                                        BattlePersonalCounterParam.COUNT_TYPE.ELVEZO_DEFFENCE_COUNT), powerVal, randVal);
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            return retPower;
        }

        /// <summary>
        /// 減衰管理
        /// </summary>
        /// <param name="hitEnemyNum"></param>
        /// <param name="distanceCollisionAndTarget"></param>
        /// <param name="powerManageList"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        private static float GetDecayPower(ref CollisionManageParameter manageParam, List<CollisionManageParameter> powerManageList, int hitEnemyNum, float distanceCollisionAndTarget, BattleCharacter target)
        {
            float retPower = 0.0f;
            if (powerManageList != null)
            {
                for (int i = 0; i < powerManageList.Count; i++)
                {
                    BattleCollisionData.POWER_MANAGE_TYPE pmType = (BattleCollisionData.POWER_MANAGE_TYPE)(int)powerManageList[i].argument1;
                    float powerVal = powerManageList[i].argument2;
                    float randVal = UnityEngine.Random.Range(0.0f, powerManageList[i].argument3);
                    switch (pmType)
                    {
                        // Example: three enemies already hit, with argument2 of 10 and no spread,
                        // remove 30 percent.
                        case BattleCollisionData.POWER_MANAGE_TYPE.HIT_DECAY: // 加撃するごとに威力減退
                            retPower += hitEnemyNum * (powerVal + randVal);
                            break;
                        // The distance is multiplied directly by the per-unit percent, so the unit
                        // of that distance sets the scale.
                        case BattleCollisionData.POWER_MANAGE_TYPE.CENTER: // 当たり判定ごとに中心（攻撃側）から外れると威力減退
                            retPower += distanceCollisionAndTarget * (powerVal + randVal);
                            break;
                    }
                }
            }
            // 隠密(攻撃の減衰)
            if (target.IsBuff(BUFF_TYPE.INVISIBLE))
            {
                // INVISIBLE adds its value as a further percent cut. Example: 30 from hits plus 20
                // from INVISIBLE removes 50 percent.
                float addRate = target.charaParam.GetBuffInfo(BUFF_TYPE.INVISIBLE).value;
                retPower += addRate;
            }
            return retPower;
        }

        /// <summary>
        /// 所持者のHP割合に比例して威力アップ
        /// </summary>
        /// <param name="userParam"></param>
        /// <param name="powerVal"></param>
        /// <param name="randVal"></param>
        /// <returns></returns>
        public static float GetHpProportionalityPower(CharacterParameter userParam, float powerVal, float randVal)
        {
            float maxHp = userParam.MaxHp;
            float nowHp = userParam.Hp;
            // Example: Hp 300 of 1200 with a power of 40 gives 10.
            return ((nowHp / maxHp) * (powerVal + randVal));
        }
        /// <summary>
        /// 所持者のHP割合に反比例して威力アップ
        /// </summary>
        /// <param name="userParam"></param>
        /// <param name="powerVal"></param>
        /// <param name="randVal"></param>
        /// <returns></returns>
        public static float GetHpInverseProportionalityPower(CharacterParameter userParam, float powerVal, float randVal)
        {
            float maxHp = userParam.MaxHp;
            float nowHp = userParam.Hp;
            // Example: Hp 300 of 1200 with a power of 40 gives 30.
            return ((maxHp - nowHp) / maxHp) * (powerVal + randVal);
        }
        /// <summary>
        /// 所持者のMP割合に比例して威力アップ
        /// </summary>
        /// <param name="userParam"></param>
        /// <param name="powerVal"></param>
        /// <param name="randVal"></param>
        /// <returns></returns>
        public static float GetMpProportionalityPower(CharacterParameter userParam, float powerVal, float randVal)
        {
            float maxMp = userParam.MaxMp;
            float nowMp = userParam.Mp;
            // Example: Mp 50 of 200 with a power of 20 gives 5.
            return ((nowMp / maxMp) * (powerVal + randVal));
        }
        /// <summary>
        /// 所持者のMP割合に反比例して威力アップ
        /// </summary>
        /// <param name="userParam"></param>
        /// <param name="powerVal"></param>
        /// <param name="randVal"></param>
        /// <returns></returns>
        public static float GetMpInverseProportionalityPower(CharacterParameter userParam, float powerVal, float randVal)
        {
            float maxMp = userParam.MaxMp;
            float nowMp = userParam.Mp;
            // Example: Mp 50 of 200 with a power of 20 gives 15.
            return ((maxMp - nowMp) / maxMp) * (powerVal + randVal);
        }
        /// <summary>
        /// ターン中に使用したHP数分を威力に上乗せ（使用したHPが威力換算の最大値と成る）
        /// </summary>
        /// <param name="userParam"></param>
        /// <param name="powerVal"></param>
        /// <param name="randVal"></param>
        /// <returns></returns>
        public static float GetUsedHpInTurnProportionalityPower(CharacterParameter userParam, float powerVal, float randVal)
        {
            float maxHp = userParam.MaxHp;
            BattleCharacter user = BattleManager.GetBattleChara(userParam.CharaId);
            if (user != null)
            {
                // Example: 400 HP used this turn with MaxHp 1000 and a power of 50 gives 20.
                // Without a battle character for the CharaId the result is 0.
                float usedHp = user.analyzeParam.turnUseHp;
                return (usedHp / maxHp) * (powerVal + randVal);
            }
            return 0;
        }
        /// <summary>
        /// 所持者のセツナゲージ割合に比例して威力アップ
        /// </summary>
        /// <param name="userParam"></param>
        /// <param name="powerVal"></param>
        /// <param name="randVal"></param>
        /// <returns></returns>
        public static float GetElvezoProportionalityPower(CharacterParameter userParam, float powerVal, float randVal)
        {
            BattleCharacter user = BattleManager.GetBattleChara(userParam.CharaId);
            // The gauge is measured against ELVEZO_GAUGE_MAX_POINT (300), so 150 points gives
            // half the power.
            float maxElvezo = BattleCommon.ELVEZO_GAUGE_MAX_POINT;
            float nowElvezo = user.atParam.elvezoGaugePoint;
            return ((nowElvezo / maxElvezo) * (powerVal + randVal));
        }
        /// <summary>
        /// 所持者のセツナゲージ割合に反比例して威力アップ
        /// </summary>
        /// <param name="userParam"></param>
        /// <param name="powerVal"></param>
        /// <param name="randVal"></param>
        /// <returns></returns>
        public static float GetElvezoInverseProportionalityPower(CharacterParameter userParam, float powerVal, float randVal)
        {
            BattleCharacter user = BattleManager.GetBattleChara(userParam.CharaId);
            float maxElvezo = BattleCommon.ELVEZO_GAUGE_MAX_POINT;
            float nowElvezo = user.atParam.elvezoGaugePoint;
            // Example: 150 points with a power of 30 gives 15, and a full gauge gives 0.
            return ((maxElvezo - nowElvezo) / maxElvezo) * (powerVal + randVal);
        }
        /// <summary>
        /// 相手の弱点属性に対して攻撃時のみ威力アップ
        /// </summary>
        /// <param name="userParam"></param>
        /// <param name="targetParam"></param>
        /// <param name="powerVal"></param>
        /// <param name="randVal"></param>
        /// <returns></returns>
        public static float GetWeakSpecificPower(CharacterParameter userParam, CharacterParameter targetParam, ELEMENT attackElement, float powerVal, float randVal)
        {
            bool isWeakness = false;
            // Elements are tested in a fixed order and the search stops at the first weakness, a
            // negative resistance. The power is added once however many elements are weak.
            if ((attackElement & ELEMENT.FIRE) != 0)
            {
                isWeakness = targetParam.FireResist < 0;
            }
            if (!isWeakness && (attackElement & ELEMENT.WATER) != 0)
            {
                isWeakness = targetParam.WaterResist < 0;
            }
            if (!isWeakness && (attackElement & ELEMENT.HOLY) != 0)
            {
                isWeakness = targetParam.HolyResist < 0;
            }
            if (!isWeakness && (attackElement & ELEMENT.DARK) != 0)
            {
                isWeakness = targetParam.DarkResist < 0;
            }
            if (!isWeakness && (attackElement & ELEMENT.CHRONO) != 0)
            {
                isWeakness = targetParam.ChronoResist < 0;
            }

            if (isWeakness)
            {
                return ((powerVal + randVal));
            }
            return 0;
        }
        /// <summary>
        /// 所持者のバフ数に比例して威力アップ
        /// </summary>
        /// <param name="userParam"></param>
        /// <param name="powerVal"></param>
        /// <param name="randVal"></param>
        /// <returns></returns>
        public static float GetOwnBuffNumPower(CharacterParameter userParam, float powerVal, float randVal)
        {
            BattleCharacter user = BattleManager.GetBattleChara(userParam.CharaId);
            // There is no cap, so 15 buffs give 1.5 times the power.
            int num = user.analyzeParam.buffNum;
            // 10 buffs give the full power.
            return (((float)num / 10.0f) * (powerVal + randVal));
        }
        /// <summary>
        /// 敵のデバフ数に比例して威力アップ
        /// </summary>
        /// <param name="targetParam"></param>
        /// <param name="powerVal"></param>
        /// <param name="randVal"></param>
        /// <returns></returns>
        public static float GetTargetDebuffNumPower(CharacterParameter targetParam, float powerVal, float randVal)
        {
            if (targetParam.charaStatus.debuffList == null)
            {
                return 0;
            }
            // Every entry in the target's debuff list counts. Example: 2 debuffs with a power of
            // 40 give 20.
            int num = targetParam.charaStatus.debuffList.Count;
            // 4 debuffs give the full power. A null debuff list gives 0.
            return ((float)num / 4.0f) * (powerVal + randVal);
        }
        /// <summary>
        /// 装備している武器の合体昇華数の総数に比例して威力アップ
        /// </summary>
        /// <param name="userParam"></param>
        /// <param name="powerVal"></param>
        /// <param name="randVal"></param>
        /// <returns></returns>
        public static float GetOwnSublimationNumPower(CharacterParameter userParam, float powerVal, float randVal)
        {
            int num = 0;
            CharacterMateria materiaData = userParam.Materia;
            // Reads exactly 12 materia slots, so materiaSlot must hold at least 12 entries. 80
            // sublimations give the full power.
            for (int cnt = 0; cnt < 12; cnt++)
            {
                // Only positive unique ids are looked up, so empty slots add nothing.
                short uniqueId = materiaData.materiaSlot[cnt].uniqueItemID;
                if (0 < uniqueId)
                {
                    // 昇華回数を取得
                    HaveItemInfo itemInfo = ItemManager.GetItemInfoFromUniqueId(uniqueId);
                    num += itemInfo.GetSublimationCount();
                }
            }
            // Example: 20 sublimations with a power of 40 give 10.
            return ((float)num / 80.0f) * (powerVal + randVal);
        }
        /// <summary>
        /// フィールド中食事スキルを使った時に得られる威力アップ
        /// </summary>
        /// <param name="powerval"></param>
        /// <param name="randVal"></param>
        /// <returns></returns>
        public static float GetCookingPower(float powerval, float randVal)
        {
            ItemData foodData;
            // The full power applies whenever a cooking item is found; the item data itself is not
            // read.
            if (Common.GetCookingItemData(out foodData))
            {
                return powerval + randVal;
            }
            return 0;
        }
        /// <summary>
        /// 合体スキルの効果を参照する
        /// </summary>
        /// <param name="userParam"></param>
        /// <param name="skillData"></param>
        /// <param name="pSkillType"></param>
        /// <returns></returns>
        public static float GetCoopPower(CharacterParameter userParam, ref SkillData skillData, BUFF_TYPE pSkillType)
        {
            // Members are scanned in list order. For COOP_POWER_UP the first member holding the
            // passive decides. For COOP_SAVE_MP the scan goes on until it reaches a holder that is
            // the character named by userParam.
            List<BattleCharacter> listenerUserList = skillData.GetCoopUserList();
            if (listenerUserList.IsNullOrEmpty())
            {
                return 0.0f;
            }
            for (int cnt = 0; cnt < listenerUserList.Count; cnt++)
            {
                BattleCharacter listenerUser = listenerUserList[cnt];
                if (listenerUser.charaParam.lastStatus.passiveSlillList != null)
                {
                    // Only the first passive of the requested type in each member's list is used.
                    int pSkillIndex = listenerUser.charaParam.lastStatus.passiveSlillList.FindIndex(skill =>
                    {
                        return skill.type == pSkillType;
                    });
                    if (pSkillIndex >= 0)
                    {
                        // あとはスキルタイプ別で処理する
                        PassiveSkillData pSkillData = listenerUser.charaParam.lastStatus.passiveSlillList[pSkillIndex];
                        switch (pSkillType)
                        {
                            case BUFF_TYPE.COOP_POWER_UP: // 合体スキル威力アップ
                                {
                                    // Example: value 20 with randValue 10 gives a result from 20
                                    // to 30.
                                    return pSkillData.value + UnityEngine.Random.Range(0.0f, pSkillData.randValue);
                                }
                            case BUFF_TYPE.COOP_SAVE_MP: // 合体スキル時に所持者のMP消費量を減らす
                                {
                                    BattleCharacter user = BattleManager.GetBattleChara(userParam.CharaId);
                                    if (user == listenerUser)
                                    {
                                        return pSkillData.value;
                                    }
                                    // break leaves the switch only, so the loop continues with the
                                    // next member.
                                    break;
                                }
                        }
                    }
                }
            }
            // Reached when no member qualifies, and for any other requested type.
            return 0.0f;
        }

        /// <summary>
        /// ヒット数を参照する
        /// </summary>
        /// <param name="powerVal"></param>
        /// <param name="randVal"></param>
        /// <returns></returns>
        private static float GetHitComboPower(float powerVal, float randVal)
        {
            int num = BattleManager.GetBattlePartyCounter(BattlePartyCounterParam.COUNT_TYPE.HIT_COMBO);
            // 50 hits give the full power, with no cap.
            return ((float)num / 50.0f) * (powerVal + randVal);
        }
        /// <summary>
        /// スキルコンボ数を参照する
        /// </summary>
        /// <param name="powerVal"></param>
        /// <param name="randVal"></param>
        /// <returns></returns>
        private static float GetSkillComboPower(float powerVal, float randVal)
        {
            int num = BattleManager.GetBattlePartyCounter(BattlePartyCounterParam.COUNT_TYPE.SKILL_COMBO);
            // 20 skill combos give the full power, with no cap.
            return ((float)num / 20.0f) * (powerVal + randVal);
        }
        /// <summary>
        /// 同属性コンボ数を参照する
        /// </summary>
        /// <param name="powerVal"></param>
        /// <param name="randVal"></param>
        /// <returns></returns>
        private static float GetSameElementComboPower(float powerVal, float randVal)
        {
            int num = BattleManager.GetBattlePartyCounter(BattlePartyCounterParam.COUNT_TYPE.SAME_ELEMENT_COMBO);
            // 10 same-element combos give the full power.
            return ((float)num / 10.0f) * (powerVal + randVal);
        }
        /// <summary>
        /// 異属性コンボ数を参照する
        /// </summary>
        /// <param name="powerVal"></param>
        /// <param name="randVal"></param>
        /// <returns></returns>
        private static float GetDifferentElementComboPower(float powerVal, float randVal)
        {
            int num = BattleManager.GetBattlePartyCounter(BattlePartyCounterParam.COUNT_TYPE.DIFFERENT_ELEMENT_COMBO);
            // 10 different-element combos give the full power.
            return ((float)num / 10.0f) * (powerVal + randVal);
        }
        /// <summary>
        /// 合体スキル使用回数を参照する
        /// </summary>
        /// <param name="powerVal"></param>
        /// <param name="randVal"></param>
        /// <returns></returns>
        private static float GetCoopSkillNumPower(float powerVal, float randVal)
        {
            int num = BattleManager.GetBattlePartyCounter(BattlePartyCounterParam.COUNT_TYPE.COOP_SKILL_COUNT);
            // 10 coop skill uses across the party give the full power.
            return ((float)num / 10.0f) * (powerVal + randVal);
        }
        /// <summary>
        /// 使用者の回復量を計算して参照する
        /// </summary>
        /// <param name="userParam"></param>
        /// <param name="powerVal"></param>
        /// <param name="randVal"></param>
        /// <returns></returns>
        private static float GetTotalHealPower(CharacterParameter userParam, float powerVal, float randVal)
        {
            BattleCharacter listenerUser = BattleManager.GetBattleChara(userParam.CharaId);
            int num = BattleManager.GetBattlePersonalCounter(listenerUser, BattlePersonalCounterParam.COUNT_TYPE.TOTAL_HEAL);
            // These counter helpers also call ActiveBattlePersonalCounter for the counter they
            // read, so evaluating power has this side effect.
            BattleManager.ActiveBattlePersonalCounter(listenerUser, BattlePersonalCounterParam.COUNT_TYPE.TOTAL_HEAL);
            // 2000 total healing gives the full power.
            return ((float)num / 2000.0f) * (powerVal + randVal);
        }
        /// <summary>
        /// 使用者の攻撃回数を参照する
        /// </summary>
        /// <param name="userParam"></param>
        /// <param name="powerVal"></param>
        /// <param name="randVal"></param>
        /// <returns></returns>
        private static float GetDamageCountPower(CharacterParameter userParam, float powerVal, float randVal)
        {
            BattleCharacter listenerUser = BattleManager.GetBattleChara(userParam.CharaId);
            int num = BattleManager.GetBattlePersonalCounter(listenerUser, BattlePersonalCounterParam.COUNT_TYPE.DAMAGE_COUNT);
            BattleManager.ActiveBattlePersonalCounter(listenerUser, BattlePersonalCounterParam.COUNT_TYPE.DAMAGE_COUNT);
            // 12 damage events give the full power.
            return ((float)num / 12.0f) * (powerVal + randVal);
        }
        /// <summary>
        /// 使用者のクリティカル数を参照する
        /// </summary>
        /// <param name="userParam"></param>
        /// <param name="powerVal"></param>
        /// <param name="randVal"></param>
        /// <returns></returns>
        private static float GetCriticalCountPower(CharacterParameter userParam, float powerVal, float randVal)
        {
            BattleCharacter listenerUser = BattleManager.GetBattleChara(userParam.CharaId);
            int num = BattleManager.GetBattlePersonalCounter(listenerUser, BattlePersonalCounterParam.COUNT_TYPE.CRITICAL_COUNT);
            BattleManager.ActiveBattlePersonalCounter(listenerUser, BattlePersonalCounterParam.COUNT_TYPE.CRITICAL_COUNT);
            // 9 critical hits give the full power.
            return ((float)num / 9.0f) * (powerVal + randVal);
        }
        /// <summary>
        /// 使用者のアクション回数を参照する
        /// </summary>
        /// <param name="userParam"></param>
        /// <param name="powerVal"></param>
        /// <param name="randVal"></param>
        /// <returns></returns>
        private static float GetActionCountPower(CharacterParameter userParam, float powerVal, float randVal)
        {
            BattleCharacter listenerUser = BattleManager.GetBattleChara(userParam.CharaId);
            int num = BattleManager.GetBattlePersonalCounter(listenerUser, BattlePersonalCounterParam.COUNT_TYPE.ACTION_COUNT);
            BattleManager.ActiveBattlePersonalCounter(listenerUser, BattlePersonalCounterParam.COUNT_TYPE.ACTION_COUNT);
            // 18 actions give the full power.
            return ((float)num / 18.0f) * (powerVal + randVal);
        }
        /// <summary>
        /// 使用者のアクション種別回数を参照する
        /// </summary>
        /// <param name="userParam"></param>
        /// <param name="powerVal"></param>
        /// <param name="randVal"></param>
        /// <returns></returns>
        private static float GetActionTypeCountPower(CharacterParameter userParam, float powerVal, float randVal)
        {
            BattleCharacter listenerUser = BattleManager.GetBattleChara(userParam.CharaId);
            int num = BattleManager.GetBattlePersonalCounter(listenerUser, BattlePersonalCounterParam.COUNT_TYPE.ACTION_TYPE);
            BattleManager.ActiveBattlePersonalCounter(listenerUser, BattlePersonalCounterParam.COUNT_TYPE.ACTION_TYPE);
            // 8 counted action types give the full power.
            return ((float)num / 8.0f) * (powerVal + randVal);
        }

        /// <summary>
        /// 戦闘不能の合計数を参照する
        /// </summary>
        /// <param name="powerVal"></param>
        /// <param name="randVal"></param>
        /// <returns></returns>
        private static float GetDeadCountPower(float powerVal, float randVal)
        {
            int num = BattleManager.GetBattlePartyCounter(BattlePartyCounterParam.COUNT_TYPE.NOW_ALL_DEATH_COUNT);
            // There is no divisor, so each counted death adds the whole power. Example: 2 deaths
            // with a power of 15 give 30.
            return ((float)num) * (powerVal + randVal);
        }

        /// <summary>
        /// クリティカルを発動中確認する
        /// </summary>
        /// <param name="userParam"></param>
        /// <param name="powerVal"></param>
        /// <param name="randVal"></param>
        /// <returns></returns>
        private static float GetCriticalPower(CharacterParameter userParam, float powerVal, float randVal)
        {
            BattleCharacter user = BattleManager.GetBattleChara(userParam.CharaId);
            // Reads the user's IsCritical, which GetDamage sets or clears on every hit that passes
            // the hit roll.
            if (!user.IsCritical)
            {
                return 0.0f;
            }
            return powerVal + randVal;
        }

        /// <summary>
        /// セツナシステム使用回数を参照する
        /// </summary>
        /// <param name="num"></param>
        /// <param name="powerVal"></param>
        /// <param name="randVal"></param>
        /// <returns></returns>
        private static float GetElvezoSystemNumPower(int num, float powerVal, float randVal)
        {
            // 8 uses give the full power.
            return ((float)num / 8.0f) * (powerVal + randVal);
        }

        /// <summary>
        /// 系パワーのパッシブ値を取得
        /// </summary>
        /// <param name="powerVal"></param>
        /// <param name="randVal"></param>
        /// <returns></returns>
        private static float GetElvezoSystemPowUpPower(float powerVal, float randVal)
        {
            return powerVal + randVal;
        }

        /// <summary>
        /// 行動者が今まで与えたダメージ量の合計を参照する
        /// </summary>
        /// <returns></returns>
        private static float GetDamageValuePower(CharacterParameter userParam, float powerVal, float randVal)
        {
            BattleCharacter listenerUser = BattleManager.GetBattleChara(userParam.CharaId);
            int num = BattleManager.GetBattlePersonalCounter(listenerUser, BattlePersonalCounterParam.COUNT_TYPE.TOTAL_DAMAGE);
            BattleManager.ActiveBattlePersonalCounter(listenerUser, BattlePersonalCounterParam.COUNT_TYPE.TOTAL_DAMAGE);
            // Unlike the other helpers, this is the damage total times (powerVal/100 + rand), with
            // no fixed divisor.
            return ((float)num) * ((powerVal / 100.0f) + randVal);
        }

        /// <summary>
        /// 行動者のセツナシステム使用回数を参照する
        /// </summary>
        /// <returns></returns>
        private static float GetElvezoSystemPower(CharacterParameter userParam, float powerVal, float randVal)
        {
            BattleCharacter listenerUser = BattleManager.GetBattleChara(userParam.CharaId);
            int num = BattleManager.GetBattlePersonalCounter(listenerUser, BattlePersonalCounterParam.COUNT_TYPE.ELVEZO_USE_COUNT);
            BattleManager.ActiveBattlePersonalCounter(listenerUser, BattlePersonalCounterParam.COUNT_TYPE.ELVEZO_USE_COUNT);
            // 8 elvezo uses give the full power.
            return ((float)num / 8.0f) * (powerVal + randVal);
        }

        /// <summary>
        /// 行動者のセツナシステムを使わずに行動した回数を参照する
        /// </summary>
        /// <returns></returns>
        private static float GetNoElvezoSystemPower(CharacterParameter userParam, float powerVal, float randVal)
        {
            BattleCharacter listenerUser = BattleManager.GetBattleChara(userParam.CharaId);
            int num = BattleManager.GetBattlePersonalCounter(listenerUser, BattlePersonalCounterParam.COUNT_TYPE.ELVEZO_NON_USE_COUNT);
            BattleManager.ActiveBattlePersonalCounter(listenerUser, BattlePersonalCounterParam.COUNT_TYPE.ELVEZO_NON_USE_COUNT);
            // ACTION_TIME_OUT_SEC (20) is the divisor here, so 20 actions without a elvezo give
            // the full power.
            return ((float)num / ACTION_TIME_OUT_SEC) * (powerVal + randVal);
        }


        /// <summary>
        /// 攻撃用合体昇華効果確認
        /// </summary>
        /// <param name="userParam"></param>
        /// <param name="skillData"></param>
        /// <param name="isCritical"></param>
        /// <returns></returns>
        private static float GetSublimatePower(CharacterParameter userParam, ref SkillData skillData, bool isCritical)
        {
            BattleCharacter user = BattleManager.GetBattleChara(userParam.CharaId);
            // Counts only when the skill-up rate reaches 1.01, that is, when a sublimation boost
            // is actually active.
            bool enableCriticalUpSublimate = CalcParameter.CalcSkillUpRate(user, isCritical) >= 1.01f;
            if (enableCriticalUpSublimate)
            {
                short selectWeponUniqueId = userParam.GetMateriaUniqueItemIdFromSkillId(skillData.id);
                // The bonus comes from the materia tied to this skill, found by its unique item
                // id.
                return CalcParameter.CalcAttackSublimatePower(selectWeponUniqueId);
            }
            return 0.0f;
        }

        /// <summary>
        /// 攻撃属性を返す
        /// スキルで指定している属性
        /// ユーザーの属性を追加
        /// セツナシステムの属性を追加
        /// バフで足す属性を追加
        /// </summary>
        /// <param name="skillElement"></param>
        /// <param name="btlActSeq"></param>
        /// <param name="userChara"></param>
        /// <param name="useUserElement"></param>
        /// <returns></returns>
        private static ELEMENT GetAttackElement(ELEMENT skillElement, BattleActionSequence btlActSeq, BattleCharacter userChara, bool useUserElement)
        {
            // A player under any all-element source attacks with all five elements. Otherwise the
            // attack combines the skill's element, the user's own element (only when
            // useUserElement is set) and the element buffs. Forced-element buffs then replace
            // everything, in the order fire, water, holy, dark, chrono.
            ELEMENT retVal = skillElement;
            CharacterParameter userParam = userChara.charaParam;
            // The all-element switch is checked only for players, so an enemy always builds its
            // element from the skill, its own element and its element buffs.
            if (userChara.IsPlayer && (btlActSeq.IsElvezoSysTypeEnable(ELVEZO_SYSTEM_TYPE.CHANGE_ALL_ELEMENT) || (BattleManager.IsAutoElvezoSystemEnable(AUTO_ELVEZO_SYSTEM_TYPE.ELEMENT_BURST)) || userChara.IsBuffAny(new BUFF_TYPE[]
            {
                BUFF_TYPE.ELEMENT_ALL,
                BUFF_TYPE.ZONE_3
            }) || BattleManager.IsAllElementElvezoSysActioning))
            {
                retVal |= ELEMENT.FIRE;
                retVal |= ELEMENT.WATER;
                retVal |= ELEMENT.HOLY;
                retVal |= ELEMENT.DARK;
                retVal |= ELEMENT.CHRONO;
            }
            else
            {
                if (useUserElement)
                {
                    retVal |= userParam.Element;
                }
                if (userParam.IsBuff(BUFF_TYPE.ELEMENT_FIRE))
                {
                    retVal |= ELEMENT.FIRE;
                }
                if (userParam.IsBuff(BUFF_TYPE.ELEMENT_WATER))
                {
                    retVal |= ELEMENT.WATER;
                }
                if (userParam.IsBuff(BUFF_TYPE.ELEMENT_HOLY))
                {
                    retVal |= ELEMENT.HOLY;
                }
                if (userParam.IsBuff(BUFF_TYPE.ELEMENT_DARK))
                {
                    retVal |= ELEMENT.DARK;
                }
                if (userParam.IsBuff(BUFF_TYPE.ELEMENT_CHRONO))
                {
                    retVal |= ELEMENT.CHRONO;
                }
            }

            if (userChara.IsBuff(BUFF_TYPE.FORCE_ELEMENT_FIRE))
            {
                retVal = ELEMENT.FIRE;
            }
            else if (userChara.IsBuff(BUFF_TYPE.FORCE_ELEMENT_WATER))
            {
                retVal = ELEMENT.WATER;
            }
            else if (userChara.IsBuff(BUFF_TYPE.FORCE_ELEMENT_HOLY))
            {
                retVal = ELEMENT.HOLY;
            }
            else if (userChara.IsBuff(BUFF_TYPE.FORCE_ELEMENT_DARK))
            {
                retVal = ELEMENT.DARK;
            }
            else if (userChara.IsBuff(BUFF_TYPE.FORCE_ELEMENT_CHRONO))
            {
                retVal = ELEMENT.CHRONO;
            }

            return retVal;
        }

        /// <summary>
        /// Computes damage once per attacking element and keeps the largest. When none of the five
        /// element bits is set, the loop adds nothing and the result is 0.
        /// </summary>
        private static int GetElementFixDamage(int baseDamage, BattleCharacter userChara, BattleCharacter targetChara, ELEMENT skillElement, ELEMENT attackElement, bool useUserElement, List<CollisionManageParameter> powerManageList, BattleActionSequence btlActSeq)
        {
            CharacterParameter userParam = userChara.charaParam;
            CharacterParameter targetParam = targetChara.charaParam;
            // 打撃ではない場合は破棄
            if (attackElement == ELEMENT.NORMAL)
            {
                // A NORMAL attack returns its damage unchanged, with no resistance applied.
                return baseDamage;
            }

            // 属性耐性を無視する特殊判定
            bool ignoreElementRegist = (powerManageList.IsNullOrEmpty() ? false : powerManageList.FindIndex(x => (int)x.argument1 == (int)BattleCollisionData.POWER_MANAGE_TYPE.IGNORE_ELEMENT_RESIST) >= 0);

            // ratio is reset inside each element block, so no value carries from one element to
            // the next. The two lists are filled in step, one entry per element bit.
            float ratio = 1;
            List<float> elementRatios = new List<float>();
            List<float> targetElementResists = new List<float>();
            // Written by CalcElementBonusRatio through out for each element that earns the bonus.
            bool isElementBuffCritical = false;
            if ((attackElement & ELEMENT.FIRE) != 0)
            {
                // The 1.3+ bonus needs the element buff, the same element on the skill, and, when
                // useUserElement is set, on the user as well. The special coral flag adds a
                // further x1.2.
                if (userParam.IsBuffAny(new BUFF_TYPE[]
                {
                    BUFF_TYPE.ELEMENT_FIRE,
                    BUFF_TYPE.ELEMENT_ALL
                }) && (skillElement & ELEMENT.FIRE) != 0 &&
                 (!useUserElement || useUserElement && (userParam.Element & ELEMENT.FIRE) != 0))
                {
                    // Example: a bonus ratio of 0.2 gives 1.5, and 1.8 with the critical flag.
                    ratio = ATTACK_ELEMENT_RATIO_BONUS + CalcParameter.CalcElementBonusRatio(userParam, ELEMENT.FIRE, out isElementBuffCritical);
                    if (isElementBuffCritical)
                    {
                        ratio *= 1.2f;
                    }
                }
                else
                {
                    ratio = 1;
                }
                elementRatios.Add(ratio);
                targetElementResists.Add(targetParam.FireResist);
            }
            if ((attackElement & ELEMENT.WATER) != 0)
            {
                if (userParam.IsBuffAny(new BUFF_TYPE[]
                {
                    BUFF_TYPE.ELEMENT_WATER,
                    BUFF_TYPE.ELEMENT_ALL
                }) && (skillElement & ELEMENT.WATER) != 0 &&
                 (!useUserElement || useUserElement && (userParam.Element & ELEMENT.WATER) != 0))
                {
                    ratio = ATTACK_ELEMENT_RATIO_BONUS + CalcParameter.CalcElementBonusRatio(userParam, ELEMENT.WATER, out isElementBuffCritical);
                    if (isElementBuffCritical)
                    {
                        ratio *= 1.2f;
                    }
                }
                else
                {
                    ratio = 1;
                }
                elementRatios.Add(ratio);
                targetElementResists.Add(targetParam.WaterResist);
            }
            if ((attackElement & ELEMENT.HOLY) != 0)
            {
                if (userParam.IsBuffAny(new BUFF_TYPE[]
                {
                    BUFF_TYPE.ELEMENT_HOLY,
                    BUFF_TYPE.ELEMENT_ALL
                }) && (skillElement & ELEMENT.HOLY) != 0 &&
                 (!useUserElement || useUserElement && (userParam.Element & ELEMENT.HOLY) != 0))
                {
                    ratio = ATTACK_ELEMENT_RATIO_BONUS + CalcParameter.CalcElementBonusRatio(userParam, ELEMENT.HOLY, out isElementBuffCritical);
                    if (isElementBuffCritical)
                    {
                        ratio *= 1.2f;
                    }
                }
                else
                {
                    ratio = 1;
                }
                elementRatios.Add(ratio);
                targetElementResists.Add(targetParam.HolyResist);
            }
            if ((attackElement & ELEMENT.DARK) != 0)
            {
                if (userParam.IsBuffAny(new BUFF_TYPE[]
                {
                    BUFF_TYPE.ELEMENT_DARK,
                    BUFF_TYPE.ELEMENT_ALL
                }) && (skillElement & ELEMENT.DARK) != 0 &&
                 (!useUserElement || useUserElement && (userParam.Element & ELEMENT.DARK) != 0))
                {
                    ratio = ATTACK_ELEMENT_RATIO_BONUS + CalcParameter.CalcElementBonusRatio(userParam, ELEMENT.DARK, out isElementBuffCritical);
                    if (isElementBuffCritical)
                    {
                        ratio *= 1.2f;
                    }
                }
                else
                {
                    ratio = 1;
                }
                elementRatios.Add(ratio);
                targetElementResists.Add(targetParam.DarkResist);
            }
            if ((attackElement & ELEMENT.CHRONO) != 0)
            {
                if (userParam.IsBuffAny(new BUFF_TYPE[]
                {
                    BUFF_TYPE.ELEMENT_CHRONO,
                    BUFF_TYPE.ELEMENT_ALL
                }) && (skillElement & ELEMENT.CHRONO) != 0 &&
                 (!useUserElement || useUserElement && (userParam.Element & ELEMENT.CHRONO) != 0))
                {
                    ratio = ATTACK_ELEMENT_RATIO_BONUS + CalcParameter.CalcElementBonusRatio(userParam, ELEMENT.CHRONO, out isElementBuffCritical);
                    if (isElementBuffCritical)
                    {
                        ratio *= 1.2f;
                    }
                }
                else
                {
                    ratio = 1;
                }
                elementRatios.Add(ratio);
                targetElementResists.Add(targetParam.ChronoResist);
            }

            // Because the maximum starts at 0, an attack that every element fails to damage
            // returns 0 rather than a negative value.
            int maxDamage = 0;
            for (int cnt = 0; cnt < elementRatios.Count; cnt++)
            {
                // The user's ignore-resist value lowers the target's resistance before the
                // overrides below.
                targetElementResists[cnt] -= userParam.IgnoreElementResist;
                // 攻撃対象側の属性強化計算
                if (targetChara.IsPlayer && (BattleManager.IsAutoElvezoSystemEnable(AUTO_ELVEZO_SYSTEM_TYPE.ELEMENT_BURST) || targetChara.IsBuff(BUFF_TYPE.ZONE_5)))
                {
                    // Player targets under ELEMENT_BURST or ZONE_5 get a resistance of 100, so
                    // their elemental damage becomes 0.
                    targetElementResists[cnt] = 100.0f;
                }
                // Ignore-resist sets only positive resistances to 0. Weaknesses keep their bonus.
                if (ignoreElementRegist && targetElementResists[cnt] > 0)
                {
                    targetElementResists[cnt] = 0.0f;
                }
                // Example: base 100 with ratio 1.3 against a resistance of -50 gives floor(100 *
                // 1.3 * 1.5) = 195. A resistance above 100 gives negative damage.
                float typeDamageRatio = (DEFAULT_HIT_RATE - targetElementResists[cnt]) / DEFAULT_HIT_RATE;
                // Each element uses its own ratio and resistance, and only the largest result is
                // kept. Example: from a base of 100, fire at ratio 1 against resistance 50 gives
                // 50, and water at 1.3 against 0 gives 130, so 130 is returned.
                int elementDamage = Mathf.FloorToInt(baseDamage * elementRatios[cnt] * typeDamageRatio);
                if (elementDamage > maxDamage)
                {
                    maxDamage = elementDamage;
                }
            }
           
            return maxDamage;
        }

        /// <summary>
        /// The collision type tests treat 0 or negative as no type.
        /// </summary>
        public static bool IsPhysicalAttackCollision(short valueType)
        {
            if (valueType <= 0)
            {
                return false;
            }

            BattleCollisionData.VALUE vType = (BattleCollisionData.VALUE)valueType;
            // The group includes the drain, drain-all-heal and ignore-defense variants, so all of
            // them take the physical formula in GetDamage.
            if (vType == BattleCollisionData.VALUE.PHYSICAL_ATTACK ||
               vType == BattleCollisionData.VALUE.PHYSICAL_ATTACK_HP_DRAIN ||
               vType == BattleCollisionData.VALUE.PHYSICAL_ATTACK_MP_DRAIN ||
               vType == BattleCollisionData.VALUE.PHYSICAL_ATTACK_HP_DRAIN_ALL_HEAL ||
               vType == BattleCollisionData.VALUE.PHYSICAL_ATTACK_MP_DRAIN_ALL_HEAL ||
               vType == BattleCollisionData.VALUE.PHYSICAL_ATTACK_IGNORE_DEF)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same grouping as the physical test, for the magic variants.
        /// </summary>
        public static bool IsMagicAttackCollision(short valueType)
        {
            if (valueType <= 0)
            {
                return false;
            }
            BattleCollisionData.VALUE vType = (BattleCollisionData.VALUE)valueType;
            if (vType == BattleCollisionData.VALUE.MAGIC_ATTACK ||
               vType == BattleCollisionData.VALUE.MAGIC_ATTACK_HP_DRAIN ||
               vType == BattleCollisionData.VALUE.MAGIC_ATTACK_MP_DRAIN ||
               vType == BattleCollisionData.VALUE.MAGIC_ATTACK_HP_DRAIN_ALL_HEAL ||
               vType == BattleCollisionData.VALUE.MAGIC_ATTACK_MP_DRAIN_ALL_HEAL ||
               vType == BattleCollisionData.VALUE.MAGIC_ATTACK_IGNORE_DEF)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same grouping again, for the special variants that use the higher attack stat.
        /// </summary>
        public static bool IsSpecialAttackCollision(short valueType)
        {
            if (valueType <= 0)
            {
                return false;
            }
            BattleCollisionData.VALUE vType = (BattleCollisionData.VALUE)valueType;
            if (vType == BattleCollisionData.VALUE.SPECIAL_ATTACK ||
               vType == BattleCollisionData.VALUE.SPECIAL_ATTACK_HP_DRAIN ||
               vType == BattleCollisionData.VALUE.SPECIAL_ATTACK_MP_DRAIN ||
               vType == BattleCollisionData.VALUE.SPECIAL_ATTACK_HP_DRAIN_ALL_HEAL ||
               vType == BattleCollisionData.VALUE.SPECIAL_ATTACK_MP_DRAIN_ALL_HEAL ||
               vType == BattleCollisionData.VALUE.SPECIAL_ATTACK_IGNORE_DEF)
            {
                return true;
            }
            return false;
        }

        public static bool IsRatioAttackCollision(short valueType)
        {
            if (valueType <= 0)
            {
                return false;
            }
            BattleCollisionData.VALUE vType = (BattleCollisionData.VALUE)valueType;
            if (vType == BattleCollisionData.VALUE.RATIO_ATTACK)
            {
                return true;
            }
            return false;
        }

        public static bool IsFixAttackCollision(short valueType)
        {
            if (valueType <= 0)
            {
                return false;
            }
            BattleCollisionData.VALUE vType = (BattleCollisionData.VALUE)valueType;
            if (vType == BattleCollisionData.VALUE.FIX_ATTACK)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// GetCriticalRate uses this to halve the critical rate for status heals.
        /// </summary>
        public static bool IsStatusHealCollision(short valueType)
        {
            if (valueType <= 0)
            {
                return false;
            }
            BattleCollisionData.VALUE vType = (BattleCollisionData.VALUE)valueType;
            if (vType == BattleCollisionData.VALUE.STATUS_HEAL)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The three base heal types always count. The flags widen the test to debuff or buff heals
        /// and to OTHER. GetDamage calls it with both flags off.
        /// </summary>
        public static bool IsHealCollision(short valueType, bool includeBuffDebuffHeal, bool includeOther)
        {
            if (valueType <= 0)
            {
                return false;
            }
            BattleCollisionData.VALUE vType = (BattleCollisionData.VALUE)valueType;
            if (vType == BattleCollisionData.VALUE.STATUS_HEAL ||
               vType == BattleCollisionData.VALUE.FIX_HEAL ||
               vType == BattleCollisionData.VALUE.RATIO_HEAL)
            {
                return true;
            }
            if (includeBuffDebuffHeal)
            {
                if (IsDebuffHealCollision(valueType) || IsBuffHealCollision(valueType))
                {
                    return true;
                }
            }
            if (includeOther && IsOtherCollision(valueType))
            {
                return true;
            }
            return false;
        }

        public static bool IsDebuffHealCollision(short valueType)
        {
            if (valueType <= 0)
            {
                return false;
            }
            BattleCollisionData.VALUE vType = (BattleCollisionData.VALUE)valueType;
            if (vType == BattleCollisionData.VALUE.DEBUFF_HEAL)
            {
                return true;
            }
            return false;
        }

        public static bool IsBuffHealCollision(short valueType)
        {
            if (valueType <= 0)
            {
                return false;
            }
            BattleCollisionData.VALUE vType = (BattleCollisionData.VALUE)valueType;
            if (vType == BattleCollisionData.VALUE.BUFF_HEAL)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True only for a buff-heal collision that names buffType in any of its three buff slots.
        /// </summary>
        public static bool IsBuffHealCollision(ref CollisionManageParameter manageParam, BUFF_TYPE buffType)
        {
            return IsBuffHealCollision(manageParam.valueType) &&
                   ((manageParam.buffType1 == (int)buffType) ||
                   (manageParam.buffType2 == (int)buffType) ||
                   (manageParam.buffType3 == (int)buffType));
        }

        public static bool IsOtherCollision(short valueType)
        {
            if (valueType <= 0)
            {
                return false;
            }
            BattleCollisionData.VALUE vType = (BattleCollisionData.VALUE)valueType;
            if (vType == BattleCollisionData.VALUE.OTHER)
            {
                return true;
            }
            return false;
        }
        public static bool IsMoveCollision(short valueType)
        {
            if (valueType <= 0)
            {
                return false;
            }
            BattleCollisionData.VALUE vType = (BattleCollisionData.VALUE)valueType;
            if (vType == BattleCollisionData.VALUE.MOVE)
            {
                return true;
            }
            return false;
        }

        public static bool IsForceUseSkillCollision(short valueType)
        {
            if (valueType <= 0)
            {
                return false;
            }
            BattleCollisionData.VALUE vType = (BattleCollisionData.VALUE)valueType;
            if (vType == BattleCollisionData.VALUE.FORCE_USE_SKILL)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The HP and MP drain lists do not overlap, and each drain type also belongs to one of the
        /// attack groups above.
        /// </summary>
        public static bool IsHpDrainCollision(short valueType)
        {
            if (valueType <= 0)
            {
                return false;
            }

            BattleCollisionData.VALUE vType = (BattleCollisionData.VALUE)valueType;
            if (vType == BattleCollisionData.VALUE.PHYSICAL_ATTACK_HP_DRAIN ||
               vType == BattleCollisionData.VALUE.MAGIC_ATTACK_HP_DRAIN ||
               vType == BattleCollisionData.VALUE.SPECIAL_ATTACK_HP_DRAIN ||
               vType == BattleCollisionData.VALUE.PHYSICAL_ATTACK_HP_DRAIN_ALL_HEAL ||
               vType == BattleCollisionData.VALUE.MAGIC_ATTACK_HP_DRAIN_ALL_HEAL ||
               vType == BattleCollisionData.VALUE.SPECIAL_ATTACK_HP_DRAIN_ALL_HEAL)
            {
                return true;
            }
            return false;
        }

        public static bool IsMpDrainCollision(short valueType)
        {
            if (valueType <= 0)
            {
                return false;
            }

            BattleCollisionData.VALUE vType = (BattleCollisionData.VALUE)valueType;
            if (vType == BattleCollisionData.VALUE.PHYSICAL_ATTACK_MP_DRAIN ||
               vType == BattleCollisionData.VALUE.MAGIC_ATTACK_MP_DRAIN ||
               vType == BattleCollisionData.VALUE.SPECIAL_ATTACK_MP_DRAIN ||
               vType == BattleCollisionData.VALUE.PHYSICAL_ATTACK_MP_DRAIN_ALL_HEAL ||
               vType == BattleCollisionData.VALUE.MAGIC_ATTACK_MP_DRAIN_ALL_HEAL ||
               vType == BattleCollisionData.VALUE.SPECIAL_ATTACK_MP_DRAIN_ALL_HEAL)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Drain collisions with argument4 of 0 or more drain from the damage dealt. A negative
        /// argument4 marks the heal-drain variant instead.
        /// </summary>
        public static bool IsDamageDrainCollision(ref CollisionManageParameter manageParam)
        {
            if (IsHpDrainCollision(manageParam.valueType) || IsMpDrainCollision(manageParam.valueType))
            {
                if (manageParam.argument4 >= 0)
                {
                    return true;
                }
            }
            return false;
        }

        public static bool IsHealDrainCollision(ref CollisionManageParameter manageParam)
        {
            if (IsHpDrainCollision(manageParam.valueType) || IsMpDrainCollision(manageParam.valueType))
            {
                if (manageParam.argument4 < 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The cast value is compared directly, with no separate test for 0 or below; such values
        /// match none of the listed types.
        /// </summary>
        public static bool IsDamageDrainAllHealCollision(ref CollisionManageParameter manageParam)
        {
            BattleCollisionData.VALUE vType = (BattleCollisionData.VALUE)manageParam.valueType;
            if (vType == BattleCollisionData.VALUE.PHYSICAL_ATTACK_HP_DRAIN_ALL_HEAL ||
               vType == BattleCollisionData.VALUE.MAGIC_ATTACK_HP_DRAIN_ALL_HEAL ||
               vType == BattleCollisionData.VALUE.SPECIAL_ATTACK_HP_DRAIN_ALL_HEAL ||
               vType == BattleCollisionData.VALUE.PHYSICAL_ATTACK_MP_DRAIN_ALL_HEAL ||
               vType == BattleCollisionData.VALUE.MAGIC_ATTACK_MP_DRAIN_ALL_HEAL ||
               vType == BattleCollisionData.VALUE.SPECIAL_ATTACK_MP_DRAIN_ALL_HEAL)
            {
                if (manageParam.argument4 >= 0)
                {
                    return true;
                }
            }
            return false;
        }

        public static bool IsHealDrainAllHealCollision(ref CollisionManageParameter manageParam)
        {
            BattleCollisionData.VALUE vType = (BattleCollisionData.VALUE)manageParam.valueType;
            if (vType == BattleCollisionData.VALUE.PHYSICAL_ATTACK_HP_DRAIN_ALL_HEAL ||
               vType == BattleCollisionData.VALUE.MAGIC_ATTACK_HP_DRAIN_ALL_HEAL ||
               vType == BattleCollisionData.VALUE.SPECIAL_ATTACK_HP_DRAIN_ALL_HEAL ||
               vType == BattleCollisionData.VALUE.PHYSICAL_ATTACK_MP_DRAIN_ALL_HEAL ||
               vType == BattleCollisionData.VALUE.MAGIC_ATTACK_MP_DRAIN_ALL_HEAL ||
               vType == BattleCollisionData.VALUE.SPECIAL_ATTACK_MP_DRAIN_ALL_HEAL)
            {
                if (manageParam.argument4 < 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// These types make the attack routines remove argument4 percent of the already halved
        /// defense.
        /// </summary>
        public static bool IsIgnoreDefCollision(short valueType)
        {
            if (valueType <= 0)
            {
                return false;
            }

            BattleCollisionData.VALUE vType = (BattleCollisionData.VALUE)valueType;
            if (vType == BattleCollisionData.VALUE.PHYSICAL_ATTACK_IGNORE_DEF ||
               vType == BattleCollisionData.VALUE.MAGIC_ATTACK_IGNORE_DEF ||
               vType == BattleCollisionData.VALUE.SPECIAL_ATTACK_IGNORE_DEF)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True for any of the five manage types: power, buff, debuff, add buff or debuff, and
        /// move.
        /// </summary>
        public static bool IsManageTypeCollision(short valueType)
        {
            return IsPowerManageCollision(valueType) || IsBuffManageCollision(valueType) || IsDebuffManageCollision(valueType) || IsAddBuffDebuffCollision(valueType) || IsMoveManageCollision(valueType);
        }

        public static bool IsPowerManageCollision(short valueType)
        {
            if (valueType <= 0)
            {
                return false;
            }

            BattleCollisionData.VALUE vType = (BattleCollisionData.VALUE)valueType;
            if (vType == BattleCollisionData.VALUE.POWER_MANAGE)
            {
                return true;
            }
            return false;
        }

        public static bool IsBuffManageCollision(short valueType)
        {
            if (valueType <= 0)
            {
                return false;
            }

            BattleCollisionData.VALUE vType = (BattleCollisionData.VALUE)valueType;
            if (vType == BattleCollisionData.VALUE.BUFF_MANAGE)
            {
                return true;
            }
            return false;
        }

        public static bool IsDebuffManageCollision(short valueType)
        {
            if (valueType <= 0)
            {
                return false;
            }
            BattleCollisionData.VALUE vType = (BattleCollisionData.VALUE)valueType;
            if (vType == BattleCollisionData.VALUE.DEBUFF_MANAGE)
            {
                return true;
            }
            return false;
        }

        public static bool IsAddBuffDebuffCollision(short valueType)
        {
            if (valueType <= 0)
            {
                return false;
            }
            BattleCollisionData.VALUE vType = (BattleCollisionData.VALUE)valueType;
            if (vType == BattleCollisionData.VALUE.ADD_BUFF_DEBUFF)
            {
                return true;
            }
            return false;
        }

        public static bool IsMoveManageCollision(short valueType)
        {
            if (valueType <= 0)
            {
                return false;
            }

            BattleCollisionData.VALUE vType = (BattleCollisionData.VALUE)valueType;
            if (vType == BattleCollisionData.VALUE.MOVE_MANAGE)
            {
                return true;
            }
            return false;
        }



        /// <summary>
        /// 当たり判定の発生開始地点がターゲット起点か
        /// </summary>
        /// <param name="collisionId"></param>
        /// <returns></returns>
        public static bool IsCollisionStartPointTarget(int collisionId)
        {
            // An unknown collision id gives false, the same as a start point that is not the
            // target.
            BattleCollisionData data;
            if (!ParameterManager.GetBattleCollisionData(collisionId, out data))
            {
                return false;
            }
            return data.colParam.startPoint == (int)BattleCollisionData.START_POINT.TARGET;
        }

        /// <summary>
        /// 攻撃に固有クリティカルがかかっているか
        /// </summary>
        /// <param name="user"></param>
        /// <param name="isExtraAttack"></param>
        /// <returns></returns>
        public static bool IsUniqueCriticalAttack(ref BattleCharacter user, bool isExtraAttack = false)
        {
            // Checks counter, then chase, then extra attack. Any of them whose buff has its
            // critical flag set makes GetCriticalRate multiply the base rate by
            // UNIQUE_CRITICAL_ATTACK_RATIO.
            if (user.IsCounter && user.IsBuff(BUFF_TYPE.PHYSICAL_COUNTER) &&
                user.charaParam.GetBuffInfo(BUFF_TYPE.PHYSICAL_COUNTER).isCritical)
            {
                // 反撃攻撃のクリティカル割合増加
                return true;
            }
            if (user.IsChase)
            {
                // Either chase buff with the flag is enough.
                if ((user.IsBuff(BUFF_TYPE.PHYSICAL_CHASE) &&
                   user.charaParam.GetBuffInfo(BUFF_TYPE.PHYSICAL_CHASE).isCritical) ||
                   (user.IsBuff(BUFF_TYPE.MAGIC_CHASE) &&
                   user.charaParam.GetBuffInfo(BUFF_TYPE.MAGIC_CHASE).isCritical))
                {
                    // 追撃攻撃のクリティカル割合増加
                    return true;
                }
            }

            if (isExtraAttack && user.IsBuff(BUFF_TYPE.EXTRA_ATTACK) &&
                    user.charaParam.GetBuffInfo(BUFF_TYPE.EXTRA_ATTACK).isCritical)
            {
                // 追加攻撃のクリティカル割合増加
                return true;
            }
            return false;
        }

        /// <summary>
        /// ダメージ処理
        /// </summary>
        /// <param name="user"></param>
        /// <param name="target"></param>
        /// <param name="value"></param>
        /// <param name="skillId"></param>
        /// <param name="element"></param>
        public static void HpDamage(BattleCharacter user, BattleCharacter target, Int32 value, Int32 skillId, ELEMENT element, bool isCritical, List<BattleCharacter> userList)
        {
            // HpDamage applies the damage first. Passive MP-on-damage uses the requested value,
            // with a minimum of 1. Drains use the HP actually removed and apply only when the
            // target is not the user.
            Int32 valueHp = target.UseHp(value, false, true, 1, user.IsPassiveSkill(BUFF_TYPE.JUST_KILL));
            // The HP actually removed, with the user as source, is what is recorded, shown and
            // used for the drains below.
            target.Damage(valueHp, skillId, element, user);
            if (target.IsPassiveSkill(BUFF_TYPE.HEAL_MP_DAMAGE))
            {
                PassiveSkillData healSkillInfo = target.GetPassiveSkillData(BUFF_TYPE.HEAL_MP_DAMAGE);
                // Example: 250 requested damage with a value of 10 restores 25 MP.
                Int16 healValue = (short)Mathf.Max((value * (healSkillInfo.value / 100.0f)), 1);
                MpRecovery(target, healValue);
            }
            // Only players have a battle-window row to update, while the floating text is shown
            // for every target.
            if (target.IsPlayer)
            {
                GuiManager.BattleWindow.UpdateHp(target.battleCharaIndex, target.charaParam.Hp, target.charaParam.MaxHp);
            }
            GuiManager.BattleWindow.ShowHudText(target.transformTarget, valueHp.ToString(), isCritical ? UiBattleWindow.HUD_TXT_TYPE.CRITICAL : UiBattleWindow.HUD_TXT_TYPE.DAMAGE_HP);
            // Self-damage grants no drain. Every listed user checks its own drain sources, so a
            // coop attack can heal each member.
            if (target != user)
            {
                for (int cnt = 0; cnt < userList.Count; cnt++)
                {
                    BattleCharacter listenUser = userList[cnt];
                    if (listenUser.IsBuff(BUFF_TYPE.HP_DRAIN))
                    {
                        // Buff drains have no minimum, so they can restore 0, and each use is
                        // counted. Example: 150 HP removed with an HP_DRAIN value of 20 restores
                        // 30.
                        Int16 healValue = (short)Mathf.FloorToInt((float)valueHp * (listenUser.charaParam.GetBuffInfo(BUFF_TYPE.HP_DRAIN).value / 100.0f));
                        HpRecovery(listenUser, healValue, listenUser);
                        listenUser.CountUpBuffUpdate(BUFF_TYPE.HP_DRAIN);
                    }
                    if (listenUser.IsBuff(BUFF_TYPE.MP_DRAIN))
                    {
                        Int16 healValue = (short)Mathf.FloorToInt((float)valueHp * (listenUser.charaParam.GetBuffInfo(BUFF_TYPE.MP_DRAIN).value / 100.0f));
                        MpRecovery(listenUser, healValue);
                        listenUser.CountUpBuffUpdate(BUFF_TYPE.MP_DRAIN);
                    }
                    if (listenUser.charaParam.HpDrainValue != 0)
                    {
                        // Passive HP and MP drain heal at least 1, because instant death removes 0
                        // HP.
                        Int16 healValue = (short)Mathf.Max(Mathf.FloorToInt((float)valueHp * (listenUser.charaParam.HpDrainValue / 100.0f))
                                                               , 1); // 即死による場合は0になるので1に補正
                        HpRecovery(listenUser, healValue, listenUser);
                    }
                    if (listenUser.charaParam.MpDrainValue != 0)
                    {
                        Int16 healValue = (short)Mathf.Max(Mathf.FloorToInt(valueHp * (listenUser.charaParam.MpDrainValue / 100.0f))
                                                                , 1); // 即死による場合は0になるので1に補正
                        MpRecovery(listenUser, healValue);
                    }
                    if (listenUser.IsBuff(BUFF_TYPE.ZONE_8)) // HPMP回復ゾーン：与えたダメージに応じてHP・MPを回復
                    {
                        // ZONE_8 restores HP and MP by the same amount. Example: 400 HP removed
                        // with a value of 5 gives 20 of each.
                        BuffInfo hpMpZoneBuffInfo = listenUser.charaParam.GetBuffInfo(BUFF_TYPE.ZONE_8);
                        float ratio = hpMpZoneBuffInfo.value;
                        Int16 healValue = (Int16)Mathf.Max(Mathf.FloorToInt(valueHp * (ratio / DEFAULT_HIT_RATE)), 1);
                        HpRecovery(listenUser, healValue, listenUser);
                        MpRecovery(listenUser, healValue);
                    }
                }
            }
        }

        /// <summary>
        /// 魔力ダメージ処理
        /// </summary>
        /// <param name="user"></param>
        /// <param name="target"></param>
        /// <param name="value"></param>
        /// <param name="skillId"></param>
        /// <param name="element"></param>
        /// <param name="enableDamage"></param>
        public static void MpDamage(BattleCharacter user, BattleCharacter target, Int16 value, Int32 skillId, ELEMENT element, bool enableDamage)
        {
            // The value returned by UseMp, not the requested one, is recorded and shown.
            Int16 valueMp = target.UseMp(value);
            // With enableDamage false the MP is still removed and shown, but not recorded through
            // Damage.
            if (enableDamage)
            {
                target.Damage(valueMp, skillId, element, user, true);
            }
            if (target.IsPlayer)
            {
                GuiManager.BattleWindow.UpdateMp(target.battleCharaIndex, target.charaParam.Mp, target.charaParam.MaxMp);
            }

            GuiManager.BattleWindow.ShowHudText(target.transformTarget, valueMp.ToString(), UiBattleWindow.HUD_TXT_TYPE.DAMAGE_MP);
        }

        /// <summary>
        /// 回復処理
        /// </summary>
        /// <param name="target"></param>
        /// <param name="value"></param>
        public static void HpRecovery(BattleCharacter target, Int32 value, BattleCharacter user = null)
        {
            // The requested value is shown, counted and taken off the used-HP total, whatever
            // amount the parameter actually restores.
            target.charaParam.HpRecovery(value);
            if (target.IsPlayer)
            {
                GuiManager.BattleWindow.UpdateHp(target.battleCharaIndex, target.charaParam.Hp, target.charaParam.MaxHp);
            }

            GuiManager.BattleWindow.ShowHudText(target.transformTarget, value.ToString(), UiBattleWindow.HUD_TXT_TYPE.RECOVERY_HP);
            // Heal totals grow only when a user is given. They feed the TOTAL_HEAL counter that
            // GetTotalHealPower reads.
            if (user != null)
            {
                BattleManager.AddBattlePersonalCounter(user, BattlePersonalCounterParam.COUNT_TYPE.TOTAL_HEAL, value);
            }
            // Healing reduces the tracked HP used, floored at 0.
            target.analyzeParam.totalUseHp = Mathf.Max(target.analyzeParam.totalUseHp - (int)value, 0); // 使用したHPを元に戻す
        }

        /// <summary>
        /// Unlike HpRecovery there is no heal counter and no used-HP adjustment.
        /// </summary>
        public static void MpRecovery(BattleCharacter target, Int16 value)
        {
            target.charaParam.MpRecovery(value);
            if (target.IsPlayer)
            {
                GuiManager.BattleWindow.UpdateMp(target.battleCharaIndex, target.charaParam.Mp, target.charaParam.MaxMp);
            }
            GuiManager.BattleWindow.ShowHudText(target.transformTarget, value.ToString(), UiBattleWindow.HUD_TXT_TYPE.RECOVERY_MP);
        }

        /// <summary>
        /// 選択属性のバフ付与をバフタイプ変換する
        /// </summary>
        /// <param name="buffInfo"></param>
        public static void ChangeSelectElementBuffType(ref BuffInfo buffInfo)
        {
            // Turns a chosen-element buff into its concrete per-element type with fresh data,
            // keeping both remove times. An unset element leaves the buff unchanged.
            if (buffInfo.buffType == BUFF_TYPE.REGIST_SELECT_ELEMENT)
            {
                // Only an exact single element matches. A combined element value takes the
                // unchanged path and returns early.
                if (buffInfo.selectElement == ELEMENT.FIRE)
                {
                    buffInfo.buffType = BUFF_TYPE.RESIST_FIRE;
                }
                else if (buffInfo.selectElement == ELEMENT.WATER)
                {
                    buffInfo.buffType = BUFF_TYPE.RESIST_WATER;
                }
                else if (buffInfo.selectElement == ELEMENT.HOLY)
                {
                    buffInfo.buffType = BUFF_TYPE.RESIST_HOLY;
                }
                else if (buffInfo.selectElement == ELEMENT.DARK)
                {
                    buffInfo.buffType = BUFF_TYPE.RESIST_DARK;
                }
                else if (buffInfo.selectElement == ELEMENT.CHRONO)
                {
                    buffInfo.buffType = BUFF_TYPE.RESIST_CHRONO;
                }
                else
                {
                    // 属性設定がされていないのであれば置換不可
                    return;
                }
                BuffDebuffGlobalData buffData = ParameterManager.GetBuffData(buffInfo.buffType);
                BuffInfo newBuffInfo = new BuffInfo(buffInfo.buffType, ref buffData);
                newBuffInfo.removeTime = buffInfo.removeTime;
                newBuffInfo.removeTime2 = buffInfo.removeTime2;
                buffInfo = newBuffInfo;
            }
            else if (buffInfo.buffType == BUFF_TYPE.SELECT_ELEMENT)
            {
                // SELECT_ELEMENT maps to the additive element buffs that GetAttackElement and
                // GetElementFixDamage read.
                if (buffInfo.selectElement == ELEMENT.FIRE)
                {
                    buffInfo.buffType = BUFF_TYPE.ELEMENT_FIRE;
                }
                else if (buffInfo.selectElement == ELEMENT.WATER)
                {
                    buffInfo.buffType = BUFF_TYPE.ELEMENT_WATER;
                }
                else if (buffInfo.selectElement == ELEMENT.HOLY)
                {
                    buffInfo.buffType = BUFF_TYPE.ELEMENT_HOLY;
                }
                else if (buffInfo.selectElement == ELEMENT.DARK)
                {
                    buffInfo.buffType = BUFF_TYPE.ELEMENT_DARK;
                }
                else if (buffInfo.selectElement == ELEMENT.CHRONO)
                {
                    buffInfo.buffType = BUFF_TYPE.ELEMENT_CHRONO;
                }
                else
                {
                    // 属性設定がされていないのであれば置換不可
                    return;
                }
                BuffDebuffGlobalData buffData = ParameterManager.GetBuffData(buffInfo.buffType);
                BuffInfo newBuffInfo = new BuffInfo(buffInfo.buffType, ref buffData);
                newBuffInfo.removeTime = buffInfo.removeTime;
                newBuffInfo.removeTime2 = buffInfo.removeTime2;
                buffInfo = newBuffInfo;
            }
            else if (buffInfo.buffType == BUFF_TYPE.FORCE_SELECT_ELEMENT)
            {
                // FORCE_SELECT_ELEMENT maps to the forced elements that override all others in
                // GetAttackElement.
                if (buffInfo.selectElement == ELEMENT.FIRE)
                {
                    buffInfo.buffType = BUFF_TYPE.FORCE_ELEMENT_FIRE;
                }
                else if (buffInfo.selectElement == ELEMENT.WATER)
                {
                    buffInfo.buffType = BUFF_TYPE.FORCE_ELEMENT_WATER;
                }
                else if (buffInfo.selectElement == ELEMENT.HOLY)
                {
                    buffInfo.buffType = BUFF_TYPE.FORCE_ELEMENT_HOLY;
                }
                else if (buffInfo.selectElement == ELEMENT.DARK)
                {
                    buffInfo.buffType = BUFF_TYPE.FORCE_ELEMENT_DARK;
                }
                else if (buffInfo.selectElement == ELEMENT.CHRONO)
                {
                    buffInfo.buffType = BUFF_TYPE.FORCE_ELEMENT_CHRONO;
                }
                else
                {
                    // 属性設定がされていないのであれば置換不可
                    return;
                }
                BuffDebuffGlobalData buffData = ParameterManager.GetBuffData(buffInfo.buffType);
                BuffInfo newBuffInfo = new BuffInfo(buffInfo.buffType, ref buffData);
                newBuffInfo.removeTime = buffInfo.removeTime;
                newBuffInfo.removeTime2 = buffInfo.removeTime2;
                buffInfo = newBuffInfo;
            }

        }

        /// <summary>
        /// 選択属性のデバフ付与をデバフタイプ変換する
        /// </summary>
        /// <param name="debuffInfo"></param>
        public static void ChangeSelectElementDebuffType(ref DebuffInfo debuffInfo)
        {
            // Same conversion for the chosen-element resistance-down debuff. Only the two remove
            // times are carried over from the original.
            if (debuffInfo.debuffType == DEBUFF_TYPE.REGIST_SELECT_ELEMENT_DONW)
            {
                if (debuffInfo.selectElement == ELEMENT.FIRE)
                {
                    debuffInfo.debuffType = DEBUFF_TYPE.RESIST_FIRE_DOWN;
                }
                else if (debuffInfo.selectElement == ELEMENT.WATER)
                {
                    debuffInfo.debuffType = DEBUFF_TYPE.RESIST_WATER_DOWN;
                }
                else if (debuffInfo.selectElement == ELEMENT.HOLY)
                {
                    debuffInfo.debuffType = DEBUFF_TYPE.RESIST_HOLY_DOWN;
                }
                else if (debuffInfo.selectElement == ELEMENT.DARK)
                {
                    debuffInfo.debuffType = DEBUFF_TYPE.RESIST_DARK_DOWN;
                }
                else if (debuffInfo.selectElement == ELEMENT.CHRONO)
                {
                    debuffInfo.debuffType = DEBUFF_TYPE.RESIST_CHRONO_DOWN;
                }
                else
                {
                    // 属性設定がされていないのであれば置換不可
                    return;
                }
                BuffDebuffGlobalData debuffData = ParameterManager.GetDebuffData(debuffInfo.debuffType);
                DebuffInfo newDebuffInfo = new DebuffInfo(debuffInfo.debuffType, ref debuffData);
                newDebuffInfo.removeTime = debuffInfo.removeTime;
                newDebuffInfo.removeTime2 = debuffInfo.removeTime2;
                debuffInfo = newDebuffInfo;
            }
        }

        /// <summary>
        /// ゾーン系バフかのチェック
        /// </summary>
        /// <param name="pSkill"></param>
        /// <returns></returns>
        public static bool IsZoneBuff(PassiveSkillData pSkill)
        {
            // Linear match of the passive type against PassiveSkillData.zoneList.
            for (int i = 0; i < PassiveSkillData.zoneList.Length; i++)
            {
                if (pSkill.type == PassiveSkillData.zoneList[i])
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// ゾーン系バフの付与をしていく
        /// </summary>
        public static void SetZoneBuff(ref List<BattleCharacter> userList)
        {
            // Each zone passive of each user rolls on its own, so one user can gain several zones
            // in one call.
            for (int cnt = 0; cnt < userList.Count; cnt++)
            {
                BattleCharacter listenUser = userList[cnt];
                // ゾーン系バフの付与
                if (listenUser.charaParam.lastStatus.passiveSlillList != null)
                {
                    for (int cntPS = 0; cntPS < listenUser.charaParam.lastStatus.passiveSlillList.Count; cntPS++)
                    {
                        if (IsZoneBuff(listenUser.charaParam.lastStatus.passiveSlillList[cntPS]))
                        {
                            PassiveSkillData passive = listenUser.charaParam.lastStatus.passiveSlillList[cntPS];
                            float passiveRatio = passive.value;
                            // The zone chance is value% against an integer roll from 0 to 99.
                            float nextRatio = Common.RandomRange(0, 99);
                            // Example: a value of 30 succeeds on rolls 0 to 29, and a value above
                            // 99 always succeeds.
                            if (passiveRatio > nextRatio)
                            {
                                BUFF_TYPE buffType = listenUser.charaParam.lastStatus.passiveSlillList[cntPS].type;
                                BuffDebuffGlobalData gData = ParameterManager.GetBuffData(buffType);
                                BuffInfo addBuffInfo = new BuffInfo(buffType, ref gData);
                                // The zone buff is added with the character as its own source.
                                listenUser.AddBuff(addBuffInfo, listenUser);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 無効時間を取得
        /// </summary>
        /// <param name="charaParam"></param>
        /// <param name="debuffType"></param>
        public static DebuffInvalidTime GetDebuffInvalidTime(CharacterParameter charaParam, DEBUFF_TYPE debuffType)
        {
            // Returns null when the debuff has no positive invalid time. The message gets the
            // invalid suffix only when the debuff's own message exists.
            short invalidTime = 0;
            // Debuff types with no case, or with an empty case, keep 0 and so return null.
            switch (debuffType)
            {
                case DEBUFF_TYPE.SLIP:
                    invalidTime = charaParam.SlipInvalidTime;
                    break;
                case DEBUFF_TYPE.PARALYSIS:
                    invalidTime = charaParam.ParalysisInvalidTime;
                    break;
                case DEBUFF_TYPE.CONFUSION:
                    invalidTime = charaParam.ConfusionInvalidTime;
                    break;
                case DEBUFF_TYPE.STONE:
                    invalidTime = charaParam.StoneInvalidTime;
                    break;
                case DEBUFF_TYPE.FREEZE:
                    invalidTime = charaParam.FreezeInvalidTime;
                    break;
                case DEBUFF_TYPE.STOP:
                    invalidTime = charaParam.StopInvalidTime;
                    break;
                case DEBUFF_TYPE.SEALED:
                    // 呪印は一時的な耐性なし
                    break;
                case DEBUFF_TYPE.STAN:
                    invalidTime = charaParam.StanInvalidTime;
                    break;
                case DEBUFF_TYPE.DEATH:
                    invalidTime = charaParam.DeathInvalidTime;
                    break;
                case DEBUFF_TYPE.ATK_DOWN:
                    invalidTime = charaParam.AtkDownInvalidTime;
                    break;
                case DEBUFF_TYPE.DEF_DOWN:
                    invalidTime = charaParam.DefDownInvalidTime;
                    break;
                case DEBUFF_TYPE.SPEED_DOWN:
                    invalidTime = charaParam.SpeedDownInvalidTime;
                    break;
                case DEBUFF_TYPE.MOMENT_DOWN:  // 常時かかっているので耐性なし
                    break;
                case DEBUFF_TYPE.CRISIS:
                    break;
                case DEBUFF_TYPE.BUFF_CLEAR:
                    break;
                case DEBUFF_TYPE.REGIST_SELECT_ELEMENT_DONW:
                    break;
                case DEBUFF_TYPE.RESIST_FIRE_DOWN:
                    invalidTime = charaParam.FireResistDownInvalidTime;
                    break;
                case DEBUFF_TYPE.RESIST_WATER_DOWN:
                    invalidTime = charaParam.WaterResistDownInvalidTime;
                    break;
                case DEBUFF_TYPE.RESIST_HOLY_DOWN:
                    invalidTime = charaParam.HolyResistDownInvalidTime;
                    break;
                case DEBUFF_TYPE.RESIST_DARK_DOWN:
                    invalidTime = charaParam.DarkResistDownInvalidTime;
                    break;
                case DEBUFF_TYPE.RESIST_CHRONO_DOWN:
                    invalidTime = charaParam.ChronoResistDownInvalidTime;
                    break;
                case DEBUFF_TYPE.ALL_STATUS_DOWN:
                    invalidTime = charaParam.AllStatusDownInvalidTime;
                    break;
                case DEBUFF_TYPE.ELVEZO_GAUGE_SPEED_DOWN:
                    break;
                case DEBUFF_TYPE.RESIST_ALL_ELEMENT_DOWN:
                    invalidTime = charaParam.AllElementResistDownInvalidTime;
                    break;
                case DEBUFF_TYPE.IGNORE_BUFF:
                    invalidTime = charaParam.IgnoreBuffInvalidTime;
                    break;
                case DEBUFF_TYPE.HIDE_DEATH:
                    break;
                case DEBUFF_TYPE.DEBUFF_RESIST_DOWN:
                    invalidTime = charaParam.DebuffResistDownInvalidTime;
                    break;
                case DEBUFF_TYPE.MAGIC_DEF_DOWN:
                    invalidTime = charaParam.MagicDefDownInvalidTime;
                    break;
                case DEBUFF_TYPE.DEBUFF_TYPE_MAX:
                    break;
                default:
                    break;
            }
            if (invalidTime <= 0)
            {
                return null;
            }
            string msg = string.Empty;
            BuffDebuffGlobalData debuffData = ParameterManager.GetDebuffData(debuffType);
            // When the debuff has no message, msg stays empty and a DebuffInvalidTime is still
            // returned.
            if (ParameterManager.GetUIMessageData(debuffData.msgId, out msg) && !msg.IsNullOrEmpty())
            {
                // 無効です(無効化中である表示)
                string invalidMsg = string.Empty;
                if (ParameterManager.GetUIMessageData(BattleCommon.MSG_ID_INVALID, out invalidMsg))
                {
                    msg += invalidMsg;
                }
            }
            return new DebuffInvalidTime(debuffType, invalidTime, msg);
        }

        /// <summary>
        /// Flat (XZ) distance between two characters minus both radii of 0.3, floored at 0.
        /// </summary>
        public static float GetDistance(BattleCharacter attacker, BattleCharacter receiver)
        {
            Vector3 attackerPos = attacker.gameObject.transform.position;
            Vector3 receiverPos = receiver.gameObject.transform.position;
            float attackerRadius = 0.3f; // 暫定値
            float receiverRadius = 0.3f; // 暫定値

            Vector3 distanceVec = attackerPos - receiverPos;
            // Height is dropped, so only ground distance counts.
            distanceVec.y = 0.0f;
            float magnitude = distanceVec.magnitude;
            // Example: 2.0 apart on the ground gives 1.4, and 0.6 or closer gives 0.
            magnitude -= attackerRadius + receiverRadius;
            if (magnitude < 0)
            {
                magnitude = 0.0f;
            }
            return magnitude;
        }

        /// <summary>
        /// 対象生存者のリストから、ヘイトに応じてランダマイズした後のインデックスを返す
        /// </summary>
        /// <param name="battleCharacter">対象リスト</param>
        /// <returns>戻り値がマイナスの場合は選出失敗</returns>
        public static int CalcTargetIndexFromHateRatio(ref List<BattleCharacter> battleCharacter)
        {
            // Weighted pick by hate. Example: hates of 40 and 20 pick index 0 for rolls 0 to 39.
            // When the total is 0 the result is -1.
            int[] hates = new int[battleCharacter.Count];
            int hate = 0;
            for (int i = 0; i < battleCharacter.Count; i++)
            {
                hates[i] = battleCharacter[i].HateRatio;
                hate += battleCharacter[i].HateRatio;
            }

            // The integer form of Random.Range excludes the maximum, so the roll runs from 0 to
            // hate - 1, and an index with a weight of 0 is never picked.
            int ransu = UnityEngine.Random.Range(0, hate); // 全体から発生させた乱数
            hate = 0;
            for (int i = 0; i < hates.Length; i++)
            {
                hate += hates[i];
                if (ransu < hate) // 乱数と現在のヘイト合計を比較する
                {
                    return i;
                }
            }
            return -1;
        }
        #endregion

        #region SpecialBattle
        public static bool IsSpecialBattleEnemy(SPECIAL_BATTLE_RULE rule, BattleCharacter chara)
        {
            // Players never fall under a special rule.
            if (chara.IsPlayer)
            {
                return false;
            }
            return IsSpecialBattleEnemy(rule, chara.charaParam.CharaId);
        }

        public static bool IsSpecialBattleEnemy(SPECIAL_BATTLE_RULE rule, int charaId)
        {
            switch (rule)
            {
                case SPECIAL_BATTLE_RULE.INVINCIBILITY:
                    // The tables hold values from Common.CharacterIdToIndex, and charaId is
                    // compared with them as given.
                    return Array.IndexOf(SP_BATTLE_INVINCIBILITY_ENEMY_ID, charaId) >= 0;
                case SPECIAL_BATTLE_RULE.X_TURN_BATTLE_END:
                    return Array.IndexOf(SP_BATTLE_X_TURN_BATTLE_END_ENEMY_ID, charaId) >= 0;
                case SPECIAL_BATTLE_RULE.ADD_BUFF_ON_START_SELF_REGENE_1:
                    return Array.IndexOf(SP_BATTLE_ADD_BUFF_ON_START_SELF_REGENE_1_ENEMY_ID, charaId) >= 0;
                case SPECIAL_BATTLE_RULE.DISABLE_MOVE:
                    return Array.IndexOf(SP_BATTLE_NOT_MOVE_ENEMY_ID, charaId) >= 0;
            }
            // Rules without a table give false.
            return false;
        }
        #endregion

        #region CenterBattleRange
        /// <summary>
        /// Example: with BattleRange 10 and a range of 1, a point 9 from the center is inside and
        /// one 9.5 away is not.
        /// </summary>
        public static bool IsInsideBattleRange(ref Vector2 pos, float range)
        {
            // The allowed radius shrinks by the given range, so a body of that size stays inside.
            return Vector2.Distance(BattleManager.BattleCenterPosV2, pos) <= BattleManager.BattleRange - range;
        }

        /// <summary>
        /// Example: moving from 6 to 5 away from the center passes, and moving from 5 to 6 fails.
        /// </summary>
        public static bool IsMoveToCenter(ref Vector2 fromPos, ref Vector2 toPos)
        {
            // 単純に今使用している正方系の距離であるので、スキル時の範囲移動には対応しない場合がある
            float checkFromDiff = Vector2.Distance(BattleManager.BattleCenterPosV2, fromPos);
            float checkToDiff = Vector2.Distance(BattleManager.BattleCenterPosV2, toPos);
            // 全く同じ距離に移動するのは許可
            return checkFromDiff >= checkToDiff;
        }

        public static void ClampPosBattleRange(ref Vector3 pos)
        {
            Common.ClampPosRangeXZ(ref pos, BattleManager.BattleCenterPos, BattleManager.BattleRange);
        }
        #endregion
        #region TargetSelect
        /// <summary>
        /// スキルの対象となるキャラクターのインデックスを指定する
        /// NOTE: キャラクター指定・敵指定の場合は使用することができないので、
        /// 結果を参照する側で対応が必要だった
        /// </summary>
        /// <returns></returns>
        public static List<int> GetDefaultSkillTargetIndexList(ref SkillData skillData, int nowPlayerIndex, ref int nowTargetEnemyIndex, SkillData? itemUseSkillData = null)
        {
            // Builds target indices for the skill's target kind. Single-target kinds return one
            // index or null. Item skills that target all widen the single player, dead and enemy
            // kinds into their all versions.
            List<int> ret = null;
            // All-target skills take every living character that is not away. INVISIBLE hides
            // enemies but never players.
            if (skillData.IsTargetAll || skillData.IsTargetPlayerAndEnemyAll)
            {
                ret = BattleManager.BattleCharaList.FindAllIndex(x => x.IsLive && !x.IsBuffAny(new BUFF_TYPE[]
                {
                    BUFF_TYPE.BREAKAWAY,
                    BUFF_TYPE.SELF_BREAKAWAY
                }) && ((!x.IsBuff(BUFF_TYPE.INVISIBLE)) || x.IsPlayer));
            }
            else if (skillData.IsTargetAllLiveDeadPlayer || (skillData.IsTargetLiveDeadPlayer && itemUseSkillData != null && ((SkillData)itemUseSkillData).IsTargetItemToAll))
            {
                // Living and dead players alike, skipping only those that are away.
                ret = BattleManager.BattleCharaList.FindAllIndex(x => x.IsPlayer && !x.IsBuffAny(new BUFF_TYPE[]
                {
                    BUFF_TYPE.BREAKAWAY,
                    BUFF_TYPE.SELF_BREAKAWAY
                }));
            }
            else if (skillData.IsTargetAllDeadPlayer || (skillData.IsTargetDeadPlayer && itemUseSkillData != null && ((SkillData)itemUseSkillData).IsTargetItemToAll))
            {
                // Dead players only, with no away check.
                ret = BattleManager.BattleCharaList.FindAllIndex(x => x.IsDeadPlayer);
            }
            else if (skillData.IsTargetAllPlayer || (skillData.IsTargetPlayer && itemUseSkillData != null && ((SkillData)itemUseSkillData).IsTargetItemToAll))
            {
                ret = BattleManager.BattleCharaList.FindAllIndex(x => x.IsLivePlayer && !x.IsBuffAny(new BUFF_TYPE[]
                {
                    BUFF_TYPE.BREAKAWAY,
                    BUFF_TYPE.SELF_BREAKAWAY
                })); // 存在する全員
            }
            else if (skillData.IsTargetAllEnemy || (skillData.IsTargetEnemy && itemUseSkillData != null && ((SkillData)itemUseSkillData).IsTargetItemToAll))
            {
                // Enemies must also not be INVISIBLE.
                ret = BattleManager.BattleCharaList.FindAllIndex(x => x.IsLiveEnemy && !x.IsBuffAny(new BUFF_TYPE[]
                {
                    BUFF_TYPE.BREAKAWAY,
                    BUFF_TYPE.SELF_BREAKAWAY,
                    BUFF_TYPE.INVISIBLE
                })); // 存在する全員
            }
            else if (skillData.IsTargetSelfAndRivalAll)
            {
                // 自分以外のすべての敵、ランダム時は考慮しないのでそのまま返されるはず
                ret = ret.SafeAddRange(BattleManager.BattleCharaList.FindAllIndex(x => x.IsLiveEnemy && !x.IsBuffAny(new BUFF_TYPE[]
                {
                    BUFF_TYPE.BREAKAWAY,
                    BUFF_TYPE.SELF_BREAKAWAY,
                    BUFF_TYPE.INVISIBLE
                })));
                // The user's index is added after the enemies, so it comes last.
                if (nowPlayerIndex >= 0)
                {
                    ret = ret.SafeAdd(nowPlayerIndex);
                }
            }
            else if (skillData.IsTargetSelf)
            {
                if (nowPlayerIndex >= 0)
                {
                    ret = ret.SafeAdd(nowPlayerIndex);
                }
            }
            else
            {
                // -1 means no single target was found, and the method then returns null.
                int singleTargetIndex = -1;
                if (skillData.IsTargetLiveDeadPlayer)
                {
                    singleTargetIndex = nowPlayerIndex;
                }
                else if (skillData.IsTargetDeadPlayer) // 戦闘不能のキャラを真っ先に選択する
                {
                    // The first dead player in list order is chosen.
                    singleTargetIndex = BattleManager.BattleCharaList.FindIndex(x => x.IsDeadPlayer);
                }
                else if (skillData.IsTargetPlayer)
                {
                    singleTargetIndex = nowPlayerIndex;
                }
                else
                {
                    // Also updates the caller's remembered enemy target.
                    SetEnemyTargetIndex(ref nowTargetEnemyIndex, nowPlayerIndex);
                    singleTargetIndex = nowTargetEnemyIndex;
                }
                if (singleTargetIndex >= 0)
                {
                    ret = ret.SafeAdd(singleTargetIndex);
                }
            }
            // The single and self branches return null when nothing was added. The all-target
            // branches return whatever FindAllIndex gives.
            return ret;
        }

        /// <summary>
        /// Keeps the current enemy while it lives. Otherwise picks the nearest enemy that is not
        /// dead and not away, and leaves -1 when none is closer than 10000.
        /// </summary>
        private static void SetEnemyTargetIndex(ref int nowTargetEnemyIndex, int nowPlayerIndex)
        {
            bool changeTargetEnemy = false;
            // Any other index must be valid for BattleCharaList, since it is read directly.
            if (nowTargetEnemyIndex == -1)
            {
                changeTargetEnemy = true;
            }
            else
            {
                // A dead target, or an empty entry, triggers a search for a new one.
                BattleCharacter enemy = BattleManager.BattleCharaList[nowTargetEnemyIndex];
                if (enemy == null || enemy.IsDeadEnemy)
                {
                    changeTargetEnemy = true;
                }
            }
            if (changeTargetEnemy)
            {
                // nowPlayerIndex must be valid for BattleCharaList. Distances are measured from
                // that character in full 3D, height included.
                BattleCharacter user = BattleManager.BattleCharaList[nowPlayerIndex];
                float shortestDistance = 10000;
                for (int cnt = 0; cnt < BattleManager.BattleCharaList.Count; cnt++)
                {
                    BattleCharacter chara = BattleManager.BattleCharaList[cnt];
                    // Only death, players and away buffs are excluded here, so an INVISIBLE enemy
                    // can still be chosen.
                    if (chara.IsDeadEnemy || chara.IsPlayer || chara.IsBuffAny(new BUFF_TYPE[]
                    {
                        BUFF_TYPE.BREAKAWAY,
                        BUFF_TYPE.SELF_BREAKAWAY
                    }))
                    {
                        continue;
                    }

                    float distance = (chara.transform.position - user.transform.position).magnitude;
                    // Only a strictly closer enemy replaces the current pick, so with equal
                    // distances the earlier index wins. If no enemy qualifies, the index keeps the
                    // value it had on entry.
                    if (distance < shortestDistance)
                    {
                        shortestDistance = distance;
                        nowTargetEnemyIndex = cnt;
                    }
                }
            }
        }
        #endregion
        public static int GetBuffDebuffNumMax()
        {
            // The display cap is 20 for Japanese and 15 for all other languages.
            if (Common.GetLanguage() == LANGUAGE.JP)
            {
                return 20;
            }
            return 15;
        }
    }
}
