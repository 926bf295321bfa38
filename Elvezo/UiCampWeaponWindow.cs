/*
 * Runs the weapon-equip camp window as a two-state machine driven by Update. In SelectWeapon the
 * content list, tab switching, Triangle and Square are handled; in UpgradeWeapon only Cross is
 * read. InitializeCoroutine either initializes the serialized child views or, when tabController
 * is unassigned, loads them from resources through CreateUiCoroutine. It then waits on createdUi
 * before registering the open and close callbacks. Choosing a weapon with SetWeaponAbout arms a
 * one-second timer, and Update then loads the model; while that load runs, isCreateModel blocks
 * all of Update. OnPressContent writes the new equip ID into the character and refreshes the views
 * and the field character's weapon.
 */
using System.Collections;
using UnityEngine;

namespace Elvezo
{
    /// <summary>
    /// 装備設定メニュー
    /// </summary>
    public class UiCampWeaponWindow : UiCampWindow
    {
        public enum UiWeaponState
        {
            SelectWeapon,       //武器選択
            UpgradeWeapon       //武器アップグレード
        }

        [SerializeField]
        UiCampTabController tabController;

        [SerializeField]
        UiCampWeaponCommon weaponAbout;

        [SerializeField]
        UiCampContentController contentController;

        [SerializeField]
        UiCampCharaChoices charactorChoices;

        [SerializeField]
        UiCampWeaponCommon currentWeaponData;

        [SerializeField]
        UiCampWeaponCommon selectWeaponData;

        [SerializeField]
        UiCampWeaponCommon modelWeapon;

        [SerializeField]
        UiCampWeaponCommon upgradeWeaponWindow;        

        [SerializeField]
        UiButtonGuide triangleButton;

        [SerializeField]
        UiButtonGuide squareButton;

        CharacterParameter currentParameter;
        ItemData currentItemData;

        /// <summary>
        /// Defaults to SelectWeapon and is set back to it by every OpenFront.
        /// </summary>
        UiWeaponState state;

        string currentWeaponModelName = string.Empty;

        bool isCreateModel;
        bool isUpdateModel;

        /// <summary>
        /// Seconds accumulated since SetWeaponAbout last armed the model load.
        /// </summary>
        float tempCount;

        public override void Update()
        {
            // While a weapon model is being created, every input and the model timer are frozen
            // until ReadWeaponModel clears isCreateModel.
            if (!IsMainOperation || isCreateModel)
            {
                return;
            }

            switch (state)
            {
                case UiWeaponState.SelectWeapon:
                    //コンテンツコントローラー更新
                    if (contentController != null)
                    {
                        contentController.Update_ContentList();
                    }                
                
                    /**
                      装備内容選択
                    */
                    if (contentController != null && contentController.IsCCSelect)
                    {
                        // This return leaves Update entirely, so on these frames there is no tab
                        // switching, no button input and no progress on the model-load timer
                        // below.
                        return;
                    }

                    /**
                      キャラ切替
                    */
                    if (tabController != null && tabController.IsTabControl)
                    {
                        // base.Update runs only while the tab controller reports IsTabControl, so
                        // character switching is unavailable otherwise.
                        base.Update();
                    }                    

                    /**
                     武器アップグレード画面へ移行
                    */
                    if (InputManager.GetButtonDown(new string[] { "Triangle" }))
                    {
                        // Triangle and Square are tested independently, so both handlers can run
                        // in the same frame.
                        OnPressTriangle();
                    }

                    /**
                      ソートボタン入力
                    */
                    if (InputManager.GetButtonDown(new string[] { "Square" }))
                    {
                        OnPressSquare();
                    }
                    break;
                // In the upgrade state only Cross is read; Triangle and Square are ignored until
                // OnPressCross returns to SelectWeapon.
                case UiWeaponState.UpgradeWeapon:
                    if (upgradeWeaponWindow)
                    {
                        upgradeWeaponWindow.UpdateContentController();
                    }

                    /**
                      コンテンツ選択に戻す
                    */
                    if (InputManager.GetButtonDown(new string[] { "Cross" }))
                    {
                        OnPressCross();
                    }
                    break;
            }

            // Because SetWeaponAbout zeroes tempCount each time, quick browsing loads only the
            // last weapon. Selections at 0.0s and 0.4s load the second weapon's model near 1.4s.
            // Time only accrues on frames that reach this point.
            if (isUpdateModel)
            {
                tempCount += Time.deltaTime;

                if (tempCount >= 1.0f)
                {

                    if (currentItemData != null)
                    {
                        // Reads currentItemData when the timer fires, so the most recently
                        // selected weapon is loaded. The coroutine is started but not awaited.
                        GameManager.StartIE(ReadWeaponModel(currentItemData.param.model));
                    }

                    tempCount = 0.0f;
                    isUpdateModel = false;
                }
            }
        }

