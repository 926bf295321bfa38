/*
 * Holds static state for the whole shop UI: windows registered per type, a stack of previously
 * open types, the current shop data and ID, and flags that gate input. Open(shopId) loads the shop
 * data and opens the Top window; OpenWindow and CloseWindow each block input and start a coroutine
 * that loads a missing window scene, swaps windows with WAIT_TIME pauses, and pushes or pops the
 * previous type on openShopList. Update ramps the background blur and, unless locked or blocked,
 * closes the current window on Cross. The class also filters the sell and exchange lists by event
 * flags and progression and routes shop sound effects through the IsShopSe switch.
 */
using System.Collections;
using System.Collections.Generic;
using Elvezo;
using UnityEngine;

namespace Elvezo
{
    /// <summary>
    /// ショップで共通の変数など、統括するクラス.
    /// </summary>
    public class UiShopManager : SingletonMonoBehaviour<UiShopManager>
    {
        #region 変数

        /// <summary>
        /// 定数：ウィンドウでの待機時間.
        /// </summary>
        public const float WAIT_TIME = 0.3f;

        /// <summary>
        /// 定数：ぼかし最大値.
        /// </summary>
        private const float BLUR_RATE = 1.0f;

        /// <summary>
        /// 現在のショップタイプ.
        /// </summary>
        static UiShopType _currentUiShopType = UiShopType.None;

        /// <summary>
        /// 操作可能か.
        /// </summary>
        static bool _isUpdate = true;

        /// <summary>
        /// ショップのSEの再生状態.
        /// </summary>
        static bool _isShopSe = true;

        /// <summary>
        /// 表示状態か.
        /// </summary>
        static bool _isShowing = false;

        /// <summary>
        /// ロック状態かどうか.
        /// </summary>
        static bool _isLock = false;
        /// <summary>
        /// 現在のショップデータ.
        /// </summary>
        static ShopData _shopData;

        /// <summary>
        /// トップのナビゲーター用のウィンドウ.
        /// </summary>
        static UiShopResidentWindow shopResidentWindow = null;

        /// <summary>
        /// フェード中フラグ.
        /// </summary>
        static bool isFade = false;

        /// <summary>
        /// ショップボタンの選択位置.
        /// </summary>
        static UiShopTopButton.ShopButtonType currentShopButtonType = UiShopTopButton.ShopButtonType.None;

        /// <summary>
        /// リスト.
        /// </summary>
        static List<UiShopType> openShopList = new List<UiShopType>();

        /// <summary>
        /// ウィンドウリスト.
        /// </summary>
        static Dictionary<UiShopType, UiShopWindow> shopWindowDic = new Dictionary<UiShopType, UiShopWindow>();

        /// <summary>
        /// 開いているかのフラグ.
        /// </summary>
        static bool isOpen = false;

        /// <summary>
        /// ぼかし状態.
        /// </summary>
        static bool isBlur = false;

        /// <summary>
        /// ぼかしの時間.
        /// </summary>
        static float blurTime = 0f;

        /// <summary>
        /// 現在のショップID.
        /// </summary>
        public static int currentShopId = 0;
        #endregion
        #region プロパティ

        /// <summary>
        /// 現在のショップタイプのプロパティ.
        /// </summary>
        public static UiShopType CurrentUiShopType { get { return _currentUiShopType; } }

        /// <summary>
        /// 更新フラグ.
        /// </summary>
        public static bool IsUpdate { get { return _isUpdate; } set { _isUpdate = value; } }

        /// <summary>
        /// ショップSEの再生状態.
        /// </summary>
        public static bool IsShopSe { get { return _isShopSe; } set { _isShopSe = value; } }

        /// <summary>
        /// 表示状態かのフラグ.
        /// </summary>
        public static bool IsShowing { get { return _isShowing; } }

        /// <summary>
        /// ロック状態.
        /// </summary>
        public static bool IsLock {
            get {
                return _isLock;
            }
            set {
                _isLock = value;
            }
        }
        /// <summary>
        /// ナビゲーター用のウィンドウのプロパティ.
        /// </summary>
        public static UiShopResidentWindow ResidentWindow { get { return shopResidentWindow; } }

        /// <summary>
        /// 現在のショップタイプのプロパティ.
        /// </summary>
        public static SHOP_TYPE CurrentShopType { get { return _shopData.type; } }

