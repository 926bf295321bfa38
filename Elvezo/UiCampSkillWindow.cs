/*
 * Sets up a camp window that lists a character's skills and casts the chosen one on party members.
 * Initialization either wires the serialized child parts or builds all four from resources, then
 * registers open and close handlers and runs the base setup. Pressing a skill hands input to the
 * resident panel, whose circle and cross buttons call back into PressCircle and PressCross.
 * UiCampManager.IsUpdate is cleared when a skill is pressed and set again only by PressCross.
 */
using UnityEngine;
using System.Collections;

namespace Elvezo
{
    /// <summary>
    /// Camp screen listing a character's skills and casting the chosen skill on party members
    /// picked in the resident panel.
    /// </summary>
    public class UiCampSkillWindow : UiCampWindow
    {
        /// <summary>
        /// These four references may be filled in the inspector; when tabController is left empty,
        /// CreateUiCoroutine overwrites all four with components from freshly created objects.
        /// </summary>
        [SerializeField] private UiCampTabController tabController;           //!< タブコントローラー
        [SerializeField] private UiCampContentController contentController;   //!< コンテンツコントローラー
        [SerializeField] private UiCampWeaponCommon skillAbout;               //!< スキルについての情報の枠
        [SerializeField] private UiCampCommonChoices blankWindow;             //!< スキルがないときに表示する枠

        /// <summary>
        /// The skill list is updated only while the resident panel is not picking a target. Tab
        /// switching is skipped while an entry is being chosen, and the base cursor runs only under
        /// tab control.
        /// </summary>
        public override void Update()
        {
            // A window that does not hold main operation neither refreshes its list nor moves the
            // cursor.
            if (IsMainOperation == false)
            {
                return;
            }
            if ((contentController != null) && UiCampManager.ChackSelectType(UiCampResidentWindow.SelectType.Not))
            {
                contentController.Update_ContentList();
            }
            if (contentController != null)
            {
                // While the list reports an entry being chosen, the method returns before the base
                // cursor handling, so tab input is ignored.
                if (contentController.IsCCSelect == true)
                {
                    return;
                }
            }
            if (tabController != null)
            {
                if (tabController.IsTabControl == true)
                {
                    base.Update();
                }
            }
        }

        public override IEnumerator InitializeCoroutine()
        {
            // A second call leaves at once, so the open and close functions are not registered
            // twice and the base initialization does not run again.
            if (createdUi == true)
            {
                yield break;
            }

            // Called again with the same label after the message setup, so the two calls bracket
            // the setup work.
            CheckProcessingTime(MyCampType.ToJapanese());

            // With no tab controller assigned, the parts are built from resources; otherwise the
            // assigned parts are initialized here.
            if (tabController == null)
            {
                // The creation coroutine is started but not awaited; the loop below waits on
                // createdUi, which it sets at its end.
                GameManager.StartIE(CreateUiCoroutine());
            }
            else
            {
                if (contentController != null)
                {
                    contentController.InitializeCoroutine(this);
                }
                if (tabController != null)
                {
                    // 7 is handed to the tab controller as it stands; it matches the resident
                    // panel's slot count.
                    yield return GameManager.StartIE(tabController.InitializeCoroutine(this, 7));
                }
                if (skillAbout != null)
                {
                    skillAbout.Init(this);
                }
                // スキルがないときに表示
                if (blankWindow != null)
                {
                    blankWindow.Init(this);
                }

                // Setting createdUi here lets the wait loop below fall through without waiting a
                // frame.
                createdUiObj = null;
                createdUi = true;
            }
            while (createdUi == false)
            {
                yield return new WaitForEndOfFrame();
            }

            // Openの設定
            AddOpenFunction(OpenFront, true);
            AddOpenFunction(OpenBehind, false);

            // Closeの設定
            AddCloseFunction(CloseFront, true);
            AddCloseFunction(CloseBehind, false);

            // スキルがないときに表示する文章
            if (blankWindow)
            {
                string _message = string.Empty;
                // The blank window's text is looked up once here, not on each SetContents call.
                ParameterManager.GetUIMessageData("TECH02", out _message);
                blankWindow.SetText(_message);
            }

            CheckProcessingTime(MyCampType.ToJapanese());

            // The base initialization runs last, after the parts and handlers exist.
            yield return GameManager.StartIE(base.InitializeCoroutine());
        }

