/*
 * Drives the battle command menu for the character whose turn it is: it maps player indices to
 * character ids, shows that character's name, relabels the skill command when a usable cooperative
 * skill exists and greys the skill and item commands when they cannot be used. Update reruns
 * CheckCommandEnable every frame while nowPlayerIndex names a character. Command indices from
 * callers count only entries flagged enable, so those flags decide both what the open and close
 * coroutine shows and how an index maps to a command. Left and right name cursors appear while
 * more than one registered character is active and play a push animation when pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Elvezo
{
    public class UiBattlePlayerCommand : UiBaseMonoBehaviour
    {
        //
        // Struct
        //
        struct PlayerInfo
        {
            /// <summary>
            /// Links a player slot index to the character id that BattleManager knows it by.
            /// </summary>
            public int playerIndex;
            public int charaId;

            public PlayerInfo(int playerIndex, int charaId)
            {
                this.playerIndex = playerIndex;
                this.charaId = charaId;
            }
        }

        /// <summary>
        /// Inspector-configured menu entry; enable decides whether the entry is shown and whether
        /// it counts in caller-facing command indices. Being a struct in a List, only the objects
        /// it references can be changed through the list indexer.
        /// </summary>
        [System.Serializable]
        struct BattleCommand
        {
            public BATTLE_COMMAND_TYPE commandType;
            public GameObject gameObject;
            public GameObject goActiveCursor;
            public Text text;
            public bool enable;
        }

        //
        // Publics
        //
        public int CharaCount { get { return playerInfoList.Count; } }
        /// <summary>
        /// Counts registered entries whose battle character exists and is active;
        /// UpdateLrCursorActive uses it to show or hide the name cursors.
        /// </summary>
        int ActiveCharaCount { get { return playerInfoList.Count(x => IsActive(x.playerIndex)); } }
        public int EnableBattleCommandCount
        {
            get
            {
                // The guard returns 0 for an empty list before counting enabled entries.
                if (battleCommandList.IsNullOrEmpty())
                {
                    return 0;
                }

                return battleCommandList.Count(x => x.enable);
            }
        }

        //
        // Const
        //
        const string MSG_ID_SKILL = "BTL02";
        /// <summary>
        /// MSG_ID_SKILL and this id choose the skill command's label; this one is used when the
        /// character has a usable cooperative skill.
        /// </summary>
        const string MSG_ID_COOP = "BTL04";
        const string ANIM_OPEN = "ui_btl_0002_01_01";
        const string ANIM_CLOSE = "ui_btl_0002_01_02";
        /// <summary>
        /// Cursor states: the start state plays once and then hands over to the loop, deactivate
        /// plays before the cursors are hidden, and select start is the push feedback that returns
        /// to the loop.
        /// </summary>
        const string ANIM_LR_CSR_ACTIVE_START = "ui_btl_0002_csrLR_01";
        const string ANIM_LR_CSR_ACTIVE_LOOP = "ui_btl_0002_csrLR_04";
        const string ANIM_LR_CSR_DEACTIVE = "ui_btl_0002_csrLR_02";
        const string ANIM_LR_CSR_SELECT_START = "ui_btl_0002_csrLR_03";

        //
        // Inspectors
        //
        [SerializeField] private List<BattleCommand> battleCommandList;
        [SerializeField] private Text textName;
        [SerializeField] private GameObject goNameLeftCursor;
        [SerializeField] private Animator animNameLeftCursor;
        [SerializeField] private GameObject goNameRightCursor;
        [SerializeField] private Animator animNameRightCursor;

        //
        // Privates
        //
        List<PlayerInfo> playerInfoList = new List<PlayerInfo>();
        /// <summary>
        /// -1 when no character is shown; CheckCommandEnable then does nothing, and both hide paths
        /// reset it to -1.
        /// </summary>
        int nowPlayerIndex = -1;
        /// <summary>
        /// Active count from the previous UpdateLrCursorActive call, starting at 0, so the cursors
        /// change only when the count crosses between one and two.
        /// </summary>
        int lastActiveCharaCount;
        /// <summary>
        /// Original label colors, captured on the first check and restored when a command is usable
        /// again.
        /// </summary>
        Color? orgColorSkill = null;
        Color? orgColorItem = null;
        /// <summary>
        /// Looked up on the first non-animated SetActive; a menu without a CanvasGroup skips the
        /// alpha step.
        /// </summary>
        CanvasGroup canvasGroup = null;
        bool isClosing = false;

        //
        // Mono Override
        //
        void Update()
        {
            CheckCommandEnable();
        }

        //
        // Public
        //
        public void ClearCharaId()
        {
            playerInfoList.Clear();
        }

        /// <summary>
        /// Appends without checking for duplicates; lookups use FindIndex, so the first entry for a
        /// player index wins until ClearCharaId empties the list.
        /// </summary>
        public void SetCharaId(int playerIndex, int charaId)
        {
            playerInfoList.Add(new PlayerInfo(playerIndex, charaId));
        }

        public int GetCharaId(int playerIndex)
        {
            // Returns -1 when the player index was never registered.
            int index = this.playerInfoList.FindIndex(x => x.playerIndex == playerIndex);
            if (index < 0)
            {
                return -1;
            }

            return this.playerInfoList[index].charaId;
        }

        public bool IsActive(int playerIndex)
        {
            var target = GetBattleChara(playerIndex);
            if (target == null)
            {
                return false;
            }

            return target.IsActive;
        }

        public void SetActive(bool active, bool enableAnimation)
        {
            // Skips showing a visible menu that is not closing, or hiding an inactive one; a show
            // request during a close animation gets through and restarts the open.
            if (active && gameObject.activeSelf && !isClosing || !active && !gameObject.activeSelf)
            {
                return;
            }

            if (enableAnimation)
            {
                if (active)
                {
                    gameObject.SetActive(true);
                }

                // StopAllCoroutines also stops any running name cursor coroutine on this
                // component, not only the open or close.
                StopAllCoroutines();
                isClosing = false;
                StartCoroutine(SetActiveCoroutine(active));
            }
            else
            {
                StopAllCoroutines();
                isClosing = false;
                gameObject.SetActive(active);

                // With no animation, a hidden menu gets alpha 0, so it does not flash at its
                // old opacity when it is turned on again, and a shown menu gets alpha 1.
                {
                    if (canvasGroup == null)
                    {
                        canvasGroup = gameObject.GetComponent<CanvasGroup>();
                    }
                    if (canvasGroup != null)
                    {
                        canvasGroup.alpha = active ? 1.0f : 0.0f;
                    }
                }

                // The animated close does the same resets in its coroutine; both paths leave
                // nowPlayerIndex at -1, so Update stops checking commands.
                if (!active)
                {
                    goNameLeftCursor.SetActive(false);
                    goNameRightCursor.SetActive(false);
                    nowPlayerIndex = -1;
                }
            }
        }

        public void UpdateSkillCoopItem(int playerIndex)
        {
            // The index is set first so that UpdateCharacterName and CheckCommandEnable read the
            // new character.
            nowPlayerIndex = playerIndex;
            UpdateCharacterName();

            bool isCoop = false;
            var target = GetBattleChara(nowPlayerIndex);
            if (target != null)
            {
                // Scans battle skills from the end and skips those with isBattle false; the first
                // cooperative skill that has skill data and passes IsAvailableSkill switches the
                // label and stops the loop.
                for (int i = target.charaParam.commandSkillList.Count - 1; i >= 0; i--)
                {
                    if (!target.charaParam.commandSkillList[i].isBattle)
                    {
                        continue;
                    }

                    if (target.charaParam.commandSkillList[i].isCoop)
                    {
                        SkillData skillData;
                        if (ParameterManager.GetSkillData(target.charaParam.commandSkillList[i].skillId, out skillData) && BattleCommon.IsAvailableSkill(target, skillData.id, false))
                        {
                            isCoop = true;
                            break;
                        }
                    }
                }
            }

            string messageId = isCoop ? MSG_ID_COOP : MSG_ID_SKILL;
            var message = string.Empty;
            ParameterManager.GetUIMessageData(messageId, out message);

            // battleCommandList must contain a SKILL entry, and CheckCommandEnable also needs an
            // ITEM entry; FindIndex gives -1 otherwise and the indexer throws.
            int index = battleCommandList.FindIndex(x => x.commandType == BATTLE_COMMAND_TYPE.SKILL);
            battleCommandList[index].text.text = message;

            // Rechecks colors now so the new character's state shows without waiting for Update.
            CheckCommandEnable();
        }

        void CheckCommandEnable()
        {
            if (nowPlayerIndex < 0)
            {
                return;
            }

            var target = GetBattleChara(nowPlayerIndex);
            if (target == null)
            {
                return;
            }

            // Skill
            int indexSkill = battleCommandList.FindIndex(x => x.commandType == BATTLE_COMMAND_TYPE.SKILL);
            if (orgColorSkill == null)
            {
                orgColorSkill = battleCommandList[indexSkill].text.color;
            }
            // target is not null here; a missing character returned above.
            int skillCount = target.charaParam.commandSkillList.Count - 1;
            // Entry 0 is the normal attack, so the command greys out when nothing else is listed,
            // as the skill menu refuses to open then. Paralysis greys it as well.
            if (skillCount <= 0 || target.IsDebuff(DEBUFF_TYPE.PARALYSIS))
            {
                battleCommandList[indexSkill].text.color = UiCommon.color_Gray;
            }
            else
            {
                battleCommandList[indexSkill].text.color = orgColorSkill.Value;
            }

            // Item
            int indexItem = battleCommandList.FindIndex(x => x.commandType == BATTLE_COMMAND_TYPE.ITEM);
            if (orgColorItem == null)
            {
                orgColorItem = battleCommandList[indexItem].text.color;
            }
            // Only colors change here; the enable flags stay as they are, so a greyed command
            // still counts in command indices.
            battleCommandList[indexItem].text.color = ItemManager.HaveBattleItem ? orgColorItem.Value : UiCommon.color_Gray;
        }

        public void UpdateLrCursorActive()
        {
            // Runs only while the menu is active, since the cursor coroutines cannot start on an
            // inactive object.
            if (!gameObject.activeSelf)
            {
                return;
            }

            int activeCharaCount = ActiveCharaCount;
            if (activeCharaCount > 0)
            {
                // Example: a count going from 1 to 3 shows the cursors, 3 to 1 hides them, and 2
                // to 3 changes nothing. A count of 0 starts neither coroutine but is still
                // recorded below.
                if (activeCharaCount > 1 && lastActiveCharaCount <= 1)
                {
                    StartCoroutine(SetLrCursorActiveCoroutine(true));
                }
                else if (activeCharaCount < 2 && lastActiveCharaCount >= 2)
                {
                    StartCoroutine(SetLrCursorActiveCoroutine(false));
                }
            }

            lastActiveCharaCount = activeCharaCount;
        }

        public void PlayPushAnimLrCursor(bool isRight)
        {
            // The push animation plays only while both cursors are shown.
            if (!goNameLeftCursor.activeSelf || !goNameRightCursor.activeSelf)
            {
                return;
            }

            StartCoroutine(PlayPushAnimLrCursorCoroutine(isRight));
        }

        public bool IsEnableBattleCommand(int commandIndex)
        {
            // commandIndex is a position among enabled commands, so it is checked against the full
            // list and then against the enabled subset. Example: with three commands where only
            // the first and third are enabled, index 1 is valid and refers to the third.
            if (commandIndex < 0 || commandIndex >= battleCommandList.Count)
            {
                return false;
            }

            var list = battleCommandList.FindAll(x => x.enable);
            if (commandIndex < 0 || commandIndex >= list.Count)
            {
                return false;
            }

            return true;
        }

        public BATTLE_COMMAND_TYPE GetBattleCommandType(int commandIndex)
        {
            if (commandIndex < 0 || commandIndex >= battleCommandList.Count)
            {
                // NONE marks an index outside the enabled commands.
                return BATTLE_COMMAND_TYPE.NONE;
            }

            var list = battleCommandList.FindAll(x => x.enable);
            if (commandIndex < 0 || commandIndex >= list.Count)
            {
                return BATTLE_COMMAND_TYPE.NONE;
            }

            return list[commandIndex].commandType;
        }

        public void SetBattleCommandCursor(int commandIndex)
        {
            // An index outside the full list hides every cursor, including those on disabled
            // entries, and then the enabled-range check below returns.
            if (commandIndex < 0 || commandIndex >= battleCommandList.Count)
            {
                for (int i = 0; i < battleCommandList.Count; i++)
                {
                    battleCommandList[i].goActiveCursor.SetActive(false);
                }
            }

            var list = battleCommandList.FindAll(x => x.enable);
            // Example: three commands, two enabled, index 2. The index lies inside the full list,
            // so nothing is hidden, but past the enabled subset, so the method returns and the
            // cursors stay as they were.
            if (commandIndex < 0 || commandIndex >= list.Count)
            {
                return;
            }

            for (int i = 0; i < list.Count; i++)
            {
                // Only cursors on enabled entries are touched, and only the one at the matching
                // enabled position is shown.
                list[i].goActiveCursor.SetActive(i == commandIndex);
            }
        }

        //
        // Private
        //
        private BattleCharacter GetBattleChara(int playerIndex)
        {
            // Maps the player slot to its character id and then asks BattleManager; returns null
            // when the slot was never registered.
            int index = this.playerInfoList.FindIndex(x => x.playerIndex == playerIndex);
            if (index < 0)
            {
                return null;
            }

            return BattleManager.GetBattleChara(this.playerInfoList[index].charaId);
        }

        private IEnumerator SetActiveCoroutine(bool active)
        {
            // Command objects are shown or hidden from their enable flags on every open and close,
            // before the animation plays.
            for (int i = 0; i < battleCommandList.Count; i++)
            {
                battleCommandList[i].gameObject.SetActive(battleCommandList[i].enable);
            }

            if (active)
            {
                animator.Play(ANIM_OPEN);
            }
            else
            {
                animator.Play(ANIM_CLOSE);
                isClosing = true;
                // After the close animation ends, the menu is deactivated and its name cursors and
                // current player are reset, as in the non-animated hide in SetActive.
                yield return StartCoroutine(animator.WaitForEndOfStateCoroutine());
                isClosing = false;
                gameObject.SetActive(false);
                goNameLeftCursor.SetActive(false);
                goNameRightCursor.SetActive(false);
                nowPlayerIndex = -1;
            }
        }

        private void UpdateCharacterName()
        {
            var chara = GetBattleChara(nowPlayerIndex);
            if (chara != null)
            {
                textName.text = chara.charaParam.Name;
            }
            else
            {
                // Blank when nowPlayerIndex maps to no character.
                textName.text = string.Empty;
            }
        }

        private IEnumerator SetLrCursorActiveCoroutine(bool active)
        {
            if (active)
            {
                goNameLeftCursor.SetActive(true);
                goNameRightCursor.SetActive(true);

                animNameLeftCursor.Play(ANIM_LR_CSR_ACTIVE_START);
                animNameRightCursor.Play(ANIM_LR_CSR_ACTIVE_START);

                // Both cursors animate at the same time; the waits run one after the other, so the
                // loop starts only after both have finished.
                yield return StartCoroutine(animNameLeftCursor.WaitForEndOfStateCoroutine(ANIM_LR_CSR_ACTIVE_START));
                yield return StartCoroutine(animNameRightCursor.WaitForEndOfStateCoroutine(ANIM_LR_CSR_ACTIVE_START));

                animNameLeftCursor.Play(ANIM_LR_CSR_ACTIVE_LOOP);
                animNameRightCursor.Play(ANIM_LR_CSR_ACTIVE_LOOP);
            }
            else
            {
                animNameLeftCursor.Play(ANIM_LR_CSR_DEACTIVE);
                animNameRightCursor.Play(ANIM_LR_CSR_DEACTIVE);

                yield return StartCoroutine(animNameLeftCursor.WaitForEndOfStateCoroutine(ANIM_LR_CSR_DEACTIVE));
                yield return StartCoroutine(animNameRightCursor.WaitForEndOfStateCoroutine(ANIM_LR_CSR_DEACTIVE));

                // The objects are hidden only after the deactivate animation has finished on both
                // sides.
                goNameLeftCursor.SetActive(false);
                goNameRightCursor.SetActive(false);
            }
        }

        private IEnumerator PlayPushAnimLrCursorCoroutine(bool isRight)
        {
            if (isRight)
            {
                // Only the pressed side plays the select animation, then it returns to the active
                // loop.
                animNameRightCursor.Play(ANIM_LR_CSR_SELECT_START);
                yield return StartCoroutine(animNameRightCursor.WaitForEndOfStateCoroutine(ANIM_LR_CSR_SELECT_START));
                animNameRightCursor.Play(ANIM_LR_CSR_ACTIVE_LOOP);
            }
            else
            {
                animNameLeftCursor.Play(ANIM_LR_CSR_SELECT_START);
                yield return StartCoroutine(animNameLeftCursor.WaitForEndOfStateCoroutine(ANIM_LR_CSR_SELECT_START));
                animNameLeftCursor.Play(ANIM_LR_CSR_ACTIVE_LOOP);
            }
        }
    }
}
