/*
 * Drives the camp menu. A Unity singleton's Update opens the root Menu window on Triangle and
 * closes the top window on Cross, and all state lives in static fields shared with the coroutines.
 * When one window replaces another, the covered type is pushed onto openMenuList, and closing pops
 * it, so windows form a back stack. When the stack empties, the blur ramps down, camp UI that
 * CheckCreateUI rejects is destroyed and the game is unpaused. OpenWindow and CloseWindow clear
 * IsUpdate and set isFade before starting their coroutine, which restores both when done, so input
 * is ignored for the whole transition. The resident window also hosts character selection, healing
 * targets and the cooking display.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Elvezo;

/**
 * キャンプメニューを制御するクラス
 */
namespace Elvezo
{
	/// <summary>
	/// All menu state below is static and shared by every caller. The instance is used to start
	/// coroutines through Instance, and Unity calls its Update each frame.
	/// </summary>
	public class UiCampManager : SingletonMonoBehaviour<UiCampManager> {

		//ブラー倍率
		const float BLUR_RATE = 1.0f;

		//フェードアウトの時間
		const float FADE_OUT_TIME = 1.0f;

		//ブラックアウト時間
		const float FADE_WAIT_TIME = 1.5f;	//ペナルティ時間確認のためやや長めに

		//フェードインの時間
		const float FADE_IN_TIME = 0.5f;

		//現在のキャンプメニュータイプ
		private static CampType _currentCampType = CampType.Not;

		//前回のキャンプメニュータイプ
		private static CampType _pastCampType = CampType.Not;

		//更新のフラッグ
		private static bool _isUpdate = true;

		//キャンプのSE
		private static bool _isCampSe = true;

		//表示フラグ
		private static bool _isShowing = false;

		//ロック
		private static bool _isLock = false;

		/// <summary>
		/// 常設するウィンドウ
		/// </summary>
		private static UiCampResidentWindow campResidentWindow = null;

		//フェードフラグ
		private static bool isFade = false;

		//開いたメニュー
		private static List<CampType> openMenuList = new List<CampType> ();

		//キャンプメニュータイプとウィンドウのペアをしたディクショナリ
		private static Dictionary<CampType, UiCampWindow> menuWindowDic = new Dictionary<CampType, UiCampWindow>();

		//開閉フラグ
		private static bool isOpen = false;

		/// <summary>
		/// ブラーさせるかのフラグ
		/// </summary>
		private static bool isBlur = false;

		//ブラーの時間
		private static float blurTime = 0.0f;

		//現在のキャンプメニュータイプ
		public static CampType CurrentCampType {
			get { return _currentCampType; }
		}

		//前回のキャンプメニュータイプ
		public static CampType PastCampType {
			get { return _pastCampType; }
		}

		//更新のフラッグ
		public static bool IsUpdate {
			get { return _isUpdate; }
			set { _isUpdate = value; }
		}

		//キャンプのSE
		public static bool IsCampSe{
			get { return _isCampSe; }
			set { _isCampSe = value; }
		}

		/// <summary>
		/// 表示フラグ
		/// </summary>
		public static bool IsShowing{
			get{ return _isShowing; }
		}

		/// <summary>
		/// ロック
		/// </summary>
		public static bool IsLock{
			get { return _isLock; }
			set { _isLock = value; }
		}

		/// <summary>
		/// 常駐ウィンドウ
		/// </summary>
		public static UiCampResidentWindow ResidentWindow{
			get { return campResidentWindow; }
		}

		/// <summary>
		/// フェードフラグ
		/// </summary>
		public static bool IsFade {
			get{ return isFade; }
		}

		/// <summary>
		/// 入力に応じてキャンプメニューを開閉する
		/// </summary>
		void Update()
		{
			// Checked first, so a lock blocks everything, including the Cross-to-close handling
			// during events.
			if(IsLock == true)
			{
				return;
			}

			//更新しない場合は抜ける
			if(!IsUpdate
				 ||TitleManager.IsTitle
				 ||BootManager.IsBoot
				 ||LogoManager.IsLogo
				 ||EndingManager.IsEnding	
				 ||GuiManager.IsShowingMessageWindow
				 ||GuiManager.IsShowMap
				 ||GuiManager.IsInputName)
			{
				return;
			}
			// The save/load screen suppresses camp input just like the title, boot, logo, ending,
			// message, map and name-input states above. IsUpdate is also false while any open or
			// close transition runs.
			if (GuiManager.IsShowingSaveLoad) {
				return;
			}


			//イベント中
			if (EventManager.IsEvent && InputManager.GetButtonDown ("Cross") && !GuiManager.IsShowingConfigHelp) {
				// This runs before the broader event block returns, so Cross still closes the top
				// camp window during an event unless config help is showing. With nothing open,
				// CloseWindowCoroutine only restores the flags.
				CloseWindow ();
			}

			//戦闘中・フェード中・暗転中・戦闘前イベント中・パーティ離脱中通信中
			//店で商品購入中
			if(EventManager.IsEvent 
				|| GameManager.NowGameState == GAME_STATE.BATTLE
				|| GuiManager.Fading
				|| GuiManager.BlackOut
				|| (BattleManager.IsEventBattle)
				|| (FieldPartyManager.NowPatyState == PartyState.EMPTY_STATE)
                || UiShopManager.IsShowing
                || MapJumpManager.isMapJump
                || FieldPartyManager.isAirShip)
			{
				return;
			}

			//メニューを開く
			if(_currentCampType == CampType.Not
				&& InputManager.GetButtonDown("Triangle")){
				// Triangle opens only when no camp window is current. OpenCampMenu re-checks the
				// same condition for outside callers.
				OpenCampMenu();
			}

			//メニューを閉じる
			if(_currentCampType != CampType.Not 
				&& _currentCampType != CampType.Save
				&& InputManager.GetButtonDown("Cross")){
				// Cross never closes while Save is current. Config help showing swallows the press
				// for this frame.
				if (GuiManager.IsShowingConfigHelp) {
					return;
				}
				CloseWindow();
			}
		}

