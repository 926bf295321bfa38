/*
 * Rebuilds a character's effective combat stats and supplies the formulas used around battle for
 * experience, sublimation rolls, debuff application and damage bonuses. RecalcParameter gathers
 * flat and percent bonuses into a SkillBonus accumulator from the equipped weapon and accessory,
 * the materia slots and their sublimations, the player's cooking skill and the ZONE_1 buff. It
 * then writes base-plus-bonus values onto the CharacterParameter and layers active buffs, debuffs
 * and finally the sympathy buff on top, in a fixed order. Every equipment, materia and cooking
 * source reaches the accumulator through RecalcParameter_SkillBonus, which maps each BUFF_TYPE
 * either to a field or to the passive-skill list. The remaining public methods are helpers with no
 * state of their own that read item, sublimation, collision and buff tables through
 * ParameterManager and ItemManager.
 */
using UnityEngine;

namespace Elvezo
{
    /// <summary>
    /// Holds only static methods plus two nested structs and keeps no state between calls; every
    /// result is read from or written to the CharacterParameter or BattleCharacter passed in, or to
    /// tables reached through the static managers.
    /// </summary>
    public class CalcParameter
    {
        private struct SkillBonus
        {
            /// <summary>
            /// Element bits collected from weapons and element buffs, always combined with OR so
            /// repeated sources never clear a bit.
            /// </summary>
            public ELEMENT element;
            /// <summary>
            /// upHp and upMp are percents of the base maximum, unlike the attack and defense
            /// fields, which RecalcParameter adds as flat points.
            /// </summary>
            public short upHp;
            public short upMp;
            public short upPhysicalAttack;
            public short upPhysicalDefense;
            public short upMagicAttack;
            public short upMagicDefense;
            public short upMassRate; //リフレクトの質量増加率
            public short upCriticalRate;
            public short upAvoidRate;
            public short upHitRate;    
            public short upActiveSpeed;
            public short upIgnoreElementResist;
            public short upIgnorePhysicalDefence;
            public short upIgnoreMagicDefence;
            public short upActiveInitialValue;
            public short upFireRegist;
            public short upWaterRegist;
            public short upHolyRegist;
            public short upDarkRegist;
            public short upChronoRegist;            
            public short upElvezoInitValue;
            public short upElvezoCharge;
            public short upElvezoAttackCharge;
            public short upElvezoSupportCharge;
            public short upElvezoDamageCharge;
            public short upCriticalDamage;
            public short upNormalDamage;
            public short upFireDamage;
            public short upWaterDamage;
            public short upHolyDamage;
            public short upDarkDamage;
            public short upChronoDamage;
            public short upHpDrainValue;
            public short upMpDrainValue;
            public short upHealHpCritical;
            public short upHealMpCritical;
            public short upHealHpAvoid;
            public short upHealMpAvoid;
            public short upHealHpResult;
            public short upHealMpResult;
            public short upHealHpLastAttack;
            public short upHealMpLastAttack;
            /// <summary>
            /// Range and advent fields are floats, so the scaled value from
            /// RecalcParameter_SkillBonus is added without loss; the short fields drop the fraction
            /// on every cast.
            /// </summary>
            public float upAttackRange;
            public float upHealRange;
            public float upSupportRange;
            public short upItemSaving;
            public short upExpBonus;
            public short upDropBonus;
            public short upSublimationBonus;
            //パッシブスキルの管理用
            //値はまとめて0にしてしまうと値の範囲指定をする時に困るかもしれないので
            public short upCriticalActiveGauge;
            public short upCriticalElvezoGauge;
            public short upItemValue;
            public float upSlipAdvent;
            public float upPalsyAdvent;
            public float upConfuAdvent;
            public float upStoneAdvent;
            public float upFreezeAdvent;
            public float upStopAdvent;
            public float upStunAdvent;
            public float upDeathAdvent;
            public float upDebuffAdvent;
            public short upSlipRegist;
            public short upParalyzeRegist;
            public short upConfusionRegist;
            public short upStoneRegist;
            public short upFreezeRegist;
            public short upStopRegist;
            public short upSealedRegist;
            public short upStunRegist;
            public short upDeathRegist;
            public short upAtkDownRegist;
            public short upDefDownRegist;
            public short upSpdDownRegist;
            public short upMomentDownRegist;
            public short upElvezoGaugeSpeedDownResist;
            public short upMagicDefDownResist;
            public short upFireResistDownResist;
            public short upWaterResistDownResist;
            public short upHolyResistDownResist;
            public short upDarkResistDownResist;
            public short upChronoResistDownResist;
            public short upAllResistDownResist;
            public short upAllStatusDownResist;
            public short upIgnoreBuffResist;
            public short upDebuffResistDownResist;
            /// <summary>
            /// These flags only move from false to true while sources are collected; nothing in the
            /// accumulation clears them.
            /// </summary>
            public bool canHpVisualization;
            public bool canCriticalActiveGaugeUp;
            public bool canCriticalElvezoGaugeUp;
            /// <summary>
            /// Stays null until the first passive-list buff type arrives, so RecalcParameter can
            /// hand a null list to lastStatus when no source grants one.
            /// </summary>
            public System.Collections.Generic.List<PassiveSkillData> passiveSkillList;
        }

        /// <summary>
        /// Creates the passive list lazily, so an accumulator made with new allocates nothing
        /// unless a passive-list type is actually seen.
        /// </summary>
        private static void InitializePassiveSkillList(ref SkillBonus skillBonus)
        {
            if (skillBonus.passiveSkillList == null)
            {
                skillBonus.passiveSkillList = new System.Collections.Generic.List<PassiveSkillData>();
            }
        }

        /// <summary>
        /// Merges a passive-only buff into the list keyed by type. The first source of a type
        /// creates the entry with its value and randValue; later sources of the same type only add
        /// their value, so the first randValue is the one kept. Example: two materia granting
        /// HATE_UP with 10 and 5 leave one HATE_UP entry worth 15.
        /// </summary>
        private static void AddPassiveSkillList(ref SkillBonus skillBonus, BUFF_TYPE type, float value, float randValue)
        {
            InitializePassiveSkillList(ref skillBonus);

            //同じタイプがあればそこに加算する
            if (skillBonus.passiveSkillList.FindIndex(x => x.type == type) >= 0)
            {
                // PassiveSkillData is a struct, since it is filled field by field without new
                // below, so the entry is copied out, changed and written back; changing the
                // indexer result directly would not update the stored item.
                var index = skillBonus.passiveSkillList.FindIndex(x => x.type == type);
                var data = skillBonus.passiveSkillList[index];
                data.value += value;
                skillBonus.passiveSkillList[index] = data;
            }
            else
            {
                // Every field of the uninitialised struct local is assigned before it is added;
                // the value is truncated to short on this first insertion.
                PassiveSkillData data;
                data.type = type;
                data.value = (short)value;
                data.randValue = randValue;
                // SafeAdd hands back the list to keep, so the field is reassigned from its result.
                skillBonus.passiveSkillList = skillBonus.passiveSkillList.SafeAdd(data);
            }
        }

