/*
 * Runs the camp item screen. A tab controller picks an item type, SetContents fills the content
 * list for it, and pressing an entry either eats a cooking item at once or starts character
 * targeting through the resident window. While targeting, the camp manager's update is off and the
 * square sort guide is hidden. PressCircle applies the item to the chosen characters, and
 * PressCross ends targeting by restoring update, message bar and list. The parts come from the
 * scene or are built from resources before the open and close callbacks are registered.
 */
using System.Collections;
using UnityEngine;

namespace Elvezo
{
    public class UiCampItemWindow : UiCampWindow
    {
        [SerializeField] private UiCampTabController tabController;

        [SerializeField] private UiCampContentController contentController;

        [SerializeField] private UiCampWeaponCommon itemAbout;

        [SerializeField] private UiCampCommonChoices blankWindow;

        [SerializeField] private UiButtonGuide squareButtonGuide;

        /// <summary>
        /// The type last shown by SetContents. PressCross and SetBlankWindow reuse it for the
        /// message bar and the empty-list text.
        /// </summary>
        private ITEM_TYPE currentItemType;

        /// <summary>
        /// Acts only while this window has main operation. The content list and square sorting run
        /// only when no character selection is active. While the content controller reports
        /// IsCCSelect, the base window update is skipped.
        /// </summary>
        public override void Update()
        {
            if (!IsMainOperation)
            {
                return;
            }

            if (contentController != null)
            {
                if (UiCampManager.ChackSelectType(UiCampResidentWindow.SelectType.Not))
                {
                    contentController.Update_ContentList();
                }
            }

            if (InputManager.GetButtonDown("Square"))
            {
                OnPressSquare(true);
            }

            if (contentController != null)
            {
                if (contentController.IsCCSelect)
                {
                    return;
                }
            }

            base.Update();
        }

        /// <summary>
        /// Runs only once. If the tab controller is missing, CreateUiCoroutine builds the UI; it is
        /// started without waiting, and createdUi is polled each frame. Otherwise the assigned
        /// parts are initialised, with the tab controller's setup awaited, before createdUi is set.
        /// Open and close callbacks follow, and the base initialisation runs last.
        /// </summary>
        public override IEnumerator InitializeCoroutine()
        {
            if (createdUi)
            {
                yield break;
            }

            CheckProcessingTime(MyCampType.ToJapanese());

            if (tabController == null)
            {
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
                    yield return GameManager.StartIE(tabController.InitializeCoroutine(this, 3));
                }

                if (itemAbout != null)
                {
                    itemAbout.Init(this);
                }

                if (squareButtonGuide != null)
                {
                    squareButtonGuide.Initializa();
                }

                if (blankWindow != null)
                {
                    blankWindow.Init(this);
                }

                createdUiObj = null;
                createdUi = true;
            }

            while (!createdUi)
            {
                yield return new WaitForEndOfFrame();
            }

            AddOpenFunction(OpenFront, true);
            AddOpenFunction(OpenBehind, false);

            AddCloseFunction(CloseFront, true);
            AddCloseFunction(CloseBehind, false);

            CheckProcessingTime(MyCampType.ToJapanese());

            yield return GameManager.StartIE(base.InitializeCoroutine());
        }

        /// <summary>
        /// Shows the square guide and resets the tabs each time the window opens. It expects both
        /// fields to be set by initialisation.
        /// </summary>
        private void OpenFront()
        {
            squareButtonGuide.OpenLogic();

            tabController.Reset();
        }

        private void OpenBehind()
        {
        }

        private void CloseFront()
        {
        }

        private void CloseBehind()
        {
        }

        /// <summary>
        /// Stores the type, shows its message, and loads the matching items into the list.
        /// </summary>
        public void SetContents(ITEM_TYPE _itemType)
        {
            currentItemType = _itemType;

            UiCampManager.SetMessageBar(currentItemType.ToMessage());

            if (contentController != null)
            {
                contentController.SetItemContent(currentItemType, UiCampContentController.ContentState.Up);
            }
        }

        public void SetItemAbout(ItemData data)
        {
            if (itemAbout != null)
            {
                itemAbout.SetAbout(data);
            }
        }

