/*
 * Drives a vertical list of material slots for an exchange item in a shop screen. A Setup call
 * fills each slot with a needed material, its required sell count and the count already sold, and
 * records the item IDs in a parallel array where 0 marks an empty slot. While SetIsUpdate has
 * enabled input, Update_ContentList reads the stick and D-pad each time it is called. It moves a
 * highlight cursor with wraparound, skipping empty slots, and passes the highlighted item ID to
 * the special shop window. An Init method must run before any Setup or navigation call, because it
 * allocates the ID array to match the slot count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Elvezo
{
    public class UiCampMateriaMaterial : UiCampChoices
    {
        #region エディタ設定項目
        /// <summary>
        /// One UI row for a single material. Its methods only change the referenced components and
        /// never assign the struct's own fields. So calling them through the list indexer, which
        /// hands back a copy, still updates the screen. If a method assigned a field, that change
        /// would be lost.
        /// </summary>
        [System.Serializable]
        struct MaterialObject
        {
            /// <summary>
            /// アイコン
            /// </summary>
            public UnityEngine.UI.Image iconImage;
            /// <summary>
            /// アイテム名
            /// </summary>
            public UnityEngine.UI.Text name;
            /// <summary>
            /// 必要売却数
            /// </summary>
            public UnityEngine.UI.Text needSellNum;
            /// <summary>
            /// 売却数
            /// </summary>
            public UnityEngine.UI.Text sellNum;
            /// <summary>
            /// カーソルアニメーション
            /// </summary>
            public UnityEngine.Animator cursorAnime;

            /// <summary>
            /// リセット
            /// </summary>
            public void Reset()
            {
                if (iconImage != null)
                {
                    iconImage.enabled = false;
                }
                if (name != null)
                {
                    name.text = string.Empty;
                }
                if (needSellNum != null)
                {
                    needSellNum.text = string.Empty;
                }
                if (sellNum != null)
                {
                    sellNum.text = string.Empty;
                }
                if (cursorAnime != null)
                {
                    cursorAnime.gameObject.SetActive(false);
                }
                // Hides the cursor again through the shared path, so Reset leaves the row
                // unselected even if OnSelect gains more work.
                OnSelect(false);
            }

            /// <summary>
            /// セットアップ
            /// </summary>
            /// <param name="_shopId"></param>
            /// <param name="_itemId"></param>
            /// <param name="_needSellNum"></param>
            public void Setup(int _shopId, int _itemId, int _needSellNum)
            {
                ItemData itemData;
                // If the item ID has no parameter data, the row is blanked rather than left
                // showing a previous material.
                if (!ParameterManager.GetItemData(_itemId, out itemData))
                {
                    Reset();
                    return;
                }
                // アイコン
                if (iconImage != null)
                {
                    // The icon stays hidden even when the item exists, just as in Reset.
                    iconImage.enabled = false;
                }
                // アイテム名
                if (name != null)
                {
                    name.text = itemData.param.name;
                }
                // 必要売却数
                if (needSellNum != null)
                {
                    needSellNum.text = (_needSellNum).ToString();
                }
                // 売却数
                uint num = Common.GetSellCount(_shopId, _itemId);
                if (sellNum != null)
                {
                    // The display is capped at 999, but the colour check below uses the real
                    // count. Example: 1200 sold against a need of 5 shows "999" in blue.
                    if (num < 999)
                    {
                        sellNum.text = num.ToString();
                    }
                    else
                    {
                        sellNum.text = (999).ToString();
                    }
                }
                // 必要個数を満たしているかどうか
                if (num >= _needSellNum)
                {
                    if (sellNum != null)
                    {
                        sellNum.color = UiCommon.color_Blue;
                    }
                }
                else
                {
                    if (sellNum != null)
                    {
                        sellNum.color = UiCommon.color_White;
                    }
                }

                OnSelect(false);
            }

            /// <summary>
            /// 選択状態
            /// </summary>
            public void OnSelect(bool _isFlag)
            {
                if (_isFlag)
                {
                    if (cursorAnime)
                    {
                        cursorAnime.gameObject.SetActive(true);
                        // The cursor object is activated before Play, so the animator is active
                        // when the state starts.
                        cursorAnime.Play("ui_cam_0002_cur_01");
                    }
                }
                else
                {
                    if (cursorAnime)
                    {
                        cursorAnime.gameObject.SetActive(false);
                    }
                }
            }
        }
        /// <summary>
        /// Row widgets set in the inspector. The list length fixes how many materials can be shown,
        /// and every index-based loop below runs over it.
        /// </summary>
        [SerializeField]
        private List<MaterialObject> materialList = null; // マテリア素材情報リスト
        #endregion

        /// <summary>
        /// マテリア素材アイテムIDリスト
        /// </summary>
        private int[] materialItemIds;
        /// <summary>
        /// 更新中かどうか
        /// </summary>
        private bool isUpdate = false;
        /// <summary>
        /// カレント項目
        /// </summary>
        private int currentIndex = 0;

        /// <summary>
        /// Key-repeat phase. Wait means no direction is held, and ToNext advances it after each
        /// move.
        /// </summary>
        private UiContentSelectState selectState = UiContentSelectState.Wait;
        /// <summary>
        /// Seconds accumulated since the last repeated move. It is reset on each move and when
        /// input is released.
        /// </summary>
        private float selectTime = 0.0f;
        /// <summary>
        /// 現在選択の交換情報
        /// </summary>
        private ExchangeItemData currentExchangeItemData;
        /// <summary>
        /// 現在選択のショップID
        /// </summary>
        private int currentShopId;


        public UiCampMateriaMaterial() { }


        /// <summary>
        /// 更新
        /// </summary>
        public void Update_ContentList()
        {
            // Input is ignored unless SetIsUpdate enabled it and at least one slot held an item at
            // that moment.
            if (!isUpdate)
                return;

            ChackStickAndKey();
        }

        /// <summary>
        /// スティックチェック
        /// </summary>
        private void ChackStickAndKey()
        {
            // 上
            if (InputManager.GetLeftStick(InputManager.JOYSTICK.INPUT_UP, true) ||
                InputManager.GetLeftStick(InputManager.JOYSTICK.NOW_INPUT_UP, true) ||
                InputManager.IsDpadUpRepeat)
            {
                // 上に進ませる
                Update_Select(MoveDirection.UP);
            }
            // 下
            else if (InputManager.GetLeftStick(InputManager.JOYSTICK.INPUT_DOWN, true) ||
                InputManager.GetLeftStick(InputManager.JOYSTICK.NOW_INPUT_DOWN, true) ||
                InputManager.IsDpadDownRepeat)
            {
                // 下に進ませる
                Update_Select(MoveDirection.DOWN);
            }
            else
            {
                // Releasing both directions restarts the repeat sequence, so the next press moves
                // immediately.
                selectTime = 0.0f;
                selectState = UiContentSelectState.Wait;
            }
        }
        /// <summary>
        /// 選択の更新
        /// </summary>
        /// <param name="_direction"></param>
        private void Update_Select(MoveDirection _direction)
        {
            // 移動ボタンが押された瞬間のコンテンツの更新
            if (selectState == UiContentSelectState.Wait)
            {
                // The first frame of a press moves at once without waiting for the timer.
                switch (_direction)
                {
                    case MoveDirection.UP:
                        Update_Content(true);
                        break;
                    case MoveDirection.DOWN:
                        Update_Content(false);
                        break;
                }
                selectState = selectState.ToNext();
            }
            else
            {
                // カウント終了までのカウント
                float _time = 0.0f;
                // The threshold depends on the repeat phase. Any phase other than First or Second
                // leaves it at 0, so every call in that phase moves.
                switch (selectState)
                {
                    case UiContentSelectState.First:
                        _time = UiCommon.ContentSelectSpeed_First;
                        break;
                    case UiContentSelectState.Second:
                        _time = UiCommon.ContentSelectSpeed_Second;
                        break;
                }
                // 時間を経過させる
                selectTime += Time.deltaTime;
                if (selectTime >= _time)
                {
                    // コンテンツの更新
                    switch (_direction)
                    {
                        case MoveDirection.UP:
                            Update_Content(true);
                            break;
                        case MoveDirection.DOWN:
                            Update_Content(false);
                            break;
                    }
                    selectTime = 0.0f;
                    selectState = selectState.ToNext();

                }
            }
        }

        /// <summary>
        /// 項目の更新
        /// </summary>
        /// <param name="_isUp"></param>
        private void Update_Content(bool _isUp)
        {
            // Kept so the old row can be un-highlighted and a move that lands back on the same
            // slot can be detected.
            int backUpCurrent = currentIndex;
            int c = 0;
            if (_isUp)
            {
                // Steps at most materialList.Count times, wrapping around, until a non-empty slot
                // is found. Example: with IDs [10,20,0,0] at index 1, moving down visits 2 and 3
                // (both empty), then stops at 0.
                while (materialList.Count > c)
                {
                    currentIndex--;
                    if (currentIndex < 0)
                    {
                        currentIndex = materialList.Count - 1;
                    }
                    if (materialItemIds[currentIndex] != 0)
                    {
                        break;
                    }
                    c++;
                }
            }
            else
            {
                while (materialList.Count > c)
                {
                    currentIndex++;
                    if (currentIndex >= materialList.Count)
                    {
                        currentIndex = 0;
                    }
                    if (materialItemIds[currentIndex] != 0)
                    {
                        break;
                    }
                    c++;
                }
            }

            // Nothing changes visually and no sound plays when every other slot is empty. The loop
            // then comes back to the start index.
            if (backUpCurrent == currentIndex)
                return;

            // 詳細ウィンドウのセットアップ
            materialList[backUpCurrent].OnSelect(false);
            // Only set by Init_ShopSpecial, so after plain Init the detail window is not updated.
            if (shopSpecialWindow != null)
            {
                shopSpecialWindow.SetItemData(materialItemIds[currentIndex]);
            }
            // Unselect happens before select, so exactly one cursor shows even when the old and
            // new rows share an animator state.
            materialList[currentIndex].OnSelect(true);

            // ショップアイテム SE
            UiShopManager.PlayShopSE(2);
        }

        /// <summary>
        /// 初期化(特殊ショップ用)
        /// </summary>
        /// <param name="_mainWin"></param>
        public void Init_ShopSpecial(UiShopSpecialWindow _mainWin)
        {
            // Both base references point to the same window, because the special window is used as
            // the main UI as well.
            mainUiBase = _mainWin;
            shopSpecialWindow = _mainWin;
            // The ID array is only created when there are slots. With an empty list it stays
            // unset, and the ID loops elsewhere run zero times.
            if (materialList.Count > 0)
            {
                // 空データ初期化
                materialItemIds = new int[materialList.Count];
            }
            for (int i = 0; i < materialList.Count; i++)
            {
                materialList[i].Reset();
            }
            // The base class's own setup runs after the rows are blanked.
            Initialize();
        }
        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="mainWin"></param>
        public void Init(UiBaseWindow mainWin)
        {
            // Same as Init_ShopSpecial but without a detail window, so selection changes update
            // only the cursors.
            mainUiBase = mainWin;
            if (materialList.Count > 0)
            {
                // 空データ初期化
                materialItemIds = new int[materialList.Count];
            }
            for (int i = 0; i < materialList.Count; i++)
            {
                materialList[i].Reset();
            }
            Initialize();
        }

        /// <summary>
        /// セットアップ
        /// </summary>
        /// <param name="_shopId"></param>
        /// <param name="_itemId"></param>
        public int Setup(int _shopId, int _itemId)
        {
            ShopData shopData;
            // An unknown shop returns without touching the rows.
            if (!ParameterManager.GetShopData(_shopId, out shopData))
                return -1;

            int targetIndex = 0;
            int itemId = -1;
            bool find = false;
            int count = shopData.exchangeItemList.Count;

            for (int i = 0; i < count; ++i)
            {
                // リリースフラグがない場合は表示する
                if (!shopData.exchangeItemList[i].releaseFlg.IsNullOrEmpty())
                {
                    if (!EventManager.IsEventFlag(shopData.exchangeItemList[i].releaseFlg, true))
                        continue;
                }

                // 到達イベント値
                if (shopData.exchangeItemList[i].releaseProgress > EventManager.EventProgression)
                    continue;

                // 必要素材
                for (int j = 0; j < shopData.exchangeItemList[i].needMaterialIdList.Count; ++j)
                {
                    // 合致確認
                    if (shopData.exchangeItemList[i].needMaterialIdList[j] == _itemId)
                    {
                        targetIndex = i;
                        itemId = shopData.exchangeItemList[i].sellItemId;
                        find = true;
                        break;
                    }
                }

                // Only the first matching entry is used. Later entries that need the same material
                // are ignored.
                if (find)
                    break;
            }

            if (!find)
            {
                // No match leaves every row blank, and the return value is still -1.
                for (int i = 0; i < materialList.Count; i++)
                {
                    materialList[i].Reset();
                }
                return itemId;
            }

            Setup(shopData.exchangeItemList[targetIndex], _shopId);
            return itemId;
        }

        /// <summary>
        /// マテリア素材情報リストのセットアップ
        /// </summary>
        /// <param name="_exchange"></param>
        /// <param name="_shopId"></param>
        public void Setup(ExchangeItemData _exchange, int _shopId)
        {
            // A null list leaves the rows and the stored exchange unchanged.
            if (_exchange.needMaterialIdList == null)
                return;

            // Stored so the no-argument Setup can redraw the same exchange later.
            currentExchangeItemData = _exchange;
            currentShopId = _shopId;

            // Assumes needMaterialNumList is at least as long as needMaterialIdList, and that the
            // material count does not exceed materialList.Count. Either mismatch throws an index
            // error.
            int materialCount = _exchange.needMaterialIdList.Count;
            for (int i = 0; i < materialCount; ++i)
            {
                // ID
                int _itemId = _exchange.needMaterialIdList[i];
                // 必要売却数
                int _needSellNum = _exchange.needMaterialNumList[i];

                materialList[i].Setup(_shopId, _itemId, _needSellNum);
                materialItemIds[i] = _itemId;
            }
            // The leftover rows are blanked and given ID 0, so the cursor skips them.
            for (int i = materialCount; i < materialList.Count; i++)
            {
                materialList[i].Reset();
                materialItemIds[i] = 0;
            }
        }
        /// <summary>
        /// Redraws the last exchange passed to the two-argument Setup, picking up changed sell
        /// counts and colours. It needs that Setup to have run first.
        /// </summary>
        public void Setup()
        {
            Setup(currentExchangeItemData, currentShopId);
        }





        /// <summary>
        /// 使用状態
        /// </summary>
        public void SetIsUpdate(bool _isUpdate)
        {
            // The request can still be overridden below when there is nothing to select.
            isUpdate = _isUpdate;
            // 1個も無かったら操作不可にする
            int check = 0;
            // Each pass tests the slot at currentIndex. So check ends as either 0 or
            // materialList.Count, depending only on whether the current slot holds an item.
            for (int i = 0; i < materialList.Count; i++)
            {
                if (materialItemIds[currentIndex] != 0)
                {
                    check++;
                }
            }
            if (check <= 0)
            {
                isUpdate = false;
            }
            if (isUpdate)
            {
                // Highlights only the current row and shows its item in the detail window, if one
                // exists.
                for (int i = 0; i < materialList.Count; i++)
                {
                    materialList[i].OnSelect(i == currentIndex);
                    if (i == currentIndex)
                    {
                        if (shopSpecialWindow != null)
                        {
                            shopSpecialWindow.SetItemData(materialItemIds[currentIndex]);
                        }
                    }
                }
            }
            else
            {
                // Disabling sends the cursor back to the top, so the next enable starts at slot 0
                // with all rows unhighlighted.
                currentIndex = 0;
                for (int i = 0; i < materialList.Count; i++)
                {
                    materialList[i].OnSelect(false);
                }
            }
        }


    }
}
