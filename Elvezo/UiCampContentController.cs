/*
 * Runs a scrolling, selectable list pane shared by the weapon, item, skill, accessory, materia,
 * shop, story, save/load and result windows. An InitializeCoroutine overload turns the
 * InfiniteScroll pool into a ring of rows linked up and down. A Set… method then builds a data
 * list, sets the row count with SetupShowContentNum and places the cursor with Reset_Top,
 * Reset_Bottom or an in-place refill. Each frame Update_ContentList reads input, moves the cursor
 * through Update_Select, Update_Content or SendPage, and eases the grid toward destinationPos.
 * currentContentNo (data position), currentContentIndex (pool slot) and currentContentShowIndex
 * (view row) must stay in step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Elvezo
{
    /// <summary>
    /// One component serves every list kind. Almost every switch below branches on type, and each
    /// branch reads its own data list and its own window field, so the Set… method a window calls
    /// has to match the type this pane carries.
    /// </summary>
    public class UiCampContentController : UiCampChoices
    {
        /// <summary>
        /// ContentState has several jobs. As a request to the Set… methods, Up resets to the first
        /// row, Down resets to the last row and Center refills in place. As gridMoveState it gives
        /// the easing direction, with Center meaning idle. SetupContents also takes One to fill
        /// only the current row, and None marks that the refill after a scroll has been done.
        /// </summary>
        public enum ContentState
        {
            Up,
            Down,
            Center,
            One,
            None
        }

        /// <summary>
        /// Chooses the branch in SetContents, SetupContents, Reload and Update_ContentList. It is
        /// serialized, but the shop InitializeCoroutine overloads, SetBuyItemContent and
        /// SetSellItemContent overwrite it. The default Not matches none of the cases below, so
        /// such a pane is never filled.
        /// </summary>
        [SerializeField]
        private CampType type = CampType.Not;

        /// <summary>
        /// Initialization takes this ScrollRect's RectTransform as showRect (the fixed viewport)
        /// and its content as gridRect (the part that moves). Most scrolling code uses both without
        /// a null check.
        /// </summary>
        [SerializeField]
        private ScrollRect scrollRect;

        /// <summary>
        /// Supplies the pooled row objects that make up contentList. Initialization builds
        /// contentList only when this is set, and nearly every member indexes contentList.
        /// </summary>
        [SerializeField]
        private InfiniteScroll infiniteScroll;

        /// <summary>
        /// Shown only when the item count is larger than the rows that fit. Initialization saves
        /// its size into baseSBSize for SetSBSize.
        /// </summary>
        [SerializeField]
        private Scrollbar scrollBar;

        /// <summary>
        /// backgroud and backgroud02 are swapped by SetBGTexture. Initialization saves backgroud's
        /// size only when backgroud02 is assigned, and SetSmallBGSize resizes backgroud.
        /// </summary>
        [SerializeField]
        private GameObject backgroud;

        [SerializeField]
        private GameObject backgroud02;

        /// <summary>
        /// Called when the cursor tries to go up past the first row. A true result leaves the
        /// cursor where it is; false or no handler wraps it to the last row.
        /// </summary>
        private UiCampDelegate.ReturnFlag onSelectTopContent;

        /// <summary>
        /// Called when the cursor tries to go down past the last row. A true result leaves the
        /// cursor in place; false or no handler wraps it to the first row.
        /// </summary>
        private UiCampDelegate.ReturnFlag onSelectUnderContent;

        // Flag.
        private bool isEnable = true;

        // 武器かアクセが切り替わって、スクロール座標をリセットするときだけ使う（Reloadでリセットするとスクロール座標が常にリセットされるから）
        private bool isCCSelect;

        // Update.
        private bool isUpdate = true;

        // 最終的に使う可能性のあるパラメータ.
        // スキル画面で武器の攻撃力とか防御力使います……
        private CharacterParameter parameter;

        /// <summary>
        /// Chooses which saved sort order SaveDataManager reads and writes. It is set by
        /// SetContents (WEAPON), the slot overload of SetContents (DUMMYSTONE), SetItemContent and
        /// SetSellItemContent.
        /// </summary>
        private ITEM_TYPE currentItemType;

        /// <summary>
        /// Kept so that Reload can rebuild the same shop category in Center mode.
        /// </summary>
        private UiShopBuyType currentBuyType;

        /// <summary>
        /// Kept so that Reload and SetupContents know which sell category is shown.
        /// </summary>
        private UiShopSellType currentSellType;

        /// <summary>
        /// Category whose rows SetupContents fills for Story_L and Story_S. Set by SetLargeStory
        /// and SetSmallStory even when they return early.
        /// </summary>
        private UiStoryCategory currentStoryType;

        // カーソル.
        private UiContentSelectState selectState;

        /// <summary>
        /// Seconds a direction has been held since the last move. Update_Select compares it with
        /// the repeat delay, and it is set back to 0 after each repeat move and when input stops.
        /// </summary>
        private float selectTime;

        /// <summary>
        /// The row that is highlighted now. Update_Content moves it along the UP and DOWN links
        /// that Initialization set up, while the reset and page methods assign it straight from
        /// contentList.
        /// </summary>
        private UiChoices currentContent;

        /// <summary>
        /// Zero-based position in the data list, kept within 0..contentMaxNum-1. Every fill in
        /// SetupContents starts from this value.
        /// </summary>
        private short currentContentNo;

        /// <summary>
        /// The pool slot in contentList that shows currentContentNo. It wraps round the pool, so
        /// with a pool of 10 item 23 sits in slot 3.
        /// </summary>
        private short currentContentIndex;

        /// <summary>
        /// The highlighted row's place in the view, counted from the top. SendPage uses it to work
        /// out how far a page moves currentContentNo.
        /// </summary>
        private short currentContentShowIndex;

        // コンテンツ配列.
        private List<UiCampContent> contentList = new List<UiCampContent>();

        // コンテンツの高さ
        private float contentHeight;

        // コンテンツの最大表示数
        private short contentShowMaxNum;

        // コンテンツの最大総数
        private short contentMaxNum;

        /// <summary>
        /// The fixed viewport. Its height fixes how many rows fit and where the bottom edge sits in
        /// SetupGridPosition.
        /// </summary>
        private RectTransform showRect;

        /// <summary>
        /// The moving grid. anchoredPosition.y is 0 at the top and grows as the list scrolls down.
        /// </summary>
        private RectTransform gridRect;

        /// <summary>
        /// Slot type used to filter materia, passed on to each row's SetMateria, and used by Reload
        /// to rebuild the same filtered list.
        /// </summary>
        private SLOT_TYPE currentSlotType;

        /// <summary>
        /// Up or Down while Update_ContentList is easing the grid, Center once it has arrived.
        /// SendPage does nothing unless it is Center.
        /// </summary>
        private ContentState gridMoveState = ContentState.Center;

        /// <summary>
        /// SetupGridPosition sets this to Up or Down when the view scrolls, which makes
        /// Update_Content refill the current row before it goes to None. It starts as Center, so
        /// the first cursor move after load also refills that row.
        /// </summary>
        private ContentState state = ContentState.Center;

        /// <summary>
        /// Where the grid should end up. Reset_Top sets it to zero and Reset_Bottom to the bottom
        /// offset. SetupGridPosition and SendPage move it one row or one page, and Reject moves it
        /// back one row.
        /// </summary>
        private Vector2 destinationPos = new Vector2();

        /// <summary>
        /// Set when auto-repeat reaches either end of the list. Update_Select then ignores input
        /// until ChackStickAndKey sees no direction or IsEnable is set to false.
        /// </summary>
        private bool isContentHighest;

        /// <summary>
        /// Holds the last value given to SetBGTexture.
        /// </summary>
        public bool isSmallCursor;

        // ウィンドウ内で選択できるコンテンツの件数.
        public int ActiveContentNum
        {
            get
            {
                // Counts rows whose GameObject is active. SetupShowContentNum turns on at most one
                // row per pool slot, so the count never goes above the pool size; for example, 3
                // items in a pool of 10 gives 3.
                int num = 0;
                for (int i = 0; i < contentList.Count; i++)
                {
                    if (contentList[i].gameObject.activeSelf)
                    {
                        num++;
                    }
                }
                return num;
            }
        }

        public int CurrentWeaponID
        {
            get
            {
                ItemData itemData;
                // Looks up the item shown in the highlighted pool row by its unique id. A failed
                // lookup gives 0 instead of an id.
                var result = ItemManager.GetItemDataFromUniqueId(contentList[currentContentIndex].uniqueId, out itemData);
                if (!result)
                {
                    return 0;
                }
                return itemData.param.id;
            }
        }

        public SkillData CurrentSkillData
        {
            // This and the next three properties read the highlighted pool slot, so they report
            // whatever SetupContents last wrote into that row.
            get { return contentList[currentContentIndex].skillData; }
        }

        public ItemData CurrentItemData
        {
            get { return contentList[currentContentIndex].CurrentItemData; }
        }

        public bool IsSelectContent
        {
            get { return contentList[currentContentIndex].IsContentSelect; }
        }

        public UiCampContent CurrentContent
        {
            get { return contentList[currentContentIndex]; }
        }

        public bool IsEnable
        {
            get { return isEnable; }
            // Turning the pane off deselects every row silently, lifts the end lock and sets the
            // repeat state to First. Until a frame passes with no direction held, even a fresh
            // press then waits ContentSelectSpeed_First before it moves.
            set
            {
                isEnable = value;
                if (!isEnable)
                {
                    for (int i = 0; i < contentList.Count; i++)
                    {
                        contentList[i].OnSelect(false, false);
                    }
                    isContentHighest = false;
                    selectTime = 0.0f;
                    selectState = UiContentSelectState.First;
                }
            }
        }

        public bool IsCCSelect
        {
            get { return isCCSelect; }
            // Update_ContentList overwrites this on every frame it gets past its early returns.
            set { isCCSelect = value; }
        }

        public short CurrentContentNo
        {
            get { return currentContentNo; }
        }

        public CharacterParameter character
        {
            // The CharacterParameter last passed to a SetContents overload, including null, which
            // those overloads store before they return.
            get { return parameter; }
        }

        /// <summary>
        /// コンテンツリストの更新処理.
        /// </summary>
        public void Update_ContentList()
        {
            // While a message window or select prompt is open, the pane takes no input and the
            // grid easing below is paused too.
            if (GuiManager.IsShowingMessageWindow)
            {
                return;
            }
            if (GuiManager.IsShowingSelectMessage)
            {
                return;
            }
            // currentContent is a Unity object, so this test also fails when the row has been
            // destroyed, not only when it is null.
            if (!isUpdate || !isEnable || !currentContent)
            {
                return;
            }
            // A list with one selectable row or none takes no input. The materia equip panes take
            // input even with a single row, so the player can still move to the pane next to them.
            if (type != CampType.Materia_acce && type != CampType.Materia_mine)
            {
                // With one active row or none, the grid easing and the input check are skipped as
                // well.
                if (ActiveContentNum <= 1)
                {
                    return;
                }
            }

            // Eases the grid toward destinationPos with Lerp, using a factor of 10 × the time
            // since the move began. It snaps to the target within 10 units or once the factor
            // passes 1, then returns to Center.
            if (gridMoveState != ContentState.Center)
            {
                var gridPos = gridRect.anchoredPosition;
                _delteTime += Time.deltaTime;
                // The factor grows each frame. At a steady 60 fps it is about 0.17 on the first
                // frame and reaches 1 on the sixth (0.1 s), when Lerp returns the target itself.
                gridPos.y = Mathf.Lerp(gridRect.anchoredPosition.y, destinationPos.y, 10 * _delteTime);
                gridRect.anchoredPosition = gridPos;
                switch (gridMoveState)
                {
                    case ContentState.Up:
                        // Up means the grid is moving toward a smaller y, so it has arrived once
                        // it is no more than 10 units above the target.
                        if (gridRect.anchoredPosition.y <= destinationPos.y + 10)
                        {
                            gridRect.anchoredPosition = destinationPos;
                            gridMoveState = ContentState.Center;
                            _delteTime = 0.0f;
                        }
                        break;

                    case ContentState.Down:
                        // Down is the mirror case: it has arrived once it is no more than 10 units
                        // below the target.
                        if (gridRect.anchoredPosition.y >= destinationPos.y - 10)
                        {
                            gridRect.anchoredPosition = destinationPos;
                            gridMoveState = ContentState.Center;
                            _delteTime = 0.0f;
                        }
                        else if (gridRect.anchoredPosition.y + showRect.sizeDelta.y > contentMaxNum * contentHeight)
                        {
                            gridPos = gridRect.anchoredPosition;
                            gridPos.y = contentMaxNum * contentHeight - showRect.sizeDelta.y;
                            gridMoveState = ContentState.Center;
                            _delteTime = 0.0f;
                        }
                        break;
                }
                // InfiniteScroll is updated only while the grid is moving, so the pool is placed
                // again as the grid eases.
                if (infiniteScroll)
                {
                    infiniteScroll.Update();
                }
            }

            // Input is read even while the grid is easing. SendPage ignores it then, but
            // Update_Content still moves the cursor and pushes destinationPos on.
            ChackStickAndKey();

            // isCCSelect stays true for as long as a direction is held, and goes false on the
            // first frame with no input.
            isCCSelect = selectState != UiContentSelectState.Wait;
        }

        /// <summary>
        /// The first press always goes through. Held input (the NOW_ stick states and pad repeat)
        /// counts only once a press has started, so a hold carried over from another screen does
        /// not move the cursor.
        /// </summary>
        private void ChackStickAndKey()
        {
            // Up is tested first, then down, left and right, so at most one direction acts in a
            // frame and a diagonal counts as its vertical part.
            if (InputManager.GetLeftStick(InputManager.JOYSTICK.INPUT_UP)
                || InputManager.IsDpadUp
                || (selectState != UiContentSelectState.Wait && InputManager.GetLeftStick(InputManager.JOYSTICK.NOW_INPUT_UP))
                || (selectState != UiContentSelectState.Wait && InputManager.IsDpadUpRepeat))
            {
                Update_Select(UiChoices.MoveDirection.UP);
            }
            else if (InputManager.GetLeftStick(InputManager.JOYSTICK.INPUT_DOWN)
                || InputManager.IsDpadDown
                || (selectState != UiContentSelectState.Wait && InputManager.GetLeftStick(InputManager.JOYSTICK.NOW_INPUT_DOWN))
                || (selectState != UiContentSelectState.Wait && InputManager.IsDpadDownRepeat))
            {
                Update_Select(UiChoices.MoveDirection.DOWN);
            }
            else if (InputManager.GetLeftStick(InputManager.JOYSTICK.INPUT_LEFT)
                || InputManager.IsDpadLeft
                || (selectState != UiContentSelectState.Wait && InputManager.GetLeftStick(InputManager.JOYSTICK.NOW_INPUT_LEFT))
                || (selectState != UiContentSelectState.Wait && InputManager.IsDpadLeftRepeat))
            {
                Update_Select(UiChoices.MoveDirection.LEFT);
            }
            else if (InputManager.GetLeftStick(InputManager.JOYSTICK.INPUT_RIGHT)
                || InputManager.IsDpadRight
                || (selectState != UiContentSelectState.Wait && InputManager.GetLeftStick(InputManager.JOYSTICK.NOW_INPUT_RIGHT))
                || (selectState != UiContentSelectState.Wait && InputManager.IsDpadRightRepeat))
            {
                Update_Select(UiChoices.MoveDirection.RIGHT);
            }
            else
            {
                // コンテンツ最上or下部分にいる場合、押され続けていたらAltCursorの描画音を鳴らさないようにする
                isContentHighest = false;
                selectTime = 0.0f;
                selectState = UiContentSelectState.Wait;
            }
        }

        /// <summary>
        /// Repeat timing: the first press moves at once, the next move comes after
        /// ContentSelectSpeed_First, and after that every ContentSelectSpeed_Second. ToNext steps
        /// the state up each time.
        /// </summary>
        private void Update_Select(UiChoices.MoveDirection _direction, bool isPlaySE = true)
        {
            // While the end lock is set, input does nothing, and selectTime is not advanced
            // either.
            if (isContentHighest)
            {
                return;
            }
            if (selectState == UiContentSelectState.Wait)
            {
                // From Wait the move happens on this frame with no delay. UP and DOWN move one
                // row; LEFT and RIGHT page up and down.
                switch (_direction)
                {
                    case UiChoices.MoveDirection.UP:
                        Update_Content(true, isPlaySE: isPlaySE);
                        break;
                    case UiChoices.MoveDirection.DOWN:
                        Update_Content(false, isPlaySE: isPlaySE);
                        break;
                    case UiChoices.MoveDirection.LEFT:
                        SendPage(true);
                        break;
                    case UiChoices.MoveDirection.RIGHT:
                        SendPage(false);
                        break;
                }
                selectState = selectState.ToNext();
                return;
            }

            // Any state other than First or Second leaves the delay at 0, so a move then happens
            // on every frame the direction is held.
            var selectSpeed = 0.0f;
            switch (selectState)
            {
                case UiContentSelectState.First:
                    selectSpeed = UiCommon.ContentSelectSpeed_First;
                    break;
                case UiContentSelectState.Second:
                    selectSpeed = UiCommon.ContentSelectSpeed_Second;
                    break;
            }

            // selectTime carries over from frame to frame. With a delay of d seconds at 60 fps,
            // about 60·d frames pass between moves.
            selectTime += Time.deltaTime;
            if (selectTime >= selectSpeed)
            {
                switch (_direction)
                {
                    case UiChoices.MoveDirection.UP:
                        Update_Content(true, isPlaySE: isPlaySE);
                        break;
                    case UiChoices.MoveDirection.DOWN:
                        Update_Content(false, isPlaySE: isPlaySE);
                        break;
                    case UiChoices.MoveDirection.LEFT:
                        SendPage(true);
                        break;
                    case UiChoices.MoveDirection.RIGHT:
                        SendPage(false);
                        break;
                }
                selectTime = 0.0f;
                selectState = selectState.ToNext();
            }
        }

        /// <summary>
        /// Moves the cursor one row. At either end it calls the top or bottom hook; if there is no
        /// hook, or the hook returns false, it wraps to the other end.
        /// </summary>
        private void Update_Content(bool _isUp, bool isPlaySE = true)
        {
            // While the key is held in auto-repeat (Second state), reaching either end locks
            // further moves through isContentHighest instead of wrapping. The lock lifts only when
            // the key is let go.
            if (currentContentNo <= 0 || currentContentNo >= contentMaxNum - 1)
            {
                if (selectState == UiContentSelectState.Second)
                {
                    isContentHighest = true;
                    return;
                }
            }
            // Going up from the first row: a hook that returns true keeps the cursor here, and
            // otherwise Reset_Bottom jumps to the last item with the select sound.
            if (currentContentNo <= 0 && _isUp)
            {
                if (onSelectTopContent != null)
                {
                    if (!onSelectTopContent())
                    {
                        Reset_Bottom(true);
                    }
                }
                else
                {
                    Reset_Bottom(true);
                }
                return;
            }
            else if (currentContentNo >= contentMaxNum - 1 && !_isUp)
            {
                if (onSelectUnderContent != null)
                {
                    if (!onSelectUnderContent())
                    {
                        // currentContentNo is set to the last index before Reset_Top. Reset_Top
                        // sets it back to 0, so this write has no effect on the result.
                        currentContentNo = (short)(contentMaxNum - 1);
                        Reset_Top(true);
                    }
                }
                else
                {
                    currentContentNo = (short)(contentMaxNum - 1);
                    Reset_Top(true);
                }

                return;
            }

            // The move needs an UP or DOWN link. Without one, none of the counters change and the
            // highlight stays.
            if (!currentContent.GetMoveDirectionChoices(_isUp ? UiChoices.MoveDirection.UP : UiChoices.MoveDirection.DOWN))
            {
                return;
            }

            // Index moves on the looping pool and wraps at both ends. ShowIndex is the row's slot
            // on screen, clamped to 0..contentShowMaxNum-1, so at the edge it stays put while the
            // grid scrolls.
            if (_isUp)
            {
                // Example of the wrap: with a pool of 10, moving up from slot 0 goes to slot 9
                // while currentContentNo drops by one.
                currentContentNo--;
                currentContentIndex--;
                if (currentContentIndex < 0)
                {
                    currentContentIndex = (short)(contentList.Count - 1);
                }
                currentContentShowIndex--;
                if (currentContentShowIndex < 0)
                {
                    currentContentShowIndex = 0;
                }
            }
            else
            {
                // Going down, the index wraps to slot 0 after the last slot of the pool.
                currentContentNo++;
                currentContentIndex++;
                if (currentContentIndex >= contentList.Count)
                {
                    currentContentIndex = 0;
                }
                currentContentShowIndex++;
                if (currentContentShowIndex >= contentShowMaxNum)
                {
                    currentContentShowIndex = (short)(contentShowMaxNum - 1);
                }
            }
            // The grid target has to be set before the refill. SetupGridPosition marks state as Up
            // or Down when the view scrolls, and only then is the newly exposed row filled (state
            // One).
            SetupGridPosition(_isUp);

            // 更新
            if (state != ContentState.None)
            {
                // One writes the data for the new currentContentNo into its pool slot. This is
                // done only after a scroll, or for the first move after load.
                SetupContents(ContentState.One);
                state = ContentState.None;
            }

            // The old row is deselected without sound. The new row is set active whatever
            // SetupShowContentNum did to it, and it plays the select sound when isPlaySE is true.
            currentContent.OnSelect(false, false);
            // Moves the cursor along the same UP/DOWN link checked above, so this is non-null
            // whenever that check passed.
            currentContent = currentContent.GetMoveDirectionChoices(_isUp ? UiChoices.MoveDirection.UP : UiChoices.MoveDirection.DOWN);
            currentContent.SetActive(true);
            currentContent.OnSelect(true, isPlaySE);
        }

        // 武器ウィンドウ初期化.
        public void InitializeCoroutine(UiCampWeaponWindow mainWin)
        {
            // Every overload does the same three steps in this order: it stores the owning window,
            // builds the pool through Initialization, and then hands that window to each row. The
            // loop needs contentList, which Initialization fills.
            campWeaponWindow = mainWin;
            mainUiBase = mainWin;
            Initialization();
            for (int i = 0; i < contentList.Count; i++)
            {
                contentList[i].Init(campWeaponWindow);
            }
        }

        // アイテムウィンドウ初期化.
        public void InitializeCoroutine(UiCampItemWindow mainWin)
        {
            campItemWindow = mainWin;
            mainUiBase = mainWin;
            Initialization();
            for (int i = 0; i < contentList.Count; i++)
            {
                contentList[i].Init(campItemWindow);
            }
        }

        // スキルウィンドウ初期化.
        public void InitializeCoroutine(UiCampSkillWindow mainWin)
        {
            campSkillWindow = mainWin;
            mainUiBase = mainWin;
            Initialization();
            for (int i = 0; i < contentList.Count; i++)
            {
                contentList[i].Init(campSkillWindow);
            }
        }

        // アクセウィンドウ初期化.
        public void InitializeCoroutine(UiCampAccessoriesWindow mainWin)
        {
            campAccessoriesWindow = mainWin;
            mainUiBase = mainWin;
            Initialization();
            for (int i = 0; i < contentList.Count; i++)
            {
                contentList[i].Init(campAccessoriesWindow);
            }
        }

        // マテリアウィンドウ初期化.
        public void InitializeCoroutine(UiCampMateriaWindow mainWin)
        {
            campMateriaWindow = mainWin;
            mainUiBase = mainWin;
            Initialization();
            for (int i = 0; i < contentList.Count; i++)
            {
                contentList[i].Init(campMateriaWindow);
            }
        }

        // ショップ購入ウィンドウ初期化.
        public void InitializeCoroutine(UiShopBuyWindow mainWin)
        {
            // The three shop overloads set type in code. The other overloads leave the serialized
            // value as it is.
            type = CampType.Shop_Buy;
            shopBuyWindow = mainWin;
            mainUiBase = mainWin;
            Initialization();
            for (int i = 0; i < contentList.Count; i++)
            {
                contentList[i].Init(shopBuyWindow);
            }
        }

        // ショップ売却ウィンドウ初期化.
        public void InitializeCoroutine(UiShopSellWindow mainWin)
        {
            type = CampType.Shop_Sell;
            shopSellWindow = mainWin;
            mainUiBase = mainWin;
            Initialization();
            for (int i = 0; i < contentList.Count; i++)
            {
                contentList[i].Init(shopSellWindow);
            }
        }

        // ショップ特殊売りウィンドウ初期化.
        public void InitializeCoroutine(UiShopSpecialWindow mainWin)
        {
            type = CampType.Shop_Special;
            shopSpecialWindow = mainWin;
            mainUiBase = mainWin;
            Initialization();
            for (int i = 0; i < contentList.Count; i++)
            {
                contentList[i].Init(shopSpecialWindow);
            }
        }

        // ストーリーウィンドウ初期化.
        public void InitializeCoroutine(UiCampStoryWindow mainWin)
        {
            campStoryWindow = mainWin;
            mainUiBase = mainWin;
            Initialization();
            for (int i = 0; i < contentList.Count; i++)
            {
                contentList[i].Init(campStoryWindow);
            }
        }

        // セーブロードウィンドウ初期化.
        public void InitializeCoroutine(UiSaveLoadWindow mainWin)
        {
            saveLoadWindow = mainWin;
            mainUiBase = mainWin;
            Initialization();
            for (int i = 0; i < contentList.Count; i++)
            {
                contentList[i].Init(saveLoadWindow);
            }
        }

        public void tempInitialization(UiResultWindow _resultWindow)
        {
            // Builds the pool like the other initializers, but sets no window field and no
            // mainUiBase, and calls tempInit on each row.
            Initialization();
            for (int i = 0; i < contentList.Count; i++)
            {
                contentList[i].tempInit(_resultWindow);
            }
        }

        /// <summary>
        /// Data for the Item, Weapon, Accessories, Materia and Shop_Sell lists. SetSellItemContent
        /// can swap it for a list that ItemManager returns.
        /// </summary>
        private List<HaveItemInfo> tempItemInfoList = new List<HaveItemInfo>();

        /// <summary>
        /// ItemData rows for Shop_Buy and UpgradeWapon. SetBuyItemContent replaces it with the list
        /// UiShopManager returns.
        /// </summary>
        private List<ItemData> tempItemDataList = new List<ItemData>();

        /// <summary>
        /// Command skills of the current character without the first entry, used by the Skill list.
        /// </summary>
        private List<CharacterParameter.CommandSkill> tempSkillLIst = new List<CharacterParameter.CommandSkill>();

        /// <summary>
        /// Result rows, each holding a single value, built by SetResult.
        /// </summary>
        private List<BattleResultData.SublimationData> tempSublimationData = new List<BattleResultData.SublimationData>();

        /// <summary>
        /// Sizes saved at startup. SetSmallBGSize and SetSBSize put them back when given 0.
        /// </summary>
        private Vector2 baseBGSize = new Vector2();
        private Vector2 baseSBSize = new Vector2();

        /// <summary>
        /// 初期化処理.
        /// </summary>
        private void Initialization()
        {
            // 情報表示部の設定.
            if (scrollRect)
            {
                // showRect and gridRect are set only when a ScrollRect is assigned. Reset_Bottom,
                // SendPage, SetupGridPosition and Reject all read them.
                showRect = scrollRect.GetComponent<RectTransform>();
                gridRect = scrollRect.content;
            }
            if (infiniteScroll)
            {
                // The scroller is initialized before its m_itemList is read here.
                infiniteScroll.Initialize();
                // Clearing first means that calling an initializer again rebuilds the ring instead
                // of adding to it.
                contentList.Clear();
                for (int i = 0; i < infiniteScroll.m_itemList.Count; i++)
                {
                    var content = infiniteScroll.m_itemList[i].GetComponent<UiCampContent>();
                    if (content)
                    {
                        // Each row learns its pool position and its owning controller.
                        content.choicesNumber = i;
                        content.MainContentController = this;
                        contentList.Add(content);
                        // Links use i as the index into contentList, which matches the pool
                        // position only while every pooled item has a UiCampContent.
                        if (i != 0)
                        {
                            contentList[i].SetMoveDirectionChoices(UiChoices.MoveDirection.UP, contentList[i - 1]);
                            contentList[i - 1].SetMoveDirectionChoices(UiChoices.MoveDirection.DOWN, contentList[i]);
                        }
                    }
                }
                // This assumes the pool has at least one row; an empty pool throws here.
                contentList[0].SetMoveDirectionChoices(UiChoices.MoveDirection.UP, contentList[contentList.Count - 1]);
                contentList[contentList.Count - 1].SetMoveDirectionChoices(UiChoices.MoveDirection.DOWN, contentList[0]);

                // The cursor starts on the first pool slot and the first data item.
                currentContent = contentList[0];
                currentContentNo = 0;
                currentContentIndex = 0;
                // Every row is taken to be as tall as the first; row positions and the scroll
                // limits are all multiples of this height.
                contentHeight = currentContent.rectTransform.sizeDelta.y;
                // How many whole rows fit in the view, rounded down by the cast. For example, a
                // 250-unit view with 48-unit rows gives 5.
                contentShowMaxNum = (short)(showRect.sizeDelta.y / contentHeight);
            }

            // UI微調整のための大きさ保存
            if (backgroud02)
            {
                // backgroud's size is saved under the backgroud02 check, so a pane without
                // backgroud02 keeps baseBGSize at zero.
                RectTransform bg = backgroud.GetComponent<RectTransform>();
                baseBGSize = bg.sizeDelta;
            }
            if (scrollBar)
            {
                RectTransform sb = scrollBar.GetComponent<RectTransform>();
                baseSBSize = sb.sizeDelta;
            }
        }

        // 呼び出しの際は SetContents → SetActive → Reset(Top or Bottom) → ZoomCamera的な感じでお願い致します.

        /// <summary>
        /// コンテンツ設定.
        /// </summary>
        public void SetContents(CharacterParameter param, ContentState _state = ContentState.Up)
        {
            // parameter is stored before the null check, so a null call clears the character and
            // leaves the list as it was.
            parameter = param;
            if (parameter == null)
            {
                return;
            }
            switch (type)
            {
                case CampType.Weapon:
                    {
                        currentItemType = ITEM_TYPE.WEAPON;
                        // The weapon order is kept per character, through SetupSortItemList with
                        // the character id.
                        SetupSortItemList(null, parameter.CharaId);
                        // The row count is set after the reset here, so the reset runs with the
                        // previous list's count. Other paths set the count first.
                        switch (_state)
                        {
                            case ContentState.Up:
                                Reset_Top(false);
                                break;

                            case ContentState.Down:
                                Reset_Bottom(false);
                                break;

                            case ContentState.Center:
                                SetupContents(_state);
                                break;
                        }
                        SetupShowContentNum((short)tempItemInfoList.Count);
                    }
                    break;

                case CampType.Skill:
                    {
                        // コマンド技だけ.
                        tempSkillLIst.Clear();
                        // Index 0 is skipped, so a character with 5 command skills gets 4 rows.
                        for (int i = 0; i < parameter.commandSkillList.Count; i++)
                        {
                            if (i == 0)
                            {
                                continue;
                            }
                            tempSkillLIst.Add(parameter.commandSkillList[i]);
                        }
                        // Skill always goes to the top, whatever _state asks for.
                        Reset_Top(false);
                        SetupShowContentNum((short)tempSkillLIst.Count);
                    }
                    break;

                case CampType.Accessories:
                    {
                        // The accessory order is refreshed in ItemManager before it is read. A
                        // zero id ends the list, so any ids after the first zero are ignored.
                        ItemManager.UpdateSortItemList(ITEM_TYPE.ACCESSORY);
                        var sortItemInfo = SaveDataManager.GetSortItemInfo(ITEM_TYPE.ACCESSORY);
                        tempItemInfoList.Clear();
                        for (int i = 0; i < sortItemInfo.Length; i++)
                        {
                            if (sortItemInfo[i] == 0)
                            {
                                break;
                            }
                            var info = ItemManager.GetItemInfoFromUniqueId(sortItemInfo[i]);
                            tempItemInfoList.Add(info);
                        }
                        switch (_state)
                        {
                            case ContentState.Up:
                                Reset_Top(false);
                                break;

                            case ContentState.Down:
                                Reset_Bottom(false);
                                break;

                            case ContentState.Center:
                                SetupContents(_state);
                                break;
                        }
                        SetupShowContentNum((short)tempItemInfoList.Count);
                    }
                    break;

                case CampType.Materia:
                    {
                        // This overload lists owned materia in ItemManager's order and does not
                        // use the saved order or any slot filter.
                        List<HaveItemInfo> materias = ItemManager.HaveMateria();
                        tempItemInfoList.Clear();
                        for (int i = 0; i < materias.Count; i++)
                        {
                            tempItemInfoList.Add(materias[i]);
                        }
                        switch (_state)
                        {
                            case ContentState.Up:
                                Reset_Top(false);
                                break;

                            case ContentState.Down:
                                Reset_Bottom(false);
                                break;

                            case ContentState.Center:
                                SetupContents(_state);
                                break;
                        }
                        SetupShowContentNum((short)tempItemInfoList.Count);
                    }
                    break;

                case CampType.Materia_mine:
                    {
                        // Counts the used slots among 0–7 and sizes the pane to that many rows, so
                        // the pane shows every used slot without scrolling.
                        int num = 8;
                        for (int i = 0; i < 8; i++)
                        {
                            if (parameter.Materia.materiaSlot[i].slotType == SLOT_TYPE.SLOT_TYPE_NONE)
                            {
                                num--;
                            }
                        }
                        // The pane is resized before the reset, so contentShowMaxNum already
                        // matches. For example, 3 used slots with 48-unit rows give a 144-unit
                        // pane that shows 3 rows.
                        SetSizeDeltaY(contentHeight * num);
                        switch (_state)
                        {
                            case ContentState.Up:
                                Reset_Top(false);
                                break;

                            case ContentState.Down:
                                Reset_Bottom(false);
                                break;

                            case ContentState.Center:
                                SetupContents(_state);
                                break;
                        }
                        SetupShowContentNum((short)num);
                    }
                    break;

                case CampType.Materia_acce:
                    {
                        // Same sizing for the accessory pane, which covers slots 8–11, so it holds
                        // four rows at most.
                        int num2 = 4;
                        for (int i = 8; i < 12; i++)
                        {
                            if (parameter.Materia.materiaSlot[i].slotType == SLOT_TYPE.SLOT_TYPE_NONE)
                            {
                                num2--;
                            }
                        }
                        SetSizeDeltaY(contentHeight * num2);
                        switch (_state)
                        {
                            case ContentState.Up:
                                Reset_Top(false);
                                break;

                            case ContentState.Down:
                                Reset_Bottom(false);
                                break;

                            case ContentState.Center:
                                SetupContents(_state);
                                break;
                        }
                        SetupShowContentNum((short)num2);
                    }
                    break;
            }
        }

        public void SetContents(CharacterParameter _cp, SLOT_TYPE _slotType, ContentState _state = ContentState.Up)
        {
            // currentSlotType and DUMMYSTONE are stored before the null check, so Reload reuses
            // them even after a null call.
            parameter = _cp;
            currentSlotType = _slotType;
            currentItemType = ITEM_TYPE.DUMMYSTONE;
            if (parameter == null)
            {
                return;
            }
            switch (type)
            {
                case CampType.Materia:
                    {
                        // アイテムをソートしてキャラに装備出来ないマテリアはリストから外す
                        var materias = ItemManager.HaveMateria();
                        // The dummy-stone order keeps the same rules as SetupSortItemList: a zero
                        // head means a fresh order built from the owned list in reverse, with the
                        // loop stopped at info.Length. Otherwise stale ids are cleared, new ones
                        // are pushed in at the front and gaps are closed.
                        var info = SaveDataManager.GetSortItemInfo(currentItemType);
                        if (info[0] == 0)
                        {
                            // Example: owning materia A, B and C gives a saved order of C, B, A.
                            // Entries past the owned count are zeroed by the trim loop below.
                            var a = 0;
                            for (int i = materias.Count - 1; i >= 0; i--)
                            {
                                info[a] = materias[i].uniqueId;
                                a++;
                                if (a >= info.Length)
                                {
                                    break;
                                }
                            }
                        }
                        else
                        {
                            var haveNum = ItemManager.HaveMateria().Count;
                            for (int i = 0; i < info.Length; i++)
                            {
                                // Clearing pass: any saved id that no owned materia has is set to
                                // 0.
                                var flag = false;
                                for (int j = 0; j < materias.Count; j++)
                                {
                                    if (info[i] == materias[j].uniqueId)
                                    {
                                        flag = true;
                                        break;
                                    }
                                }
                                if (!flag)
                                {
                                    info[i] = 0;
                                }
                            }

                            // Adds each owned materia that the saved order lacks; isNewItem is
                            // true when the id is already there, and then nothing is done.
                            for (int i = 0; i < materias.Count; i++)
                            {
                                var isNewItem = false;
                                for (int j = 0; j < info.Length; j++)
                                {
                                    if (materias[i].uniqueId == info[j])
                                    {
                                        isNewItem = true;
                                        break;
                                    }
                                }
                                if (isNewItem)
                                {
                                    continue;
                                }

                                // Shifts every non-zero entry one place right so slot 0 is free.
                                // For example, 5,7,0,0 with new id 9 becomes 0,5,7,0 and then
                                // 9,5,7,0.
                                for (int j = info.Length - 1; j >= 0; j--)
                                {
                                    if (j + 1 >= info.Length)
                                    {
                                        continue;
                                    }

                                    if (info[j] <= 0)
                                    {
                                        continue;
                                    }
                                    info[j + 1] = info[j];
                                    info[j] = 0;
                                }
                                info[0] = materias[i].uniqueId;
                            }

                            // ソートして欠番が出来ている場合、前に詰める.
                            for (int i = 0; i < info.Length; i++)
                            {
                                // Closes gaps by pulling the next non-zero id forward. For
                                // example, 0,4,0,6 becomes 4,0,0,6 and then 4,6,0,0; the loop
                                // stops when nothing non-zero is left.
                                if (i > 0 && info[i - 1] == 0)
                                {
                                    var flag = false;
                                    for (int j = i; j < info.Length; j++)
                                    {
                                        if (info[j] != 0)
                                        {
                                            flag = true;
                                            info[i - 1] = info[j];
                                            info[j] = 0;
                                            break;
                                        }
                                    }
                                    if (!flag)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        // Walks the whole saved order but turns only the first materias.Count
                        // slots into rows. Every slot from there on is zeroed, which trims the
                        // stored order to the owned count.
                        tempItemInfoList.Clear();
                        for (int i = 0; i < info.Length; i++)
                        {
                            if (i >= materias.Count)
                            {
                                info[i] = 0;
                                continue;
                            }
                            // Ids with no item info, or with no item data for their item id, get
                            // no row.
                            var materia = ItemManager.GetItemInfoFromUniqueId(info[i]);
                            ItemData itemData = null;
                            if (materia != null && ParameterManager.GetItemData(materia.itemId, out itemData))
                            {
                                // Outside the command slot, any passive materia is listed whatever
                                // it is equipped to. In every other case the materia must belong
                                // to this character and match the slot type, unless the slot is
                                // multi.
                                if ((_slotType != SLOT_TYPE.SLOT_TYPE_COMMAND) && (itemData.param.slotType == SLOT_TYPE.SLOT_TYPE_PASSIVE))
                                {
                                    tempItemInfoList.Add(materia);
                                }
                                else
                                {
                                    // The materia's equipCharacter must resolve to this
                                    // character's id before the slot check is made.
                                    if (itemData.param.equipCharacter.ToCharaId() == parameter.CharaId)
                                    {
                                        if ((_slotType == SLOT_TYPE.SLOT_TYPE_MULTI) || (_slotType == itemData.param.slotType))
                                        {
                                            tempItemInfoList.Add(materia);
                                        }
                                    }
                                }
                            }
                        }
                        // The order is saved before filtering matters. Materia left off the list
                        // for this slot still keep their place in the saved order.
                        SaveDataManager.SetSortItemInfo(currentItemType, info);
                        // 空の状態ならば説明文を出す.
                        campMateriaWindow.SetBlankWindow((tempItemInfoList.Count <= 0));
                        // With nothing to list, every pooled row is cleared so rows from the last
                        // fill do not stay on screen behind the blank-window text.
                        if (type == CampType.Materia && tempItemInfoList.Count <= 0)
                        {
                            for (int i = 0; i < contentList.Count; i++)
                            {
                                contentList[i].Reset();
                            }
                        }
                        // Unlike the other paths in SetContents, the count is set before the
                        // reset, so the reset fills the new number of rows.
                        SetupShowContentNum((short)tempItemInfoList.Count);
                        switch (_state)
                        {
                            case ContentState.Up:
                                Reset_Top(false);
                                break;

                            case ContentState.Down:
                                Reset_Bottom(false);
                                break;

                            case ContentState.Center:
                                SetupContents(_state);
                                break;
                        }
                    }
                    break;
            }
        }

        public void SeitonAccessories(UiSortType _type)
        {
            // Sorts the list in place. A sort type other than these three keeps the current order
            // but still saves it and resets.
            switch (_type)
            {
                case UiSortType.Id:
                    tempItemInfoList.Sort(CompareByAscendingId);
                    break;

                case UiSortType.SlotNum:
                    tempItemInfoList.Sort(CompareBySlotNum);
                    break;

                case UiSortType.Power:
                    tempItemInfoList.Sort(CompareByPower);
                    break;
            }

            // Writes the newly sorted accessory ids into the stored order slot by slot and
            // zero-fills the rest, so the chosen sort outlives this list. It reads and writes the
            // ACCESSORY order.
            var infoList = SaveDataManager.GetSortItemInfo(ITEM_TYPE.ACCESSORY);
            for (int i = 0; i < infoList.Length; i++)
            {
                if (i < tempItemInfoList.Count)
                {
                    // For example, a sorted list of 3 accessories writes their ids into slots 0–2
                    // and zeros every slot after them.
                    infoList[i] = tempItemInfoList[i].uniqueId;
                }
                else
                {
                    infoList[i] = 0;
                }
            }
            SaveDataManager.SetSortItemInfo(ITEM_TYPE.ACCESSORY, infoList);
            // Reset_Top refills the rows from tempItemInfoList, which is the sorted list itself.
            Reset_Top(false);
        }

        /// <summary>
        /// Writes owned materia ids into the stored order from the end backwards. It does not save
        /// them back, zero the tail or refresh the rows.
        /// </summary>
        public void SeitonMateria()
        {
            var itemList = ItemManager.HaveMateria();
            var infoList = SaveDataManager.GetSortItemInfo(currentItemType);

            // Each owned materia is written to the slot with its own list index, so 3 owned
            // materia fill slots 2, 1 and 0 in that order. The stored array has to be at least as
            // long as the owned list.
            for (int i = itemList.Count - 1; i >= 0; i--)
            {
                infoList[i] = itemList[i].uniqueId;
            }
        }

        /// <summary>
        /// アイテムのコンテンツ設定（パーティーを切り替えた後 or アイテムタイプを切り替えた後の更新処理）.
        /// </summary>
        public void SetItemContent(ITEM_TYPE _itemType, ContentState _state = ContentState.Up)
        {
            currentItemType = _itemType;
            // Always uses the shared order (character id -1), then turns the sort button and the
            // blank-window text on or off by whether anything is owned.
            SetupSortItemList();
            campItemWindow.SetOrderlinessButtonActive((tempItemInfoList.Count > 0));
            campItemWindow.SetBlankWindow((tempItemInfoList.Count <= 0));

            switch (_state)
            {
                case ContentState.Up:
                    SetupShowContentNum((short)tempItemInfoList.Count);
                    Reset_Top(false);
                    break;

                case ContentState.Down:
                    SetupShowContentNum((short)tempItemInfoList.Count);
                    Reset_Bottom(false);
                    break;

                case ContentState.Center:
                    // Center is the refresh after a row went away, for example when an item is
                    // used up. Reject moves the cursor off a removed last row, and then the real
                    // count is set.
                    Reject();
                    SetupShowContentNum((short)tempItemInfoList.Count);
                    break;
            }
        }

        /// <summary>
        /// Rebuilds the saved sort order for currentItemType (per character when _charaId is not
        /// -1) so it holds exactly the owned items, then fills tempItemInfoList in that order and
        /// writes the order back. A zero entry marks an empty slot and the end of the used part, so
        /// the order is always left packed to the front.
        /// </summary>
        public void SetupSortItemList(List<HaveItemInfo> _tempItemInfoList = null, int _charaId = -1)
        {
            // The array returned for the type and character is edited in place and written back at
            // the end.
            var info = SaveDataManager.GetSortItemInfo(currentItemType, _charaId);

            // 持っているアイテムをuniqueIdの昇順でソート
            var possessionlist = _tempItemInfoList;
            // A caller-supplied list is used as it is. Without one, the list comes from
            // ItemManager for CONSUM, MATERIAL, EVENT or WEAPON; any other type stays empty, which
            // clears every saved id.
            if (possessionlist == null)
            {
                possessionlist = new List<HaveItemInfo>();

                switch (currentItemType)
                {
                    case ITEM_TYPE.CONSUM:
                        possessionlist = ItemManager.HaveFieldAndBattleItemList;
                        break;

                    case ITEM_TYPE.MATERIAL:
                        possessionlist = ItemManager.HaveMaterial();
                        break;

                    case ITEM_TYPE.EVENT:
                        possessionlist = ItemManager.HaveEvent();
                        break;

                    case ITEM_TYPE.WEAPON:
                        possessionlist = ItemManager.HaveWeapon(_charaId);
                        break;
                }
            }

            // 持っているアイテムをソート順に詰めて行く処理
            if (info[0] == 0)
            {
                var a = 0;
                for (int i = possessionlist.Count - 1; i >= 0; i--)
                {
                    info[a] = possessionlist[i].uniqueId;
                    a++;
                }
                for (int i = a; i < info.Length; i++)
                {
                    info[i] = 0;
                }
            }
            else
            {
                // ソート順の中に持っているアイテムが無ければ削除.
                for (int i = 0; i < info.Length; i++)
                {
                    var flag = false;
                    for (int j = 0; j < possessionlist.Count; j++)
                    {
                        if (info[i] == possessionlist[j].uniqueId)
                        {
                            flag = true;
                            break;
                        }
                    }
                    if (!flag)
                    {
                        info[i] = 0;
                    }
                }
                // 持っているアイテムがソート順の中に無ければ足す.
                for (int i = 0; i < possessionlist.Count; i++)
                {
                    var flag = false;
                    for (int j = 0; j < info.Length; j++)
                    {
                        if (possessionlist[i].uniqueId == info[j])
                        {
                            flag = true;
                            break;
                        }
                    }
                    if (flag)
                    {
                        continue;
                    }

                    // j starts at the last slot and skips it because there is no j+1 to move into.
                    // Walking backwards keeps an entry from being moved twice in one pass.
                    for (int j = info.Length - 1; j >= 0; j--)
                    {
                        if (j + 1 >= info.Length)
                        {
                            continue;
                        }

                        if (info[j] <= 0)
                        {
                            continue;
                        }
                        info[j + 1] = info[j];
                        info[j] = 0;
                    }
                    info[0] = possessionlist[i].uniqueId;
                }

                // ソートして欠番が出来ている場合、前に詰める.
                for (int i = 0; i < info.Length; i++)
                {
                    if (i > 0 && info[i - 1] == 0)
                    {
                        var flag = false;
                        for (int j = i; j < info.Length; j++)
                        {
                            if (info[j] != 0)
                            {
                                flag = true;
                                info[i - 1] = info[j];
                                info[j] = 0;
                                break;
                            }
                        }
                        if (!flag)
                        {
                            break;
                        }
                    }
                }
            }

            // ソートした番号の配列から配列の値に対応したアイテム情報のリストを作る
            tempItemInfoList.Clear();
            // Rows follow the saved order, and zero entries are skipped.
            for (int i = 0; i < info.Length; i++)
            {
                if (info[i] != 0)
                {
                    var itemInfo = ItemManager.GetItemInfoFromUniqueId(info[i]);
                    tempItemInfoList.Add(itemInfo);
                }
            }
            SaveDataManager.SetSortItemInfo(currentItemType, info, _charaId);
        }

        // 並び替え処理.
        public void SeitonItem()
        {
            // tempItemInfoList is sorted by ascending item id, and ties keep no set order.
            tempItemInfoList.Sort(CompareByAscendingId);
            if (type == CampType.Materia)
            {
                // For Materia the saved order is rebuilt from every owned materia, sorted on its
                // own, and not from the filtered rows.
                var materias = ItemManager.HaveMateria();
                materias.Sort(CompareByAscendingId);

                var info = SaveDataManager.GetSortItemInfo(currentItemType);
                for (int i = 0; i < info.Length; i++)
                {
                    if (i < materias.Count)
                    {
                        info[i] = materias[i].uniqueId;
                    }
                    else
                    {
                        info[i] = 0;
                    }
                }
                SaveDataManager.SetSortItemInfo(currentItemType, info);
            }
            else
            {
                // Other types save the sorted rows under the current character's id, or under -1
                // when no character is set.
                var charaId = -1;
                if (parameter != null)
                {
                    charaId = parameter.CharaId;
                }

                var info = SaveDataManager.GetSortItemInfo(currentItemType, charaId);
                for (int i = 0; i < info.Length; i++)
                {
                    if (i < tempItemInfoList.Count)
                    {
                        info[i] = tempItemInfoList[i].uniqueId;
                    }
                    else
                    {
                        info[i] = 0;
                    }
                }
                SaveDataManager.SetSortItemInfo(currentItemType, info, charaId);
            }

            // Refills from the newly sorted list and puts the cursor on the first row without
            // sound.
            Reset_Top(false);
        }

        /// <summary>
        /// 購入アイテムのコンテンツ設定（カテゴリを切り替えた後の更新処理）.
        /// </summary>
        public void SetBuyItemContent(UiShopBuyType _buyType, ContentState _state = ContentState.Up)
        {
            type = CampType.Shop_Buy;
            currentBuyType = _buyType;
            tempItemDataList.Clear();
            // Replaces the list with the one UiShopManager returns for the category.
            tempItemDataList = UiShopManager.GetSellItemList(currentBuyType);
            switch (_state)
            {
                case ContentState.Up:
                    SetupShowContentNum((short)tempItemDataList.Count);
                    Reset_Top(false);
                    break;

                case ContentState.Down:
                    SetupShowContentNum((short)tempItemDataList.Count);
                    Reset_Bottom(false);
                    break;

                // Center keeps the cursor where it is. Categories that can still be bought refill
                // in place; the rest go through Reject, which takes one row off.
                case ContentState.Center:
                    {
                        // 購入出来ない場合の為の分岐処理.
                        // Reject()の処理を使用すると別カテゴリのものが見えてしまうので、手動で分岐＆setup.
                        switch (CurrentItemData.type)
                        {
                            // CurrentItemData is read from the highlighted pool row before any
                            // refill. Consumable-like types refill in place and re-highlight
                            // silently.
                            case ITEM_TYPE.INTENSIFY:
                            case ITEM_TYPE.COOKING:
                            case ITEM_TYPE.CONSUM:
                                SetupContents(ContentState.Center);
                                currentContent.OnSelect(true, false);
                                break;

                            case ITEM_TYPE.EVENT:
                            case ITEM_TYPE.MATERIAL:
                            case ITEM_TYPE.DUMMYSTONE:
                            case ITEM_TYPE.WEAPON:
                            case ITEM_TYPE.ACCESSORY:
                            default:
                                // Any other type, including the default case, goes through Reject,
                                // so the row count drops by one before it is set to the real
                                // count.
                                Reject();
                                break;
                        }

                        SetupShowContentNum((short)tempItemDataList.Count);
                    }
                    break;
            }
        }

        /// <summary>
        /// 売却アイテムのコンテンツ設定（カテゴリを切り替えた後の更新処理）.
        /// </summary>
        public void SetSellItemContent(UiShopSellType _sellType, ContentState _state = ContentState.Up)
        {
            type = CampType.Shop_Sell;
            currentSellType = _sellType;
            tempItemInfoList.Clear();
            switch (currentSellType)
            {
                // In these cases tempItemInfoList is replaced by the list ItemManager returns
                // rather than a copy of it. SetupSortItemList then clears that same list when it
                // rebuilds the rows.
                case UiShopSellType.Item:
                    tempItemInfoList = ItemManager.HaveFieldAndBattleItemList;
                    currentItemType = ITEM_TYPE.CONSUM;
                    break;

                case UiShopSellType.Material:
                    tempItemInfoList = ItemManager.HaveMaterial();
                    currentItemType = ITEM_TYPE.MATERIAL;
                    break;

                // Houseki only picks the type here; its list is built in the else branch below.
                case UiShopSellType.Houseki:
                    currentItemType = ITEM_TYPE.DUMMYSTONE;
                    break;
            }

            if (currentItemType != ITEM_TYPE.DUMMYSTONE)
            {
                // For Item and Material, SetupSortItemList uses the list just fetched as the owned
                // set and rebuilds tempItemInfoList in the saved order.
                SetupSortItemList(tempItemInfoList);
            }
            else
            {
                // Materia being sold are kept in the same DUMMYSTONE order that the equip list
                // uses.
                var materias = ItemManager.HaveMateria();
                var info = SaveDataManager.GetSortItemInfo(currentItemType);
                // Same order rebuild as the equip list. The clearing pass checks every slot, and the
                // trim loop further down zeroes slots past the owned count.
                if (info[0] == 0)
                {
                    var a = 0;
                    for (int i = materias.Count - 1; i >= 0; i--)
                    {
                        info[a] = materias[i].uniqueId;
                        a++;
                        if (a >= info.Length)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    var haveNum = ItemManager.HaveMateria().Count;
                    for (int i = 0; i < info.Length; i++)
                    {
                        var flag = false;
                        for (int j = 0; j < materias.Count; j++)
                        {
                            if (info[i] == materias[j].uniqueId)
                            {
                                flag = true;
                                break;
                            }
                        }
                        if (!flag)
                        {
                            info[i] = 0;
                        }
                    }
                    for (int i = 0; i < materias.Count; i++)
                    {
                        var isNewItem = false;
                        for (int j = 0; j < info.Length; j++)
                        {
                            if (materias[i].uniqueId == info[j])
                            {
                                isNewItem = true;
                                break;
                            }
                        }
                        if (isNewItem)
                        {
                            continue;
                        }

                        for (int j = info.Length - 1; j >= 0; j--)
                        {
                            if (j + 1 >= info.Length)
                            {
                                continue;
                            }

                            if (info[j] <= 0)
                            {
                                continue;
                            }
                            info[j + 1] = info[j];
                            info[j] = 0;
                        }
                        info[0] = materias[i].uniqueId;
                    }

                    // ソートして欠番が出来ている場合、前に詰める.
                    for (int i = 0; i < info.Length; i++)
                    {
                        if (i > 0 && info[i - 1] == 0)
                        {
                            var flag = false;
                            for (int j = i; j < info.Length; j++)
                            {
                                if (info[j] != 0)
                                {
                                    flag = true;
                                    info[i - 1] = info[j];
                                    info[j] = 0;
                                    break;
                                }
                            }
                            if (!flag)
                            {
                                break;
                            }
                        }
                    }
                }

                // 装備中のマテリアはリストから外す
                tempItemInfoList.Clear();
                for (int i = 0; i < info.Length; i++)
                {
                    if (i >= materias.Count)
                    {
                        info[i] = 0;
                        continue;
                    }

                    var materia = ItemManager.GetItemInfoFromUniqueId(info[i]);

                    // A materia found in any slot of any character in ParameterManager is left off
                    // the sell list. Its id still stays in the saved order.
                    var eqp = false;
                    for (int j = 0; j < ParameterManager.CharacterParameter.Count; j++)
                    {
                        var cp = ParameterManager.CharacterParameter[j];
                        for (int k = 0; k < cp.Materia.materiaSlot.Length; k++)
                        {
                            if (materia != null)
                            {
                                if (materia.uniqueId == cp.Materia.materiaSlot[k].uniqueItemID)
                                {
                                    eqp = true;
                                    break;
                                }
                            }
                        }
                        if (eqp)
                        {
                            break;
                        }
                    }
                    if (eqp)
                    {
                        continue;
                    }

                    tempItemInfoList.Add(materia);
                }
                // The order is saved including ids that were left off for being equipped.
                SaveDataManager.SetSortItemInfo(currentItemType, info);
            }

            switch (_state)
            {
                case ContentState.Up:
                    SetupShowContentNum((short)tempItemInfoList.Count);
                    Reset_Top(false);
                    break;

                case ContentState.Down:
                    SetupShowContentNum((short)tempItemInfoList.Count);
                    Reset_Bottom(false);
                    break;

                case ContentState.Center:
                    Reject();
                    SetupShowContentNum((short)tempItemInfoList.Count);
                    break;
            }
        }

        /// <summary>
        /// 特別売りアイテムのコンテンツ設定（カテゴリを切り替えた後の更新処理）.
        /// </summary>
        public void SetExchangeItemContent(ContentState _state = ContentState.Up)
        {
            // The list is used here only for its count; SetupContents fetches it again when it
            // fills the rows.
            var DataList = UiShopManager.GetExchangeItemList();
            switch (_state)
            {
                case ContentState.Up:
                    SetupShowContentNum((short)DataList.Count);
                    Reset_Top(false);
                    break;

                case ContentState.Down:
                    SetupShowContentNum((short)DataList.Count);
                    Reset_Bottom(false);
                    break;

                case ContentState.Center:
                    SetupContents(ContentState.Center);
                    SetupShowContentNum((short)DataList.Count);
                    break;
            }
        }

        /// <summary>
        /// アップグレードアイテムの設定（カテゴリを切り替えた後の更新処理）.
        /// </summary>
        public void SetUpgradeItem(ContentState _state = ContentState.Up)
        {
            // Upgrade items are listed by ascending item id. An item whose data cannot be found is
            // dropped, so the row count can be smaller than the owned count.
            var itemList = ItemManager.HaveIntensify();
            itemList.Sort(CompareByAscendingId);
            tempItemDataList.Clear();
            for (int i = 0; i < itemList.Count; i++)
            {
                ItemData itemData = null;
                if (ParameterManager.GetItemData(itemList[i].itemId, out itemData))
                {
                    tempItemDataList.Add(itemData);
                }
            }

            switch (_state)
            {
                case ContentState.Up:
                    SetupShowContentNum((short)tempItemDataList.Count);
                    Reset_Top(false);
                    break;

                case ContentState.Down:
                    SetupShowContentNum((short)tempItemDataList.Count);
                    Reset_Bottom(false);
                    break;

                case ContentState.Center:
                    Reject();
                    SetupShowContentNum((short)tempItemDataList.Count);
                    break;
            }
        }

        public void SetLargeStory(UiStoryCategory _category, bool _isUpdate = true)
        {
            currentStoryType = _category;
            if (currentStoryType == UiStoryCategory.None)
            {
                return;
            }

            // Without a story window the count stays 0. With _isUpdate false only the message data
            // is refreshed, and the rows and cursor stay as they are.
            var contentNum = 0;
            if (campStoryWindow)
            {
                contentNum = campStoryWindow.GetLarguContentsNum(currentStoryType);
                campStoryWindow.UpdateMessageData(currentStoryType, 0);
            }

            if (!_isUpdate)
            {
                return;
            }

            SetupShowContentNum((short)contentNum);
            Reset_Top(false);
        }

        public void SetSmallStory(UiStoryCategory _category, int _largeIndex)
        {
            currentStoryType = _category;
            if (currentStoryType == UiStoryCategory.None)
            {
                return;
            }

            // The large index is turned into an id for the category before the small entries are
            // counted.
            var largeId = campStoryWindow.GetLargeId(_category, _largeIndex);
            var contentNum = (short)campStoryWindow.GetSmallContentsNum(_category, largeId);
            campStoryWindow.UpdateMessageData(currentStoryType, _largeIndex);
            SetupShowContentNum(contentNum);
            Reset_Top(false);
        }

        public void SetResult(BattleResultData _resultData, ContentState _state = ContentState.Up)
        {
            tempSublimationData.Clear();
            short contentLength = 0;
            // Splits each result entry into one row per value in its list, each row keeping the
            // entry's item id and slot type. The row count is the sum of the list lengths.
            for (int i = 0; i < _resultData.sublimationList.Count; i++)
            {
                // For example, two entries holding 3 and 2 values give 5 rows, the first three
                // sharing one item id and slot type.
                contentLength += (short)(_resultData.sublimationList[i].list.Count);

                for (int j = 0; j < _resultData.sublimationList[i].list.Count; j++)
                {
                    BattleResultData.SublimationData sublimationData;
                    sublimationData = new BattleResultData.SublimationData();
                    sublimationData.uniqueItemId = _resultData.sublimationList[i].uniqueItemId;
                    sublimationData.slotType = _resultData.sublimationList[i].slotType;
                    sublimationData.list = new List<int>(1);
                    sublimationData.list.Add(_resultData.sublimationList[i].list[j]);
                    tempSublimationData.Add(sublimationData);
                }

            }
            switch (_state)
            {
                case ContentState.Up:
                    SetupShowContentNum((short)contentLength);
                    Reset_Top(false);
                    break;

                case ContentState.Down:
                    SetupShowContentNum((short)contentLength);
                    Reset_Bottom(false);
                    break;

                case ContentState.Center:
                    Reject();
                    SetupShowContentNum((short)contentLength);
                    break;
            }
        }

        public void ResetSublimationData()
        {
            for (int i = 0; i < contentList.Count; i++)
            {
                contentList[i].ResetSublimationData();
            }
        }

        /// <summary>
        /// Always reads the first 10 pool rows. It assumes the pool holds at least 10.
        /// </summary>
        public bool[] GetContentEnable()
        {
            // The array length is fixed at 10, whatever the pool size or item count is.
            var list = new bool[10];
            for (int i = 0; i < list.Length; i++)
            {
                list[i] = contentList[i].GetButtonEnable;
            }
            return list;
        }

        /// <summary>
        /// Optionally starts the cursor on the second slot by sending one silent DOWN step through
        /// the usual select path.
        /// </summary>
        public void SetSaveLoad(short contentNum, bool isSelectSecond)
        {
            // The caller gives the slot count directly; there is no data list for SaveLoad here.
            SetupShowContentNum(contentNum);
            Reset_Top(false);
            if (isSelectSecond)
                Update_Select(UiChoices.MoveDirection.DOWN, false);
        }

        /// <summary>
        /// Refills the pooled rows around the current one with data for the list index each row now
        /// shows. One fills only the current row (used after a one-step move). Up and Down do
        /// nothing. Center fills every row on the screen.
        /// </summary>
        private void SetupContents(ContentState _state = ContentState.Center)
        {
            if (_state == ContentState.Up || _state == ContentState.Down)
            {
                return;
            }

            // index is the pool slot and no is the list position. Both step together: index wraps
            // around the pool while no is bounded by the data count. The loop ends when the data
            // runs out or after one full pass of the pool.
            int index = currentContentIndex;
            int no = currentContentNo;
            int count = 0;
            var unequipWindow = 0;
            switch (type)
            {
                // The Item case shows the shared pattern: write the current row, stop here for
                // One, then fill downward and upward from it.
                case CampType.Item:
                    {
                        if (tempItemInfoList.Count <= 0)
                        {
                            return;
                        }

                        contentList[index].SetItem(tempItemInfoList[no].itemId, currentItemType);

                        if (_state == ContentState.One)
                        {
                            return;
                        }

                        // Each pass takes at most one step per pool slot and stops early at the
                        // end of the data.
                        for (; contentList.Count > count; count++)
                        {
                            index++;
                            if (index >= contentList.Count)
                            {
                                index = 0;
                            }
                            no++;
                            if (no >= tempItemInfoList.Count)
                                break;

                            // A pool slot is filled going down only when it sits lower on screen
                            // than the current row (larger GetPosY). This keeps a slot that
                            // wrapped round from being given a list position it is not showing.
                            if (contentList[currentContentIndex].GetPosY() < contentList[index].GetPosY())
                            {
                                contentList[index].SetItem(tempItemInfoList[no].itemId, currentItemType);
                            }
                        }

                        index = currentContentIndex;
                        no = currentContentNo;
                        count = 0;
                        for (; contentList.Count > count; count++)
                        {
                            index--;
                            if (index < 0)
                            {
                                index = contentList.Count - 1;
                            }
                            no--;
                            if (no < 0)
                                break;

                            // Going up, only slots placed above the current row are filled,
                            // mirroring the downward pass.
                            if (contentList[currentContentIndex].GetPosY() > contentList[index].GetPosY())
                            {
                                contentList[index].SetItem(tempItemInfoList[no].itemId, currentItemType);
                            }
                        }
                    }
                    break;

                case CampType.Skill:
                    {
                        // コマンド技が無ければリターン.
                        if (tempSkillLIst.Count <= 0)
                        {
                            // With no command skills the detail pane is cleared with an empty
                            // SkillData instead of leaving the last skill shown.
                            campSkillWindow.SetSkillAbout(new SkillData());
                            break;
                        }

                        // Each skill row gets the character together with the skill id and the
                        // unique item id of the skill entry.
                        contentList[index].SetSkill(parameter, tempSkillLIst[no].skillId, tempSkillLIst[no].uniqueItemId);

                        if (_state == ContentState.One)
                        {
                            return;
                        }

                        for (; contentList.Count > count; count++)
                        {
                            index++;
                            if (index >= contentList.Count)
                            {
                                index = 0;
                            }
                            no++;
                            if (no >= tempSkillLIst.Count)
                                break;

                            if (contentList[currentContentIndex].GetPosY() < contentList[index].GetPosY())
                            {
                                contentList[index].SetSkill(parameter, tempSkillLIst[no].skillId, tempSkillLIst[no].uniqueItemId);
                            }
                        }

                        index = currentContentIndex;
                        no = currentContentNo;
                        count = 0;
                        for (; contentList.Count > count; count++)
                        {
                            index--;
                            if (index < 0)
                            {
                                index = contentList.Count - 1;
                            }
                            no--;
                            if (no < 0)
                                break;

                            if (contentList[currentContentIndex].GetPosY() > contentList[index].GetPosY())
                            {
                                contentList[index].SetSkill(parameter, tempSkillLIst[no].skillId, tempSkillLIst[no].uniqueItemId);
                            }
                        }
                    }
                    break;

                case CampType.Weapon:
                    {
                        if (tempItemInfoList.Count <= 0)
                        {
                            // An empty weapon list clears the detail pane with 0 and an empty
                            // string.
                            campWeaponWindow.SetWeaponAbout(0, string.Empty);
                            break;
                        }

                        // Weapon and accessory return with break where the other cases use return;
                        // both leave the method, since nothing follows the switch.
                        contentList[index].SetWeapon((short)tempItemInfoList[no].itemId, parameter.EquipWeaponUniqueItemID);

                        if (_state == ContentState.One)
                        {
                            break;
                        }

                        for (; contentList.Count > count; count++)
                        {
                            index++;
                            if (index >= contentList.Count)
                            {
                                index = 0;
                            }
                            no++;
                            if (no >= tempItemInfoList.Count)
                                break;

                            if (contentList[currentContentIndex].GetPosY() < contentList[index].GetPosY())
                            {
                                contentList[index].SetWeapon((short)tempItemInfoList[no].itemId, parameter.EquipWeaponUniqueItemID);
                            }
                        }

                        index = currentContentIndex;
                        no = currentContentNo;
                        count = 0;
                        for (; contentList.Count > count; count++)
                        {
                            index--;
                            if (index < 0)
                            {
                                index = contentList.Count - 1;
                            }
                            no--;
                            if (no < 0)
                                break;

                            if (contentList[currentContentIndex].GetPosY() > contentList[index].GetPosY())
                            {
                                contentList[index].SetWeapon((short)tempItemInfoList[no].itemId, parameter.EquipWeaponUniqueItemID);
                            }
                        }
                    }
                    break;

                case CampType.Accessories:
                    {
                        if (tempItemInfoList.Count <= 0)
                        {
                            // An empty accessory list clears the detail pane with 0 and 0.
                            campAccessoriesWindow.SetAcceAbout(0, 0);
                            break;
                        }

                        contentList[index].SetWeapon((short)tempItemInfoList[no].itemId, parameter.EquipAccessoryUniqueItemID);

                        if (_state == ContentState.One)
                        {
                            break;
                        }

                        for (; contentList.Count > count; count++)
                        {
                            index++;
                            if (index >= contentList.Count)
                            {
                                index = 0;
                            }
                            no++;
                            if (no >= tempItemInfoList.Count)
                                break;

                            if (contentList[currentContentIndex].GetPosY() < contentList[index].GetPosY())
                            {
                                contentList[index].SetWeapon((short)tempItemInfoList[no].itemId, parameter.EquipAccessoryUniqueItemID);
                            }
                        }

                        index = currentContentIndex;
                        no = currentContentNo;
                        count = 0;
                        for (; contentList.Count > count; count++)
                        {
                            index--;
                            if (index < 0)
                            {
                                index = contentList.Count - 1;
                            }
                            no--;
                            if (no < 0)
                                break;

                            if (contentList[currentContentIndex].GetPosY() > contentList[index].GetPosY())
                            {
                                contentList[index].SetWeapon((short)tempItemInfoList[no].itemId, parameter.EquipAccessoryUniqueItemID);
                            }
                        }
                    }
                    break;

                case CampType.Materia:
                    {
                        if (tempItemInfoList.Count <= 0)
                        {
                            return;
                        }

                        // The Materia list passes 0 as the slot index and the current filter slot
                        // type, while the equip panes pass the real slot.
                        contentList[index].SetMateria(0, tempItemInfoList[no].uniqueId, currentSlotType, parameter);

                        if (_state == ContentState.One)
                        {
                            return;
                        }

                        for (; contentList.Count > count; count++)
                        {
                            index++;
                            if (index >= contentList.Count)
                            {
                                index = 0;
                            }
                            no++;
                            if (no >= tempItemInfoList.Count)
                                break;

                            if (contentList[currentContentIndex].GetPosY() < contentList[index].GetPosY())
                            {
                                contentList[index].SetMateria(0, tempItemInfoList[no].uniqueId, currentSlotType, parameter);
                            }
                        }

                        index = currentContentIndex;
                        no = currentContentNo;
                        count = 0;
                        for (; contentList.Count > count; count++)
                        {
                            index--;
                            if (index < 0)
                            {
                                index = contentList.Count - 1;
                            }
                            no--;
                            if (no < 0)
                                break;

                            if (contentList[currentContentIndex].GetPosY() > contentList[index].GetPosY())
                            {
                                contentList[index].SetMateria(0, tempItemInfoList[no].uniqueId, currentSlotType, parameter);
                            }
                        }
                    }
                    break;

                case CampType.Materia_mine:
                    {
                        // The equip slot panes do not scroll: rows are filled in order from slot 0
                        // and skip the NONE slots, so row n shows the n-th slot in use. Slots 0–7
                        // and 8–11 are handled by the two separate panes.
                        var i = 0;
                        // For example, with slots 0, 2 and 5 in use, rows 0, 1 and 2 show those
                        // slots and the other rows are left as they were.
                        for (i = 0; i < 8; i++)
                        {
                            if (parameter.Materia.materiaSlot[i].slotType == SLOT_TYPE.SLOT_TYPE_NONE)
                            {
                                continue;
                            }
                            var uniqueid = parameter.Materia.materiaSlot[i].uniqueItemID;
                            var slotType = parameter.Materia.materiaSlot[i].slotType;
                            contentList[unequipWindow].SetMateria(i, uniqueid, slotType, parameter);
                            unequipWindow++;
                        }
                    }
                    break;

                case CampType.Materia_acce:
                    {
                        var i = 0;
                        for (i = 8; i < 12; i++)
                        {
                            if (parameter.Materia.materiaSlot[i].slotType == SLOT_TYPE.SLOT_TYPE_NONE)
                            {
                                continue;
                            }
                            var uniqueid = parameter.Materia.materiaSlot[i].uniqueItemID;
                            var slotType = parameter.Materia.materiaSlot[i].slotType;
                            contentList[unequipWindow].SetMateria(i, uniqueid, slotType, parameter);
                            unequipWindow++;
                        }
                    }
                    break;

                case CampType.Shop_Buy:
                    {
                        if (tempItemDataList.Count > 0)
                        {
                            contentList[index].SetShopBuyItem(tempItemDataList[no].param.id);

                            if (_state == ContentState.One)
                            {
                                return;
                            }

                            for (; contentList.Count > count; count++)
                            {
                                index++;
                                if (index >= contentList.Count)
                                {
                                    index = 0;
                                }
                                no++;
                                if (no >= tempItemDataList.Count)
                                    break;

                                if (contentList[currentContentIndex].GetPosY() < contentList[index].GetPosY())
                                {
                                    contentList[index].SetShopBuyItem(tempItemDataList[no].param.id);
                                }
                            }

                            index = currentContentIndex;
                            no = currentContentNo;
                            count = 0;
                            for (; contentList.Count > count; count++)
                            {
                                index--;
                                if (index < 0)
                                {
                                    index = contentList.Count - 1;
                                }
                                no--;
                                if (no < 0)
                                    break;

                                if (contentList[currentContentIndex].GetPosY() > contentList[index].GetPosY())
                                {
                                    contentList[index].SetShopBuyItem(tempItemDataList[no].param.id);
                                }
                            }
                        }
                        else
                        {
                            // An empty buy list tells the buy window through NotBuyItem, and the
                            // rows are not changed.
                            if (shopBuyWindow)
                            {
                                shopBuyWindow.NotBuyItem();
                            }
                        }
                    }
                    break;

                case CampType.Shop_Sell:
                    {
                        if (tempItemInfoList.Count <= 0)
                        {
                            return;
                        }

                        // All three sell categories fill the rows the same way, with item id and
                        // unique id.
                        switch (currentSellType)
                        {
                            case UiShopSellType.Item:
                            case UiShopSellType.Material:
                            case UiShopSellType.Houseki:
                                {
                                    contentList[index].SetShopSellItem(tempItemInfoList[no].itemId, tempItemInfoList[no].uniqueId);

                                    if (_state == ContentState.One)
                                    {
                                        return;
                                    }

                                    for (; contentList.Count > count; count++)
                                    {
                                        index++;
                                        if (index >= contentList.Count)
                                        {
                                            index = 0;
                                        }
                                        no++;
                                        if (no >= tempItemInfoList.Count)
                                            break;

                                        if (contentList[currentContentIndex].GetPosY() < contentList[index].GetPosY())
                                        {
                                            contentList[index].SetShopSellItem(tempItemInfoList[no].itemId, tempItemInfoList[no].uniqueId);
                                        }
                                    }

                                    index = currentContentIndex;
                                    no = currentContentNo;
                                    count = 0;
                                    for (; contentList.Count > count; count++)
                                    {
                                        index--;
                                        if (index < 0)
                                        {
                                            index = contentList.Count - 1;
                                        }
                                        no--;
                                        if (no < 0)
                                            break;

                                        if (contentList[currentContentIndex].GetPosY() > contentList[index].GetPosY())
                                        {
                                            contentList[index].SetShopSellItem(tempItemInfoList[no].itemId, tempItemInfoList[no].uniqueId);
                                        }
                                    }
                                }
                                break;
                        }
                    }
                    break;

                case CampType.Shop_Special:
                    {
                        // The exchange list is fetched again on every refill, so its count is not
                        // kept in this class.
                        var dataList = UiShopManager.GetExchangeItemList();
                        if (dataList.Count <= 0)
                        {
                            return;
                        }

                        contentList[index].SetShopSpecialItem(dataList[no]);

                        if (_state == ContentState.One)
                        {
                            return;
                        }

                        for (; contentList.Count > count; count++)
                        {
                            index++;
                            if (index >= contentList.Count)
                            {
                                index = 0;
                            }
                            no++;
                            if (no >= dataList.Count)
                                break;

                            if (contentList[currentContentIndex].GetPosY() < contentList[index].GetPosY())
                            {
                                contentList[index].SetShopSpecialItem(dataList[no]);
                            }
                        }

                        index = currentContentIndex;
                        no = currentContentNo;
                        count = 0;
                        for (; contentList.Count > count; count++)
                        {
                            index--;
                            if (index < 0)
                            {
                                index = contentList.Count - 1;
                            }
                            no--;
                            if (no < 0)
                                break;

                            if (contentList[currentContentIndex].GetPosY() > contentList[index].GetPosY())
                            {
                                contentList[index].SetShopSpecialItem(dataList[no]);
                            }
                        }
                    }
                    break;

                case CampType.Story_L:
                    {
                        // Story rows are bounded by contentMaxNum instead of a data list, so the
                        // count set by SetupShowContentNum is the limit.
                        if (contentMaxNum <= 0)
                        {
                            return;
                        }

                        contentList[index].SetStoryLargeContent(currentStoryType, no);

                        if (_state == ContentState.One)
                        {
                            return;
                        }

                        for (; contentList.Count > count; count++)
                        {
                            index++;
                            if (index >= contentList.Count)
                            {
                                index = 0;
                            }
                            no++;
                            if (no >= contentMaxNum)
                                break;

                            if (contentList[currentContentIndex].GetPosY() < contentList[index].GetPosY())
                            {
                                contentList[index].SetStoryLargeContent(currentStoryType, no);
                            }
                        }

                        index = currentContentIndex;
                        no = currentContentNo;
                        count = 0;
                        for (; contentList.Count > count; count++)
                        {
                            index--;
                            if (index < 0)
                            {
                                index = contentList.Count - 1;
                            }
                            no--;
                            if (no < 0)
                                break;

                            if (contentList[currentContentIndex].GetPosY() > contentList[index].GetPosY())
                            {
                                contentList[index].SetStoryLargeContent(currentStoryType, no);
                            }
                        }
                    }
                    break;

                case CampType.Story_S:
                    {
                        // The category's enum value is offset by one to index the category data,
                        // which fits NONE being left out of the table.
                        var curTypeInt = (int)currentStoryType - 1;
                        var data = UiCommon.GetCategoryData(curTypeInt);
                        var largeIndex = data.largeIndex;
                        contentList[index].SetStorySmallContent(currentStoryType, largeIndex, no);

                        if (_state == ContentState.One)
                        {
                            return;
                        }

                        for (; contentList.Count > count; count++)
                        {
                            index++;
                            if (index >= contentList.Count)
                            {
                                index = 0;
                            }
                            no++;
                            if (no >= contentMaxNum)
                                break;

                            if (contentList[currentContentIndex].GetPosY() < contentList[index].GetPosY())
                            {
                                contentList[index].SetStorySmallContent(currentStoryType, largeIndex, no);
                            }
                        }

                        index = currentContentIndex;
                        no = currentContentNo;
                        count = 0;
                        for (; contentList.Count > count; count++)
                        {
                            index--;
                            if (index < 0)
                            {
                                index = contentList.Count - 1;
                            }
                            no--;
                            if (no < 0)
                                break;

                            if (contentList[currentContentIndex].GetPosY() > contentList[index].GetPosY())
                            {
                                contentList[index].SetStorySmallContent(currentStoryType, largeIndex, no);
                            }
                        }
                    }
                    break;

                case CampType.UpgradeWapon:
                    {
                        if (tempItemDataList.Count <= 0)
                        {
                            return;
                        }

                        contentList[index].SetUpgradeItem(tempItemDataList[no]);

                        if (_state == ContentState.One)
                        {
                            return;
                        }

                        for (; contentList.Count > count; count++)
                        {
                            index++;
                            if (index >= contentList.Count)
                            {
                                index = 0;
                            }
                            no++;
                            if (no >= tempItemDataList.Count)
                                break;

                            if (contentList[currentContentIndex].GetPosY() < contentList[index].GetPosY())
                            {
                                contentList[index].SetUpgradeItem(tempItemDataList[no]);
                            }
                        }

                        index = currentContentIndex;
                        no = currentContentNo;
                        count = 0;
                        for (; contentList.Count > count; count++)
                        {
                            index--;
                            if (index < 0)
                            {
                                index = contentList.Count - 1;
                            }
                            no--;
                            if (no < 0)
                                break;

                            if (contentList[currentContentIndex].GetPosY() > contentList[index].GetPosY())
                            {
                                contentList[index].SetUpgradeItem(tempItemDataList[no]);
                            }
                        }
                    }
                    break;

                case CampType.ResultSublimation:
                    {
                        // Each result row shows one tempSublimationData entry, which holds a
                        // single value.
                        contentList[index].SetResult(tempSublimationData[no]);

                        if (_state == ContentState.One)
                        {
                            return;
                        }

                        for (; contentList.Count > count; count++)
                        {
                            index++;
                            if (index >= contentList.Count)
                            {
                                index = 0;
                            }
                            no++;
                            if (no >= tempSublimationData.Count)
                                break;

                            if (contentList[currentContentIndex].GetPosY() < contentList[index].GetPosY())
                            {
                                contentList[index].SetResult(tempSublimationData[no]);
                            }
                        }

                        index = currentContentIndex;
                        no = currentContentNo;
                        count = 0;
                        for (; contentList.Count > count; count++)
                        {
                            index--;
                            if (index < 0)
                            {
                                index = contentList.Count - 1;
                            }
                            no--;
                            if (no < 0)
                                break;

                            if (contentList[currentContentIndex].GetPosY() > contentList[index].GetPosY())
                            {
                                contentList[index].SetResult(tempSublimationData[no]);
                            }
                        }
                    }
                    break;

                case CampType.SaveLoad:
                    {
                        // The first row is filled only when a save entry exists for it. The loops
                        // below check the count the same way before each read.
                        if (no < saveLoadWindow.DataInfoList.Count)
                            contentList[index].SetSaveLoad(saveLoadWindow.DataInfoList[no]);

                        if (_state == ContentState.One)
                        {
                            return;
                        }

                        for (; contentList.Count > count; count++)
                        {
                            index++;
                            if (index >= contentList.Count)
                            {
                                index = 0;
                            }
                            no++;
                            if (no >= saveLoadWindow.DataInfoList.Count)
                                break;

                            if (contentList[currentContentIndex].GetPosY() < contentList[index].GetPosY())
                            {
                                contentList[index].SetSaveLoad(saveLoadWindow.DataInfoList[no]);
                            }
                        }

                        index = currentContentIndex;
                        no = currentContentNo;
                        count = 0;
                        for (; contentList.Count > count; count++)
                        {
                            index--;
                            if (index < 0)
                            {
                                index = contentList.Count - 1;
                            }
                            no--;
                            if (no < 0)
                                break;

                            if (contentList[currentContentIndex].GetPosY() > contentList[index].GetPosY())
                            {
                                contentList[index].SetSaveLoad(saveLoadWindow.DataInfoList[no]);
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// リストリセット処理（先頭にリセット）.
        /// </summary>
        public void Reset_Top(bool isPlaySE)
        {
            for (int i = 0; i < contentList.Count; i++)
            {
                // Rows are placed one height apart going down from 0; with 48-unit rows that gives
                // 0, -48, -96, and so on.
                contentList[i].SetPosY((float)i * -contentHeight);
                contentList[i].OnSelect(false, false);
            }

            if (gridRect != null)
            {
                // The grid goes back to the top at once, with no easing.
                gridRect.anchoredPosition = Vector2.zero;
            }

            if (infiniteScroll)
            {
                // The scroller is reset with the rows in their new places and updated once before
                // the fill.
                infiniteScroll.Reset(contentList);
                infiniteScroll.Update();
            }

            // The indexes are zeroed before SetupContents, which reads them to decide which data
            // each row gets.
            currentContentShowIndex = 0;
            currentContentIndex = 0;
            currentContentNo = 0;
            destinationPos = Vector2.zero;
            SetupContents(ContentState.Center);
            // The first slot is highlighted, with sound only when isPlaySE is true.
            if (contentList.Count > 0)
            {
                currentContent = contentList[0];
                currentContent.OnSelect(true, isPlaySE);
            }
        }

        /// <summary>
        /// リストリセット処理（末尾にリセット）.
        /// </summary>
        public void Reset_Bottom(bool isPlaySE)
        {
            // Scrolls so the last item sits at the bottom of the view. For a list shorter than the
            // view the offset is clamped to 0.
            var pos = gridRect.anchoredPosition;
            // For example, 20 items, 5 rows in view and 48-unit rows give an offset of 720; 3
            // items give -96, which is clamped to 0.
            pos.y = contentHeight * (contentMaxNum - contentShowMaxNum);
            if (pos.y < 0)
            {
                pos.y = 0;
            }
            gridRect.anchoredPosition = pos;

            if (infiniteScroll)
            {
                // The scroller is reset and updated against the new grid position before any row
                // is filled.
                infiniteScroll.Reset(contentList);
                infiniteScroll.Update();
            }

            short i = 0;
            // Pool slot of the last item: (count % poolSize) − 1. An exact multiple gives −1,
            // which maps to the last slot. For example, 23 items in a pool of 10 gives slot 2, and
            // 20 items gives slot 9.
            i = (short)(contentMaxNum % contentList.Count - 1);
            if (i < 0)
            {
                i = (short)(contentList.Count - 1);
            }

            // ShowIndex is set to the last visible row even when the list is shorter than the
            // view.
            currentContentShowIndex = (short)(contentShowMaxNum - 1);
            // The counters are set before SetupContents reads them; the data position is the last
            // item.
            currentContentIndex = i;
            currentContentNo = (short)(contentMaxNum - 1);
            destinationPos = pos;
            SetupContents(ContentState.Center);
            // All rows are deselected first, so only the last item's slot stays highlighted.
            for (int j = 0; j < contentList.Count; j++)
            {
                contentList[j].OnSelect(false, false);
            }
            currentContent = contentList[i];
            currentContent.OnSelect(true, isPlaySE);
        }

        private float _delteTime;

        /// <summary>
        /// 次のページを送る処理.
        /// </summary>
        private void SendPage(bool _isUp)
        {
            // A page cannot start while the grid is still easing.
            if (gridMoveState != ContentState.Center)
            {
                return;
            }

            var dest = destinationPos;

            // At the top, paging up does nothing; at the bottom offset, paging down does nothing.
            if (_isUp && dest.y <= 0)
            {
                return;
            }
            if (!_isUp && dest.y >= contentHeight * (contentMaxNum - contentShowMaxNum))
            {
                return;
            }

            // For example, with 5 rows shown, 48-unit rows and 20 items, the view moves 240 units
            // and is bounded by 48·(20−5) = 720.
            var pos = contentShowMaxNum * contentHeight;
            if (_isUp)
            {
                pos *= -1;
            }
            dest.y += pos;

            // A page that reaches or passes either end goes to Reset_Top or Reset_Bottom instead,
            // so the cursor lands on the first or last item.
            if (dest.y <= 0)
            {
                Reset_Top(false);
                UiCampManager.PlayCampSE(6);
                return;
            }
            if (dest.y >= contentHeight * (contentMaxNum - contentShowMaxNum))
            {
                Reset_Bottom(false);
                UiCampManager.PlayCampSE(6);
                return;
            }

            // The grid jumps straight to the new page, and destinationPos is kept level with it so
            // that no easing follows.
            gridRect.anchoredPosition = dest;
            destinationPos = dest;

            if (infiniteScroll)
                infiniteScroll.Update();

            if (contentList.Count > 0)
            {
                short index = 0;
                // Finds the pool row whose top lines up with the new view top. This relies on both
                // values being exact multiples of contentHeight, since they are compared as
                // floats.
                for (short i = 0; i < contentList.Count; i++)
                {
                    if (dest.y == contentList[i].rectTransform.anchoredPosition.y * -1)
                    {
                        index = i;
                        break;
                    }
                }

                // After the page the cursor lands on the top visible row. Paging down moves the
                // list position by the rows from the cursor to the page bottom; paging up moves it
                // by those plus the rows above the cursor.
                if (_isUp)
                {
                    // For example, with 5 rows in view, the cursor on view row 2 and item 12, the
                    // view top is item 10. Paging down gives 12 + 3 = 15 and paging up gives 12 -
                    // 7 = 5, which are the new top rows.
                    currentContentNo -= (short)(contentShowMaxNum + currentContentShowIndex);
                }
                else
                {
                    currentContentNo += (short)(contentShowMaxNum - currentContentShowIndex);
                }
                // index stays 0 when no row lines up with the new top.
                currentContentIndex = index;
                currentContentShowIndex = 0;

                SetupContents(ContentState.Center);
                for (int i = 0; i < contentList.Count; i++)
                {
                    contentList[i].OnSelect(false, false);
                }

                currentContent = contentList[currentContentIndex];
                // The new row plays its select sound, and PlayCampSE(6) is played after it.
                currentContent.OnSelect(true, true);
                UiCampManager.PlayCampSE(6);
            }
        }

        /// <summary>
        /// Scrolls the view by exactly one row when the next row would fall outside
        /// [destinationPos.y, destinationPos.y + view height]. The scroll itself is eased in over
        /// time by Update_ContentList.
        /// </summary>
        private void SetupGridPosition(bool _isUp)
        {
            // The Unity null checks also cover destroyed objects, and then the view does not
            // scroll.
            if (!gridRect || !currentContent)
            {
                return;
            }

            // Rows sit at y = -i·contentHeight, so GetPosY is taken to grow downward, in step with
            // anchoredPosition.y.
            var top = destinationPos.y;
            var bottom = showRect.sizeDelta.y + destinationPos.y;
            var next = currentContent.GetPosY();
            if (_isUp)
            {
                next -= contentHeight;
            }
            else
            {
                next += contentHeight;
            }

            // For example, with destinationPos.y at 96 and 48-unit rows, a next position of 96 or
            // less moves the target to 48; a next position past 96 + view height moves it to 144.
            if (next <= top)
            {
                destinationPos.y -= contentHeight;
                state = ContentState.Up;
                gridMoveState = ContentState.Up;
            }
            else if (next > bottom)
            {
                destinationPos.y += contentHeight;
                state = ContentState.Down;
                gridMoveState = ContentState.Down;
            }
        }

        // アイテム間で目的のカテゴリに遷移した時用.
        public void Restart()
        {
            // Re-highlights whichever slot currentContentIndex points at, silently, and moves no
            // data or position.
            for (int i = 0; i < contentList.Count; i++)
            {
                contentList[i].OnSelect(false, false);
            }
            currentContent = contentList[currentContentIndex];
            currentContent.OnSelect(true, false);
        }

        public void Reload()
        {
            // Each type is rebuilt through its own builder in Center mode. Skill and Story_L only
            // refill the rows, and types not listed here are not reloaded.
            switch (type)
            {
                case CampType.Weapon:
                case CampType.Accessories:
                    SetContents(parameter, ContentState.Center);
                    break;

                case CampType.Skill:
                    SetupContents();
                    break;

                case CampType.Item:
                    SetItemContent(currentItemType, ContentState.Center);
                    break;

                case CampType.Materia:
                    SetContents(parameter, currentSlotType, ContentState.Center);
                    break;

                case CampType.Materia_mine:
                case CampType.Materia_acce:
                    SetContents(parameter, ContentState.Center);
                    break;

                case CampType.Shop_Buy:
                    SetBuyItemContent(currentBuyType, ContentState.Center);
                    break;

                case CampType.Shop_Sell:
                    SetSellItemContent(currentSellType, ContentState.Center);
                    break;

                case CampType.Shop_Special:
                    SetExchangeItemContent(ContentState.Center);
                    break;

                case CampType.UpgradeWapon:
                    SetUpgradeItem(ContentState.Center);
                    break;

                case CampType.Story_L:
                    SetupContents();
                    break;
            }
        }

        /// <summary>
        /// Called in Center mode after a row is removed or turns unavailable, so the cursor and
        /// list stay where they were.
        /// </summary>
        private void Reject()
        {
            // When the cursor was on the last item, it steps back one item and one pool slot. For
            // example, with 6 items and the cursor on item 5 it moves to item 4.
            if (currentContentNo == contentMaxNum - 1)
            {
                currentContentIndex--;
                if (currentContentIndex < 0)
                {
                    currentContentIndex = (short)(contentList.Count - 1);
                }
                currentContentNo--;
                currentContent.OnSelect(false, false);
                currentContent = contentList[currentContentIndex];
                currentContent.OnSelect(true, false);
            }

            // Reject shrinks contentMaxNum by exactly one whatever the new data size is. Callers
            // then call SetupShowContentNum with the real count.
            contentMaxNum--;
            SetupShowContentNum(contentMaxNum);
            // When the grid is at the top and the cursor index equals the new count, the view row
            // is set to the data position.
            if (gridRect.anchoredPosition.y <= 0)
            {
                if (currentContentNo == contentMaxNum)
                {
                    currentContentShowIndex = currentContentNo;
                }
            }
            // For example, going from 20 items to 19 with 5 rows in view and 48-unit rows, the
            // limit falls from 720 to 672. A grid at 720 then moves straight to 672.
            if (gridRect.anchoredPosition.y > contentHeight * (contentMaxNum - contentShowMaxNum))
            {
                if (contentMaxNum > contentShowMaxNum)
                {
                    destinationPos.y -= contentHeight;
                    gridRect.anchoredPosition = destinationPos;
                }
            }
            // The rows are refilled around the cursor, and the highlighted row is selected again
            // without sound.
            SetupContents();
            currentContent.OnSelect(true, false);
        }

        /// <summary>
        /// Sets the item count, turns on the first contentMaxNum pooled rows and turns off the
        /// rest. It sizes the grid to count × row height and shows the scrollbar only when the
        /// items do not all fit.
        /// </summary>
        private void SetupShowContentNum(short _showNum)
        {
            contentMaxNum = _showNum;
            for (int i = 0; i < contentList.Count; i++)
            {
                // For example, 3 items in a pool of 10 turn on slots 0–2 and turn off 3–9. A count
                // larger than the pool turns on every slot.
                if (i <= contentMaxNum - 1)
                {
                    contentList[i].SetActive(true);
                }
                else
                {
                    contentList[i].SetActive(false);
                }
            }

            if (gridRect)
            {
                var sizeDelt = gridRect.sizeDelta;
                // The grid height follows the item count, for example 20 × 48 = 960, and this is
                // what the ScrollRect scrolls over.
                sizeDelt.y = contentMaxNum * contentHeight;
                gridRect.sizeDelta = sizeDelt;
            }

            if (scrollBar)
            {
                scrollBar.gameObject.SetActive(contentMaxNum > contentShowMaxNum);
            }
        }

        /// <summary>
        /// データを送る.
        /// </summary>
        public ControllerData GetData()
        {
            // A snapshot of the cursor and scroll state, to be put back later through
            // SetupFromData.
            return new ControllerData()
            {
                no = currentContentNo,
                index = currentContentIndex,
                showIndex = currentContentShowIndex,
                destinationPos = destinationPos,
                gridPos = gridRect.anchoredPosition,
                gridMoveState = gridMoveState,
            };
        }

        /// <summary>
        /// データを受け取って設定する.
        /// </summary>
        public void SetupFromData(ControllerData _data)
        {
            currentContentNo = (short)_data.no;
            currentContentIndex = (short)_data.index;
            currentContentShowIndex = (short)_data.showIndex;
            // The indexes are restored before SetupContents reads them. The grid position and move
            // state are restored after it, and Restart re-highlights the slot.
            SetupContents();
            destinationPos = _data.destinationPos;
            gridRect.anchoredPosition = _data.gridPos;
            gridMoveState = _data.gridMoveState;
            Restart();
        }

        /// <summary>
        /// Resizes this pane and its view, and re-works out how many rows fit (whole rows, rounded
        /// down).
        /// </summary>
        public void SetSizeDeltaY(float _y)
        {
            // For example, a height of 144 with 48-unit rows leaves 3 visible rows.
            rectTransform.SetSizeDeltaY(_y);
            var sizeDelt = showRect.sizeDelta;
            sizeDelt.y = _y;
            showRect.sizeDelta = sizeDelt;
            contentShowMaxNum = (short)(showRect.sizeDelta.y / contentHeight);
        }

        public void SetPosition_Material_Acce(float _mineY)
        {
            if (type != CampType.Materia_acce)
            {
                return;
            }
            // Both counts start at their slot ranges, 8 and 4, and drop by one for each NONE slot.
            var mineCount = 8;
            var acceCount = 4;
            for (int i = 0; i < 8; i++)
            {
                if (parameter.Materia.materiaSlot[i].slotType == SLOT_TYPE.SLOT_TYPE_NONE)
                {
                    mineCount--;
                }
            }
            for (int i = 8; i < 12; i++)
            {
                if (parameter.Materia.materiaSlot[i].slotType == SLOT_TYPE.SLOT_TYPE_NONE)
                {
                    acceCount--;
                }
            }
            // Places the accessory pane just below the personal pane: that pane's used slot rows
            // plus a 10-unit gap. acceCount is counted here but not used.
            rectTransform.SetAnchoredPositionY(_mineY - (mineCount * contentHeight) - 10);
        }

        /// <summary>
        /// true shows backgroud02 and hides backgroud; false does the opposite.
        /// </summary>
        public void SetBGTexture(bool _small)
        {
            if (backgroud != null)
            {
                backgroud.SetActive(!_small);
            }
            if (backgroud02 != null)
            {
                backgroud02.SetActive(_small);
            }
            isSmallCursor = _small;
        }

        /// <summary>
        /// 0 puts back the size saved at startup. Any other value grows the current height, so
        /// repeated calls add up.
        /// </summary>
        public void SetSmallBGSize(float _addY)
        {
            // For example, a base height of 200 grows to 240 after two calls with 20, and goes
            // back to 200 with 0. backgroud must be assigned for this to work.
            var bg = backgroud.GetComponent<RectTransform>();
            if (bg != null)
            {
                if (_addY == 0)
                    bg.sizeDelta = baseBGSize;
                else
                    bg.sizeDelta = new Vector2(bg.sizeDelta.x, bg.sizeDelta.y + _addY);
            }
        }

        public void SetScrollBarPos(float _x, float _y)
        {
            // Does nothing when no scrollbar is assigned.
            if (scrollBar == null)
                return;
            RectTransform rt = scrollBar.GetComponent<RectTransform>();
            if (rt != null)
            {
                rt.SetAnchoredPosition(_x, _y);
            }
        }

        public void SetSBSize(float _addY)
        {
            // Works like SetSmallBGSize for the scrollbar: 0 brings back the startup size and any
            // other value adds to the current height.
            RectTransform rt = scrollBar.GetComponent<RectTransform>();
            if (rt != null)
            {
                if (_addY == 0)
                    rt.sizeDelta = baseSBSize;
                else
                    rt.sizeDelta = new Vector2(rt.sizeDelta.x, rt.sizeDelta.y + _addY);
            }
        }

        /// <summary>
        /// The handler is added to the delegate with +=. With several handlers, only the last one's
        /// return value decides whether the list wraps.
        /// </summary>
        public void SetOnSelectTopContent(UiCampDelegate.ReturnFlag function)
        {
            onSelectTopContent += function;
        }

        public void SetOnSelectUnderContent(UiCampDelegate.ReturnFlag function)
        {
            // Works like SetOnSelectTopContent: handlers add up, and only the last one's result
            // counts.
            onSelectUnderContent += function;
        }

        /// <summary>
        /// 昇順ソート.
        /// </summary>
        private static int CompareByAscendingId(HaveItemInfo a, HaveItemInfo b)
        {
            // Subtraction-based comparers assume the id and stat gaps fit in an int.
            return (a.itemId - b.itemId);
        }

        /// <summary>
        /// 降順ソート.
        /// </summary>
        private static int CompareByDescendingId(HaveItemInfo a, HaveItemInfo b)
        {
            // For example, ids 5 and 9 give 4, which puts 9 before 5.
            return (b.itemId - a.itemId);
        }

        /// <summary>
        /// スロット数でソート.
        /// </summary>
        private static int CompareBySlotNum(HaveItemInfo a, HaveItemInfo b)
        {
            ItemData dataA = null;
            ItemData dataB = null;
            a.GetItemData(out dataA);
            b.GetItemData(out dataB);
            if (dataA == null || dataB == null)
            {
                return 0;
            }
            if (dataA.SlotNum == dataB.SlotNum)
            {
                // Equal slot counts fall back to ascending id, so the order is fully set whenever
                // both items have data.
                return CompareByAscendingId(a, b);
            }
            // More slots first; ties fall back to ascending id. Missing data counts as equal.
            return (dataB.SlotNum - dataA.SlotNum);
        }

        /// <summary>
        /// 攻撃力でソート.
        /// </summary>
        private static int CompareByPower(HaveItemInfo a, HaveItemInfo b)
        {
            ItemData dataA = null;
            ItemData dataB = null;
            a.GetItemData(out dataA);
            b.GetItemData(out dataB);
            if (dataA == null || dataB == null)
            {
                return 0;
            }
            if (dataA.param.strength == dataB.param.strength)
            {
                return CompareByAscendingId(a, b);
            }
            // For example, strength 30 against 20 gives -10, so the stronger item comes first.
            // Equal strength falls back to ascending id.
            return (dataB.param.strength - dataA.param.strength);
        }

        /// <summary>
        /// Idの昇順でソート.
        /// </summary>
        public static int CompareById(SkillData a, SkillData b)
        {
            // Ascending by skill id; for example, 3 against 7 gives -4.
            return (a.id - b.id);
        }

        /// <summary>
        /// Skills used by more field members come first, then by id. A first member id of 0 or
        /// below falls back to plain id order.
        /// </summary>
        public static int CompareByBattleMember(SkillData a, SkillData b)
        {
            // When the first field member id is 0 or below, no counting is done and plain id order
            // is used.
            int campindex = ParameterManager.FieldMember[0];
            if (campindex <= 0)
            {
                return CompareById(a, b);
            }
            else
            {
                int equipCountA = 0;
                int equipCountB = 0;
                for (int i = 0; i < ParameterManager.FieldMember.Length; i++)
                {
                    campindex = ParameterManager.FieldMember[i];
                    // Each non-zero member counts once for a skill if any of its three used ids
                    // matches. For example, members 3, 5 and 0 with a used by 3 and 5, and b used
                    // by 5, give counts 2 and 1, so a comes first.
                    if (campindex != 0)
                    {
                        if (a.usedCharaId1 == campindex || a.usedCharaId2 == campindex || a.usedCharaId3 == campindex)
                        {
                            equipCountA++;
                        }
                    }
                    if (campindex != 0)
                    {
                        if (b.usedCharaId1 == campindex || b.usedCharaId2 == campindex || b.usedCharaId3 == campindex)
                        {
                            equipCountB++;
                        }
                    }
                }

                if (equipCountA < equipCountB)
                {
                    return 1;
                }
                else if (equipCountB < equipCountA)
                {
                    return -1;
                }

                return CompareById(a, b);
            }
        }

        /// <summary>
        /// The opposite of CompareByBattleMember: skills used by fewer field members come first,
        /// then by id.
        /// </summary>
        public static int CompareBySubMember(SkillData a, SkillData b)
        {
            int campindex = ParameterManager.FieldMember[0];
            if (campindex <= 0)
            {
                return CompareById(a, b);
            }
            else
            {
                int equipCountA = 0;
                int equipCountB = 0;
                for (int i = 0; i < ParameterManager.FieldMember.Length; i++)
                {
                    campindex = ParameterManager.FieldMember[i];
                    if (campindex != 0)
                    {
                        if (a.usedCharaId1 == campindex || a.usedCharaId2 == campindex || a.usedCharaId3 == campindex)
                        {
                            equipCountA++;
                        }
                    }
                    if (campindex != 0)
                    {
                        if (b.usedCharaId1 == campindex || b.usedCharaId2 == campindex || b.usedCharaId3 == campindex)
                        {
                            equipCountB++;
                        }
                    }
                }

                // The signs are the opposite of CompareByBattleMember, so in the same example b,
                // used by fewer members, comes first.
                if (equipCountA < equipCountB)
                {
                    return -1;
                }
                if (equipCountB < equipCountA)
                {
                    return 1;
                }

                return CompareById(a, b);
            }
        }


    }
}
