/*
 * Camp window for changing a character's accessory. It combines a content list of owned
 * accessories, a tab bar, a details panel, a current-equipment panel, a selected-item panel, a
 * character picker and a Square button guide that cycles the sort order. InitializeCoroutine
 * either builds these panels from prefabs or initializes ones already assigned, then registers
 * open and close callbacks and hands over to the base class. SetContents fills the panels for one
 * character, SetAcceAbout updates the detail panels for a highlighted item, and PressContent
 * equips an item and recalculates parameters.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

namespace Elvezo
{
    public class UiCampAccessoriesWindow : UiCampWindow
    {
        [SerializeField]
        private UiCampTabController tabController;
        [SerializeField]
        private UiCampWeaponCommon acceAbout;
        [SerializeField]
        private UiCampContentController contentController;
        [SerializeField]
        private UiCampCharaChoices charactorChoices;

        [SerializeField]
        private UiCampWeaponCommon currentAcceData;
        [SerializeField]
        private UiShopAccessoriesCommon selectAcceData;
        [SerializeField]
        private UiButtonGuide squareButtonGuide;
        private CharacterParameter currentParameter;
        /// <summary>
        /// Reset to Id on every open, and then advanced by each Square press.
        /// </summary>
        private UiSortType currentSortType;

        public UiCampAccessoriesWindow() { }
        /// <summary>
        /// Does nothing unless IsMainOperation is true. Otherwise the content list is updated every
        /// frame. While that list reports IsCCSelect, Square and the base handling are skipped.
        /// Square is read before the tab check, so sorting works whether or not the tabs have
        /// control, but base.Update runs only while they do.
        /// </summary>
        public override void Update()
        {
            if (!IsMainOperation)
            {
                return;
            }
            if (contentController != null)
            {
                contentController.Update_ContentList();
            }
            if (contentController != null && contentController.IsCCSelect)
            {
                return;
            }

            if (InputManager.GetButtonDown("Square"))
            {
                this.OnPressSquare(true);
            }
            if (tabController != null && tabController.IsTabControl)
            {
                base.Update();
            }
        }

        public override IEnumerator InitializeCoroutine()
        {
            // An already-built window returns at once, which also skips registering the callbacks
            // again and skips the base initialization.
            if(createdUi)
            {
                yield break;
            }

            CheckProcessingTime(this.MyCampType.ToJapanese());

            if (tabController == null)
            {
                // Creation is started but not awaited here. The loop below polls createdUi
                // instead.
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
                    yield return GameManager.StartIE(tabController.InitializeCoroutine(this, 7));
                }
                if (acceAbout != null)
                {
                    acceAbout.Init(this);
                }
                if (currentAcceData != null)
                {
                    currentAcceData.Init(this);
                }
                if (selectAcceData != null)
                {
                    selectAcceData.Init(this);
                }
                if (squareButtonGuide != null)
                {
                    squareButtonGuide.Initializa();
                }
                createdUiObj = null;
                createdUi = true;
            }

            // createdUi is already true after the branch above, or it becomes true when
            // CreateUiCoroutine finishes.
            while (!createdUi)
            {
                yield return new WaitForEndOfFrame();
            }

            // Only OpenFront has a body. The Behind and Close callbacks are registered but empty.
            this.AddOpenFunction(this.OpenFront, true);
            this.AddOpenFunction(this.OpenBehind, false);
            this.AddCloseFunction(this.CloseFront, true);
            this.AddCloseFunction(this.CloseBehind, false);

            CheckProcessingTime(this.MyCampType.ToJapanese());

            yield return GameManager.StartIE(base.InitializeCoroutine());
        }

        /// <summary>
        /// Each opening of the window restarts the sort cycle at Id and resets the tabs.
        /// </summary>
        private void OpenFront()
        {
            this.currentSortType = UiSortType.Id;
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

        public void SetContents(CharacterParameter param)
        {
            // The parameter is stored even when it is null. A null value makes later PressContent
            // calls return early.
            currentParameter = param;
            if (currentParameter == null)
            {
                return;
            }
            if (charactorChoices != null)
            {
                charactorChoices.SetParameter(currentParameter);
            }

            if (currentAcceData != null)
            {
                // The accessory ID goes to SetCurrentWeapon and the weapon ID to
                // SetCurrentWeapon_value, the same pairing used in PressContent.
                currentAcceData.SetCurrentWeapon(currentParameter, currentParameter.EquipAccessoryUniqueItemID);
                currentAcceData.SetCurrentWeapon_value(currentParameter, currentParameter.EquipWeaponUniqueItemID);
            }
            if (contentController != null)
            {
                contentController.SetContents(currentParameter, UiCampContentController.ContentState.Up);
            }
        }

        /// <summary>
        /// _uniqueId drives the details panel and _itemId drives the selected-item panel.
        /// </summary>
        public void SetAcceAbout(int _itemId, short _uniqueId)
        {
            if (acceAbout != null)
            {
                acceAbout.SetAbout_Acce(_uniqueId);
            }
            if (selectAcceData != null)
            {
                selectAcceData.SetAccessories(_itemId);
            }
        }

        public void PressContent(HaveItemInfo _info)
        {
            // Nothing happens without a character or when the pressed item is already equipped, so
            // re-pressing the current accessory does not trigger a recalculation.
            if (currentParameter == null || currentParameter.EquipAccessoryUniqueItemID == _info.uniqueId)
            {
                return;
            }

            // The new accessory ID is written directly into the character's parameter. Stats are
            // recalculated before the list is reloaded and the picker is refreshed.
            currentParameter.EquipAccessoryUniqueItemID = _info.uniqueId;
            currentAcceData.SetCurrentWeapon(currentParameter, currentParameter.EquipAccessoryUniqueItemID);
            currentAcceData.SetCurrentWeapon_value(currentParameter, currentParameter.EquipWeaponUniqueItemID);

            CalcParameter.RecalcParameter(currentParameter);

            contentController.Reload();
            charactorChoices.SetParameter(currentParameter);
        }

        private void OnPressSquare(bool isPlaySe)
        {
            // Sorting needs the content list and requires UiCampManager to report SelectType.Not.
            if (contentController == null || !UiCampManager.ChackSelectType(UiCampResidentWindow.SelectType.Not))
            {
                return;
            }

            if (squareButtonGuide)
            {
                squareButtonGuide.PlayIconAnime();
            }

            // Cycles Id, then SlotNum, then Power, then back to Id, so three presses return to the
            // starting order. Any other value is left unchanged.
            switch (this.currentSortType)
            {
                case UiSortType.Id:
                    this.currentSortType = UiSortType.SlotNum;
                    break;
                case UiSortType.SlotNum:
                    this.currentSortType = UiSortType.Power;
                    break;
                case UiSortType.Power:
                    this.currentSortType = UiSortType.Id;
                    break;
            }
            if (isPlaySe)
            {
                UiCampManager.PlayCampSE(3);
            }
            // The new sort order is applied to the list even when no sound is played.
            contentController.SeitonAccessories(this.currentSortType);
        }

        /// <summary>
        /// Loads the panels in order: content list, tab bar, details frame, character picker,
        /// current-equipment panel, selected-item frame and Square guide. It initializes each panel
        /// as soon as its component is found. A null result from a plain prefab load stops the
        /// coroutine and leaves createdUi false, so InitializeCoroutine keeps waiting.
        /// </summary>
        private IEnumerator CreateUiCoroutine()
        {
            // The parent name comes from the runtime type, not from a fixed string.
            string parentName = this.GetType().Name;
            createdUiObj = null;

            yield return GameManager.StartIE(CreateUiObjFromResCoroutine("ui_camacce_0002", parentName, null, true, UI_ROOT_TYPE.FRONT));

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

            yield return GameManager.StartIE(CreateUiObjFromResCoroutine("ui_camwep_0002", parentName, null, true, UI_ROOT_TYPE.FRONT));

            if (createdUiObj == null)
            {
                yield break;
            }

            tabController = createdUiObj.gameObject.GetComponent<UiCampTabController>();

            if (tabController != null)
            {
                yield return GameManager.StartIE(tabController.InitializeCoroutine(this, 7));
            }


            yield return GameManager.StartIE(CreateCharacterFrame("ui_camwep_0003", "ui_camwep_0003_frame_01", parentName, UI_ROOT_TYPE.FRONT));


            if (createdUiObj == null)
            {
                yield break;
            }

            // Frame objects are placed at the local origin of their parent.
            createdUiObj.transform.localPosition = Vector3.zero;
            acceAbout = createdUiObj.gameObject.GetComponent<UiCampWeaponCommon>();
            if (acceAbout != null)
            {
                acceAbout.Init(this);
            }

            yield return GameManager.StartIE(CreateCharacterFrame("ui_cam_0006", "ui_camwep_0008_01", parentName, UI_ROOT_TYPE.FRONT));

            charactorChoices = createdUiObj.gameObject.GetComponent<UiCampCharaChoices>();

            if (charactorChoices != null)
            {
                charactorChoices.Init();
            }

            createdUiObj = null;

            yield return GameManager.StartIE(CreateUiObjFromResCoroutine("ui_camwep_0005", parentName, null, true, UI_ROOT_TYPE.FRONT));

            if (createdUiObj == null)
            {
                yield break;
            }

            currentAcceData = createdUiObj.gameObject.GetComponent<UiCampWeaponCommon>();
            if (currentAcceData != null)
            {
                currentAcceData.Init(this);
            }


            yield return GameManager.StartIE(CreateCharacterFrame("ui_camacce_0001", "ui_camacce_0001_frame_01", parentName, UI_ROOT_TYPE.FRONT));

            if (createdUiObj == null)
            {
                yield break;
            }

            createdUiObj.transform.localPosition = Vector3.zero;
            selectAcceData = createdUiObj.gameObject.GetComponent<UiShopAccessoriesCommon>();
            if (selectAcceData != null)
            {
                selectAcceData.Init(this);
            }

            createdUiObj = null;

            yield return GameManager.StartIE(CreateUiObjFromResCoroutine("ui_camacce_0003", parentName, null, true, UI_ROOT_TYPE.FRONT));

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
            // Set last, which releases the wait loop in InitializeCoroutine.
            createdUi = true;
        }
    }
}
