/*
 * Describes one battle collision: a shape parameter, a list of control parameters and a list of
 * manage parameters holding its effects, plus the enums that classify them. The four read-only
 * properties only read manageParamList, scan its entries in order and return true at the first
 * entry that passes their test, otherwise false. HasSelectElement accepts a null list, while the
 * other three need it assigned before they are read. Because the lists are reference types inside
 * a struct, copies of a value share the same lists.
 */
using System.Collections.Generic;

namespace Elvezo
{
    public struct BattleCollisionData
    {
        /// <summary>
        /// Members start at 1, so a zero left in a default-initialized field matches no shape;
        /// CTRL_TYPE, START_POINT, TARGET_TYPE, VALUE, ATTACK_TYPE, HEAL_TYPE and HEAL_PARAM also
        /// start at 1.
        /// </summary>
        public enum COLLISION
        {
            CUBE = 1,
            SPHERE,
            CAPSULE
        }

        public enum CTRL_TYPE
        {
            NONE = 1,
            LINER,
            CIRCLE,
            BOOMERANG,
            HOMING,
            WAIT
        }

        public enum START_POINT
        {
            USER = 1,
            TARGET,
            CENTER,
        }

        /// <summary>
        /// NONE takes 0 here, so a default-initialized value reads as NONE; MOVE_TYPE and
        /// POWER_MANAGE_TYPE do the same.
        /// </summary>
        public enum START_ROT
        {
            NONE = 0,
            USER,
            TARGET,
            ORIGIN,
        }

        public enum TARGET_TYPE
        {
            PLAYER = 1,
            ENEMY,
            ANYONE,
            SELF,
            TARGET_ONE,
        }

        /// <summary>
        /// Values after PHYSICAL_ATTACK are implicit, each one more than the last:
        /// SPECIAL_ATTACK_IGNORE_DEF is 20, FORCE_USE_SKILL is 25 and MOVE_MANAGE is 33. Inserting
        /// a member anywhere but the end renumbers every later one wherever these are stored as
        /// integers.
        /// </summary>
        public enum VALUE
        {
            PHYSICAL_ATTACK = 1,
            MAGIC_ATTACK,
            STATUS_HEAL,
            FIX_HEAL,
            OTHER,
            MOVE,
            DEBUFF_HEAL,
            POWER_MANAGE,
            PHYSICAL_ATTACK_HP_DRAIN,
            MAGIC_ATTACK_HP_DRAIN,
            PHYSICAL_ATTACK_MP_DRAIN,
            MAGIC_ATTACK_MP_DRAIN,
            PHYSICAL_ATTACK_IGNORE_DEF,
            MAGIC_ATTACK_IGNORE_DEF,
            RATIO_HEAL,
            BUFF_HEAL,
            RATIO_ATTACK,
            FIX_ATTACK,
            SPECIAL_ATTACK,
            SPECIAL_ATTACK_IGNORE_DEF,

            PHYSICAL_ATTACK_HP_DRAIN_ALL_HEAL,
            MAGIC_ATTACK_HP_DRAIN_ALL_HEAL,
            PHYSICAL_ATTACK_MP_DRAIN_ALL_HEAL,
            MAGIC_ATTACK_MP_DRAIN_ALL_HEAL,

            FORCE_USE_SKILL,

            SPECIAL_ATTACK_HP_DRAIN,
            SPECIAL_ATTACK_MP_DRAIN,
            SPECIAL_ATTACK_HP_DRAIN_ALL_HEAL,
            SPECIAL_ATTACK_MP_DRAIN_ALL_HEAL,

            BUFF_MANAGE,
            DEBUFF_MANAGE,
            ADD_BUFF_DEBUFF,
            MOVE_MANAGE,
        }

        public enum ATTACK_TYPE
        {
            HP = 1,
            MP,
            ALL
        }

        public enum HEAL_TYPE
        {
            HP = 1,
            MP,
            ALL
        }

        public enum HEAL_PARAM
        {
            POWER = 1,
            MAGIC
        }

        public enum MOVE_TYPE
        {
            NONE = 0,
            PULL,
            PUSH,
            UP,
            DOWN
        }

        public enum POWER_MANAGE_TYPE
        {
            /// <summary>
            /// With NONE at 0 and the rest implicit, REMAIN_HP is 2, ELVEZO_GAUGE is 4, REMAIN_HP_2
            /// is 17 and ELVEZO_GAUGE2 is 27, so new members belong after SUBLIMATE_POWER to keep
            /// these numbers.
            /// </summary>
            NONE = 0,
            HIT_DECAY,
            REMAIN_HP,
            WEAK_SPECIFIC,
            /// <summary>
            /// ELVEZO_GAUGE and ELVEZO_GAUGE2, and REMAIN_HP and REMAIN_HP_2, are separate
            /// values. The numeric order fixes their identity, not their meaning.
            /// </summary>
            ELVEZO_GAUGE,
            ACTION_TYPE,
            SUBLIM_NUM,
            TOTAL_HEAL,
            BUFF_NUM,
            TOTAL_DMG_NUM,
            DEAD_CHARA_NUM,
            CRITICAL,
            CRITICAL_NUM,
            DEBUFF_NUM,
            ELVEZO_UNUSE,
            CENTER,
            REMAIN_MP,
            REMAIN_HP_2,
            IGNORE_DEBUFF_RESIST,
            IGNORE_ELEMENT_RESIST,
            ELVEZO_NUM,
            TOTAL_DMG_VAL,
            TOTAL_ACTION_NUM,
            POWER_RATIO,
            TARGET_SELECT,
            REMAIN_MP_2,
            USED_HP,
            ELVEZO_GAUGE2,
            SUBLIMATE_POWER,
        }