        /// <summary>
        /// 現在のショップデータのプロパティ.
        /// </summary>
        public static ShopData CurrentShopData { get { return _shopData; } }

        /// <summary>
        /// イベントファイルネーム.
        /// </summary>
        public static string eventFileName { get; private set; }

        /// <summary>
        /// フェード中かどうか.
        /// </summary>
        public static bool IsFade { get { return isFade; } }

        /// <summary>
        /// ショップボタンの選択位置.
        /// </summary>
        public static UiShopTopButton.ShopButtonType CurrentShopButtonType {
            get {
                return currentShopButtonType;
            }
            set {
                currentShopButtonType = value;
            }
        }
        #endregion
        #region 変数
        /// <summary>
        /// サントラ兼交換所のID.
        /// </summary>
        static int exchangeShopId = 0;

        /// <summary>
        /// 交換アイテムのリスト.
        /// </summary>
        static List<ExchangeItemData> exchangeItemList = new List<ExchangeItemData>();
        #endregion


        #region 継承メソッド
        /// <summary>
        /// 更新.
        /// </summary>
        void Update()
        {
            // ぼかしの更新
            Update_Blur();

            // ロック中
            if (IsLock)
                return;

            // 操作不能
            if (!IsUpdate) { return; }

            // どっかのウィンドウが開いていて入力が押された場合
            if (_currentUiShopType != UiShopType.None && InputManager.GetButtonDown(INPUT_CODE.Cross))
            {
                // Cross plays SE 4 and closes the top window, which either returns to the previous
                // one or shuts the shop.
                PlayShopSE(4);
                CloseWindow();
            }
        }
        #endregion


        #region メソッド

        /// <summary>
        /// ぼかしの更新.
        /// </summary>
        static void Update_Blur()
        {
            // blurTime rises to WAIT_TIME; opening sets BlurRate to blurTime / WAIT_TIME and
            // closing sets 1 minus that, so with 0.3 s a frame at 0.15 s gives 0.5 either way.
            if (isBlur)
            {
                blurTime += Time.deltaTime;
                if (blurTime >= WAIT_TIME)
                {
                    blurTime = WAIT_TIME;
                }
                if (isOpen)
                {
                    RenderCameraUIBlur.BlurRate = blurTime / WAIT_TIME;
                    // The ramp ends when the rate reaches BLUR_RATE (1) on opening or 0 on
                    // closing, then blurTime resets for the next transition.
                    if (RenderCameraUIBlur.BlurRate >= BLUR_RATE)
                    {
                        blurTime = 0f;
                        isBlur = false;
                    }
                }
                else
                {
                    RenderCameraUIBlur.BlurRate = 1f - (blurTime / WAIT_TIME);
                    if (RenderCameraUIBlur.BlurRate <= 0f)
                    {
                        blurTime = 0f;
                        isBlur = false;
                    }
                }
            }
        }

        /// <summary>
        /// ウィンドウを追加.
        /// </summary>
        /// <param name="_window">ウィンドウ</param>
        public static void AddWindow(UiShopWindow _window)
        {
            // nullは入ってこない
            if (_window == null) { return; }

            // Windows register only once the singleton exists; Dictionary.Add throws if a window
            // with the same MyShopType is already registered.
            if (SingletonMonoBehaviour<UiShopManager>.Instance != null)
            {
                // リストに追加
                shopWindowDic.Add(_window.MyShopType, _window);
            }
        }

        /// <summary>
        /// 常駐型ウィンドウのセット.
        /// </summary>
        /// <param name="window">ウィンドウ</param>
        public static void SetResidentWindow(UiShopResidentWindow window)
        {
            // The first resident window is kept and later calls are ignored.
            if (shopResidentWindow == null)
            {
                shopResidentWindow = window;
            }
        }

        /// <summary>
        /// 初期化.
        /// </summary>
        public static IEnumerator InitializeCoroutine()
        {
            // Every registered window whose creation GuiManager allows is initialized one after
            // another, each awaited before the next.
            foreach (var _type in shopWindowDic.Keys)
            {
                // Uiの生成許可がおりている場合
                if (GuiManager.CheckCreateUI(_type))
                {
                    yield return GameManager.StartIE(shopWindowDic[_type].InitializeCoroutine());
                }
            }
        }