        /// <summary>
        /// Sorts the list through SeitonItem only when a content controller exists and no character
        /// selection is active. Otherwise the press is ignored, with no animation or sound.
        /// </summary>
        private void OnPressSquare(bool isPlaySe)
        {
            if (contentController == null || !UiCampManager.ChackSelectType(UiCampResidentWindow.SelectType.Not))
            {
                return;
            }

            if (squareButtonGuide != null)
            {
                squareButtonGuide.PlayIconAnime();
            }

            if (contentController)
            {
                contentController.SeitonItem();
            }

            if (isPlaySe)
            {
                UiCampManager.PlayCampSE(3);
            }
        }

        /// <summary>
        /// Turns camp update off first. The cooking branch turns it back on itself, while the
        /// targeting path leaves it off until PressCross.
        /// </summary>
        public void PressContent(ItemData data)
        {
            UiCampManager.IsUpdate = false;

            // Cooking items are eaten at once, with no target, and one is removed. If some remain,
            // only the current entry is reloaded and update resumes. The last one reloads the
            // whole list and ends selection through PressCross. UpdateCooking runs in both cases.
            if (data.IsCooking)
            {
                Common.EatCooking(data.param.id);
                SoundManager.PlaySEWithSheet("SE_SYSTEM", 207);

                ItemManager.RemoveHaveItem(data.param.id, 1);
                var num = ItemManager.GetHaveItemNum(data.param.id);

                if (num > 0)
                {
                    contentController.CurrentContent.Reload();

                    UiCampManager.IsUpdate = true;
                }
                else
                {
                    contentController.Reload();
                    PressCross();
                    UiCampManager.NotSelectCharacter();
                }

                UiCampManager.UpdateCooking();

                return;
            }

            // Any other item needs a target. An item whose skill id has no skill data stops here.
            var skillData = new SkillData();
            if (!ParameterManager.GetSkillData(data.param.skillId, out skillData))
            {
                return;
            }

            // Hides the sort guide and swaps the resident window's handlers, so a character press
            // calls PressCircle and cancel calls PressCross.
            SetOrderlinessButtonActive(false);

            string message = string.Empty;
            ParameterManager.GetUIMessageData("HELP11", out message);
            UiCampManager.SetMessageBar(message);

            UiCampManager.ResidentWindow.ResetOnPress();
            UiCampManager.ResidentWindow.AddOnPressCharacter(PressCircle);
            UiCampManager.ResidentWindow.AddOnPressCross(PressCross);

            // Only PLAYER_ALL selects the whole party. Every other target, including PLAYER and
            // SELF, goes through the same single-character selection.
            switch ((SkillData.TARGET)skillData.target)
            {
                case SkillData.TARGET.PLAYER_ALL:
                    UiCampManager.SelectCharacterAll();
                    break;

                case SkillData.TARGET.PLAYER:
                case SkillData.TARGET.SELF:
                    UiCampManager.SelectCharacterOne(9999);
                    break;

                default:
                    UiCampManager.SelectCharacterOne(9999);
                    break;
            }
        }

        /// <summary>
        /// Character-press handler while targeting. It returns false without using anything while a
        /// staying item is in use, or plays a sound and returns false when no content is selected.
        /// Otherwise it applies the item's skill to the given characters, removes one, and returns
        /// true.
        /// </summary>
        public bool PressCircle(params int[] _charaIds)
        {
            if (UiCampManager.IsUseingStayingItem)
            {
                return false;
            }

            if (contentController.IsSelectContent == false)
            {
                UiCampManager.PlayCampSE(4);
                return false;
            }
            ItemData data = contentController.CurrentItemData;
            UiCampManager.HealCharacterParameter(_charaIds, null, data.param.skillId);
            ItemManager.RemoveHaveItem(data.param.id, 1);
            // Using the item with id 1008 also unlocks the TROPHY_LAST_ELIXIR trophy.
            if (data.param.id == 1008)
            {
                TrophyManager.Unlock(TrophyManager.TROPHY_ID.TROPHY_LAST_ELIXIR);
            }
            // Remaining stock decides what happens next. With some left, only the entry is
            // refreshed and targeting stays active. With none, the sort list is cleared, targeting
            // ends and the list is rebuilt.
            var num = ItemManager.GetHaveItemNum(data.param.id);

            if (num > 0)
            {
                contentController.CurrentContent.Reload();
            }
            else
            {
                if (contentController)
                {
                    contentController.SetupSortItemList(null);
                }
                PressCross();
                contentController.Reload();
                UiCampManager.NotSelectCharacter();
            }

            // The staying-item check uses the data captured before removal, so it still runs after
            // the last copy is used.
            var info = ItemManager.GetItemInfo(data.param.id);
            if (info != null)
            {
                if (info.IsStayingItem())
                {
                    UiCampManager.UseStayingItem();
                }
            }

            return true;
        }