        /// <summary>
        /// 設定されている効果の中に属性が指定されている効果があるか調べます。
        /// </summary>
        public bool HasSelectElement
        {
            get
            {
                // A null list is treated like an empty one: the loop is skipped and the property
                // returns false.
                if (manageParamList != null)
                {
                    for (int i = 0; i < manageParamList.Count; i++)
                    {
                        // The slots are compared as integers: an entry matches if any of its three
                        // buff slots equals REGIST_SELECT_ELEMENT, SELECT_ELEMENT or
                        // FORCE_SELECT_ELEMENT, or any of its three debuff slots equals
                        // REGIST_SELECT_ELEMENT_DONW, twelve comparisons in all.
                        if (manageParamList[i].buffType1 == (int)BUFF_TYPE.REGIST_SELECT_ELEMENT ||
                            manageParamList[i].buffType2 == (int)BUFF_TYPE.REGIST_SELECT_ELEMENT ||
                            manageParamList[i].buffType3 == (int)BUFF_TYPE.REGIST_SELECT_ELEMENT ||

                            manageParamList[i].buffType1 == (int)BUFF_TYPE.SELECT_ELEMENT ||
                            manageParamList[i].buffType2 == (int)BUFF_TYPE.SELECT_ELEMENT ||
                            manageParamList[i].buffType3 == (int)BUFF_TYPE.SELECT_ELEMENT ||

                            manageParamList[i].buffType1 == (int)BUFF_TYPE.FORCE_SELECT_ELEMENT ||
                            manageParamList[i].buffType2 == (int)BUFF_TYPE.FORCE_SELECT_ELEMENT ||
                            manageParamList[i].buffType3 == (int)BUFF_TYPE.FORCE_SELECT_ELEMENT ||

                            manageParamList[i].debuffType1 == (int)DEBUFF_TYPE.REGIST_SELECT_ELEMENT_DONW ||
                            manageParamList[i].debuffType2 == (int)DEBUFF_TYPE.REGIST_SELECT_ELEMENT_DONW ||
                            manageParamList[i].debuffType3 == (int)DEBUFF_TYPE.REGIST_SELECT_ELEMENT_DONW)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// 攻撃判定が設定されているか調べます。
        /// </summary>
        public bool IsAttackCollision
        {
            get
            {
                // There is no null check here, so manageParamList must be assigned before this is
                // read; an empty list gives false.
                for (int i = 0; i < manageParamList.Count; i++)
                {
                    // The five tests are joined by ||, so for each entry a later test runs only
                    // when the earlier ones return false.
                    if (BattleCommon.IsPhysicalAttackCollision(manageParamList[i].valueType) ||
                        BattleCommon.IsMagicAttackCollision(manageParamList[i].valueType) ||
                        BattleCommon.IsSpecialAttackCollision(manageParamList[i].valueType) ||
                        BattleCommon.IsRatioAttackCollision(manageParamList[i].valueType) ||
                        BattleCommon.IsFixAttackCollision(manageParamList[i].valueType))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// 回復判定が設定されているか調べます。
        /// </summary>
        public bool IsHealCollision
        {
            get
            {
                for (int i = 0; i < manageParamList.Count; i++)
                {
                    // Both flags are passed as false for every entry, so each entry gets the same
                    // test; the list must not be null here either.
                    if (BattleCommon.IsHealCollision(manageParamList[i].valueType, false, false))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// 補助判定が設定されているか調べます。
        /// </summary>
        public bool IsSupportCollision
        {
            get
            {
                for (int i = 0; i < manageParamList.Count; i++)
                {
                    // By short-circuit order, IsBuffHealCollision runs for every entry checked,
                    // and the other two only when it returns false.
                    if (BattleCommon.IsBuffHealCollision(manageParamList[i].valueType) ||
                        BattleCommon.IsDebuffHealCollision(manageParamList[i].valueType) ||
                        BattleCommon.IsOtherCollision(manageParamList[i].valueType))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public CollisionParameter colParam;
        public List<CollisionControlParameter> ctrlParamList;
        /// <summary>
        /// The per-effect entries read by all four properties, none of which changes the list.
        /// </summary>
        public List<CollisionManageParameter> manageParamList;
    }
}