        /// <summary>
        /// Applies the buffs a skill would grant, scaled by rate. It walks every event timing of
        /// the skill's action sequence, picks the CREATE_COLLISION steps, parses argument1 as a
        /// collision id and feeds the three buff slots of each of that collision's manage
        /// parameters into RecalcParameter_SkillBonus. An unknown skill adds nothing; a collision
        /// id that fails to resolve skips only that step.
        /// </summary>
        private static void RecalcParameter_Skill(CharacterParameter charaParam, int skillId, float rate, ref CalcParameter.SkillBonus skillBonus, float randValue = 0)
        {
            BattleActionSequenceData battleActionSequenceData;
            if (ParameterManager.GetBattleActionSequenceData(skillId, out battleActionSequenceData))
            {
                for (int i = 0; i < battleActionSequenceData.eventTimingList.Count; i++)
                {
                    for (int j = 0; j < battleActionSequenceData.eventTimingList[i].methodList.Count; j++)
                    {
                        // methodName is held as a number and cast to the METHOD enum; steps of any
                        // other kind are passed over without effect.
                        if ((BattleActionSequenceData.METHOD)battleActionSequenceData.eventTimingList[i].methodList[j].methodName == BattleActionSequenceData.METHOD.CREATE_COLLISION)
                        {
                            string sCollisionId = battleActionSequenceData.eventTimingList[i].methodList[j].argument1;
                            BattleCollisionData collisionData;
                            // Common.IntTryParse turns the text argument into the collision id
                            // used for the lookup.
                            if (!ParameterManager.GetBattleCollisionData(Common.IntTryParse(sCollisionId), out collisionData))
                                continue;

                            for (int k = 0; k < collisionData.manageParamList.Count; k++)
                            {
                                // All three slots are passed even when empty, because
                                // RecalcParameter_SkillBonus returns at once for BUFF_TYPE.NONE.
                                RecalcParameter_SkillBonus((BUFF_TYPE)collisionData.manageParamList[k].buffType1, collisionData.manageParamList[k].buffAdvent1, rate, ref skillBonus, randValue);
                                RecalcParameter_SkillBonus((BUFF_TYPE)collisionData.manageParamList[k].buffType2, collisionData.manageParamList[k].buffAdvent2, rate, ref skillBonus, randValue);
                                RecalcParameter_SkillBonus((BUFF_TYPE)collisionData.manageParamList[k].buffType3, collisionData.manageParamList[k].buffAdvent3, rate, ref skillBonus, randValue);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps one buff entry onto the accumulator. The value is multiplied by rate first, and any
        /// result of 1 or less, including zero or a negative value, is raised to 1, so each
        /// additive field it touches grows by at least 1. Example: a sublimation entry of 8 at rate
        /// 0.1 gives 0.8, which becomes 1; an entry of 25 gives 2.5, which the short casts truncate
        /// to 2. Types with no case below are ignored.
        /// </summary>
        private static void RecalcParameter_SkillBonus(BUFF_TYPE buffType, float value, float rate, ref CalcParameter.SkillBonus bonus, float randValue)
        {
            // NONE marks an empty slot; returning before the scaling keeps it from being raised to
            // 1 and counted.
            if (buffType == BUFF_TYPE.NONE)
            {
                return;
            }

            value = value * rate;

            if (value <= 1f)
            {//1以下の値は切り上げで
                value = 1f;
            }

            // Short fields receive (short)value, dropping the fraction; float fields such as
            // ranges and advents receive the full scaled value.
            switch (buffType)
            {
                // The three tiers share one case, so a tier matters only through the value passed
                // in; combined attack adds the same amount to physical and magic attack.
                case BUFF_TYPE.ATK_UP_1:
                case BUFF_TYPE.ATK_UP_2:
                case BUFF_TYPE.ATK_UP_3:
                    bonus.upPhysicalAttack += (short)value;
                    bonus.upMagicAttack += (short)value;
                    break;
                case BUFF_TYPE.DEF_UP_1:
                case BUFF_TYPE.DEF_UP_2:
                case BUFF_TYPE.DEF_UP_3:
                    bonus.upPhysicalDefense += (short)value;
                    bonus.upMagicDefense += (short)value;
                    break;
                case BUFF_TYPE.PHYSICAL_ATK_UP_1:
                case BUFF_TYPE.PHYSICAL_ATK_UP_2:
                case BUFF_TYPE.PHYSICAL_ATK_UP_3:
                    bonus.upPhysicalAttack += (short)value;
                    break;
                case BUFF_TYPE.MAGIC_ATK_UP_1:
                case BUFF_TYPE.MAGIC_ATK_UP_2:
                case BUFF_TYPE.MAGIC_ATK_UP_3:
                    bonus.upMagicAttack += (short)value;
                    break;
                case BUFF_TYPE.PHYSICAL_DEF_UP_1:
                case BUFF_TYPE.PHYSICAL_DEF_UP_2:
                case BUFF_TYPE.PHYSICAL_DEF_UP_3:
                    bonus.upPhysicalDefense += (short)value;
                    break;
                case BUFF_TYPE.MAGIC_DEF_UP_1:
                case BUFF_TYPE.MAGIC_DEF_UP_2:
                case BUFF_TYPE.MAGIC_DEF_UP_3:
                    bonus.upMagicDefense += (short)value;
                    break;
                case BUFF_TYPE.SPEED_UP_1:
                case BUFF_TYPE.SPEED_UP_2:
                case BUFF_TYPE.SPEED_UP_3:
                    bonus.upActiveSpeed += (short)value;
                    break;
                case BUFF_TYPE.HP_UP:
                    bonus.upHp += (short)value;
                    break;
                case BUFF_TYPE.MP_UP:
                    bonus.upMp += (short)value;
                    break;
                case BUFF_TYPE.INIT_ATB_UP:
                    bonus.upActiveInitialValue += (short)value;
                    break;
                case BUFF_TYPE.CRITICAL_RATE_UP:
                    bonus.upCriticalRate += (short)value;
                    break;
                case BUFF_TYPE.HIT_RATE_UP:
                    bonus.upHitRate += (short)value;
                    break;
                case BUFF_TYPE.AVOID_RATE_UP:
                    bonus.upAvoidRate += (short)value;
                    break;
                case BUFF_TYPE.RESIST_FIRE:
                    bonus.upFireRegist += (short)value;
                    break;
                case BUFF_TYPE.RESIST_WATER:
                    bonus.upWaterRegist += (short)value;
                    break;
                case BUFF_TYPE.RESIST_HOLY:
                    bonus.upHolyRegist += (short)value;
                    break;
                case BUFF_TYPE.RESIST_DARK:
                    bonus.upDarkRegist += (short)value;
                    break;
                case BUFF_TYPE.RESIST_CHRONO:
                    bonus.upChronoRegist += (short)value;
                    break;
                // The all-element resist adds the full value to each of the five element resists
                // rather than splitting it among them.
                case BUFF_TYPE.REGIST_ALL_ELEMENT:
                    bonus.upFireRegist += (short)value;
                    bonus.upWaterRegist += (short)value;
                    bonus.upHolyRegist += (short)value;
                    bonus.upDarkRegist += (short)value;
                    bonus.upChronoRegist += (short)value;
                    break;
                // Element buffs ignore value and only set bits, so repeated sources change
                // nothing: OR-ing FIRE twice leaves FIRE set once.
                case BUFF_TYPE.ELEMENT_FIRE:
                    bonus.element |= ELEMENT.FIRE;
                    break;
                case BUFF_TYPE.ELEMENT_WATER:
                    bonus.element |= ELEMENT.WATER;
                    break;
                case BUFF_TYPE.ELEMENT_HOLY:
                    bonus.element |= ELEMENT.HOLY;
                    break;
                case BUFF_TYPE.ELEMENT_DARK:
                    bonus.element |= ELEMENT.DARK;
                    break;
                case BUFF_TYPE.ELEMENT_CHRONO:
                    bonus.element |= ELEMENT.CHRONO;
                    break;
                case BUFF_TYPE.ELEMENT_ALL:
                    bonus.element |= (ELEMENT.FIRE);
                    bonus.element |= (ELEMENT.WATER);
                    bonus.element |= (ELEMENT.HOLY);
                    bonus.element |= (ELEMENT.DARK);
                    bonus.element |= (ELEMENT.CHRONO);
                    break;
                case BUFF_TYPE.RESIST_SLIP:
                    bonus.upSlipRegist += (short)value;
                    break;
                case BUFF_TYPE.RESIST_PALSY:
                    bonus.upParalyzeRegist += (short)value;
                    break;
                case BUFF_TYPE.RESIST_CONFU:
                    bonus.upConfusionRegist += (short)value;
                    break;
                case BUFF_TYPE.RESIST_STONE:
                    bonus.upStoneRegist += (short)value;
                    break;
                case BUFF_TYPE.RESIST_FREEZE:
                    bonus.upFreezeRegist += (short)value;
                    break;
                case BUFF_TYPE.RESIST_STOP:
                    bonus.upStopRegist += (short)value;
                    break;
                case BUFF_TYPE.RESIST_SEALED:
                    bonus.upSealedRegist += (short)value;
                    break;
                case BUFF_TYPE.RESIST_STUN:
                    bonus.upStunRegist += (short)value;
                    break;
                case BUFF_TYPE.RESIST_DEATH:
                    bonus.upDeathRegist += (short)value;
                    break;
                // Enchant types add the unrounded scaled value to float advent fields, which
                // RecalcParameter copies onto the character's advent properties unchanged.
                case BUFF_TYPE.ENCHANT_SLIP:
                    bonus.upSlipAdvent += value;
                    break;
                case BUFF_TYPE.ENCHANT_PALSY:
                    bonus.upPalsyAdvent += value;
                    break;
                case BUFF_TYPE.ENCHANT_CONFU:
                    bonus.upConfuAdvent += value;
                    break;
                case BUFF_TYPE.ENCHANT_STONE:
                    bonus.upStoneAdvent += value;
                    break;
                case BUFF_TYPE.ENCHANT_FREEZE:
                    bonus.upFreezeAdvent += value;
                    break;
                case BUFF_TYPE.ENCHANT_STOP:
                    bonus.upStopAdvent += value;
                    break;
                case BUFF_TYPE.ENCHANT_STUN:
                    bonus.upStunAdvent += value;
                    break;
                case BUFF_TYPE.ENCHANT_DEATH:
                    bonus.upDeathAdvent += value;
                    break;
                case BUFF_TYPE.DEBUFF_ADVENT_UP:
                    bonus.upDebuffAdvent += value;
                    break;
                // Damage bonuses are stored on the character with no base value;
                // CalcCollisionPower later sums them according to a collision's element bits.
                case BUFF_TYPE.DAMAGE_UP_CRITICAL:
                    bonus.upCriticalDamage += (short)value;
                    break;
                case BUFF_TYPE.DAMAGE_UP_NORMAL:
                    bonus.upNormalDamage += (short)value;
                    break;
                case BUFF_TYPE.DAMAGE_UP_FIRE:
                    bonus.upFireDamage += (short)value;
                    break;
                case BUFF_TYPE.DAMAGE_UP_WATER:
                    bonus.upWaterDamage += (short)value;
                    break;
                case BUFF_TYPE.DAMAGE_UP_HOLY:
                    bonus.upHolyDamage += (short)value;
                    break;
                case BUFF_TYPE.DAMAGE_UP_DARK:
                    bonus.upDarkDamage += (short)value;
                    break;
                case BUFF_TYPE.DAMAGE_UP_CHRONO:
                    bonus.upChronoDamage += (short)value;
                    break;
                // Elvezo values also have no base counterpart, so RecalcParameter copies these
                // totals straight onto the character and a character with no source gets 0.
                case BUFF_TYPE.ELVEZO_INIT_UP:
                    bonus.upElvezoInitValue += (short)value;
                    break;
                case BUFF_TYPE.ELVEZO_CHARGE_UP:
                    bonus.upElvezoCharge += (short)value;
                    break;
                case BUFF_TYPE.ELVEZO_ATTACK_CHARGE_UP:
                    bonus.upElvezoAttackCharge += (short)value;
                    break;
                case BUFF_TYPE.ELVEZO_SUPPORT_CHARGE_UP:
                    bonus.upElvezoSupportCharge += (short)value;
                    break;
                case BUFF_TYPE.ELVEZO_DAMAGE_CHARGE_UP:
                    bonus.upElvezoDamageCharge += (short)value;
                    break;
                case BUFF_TYPE.IGNORE_ELEMENT_RESIST:
                    bonus.upIgnoreElementResist += (short)value;
                    break;
                case BUFF_TYPE.IGNORE_PHYSICAL_DEFENCE:
                    bonus.upIgnorePhysicalDefence += (short)value;
                    break;
                case BUFF_TYPE.IGNORE_MAGIC_DEFENCE:
                    bonus.upIgnoreMagicDefence += (short)value;
                    break;
                case BUFF_TYPE.HEAL_HP_CRITICAL:
                    bonus.upHealHpCritical += (short)value;
                    break;
                case BUFF_TYPE.HEAL_MP_CRITICAL:
                    bonus.upHealMpCritical += (short)value;
                    break;
                case BUFF_TYPE.HEAL_HP_AVOID:
                    bonus.upHealHpAvoid += (short)value;
                    break;
                case BUFF_TYPE.HEAL_MP_AVOID:
                    bonus.upHealMpAvoid += (short)value;
                    break;            
                case BUFF_TYPE.HEAL_HP_RESULT:
                    bonus.upHealHpResult += (short)value;
                    break;
                case BUFF_TYPE.HEAL_MP_RESULT:
                    bonus.upHealMpResult += (short)value;
                    break;
                case BUFF_TYPE.HEAL_HP_LAST_ATTACK:
                    bonus.upHealHpLastAttack += (short)value;
                    break;
                case BUFF_TYPE.HEAL_MP_LAST_ATTACK:
                    bonus.upHealMpLastAttack += (short)value;
                    break;
                // Range bonuses stay float and become AttackRange, HealRange and SupportRange as
                // totals, again with no base value added.
                case BUFF_TYPE.RANGE_UP_ATTACK:
                    bonus.upAttackRange += value;
                    break;
                case BUFF_TYPE.RANGE_UP_HEAL:
                    bonus.upHealRange += value;
                    break;
                case BUFF_TYPE.RANGE_UP_SUPPORT:
                    bonus.upSupportRange += value;
                    break;
                case BUFF_TYPE.ITEM_SAVING:
                    bonus.upItemSaving += (short)value;
                    break;
                case BUFF_TYPE.ITEM_POWER_UP:
                    bonus.upItemValue += (short)value;
                    break;
                case BUFF_TYPE.EXP_UP:
                    bonus.upExpBonus += (short)value;
                    break;
                case BUFF_TYPE.DROP_UP:
                    bonus.upDropBonus += (short)value;
                    break;
                case BUFF_TYPE.SUBLIMATION_UP:
                    bonus.upSublimationBonus += (short)value;
                    break;
                // HP_VISUALIZATION is a pure flag; its value is not used.
                case BUFF_TYPE.HP_VISUALIZATION:
                    bonus.canHpVisualization = true;
                    break;
                // These two cases assign rather than add, so when several sources grant the
                // critical charge the last one processed sets the amount; RecalcParameter
                // processes weapon, accessory, materia slots in index order, then cooking.
                case BUFF_TYPE.CRITICAL_CHARGE_ATB:
                    bonus.canCriticalActiveGaugeUp = true;
                    bonus.upCriticalActiveGauge = (short)value;
                    break;
                case BUFF_TYPE.CRITICAL_CHARGE_ELVEZO:
                    bonus.canCriticalElvezoGaugeUp = true;
                    bonus.upCriticalElvezoGauge = (short)value;
                    break;                
                case BUFF_TYPE.HP_DRAIN:    //掛かっているバフの回復量ここで足しちゃいます
                    bonus.upHpDrainValue += (short)value;
                    break;
                case BUFF_TYPE.MP_DRAIN: //掛かっているバフの回復量ここで足しちゃいます
                    bonus.upMpDrainValue += (short)value;
                    break;
                // Buff types without a dedicated field are gathered into the passive list, one
                // entry per type, which RecalcParameter hands to lastStatus.passiveSlillList with
                // the scaled value and the first source's randValue.
                case BUFF_TYPE.HP_PROPORTIONALITY:
                case BUFF_TYPE.HP_INVERSE_PROPORTIONALITY:
                case BUFF_TYPE.MP_PROPORTIONALITY:
                case BUFF_TYPE.MP_INVERSE_PROPORTIONALITY:
                case BUFF_TYPE.ELVEZO_PROPORTIONALITY:
                case BUFF_TYPE.ELVEZO_INVERSE_PROPORTIONALITY:
                case BUFF_TYPE.WEAK_SPECIFIC:
                case BUFF_TYPE.BUFF_NUM:
                case BUFF_TYPE.SUBLIMATION_NUM:
                case BUFF_TYPE.COOKING:
                case BUFF_TYPE.COOP_POWER_UP:
                case BUFF_TYPE.COOP_SAVE_MP:
                case BUFF_TYPE.DEBUFF_NUM:
                case BUFF_TYPE.CHARGE_ATB_LAST_ATTACK:
                case BUFF_TYPE.CHARGE_ELVEZO_LAST_ATTACK:
                case BUFF_TYPE.HEAL_MP_DAMAGE:
                case BUFF_TYPE.DAMAGE_COUNTER:
                case BUFF_TYPE.HIT_COMBO:
                case BUFF_TYPE.SKILL_COMBO:                
                case BUFF_TYPE.SAME_ELEMENT_COMBO:              
                case BUFF_TYPE.DIFFERENT_ELEMENT_COMBO:                
                case BUFF_TYPE.COOP_SKILL_NUM:
                case BUFF_TYPE.ZONE_1:
                case BUFF_TYPE.ZONE_2:
                case BUFF_TYPE.ZONE_3:
                case BUFF_TYPE.ZONE_4:              
                case BUFF_TYPE.ZONE_5:
                case BUFF_TYPE.ZONE_6:
                case BUFF_TYPE.ZONE_7:
                case BUFF_TYPE.ZONE_8:
                case BUFF_TYPE.ZONE_9:              
                case BUFF_TYPE.ELVEZO_ATTACK_NUM:
                case BUFF_TYPE.ELVEZO_DEFFENCE_NUM:
                case BUFF_TYPE.ELVEZO_POW_UP:
                case BUFF_TYPE.ATB_ELVEZO_CHARGE:
                case BUFF_TYPE.JUST_KILL:
                case BUFF_TYPE.HATE_UP:
                case BUFF_TYPE.HATE_DOWN:
                case BUFF_TYPE.ZONE_10:
                    AddPassiveSkillList(ref bonus, buffType, value, randValue);
                    break;
                // Raises every status-ailment resist and every down-resist by the same amount, the
                // same set of properties that the DEBUFF_RESIST_UP buff block in RecalcParameter
                // raises on the character.
                case BUFF_TYPE.DEBUFF_RESIST_UP:
                    bonus.upSlipRegist += (short)value;
                    bonus.upParalyzeRegist += (short)value;
                    bonus.upConfusionRegist += (short)value;
                    bonus.upStoneRegist += (short)value;
                    bonus.upFreezeRegist += (short)value;
                    bonus.upStopRegist += (short)value;
                    bonus.upSealedRegist += (short)value;
                    bonus.upStunRegist += (short)value;
                    bonus.upDeathRegist += (short)value;
                    bonus.upAtkDownRegist += (short)value;
                    bonus.upDefDownRegist += (short)value;
                    bonus.upSpdDownRegist += (short)value;
                    bonus.upMomentDownRegist += (short)value;
                    bonus.upElvezoGaugeSpeedDownResist += (short)value;
                    bonus.upMagicDefDownResist += (short)value;
                    bonus.upFireResistDownResist += (short)value;
                    bonus.upWaterResistDownResist += (short)value;
                    bonus.upHolyResistDownResist += (short)value;
                    bonus.upDarkResistDownResist += (short)value;
                    bonus.upChronoResistDownResist += (short)value;
                    bonus.upAllResistDownResist += (short)value;
                    bonus.upAllStatusDownResist += (short)value;
                    bonus.upIgnoreBuffResist += (short)value;
                    bonus.upDebuffResistDownResist += (short)value;
                    break;
            }
        }

        //私も分からないところがいっぱいあるので読み飛ばして。。
        private static void RecalcParameter_Regist(CharacterParameter charaParam, ItemData itemData, ref CalcParameter.SkillBonus bonus)
        {
            // Adds the item's five element resist values as flat amounts; weapon and accessory
            // both call this, so wearing both stacks their resists.
            bonus.upFireRegist += itemData.param.fireRegist;
            bonus.upWaterRegist += itemData.param.waterRegist;
            bonus.upHolyRegist += itemData.param.holyRegist;
            bonus.upDarkRegist += itemData.param.darkRegist;
            bonus.upChronoRegist += itemData.param.chronoRegist;
        }

        /// <summary>
        /// Adds a weapon's stats to the accumulator. Each of the four stats is the item's base plus
        /// the owned copy's own upgrade, clamped to the range 0 to that stat's maximum: base attack
        /// 40 with a +15 upgrade and maximum 50 gives 55, clamped to 50. The weapon also
        /// contributes its element bits, its element resists and one buff slot at rate 1. A null
        /// item info or unknown item id adds nothing.
        /// </summary>
        private static void RecalcParameter_Weapon(CharacterParameter charaParam, HaveItemInfo haveItemInfo, ref CalcParameter.SkillBonus bonus)
        {
            if (haveItemInfo != null)
            {
                ItemData itemData = null;
                if (ParameterManager.GetItemData(haveItemInfo.itemId, out itemData))
                {
                    short upParam = (short)(itemData.param.physicalAttack + haveItemInfo.UpPhysicalAttack);
                    upParam = (short)UnityEngine.Mathf.Clamp(upParam, 0, itemData.param.maxPhysicalAttack);
                    bonus.upPhysicalAttack += upParam;

                    upParam = (short)(itemData.param.physicalDefense + haveItemInfo.UpPhysicalDefense);
                    upParam = (short)UnityEngine.Mathf.Clamp(upParam, 0, itemData.param.maxPhysicalDefense);
                    bonus.upPhysicalDefense += upParam;

                    upParam = (short)(itemData.param.magicAttack + haveItemInfo.UpMagicAttack);
                    upParam = (short)UnityEngine.Mathf.Clamp(upParam, 0, itemData.param.maxMagicAttack);
                    bonus.upMagicAttack += upParam;

                    upParam = (short)(itemData.param.magicDefense + haveItemInfo.UpMagicDefense);
                    upParam = (short)UnityEngine.Mathf.Clamp(upParam, 0, itemData.param.maxMagicDefense);
                    bonus.upMagicDefense += upParam;

                    // Weapon element bits go into the accumulator and are later OR-ed onto the
                    // character's element, which RecalcParameter starts at NORMAL.
                    bonus.element |= itemData.param.element;
                    RecalcParameter_Regist(charaParam, itemData, ref bonus);
                    // Only the weapon's first buff slot is read, with randValue 0 and rate 1.
                    RecalcParameter_SkillBonus((BUFF_TYPE)itemData.param.buffType, itemData.param.value, 1f, ref bonus, 0f);
                }
            }
        }

        /// <summary>
        /// Accessory stats are added exactly as listed on the item, with no upgrade and no clamp,
        /// and unlike the weapon it contributes no element bits.
        /// </summary>
        private static void RecalcParameter_Accessory(CharacterParameter charaParam, HaveItemInfo haveItemInfo, ref CalcParameter.SkillBonus bonus)
        {
            if (haveItemInfo != null)
            {
                ItemData itemData = null;
                if (ParameterManager.GetItemData(haveItemInfo.itemId, out itemData))
                {
                    bonus.upPhysicalAttack += itemData.param.physicalAttack;                    
                    bonus.upPhysicalDefense += itemData.param.physicalDefense;                    
                    bonus.upMagicAttack += itemData.param.magicAttack;                    
                    bonus.upMagicDefense += itemData.param.magicDefense;
                    RecalcParameter_Regist(charaParam, itemData, ref bonus);
                    RecalcParameter_SkillBonus((BUFF_TYPE)itemData.param.buffType, itemData.param.value, 1f, ref bonus, 0f);
                }
            }
        }
        
        /// <summary>
        /// Recomputes every derived stat of charaParam in place. Phase one collects equipment,
        /// materia, cooking and zone bonuses into a SkillBonus; phase two writes base plus bonus
        /// onto the character; phase three applies active buffs, then debuffs, then sympathy. Each
        /// block reads the values the previous one left, so percent buffs multiply already boosted
        /// stats and moving a block changes results. It also clamps current HP and MP under HP_UP
        /// and MP_UP, caps the maximums and refreshes the battle window during battle.
        /// </summary>
        public static void RecalcParameter(CharacterParameter charaParam)
        {
            // A fresh accumulator on each call means nothing carries over from an earlier
            // recalculation; every value is rebuilt from base stats and the sources present now.
            CalcParameter.SkillBonus skillBonus = new CalcParameter.SkillBonus();

            //質量
            charaParam.Mass = charaParam.BaseMass;

            // Element is reset to NORMAL here and OR-ed with the collected bits further down, so
            // the NORMAL bit is kept alongside any granted element.
            charaParam.Element = ELEMENT.NORMAL;

            short itemUniqueId = charaParam.EquipWeaponUniqueItemID;
            // A unique id of 0 means nothing is equipped in that slot, and the lookup is skipped.
            if (itemUniqueId != 0)
            {
                // The unique id resolves to the owned copy, so its individual upgrades are
                // available; the weapon helper itself handles a null result.
                var itemInfo = ItemManager.GetItemInfoFromUniqueId(itemUniqueId);
                RecalcParameter_Weapon(charaParam, itemInfo, ref skillBonus);
            }

            itemUniqueId = charaParam.EquipAccessoryUniqueItemID;
            if (itemUniqueId != 0)
            {
                var itemInfo = ItemManager.GetItemInfoFromUniqueId(itemUniqueId);
                RecalcParameter_Accessory(charaParam, itemInfo, ref skillBonus);
            }

            CharacterMateria materia = charaParam.Materia;
            // Materia slots are scanned in index order 0 to 11. A slot counts only with a positive
            // unique id, a resolvable item and a passive slot type, so materia of any other slot
            // type contribute nothing here.
            for (int i = 0; i < 12; i++)
            {
                //マテリア
                itemUniqueId = materia.materiaSlot [i].uniqueItemID;
                ItemData cMItemData = null;
                if (0 < itemUniqueId && ItemManager.GetItemDataFromUniqueId(itemUniqueId, out cMItemData) && (SLOT_TYPE)cMItemData.param.slotType == SLOT_TYPE.SLOT_TYPE_PASSIVE)
                {   //パッシブスキルだけサポートします
                    // Each passive materia supplies up to three buff slots at full rate, all
                    // sharing the item's randValue.
                    RecalcParameter_SkillBonus((BUFF_TYPE)cMItemData.param.buffType, cMItemData.param.value, 1f, ref skillBonus, cMItemData.param.randValue);
                    RecalcParameter_SkillBonus((BUFF_TYPE)cMItemData.param.buffType2, cMItemData.param.value2, 1f, ref skillBonus, cMItemData.param.randValue);
                    RecalcParameter_SkillBonus((BUFF_TYPE)cMItemData.param.buffType3, cMItemData.param.value3, 1f, ref skillBonus, cMItemData.param.randValue);

                    HaveItemInfo materiaItemInfo = ItemManager.GetItemInfoFromUniqueId(itemUniqueId);
                    // Up to ten sublimation entries of the materia are each applied at one tenth
                    // of their item value, subject to the floor of 1 in
                    // RecalcParameter_SkillBonus: an entry worth 30 adds 3, one worth 5 still adds
                    // 1. Only the first buff slot of each sublimation item is read, and ids that
                    // do not resolve are skipped.
                    for (int i2 = 0; i2 < 10; i2++)
                    {   //昇華したマテリアがあればパッシブスキルに値を加算します
                        int sublimationId = materiaItemInfo.SublimationId(i2);
                        if (ItemManager.GetItemDataFromUniqueId((short)sublimationId, out cMItemData))
                        {
                            RecalcParameter_SkillBonus((BUFF_TYPE)cMItemData.param.buffType, cMItemData.param.value, 0.1f, ref skillBonus, cMItemData.param.randValue);
                        }
                    }
                }
            }

            ItemData cookItemData;
            // Cooking bonuses apply only to player characters, through the cooking item's skill at
            // rate 1.
            if (charaParam.IsPlayer && Common.GetCookingItemData(out cookItemData))
            {
                CalcParameter.RecalcParameter_Skill(charaParam, cookItemData.param.skillId, 1f, ref skillBonus, 0f);
            }

            // ZONE_1 adds a percent of the base attacks, not of the equipment-boosted ones:
            // BaseAttack 120 with a value of 25 adds 30 to upPhysicalAttack before the totals are
            // written.
            if (charaParam.IsBuff(BUFF_TYPE.ZONE_1))
            {
                BuffInfo buff = charaParam.GetBuffInfo(BUFF_TYPE.ZONE_1);
                float upRate = buff.value;
                skillBonus.upPhysicalAttack += (short)(charaParam.BaseAttack * (upRate / 100f));
                skillBonus.upMagicAttack += (short)(charaParam.BaseMagicAttack * (upRate / 100f));
            }

			// Current HP and MP are captured before MaxHp and MaxMp are rewritten, so the HP_UP
			// and MP_UP blocks below can clamp against the amounts the character had on entry.
			int beforeDrainHp = charaParam.Hp;
			short beforeDrainMp = charaParam.Mp;

			// HP and MP bonuses are percents of the base: BaseMaxHp 500 with upHp 10 gives 550.
			// The stats that follow take their bonus as a flat addition, and each short cast wraps
			// rather than saturates if a sum leaves the short range.
			charaParam.MaxHp = charaParam.BaseMaxHp + (int)(charaParam.BaseMaxHp * ((float)skillBonus.upHp / 100f));
			charaParam.MaxMp = (short)(charaParam.BaseMaxMp + (short)(charaParam.BaseMaxMp * ((float)skillBonus.upMp / 100f)));
            charaParam.Attack = (short)(charaParam.BaseAttack + skillBonus.upPhysicalAttack);
            charaParam.Defense = (short)(charaParam.BaseDefense + skillBonus.upPhysicalDefense);
            charaParam.MagicAttack = (short)(charaParam.BaseMagicAttack + skillBonus.upMagicAttack);
            charaParam.MagicDefense = (short)(charaParam.BaseMagicDefense + skillBonus.upMagicDefense);
            charaParam.Mass = (short)(charaParam.BaseMass * (1f + skillBonus.upMassRate));
            charaParam.Critical = (short)(charaParam.BaseCritical + skillBonus.upCriticalRate);
            charaParam.Avoid = (short)(charaParam.BaseAvoid + skillBonus.upAvoidRate);
            charaParam.Hit = (short)(charaParam.BaseHit + skillBonus.upHitRate);   

            charaParam.ActiveInitialValue = (short)(charaParam.BaseActiveInitialValue + skillBonus.upActiveInitialValue);

            //速度上昇はバフが活きている場合のみ加算
            var buffInfoSpeed = charaParam.GetBuffInfoAny( BUFF_TYPE.SPEED_UP_1
                                                         , BUFF_TYPE.SPEED_UP_2
                                                         , BUFF_TYPE.SPEED_UP_3
                                                         , BUFF_TYPE.ALL_STATUS_UP
                                                         , BUFF_TYPE.ZONE_2);
            // Base speed with the passive speed bonus is applied only when no speed buff is
            // active. When a speed buff exists, ActiveSpeed starts from BaseActiveSpeed and the block
            // at the speed-up section folds upActiveSpeed into the buff rate instead. This avoids
            // applying the bonus twice.
            if( buffInfoSpeed.IsNullOrEmpty() )
            {
                // A higher speed bonus lowers ActiveSpeed: BaseActiveSpeed 10 with upActiveSpeed
                // 20 gives 10 - 2 = 8.
                charaParam.ActiveSpeed = charaParam.BaseActiveSpeed - charaParam.BaseActiveSpeed * ((float)skillBonus.upActiveSpeed / 100f);
            }
            else
            {
                charaParam.ActiveSpeed = charaParam.BaseActiveSpeed;
            }
            // The critical gauge settings are copied as a flag plus an amount; the amount is
            // whatever the last granting source assigned.
            charaParam.CanCriticalActiveGaugeUp = skillBonus.canCriticalActiveGaugeUp;
            charaParam.CriticalActiveGaugeValue = skillBonus.upCriticalActiveGauge;

            charaParam.CanCriticalElvezoGaugeUp = skillBonus.canCriticalElvezoGaugeUp;
            charaParam.CriticalElvezoGaugeValue = skillBonus.upCriticalElvezoGauge;

			// Ignore and elvezo values are copied as plain totals, so a character with no such
			// source gets 0 regardless of its base stats.
			charaParam.IgnoreElementResist = skillBonus.upIgnoreElementResist;
			charaParam.IgnorePhysicalDefence = skillBonus.upIgnorePhysicalDefence;
			charaParam.IgnoreMagicDefence = skillBonus.upIgnoreMagicDefence;
			
			charaParam.ElvezoInitValue = skillBonus.upElvezoInitValue;
			charaParam.ElvezoCharge = skillBonus.upElvezoCharge;
			charaParam.ElvezoAttackCharge = skillBonus.upElvezoAttackCharge;
			charaParam.ElvezoSupportCharge = skillBonus.upElvezoSupportCharge;
			charaParam.ElvezoDmageCharge = skillBonus.upElvezoDamageCharge;

            // Each resist and down-resist is base plus accumulated bonus; the buff and debuff
            // blocks below then adjust these same properties.
            charaParam.FireResist = (short)(charaParam.BaseFireResist + skillBonus.upFireRegist);
            charaParam.WaterResist = (short)(charaParam.BaseWaterResist + skillBonus.upWaterRegist);
            charaParam.HolyResist = (short)(charaParam.BaseHolyResist + skillBonus.upHolyRegist);
            charaParam.DarkResist = (short)(charaParam.BaseDarkResist + skillBonus.upDarkRegist);
            charaParam.ChronoResist = (short)(charaParam.BaseChronoResist + skillBonus.upChronoRegist);
            charaParam.SlipResist = (short)(charaParam.BaseSlipResist + skillBonus.upSlipRegist);
            charaParam.PalsyResist = (short)(charaParam.BasePalsyResist + skillBonus.upParalyzeRegist);
            charaParam.ConfuResist = (short)(charaParam.BaseConfuResist + skillBonus.upConfusionRegist);
            charaParam.StoneResist = (short)(charaParam.BaseStoneResist + skillBonus.upStoneRegist);
            charaParam.FreezeResist = (short)(charaParam.BaseFreezeResist + skillBonus.upFreezeRegist);
            charaParam.StopResist = (short)(charaParam.BaseStopResist + skillBonus.upStopRegist);
            charaParam.SealedResist = (short)(charaParam.BaseSealedResist + skillBonus.upSealedRegist);
            charaParam.StunResist = (short)(charaParam.BaseStunResist + skillBonus.upStunRegist);
            charaParam.DeathResist = (short)(charaParam.BaseDeathResist + skillBonus.upDeathRegist);
            charaParam.AtkDownResist = (short)(charaParam.BaseAtkDownResist + skillBonus.upAtkDownRegist);
            charaParam.DefDownResist = (short)(charaParam.BaseDefDownResist + skillBonus.upDefDownRegist);
            charaParam.SpdDownResist = (short)(charaParam.BaseSpdDownResist + skillBonus.upSpdDownRegist);
            charaParam.MomentDownResist = (short)(charaParam.BaseMomentDownResist + skillBonus.upMomentDownRegist);
			charaParam.ElvezoGaugeSpeedDownResist = (short)(charaParam.BaseElvezoGaugeSpeedDownResist + skillBonus.upElvezoGaugeSpeedDownResist);
			charaParam.MagicDefDownResist = (short)(charaParam.BaseMagicDefDownResist + skillBonus.upMagicDefDownResist);
			charaParam.FireResistDownResist =  (short)(charaParam.BaseFireResistDownResist + skillBonus.upFireResistDownResist);
			charaParam.WaterResistDownResist = (short)(charaParam.BaseWaterResistDownResist + skillBonus.upWaterResistDownResist);
			charaParam.HolyResistDownResist = (short)(charaParam.BaseHolyResistDownResist + skillBonus.upHolyResistDownResist);
			charaParam.DarkResistDownResist = (short)(charaParam.BaseDarkResistDownResist + skillBonus.upDarkResistDownResist);
			charaParam.ChronoResistDownResist = (short)(charaParam.BaseChronoResistDownResist + skillBonus.upChronoResistDownResist);
			charaParam.AllResistDownResist = (short)(charaParam.BaseAllResistDownResist + skillBonus.upAllResistDownResist);
			charaParam.AllStatusDownResist = (short)(charaParam.BaseAllStatusDownResist + skillBonus.upAllStatusDownResist);
			charaParam.IgnoreBuffResist = (short)(charaParam.BaseIgnoreBuffResist + skillBonus.upIgnoreBuffResist);
			charaParam.DebuffResistDownResist = (short)(charaParam.BaseDebuffResistDownResist + skillBonus.upDebuffResistDownResist);
            // Advent chances are float totals with no base; the DEBUFF_ADVENT_UP buff block
            // further down adds to DebuffAdvent.
            charaParam.SlipAdvent = skillBonus.upSlipAdvent;
            charaParam.PalsyAdvent = skillBonus.upPalsyAdvent;
            charaParam.ConfuAdvent = skillBonus.upConfuAdvent;
            charaParam.StoneAdvent = skillBonus.upStoneAdvent;
            charaParam.FreezeAdvent = skillBonus.upFreezeAdvent;
            charaParam.StopAdvent = skillBonus.upStopAdvent;
            charaParam.StunAdvent = skillBonus.upStunAdvent;
            charaParam.DeathAdvent = skillBonus.upDeathAdvent;
            charaParam.DebuffAdvent = skillBonus.upDebuffAdvent;

            charaParam.Element = charaParam.Element | skillBonus.element;

            // Damage bonuses are written without a base; CalcCollisionPower reads them per
            // collision element.
            charaParam.CriticalDamage = skillBonus.upCriticalDamage;
            charaParam.NormalDamage = skillBonus.upNormalDamage;
            charaParam.FireDamage = skillBonus.upFireDamage;
            charaParam.WaterDamage = skillBonus.upWaterDamage;
            charaParam.HolyDamage = skillBonus.upHolyDamage;
            charaParam.DarkDamage = skillBonus.upDarkDamage;
            charaParam.ChronoDamage = skillBonus.upChronoDamage;

			charaParam.HpDrainValue = skillBonus.upHpDrainValue;
			charaParam.MpDrainValue = skillBonus.upMpDrainValue;

			charaParam.HealHpCritical = skillBonus.upHealHpCritical;
			charaParam.HealMpCritical = skillBonus.upHealMpCritical;

			charaParam.HealHpAvoid = skillBonus.upHealHpAvoid;
			charaParam.HealMpAvoid = skillBonus.upHealMpAvoid;

            charaParam.HealHpResult = skillBonus.upHealHpResult;
            charaParam.HealMpResult = skillBonus.upHealMpResult;
            charaParam.HealHpLastAttack = skillBonus.upHealHpLastAttack;
            charaParam.HealMpLastAttack = skillBonus.upHealMpLastAttack;

            charaParam.AttackRange = skillBonus.upAttackRange;
            charaParam.HealRange = skillBonus.upHealRange;
            charaParam.SupportRange = skillBonus.upSupportRange;
            charaParam.ItemSaving = skillBonus.upItemSaving;
            charaParam.ItemBonus = skillBonus.upItemValue;
            charaParam.ExpBonus = skillBonus.upExpBonus;
            charaParam.DropBonus = skillBonus.upDropBonus;
            charaParam.SublimationBonus = skillBonus.upSublimationBonus;
            charaParam.HPVisualization = skillBonus.canHpVisualization;

            // The list object itself is handed over rather than a copy, and it is null when no
            // passive-list buff type came from any source.
            charaParam.lastStatus.passiveSlillList = skillBonus.passiveSkillList;       
                        
            ///////////////////////////////////////////////
            //////      以下バフデバフざんまいですな //////
            /////////////////////////////////////////////
            
            // 攻撃力アップ計算（アトラスの粉を優先する）
            if(  charaParam.IsBuffAny( BUFF_TYPE.ATK_UP_1
                                     , BUFF_TYPE.ATK_UP_2
                                     , BUFF_TYPE.ATK_UP_3
                                     , BUFF_TYPE.ALL_STATUS_UP
                                     , BUFF_TYPE.TRANSFORM_1 ) )
            {
                // All listed buff values are summed into one percent before a single
                // multiplication, so stacked buffs do not compound: Attack 200 with buffs of 20
                // and 10 gains floor(200 * 0.30) = 60. TRANSFORM_1 and ALL_STATUS_UP count as
                // attack buffs here.
                var infoList = charaParam.GetBuffInfoAny( BUFF_TYPE.ATK_UP_1
                                                        , BUFF_TYPE.ATK_UP_2
                                                        , BUFF_TYPE.ATK_UP_3
                                                        , BUFF_TYPE.ALL_STATUS_UP
                                                        , BUFF_TYPE.TRANSFORM_1 );
                if( !infoList.IsNullOrEmpty() )
                {
                    float upRate = 0.0f;
                    for( int i = 0; i < infoList.Count; i++ )
                    {
                        upRate += infoList[i].value;
                    }
                    // The percent applies to Attack and MagicAttack as they stand after equipment
                    // and passives, so flat passive bonuses are multiplied too.
                    charaParam.Attack += (short)UnityEngine.Mathf.FloorToInt( charaParam.Attack * (upRate / 100.0f) );           
                    charaParam.MagicAttack += (short)UnityEngine.Mathf.FloorToInt( charaParam.MagicAttack * (upRate / 100.0f) );        
                }
            }

            // 防御力アップ計算（雪だるまを優先する）
            if(  charaParam.IsBuffAny( BUFF_TYPE.PHYSICAL_DEF_UP_1
                                     , BUFF_TYPE.PHYSICAL_DEF_UP_2
                                     , BUFF_TYPE.PHYSICAL_DEF_UP_3
                                     , BUFF_TYPE.DEF_UP_1
                                     , BUFF_TYPE.DEF_UP_2
                                     , BUFF_TYPE.DEF_UP_3
                                     , BUFF_TYPE.ALL_STATUS_UP
                                     , BUFF_TYPE.DEF_UP_SNOWMAN ) )
            {
                // Physical defense sums its own tiers, the shared DEF_UP tiers, ALL_STATUS_UP and
                // DEF_UP_SNOWMAN into one percent, floored like attack.
                var infoList = charaParam.GetBuffInfoAny( BUFF_TYPE.PHYSICAL_DEF_UP_1
                                                        , BUFF_TYPE.PHYSICAL_DEF_UP_2
                                                        , BUFF_TYPE.PHYSICAL_DEF_UP_3
                                                        , BUFF_TYPE.DEF_UP_1
                                                        , BUFF_TYPE.DEF_UP_2
                                                        , BUFF_TYPE.DEF_UP_3
                                                        , BUFF_TYPE.ALL_STATUS_UP
                                                        , BUFF_TYPE.DEF_UP_SNOWMAN );
                if( !infoList.IsNullOrEmpty() )
                {
                    float upRate = 0.0f;
                    for( int i = 0; i < infoList.Count; i++ )
                    {
                        upRate += infoList[i].value;
                    }
                    charaParam.Defense += (short)UnityEngine.Mathf.FloorToInt( charaParam.Defense * (upRate / 100.0f) );        
                }
            }


            if (charaParam.IsBuffAny(BUFF_TYPE.MAGIC_DEF_UP_1, BUFF_TYPE.MAGIC_DEF_UP_2, BUFF_TYPE.MAGIC_DEF_UP_3, BUFF_TYPE.DEF_UP_1, BUFF_TYPE.DEF_UP_2, BUFF_TYPE.DEF_UP_3, BUFF_TYPE.ALL_STATUS_UP, BUFF_TYPE.DEF_UP_SNOWMAN))
            {
				// Magic defense mirrors the physical block with the MAGIC_DEF_UP tiers in place of
				// the physical ones; DEF_UP tiers and the shared buffs count for both defenses.
				var buffInfoList = charaParam.GetBuffInfoAny (BUFF_TYPE.MAGIC_DEF_UP_1, BUFF_TYPE.MAGIC_DEF_UP_2, BUFF_TYPE.MAGIC_DEF_UP_3, BUFF_TYPE.DEF_UP_1, BUFF_TYPE.DEF_UP_2, BUFF_TYPE.DEF_UP_3, BUFF_TYPE.ALL_STATUS_UP, BUFF_TYPE.DEF_UP_SNOWMAN);
                if (!buffInfoList.IsNullOrEmpty())
                {
                    var upRate = 0.0f;
                    for (int i = 0; i < buffInfoList.Count; i++)
                    {
                        upRate += buffInfoList[i].value;
                    }
                    charaParam.MagicDefense += (short)UnityEngine.Mathf.FloorToInt(charaParam.MagicDefense * (upRate / 100.0f));
                }
            }
            if (charaParam.IsBuffAny(BUFF_TYPE.SPEED_UP_1, BUFF_TYPE.SPEED_UP_2, BUFF_TYPE.SPEED_UP_3, BUFF_TYPE.ALL_STATUS_UP, BUFF_TYPE.ZONE_2))
            {
				// Buff rates and the passive speed percent are summed, then ActiveSpeed shrinks by
				// that percent: 10 with a buff of 30 and a passive of 20 becomes 10 - 5 = 5. A
				// total of 100 or more would reach zero or below, which the 0.1 floor prevents.
				var buffInfoList = charaParam.GetBuffInfoAny (BUFF_TYPE.SPEED_UP_1, BUFF_TYPE.SPEED_UP_2, BUFF_TYPE.SPEED_UP_3, BUFF_TYPE.ALL_STATUS_UP, BUFF_TYPE.ZONE_2);
                if (!buffInfoList.IsNullOrEmpty())
                {
                    var upRate = 0.0f;
                    for (int i = 0; i < buffInfoList.Count; i++)
                    {
                        upRate += buffInfoList[i].value;
                    }
                    upRate += skillBonus.upActiveSpeed;
                    charaParam.ActiveSpeed -= charaParam.ActiveSpeed * (upRate / 100.0f);                    
                    if(charaParam.ActiveSpeed < 0.1f)
                    {
                        charaParam.ActiveSpeed = 0.1f;
                    }
                }
            }
            	
			//スーパーコンボの計算
			if (charaParam.IsBuff(BUFF_TYPE.SUPER_COMBINE))
            {
                // SUPER_COMBINE raises attacks, defenses and speed by its one value after the
                // other buffs, so it compounds with them: Attack 260 with 10 gains 26 to reach
                // 286. Speed keeps the same 0.1 floor.
                var buffInfo = charaParam.GetBuffInfo(BUFF_TYPE.SUPER_COMBINE);
                if(null != buffInfo)
                {
				    var upRate = buffInfo.value;
				    charaParam.Attack += (short)UnityEngine.Mathf.FloorToInt (charaParam.Attack * (upRate / 100.0f));
				    charaParam.MagicAttack += (short)UnityEngine.Mathf.FloorToInt (charaParam.MagicAttack * (upRate / 100.0f));
				    charaParam.Defense += (short)UnityEngine.Mathf.FloorToInt (charaParam.Defense * (upRate / 100.0f));
                    charaParam.MagicDefense += (short)UnityEngine.Mathf.FloorToInt(charaParam.MagicDefense * (upRate / 100.0f));
                    charaParam.ActiveSpeed -= charaParam.ActiveSpeed * (upRate / 100.0f);
                    if(charaParam.ActiveSpeed < 0.1f)
                    {
                        charaParam.ActiveSpeed = 0.1f;
                    }
                }
            }
            
            //命中率の計算
            if (charaParam.IsBuffAny(BUFF_TYPE.HIT_RATE_UP, BUFF_TYPE.ALL_STATUS_UP, BUFF_TYPE.ZONE_6))
            {
				// Hit and avoid buffs add the summed values as flat points, not percents. ZONE_6
				// and ALL_STATUS_UP count in the hit, avoid and debuff advent blocks alike.
				var buffInfoList = charaParam.GetBuffInfoAny (BUFF_TYPE.HIT_RATE_UP, BUFF_TYPE.ALL_STATUS_UP, BUFF_TYPE.ZONE_6);
                if (!buffInfoList.IsNullOrEmpty())
                {
                    var upRate = 0.0f;
                    for (int i = 0; i < buffInfoList.Count; i++)
                    {
                        upRate += buffInfoList[i].value;
                    }
					charaParam.Hit += (short)(upRate);
                }
            }
            
            //回避率の計算
            if (charaParam.IsBuffAny(BUFF_TYPE.AVOID_RATE_UP, BUFF_TYPE.ALL_STATUS_UP, BUFF_TYPE.ZONE_6))
            {
				var buffInfoList = charaParam.GetBuffInfoAny (BUFF_TYPE.AVOID_RATE_UP, BUFF_TYPE.ALL_STATUS_UP, BUFF_TYPE.ZONE_6);
                if (!buffInfoList.IsNullOrEmpty())
                {
                    var upRate = 0.0f;
                    for (int i = 0; i < buffInfoList.Count; i++)
                    {
                        upRate += buffInfoList[i].value;
                    }
					charaParam.Avoid += (short)(upRate);
                }
            }
            
            //クリティカルダメージは
            //コンパチの項目なし。アトラスの粉と雪だるまは属性なのでscenario.csで対応
            if (charaParam.IsBuff(BUFF_TYPE.ALL_STATUS_UP))
            {				
				// ALL_STATUS_UP adds its value to Critical as flat points; the absolute buffs that
				// follow overwrite Critical or Avoid with 100 whatever was computed.
				var buffInfo = charaParam.GetBuffInfo(BUFF_TYPE.ALL_STATUS_UP);
				var upRate = buffInfo.value;
				charaParam.Critical += (short)(upRate);
			}
            // Critical is forced to 100 after every addition and nothing later in this method
            // lowers it, but Avoid forced below can still be cut by AVOID_RATE_DOWN further down:
            // 100 with a down of 30 ends at 70.
            if (charaParam.IsBuffAny(BUFF_TYPE.ABSOLUTE_CRITICAL, BUFF_TYPE.ZONE_7))
            {
				charaParam.Critical = 100;
			}
            if (charaParam.IsBuff(BUFF_TYPE.ABSOLUTE_AVOID))
            {
				charaParam.Avoid = 100;
			}
		
			//属性耐性系を計算
			if (charaParam.IsBuffAny(BUFF_TYPE.RESIST_FIRE, BUFF_TYPE.REGIST_ALL_ELEMENT))
            {
				// Each element resist adds its own buff plus the all-element buff as flat points;
				// REGIST_ALL_ELEMENT appears in all five blocks, so it raises every element once.
				var buffInfoList = charaParam.GetBuffInfoAny (BUFF_TYPE.RESIST_FIRE, BUFF_TYPE.REGIST_ALL_ELEMENT);
                if (!buffInfoList.IsNullOrEmpty())
                {
                    var upRate = 0.0f;
                    for (int i = 0; i < buffInfoList.Count; i++)
                    {
                        upRate += buffInfoList[i].value;
                    }
					charaParam.FireResist += (short)(upRate);
                }
            }
			if (charaParam.IsBuffAny(BUFF_TYPE.RESIST_WATER, BUFF_TYPE.REGIST_ALL_ELEMENT))
            {
				var buffInfoList = charaParam.GetBuffInfoAny (BUFF_TYPE.RESIST_WATER, BUFF_TYPE.REGIST_ALL_ELEMENT);
                if (!buffInfoList.IsNullOrEmpty())
                {
                    var upRate = 0.0f;
                    for (int i = 0; i < buffInfoList.Count; i++)
                    {
                        upRate += buffInfoList[i].value;
                    }
					charaParam.WaterResist += (short)(upRate);
                }
            }
			if (charaParam.IsBuffAny(BUFF_TYPE.RESIST_HOLY, BUFF_TYPE.REGIST_ALL_ELEMENT))
            {
				var buffInfoList = charaParam.GetBuffInfoAny (BUFF_TYPE.RESIST_HOLY, BUFF_TYPE.REGIST_ALL_ELEMENT);
                if (!buffInfoList.IsNullOrEmpty())
                {
                    var upRate = 0.0f;
                    for (int i = 0; i < buffInfoList.Count; i++)
                    {
                        upRate += buffInfoList[i].value;
                    }
					charaParam.HolyResist += (short)(upRate);
                }
            }
			if (charaParam.IsBuffAny(BUFF_TYPE.RESIST_DARK, BUFF_TYPE.REGIST_ALL_ELEMENT))
            {
				var buffInfoList = charaParam.GetBuffInfoAny (BUFF_TYPE.RESIST_DARK, BUFF_TYPE.REGIST_ALL_ELEMENT);
                if (!buffInfoList.IsNullOrEmpty())
                {
                    var upRate = 0.0f;
                    for (int i = 0; i < buffInfoList.Count; i++)
                    {
                        upRate += buffInfoList[i].value;
                    }
					charaParam.DarkResist += (short)(upRate);
                }
            }
			if (charaParam.IsBuffAny(BUFF_TYPE.RESIST_CHRONO, BUFF_TYPE.REGIST_ALL_ELEMENT))
            {
				var buffInfoList = charaParam.GetBuffInfoAny (BUFF_TYPE.RESIST_CHRONO, BUFF_TYPE.REGIST_ALL_ELEMENT);
                if (!buffInfoList.IsNullOrEmpty())
                {
                    var upRate = 0.0f;
                    for (int i = 0; i < buffInfoList.Count; i++)
                    {
                        upRate += buffInfoList[i].value;
                    }
					charaParam.ChronoResist += (short)(upRate);
                }
            }

            //戦闘開始時エンチャントアドバントのバフを付与する
            if (charaParam.IsBuffAny(BUFF_TYPE.DEBUFF_ADVENT_UP, BUFF_TYPE.ALL_STATUS_UP, BUFF_TYPE.ZONE_6))
            {
				// DebuffAdvent already holds the passive DEBUFF_ADVENT_UP total; active buffs add
				// their values on top.
				var buffInfoList = charaParam.GetBuffInfoAny (BUFF_TYPE.DEBUFF_ADVENT_UP, BUFF_TYPE.ALL_STATUS_UP, BUFF_TYPE.ZONE_6);
                if (!buffInfoList.IsNullOrEmpty())
                {
                    var upRate = 0.0f;
                    for (int i = 0; i < buffInfoList.Count; i++)
                    {
                        upRate += buffInfoList[i].value;
                    }
					charaParam.DebuffAdvent += (upRate);
                }
            }

			//デバフ耐性をデバフ耐性ダウンで下げるのサポート
			if (charaParam.IsBuff (BUFF_TYPE.DEBUFF_RESIST_UP)) {
				// Only one DEBUFF_RESIST_UP info is read, and its value, truncated to short, is
				// added to every status and down-resist.
				var buffInfo = charaParam.GetBuffInfo (BUFF_TYPE.DEBUFF_RESIST_UP);
				var upRate = (short)buffInfo.value;
				charaParam.SlipResist += upRate;
				charaParam.PalsyResist += upRate;
				charaParam.ConfuResist += upRate;
				charaParam.StoneResist += upRate;
				charaParam.FreezeResist += upRate;
				charaParam.StopResist += upRate;
				charaParam.SealedResist += upRate;
				charaParam.StunResist += upRate;
				charaParam.DeathResist += upRate;
				charaParam.AtkDownResist += upRate;
				charaParam.DefDownResist += upRate;
				charaParam.SpdDownResist += upRate;
				charaParam.MomentDownResist += upRate;
				charaParam.ElvezoGaugeSpeedDownResist += upRate;
				charaParam.MagicDefDownResist += upRate;
				charaParam.FireResistDownResist += upRate;
				charaParam.WaterResistDownResist += upRate;
				charaParam.HolyResistDownResist += upRate;
				charaParam.DarkResistDownResist += upRate;
				charaParam.ChronoResistDownResist += upRate;
				charaParam.AllResistDownResist += upRate;
				charaParam.AllStatusDownResist += upRate;
				charaParam.IgnoreBuffResist += upRate;
				charaParam.DebuffResistDownResist += upRate;
			}

			if (charaParam.IsBuff (BUFF_TYPE.SUPPORT)) {
				// SUPPORT adds its value flatly to both attacks after the percent buffs, so it is
				// not multiplied by them.
				var buffInfo = charaParam.GetBuffInfo (BUFF_TYPE.SUPPORT);
				charaParam.Attack += (short)buffInfo.value;
				charaParam.MagicAttack += (short)buffInfo.value;
			}

			if (charaParam.IsBuff (BUFF_TYPE.SHELL_BARRIER)) {
				var buffInfo = charaParam.GetBuffInfo (BUFF_TYPE.SHELL_BARRIER);
				// Both amounts come from the global tables: the defense gain is the DEF_UP_3
				// percent and the magic-defense loss is the MAGIC_DEF_DOWN percent. The loss is
				// capped at 99, which leaves a positive magic defense at 1 or more.
				var value = (float)ParameterManager.GetBuffData (BUFF_TYPE.DEF_UP_3).value;
                charaParam.Defense += (short)UnityEngine.Mathf.FloorToInt(charaParam.Defense * (value / 100.0f));
				value = (float)ParameterManager.GetDebuffData (DEBUFF_TYPE.MAGIC_DEF_DOWN).value;
				// [危険]デバフの%は99を上限に
				if (value >= 100) {
					value = 99;
				}
                charaParam.MagicDefense -= (short)UnityEngine.Mathf.FloorToInt(charaParam.MagicDefense * (value / 100.0f));
			}

			// HPアップの計算処理
			if (charaParam.IsBuff (BUFF_TYPE.HP_UP)) {
				// HP_UP raises the already percent-boosted MaxHp again by its value, and current
				// HP becomes the smaller of the new maximum and the HP captured on entry. Example:
				// MaxHp 550 with 20 becomes 660; an HP of 400 stays 400, while 700 would drop to
				// 660.
				var buffInfo = charaParam.GetBuffInfo (BUFF_TYPE.HP_UP);
				var upRate = buffInfo.value;
				charaParam.MaxHp += (int)(charaParam.MaxHp * (upRate / 100.0f));
				if (charaParam.MaxHp <= beforeDrainHp) {
					charaParam.Hp = charaParam.MaxHp;
				} else {
					charaParam.Hp = beforeDrainHp;
				}
			}

			// The cap is applied whether or not HP_UP is active: 999 for players, 9999999 for
			// everyone else.
			if (charaParam.IsPlayer) {
				charaParam.MaxHp = Mathf.Min (charaParam.MaxHp, 999);
			} else {
				charaParam.MaxHp = Mathf.Min (charaParam.MaxHp, 9999999);
			}

			// MPアップの計算処理
			if (charaParam.IsBuff (BUFF_TYPE.MP_UP)) {
				// MP follows the HP rule, clamping against the MP captured on entry.
				var buffInfo = charaParam.GetBuffInfo (BUFF_TYPE.MP_UP);
				var upRate = buffInfo.value;
				charaParam.MaxMp += (short)(charaParam.MaxMp * (upRate / 100.0f));
				if (charaParam.MaxMp <= beforeDrainMp) {
					charaParam.Mp = charaParam.MaxMp;
				} else {
					charaParam.Mp = beforeDrainMp;
				}
			}

			// Same caps as HP; the result of Mathf.Min is cast back to short.
			if (charaParam.IsPlayer) {
				charaParam.MaxMp = (short)Mathf.Min(charaParam.MaxMp, 999);
			} else {
				charaParam.MaxMp = (short)Mathf.Min(charaParam.MaxMp, 9999999);
			}

			// During battle only player battle characters refresh the window, using HP and MP
			// after the caps above.
			if (GameManager.NowGameState == GAME_STATE.BATTLE) {
				var battleChara = BattleManager.GetBattleChara (charaParam.CharaId, false);
				if (battleChara != null && battleChara.IsPlayer) {
					GuiManager.BattleWindow.UpdateHp (battleChara.battleCharaIndex, charaParam.Hp, charaParam.MaxHp);
					GuiManager.BattleWindow.UpdateMp (battleChara.battleCharaIndex, charaParam.Mp, charaParam.MaxMp);
				}
			}
			
			// ATK_DOWN計算（オールステータスダウンを優先する）
			if(  charaParam.IsDebuffAny( DEBUFF_TYPE.ATK_DOWN
			                            , DEBUFF_TYPE.ALL_STATUS_DOWN ) )
			{
				// ATK_DOWN debuffs contribute their own values, but each ALL_STATUS_DOWN entry
				// contributes the global ATK_DOWN table value instead of its own. The sum is
				// capped at 99 so part of the stat survives: Attack 286 with downs of 30 and 40
				// loses floor(286 * 0.70) = 200 and ends at 86.
				var infoList = charaParam.GetDebuffInfoAny( DEBUFF_TYPE.ATK_DOWN
				                                       , DEBUFF_TYPE.ALL_STATUS_DOWN );
				if( !infoList.IsNullOrEmpty() )
				{
					float upRate = 0.0f;
					for( int i = 0; i < infoList.Count; i++ )
					{
						if( infoList[i].debuffType == DEBUFF_TYPE.ALL_STATUS_DOWN )
						{//オールステータスダウンならATKダウン値を入れておく
							upRate += ParameterManager.GetDebuffData( DEBUFF_TYPE.ATK_DOWN ).value;
						}
						else
						{
							upRate += infoList[i].value;
						}
					}
					// [危険]デバフの%は99を上限に
					if (upRate >= 100) {
						upRate = 99;
					}
					charaParam.Attack -= (short)UnityEngine.Mathf.FloorToInt( charaParam.Attack * (upRate / 100.0f) );           
					charaParam.MagicAttack -= (short)UnityEngine.Mathf.FloorToInt( charaParam.MagicAttack * (upRate / 100.0f) );        
				}
			}
			
			// DEF_DOWN計算（オールステータスダウンを優先する）
			if(  charaParam.IsDebuffAny( DEBUFF_TYPE.DEF_DOWN
			                            , DEBUFF_TYPE.ALL_STATUS_DOWN ) )
			{
				// Defense downs follow the same rule with the DEF_DOWN table value and reduce both
				// defenses by one shared percent.
				var infoList = charaParam.GetDebuffInfoAny( DEBUFF_TYPE.DEF_DOWN
				                                       , DEBUFF_TYPE.ALL_STATUS_DOWN );
				if( !infoList.IsNullOrEmpty() )
				{
					float upRate = 0.0f;
					for( int i = 0; i < infoList.Count; i++ )
					{
						if( infoList[i].debuffType == DEBUFF_TYPE.ALL_STATUS_DOWN )
						{//オールステータスダウンならDEFダウン値を入れておく
							upRate += ParameterManager.GetDebuffData( DEBUFF_TYPE.DEF_DOWN ).value;
						}
						else
						{
							upRate += infoList[i].value;
						}
					}
					// [危険]デバフの%は99を上限に
					if (upRate >= 100) {
						upRate = 99;
					}
					charaParam.Defense -= (short)UnityEngine.Mathf.FloorToInt( charaParam.Defense * (upRate / 100.0f) );        
					charaParam.MagicDefense -= (short)UnityEngine.Mathf.FloorToInt( charaParam.MagicDefense * (upRate / 100.0f) );
				}
			}
			
			// SPEED_DOWN計算（オールステータスダウンを優先する）
			if(  charaParam.IsDebuffAny( DEBUFF_TYPE.SPEED_DOWN
			                            , DEBUFF_TYPE.ALL_STATUS_DOWN ) )
			{//ステータスが重複した場合はされた方の値が優先。
				// Speed downs raise ActiveSpeed by the summed percent, with no 99 cap: 8 with a
				// down of 25 becomes 10.
				var infoList = charaParam.GetDebuffInfoAny( DEBUFF_TYPE.SPEED_DOWN
				                                           , DEBUFF_TYPE.ALL_STATUS_DOWN );
				if( !infoList.IsNullOrEmpty() )
				{
					float upRate = 0.0f;
					for( int i = 0; i < infoList.Count; i++ )
					{
						if( infoList[i].debuffType == DEBUFF_TYPE.ALL_STATUS_DOWN )
						{//オールステータスダウンならスピードダウン値を入れておく
							upRate += ParameterManager.GetDebuffData( DEBUFF_TYPE.SPEED_DOWN ).value;
						}
						else
						{
							upRate += infoList[i].value;
						}
					}
					
					charaParam.ActiveSpeed += charaParam.ActiveSpeed * (upRate / 100.0f);                    
				}
			}
			
			// AVOID_RATE_DOWN計算
			if(  charaParam.IsDebuff( DEBUFF_TYPE.AVOID_RATE_DOWN ) )
			{                
                // Only one AVOID_RATE_DOWN info is read; its percent is capped at 99 and floored
                // like the other downs.
                var info = charaParam.GetDebuffInfo(DEBUFF_TYPE.AVOID_RATE_DOWN);
                var upRate = info.value;
				// [危険]デバフの%は99を上限に
				if (upRate >= 100) {
					upRate = 99;
				}
				charaParam.Avoid -= (short)UnityEngine.Mathf.FloorToInt(charaParam.Avoid * (upRate / 100.0f));
			}

			// RESIST_FIRE_DOWN計算（オール耐性ダウンオールステータスダウンを優先する）
			if(  charaParam.IsDebuffAny( DEBUFF_TYPE.RESIST_FIRE_DOWN
			                            , DEBUFF_TYPE.RESIST_ALL_ELEMENT_DOWN
			                            , DEBUFF_TYPE.ALL_STATUS_DOWN ) )
			{
				// Element resist downs subtract flat points. RESIST_ALL_ELEMENT_DOWN uses its own
				// value in every element block, while ALL_STATUS_DOWN uses the table value of the
				// matching element's down; nothing stops a resist going below zero here.
				var infoList = charaParam.GetDebuffInfoAny( DEBUFF_TYPE.RESIST_FIRE_DOWN
				                                           , DEBUFF_TYPE.RESIST_ALL_ELEMENT_DOWN
				                                           , DEBUFF_TYPE.ALL_STATUS_DOWN );
				if( !infoList.IsNullOrEmpty() )
				{
					float upRate = 0.0f;
					for( int i = 0; i < infoList.Count; i++ )
					{
						if( infoList[i].debuffType == DEBUFF_TYPE.ALL_STATUS_DOWN )
						{//オールステータスダウンなら火耐性ダウン値を入れておく
							upRate += ParameterManager.GetDebuffData( DEBUFF_TYPE.RESIST_FIRE_DOWN ).value;
						}
						else
						{
							upRate += infoList[i].value;
						}
					}
					charaParam.FireResist -= (short)(upRate);
				}
			}

			// RESIST_WATER_DOWN計算（オール耐性ダウンオールステータスダウンを優先する）
			if(  charaParam.IsDebuffAny( DEBUFF_TYPE.RESIST_WATER_DOWN
			                            , DEBUFF_TYPE.RESIST_ALL_ELEMENT_DOWN
			                            , DEBUFF_TYPE.ALL_STATUS_DOWN ) )
			{
				var infoList = charaParam.GetDebuffInfoAny( DEBUFF_TYPE.RESIST_WATER_DOWN
				                                           , DEBUFF_TYPE.RESIST_ALL_ELEMENT_DOWN
				                                           , DEBUFF_TYPE.ALL_STATUS_DOWN );
				if( !infoList.IsNullOrEmpty() )
				{
					float upRate = 0.0f;
					for( int i = 0; i < infoList.Count; i++ )
					{
						if( infoList[i].debuffType == DEBUFF_TYPE.ALL_STATUS_DOWN )
						{
							upRate += ParameterManager.GetDebuffData( DEBUFF_TYPE.RESIST_WATER_DOWN ).value;
						}
						else
						{
							upRate += infoList[i].value;
						}
					}
					charaParam.WaterResist -= (short)(upRate);
				}
			}
			
			// RESIST_HOLY_DOWN計算（オール耐性ダウンオールステータスダウンを優先する）
			if(  charaParam.IsDebuffAny( DEBUFF_TYPE.RESIST_HOLY_DOWN
			                            , DEBUFF_TYPE.RESIST_ALL_ELEMENT_DOWN
			                            , DEBUFF_TYPE.ALL_STATUS_DOWN ) )
			{
				var infoList = charaParam.GetDebuffInfoAny( DEBUFF_TYPE.RESIST_HOLY_DOWN
				                                           , DEBUFF_TYPE.RESIST_ALL_ELEMENT_DOWN
				                                           , DEBUFF_TYPE.ALL_STATUS_DOWN );
				if( !infoList.IsNullOrEmpty() )
				{
					float upRate = 0.0f;
					for( int i = 0; i < infoList.Count; i++ )
					{
						if( infoList[i].debuffType == DEBUFF_TYPE.ALL_STATUS_DOWN )
						{
							upRate += ParameterManager.GetDebuffData( DEBUFF_TYPE.RESIST_HOLY_DOWN ).value;
						}
						else
						{
							upRate += infoList[i].value;
						}
					}
					charaParam.HolyResist -= (short)(upRate);
				}
			}
			
			// RESIST_DARK_DOWN計算（オール耐性ダウンオールステータスダウンを優先する）
			if(  charaParam.IsDebuffAny( DEBUFF_TYPE.RESIST_DARK_DOWN
			                            , DEBUFF_TYPE.RESIST_ALL_ELEMENT_DOWN
			                            , DEBUFF_TYPE.ALL_STATUS_DOWN ) )
			{
				var infoList = charaParam.GetDebuffInfoAny( DEBUFF_TYPE.RESIST_DARK_DOWN
				                                           , DEBUFF_TYPE.RESIST_ALL_ELEMENT_DOWN
				                                           , DEBUFF_TYPE.ALL_STATUS_DOWN );
				if( !infoList.IsNullOrEmpty() )
				{
					float upRate = 0.0f;
					for( int i = 0; i < infoList.Count; i++ )
					{
						if( infoList[i].debuffType == DEBUFF_TYPE.ALL_STATUS_DOWN )
						{
							upRate += ParameterManager.GetDebuffData( DEBUFF_TYPE.RESIST_DARK_DOWN ).value;
						}
						else
						{
							upRate += infoList[i].value;
						}
					}
					charaParam.DarkResist -= (short)(upRate);
				}
			}
			
			// RESIST_CHRONO_DOWN計算（オール耐性ダウンオールステータスダウンを優先する）
			if(  charaParam.IsDebuffAny( DEBUFF_TYPE.RESIST_CHRONO_DOWN
			                            , DEBUFF_TYPE.RESIST_ALL_ELEMENT_DOWN
			                            , DEBUFF_TYPE.ALL_STATUS_DOWN ) )
			{
				var infoList = charaParam.GetDebuffInfoAny( DEBUFF_TYPE.RESIST_CHRONO_DOWN
				                                           , DEBUFF_TYPE.RESIST_ALL_ELEMENT_DOWN
				                                           , DEBUFF_TYPE.ALL_STATUS_DOWN );
				if( !infoList.IsNullOrEmpty() )
				{
					float upRate = 0.0f;
					for( int i = 0; i < infoList.Count; i++ )
					{
						if( infoList[i].debuffType == DEBUFF_TYPE.ALL_STATUS_DOWN )
						{
							upRate += ParameterManager.GetDebuffData( DEBUFF_TYPE.RESIST_CHRONO_DOWN ).value;
						}
						else
						{
							upRate += infoList[i].value;
						}
					}
					charaParam.ChronoResist -= (short)(upRate);
				}
			}

			// DEBUFF_RESIST_DOWN計算
			if(  charaParam.IsDebuff( DEBUFF_TYPE.DEBUFF_RESIST_DOWN ) )
			{
                // Each resist is lowered only while it is under 100, so a resist of 100 or more is
                // left as it is: SlipResist 100 stays 100, while 60 with a down of 20 becomes 40.
                var info = charaParam.GetDebuffInfo( DEBUFF_TYPE.DEBUFF_RESIST_DOWN );
                var upRate = (short)info.value;

				if( charaParam.SlipResist < 100 )
				{
					charaParam.SlipResist -= upRate;
				}
				if( charaParam.PalsyResist < 100 )
				{
					charaParam.PalsyResist -= upRate;
				}
				if( charaParam.ConfuResist < 100 )
				{
					charaParam.ConfuResist -= upRate;
				}
				if( charaParam.StoneResist < 100 )
				{
					charaParam.StoneResist -= upRate;
				}
				if( charaParam.FreezeResist < 100 )
				{
					charaParam.FreezeResist -= upRate;
				}
				if( charaParam.StopResist < 100 )
				{
					charaParam.StopResist -= upRate;
				}
				if( charaParam.SealedResist < 100 )
				{
					charaParam.SealedResist -= upRate;
				}
				if( charaParam.StunResist < 100 )
				{
					charaParam.StunResist -= upRate;
				}
				if( charaParam.DeathResist < 100 )
				{
					charaParam.DeathResist -= upRate;
				}
				if( charaParam.AtkDownResist < 100 )
				{
					charaParam.AtkDownResist -= upRate;
				}
				if( charaParam.DefDownResist < 100 )
				{
					charaParam.DefDownResist -= upRate;
				}
				if( charaParam.SpdDownResist < 100 )
				{
					charaParam.SpdDownResist -= upRate;
				}
				if( charaParam.MomentDownResist < 100 )
				{
					charaParam.MomentDownResist -= upRate;
				}
				if( charaParam.ElvezoGaugeSpeedDownResist < 100 )
				{
					charaParam.ElvezoGaugeSpeedDownResist -= upRate;
				}
				if( charaParam.MagicDefDownResist < 100 )
				{
					charaParam.MagicDefDownResist -= upRate;
				}
				if( charaParam.FireResistDownResist < 100 )
				{
					charaParam.FireResistDownResist -= upRate;
				}
				if( charaParam.WaterResistDownResist < 100 )
				{
					charaParam.WaterResistDownResist -= upRate;
				}
				if( charaParam.HolyResistDownResist < 100 )
				{
					charaParam.HolyResistDownResist -= upRate;
				}
				if( charaParam.DarkResistDownResist < 100 )
				{
					charaParam.DarkResistDownResist -= upRate;
				}
				if( charaParam.ChronoResistDownResist < 100 )
				{
					charaParam.ChronoResistDownResist -= upRate;
				}
				if( charaParam.AllResistDownResist < 100 )
				{
					charaParam.AllResistDownResist -= upRate;
				}
				if( charaParam.AllStatusDownResist < 100 )
				{
					charaParam.AllStatusDownResist -= upRate;
				}
				if( charaParam.IgnoreBuffResist < 100 )
				{
					charaParam.IgnoreBuffResist -= upRate;
				}
				if( charaParam.DebuffResistDownResist < 100 )
				{
					charaParam.DebuffResistDownResist -= upRate;
				}
			}

            // Sympathy runs last, so it compares this character's fully buffed and debuffed stats
            // with the other characters' values.
            if( charaParam.IsBuff( BUFF_TYPE.SYMPATHY ) )
            {
                SympathyParameter(charaParam);
            }
        }

        /// <summary>
        /// Raises each combat stat and resist to the best value among this character and the
        /// characters GetOtherBattleChara returns for it, and lowers ActiveSpeed to the smallest,
        /// in line with speed increases lowering it above. The others' values are read as they
        /// stand, so the result depends on when they were last recalculated. Max HP and MP,
        /// element, advents and damage bonuses are not compared. With no battle entry or no others
        /// it returns without change.
        /// </summary>
        private static void SympathyParameter(CharacterParameter charaParam)
        {
            BattleCharacter battleChara = BattleManager.GetBattleChara(charaParam.CharaId, false);
            if (null == battleChara)
            { return; }
            System.Collections.Generic.List<BattleCharacter> otherChara = BattleManager.GetOtherBattleChara(battleChara, battleChara.IsEnemy, false);
            if( otherChara.IsNullOrEmpty() )
            { return; }

            for( int i = 0; i < otherChara.Count; i++ )
            {
                CharacterParameter otherParam = otherChara[i].charaParam ;
                charaParam.Attack = (short)Mathf.Max( (int)charaParam.Attack,(int)otherParam.Attack ) ;
                charaParam.Defense = (short)Mathf.Max((int)charaParam.Defense, (int)otherParam.Defense);
                charaParam.MagicAttack = (short)Mathf.Max((int)charaParam.MagicAttack, (int)otherParam.MagicAttack);
                charaParam.MagicDefense = (short)Mathf.Max((int)charaParam.MagicDefense, (int)otherParam.MagicDefense);
                charaParam.Critical = (short)Mathf.Max((int)charaParam.Critical, (int)otherParam.Critical);
                charaParam.Avoid = (short)Mathf.Max((int)charaParam.Avoid, (int)otherParam.Avoid);
                charaParam.Hit = (short)Mathf.Max((int)charaParam.Hit, (int)otherParam.Hit);
                charaParam.ActiveSpeed = Mathf.Min(charaParam.ActiveSpeed, otherParam.ActiveSpeed);
                charaParam.FireResist = (short)Mathf.Max((int)charaParam.FireResist, (int)otherParam.FireResist);
                charaParam.WaterResist = (short)Mathf.Max((int)charaParam.WaterResist, (int)otherParam.WaterResist);
                charaParam.HolyResist = (short)Mathf.Max((int)charaParam.HolyResist, (int)otherParam.HolyResist);
                charaParam.DarkResist = (short)Mathf.Max((int)charaParam.DarkResist, (int)otherParam.DarkResist);
                charaParam.ChronoResist = (short)Mathf.Max((int)charaParam.ChronoResist, (int)otherParam.ChronoResist);
                charaParam.SlipResist = (short)Mathf.Max((int)charaParam.SlipResist, (int)otherParam.SlipResist);
                charaParam.PalsyResist = (short)Mathf.Max((int)charaParam.PalsyResist, (int)otherParam.PalsyResist);
                charaParam.ConfuResist = (short)Mathf.Max((int)charaParam.ConfuResist, (int)otherParam.ConfuResist);
                charaParam.StoneResist = (short)Mathf.Max((int)charaParam.StoneResist, (int)otherParam.StoneResist);
                charaParam.FreezeResist = (short)Mathf.Max((int)charaParam.FreezeResist, (int)otherParam.FreezeResist);
                charaParam.StopResist = (short)Mathf.Max((int)charaParam.StopResist, (int)otherParam.StopResist);
                charaParam.SealedResist = (short)Mathf.Max((int)charaParam.SealedResist, (int)otherParam.SealedResist);
                charaParam.StunResist = (short)Mathf.Max((int)charaParam.StunResist, (int)otherParam.StunResist);
                charaParam.DeathResist = (short)Mathf.Max((int)charaParam.DeathResist, (int)otherParam.DeathResist);
                charaParam.AtkDownResist = (short)Mathf.Max((int)charaParam.AtkDownResist, (int)otherParam.AtkDownResist);
                charaParam.DefDownResist = (short)Mathf.Max((int)charaParam.DefDownResist, (int)otherParam.DefDownResist);
                charaParam.SpdDownResist = (short)Mathf.Max((int)charaParam.SpdDownResist, (int)otherParam.SpdDownResist);
                charaParam.MomentDownResist = (short)Mathf.Max((int)charaParam.MomentDownResist, (int)otherParam.MomentDownResist);
                charaParam.ElvezoGaugeSpeedDownResist = (short)Mathf.Max((int)charaParam.ElvezoGaugeSpeedDownResist, (int)otherParam.ElvezoGaugeSpeedDownResist);
                charaParam.MagicDefDownResist = (short)Mathf.Max((int)charaParam.MagicDefDownResist, (int)otherParam.MagicDefDownResist);
                charaParam.FireResistDownResist = (short)Mathf.Max((int)charaParam.FireResistDownResist, (int)otherParam.FireResistDownResist);
                charaParam.WaterResistDownResist = (short)Mathf.Max((int)charaParam.WaterResistDownResist, (int)otherParam.WaterResistDownResist);
                charaParam.HolyResistDownResist = (short)Mathf.Max((int)charaParam.HolyResistDownResist, (int)otherParam.HolyResistDownResist);
                charaParam.DarkResistDownResist = (short)Mathf.Max((int)charaParam.DarkResistDownResist, (int)otherParam.DarkResistDownResist);
                charaParam.ChronoResistDownResist = (short)Mathf.Max((int)charaParam.ChronoResistDownResist, (int)otherParam.ChronoResistDownResist);
                charaParam.AllResistDownResist = (short)Mathf.Max((int)charaParam.AllResistDownResist, (int)otherParam.AllResistDownResist);
                charaParam.AllStatusDownResist = (short)Mathf.Max((int)charaParam.AllStatusDownResist, (int)otherParam.AllStatusDownResist);
                charaParam.IgnoreBuffResist = (short)Mathf.Max((int)charaParam.IgnoreBuffResist, (int)otherParam.IgnoreBuffResist);
                charaParam.DebuffResistDownResist = (short)Mathf.Max((int)charaParam.DebuffResistDownResist, (int)otherParam.DebuffResistDownResist);
            }
        }


        /// <summary>
        /// Returns the accessory's buff value when its first buff slot is EXP_UP, else 0; the
        /// weapon, materia and cooking are not consulted.
        /// </summary>
        public static int GetExpBonus(CharacterParameter charaParam)
        {
            short itemUniqueId = charaParam.EquipAccessoryUniqueItemID;
            if (itemUniqueId != 0)
            {
                HaveItemInfo itemInfo = ItemManager.GetItemInfoFromUniqueId(itemUniqueId);
                ItemData itemData = null;
                if (ParameterManager.GetItemData(itemInfo.itemId, out itemData))
                {
                    if ((BUFF_TYPE)itemData.param.buffType == BUFF_TYPE.EXP_UP)
                    {
                        return itemData.param.value;
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Scales exp by passiveBonus percent plus any EXP_UP amounts in the eaten cooking skill's
        /// collisions. Example: exp 200, passiveBonus 10 and a cooking EXP_UP of 5 give 200 + 200 *
        /// 15 / 100 = 230; the result is truncated to int.
        /// </summary>
        public static int CalcBattleExp(int exp, float passiveBonus)
        {
            float upRate = passiveBonus;
            ItemData cookData = null;
            // Unlike the cooking step in RecalcParameter, this needs the cooking to have been
            // eaten, and it reads the collisions directly, so advent values are used as stored,
            // without the rate or the floor of 1.
            if (Common.IsEatCooking() && Common.GetCookingItemData(out cookData))
            {
                BattleActionSequenceData battleActionSequenceData;
                if (ParameterManager.GetBattleActionSequenceData(cookData.param.skillId, out battleActionSequenceData))
                {
                    for (int i = 0; i < battleActionSequenceData.eventTimingList.Count; i++)
                    {
                        for (int j = 0; j < battleActionSequenceData.eventTimingList[i].methodList.Count; j++)
                        {
                            if ((BattleActionSequenceData.METHOD)battleActionSequenceData.eventTimingList[i].methodList[j].methodName == BattleActionSequenceData.METHOD.CREATE_COLLISION)
                            {
                                string sCollisionId = battleActionSequenceData.eventTimingList[i].methodList[j].argument1;
                                BattleCollisionData collisionData;
                                if (!ParameterManager.GetBattleCollisionData(Common.IntTryParse(sCollisionId), out collisionData))
                                    continue;

                                for (int k = 0; k < collisionData.manageParamList.Count; k++)
                                {
                                    // Every EXP_UP slot in every manage parameter is summed, so a
                                    // cooking skill with two such slots adds both.
                                    if (collisionData.manageParamList[k].buffType1 == (int)BUFF_TYPE.EXP_UP)
                                    {
                                        upRate += collisionData.manageParamList[k].buffAdvent1;
                                    }
                                    if (collisionData.manageParamList[k].buffType2 == (int)BUFF_TYPE.EXP_UP)
                                    {
                                        upRate += collisionData.manageParamList[k].buffAdvent2;
                                    }
                                    if (collisionData.manageParamList[k].buffType3 == (int)BUFF_TYPE.EXP_UP)
                                    {
                                        upRate += collisionData.manageParamList[k].buffAdvent3;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return (int)(exp + (exp * upRate / 100.0f));
        }

        /// <summary>
        /// Searches the eaten cooking skill's collisions for the first slot whose buff type
        /// matches, checking slots 1 to 3 of each manage parameter in order, and returns that
        /// slot's advent; later matches are not summed. With no cooking active or no match it
        /// returns false and value 0.
        /// </summary>
        private static bool IsCookingBuffType(BUFF_TYPE type, out float value)
        {
            ItemData cookData = null;
            if (Common.IsEatCooking() && Common.GetCookingItemData(out cookData))
            {
                BattleActionSequenceData battleActionSequenceData;
                if (ParameterManager.GetBattleActionSequenceData(cookData.param.skillId, out battleActionSequenceData))
                {
                    for (int i = 0; i < battleActionSequenceData.eventTimingList.Count; i++)
                    {
                        for (int j = 0; j < battleActionSequenceData.eventTimingList[i].methodList.Count; j++)
                        {
                            if ((BattleActionSequenceData.METHOD)battleActionSequenceData.eventTimingList[i].methodList[j].methodName == BattleActionSequenceData.METHOD.CREATE_COLLISION)
                            {
                                string sCollisionId = battleActionSequenceData.eventTimingList[i].methodList[j].argument1;
                                BattleCollisionData collisionData;
                                if (!ParameterManager.GetBattleCollisionData(Common.IntTryParse(sCollisionId), out collisionData))
                                    continue;

                                for (int k = 0; k < collisionData.manageParamList.Count; k++)
                                {                                
                                    if (collisionData.manageParamList[k].buffType1 == (int)type)
                                    {
                                        value = collisionData.manageParamList[k].buffAdvent1;
                                        return true;
                                    }
                                    if (collisionData.manageParamList[k].buffType2 == (int)type)
                                    {
                                        value = collisionData.manageParamList[k].buffAdvent2;
                                        return true;
                                    }
                                    if (collisionData.manageParamList[k].buffType3 == (int)type)
                                    {
                                        value = collisionData.manageParamList[k].buffAdvent3;
                                        return true;
                                    }                                    
                                }
                            }
                        }
                    }
                }
            }

            value = 0f;

            return false;
        }

        /// <summary>
        /// The found value is discarded; these flags only ask whether the cooking grants the type.
        /// </summary>
        public static bool IsBattleStartATBMax()
        {
            float value = 0f;
            return IsCookingBuffType(BUFF_TYPE.BATTLE_START_ATB_MAX, out value);
        }

        public static bool IsBattleStartElvezoGaugeMax()
        {
            float value = 0f;
            return IsCookingBuffType(BUFF_TYPE.BATTLE_START_ELVEZO_MAX, out value);
        }

        /// <summary>
        /// Hands the cooking's advent value out so the caller can use the rate itself.
        /// </summary>
        public static bool IsRareDropRateUp(out float value)
        {
            return IsCookingBuffType(BUFF_TYPE.RARE_DROP_RATE_UP, out value);
        }

        public static bool IsBattleStartAbsoluteAvoid()
        {
            float value = 0f;
            return IsCookingBuffType(BUFF_TYPE.BATTLE_START_ABSOLUTE_AVOID, out value);
        }

        //enemyLevel -1しなくていい
        public static bool IsSublimation(HaveItemInfo itemInfo, short enemyLevel, short rateBonus, int sublimationCount)
        {
            // A null item never sublimates.
            if (null == itemInfo)
            {
                return false;
            }

            //sublimationAdventRatio + rateBonus + levelCompCoefficient * enemyLevel - subRate * sublimationCount ≧ rand(0,100)
            GlobalParameter globalData = ParameterManager.GetGlobalData();
            // rateBonus is added to the global ratio before the level and count terms: ratio 10,
            // bonus 5, enemy level 20 and three existing sublimations give 15 + 0.25 * 20 - 3 = 17
            // percent, before any phase-shift value.
            float sublimationAdventRatio = globalData.sublimationAdventRatio + rateBonus;
            float levelCompCoefficient = 0.25f;
            float subRate = 1f;
            float upRateBonus = sublimationAdventRatio + (levelCompCoefficient * enemyLevel) - subRate * sublimationCount;

            if (BattleManager.IsAutoElvezoSystemEnable(AUTO_ELVEZO_SYSTEM_TYPE.PHASE_SHIFT))
            {
                // The phase shift auto-elvezo adds its value1 straight onto the percent.
                upRateBonus += BattleManager.AutoElvezoSystemData.value1;
            }

            // Random.Range with floats returns 0 to 100 inclusive, so a chance of 100 or more
            // always succeeds and a chance of 0 or less succeeds only on an exact roll of 0.
            float rand = UnityEngine.Random.Range(0f, 100f);

            return (upRateBonus >= rand);
        }

        /// <summary>
        /// Totals of sublimation effects for one item. damageRate, elvezoRate, coopDamageRate and
        /// otherRate are multipliers that Initialize sets to 1, while most other fields are
        /// additive amounts starting at 0; CalcSublimation only adds to them, so each caller
        /// decides the starting point.
        /// </summary>
        public struct SublimationBonus
        {
            public float damageRate;
            public float elvezoRate;
            public float coopDamageRate;
            public float otherRate;
            public int initialATBBonus;
            public float useMPRate;
            public float elvezoGaugeBonus;
            public float damageCutRate;
            public float healRate;
            // --- ここから下は、ちょっと特殊
            public float healthyDamageRate;      // HPまたはMPが８割以上でダメージ上昇する昇華用
            public float dyingDamageRate;      // HPまたはMPが３割以下またはデバフ状態(状態異常系のみ?)だとダメージ上昇する昇華用
            public float deffenceDamageRate;      // 攻撃を受けてていると与ダメ上昇する昇華用
            public float criticalDamageRate;      // クリティカル時にダメージ上昇する昇華用
            public float elvezoDamageRate;      // せつな技中にダメージ上昇する昇華用
            public float autoElvezoDamageRate;      // オートせつな中にダメージ上昇する昇華用
            public float sublimationDamageRate;      // 昇華されている状態でのターンがダメージ上昇する昇華用
            public float alwaysCoopValue;            //常時コープ技消費MP軽減が可能になる昇華有のみ1が代入される
            public short supportValue;             //連携するバフデバフの効果Up値を変更
            /// <summary>
            /// Gives the multipliers 1, the additive fields 0 and alwaysCoopValue 1.1, from which
            /// each ALWAYS_COOP sublimation subtracts 0.1: two of them leave 0.9.
            /// </summary>
            public void Initialize()
            {
                damageRate = 1.0f;
                elvezoRate = 1.0f;
                coopDamageRate = 1.0f;
                otherRate = 1.0f;
                initialATBBonus = 0;
                elvezoGaugeBonus = 0f;
                damageCutRate = 0.0f;
                healRate = 0.0f;
                healthyDamageRate = 0.0f;
                dyingDamageRate = 0.0f;
                deffenceDamageRate = 0.0f;
                criticalDamageRate = 0.0f;
                elvezoDamageRate = 0.0f;
                autoElvezoDamageRate = 0.0f;
                sublimationDamageRate = 0.0f;
                alwaysCoopValue = 1.1f;
                supportValue = 0;
            }
        }

        
        /// <summary>
        /// Builds the list of debuffs an attack tries to apply. Skill slots with a positive debuff
        /// type come first; then each entry of the user's own advent list either adds its advent to
        /// a matching entry or, only when user and target are on opposite sides, is appended.
        /// Finally the user's DebuffAdvent is added to every entry. Example: a skill slot of
        /// PARALYSIS 20, a user advent of PARALYSIS 10 and DebuffAdvent 5 give PARALYSIS 35.
        /// </summary>
        public static System.Collections.Generic.List<CalcDebuffData> CalcDebuffAdvent(BattleCharacter user, BattleCharacter target, System.Collections.Generic.List<CollisionManageParameter> manageParamList)
        {
            System.Collections.Generic.List<CalcDebuffData> buffDataList = new System.Collections.Generic.List<CalcDebuffData>();
            CalcDebuffData buffData;

            for (int i = 0; i < manageParamList.Count; i++)
            {
                if (manageParamList[i].debuffType1 > 0)
                {
                    buffData = new CalcDebuffData();
                    buffData.type = manageParamList[i].debuffType1;
                    buffData.advent = manageParamList[i].debuffAdvent1;
                    buffDataList.Add(buffData);
                }
                if (manageParamList[i].debuffType2 > 0)
                {
                    buffData = new CalcDebuffData();
                    buffData.type = manageParamList[i].debuffType2;
                    buffData.advent = manageParamList[i].debuffAdvent2;
                    buffDataList.Add(buffData);
                }
                if (manageParamList[i].debuffType3 > 0)
                {
                    buffData = new CalcDebuffData();
                    buffData.type = manageParamList[i].debuffType3;
                    buffData.advent = manageParamList[i].debuffAdvent3;
                    buffDataList.Add(buffData);
                }
            }

            // An empty advent list from the user leaves the skill entries untouched apart from the
            // DebuffAdvent step below.
            var userDebuffData = user.GetDebuffAdventList();
            for (int i = 0; i < userDebuffData.Count; i++)
            {   //もし、技などで保持しているデバフアドバントと重複していたら加算
                // FindIndex returns the first match, so if the skill lists the same debuff twice
                // only the first entry receives the user's advent.
                int index = buffDataList.FindIndex(x => x.type == userDebuffData[i].type);
                if (0 <= index)
                {
                    buffDataList[index].advent += userDebuffData[i].advent;
                }
                else if (user.IsPlayer != target.IsPlayer) //逆陣営なら技に持っているすべてのデバフアドバントを対象に攻撃を行う
                {
                    buffDataList.Add(userDebuffData[i]);
                }
            }
			
            // DebuffAdvent, which holds the passive DEBUFF_ADVENT_UP total plus active advent
            // buffs, is added to every entry, including the ones appended from the user's list.
            for(int i= 0; i < buffDataList.Count; i++)
            {
                buffDataList[i].advent += user.charaParam.DebuffAdvent;
            }

            //逆に自分vs相手なら自分の技のデバフアドバントは無視
            return buffDataList;
        }

        /// <summary>
        /// Returns the target's resist for the given debuff type as a float, or 0 for any type
        /// without a case here.
        /// </summary>
        public static float GetCalcResultRatioDebuffResist(DEBUFF_TYPE debuffType, BattleCharacter target)
        {
            float calcResultRate = 0;
            switch (debuffType)
            {
                case DEBUFF_TYPE.SLIP:
                    calcResultRate += target.charaParam.SlipResist;
                    break;
                case DEBUFF_TYPE.PARALYSIS:
                    calcResultRate += target.charaParam.PalsyResist;
                    break;
                case DEBUFF_TYPE.CONFUSION:
                    calcResultRate += target.charaParam.ConfuResist;
                    break;
                case DEBUFF_TYPE.STONE:
                    calcResultRate += target.charaParam.StoneResist;
                    break;
                case DEBUFF_TYPE.FREEZE:
                    calcResultRate += target.charaParam.FreezeResist;
                    break;
                case DEBUFF_TYPE.STOP:
                    calcResultRate += target.charaParam.StopResist;
                    break;
                case DEBUFF_TYPE.SEALED:
                    calcResultRate += target.charaParam.SealedResist;
                    break;
                case DEBUFF_TYPE.STAN:
                    calcResultRate += target.charaParam.StunResist;
                    break;
                case DEBUFF_TYPE.DEATH:
                    calcResultRate += target.charaParam.DeathResist;
                    break;
                case DEBUFF_TYPE.ATK_DOWN:
                    calcResultRate += target.charaParam.AtkDownResist;
                    break;
                case DEBUFF_TYPE.DEF_DOWN:
                    calcResultRate += target.charaParam.DefDownResist;
                    break;
                case DEBUFF_TYPE.SPEED_DOWN:
                    calcResultRate += target.charaParam.SpdDownResist;
                    break;
                case DEBUFF_TYPE.MOMENT_DOWN:
                    calcResultRate += target.charaParam.MomentDownResist;
                    break;
                case DEBUFF_TYPE.ELVEZO_GAUGE_SPEED_DOWN:
                    calcResultRate += target.charaParam.ElvezoGaugeSpeedDownResist;
                    break;
                case DEBUFF_TYPE.MAGIC_DEF_DOWN:
                    calcResultRate += target.charaParam.MagicDefDownResist;
                    break;
                case DEBUFF_TYPE.RESIST_FIRE_DOWN:
                    calcResultRate += target.charaParam.FireResistDownResist;
                    break;
                case DEBUFF_TYPE.RESIST_WATER_DOWN:
                    calcResultRate += target.charaParam.WaterResistDownResist;
                    break;
                case DEBUFF_TYPE.RESIST_HOLY_DOWN:
                    calcResultRate += target.charaParam.HolyResistDownResist;
                    break;
                case DEBUFF_TYPE.RESIST_DARK_DOWN:
                    calcResultRate += target.charaParam.DarkResistDownResist;
                    break;
                case DEBUFF_TYPE.RESIST_CHRONO_DOWN:
                    calcResultRate += target.charaParam.ChronoResistDownResist;
                    break;
                case DEBUFF_TYPE.RESIST_ALL_ELEMENT_DOWN:
                    calcResultRate += target.charaParam.AllResistDownResist;
                    break;
                case DEBUFF_TYPE.ALL_STATUS_DOWN:
                    calcResultRate += target.charaParam.AllStatusDownResist;
                    break;
                case DEBUFF_TYPE.IGNORE_BUFF:
                    calcResultRate += target.charaParam.IgnoreBuffResist;
                    break;
                case DEBUFF_TYPE.DEBUFF_RESIST_DOWN:
                    calcResultRate += target.charaParam.DebuffResistDownResist;
                    break;
                default:
                    break;
            }
            return calcResultRate;

        }

        /// <summary>
        /// Combines the user's sublimation damage bonuses into one multiplier: damageRate is the
        /// base and each conditional rate is added when its condition holds. Conditions are
        /// independent, so HP at 90 percent with MP at 20 percent earns both the healthy and the
        /// dying bonus. Example: damageRate 1.06 with healthy 0.05 and critical 0.05 on a critical
        /// hit gives 1.16.
        /// </summary>
        public static float CalcSkillUpRate(BattleCharacter user, bool isCritical)
        {
            float upRate = user.sublimationBonus.damageRate;
            if( ((float)user.charaParam.Hp / (float)user.charaParam.MaxHp) >= 0.8f || ((float)user.charaParam.Mp / (float)user.charaParam.MaxMp) >= 0.8f)
            {
                upRate += user.sublimationBonus.healthyDamageRate;
            }
            // The dying condition also holds whenever the user carries any debuff, whatever its HP
            // or MP.
            if( ((float)user.charaParam.Hp / (float)user.charaParam.MaxHp) <= 0.3f || ((float)user.charaParam.Mp / (float)user.charaParam.MaxMp) <= 0.3f || !user.charaParam.charaStatus.debuffList.IsNullOrEmpty())
            {
				upRate += user.sublimationBonus.dyingDamageRate;
			}
			//受け身系かどうかに関してはアナライザを使用
            if( user.analyzeParam.isDamage)
            {
                upRate += user.sublimationBonus.deffenceDamageRate;
            }
			//クリティカルして入ればクリティカルアップ
			if( isCritical )
            {
                upRate += user.sublimationBonus.criticalDamageRate;
            }
			//せつな技使用したか
			if( user.analyzeParam.isUseElvezo )
            {
                upRate += user.sublimationBonus.elvezoDamageRate;
            }
			//オートせつな中だったかどうか
			if( BattleManager.AutoElvezoSystemData != null )
            {
                // This bonus is added whenever BattleManager holds auto-elvezo data, without
                // checking anything about the user.
                upRate += user.sublimationBonus.autoElvezoDamageRate;
            }
			//昇華中だったかどうか
			if( user.analyzeParam.isSublimate )
            {
				upRate += user.sublimationBonus.sublimationDamageRate;
			}
            return upRate;
        }

        /// <summary>
        /// These single-field getters build a SublimationBonus with new and do not call Initialize,
        /// so every field starts at 0 and the result is only the sum of increments: two SKILLUP
        /// sublimations give 0.06, not 1.06. CalcAlwaysCoopOpenMpRate is the only one that
        /// initialises first.
        /// </summary>
        public static float CalcSkillDamageRate(short uniqueItemId)
        {
            SublimationBonus bonus = new SublimationBonus();
            CalcSublimation(uniqueItemId, ref bonus);
            return bonus.damageRate;
        }

        public static float CalcElvezoRate(short uniqueItemId)
        {
            SublimationBonus bonus = new SublimationBonus();
            CalcSublimation(uniqueItemId, ref bonus);
            return bonus.elvezoRate;
        }

        public static float CalcCoopSkillDamageRate(short uniqueItemId)
        {
            SublimationBonus bonus = new SublimationBonus();
            CalcSublimation(uniqueItemId, ref bonus);
            return bonus.coopDamageRate;
        }

        public static float CalcOtherRate(short uniqueItemId)
        {
            SublimationBonus bonus = new SublimationBonus();
            CalcSublimation(uniqueItemId, ref bonus);
            return bonus.otherRate;
        }

        /// <summary>
        /// The int ATB bonus is returned as a float; each ATB_GAUGEUP sublimation adds 5.
        /// </summary>
        public static float CalcInitialATBBonus(short uniqueItemId)
        {
            SublimationBonus bonus = new SublimationBonus();
            CalcSublimation(uniqueItemId, ref bonus);
            return bonus.initialATBBonus;
        }

        public static float CalcMPRate(short uniqueItemId)
        {
            SublimationBonus bonus = new SublimationBonus();
            CalcSublimation(uniqueItemId, ref bonus);
            return bonus.useMPRate;
        }

        public static float CalcElvezoGaugeBonus(short uniqueItemId)
        {
            SublimationBonus bonus = new SublimationBonus();
            CalcSublimation(uniqueItemId, ref bonus);
            return bonus.elvezoGaugeBonus;
        }

        /// <summary>
        /// Initialised first, so the result starts at 1.1 and falls by 0.1 per ALWAYS_COOP
        /// sublimation: none gives 1.1, one gives 1.0.
        /// </summary>
        public static float CalcAlwaysCoopOpenMpRate(short uniqueItemId)
        {
            SublimationBonus bonus = new SublimationBonus();
            bonus.Initialize();
            CalcSublimation(uniqueItemId, ref bonus);
            return bonus.alwaysCoopValue;
        }

        /// <summary>
        /// Adds the fixed increment of each sublimation type found in the item's ten sublimation
        /// slots into bonus as the caller prepared it. Unknown ids and types are skipped, and an id
        /// of 0 or less or an unresolved item leaves bonus unchanged. Increments count per slot, so
        /// three SKILLUP entries add 0.09 to damageRate.
        /// </summary>
        public static void CalcSublimation(short uniqueItemId, ref SublimationBonus bonus)
        {
            if (0 < uniqueItemId)
            {
                HaveItemInfo itemInfo = ItemManager.GetItemInfoFromUniqueId(uniqueItemId);
                if (null != itemInfo)
                {//MAX昇華数分確認
                    for (int i = 0; i < 10; i++)
                    {//IDから昇華タイプを取得して切り替え
                        SublimationData sublimationData;
                        if (ParameterManager.GetSublimationData(itemInfo.SublimationId(i), out sublimationData))
                        {
                            switch ((SUBLIMATION_TYPE)sublimationData.type)
                            {
                                case SUBLIMATION_TYPE.SKILLUP:
                                    bonus.damageRate += 0.03f;
                                    break;
                                case SUBLIMATION_TYPE.ELVEZOUP:
                                    bonus.elvezoRate += 0.05f;
                                    break;
                                case SUBLIMATION_TYPE.COOPUP:
                                    bonus.coopDamageRate += 0.03f;
                                    break;
                                case SUBLIMATION_TYPE.OTHERUP:
                                    bonus.otherRate += 0.02f;
                                    break;
                                case SUBLIMATION_TYPE.ATB_GAUGEUP:
                                    bonus.initialATBBonus += 5;
                                    break;
                                case SUBLIMATION_TYPE.ELVEZO_GAUGEUP:
                                    bonus.elvezoGaugeBonus += 3f;
                                    break;
                                case SUBLIMATION_TYPE.DAMAGECUT:
                                    bonus.damageCutRate += 0.03f;
                                    break;
                                case SUBLIMATION_TYPE.HEAL:
                                    bonus.healRate += 0.04f;
                                    break;
                                case SUBLIMATION_TYPE.ALWAYS_COOP:
                                    bonus.alwaysCoopValue -= 0.1f;
                                    break;
                                // --- ここから下は、ちょっとスペシャル
                                case SUBLIMATION_TYPE.HEALTHY_SKILLUP:
                                    bonus.healthyDamageRate += 0.05f;
                                    break;
                                case SUBLIMATION_TYPE.DYING_SKILLUP:
                                    bonus.dyingDamageRate += 0.06f;
                                    break;
                                case SUBLIMATION_TYPE.DAMAGE_SKILLUP:
                                    bonus.deffenceDamageRate += 0.05f;
                                    break;
                                case SUBLIMATION_TYPE.CRITICAL_SKILLUP:
                                    bonus.criticalDamageRate += 0.05f;
                                    break;
                                case SUBLIMATION_TYPE.ELVEZO_SKILLUP:
                                    bonus.elvezoDamageRate += 0.06f;
                                    break;
                                case SUBLIMATION_TYPE.AUTOELVEZO_SKILLUP:
                                    bonus.autoElvezoDamageRate += 0.08f;
                                    break;
                                case SUBLIMATION_TYPE.SUBLIMATION_SKILLUP:
                                    bonus.sublimationDamageRate += 0.08f;
                                    break;
                                case SUBLIMATION_TYPE.SUPPORT:
                                    bonus.supportValue += 2;
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the damage-related sublimation total as an integer percent, using the same
        /// per-type amounts as CalcSublimation times 100, for example SKILLUP 3 here against 0.03
        /// there. Types such as OTHERUP, HEAL or SUPPORT add nothing, and a missing item returns 0.
        /// </summary>
        public static int CalcAttackSublimatePower(short uniqueItemId)
        {
            int upRate = 0;
            if (0 < uniqueItemId)
            {
                HaveItemInfo itemInfo = ItemManager.GetItemInfoFromUniqueId(uniqueItemId);
                if (null != itemInfo)
                {//MAX昇華数分確認
                    for (int i = 0; i < 10; i++)
                    {//IDから昇華タイプを取得して切り替え
                        SublimationData sublimationData;
                        if (ParameterManager.GetSublimationData(itemInfo.SublimationId(i), out sublimationData))
                        {
                            switch ((SUBLIMATION_TYPE)sublimationData.type)
                            {
                                case SUBLIMATION_TYPE.SKILLUP:
                                    upRate += 3;
                                    break;
                                case SUBLIMATION_TYPE.ELVEZOUP:
                                    upRate += 5;
                                    break;
                                case SUBLIMATION_TYPE.COOPUP:
                                    upRate += 3;
                                    break;
                                // --- ここから下は、ちょっとスペシャル
                                case SUBLIMATION_TYPE.HEALTHY_SKILLUP:
                                    upRate += 5;
                                    break;
                                case SUBLIMATION_TYPE.DYING_SKILLUP:
                                    upRate += 6;
                                    break;
                                case SUBLIMATION_TYPE.DAMAGE_SKILLUP:
                                    upRate += 5;
                                    break;
                                case SUBLIMATION_TYPE.CRITICAL_SKILLUP:
                                    upRate += 5;
                                    break;
                                case SUBLIMATION_TYPE.ELVEZO_SKILLUP:
                                    upRate += 6;
                                    break;
                                case SUBLIMATION_TYPE.AUTOELVEZO_SKILLUP:
                                    upRate += 8;
                                    break;
                                case SUBLIMATION_TYPE.SUBLIMATION_SKILLUP:
                                    upRate += 8;
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
            }

            return upRate;
        }

        /// <summary>
        /// Returns how many whole steps of skillupValue fit into addRate, truncated toward zero:
        /// addRate 10 with skillupValue 3 gives 3. A step of zero or less returns 0 instead of
        /// dividing.
        /// </summary>
        public static float CalcSublimationSkillUp(float skillupValue, float addRate)
        {
            if (skillupValue > 0)
            {
                skillupValue = (int)((float)addRate / (float)skillupValue);
            }
            else
            {
                skillupValue = 0.0f;
            }
            return skillupValue;
        }

        /// <summary>
        /// Turns a multiplier into percentage points for buffs whose skill-up type is OTHER:
        /// addRate 1.06 gives about 6. Other skill-up types and a type of 0 or less return 0. The
        /// BuffInfo is built from the global buff data only to read its skillupType.
        /// </summary>
        public static float CalcSublimationBuffAdvent(BUFF_TYPE type, float addRate)
        {
            if (0 < (int)type)
            {
                BuffDebuffGlobalData data = ParameterManager.GetBuffData(type);
                BuffInfo info = new BuffInfo(type, ref data, ELEMENT.NONE, 0);
                if (BuffDebuffGlobalData.SKILLUP_TYPE.OTHER == info.skillupType)
                {
                    return (addRate - 1.0f) * 100.0f;
                }
            }
            return 0.0f;
        }
        /// <summary>
        /// Same conversion for debuffs, reading skillupType through a DebuffInfo built from the
        /// global debuff data.
        /// </summary>
        public static float CalcSublimationDebuffAdvent(DEBUFF_TYPE type, float addRate)
        {
            if (0 < (int)type)
            {
                BuffDebuffGlobalData data = ParameterManager.GetDebuffData(type);
                DebuffInfo info = new DebuffInfo(type, ref data, ELEMENT.NONE, 0);
                if (BuffDebuffGlobalData.SKILLUP_TYPE.OTHER == info.skillupType)
                {
                    return (addRate - 1.0f) * 100.0f;
                }
            }
            return 0.0f;
        }

        /// <summary>
        /// Returns 1.5 on a critical for buff types whose enum value lies from ELEMENT_FIRE through
        /// REGIST_ALL_ELEMENT inclusive, else 1; the test relies on the declaration order of
        /// BUFF_TYPE, so a type declared inside that span is included.
        /// </summary>
        public static float GetBuffCriticalRatio(BUFF_TYPE type, bool isCritical)
        {
            //属性バフであるならクリティカル時には1.5倍
            if (isCritical &&
                ((int)type >= (int)BUFF_TYPE.ELEMENT_FIRE) &&
				((int)type <= (int)BUFF_TYPE.REGIST_ALL_ELEMENT))
            {
                return 1.5f;
            }

            return 1.0f;
        }

        /// <summary>
        /// Same range test for debuffs, RESIST_FIRE_DOWN through RESIST_CHRONO_DOWN in DEBUFF_TYPE
        /// order.
        /// </summary>
        public static float GetDebuffCriticalRatio(DEBUFF_TYPE type, bool isCritical)
        {
            //属性バフであるならクリティカル時には1.5倍
			if (isCritical &&
			    ((int)type >= (int)DEBUFF_TYPE.RESIST_FIRE_DOWN) &&
			    ((int)type <= (int)DEBUFF_TYPE.RESIST_CHRONO_DOWN))
            {
                return 1.5f;
            }
            
            return 1.0f;
        }
	
        /// <summary>
        /// Picks the HP left after an endure skill. At current HP 1 it returns 1; an endure amount
        /// below current HP is returned as it is; otherwise the amount is halved with truncation
        /// until it no longer exceeds current HP, stopping at 1. Example: endure 100 at HP 30 goes
        /// to 50, then 25, and returns 25; endure 3 at HP 2 goes straight to 1. An amount equal to
        /// current HP comes back unchanged.
        /// </summary>
        public static int CalcEndureLeaveHP(int endureSkillLeaveHP, int nowPlayerHP)
        {
            //仕様書参照 endureSkillLeaveHP  nowPlayerHPはint  説明の２つを同じ型に。
            if (1 == nowPlayerHP)
            {
                return 1;
            }
            if (endureSkillLeaveHP < nowPlayerHP)
            {
                return endureSkillLeaveHP;
            }
            while (endureSkillLeaveHP > nowPlayerHP)
            {
                endureSkillLeaveHP = (int)(endureSkillLeaveHP / 2.0f);
                if (1.0f >= endureSkillLeaveHP)
                {
                    endureSkillLeaveHP = 1;
                    break;
                }
            }
            return endureSkillLeaveHP;
        }
		
        /// <summary>
        /// Returns the MP saved on a skill: the count GetSublimationCount(6) reports for the
        /// materia holding skillId, times five percent of usedMp truncated and at least 1. Example:
        /// usedMp 100 with two such sublimations saves 2 * 5 = 10; usedMp 30 gives 1.5, truncated
        /// to 1, so two save 2. No materia for the skill saves 0.
        /// </summary>
        public static short CalcSublimateSavingMp(ref BattleCharacter user, short usedMp, int skillId)
        {
            //仕様書 usedMp = 自分が消費したMP 昇華５を取得してMPを軽減する
            short matuniqueId = user.charaParam.GetMateriaUniqueItemIdFromSkillId(skillId);
            HaveItemInfo matItemInfo = ItemManager.GetItemInfoFromUniqueId(matuniqueId);
            if (null == matItemInfo)
            {
                return 0;   //マテリアない無い><
            }
            short subNum = matItemInfo.GetSublimationCount(6);
            short subMp = (short)Mathf.Max((short)(usedMp * 0.05f), 1);
            return (short)(subNum * subMp);
        }
	
		/// <summary>
		/// Sums the flat damage bonuses that apply to one collision. For attacks, NormalDamage
		/// counts only when the element is exactly NORMAL, and each element bit set in colElement
		/// adds that element's bonus, so a fire-and-dark collision gets both. Example: FireDamage
		/// 10 and DarkDamage 5 on a FIRE|DARK attack, with a coop power passive of 8 while isCoop
		/// is set, give 23.
		/// </summary>
		public static short CalcCollisionPower(CharacterParameter charaParam,
                                               bool isAttack,
                                               ELEMENT colElement,
                                               bool isElvezoSysAct,
                                               bool isCoop)
		{
			// upRate is a short, so each addition is narrowed back to short and the sum wraps if
			// it passes the short range.
			short upRate = 0;

            //コリジョンの属性で分岐
			if (isAttack)
			{
                //ノーマル属性の攻撃補正（通常攻撃のみに入る攻撃力）
                if (colElement == ELEMENT.NORMAL)
                {
                    upRate += charaParam.NormalDamage;
                }
                //火属性コリジョンに入る攻撃力
                if ((colElement & ELEMENT.FIRE) != 0)
                {
                    upRate += charaParam.FireDamage;
                }
                //水属性コリジョンに入る攻撃力
                if ((colElement & ELEMENT.WATER) != 0)
                {
                    upRate += charaParam.WaterDamage;
                }
                //光属性コリジョンに入る攻撃力
                if ((colElement & ELEMENT.HOLY) != 0)
                {
                    upRate += charaParam.HolyDamage;
                }
                //闇属性コリジョンに入る攻撃力
                if ((colElement & ELEMENT.DARK) != 0)
                {
                    upRate += charaParam.DarkDamage;
                }
                //時属性コリジョンに入る攻撃力
                if ((colElement & ELEMENT.CHRONO) != 0)
                {
                    upRate += charaParam.ChronoDamage;
                }
			}
			
			//スーパーコンボ[せつな技モード] （設置せつな攻撃モード中）
			if (isElvezoSysAct)
			{
				// The elvezo power and coop bonuses from the passive list apply whether or not
				// the attack flag is set.
				if (charaParam.IsPassiveSkill (BUFF_TYPE.ELVEZO_POW_UP))
                {
					// The passive value is truncated to short when added.
					upRate += (short)charaParam.GetPassiveSkillData(BUFF_TYPE.ELVEZO_POW_UP).value;
				}
			}
            //連携攻撃用パッシブスキル
            if (isCoop)
            {
                if (charaParam.IsPassiveSkill(BUFF_TYPE.COOP_POWER_UP))
                {
                    upRate += (short)charaParam.GetPassiveSkillData(BUFF_TYPE.COOP_POWER_UP).value;
                }
            }
			return upRate;
		}

		/// <summary>
		/// Returns the matching element buff's value as a fraction, 30 becoming 0.3, and reports
		/// whether that buff carries the critical mark. The element must equal a single element
		/// exactly, so a combined flag value matches no check and returns 0. Checks run fire,
		/// water, holy, dark, chrono, and the first hit returns.
		/// </summary>
		public static float CalcElementBonusRatio(CharacterParameter charaParam, ELEMENT element, out bool isCritical)
		{
			isCritical = false;
			if (element == ELEMENT.FIRE && charaParam.IsBuff(BUFF_TYPE.ELEMENT_FIRE))
			{
                var info = charaParam.GetBuffInfo(BUFF_TYPE.ELEMENT_FIRE);
				if (info.isCritical)
				{
					isCritical = true;
				}
                return info.value / 100f;
			}
			
			if (element == ELEMENT.WATER && charaParam.IsBuff(BUFF_TYPE.ELEMENT_WATER))
			{
                var info = charaParam.GetBuffInfo(BUFF_TYPE.ELEMENT_WATER);
				if (info.isCritical)
				{
					isCritical = true;
				}
				return info.value / 100f;
			}
			
			if (element == ELEMENT.HOLY && charaParam.IsBuff(BUFF_TYPE.ELEMENT_HOLY))
			{
                var info = charaParam.GetBuffInfo(BUFF_TYPE.ELEMENT_HOLY);
				if (info.isCritical)
				{
					isCritical = true;
				}
				return info.value / 100f;
			}
			
			if (element == ELEMENT.DARK && charaParam.IsBuff(BUFF_TYPE.ELEMENT_DARK))
			{
                var info = charaParam.GetBuffInfo(BUFF_TYPE.ELEMENT_DARK);
				if (info.isCritical)
				{
					isCritical = true;
				}
				return info.value / 100f;
			}
			
			if (element == ELEMENT.CHRONO && charaParam.IsBuff(BUFF_TYPE.ELEMENT_CHRONO))
			{
                var info = charaParam.GetBuffInfo(BUFF_TYPE.ELEMENT_CHRONO);
				if (info.isCritical)
				{
					isCritical = true;
				}
                return info.value / 100f;
			}
			
			return 0.0f;
		}
    }
}