		/// <summary>
		/// キャンプメニューを開く（外から開く用）
		/// </summary>
		public static void OpenCampMenu()
		{
			//開いている場合は開かない
			if(_currentCampType != CampType.Not){
				return;
			}

			// Plays camp SE 3 before anything opens. IsCampSe false mutes it.
			PlayCampSE(3);
			//表示フラグをON
			_isShowing = true;


			// The root window is always Menu. Deeper windows are opened on top of it through
			// OpenWindow, which pushes the covered type onto the history.
			OpenWindow(CampType.Menu);
		}

		/// <summary>
		/// バツボタンを押された時
		/// </summary>
		public static void OnCross() {
			// Same effect as Cross in Update, but without the lock, Save or config-help checks,
			// since CloseWindow itself checks nothing.
			CloseWindow ();
		}


		/// <summary>
		/// ブラーを更新する
		/// </summary>
		/// <returns>The coroutine.</returns>
		static IEnumerator Update_Blur()
		{
			// Returns at once when no blur change was requested, so callers can yield on it
			// unconditionally.
			if(!isBlur){
				yield break;
			}

			while (isBlur) {

				//前回のフレームからの時間を積算
				blurTime += Time.deltaTime;

				// blurTime is clamped to 0.2 s so the rate never passes 1. At a 1/60 s frame each
				// step adds about 0.083 to the rate, reaching 1 after 12 frames.
				if (blurTime >= 0.2f) {
					blurTime = 0.2f;
				}

				//キャンプを開いてる場合
				if (isOpen) {
					
					//ブラーの倍率を設定
					RenderCameraUIBlur.BlurRate = blurTime / 0.2f;

					//ブラーをかけきったら終了
					if (RenderCameraUIBlur.BlurRate >= BLUR_RATE) {
						// Resetting to 0 lets the reverse ramp start from the same origin. isBlur
						// false ends the loop after this frame's wait.
						blurTime = 0.0f;
						isBlur = false;
					}
				}
				//キャンプを開いてない場合
				else {

					//ブラーの倍率を設定
					RenderCameraUIBlur.BlurRate = 1.0f - (blurTime / 0.2f);

					//ブラーがかからなくなったら終了
					if (RenderCameraUIBlur.BlurRate <= 0.0f) {
						// On close the rate runs from 1 down to 0 as blurTime grows; for example,
						// 0.1 s in gives 1 - 0.1/0.2 = 0.5.
						blurTime = 0.0f;
						isBlur = false;
					}
				}
				// One step per rendered frame. Callers yield on this whole coroutine, so opening
				// and closing stall until the ramp finishes.
				yield return new WaitForEndOfFrame();
			}
		}

		/// <summary>
		/// 常設ウィンドウを登録
		/// </summary>
		public static void SetResidentWindow(UiCampResidentWindow window){
			//キャンプメニューが生成した中で、何かしらのウィンドウが登録済みな場合は登録不可
			if (campResidentWindow == null) {
				//キャンプメニューが生成した場合のみ更新できるようにする
				campResidentWindow = window;
			}
		}

		/// <summary>
		/// ポーズウィンドウを登録
		/// </summary>
		public static void AddWindow(UiCampWindow _window)
		{
			// Null windows are ignored, and nothing is registered unless the singleton instance
			// exists.
			if(_window == null)
			{
				return;
			}

			if (UiCampManager.Instance != null)
			{
				// Dictionary.Add throws ArgumentException if a window of the same MyCampType is
				// already registered. Each type can be added once until DeleteCampUI removes it.
				menuWindowDic.Add(_window.MyCampType,_window);
			}
		}

		/// <summary>
		/// 必要なものだけ初期化する
		/// </summary>
		public static IEnumerator InitializeCoroutine(){
			// Initializes registered windows one after another, skipping types
			// GuiManager.CheckCreateUI rejects. Each yield waits for that window's own
			// initialization coroutine.
			foreach(CampType _type in menuWindowDic.Keys){
				if (GuiManager.CheckCreateUI (_type)) {
					yield return GameManager.StartIE (menuWindowDic[_type].InitializeCoroutine());
				}
			}
		}

		/// <summary>
		/// Creates a window on demand. Only Story has a scene name here, so any other type returns
		/// without loading anything. The mini-load animation is played on the resident window's
		/// rectTransform, so the resident window must already be registered.
		/// </summary>
		public static IEnumerator InitializeCoroutine(CampType _type){
			//アニメーション開始
			GuiManager.PlayMiniLoad (campResidentWindow.rectTransform);

			string _windowName = string.Empty;

			switch (_type) {
			case CampType.Story:
				_windowName = "UiCampStoryWindow";
				break;
			default:
				//指定したUI以外を作成する可能性があるならば止める
				yield break;
			}

			//ウィンドウ読み込み
			yield return GameManager.StartIE(UiSceneManager.LoadUiScene(_windowName));

			//ウィンドウ生成
			yield return GameManager.StartIE(GuiManager.CreateRootPrefab_Camp(_windowName));

			//メインメニューが作成済みならばその上に生成する
			if(menuWindowDic.ContainsKey(_type)){
				// Placing the new window right after Menu among its siblings makes it draw above
				// the main menu in Unity UI order. This reads menuWindowDic[CampType.Menu], so
				// Menu must be registered.
				var _index = menuWindowDic [CampType.Menu].transform.GetSiblingIndex ();
				menuWindowDic [_type].transform.SetSiblingIndex(_index + 1);
			}

			//アニメーション停止
			GuiManager.StopMiniLoad ();
		}


