/*
 * Drives the quantity confirmation panel shown when a buy, sell or exchange is chosen in the shop.
 * One of the Init overloads binds the panel to its parent window and shop type and leaves it
 * hidden; Open then loads the item, sets the starting count and shows or hides the count and price
 * parts. Each frame Update reads stick and D-pad input to step the count by 1 or 10 with a repeat
 * delay, and Update_Number clamps the count per shop type and refreshes the arrows, labels and
 * price. Pressing Circle commits the trade through Update_HaveItem and tells the parent window.
 * For Special, SetExchangerItemData has to be called before Open(UiShopType, ...), which reads the
 * stored exchange data.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Elvezo;

namespace Elvezo
{
    /// <summary>
    /// 決定確認画面の親となるクラス.
    /// </summary>
    public class UiShopConfirmation : UiShopChoices
    {
        #region 変数
        /// <summary>
        /// 上矢印のアニメ.
        /// </summary>
        [SerializeField]
        Animator upArrowAnime;

        /// <summary>
        /// 下矢印のアニメ.
        /// </summary>
        [SerializeField]
        Animator downArrowAnime;

        /// <summary>
        /// アイテムの名前.
        /// </summary>
        [SerializeField]
        Text itemName;

        /// <summary>
        /// 値段.
        /// </summary>
        [SerializeField]
        Text price;

        /// <summary>
        /// 個数.
        /// </summary>
        [SerializeField]
        Text number;

        /// <summary>
        /// バツ.
        /// </summary>
        [SerializeField]
        Text X;

        /// <summary>
        /// 操作可能か.
        /// </summary>
        bool isUpdate = true;

        /// <summary>
        /// 個数オブジェクト.
        /// </summary>
        [SerializeField]
        GameObject numberObject;

        /// <summary>
        /// 購入、売却の変更を行うテキスト.
        /// </summary>
        [SerializeField]
        Text sellText;

        /// <summary>
        /// 値段オブジェクト.
        /// </summary>
        [SerializeField]
        GameObject priceObject;

        /// <summary>
        /// 個数オブジェクトのフラグ.
        /// </summary>
        bool isNumberObject;

        /// <summary>
        /// 現在のショップタイプ.
        /// </summary>
        UiShopType uiShopType;

        /// <summary>
        /// 個数.
        /// </summary>
        int itemCount = 1;

        /// <summary>
        /// 現在のアイテムのデータ.
        /// </summary>
        ItemData currentItemData;

        /// <summary>
        /// 現在のアイテムの情報.
        /// </summary>
        HaveItemInfo currentItemInfo;

        /// <summary>
        /// 入力状態.
        /// </summary>
        UiContentSelectState selectState;

        /// <summary>
        /// 入力時間.
        /// </summary>
        float selectTime;

        /// <summary>
        /// 仮置きのアイテムの個数.
        /// </summary>
        int tempItemCount;

        /// <summary>
        /// 金額.
        /// </summary>
        int currentPrice;

        /// <summary>
        /// 交換可能数.
        /// </summary>
        short exchangeItemPossibleNum;

        /// <summary>
        /// 交換所のアイテム情報.
        /// </summary>
        ExchangeItemData currentExchangeData;
        #endregion


        #region プロパティ
        /// <summary>
        /// 表示状態か.
        /// </summary>
        public bool IsShow { private set; get; }
        #endregion


        #region 継承メソッド
        /// <summary>
        /// 更新.
        /// </summary>
        protected override void Update()
        {
            // Runs the inherited per-frame update first, then this panel's own count and confirm
            // handling.
            base.Update();
            
            // アイテムの個数
            Update_ItemCount();
        }
        #endregion


        #region メソッド
        /// <summary>
        /// アイテムの個数の更新.
        /// </summary>
        void Update_ItemCount()
        {
            // While isUpdate is false, neither count stepping nor Circle confirmation is handled.
            if (!isUpdate) { return; }
            
            // 個数が増減できる場合
            if (isNumberObject)
            {
                // Only stackable items step their count; Open sets isNumberObject false for
                // weapons and accessories, so those stay at the count Open gave them.
                ChackStickAndKey();
            }
            
            // 決定ボタンを押した場合
            if (InputManager.GetButtonDown(INPUT_CODE.Circle))
            {
                // What Circle does depends on the shop type stored by Init or Open; currentPrice
                // has already been kept equal to count times unit price by Update_Number.
                switch (uiShopType)
                {
                    case UiShopType.Buy:
                        // ChackMoney compares current money with currentPrice; when it is short
                        // nothing is bought and SE 4 plays instead of the purchase SE.
                        if (ChackMoney())
                        {
                            // 所持品を代入する
                            Update_HaveItem();
                            // Init(UiShopBuyWindow) stores this parent; the null check skips the
                            // callback when no buy window has been set.
                            if (shopBuyWindow != null)
                            {
                                // 色を変える
                                shopBuyWindow.PressCross(true);
                            }
                        }
                        else
                        {
                            // 所持額不足のSE
                            UiShopManager.PlayShopSE(4);
                        }
                        // Buy ends here, so a purchase never touches the sell or special parents.
                        break;
                    case UiShopType.Sell:
                    // Sell and Special share the commit step below; Update_HaveItem itself
                    // branches on uiShopType to remove, add or exchange.
                    case UiShopType.Special:
                        // 所持品を代入する
                        Update_HaveItem();
                        // The sell and special parents are each notified only when set, so one
                        // panel can serve either.
                        if (shopSellWindow != null)
                        {
                            // 色を変える
                            if (currentItemInfo == null)
                            {
                                // For stackable stock the parent gets true only when none of the
                                // item is left, e.g. selling all 5 of 5 leaves 0 and passes true,
                                // while selling 3 of 5 leaves 2 and passes false.
                                shopSellWindow.PressCross(ItemManager.GetHaveItemNum(currentItemData.param.id) <= 0);
                            }
                            else
                            {
                                // When selling an item picked by unique ID the parent is passed
                                // true without checking the remaining stock.
                                shopSellWindow.PressCross(true);
                            }
                        }
                        // The special window is passed false first, and true second unless its
                        // state is confirmationItem.
                        if (shopSpecialWindow != null)
                        {
                            // 表示更新
                            shopSpecialWindow.OnPressCross(false, shopSpecialWindow.SpecialState != UiShopSpecialWindow.ShopSpecialState.confirmationItem);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// スティックとボタン押した状態.
        /// </summary>
        void ChackStickAndKey()
        {
            // Directions are tested in the order up, down, left, right, so only one is applied per
            // frame; each accepts either of two stick queries or the matching D-pad repeat flag.
            if (InputManager.GetLeftStick(InputManager.JOYSTICK.INPUT_UP, true) ||
                InputManager.GetLeftStick(InputManager.JOYSTICK.NOW_INPUT_UP, true) ||
                InputManager.IsDpadUpRepeat)
            {
                // 上
                Update_Select(MoveDirection.UP);
            }
            else if (
                InputManager.GetLeftStick(InputManager.JOYSTICK.INPUT_DOWN, true) ||
                InputManager.GetLeftStick(InputManager.JOYSTICK.NOW_INPUT_DOWN, true) ||
                InputManager.IsDpadDownRepeat)
            {
                // 下
                Update_Select(MoveDirection.DOWN);
            }
            else if (
                InputManager.GetLeftStick(InputManager.JOYSTICK.INPUT_LEFT, true) ||
                InputManager.GetLeftStick(InputManager.JOYSTICK.NOW_INPUT_LEFT, true) ||
                InputManager.IsDpadLeftRepeat)
            {
                // 左
                Update_Select(MoveDirection.LEFT);
            }
            else if (
                InputManager.GetLeftStick(InputManager.JOYSTICK.INPUT_RIGHT, true) ||
                InputManager.GetLeftStick(InputManager.JOYSTICK.NOW_INPUT_RIGHT, true) ||
                InputManager.IsDpadRightRepeat)
            {
                // 右
                Update_Select(MoveDirection.RIGHT);
            }
            else
            {
                // With no direction held, the repeat timer and state are reset, so the next press
                // steps at once instead of waiting out a delay.
                selectTime = 0;
                selectState = UiContentSelectState.Wait;
            }
        }
        
        /// <summary>
        /// 更新.
        /// </summary>
        private void Update_Select(UiChoices.MoveDirection _direction)
        {
            // The first frame of a press, in state Wait, steps the count immediately; later frames
            // only step after the delay for the current repeat state has elapsed.
            if (selectState == UiContentSelectState.Wait)
            {
                switch (_direction)
                {
                    // Up and right raise the count and pulse the up arrow; down and left lower it
                    // and pulse the down arrow.
                    case UiChoices.MoveDirection.UP:
                        // 個数増
                        itemCount++;
                        Update_Number();
                        ArrowAnime(true);
                        break;
                    case UiChoices.MoveDirection.DOWN:
                        // 個数減
                        itemCount--;
                        Update_Number();
                        ArrowAnime(false);
                        break;
                    case UiChoices.MoveDirection.LEFT:
                        // 個数減
                        itemCount -= 10;
                        Update_Number();
                        ArrowAnime(false);
                        break;
                    case UiChoices.MoveDirection.RIGHT:
                        // 個数増
                        itemCount += 10;
                        Update_Number();
                        ArrowAnime(true);
                        break;
                }
                // カーソル遷移
                selectState = selectState.ToNext();
            }
            else
            {
                // 各状態の切り替え時間
                float tempTime = 0;
                // Only First and Second have a delay; any other non-Wait state leaves tempTime at
                // 0, so while in such a state the count steps on every frame.
                switch (selectState)
                {
                    case UiContentSelectState.First:
                        tempTime = UiCommon.ContentSelectSpeed_First;
                        break;
                    case UiContentSelectState.Second:
                        tempTime = UiCommon.ContentSelectSpeed_Second;
                        break;
                }
                // selectTime sums frame times and is zeroed after each repeated step, so with a
                // delay of d seconds a held direction steps once per d seconds.
                selectTime += Time.deltaTime;
                // セレクトスピードよりも経過していた場合
                if (selectTime >= tempTime)
                {
                    // Same step table as the immediate branch above, applied once the delay is
                    // met.
                    switch (_direction)
                    {
                        case UiChoices.MoveDirection.UP:
                            // 個数増
                            itemCount++;
                            Update_Number();
                            ArrowAnime(true);
                            break;
                        case UiChoices.MoveDirection.DOWN:
                            // 個数減
                            itemCount--;
                            Update_Number();
                            ArrowAnime(false);
                            break;
                        case UiChoices.MoveDirection.LEFT:
                            // 個数減
                            itemCount -= 10;
                            Update_Number();
                            ArrowAnime(false);
                            break;
                        case UiChoices.MoveDirection.RIGHT:
                            // 個数増
                            itemCount += 10;
                            Update_Number();
                            ArrowAnime(true);
                            break;
                    }
                    // Zeroing here starts the timing of the next repeat from this step.
                    selectTime = 0;
                    // カーソル遷移
                    selectState = selectState.ToNext();
                }
            }
        }
        
        /// <summary>
        /// 初期化.
        /// </summary>
        /// <param name="mainWin">メインウィンドウ.</param>
        public void Init(UiShopBuyWindow mainWin)
        {
            // Each overload stores the shop type and parent window before the shared Init hides
            // the panel; mainUiBase is set to the same parent in all three.
            uiShopType = UiShopType.Buy;
            shopBuyWindow = mainWin;
            mainUiBase = mainWin;
            Init();
        }

        /// <summary>
        /// 初期化.
        /// </summary>
        /// <param name="mainWin">メインウィンドウ.</param>
        public void Init(UiShopSellWindow mainWin)
        {
            // Same as the buy overload but stores the sell parent and type.
            uiShopType = UiShopType.Sell;
            shopSellWindow = mainWin;
            mainUiBase = mainWin;
            Init();
        }

        /// <summary>
        /// 初期化.
        /// </summary>
        /// <param name="mainWin">メインウィンドウ.</param>
        public void Init(UiShopSpecialWindow mainWin)
        {
            // Same as the buy overload but stores the special parent and type.
            uiShopType = UiShopType.Special;
            shopSpecialWindow = mainWin;
            mainUiBase = mainWin;
            Init();
        }
        
        /// <summary>
        /// 初期化.
        /// </summary>
        public void Init()
        {
            // Arrow animators start disabled; ArrowAnimeCoroutine enables one only while its pulse
            // plays.
            if (upArrowAnime != null)
            {
                upArrowAnime.enabled = false;
            }
            if (downArrowAnime != null)
            {
                downArrowAnime.enabled = false;
            }
            // X is tested with Unity's object truth check, so an unassigned or destroyed label is
            // skipped.
            if (X)
            {
                X.text = UiCommon.FONT_MULTIPLICATION;
            }
            // The panel starts hidden, with IsShow false, after the inherited Initialize and
            // SetActive(false).
            IsShow = false;
            Initialize();
            SetActive(false);
        }
        
        /// <summary>
        /// 開く.
        /// </summary>
        /// <param name="_shopType">ショップタイプ.</param>
        /// <param name="_itemId">アイテムID.</param>
        public void Open(UiShopType _shopType, int _itemId, int _itemUniqueId = 0)
        {
            // The shop type is stored first because the exchange limit below and Update_Number
            // both read it.
            uiShopType = _shopType;
            
            // 交換できる数を格納
            exchangeItemPossibleNum = 99;
            if (uiShopType == UiShopType.Special)
            {
                // 必要アイテムの数を回す
                int count = currentExchangeData.needMaterialIdList.Count;
                for (int i = 0; i < count; i++)
                {
                    // 必要数
                    short needNum = currentExchangeData.needMaterialNumList[i];
                    // 現在所持数
                    uint havNum = Common.GetSellCount(UiShopManager.currentShopId, currentExchangeData.needMaterialIdList[i]);
                    // The held amount is the per-shop tally from Common.GetSellCount, which the
                    // Sell branch of Update_HaveItem raises for materials; integer division drops
                    // partial exchanges.
                    if (exchangeItemPossibleNum > (havNum / needNum))
                    {
                        exchangeItemPossibleNum = (short)(havNum / needNum);
                    }
                }
            }
            // Hands over to the count and display setup once the type and limit are in place.
            Open(_itemId, _itemUniqueId);
        }

        /// <summary>
        /// 開く.
        /// </summary>
        /// <param name="_itemId">アイテムID.</param>
        public void Open(int _itemId, int _itemUniqueId = 0)
        {
            // IsShow and the cached item are set before the lookups, so when a lookup fails the
            // method returns with IsShow true, both item fields null and SetActive(true) not
            // called.
            IsShow = true;
            currentItemData = null;
            currentItemInfo = null;
            // アイテムマスターから取得できなかった場合
            if (!ParameterManager.GetItemData(_itemId, out currentItemData)) { return; }
            
            // 装備品の場合
            if (_itemUniqueId != 0)
            {
                // A non-zero unique ID marks an individual owned item; it is narrowed to short for
                // the lookup.
                currentItemInfo = ItemManager.GetItemInfoFromUniqueId((short)_itemUniqueId);
                // ユニークＩＤから取得できない場合
                if (currentItemInfo == null) { return; }
            }

            // 名前を保存する
            if (itemName != null)
            {
                itemName.text = currentItemData.param.name;
            }

            // 個数を１に
            // 売る場合のみ、アイテムの保存数を代入する
            if (uiShopType == UiShopType.Sell && currentItemData.type == ITEM_TYPE.MATERIAL)
            {
                // Selling a material starts at the full held count, e.g. holding 12 starts at 12;
                // a held count of 0 or less falls back to 1, and every other case starts at 1.
                itemCount = ItemManager.GetHaveItemNum(_itemId);
                if (itemCount <= 0)
                {
                    itemCount = 1;
                }
            }
            else
            {
                itemCount = 1;
            }
            // tempItemCount is set to 1 before Update_Number, so the count SE plays on opening
            // only when the clamped starting count is not 1, e.g. selling a stack of 12.
            tempItemCount = 1;
            Update_Number();

            // Weapons and accessories hide the count part and, through Update_ItemCount, ignore
            // direction input.
            switch (currentItemData.type)
            {
                case ITEM_TYPE.WEAPON:
                case ITEM_TYPE.ACCESSORY:
                    isNumberObject = false;
                    break;
                default:
                    isNumberObject = true;
                    break;
            }

            if (numberObject != null)
            {
                numberObject.SetActive(isNumberObject);
            }
            if (priceObject)
            {
                // The price part is hidden for exchanges, which cost materials instead of money.
                priceObject.SetActive((uiShopType != UiShopType.Special));
            }
            if (sellText)
            {
                // The action label comes from ToSellText for the current shop type.
                sellText.text = uiShopType.ToSellText();
            }
            SetActive(true);
        }
        
        /// <summary>
        /// 閉じる.
        /// </summary>
        public void Close()
        {
            // Only hides the panel; the cached item data stays until the next Open.
            IsShow = false;
            SetActive(false);
        }
        
        /// <summary>
        /// 交換できるアイテムの情報をセットする.
        /// </summary>
        /// <param name="_exchange">交換アイテム情報.</param>
        public void SetExchangerItemData(ExchangeItemData _exchange)
        {
            // Stores the exchange entry read by Open(UiShopType, ...) and by the Special branch of
            // Update_HaveItem.
            currentExchangeData = _exchange;
        }

        /// <summary>
        /// 所持金の有無.
        /// </summary>
        /// <returns>金額分以上の場合は真</returns>
        bool ChackMoney()
        {
            // Inclusive, so money exactly equal to the price passes.
            return Common.GetMoney() >= currentPrice;
        }
        
        /// <summary>
        /// 所持品を代入する.
        /// </summary>
        void Update_HaveItem()
        {
            switch (uiShopType)
            {
                // Buy adds itemCount of the item and subtracts currentPrice, narrowing the count
                // to ushort and the price to uint.
                case UiShopType.Buy:
                    // アイテム追加
                    ItemManager.AddHaveItem(currentItemData.param.id, (ushort)itemCount);

                    // 金額の消費
                    Common.SubMoney((uint)currentPrice);
                    break;
                case UiShopType.Sell:
                    // アイテム削除
                    if (currentItemInfo == null)
                    {
                        // Stackable items are removed by item ID, a unique item by its own unique
                        // ID.
                        ItemManager.RemoveHaveItem(currentItemData.param.id, (ushort)itemCount);
                    }
                    else
                    {
                        ItemManager.RemoveHaveInfoItem(currentItemInfo.uniqueId, (ushort)itemCount);
                    }
                    
                    // 素材だった場合
                    if (currentItemData.type == ITEM_TYPE.MATERIAL)
                    {
                        Common.AddSellCount(UiShopManager.currentShopId, currentItemData.param.id, (uint)itemCount);
                    }

                    // 金額の追加
                    Common.AddMoney((uint)currentPrice);
                    break;
                // Special adds the item without touching money; when Common.IsExchange approves,
                // each material's tally is passed its need times the count, e.g. a need of 2 over
                // 3 exchanges passes 6.
                case UiShopType.Special:
                    // アイテム追加
                    ItemManager.AddHaveItem(currentItemData.param.id, (ushort)itemCount);
                    
                    // 交換できる場合
                    if (Common.IsExchange(UiShopManager.currentShopId, ref currentExchangeData))
                    {
                        // 必要数の設定
                        for (int i = 0; i < currentExchangeData.needMaterialIdList.Count; i++)
                        {
                            int tempNeedNum = (currentExchangeData.needMaterialNumList[i] * itemCount);
                            Common.ResetSellCount(UiShopManager.currentShopId, currentExchangeData.needMaterialIdList[i], tempNeedNum);
                        }
                    }
                    break;
            }

            // 所持金を代入する
            UiShopManager.ResidentWindow.Update_Money();

            // SE再生
            UiShopManager.PlayShopSE(11);
        }
        
        /// <summary>
        /// 個数の更新.
        /// </summary>
        void Update_Number()
        {
            ushort tempHave = 0;
            // Clamps itemCount for the current shop type, shows only the arrows that can still
            // move it, and recomputes currentPrice for Buy and Sell before writing the labels.
            switch (uiShopType)
            {
                case UiShopType.Buy:
                    // Buy is first held to 1..99, and the arrows are chosen from that clamp.
                    if (itemCount <= 1)
                    {
                        itemCount = 1;
                    }
                    else if (itemCount >= 99)
                    {
                        itemCount = 99;
                    }

                    if (itemCount <= 1)
                    {
                        SetupArrowActive(true, false);
                    }
                    else if (itemCount >= 99)
                    {
                        SetupArrowActive(false, true);
                    }
                    else
                    {
                        SetupArrowActive(true, true);
                    }

                    // 所持数文足さないと上限超えるようならば代入する
                    tempHave = ItemManager.GetHaveItemNum(currentItemData.param.id);
                    // The limit of 99 includes what is already held, e.g. holding 95 and asking 10
                    // gives 99 - 95 = 4, and the up arrow is hidden again after the arrow choice
                    // above.
                    if ((itemCount + tempHave) >= 99)
                    {
                        itemCount = (99 - tempHave);
                        if (upArrowAnime != null)
                        {
                            upArrowAnime.gameObject.SetActive(false);
                        }
                    }

                    // 値段代入
                    currentPrice = (itemCount * currentItemData.param.buyPrice);

                    // 所持金足りない場合は色を変えておく
                    if (ChackMoney())
                    {
                        // The price turns red when money falls short of the new currentPrice and
                        // black otherwise, so the colour tracks every count change.
                        price.color = UiCommon.color_Black;
                    }
                    else
                    {
                        price.color = UiCommon.color_Red;
                    }
                    break;
                case UiShopType.Sell:
                    // tempHave is the held stack count; for accessories each character whose
                    // equipped accessory unique ID matches tempInfo is counted as reserved.
                    tempHave = ItemManager.GetHaveItemNum(currentItemData.param.id);
                    
                    // 装備もしている効果アイテムの場合
                    HaveItemInfo tempInfo = ItemManager.GetItemInfo(currentItemData.param.id);
                    int tempAddNum = 0;
                    // Only accessories are checked for equipped copies; other types keep
                    // tempAddNum at 0.
                    if (currentItemData.type == ITEM_TYPE.ACCESSORY)
                    {
                        // キャラのパラメータ分回す
                        for (int i = 0; i < ParameterManager.CharacterParameter.Count; i++)
                        {
                            CharacterParameter tempCharaParam = ParameterManager.CharacterParameter[i];
                            if (tempCharaParam.EquipAccessoryUniqueItemID == tempInfo.uniqueId)
                            {
                                tempAddNum++;
                            }
                        }
                    }

                    // Sell is clamped to 1..(held minus equipped), e.g. 4 held with 1 equipped
                    // caps a count of 10 at 3.
                    if (itemCount <= 1)
                    {
                        itemCount = 1;
                    }
                    else if (itemCount >= tempHave - tempAddNum)
                    {
                        itemCount = tempHave - tempAddNum;
                    }

                    if (itemCount <= 1)
                    {
                        // At a count of 1 the up arrow shows only when more than one is held.
                        SetupArrowActive(tempHave > 1, false);
                    }
                    else if (itemCount >= (tempHave - tempAddNum))
                    {
                        SetupArrowActive(false, true);
                    }
                    else
                    {
                        SetupArrowActive(true, true);
                    }

                    // 値段代入
                    currentPrice = (itemCount * currentItemData.param.sellPrice);
                    break;
                // Special is held to at least 1 and at most the smallest of
                // exchangeItemPossibleNum, 99 and the number of entries in the saved held-item
                // list, e.g. a limit of 5, a list of 40 and a count of 8 give 5.
                case UiShopType.Special:
                    // 交換アイテムは最低1は交換可能
                    if (itemCount <= 1)
                    {
                        itemCount = 1;
                        SetupArrowActive(true, false);
                    }
                    // 交換可能数をこえているならば交換可能数に代入
                    else if (itemCount >= exchangeItemPossibleNum ||
                        itemCount >= 99 ||
                        itemCount >= SaveDataManager.GetHaveItemList().Count)
                    {
                        itemCount = exchangeItemPossibleNum;
                        if (itemCount > 99)
                        {
                            itemCount = 99;
                        }
                        if (itemCount > SaveDataManager.GetHaveItemList().Count)
                        {
                            itemCount = SaveDataManager.GetHaveItemList().Count;
                        }
                        
                        SetupArrowActive(false, true);
                    }
                    else
                    {
                        SetupArrowActive(true, true);
                    }
                    
                    // その中で数が1か交換可能数が1かならば
                    if (itemCount == 1 && exchangeItemPossibleNum == 1)
                    {
                        // With only one exchange possible and a count of 1, both arrows are
                        // hidden.
                        SetupArrowActive(false, false);
                    }
                    break;
            }

            // 数字を反映する
            if (number != null)
            {
                // Labels are written after every clamp, so they always show the final count and
                // price.
                number.text = itemCount.ToString();
            }
            if (price != null)
            {
                price.text = currentPrice.ToString();
            }

            // SE再生
            if (tempItemCount != itemCount)
            {
                // SE 2 plays only when the clamped count actually changed, so pushing against a
                // limit is silent.
                UiShopManager.PlayShopSE(2);
                tempItemCount = itemCount;
            }
        }
        
        /// <summary>
        /// 矢印表示のセットアップ.
        /// </summary>
        /// <param name="isUp">上矢印の表示.</param>
        /// <param name="isDown">下矢印の表示.</param>
        void SetupArrowActive(bool isUp, bool isDown)
        {
            // A hidden arrow is first reset to the start of ui_shop_arrow; each animator is left
            // disabled, to be enabled only by ArrowAnimeCoroutine.
            if (upArrowAnime != null)
            {
                if (!isUp)
                {
                    upArrowAnime.Play("ui_shop_arrow", 0, 0);
                }
                upArrowAnime.gameObject.SetActive(isUp);
                upArrowAnime.enabled = false;
            }

            if (downArrowAnime != null)
            {
                if (!isDown)
                {
                    downArrowAnime.Play("ui_shop_arrow", 0, 0);
                }
                downArrowAnime.gameObject.SetActive(isDown);
                downArrowAnime.enabled = false;
            }
        }
        
        /// <summary>
        /// 矢印のアニメーション.
        /// </summary>
        /// <param name="isUp">上矢印出るかのフラグ.</param>
        void ArrowAnime(bool isUp)
        {
            // Runs the pulse as a coroutine on this component so stepping does not wait for it to
            // finish.
            StartCoroutine(ArrowAnimeCoroutine(isUp));
        }
        
        /// <summary>
        /// 矢印のアニメーションコルーチン.
        /// </summary>
        /// <param name="isUp">上矢印出るかのフラグ.</param>
        /// <returns>コルーチン.</returns>
        IEnumerator ArrowAnimeCoroutine(bool isUp)
        {
            // The chosen animator is enabled only while UiPlay runs through GameManager.StartIE,
            // then disabled again to hold its last pose.
            if (isUp)
            {
                upArrowAnime.enabled = true;
                yield return GameManager.StartIE(upArrowAnime.UiPlay("ui_shop_arrow"));
                upArrowAnime.enabled = false;
            }
            else
            {
                downArrowAnime.enabled = true;
                yield return GameManager.StartIE(downArrowAnime.UiPlay("ui_shop_arrow"));
                downArrowAnime.enabled = false;
            }
        }
        #endregion
    }

    /// <summary>
    /// ショップタイプの拡張メソッド.
    /// </summary>
    public static class UiShopTypeExt
    {
        /// <summary>
        /// 売却テキストの取得.
        /// </summary>
        /// <param name="_type">ショップタイプ.</param>
        /// <returns>UIメッセージ.</returns>
        public static string ToSellText(this UiShopType _type)
        {
            // Types with no case, such as None, return the empty string; the lookup's success
            // result is not checked.
            string message = string.Empty;
            switch (_type)
            {
                case UiShopType.Buy:
                    ParameterManager.GetUIMessageData("SHOP31", out message);
                    break;
                case UiShopType.Sell:
                    ParameterManager.GetUIMessageData("SHOP30", out message);
                    break;
                case UiShopType.Special:
                    ParameterManager.GetUIMessageData("SHOP68", out message);
                    break;
            }
            return message;
        }
    }
}
