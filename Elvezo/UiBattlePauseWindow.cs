/*
 * Runs the battle pause screen. Show darkens the scene with a color-correction filter, fades in
 * the sub-panels and lists the characters that are alive or are dead players. While the battle
 * pause flag is set and no panel is animating, Update closes the window and resumes on Start or
 * Cross, pages through buff/debuff names on Triangle or Circle, and cycles the selected character
 * with the stick or d-pad. InitializeCoroutine must run before Show, because it either loads the
 * panel prefabs or adopts panels that are already assigned. Close removes the filter, fades out
 * each active panel and deactivates the window after all fades end.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace Elvezo
{
    public class UiBattlePauseWindow : UiBaseMonoBehaviour
    {
        public const int BUFF_DEBUFF_LIST_MAX_NUM = 20;
        public const int BUFF_DEBUFF_LIST_MAX_NUM_EN = 15;

        /// <summary>
        /// The same slot index is passed to SetEffectFilter in Show and to ClearEffectFilter in
        /// Close, so the two must match for Close to remove the filter that Show added.
        /// </summary>
        private const int PAUSE_COLOR_FILTER_INDEX = 3;
        /// <summary>
        /// Black at alpha 128 out of 255, which is roughly half opacity.
        /// </summary>
        private static readonly Color FILTER_COLOR = new Color32(0, 0, 0, 128);

        private const string ANIM_FADE_IN = "ui_btl_fade_01";
        private const string ANIM_FADE_OUT = "ui_btl_fade_02";

        [SerializeField]
        private UiBattlePauseBuffDebuffList uiBuffDebuffList;
        [SerializeField]
        private UiBattlePauseBuffDebuffList uiBuffDebuffList_EN;

        [SerializeField]
        private UiBattlePauseCharaName uiCharaName;

        [SerializeField]
        private UiBattlePauseChangePage uiChangePage;

        [SerializeField]
        private UiBattlePauseAutoElvezoMessage uiAutoElvezoMsg;

        [SerializeField]
        private UiBattlePauseBaseMonoBehaviour uiPauseGuide;

        [SerializeField]
        private UiBattleSightCursor uiCharaCursor;

        /// <summary>
        /// A single filter instance is created with the window and reused on every Show.
        /// </summary>
        private ColorCorrectionBlend colorCorrect = new ColorCorrectionBlend(FILTER_COLOR);

        /// <summary>
        /// Rebuilt on every Show from BattleManager.BattleCharaList.
        /// </summary>
        private List<BattleCharacter> battleCharaList;

        /// <summary>
        /// A value of -1 means no character is listed, and Update then stops before any page or
        /// selection input.
        /// </summary>
        private int nowCharaIndex;

        /// <summary>
        /// Holds the names for the selected character only. The page count is derived from this
        /// list's size in UpdateCharaInfo.
        /// </summary>
        private List<string> buffDebuffNameList = new List<string>();
        private int nowBuffDebuffListPage;
        private int maxBuffDebuffListPage;

        /// <summary>
        /// JP uses uiBuffDebuffList and every other language uses uiBuffDebuffList_EN.
        /// CreateUiCoroutine fills only the field that matches the current language.
        /// </summary>
        private UiBattlePauseBuffDebuffList GetPauseBuffDebuffList()
        {
            if (Common.GetLanguage() == LANGUAGE.JP)
            {
                return uiBuffDebuffList;
            }
            else
            {
                return uiBuffDebuffList_EN;
            }
        }

        /// <summary>
        /// True while any of the five faded panels is mid-animation. uiCharaCursor is not included
        /// because it is switched on and off without a fade.
        /// </summary>
        public bool animShowHidePlaying
        {
            get
            {
                return GetPauseBuffDebuffList().animShowHidePlaying ||
                        uiCharaName.animShowHidePlaying ||
                        uiChangePage.animShowHidePlaying ||
                        uiAutoElvezoMsg.animShowHidePlaying ||
                        uiPauseGuide.animShowHidePlaying;
            }
        }

        void Update()
        {
            // Update does nothing unless the battle pause flag is set.
            if (Pauser.CheckPauseFlag(PAUSE_FLAG.BATTLE) == false)
            {
                return;
            }
            // All input waits until fades end, so Start or Cross cannot begin closing while panels
            // are still fading in or out.
            if(animShowHidePlaying)
            {
                return;
            }

            // Closing is checked before the character-list guard, so it still works when no
            // character is listed.
            if (InputManager.IsStart || InputManager.IsCross)
            {
                GuiManager.CloseBattlePauseWindow();

                Debug.Log("バトルポーズ解除");

                Pauser.Resume();
                return;
            }

            if (nowCharaIndex < 0)
            {
                return;
            }

            // Only one action runs per frame, and paging takes priority over direction. Up and
            // Right select the next character, while Down and Left select the previous one.
            if (InputManager.IsTriangle || InputManager.IsCircle)
            {
                ChangePage();
            }
            else if (InputManager.GetLeftStick(InputManager.JOYSTICK.NOW_INPUT_UP) || InputManager.IsDpadUp)
            {
                ChangeSelect(true);
            }
            else if (InputManager.GetLeftStick(InputManager.JOYSTICK.NOW_INPUT_DOWN) || InputManager.IsDpadDown)
            {
                ChangeSelect(false);
            }
            else if (InputManager.GetLeftStick(InputManager.JOYSTICK.NOW_INPUT_LEFT) || InputManager.IsDpadLeft)
            {
                ChangeSelect(false);
            }
            else if (InputManager.GetLeftStick(InputManager.JOYSTICK.NOW_INPUT_RIGHT) || InputManager.IsDpadRight)
            {
                ChangeSelect(true);
            }
        }

        /// <summary>
        /// Runs its body only once, while createdUi is false. If the list for the current language
        /// is missing, every panel is loaded from resources. Otherwise the panels are taken as
        /// already assigned, and only the UiPauseItem component is removed from the cursor.
        /// </summary>
        public IEnumerator InitializeCoroutine(bool isFirst = false)
        {
            CheckProcessingTime("バトル - ポーズ");

            if (createdUi == false)
            {
                // The buff/debuff list for the current language serves as the marker for whether
                // the panels exist.
                if (GetPauseBuffDebuffList() == null)
                {
                    yield return GameManager.StartIE(CreateUiCoroutine());
                }
                else
                {
                    if (uiCharaCursor != null)
                    {
                        uiCharaCursor.RemoveComponent<UiPauseItem>();
                    }

                    // Matches the end state of CreateUiCoroutine, so both paths leave createdUiObj
                    // null and createdUi true.
                    createdUiObj = null;
                    createdUi = true;
                }
            }

            CheckProcessingTime("バトル - ポーズ");
        }

        public void Show()
        {
            // The darkening filter is applied before any panel starts to fade in.
            ColorCorrectionManager.SetEffectFilter(PAUSE_COLOR_FILTER_INDEX, colorCorrect);

            gameObject.SetActive(true);

            GetPauseBuffDebuffList().Show(ANIM_FADE_IN);
            uiPauseGuide.Show(ANIM_FADE_IN);

            // The auto panel appears only when BattleManager.AutoElvezoSystemData is set.
            // Otherwise it is hidden at once, with no animation.
            if (BattleManager.AutoElvezoSystemData != null)
            {
                uiAutoElvezoMsg.SetText(BattleManager.AutoElvezoSystemData);
                uiAutoElvezoMsg.Show(ANIM_FADE_IN);
            }
            else
            {
                uiAutoElvezoMsg.gameObject.SetActive(false);
            }

            // Keeps characters whose IsLive or IsDeadPlayer is true and drops all others.
            battleCharaList = BattleManager.BattleCharaList.FindAll(x => x.IsLive || x.IsDeadPlayer == true);

            // Reset before the empty check, so an empty list leaves selection input disabled in
            // Update.
            nowCharaIndex = -1;

            if (battleCharaList.IsNullOrEmpty() == true)
            {
                uiCharaCursor.gameObject.SetActive(false);
                uiCharaName.gameObject.SetActive(false);
                uiChangePage.gameObject.SetActive(false);
            }
            else
            {
                nowCharaIndex = 0;

                uiCharaCursor.gameObject.SetActive(true);

                uiCharaName.Show(ANIM_FADE_IN);
                // The arrows are shown only when there is more than one character to cycle
                // through.
                uiCharaName.SetLrCursorActive(battleCharaList.Count > 1);

                // Called only on this branch, where index 0 is known to exist.
                UpdateCharaInfo();
            }
        }

        public void Close()
        {
            StartCoroutine(CloseCoroutine());
        }

        private IEnumerator CloseCoroutine()
        {
            // The filter is removed at once, before any fade-out begins.
            ColorCorrectionManager.ClearEffectFilter(PAUSE_COLOR_FILTER_INDEX);

            // Only panels that are currently active get a fade-out. Inactive ones are left
            // untouched.
            if (GetPauseBuffDebuffList().gameObject.activeSelf == true)
            {
                GetPauseBuffDebuffList().Hide(ANIM_FADE_OUT);
            }

            if (uiCharaName.gameObject.activeSelf == true)
            {
                uiCharaName.Hide(ANIM_FADE_OUT);
            }

            if (uiChangePage.gameObject.activeSelf == true)
            {
                uiChangePage.Hide(ANIM_FADE_OUT);
            }

            if (uiAutoElvezoMsg.gameObject.activeSelf == true)
            {
                uiAutoElvezoMsg.Hide(ANIM_FADE_OUT);
            }

            if (uiPauseGuide.gameObject.activeSelf == true)
            {
                uiPauseGuide.Hide(ANIM_FADE_OUT);
            }

            // The cursor has no fade and is switched off at once.
            if (uiCharaCursor.gameObject.activeSelf == true)
            {
                uiCharaCursor.gameObject.SetActive(false);
            }

            // Polls each frame until every Hide coroutine has cleared its flag, and only then
            // deactivates the window.
            while (animShowHidePlaying == true)
            {
                yield return null;
            }

            gameObject.SetActive(false);
        }

        /// <summary>
        /// Rebuilds the name list from three sources in order: buffs, then debuffs, then
        /// debuffInvalidTimeList, skipping entries with an empty displayName. It then derives the
        /// page count, shows or hides the page panel, shows page 1 and moves the sight cursor onto
        /// the character.
        /// </summary>
        private void UpdateCharaInfo()
        {
            BattleCharacter targetChara = battleCharaList[nowCharaIndex];

            uiCharaName.SetCharacterName(targetChara.charaParam.Name);

            // Cleared first so names from the previously selected character do not remain.
            buffDebuffNameList.Clear();

            if (targetChara.charaParam.charaStatus.buffList.IsNullOrEmpty() == false)
            {
                for (int i = 0; i < targetChara.charaParam.charaStatus.buffList.Count; i++)
                {
                    if (targetChara.charaParam.charaStatus.buffList[i].displayName.IsNullOrEmpty() == false)
                    {
                        // The list is replaced by whatever SafeAdd returns.
                        buffDebuffNameList = buffDebuffNameList.SafeAdd(targetChara.charaParam.charaStatus.buffList[i].displayName);
                    }
                }
            }

            if (targetChara.charaParam.charaStatus.debuffList.IsNullOrEmpty() == false)
            {
                for (int i = 0; i < targetChara.charaParam.charaStatus.debuffList.Count; i++)
                {
                    if (targetChara.charaParam.charaStatus.debuffList[i].displayName.IsNullOrEmpty() == false)
                    {
                        buffDebuffNameList = buffDebuffNameList.SafeAdd(targetChara.charaParam.charaStatus.debuffList[i].displayName);
                    }
                }
            }

            if (targetChara.debuffInvalidTimeList.IsNullOrEmpty() == false)
            {
                for (int i = 0; i < targetChara.debuffInvalidTimeList.Count; i++)
                {
                    if (targetChara.debuffInvalidTimeList[i].displayName.IsNullOrEmpty() == false)
                    {
                        buffDebuffNameList = buffDebuffNameList.SafeAdd(targetChara.debuffInvalidTimeList[i].displayName);
                    }
                }
            }

            // The division rounds up. For example, with 23 names and a per-page maximum of 10, 23
            // / 10 gives 2, and the remainder of 3 adds one page, for 3 pages.
            maxBuffDebuffListPage = buffDebuffNameList.Count / BattleCommon.GetBuffDebuffNumMax();
            if (((float)buffDebuffNameList.Count % (float)BattleCommon.GetBuffDebuffNumMax()) > 0)
            {
                maxBuffDebuffListPage++;
            }

            // The page panel is shown only with two or more pages. It is not shown again if it is
            // already active, so moving between characters who both have several pages does not
            // replay the fade.
            if (maxBuffDebuffListPage >= 2)
            {
                if (uiChangePage.gameObject.activeSelf == false)
                {
                    uiChangePage.Show(ANIM_FADE_IN);
                }
            }
            else
            {
                uiChangePage.gameObject.SetActive(false);
            }

            // Every change of character starts again at the first page.
            nowBuffDebuffListPage = 0;
            UpdateBuffDebuffListPage();

            uiCharaCursor.SetCursorPosition(rectTransform, targetChara, null, true);
        }

        private void UpdateBuffDebuffListPage()
        {
            // Pages are zero-based internally but shown one-based.
            uiChangePage.SetPageText(nowBuffDebuffListPage + 1, maxBuffDebuffListPage);
            GetPauseBuffDebuffList().SetBuffDebuffText(buffDebuffNameList, nowBuffDebuffListPage);
        }

        private void ChangePage()
        {
            // The page index wraps around. For example, with 3 pages it goes 0, 1, 2, 0. With a
            // single page, nothing happens and no sound plays.
            if (maxBuffDebuffListPage >= 2)
            {
                nowBuffDebuffListPage++;

                if (nowBuffDebuffListPage >= maxBuffDebuffListPage)
                {
                    nowBuffDebuffListPage = 0;
                }

                SoundManager.PlaySE(3, AudioPlayerCri.seCategory.seCategoryMain);

                UpdateBuffDebuffListPage();
            }
        }

        /// <summary>
        /// The selection wraps in both directions. For example, with 3 characters, stepping back
        /// from index 0 gives 2. With one character or none, the method returns without sound or
        /// animation.
        /// </summary>
        private void ChangeSelect(bool toNext)
        {
            if (battleCharaList.IsNullOrEmpty() == true || battleCharaList.Count <= 1)
            {
                return;
            }

            if (toNext == true)
            {
                nowCharaIndex++;

                if (nowCharaIndex >= battleCharaList.Count)
                {
                    nowCharaIndex = 0;
                }
            }
            else
            {
                nowCharaIndex--;

                if (nowCharaIndex < 0)
                {
                    nowCharaIndex = battleCharaList.Count - 1;
                }
            }

            SoundManager.PlaySE(2, AudioPlayerCri.seCategory.seCategoryMain);

            // toNext doubles as the arrow side, so moving to the next character animates the right
            // arrow.
            uiCharaName.PlayPushAnimLrCursor(toNext);

            UpdateCharaInfo();
        }

        /// <summary>
        /// Loads six prefabs in turn under the parent "UiBattlePauseWindow". After each load, it
        /// takes the needed component from createdUiObj, which CreateUiObjFromResCoroutine leaves
        /// holding the new object. If any load leaves it null, the coroutine stops there and
        /// createdUi stays false.
        /// </summary>
        private IEnumerator CreateUiCoroutine()
        {
            string parentName = "UiBattlePauseWindow";

            // createdUiObj is cleared before each load, so each null check reflects only the load
            // just made.
            createdUiObj = null;

            if (Common.GetLanguage() == LANGUAGE.JP)
            {
                // The first prefab differs by language, and its component is stored in the
                // matching list field.
                yield return GameManager.StartIE(CreateUiObjFromResCoroutine("ui_btlpause_0001", parentName, null, true, UI_ROOT_TYPE.BACK));
            }
            else
            {
                yield return GameManager.StartIE(CreateUiObjFromResCoroutine("ui_btlpause_0001_en", parentName, null, true, UI_ROOT_TYPE.BACK));
            }

            if (createdUiObj == null) yield break;

            if (Common.GetLanguage() == LANGUAGE.JP)
            {
                uiBuffDebuffList = createdUiObj.gameObject.GetComponent<UiBattlePauseBuffDebuffList>();
            }
            else
            {
                uiBuffDebuffList_EN = createdUiObj.gameObject.GetComponent<UiBattlePauseBuffDebuffList>();
            }

            createdUiObj = null;

            yield return GameManager.StartIE(CreateUiObjFromResCoroutine("ui_btlpause_0002", parentName, null, true, UI_ROOT_TYPE.BACK));

            if (createdUiObj == null) yield break;

            uiCharaName = createdUiObj.gameObject.GetComponent<UiBattlePauseCharaName>();

            createdUiObj = null;

            yield return GameManager.StartIE(CreateUiObjFromResCoroutine("ui_btlpause_0003", parentName, null, true, UI_ROOT_TYPE.BACK));

            if (createdUiObj == null) yield break;

            uiChangePage = createdUiObj.gameObject.GetComponent<UiBattlePauseChangePage>();

            createdUiObj = null;

            yield return GameManager.StartIE(CreateUiObjFromResCoroutine("ui_btlpause_0004", parentName, null, true, UI_ROOT_TYPE.BACK));

            if (createdUiObj == null) yield break;

            uiAutoElvezoMsg = createdUiObj.gameObject.GetComponent<UiBattlePauseAutoElvezoMessage>();

            createdUiObj = null;

            yield return GameManager.StartIE(CreateUiObjFromResCoroutine("ui_btlpause_0005", parentName, null, true, UI_ROOT_TYPE.BACK));

            if (createdUiObj == null) yield break;

            uiPauseGuide = createdUiObj.gameObject.GetComponent<UiBattlePauseBaseMonoBehaviour>();

            createdUiObj = null;

            yield return GameManager.StartIE(CreateUiObjFromResCoroutine("ui_btl_0005", parentName, null, true, UI_ROOT_TYPE.BACK));

            if (createdUiObj == null) yield break;

            uiCharaCursor = createdUiObj.gameObject.GetComponent<UiBattleSightCursor>();

            // Removed in the same way as in the path for already-assigned panels.
            uiCharaCursor.RemoveComponent<UiPauseItem>();

            // Set only after all six loads have succeeded.
            createdUi = true;
        }
    }
}