		/// <summary>
		/// UIが作成済みかを返す
		/// </summary>
		/// <returns><c>true</c>, if UI is created, <c>false</c> otherwise.</returns>
		public static bool createdUi(){
			// The resident window must be set and created. After that, every registered window
			// that CheckCreateUI accepts must report createdUi, so one unfinished window makes the
			// result false.
			UiCampManager _inst = UiCampManager.Instance;	

			//キャンプメニューが破綻してしまうので、先頭のウィンドウを常時確認しておく
			//また、必ず先頭は生成しているので、プレハブからの生成済みチェックをしている
			if (!ResidentWindow.createdUi) {
				return false;
			}

			foreach(CampType _type in menuWindowDic.Keys){
				if(!GuiManager.CheckCreateUI(_type)){
					continue;
				}
				if(!menuWindowDic[_type].createdUi){
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// 生成しないUIを削除
		/// </summary>
		public static void DeleteCampUI()	{
			// Walks indices 0 to (number of CampType names - 1), casting each to CampType, and
			// destroys and unregisters each registered window CheckCreateUI rejects. Removing
			// entries is fine because the loop runs over indices, not the dictionary.
			for (int i = 0; i < System.Enum.GetNames (typeof(CampType)).Length; i++) {
				if (!GuiManager.CheckCreateUI ((CampType)i)) {
					if (menuWindowDic.ContainsKey ((CampType)i)) {
						UnityEngine.Object.Destroy(menuWindowDic [(CampType)i].gameObject);
						menuWindowDic.Remove ((CampType)i);
					}
				}
			}
		}

		/// <summary>
		/// ウィンドウを開く
		/// </summary>
		public static void OpenWindow(CampType _type){
			//ナイスタイミングなのでここに記述
			_isShowing = true;
			// IsUpdate false and isFade true hold until OpenWindowCoroutine finishes, so Update
			// ignores input and IsFade reports the transition meanwhile.
			IsUpdate = false;
			isFade = true;

			// The message bar switches to the target type's ToMessage text before the window
			// animates in.
			campResidentWindow.SetMessageBar(_type.ToMessage(), _type);

			// Refreshes the cooking value on every open. Like the message bar above, this needs
			// the resident window registered.
			UpdateCooking();

			//コルーチンを呼ぶ為にインスタンス化->マネージャーにインターフェースを作成
			UiCampManager _inst = UiCampManager.Instance;
			// Static methods cannot start coroutines, so it runs on the singleton instance, which
			// must exist.
			_inst.StartCoroutine (OpenWindowCoroutine (_type));
		}

		/// <summary>
		/// 選択したウィンドウを開くコルーチン
		/// </summary>
		/// <returns>The window coroutine.</returns>
		static IEnumerator OpenWindowCoroutine(CampType _type){
			//まだ生成していない場合
			if(!menuWindowDic.ContainsKey(_type)){
				// Builds the window if it is missing. Since only Story can be built this way,
				// other unregistered types fail the next check and only log a warning.
				yield return GameManager.StartIE(InitializeCoroutine(_type));
			}

			//ちゃんと生成できていたら開く
			if(menuWindowDic.ContainsKey(_type)){
				//既に開いている場合は、閉じてから開く
				if(_currentCampType != CampType.Not){

					//キャラクター表示を外す
					if(ResidentWindow != null && _currentCampType != CampType.Not){
						// Hides resident window parts according to the window being opened.
						// Characters go out for Organize, Accessories, Materia, Weapon, Config,
						// Story and Save; the cooking bar also goes out for the last five, and the
						// message bar for Story and Save. These StartIE calls are not yielded, so
						// they run alongside the steps below.
						switch(_type){
						case CampType.Organize : 
						case CampType.Accessories:
							{
								GameManager.StartIE(ResidentWindow.OUTCharacter());
							}break;
						case CampType.Materia : 
						case CampType.Weapon : 
						case CampType.Config : 
							{
								GameManager.StartIE(ResidentWindow.OUTCharacter());
								GameManager.StartIE(ResidentWindow.OUTCookingBar ());
							}break;
						case CampType.Story:
							{
								GameManager.StartIE(ResidentWindow.OUTCharacter());
								GameManager.StartIE(ResidentWindow.OUTMessageBar ());
								GameManager.StartIE(ResidentWindow.OUTCookingBar ());
							}break;
						case CampType.Save:
							{
								GameManager.StartIE(ResidentWindow.OUTCharacter());
								GameManager.StartIE(ResidentWindow.OUTMessageBar());
								GameManager.StartIE(ResidentWindow.OUTCookingBar ());
							}break;
						default:
							break;
						}
						//キャラだけ残しておく
					}
					// The covered window closes now, then after 0.3 s its CloseBehindCroutine runs
					// and its type is pushed onto openMenuList. For example, Menu then Item leaves
					// history [Menu] with Item current, so closing Item returns to Menu.
					CloseWindow(_currentCampType);

					//ちょい待ち
					yield return new WaitForSeconds(0.3f);

					//背面のウィンドウを非表示
					yield return GameManager.StartIE(menuWindowDic[_currentCampType].CloseBehindCroutine());


					//戻る用に履歴を残しておく
					openMenuList.Add(_currentCampType);
				}
				//それまでキャンプメニュー表示無しだったら表示させる。
				else{
					//前回履歴消去
					_pastCampType = CampType.Not;

					//開閉フラグをON
					isOpen = true;

					//ブラーフラグをON
					isBlur = true;

					//ポーズ処理
					Pause(true);

					//ブラーさせる
					yield return GameManager.StartIE(Update_Blur());

					//キャラを表示
					if (ResidentWindow != null) {
						// First open only: the pause and the full blur ramp have already
						// completed. The resident window opens in organize mode for Organize, and
						// without its in/out animation for Config.
						ResidentWindow.IsOrganize = (_type == CampType.Organize);
						ResidentWindow.IsINOUT = (_type == CampType.Config) ? false : true;	//コンフィグだけINしないように変更
						ResidentWindow.Open();
					}

				}
				//過去の履歴に記述（長くなるので変数代入にしておく）
				_pastCampType = _currentCampType;
				//現在のキャンプタイプを変更
				_currentCampType = _type;

				//開くウィンドウで処理を替えたくなった時やキャラクター数を検索して残すとき用の前処理
				if(ResidentWindow != null && _currentCampType != CampType.Not){
					// By now _pastCampType holds the covered type, or Not on a first open, because
					// it was reset above. Organize loads party and out members and brings
					// characters in. Config moves characters and the cooking bar out, even on a
					// first open.
					switch(_currentCampType){
					case CampType.Organize : 
						{
							ResidentWindow.SetupPartyMember(false);
							ResidentWindow.SetupOutMember();
							GameManager.StartIE(ResidentWindow.INCharacter());
						}break;
						//いらないだろうと仮定 CampType.Materia
					case CampType.Config:
						//Config以外はキャラを出すことにしました
						GameManager.StartIE(ResidentWindow.OUTCharacter());//退避
						GameManager.StartIE(ResidentWindow.OUTCookingBar ());
						break;
					case CampType.Not : 
						break;
					}
				}

				//開くウィンドウの表示コルーチンに移行する
				yield return GameManager.StartIE(menuWindowDic[_currentCampType].OpenFrontCroutine());

				//開く（有効化）
				menuWindowDic[_currentCampType].Open();

				//ちょい待ち
				yield return new WaitForSeconds(0.3f);	//ちょっと長い？
			}
			//生成できなかった場合Debugを残す
			else{
				Debug.LogWarning("CampType 【 " + _type +  " 】is not.");
			}

			// Also reached when the window could not be built, so input is re-enabled either way.
			IsUpdate = true;
			isFade = false;
		}

		/// <summary>
		/// 指定したウィンドウを閉じる（内部呼出し）
		/// </summary>
		static void CloseWindow(CampType _type){
			//持っていれば閉じる
			if(menuWindowDic.ContainsKey(_type)){
				//非表示
				menuWindowDic[_type].Close();	//switch文を含んでいる
			}
		}

		/// <summary>
		/// 各ウィンドウから戻るなどの時に呼ぶ
		/// </summary>
		static void CloseWindow(){

			//update阻害
			IsUpdate = false;

			// Same flag pair as OpenWindow. CloseWindowCoroutine clears them again, even when
			// nothing is open.
			isFade = true;

			//かぶらないコルーチン(恐らく直前に開いていたウィンドウの再表示コルーチンが離れない可能性）
			UiCampManager _inst = UiCampManager.Instance;
			_inst.StartCoroutine (CloseWindowCoroutine ());
		}

		/// <summary>
		/// フェード用のコルーチン
		/// </summary>
		/// <returns>The coroutine.</returns>
		static IEnumerator CloseWindowCoroutine(){
			//閉じるものが無い場合
			if(_currentCampType == CampType.Not){
				IsUpdate = true;
				isFade = false;
				yield break;	//	開いているものが無いなら回せない。無ければ取得しない
			}

			// Close SE 4 plays only when there is a window to close.
			PlayCampSE (4);

			//閉じるウィンドウを取得できていたら
			if(menuWindowDic.ContainsKey(_currentCampType)){
				//閉じる直前のコルーチン（背中を下げる）
				yield return GameManager.StartIE(menuWindowDic[_currentCampType].CloseBehindCroutine());

				//前回の履歴を更新
				_pastCampType = _currentCampType;

				//閉じるウィンドウの切り替え検索と消去
				CampType _tempType = RemoveMenuType();

				//閉じるウィンドウが無かった(全て閉じて終了)
				if(_tempType == CampType.Not){
					//非表示指定
					if (ResidentWindow != null) {
						// The stack is empty, so this is the last window. The resident window
						// closes with its in/out animation, and isOpen false makes the later
						// Update_Blur call ramp the blur down rather than up.
						ResidentWindow.IsINOUT = true;
						ResidentWindow.Close();
					}

					//開閉フラグをOFF
					isOpen = false;

					//ブラーフラグをON
					isBlur = true;
				}//閉じるウィンドウがあった場合
				else{
					//常設ウィンドウを切り替え
					if(ResidentWindow != null){
						// Leaving Organize for a parent window moves the characters out. They come
						// back in through the restore switch below.
						switch(_currentCampType){
						case CampType.Organize:
							{
								GameManager.StartIE(ResidentWindow.OUTCharacter());
							}
							break;
						}
					}
				}


				//現在のウィンドウを消す処理
				menuWindowDic[_currentCampType].Close();

				//ちょい待ち
				yield return new WaitForSeconds(0.3f);	//ちょっと長い？

				//フィールドメンバー変更アニメーション処理中
				while(FieldPartyManager.isMemberChanging){
					// Polls once per frame while a field member change animation runs, so the next
					// window doesn't appear mid-change.
					yield return 0;
				}

				//残すキャンプタイプを代入
				_currentCampType  = _tempType;

				//キャンプタイプが残っている場合
				if (CurrentCampType != CampType.Not) {
					//常設ウィンドウの前処理
					if (ResidentWindow != null) {
						// Restores resident window parts by the type just closed, mirroring what
						// OpenWindowCoroutine hid when that type opened. Save is the only case
						// that brings characters back without SetupAllMember.
						switch (_pastCampType) {
						case CampType.Organize:
						case CampType.Accessories: //Accessoriesからの復帰も整列するように変更。
							{
								ResidentWindow.SetupAllMember();
								GameManager.StartIE(ResidentWindow.INCharacter());
							}
							break;
						case CampType.Materia:
						case CampType.Weapon:
						case CampType.Config:
							{
								ResidentWindow.SetupAllMember();
								GameManager.StartIE (ResidentWindow.INCharacter ());
								GameManager.StartIE(ResidentWindow.INCookingBar ());
							}
							break;
						case CampType.Story:
							{
								ResidentWindow.SetupAllMember();
								GameManager.StartIE(ResidentWindow.INCharacter());
								GameManager.StartIE(ResidentWindow.INMessageBar ());
								GameManager.StartIE(ResidentWindow.INCookingBar ());
							}
							break;
						case CampType.Save:
							{
								GameManager.StartIE(ResidentWindow.INCharacter());
								GameManager.StartIE(ResidentWindow.INMessageBar());
								GameManager.StartIE(ResidentWindow.INCookingBar ());
							}
							break;
						default :
							break;
						}
						//キャラだけ残しておく
					}


					//次回のキャンプタイプの更新を行う
					if(menuWindowDic.ContainsKey(_currentCampType) && !_isUseingStayingItem){
						// While a staying item is in use, the parent window is not reopened.
						// ResetParameter runs only when returning to the root Menu.
						if(_currentCampType == CampType.Menu)	//メインメニューの時だけ更新するように設定
						{
							ResidentWindow.ResetParameter();
						}
						yield return GameManager.StartIE(menuWindowDic[_currentCampType].OpenFrontCroutine());

						//開く（有効化）
						menuWindowDic[_currentCampType].Open();

						//ちょい待ち
						yield return new WaitForSeconds(0.3f);	//ちょっと長い？
					}
				}
				//切り替えキャンプタイプが無いなら制御を終了する
				else{
					//ちょい待ち
					yield return new WaitForSeconds(0.3f);

					//ブラーさせる
					System.GC.Collect();
					// Garbage collection and unused-asset unloading finish before the blur ramps
					// down, and DeleteCampUI runs only after the ramp.
					yield return Resources.UnloadUnusedAssets();
					yield return GameManager.StartIE(Update_Blur());


					DeleteCampUI();

					//開いているキャンプが無くなった時にFlagをFalseとする
					if(!_isUseingStayingItem){
						// With a staying item in use, the showing flag and the pause are left for
						// UseStayingItemCoroutine to clear after its fade.
						_isShowing = false;

						//ポーズ処理を戻す
						Pause(false);
					}
					// Clearing the history means the next OpenCampMenu starts from an empty stack.
					openMenuList.Clear ();

				}
			}


			// When the type now current is Save, both flags stay as CloseWindow set them: IsUpdate
			// false and isFade true.
			if(CurrentCampType != CampType.Save)
			{
				IsUpdate = true;
				isFade = false;
			}
		}

		/// <summary>
		/// 開いたメニューから削除する
		/// </summary>
		static CampType RemoveMenuType(){
			// Pops the most recently pushed type. An empty list yields Not, which the caller
			// treats as "close everything". For example, [Menu, Item] returns Item and leaves
			// [Menu].
			var _value = CampType.Not;

			var _index = openMenuList.Count - 1;

			//指定したものが無い場合
			if (_index <= -1) {
				return _value;
			}

			//指定し捨てたメニュータイプを渡す
			_value = openMenuList [_index];
			openMenuList.RemoveAt(_index);
			return _value;
		}

		/// <summary>
		/// 全てのウィンドウをロックする
		/// </summary>
		public static void SetCampAllLock(bool isLock){
			IsLock = false;
			foreach(CampType _type in menuWindowDic.Keys){
				SetCampLock(_type , isLock);
			}

			// The global flag is cleared before the loop and set after it, because SetCampLock
			// returns early while IsLock is true; so locking and unlocking all both reach every
			// window.
			IsLock = isLock;
		}

		/// <summary>
		/// 指定したウィンドウをロックする
		/// </summary>
		/// <param name="type">Type.</param>
		/// <param name="isLock">If set to <c>true</c> is lock.</param>
		public static void SetCampLock(CampType type , bool isLock){
			// While the global lock is set, per-window changes are ignored. SetCampAllLock relies
			// on this ordering.
			if (IsLock) {
				return;
			}

			if(!menuWindowDic.ContainsKey(type)){
				return;
			}

			// Locking sets IsMainOperation to false. Types with no registered window are ignored.
			menuWindowDic[type].IsMainOperation = !isLock;
		}

		/// <summary>
		/// 最上部選択描写にする
		/// </summary>
		public static void SelectCharacterAll(){
			// Does nothing unless the resident window exists and is showing. Otherwise it locks
			// the current window's operation before switching the resident window to select-all
			// mode.
			if (campResidentWindow == null || !campResidentWindow.isShowing) {
				return;
			}
			SetCampLock (_currentCampType, true);

			campResidentWindow.SelectCharacterAll ();
		}

		/// <summary>
		/// 複数選択描写にする
		/// </summary>
		/// <param name="charaIds">Chara identifiers.</param>
		public static void SelectCharacterMulti(params int[] charaIds){
			// Same guard and lock as SelectCharacterAll; the ids go to the resident window
			// unchanged.
			if (campResidentWindow == null || !campResidentWindow.isShowing) {
				return;
			}
			SetCampLock (_currentCampType, true);

			campResidentWindow.SelectCharacterMulti (charaIds);
		}

		/// <summary>
		/// 単一選択描写にする
		/// </summary>
		/// <param name="index">Index.</param>
		public static void SelectCharacterOne(int index = 9999){
			if (campResidentWindow == null || !campResidentWindow.isShowing) {
				return;
			}
			SetCampLock (_currentCampType, true);

			campResidentWindow.SelectCharacterOne (index);
		}

		/// <summary>
		/// 未選択描写にする
		/// </summary>
		public static void NotSelectCharacter(){
			// Reverses the Select methods: the current window is unlocked before the selection
			// display is cleared.
			if (campResidentWindow == null || !campResidentWindow.isShowing) {
				return;
			}
			SetCampLock (_currentCampType, false);

			campResidentWindow.NotSelectCharacter ();
		}

		/// <summary>
		/// 指定した描写指定のチェック
		/// </summary>
		/// <returns><c>true</c>, if select type was chacked, <c>false</c> otherwise.</returns>
		/// <param name="_type">Type.</param>
		public static bool ChackSelectType(UiCampResidentWindow.SelectType _type){
			// Reads the resident window's current select type, so the resident window must be
			// registered.
			return campResidentWindow.GetSelectType == _type ? true : false;
		}

		/// <summary>
		/// 口上テキスト設定
		/// </summary>
		public static void SetMessageBar(string str , CampType _type = CampType.Not){
			if (campResidentWindow == null)
			{
				return;
			}

			// Not stands for the current type, so callers cannot target Not through this method.
			if (_type == CampType.Not) {
				_type = CurrentCampType;
			}

			campResidentWindow.SetMessageBar (str, _type);
		}

		/// <summary>
		/// 調理値を更新する(アイテム使用時に呼ぶため、パブリック)
		/// </summary>
		public static void UpdateCooking(){
			// Called by OpenWindow on every open as well as after item use, and it requires the
			// resident window.
			ResidentWindow.UpdateCooking ();
		}

		/// <summary>
		/// スキルからダメージデータを取得
		/// </summary>
		/// <param name="_userParameter">ユーザパラメータ.</param>
		/// <param name="_targetParameter">ターゲットパラメータ.</param>
		/// <param name="_skillId">スキルID.</param>
		/// <param name="_damage">ダメージデータ.</param>
		public static void GetHealDamage(
			CharacterParameter   _userParameter, 
			CharacterParameter   _targetParameter, 
			int                  _skillId, 
			out Damage _damage)
		{
			// Starts from a new Damage, so an unknown skill, or one with no collision parameters,
			// yields a default result.
			_damage = new Damage();

			// スキルデータより当たり判定情報を取得
			var rc = ParameterManager.GetSkillData(_skillId, out SkillData skillData);
			if (!rc) {
				// なにもしない
				return;
			}

			var cols = skillData.GetCollisionDataList();
			for (int colIndex = 0; colIndex < cols.Count; colIndex++) {
				for (int type = 0; type < cols[colIndex].manageParamList.Count; ++type) {
					var manageParam = cols[colIndex].manageParamList[type];
					// Each parameter overwrites _damage. The first one judged as a heal returns at
					// once; otherwise the last computed value remains. For example, parameters
					// [non-heal, HEAL_HP] return the HEAL_HP damage.
					BattleCommon.GetHealDamage(
						_userParameter, 
						_targetParameter, 
						ref manageParam, 
						null, 
						out _damage,
						true,
						ACTION_TYPE.NONE,
						false,
						false,
						false,
						false,
						false);
					if (_damage.judge == Damage.JUDGE.HEAL_ALL
					   || _damage.judge == Damage.JUDGE.HEAL_HP
					   || _damage.judge == Damage.JUDGE.HEAL_MP
					   ) {
						return;
					}
				}
			}
		}

		/// <summary>
		/// 全治療デバフ対象のスキルかどうか
		/// </summary>
		/// <param name="skillId">スキルID</param>
		/// <returns>全治療デバフ対象のスキルであるか</returns>
		public static bool IsAllHealDebuffSkill(int skillId)
		{
			// スキルデータより当たり判定情報を取得
			var rc = ParameterManager.GetSkillData(skillId, out SkillData skillData);
			if (!rc) {
				return false;
			}

			var cols = skillData.GetCollisionDataList();
			for (int colIndex = 0; colIndex < cols.Count; colIndex++) {
				for (int type = 0; type < cols[colIndex].manageParamList.Count; ++type) {
					CollisionManageParameter manageParam = cols[colIndex].manageParamList[type];
					// Debuff-heal collisions are skipped. A true result needs DEBUFF_CLEAR in any
					// of the three buff slots of some other parameter.
					if (BattleCommon.IsDebuffHealCollision(manageParam.valueType)) {
						continue;
					}
					if (manageParam.buffType1 == (int)BUFF_TYPE.DEBUFF_CLEAR
						|| manageParam.buffType2 == (int)BUFF_TYPE.DEBUFF_CLEAR
						|| manageParam.buffType3 == (int)BUFF_TYPE.DEBUFF_CLEAR) {
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// 指定した治療デバフ対象のスキルでのデバフタイプリストを返す
		/// </summary>
		/// <param name="skillId">スキルID</param>
		/// <returns>デバフタイプリスト、対象外の場合はnull</returns>
		public static List<DEBUFF_TYPE> GetHealDebuffList(int skillId)
		{
			List<DEBUFF_TYPE> debuffList = new List<DEBUFF_TYPE>();

			// スキルデータより当たり判定情報を取得
			var rc = ParameterManager.GetSkillData(skillId, out SkillData skillData);
			if (!rc) {
				return null;
			}

			var cols = skillData.GetCollisionDataList();
			for (int colIndex = 0; colIndex < cols.Count; colIndex++) {
				for (int type = 0; type < cols[colIndex].manageParamList.Count; ++type) {
					CollisionManageParameter manageParam = cols[colIndex].manageParamList[type];
					if (BattleCommon.IsDebuffHealCollision(manageParam.valueType)) {
						// All three debuff slots are added for each debuff-heal parameter, NONE
						// included, so callers must skip NONE entries.
						debuffList.Add((DEBUFF_TYPE)manageParam.debuffType1);
						debuffList.Add((DEBUFF_TYPE)manageParam.debuffType2);
						debuffList.Add((DEBUFF_TYPE)manageParam.debuffType3);
					}
				}
			}
			// null both for an unknown skill and for a skill with no debuff-heal parameter.
			return debuffList.Count > 0 ? debuffList : null;
		}

		/// <summary>
		/// キャラクター全員を指定したスキルで回復
		/// </summary>
        public static void HealCharacterParameter(int[] _charaIds, CharacterParameter _useChara, int _skillId)
        {
			var debuffList = GetHealDebuffList(_skillId);
			// Debuff removal applies only to _charaIds. A clear-all skill takes precedence over
			// the per-type list, so the list is used only when that check fails.
			if (debuffList != null || IsAllHealDebuffSkill(_skillId)) {
				for (int index = 0; index < _charaIds.Length; index++) {
					CharacterParameter targetChara = ParameterManager.GetCharacterParameter(_charaIds[index]);
					if (targetChara == null) {
						continue;
					}
					if (IsAllHealDebuffSkill(_skillId)) {
						targetChara.AllRemoveDebuff(false);
					} else {
						for (int i = 0; i < debuffList.Count; i++) {
							if (debuffList[i] == DEBUFF_TYPE.NONE) {
								continue;
							}
							targetChara.RemoveDebuff(debuffList[i]);						
						}
					}
				}
			}

			//スキルでの使用なのですべて使わない
			switch(ResidentWindow.GetSelectType){
			// Heal targets depend on the resident window's select type. All heals every entry in
			// ParameterManager.CharacterParameter and ignores _charaIds; One and Multi heal only
			// _charaIds; any other type heals nobody.
			case UiCampResidentWindow.SelectType.All:
				for (int index = 0; index < ParameterManager.CharacterParameter.Count; index++) {
					CharacterParameter _targetChara = ParameterManager.CharacterParameter [index];
					if (_targetChara == null) {
						continue;
					}
					//ダメージ取得
					Damage _damage;
					GetHealDamage (_useChara, _targetChara, _skillId, out _damage);

					// Only heal judges change HP or MP; every other judge applies nothing.
					switch (_damage.judge) {
					case Damage.JUDGE.HEAL_HP:
						_targetChara.HpRecovery (_damage.valueHp);
						break;
					case Damage.JUDGE.HEAL_MP:
						_targetChara.MpRecovery (_damage.valueMp);
						break;
					case Damage.JUDGE.HEAL_ALL:
						// HpもMpも投げかけるスキルはないので、一応実装だけ残しておく
						_targetChara.HpRecovery(_damage.valueHp);
						_targetChara.MpRecovery(_damage.valueMp);
						break;
					default:
						break;
					}
				}
				break;
			case UiCampResidentWindow.SelectType.One:
			case UiCampResidentWindow.SelectType.Multi:
				for (int index = 0; index < _charaIds.Length; index++) {
					CharacterParameter _targetChara = ParameterManager.GetCharacterParameter (_charaIds [index]);
					if (_targetChara == null) {
						continue;
					}
					//ダメージ取得
					Damage _damage;
					GetHealDamage (_useChara, _targetChara, _skillId, out _damage);

					switch (_damage.judge) {
					case Damage.JUDGE.HEAL_HP:
						_targetChara.HpRecovery (_damage.valueHp);
						break;
					case Damage.JUDGE.HEAL_MP:
						_targetChara.MpRecovery (_damage.valueMp);
						break;
					case Damage.JUDGE.HEAL_ALL:
						// HpもMpも投げかけるスキルはないので、一応実装だけ残しておく
						_targetChara.HpRecovery (_damage.valueHp);
						_targetChara.MpRecovery (_damage.valueMp);
						break;
					default:
						break;
					}
				}
				break;
			}
        }

		/// <summary>
		/// キャラクター並びを全メンバー分対応する
		/// </summary>
		/// <param name="characters">キャラクターのリスト</param>
		public static void AlignmentAllMember(ref UiCampCharaChoices[] characters)
		{
			//キャラクタがいなければ停止
			if(characters.Length <= 0){
				return;
			}

			//取得用変数
			int _fieldCount = ParameterManager.FieldMember.Length;
			// Slots are written at characters[_id] with no length check, so the array must hold at
			// least as many entries as there are field members plus party members not in the
			// field.
			int _partyCount = ParameterManager.PartyMember.Length;

			//ID用depth
			int _id = 0;

			//Fieldキャラ調査
			for (int _fieldIndex = 0; _fieldIndex < _fieldCount; _fieldIndex++)
			{
				//値の取得
				var _targetChara = ParameterManager.GetCharacterParameter(ParameterManager.FieldMember[_fieldIndex]);

				//代入
				characters[_id].SetParameter(_targetChara);

                // A null character still gets SetParameter(null) in this slot, but _id is not
                // advanced, so the next member overwrites the slot.
                if(_targetChara == null) {
                    continue;
                }

				//表示アニメーションの調整
				if (_id == 0)
				{
					// The first filled slot is marked highest and the others neither; the last
					// filled slot is fixed up after both loops.
					characters[_id].IsHighest = true;
					characters[_id].IsLowest = false;
				}
				else
				{
					characters[_id].IsHighest = false;
					characters[_id].IsLowest = false;
				}

				_id++;
			}

			//Party
			for (int _partyIndex = 0; _partyIndex < _partyCount; _partyIndex++)
			{
				//PartyキャラがFieldに含まれていた場合は飛ばす。
				bool _isFinded = false;
				for (int _fieldIndex = 0; _fieldIndex < _fieldCount; _fieldIndex++)
				{
					// Party members already in FieldMember are skipped so nobody appears twice.
					// For example, field [A,B] and party [B,C] fill slots A, B, C, with A highest
					// and C lowest.
					if (ParameterManager.PartyMember[_partyIndex] == ParameterManager.FieldMember[_fieldIndex])
					{
						_isFinded = true;
						break;
					}
				}

				//見つかっていた場合は飛ばす
				if (_isFinded)
				{
					continue;
				}

				//代入
				var _targetChara = ParameterManager.GetCharacterParameter(ParameterManager.PartyMember[_partyIndex]);

				//キャラを設定
				characters[_id].SetParameter(_targetChara);

                //charaがnullだったらアニメーションの調整を行わない
                if(_targetChara == null) {
                    continue;
                }

                //表示アニメーションの調整 
                if (_id == 0)
				{
					characters[_id].IsHighest = true;
					characters[_id].IsLowest = false;
				}
				else
				{
					characters[_id].IsHighest = false;
					characters[_id].IsLowest = false;
				}

				_id++;
			}

			//最後のオブジェクトを格納わからない場合は強制的にセットを止める
			if (_id - 1 >= 0 && _id - 1 < characters.Length) {
                // The last filled slot becomes lowest, which also clears IsHighest when only one
                // slot is filled. With no slot filled, _id is 0 and this step is skipped.
                characters[_id - 1].IsHighest = false;
                characters[_id - 1].IsLowest = true;
			}

			//アクティブでなくなったもの以降のキャラは初期化して無効化
			for (int _index = _id; _index < characters.Length; _index++)
			{
				// Slots beyond the filled ones are emptied, deactivated and cleared of both flags.
				characters[_index].SetParameter(null);
				characters[_index].SetActive(false);
				characters[_index].IsHighest = false;
				characters[_index].IsLowest = false;
			}
		}

		/// <summary>
		/// キャラクター並びをフィールドメンバー分対応する
		/// </summary>
		/// <param name="characters">キャラクターのリスト</param>
		public static void AlignmentFieldMember(ref UiCampCharaChoices[] characters)
		{
			//キャラクタがいなければ停止
			if(characters.Length <= 0){
				return;
			}

			//取得用変数
			int _fieldCount = ParameterManager.FieldMember.Length;

			//ID用depth
			int _id = 0;

			//Fieldキャラ調査
			for (int _fieldIndex = 0; _fieldIndex < _fieldCount; _fieldIndex++)
			{
				//値の取得
				var _targetChara = ParameterManager.GetCharacterParameter(ParameterManager.FieldMember[_fieldIndex]);

				//代入
				characters[_id].SetParameter(_targetChara);

                // Same filling rules as AlignmentAllMember, limited to FieldMember.
                if(_targetChara == null) {
                    continue;
                }

				//表示アニメーションの調整
				if (_id == 0)
				{
					characters[_id].IsHighest = true;
					characters[_id].IsLowest = false;
				}
				else
				{
					characters[_id].IsHighest = false;
					characters[_id].IsLowest = false;
				}

				_id++;
			}

			//最後のオブジェクトを格納わからない場合は強制的にセットを止める
			if (_id - 1 >= 0 && _id - 1 < characters.Length) {
                characters[_id - 1].IsHighest = false;
                characters[_id - 1].IsLowest = true;
			}

			//アクティブでなくなったもの以降のキャラは初期化して無効化
			for (int _index = _id; _index < characters.Length; _index++)
			{
				characters[_index].SetParameter(null);
				characters[_index].SetActive(false);
				characters[_index].IsHighest = false;
				characters[_index].IsLowest = false;
			}
		}

		/// <summary>
		/// キャラクター並びをパーティーメンバー分対応する
		/// </summary>
		/// <param name="characters">キャラクターのリスト</param>
		public static void AlignmentPartyMember(ref UiCampCharaChoices[] characters)
		{
			//キャラクタがいなければ停止
			if(characters.Length <= 0){
				return;
			}

			//取得用変数
			int _fieldCount = ParameterManager.FieldMember.Length;
			int _partyCount = ParameterManager.PartyMember.Length;

			//ID用depth
			int _id = 0;

			//Party
			for (int _partyIndex = 0; _partyIndex < _partyCount; _partyIndex++)
			{
				//PartyキャラがFieldに含まれていた場合は飛ばす。
				bool _isFinded = false;
				// Party members who are also in the field are still excluded, so only members
				// outside the field party are listed.
				for (int _fieldIndex = 0; _fieldIndex < _fieldCount; _fieldIndex++)
				{
					if (ParameterManager.PartyMember[_partyIndex] == ParameterManager.FieldMember[_fieldIndex])
					{
						_isFinded = true;
						break;
					}
				}

				//見つかっていた場合は飛ばす
				if (_isFinded)
				{
					continue;
				}

				//代入
				var _targetChara = ParameterManager.GetCharacterParameter(ParameterManager.PartyMember[_partyIndex]);

				//キャラを設定
				characters[_id].SetParameter(_targetChara);

                //charaがnullだったらアニメーションの調整を行わない
                if(_targetChara == null) {
                    continue;
                }

                //表示アニメーションの調整 
                if (_id == 0)
				{
					characters[_id].IsHighest = true;
					characters[_id].IsLowest = false;
				}
				else
				{
					characters[_id].IsHighest = false;
					characters[_id].IsLowest = false;
				}

				_id++;
			}

			//最後のオブジェクトを格納わからない場合は強制的にセットを止める
			if (_id - 1 >= 0 && _id - 1 < characters.Length) {
                characters[_id - 1].IsHighest = false;
                characters[_id - 1].IsLowest = true;
			}

			//アクティブでなくなったもの以降のキャラは初期化して無効化
			for (int _index = _id; _index < characters.Length; _index++)
			{
				characters[_index].SetParameter(null);
				characters[_index].SetActive(false);
				characters[_index].IsHighest = false;
				characters[_index].IsLowest = false;
			}
		}

		//ポーズ処理
		static void Pause(bool isPause){
			//モデルの更新を停止・再開
			RenderSystem.Update3dRenderFlag = !isPause;

			// Pausing stops the 3D render update and pauses animators, rigid bodies and the menu
			// flag through Pauser. Resuming turns rendering back on and calls Pauser.Resume.
			if (isPause) {
				Pauser.Pause(
					PAUSE_FLAG.ANIMATOR,
					PAUSE_FLAG.RIGID_BODY,
					PAUSE_FLAG.MENU);
            } else {
				Pauser.Resume();
			}
		}

		/// <summary>
		/// キャンプ時のSEを再生する
		/// </summary>
		/// <param name="SeId">SE ID</param>
		public static void PlayCampSE(int SeId){
			// IsCampSe false mutes every camp SE, including the open and close sounds.
			if (!IsCampSe) {
				return;
			}
			SoundManager.PlaySE (SeId, AudioPlayerCri.seCategory.seCategoryMain);
		}

		/// <summary>
		/// True only during UseStayingItemCoroutine. While it is set, CloseWindowCoroutine neither
		/// reopens a parent window nor clears the pause and showing state.
		/// </summary>
		static bool _isUseingStayingItem = false;

		/// <summary>
		/// ステイングアイテム使用中
		/// </summary>
		public static bool IsUseingStayingItem{
			get { return _isUseingStayingItem; }
		}

		/// <summary>
		/// ステイングアイテムの使用
		/// </summary>
		public static void UseStayingItem(){
			//コルーチンに飛ばす
			var _inst = UiCampManager.Instance; 
			// Starts on the singleton, so Instance must exist.
			_inst.StartCoroutine(UseStayingItemCoroutine());
		}

		/// <summary>
		/// ステイング使用のコルーチン
		/// </summary>
        private static IEnumerator UseStayingItemCoroutine()
        {
            //インスタンスの取得
            var _inst = UiCampManager.Instance;

            //使用中に変更
            _isUseingStayingItem = true;

            //キャンプ阻害
            IsUpdate = false;

            //今あるものを全部消す
            CloseWindow();
            // Each call starts its own CloseWindowCoroutine at once. Neither is awaited, so the
            // fade-out below begins while they run.
            CloseWindow();

            //濃い目のフェードアウト
            yield return _inst.StartCoroutine(GuiManager.FadeOutCoroutine(FADE_OUT_TIME));

            // Plays after the fade-out completes. The blackout then lasts FADE_WAIT_TIME seconds
            // before the previous BGM resumes.
            SoundManager.PlayBGM("bgm_ME004", false, 0, true, 0.5f, true, 0.5f, false, true);     //緊急時のボックスが開く音（仮）

            //ブラックアウト時間分待つ（面倒なので仮
            yield return new WaitForSeconds(FADE_WAIT_TIME);        //短い

            SoundManager.PlayOldBGM(true, 0, true, 0.5f, true, 0.5f);       //元のBGM再開
            // The fade-in is not awaited, so the state below is cleared as it starts.
            _inst.StartCoroutine(GuiManager.FadeInCoroutine(FADE_IN_TIME));

            _isShowing = false;
            // Unpausing and hiding happen here because CloseWindowCoroutine skipped them while the
            // staying flag was set.
            Pause(false);       //ポーズ効かせてなかったからこっちもアリ

            _isUseingStayingItem = false;
        }

    }
}