        /// <summary>
        /// Open１回目
        /// </summary>
        private void OpenFront()
        {
            // There is no null check here, so tabController must be set by the time the window
            // opens.
            tabController.Reset();
        }

        /// <summary>
        /// Open２回目以降
        /// </summary>
        private void OpenBehind()
        {
            tabController.tempReset();
        }

        /// <summary>
        /// Close１回目
        /// </summary>
        private void CloseFront()
        {
        }

        /// <summary>
        /// Close２回目以降
        /// </summary>
        private void CloseBehind()
        {
        }

        #region コンテンツリスト

        /// <summary>
        /// コンテンツリストをセットアップする
        /// </summary>
        public void SetContents(CharacterParameter param)
        {
            // A list of one or fewer skills counts as empty, so one entry is always left out. With
            // no skills, the blank message window replaces the list and the description.
            if ((param == null) || ((param.commandSkillList.Count - 1) <= 0))
            {
                // Example: a list of 1 gives 0 and shows the blank window, while a list of 2 gives
                // 1 and shows the list. The bool tests on UnityEngine.Object are also false for
                // destroyed objects.
                if (contentController)
                {
                    // アイテムがありません
                    contentController.SetActive(false);
                }
                if (skillAbout)
                {
                    skillAbout.SetActive(false);
                }
                if (blankWindow)
                {
                    blankWindow.SetActive(true);
                }
                return;
            }
            else
            {
                // All three visibilities are restored, so a character with skills shown after one
                // without gets the list back.
                if (contentController)
                {
                    contentController.SetActive(true);
                }
                if (skillAbout)
                {
                    skillAbout.SetActive(true);
                }
                if (blankWindow)
                {
                    blankWindow.SetActive(false);
                }
            }
            if (contentController != null)
            {
                contentController.SetContents(param, UiCampContentController.ContentState.Up);
            }
        }

        /// <summary>
        /// スキルの説明
        /// </summary>
        public void SetSkillAbout(SkillData date)
        {
            // Without a description window the skill is ignored.
            if (skillAbout == null)
                return;

            skillAbout.SetAbout(date);
        }

        #endregion

        #region 押されたら

        /// <summary>
        /// コンテンツが押された
        /// </summary>
        public void PressContent(SkillData data)
        {
            // Window updating stays off until PressCross turns it back on; the panel's press
            // handlers are reset before this window's two are added.
            UiCampManager.IsUpdate = false;
            UiCampManager.ResidentWindow.ResetOnPress();
            UiCampManager.ResidentWindow.AddOnPressCharacter(this.PressCircle);     // ◯ボタンのイベントを設定
            UiCampManager.ResidentWindow.AddOnPressCross(this.PressCross);          // ×ボタンのイベントを設定

            // Only PLAYER_ALL picks every member; PLAYER, SELF and any other target start from a
            // single selection.
            switch ((SkillData.TARGET)data.target)
            {
                case SkillData.TARGET.PLAYER_ALL:
                    {
                        // 共通回復項目場合は全員選択
                        UiCampManager.SelectCharacterAll();
                    }
                    break;
                case SkillData.TARGET.PLAYER:
                case SkillData.TARGET.SELF:
                    {
                        // その他は初期設定から
                        UiCampManager.SelectCharacterOne();
                    }
                    break;
                default:
                    UiCampManager.SelectCharacterOne();
                    break;
            }
        }

