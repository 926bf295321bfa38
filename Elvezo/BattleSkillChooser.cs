/*
 * Picks the next skill an enemy uses from its AI parameter rows, which Initialize loads from the
 * owner's AIid before anything else runs. ChooseSkill tries three sources in a fixed order. First
 * it takes queued rows from the stack. Next it takes a chained follow-up named by nextUseSkillId.
 * Last it scans the filtered rows: the first eligible one-shot row wins outright, and otherwise a
 * row is drawn by its useRate weight. Each pick made through the private SetNextSkill bumps
 * actionCount, becomes the current pick, arms its follow-up and is appended to a bounded history.
 * The useActiveTime and useInterval filters read that count and that history.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Elvezo
{
    /// <summary>
    /// 敵の思考パターンを使用してスキルを選択するクラス
    /// </summary>
    public class BattleSkillChooser
    {
        /// <summary>
        /// Caps the history window and sizes the lists. A useInterval above 16 acts like 16,
        /// because older picks have already been dropped from the history.
        /// </summary>
        private const int maxHistory = 16;
        private BattleCharacter ownerCharacter = null;
        /// <summary>
        /// Counts picks recorded through SetNextSkill, including final-attack lookups. Rows taken
        /// from the stack do not increase it.
        /// </summary>
        private uint actionCount = 0;

        /// <summary>
        /// Holds one AI row with its table index. Because it is a class, the list, the history and
        /// the stack share the same instances, so setting disable on one is seen everywhere.
        /// </summary>
        private class SkillParameter
        {
            public int listID;
            public EnemyAIParameter enemyAIParameter;
            public bool disable;
        }

        /// <summary>
        /// Holds every AI row in table order, so listID equals the row's index here.
        /// </summary>
        List<SkillParameter> enemySkillParameterList = new List<SkillParameter>(maxHistory);
        /// <summary>
        /// Holds the most recent picks, oldest first. SetNextSkill evicts index 0 once 16 entries
        /// are held.
        /// </summary>
        List<SkillParameter> enemySkillParameterHistory = new List<SkillParameter>(maxHistory);
        /// <summary>
        /// Queue of forced picks, filled by StackRandomNextSkills and the public SetNextSkill(int).
        /// ChooseSkill takes one entry per call from the front, before any other rule.
        /// </summary>
        List<SkillParameter> enemySkillParameterStack = new List<SkillParameter>(4);
        /// <summary>
        /// Current pick. It starts as a placeholder whose listID of -1 matches no list entry.
        /// </summary>
        SkillParameter useEnemySkillParameter;

        /// <summary>
        /// Skill id forced on the next ChooseSkill call. A value of 0 or below means there is no
        /// chained follow-up.
        /// </summary>
        int nextUseSkillId = 0;

        public BattleSkillChooser()
        {
        }

        /// <summary>
        /// Clears the list, the history and the stack, then rebuilds the rows for this character.
        /// ChooseSkill reads ownerCharacter, so this has to run first.
        /// </summary>
        public void Initialize(BattleCharacter battleCharacter)
        {
            ownerCharacter = battleCharacter;

            enemySkillParameterList.Clear();
            enemySkillParameterHistory.Clear();
            enemySkillParameterStack.Clear();

            // The current pick becomes a placeholder with skill id 0 and no follow-up until the
            // first real pick replaces it.
            useEnemySkillParameter = new SkillParameter();
            useEnemySkillParameter.listID = -1;
            useEnemySkillParameter.enemyAIParameter.nextUseSkillId = 0;
            useEnemySkillParameter.enemyAIParameter.skillId = 0;

            nextUseSkillId = 0;

            List<EnemyAIParameter> enemyAIParameters = new List<EnemyAIParameter>(maxHistory);
            // If the lookup fails, the row list stays empty. ChooseSkill then finds no candidate
            // and returns false, and the stacking methods have nothing to queue.
            if (ParameterManager.GetEnemyAiParameter(battleCharacter.charaParam.playerParams.AIid, out enemyAIParameters) == false)
            {
                Debug.LogWarning("設定されているAIidが見つかりませんでした。:" + battleCharacter.charaParam.playerParams.name + " AIId:" + battleCharacter.charaParam.playerParams.AIid);
                return;
            }

            // listID keeps the table position, so the interval check can tell rows apart even when
            // two rows share a skillId.
            for (int k = 0; k < enemyAIParameters.Count; k++)
            {
                SkillParameter k_param = new SkillParameter();
                k_param.listID = k;
                k_param.enemyAIParameter = enemyAIParameters[k];
                k_param.disable = false;
                enemySkillParameterList.Add(k_param);
            }
        }

        /// <summary>
        /// 次スキルをリセットする
        /// </summary>
        public void ResetNextSkill()
        {
            // Clears only the chained follow-up; the stack and the history are kept.
            nextUseSkillId = 0;
        }

        /// <summary>
        /// 次スキル情報をセット
        /// </summary>
        private void SetNextSkill(ref SkillParameter skillParameter)
        {
            // Records a pick. It bumps actionCount, makes the row current and arms the row's
            // nextUseSkillId as the next forced skill, where 0 ends any chain. It then appends the
            // row to the history.
            ++actionCount;
            useEnemySkillParameter = skillParameter;
            nextUseSkillId = skillParameter.enemyAIParameter.nextUseSkillId;
            // Once 16 entries are held, index 0 is removed before the new row is added, so the
            // count stays at 16.
            if (maxHistory <= enemySkillParameterHistory.Count)
            {
                enemySkillParameterHistory.RemoveAt(0);
            }
            enemySkillParameterHistory.Add(useEnemySkillParameter);
        }

        /// <summary>
        /// スキルをが使用可能状況かをチェックする
        /// </summary>
        private bool IsUseSkill(ref SkillData skillData)
        {
            // 召喚するキャラの識別IDがある場合
            List<int> SummonCharaIdList = skillData.GetSummonCharaIdList();
            // A summon skill is usable only when every summoned id already has a fallen enemy-side
            // character in the battle list. A single id without one rejects the skill. Skills with
            // no summon ids pass.
            if (!OtherExtention.IsNullOrEmpty<int>(SummonCharaIdList))
            {
                // 召喚するキャラの識別ID毎に
                for (int d = 0; d < SummonCharaIdList.Count; d++)
                {
                    int SummonCharaId = SummonCharaIdList[d];
                    // 対象キャラが存在し、かつ倒れている。
                    if (BattleManager.BattleCharaList.FindIndex(delegate (BattleCharacter x)
                    {
                        return (x.charaParam.CharaId == SummonCharaId && x.IsDeadEnemy);
                    }) < 0)
                    {
                        // 使用出来ない
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// スキル選択
        /// </summary>
        public bool ChooseSkill(BattleCharacter ownerChara, ref EnemyAIParameter enemyAIParameter)
        {
            // Stacked rows come first and skip every filter. They are not passed to SetNextSkill,
            // so history, actionCount and the chain stay as they were.
            if (enemySkillParameterStack.Count > 0)
            {
                SkillParameter e = enemySkillParameterStack[0];
                enemyAIParameter = e.enemyAIParameter;
                enemySkillParameterStack.RemoveAt(0);

                return true;
            }

            // A chained follow-up takes the first row with that skillId, also without any filter.
            // That row's own nextUseSkillId then becomes the next link in the chain.
            if (nextUseSkillId > 0)
            {
                for (int k = 0; k < enemySkillParameterList.Count; k++)
                {
                    if (enemySkillParameterList[k].enemyAIParameter.skillId == nextUseSkillId)
                    {
                        SkillParameter k_param = enemySkillParameterList[k];
                        SetNextSkill(ref k_param);
                        enemyAIParameter = k_param.enemyAIParameter;
                        return true;
                    }
                }

                // nextUseSkillId stays set after this warning. Later calls repeat the search until
                // ResetNextSkill runs or another recorded pick replaces the id.
                Debug.LogWarning("設定されているNextSkillIdが見つかりませんでした。SkillId:" + nextUseSkillId);
            }

            CharacterParameter playerParam = ownerCharacter.charaParam;


            int hpMax = playerParam.MaxHp;
            // A max HP of 0 would make the ratio divide by zero, so 100 is used instead.
            if (hpMax == 0)
            {
                hpMax = 100;
                Debug.LogWarning("maxHp is 0:" + playerParam.playerParams.name);
            }
            // This is a percentage. For example, 30 of 120 HP gives 25, which must lie within the
            // row's minHpRate and maxHpRate, both bounds included.
            float hpRatio = ((float)playerParam.Hp / (float)hpMax) * 100f;

            // Collects rows that pass every filter and are not one-shot; k_weight is the sum of
            // their useRate values.
            List<SkillParameter> get_param_list = new List<SkillParameter>(maxHistory);
            int k_weight = 0;

            for (int k = 0; k < enemySkillParameterList.Count; k++)
            {
                // 無効状態なら無視
                if (enemySkillParameterList[k].disable == true)
                {
                    continue;
                }

                // スキルが取得出来ないなら無視
                SkillData k_skillData;
                // Rows whose skill data cannot be loaded, or which fail the co-op enemy check, are
                // skipped.
                if (ParameterManager.GetSkillData(enemySkillParameterList[k].enemyAIParameter.skillId, out k_skillData) == false)
                {
                    continue;
                }
                if (BattleCommon.CheckCoopSkillEnemyEnable(ref k_skillData) == false)
                {
                    continue;
                }
                // 最終行動なら無視
                if (enemySkillParameterList[k].enemyAIParameter.isFinalAttack == true)
                {
                    // Final-attack rows are reserved for GetFinalAttackSkill.
                    continue;
                }
                // 有効フラグを持ってて無効なら無視
                if (OtherExtention.IsNullOrEmpty(enemySkillParameterList[k].enemyAIParameter.enableFlagId) == false)
                {
                    // A row gated by an enable flag needs that main event flag set. A row with a
                    // disable flag needs that flag clear.
                    int eventFlagIndex = EventManager.GetEventFlagIndex(enemySkillParameterList[k].enemyAIParameter.enableFlagId);
                    if (EventManager.GetEventFlag(eventFlagIndex, EVENT_FLAG_INDEX.MAIN_EVENT) == false)
                    {
                        continue;
                    }
                }
                // 無効フラグを持ってて有効なら無視
                if (OtherExtention.IsNullOrEmpty(enemySkillParameterList[k].enemyAIParameter.disableFlagId) == false)
                {
                    int eventFlagIndex = EventManager.GetEventFlagIndex(enemySkillParameterList[k].enemyAIParameter.disableFlagId);
                    if (EventManager.GetEventFlag(eventFlagIndex, EVENT_FLAG_INDEX.MAIN_EVENT) == true)
                    {
                        continue;
                    }
                }
                // 無効にするバフを持ってて、ownerCharacterがそのバフを持ってるなら無視
                if (enemySkillParameterList[k].enemyAIParameter.antiBuffType != 0 && playerParam.IsBuff((BUFF_TYPE)enemySkillParameterList[k].enemyAIParameter.antiBuffType) == true)
                {
                    // antiBuffType blocks the row while the owner holds that buff, and buffType
                    // requires the owner to hold it. A value of 0 means the condition is not used.
                    continue;
                }
                // バフを持ってて、ownerCharacterがそのバフを持ってないなら無視
                if (enemySkillParameterList[k].enemyAIParameter.buffType != 0 && playerParam.IsBuff((BUFF_TYPE)enemySkillParameterList[k].enemyAIParameter.buffType) == false)
                {
                    continue;
                }

                // 回復スキルを覚えているならば、如何に条件を満たしていようと、敵味方とも回復の必要がない場合は使用しない
                if (k_skillData.IsHealSkill == true)
                {
                    // A heal skill needs at least one living, non-separated enemy-side character
                    // below max HP.
                    if (UsableHealSkill() == false)
                    {
                        continue;
                    }
                }
                // 味方バフデバフ条件の確認
                if (UsableBuffDebuffSkill(ref k_skillData) == false)
                {
                    // Both helpers must pass. Each buff or debuff the skill applies needs someone
                    // who lacks it, and clear-type effects need something to clear.
                    continue;
                }
                // 味方バフデバフ回復条件の確認
                if (UsableBuffDebuffHealSkill(ref k_skillData) == false)
                {
                    continue;
                }
                // HPが条件外なら無視
                if (!(enemySkillParameterList[k].enemyAIParameter.minHpRate <= hpRatio && enemySkillParameterList[k].enemyAIParameter.maxHpRate >= hpRatio))
                {
                    continue;
                }
                // コマンド発動時間が使用時間内でないなら無視
                if (actionCount < enemySkillParameterList[k].enemyAIParameter.useActiveTime)
                {
                    // For example, with useActiveTime 3 the row stays locked until three picks
                    // have been recorded, so it can first be chosen on the fourth.
                    continue;
                }
                // 同じスキルを再度選択できないインターバル数が設定されている時、過去のスキル選択リストを見て、スキルが選択できるかどうかを調べます。
                int k_useInterval = enemySkillParameterList[k].enemyAIParameter.useInterval;
                // Only the last useInterval history entries are compared by listID. For example,
                // 10 entries with an interval of 3 scans indices 7 to 9, and a shorter history is
                // scanned from 0.
                if (k_useInterval != 0)
                {
                    // エネミーのスキル選択数
                    int k_enemySkillParameterHistoryCount = enemySkillParameterHistory.Count;
                    // 差分を取得
                    int k_historyCount = k_enemySkillParameterHistoryCount - k_useInterval;
                    // マイナスの時は 0 へ
                    if (k_historyCount < 0)
                    {
                        k_historyCount = 0;
                    }
                    // 過去のスキル選択リストに含まれていれば true
                    bool false_use_skill = false;
                    // コマンド識別ID
                    int k_listID = enemySkillParameterList[k].listID;
                    // 対象コマンド ID が過去の選択リストに存在するかどうかのチェック
                    for (int l = k_historyCount; l < k_enemySkillParameterHistoryCount; l++)
                    {
                        if (enemySkillParameterHistory[l].listID == k_listID)
                        {
                            // 選択できない
                            false_use_skill = true;
                            break;
                        }
                    }
                    // 使用できない
                    if (false_use_skill == true)
                    {
                        continue;
                    }
                }

                // 使用できるスキルかをチェックする
                if (IsUseSkill(ref k_skillData) == false)
                {
                    continue;
                }
                // The first eligible one-shot row in list order is used at once, without the
                // weighted draw. Because k_param refers to the list's own object, the disable flag
                // persists.
                if (enemySkillParameterList[k].enemyAIParameter.onceAttack == true)
                {
                    SkillParameter k_param = enemySkillParameterList[k];
                    SetNextSkill(ref k_param);
                    enemyAIParameter = k_param.enemyAIParameter;
                    k_param.disable = true;
                    return true;
                }
                // A row with a useRate of 0 adds no weight, so the draw below can never select it.
                k_weight += (int)enemySkillParameterList[k].enemyAIParameter.useRate;
                get_param_list.Add(enemySkillParameterList[k]);
            }
            // Unity's integer Random.Range excludes the upper bound. For example, rates 10 and 30
            // give a draw of 0 to 39: 0 to 9 picks the first row and 10 to 39 the second. With no
            // weight the draw is 0, nothing matches, and the method returns false.
            int k_useRange = UnityEngine.Random.Range(0, k_weight);
            int k_smallWeight = 0;
            for (int l = 0; l < get_param_list.Count; l++)
            {
                k_smallWeight += (int)get_param_list[l].enemyAIParameter.useRate;
                if (k_useRange < k_smallWeight)
                {
                    // HPが条件内であり、使用できるスキルならば、使用するスキルを決定
                    SkillParameter l_param = get_param_list[l];
                    SetNextSkill(ref l_param);
                    enemyAIParameter = l_param.enemyAIParameter;
                    return true;
                }
            }

            // Reached when no row passed the filters or every passing row had zero weight;
            // enemyAIParameter is left untouched.
            return false;
        }

        /// <summary>
        /// 最終行動スキルID取得
        /// </summary>
        public int GetFinalAttackSkill()
        {
            // Visits rows flagged isFinalAttack in list order. It returns the skillId of the first
            // row whose event flags allow it, or 0 if none does.
            for (int i = 0; i < enemySkillParameterList.Count; i++)
            {
                if (enemySkillParameterList[i].enemyAIParameter.isFinalAttack == true)
                {
                    SkillParameter i_param = enemySkillParameterList[i];
                    // SetNextSkill runs before the flag checks. Every final-attack row visited is
                    // recorded in history and counted in actionCount, including rows the checks
                    // below then skip.
                    SetNextSkill(ref i_param);

                    // 有効フラグを持ってて無効なら無視
                    if (OtherExtention.IsNullOrEmpty(enemySkillParameterList[i].enemyAIParameter.enableFlagId) == false)
                    {
                        int iEventFlagIndex = EventManager.GetEventFlagIndex(enemySkillParameterList[i].enemyAIParameter.enableFlagId);
                        if (EventManager.GetEventFlag(iEventFlagIndex, EVENT_FLAG_INDEX.MAIN_EVENT) == false)
                        {
                            continue;
                        }
                    }
                    // 無効フラグを持ってて有効なら無視
                    if (OtherExtention.IsNullOrEmpty(enemySkillParameterList[i].enemyAIParameter.disableFlagId) == false)
                    {
                        int iEventFlagIndex = EventManager.GetEventFlagIndex(enemySkillParameterList[i].enemyAIParameter.disableFlagId);
                        if (EventManager.GetEventFlag(iEventFlagIndex, EVENT_FLAG_INDEX.MAIN_EVENT) == true)
                        {
                            continue;
                        }
                    }
                    // useEnemySkillParameter was just set to this row, so this returns the row's
                    // own skillId.
                    return useEnemySkillParameter.enemyAIParameter.skillId;
                }
            }
            return 0;
        }

        /// <summary>
        /// Indexからスキルパラメータを取得
        /// </summary>
        private bool GetSkillParameter(int index, ref SkillParameter skillParameter)
        {
            // On an index outside the list, this warns, leaves skillParameter unchanged and
            // returns false.
            int listCount = enemySkillParameterList.Count;
            if (index < 0 || listCount <= index)
            {
                Debug.LogWarning("BattleSkillChooser::GetSkillParameter out of range. index = " + index);
                return false;
            }

            skillParameter = enemySkillParameterList[index];
            return true;
        }

        /// <summary>
        /// スキルパラメータをスタックに積む
        /// </summary>
        private void StackNextSkillParameter(ref SkillParameter skillParameter)
        {
            // Rows are appended at the end, and ChooseSkill reads from the front, so queued rows
            // come out in the order they were pushed.
            enemySkillParameterStack.Add(skillParameter);
        }

        /// <summary>
        /// スキルスタック情報をクリア
        /// </summary>
        public void ClearNextSkillParameter()
        {
            // Drops only the queued rows; the history and the chained follow-up are kept.
            enemySkillParameterStack.Clear();
        }

        /// <summary>
        /// 次のスキルを強制実行
        /// </summary>
        public void StackRandomNextSkills(int count)
        {
            // Each pass queues a uniformly random row, and repeats are possible. With an empty
            // list, Random.Range(0, 0) gives 0, the bounds check fails and nothing is queued.
            for (int k = 0; k < count; ++k)
            {
                int k_index = UnityEngine.Random.Range(0, enemySkillParameterList.Count);

                // When the lookup succeeds, this placeholder is replaced by the list's own object.
                SkillParameter k_skillParameter = new SkillParameter();
                if (GetSkillParameter(k_index, ref k_skillParameter) == true)
                {
                    StackNextSkillParameter(ref k_skillParameter);
                }
            }
        }

        /// <summary>
        /// 特定スキルを次のスキルにする。
        /// </summary>
        public bool SetNextSkill(int battleSkillId)
        {
            // Unlike the private overload, this only queues the first row with the given skillId.
            // It leaves history, actionCount and the chain alone, and returns false when no row
            // has that id.
            for (int k = 0; k < enemySkillParameterList.Count; k++)
            {
                if (enemySkillParameterList[k].enemyAIParameter.skillId == battleSkillId)
                {
                    enemySkillParameterStack.Add(enemySkillParameterList[k]);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// スキルを持っていますか
        /// </summary>
        public bool HasSkill(int skillId)
        {
            // Matches any row with the id, including final-attack and disabled rows.
            if (enemySkillParameterList.FindIndex(delegate (SkillParameter x) { return (x.enemyAIParameter.skillId == skillId); }) >= 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns true as soon as one living enemy-side character that is not under BREAKAWAY or
        /// SELF_BREAKAWAY has Hp different from MaxHp.
        /// </summary>
        private bool UsableHealSkill()
        {
            // 味方の中にHPが最大でないキャラがいるか
            for (int k = 0; k < BattleManager.BattleCharaList.Count; k++)
            {
                BattleCharacter k_battleCharacter = BattleManager.BattleCharaList[k];
                // 死んでるか、もしくは分断されてると回復対象外
                if (k_battleCharacter.IsLiveEnemy == true
                    && k_battleCharacter.IsBuffAny(new BUFF_TYPE[] { BUFF_TYPE.BREAKAWAY, BUFF_TYPE.SELF_BREAKAWAY }) == false)
                {
                    // HP最大？
                    if (k_battleCharacter.charaParam.Hp != k_battleCharacter.charaParam.MaxHp)
                    {
                        return true;
                    }
                }
            }
            // HP最大のキャラしかいない
            return false;
        }
        /// <summary>
        /// 味方に未バフのキャラクターがいるか、敵に未デバフがいるかを返す
        /// </summary>
        private bool UsableBuffDebuffSkill(ref SkillData skillData)
        {
            // Each buff the skill grants needs a living enemy-side character who still lacks it.
            // Each debuff needs a living player-side character who still lacks it. A single buff
            // or debuff with no such character rejects the whole skill.
            List<BUFF_TYPE> SkillBuffList = skillData.GetBuffList();
            if (!OtherExtention.IsNullOrEmpty<BUFF_TYPE>(SkillBuffList))
            {
                for (int i = 0; i < SkillBuffList.Count; ++i)
                {
                    BUFF_TYPE buffType = SkillBuffList[i];
                    if (BattleManager.BattleCharaList.FindIndex(delegate (BattleCharacter x)
                    {
                        return (x.IsLiveEnemy && x.IsBuff(buffType) == false);
                    }) < 0)
                    {
                        return false;
                    }
                }
            }
            List<DEBUFF_TYPE> SkillDebuffList = skillData.GetDebuffList();
            if (!OtherExtention.IsNullOrEmpty<DEBUFF_TYPE>(SkillDebuffList))
            {
                for (int i = 0; i < SkillDebuffList.Count; ++i)
                {
                    DEBUFF_TYPE debuffType = SkillDebuffList[i];
                    if (BattleManager.BattleCharaList.FindIndex(delegate (BattleCharacter x)
                    {
                        return (x.IsLivePlayer && x.IsDebuff(debuffType) == false);
                    }) < 0)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// 味方に自己回復にはならないデバフスキル→味方にデバフ中のキャラクターがいるか
        /// 敵にバフ中のキャラクターがいるか
        /// </summary>
        public bool UsableBuffDebuffHealSkill(ref SkillData skillData)
        {
            // Only the clear-type entries are checked; every other buff and debuff type passes
            // through the switches without effect.
            List<BUFF_TYPE> SkillBuffList = skillData.GetBuffList();
            if (!OtherExtention.IsNullOrEmpty<BUFF_TYPE>(SkillBuffList))
            {
                for (int i = 0; i < SkillBuffList.Count; ++i)
                {
                    BUFF_TYPE buffType = SkillBuffList[i];
                    switch (buffType)
                    {
                        // DEBUFF_CLEAR needs at least one living enemy who carries a debuff.
                        case BUFF_TYPE.DEBUFF_CLEAR:
                            if (BattleManager.BattleCharaList.FindIndex(delegate (BattleCharacter x)
                            {
                                return (x.IsLiveEnemy && x.charaParam.GetDebuffList().Count > 0);
                            }) < 0)
                            {
                                return false;
                            }
                            break;
                    }
                }
            }
            List<DEBUFF_TYPE> SkillDebuffList = skillData.GetDebuffList();
            if (!OtherExtention.IsNullOrEmpty<DEBUFF_TYPE>(SkillDebuffList))
            {
                for (int i = 0; i < SkillDebuffList.Count; ++i)
                {
                    DEBUFF_TYPE debuffType = SkillDebuffList[i];
                    switch (debuffType)
                    {
                        // BUFF_CLEAR needs a living player-side character who holds at least one
                        // buff to strip.
                        case DEBUFF_TYPE.BUFF_CLEAR:
                            if (BattleManager.BattleCharaList.FindIndex(delegate (BattleCharacter x)
                            {
                                return (x.IsLivePlayer && x.charaParam.GetBuffList().Count > 0);
                            }) < 0)
                            {
                                return false;
                            }
                            break;
                    }
                }
            }
            return true;
        }
    }
}