        public override IEnumerator InitializeCoroutine()
        {
            if (createdUi)
            {
                // Returning here also skips re-registering the open and close callbacks and the
                // base initialization.
                yield break;
            }

            CheckProcessingTime(CampTypeExt.ToJapanese(MyCampType));

            // An unassigned tabController is treated as a sign that no views were serialized.
            // CreateUiCoroutine is started without yielding, and the loop below waits for it.
            if (tabController == null)
            {
                //自身のUI作成
                GameManager.StartIE(CreateUiCoroutine());
            }
            else
            {
                /* メイン */
                if (contentController != null)
                {//コンテンツコントローラー
                    contentController.InitializeCoroutine(this);
                }

                if (tabController != null)
                {//上のリスト
                    yield return GameManager.StartIE(tabController.InitializeCoroutine(this, 7));
                }

                /* メニューに存在しているView */
                if (weaponAbout != null)
                {//説明欄
                    weaponAbout.Init(this);
                }

                /* 小ウィンドウ */
                if (charactorChoices != null)
                {//キャラ
                    charactorChoices.Init();
                }

                if (currentWeaponData != null)
                {
                    currentWeaponData.Init(this);
                }

                if (selectWeaponData != null)
                {//現在の情報
                    selectWeaponData.Init(this);
                }

                /* 別ウィンドウ */
                if (modelWeapon != null)
                {//武器モデルビュワー
                    modelWeapon.Init(this);
                }

                if (upgradeWeaponWindow != null)
                {//武器アップグレード画面
                    upgradeWeaponWindow.Init02(this);
                }

                /* 下のInputButton */
                if (triangleButton != null)
                {
                    triangleButton.Initializa();
                }

                createdUiObj = null;
                // Set synchronously so the wait loop below exits at once on this path.
                createdUi = true;
            }

            // If any resource fails to load, CreateUiCoroutine stops without setting createdUi.
            // This loop then keeps waiting, and the callbacks are never registered.
            while (!createdUi)
            {
                yield return new WaitForEndOfFrame();
            }

            // Registered once, since a second call returns at the createdUi check.
            AddOpenFunction(OpenFront, true);
            AddOpenFunction(OpenBehind, false);
            AddCloseFunction(CloseFront, true);
            AddCloseFunction(CloseBehind, false);

            CheckProcessingTime(CampTypeExt.ToJapanese(MyCampType));

            yield return GameManager.StartIE(base.InitializeCoroutine());
        }
        //ライトプローブを固定化
        void OpenFront()
        {
            // Paired with RenderSystem.ResetLightProbes in CloseFront.
            RenderSystem.SetSubLightProbes(0);

            //武器モデルビュワーの削除
            if (modelWeapon)
            {
                modelWeapon.Reset();
            }

            //カメラカット
            tabController.Reset();

            //武器アップグレード画面を閉じる
            if (upgradeWeaponWindow)
            {
                upgradeWeaponWindow.SetActive(false);
            }

            // Opening always starts in SelectWeapon, even if the window was closed from the
            // upgrade state.
            state = UiWeaponState.SelectWeapon;
        }

        void OpenBehind()
        {
            //カーソルアニメを止める
            tabController.tempReset();
        }
        void CloseFront()
        { 
            if (modelWeapon)
            {
                modelWeapon.Reset();
            }

            // Stops the loading indicator that SetWeaponAbout may have started for a pending
            // model.
            GuiManager.StopMiniLoad();

            //ライトプローブの固定化を解除
            RenderSystem.ResetLightProbes();
        }
        void CloseBehind()
        {
        }

