/*
 * Chooses the characters an enemy's skill lands on, using the global battle character list and the
 * owner stored by Initialize. ChooseTarget maps the skill's target kind to a helper. Player-side
 * kinds go to the attack chooser, and enemy-side kinds go to a dispatcher that uses the skill data
 * to pick a heal, same-side, buff or revival choice. Single-target attacks rank players by their
 * distance from the owner into hate ratios, but PHASE_SHIFT and APPEAL holders take precedence.
 * Result lists start as null and grow through SafeAdd, so some paths return null when nothing
 * qualifies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Elvezo
{
    /// <summary>
    /// スキルのターゲット選択を行うクラス
    /// </summary>
    public class BattleTargetChooser
    {
        /// <summary>
        /// The acting enemy. Distances are measured from it; it is excluded from same-side targets
        /// and becomes the fallback target for buffs.
        /// </summary>
        private BattleCharacter ownerCharacter = null;

        public BattleTargetChooser()
        {
        }

        public void Initialize(BattleCharacter battleCharacter)
        {
            ownerCharacter = battleCharacter;
        }

        /// <summary>
        /// 攻撃のターゲット選択
        /// </summary>
        private List<BattleCharacter> ChooseTarget_Attack(ref EnemyAIParameter enemyAIParameter, ref SkillData skillData, bool isAll)
        {
            // ターゲットリスト
            List<BattleCharacter> targetList = null;

            if (isAll == true)
            {
                // Area attacks hit every living player not under BREAKAWAY or SELF_BREAKAWAY.
                // Range limits and INVISIBLE are not applied in this branch.
                targetList = targetList.SafeAddRange(BattleManager.BattleCharaList.FindAll(delegate (BattleCharacter x)
                {
                    return (x.IsLivePlayer
                        && x.IsBuffAny(new BUFF_TYPE[] { BUFF_TYPE.BREAKAWAY, BUFF_TYPE.SELF_BREAKAWAY }) == false
                        );
                }));
            }
            else
            {
                // Distances are measured from the acting enemy.
                BattleCharacter k_targetCharacter = ownerCharacter;

                List<BattleCharacter> get_character_list = new List<BattleCharacter>(4);
                // 今のターゲットに一番近いキャラクターと距離を取得
                float get_character_length = float.MaxValue;
                int k_counter = 0;

                // Set when the skill strips buffs, so only players who currently hold a buff stay
                // candidates.
                bool is_pre_counter = false;

                List<DEBUFF_TYPE> skillDebuffList = skillData.GetDebuffList();
                if (!OtherExtention.IsNullOrEmpty<DEBUFF_TYPE>(skillDebuffList))
                {
                    if (skillDebuffList.FindIndex(delegate (DEBUFF_TYPE debuff)
                    {
                        return (debuff == DEBUFF_TYPE.BUFF_CLEAR);
                    }) >= 0)
                    {
                        is_pre_counter = true;
                    }
                }

                // 味方を全部検索する
                for (int k = 0; k < BattleManager.BattleCharaList.Count; k++)
                {
                    BattleCharacter k_battleChara = BattleManager.BattleCharaList[k];
                    // 味方のキャラが死んでたら除外
                    if (k_battleChara.IsLivePlayer == false)
                    {
                        continue;
                    }
                    // ステルス状態なら除外
                    if (k_battleChara.IsBuffAny(new BUFF_TYPE[] { BUFF_TYPE.INVISIBLE, BUFF_TYPE.BREAKAWAY, BUFF_TYPE.SELF_BREAKAWAY }) == true)
                    {
                        continue;
                    }
                    if (is_pre_counter == true)
                    {
                        if (k_battleChara.charaParam.GetBuffList().Count <= 0)
                        {
                            continue;
                        }
                    }

                    float k_distance = BattleCommon.GetDistance(k_targetCharacter, k_battleChara);
                    // 生存キャラクターリストに登録
                    if (enemyAIParameter.minRange == 0 && enemyAIParameter.maxRange == 0)
                    {

                    }
                    else // 射程のコマンド距離が設定されていない時はこの条件には入りません
                    {
                        // Range applies only when minRange or maxRange is nonzero, and both bounds
                        // are inclusive. For example, min 2 and max 5 keep distances 2 through 5.
                        if (k_distance < enemyAIParameter.minRange || k_distance > enemyAIParameter.maxRange)
                        {
                            // 射程コマンド距離外のキャラクターならば、ターゲットの候補から除外する
                            continue;
                        }
                    }

                    // Hate ratios are written onto the characters themselves. A new nearest gets
                    // 40, the previous nearest drops to 20, and everyone else gets 20. For
                    // example, distances 5, 3 and 8 in list order end as 20, 40 and 20.
                    if (k_distance < get_character_length)
                    {
                        // 一番近いキャラクターと攻撃対象にする
                        get_character_length = k_distance;

                        // 今のターゲットに一番近いキャラクターなら「近いキャラクター」のヘイト率を上げる、前に登録したキャラクターは「遠いキャラクター」のヘイト率を上げる
                        // ヘイトの優先順位は[40][20][20]です。
                        k_battleChara.HateRatio = 40;            // 近いキャラクター[40]

                        if (get_character_list.IsNullOrEmpty() == false)
                        {
                            // k_counter still points at the previous nearest here, because it is
                            // updated only on the next line.
                            get_character_list[k_counter].HateRatio = 20;    // 登録済みさらに近いキャラクターがいるなら、前に登録したキャラクター[20]
                        }
                        // The new nearest is appended just below, so its index equals the count
                        // before the append.
                        k_counter = get_character_list.Count;
                    }
                    else
                    {
                        k_battleChara.HateRatio = 20;                // 遠いキャラクター[20]
                    }
                    // 生存キャラに登録
                    get_character_list.Add(k_battleChara);
                }

                // 「挑発」フラグ判定
                bool is_appeal = false; // 「挑発」フラグ

                // 「分身」フラグを立てていて、「分身」かどうかの判定
                int k_phaseShiftIndex = get_character_list.FindIndex(delegate(BattleCharacter x)
                    { return x.IsBuff(BUFF_TYPE.PHASE_SHIFT); });
                // The first filtered candidate with PHASE_SHIFT is forced as the target, and
                // APPEAL is checked only when there is none. Both cases skip the hate roll, and
                // only candidates that passed the range and stealth filters are considered.
                if (k_phaseShiftIndex >= 0)
                {
                    targetList = targetList.SafeAdd(get_character_list[k_phaseShiftIndex]);
                    is_appeal = true;
                }
                else
                {
                    // 「挑発」フラグを立てていて、「挑発」かの判定
                    k_phaseShiftIndex = get_character_list.FindIndex(delegate(BattleCharacter x)
                        { return x.IsBuff(BUFF_TYPE.APPEAL); });
                    if (k_phaseShiftIndex >= 0)
                    {
                        targetList = targetList.SafeAdd(get_character_list[k_phaseShiftIndex]);
                        is_appeal = true;
                        // Targeting an APPEAL holder advances that buff's update count.
                        get_character_list[k_phaseShiftIndex].CountUpBuffUpdate(BUFF_TYPE.APPEAL);
                    }
                }

                if (is_appeal == false)
                {
                    // 「分身」「挑発」目標の判定がなければ、「ヘイト率」を参照
                    int k_targetCharacterIndex = BattleCommon.CalcTargetIndexFromHateRatio(ref get_character_list);
                    // A negative index from the hate roll leaves targetList null.
                    if (k_targetCharacterIndex >= 0)
                    {
                        targetList = targetList.SafeAdd(get_character_list[k_targetCharacterIndex]);
                    }
                }
            }

            // This only warns; the null or empty list is still returned to the caller.
            if (targetList.IsNullOrEmpty() == true)
            {
                Debug.LogWarning("not found attack target");
            }

            return targetList;
        }

        /// <summary>
        /// 回復のターゲット選択
        /// </summary>
        private List<BattleCharacter> ChooseTarget_Heal(ref EnemyAIParameter enemyAIParameter, bool isAll)
        {
            // ターゲットリスト
            List<BattleCharacter> targetList = null;

            if (isAll == true)
            {
                // Area heals cover every living, non-separated enemy-side character, including
                // those already at full HP.
                targetList = targetList.SafeAddRange(BattleManager.BattleCharaList.FindAll(delegate (BattleCharacter x)
                {
                    return (x.IsLiveEnemy
                    && x.IsBuffAny(new BUFF_TYPE[] { BUFF_TYPE.BREAKAWAY, BUFF_TYPE.SELF_BREAKAWAY }) == false
                    );
                }));
            }
            else
            {
                // 回復対象
                BattleCharacter k_targetCharacter = null;
                // HP比率検索用
                float k_hpRatio = float.MaxValue;

                // 敵を全部検索する
                for (int l = 0; l < BattleManager.BattleCharaList.Count; l++)
                {
                    BattleCharacter k_battleChara = BattleManager.BattleCharaList[l];
                    // 敵のキャラが死んでたら除外
                    if (k_battleChara.IsLiveEnemy == false)
                    {
                        continue;
                    }

                    // 回復スキルが分断中に効果がないのであれば、回復対象にならない
                    if (k_battleChara.IsBuffAny(new BUFF_TYPE[] { BUFF_TYPE.BREAKAWAY, BUFF_TYPE.SELF_BREAKAWAY }) == true)
                    {
                        continue;
                    }

                    // 現HP
                    if (k_battleChara.charaParam.Hp == k_battleChara.charaParam.MaxHp)
                    {
                        // 現HPが最大であるなら回復対象にならない
                        continue;
                    }

                    // 現HP比率を求める
                    float get_hp_ratio = ((float)k_battleChara.charaParam.Hp / (float)k_battleChara.charaParam.MaxHp);
                    // The lowest Hp to MaxHp ratio wins, and a tie keeps the earlier character.
                    // For example, 50 of 100 (0.5) loses to 30 of 120 (0.25).
                    if (get_hp_ratio < k_hpRatio)
                    {
                        // HPレート最少を更新する
                        k_hpRatio = get_hp_ratio;

                        // HP最少の者を回復対象とする
                        k_targetCharacter = k_battleChara;
                    }
                }
                // When no damaged candidate is found, targetList stays null.
                if (k_targetCharacter != null)
                {
                    targetList = targetList.SafeAdd(k_targetCharacter);
                }
            }

            return targetList;
        }

        /// <summary>
        /// バフのターゲット選択
        /// </summary>
        private List<BattleCharacter> ChooseTarget_Buff(ref EnemyAIParameter enemyAIParameter, List<BUFF_TYPE> buffList, bool isAll)
        {
            // ターゲットリスト
            List<BattleCharacter> targetList = null;

            if (isAll == true)
            {
                // Area buffs reach every living, non-separated enemy-side character, whether or
                // not they already hold the buffs.
                targetList = targetList.SafeAddRange(BattleManager.BattleCharaList.FindAll(delegate (BattleCharacter x)
                {
                    return (x.IsLiveEnemy
                    && x.IsBuffAny(new BUFF_TYPE[] { BUFF_TYPE.BREAKAWAY, BUFF_TYPE.SELF_BREAKAWAY }) == false
                    );
                }));
            }
            else
            {
                // 敵を全部検索する
                for (int l = 0; l < BattleManager.BattleCharaList.Count; l++)
                {
                    BattleCharacter k_battleChara = BattleManager.BattleCharaList[l];
                    // 敵のキャラが死んでたら除外
                    if (k_battleChara.IsLiveEnemy == false)
                    {
                        continue;
                    }

                    // 未バフにし直してもしょうがないので、分断中のキャラは除外。
                    if (k_battleChara.IsBuffAny(new BUFF_TYPE[] { BUFF_TYPE.BREAKAWAY, BUFF_TYPE.SELF_BREAKAWAY }) == true)
                    {
                        continue;
                    }

                    // Counts how many of the skill's buffs this character already has; only
                    // characters missing at least one stay candidates. For example, two buffs with
                    // one already present gives 1 of 2, so the character qualifies.
                    int k_counter = 0;
                    // バフに未当てBUFF_TYPEがないかを探す
                    for (int i = 0; i < buffList.Count; ++i)
                    {
                        if (k_battleChara.IsBuff(buffList[i]) == true)
                        {
                            ++k_counter;
                        }
                    }
                    if (k_counter == buffList.Count)
                    {
                        // 全てのバフが入ってるのでダメー
                        continue;
                    }
                    targetList = targetList.SafeAdd(k_battleChara);
                }

                if (targetList.IsNullOrEmpty() == false)
                {
                    // One candidate is drawn at random and the list is trimmed to that character,
                    // so a single target is returned.
                    BattleCharacter target = Common.RandomFromList(targetList);
                    targetList.RemoveAll(delegate (BattleCharacter x)
                    {
                        return (x != target);
                    });
                }
                else
                {
                    Debug.LogWarning("not found buff target");
                    // When there is no candidate, the owner itself becomes the target instead of
                    // the method returning nothing.
                    targetList = targetList.SafeAdd(ownerCharacter);
                }
            }
            return targetList;
        }

        /// <summary>
        /// 同族のターゲット選択
        /// </summary>
        private List<BattleCharacter> ChooseTarget_FriendlyFire(ref EnemyAIParameter enemyAIParameter, bool isAll)
        {
            // ターゲットリスト
            List<BattleCharacter> targetList = null;

            if (isAll == true)
            {
                // The owner is excluded from same-side targets in both branches.
                targetList = targetList.SafeAddRange(BattleManager.BattleCharaList.FindAll(delegate (BattleCharacter x)
                {
                    // 自分はターゲットにならない
                    return (x != ownerCharacter
                    && x.IsLiveEnemy
                    && x.IsBuffAny(new BUFF_TYPE[] { BUFF_TYPE.BREAKAWAY, BUFF_TYPE.SELF_BREAKAWAY }) == false
                    );
                }));
            }
            else
            {
                // 敵を全部検索する
                for (int l = 0; l < BattleManager.BattleCharaList.Count; l++)
                {
                    BattleCharacter k_battleChara = BattleManager.BattleCharaList[l];
                    // 自分自身は味方にならない
                    if (k_battleChara == ownerCharacter)
                    {
                        continue;
                    }
                    // 敵のキャラが死んでたら除外
                    if (k_battleChara.IsLiveEnemy == false)
                    {
                        continue;
                    }
                    // 味方同士の効果なので、分断中のキャラはバフ対象にならない
                    if (k_battleChara.IsBuffAny(new BUFF_TYPE[] { BUFF_TYPE.BREAKAWAY, BUFF_TYPE.SELF_BREAKAWAY }) == true)
                    {
                        continue;
                    }

                    targetList = targetList.SafeAdd(k_battleChara);
                }

                // If no other living, non-separated ally exists, targetList stays null.
                if (targetList.IsNullOrEmpty() == false)
                {
                    BattleCharacter target = Common.RandomFromList(targetList);
                    targetList.RemoveAll(delegate (BattleCharacter x)
                    {
                        return (x != target);
                    });
                }
            }
            return targetList;
        }

        /// <summary>
        /// 味方のターゲット選択
        /// </summary>
        private List<BattleCharacter> ChooseTarget_Friend(ref EnemyAIParameter enemyAIParameter, bool isAll)
        {
            SkillData k_skillData;
            // Returns null when the skill data cannot be loaded.
            if (ParameterManager.GetSkillData(enemyAIParameter.skillId, out k_skillData) == false)
            {
                Debug.LogWarning("スキルデータの取得に失敗しました skillId:" + enemyAIParameter.skillId);
                return null;
            }

            List<DEBUFF_TYPE> SkillDebuffList = k_skillData.GetDebuffList();
            List<BUFF_TYPE> SkillBuffList = k_skillData.GetBuffList();
            // The order of these checks decides the helper. Heal comes first, then any debuff
            // (sent to other allies through the same-side chooser), then buffs. Anything else
            // falls back to the same-side chooser.
            if (k_skillData.IsHealSkill == true)
            {
                return ChooseTarget_Heal(ref enemyAIParameter, isAll);
            }
            else if (!OtherExtention.IsNullOrEmpty<DEBUFF_TYPE>(SkillDebuffList))
            {
                return ChooseTarget_FriendlyFire(ref enemyAIParameter, isAll);
            }
            else if (!OtherExtention.IsNullOrEmpty<BUFF_TYPE>(SkillBuffList))
            {
                return ChooseTarget_Buff(ref enemyAIParameter, SkillBuffList, isAll);
            }
            return ChooseTarget_FriendlyFire(ref enemyAIParameter, isAll);
        }

        /// <summary>
        /// 死んだ味方のターゲット選択
        /// </summary>
        private List<BattleCharacter> ChooseTarget_DeadFriend(ref EnemyAIParameter enemyAIParameter, bool isAll)
        {
            // Fallen enemy-side characters are candidates whatever their separation state. A
            // single-target call picks one of them uniformly at random.
            List<BattleCharacter> deadEnemyList = new List<BattleCharacter>(4);
            for (int k = 0; k < BattleManager.BattleCharaList.Count; k++)
            {
                BattleCharacter k_battleChara = BattleManager.BattleCharaList[k];
                // 味方のキャラが死んでたら復活対象に
                if (k_battleChara.IsDeadEnemy == false)
                {
                    continue;
                }

                // 死んでたら候補になるので味方同士のバフじゃなくても分断は考慮しない。

                deadEnemyList.Add(k_battleChara);
            }

            // ターゲットリスト
            List<BattleCharacter> targetList = null;

            if (deadEnemyList.Count != 0)
            {
                if (isAll == true)
                {
                    targetList = targetList.SafeAddRange(deadEnemyList);
                }
                else
                {
                    int randamIndex = UnityEngine.Random.Range(0, deadEnemyList.Count);
                    targetList = targetList.SafeAdd(deadEnemyList[randamIndex]);
                }
            }

            if (targetList.IsNullOrEmpty() == true)
            {
                Debug.LogWarning("not found dead friend target");
            }

            return targetList;
        }

        /// <summary>
        /// Returns the target list for the given skill. Depending on the path, the list may be null
        /// or empty.
        /// </summary>
        public List<BattleCharacter> ChooseTarget(ref SkillData skill, ref EnemyAIParameter enemyAIParameter)
        {
            SkillData.TARGET k_skillTarget = (SkillData.TARGET)skill.target;
            switch (k_skillTarget)
            {
                case SkillData.TARGET.PLAYER:
                    {
                        return ChooseTarget_Attack(ref enemyAIParameter, ref skill, isAll: false);
                    }
                case SkillData.TARGET.PLAYER_ALL:
                    {
                        return ChooseTarget_Attack(ref enemyAIParameter, ref skill, isAll: true);
                    }
                case SkillData.TARGET.ENEMY:
                    {
                        return ChooseTarget_Friend(ref enemyAIParameter, isAll: false);
                    }
                case SkillData.TARGET.ENEMY_ALL:
                    {
                        return ChooseTarget_Friend(ref enemyAIParameter, isAll: true);
                    }
                case SkillData.TARGET.SELF:
                    {
                        List<BattleCharacter> ownerCharacterList = new List<BattleCharacter>();
                        ownerCharacterList.Add(ownerCharacter);
                        return ownerCharacterList;
                    }
                // The owner comes first, followed by the single attack target chosen the same way
                // as for PLAYER.
                case SkillData.TARGET.SELF_AND_RIVAL:
                    {
                        // ターゲットリスト
                        List<BattleCharacter> targetList = null;

                        targetList = targetList.SafeAdd(ownerCharacter);
                        targetList = targetList.SafeAddRange(ChooseTarget_Attack(ref enemyAIParameter, ref skill, false));

                        return targetList;
                    }
                case SkillData.TARGET.SELF_AND_RIVAL_ALL:
                    {
                        // ターゲットリスト
                        List<BattleCharacter> targetList = null;

                        targetList = targetList.SafeAdd(ownerCharacter);
                        targetList = targetList.SafeAddRange(ChooseTarget_Attack(ref enemyAIParameter, ref skill, true));

                        return targetList;
                    }
                // These kinds and any unrecognised target code return null.
                case SkillData.TARGET.FRIEND:
                case SkillData.TARGET.FRIEND_ALL:
                default:
                    {
                        return null;
                    }
            }
        }
    }
}