        /// <summary>
        /// 選択したコンテンツの実行
        /// </summary>
        public bool PressCircle(params int[] _charaIds)
        {
            // A refused cast plays the cancel sound and returns false, spending nothing.
            if (!contentController.IsSelectContent)
            {
                // 実行が許可されていないならはじく
                UiCampManager.PlayCampSE(CampSEPlayer.CAMP_SE.CANCEL001);
                return false;
            }
            // The skill is read from the list's current entry, not from the argument given to
            // PressContent.
            SkillData skillData = contentController.CurrentSkillData;
            CharacterParameter usedParam = null;

            // An id of zero or less means no user; no MP is spent and null is passed to the heal.
            if (skillData.usedCharaId1 > 0)
            {
                usedParam = ParameterManager.GetCharacterParameter(skillData.usedCharaId1);

                if (usedParam != null)
                {
                    // The cost is cast to short before it is spent.
                    usedParam.UseMp((short)skillData.ch1_SpendValue1);
                    // Refreshes the panel so the reduced MP shows at once.
                    UiCampManager.ResidentWindow.ResetParameter();
                }
            }

            // All picked ids are healed in one call, and the heal runs even when no user was
            // found.
            UiCampManager.HealCharacterParameter(_charaIds, usedParam, skillData.id);
            // The list is reloaded before the check below, so the check sees its state after the
            // cast.
            contentController.Reload();

            // When nothing can be chosen any more, the window cancels back to the list and target
            // picking is cleared, yet true is still returned because the cast happened.
            if (contentController.IsSelectContent == false)
            {
                PressCross();
                UiCampManager.NotSelectCharacter();
            }

            return true;
        }

        /// <summary>
        /// キャンセル処理
        /// </summary>
        void PressCross()
        {
            // The same cancel sound plays here as for a refused cast.
            UiCampManager.IsUpdate = true;
            UiCampManager.PlayCampSE(CampSEPlayer.CAMP_SE.CANCEL001);
            if (contentController != null)
            {
                contentController.Restart();
            }
        }

        #endregion

        /// <summary>
        /// クリエイトコルーチン
        /// </summary>
        IEnumerator CreateUiCoroutine()
        {
            string parentName = "UiCampSkillWindow";

            // コンテンツ
            createdUiObj = null;
            // Each part follows the same steps: clear createdUiObj, await creation, stop if
            // nothing was made, then take the component. Clearing first means the null check
            // cannot see the previous part's object.
            yield return GameManager.StartIE(CreateUiObjFromResCoroutine("ui_camwaza_0004", parentName));
            if (createdUiObj == null)
            {
                // On a failed load the remaining parts are not created and createdUi stays false.
                yield break;
            }
            contentController = createdUiObj.gameObject.GetComponent<UiCampContentController>();
            if (contentController != null)
            {
                contentController.InitializeCoroutine(this);
            }

            // タブ
            createdUiObj = null;
            yield return GameManager.StartIE(CreateUiObjFromResCoroutine("ui_camwaza_0002", parentName));
            if (createdUiObj == null)
            {
                yield break;
            }
            tabController = createdUiObj.gameObject.GetComponent<UiCampTabController>();
            if (tabController != null)
            {
                // As in the other setup path, the tab controller's initialization is awaited and
                // given 7.
                yield return GameManager.StartIE(tabController.InitializeCoroutine(this, 7));
            }

            // スキル説明窓
            createdUiObj = null;
            yield return GameManager.StartIE(CreateUiObjFromResCoroutine("ui_camwaza_0003", parentName));
            if (createdUiObj == null)
            {
                yield break;
            }
            skillAbout = createdUiObj.gameObject.GetComponent<UiCampWeaponCommon>();
            if (skillAbout != null)
            {
                skillAbout.Init(this);
            }

            // 空白
            createdUiObj = null;
            yield return GameManager.StartIE(CreateUiObjFromResCoroutine("ui_camite_0007", parentName));
            if (createdUiObj == null)
            {
                yield break;
            }
            // The blank window comes from a different resource prefix than the other three parts.
            blankWindow = createdUiObj.gameObject.GetComponent<UiCampCommonChoices>();
            if (blankWindow != null)
            {
                blankWindow.Init(this);
            }

            createdUiObj = null;
            // This is the only place on this path where createdUi becomes true, which ends the
            // wait loop in InitializeCoroutine.
            createdUi = true;
        }
    }
}