        /// <summary>
        /// 武器アップグレード画面へ移行
        /// </summary>
        void OnPressTriangle()
        {
            // Guards against reopening the upgrade view while it is already active.
            if (state == UiWeaponState.UpgradeWeapon)
            {
                return;
            }

            // Sets up the upgrade view with the current weapon and a null second item before it
            // opens.
            OnSelectUpgradeItem(null);
            if (upgradeWeaponWindow)
            {
                upgradeWeaponWindow.Open();
            }

            if (contentController)
            {
                contentController.IsEnable = false;
            }

            // Only the indicator stops here. isUpdateModel is not cleared, and the timer runs
            // after the switch, so the pending model can still load in the upgrade state.
            GuiManager.StopMiniLoad();
            state = UiWeaponState.UpgradeWeapon;
            // Cleared while upgrading; OnPressCross sets it back to true.
            UiCampManager.IsUpdate = false;
            // triangleButton has no null check here, unlike squareButton in OnPressSquare.
            triangleButton.PlayIconAnime();

            UiCampManager.PlayCampSE(CampSEPlayer.CAMP_SE.DECIDE001);
        }

        /// <summary>
        /// ソートボタン入力
        /// </summary>
        void OnPressSquare()
        {
            if (contentController)
            {
                contentController.SeitonItem();
            }

            if (squareButton)
            {
                squareButton.PlayIconAnime();
            }

            // The sound plays even when neither contentController nor squareButton exists.
            UiCampManager.PlayCampSE(CampSEPlayer.CAMP_SE.DECIDE001);
        }

        /// <summary>
        /// 武器からコンテンツ選択に戻す
        /// </summary>
        void OnPressCross()
        {

            if (state == UiWeaponState.SelectWeapon )
            {
                // Cross only has an effect from the upgrade state.
                return;
            }

            if (upgradeWeaponWindow)
            {
                upgradeWeaponWindow.Close();
            }

            if (contentController)
            {
                contentController.IsEnable = true;
                contentController.Restart();
            }

            // Takes a fresh parameter from ParameterManager by CharaId instead of reusing
            // currentParameter. currentParameter must already be set by SetContents, or this line
            // throws a NullReferenceException.
            CharacterParameter parameter = ParameterManager.GetCharacterParameter(currentParameter.CharaId);
            if (currentWeaponData != null)
            {
                currentWeaponData.SetCurrentWeapon(parameter, parameter.EquipWeaponUniqueItemID);
            }

            state = UiWeaponState.SelectWeapon;
            UiCampManager.IsUpdate = true;

            UiCampManager.PlayCampSE(CampSEPlayer.CAMP_SE.CANCEL001);
        }

        /// <summary>
        /// キャラクター情報をセット
        /// </summary>
        /// <param name="param"></param>
        public void SetContents(CharacterParameter param)
        {
            // Assigned before the null check, so passing null clears the current character.
            // UpdateWeaponAbout and OnPressContent then return early.
            currentParameter = param;

            if (currentParameter == null)
            {
                return;
            }

            if (charactorChoices != null)
            {
                charactorChoices.SetParameter(currentParameter);
            }

            if (currentWeaponData != null)
            {
                currentWeaponData.SetCurrentWeapon(currentParameter, currentParameter.EquipWeaponUniqueItemID);
            }

            if (contentController != null)
            {
                contentController.SetContents(currentParameter, UiCampContentController.ContentState.Up);
            }
        }

        /// <summary>
        /// 説明欄に武器データをセット
        /// </summary>
        /// <param name="_uniqueId"></param>
        public void SetWeaponAbout(short _uniqueId, string _weaponModelName)
        {
            // Both the description view and the selected-weapon view are needed, or nothing is
            // updated.
            if (weaponAbout == null || selectWeaponData == null)
            {
                return;
            }

            // 武器アイテムデータ取得
            if (!ItemManager.GetItemDataFromUniqueId(_uniqueId, out currentItemData))
            {
                return;
            }

            // 武器の説明
            weaponAbout.SetAbout(_uniqueId);

            // ステータスの表示
            selectWeaponData.SetSelectWeapon(currentParameter.EquipWeaponUniqueItemID, (short)(currentItemData.param.id));

            //モデルのロード
            {
                // The model is not loaded here. The spinner is shown, the old model is cleared and
                // the timer is armed, and Update loads the new model after one second. modelWeapon
                // is used without a null check.
                GuiManager.PlayMiniLoad(modelWeapon.rectTransform);
                modelWeapon.Reset();
                isUpdateModel = true;
                tempCount = 0.0f;
            }
        }

