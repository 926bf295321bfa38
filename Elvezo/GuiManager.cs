/// <summary>
/// GUI管理クラス
/// </summary>
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Elvezo
{
    public sealed class GuiManager : SingletonMonoBehaviour<GuiManager>
    {
		#region field

        /// <summary>
        /// UIルートの名前
        /// </summary>
        private const string UI_ROOT_NAME_BACK = "UiRootBack";
        private const string UI_ROOT_NAME_BLUR = "UiRootBlur";
        private const string UI_ROOT_NAME_FRONT = "UiRootFront";
        private const string UI_ROOT_NAME_DEBUG = "UiRootDebug";

        /// <summary>
        /// UIルートのプレハブ
        /// </summary>
        [SerializeField]
        private GameObject uiRootPrefab;

        /// <summary>
        /// イベントシステムのプレハブ
        /// </summary>
        [SerializeField]
        private GameObject eventSystemPrefab;

        /// <summary>
        /// UIルートリスト
        /// </summary>
        private List<UiRoot> uiRootList = new List<UiRoot>();
		
		/// <summary>
		/// バトルUI
		/// </summary>
		private UiBattleWindow	uiBattleWin		= null;

		/// <summary>
		/// バトルポーズウィンドウ
		/// </summary>
		private UiBattlePauseWindow uiBattlePauseWin = null;

		/// <summary>
		/// メッセージUI
		/// </summary>
		private UiMessageWindow	uiMsgWin		= null;

		/// <summary>
		/// 文字のフィードUI
		/// </summary>
		private UiMessageFeedWindow	uiFeedWin	= null;

		/// <summary>
		/// フェードイン・アウト
		/// </summary>
		private UiFadeInOut	uiFadeInOut			= null;

		/// <summary>
		/// ロードUI
		/// </summary>
		private UiLoadWindow	uiLoadWin		= null;

		/// <summary>
		/// リザルトUI
		/// </summary>
		private UiResultWindow	uiResultWin			= null;

		/// <summary>
		/// エフェクトUI
		/// </summary>
		private UiEffectWindow	uiEffectWin			= null;

		/// <summary>
		/// ロゴUI
		/// </summary>
		private UiLogoWindow uiLogoWin          = null;

		/// <summary>
		/// タイトルUI
		/// </summary>
		private UiTitleWindow uiTitleWin        = null;

		/// <summary>
		/// オープニグUI
		/// </summary>
		private UiOpeningWindow uiOpeningWin    = null;

		/// <summary>
		/// エンディングUI
		/// </summary>
		private UiEndingWindow uiEndingWin		= null;

		/// <summary>
		/// マップUI
		/// </summary>
		private UiMapWindow	uiMapWin			= null;

        /// <summary>
        /// コンフィグウィンドウ
        /// </summary>
        private UiConfigWindow uiConfig			= null;
        /// <summary>
        /// コンフィグヘルプウィンドウ
        /// </summary>
        private UiConfigHelpWindow uiConfigHelp	= null;
		
		/// <summary>
		/// セーブロードウィンドウ
		/// </summary>
		private UiSaveLoadWindow uiSaveLoad	= null;

		/// <summary>
		/// システムウィンドウ
		/// </summary>
		private UiSystemSelectOnFrontWindow uiSystemSelect = null;

		/// <summary>
		/// デバッグ用 使用メモリ
		/// </summary>
		private UiAllocMem uiAllocMem			= null;

		/// <summary>
		/// ルートプレハブを作ったか
		/// </summary>
		public static bool isCreatedRootPrefab = false;

		/// <summary>
		/// シーンが読み込まれたか
		/// </summary>
		private static bool isSceneLoaded = false;

		/// <summary>
		/// バトルUI生成済みか
		/// </summary>
		private static bool isCreatedBattleUI = false;

		/// <summary>
		/// キャンプUI生成済みか
		/// </summary>
		private static bool isCreatedCampUI = false;

		/// <summary>
		/// パーティー入れ替えメッセージ流し中か
		/// </summary>
		private static bool isPartyInOut = false;

		/// <summary>
		/// ショップで会話中か
		/// </summary>
		private static bool isShopSpeak = false;

		/// <summary>
		/// テロップ表示中か
		/// </summary>
		private static bool isShowTelop = false;

		/// <summary>
		/// 使用する色補正フィルター
		/// </summary>
		private static ColorCorrectionBlend filterColorCorrection = null;
		private static ColorCorrectionMonochrome filterMonochorome = null;
		private static ColorCorrectionSepia filterSepia = null;

		/// <summary>
		/// エフェクト用カラー
		/// </summary>
		private static Color filterColor = new Color();

		/// <summary>
		/// エンディング用フラグ
		/// </summary>
		public static bool isEndingSave = false;

        /////////////////////////////////
        // インプット

        private enum InputNameFlow
        {
            Wait,
            Start,
            NotFont,
            Check,
            End,
        }

		private static InputNameFlow inputNameFlow = InputNameFlow.Wait;
        private static string defaultInputName = string.Empty;
        private static string inputName = string.Empty;
        private static uint inputNameLength = 0;
        private static bool isInputName = false;
        private static int inputNameType = 0;
        private static int inputCharaId = 0;
        private static bool isNo = true;
        private static UiChoicesDelegate.GetName inputCallBack = null;

        /////////////////////////////////

        #endregion

		protected override void Awake()
        {
			base.Awake();

            if (this != SingletonMonoBehaviour<GuiManager>.Instance)
                return;

            Initialize();
        }

        private void Initialize()
        {
            // UIルートを作成
            if (uiRootList.IsNullOrEmpty())
            {
                CreateUiRoot(UI_ROOT_TYPE.BACK);
                CreateUiRoot(UI_ROOT_TYPE.FRONT);

                // イベントシステムをシーン間で共有するDDOLにしておく
                GameObject eventSystem = Instantiate(eventSystemPrefab) as GameObject;
                eventSystem.name = typeof(EventSystem).Name;
                DontDestroyOnLoad(eventSystem);
                eventSystemPrefab = null;
            }
        }

        //==============================================================

		#region UIルート系

        /// <summary>
        /// UIルートの取得
        /// </summary>
        /// <param name="uiRootType">取得したいUIルートのタイプ</param>
        /// <returns></returns>
        public static UiRoot GetUiRoot(UI_ROOT_TYPE uiRootType)
        {
            return SingletonMonoBehaviour<GuiManager>.Instance.uiRootList.Find(x => x.uiRootType == uiRootType);
        }

        /// <summary>
        /// UIルートの生成
        /// </summary>
        /// <param name="uiRootType">生成したいUIルートのタイプ</param>
        /// <returns></returns>
        public static UiRoot CreateUiRoot(UI_ROOT_TYPE uiRootType)
        {
            GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;

            // すでに生成されていたら終了する
            UiRoot uiRoot = GetUiRoot(uiRootType);
            if (uiRoot != null)
            {
                Debug.LogWarning("UI_ROOT_" + uiRootType.ToString() + " is already exist.");
                return uiRoot;
            }

            // 生成開始
            uiRoot = new UiRoot();

            uiRoot.uiRootType = uiRootType;
            uiRoot.gameObject = GameObject.Instantiate(self.uiRootPrefab) as GameObject;

            uiRoot.transform = uiRoot.gameObject.GetComponent<Transform>();
            uiRoot.transform.parent = self.transform;

            uiRoot.parentUiObj = null;

            uiRoot.renderCameraUi = uiRoot.gameObject.GetComponent<RenderCameraUI>();
            uiRoot.rootCanvas = uiRoot.gameObject.GetComponentInChildren<Canvas>();
            uiRoot.rootCanvas.sortingLayerName = "Default";
            uiRoot.rootCanvas.sortingOrder = 0;
            uiRoot.rootCanvasRectTrans = uiRoot.rootCanvas.GetComponent<RectTransform>();
            uiRoot.rootCanvasScaler = uiRoot.rootCanvas.GetComponent<CanvasScaler>();
            uiRoot.panelTransform = uiRoot.gameObject.GetComponentInChildren<Image>().GetComponent<Transform>();
            uiRoot.camera = uiRoot.gameObject.GetComponent<Camera>();

            // レイヤー設定
            switch (uiRootType)
            {
                case UI_ROOT_TYPE.BACK:
                    {
                        uiRoot.name = UI_ROOT_NAME_BACK;
                        uiRoot.gameObject.name = UI_ROOT_NAME_BACK;

                        OtherExtention.ChangeLayerIncludeChildren(uiRoot.gameObject, "UI_back", true);

                        uiRoot.renderCameraUi.mode               = RenderCameraUI.Mode.Back;
                        break;
                    }
                case UI_ROOT_TYPE.FRONT:
                    {
                        uiRoot.name = UI_ROOT_NAME_FRONT;
                        uiRoot.gameObject.name = UI_ROOT_NAME_FRONT;

                        OtherExtention.ChangeLayerIncludeChildren(uiRoot.gameObject, "UI_front", true);

                        uiRoot.renderCameraUi.mode               = RenderCameraUI.Mode.Front;
                        break;
                    }
				case UI_ROOT_TYPE.DEBUG:
					{
						uiRoot.name = UI_ROOT_NAME_DEBUG;
						uiRoot.gameObject.name = UI_ROOT_NAME_DEBUG;

						OtherExtention.ChangeLayerIncludeChildren(uiRoot.gameObject, "UI_front", true);

						uiRoot.renderCameraUi.mode				= RenderCameraUI.Mode.Front;

						break;
					}
                default:
                    {
                        break;
                    }
            }

            self.uiRootList.Add(uiRoot);

            return uiRoot;
        }

        /// <summary>
        /// UIルートの破棄
        /// </summary>
        /// <param name="uiRootType">破棄したいUIルートのタイプ</param>
        public static void RemoveUiRoot(UI_ROOT_TYPE uiRootType)
        {
            GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;
            UiRoot uiRoot = GetUiRoot(uiRootType);

            if (uiRoot == null)
            {
                Debug.LogWarning("UI_ROOT_" + uiRootType.ToString() + " is already removed.");
                return;
            }

            self.uiRootList.Remove(uiRoot);
            Destroy(uiRoot.gameObject);
        }

        /// <summary>
        /// UIルートのアクティブ状態を変更する
        /// </summary>
        /// <param name="uiRootType">変更したいUIルートのタイプ</param>
        /// <param name="active">アクティブ状態</param>
        public static void SetActiveUiRoot(UI_ROOT_TYPE uiRootType, bool active)
        {
            UiRoot uiRoot = GetUiRoot(uiRootType);
            if (uiRoot == null)
            {
                Debug.LogWarning("UI_ROOT_" + uiRootType.ToString() + " is not found.");
                return;
            }

            uiRoot.gameObject.SetActive(active);
        }

        /// <summary>
        /// UIルートの表示・非表示を変更する
        /// </summary>
        /// <param name="uiRootType">変更したいUIルートのタイプ</param>
        /// <param name="hide">非表示にするか</param>
        public static void SetHideUiRoot(UI_ROOT_TYPE uiRootType, bool hide)
        {
            UiRoot uiRoot = GetUiRoot(uiRootType);
            if (uiRoot == null)
            {
                Debug.LogWarning("UI_ROOT_" + uiRootType.ToString() + " is not found.");
                return;
            }

            uiRoot.rootCanvas.enabled = !hide;
        }

		#endregion

		//==============================================================

		#region UIオブジェクト系

		/// <summary>
        /// UIルート以下から指定した名前のUIオブジェクトを検索します。
        /// </summary>
        /// <param name="uiRootType">検索するルートのUIタイプ</param>
        /// <param name="uiObjName">検索するUIオブジェクト名</param>
        /// <returns>見つかったUIオブジェクト</returns>
        public static UiObject GetUiObjectFromUiRoot(UI_ROOT_TYPE uiRootType, string uiObjName)
        {
            UiRoot uiRoot = GetUiRoot(uiRootType);
            if (uiRoot == null)
            {
                Debug.LogWarning("UI_ROOT_" + uiRootType.ToString() + " is not found.");
                return null;
            }

            if (uiRoot.childList.IsNullOrEmpty())
            {
                return null;
            }

            // 直下の子オブジェクトを検索
            UiObject uiObj = uiRoot.childList.Find(x => x.name == uiObjName);

            // 再帰で更に下の子オブジェクトを検索
            if (uiObj == null)
            {
                for (int i = 0; i < uiRoot.childList.Count; i++)
                {
                    uiObj = GetUiObjectFromUiObject(uiRoot.childList[i], uiObjName);
                    if (uiObj != null)
                    {
                        break;
                    }
                }
            }

            return uiObj;
        }

        private static UiObject GetUiObjectFromUiObject(UiObject parentUiObj, string uiObjName)
        {
            if (parentUiObj.childList.IsNullOrEmpty())
            {
                return null;
            }

            // 直下の子オブジェクトを検索
            UiObject uiObj = parentUiObj.childList.Find(x => x.name == uiObjName);

            // 再帰で更に下の子オブジェクトを検索
            if (uiObj == null)
            {
                for (int i = 0; i < parentUiObj.childList.Count; i++)
                {
                    uiObj = GetUiObjectFromUiObject(parentUiObj.childList[i], uiObjName);
                    if (uiObj != null)
                    {
                        break;
                    }
                }
            }

            return uiObj;
        }

        /// <summary>
        /// デフォルト位置とサイズのUIオブジェクトをルート直下に生成します。
        /// </summary>
        /// <param name="uiPrefab">生成するUIのプレハブ</param>
        /// <param name="uiObjName">生成するUIオブジェクト名</param>
        /// <param name="uiRootType">生成するルートのUIタイプ</param>
        /// <param name="parentUiObjName">親にするUIオブジェクト名</param>
        /// <returns>生成したUIオブジェクト</returns>
        public static UiObject CreateUiObject(GameObject uiPrefab, string uiObjName, UI_ROOT_TYPE uiRootType = UI_ROOT_TYPE.BACK, string parentUiObjName = null)
        {
            UiObject uiObj = GetUiObjectFromUiRoot(uiRootType, uiObjName);

            Transform parentTrans = null;
            UiRoot uiRoot = null;
            UiObject parent = null;
            if (parentUiObjName.IsNullOrEmpty())
            {
                uiRoot = GetUiRoot(uiRootType);
                if (uiRoot == null)
                {
                    Debug.LogWarning("UI_ROOT_" + uiRootType.ToString() + " is not found.");
                    return null;
                }

                parentTrans = uiRoot.panelTransform;
            }
            else
            {
                parent = GetUiObjectFromUiRoot(uiRootType, parentUiObjName);
                if (parent == null)
                {
                    Debug.LogWarning(uiObjName + " is not found.");
                    return null;
                }

                parentTrans = parent.transform;
            }

            // UIオブジェクトを生成
            uiObj = new UiObject();

            uiObj.name = uiObjName;
            uiObj.gameObject = GameObject.Instantiate(uiPrefab) as GameObject;
            uiObj.gameObject.name = uiObjName;
            uiObj.transform = uiObj.gameObject.GetComponent<Transform>();
			uiObj.transform.SetParent(parentTrans, false);

			string layerName = LayerMask.LayerToName(parentTrans.gameObject.layer);
			OtherExtention.ChangeLayerIncludeChildren(uiObj.gameObject, layerName, true);

			// ルート直下の子listに追加
			if (uiRoot != null)
            {
                if (uiRoot.childList == null)
                {
                    uiRoot.childList = new List<UiObject>();
                }

                uiRoot.childList.Add(uiObj);
                uiObj.parentUiObj = uiRoot;
            }
            // 親の子listに追加
            else
            {
                if (parent.childList == null)
                {
                    parent.childList = new List<UiObject>();
                }

                parent.childList.Add(uiObj);
                uiObj.parentUiObj = parent;
            }

            return uiObj;
        }

        /// <summary>
        /// ルート直下のオブジェクトを削除します。
        /// </summary>
        /// <param name="uiObjName"></param>
        /// <param name="uiRootType"></param>
        public static void RemoveUiObject(string uiObjName, UI_ROOT_TYPE uiRootType = UI_ROOT_TYPE.BACK)
        {
            UiObject uiObj = GetUiObjectFromUiRoot(uiRootType, uiObjName);
            if (uiObj == null)
            {
                Debug.LogWarning(uiObjName + " is already removed.");
                return;
            }

            uiObj.Destroy();
        }

		/// <summary>
		/// 指定UIオブジェクトの全子オブジェクトを削除します。
		/// </summary>
		/// <param name="uiObjName"></param>
		/// <param name="uiRootType"></param>
		public static void RemoveAllUiObjectFromUiObject(string uiObjName, UI_ROOT_TYPE uiRootType = UI_ROOT_TYPE.BACK)
		{
			UiObject uiObj = GetUiObjectFromUiRoot(uiRootType, uiObjName);
			RemoveAllChildUiObject(uiObj, uiObjName);
		}

		/// <summary>
		/// 指定UIルートの全子オブジェクトを削除します。
		/// </summary>
		/// <param name="uiRootType"></param>
		public static void RemoveAllUiObjectFromUiRoot(UI_ROOT_TYPE uiRootType = UI_ROOT_TYPE.BACK)
		{
			UiRoot uiRoot = GetUiRoot(uiRootType);
			RemoveAllChildUiObject(uiRoot, "UI_ROOT_" + uiRootType.ToString());
		}

		/// <summary>
		/// 指定UIオブジェクトの全子オブジェクトを削除する
		/// </summary>
		/// <param name="uiObj"></param>
		/// <param name="uiObjName"></param>
		private static void RemoveAllChildUiObject(UiObject uiObj, string uiObjName)
		{
			if (uiObj == null)
			{
				Debug.LogWarning(uiObjName + " is not found.");
				return;
			}

			if (uiObj.childList.IsNullOrEmpty())
			{
				Debug.LogWarning(uiObjName + "'s children is already removed.");
				return;
			}

			// 後ろから全て削除
			for (int i = uiObj.childList.Count - 1; i >= 0; i--)
			{
				UiObject childObj = uiObj.childList[i];
				uiObj.childList.Remove(childObj);

				childObj.Destroy();
			}
		}

        /// <summary>
        /// ルート直下のオブジェクトのアクティブ状態を変更します。
        /// </summary>
        /// <param name="uiObjName"></param>
        /// <param name="active"></param>
        public static void SetActiveUiObject(string uiObjName, bool active, UI_ROOT_TYPE uiRootType = UI_ROOT_TYPE.BACK)
        {
            UiObject uiObj = GetUiObjectFromUiRoot(uiRootType, uiObjName);
            if (uiObj == null)
            {
                Debug.LogWarning(uiObjName + " is not found.");
                return;
            }

            if (uiObj.gameObject != null)
            {
                uiObj.gameObject.SetActive(active);
            }
        }

        #endregion

		//==============================================================

		#region フェードイン ･ アウト

		/// <summary>
		/// 画面がフェード中か調べます
		/// </summary>
		public static bool Fading
		{
			get
			{
				return (SingletonMonoBehaviour<GuiManager>.Instance.uiFadeInOut != null && SingletonMonoBehaviour<GuiManager>.Instance.uiFadeInOut.fading);
			}
		}

		/// <summary>
		/// 画面が真っ暗な状態か調べます
		/// </summary>
		public static bool BlackOut
		{
			get
			{
				return (SingletonMonoBehaviour<GuiManager>.Instance.uiFadeInOut != null && SingletonMonoBehaviour<GuiManager>.Instance.uiFadeInOut.BlackOut);
			}
		}

		#endregion

		//==============================================================

		#region メッセージ

		/// <summary>
		/// 小さな文字のテロップウィンドウ
		/// </summary>
		public static UiMessageFeedWindow FeedWindow
		{
			get
			{
				return SingletonMonoBehaviour<GuiManager>.Instance.uiFeedWin;
			}
		}

		#endregion

		//==============================================================

		#region バトル

		/// <summary>
		/// バトルウィンドウ
		/// </summary>
		public static UiBattleWindow BattleWindow
		{
			get
			{
				return SingletonMonoBehaviour<GuiManager>.Instance.uiBattleWin;
			}
		}

		/// <summary>
		/// バトルポーズウィンドウを開けるか
		/// </summary>
		public static bool CanOpenBattlePauseWindow
		{
			get
			{
				return (!SingletonMonoBehaviour<GuiManager>.Instance.uiBattlePauseWin.gameObject.activeSelf && !SingletonMonoBehaviour<GuiManager>.Instance.uiBattlePauseWin.animShowHidePlaying);
			}
		}

		#endregion

		//==============================================================

		#region 条件チェック

		/// <summary>
		/// メッセージウィンドウを表示中か調べます。
		/// </summary>
		public static bool IsShowingMessageWindow
		{
			get
			{
				if (SingletonMonoBehaviour<GuiManager>.Instance.uiMsgWin == null)
					return false;

				return (SingletonMonoBehaviour<GuiManager>.Instance.uiMsgWin.IsShowingMessage
					|| SingletonMonoBehaviour<GuiManager>.Instance.uiMsgWin.IsShowingSelectMessage
					|| SingletonMonoBehaviour<GuiManager>.Instance.uiMsgWin.ShowInputName);
			}
		}

		/// <summary>
		/// メッセージウィンドウのメッセージ送りを待ってるか調べます。
		/// </summary>
		public static bool IsWaitingMessage
		{
			get
			{
				if (SingletonMonoBehaviour<GuiManager>.Instance.uiMsgWin == null)
					return false;

				return SingletonMonoBehaviour<GuiManager>.Instance.uiMsgWin.IsWaitingMessage;
			}
		}

		/// <summary>
		/// 選択メッセージウィンドウを表示中か調べます。
		/// </summary>
		public static bool IsShowingSelectMessage
		{
			get
			{
				if (SingletonMonoBehaviour<GuiManager>.Instance.uiMsgWin == null)
					return false;

				return SingletonMonoBehaviour<GuiManager>.Instance.uiMsgWin.IsShowingSelectMessage;
			}
		}

		/// <summary>
		/// リザルトを表示中か調べます。
		/// </summary>
		public static bool IsPlayingResult
		{
			get
			{
				if (SingletonMonoBehaviour<GuiManager>.Instance.uiResultWin == null)
					return false;

				return SingletonMonoBehaviour<GuiManager>.Instance.uiResultWin.IsPlayingResult;
			}
		}

        /// <summary>
        /// コンフィグウィンドウを表示中か調べる
        /// </summary>
        public static bool IsShowingConfig
        {
            get
            {
                if (SingletonMonoBehaviour<GuiManager>.Instance.uiConfig == null)
                    return false;

                return SingletonMonoBehaviour<GuiManager>.Instance.uiConfig.IsOpen;
            }
        }

        /// <summary>
        /// コンフィグヘルプウィンドウを表示中か調べる
        /// </summary>
        public static bool IsShowingConfigHelp
        {
            get
            {
                if (SingletonMonoBehaviour<GuiManager>.Instance.uiConfigHelp == null)
                    return false;

                return SingletonMonoBehaviour<GuiManager>.Instance.uiConfigHelp.IsOpenHelp;
            }
        }

		/// <summary>
		/// セーブロードウィンドウを表示中か調べる
		/// </summary>
		public static bool IsShowingSaveLoad
		{
			get
			{
				if (SingletonMonoBehaviour<GuiManager>.Instance.uiSaveLoad == null)
					return false;

				return SingletonMonoBehaviour<GuiManager>.Instance.uiSaveLoad.IsOpen;
			}
		}

		/// <summary>
		/// システムセレクトウィンドウ
		/// </summary>
		public static bool IsShowingSystemSelectWindow
		{
			get
			{
				if (SingletonMonoBehaviour<GuiManager>.Instance.uiSystemSelect == null)
					return false;

				return SingletonMonoBehaviour<GuiManager>.Instance.uiSystemSelect.IsShowing;
			}
		}

		/// <summary>
		/// 選択メッセージ結果
		/// </summary>
		public static sbyte SelectTalkResult
		{
			get
			{
				if (SingletonMonoBehaviour<GuiManager>.Instance.uiMsgWin == null)
					return 0;

				return SingletonMonoBehaviour<GuiManager>.Instance.uiMsgWin.SelectTalkResult;
			}
		}

		#endregion

		//==============================================================

		#region イベント再生中か調べる

		/// <summary>
		/// パーティーの入れ替えの演出中か
		/// </summary>
		public static bool IsPartyInOutShowing
		{
			get
			{
				return isPartyInOut;
			}
		}

		/// <summary>
		/// ショップでキャラ会話中か
		/// </summary>
		public static bool IsShopSpeak
		{
			get
			{
				return isShopSpeak;
			}
		}

		/// <summary>
		/// テロップを流しているか調べる
		/// </summary>
		public static bool IsShowTelop
		{
			get
			{
				return isShowTelop;
			}
		}

		#endregion

		//==============================================================

		#region マップ

        /// <summary>
        /// マップウィンドウ
        /// </summary>
        public static bool IsShowMap
        {
            get
            {
                return (SingletonMonoBehaviour<GuiManager>.Instance.uiMapWin != null && SingletonMonoBehaviour<GuiManager>.Instance.uiMapWin.IsShowing);
            }
        }

        public static bool IsOpeningMap
        {
            get
            {
                return (SingletonMonoBehaviour<GuiManager>.Instance.uiMapWin != null && SingletonMonoBehaviour<GuiManager>.Instance.uiMapWin.IsOpening);
            }
        }

        public static bool IsEndingMap
        {
            get
            {
                return (SingletonMonoBehaviour<GuiManager>.Instance.uiMapWin != null && SingletonMonoBehaviour<GuiManager>.Instance.uiMapWin.IsEnding);
            }
        }

		#endregion

		//==============================================================

		#region UI生成

		/// <summary>
        /// 常駐のUIを生成します。（※Runtimeで生成するのでロード重め）
        /// </summary>
        public static IEnumerator CreateResidentUI_old()
        {
            GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;

            // 常に表示される背景（BG,ショップ,キャンプ）
            self.CreareResidentUIObj("UiCommon", UI_ROOT_TYPE.BACK);

            {// バトルUI
                UiObject uiObj = self.CreareResidentUIObj("UiBattleWindow", UI_ROOT_TYPE.BACK);
                if (uiObj != null)
                {
                    self.uiBattleWin = uiObj.gameObject.GetComponent<UiBattleWindow>();
                }
            }

            {// バトルポーズUI
                UiObject uiObj = self.CreareResidentUIObj("UiBattlePauseWindow", UI_ROOT_TYPE.BACK);
                if (uiObj != null)
                {
                    self.uiBattlePauseWin = uiObj.gameObject.GetComponent<UiBattlePauseWindow>();
                }
            }

            {// リザルトUI
                UiObject uiObj = self.CreareResidentUIObj("UiResultWindow", UI_ROOT_TYPE.BACK);
                if (uiObj != null)
                {
                    self.uiResultWin = uiObj.gameObject.GetComponent<UiResultWindow>();
                }
            }

            {// 小文字
                UiObject uiObj = self.CreareResidentUIObj("UiMessageFeedWindow", UI_ROOT_TYPE.BACK);
                if (uiObj != null)
                {
                    self.uiFeedWin = uiObj.gameObject.GetComponent<UiMessageFeedWindow>();
                }
            }

            {//キャンプ・カテゴリー用
                UiObject uiObj = self.CreareResidentUIObj("UiCampResidentWindow", UI_ROOT_TYPE.FRONT);
                if (uiObj != null)
                {
                    UiCampResidentWindow tempCamp = uiObj.gameObject.GetComponent<UiCampResidentWindow>();
                    UiCampManager.SetResidentWindow(tempCamp);
                }
            }
            {//キャンプ・メニュー
                UiObject uiObj = self.CreareResidentUIObj("UiCampMenuWindow", UI_ROOT_TYPE.FRONT);
                if (uiObj != null)
                {
                    UiCampMenuWindow tempCamp = uiObj.gameObject.GetComponent<UiCampMenuWindow>();
                    UiCampManager.AddWindow(tempCamp);
                }
            }
            {//キャンプ・アイテム
                UiObject uiObj = self.CreareResidentUIObj("UiCampItemWindow", UI_ROOT_TYPE.FRONT);
                if (uiObj != null)
                {
                    UiCampItemWindow tempCamp = uiObj.gameObject.GetComponent<UiCampItemWindow>();
                    UiCampManager.AddWindow(tempCamp);
                }
            }
            {//キャンプ・スキル
                UiObject uiObj = self.CreareResidentUIObj("UiCampSkillWindow", UI_ROOT_TYPE.FRONT);
                if (uiObj != null)
                {
                    UiCampSkillWindow tempCamp = uiObj.gameObject.GetComponent<UiCampSkillWindow>();
                    UiCampManager.AddWindow(tempCamp);
                }
            }
            {//キャンプ・マテリア
                UiObject uiObj = self.CreareResidentUIObj("UiCampMateriaWindow", UI_ROOT_TYPE.FRONT);
                if (uiObj != null)
                {
                    UiCampMateriaWindow tempCamp = uiObj.gameObject.GetComponent<UiCampMateriaWindow>();
                    UiCampManager.AddWindow(tempCamp);
                }
            }
            {//キャンプ・武器
                UiObject uiObj = self.CreareResidentUIObj("UiCampWeaponWindow", UI_ROOT_TYPE.FRONT);
                if (uiObj != null)
                {
                    UiCampWeaponWindow tempCamp = uiObj.gameObject.GetComponent<UiCampWeaponWindow>();
                    UiCampManager.AddWindow(tempCamp);
                }
            }
            {//キャンプ・整理
                UiObject uiObj = self.CreareResidentUIObj("UiCampOrganizeWindow", UI_ROOT_TYPE.FRONT);
                if (uiObj != null)
                {
                    UiCampOrganizeWindow tempCamp = uiObj.gameObject.GetComponent<UiCampOrganizeWindow>();
                    UiCampManager.AddWindow(tempCamp);
                }
            }
            {//キャンプ・アクセサリ
                UiObject uiObj = self.CreareResidentUIObj("UiCampAccessoriesWindow", UI_ROOT_TYPE.FRONT);
                if (uiObj != null)
                {
                    UiCampAccessoriesWindow tempCamp = uiObj.gameObject.GetComponent<UiCampAccessoriesWindow>();
                    UiCampManager.AddWindow(tempCamp);
                }
            }
            {//キャンプ・ストー
                UiObject uiObj = self.CreareResidentUIObj("UiCampStoryWindow", UI_ROOT_TYPE.FRONT);
                if (uiObj != null)
                {
                    UiCampStoryWindow tempCamp = uiObj.gameObject.GetComponent<UiCampStoryWindow>();
                    UiCampManager.AddWindow(tempCamp);
                }
            }
            {//キャンプ・コンフィグ
                UiObject uiObj = self.CreareResidentUIObj("UiCampConfigWindow", UI_ROOT_TYPE.FRONT);
                if (uiObj != null)
                {
                    UiCampConfigWindow tempCamp = uiObj.gameObject.GetComponent<UiCampConfigWindow>();
                    UiCampManager.AddWindow(tempCamp);
                }
            }
			{//キャンプ・セーブ
				UiObject uiObj = self.CreareResidentUIObj("UiCampSaveWindow", UI_ROOT_TYPE.FRONT);
				if (uiObj != null)
				{
					UiCampSaveWindow tempCamp = uiObj.gameObject.GetComponent<UiCampSaveWindow>();
					UiCampManager.AddWindow(tempCamp);
				}
			}

            {//ショップトップ
                UiObject uiObj = self.CreareResidentUIObj("UiShopTopWindow", UI_ROOT_TYPE.FRONT);
                if (uiObj != null)
                {
                    UiShopTopWindow tempShop = uiObj.gameObject.GetComponent<UiShopTopWindow>();
                    UiShopManager.AddWindow(tempShop);
                }
            }
            {//ショップ購入
                UiObject uiObj = self.CreareResidentUIObj("UiShopBuyWindow", UI_ROOT_TYPE.FRONT);
                if (uiObj != null)
                {
                    UiShopBuyWindow tempShop = uiObj.gameObject.GetComponent<UiShopBuyWindow>();
                    UiShopManager.AddWindow(tempShop);
                }
            }
            {//ショップ売却
                UiObject uiObj = self.CreareResidentUIObj("UiShopSellWindow", UI_ROOT_TYPE.FRONT);
                if (uiObj != null)
                {
                    UiShopSellWindow tempShop = uiObj.gameObject.GetComponent<UiShopSellWindow>();
                    UiShopManager.AddWindow(tempShop);
                }
            }
            {//ショップ特別販売
                UiObject uiObj = self.CreareResidentUIObj("UiShopSpecialWindow", UI_ROOT_TYPE.FRONT);
                if (uiObj != null)
                {
                    UiShopSpecialWindow tempShop = uiObj.gameObject.GetComponent<UiShopSpecialWindow>();
                    UiShopManager.AddWindow(tempShop);
                }
            }
            {//ショップ画像
                UiObject uiObj = self.CreareResidentUIObj("UiShopResidentWindow", UI_ROOT_TYPE.FRONT);
                if (uiObj != null)
                {
                    UiShopResidentWindow tempShop = uiObj.gameObject.GetComponent<UiShopResidentWindow>();
                    UiShopManager.SetResidentWindow(tempShop);
                }
            }

            // メッセージ
            {
                UiObject uiObj = self.CreareResidentUIObj("UiMessageWindow", UI_ROOT_TYPE.FRONT);
                if (uiObj != null)
                {
                    self.uiMsgWin = uiObj.gameObject.GetComponent<UiMessageWindow>();
                }
            }

            // マップ
            {
                UiObject uiObj = self.CreareResidentUIObj("UiMapWindow", UI_ROOT_TYPE.FRONT);
                if (uiObj != null)
                {
                    self.uiMapWin = uiObj.gameObject.GetComponent<UiMapWindow>();
                }
            }

            // エフェクト
            {
                UiObject uiObj = self.CreareResidentUIObj("UiEffectWindow", UI_ROOT_TYPE.FRONT);
                if (uiObj != null)
                {
                    self.uiEffectWin = uiObj.gameObject.GetComponent<UiEffectWindow>();
                    self.uiEffectWin.gameObject.SetActive(false);
                }
            }

			// フェード
			{
				UiObject uiObj = self.CreareResidentUIObj("UiFade", UI_ROOT_TYPE.FRONT);
				if (uiObj != null)
				{
					self.uiFadeInOut = uiObj.gameObject.GetComponent<UiFadeInOut>();
					self.uiFadeInOut.Initialize();
				}
			}

			// ロード
			{
				UiObject uiObj = self.CreareResidentUIObj("UiLoadWindow", UI_ROOT_TYPE.FRONT);
				if (uiObj != null)
				{
					self.uiLoadWin = uiObj.gameObject.GetComponent<UiLoadWindow>();
				}
			}

            // 生成に成功したかをチェック
            if (self.uiBattleWin == null
                || self.uiBattlePauseWin == null
                || self.uiMsgWin == null
                || self.uiFeedWin == null
                || self.uiFadeInOut == null
                || self.uiLoadWin == null
                || self.uiResultWin == null
                || self.uiEffectWin == null
                || self.uiMapWin == null)
            {
                Debug.LogError("常駐UIの生成に失敗しました。");
                yield break;
            }
            else
            {
                CheckProcessingTime("GuiManager");
            }

            if (UiCommon.UiDebug)
            {
                yield return self.StartCoroutine(UiCampManager.ResidentWindow.InitializeCoroutine());
                yield return self.StartCoroutine(UiCampManager.InitializeCoroutine());

                yield return self.StartCoroutine(UiShopManager.ResidentWindow.InitializeCoroutine());
                yield return self.StartCoroutine(UiShopManager.InitializeCoroutine());

                yield return self.StartCoroutine(self.uiBattleWin.InitializeCoroutine());
                yield return self.StartCoroutine(self.uiBattlePauseWin.InitializeCoroutine());
                yield return self.StartCoroutine(self.uiResultWin.InitializeCoroutine());

                yield return self.StartCoroutine(self.uiMsgWin.InitializeCoroutine());
                yield return self.StartCoroutine(self.uiFeedWin.InitializeCoroutine());

                yield return self.StartCoroutine(self.uiMapWin.InitializeCoroutine());

                yield return self.StartCoroutine(self.uiLoadWin.InitializeCoroutine());
            }
            else
            {
                self.StartCoroutine(UiCampManager.ResidentWindow.InitializeCoroutine());
                self.StartCoroutine(UiCampManager.InitializeCoroutine());

                self.StartCoroutine(UiShopManager.ResidentWindow.InitializeCoroutine());
                self.StartCoroutine(UiShopManager.InitializeCoroutine());

                self.StartCoroutine(self.uiBattleWin.InitializeCoroutine());
                self.StartCoroutine(self.uiBattlePauseWin.InitializeCoroutine());
                self.StartCoroutine(self.uiResultWin.InitializeCoroutine());

                self.StartCoroutine(self.uiMsgWin.InitializeCoroutine());
                self.StartCoroutine(self.uiFeedWin.InitializeCoroutine());

                self.StartCoroutine(self.uiMapWin.InitializeCoroutine());

                self.StartCoroutine(self.uiLoadWin.InitializeCoroutine());

                while (!(UiCampManager.createdUi()
                    && UiShopManager.createdUi()
                    && self.uiBattleWin.createdUi
                    && self.uiBattlePauseWin.createdUi
                    && self.uiResultWin.createdUi

                    && self.uiMsgWin.createdUi
                    && self.uiFeedWin.createdUi

                    && self.uiMapWin.createdUi

                    && self.uiLoadWin.createdUi))
                {
                    yield return new WaitForEndOfFrame();
                }
            }

            CheckProcessingTime("GuiManager");

            yield break;
        }



		/// <summary>
		/// 常駐のUIを生成します。
		/// </summary>
		public static IEnumerator CreateResidentUI()
		{
            CheckProcessingTime("GuiManager");

            yield return GameManager.StartIE(CreateRootPrefab());
            if(!isCreatedRootPrefab)
            {
                yield break;
            }
            else
            {
                if (UiCommon.UiDebug)
                {
                    yield return GameManager.StartIE(CreatedBattleUI());
                    yield return GameManager.StartIE(CreatedCampUI());
                    yield return GameManager.StartIE(CreatedDebugUI());
                }
                else
                {
                    GameManager.StartIE(CreatedBattleUI());
                    GameManager.StartIE(CreatedCampUI());
                    GameManager.StartIE(CreatedDebugUI());

                    while (!isCreatedBattleUI
                        || !isCreatedCampUI)
                    {
                        yield return new WaitForEndOfFrame();
                    }
                }
            }

            CheckProcessingTime("GuiManager");

            yield break;
		}

        /// <summary>
        /// ゲーム開始時に１回だけ生成する
        /// </summary>
        /// <returns></returns>
        public static IEnumerator CreateFirst()
        {
            if (isSceneLoaded)
            {
                yield break;
            }

            yield return GameManager.StartIE(UiSceneManager.LoadAllUiScene());

            {// 設定画面
                GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;

                {
                    GameObject _uiWindow = null;
                    yield return GameManager.StartIE(GetSceneWindow("UiConfigWindow", UI_ROOT_TYPE.FRONT, (x) => { _uiWindow = x; }));
                    if (_uiWindow != null)
                    {
                        self.uiConfig = _uiWindow.GetComponent<UiConfigWindow>();
                        yield return self.StartCoroutine(self.uiConfig.InitializeCoroutine());
                    }
                    else
                    {
                        UiObject uiObj = self.CreareResidentUIObj("UiConfigWindow", UI_ROOT_TYPE.FRONT);
                        if (uiObj != null)
                        {
                            self.uiConfig = uiObj.gameObject.GetComponent<UiConfigWindow>();
                            yield return self.StartCoroutine(self.uiConfig.InitializeCoroutine());
                        }
                    }
                }

                {
                    GameObject _uiWindow = null;
                    yield return GameManager.StartIE(GetSceneWindow("UiConfigHelpWindow", UI_ROOT_TYPE.FRONT, (x) => { _uiWindow = x; }));
                    if (_uiWindow != null)
                    {
                        self.uiConfigHelp = _uiWindow.GetComponent<UiConfigHelpWindow>();
                        yield return self.StartCoroutine(self.uiConfigHelp.InitializeCoroutine());
                    }
                    else
                    {
                        UiObject uiObj = self.CreareResidentUIObj("UiConfigHelpWindow", UI_ROOT_TYPE.FRONT);
                        if (uiObj != null)
                        {
                            self.uiConfigHelp = uiObj.gameObject.GetComponent<UiConfigHelpWindow>();
                            yield return self.StartCoroutine(self.uiConfigHelp.InitializeCoroutine());
                        }
                    }
                }

                // システムウィンドウ
                {
                    GameObject _uiWindow = null;
                    yield return GameManager.StartIE(GetSceneWindow("UiSystemSelectOnFrontWindow", UI_ROOT_TYPE.FRONT, (x) => { _uiWindow = x; }));
                    if (_uiWindow != null)
                    {
                        self.uiSystemSelect = _uiWindow.GetComponent<UiSystemSelectOnFrontWindow>();
                        self.uiSystemSelect.Init();
                    }
                    else
                    {
                        UiObject uiObj = self.CreareResidentUIObj("UiSystemSelectOnFrontWindow", UI_ROOT_TYPE.FRONT);
                        if (uiObj != null)
                        {
                            self.uiSystemSelect = uiObj.gameObject.GetComponent<UiSystemSelectOnFrontWindow>();
                            self.uiSystemSelect.Init();
                        }
                    }
                }
            }

            {
                GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;
                self.CreareResidentUIObj("UiCommon", UI_ROOT_TYPE.BACK);
            }

            isSceneLoaded = true;
        }

        /// <summary>
        /// ルートプレハブのみ生成し、表示を開始できる状態にします。
        /// </summary>
        /// <returns></returns>
        private static IEnumerator CreateRootPrefab()
        {
            if (isCreatedRootPrefab)
            {
                yield break;
            }

            GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;

            yield return GameManager.StartIE(CreateFirst());

            {// バトルUI
                GameObject _uiWindow = null;
                yield return GameManager.StartIE(GetSceneWindow("UiBattleWindow", UI_ROOT_TYPE.BACK, (x) => { _uiWindow = x; }));
                if (_uiWindow != null)
                {
                    self.uiBattleWin = _uiWindow.GetComponent<UiBattleWindow>();
                }
                else
                {
                    UiObject uiObj = self.CreareResidentUIObj("UiBattleWindow", UI_ROOT_TYPE.BACK);
                    if (uiObj != null)
                    {
                        self.uiBattleWin = uiObj.gameObject.GetComponent<UiBattleWindow>();
                    }
                }
            }

            {// バトルポーズUI
                GameObject _uiWindow = null;
                yield return GameManager.StartIE(GetSceneWindow("UiBattlePauseWindow", UI_ROOT_TYPE.BACK, (x) => { _uiWindow = x; }));
                if (_uiWindow != null)
                {
                    self.uiBattlePauseWin = _uiWindow.GetComponent<UiBattlePauseWindow>();
                }
                else
                {
                    UiObject uiObj = self.CreareResidentUIObj("UiBattlePauseWindow", UI_ROOT_TYPE.BACK);
                    if (uiObj != null)
                    {
                        self.uiBattlePauseWin = uiObj.gameObject.GetComponent<UiBattlePauseWindow>();
                    }
                }
            }

            {// リザルトUI
                GameObject _uiWindow = null;
                yield return GameManager.StartIE(GetSceneWindow("UiResultWindow", UI_ROOT_TYPE.BACK, (x) => { _uiWindow = x; }));
                if (_uiWindow != null)
                {
                    self.uiResultWin = _uiWindow.GetComponent<UiResultWindow>();
                }
                else
                {
                    UiObject uiObj = self.CreareResidentUIObj("UiResultWindow", UI_ROOT_TYPE.BACK);
                    if (uiObj != null)
                    {
                        self.uiResultWin = uiObj.gameObject.GetComponent<UiResultWindow>();
                    }
                }
            }

            {// 小文字
                GameObject _uiWindow = null;
                yield return GameManager.StartIE(GetSceneWindow("UiMessageFeedWindow", UI_ROOT_TYPE.BACK, (x) => { _uiWindow = x; }));
                if (_uiWindow != null)
                {
                    self.uiFeedWin = _uiWindow.GetComponent<UiMessageFeedWindow>();
                    yield return self.StartCoroutine(self.uiFeedWin.InitializeCoroutine());
                }
                else
                {
                    UiObject uiObj = self.CreareResidentUIObj("UiMessageFeedWindow", UI_ROOT_TYPE.BACK);
                    if (uiObj != null)
                    {
                        self.uiFeedWin = uiObj.gameObject.GetComponent<UiMessageFeedWindow>();
                    }
                }
            }

            //キャンプ・カテゴリー用
            yield return self.StartCoroutine(CreateRootPrefab_Camp("UiCampResidentWindow"));
            //キャンプ・メニュー
            yield return self.StartCoroutine(CreateRootPrefab_Camp("UiCampMenuWindow"));
            //キャンプ・アイテム
            yield return self.StartCoroutine(CreateRootPrefab_Camp("UiCampItemWindow"));
            //キャンプ・スキル
            yield return self.StartCoroutine(CreateRootPrefab_Camp("UiCampSkillWindow"));
            //キャンプ・マテリア
            yield return self.StartCoroutine(CreateRootPrefab_Camp("UiCampMateriaWindow"));
            //キャンプ・アクセサリ
            yield return self.StartCoroutine(CreateRootPrefab_Camp("UiCampAccessoriesWindow"));
            //キャンプ・武器
            yield return self.StartCoroutine(CreateRootPrefab_Camp("UiCampWeaponWindow"));
            //キャンプ・整理
            yield return self.StartCoroutine(CreateRootPrefab_Camp("UiCampOrganizeWindow"));
            //キャンプ・ストーリーメニュー
            yield return self.StartCoroutine(CreateRootPrefab_Camp("UiCampStoryWindow"));
            //キャンプ・コンフィグ
            yield return self.StartCoroutine(CreateRootPrefab_Camp("UiCampConfigWindow"));
			//キャンプ・セーブ
			yield return self.StartCoroutine(CreateRootPrefab_Camp("UiCampSaveWindow"));

            //ショップトップ
            yield return self.StartCoroutine(CreateRootPrefab_Shop("UiShopTopWindow"));
            //ショップ購入
            yield return self.StartCoroutine(CreateRootPrefab_Shop("UiShopBuyWindow"));
            //ショップ売却
            yield return self.StartCoroutine(CreateRootPrefab_Shop("UiShopSellWindow"));
            //ショップ特別販売
            yield return self.StartCoroutine(CreateRootPrefab_Shop("UiShopSpecialWindow"));

            //ショップ画像
            yield return self.StartCoroutine(CreateRootPrefab_Shop("UiShopResidentWindow"));

            // メッセージ
            {
                GameObject _uiWindow = null;
                yield return GameManager.StartIE(GetSceneWindow("UiMessageWindow", UI_ROOT_TYPE.FRONT, (x) => { _uiWindow = x; }));
                if (_uiWindow != null)
                {
                    self.uiMsgWin = _uiWindow.GetComponent<UiMessageWindow>();
                    yield return self.StartCoroutine(self.uiMsgWin.InitializeCoroutine());
                }
                else
                {
                    UiObject uiObj = self.CreareResidentUIObj("UiMessageWindow", UI_ROOT_TYPE.FRONT);
                    if (uiObj != null)
                    {
                        self.uiMsgWin = uiObj.gameObject.GetComponent<UiMessageWindow>();
                    }
                }
            }

            // マップ
            if (self.uiMapWin == null)
            {
                GameObject _uiWindow = null;
                yield return GameManager.StartIE(GetSceneWindow("UiMapWindow", UI_ROOT_TYPE.FRONT, (x) => { _uiWindow = x; }));
                if (_uiWindow != null)
                {
                    self.uiMapWin = _uiWindow.GetComponent<UiMapWindow>();
                    yield return self.StartCoroutine(self.uiMapWin.InitializeCoroutine());
                }
                else
                {
                    UiObject uiObj = self.CreareResidentUIObj("UiMapWindow", UI_ROOT_TYPE.FRONT);
                    if (uiObj != null)
                    {
                        self.uiMapWin = uiObj.gameObject.GetComponent<UiMapWindow>();
                    }
                }
            }

            // エフェクト
            {
                GameObject _uiWindow = null;
                yield return GameManager.StartIE(GetSceneWindow("UiEffectWindow", UI_ROOT_TYPE.FRONT, (x) => { _uiWindow = x; }));
                if (_uiWindow != null)
                {
                    self.uiEffectWin = _uiWindow.GetComponent<UiEffectWindow>();
#if !UNITY_PSVITA
                    self.uiEffectWin.gameObject.SetActive(false);
#endif
                }
                else
                {
                    UiObject uiObj = self.CreareResidentUIObj("UiEffectWindow", UI_ROOT_TYPE.FRONT);
                    if (uiObj != null)
                    {
                        self.uiEffectWin = uiObj.gameObject.GetComponent<UiEffectWindow>();
#if !UNITY_PSVITA
                        self.uiEffectWin.gameObject.SetActive(false);
#endif
                    }
                }
            }

			// フェード
			{
				GameObject _uiWindow = null;
				yield return GameManager.StartIE(GetSceneWindow("UiFade", UI_ROOT_TYPE.FRONT, (x) => { _uiWindow = x; }));
				if (_uiWindow != null)
				{
					self.uiFadeInOut = _uiWindow.GetComponent<UiFadeInOut>();
					self.uiFadeInOut.Initialize();
				}
				else
				{
					UiObject uiObj = self.CreareResidentUIObj("UiFade", UI_ROOT_TYPE.FRONT);
					if (uiObj != null)
					{
						self.uiFadeInOut = uiObj.gameObject.GetComponent<UiFadeInOut>();
						self.uiFadeInOut.Initialize();
					}
				}
			}

            //コンフィグヘルプ
            {
                GameObject _uiWindow = null;
                yield return GameManager.StartIE(GetSceneWindow("UiConfigHelpWindow", UI_ROOT_TYPE.FRONT, (x) => { _uiWindow = x; }));
                if (_uiWindow != null)
                {
                    self.uiConfigHelp = _uiWindow.GetComponent<UiConfigHelpWindow>();
                    yield return self.StartCoroutine(self.uiConfigHelp.InitializeCoroutine());
                    _uiWindow.transform.SetAsLastSibling();
                }
                else
                {
                    UiObject uiObj = self.CreareResidentUIObj("UiConfigHelpWindow", UI_ROOT_TYPE.FRONT);
                    if (uiObj != null)
                    {
                        self.uiConfigHelp = uiObj.gameObject.GetComponent<UiConfigHelpWindow>();
                        yield return self.StartCoroutine(self.uiConfigHelp.InitializeCoroutine());
                    }
                }
            }

			// セーブロード
			{
				GameObject _uiWindow = null;
				yield return GameManager.StartIE(GetSceneWindow("UiSaveLoadWindow", UI_ROOT_TYPE.FRONT, (x) => { _uiWindow = x; }));
				if (_uiWindow != null)
				{
					self.uiSaveLoad = _uiWindow.GetComponent<UiSaveLoadWindow>();
					yield return self.StartCoroutine(self.uiSaveLoad.InitializeCoroutine());
				}
				else
				{
					UiObject uiObj = self.CreareResidentUIObj("UiSaveLoadWindow", UI_ROOT_TYPE.FRONT);
					if (uiObj != null)
					{
						self.uiSaveLoad = uiObj.gameObject.GetComponent<UiSaveLoadWindow>();
						yield return self.StartCoroutine(self.uiSaveLoad.InitializeCoroutine());
					}
				}
			}

            // システムウィンドウ
            {
                GameObject _uiWindow = null;
                yield return GameManager.StartIE(GetSceneWindow("UiSystemSelectOnFrontWindow", UI_ROOT_TYPE.FRONT, (x) => { _uiWindow = x; }));
                if (_uiWindow != null)
                {
                    self.uiSystemSelect = _uiWindow.GetComponent<UiSystemSelectOnFrontWindow>();
                    self.uiSystemSelect.Init();
                    _uiWindow.transform.SetAsLastSibling();
                }
                else
                {
                    UiObject uiObj = self.CreareResidentUIObj("UiSystemSelectOnFrontWindow", UI_ROOT_TYPE.FRONT);
                    if (uiObj != null)
                    {
                        self.uiSystemSelect = uiObj.gameObject.GetComponent<UiSystemSelectOnFrontWindow>();
                        self.uiSystemSelect.Init();
                    }
                }
            }

			// ロード
			{
				GameObject _uiWindow = null;
				yield return GameManager.StartIE(GetSceneWindow("UiLoadWindow", UI_ROOT_TYPE.FRONT, (x) => { _uiWindow = x; }));
				if (_uiWindow != null)
				{
					self.uiLoadWin = _uiWindow.GetComponent<UiLoadWindow>();
					yield return self.StartCoroutine(self.uiLoadWin.InitializeCoroutine());
				}
				else
				{
					UiObject uiObj = self.CreareResidentUIObj("UiLoadWindow", UI_ROOT_TYPE.FRONT);
					if (uiObj != null)
					{
						self.uiLoadWin = uiObj.gameObject.GetComponent<UiLoadWindow>();
					}
				}
			}

            // 生成に成功したかをチェック
            if (self.uiBattleWin == null
                || self.uiBattlePauseWin == null
                || self.uiMsgWin == null
                || self.uiFeedWin == null
                || self.uiFadeInOut == null
                || self.uiLoadWin == null
                || self.uiResultWin == null
                || self.uiEffectWin == null
                || self.uiMapWin == null)
            {
                Debug.LogError("常駐UIの生成に失敗しました。");
                yield break;
            }

            isCreatedRootPrefab = true;
        }

        /// <summary>
        /// キャンプのルートプレハブのみ生成し、表示を開始できる状態にします。
        /// </summary>
        /// <returns></returns>
        public static IEnumerator CreateRootPrefab_Camp(string _prefabName)
        {
            GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;

            GameObject _uiWindow = null;
            yield return GameManager.StartIE(GetSceneWindow(_prefabName, UI_ROOT_TYPE.FRONT, (x) => { _uiWindow = x; }));

            switch (_prefabName)
            {
                case "UiCampResidentWindow":
                   {//キャンプ・カテゴリー用
                        if (_uiWindow != null)
                        {
                            UiCampResidentWindow _tempCamp = _uiWindow.GetComponent<UiCampResidentWindow>();
                            yield return GameManager.StartIE(_tempCamp.InitializeCoroutine());
                            UiCampManager.SetResidentWindow(_tempCamp);
                        }
                        break;
                    }
                case "UiCampMenuWindow":
                    {//キャンプ・メニュー
                        if (_uiWindow != null)
                        {
                            UiCampMenuWindow _tempCamp = _uiWindow.GetComponent<UiCampMenuWindow>();
                            yield return GameManager.StartIE(_tempCamp.InitializeCoroutine());
                            UiCampManager.AddWindow(_tempCamp);
                        }
                        break;
                    }
                case "UiCampItemWindow":
                    {//キャンプ・アイテム
                        if (_uiWindow != null)
                        {
                            UiCampItemWindow _tempCamp = _uiWindow.GetComponent<UiCampItemWindow>();
                            yield return GameManager.StartIE(_tempCamp.InitializeCoroutine());
                            UiCampManager.AddWindow(_tempCamp);
                        }
                        break;
                    }
                case "UiCampSkillWindow":
                    {//キャンプ・スキル
                        if (_uiWindow != null)
                        {
                            UiCampSkillWindow _tempCamp = _uiWindow.GetComponent<UiCampSkillWindow>();
                            yield return GameManager.StartIE(_tempCamp.InitializeCoroutine());
                            UiCampManager.AddWindow(_tempCamp);
                        }
                        break;
                    }
                case "UiCampMateriaWindow":
                    {//キャンプ・マテリア
                        if (_uiWindow != null)
                        {
                            UiCampMateriaWindow _tempCamp = _uiWindow.GetComponent<UiCampMateriaWindow>();
                            yield return GameManager.StartIE(_tempCamp.InitializeCoroutine());
                            UiCampManager.AddWindow(_tempCamp);
                        }
                        break;
                    }
                case "UiCampAccessoriesWindow":
                    {//キャンプ・アクセサリ
                        if (_uiWindow != null)
                        {
                            UiCampAccessoriesWindow _tempCamp = _uiWindow.GetComponent<UiCampAccessoriesWindow>();
                            yield return GameManager.StartIE(_tempCamp.InitializeCoroutine());
                            UiCampManager.AddWindow(_tempCamp);
                        }
                        break;
                    }
                case "UiCampWeaponWindow":
                    {//キャンプ・武器
                        if (_uiWindow != null)
                        {
                            UiCampWeaponWindow _tempCamp = _uiWindow.GetComponent<UiCampWeaponWindow>();
                            yield return GameManager.StartIE(_tempCamp.InitializeCoroutine());
                            UiCampManager.AddWindow(_tempCamp);
                        }
                        break;
                    }
                case "UiCampOrganizeWindow":
                    {//キャンプ・整理
                        if (_uiWindow != null)
                        {
                            UiCampOrganizeWindow _tempCamp = _uiWindow.GetComponent<UiCampOrganizeWindow>();
                            yield return GameManager.StartIE(_tempCamp.InitializeCoroutine());
                            UiCampManager.AddWindow(_tempCamp);
                        }
                        break;
                    }
                case "UiCampStoryWindow":
                    {//キャンプ・ストー
                        if (_uiWindow != null)
                        {
                            UiCampStoryWindow _tempCamp = _uiWindow.GetComponent<UiCampStoryWindow>();
                            yield return GameManager.StartIE(_tempCamp.InitializeCoroutine());
                            UiCampManager.AddWindow(_tempCamp);
                        }
                        break;
                    }
                case "UiCampConfigWindow":
                    {//キャンプ・コンフィグ
                        if (_uiWindow != null)
                        {
                            UiCampConfigWindow _tempCamp = _uiWindow.GetComponent<UiCampConfigWindow>();
                            yield return GameManager.StartIE(_tempCamp.InitializeCoroutine());
                            UiCampManager.AddWindow(_tempCamp);
                        }
                        break;
                    }
                case "UiCampSaveWindow":
                    {//キャンプ・セーブ
                        if (_uiWindow != null)
                        {
                            UiCampSaveWindow _tempCamp = _uiWindow.GetComponent<UiCampSaveWindow>();
                            yield return GameManager.StartIE(_tempCamp.InitializeCoroutine());
                            UiCampManager.AddWindow(_tempCamp);
                        }
                        break;
                    }
                default:
                    {
                        break;
                    }
            }

            yield break;
        }

        /// <summary>
        /// ショップのルートプレハブのみ生成し、表示を開始できる状態にします。
        /// </summary>
        /// <returns></returns>
        public static IEnumerator CreateRootPrefab_Shop(string _prefabName)
        {
            GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;

            GameObject _uiWindow = null;
            yield return GameManager.StartIE(GetSceneWindow(_prefabName, UI_ROOT_TYPE.FRONT, (x) => { _uiWindow = x; }));

            switch (_prefabName)
            {
                case "UiShopResidentWindow":
                    {//ショップ画像
                        if (_uiWindow != null)
                        {
                            UiShopResidentWindow _tempShop = _uiWindow.GetComponent<UiShopResidentWindow>();
                            yield return GameManager.StartIE(_tempShop.InitializeCoroutine());
                            UiShopManager.SetResidentWindow(_tempShop);
                        }
                        break;
                    }
                case "UiShopTopWindow":
                    {//ショップトップ
                        if (_uiWindow != null)
                        {
                            UiShopTopWindow _tempShop = _uiWindow.GetComponent<UiShopTopWindow>();
                            yield return GameManager.StartIE(_tempShop.InitializeCoroutine());
                            UiShopManager.AddWindow(_tempShop);
                        }
                        break;
                    }
                case "UiShopBuyWindow":
                    {//ショップ購入
                        if (_uiWindow != null)
                        {
                            UiShopBuyWindow _tempShop = _uiWindow.GetComponent<UiShopBuyWindow>();
                            yield return GameManager.StartIE(_tempShop.InitializeCoroutine());
                            UiShopManager.AddWindow(_tempShop);
                        }
                        break;
                    }
                case "UiShopSellWindow":
                    {//ショップ売却
                        if (_uiWindow != null)
                        {
                            UiShopSellWindow _tempShop = _uiWindow.GetComponent<UiShopSellWindow>();
                            yield return GameManager.StartIE(_tempShop.InitializeCoroutine());
                            UiShopManager.AddWindow(_tempShop);
                        }
                        break;
                    }
                case "UiShopSpecialWindow":
                    {//ショップ特別販売
                        if (_uiWindow != null)
                        {
                            UiShopSpecialWindow _tempShop = _uiWindow.GetComponent<UiShopSpecialWindow>();
                            yield return GameManager.StartIE(_tempShop.InitializeCoroutine());
                            UiShopManager.AddWindow(_tempShop);
                        }
                        break;
                    }
                default:
                    {
                        break;
                    }
            }

            yield break;
        }

        /// <summary>
        /// バトル用のUIをそろえます。
        /// </summary>
        /// <returns></returns>
        public static IEnumerator CreatedBattleUI()
        {
            if (isCreatedBattleUI)
            {
                yield break;
            }

            GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;

            CreateRootPrefab();

            if (UiCommon.UiDebug)
            {
                yield return self.StartCoroutine(UiShopManager.ResidentWindow.InitializeCoroutine());
                yield return self.StartCoroutine(UiShopManager.InitializeCoroutine());

                yield return self.StartCoroutine(self.uiBattleWin.InitializeCoroutine());
                yield return self.StartCoroutine(self.uiBattlePauseWin.InitializeCoroutine());
                yield return self.StartCoroutine(self.uiResultWin.InitializeCoroutine());
            }
            else
            {
                self.StartCoroutine(UiShopManager.ResidentWindow.InitializeCoroutine());
                self.StartCoroutine(UiShopManager.InitializeCoroutine());

                self.StartCoroutine(self.uiBattleWin.InitializeCoroutine());
                self.StartCoroutine(self.uiBattlePauseWin.InitializeCoroutine());
                self.StartCoroutine(self.uiResultWin.InitializeCoroutine());

                while (!(UiShopManager.createdUi()
                    && self.uiBattleWin.createdUi
                    && self.uiBattlePauseWin.createdUi
                    && self.uiResultWin.createdUi))
                {
                    yield return new WaitForEndOfFrame();
                }
            }

            isCreatedBattleUI = true;
        }

        /// <summary>
        /// キャンプ用のUIをそろえます。
        /// </summary>
        /// <returns></returns>
        public static IEnumerator CreatedCampUI()
        {
            if (isCreatedCampUI)
            {
                yield break;
            }

            GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;

            CreateRootPrefab();

            if (UiCommon.UiDebug)
            {
                yield return self.StartCoroutine(UiCampManager.ResidentWindow.InitializeCoroutine());
                yield return self.StartCoroutine(UiCampManager.InitializeCoroutine());

                yield return self.StartCoroutine(self.uiMsgWin.InitializeCoroutine());
                yield return self.StartCoroutine(self.uiFeedWin.InitializeCoroutine());

                yield return self.StartCoroutine(self.uiMapWin.InitializeCoroutine());

                yield return self.StartCoroutine(self.uiLoadWin.InitializeCoroutine());
            }
            else
            {
                self.StartCoroutine(UiCampManager.ResidentWindow.InitializeCoroutine());
                self.StartCoroutine(UiCampManager.InitializeCoroutine());

                self.StartCoroutine(self.uiMsgWin.InitializeCoroutine());
                self.StartCoroutine(self.uiFeedWin.InitializeCoroutine());

                self.StartCoroutine(self.uiMapWin.InitializeCoroutine());

                self.StartCoroutine(self.uiLoadWin.InitializeCoroutine());

                while (!(UiCampManager.createdUi()
                    && self.uiMsgWin.createdUi
                    && self.uiFeedWin.createdUi
                    && self.uiMapWin.createdUi
                    && self.uiLoadWin.createdUi))
                {
                    yield return new WaitForEndOfFrame();
                }
            }

            isCreatedCampUI = true;
        }

        /// <summary>
        /// DEBUG用のUIをそろえます
        /// </summary>
        /// <returns></returns>
        public static IEnumerator CreatedDebugUI()
        {
            GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;

            CreateRootPrefab();

            if (UiCommon.UiDebug)
            {
            }
            else
            {
            }

            yield break;
        }

        /// <summary>
        /// ロゴ用のUIを生成します。
        /// </summary>
        public static void CreateLogoUI()
        {
            GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;

            self.CreareResidentUIObj("UiCommon", UI_ROOT_TYPE.BACK);

            UiObject uiObj = self.CreareResidentUIObj("UiLogoWindow", UI_ROOT_TYPE.BACK);
            if (uiObj != null)
            {
                self.uiLogoWin = uiObj.gameObject.GetComponent<UiLogoWindow>();
                self.StartCoroutine(self.uiLogoWin.InitializeCoroutine());
            }
        }

        /// <summary>
        /// タイトル用のUIを生成します。
        /// </summary>
        public static void CreateTitleUI()
        {
            GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;

            self.CreareResidentUIObj("UiCommon", UI_ROOT_TYPE.BACK);

            UiObject uiObj = self.CreareResidentUIObj("UiTitleWindow", UI_ROOT_TYPE.BACK);
            if (uiObj != null)
            {
                self.uiTitleWin = uiObj.gameObject.GetComponent<UiTitleWindow>();
                self.StartCoroutine(self.uiTitleWin.InitializeCoroutine());
            }
        }

        /// <summary>
        /// オープニング用のUIを生成します。
        /// </summary>
        public static void CreateOpeningUI()
        {
            GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;

            if (self.uiOpeningWin != null)
            {
                return;
            }

            self.CreareResidentUIObj("UiCommon", UI_ROOT_TYPE.BACK);
            UiObject uiObj = self.CreareResidentUIObj("UiOpeningWindow", UI_ROOT_TYPE.BACK);
            if (uiObj != null)
            {
                self.uiOpeningWin = uiObj.gameObject.GetComponent<UiOpeningWindow>();
                self.StartCoroutine(self.uiOpeningWin.InitializeCoroutine());
            }
        }

		/// <summary>
		/// エンディング用のUIを生成します。
		/// </summary>
		public static void CreateEndingUI()
		{
			GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;

			self.CreareResidentUIObj("UiCommon", UI_ROOT_TYPE.BACK);
			UiObject uiObj = self.CreareResidentUIObj("UiEndingWindow", UI_ROOT_TYPE.BACK);
			if (uiObj != null)
			{
				self.uiEndingWin = uiObj.gameObject.GetComponent<UiEndingWindow>();
				self.StartCoroutine(self.uiEndingWin.InitializeCoroutine());
			}
		}

		#endregion

		//==============================================================

		#region UIの位置関連

		/// <summary>
		/// ワールド座標からUIのローカル位置を取得し、座標をプレハブのサイズ分加算
		/// </summary>
		/// <param name="worldPos"></param>
		/// <returns></returns>
		public static Vector2 GetUiPosFromWorldPos(Vector3 worldPos, RectTransform targetRect, UI_ROOT_TYPE uiRootType = UI_ROOT_TYPE.BACK)
		{
			//カメラを指定
			Vector3 pos = MainCameraControl.camera.WorldToScreenPoint(worldPos);

			UiRoot uiRoot = GetUiRoot(uiRootType);

			//Rect内の位置を計算
			Vector2 outlocalPos = Vector2.zero;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(targetRect, pos, uiRoot.camera, out outlocalPos);

			outlocalPos.x += (uiRoot.rootCanvasRectTrans.sizeDelta.x - uiRoot.rootCanvasScaler.referenceResolution.x) / 2;
			outlocalPos.y += (uiRoot.rootCanvasRectTrans.sizeDelta.y - uiRoot.rootCanvasScaler.referenceResolution.y) / 2;
			return outlocalPos;
		}

        #endregion

        #region シーンにあらかじめ置かれたウィンドウを使う

        public static IEnumerator GetSceneWindow(string _windowName, UI_ROOT_TYPE _uiRoot, System.Action<GameObject> _callback)
        {
            GameObject _uiWindow = UiSceneManager.GetWindow(_windowName);

            if (_uiWindow != null)
            {
                UiRoot _parent = GetUiRoot(_uiRoot);
                _uiWindow.transform.SetParent(_parent.panelTransform);

                yield return new WaitForEndOfFrame();

                RectTransform _rect = _uiWindow.GetComponent<RectTransform>();
                if (_rect)
                {
                    _rect.SetSizeDelta(1f, 1f);
                    _rect.SetPosition(0f, 0f, 0f);
                }

                switch (_uiRoot)
                {
                    case UI_ROOT_TYPE.BACK:
                        OtherExtention.ChangeLayerIncludeChildren(_uiWindow, "UI_back", true);
                        break;

                    case UI_ROOT_TYPE.FRONT:
                        OtherExtention.ChangeLayerIncludeChildren(_uiWindow, "UI_front", true);
                        break;
                }
            }

            if (_callback != null)
            {
                _callback(_uiWindow);
            }
        }

        #endregion

		#region 文字生成関連

		/// <summary>
		/// UIオブジェクトを特定のフォルダから取得して生成し、指定した親に追加します
		/// </summary>
		/// <param name="fileName"></param>
		/// <param name="uiRootType"></param>
		/// <param name="isActive"></param>
		/// <returns></returns>
		private UiObject CreareResidentUIObj(string fileName, UI_ROOT_TYPE uiRootType = UI_ROOT_TYPE.BACK, bool isActive = false)
		{
			string path = string.Empty;
			GameObject uiPrefab = GetUiRootPrefab(fileName, out path);
			if (uiPrefab == null)
			{
				Debug.LogError(path + " load error.");
				return null;
			}

			UiObject uiObj = CreateUiObject(uiPrefab, fileName, uiRootType);
			SetActiveUiObject(fileName, isActive, uiRootType);

			// UI用のプレハブはキャッシュせずアンロードする
			ResourceLoader.UnLoadFromResource(path);

			return uiObj;
		}

		/// <summary>
		/// UIにするプレハブを得る
		/// </summary>
		/// <param name="_prefabName"></param>
		/// <returns></returns>
		private static GameObject GetUiRootPrefab(string _prefabName, out string _path)
		{
			GameObject returnObj = null;

			string path = "UI/RootPrefab/";
			_path = path;
			path = "UI/RootPrefab/" + _prefabName;
			_path = path;
			if(ResourceLoader.LoadFromResource<GameObject>(_path, out returnObj))
			{
				return returnObj;
			}
			return null;
		}

        public static GameObject GetUiPrefab(string _prefabName, out string _path)
        {
            GameObject returnObj = null;

            string path = "UI/Prefab/";
            _path = path;
            path = "UI/Prefab/" + _prefabName;
            _path = path;
            if (ResourceLoader.LoadFromResource<GameObject>(_path, out returnObj))
            {
                return returnObj;
            }
            return null;
        }

		/// <summary>
		/// 読み込み対象だったら読み込まない
		/// </summary>
		/// <param name="_prefabName"></param>
		/// <returns></returns>
		public static bool CheckUiPrefab_Vita(string _prefabName)
		{
#if UNITY_PSVITA
			if(_prefabName == "UiCampResidentWindow"
				|| _prefabName == "UiCampMenuWindow"
				|| _prefabName == "UiCampItemWindow"
				|| _prefabName == "UiCampSkillWindow"
				|| _prefabName == "UiCampMateriaWindow"
				|| _prefabName == "UiCampAccessoriesWindow"
				|| _prefabName == "UiCampWeaponWindow"
				|| _prefabName == "UiCampOrganizeWindow"
				|| _prefabName == "UiCampStoryWindow"
				|| _prefabName == "UiCampSaveWindow"

				|| _prefabName == "UiShopTopWindow"
				|| _prefabName == "UiShopBuyWindow"
				|| _prefabName == "UiShopSellWindow"
				|| _prefabName == "UiShopSpecialWindow"

				|| _prefabName == "UiMapWindow"
				|| _prefabName == "UiEffectWindow")
			{
				return true;
			}
			else
			{
				return false;
			}
#else
			return false;
#endif
		}

		/// <summary>
		/// 処理時間の計測
		/// </summary>
		/// <param name="_name"></param>
		protected static void CheckProcessingTime(string _name)
		{
		}

		/// <summary>
		/// キャンプのUIを生成するか調べる
		/// </summary>
		/// <param name="_type"></param>
		/// <returns></returns>
		public static bool CheckCreateUI(CampType _type)
		{
			if (_type == CampType.Story)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// ショップのUIを生成するか調べる
		/// </summary>
		/// <param name="_type"></param>
		/// <returns></returns>
		public static bool CheckCreateUI(UiShopType _type)
		{
			switch (_type)
			{
				case UiShopType.Buy:
				case UiShopType.Sell:
				case UiShopType.Special:
					return false;
				default:
					return true;
			}
		}

		#endregion

		#region デバッグ

		/// <summary>
		/// デバッグメニューを開く
		/// </summary>
		public static void OpenDebugMenu()
		{
		}

		/// <summary>
		/// デバッグメニューを閉じる
		/// </summary>
		public static void CloseDebugMenu()
		{
		}

		public static void ShowAllocMem(bool active)
		{
		}

		public static void ShowFps(bool active)
		{
		}

		#endregion

		#region エフェクト再生

		public static void PlayEffect(UiEffect _effect, GameObject _gameObject, Vector2 _offsetPos = new Vector2())
		{
			GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;
			RectTransform _rectTransform = _gameObject.GetComponent<RectTransform>();
			self.uiEffectWin.PlayEffect(_effect, _rectTransform, _offsetPos);
		}

		/// <summary>
		/// エフェクトを再生する
		/// </summary>
		/// <param name="_effect"></param>
		/// <param name="_rectTransform"></param>
		/// <param name="_offsetPos"></param>
        public static EffectUnit PlayEffect(UiEffect _effect, RectTransform _rectTransform, Vector2 _offsetPos = new Vector2())
		{
			GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;
			return self.uiEffectWin.PlayEffect(_effect, _rectTransform, _offsetPos);
		}

		#endregion

		//==============================================================

        #region セーブ＆ロード

		/// <summary>
		/// セーブ＆ロード画面のオープン
		/// </summary>
		public static void OpenSaveWindow()
		{
            if (UiCampManager.IsShowing || UiShopManager.IsShowing)
            {
                return;
            }

			GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;

			string _text = string.Empty;
			ParameterManager.GetUIMessageData("SYS225", out _text);
			OpenSystemSelect(_text, true, OnSaveYesNoFunction, true);
		}

		/// <summary>
		/// セーブ選択ウィンドウのはい、キャンセルを受け取るデリゲート
		/// </summary>
		/// <param name="_isFlag"></param>
		/// <returns></returns>
		private static bool OnSaveYesNoFunction(bool _isFlag)
		{
			if (_isFlag)
			{
				OpenSaveLoadWindow(UiSaveLoadWindow.MODE.SAVE);
			}
			return true;
		}

		#endregion

		//==============================================================

		#region マップ

		/// <summary>
		/// マップを表示する
		/// </summary>
		public static void ShowMap(UiMapType _type, string _spriteName, string _titleId, string _messageId)
		{
			GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;
			self.uiMapWin.Open(_type, _spriteName, _titleId, _messageId);
		}

		/// <summary>
		/// マップを閉じる
		/// </summary>
		public static void CloseMap()
		{
			GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;
			self.StartCoroutine(self.uiMapWin.Close());
		}

		#endregion

		//==============================================================

		#region エンディング

		/// <summary>
		/// スタッフロール開始
		/// </summary>
		public static void StartStaffRoll(bool _isEnd)
		{
			GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;
			if (self.uiEndingWin == null)
			{
				CreateEndingUI();
			}

			self.StartCoroutine(self.uiEndingWin.StartStaffRoll(_isEnd));
		}

		/// <summary>
		/// エンディングを開始する
		/// </summary>
		public static void StartEnding(bool isTest = false)
		{
			GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;
			if (self.uiEndingWin == null)
			{
				CreateEndingUI();
			}

			self.uiEndingWin.StartEnding(isTest);
		}

		public static void EndingSave()
		{
			isEndingSave = true;
			GameManager.StartIE(EndingSaveCoroutine(false));
		}

		private static bool EndingSaveCallback(bool _isFlag)
		{
			if (_isFlag)
			{
				//セーブ画面開く
				OpenSaveLoadWindow(UiSaveLoadWindow.MODE.CLEAR_SAVE);
				GameManager.StartIE(EndingSaveCoroutine(true));
			}
			else
			{
				GameManager.StartIE(EndingSaveCoroutine(true));
			}
			return true;
		}

		private static bool ReturnTitleCallback(bool _isFlag)
		{
			if (_isFlag)
			{
				isEndingSave = false;
				SceneManager.ChangeTitleScene();
			}
			else
			{
				GameManager.StartIE(EndingSaveCoroutine(false));
			}

			return true;
		}

		/// <summary>
		/// エンディングセーブ
		/// </summary>
		/// <returns></returns>
		private static IEnumerator EndingSaveCoroutine(bool _isSave)
		{
			yield return new WaitForEndOfFrame();
			while (IsShowingMessageWindow || SaveDataManager.isSaveDialog || SaveDataManager.IsSaveBusy)
			{
				yield return new WaitForEndOfFrame();
			}
			while (IsShowingSaveLoad)
			{
				yield return new WaitForEndOfFrame();
			}

			string _text = "This sentence is wrong.";
			if (_isSave)
			{
				ParameterManager.GetUIMessageData("SYS232", out _text);
				OpenSystemSelect(_text, true, ReturnTitleCallback);
			}
			else
			{
				ParameterManager.GetUIMessageData("SYS228", out _text);
				OpenSystemSelect(_text, true, EndingSaveCallback, false);
			}
		}

		#endregion

		//==============================================================

        #region キー入力

        public static bool IsInputName
        {
            get { return isInputName; }
        }

        /// <summary>
        /// キャラクターの名前を入力する
        /// </summary>
        /// <param name="_charaId"></param>
        public static void InputCharacterName(string _charaId)
        {
            inputNameType = 0;
            inputCharaId = Common.CharacterIdToIndex(_charaId);
            CharacterParameter _param = ParameterManager.GetCharacterParameter(inputCharaId);

            if (_param == null)
            {
                Debug.LogWarning(_charaId + " is null");
                return;
            }

            SingletonMonoBehaviour<GuiManager>.Instance.StartCoroutine(InputNameCoroutine(
                _param.displayName,
                _param.displayName,
                Common.GetCharacterNameLength()
                ));
        }

        /// <summary>
        /// 飛空挺の名前を入力する
        /// </summary>
        public static void InputAirShipName()
        {
            inputNameType = 1;
            inputCharaId = 0;
            SaveDataManager.InitAirShipName();
            SingletonMonoBehaviour<GuiManager>.Instance.StartCoroutine(InputNameCoroutine(
            SaveDataManager.GetAirShipName(),
            SaveDataManager.GetAirShipName(),
            Common.GetAirshipNameLength()
            ));
        }

        /// <summary>
        /// マテリアの名前を変える
        /// </summary>
        /// <param name="_defaultName"></param>
        /// <param name="_materiaName"></param>
        public static void InputMateriaName(string _defaultName, string _materiaName, UiChoicesDelegate.GetName _callback)
        {
            inputNameType = 3;
            inputCharaId = 0;
            inputCallBack = _callback;
            SingletonMonoBehaviour<GuiManager>.Instance.StartCoroutine(InputNameCoroutine(
            _defaultName,
            _materiaName,
            Common.GetMateriaNameLength()
            ));
        }

        /// <summary>
        /// 名前を入力する
        /// </summary>
        /// <param name="_defaultName"></param>
        /// <param name="_str"></param>
        /// <param name="_lenght"></param>
        private static IEnumerator InputNameCoroutine(string _defaultName, string _str, uint _lenght)
        {
            //メッセージウィンドウを確認
            CloseMessageWindow();

            inputNameFlow = InputNameFlow.Start;
            defaultInputName = _defaultName;
            inputName = _str;
            inputNameLength = _lenght;
            isInputName = true;
            string _text = string.Empty;
            while (inputNameFlow != InputNameFlow.End)
            {
                while (IsShowingMessageWindow || IsShowingSelectMessage)
                {
                    yield return new WaitForEndOfFrame();
                }

                switch (inputNameFlow)
                {
                    // メッセージ表示・入力開始
                    case InputNameFlow.Start:
                        inputNameFlow = InputNameFlow.Wait;
                        _text = string.Empty;
                        if (ParameterManager.GetUIMessageData("SYS04", out _text))
                        {
                            _text = _text.Replace("<NAME_BEFORE>", inputName);
                        }
                        OpenSystemSelect(_text, true, OnStartInputName, false);

                        break;

                    // 文字がフォントにない
                    case InputNameFlow.NotFont:
                        _text = string.Empty;
                        if (ParameterManager.GetUIMessageData("SYS05", out _text))
                        {
                            _text = _text.Replace("<NAME_NOTFOMT>", inputName);
                        }
                        ShowSystemMessageWindow(1, _text, 0);
                        while (IsShowingMessageWindow)
                        {
                            yield return new WaitForEndOfFrame();
                        }
                        inputNameFlow = InputNameFlow.Check;

                        break;

                    // 決定するかをチェックする
                    case InputNameFlow.Check:
                        while (IsShowingMessageWindow || IsShowingSelectMessage)
                        {
                            yield return new WaitForEndOfFrame();
                        }
                        inputNameFlow = InputNameFlow.Wait;
                        _text = string.Empty;
                        if (ParameterManager.GetUIMessageData("SYS06", out _text))
                        {
                            _text = _text.Replace("<NAME_AFTER>", inputName);
                        }
                        OpenSystemSelect(_text, true, OnEndInputName, isNo);

						break;

					case InputNameFlow.Wait:
						yield return new WaitForEndOfFrame();
						break;
                }
            }

            isInputName = false;
        }

        /// <summary>
        /// 名前入力の開始メッセージに対する結果を受け取る
        /// </summary>
        /// <param name="_isFlag"></param>
        /// <returns></returns>
        private static bool OnStartInputName(bool _isFlag)
        {
            if (_isFlag)
            {
                //キーボードを起動させる
                GameManager.StartIE(OpenKeyboard());
            }
            else
            {
                inputNameFlow = InputNameFlow.End;
            }

            return true;
        }

        /// <summary>
        /// 名前入力の終了メッセージに対する結果を受け取る
        /// </summary>
        /// <param name="_isFlag"></param>
        /// <returns></returns>
        private static bool OnEndInputName(bool _isFlag)
        {
            if (_isFlag)
            {
                if (inputNameType == 0)
                {
                    SaveDataManager.SetCharacterName(inputCharaId, inputName);
                }
                else if (inputNameType == 1)
                {
                    SaveDataManager.SetAirShipName(inputName);
                }
                else if (inputNameType == 3)
                {
                    if (inputCallBack != null)
                    {
                        inputCallBack(inputName);
                        inputCallBack = null;
                    }
                }

                inputNameFlow = InputNameFlow.End;
            }
            else
            {
                //キーボードを起動させる
                GameManager.StartIE(OpenKeyboard());
            }

            return true;
        }

        /// <summary>
        /// キー入力を起動
        /// </summary>
        /// <returns></returns>
        private static IEnumerator OpenKeyboard()
        {
            while (IsShowingMessageWindow || IsShowingSelectMessage)
            {
                yield return new WaitForEndOfFrame();
            }

            UiNameBox.TYPE type = UiNameBox.TYPE.CHARACTER;
            switch (inputNameType)
            {
                case 0:
                    type = UiNameBox.TYPE.CHARACTER;
                    break;
                case 1:
                    type = UiNameBox.TYPE.SHIP;
                    break;
                case 3:
                    type = UiNameBox.TYPE.MATERIA;
                    break;
            }

            OpenInputName(inputName, inputNameLength, defaultInputName, type);
        }

        public static void OnClose(string _str)
        {
            isNo = false;

            if (_str.IsNullOrEmpty())
            {
                inputName = defaultInputName;
            }
            else
            {
                inputName = _str;
            }

            //空白禁止処理
            string _blank = string.Empty;
            ParameterManager.GetUIMessageData("SYS07", out _blank);

            //禁止ワード処理
            string _text = string.Empty;
            if (!Common.CheckVulgarWord(inputName, out _text))
            {
                inputName = _text;
                isNo = true;
            }

            //フォントに無い文字のチェック
            List<int> _checkNumIndex = new List<int>();
            for (int i = 0; i < inputName.Length; i++)
            {
                if (UiCommon.HasFontCharacter(inputName[i]) == false)
                {
                    _checkNumIndex.Add(i);
                }
            }

            if (_checkNumIndex.Count > 0)
            {
                Debug.Log("GuiManager, Not Font Word");
                isNo = true;
                string _checkname = string.Empty;
                for (int i = 0; i < inputName.Length; i++)
                {
                    bool _flg = false;
                    for (int j = 0; j < _checkNumIndex.Count; j++)
                    {
                        if (i == _checkNumIndex[j])
                        {
                            _checkname += _blank;
                            _flg = true;
                            break;
                        }
                    }

                    if (_flg)
                    {
                        continue;
                    }

                    _checkname += inputName[i];
                }

                //フォントにない文字がある場合
                inputName = _checkname;
                inputNameFlow = InputNameFlow.NotFont;
            }
            else
            {
                inputNameFlow = InputNameFlow.Check;
            }
        }

        public static void OpenInputName(string _baseText, uint _textLimit, string _defaultText, UiNameBox.TYPE type)
        {
            if (SingletonMonoBehaviour<GuiManager>.Instance.uiMsgWin != null)
            {
                SingletonMonoBehaviour<GuiManager>.Instance.uiMsgWin.OpenInputName(_baseText, _textLimit, _defaultText, type);
            }
        }

        /// <summary>
        /// データロード失敗通知に対する応答を受け取ります
        /// </summary>
        /// <param name="_flag"></param>
        /// <returns></returns>
        private static bool FailedLoadCallback(bool _flag)
        {
            SceneManager.ChangeTitleScene();
            return true;
        }

        /// <summary>
        /// データロードに失敗したことを通知
        /// </summary>
        public static void FailedLoad()
        {
            string _text = string.Empty;
            ParameterManager.GetUIMessageData("SYS229", out _text);
            OpenSystemSelect(_text, false, FailedLoadCallback, true);
            GameManager.StartIE(FadeInCoroutine(0.5f));
        }

        #endregion

        //==============================================================

        #region ユーザーバッファ用

        /// <summary>
        /// コンフィグウィンドウを開く
        /// </summary>
        public static void OpenConfigWindow()
        {
            SingletonMonoBehaviour<GuiManager>.Instance.uiConfig.Open();
        }

        /// <summary>
        /// デフォルト値に設定するかyesnoウィンドウを開く
        /// </summary>
        public static void OpenConfigDefaultConfirmWindow(string text, UiChoicesDelegate.flags function)
        {
            SingletonMonoBehaviour<GuiManager>.Instance.uiSystemSelect.Open(text, true, function, true);
        }

        /// <summary>
        /// コンフィグヘルプウィンドウを開く
        /// </summary>
        /// <param name="isEdit"></param>
        public static void OpenConfigHelpWindow(bool isEdit = false)
        {
            SingletonMonoBehaviour<GuiManager>.Instance.uiConfigHelp.Open(isEdit);
        }

        /// <summary>
        /// コンフィグヘルプウィンドウを閉じる
        /// </summary>
        public static void CloseConfigHelpWindow()
        {
            SingletonMonoBehaviour<GuiManager>.Instance.uiConfigHelp.Close();
        }

        /// <summary>
        /// ボタン割り当てアイコンの表示を更新する
        /// </summary>
        public static void UpdateButtonIcon()
        {
            UiPlatformImage.UpdateAllImage();
        }

        #endregion

        #region セーブロード用

        /// <summary>
        /// セーブロードウィンドウを開く
        /// </summary>
		public static void OpenSaveLoadWindow(UiSaveLoadWindow.MODE mode)
		{
			SingletonMonoBehaviour<GuiManager>.Instance.uiSaveLoad.Open(mode);
		}

		/// <summary>
		/// セーブロード確認yesnoウィンドウを開く
		/// </summary>
		public static void OpenSaveLoadConfirmWindow(string text, UiChoicesDelegate.flags function)
		{
            SingletonMonoBehaviour<GuiManager>.Instance.uiSystemSelect.Open(text, true, function, true);
		}

        #endregion

        #region システム用

        /// <summary>
        /// UIRootをクリアしたとき用の終了ウィンドウを開く
        /// </summary>
        public static void OpenQuitWindow()
        {
            if (SingletonMonoBehaviour<GuiManager>.Instance.uiSystemSelect == null ||
                SingletonMonoBehaviour<GuiManager>.Instance.uiSystemSelect.IsShowing)
            {
                return;
            }

            string _text = "This sentence is wrong.";
            string _textId = GameManager.Language == LANGUAGE.EN ? "SYS263" : "SYS260";
			ParameterManager.GetUIMessageData(_textId, out _text);
			SingletonMonoBehaviour<GuiManager>.Instance.uiSystemSelect.Open(_text, true, QuitCallback, true, true);
        }

        /// <summary>
        /// 終了確認のコールバック
        /// </summary>
        /// <param name="_isFlag"></param>
        /// <returns></returns>
        private static bool QuitCallback(bool _isFlag)
        {
            if(_isFlag)
            {
                Application.Quit();
            }

            return true;
        }

        #endregion

        //==============================================================

        #region テロップ、吹き出し表示、フィルター関連

        /// <summary>
        /// 小さい文字で表示させるメッセージ
        /// </summary>
        /// <param name="str">メッセージ</param>
        public static void ShowFeedMessage(string str)
        {
            GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;
            self.uiFeedWin.ShowFeedMessage(str);
        }

		/// <summary>
		/// 一行メッセージが流れているか
		/// </summary>
		/// <returns></returns>
		public static bool IsOneMessageShow()
		{
			GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;
			return self.uiFeedWin.IsOneMessageShow;
		}

        /// <summary>
        /// 小さい文字で表示させるメッセージ
        /// </summary>
        /// <param name="text">メッセージ</param>
        public static void ShowSystemText(string text, float showTime = -1)
        {
            ShowSystemText(text, true, 1, showTime);
        }

        public static void ShowSystemText(string text, bool isFization, int speedType, float showTime = -1)
        {
            GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;
            self.uiFeedWin.ShowSystemText(text, isFization, speedType, showTime);
        }

        /// <summary>
        /// バトル用のテキストを流す
        /// </summary>
        /// <param name="text"></param>
        public static void ShowSystemTextBattle(string text)
        {
            GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;
            self.uiFeedWin.ShowSystemTextBattle(text);
        }

        /// <summary>
        /// 終了させる
        /// </summary>
        public static void HideSystemText()
        {
            GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;
            self.uiFeedWin.HideSystemText();
        }

        /// <summary>
        /// パーティー加入、入れ替え時のメッセージ表示
        /// </summary>
        /// <param name="charaId"></param>
        /// <param name="isIn"></param>
        public static void ShowPartyInOutMessage(int charaId, bool isIn)
        {
            //キャラクターのステータスを検索
            CharacterParameter _param = ParameterManager.GetCharacterParameter(charaId);

            //空文字で初期化
            string _text = string.Empty;

            if (isIn)
            {
                ParameterManager.GetUIMessageData("SYS30", out _text);
            }
            else
            {
                ParameterManager.GetUIMessageData("SYS31", out _text);
            }

            if (_param != null)
            {
                _text = _text.Replace("<NAME_PC>", _param.Name);
            }
            else
            {
                _text = _text.Replace("<NAME_PC>", charaId.ToString());
            }

            ShowSystemMessageWindow(1, _text, 0);
        }

        /// <summary>
        /// 吹き出しメッセージ用のデータ検索
        /// </summary>
        /// <param name="type"></param>
        /// <param name="charId"></param>
        /// <param name="progress"></param>
        /// <param name="talkData"></param>
        /// <returns></returns>
		public static bool SearchTalkData(TalkInfoSearchType type, string charId, int progress, out string talkData)
		{
            GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;
			return self.uiMsgWin.SearchTalkData(type, charId, progress, out talkData);
		}

        /// <summary>
        /// メッセージを取得
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static string GetMessage(int id)
        {
            GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;
            return self.uiMsgWin.GetMessage((ushort)id);
        }

        /// <summary>
        /// テキストIDからメッセージウィンドウを開く
        /// </summary>
        /// <param name="id"></param>
        public static TalkMotionInfo ShowMessageWindow(int id, int _seId)
        {
            GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;
            return self.uiMsgWin.ShowMessage(id, _seId);
        }

        /// <summary>
        /// システムメッセージウィンドウを開く
        /// </summary>
        /// <param name="id"></param>
        public static TalkMotionInfo ShowSystemMessageWindow(int speedType, int id, int _seId, BalloonPosition position = BalloonPosition.CENTER)
        {
            GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;
            if (speedType == 0)
            {
                UiMessageWindow.systemMessageSpeed = MessageSpeed.NORMAL;
            }
            else
            {
                UiMessageWindow.systemMessageSpeed = MessageSpeed.BLUK;
            }
            self.uiMsgWin.SetSystemMessageBG("ui_bal_0001_01");

            return self.uiMsgWin.ShowSystemMessage(id, position, _seId);
        }

		/// <summary>
		/// システムメッセージウィンドウを開く
		/// </summary>
		/// <param name="str"></param>
		public static void ShowSystemMessageWindow(int speedType, string str, int _seId = 0, BalloonPosition position = BalloonPosition.CENTER)
		{
            GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;
			if (speedType == 0)
			{
				UiMessageWindow.systemMessageSpeed = MessageSpeed.NORMAL;
            }
            else
            {
				UiMessageWindow.systemMessageSpeed = MessageSpeed.BLUK;
            }

            self.uiMsgWin.SetSystemMessageBG("ui_bal_0001_01");
            self.uiMsgWin.ShowSystemMessage(str, position, _seId);
		}

		/// <summary>
		/// システムメッセージウィンドウを開く
		/// </summary>
		/// <param name="id"></param>
		public static TalkMotionInfo ShowSystemMessageWindow_Lock(int speedType, int id, int _seId, BalloonPosition position = BalloonPosition.CENTER)
		{
            GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;
			if (speedType == 0)
			{
				UiMessageWindow.systemMessageSpeed = MessageSpeed.NORMAL;
			}
            else
            {
				UiMessageWindow.systemMessageSpeed = MessageSpeed.BLUK;
            }

            self.uiMsgWin.SetSystemMessageBG("ui_win_trebox_01");
			return self.uiMsgWin.ShowSystemMessage(id, position, _seId);
		}

		/// <summary>
		/// システムメッセージウィンドウを開く
		/// </summary>
		/// <param name="str"></param>
		public static void ShowSystemMessageWindow_Lock(int speedType, string str, int _seId, BalloonPosition position = BalloonPosition.CENTER)
		{
            GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;
			if (speedType == 0)
			{
				UiMessageWindow.systemMessageSpeed = MessageSpeed.NORMAL;
            }
            else
            {
				UiMessageWindow.systemMessageSpeed = MessageSpeed.BLUK;
            }

            self.uiMsgWin.SetSystemMessageBG("ui_win_trebox_01");
			self.uiMsgWin.ShowSystemMessage(str, position, _seId);
		}

		/// <summary>
		/// メッセージウィンドウの設定
		/// </summary>
		/// <param name="pos"></param>
		/// <param name="send"></param>
		/// <param name="pageSend"></param>
		/// <param name="yPos"></param>
		public static void SetScreenMessageConfig(MessagePosition pos, MessageSend send, MessagePageSend pageSend, float yPos)
		{
            GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;
            self.uiMsgWin.SetScreenMessageConfig(pos, send, pageSend, yPos);
		}

		/// <summary>
		/// 画面中央にメッセージウィンドウを開く
		/// </summary>
		/// <param name="id"></param>
		public static void ShowScreenMessageWindow(int id)
		{
            GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;
            self.uiMsgWin.ShowScreenMessage(id);
		}

		/// <summary>
		/// 画面中央にクレジットメッセージを表示する
		/// </summary>
		/// <param name="id"></param>
		public static void ShowCreditWindow(int id, float fadeSecond = 0.5f)
		{
			if(SingletonMonoBehaviour<GuiManager>.Instance.uiOpeningWin == null)
			{
				CreateOpeningUI();
			}

			GameManager.StartIE(SingletonMonoBehaviour<GuiManager>.Instance.uiOpeningWin.StartCredit(id, fadeSecond));
		}

		/// <summary>
		/// クレジットメッセージを消す
		/// </summary>
		public static void CloseCreditWindow(float fadeSecond = 0.5f)
		{
			if (SingletonMonoBehaviour<GuiManager>.Instance.uiOpeningWin == null)
			{
				return;
			}
			GameManager.StartIE(SingletonMonoBehaviour<GuiManager>.Instance.uiOpeningWin.EndCredit(fadeSecond));
		}

		/// <summary>
		/// メッセージウィンドウを開く
		/// </summary>
		/// <param name="str"></param>
		public static void ShowMessageWindow(string str, int _seId)
		{
            GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;
            self.uiMsgWin.ShowOneMessage(str, _seId);
		}

		/// <summary>
		/// 選択メッセージウィンドウを開く
		/// </summary>
		/// <param name="idArr"></param>
		public static void ShowSelectMessageWindow(int _seId, bool isFeed, params ushort[] idArr)
		{
            GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;
            self.uiMsgWin.ShowSelectMessage(idArr, isFeed, _seId);
		}

		/// <summary>
		/// 共有のはい、いいえメッセージを表示する
		/// </summary>
		/// <param name="idArr"></param>
		/// <returns></returns>
		public static void ShowCommonSelectMessageWindow(int _seId, params ushort[] idArr)
		{
            GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;
            self.uiMsgWin.ShowCommonSelectMessage(idArr, _seId);
		}

		/// <summary>
		/// 選択肢のデリゲートを設定する
		/// </summary>
		/// <param name="no"></param>
		/// <param name="function"></param>
		public static void SetCommonSelectDelegate(int no, UiChoicesDelegate.NotFlag function)
		{
			GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;
			self.uiMsgWin.SetSelectDelegate(no, function);
		}

		/// <summary>
		/// メッセージウィンドウを閉じる
		/// </summary>
		public static void CloseMessageWindow()
		{
            GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;
            self.uiMsgWin.CloseMessage();
		}

		/// <summary>
		/// はい、いいえウィンドウだけ出す
		/// </summary>
		public static void OpenSystemSelect(string _text, bool _isDouble, UiChoicesDelegate.flags _function, bool _no = true)
		{
			GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;
			self.uiMsgWin.OpenSystemSelect(_text, _isDouble, _function, _no);
		}

		/// <summary>
		/// はい、いいえウィンドウだけ消す
		/// </summary>
		public static void CloseSystemSelect()
		{
			GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;
			self.uiMsgWin.CloseSystemSelect();
		}

		/// <summary>
		/// メッセージウィンドウの設定
		/// </summary>
		/// <param name="_y"></param>
		public static void SetMessageYOffsetTop(float _y)
		{
			GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;
			self.uiMsgWin.SetMessageYOffsetTop(_y);
		}

		/// <summary>
		/// メッセージウィンドウの設定
		/// </summary>
		/// <param name="_y"></param>
		public static void SetMessageYOffsetBottom(float _y)
		{
			GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;
			self.uiMsgWin.SetMessageYOffsetBottom(_y);
		}

		/// <summary>
		/// 質問と選択肢を出す
		/// </summary>
		/// <param name="idArr"></param>
		/// <returns></returns>
		public static void OpenQuestionWindow(int _seId, int id, params ushort[] idArr)
		{
            GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;
            self.uiMsgWin.OpenQuestionWindow(id);
            self.uiMsgWin.ShowCommonSelectMessage(idArr, _seId);
		}

		/// <summary>
		/// 質問と選択肢を出す
		/// </summary>
		/// <param name="_title"></param>
		/// <param name="_choices"></param>
		public static void OpenQuestionWindow(int _seId, string _title, params string[] _choices)
		{
			GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;
			self.uiMsgWin.OpenQuestionWindow(_title);
			self.uiMsgWin.ShowCommonSelectMessage(_choices, _seId);
		}

		/// <summary>
		/// 吹き出し表示
		/// </summary>
		/// <param name="position">表示位置</param>
		/// <param name="str">メッセージ</param>
		public static void OpenTelop(BalloonPosition position, string str)
		{
			isShowTelop = true;
			GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;
			self.uiFeedWin.OpenTelop(position, str);
		}

		public static void OpenTelopWorld(Vector3 worldPos, string str)
		{
			isShowTelop = true;
			GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;
			self.uiFeedWin.OpenTelopWorld(worldPos, str);
		}

		/// <summary>
		/// 吹き出し終了
		/// </summary>
		public static void CloseCommonWindow()
		{
            GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;
			self.uiMsgWin.CloseCommonWindow();
			self.uiFeedWin.CloseTelop();

			isShowTelop = false;
		}

		#endregion

		//==============================================================


		#region イベント再生

		/// <summary>
		/// パーティーの加入・離脱の入れ替え
		/// </summary>
		/// <param name="inFlagList"></param>
		/// <param name="charaIdList"></param>
		/// <param name="isOrganize"></param>
		/// <param name="isMessage"></param>
		public static void PartyInOut(List<bool> inFlagList, List<int> charaIdList, bool isOrganize = true, bool isMessage = true)
		{
			isPartyInOut = true;
			GameManager.StartIE(PartyInOutCoroutine(inFlagList, charaIdList, isOrganize, isMessage));
		}

		private static IEnumerator PartyInOutCoroutine(List<bool> inFlagList, List<int> charaIdList, bool isOrganize, bool isMessage)
		{
			if (inFlagList.Count != charaIdList.Count)
			{
				isPartyInOut = false;
				yield break;
			}
			if (!isOrganize && !isMessage)
			{
				isPartyInOut = false;
				yield break;
			}

			// 抜けるメンバーを前に配置
			int tempCount = 0;
			bool[] tempFlags = new bool[inFlagList.Count];
			int[] tempCharaIds = new int[charaIdList.Count];
			for (int i = 0; i < inFlagList.Count; i++)
			{
				if (!inFlagList[i])
				{
					tempFlags[tempCount] = inFlagList[i];
					tempCharaIds[tempCount] = charaIdList[i];
					tempCount++;
				}
			}
			for (int i = 0; i < inFlagList.Count; i++)
			{
				if (inFlagList[i])
				{
					tempFlags[tempCount] = inFlagList[i];
					tempCharaIds[tempCount] = charaIdList[i];
					tempCount++;
				}
			}

			// メッセージ表示
			if (isMessage)
			{
				int showCount = 0;
				while (tempFlags.Length > showCount)
				{
					if (tempCharaIds[showCount] != 0)
					{
						ShowPartyInOutMessage(tempCharaIds[showCount], tempFlags[showCount]);
					}

					while (IsShowingMessageWindow)
						yield return 0;

					showCount++;
				}
			}
            
			// キャンプを開く
			if (isOrganize)
			{
                UiCampManager.OpenWindow(CampType.Organize);
			}

			// キャンプが開いている間待機
			while (UiCampManager.IsShowing)
			{
				yield return new WaitForEndOfFrame();
			}

			isPartyInOut = false;
		}

		/// <summary>
		/// ショップで会話させる
		/// </summary>
		public static IEnumerator ShopSpeck()
		{
			string luaFileNamer = UiShopManager.eventFileName;

			isShopSpeak = true;
			if (luaFileNamer == null)
			{
				int textID = -1;
				string eveChara = EventManager.GetEventCharacterID();
				int progress = EventManager.EventProgression;
				string messageId = string.Empty;
				if (!SearchTalkData(TalkInfoSearchType.TEXT_ID, eveChara, progress, out messageId))
				{
					Debug.LogWarning("キャラID:" + eveChara +" 進行度:"+progress +" に該当するテキストIDが見つかりません。");
					isShopSpeak = false;
					yield break;
				}

				if (int.TryParse(messageId, out textID))
				{
					UiShopManager.CloseWindow();
					while (UiShopManager.IsShowing)
					{
						yield return new WaitForEndOfFrame();
					}
					
					ShowMessageWindow(textID, 0);
				}
				else
				{
					Debug.LogWarning("テキストIDがみつかりませんでした");
					isShopSpeak = false;
					yield break;
				}

				while (IsShowingMessageWindow)
				{
					yield return new WaitForEndOfFrame();
				}
				isShopSpeak = false;
			}
			else
			{
				UiShopManager.CloseWindow();
				while (UiShopManager.IsShowing)
				{
					yield return new WaitForEndOfFrame();
				}

				yield return GameManager.StartIE(EventManager.SmallTalkTutorial(luaFileNamer));
				yield return new WaitForEndOfFrame();

				isShopSpeak = false;
			}

			UiShopManager.Open();
		}

		#endregion

		//==============================================================


		#region バトル

		/// <summary>
		/// バトルウィンドウを開く
		/// </summary>
		public static IEnumerator ShowBattleWindowCoroutine()
		{
			GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;
			self.uiBattleWin.gameObject.SetActive(true);
			yield return self.StartCoroutine(self.uiBattleWin.InitializeCoroutine(false));
		}

		/// <summary>
		/// バトルウィンドウを閉じる
		/// </summary>
		public static IEnumerator CloseBattleWindowCoroutine()
		{
			GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;
			yield return self.StartCoroutine(self.uiBattleWin.CloseCoroutine());
			self.uiBattleWin.gameObject.SetActive(false);
		}

		/// <summary>
		/// バトルポーズウィンドウを表示
		/// </summary>
		public static void ShowBattlePauseWindow()
		{
			GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;
			self.uiBattleWin.HideUi();
			self.uiBattlePauseWin.Show();
		}

		/// <summary>
		/// バトルポーズウィンドウを閉じる
		/// </summary>
		public static void CloseBattlePauseWindow()
		{
			GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;
			self.uiBattlePauseWin.Close();
			self.uiBattleWin.ShowUi();
		}

		/// <summary>
		/// リザルトを開く
		/// </summary>
		public static void OpenResult(BattleResultData resultData)
		{
			GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;
			self.StartCoroutine(self.uiResultWin.Open(resultData));
		}

		/// <summary>
		/// リザルトコマンドを飛ばす
		/// </summary>
		/// <param name="resultData"></param>
		public static void SimpleResult_Field(BattleResultData resultData)
		{
			for (int i = 0; i < ParameterManager.FieldMember.Length; i++)
			{
				CharacterParameter c = ParameterManager.GetCharacterParameter(ParameterManager.FieldMember[i]);
                 if (c == null) continue;

                c.charaStatus.exp += resultData.exp + resultData.expBonus;
                Common.CheckLvUp(c.charaStatus.baseStatus.id, c.charaStatus.baseStatus.lv, c.charaStatus.exp);
			}

            for (int i = 0; i < BattleManager.GetBattleItemList.Count; i++)
            {
                ItemManager.AddHaveItem(BattleManager.GetBattleItemList[i].itemId, BattleManager.GetBattleItemList[i].haveNum);
            }
		}

		public static void SimpleResult_Party(BattleResultData resultData)
		{
			for (int i = 0; i < ParameterManager.PartyMember.Length; i++)
			{
				bool isHit = false;
				for (int j = 0; j < ParameterManager.FieldMember.Length; j++)
				{
					if (ParameterManager.PartyMember[i] == ParameterManager.FieldMember[j])
					{
						isHit = true;
						break;
					}
				}

				if (isHit) continue;

				CharacterParameter cha = ParameterManager.GetCharacterParameter(ParameterManager.PartyMember[i]);
				if(cha != null)
				{
					// 予備メンバーは熟練度を設定された割合で得る
                    int _exp = (int)((resultData.exp + resultData.expBonus) / (100f / ParameterManager.GetGlobalData().outPtSplitExpRate));
                    cha.charaStatus.exp += _exp;
					Common.CheckLvUp(cha.CharaId, cha.charaStatus.baseStatus.lv, cha.charaStatus.exp);
				}
			}
		}

		/// <summary>
		/// リザルトを閉じる
		/// </summary>
		public static void CloseResult()
		{
			GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;
			self.uiResultWin.Close();
		}

		/// <summary>
		/// ゲームオーバー画面に移行
		/// </summary>
		public static void PlayGameOver()
		{
			GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;
			self.uiResultWin.PlayGameOver();
		}

		/// <summary>
		/// ゲームオーバーを終了。シーンを戻す
		/// </summary>
		public static void EndGameOver()
		{
			GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;
			self.StartCoroutine(self.uiResultWin.EndGameOver());
		}

		public static void SetGameOverDebug(bool isDebug)
		{
			GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;
			self.uiResultWin.IsDebug = isDebug;
		}

		#endregion

		//==============================================================

        #region ロード処理関連
		/// <summary>
		/// ロードウィンドウを開く
		/// </summary>
		public static void StartLoadWindow()
		{
			GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;

			if (self.uiLoadWin != null)
			{
				self.uiLoadWin.Open();
			}
		}

		/// <summary>
		/// ロードウィンドウを閉じる
		/// </summary>
		public static void EndLoadWindow()
		{
			GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;
			if (self.uiLoadWin != null)
			{
				self.uiLoadWin.Close();
			}
		}

		/// <summary>
		/// ロード画面表示中か
		/// </summary>
		/// <returns></returns>
		public static bool IsShowLoadWindow()
		{
			GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;
			if (self.uiLoadWin != null)
			{
				return self.uiLoadWin.IsShowing;
			}
			return false;
		}

        /// <summary>
        /// ミニロードの画像を再生する
        /// </summary>
        /// <param name="_rectTransform"></param>
        public static void PlayMiniLoad(RectTransform _rectTransform)
        {
            GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;
            self.StartCoroutine(self.uiLoadWin.PlayMiniLoad(_rectTransform));
        }

        public static void StopMiniLoad()
        {
            GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;

            if (self.uiLoadWin != null)
            {
                self.uiLoadWin.StopMiniLoad();
            }
        }

        #endregion

		#region オープニング

		/// <summary>
		/// ロゴアニメ
		/// </summary>
		/// <param name="active"></param>
		public static void SetLogoActive(bool active)
		{
			GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;

			if (self.uiLogoWin != null)
			{
				if (active)
				{
					self.StartCoroutine(self.uiLogoWin.Open());
				}
				else
				{
					self.StartCoroutine(self.uiLogoWin.Close());
				}
			}
		}

		/// <summary>
		/// タイトルアニメ
		/// </summary>
		/// <param name="active"></param>
		public static void SetTitleActive(bool active)
		{
			GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;

			if (self.uiTitleWin != null)
			{
				if (active)
				{
					self.StartCoroutine(self.uiTitleWin.Open());
				}
				else
				{
					self.StartCoroutine(self.uiTitleWin.Close());
				}
			}
		}

		#endregion

		//==============================================================

		#region エフェクト

		/// <summary>
		/// 指定色のフィルターをかける
		/// </summary>
		/// <param name="_r"></param>
		/// <param name="_g"></param>
		/// <param name="_b"></param>
		/// <param name="_a"></param>
		/// <param name="_time"></param>
		public static void SetFilter(float _r, float _g, float _b, float _a, float _time)
		{
			filterColor = new Color(_r/255f, _g/255f, _b/255f, _a/255f);
			filterColorCorrection = new ColorCorrectionBlend(filterColor);
			filterColorCorrection.Rate = 0f;
			GameManager.StartIE(FilterCoroutine(filterColorCorrection, _time, true));
		}

		/// <summary>
		/// モノクロフィルターをかける
		/// </summary>
		/// <param name="_time"></param>
		public static void SetFilter_Monochorome(float _time)
		{
			filterMonochorome = new ColorCorrectionMonochrome(1f);
			filterMonochorome.Rate = 0f;
			GameManager.StartIE(FilterCoroutine(filterMonochorome, _time, true));
		}

		/// <summary>
		/// セピアフィルターをかける
		/// </summary>
		/// <param name="_time"></param>
		public static void SetFilter_Sepia(float _time)
		{
			filterSepia = new ColorCorrectionSepia(1f);
			filterSepia.Rate = 0f;
			GameManager.StartIE(FilterCoroutine(filterSepia, _time, true));
		}

		/// <summary>
		/// フィルターを解除する
		/// </summary>
		/// <param name="_time"></param>
		public static void StopFilter(float _time)
		{
			if (filterColorCorrection != null)
			{
				GameManager.StartIE(FilterCoroutine(filterColorCorrection, _time, false));
			}
			if (filterMonochorome != null)
			{
				GameManager.StartIE(FilterCoroutine(filterMonochorome, _time, false));
			}
			if (filterSepia != null)
			{
				GameManager.StartIE(FilterCoroutine(filterSepia, _time, false));
			}
		}

		private static IEnumerator FilterCoroutine(ColorCorrectionBase _colorBase, float _time, bool _isAdd)
		{
			if (_colorBase == null || _time <= 0)
			{
				if (_isAdd)
				{
					_colorBase.Rate = 1;
					ColorCorrectionManager.SetEventFilter(0, _colorBase);
				}
				else
				{
					ColorCorrectionManager.ClearEventFilter(0);
				}
				yield break;
			}

			float _rate = _colorBase.Rate;
			float _countTime = 0;
			while (true)
			{
				float _t = _countTime / _time;

				float _tempRate = _rate + _t;
				if (!_isAdd)
				{
					_tempRate = _rate - _t;
				}
				_colorBase.Rate = _tempRate;

				if (_isAdd)
				{
					if (_colorBase.Rate >= 1)
						break;
				}
				else
				{
					if (_colorBase.Rate <= 0)
					{
						ColorCorrectionManager.ClearEventFilter(0);
						break;
					}
				}

				ColorCorrectionManager.SetEventFilter(0, _colorBase);

				_countTime += Time.deltaTime;
				yield return new WaitForEndOfFrame();
			}
		}

		#endregion

		//==============================================================

		#region フェードイン・フェードアウト

		/// <summary>
		/// フェードイン処理
		/// </summary>
		/// <param name="fadeTime">処理にかける時間</param>
		public static IEnumerator FadeInCoroutine(float fadeTime)
		{
			GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;
			if (self.uiFadeInOut == null)
			{
				yield break;
			}

			yield return self.StartCoroutine(self.uiFadeInOut.FadeInCoroutine(fadeTime));
			self.uiFadeInOut.gameObject.SetActive(false);
		}

		/// <summary>
		/// フェードアウト処理
		/// </summary>
		/// <param name="fadeTime">処理にかける時間</param>
		/// <param name="color">フェードアウトする色</param>
		public static IEnumerator FadeOutCoroutine(float fadeTime, Color? color = null)
		{
			GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;
			if (self.uiFadeInOut == null)
			{
				yield break;
			}

			self.uiFadeInOut.gameObject.SetActive(true);
			yield return self.StartCoroutine(self.uiFadeInOut.FadeOutCoroutine(fadeTime, color));
		}

		/// <summary>
		/// 色のアルファ値を上げるフェード
		/// </summary>
		/// <param name="fadeTime"></param>
		/// <param name="color"></param>
		/// <param name="alpha"></param>
		/// <returns></returns>
		public static IEnumerator ColorAlphaFadeCoroutine(float fadeTime, Color color, byte alpha)
		{
			GuiManager self = SingletonMonoBehaviour<GuiManager>.Instance;
			if (self.uiFadeInOut == null)
			{
				yield break;
			}

			self.uiFadeInOut.gameObject.SetActive(true);
			yield return self.StartCoroutine(self.uiFadeInOut.ColorAlphaFadeCoroutine(fadeTime, color, alpha));
		}

        #endregion
	}
}