        /// <summary>
        /// Ends targeting by restoring camp update, the type message and the sort guide, then
        /// restarting the content list. PressCircle and PressContent also call it directly when the
        /// last copy of an item is used.
        /// </summary>
        private void PressCross()
        {
            UiCampManager.IsUpdate = true;

            UiCampManager.PlayCampSE(4);
            UiCampManager.SetMessageBar(currentItemType.ToMessage());
            SetOrderlinessButtonActive(true);

            if (contentController != null)
            {
                contentController.Restart();
            }
        }

        public void SetOrderlinessButtonActive(bool active)
        {
            if (squareButtonGuide != null)
                squareButtonGuide.gameObject.SetActive(active);
        }

        /// <summary>
        /// When active is true, shows the empty-list window with the current type's text in place
        /// of the list, the about panel and the sort guide. When false, it does the reverse. The
        /// text is refreshed in both cases.
        /// </summary>
        public void SetBlankWindow(bool active)
        {
            if (blankWindow != null)
            {
                blankWindow.gameObject.SetActive(active);
                blankWindow.SetText(currentItemType.ToNotContent());
            }

            if (contentController != null)
            {
                contentController.SetActive(!active);
            }

            if (itemAbout != null)
            {
                itemAbout.SetActive(!active);
            }

            SetOrderlinessButtonActive(!active);
        }

        /// <summary>
        /// Loads the content list, tabs, about panel, square guide and blank window, in that order.
        /// The tab controller's initialisation is awaited, and the first failed load ends the
        /// coroutine with createdUi still false.
        /// </summary>
        private IEnumerator CreateUiCoroutine()
        {
            string parentName = "UiCampItemWindow";

            createdUiObj = null;
            yield return GameManager.StartIE(CreateUiObjFromResCoroutine("ui_camite_0004",
                                                                         parentName,
                                                                         null,
                                                                         true,
                                                                         UI_ROOT_TYPE.FRONT));
            if (createdUiObj == null)
            {
                yield break;
            }
            contentController = createdUiObj.gameObject.GetComponent<UiCampContentController>();
            if (contentController != null)
            {
                contentController.InitializeCoroutine(this);
            }

            createdUiObj = null;
            yield return GameManager.StartIE(CreateUiObjFromResCoroutine("ui_camite_0002",
                                                                         parentName,
                                                                         null,
                                                                         true,
                                                                         UI_ROOT_TYPE.FRONT));
            if (createdUiObj == null)
            {
                yield break;
            }
            tabController = createdUiObj.gameObject.GetComponent<UiCampTabController>();
            if (tabController != null)
            {
                yield return GameManager.StartIE(tabController.InitializeCoroutine(this, 3));
            }

            createdUiObj = null;
            yield return GameManager.StartIE(CreateUiObjFromResCoroutine("ui_camite_0003",
                                                                         parentName,
                                                                         null,
                                                                         true,
                                                                         UI_ROOT_TYPE.FRONT));
            if (createdUiObj == null)
            {
                yield break;
            }
            itemAbout = createdUiObj.gameObject.GetComponent<UiCampWeaponCommon>();
            if (itemAbout != null)
            {
                itemAbout.Init(this);
            }

            createdUiObj = null;
            yield return GameManager.StartIE(CreateUiObjFromResCoroutine("ui_camite_0006",
                                                                         parentName,
                                                                         null,
                                                                         true,
                                                                         UI_ROOT_TYPE.FRONT));
            if (createdUiObj == null)
            {
                yield break;
            }
            squareButtonGuide = createdUiObj.gameObject.GetComponent<UiButtonGuide>();
            if (squareButtonGuide != null)
            {
                squareButtonGuide.Initializa();
            }

            createdUiObj = null;
            yield return GameManager.StartIE(CreateUiObjFromResCoroutine("ui_camite_0007",
                                                                         parentName,
                                                                         null,
                                                                         true,
                                                                         UI_ROOT_TYPE.FRONT));
            if (createdUiObj == null)
            {
                yield break;
            }
            blankWindow = createdUiObj.gameObject.GetComponent<UiCampCommonChoices>();
            if (blankWindow != null)
            {
                blankWindow.Init(this);
            }

            createdUiObj = null;

            createdUi = true;
        }
    }
}