        public void UpdateWeaponAbout()
        {
            // Refreshes only the selected-weapon stats; unlike SetWeaponAbout it does not reload
            // the model.
            if (currentParameter == null || currentItemData == null)
            {
                return;
            }

            if (selectWeaponData)
            {
                selectWeaponData.SetSelectWeapon(currentParameter.EquipWeaponUniqueItemID, (short)(currentItemData.param.id));
            }
        }

        IEnumerator ReadWeaponModel(string weaponModelName)
        {
            if (modelWeapon == null)
            {
                yield break;
            }

            // Blocks all of Update until CreateWeapon finishes. The model is built for the current
            // character's base status id.
            isCreateModel = true;
            yield return GameManager.StartIE(modelWeapon.CreateWeapon(currentParameter.charaStatus.baseStatus.id, weaponModelName));

            isCreateModel = false;
        }

        IEnumerator CreateUiCoroutine()
        {
            // Before each load createdUiObj is reset to null, so a null afterwards means the load
            // failed. The first failure ends the coroutine without setting createdUi.
            string parentName = "UiCampWeaponWindow";
            //コンテンツコントローラー
            createdUiObj = null;
            yield return GameManager.StartIE(CreateUiObjFromResCoroutine("ui_camwep_0004", parentName));

            if (createdUiObj == null) { yield break; }

            contentController = createdUiObj.gameObject.GetComponent<UiCampContentController>();
            if (contentController != null)
            {
                contentController.InitializeCoroutine(this);
            }

            //上のリスト
            createdUiObj = null;
            yield return GameManager.StartIE(CreateUiObjFromResCoroutine("ui_camwep_0002", parentName));

            if (createdUiObj == null) { yield break; }

            tabController = createdUiObj.gameObject.GetComponent<UiCampTabController>();
            if (tabController != null)
            {
                // Unlike the content controller, the tab controller's initialization is awaited
                // before the next view is loaded.
                yield return GameManager.StartIE(tabController.InitializeCoroutine(this, 7));
            }

            //説明欄
            createdUiObj = null;
            yield return GameManager.StartIE(CreateUiObjFromResCoroutine("ui_camwep_0003", parentName));

            if (createdUiObj == null) { yield break; }

            weaponAbout = createdUiObj.gameObject.GetComponent<UiCampWeaponCommon>();
            if (weaponAbout != null)
            {
                weaponAbout.Init(this);
            }

            //キャラ
            yield return GameManager.StartIE(CreateCharacterFrame(
                "ui_cam_0006",
                "ui_camwep_0008_01",
                parentName,
                UI_ROOT_TYPE.FRONT)
            );

            charactorChoices = createdUiObj.gameObject.GetComponent<UiCampCharaChoices>();
            if (charactorChoices != null)
            {
                charactorChoices.Init();
            }

            //現在の武器
            createdUiObj = null;
            yield return GameManager.StartIE(CreateUiObjFromResCoroutine("ui_camwep_0005", parentName));

            if (createdUiObj == null) { yield break; }

            currentWeaponData = createdUiObj.gameObject.GetComponent<UiCampWeaponCommon>();
            if (currentWeaponData != null)
            {
                currentWeaponData.Init(this);
            }

            //選択外の武器
            createdUiObj = null;
            yield return GameManager.StartIE(CreateUiObjFromResCoroutine("ui_camwep_0006", parentName));

            if (createdUiObj == null) { yield break; }

            selectWeaponData = createdUiObj.gameObject.GetComponent<UiCampWeaponCommon>();
            if (selectWeaponData != null)
            {
                selectWeaponData.Init(this);
            }

            //モデルビュワー
            createdUiObj = null;
            yield return GameManager.StartIE(CreateUiObjFromResCoroutine("ui_camwep_0007", parentName));

            if (createdUiObj == null) { yield break; }

            modelWeapon = createdUiObj.gameObject.GetComponent<UiCampWeaponCommon>();
            if (modelWeapon != null)
            {
                modelWeapon.Init(this);
            }

            //武器アップグレード画面
            createdUiObj = null;
            yield return GameManager.StartIE(CreateUiObjFromResCoroutine("ui_camwep_0009", parentName));

            if (createdUiObj == null) { yield break; }

            upgradeWeaponWindow = createdUiObj.gameObject.GetComponent<UiCampWeaponCommon>();
            if (upgradeWeaponWindow != null)
            {
                upgradeWeaponWindow.Init02(this);
            }

            //上のInputButton
            createdUiObj = null;
            yield return GameManager.StartIE(CreateUiObjFromResCoroutine("ui_camwep_0010", parentName));

            if (createdUiObj == null) { yield break; }

            triangleButton = createdUiObj.gameObject.GetComponent<UiButtonGuide>();
            if (triangleButton != null)
            {
                triangleButton.Initializa();
            }

            //下のInputButton
            yield return GameManager.StartIE(CreateCharacterFrame(
                "ui_camite_0006",
                "ui_camwep_0011",
                parentName,
                UI_ROOT_TYPE.FRONT)
            );

            if (createdUiObj == null) { yield break; }

            squareButton = createdUiObj.gameObject.GetComponent<UiButtonGuide>();
            if (squareButton != null)
            {
                squareButton.Initializa();
            }

            // Cleared so no stale object is left behind. Setting createdUi releases the wait loop
            // in InitializeCoroutine.
            createdUiObj = null;

            createdUi = true;
        }

