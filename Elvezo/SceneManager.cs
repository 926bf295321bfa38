/*
 * Runs scene transitions from one singleton component. Static entry points check a map id against
 * floor data, clear field state and start a coroutine that fades out, loads the target scene
 * asynchronously and sets the game state; map scenes, named with the "ma_" prefix, go through an
 * "Empty" scene first. Each finished level load resumes ChangeSceneEndCoroutine: from "Empty" it
 * loads the real map and its placement binary, and for the map itself it places objects, runs the
 * floor's Lua script, positions the party and fades in. Update shows the load window while
 * isVisibleLoadIcon is set and preloads the scene behind the nearest map jump point.
 * isChangingScene blocks overlapping transitions and is cleared inside ChangeSceneEndCoroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Elvezo
{
	/// <summary>
	/// シーン管理用クラス
	/// </summary>
	public class SceneManager : SingletonMonoBehaviour<SceneManager>
	{
		/// <summary>
		/// フェードアウトにかかる時間
		/// </summary>
		private const float FADE_OUT_TIME = 0.8f;

		/// <summary>
		/// フェードインにかかる時間
		/// </summary>
		private const float FADE_IN_TIME = 0.8f;

		/// <summary>
		/// 移動位置を取得, 設定
		/// </summary>
		public static string jumpToTransform { set { SingletonMonoBehaviour<SceneManager>.Instance._jumpToTransform = value; } get { return SingletonMonoBehaviour<SceneManager>.Instance._jumpToTransform; } }

		/// <summary>
		/// フェードの色変更
		/// </summary>
		public static Color fadeColor { set { SingletonMonoBehaviour<SceneManager>.Instance._fadeColor = value; } }

		/// <summary>
		/// フロア情報
		/// </summary>
		private FloorDataInfo floorInfo = null;

		/// <summary>
		/// 最後に遷移したマップ情報
		/// </summary>
		private FloorDataInfo changeFloorInfo = null;

		/// <summary>
		/// 次のマップ情報
		/// </summary>
		private NextFloorDataInfo nextFloorInfo;

		/// <summary>
		/// プレイヤーの座標
		/// シーンの切り替え時のみ使用
		/// </summary>
		private Vector3 playerPos = new Vector3();

		/// <summary>
		/// プレイヤーの回転値
		/// シーンの切り替え時のみ使用
		/// </summary>
		private Vector3 playerRot = new Vector3();

		/// <summary>
		/// ロードゲームで初期化したかどうか
		/// </summary>
		private bool loadGame = false;

		/// <summary>
		/// 次のシーン名
		/// </summary>
		private string nextSceneName;

		/// <summary>
		/// 前のシーン名
		/// </summary>
		private string lastSceneName;

		/// <summary>
		/// 次のシーンアセット
		/// </summary>
		private AssetBundle nextSceneAsset;

		/// <summary>
		/// 前のシーンアセット
		/// </summary>
		private AssetBundle lastSceneAsset;
		
		/// <summary>
		/// フィールドを開くためにプリロードしたシーン名
		/// </summary>
		private string preLoadedSceneName;
		
		/// <summary>
		/// 次にプリロードするシーン
		/// </summary>
		private string preLoadNextSceneName;

		/// <summary>
		/// LUAイベントスクリプト実行
		/// </summary>
		private EventControl luaCtl;
		
		/// <summary>
		/// Update reads this every frame, opening the load window while it is true and closing it
		/// otherwise. It is set when a transition starts and cleared once the new scene is ready.
		/// </summary>
		private bool isVisibleLoadIcon = false;

		/// <summary>
		/// ﾌﾟﾚｲｽﾒﾝﾄ情報が生成したかどうか
		/// </summary>
		private bool isCreatedPlacement = true;

		/// <summary>
		/// ﾌﾟﾚｲｽﾒﾝﾄ情報ﾊﾞｲﾅﾘをﾛｰﾄﾞ中かどうか
		/// </summary>
		private bool isLoadPlacementBinary = false;
		
		/// <summary>
		/// 次にロードするプレイスメントバイナリの名前
		/// </summary>
		private string nextPlacementBinary;

		/// <summary>
		/// ジャンプ位置
		/// </summary>
		private string _jumpToTransform;

		/// <summary>
		/// フェードの色
		/// </summary>
		private Color? _fadeColor = null;

		/// <summary>
		/// フィールドを動かせるどうか
		/// </summary>
		private bool isReadyField = false;

		/// <summary>
		/// プリロード中
		/// </summary>
		private bool isLoadingScene = false;

		/// <summary>
		/// シーンの切り替え中
		/// </summary>
		private bool isChangingScene = false;
		
		/// <summary>
		/// プレイヤーの準備が出来ているかどうか
		/// プレイヤー生成にて、前半と後半で処理を分ける
		/// </summary>
		public static bool IsReadyField { get { return SingletonMonoBehaviour<SceneManager>.Instance.isReadyField; } set { SingletonMonoBehaviour<SceneManager>.Instance.isReadyField = value; } }
		
		/// <summary>
		/// プリロード中かどうか取得
		/// </summary>
		public static bool IsLoadingScene { get { return SingletonMonoBehaviour<SceneManager>.Instance.isLoadingScene; } }
		
		/// <summary>
		/// シーンを切り替え中かどうか取得
		/// </summary>
		public static bool IsChangingScene { get { return SingletonMonoBehaviour<SceneManager>.Instance.isChangingScene; } }

		/// <summary>
		/// マップ遷移の位置
		/// </summary>
		private List<MapJump> mapJumpObject = null;

		/// <summary>
		/// プレイヤー座標
		/// </summary>
		public static Vector3 PlayerPos { get { return SingletonMonoBehaviour<SceneManager>.Instance.playerPos; } set { SingletonMonoBehaviour<SceneManager>.Instance.playerPos = value; } }

		/// <summary>
		/// プレイヤー回転
		/// </summary>
		public static Vector3 PlayerRot { get { return SingletonMonoBehaviour<SceneManager>.Instance.playerRot; } set { SingletonMonoBehaviour<SceneManager>.Instance.playerRot = value; } }

		/// <summary>
		/// 現在のフロア情報を取得
		/// </summary>
		public static FloorDataInfo CurrentFloorInfo { get { return SingletonMonoBehaviour<SceneManager>.Instance.floorInfo; } }

		/// <summary>
		/// 次のフロア情報を取得
		/// </summary>
		public static NextFloorDataInfo NextFloorInfo { get { return SingletonMonoBehaviour<SceneManager>.Instance.nextFloorInfo; } set { SingletonMonoBehaviour<SceneManager>.Instance.nextFloorInfo = value; } }

		/// <summary>
		/// 足音用の地面の種類を取得
		/// </summary>
		public static short GroundType
		{
			get
			{
				// floorInfo is null before the first map is entered and after a title or ending
				// transition, so footsteps then get ground type 0.
				if (SingletonMonoBehaviour<SceneManager>.Instance.floorInfo == null)
				{
					return 0;
				}
				return SingletonMonoBehaviour<SceneManager>.Instance.floorInfo.groundType;
			}
		}
		
		/// <summary>
		/// マップ遷移の位置を登録する
		/// </summary>
		/// <param name="mapJump"></param>
		public static void AddMapJumpObject( MapJump mapJump )
		{
			// Duplicates are ignored, so each jump point appears once in the distance sort in
			// Update. The list is created in Start, so registration needs Start to have run.
			if( SingletonMonoBehaviour<SceneManager>.Instance.mapJumpObject.Contains(mapJump) == false )
			{
				SingletonMonoBehaviour<SceneManager>.Instance.mapJumpObject.Add(mapJump);
			}
		}
		

		/// <summary>
		/// Start this instance.
		/// </summary>
		private void Start()
		{
			// The Lua runner lives on this object with event checks off. ChangeSceneEndCoroutine
			// later sets eventFileName and runs DoEventCoroutine itself, after object placement.
			luaCtl = gameObject.AddComponent<EventControl>();
			luaCtl.isEventCheck = false;
			floorInfo = null;
			changeFloorInfo = null;
			
			// These managers are created here because the transition methods clear MapJumpManager
			// and sink ShiningPointManager on every scene change.
			SingletonBehaviorManager<ShiningPointManager>.CreateInstance();
			SingletonBehaviorManager<MapJumpManager>.CreateInstance();
			SingletonBehaviorManager<EffectUnitManager>.CreateInstance();

			mapJumpObject = new List<MapJump>();
		}

		/// <summary>
		/// Update this instance.
		/// </summary>
		private void Update()
		{
			// Start and End are called only when the window state differs from the flag, so each
			// change triggers one call rather than one per frame.
			if (isVisibleLoadIcon)
			{
				if(GuiManager.IsShowLoadWindow() == false)
				{
					//ローディング開始
					GuiManager.StartLoadWindow();
				}
			}
			else
			{
				if(GuiManager.IsShowLoadWindow() == true)
				{
					//ローディング終了
					GuiManager.EndLoadWindow();
				}
			}
			
			// Preloading pauses during transitions, events and battles, when no jump points are
			// registered, and while a preload is already loading.
			if( isChangingScene == false &&
				EventManager.IsEvent == false &&
				GameManager.NowGameState != GAME_STATE.BATTLE &&
				mapJumpObject.Count > 0 &&
				isLoadingScene == false )
			{
				// Distances are measured from the first party member, or from the origin when
				// there is no party.
				Vector3 p_pos = (FieldPartyManager.Member != null && FieldPartyManager.Member.Count > 0) ? FieldPartyManager.Member [0].transform.position : new Vector3( 0f, 0f, 0f );

				// The sort is in place, so index 0 is the nearest jump point. The list is
				// reordered every frame while the conditions above hold.
				mapJumpObject.Sort(
					delegate( MapJump obj1, MapJump obj2 )
                    {
                        float len1 = (p_pos - obj1.transform.position).magnitude;
                        float len2 = (p_pos - obj2.transform.position).magnitude;
                        return (len1 - len2) < 0f ? -1 : 1;
				    } );

				// Within 20 units of the nearest jump point, its destination is preloaded. Calling
				// this every frame does not restart the load: PreLoadScene returns early while a
				// preload is registered, and LoadNextScene stops when the scene is already
				// preloaded.
				if( ( mapJumpObject[0].transform.position - p_pos ).magnitude < 20.0f )
				{
					PreLoadScene( mapJumpObject[0].mapJumpParam.jumpMapName );
				}
			}
		}

		/// <summary>
		/// シーンが読み込まれた時のコールバック
		/// </summary>
		/// <param name="level"></param>
		private void OnLevelWasLoaded( int level )
		{
			// Unity calls this after every level load, including the intermediate "Empty" scene. A
			// map transition therefore runs the end coroutine twice, once per hop.
			StartCoroutine( ChangeSceneEndCoroutine() );
		}

		/// <summary>
		/// フィールドを開くためのシーンのプリロード
		/// </summary>
		public static bool PreLoadScene(string mapId)
		{
			SceneManager self = SingletonMonoBehaviour<SceneManager>.Instance;

			FloorDataInfo floorData;
			// An unknown map id logs an error and returns false without touching the preload
			// state.
			if (!ParameterManager.GetFloorData(mapId, out floorData))
			{
				Debug.LogError( "フロアデータに識別ID【" + mapId + "】がありません。" );
				return false;
			}

			// While another preload is registered, the request is dropped rather than queued, yet
			// still reports true.
			if(!OtherExtention.IsNullOrEmpty(self.preLoadNextSceneName))
			{
				return true;
			}
			
			// This preloads the floor's sceneName even when ChangeSceneCore would choose
			// switchSceneName at the current progression.
			self.StartCoroutine(self.LoadNextScene(floorData.sceneName));
			
			return true;
		}
		
		/// <summary>
		/// 次のシーンをロードする
		/// </summary>
		/// <param name="sceneName"></param>
		/// <returns></returns>
		private IEnumerator LoadNextScene(string sceneName)
		{
			//現在プリロードしているシーンだった時は更新しない
			if(preLoadedSceneName == sceneName)
			{
				// The scene is already preloaded, so nothing needs to change.
				yield break;
			}

			//誰かがプリロードしている場合が終わるまで待つ
			while(!OtherExtention.IsNullOrEmpty(preLoadNextSceneName))
			{
				// Only one preload may own preLoadNextSceneName at a time; others wait a frame at
				// a time until it is cleared.
				yield return 0;
			}

			//プリロードシーンの登録
			preLoadNextSceneName = sceneName;

			// This frees the previously preloaded scene first. ReleasePreLoadScene keeps it when
			// it matches the name just registered.
			yield return StartCoroutine(ReleasePreLoadScene());

			//マップのアセット作成
			isLoadingScene = true;
			// The callback promotes the pending name to preLoadedSceneName and clears
			// preLoadNextSceneName and isLoadingScene. That unblocks waiting LoadNextScene,
			// ReleasePreLoadScene and GoNextSceneCoroutine calls.
			yield return StartCoroutine(ResourceManager.LoadResourceMap(sceneName, (callback) =>
				{
					preLoadedSceneName = preLoadNextSceneName;
					preLoadNextSceneName = null;
					isLoadingScene = false;
				}, ResourceManager.loadCategory.loadCategoryDynamic));
		}

		/// <summary>
		/// プリロード中のシーンを開放する
		/// </summary>
		/// <returns></returns>
		public static IEnumerator ReleasePreLoadScene()
		{
			SceneManager self = SingletonMonoBehaviour<SceneManager>.Instance;

			//読み込み中の場合は終わるまで待つ
			while (self.isLoadingScene)
			{
				// Unloading is not allowed while a load is in flight, so this waits for it to
				// finish.
				yield return 0;
			}
			
			// Nothing is preloaded, so there is nothing to release.
			if (OtherExtention.IsNullOrEmpty(self.preLoadedSceneName))
				yield break;

			// A scene that is about to become the preload target is kept instead of being unloaded
			// and loaded again.
			if (self.preLoadedSceneName == self.preLoadNextSceneName)
				yield break;

			// The unload is followed by clearing the name, so a later release does nothing.
			ResourceManager.UnLoadResource(self.preLoadedSceneName, ResourceManager.loadCategory.loadCategoryUnknown, false);
			self.preLoadedSceneName = null;
		}

		/// <summary>
		/// シーンの切り替え
		/// </summary>
		/// <param name="mapId"></param>
		public static void ChangeScene(string mapId)
		{
			// Any jumpToTransform, PlayerPos and PlayerRot values set earlier are used as they
			// are.
			ChangeSceneCore(mapId);
		}

		/// <summary>
		/// シーンの切り替え
		/// </summary>
		public static void ChangeTitleScene()
		{
			SceneManager self = SingletonMonoBehaviour<SceneManager>.Instance;

			// The request is ignored while a transition is running.
			if(self.isChangingScene)
				return;

			ShiningPointManager.SinkAndClear();
			SingletonBehaviorManager<MapJumpManager>.Clear();

			self.mapJumpObject.Clear();
			// Both floor fields are null here, so GroundType reads 0, and ChangeSceneCoreCoroutine
			// skips the geography save and takes the FIELD state branch.
			self.floorInfo = null;
			self.changeFloorInfo = null;
			self.isChangingScene = true;
			SoundManager.StopBGM(true, 0.5f);

			// "Title" lacks the "ma_" prefix, so it loads directly and no placement binary is
			// loaded.
			self.StartCoroutine( self.ChangeSceneCoreCoroutine( "Title" ) );
		}

		/// <summary>
		/// シーンの切り替え
		/// </summary>
		public static void ChangeEndingScene()
		{
			SceneManager self = SingletonMonoBehaviour<SceneManager>.Instance;

			// The request is ignored while a transition is running.
			if(self.isChangingScene)
				return;

			ShiningPointManager.SinkAndClear();
			SingletonBehaviorManager<MapJumpManager>.Clear();

			self.mapJumpObject.Clear();
			self.floorInfo = null;
			self.changeFloorInfo = null;
			self.isChangingScene = true;

			// This takes the same direct-load path as the title; the fade-in happens in
			// ChangeSceneEndCoroutine's Ending branch.
			self.StartCoroutine( self.ChangeSceneCoreCoroutine( "Ending" ) );
		}

		/// <summary>
		/// シーンの切り替え
		/// </summary>
		/// <param name="mapId"></param>
		public static void ChangeScene(string mapId, string jumpToTransformName)
		{
			SceneManager self = SingletonMonoBehaviour<SceneManager>.Instance;
			// An empty name leaves any earlier jump target in place rather than clearing it.
			if(!OtherExtention.IsNullOrEmpty(jumpToTransformName))
			{
				self._jumpToTransform = jumpToTransformName;
			}
			ChangeSceneCore(mapId);
		}

		/// <summary>
		/// シーンの切り替え
		/// </summary>
		/// <param name="mapId"></param>
		public static void ChangeScene(string mapId, float posX, float posY, float posZ, float rotY, bool loadGame = false)
		{
			SceneManager self = SingletonMonoBehaviour<SceneManager>.Instance;
			// Only the Y rotation is kept. With loadGame true, the party waits at this position
			// during loading instead of at y = -100.
			self.playerPos.Set(posX, posY, posZ);
			self.playerRot.Set(0f, rotY, 0f);
			self.loadGame = loadGame;
			ChangeSceneCore(mapId);
		}

		/// <summary>
		/// シーンの切り替えの固定処理
		/// </summary>
		/// <param name="mapId"></param>
		private static void ChangeSceneCore(string mapId)
		{
			SceneManager self = SingletonMonoBehaviour<SceneManager>.Instance;

			// The request is rejected while a transition is running or when the id is empty.
			if(self.isChangingScene || OtherExtention.IsNullOrEmpty(mapId))
				return;
			
			if(!ParameterManager.GetFloorData(mapId, out self.changeFloorInfo))
			{
				Debug.LogError( "フロアデータに識別ID【" + mapId + "】がありません。" );
				return;
			}

			FloorDataInfo floorData = self.changeFloorInfo;

			string sceneName;
			// The switch scene is used only when a progress window is set (either bound non-zero)
			// and the progression lies inside it, bounds included. For example, with min 10 and
			// max 20, progression 15 picks switchSceneName and 21 picks sceneName; with 0/0,
			// sceneName is always used.
			if((floorData.switchMinProgress != 0 || floorData.switchMaxProgress != 0) &&
				floorData.switchMinProgress <= EventManager.EventProgression &&
				floorData.switchMaxProgress >= EventManager.EventProgression)
			{
				sceneName = floorData.switchSceneName;
			}
			else
			{
				sceneName = floorData.sceneName;
			}

			// The placement binary name always comes from sceneName, whichever scene variant was
			// chosen.
			self.nextPlacementBinary = Common.GetNextPlacementBinaryName(floorData.sceneName);

			// The flag is set before the coroutine starts, so Update stops preloading and repeated
			// calls return at the guard.
			self.isChangingScene = true;
			ShiningPointManager.SinkAndClear();
			SingletonBehaviorManager<MapJumpManager>.Clear();

			GuiManager.RemoveUiObject("UiOpeningWindow", UI_ROOT_TYPE.BACK);
			GuiManager.RemoveUiObject("UiEndingWindow", UI_ROOT_TYPE.BACK);
			
			// The old map's jump points are dropped; the new map registers its own through
			// AddMapJumpObject.
			self.mapJumpObject.Clear();

			self.StartCoroutine(self.ChangeSceneCoreCoroutine(sceneName));
		}

		/// <summary>
		/// シーンの切り替えの固定処理(コルーチン)
		/// </summary>
		/// <param name="sceneName"></param>
		private IEnumerator ChangeSceneCoreCoroutine( string sceneName )
		{
			// For map scenes, the placement binary starts loading alongside the scene load.
			bool isMapScene = sceneName.StartsWith("ma_");

			// 場所情報
			if(isMapScene)
			{
				StartCoroutine(LoadPlacementCoroutine());
			}

			//シーンロードの準備が出来てからはマップ名のロードのみ行うためにシーンロードを最初に行う
			AsyncOperation ope;
			if(sceneName.StartsWith("ma_"))
			{
				//マップならロード中の空シーンから遷移
				nextSceneName = sceneName;
				// A map first loads the "Empty" scene. nextSceneName carries the real target
				// across that hop to GoNextSceneCoroutine.
				ope = Application.LoadLevelAsync("Empty");
			}
			else
			{
				//それ以外は引数のシーンを読み込む
				ope = Application.LoadLevelAsync(sceneName);
			}
			// Activation is held back so the old scene stays on screen during the fade-out. Unity
			// holds an async load at progress 0.9 until activation is allowed.
			ope.allowSceneActivation = false;

			//プレイスメントの生成を止める
			ObjectPlacementManager.IsStopPlacement = true;

			isVisibleLoadIcon = true;

			// The fade runs only when the screen is not already black. The one-shot colour is then
			// reset so later fades use the default.
			if (!GuiManager.BlackOut)
			{
				yield return StartCoroutine(GuiManager.FadeOutCoroutine(FADE_OUT_TIME, _fadeColor));
				_fadeColor = null;
			}
			
			UiCommon.DistrictName = null;

			//足音SEを止める
			SoundManager.StopAllSE(AudioPlayerCri.seCategory.seCategory3D_End);
			// The field is marked not ready before the old scene's managers are cleared.
			isReadyField = false;

			//リストデータをクリア
			FieldEnemyManager.Clear();
			FieldNPCManager.Clear();
			EventManager.onTriggerObject.Clear();

			//ロード完了するまで待つ
			while (!ope.isDone && ope.progress < 0.9f)
			{
				yield return 0;
			}
			
			//シーン遷移後の処理
			ope.allowSceneActivation = true;

			// Saved volume settings are applied for every destination except the title.
			if(sceneName != "Title")
			{
				//オプションの音量設定
				SoundManager.SetVolumeBGM(SaveDataManager.GetBGMVolume());
				SoundManager.SetVolumeSE(SaveDataManager.GetSEVolume());
				SoundManager.SetVolumeVoice(SaveDataManager.GetVoiceVolume());
			}

			if(lastSceneAsset != null)
			{
				lastSceneAsset.Unload(true);
				lastSceneAsset = null;
				lastSceneName = null;
			}

			// Pooled effects belong to the old scene and are destroyed before the switch.
			EffectManager.AllDestroyPool(true);

			if(changeFloorInfo != null)
			{
				// The destination floor id is recorded as visited in the save data.
				SaveDataManager.AddNewGeography(changeFloorInfo.id);
			}

			// Only scene "ma_0000_01" switches to WORLD with camera radius 1.0. Every other case,
			// including a null changeFloorInfo for Title or Ending, uses FIELD with 0.5.
			if( changeFloorInfo != null && changeFloorInfo.sceneName.Equals( "ma_0000_01" ) )
			{
				//マップの更新
				GameManager.ChangeGameState(GAME_STATE.WORLD);
				MainCameraControl.KeepRadius = 1.0f;
			}
			else
			{
				//マップの更新
				GameManager.ChangeGameState(GAME_STATE.FIELD);
				MainCameraControl.KeepRadius = 0.5f;
			}
		}
		
		/// <summary>
		/// 次のシーンへ遷移するコルーチン
		/// </summary>
		/// <returns></returns>
		private IEnumerator GoNextSceneCoroutine()
		{
			//ロードが終わるまで待つ
			while(isLoadingScene)
			{
				// This waits for any in-flight preload, which may be the target scene itself.
				yield return 0;
			}

			// If the preload did not cover the target, it is loaded now. LoadNextScene first waits
			// for any other registered preload.
			bool bSuccess = ResourceManager.IsResourceLoaded(nextSceneName);
			if(!bSuccess)
			{
				yield return StartCoroutine(LoadNextScene(nextSceneName));
			}
			
			if (!ResourceManager.IsResourceLoaded(nextSceneName))
			{
				// If the scene is still not loaded, this logs an error and stops on the Empty
				// scene; isChangingScene is not cleared on this path.
				Debug.LogError("シーンの切り替えに失敗");
				yield break;
			}
			
			isReadyField = false;
			//リストデータをクリア
			FieldEnemyManager.Clear();

			// This uses the same hold-then-activate pattern as ChangeSceneCoreCoroutine, and
			// activation triggers OnLevelWasLoaded for the map.
			AsyncOperation ope = Application.LoadLevelAsync(nextSceneName);
			ope.allowSceneActivation = false;
			
			//ロード完了するまで待つ
			while (!ope.isDone && ope.progress < 0.9f)
			{
				yield return 0;
			}
			
			//シーン遷移後の処理
			ope.allowSceneActivation = true;
		}

		/// <summary>
		/// シーンが切り替わったことを知らせる
		/// </summary>
		private IEnumerator ChangeSceneEndCoroutine()
		{
			// Arriving at the title removes the party, unloads the last map and all field-category
			// resources, and resets the scene bookkeeping so a new game starts from empty state.
			if (Application.loadedLevelName == "Title")
			{
				FieldPartyManager.DeletePartyMember();
				ResourceManager.UnLoadResource(lastSceneName, ResourceManager.loadCategory.loadCategoryUnknown, false);
				floorInfo = null;
				changeFloorInfo = null;
				lastSceneName = null;
				lastSceneAsset = null;
				nextSceneName = null;
				nextSceneAsset = null;
				ResourceManager.UnLoadResource(ResourceManager.loadCategory.loadCategoryField, true);
				yield return StartCoroutine(ReleasePreLoadScene());
				isVisibleLoadIcon = false;
				// Nothing waits on placement after a title or ending load, so the flag is restored
				// to true.
				isCreatedPlacement = true;
			}
			else if (Application.loadedLevelName == "Ending")
			{
				ResourceManager.UnLoadResource(ResourceManager.loadCategory.loadCategoryField, true);
				yield return StartCoroutine(ReleasePreLoadScene());
				isVisibleLoadIcon = false;
				isCreatedPlacement = true;

				// The ending fades in here, while the title branch does not fade in.
				yield return StartCoroutine(GuiManager.FadeInCoroutine(FADE_IN_TIME));
			}
			else
			{
				// With no map pending, there is nothing to finish.
				if (OtherExtention.IsNullOrEmpty(nextSceneName))
				{
					yield break;
				}

				// This is the first hop of a map transition. The real map starts loading while
				// this branch prepares the placement parameters.
				if (Application.loadedLevelName == "Empty")
				{
					Debug.Log("空シーンへ遷移完了。" + nextSceneName + "へ遷移します。");
					// Setting this false makes the map branch wait until CreatePlacementParameter
					// below has run.
					isCreatedPlacement = false;
					StartCoroutine(GoNextSceneCoroutine());
					// The destination becomes the current floor before the map is active, so
					// floorInfo.id is set when the map branch runs the Lua script.
					floorInfo = changeFloorInfo;
					changeFloorInfo = null;

					// The previous map's resources are kept when their placement name matches the
					// destination, for example when re-entering the same map.
					if (!OtherExtention.IsNullOrEmpty(lastSceneName) && lastSceneName != nextPlacementBinary)
					{
						ResourceManager.UnLoadResource(lastSceneName, ResourceManager.loadCategory.loadCategoryUnknown, false);
					}
					
					//プレイスメントバイナリを読み込まれるまで待つ
					while(isLoadPlacementBinary)
					{
						yield return 0;
					}

					//プレイスメントバイナリの生成
					ObjectPlacementManager.CreatePlacementParameter(nextPlacementBinary);
					
					StartCoroutine(LoadResourceCoroutine());
					StartCoroutine(ParameterManager.LoadChapterText());
					isCreatedPlacement = true;
					// isChangingScene stays set; the map's own load completes the transition.
					yield break;
				}
				else
				{
					Debug.Log(Application.loadedLevelName + "シーンへ遷移完了。初期化します。");

					//バックグラウンドでのプレイスメントが終わるまで待つ
					while (!isCreatedPlacement)
					{
						yield return 0;
					}

					// The placement name is remembered so the next Empty hop can unload it.
					lastSceneName = nextPlacementBinary;
					lastSceneAsset = nextSceneAsset;
					nextSceneName = null;
					nextSceneAsset = null;
					
					//一時的にプレイヤーの当たり判定を切る
					if(FieldPartyManager.Member != null && FieldPartyManager.Member.Count > 0)
					{
						// The collider is turned off and the party is parked at y = -100, or at
						// the saved position when loading a game, during placement. Both are
						// restored after SetPartyPosition.
						FieldPartyManager.Member[0].EnableColliderFromSystem(false);
					
						//本当の位置に持っていくまで退避させておく
						var tmp = loadGame ? playerPos : new Vector3(0, -100f, 0);
						FieldPartyManager.SetPartyPosition(ref tmp, ref playerRot, false, false);
					}

					string[] loadedLevelNameSplit = Application.loadedLevelName.Split('_');
					// A level name without an underscore just fades in and ends the transition,
					// skipping placement, events, party positioning and the trophy check.
					if (loadedLevelNameSplit.Length < 2)
					{
						StartCoroutine(GuiManager.FadeInCoroutine(FADE_IN_TIME));
						isChangingScene = false;
						yield break;
					}
					
					// The entry event is checked here with false and again later with true before
					// the fade-in is decided. This result and the script check are passed to
					// placement.
					bool isFloorEvent = EventManager.CheckEvent(EventTriger.TRIG_FLOOR_IN, null, false);
					bool isSceneScript = luaCtl.IsExistsFile(floorInfo.id);

					MainCameraControl.SetTargetFollow();

					isReadyField = true;

					EventManager.onTriggerObject.Clear();
					FieldPartyManager.SetPartyKinematic(true);

					ObjectPlacementManager.ResetPlacementID();
					// Placement IDs are reset before the objects of this map are placed.
					yield return StartCoroutine(ObjectPlacementManager.CoroutinePlacement(nextPlacementBinary,  isFloorEvent || isSceneScript));
					
					// The floor script is chosen by the floor id.
					luaCtl.eventFileName = floorInfo.id;
					luaCtl.isEventCheck = false;
					yield return StartCoroutine(luaCtl.DoEventCoroutine());

					// The party moves to its real position only after placement and the floor
					// script have run.
					SetPartyPosition();
					if(FieldPartyManager.Member != null && FieldPartyManager.Member.Count > 0)
					{
						FieldPartyManager.Member[0].EnableColliderFromSystem(true);
					}
					FieldPartyManager.SetPartyKinematic(false);
					
					//バトルが終わるまで待機
					while (BattleManager.NowBattleState != BATTLE_STATE.NONE)
					{
						yield return 0;
					}

					// Camera setup waits for any battle to finish.
					CameraSetting(ref floorInfo);
					RenderMapTexture.ChangeScene();

					FieldPartyManager.SetPartyIdleMotion(0.1f);

					//コマンドやメニューからイベントが起こされたときの処置
					while (RenderSystem.IsChangedScene() == false)
					{
						// This waits frame by frame until the render system reports the scene
						// change.
						yield return new WaitForEndOfFrame();
					}
				
					isVisibleLoadIcon = false;

					//リバーブ
					SoundManager.SetReverb(floorInfo.reverb);

					//フロアイベントがあるときはフェードイン無しで再生
					if(isFloorEvent)
					{
						// When an entry event exists, it is checked again with true. If that
						// returns true, the fade-in below is skipped.
						isFloorEvent = EventManager.CheckEvent(EventTriger.TRIG_FLOOR_IN, null, true);
					}

					if(!isFloorEvent)
					{
						yield return StartCoroutine(GuiManager.FadeInCoroutine(FADE_IN_TIME));
					}
				}
			}

			// Reached after the title, the ending and a full map arrival, so a location trophy can
			// unlock on any of them.
			if(SingletonMonoBehaviour<TrophyManager>.Instance.NewLocationId != null)
			{
				TrophyManager.CheckTrophyUnlockLocation(SingletonMonoBehaviour<TrophyManager>.Instance.NewLocationId);
			}

			// This marks the end of the transition, so Update may preload again.
			isChangingScene = false;
		}

		/// <summary>
		/// プレイスメントのロードを行う
		/// </summary>
		/// <returns></returns>
		private IEnumerator LoadPlacementCoroutine()
		{
			// While this is true, the Empty branch waits; nextPlacementBinary is set in
			// ChangeSceneCore before this coroutine starts.
			isLoadPlacementBinary = true;
			yield return StartCoroutine(ResourceManager.LoadResourceParameter(nextPlacementBinary, null, ResourceManager.loadCategory.loadCategoryDynamic));
			isLoadPlacementBinary = false;
		}

		/// <summary>
		/// リソースを散け始めるコルーチン
		/// </summary>
		/// <returns></returns>
		private IEnumerator LoadResourceCoroutine()
		{
			// ResourceManager.ChangeScene runs as a coroutine on this component.
			yield return StartCoroutine(ResourceManager.ChangeScene());
		}
		
		/// <summary>
		/// シーンごとの仲間位置のセット
		/// </summary>
		private void SetPartyPosition()
		{
			FieldPartyManager.SetPartyAlpha(1);

			//シーンが始まったらPARTY_STATEを設定しなおす
			//内部でMOVESTATEも設定する
			FieldPartyManager.PartyStateChange(PartyState.FIELD_STATE, null);

			// Both branches apply the stored pose, then reset playerPos, playerRot,
			// jumpToTransform and loadGame to zero or empty. They differ only in setting the idle
			// motion first when no jump target is named.
			if(!OtherExtention.IsNullOrEmpty(jumpToTransform))
			{
				FieldPartyManager.SetPartyPosition(ref playerPos, ref playerRot, true, loadGame);
				playerPos.Set(0, 0, 0);
				playerRot.Set(0, 0, 0);
				jumpToTransform = null;
				loadGame = false;
			}
			else
			{
				FieldPartyManager.SetPartyIdleMotion(0.1f);
				FieldPartyManager.SetPartyPosition(ref playerPos, ref playerRot, true, loadGame);
				playerPos.Set(0,0,0);
				playerRot.Set(0, 0, 0);
				jumpToTransform = null;
				loadGame = false;
			}
		}

		/// <summary>
		/// カメラの設定
		/// </summary>
		private void CameraSetting(ref FloorDataInfo data)
		{
			// A floor without an id keeps the current camera state.
			if(data.id == null)
			{
				return;
			}

			MainCameraControl.ChangeCameraState(ref data);
		}

		/// <summary>
		/// フォグを徐々にかける（解除する）
		/// </summary>
		/// <param name="name">フォグの名前</param>
		/// <param name="time">フォグをかける（減らす）時間</param>
		/// <param name="startRate">フォグのスタートレート（密度）</param>
		/// <param name="endRate">フォグのエンドレート（密度）</param>
		public static IEnumerator UpdateFogCoroutine(string name, float time, float startRate, float endRate)
		{
			// Both rates are clamped to the 0 to 1 range.
			startRate = Mathf.Clamp(startRate, 0f, 1f);
			endRate = Mathf.Clamp(endRate, 0f, 1f);

			// A zero duration applies the end density at once.
			if(time == 0f)
			{
				FogManager.applyParameter(name, endRate);
				yield break;
			}

			// The density moves linearly. For example, start 0.2, end 0.8 and time 2 give a dist
			// of 0.6, so after 1 second the rate is 0.5 and the fog is 0.5.
			float dist = endRate - startRate;
			bool finish = false;

			float progress = 0;
			while (!finish)
			{
				//ポーズ中は処理しない
				if (Pauser.isPause)
				{
					yield return 0;
				}

				progress += Time.deltaTime;

				// Progress is capped at time so the last frame applies exactly endRate.
				if (time <= progress)
				{
					progress = time;
					finish = true;
				}

				var rate = progress / time;
				var result = startRate + rate * dist;
				FogManager.applyParameter(name, result);
				yield return 0;
			}
		}
	}
}