        /// <summary>
        /// 初期化.
        /// </summary>
        public static IEnumerator InitializeCoroutine(UiShopType _type)
        {

            // Loads one window on demand while a mini loading indicator shows on the resident
            // window, which must already be set; only Buy, Sell and Special have scene names,
            // other types end before loading.
            GuiManager.PlayMiniLoad(shopResidentWindow.rectTransform);
            string _windowName = string.Empty;
            switch (_type)
            {
                case UiShopType.Buy:
                    _windowName = "UiShopBuyWindow";
                    break;
                case UiShopType.Sell:
                    _windowName = "UiShopSellWindow";
                    break;
                case UiShopType.Special:
                    _windowName = "UiShopSpecialWindow";
                    break;
                default:
                    yield break;
            }
            // 3D rendering updates are switched off while the scene and root prefab load and
            // switched back on afterwards.
            RenderSystem.Update3dRenderFlag = false;
            yield return GameManager.StartIE(UiSceneManager.LoadUiScene(_windowName));
            yield return GameManager.StartIE(GuiManager.CreateRootPrefab_Shop(_windowName));
            RenderSystem.Update3dRenderFlag = true;

            if (shopWindowDic.ContainsKey(_type))
            {
                // If the type is registered after loading, it is placed directly after the Top
                // window in sibling order so it draws above it.
                int _index = shopWindowDic[UiShopType.Top].transform.GetSiblingIndex();
                shopWindowDic[_type].transform.SetSiblingIndex(_index + 1);
            }

            GuiManager.StopMiniLoad();
        }