        /// <summary>
        /// 選択した武器を装備
        /// </summary>
        /// <param name="_info"></param>
        public void OnPressContent(HaveItemInfo _info)
        {
            // Choosing the weapon that is already equipped does nothing.
            if (currentParameter == null || (currentParameter.EquipWeaponUniqueItemID == _info.uniqueId))
            {
                return;
            }

            // Writes the new equip ID straight into currentParameter, then refreshes the current
            // and selected views from it.
            currentParameter.EquipWeaponUniqueItemID = _info.uniqueId;

            currentWeaponData.SetCurrentWeapon(currentParameter, currentParameter.EquipWeaponUniqueItemID);
            selectWeaponData.SetSelectWeapon(currentParameter.EquipWeaponUniqueItemID, (short)(_info.itemId));

            if (charactorChoices != null)
            {
                charactorChoices.SetParameter(currentParameter);
            }

            if (contentController)
            {
                // Reloads the list so it reflects the newly equipped weapon.
                contentController.Reload();
            }

            //フィールドエンティティの視覚的な変更
            PlayerControl playerControl = FieldPartyManager.GetPlayerControl(currentParameter.charaStatus.baseStatus.id);
            if (playerControl != null)
            {
                // Rebuilding the field character's weapon is started but not awaited. The equipped
                // weapon's model is then registered in the dynamic load category.
                GameManager.StartIE(CharacterCreator.CreateWeaponCoroutine(playerControl));
                CharacterParameter charaParam = playerControl.charaParam;
                short uniqueID = charaParam.EquipWeaponUniqueItemID;
                ItemData itemData;
                if (ItemManager.GetItemDataFromUniqueId(uniqueID, out itemData))
                {
                    ResourceManager.AddCategory(itemData.param.model, ResourceManager.loadCategory.loadCategoryDynamic);
                }
            }
        }

        public void OnSelectUpgradeItem(ItemData _itemData)
        {
            if (upgradeWeaponWindow)
            {
                // Passes the selected weapon's data together with the given item; OnPressTriangle
                // passes null.
                upgradeWeaponWindow.SetupUpgradeWeaopon(currentItemData, _itemData);
            }
        }

        /// <summary>
        /// 武器の改造を決定
        /// </summary>
        public void OnPressUpgradeItem()
        {
            //parameterの再計算
            CalcParameter.RecalcParameter(currentParameter);

            //현재의 총기 설정
            if (currentWeaponData != null)
            {
                currentWeaponData.SetCurrentWeapon(currentParameter, currentParameter.EquipWeaponUniqueItemID);
            }
        }

    }

}
