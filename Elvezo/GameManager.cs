/*
 * Owns the game-wide state and startup sequence for a persistent singleton. Awake keeps only the
 * singleton instance and marks it to survive scene loads; Start, unless a title flow is set,
 * chains system initialization, waits for parameter loading, then starts a debug new game.
 * InitializeSystem brings the managers up in a fixed order and sets isSystemInitialized last.
 * NewGame and LoadGame reset per-game managers through InitliazeGame and both finish in StartGame,
 * which picks a floor and changes scene. Battles go through ChangeGameState and ReturnGameState,
 * which keep a one-level record of the previous state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Steam;

namespace Elvezo
{
	/// <summary>
	/// ゲームのステートを管理するマネージャー
	/// </summary>
	public class GameManager : SingletonMonoBehaviour<GameManager>
	{
		/// <summary>
		/// Scene id used by StartGame when not loading a save; NewGame sets it to the opening scene
		/// and StartGame clears it after use.
		/// </summary>
		public string nextScene;
		/// <summary>ゲームのシステムがきちんと読み込まれたかどうか</summary>
		private bool isSystemInitialized;
		/// <summary>今の状態</summary>
		private GAME_STATE nowGameState;
		/// <summary>
		/// When true, Start skips the automatic initialization and debug new game.
		/// </summary>
		static public bool isTitleStart = false;
		public static LANGUAGE Language
		{
			get{ return config.language; }
			set{ config.language = value; }
		}

		public enum GameDisplaySize
		{
			DisplaySize_1080p,
			DisplaySize_720p,
			DisplaySize_540p,
			DisplaySize_1440p,
			DisplaySize_2160p,
		}

		/// <summary>
		/// One static Config shared by every instance; the static properties below read and write
		/// it.
		/// </summary>
		static Config config = new Config();

		public class Config
		{
			public LANGUAGE language;
			public GameDisplaySize displaySize = GameDisplaySize.DisplaySize_720p;
			public bool isReverseDecisionButton;
			public bool isFullScreen = false;
            public bool isKeyboardGuide = false;
            /// <summary>
            /// Fixed-size pad flag array of 29 entries.
            /// </summary>
            public bool[] pad = new bool[29];
		}
		public static GameDisplaySize DisplaySize
		{
			get { return config.displaySize; }
			set { config.displaySize = value; }
		}
		public static bool IsFullScreen
		{
			get { return config.isFullScreen; }
			set { config.isFullScreen = value; }
		}
		public static bool IsReverseDecisionButton
		{
			get { return config.isReverseDecisionButton; }
			set { config.isReverseDecisionButton = value; }
		}
        public static bool IsKeyboardGuide
        {
            get { return config.isKeyboardGuide; }
            set { config.isKeyboardGuide = value; }
        }
        public static bool IsSystemInitialized
		{
			// Reads the singleton, so this needs an instance to exist.
			get{ return SingletonMonoBehaviour<GameManager>.Instance.isSystemInitialized; }
		}

		/// <summary>今の状態</summary>
		static public GAME_STATE NowGameState
		{
			get{ return SingletonMonoBehaviour<GameManager>.Instance.nowGameState; }
		}

		/// <summary>フィールドで発生したイベント用データ</summary>
		public static FieldEvent FieldEvent
		{
			get{ return SingletonMonoBehaviour<GameManager>.Instance.fieldEvent; }
		}

		public static long gamePlayTime
		{
			get { return SaveDataManager.GetPlayTime(); }
			// Play time in whole seconds is kept in SaveDataManager rather than in this class.
			private set { SaveDataManager.SetPlayTime(value); }
		}

		/// 直前の状態
		private GAME_STATE beforeGameState;

		/// プレイヤーのセーブを許可するかどうか
		private bool enableSave;

		/// ゲームポーズの状態
		private bool isPauseGame;

		/// <summary>イベントデータ</summary>
		private FieldEvent fieldEvent;

		// ウィンドウ切り替え検出用
		private int screenWidth = -1;
		/// <summary>
		/// Starting at -1 makes the first Update always count as a screen change.
		/// </summary>
		private int screenHeight = -1;
		private bool fullScreen;
		/// <summary>
		/// Fractional seconds not yet added to gamePlayTime.
		/// </summary>
		private float playTimeCount;

		public static bool IsEnableSave
		{
			get{ return SingletonMonoBehaviour<GameManager>.Instance.enableSave; }
			set	{ SingletonMonoBehaviour<GameManager>.Instance.enableSave = value; }
		}


		public static bool IsPauseGame
		{
			// Returns false instead of failing when no instance exists.
			get { return SingletonMonoBehaviour<GameManager>.Instance != null ? SingletonMonoBehaviour<GameManager>.Instance.isPauseGame : false; }
			set { SingletonMonoBehaviour<GameManager>.Instance.isPauseGame = value; }
		}

		public static GameManager self { get { return SingletonMonoBehaviour<GameManager>.Instance; } }

		/// <summary>
		/// Awake
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			// A duplicate instance stops here, so only the singleton sets the state and persists
			// across scenes.
			if (this != SingletonMonoBehaviour<GameManager>.Instance)
			{
				return;
			}
			GameManager.ChangeGameState(GAME_STATE.TITLE);
			
			DontDestroyOnLoad(gameObject);
		}
		
		// Use this for initialization.
		IEnumerator Start()
		{
			if (!isTitleStart)
			{
				// Startup order matters: systems first, then parameter loading, then the new game,
				// which reads parameters.
				yield return StartCoroutine(InitializeSystem());
				
				while (!ParameterManager.Instance.isLoadFinished)
				{
					yield return 0;
				}
                
                // Passing true takes the debug path, skipping party setup and the NEW_GAME event,
                // so the scene comes from nextScene as set on the component.
                yield return StartCoroutine(StartNewGame(true));
			}
		}
		
		// Update is called once per frame
		void Update()
		{
			// The quit shortcut works only after InitializeSystem has finished.
			if(self.isSystemInitialized)
			{
				string start_key = InputManager.GetPadSetting(InputManager.InputKey.InputKey_Start);
				string select_key = InputManager.GetPadSetting(InputManager.InputKey.InputKey_Select);
				// GetButton reports held buttons, so holding Start and Select together reopens the
				// request every frame they stay held.
				if (Input.GetKeyDown(KeyCode.Escape) || (Input.GetButton(start_key) && Input.GetButton(select_key)))
				{
					GuiManager.OpenQuitWindow();
				}
			}

			// ゲーム画面自体のサイズを変えた時に解像度変化を起こす
			if (screenWidth != RenderSystem.ScreenWidth || screenHeight != RenderSystem.ScreenHeight || fullScreen != RenderSystem.ScreenFullScreen)
			{
				screenWidth = RenderSystem.ScreenWidth;
				screenHeight = RenderSystem.ScreenHeight;
				fullScreen = RenderSystem.ScreenFullScreen;
				
				// Whatever the new size, the same fixed values 1280, 720 and 0 are written to
				// these keys.
				PlayerPrefs.SetInt("Screenmanager Resolution Width", 1280);
				PlayerPrefs.SetInt("Screenmanager Resolution Height", 720);
				PlayerPrefs.SetInt("Screenmanager Is Fullscreen mode", 0);
			}
			
			// SE再生
			SEPlayer seplayer = SEPlayer.Instance;
			if (seplayer != null)
			{
				// The sound players have no update of their own here and are driven from this
				// frame loop.
				seplayer.Update();
			}
			
			// BGM再生
			BGMPlayer bgmPlayer = BGMPlayer.Instance;
			if(bgmPlayer != null)
			{
				bgmPlayer.Update();
			}

			long footTime = 0;
			playTimeCount += Time.deltaTime;
			// Adds at most one second per frame; for example frames of 0.6 and 0.6 give 1.2, which
			// adds 1 and leaves 0.2.
			footTime = playTimeCount > 1 ? 1 : 0;
			playTimeCount = footTime > 0 ? (playTimeCount - 1) : playTimeCount;
			gamePlayTime += footTime;
		}

		/// <summary>
		/// ゲームに使用されるマネージャー系の初期化
		/// </summary>
		/// <returns></returns>
		public static IEnumerator InitializeSystem(bool createGui = true)
		{
			// Running again after success does nothing, so the defaults below are applied only
			// once.
			if(self.isSystemInitialized)
				yield break;

			Language = LANGUAGE.EN;
			DisplaySize = GameDisplaySize.DisplaySize_720p;
			IsFullScreen = false;
			IsReverseDecisionButton = true;

			// A Steam failure is only logged; initialization goes on.
			if ( !SteamManager.Initialize() )
			{
				Debug.LogError( "Steam API Initialize Failed" );
			};

			TrophyManager.Initialize();
			BaseObjectManager.Initialize();

			ResourceManager.Initialize();
			// Static resources are loaded before ParameterManager initializes, and sound and
			// caches after save data.
			yield return self.StartCoroutine(ResourceManager.LoadStatic());
			yield return self.StartCoroutine(ParameterManager.Initialize());

			SaveDataManager.Initialize(true);
			SoundManager.Initialize();
			yield return self.StartCoroutine(SoundManager.LoadStatic());
			yield return self.StartCoroutine(GameObjectCacheManager.Initialize());

			// createGui selects between the resident UI and CreateFirst.
			if (createGui)
				yield return self.StartCoroutine(GuiManager.CreateResidentUI());
			else
				yield return self.StartCoroutine(GuiManager.CreateFirst());

			KeyboardManager.Initialize();

			AnimationNameListManager.Initialize();

			// for steam
			while(true)
			{
				// Polls once per frame until TrophyManager reports ready, then sets the flag that
				// Update and IsSystemInitialized depend on.
				if(TrophyManager.IsInitialized())
				{
					break;
				}
				yield return 0;
			}
			self.isSystemInitialized = true;
		}

		/// <summary>
		/// ゲーム開始時に必要な初期化
		/// </summary>
		private void InitliazeGame()
		{
			// Clears encounter and battle flags so a new or loaded game does not inherit them.
			fieldEvent.isEncounter = false;
			fieldEvent.isBattle = false;

			FieldEnemyManager.Initialize();
			FieldNPCManager.Initialize();
			EventManager.Initialize();
			ItemManager.Initialize();
			FieldPartyManager.Initialize();
			BattleManager.Initialize();

			// 武器パラメータを作るParameterの遅延
			ParameterManager.CreateCharacterParameter();
		}

		public static IEnumerator StartNewGame(bool bDebug = false)
		{
			// Passes false here, while InitializeSystem passes true.
			SaveDataManager.Initialize(false);
			
			GameManager gm = SingletonMonoBehaviour<GameManager>.Instance;
			
			yield return gm.StartCoroutine(gm.NewGame(bDebug));
		}
	    /// <summary>
	    /// ゲームをロードしてスタートする
	    /// </summary>
	    /// <param name="no">The no.</param>
	    /// <returns></returns>
	    public static IEnumerator StartLoadGame( int no = 0)
	    {
	        GameManager gm = SingletonMonoBehaviour<GameManager>.Instance;
	        
	        yield return gm.StartCoroutine(gm.LoadGame(no));
	    }

		/// <summary>
		/// ゲームをロードしてスタートする
		/// </summary>
		/// <param name="no">ロードするファイルの番号</param>
		public IEnumerator LoadGame(int no = 0)
		{
			// Managers are reset before loading, so a failed load still leaves them reset.
			InitliazeGame();
			bool issuccess = SaveDataManager.Load(no);
			
			if (!issuccess)
			{
				// On failure the scene is not changed.
				GuiManager.FailedLoad();
				yield break;
			}
			yield return StartCoroutine(StartGame(true));
		}
		/// <summary>
		/// 最初からゲームを開始する
		/// </summary>
		public IEnumerator NewGame(bool bDebug)
		{
			InitliazeGame();
			
			if(!bDebug)
			{
				// Character 1 becomes the starting party and field member.
				Common.AddPartyMember(1); // 仲間に追加
				Common.AddFieldMember(1); // フィールドメンバーに追加
				CharacterParameter charaParam = ParameterManager.GetCharacterParameter(1);
				charaParam.charaStatus.memberState = MemberState.POSSIBLE;
				
				// The NEW_GAME event runs on a temporary EventControl that is removed once its
				// coroutine ends.
				EventControl lua = this.gameObject.AddComponent<EventControl>();
				lua.eventFileName = "NEW_GAME";
				yield return StartIE(lua.DoEventCoroutine());
				
				Destroy(lua);

                nextScene = "ma_0100_01"; // オープニング
			}
			yield return StartCoroutine(StartGame(false));
		}

		/// <summary>
		/// コルーチンとしてゲームをスタートする
		/// </summary>
		/// <returns></returns>
		public static void StartGame()
		{
			// Starts from the saved position and does not wait for the coroutine.
			StartIE(SingletonMonoBehaviour<GameManager>.Instance.StartGame(true));
		}

		/// <summary>
		///ゲームをスタートする
		/// </summary>
		/// <param name="bLoad">If set to <c>true</c> 引数がある場合はセーブフラグが入る</param>
		/// <returns>IEnumerator</returns>
		IEnumerator StartGame(bool bLoad = false)
		{
			yield return StartCoroutine(FieldPartyManager.UpdatePartyMember(null));
			
			// The state becomes FIELD before the scene change is requested.
			GameManager.ChangeGameState(GAME_STATE.FIELD);
			string floorID = null;
			float posX = 0.0f;
			float posY = 0.0f;
			float posZ = 0.0f;
			float rotY = 0.0f;
			
			if(bLoad)
			{
				Vector3 pos = SaveDataManager.GetSavePosition();
				floorID = SaveDataManager.GetSaveFloor();
				
				posX = pos.x;
				posY = pos.y;
				posZ = pos.z;
				// Loaded games always face 180 degrees; new games use position and rotation zero.
				rotY = 180.0f;
			}
			else
			{
				// A new game maps nextScene to a floor id through ParameterManager.
				floorID =  ParameterManager.GetFloorData(nextScene);
			}
			
			SoundManager.StopBGM(true, 0.5f);
			SceneReseter.SetLoadedFlag();

			SceneManager.ChangeScene(floorID, posX, posY, posZ, rotY, bLoad);
			nextScene = string.Empty;
		}

		public static Coroutine StartIE(IEnumerator coroutineMethod)
		{
			return SingletonMonoBehaviour<GameManager>.Instance.StartCoroutine(coroutineMethod);
		}
		/// <summary>
		///ゲームステートを管理する変数をNowStateへ変更
		/// </summary>
		/// <param name="nextGameState">次の状態</param>
		public static void ChangeGameState(GAME_STATE nextGameState)
		{
			GameManager gm = SingletonMonoBehaviour<GameManager>.Instance;
			
			// Skipping an unchanged state keeps beforeGameState from being overwritten with the
			// current one.
			if(NowGameState == nextGameState)
				return;
			gm.beforeGameState = gm.nowGameState;
			gm.nowGameState = nextGameState;
		}
		/// <summary>
		/// ゲームステートを戻す
		/// </summary>
		public static void ReturnGameState()
		{
			GameManager gm = SingletonMonoBehaviour<GameManager>.Instance;
			
			// NONE marks that there is nothing to return to.
			if(gm.beforeGameState == GAME_STATE.NONE)
				return;
			
			ChangeGameState(gm.beforeGameState);
			// Cleared after ChangeGameState, which would otherwise leave the state just left here;
			// for example FIELD then BATTLE, then a return gives FIELD with NONE stored, so a
			// second call does nothing.
			gm.beforeGameState = GAME_STATE.NONE;
		}
		///=============================フィールドイベント処理==================================
		/// <summary>
		/// バトルのセットアップをする
		/// </summary>
		/// <param name="groupParam">バトルに出す敵のグループ</param>
		/// <param name="playerDirection">プレイヤーが先制攻撃で向きたい方向 [0]:正面方向[90]:右排斥方向[-90]:左排斥方向</param>
		public static void BattleSetUp(EnemyGroupParameter groupParam, int playerDirection = 0, bool preemptiveAttack = false, GameObject encountObject = null)
		{
			// A group with no members starts nothing and leaves the camera alone.
			if (groupParam.partyMembers.IsNullOrEmpty()) return;
			MainCameraControl.ChangeCameraState(MainCameraControl.MODE.BATTLE);
			StartIE(BattleSetUpCoroutine(groupParam, playerDirection, preemptiveAttack, encountObject));
		}

		private static IEnumerator BattleSetUpCoroutine(EnemyGroupParameter groupParam, int playerDirection, bool preemptiveAttack, GameObject encountObject)
		{
			// Waits for any running event before touching the party.
			while (EventManager.IsEvent)
				yield return 0;
			FieldPartyManager.PartyStateChange(PartyState.EMPTY_STATE);
			
			// A group script of "-1" or empty means no pre-battle event.
			if (groupParam.groupScript != "-1" && !groupParam.groupScript.IsNullOrEmpty())
			{
				FieldPartyManager.SetPartyMotion("f_idleLoop");
				EventManager.StartEvent(groupParam.groupScript, groupParam.name, false);			
			}			
			
			while (EventManager.IsEvent)
				yield return 0;
			
			// Entering BATTLE here records the prior state for BattleFinishedCoroutine to restore.
			GameManager.ChangeGameState(GAME_STATE.BATTLE);
			BattleManager.StartEncount(groupParam, playerDirection, preemptiveAttack, encountObject);
		}
		public static IEnumerator BattleFinishedCoroutine(EnemyGroupParameter groupParam, bool gameover)
		{
			// Restores the state recorded when the battle began.
			GameManager.ReturnGameState();
			
			if (gameover)
			{
				// Game over and a normal end check different triggers for the same group id, and
				// each event is awaited only when one exists.
				if (EventManager.CheckEvent(EventTriger.TRIG_GAMEOVER, groupParam.id))
					yield return StartIE(EventManager.StartEvent());
			}
			else
			{
				if(EventManager.CheckEvent(EventTriger.TRIG_BATTLE_END, groupParam.id))
					yield return StartIE(EventManager.StartEvent());
			}
		}

		/// <summary>
		/// 言語を変更する
		/// </summary>
		public static IEnumerator ChangeLanguage()
		{
			// 現在のロード言語と異なる場合
			if (ParameterManager.Language != Language)
			{
				GameManager gm = SingletonMonoBehaviour<GameManager>.Instance;
				
				// パラメータを読みこみ直し
				yield return gm.StartCoroutine(ParameterManager.ReloadParameter());
			}
		}
		public static void SaveConfig()
		{
			// Writes the whole shared config object.
			SaveDataManager.SaveConfig(config);
		}
		public static bool LoadConfig()
		{
			return SaveDataManager.LoadConfig();
		}
	}
}