        /// <summary>
        /// ウィンドウの作成の完了フラグ取得.
        /// </summary>
        /// <returns>真：完了</returns>
        public static bool createdUi()
        {
            UiShopManager instance = SingletonMonoBehaviour<UiShopManager>.Instance;

            // Ready only when the resident window and every window GuiManager allows to be created
            // report createdUi.
            if (!ResidentWindow.createdUi)
            {
                return false;
            }

            // Dicから作成完了フラグ取得する
            foreach (var _type in shopWindowDic.Keys)
            {
                // Uiの生成許可がおりている場合
                if (GuiManager.CheckCreateUI(_type) && !shopWindowDic[_type].createdUi)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// ショップを開く.
        /// </summary>
        public static void Open()
        {
            // ショップIDが代入されていないならば
            if (currentShopId == 0) { return; }

            // ファイル名をのこしてオープン
            Open(currentShopId, eventFileName);
        }

        /// <summary>
        /// ショップを開く.
        /// </summary>
        /// <param name="shopId">ショップID.</param>
        /// <param name="fileName">イベントファイルネーム.</param>
        public static void Open(int shopId, string fileName = null)
        {
            // 表示状態ならば処理しない
            if (_isShowing) { return; }

            // 更新フラグが立っていなければ処理しない
            if (!IsUpdate) { return; }

            // スクリーンをフェード処理中は開かない
            if (GuiManager.Fading || GuiManager.BlackOut) { return; }

            // 新しいウィンドウを取得
            ShopData tempData = new ShopData();

            // マスタから値がない場合
            if (!ParameterManager.GetShopData(shopId, out tempData))
            {
                // A missing master entry only logs a warning; the shop still opens with a default
                // ShopData.
                Debug.LogWarning("Shop Id [ " + shopId + " ] is Not");
            }

            // 新しいショップを登録
            SaveDataManager.AddNewShop(shopId);
            // currentShopId and eventFileName are kept so the parameterless Open can reopen the
            // same shop.
            currentShopId = shopId;
            eventFileName = fileName;

            // _isShowing blocks further Open calls until the last window closes.
            _isShowing = true;

            _shopData = tempData;
            OpenWindow(UiShopType.Top);
        }

        /// <summary>
        /// 指定のウィンドウを開く.
        /// </summary>
        /// <param name="_type">ウィンドウのタイプ.</param>
        public static void OpenWindow(UiShopType _type)
        {
            if (_type == UiShopType.None) { return; }

            // 開いていないならば
            if (!_isShowing)
            {
                _isShowing = true;
            }
            // Input is blocked and isFade raised until OpenWindowCoroutine finishes; the first
            // window of a visit also opens the resident window and starts the blur-in.
            IsUpdate = false;
            isFade = true;
            // ショップを開いていない場合
            if (_currentUiShopType == UiShopType.None)
            {
                if (shopResidentWindow != null)
                {
                    shopResidentWindow.Open();
                }
                isOpen = true;
                isBlur = true;
            }

            UiShopManager instance = SingletonMonoBehaviour<UiShopManager>.Instance;

            instance.StartCoroutine(OpenWindowCoroutine(_type));
        }

        /// <summary>
        /// ウィンドウを開く.
        /// </summary>
        /// <param name="_type">ウィンドウのタイプ.</param>
        private static IEnumerator OpenWindowCoroutine(UiShopType _type)
        {
            // 指定のウィンドウが存在していないならば
            if (!shopWindowDic.ContainsKey(_type))
            {
                // A window not yet registered is loaded first; if it is still missing afterwards,
                // only a warning is logged and input is restored.
                yield return GameManager.StartIE(InitializeCoroutine(_type));
            }

            // 指定のウィンドウが存在しているならば
            if (shopWindowDic.ContainsKey(_type))
            {
                // 開いているウィンドウがある場合
                if (_currentUiShopType != UiShopType.None)
                {
                    // The current window closes, waits WAIT_TIME, and is pushed on openShopList so
                    // closing the new one returns to it; opening from nothing pauses the party
                    // instead.
                    CloseWindow(_currentUiShopType);
                    // ウィンドウの待機時間分待つ
                    yield return new WaitForSeconds(WAIT_TIME);
                    openShopList.Add(_currentUiShopType);
                }
                else
                {
                    // いっこも開いていないならポーズ
                    Pause(true);
                }

                shopWindowDic[_type].Open();
                // ウィンドウの待機時間分待つ
                yield return new WaitForSeconds(WAIT_TIME);

                // _currentUiShopType changes only after the open wait, so going from Top to Buy
                // takes 2 × 0.3 s = 0.6 s with input blocked.
                _currentUiShopType = _type;
            }
            else
            {
                Debug.LogWarning("UiShopType 【 " + _type + " 】is not.");
            }
            IsUpdate = true;
            isFade = false;
            yield break;
        }

        /// <summary>
        /// 指定のウィンドウを閉じる.
        /// </summary>
        /// <param name="_type">UiShopType</param>
        private static void CloseWindow(UiShopType _type)
        {
            if (shopWindowDic.ContainsKey(_type))
            {
                shopWindowDic[_type].Close();
            }
        }

        /// <summary>
        /// ウィンドウを閉じる.
        /// </summary>
        public static void CloseWindow()
        {
            IsUpdate = false;
            isFade = true;
            UiShopManager instance = SingletonMonoBehaviour<UiShopManager>.Instance;

            instance.StartCoroutine(CloseWindowCoroutine());
        }

        /// <summary>
        /// ウィンドウを閉じる.
        /// </summary>
        private static IEnumerator CloseWindowCoroutine()
        {
            if (_currentUiShopType == UiShopType.None)
            {
                yield break;
            }
            if (shopWindowDic.ContainsKey(_currentUiShopType))
            {
                // Pops the previous type; None means this was the last window, so the resident
                // window closes and the blur fades out.
                var tempType = RemoveMenuType();
                // 一つ前のが何も開いていない状態なら
                if (tempType == UiShopType.None)
                {
                    if (shopResidentWindow != null)
                    {
                        shopResidentWindow.Close();
                    }
                    isOpen = false;
                    isBlur = true;
                }
                shopWindowDic[_currentUiShopType].Close();
                // ウィンドウの待機時間分待つ
                yield return new WaitForSeconds(WAIT_TIME);

                // Otherwise the previous window reopens after the close wait, adding a second
                // WAIT_TIME.
                if (tempType != UiShopType.None)
                {
                    if (shopWindowDic.ContainsKey(tempType))
                    {
                        shopWindowDic[tempType].Open();
                        // ウィンドウの待機時間分待つ
                        yield return new WaitForSeconds(WAIT_TIME);
                    }
                }
                else
                {
                    // 終了時の処理
                    DeleteShopUI();

                    // スピークが動いていなかったら会話ボタンを消す
                    if (!GuiManager.IsShopSpeak)
                    {
                        // The selected top button is cleared only when shop speech is not active.
                        currentShopButtonType = UiShopTopButton.ShopButtonType.None;
                    }
                    // 表示フラグを切る
                    _isShowing = false;

                    // ポーズ解除
                    Pause(false);
                }
                // 現在のウィンドウをアップデート
                _currentUiShopType = tempType;
            }
            IsUpdate = true;
            isFade = false;
            yield break;
        }

        /// <summary>
        /// ショップを閉じて未使用のウィンドウを削除.
        /// </summary>
        public static void DeleteShopUI()
        {
            // Skipped during shop speech; otherwise every type whose creation GuiManager disallows
            // is destroyed and unregistered.
            if (GuiManager.IsShopSpeak) { return; }

            // 生成許可のないウィンドウを削除
            for (int i = 0; i < System.Enum.GetNames(typeof(UiShopType)).Length; i++)
            {
                // Types are visited by casting the indexes 0 up to the count of UiShopType names.
                if (!GuiManager.CheckCreateUI((UiShopType)i))
                {
                    if (shopWindowDic.ContainsKey((UiShopType)i))
                    {
                        Destroy(shopWindowDic[(UiShopType)i].gameObject);
                        shopWindowDic.Remove((UiShopType)i);
                    }
                }
            }
        }

        /// <summary>
        /// 保存しているタイプを取得してメニューを変更
        /// </summary>
        /// <returns>取得したUiShopType. 保存しているタイプがないならばUiShopType.None</returns>
        private static UiShopType RemoveMenuType()
        {
            // Pops the most recently pushed type, or returns None when openShopList is empty.
            UiShopType tempType = UiShopType.None;

            int number = openShopList.Count - 1;
            if (number > -1)
            {
                tempType = openShopList[number];
                openShopList.RemoveAt(number);
            }

            return tempType;
        }

        /// <summary>
        /// ポーズ状態にして操作禁止にする.
        /// </summary>
        /// <param name="isPause">ポーズ状態の時に真</param>
        static void Pause(bool isPause)
        {
            if (isPause)
            {
                // Opening the first window sets the party to EMPTY_STATE; closing the last
                // restores FIELD_STATE.
                PartyState _state = PartyState.EMPTY_STATE;
                FieldPartyManager.PartyStateChange(_state);
            }
            else
            {
                PartyState _state = PartyState.FIELD_STATE;
                FieldPartyManager.PartyStateChange(_state);
            }
            return;
        }
        #endregion


        #region サウンドマネージャー


        /// <summary>
        /// サウンドSEの再生.
        /// </summary>
        /// <param name="SeId">SEのID</param>
        public static void PlayShopSE(int SeId)
        {
            // All shop sound effects pass through here, so clearing IsShopSe silences them
            // together.
            if (!IsShopSe)
            {
                return;
            }
            SoundManager.PlaySE(SeId, AudioPlayerCri.seCategory.seCategoryMain);

        }
        #endregion

        /// <summary>
        /// 全ショップのロックの設定.
        /// </summary>
        /// <param name="isLock">ロックする場合は真</param>
        public static void SetShopAllLock(bool isLock)
        {
            // 登録されているショップを回してセットしているだけ
            IsLock = false;
            // For example, SetShopAllLock(true) sets IsMainOperation false on each registered
            // window and then IsLock true, after which SetShopLock calls do nothing until
            // unlocked.
            foreach ( var type in shopWindowDic.Keys)
            {
                // Each window is locked before IsLock is set, because SetShopLock returns early
                // once IsLock is true. The global lock is cleared first so that unlocking all also
                // reaches the windows.
                SetShopLock(type, isLock);
            }
            IsLock = isLock;
        }

        /// <summary>
        /// 指定ショップのメイン操作のロックの設定.
        /// </summary>
        /// <param name="type">指定のショップタイプ</param>
        /// <param name="isLock">ロックする場合は真</param>
        public static void SetShopLock(UiShopType type, bool isLock)
        {
            // 全体がロックかかっていたら処理終了
            if (IsLock) { return; }
            // ない辞書指定された場合も終了
            if (!shopWindowDic.ContainsKey(type)) { return; }
            // Locking a single window clears its main operation flag; the lock is stored inverted.
            shopWindowDic[type].IsMainOperation = !isLock;
        }

        /// <summary>
        /// 販売アイテムのリストを取得する
        /// </summary>
        /// <param name="_type">ショップタイプ</param>
        /// <returns>販売アイテムのリスト</returns>
        public static List<ItemData> GetSellItemList(UiShopBuyType _type)
        {
            // Builds a fresh list from the shop's sell entries, filtered by release flag,
            // progression, item type and already-owned equipment.
            List<ItemData> tempList = new List<ItemData>();

            // None and a missing sell list both give an empty list.
            if (_type == UiShopBuyType.None || _shopData.sellItemList == null) { return tempList; }

            for (int i = 0; i < _shopData.sellItemList.Count; i++)
            {
                // イベント進行度がない場合コンティニュー
                var _sellItemData = _shopData.sellItemList[i];
                // An empty release flag means no event flag is required.
                if (!_sellItemData.releaseFlg.IsNullOrEmpty())
                {
                    if (!EventManager.IsEventFlag(_sellItemData.releaseFlg, true))
                    {
                        continue;
                    }
                }
                // アイテム開放の進行度に達していない
                if (_sellItemData.releaseProgress > EventManager.EventProgression) { continue; }
                // タイプが違うならばコンティニュー
                ItemData _data = new ItemData();
                // Entries whose item ID is not in the master, or whose type differs from the
                // requested buy type, are skipped.
                if (!ParameterManager.GetItemData(_sellItemData.sellItemId, out _data)) { continue; }
                if (_data.type != _type.ToITEM_TYPE()) { continue; }
                // ステータス画面と合わせる処理を行う
                List<HaveItemInfo> _list = new List<HaveItemInfo>();
                bool _isAlreadyOwned = false;
                switch (_data.type)
                {
                    // A weapon already in any character's equippable weapon list is left out,
                    // matching the status screen; the search stops at the first match.
                    case ITEM_TYPE.WEAPON:
                        // キャラごとに
                        for (int j = 0, _count = ParameterManager.CharacterParameter.Count; j < _count; j++)
                        {
                            // リストを初期化
                            _list.Clear();
                            // 装備可能武器のリスト
                            _list = ItemManager.HaveWeapon(ParameterManager.CharacterParameter[j].CharaId);
                            for (int k = 0; k < _list.Count; k++)
                            {
                                if (_data.param.id == _list[k].itemId)
                                {
                                    _isAlreadyOwned = true;
                                    break;
                                }
                            }
                            if (_isAlreadyOwned)
                            {
                                break;
                            }
                        }
                        // 該当があった場合次の処理へ
                        if (_isAlreadyOwned)
                        {
                            continue;
                        }
                        break;
                    case ITEM_TYPE.ACCESSORY:
                        // 装備可能アクセのリスト
                        _list = ItemManager.HaveAccessory();
                        for (int j = 0; j < _list.Count; j++)
                        {
                            if (_data.param.id == _list[j].itemId)
                            {
                                _isAlreadyOwned = true;
                                break;
                            }
                        }
                        // 該当があった場合次の処理へ
                        if (_isAlreadyOwned)
                        {
                            continue;
                        }
                        break;
                }
                tempList.Add(_data);
            }
            return tempList;
        }

        /// <summary>
        /// 交換所のアイテムのリストを取得.
        /// </summary>
        /// <param name="_shopId">交換所ID.</param>
        public static List<ExchangeItemData> GetExchangeItemList(int _shopId = 0)
        {
            // exchangeItemList is replaced on each call; a shop ID of 0 means the current shop,
            // and exchangeShopId records which shop the list came from.
            exchangeItemList = new List<ExchangeItemData>();

            if(_shopId == 0)
            {
                _shopId = currentShopId;
            }

            exchangeShopId = _shopId;

            ShopData tempShopData;
            // An unknown shop ID gives an empty list.
            if (!ParameterManager.GetShopData(_shopId, out tempShopData))
            {
                return exchangeItemList;
            }

            // Exchange entries get the same flag and progression filter as sell items, but no type
            // or ownership check.
            for (int i = 0; i < tempShopData.exchangeItemList.Count; i++)
            {
                // イベントフラグが設定されていて、まだ立っていない場合はコンティニュー
                if (!tempShopData.exchangeItemList[i].releaseFlg.IsNullOrEmpty())
                {
                    if (!EventManager.IsEventFlag(tempShopData.exchangeItemList[i].releaseFlg, true))
                    {
                        continue;
                    }
                }

                // 進行度による制御
                if (tempShopData.exchangeItemList[i].releaseProgress > EventManager.EventProgression)
                {
                    continue;
                }
                exchangeItemList.Add(tempShopData.exchangeItemList[i]);
            }
            return exchangeItemList;
        }

    }
}
