/*
 * Drives the battle-screen UI: the status frame for each player, the command menu with its skill,
 * item and element lists, the target cursors, the floating HUD numbers and the timed ElvezoSystem
 * button. Update reads the controller each frame and routes presses through OnDecide, OnCancel and
 * the direction handlers, which dispatch on nowState. prevState records which list led into target
 * selection, so cancel returns there and the final decision knows whether an item or a skill is
 * used. InitializeCoroutine must run before a battle to build or prepare the UI and the HUD text
 * pools, and CloseCoroutine waits for running HUD texts before tearing the screen down.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Elvezo {
	public class UiBattleWindow : UiBaseMonoBehaviour {

		// **********************************************
		// プロパティー
		// **********************************************

		public bool enableElvezoSysInput { get; private set; }
		/// <summary>
		/// True when at least one entry of BattleManager.BattleCharaList reports IsActivePlayer.
		/// Update and the command-menu handlers use it to refuse menu input, and SetActiveCommand
		/// uses it to decide whether the whole command UI may be hidden.
		/// </summary>
		private bool IsActivePlayer { get { for( int i = 0; i < BattleManager.BattleCharaList.Count; i++ ) { BattleCharacter chara = BattleManager.BattleCharaList[i]; if( chara.IsActivePlayer ) { return true; } } return false; } }

		// **********************************************
		// 定数
		// **********************************************

		// HudTextのプール生成数
		private static readonly int[] HUD_POOL_CREATE_NUM = new int[]{ 30, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10 };

		// HUDテキストの重なりを避けるための距離
		private const float HUD_OVERLAY_DISTANCE = 55f;

		// HUDテキストの表示時間
		private const float HUD_TEXT_SHOW_TIME = 2f;

		// バフ、デバフ、撃破表示の待機時間
		private const float HUD_TEXT_BUFF_DEBUFF_KILL_WAIT_TIME = 0.4f;

		// ElvezoSystemボタンの入力間隔
		private const float ELVEZO_SYS_BTN_INTERVAL = 0.4f;

		// **********************************************
		// 構造体
		// **********************************************

		// ステート
		private enum STATE {
			/// <summary>
			/// In NONE every decide, cancel and direction handler does nothing.
			/// </summary>
			NONE,			// なし
			SELECT_COMMAND, // バトルコマンド選択
			SELECT_SKILL,	// スキル選択
			SELECT_ITEM,	// アイテム選択
			SELECT_ELEMENT,	// 属性選択
			/// <summary>
			/// SELECT_TARGET is entered only after InitTarget succeeds, and while in it Update
			/// re-places the sight cursors every frame.
			/// </summary>
			SELECT_TARGET,	// ターゲット選択
		}

		// HudTextのタイプ
		public enum HUD_TXT_TYPE {
			/// <summary>
			/// The numeric values index goPrefabHudTexts, poolHudTexts and HUD_POOL_CREATE_NUM, so
			/// a new member must be added in step with all three and with GetHudTextAnimationName.
			/// </summary>
			DAMAGE_HP = 0,		// ダメージ（ HP ）
			DAMAGE_MP,			// ダメージ（ MP ）
			RECOVERY_HP,		// 回復（ HP ）
			RECOVERY_MP,		// 回復（ MP ）
			MISS,				// MISS
			CRITICAL,			// CRITICAL
			BUFF,				// バフ
			DEBUFF,				// デバフ
			KILL,				// 撃破

			BUFF_CRITICAL,		// バフ（クリティカル）
			DEBUFF_CRITICAL,	// デバフ（クリティカル）

			/// <summary>
			/// NUM is a count, not a type: CreateHudTextPool sizes the pool array with it, which
			/// gives 11 lists.
			/// </summary>
			NUM,
		}

		// HudTextの表示情報
		private class HudTextInfo {
			/// <summary>
			/// Components are looked up once in the constructor and kept for the life of the pooled
			/// object; anim and uiText may be null if the prefab lacks them, and the show code
			/// checks for that.
			/// </summary>
			public GameObject gameObject;
			public RectTransform rectTrans;
			public Animator anim;
			public Text uiText;

			public Transform target;                   // エフェクト表示対象キャラ
			/// <summary>
			/// The offset is added to the target's screen position each frame and is also compared
			/// between showing texts to keep them 55 units apart.
			/// </summary>
			public Vector2 offset;                     // ポジションオフセット
			/// <summary>
			/// Counts down from HUD_TEXT_BUFF_DEBUFF_KILL_WAIT_TIME while the text shows; a later
			/// buff, debuff, kill or custom miss text for the same target waits until it reaches
			/// zero.
			/// </summary>
			public float delayWaitTime;                // カウント用

			public HudTextInfo( GameObject gameObject ) {
				this.gameObject = gameObject;
				this.rectTrans = gameObject.GetComponent<RectTransform>();
				this.anim = gameObject.GetComponentInChildren<Animator>();
				this.uiText = gameObject.GetComponentInChildren<Text>();
				target = null;
				this.offset = Vector2.zero;
				this.delayWaitTime = 0f;
			}

			/// <summary>
			/// Clear keeps the cached components, so the object can be reused from the pool without
			/// another component lookup.
			/// </summary>
			public void Clear() {
				target = null;
				this.offset = Vector2.zero;
				this.delayWaitTime = 0f;
			}
		}

		// **********************************************
		// メンバ変数
		// **********************************************

		private STATE nowState;						// 現在のステート
		/// <summary>
		/// OnCancelSelectTarget returns to this state, and OnDecideSelectTarget takes the item path
		/// only when it is SELECT_ITEM.
		/// </summary>
		private STATE prevState;			// 1つ前のステート

		/// <summary>
		/// These references may be set in the scene; when uiBattlePlayerCommand is null at
		/// initialization, CreateUiCoroutine loads every piece from resources and fills these
		/// fields instead.
		/// </summary>
		[SerializeField]
		private UiBattlePlayerCommand uiBattlePlayerCommand;		// バトルコマンドUI

		/// <summary>
		/// Entry i is the status frame for party member i and for command slot i; CreateUiCoroutine
		/// adds exactly three.
		/// </summary>
		[SerializeField]
		private List<UiBattlePlayerStatus> uiBattleStatusList = new List<UiBattlePlayerStatus>();	// バトルステータスUIリスト

		[SerializeField]
		private UiBattleScrollList uiBattleScrollList;              // スクロールリストUI

		[SerializeField]
		private UiBattleNeedResources uiBattleNeedRes;              // 必要要素UI

		/// <summary>
		/// Cursors are used in order: a target list of n entries shows the first n, so no more
		/// targets can be marked at once than there are cursors, nine when built by
		/// CreateUiCoroutine.
		/// </summary>
		[SerializeField]
		private UiBattleSightCursor[] uiBattleSightCursor; // ターゲットカーソル

		/// <summary>
		/// ShowElvezoSysAnnounce takes the first idle entry, so the array length caps how many
		/// announcements can show at once.
		/// </summary>
		[SerializeField]
		private UiBattleElvezoSysAnnounce[] uiBattleElvezoSysAnnounce;        // ElvezoSystemNameUIリスト

		[SerializeField]
		private UiBattleAutoElvezoMessage uiBattleAutoElvezoMsg;  // 自動ElvezoSystemメッセージUI

		[SerializeField]
		private UiSystemText uiSysTxtSkillName;		// スキル名

		[SerializeField]
		private UiSystemText uiSysTxtSkillMsg;		// スキルメッセージ

		/// <summary>
		/// One prefab per HUD_TXT_TYPE value, indexed by the enum's number.
		/// </summary>
		[SerializeField]
		private GameObject[] goPrefabHudTexts;              // HudTextのPrefab
		/// <summary>
		/// One list per HUD_TXT_TYPE; an object is inactive while free, and activeSelf is how
		/// ShowHudTextCoroutine tells a free one from one in use.
		/// </summary>
		private List<HudTextInfo>[] poolHudTexts;           // HudTextのプール
		/// <summary>
		/// Holds only texts that have been placed; it is searched to keep offsets apart and to hold
		/// back stacked texts on the same target.
		/// </summary>
		private List<HudTextInfo> showingHudTextList = new List<HudTextInfo>();	// 表示中のHudTextリスト

		[SerializeField]
		private Transform transHudParent;					// HudTextの親

		/// <summary>
		/// Maps each Graphic hidden by HideUi to its enabled flag from before hiding, so ShowUi
		/// restores graphics that were already disabled instead of enabling all of them.
		/// </summary>
		private Dictionary<Graphic, bool> uiGraphicEnableDic = new Dictionary<Graphic, bool>();	// UiGraphicの有効状態情報

		/// <summary>
		/// Set by InitTarget; false when the skill's default target is a whole group or the user,
		/// and OnNextSelectTarget then ignores direction input.
		/// </summary>
		private bool enableMoveCharaSightCursor;           // ターゲットカーソル移動可否

		/// <summary>
		/// nowPlayerIndex and nowCommandIndex are -1 when no player slot is selected, and Update
		/// then handles no menu input apart from pause and the ElvezoSystem button.
		/// </summary>
		private int nowPlayerIndex;							// 現在どのプレイヤーフレームを選択しているか
		private int nowCommandIndex;						// 現在どのコマンドを選択しているか
		/// <summary>
		/// A battleCharaIndex: the first entry of the last list given to SetCursorPosOnTarget, and
		/// the point OnNextSelectTarget steps from.
		/// </summary>
		private int nowTargetIndex;							// 現在どのバトルキャラを選択しているか

		// HUDテキストの表示数
		private int showingHudTextNum;

		// ミスの表示
		private string missStr;

		// elvezoSysボタンの最終入力時間管理
		private float lastInputTimeElvezoSysBtn;

		// 使用スキルを格納
		private SkillData nowSelectSkill;
		// 使用スキル(アイテム)を格納
		private SkillData itemUseSkillData;
		// アイテムを格納
		private ItemData nowSelectItem;
		// 属性を格納
		private ELEMENT nowSelectElement;

		// スキル戻し先用の記録（敵選択地点）
		private int nowTargetEnemyIndex;

		// **********************************************
		// メソッド
		// **********************************************

		/// <summary>
		/// 更新
		/// </summary>
		private void Update() {
			// Nothing is read while the battle pause flag is set, the start button included, so a
			// pause already in force cannot be opened a second time.
			if( Pauser.CheckPauseFlag( PAUSE_FLAG.BATTLE ) ) {
				return;
			}

			// 時間経過中のみ操作を受け付ける
			if( BattleManager.NowBattleState != BATTLE_STATE.ACTIVE_TIME && BattleManager.NowBattleState != BATTLE_STATE.WAIT_TIME ) {
				return;
			}

			// バトルポーズ
			if( InputManager.IsStart && GuiManager.CanOpenBattlePauseWindow ) {
				Debug.Log( "バトルポーズ開始" );
				// Battle logic, animators and rigid bodies are paused together while the pause
				// window is open; returning skips the rest of this frame's input.
				Pauser.Pause( PAUSE_FLAG.BATTLE, PAUSE_FLAG.ANIMATOR, PAUSE_FLAG.RIGID_BODY );
				GuiManager.ShowBattlePauseWindow();
				return;
			}

			// Cursor positions are refreshed every frame, but only during target selection.
			if( nowState == STATE.SELECT_TARGET ) {
				UpdateCursorPosOnTarget();
			}

			// ElvezoSystemボタン（連打は受け付けない）
			if( InputManager.IsSquare ) {
				// A press counts only if more than ELVEZO_SYS_BTN_INTERVAL (0.4 s) has passed
				// since the previous press. Presses that are turned away also restamp the time, so
				// mashing every 0.3 s keeps the window shut until the player pauses.
				if( enableElvezoSysInput && Time.time - lastInputTimeElvezoSysBtn > ELVEZO_SYS_BTN_INTERVAL ) {
					OnDecideElvezoSystem();
				}
				lastInputTimeElvezoSysBtn = Time.time;
			}

			// Menu input needs an active player and a selected slot; the ElvezoSystem button
			// above works without one.
			if( !IsActivePlayer || nowPlayerIndex < 0 || nowCommandIndex < 0 ) {
				return;
			}

			// Only one menu action runs per frame, in this priority: decide, cancel, then up,
			// down, left and right from the stick or d-pad; each handler below dispatches on
			// nowState.
			if( InputManager.IsCircle ) {
				OnDecide();
			} else if( InputManager.IsCross ) {
				OnCancel();
			} else if( InputManager.GetLeftStick( InputManager.JOYSTICK.NOW_INPUT_UP, true ) || InputManager.IsDpadUp ) {
				OnUp();
			} else if( InputManager.GetLeftStick( InputManager.JOYSTICK.NOW_INPUT_DOWN, true ) || InputManager.IsDpadDown ) {
				OnDown();
			} else if( InputManager.GetLeftStick( InputManager.JOYSTICK.NOW_INPUT_LEFT, true ) || InputManager.IsDpadLeft ) {
				OnLeft();
			} else if( InputManager.GetLeftStick( InputManager.JOYSTICK.NOW_INPUT_RIGHT, true ) || InputManager.IsDpadRight ) {
				OnRight();
			}
		}

		/// <summary>
		/// バトル開始時の初期化
		/// </summary>
		/// <returns>The coroutine.</returns>
		public IEnumerator InitializeCoroutine( bool isFirst = false ) {
			// Selection state is reset to nothing selected before any UI work, and
			// itemUseSkillData is cleared, so Update finds nowState NONE and indexes of -1 during
			// the waits below and ignores menu input.
			CheckProcessingTime( "バトル" );

			nowState = STATE.NONE;
			prevState = STATE.NONE;

			nowPlayerIndex = -1;
			nowCommandIndex = -1;
			nowTargetIndex = -1;
			showingHudTextNum = 0;

			enableElvezoSysInput = false;
			lastInputTimeElvezoSysBtn = 0;

			// アイテムスキル情報
			itemUseSkillData.Clear();

			// スキル戻し先用の記録（敵選択地点）
			nowTargetEnemyIndex = -1;

			// UI is prepared once per object: createdUi stays true afterwards, so later battles
			// reuse the same objects and the same HUD pools.
			if (createdUi == false) {
				// A null command UI means nothing was assigned in the scene, so everything is
				// loaded by CreateUiCoroutine; otherwise the assigned objects only need to start
				// hidden.
				if (uiBattlePlayerCommand == null) {
					yield return GameManager.StartIE( CreateUiCoroutine() ); // UIの生成
				} else {
					// 非アクティブにだけしておきたい奴ら
					if (uiBattleScrollList != null) {
						uiBattleScrollList.Initialize();
					}
					for (int i = 0; i < uiBattleSightCursor.Length; i++) {
						if (uiBattleSightCursor[i] != null) {
							uiBattleSightCursor[i].gameObject.SetActive(false);
						}
					}
					if (uiBattleAutoElvezoMsg != null) {
						uiBattleAutoElvezoMsg.gameObject.SetActive(false);
					}
					if (uiSysTxtSkillName != null) {
						uiSysTxtSkillName.gameObject.SetActive(false);
						CanvasGroup cvsGrp = uiSysTxtSkillName.GetComponent<CanvasGroup>();
						if (cvsGrp != null) {
							cvsGrp.alpha = 0;
						}
					}
					if (uiSysTxtSkillMsg != null) {
						uiSysTxtSkillMsg.gameObject.SetActive(false);
						CanvasGroup cvsGrp = uiSysTxtSkillMsg.GetComponent<CanvasGroup>();
						if (cvsGrp != null) {
							cvsGrp.alpha = 0;
						}
					}
					for (int i = 0; i < uiBattleElvezoSysAnnounce.Length; i++) {
						if (uiBattleElvezoSysAnnounce[i] != null) {
							uiBattleElvezoSysAnnounce[i].gameObject.SetActive(false);
						}
					}

					createdUiObj = null;
					createdUi = true;
				}

				// HudTextプールの作成
				CreateHudTextPool();
				// The pool built just above reads goPrefabHudTexts, which CreateUiCoroutine fills
				// and which must otherwise be assigned in the scene. Moving the HUD parent to last
				// sibling makes floating texts draw over every other child of the window.
				transHudParent.SetAsLastSibling();
			}

			// Command, resource and status UIs start hidden on every initialization, whether the
			// UI was just built or reused.
			uiBattlePlayerCommand.SetActive(false, false);
			uiBattleNeedRes.SetActive(false, false);
			for (int i = 0; i < uiBattleStatusList.Count; i++) {
				uiBattleStatusList[i].gameObject.SetActive(false);
			}

			// With isFirst false, a status frame is shown for each party member and the menu
			// enters SELECT_COMMAND; with isFirst true these steps are skipped and nowState stays
			// NONE. Party member i uses status frame i and command slot i, so the party must not
			// be larger than uiBattleStatusList.
			if (!isFirst) {   // コルーチンでやっていた初期化を終わらせてしまう
				// プレイヤーのステータスUIの初期化
				List<PlayerControl> partyMembers = FieldPartyManager.Member;
				for (int i = 0; i < partyMembers.Count; i++) {
					UiBattlePlayerStatus btlStatus = uiBattleStatusList[i];
					int nowHp = partyMembers[i].charaParam.Hp;
					int maxHp = partyMembers[i].charaParam.MaxHp;
					short nowMp = partyMembers[i].charaParam.Mp;
					short maxMp = partyMembers[i].charaParam.MaxMp;
					int charaId = partyMembers[i].charaParam.CharaId;
					string displayName = partyMembers[i].charaParam.Name;
					StartCoroutine( btlStatus.ShowCoroutine( nowHp, maxHp, nowMp, maxMp, charaId, displayName ) );
					uiBattlePlayerCommand.SetCharaId( i, charaId );
				}

				nowState = STATE.SELECT_COMMAND;
			}

			// メッセージのキャッシュ
			ParameterManager.GetUIMessageData( "BTL09", out missStr );           // ミス
			// missStr, loaded just above, replaces an empty MISS value in ShowHudTextCoroutine.
			// The caller resumes only 0.25 s later, after the status show coroutines started above
			// have had that time to run.
			yield return new WaitForSeconds( 0.25f );

			CheckProcessingTime( "バトル" );
		}

		/// <summary>
		/// バトル終了時の処理
		/// </summary>
		/// <returns>The coroutine.</returns>
		public IEnumerator CloseCoroutine() {
			// The ElvezoSystem window is shut first so no new press is taken. Teardown then waits
			// until every HUD text coroutine and both skill texts have finished; showingHudTextNum
			// also counts texts still queued for a slot.
			EndElvezoSystemInput();

			while (showingHudTextNum > 0 || uiSysTxtSkillName.IsShowing || uiSysTxtSkillMsg.IsShowing) {
				yield return 0;
			}

			// Order: cursors are hidden and their character info cleared, target flashing stops,
			// the lists and the pending item skill are cleared, then each status frame starts its
			// own close coroutine.
			HideCharaSightCursor();
			ClearCharaSightCursor();
			BattleManager.ClearTargetColorFlash();
			uiBattleScrollList.ClearScrollList();
			uiBattleScrollList.Initialize();
			uiBattleNeedRes.SetActive(false, false);
			itemUseSkillData.Clear();
			uiBattlePlayerCommand.SetActive(false, false);
			uiBattlePlayerCommand.ClearCharaId();
			uiBattleAutoElvezoMsg.Hide();
			for (int i = 0; i < uiBattleStatusList.Count; i++) {
				StartCoroutine( uiBattleStatusList[i].CloseCoroutine() );
			}

			// Waits at least one frame, then keeps waiting; the loop ends only when every status
			// frame reports activeSelf false.
			bool wait = true;
			while( wait ) {
				yield return 0;


				wait = false;
				for( int i = 0; i < uiBattleStatusList.Count; i++ ) {
					if( uiBattleStatusList[i].gameObject.activeSelf ) {
						wait = true;
					}
				}

			}
		}

		/// <summary>
		/// UIを隠す
		/// </summary>
		public void HideUi() {
			// Hides this window and the feed window by disabling their Graphic components rather
			// than deactivating objects, so the GameObjects and their coroutines stay active.
			// Calling HideUi twice without ShowUi keeps the states recorded by the first call.
			HideUiGraphic( this );
			HideUiGraphic( GuiManager.FeedWindow );
		}

		/// <summary>
		/// UIを表示する
		/// </summary>
		public void ShowUi() {
			// Restores the recorded states, then clears the record so the next HideUi starts
			// afresh. Graphics created after HideUi are not in the record and are left as they
			// are.
			ShowUiGraphic( this );
			ShowUiGraphic( GuiManager.FeedWindow );
			uiGraphicEnableDic.Clear();
		}

		/// <summary>
		/// Componentの子要素に対して、UiGraphicの表示判定を切る
		/// </summary>
		private void HideUiGraphic( Component rootComponent ) {
			// The true argument includes inactive children, so graphics under objects that are
			// switched off at this moment are recorded and restored as well.
			Graphic[] graphics = rootComponent.GetComponentsInChildren<Graphic>( true );
			if( !graphics.IsNullOrEmpty() ) {
				for( int i = 0; i < graphics.Length; i++ ) {
					// Graphics already recorded are skipped, so a second hide cannot overwrite a
					// stored true with the false set by the first.
					if( !uiGraphicEnableDic.ContainsKey( graphics[i] ) ) {
						uiGraphicEnableDic.Add( graphics[i], graphics[i].enabled );
						graphics[i].enabled = false;
					}
				}
			}
		}

		/// <summary>
		/// Componentの子要素に対して、UiGraphicの表示判定を戻す
		/// </summary>
		private void ShowUiGraphic( Component rootComponent ) {
			Graphic[] graphics = rootComponent.GetComponentsInChildren<Graphic>( true );
			if( !graphics.IsNullOrEmpty() ) {
				for( int i = 0; i < graphics.Length; i++ ) {
					if( uiGraphicEnableDic.ContainsKey( graphics[i] ) ) {
						graphics[i].enabled = uiGraphicEnableDic[graphics[i]];
					}
				}
			}
		}

		/// <summary>
		/// HP表示更新
		/// </summary>
		public void UpdateHp( int playerIndex, int nowValue, int maxValue ) {
			// Indexes outside the status list are ignored silently; the MP, gauge and count-up
			// updates use the same guard.
			if( playerIndex < 0 || playerIndex >= uiBattleStatusList.Count ) {
				return;
			}

			UiBattlePlayerStatus btlStatus = uiBattleStatusList[playerIndex];
			btlStatus.SetHp( nowValue, maxValue, true );
		}

		/// <summary>
		/// MP表示更新
		/// </summary>
		public void UpdateMp( int playerIndex, short nowValue, short maxValue ) {
			if( playerIndex < 0 || playerIndex >= uiBattleStatusList.Count ) {
				return;
			}

			UiBattlePlayerStatus btlStatus = uiBattleStatusList[playerIndex];
			btlStatus.SetMp( nowValue, maxValue );
		}

		/// <summary>
		/// 戦技ポイント表示更新
		/// </summary>
		public void UpdateAtbGauge( int playerIndex, float nowValue, float maxValue ) {
			// The gauge fill is the ratio of the two values, e.g. 30 of 60 gives 0.5.
			if( playerIndex < 0 || playerIndex >= uiBattleStatusList.Count ) {
				return;
			}

			// 本来、MAXは1
			float fillAmount = nowValue / maxValue;
			uiBattleStatusList[playerIndex].SetAtbGauge( fillAmount );
		}

		/// <summary>
		/// カウントアップ表示
		/// </summary>
		/// <param name="playerIndex">Player index.</param>
		public void ShowCountUp( int playerIndex, string countUpMsgId, int val ) {
			if( playerIndex < 0 || playerIndex >= uiBattleStatusList.Count ) {
				return;
			}

			uiBattleStatusList[playerIndex].ShowCountUp( countUpMsgId, val );
		}

		/// <summary>
		/// コマンドの有効無効化
		/// </summary>
		public void SetActiveCommand( int playerIndex, bool active ) {
			// Called when a player becomes ready or stops being ready; playerIndex is checked
			// against the command UI's slot count, not the status list.
			if( playerIndex < 0 || playerIndex >= uiBattlePlayerCommand.CharaCount ) {
				return;
			}

			// リストの有効無効化
			if( active || ( !active && !IsActivePlayer ) ) {
				uiBattlePlayerCommand.SetActive( active, true );
			}
			uiBattlePlayerCommand.UpdateLrCursorActive();

			// 有効化
			if( active ) {
				// まだ1つでも進行していなければ、有効かつ1つ目の項目を選ぶ
				if( nowPlayerIndex < 0 ) {
					int commandIdx = 0;
					SetSaveCommandPosition(playerIndex, ref commandIdx); // 記録術によるCM位置修正
					SetCursorPosOnCommand( playerIndex, commandIdx );
				} else {
					uiBattlePlayerCommand.UpdateSkillCoopItem( nowPlayerIndex );
				}
			} else {
				// カーソル選択発動中だったら戻す
				if( nowPlayerIndex == playerIndex ) {
					nowState = STATE.SELECT_COMMAND;
					prevState = STATE.NONE;
					HideCharaSightCursor();
					BattleManager.ClearTargetColorFlash();
					uiBattleScrollList.ClearScrollList();
					itemUseSkillData.Clear();
					BattleManager.SetBattleStateWait( false );
					if( IsActivePlayer ) {
						NextSelectCommand();
					}
				}

				// 全員有効じゃないなら、未設定
				if( !IsActivePlayer ) {
					// With nobody active, both indexes return to -1, which makes Update stop
					// handling menu input, and the selection marker on the status frames is
					// removed.
					nowPlayerIndex = -1;
					nowCommandIndex = -1;
					UpdateCommandSelectCharaCursor();
				}
			}
		}

		/// <summary>
		/// プレイヤー選択カーソル
		/// </summary>
		public void UpdateCommandSelectCharaCursor() {
			// Exactly one frame shows the marker, the one matching nowPlayerIndex; with -1 none
			// does.
			for( int i = 0; i < uiBattleStatusList.Count; i++ ) {
				uiBattleStatusList[i].SetSelectCursorActive( i == nowPlayerIndex );
			}
		}

		/// <summary>
		/// ゲージ更新
		/// </summary>
		public void UpdateElvezoGauge( int playerIndex, ref ActiveTimeParam atParam ) {
			// The gauge holds up to three stocks of 100 points, and the clamp is written back
			// through ref atParam. The bar shows the part above the full stocks, e.g. 250 points
			// with stock 2 gives 50 and a fill of 0.5. At 300 points the bar is forced full
			// whatever the stock, e.g. stock 3 would otherwise give 0.
			if( playerIndex < 0 || playerIndex >= uiBattleStatusList.Count ) {
				return;
			}

			atParam.elvezoGaugePoint = Mathf.Clamp( atParam.elvezoGaugePoint, 0f, 300f );
			float secondStockGauge = atParam.elvezoGaugePoint - atParam.elvezoGaugeStock * 100;
			if( atParam.elvezoGaugePoint >= 300f ) {
				secondStockGauge = 100f;
			}

			float fillAmount = secondStockGauge / 100f;
			uiBattleStatusList[playerIndex].SetElvezoGauge( fillAmount, atParam.elvezoGaugeStock );
		}

		/// <summary>
		/// ElvezoSystem入力開始
		/// </summary>
		public void StartElvezoSystemInput( Transform transUser ) {
			// 開始エフェクトとSEもここで再生
			EffectManager.PlayEffectNoLoad( "eff_coop_0101_01_02", transUser.position + BattleCommon.ELVEZO_SYS_EFFECT_OFFSET );
			// Opens a 0.5 s window for the ElvezoSystem button, with the effect played at the
			// user's position plus BattleCommon.ELVEZO_SYS_EFFECT_OFFSET. The timer coroutine is
			// kept in ieElvezoSysCoroutine so a press can stop it early.
			SoundManager.PlaySE( CueSheetSE.SE_BTL_INTERVENE_IPTR_START, AudioPlayerCri.seCategory.seCategoryMain );
			enableElvezoSysInput = true;
			ieElvezoSysCoroutine = ElvezoSystemTimeCoroutine();
			StartCoroutine( ieElvezoSysCoroutine );
		}

		/// <summary>
		/// Null when no timer runs; set by StartElvezoSystemInput and cleared either by the
		/// coroutine itself on timeout or by OnDecideElvezoSystem on a press.
		/// </summary>
		private IEnumerator ieElvezoSysCoroutine = null;		// ElvezoSystemボタン押下待ちコルーチン
		/// <summary>
		/// ElvezoSystem制限時間待ち
		/// </summary>
		private IEnumerator ElvezoSystemTimeCoroutine() {
			// The 0.5 s is counted only in frames where the battle is not paused; the first yield
			// comes before any time is added, so the window lasts at least one frame.
			float timeCount = 0;
			while( timeCount < 0.5f ) {
				yield return 0;

				if(Pauser.CheckPauseFlag(PAUSE_FLAG.BATTLE)) {
					continue;
				}
				timeCount += Time.deltaTime;
			}

			// A press may already have ended input. In that case OnDecideElvezoSystem stops this
			// coroutine, so this branch only handles a timeout.
			if( enableElvezoSysInput ) {
				EndElvezoSystemInput();
			}

			ieElvezoSysCoroutine = null;
		}

		/// <summary>
		/// ElvezoSystem入力終了
		/// </summary>
		private void EndElvezoSystemInput() {
			enableElvezoSysInput = false;
		}

		/// <summary>
		/// ElvezoSystemボタン押下
		/// </summary>
		public void OnDecideElvezoSystem() {
			// Public, so it can be called from outside as well as from Update; it does not check
			// enableElvezoSysInput itself. Stopping the timer here, rather than letting it run
			// out, keeps it from ending any window opened afterwards.
			BattleManager.StartElvezoSystem();

			if( ieElvezoSysCoroutine != null ) {
				StopCoroutine( ieElvezoSysCoroutine );
				ieElvezoSysCoroutine = null;
			}

			EndElvezoSystemInput();
		}

		/// <summary>
		/// ElvezoSystem発動アナウンス
		/// </summary>
		public void ShowElvezoSysAnnounce( string elvezoSysName ) {
			// Uses the first announcer that is not showing; when all are busy the name is not
			// shown.
			for( int i = 0; i < uiBattleElvezoSysAnnounce.Length; i++ ) {
				if( !uiBattleElvezoSysAnnounce[i].IsShowing ) {
					uiBattleElvezoSysAnnounce[i].Show( elvezoSysName );
					break;
				}
			}
		}

		/// <summary>
		/// 自動ElvezoSystemメッセージの表示
		/// </summary>
		public void ShowAutoElvezoSystemMessage( AutoElvezoSystemData autoElvezoSysData ) {
			uiBattleAutoElvezoMsg.Show( autoElvezoSysData );
		}

		/// <summary>
		/// ターゲットカーソル表示開始
		/// </summary>
		private void ShowCharaSightCursor( int showNum ) {

			// Turns on the first showNum cursors and ignores counts past the array length; a count
			// below 1 hides all of them instead.
			if( showNum < 1 ) {
				HideCharaSightCursor();
				return;
			}

			// 表示を行う
			for( int i = 0; i < showNum; i++ ) {
				if( i >= 0 && i < uiBattleSightCursor.Length ) {
					uiBattleSightCursor[i].gameObject.SetActive( true );
				}
			}

		}

		/// <summary>
		/// ターゲットカーソル表示終了
		/// </summary>
		private void HideCharaSightCursor() {
			for( int i = 0; i < uiBattleSightCursor.Length; i++ ) {
				uiBattleSightCursor[i].gameObject.SetActive( false );
			}
		}

		/// <summary>
		/// ターゲットカーソル位置設定
		/// </summary>
		private void SetCursorPosOnTarget( List<int> targetIndexList ) {
			// Entry i of the list gets cursor i, so targets past the cursor count get neither a
			// cursor nor a flash, and null characters are skipped. Afterwards nowTargetIndex is
			// the first entry, e.g. [4, 5, 6] leaves 4.
			if( targetIndexList.IsNullOrEmpty() ) {
				return;
			}

			// ターゲットを光らせる
			// ターゲットが複数いるなら、その分表示を行う
			for( int i = 0; i < targetIndexList.Count; i++ ) {
				if( i >= 0 && i < uiBattleSightCursor.Length ) {
					BattleCharacter target = BattleManager.BattleCharaList[targetIndexList[i]];
					if( target == null ) {
						continue;
					}
					uiBattleSightCursor[i].SetCursorPosition( rectTransform, target, nowSelectSkill );
					BattleManager.SetTargetColorFlash( targetIndexList[i] );
				}
			}

			nowTargetIndex = targetIndexList[0];
		}

		/// <summary>
		/// カーソル位置更新
		/// </summary>
		private void UpdateCursorPosOnTarget() {
			// Re-places every cursor each frame, passing null for the character, unlike
			// SetCursorPosOnTarget, which names one.
			for( int i = 0; i < uiBattleSightCursor.Length; i++ ) {
				uiBattleSightCursor[i].SetCursorPosition( rectTransform, null );
			}
		}

		/// <summary>
		/// ターゲットカーソルキャラ情報クリア
		/// </summary>
		private void ClearCharaSightCursor() {
			for( int i = 0; i < uiBattleSightCursor.Length; i++ ) {
				uiBattleSightCursor[i].ClearCharaInfo();
			}
		}

		/// <summary>
		/// バトルHudTextの表示開始
		/// </summary>
		/// <param name="target">Target.</param>
		/// <param name="valueStr">Value string.</param>
		public void ShowHudText(Transform target, string valueStr, HUD_TXT_TYPE hudTxtType) {
			// Returns at once; the text is shown by a coroutine over roughly the next 2 s.
			StartCoroutine( ShowHudTextCoroutine( target, valueStr, hudTxtType ) );
		}

		/// <summary>
		/// バトルHudTextの表示開始
		/// </summary>
		/// <returns>The hud text coroutine.</returns>
		private IEnumerator ShowHudTextCoroutine(Transform target, string valueStr, HUD_TXT_TYPE hudTxtType) {
			// Types without a prefab are dropped before the counter is raised, so they never hold
			// up CloseCoroutine.
			int hudIndex = (int)hudTxtType;
			if( goPrefabHudTexts.Length <= hudIndex ) {
				Debug.LogWarning( "存在しないHUDタイプです hudTxtType：" + hudTxtType.ToString() );
				yield break;
			}

			// The counter is raised here and lowered at the very end, so it also covers time spent
			// waiting below, while showingHudTextList only holds texts already placed.
			showingHudTextNum++;

			// ミスの標記はここで出す
			if (hudTxtType == HUD_TXT_TYPE.MISS) {
				// An empty MISS value takes the cached text. Because the check below compares with
				// missStr after this step, a MISS with no text of its own is not delayed, while
				// one with custom text is treated like a buff.
				if( valueStr.IsNullOrEmpty() ) {
					valueStr = missStr;
				}
			}

			// 表記がかぶらないよう諸々出すようなのは、表示しているHUDテキストが消える瞬間までbreak
			if( hudTxtType == HUD_TXT_TYPE.BUFF ||
				hudTxtType == HUD_TXT_TYPE.BUFF_CRITICAL ||
				hudTxtType == HUD_TXT_TYPE.DEBUFF ||
				hudTxtType == HUD_TXT_TYPE.DEBUFF_CRITICAL ||
				hudTxtType == HUD_TXT_TYPE.KILL ||
				( hudTxtType == HUD_TXT_TYPE.MISS && valueStr != missStr )
			) {
				// Stacked status texts on one target are spaced out: this waits while any placed
				// text on the same target still has delay left, so a second buff appears after 0.4
				// s of unpaused play.
				while( showingHudTextList.FindIndex( x => x.target == target && x.delayWaitTime > 0f ) >= 0 ) {
					yield return 0;
				}
			}

			// HudTextがプールにあるか確認
			HudTextInfo hudText = null;
			// The first inactive object of this type is reused; when all are in use the pool grows
			// by one, and it never shrinks.
			for( int i = 0; i < poolHudTexts[hudIndex].Count; i++ ) {
				if( poolHudTexts[hudIndex][i].gameObject.activeSelf == false ) {
					hudText = poolHudTexts[hudIndex][i];
					break;
				}
			}

			// プールになければ生成して追加
			if( hudText == null ) {
				GameObject go = Instantiate( goPrefabHudTexts[hudIndex] );
				hudText = new HudTextInfo( go );
				hudText.gameObject.SetActive( false );
				hudText.rectTrans.SetParent( transHudParent, false );
				poolHudTexts[hudIndex] = poolHudTexts[hudIndex].SafeAdd( hudText );
			}

			// 表示の初期化
			hudText.gameObject.SetActive( true );
			// Moving to last sibling draws the newest text over older ones.
			hudText.rectTrans.SetAsLastSibling();

			// The text is overwritten only when a value is given, so an empty value shows whatever
			// the pooled object last held.
			if( !valueStr.IsNullOrEmpty() && hudText.uiText != null ) {
				hudText.uiText.text = valueStr;
			}

			// アニメーションを再度再生
			if( hudText.anim != null ) {
				hudText.anim.enabled = true;
				hudText.anim.Play( GetHudTextAnimationName( hudTxtType ) );
			}

			// Offset search: start at the target's own spot, and while any placed text, on any
			// target, lies within 55 units of the offset, add a random step of up to 27.5 units on
			// each axis. E.g. with one text at (0,0) a step to (20,-10) is still too close, about
			// 22 units, so further steps are added until the distance reaches 55.
			Vector2 offset = Vector2.zero;
			// 表示重複防止用オフセットを作る
			while( true ) {
				// 現在表示しているHudTextを探して重複している限り重複しない場所を探し続ける
				if( showingHudTextList.FindIndex( x => Vector2.Distance( offset, x.offset ) < HUD_OVERLAY_DISTANCE ) < 0 ) {
					// 最初はオフセット0で重複していないか確かめ、何もなければループ終了
					break;
				}

				// 表示場所からランダムで出す
				float offsetX = UnityEngine.Random.Range( -1f, 1f );
				float offsetY = UnityEngine.Random.Range( -1f, 1f );

				offset += new Vector2( offsetX * HUD_OVERLAY_DISTANCE / 2, offsetY * HUD_OVERLAY_DISTANCE / 2 );
			}
			// The offset is in UI units from the target's screen position and stays fixed for the
			// whole showing.
			hudText.target = target;
			hudText.offset = offset;

			// The same set of types as the wait above; only these start with a delay, and that
			// delay is what later texts on the same target wait out.
			if( hudTxtType == HUD_TXT_TYPE.BUFF ||
				hudTxtType == HUD_TXT_TYPE.BUFF_CRITICAL ||
				hudTxtType == HUD_TXT_TYPE.DEBUFF ||
				hudTxtType == HUD_TXT_TYPE.DEBUFF_CRITICAL ||
				hudTxtType == HUD_TXT_TYPE.KILL ||
				( hudTxtType == HUD_TXT_TYPE.MISS && valueStr != missStr )
			) {
				hudText.delayWaitTime = HUD_TEXT_BUFF_DEBUFF_KILL_WAIT_TIME;
			}

			// 表示リストに追加
			showingHudTextList.Add( hudText );

			// The text follows the target for 2 s of unpaused time; paused frames neither move it
			// nor count toward the time.
			float timeCount = 0f;

			while( timeCount < HUD_TEXT_SHOW_TIME ) {
				if (Pauser.CheckPauseFlag(PAUSE_FLAG.BATTLE)) {
					yield return 0;
					continue;
				}
				// UI座標を取得
				Vector2 pos = GuiManager.GetUiPosFromWorldPos( target.position, rectTransform );

				// オフセット位置から 各HudTextがかぶらないように散らす
				hudText.rectTrans.SetAnchoredPosition( pos.x + offset.x, pos.y + offset.y );

				yield return 0;
				timeCount += Time.deltaTime;

				// Counted down after each frame; once it reaches zero, queued texts for this
				// target may show.
				if( hudText.delayWaitTime > 0 ) {
					hudText.delayWaitTime -= Time.deltaTime;
				}
			}

			// Cleanup order: leave the placement list, deactivate so the object counts as free in
			// the pool, reset the per-show fields, then lower the counter that CloseCoroutine
			// waits on.
			showingHudTextList.Remove( hudText );
			hudText.gameObject.SetActive( false );

			// キャラクターが消えてしまってもクリアできるようにここで初期化
			hudText.Clear();

			showingHudTextNum--;
		}

		/// <summary>
		/// HudTextのAnimator再生用のステート名取得
		/// </summary>
		/// <returns>The hud text animation name.</returns>
		string GetHudTextAnimationName( HUD_TXT_TYPE _type ) {
			// Maps each type to an Animator state played from the start; damage and MISS share one
			// state, and the critical buff and debuff types share the plain ones. Every member
			// except NUM is listed, so null comes back only for NUM.
			string aniName = null;
			switch( _type )
			{
			// ダメージ系、これは色味が変わるだけ
			case HUD_TXT_TYPE.DAMAGE_HP:
			case HUD_TXT_TYPE.DAMAGE_MP:
			case HUD_TXT_TYPE.MISS:
				aniName = "ui_btl_txt_01";			// default
				break;

			// 回復系、色味と表示するテキストで使い分ける
			case HUD_TXT_TYPE.RECOVERY_HP:
			case HUD_TXT_TYPE.RECOVERY_MP:
				aniName = "ui_btl_txt_02";			// cure
				break;
			case HUD_TXT_TYPE.CRITICAL:
				aniName = "ui_btl_txt_03";			// critical
				break;

			// バフデバフ
			case HUD_TXT_TYPE.BUFF:
			case HUD_TXT_TYPE.BUFF_CRITICAL:
				aniName = "ui_btl_txt_07";
				break;
			case HUD_TXT_TYPE.DEBUFF:
			case HUD_TXT_TYPE.DEBUFF_CRITICAL:
				aniName = "ui_btl_txt_08";
				break;
			case HUD_TXT_TYPE.KILL:
				aniName = "ui_btl_txt_09";
				break;
			}

			return aniName;
		}

		/// <summary>
		/// スキル名表示
		/// </summary>
		public void ShowSkillName(string text, bool isEnemy, float showTime = -1) {
			// showTime, -1 by default, and isEnemy are passed through unchanged to
			// UiSystemText.Show; nothing is shown if the skill name UI was never assigned.
			if( uiSysTxtSkillName != null ) {
				uiSysTxtSkillName.Show( text, true, 1, showTime, isEnemy );
			}
		}

		/// <summary>
		/// スキルメッセージ表示
		/// </summary>
		public void ShowSkillMessage(string text, float showTime = -1) {
			if( uiSysTxtSkillMsg != null ) {
				// フェードなしに連続表示したいのでこのCount指定
				uiSysTxtSkillMsg.Show( text, true, 1, showTime );
			}
		}

		/// <summary>
		/// 所持リソースとコストUIの表示
		/// </summary>
		public void ShowNeedRes( ref SkillData skill, bool enableAnimation = true ) {
			// Costs are set before the panel is activated, so it does not appear with the previous
			// skill's values.
			uiBattleNeedRes.SetResources( ref skill );
			uiBattleNeedRes.SetActive( true, enableAnimation );
		}

		/// <summary>
		/// 所持リソースとコストUIの非表示
		/// </summary>
		public void HideNeedRes( bool enableAnimation = true ) {
			uiBattleNeedRes.SetActive( false, enableAnimation );
		}

		/// <summary>
		/// UI上でのバフデバフエフェクト表示
		/// </summary>
		public EffectUnit SetBuffDebuffEffectOnUi( BattleCharacter chara, BuffDebuffEffect buffDebuffEffect ) {
			// Enemies have no UI here, so they get null. The effect goes under a child found by
			// buffDebuffEffect.parentName in either the command UI or the status frame at the
			// character's battleCharaIndex, which is thus taken as the status slot; with no such
			// child, null is returned.
			if( chara.IsEnemy ) {
				return null;
			}

			EffectUnit effectUnit = null;
			// エフェクトの親を設定
			Transform parentTrans = null;
			switch( buffDebuffEffect.effectType ) {
			case BuffDebuffGlobalData.EFFECT_TYPE.UI_COMMAND:

				parentTrans = uiBattlePlayerCommand.transform.FindInChildren( buffDebuffEffect.parentName );
				break;

			case BuffDebuffGlobalData.EFFECT_TYPE.UI_STATUS:

				parentTrans = uiBattleStatusList[chara.battleCharaIndex].transform.FindInChildren( buffDebuffEffect.parentName );
				break;
			default:
				break;
			}

			// エフェクトを表示する
			if( parentTrans != null ) { 
				effectUnit = EffectManager.PlayEffect( buffDebuffEffect.effectId, buffDebuffEffect.offsetPos, parentTrans, false );
			}

			// コマンドUI上のエフェクトは、選択中のキャラ以外なら止めておく
			if( buffDebuffEffect.effectType == BuffDebuffGlobalData.EFFECT_TYPE.UI_COMMAND ) {
				if( nowPlayerIndex != chara.battleCharaIndex ) {
					if( effectUnit != null ) {
						effectUnit.Stop();
					}
				}
			}

			return effectUnit;
		}

		/// <summary>
		/// UI上でのバフデバフエフェクト表示更新
		/// </summary>
		private void UpdateBuffDebuffEffectOnUiCommand() {

			// Run on every command cursor change: for each living player, effects on the command
			// UI play only while that player is nowPlayerIndex, and Replay or Stop is called only
			// when the playing state has to change.
			for( int i = 0; i < BattleManager.BattleCharaList.Count; i++ ) {
				BattleCharacter chara = BattleManager.BattleCharaList[i];
				if( !chara.IsLivePlayer ) {
					continue;
				}

				List<EffectUnit> effectList = chara.GetBuffDebuffEffectOnUiCommandList();
				if( effectList.IsNullOrEmpty() ) {
					continue;
				}

				for( int j = 0; j < effectList.Count; j++ ) {
					// 選択中のキャラかどうかで表示・非表示を切り替え
					EffectUnit effectUnit = effectList[j];
					if( chara.battleCharaIndex == nowPlayerIndex ) {
						if( !effectUnit.IsPlaying ) {
							effectUnit.Replay();
						}
					} else {
						if( effectUnit.IsPlaying ) {
							effectUnit.Stop();
						}
					}
				}
			}
		}


		/// <summary>
		/// バトルコマンドの選択
		/// </summary>
		private void SetCursorPosOnCommand( int playerIndex, int commandIndex ) {
			// Both indexes are clamped first, e.g. command 7 with 4 enabled commands becomes 3;
			// playerIndex also indexes BattleCharaList here.
			playerIndex = Mathf.Clamp( playerIndex, 0, uiBattlePlayerCommand.CharaCount - 1 );
			commandIndex = Mathf.Clamp( commandIndex, 0, uiBattlePlayerCommand.EnableBattleCommandCount - 1 );

			// 記録術のアクションコマンド保存
			if (SaveDataManager.GetCursorMemoryType() == UiCursorMemoryType.Command || SaveDataManager.GetCursorMemoryType() == UiCursorMemoryType.All) {
				BattleCharacter btlChara = BattleManager.BattleCharaList[ playerIndex ];
				btlChara.charaParam.NowActionCommand = (short)commandIndex;
			}

			// 有効でなければ何もしない
			if( !uiBattlePlayerCommand.IsActive( playerIndex ) ) {
				return;
			}

			uiBattlePlayerCommand.UpdateSkillCoopItem( playerIndex );

			uiBattlePlayerCommand.SetBattleCommandCursor( commandIndex );
			nowPlayerIndex = playerIndex;
			nowCommandIndex = commandIndex;

			UpdateCommandSelectCharaCursor();

			UpdateBuffDebuffEffectOnUiCommand();
		}

		/// <summary>
		/// バトルコマンドの選択決定
		/// </summary>
		private void OnDecideSelectCommand() {
			// The element is reset on every command decision, so only a skill that went through
			// element selection carries an element to SetUseSkillPlayer.
			BattleCharacter btlChara = BattleManager.BattleCharaList[ nowPlayerIndex ];
			nowSelectElement = ELEMENT.NONE;

			// コマンド種別ごとの処理
			BATTLE_COMMAND_TYPE commandType = uiBattlePlayerCommand.GetBattleCommandType( nowCommandIndex );
			switch( commandType ) {
			// こうげき
			case BATTLE_COMMAND_TYPE.ATTACK:

				// Any failure below returns with no sound and no state change. When targets are
				// found, cancelling from target selection returns straight to the command menu.
				int attackSkillId = btlChara.charaParam.commandSkillList[0].skillId;
				// こうげきはスキルリストの先頭を使用する
				if( !BattleCommon.IsAvailableSkill( btlChara, attackSkillId, true ) ) {
					// これが使用できなければ失敗
					return;
				}

				// 使用するスキルを取得
				if( !ParameterManager.GetSkillData( attackSkillId, out nowSelectSkill ) ) {
					// これが使用できなければ失敗
					return;
				}

				// ターゲットをセットする
				if(InitTarget() ) {
					prevState = STATE.SELECT_COMMAND;
					nowState = STATE.SELECT_TARGET;
					SoundManager.PlaySE( CueSheetSE.SE_BTL_OPERAT_DECIDE, AudioPlayerCri.seCategory.seCategoryMain );
				}
				break;

			// スキル
			case BATTLE_COMMAND_TYPE.SKILL:

				// スキルが使用可能かは考慮せず選択可能に
				// →スキルが発動出来るのに裏パーティのキャラが暗い文字で表示されたり、
				// →裏パーティキャラのスキルが突然明るくなったりすると分かりにくいだろうから
				
				// 麻痺にかかっていたらスキル選べない
				if( btlChara.IsDebuff( DEBUFF_TYPE.PARALYSIS ) ) {
					Debug.LogWarning( "麻痺にかかっているため、スキルが使えません" );
					return;
				}

				// スキル一覧を取得
				List<CharacterParameter.CommandSkill> commandSkillList = btlChara.charaParam.commandSkillList;
				// A count of 1 or less means only entry 0 exists, and that entry is the one attack
				// uses.
				if( commandSkillList.Count <= 1 ) {
					// スキルを使用不可
					Debug.LogWarning( "バトル中に使用可能なスキルを所持していません" );
					return;
				}

				prevState = STATE.SELECT_COMMAND;
				nowState = STATE.SELECT_SKILL;
				SoundManager.PlaySE( CueSheetSE.SE_BTL_OPERAT_DECIDE, AudioPlayerCri.seCategory.seCategoryMain );

				// スキルリストを作成
				uiBattleScrollList.InitSkillList( nowPlayerIndex );
				break;

			// アイテム
			case BATTLE_COMMAND_TYPE.ITEM:

				// アイテムのデータを取得
				if( !ItemManager.HaveBattleItem ) {
					// アイテムを使用不可
					Debug.LogWarning( "バトル中に使用可能なアイテムを所持していません" );
					return;
				}

				prevState = STATE.SELECT_COMMAND;
				nowState = STATE.SELECT_ITEM;
				SoundManager.PlaySE( CueSheetSE.SE_BTL_OPERAT_DECIDE, AudioPlayerCri.seCategory.seCategoryMain );

				// アイテムリストを作成
				uiBattleScrollList.InitItemList();
				break;
				
			default:
				break;
			}
		}

		/// <summary>
		/// バトルコマンドの選択 (Up)
		/// </summary>
		private void OnUpSelectCommand() {
			// Moves one step up with wrap, e.g. from 0 with 4 enabled commands to 3. Only that
			// neighbour is tried: if it cannot be chosen, the cursor stays and no sound plays.
			if( !IsActivePlayer ) {
				return;
			}

			// 上の選択可能な箇所に動かす
			int targetIndex = nowCommandIndex - 1;
			if( targetIndex < 0 ) {
				targetIndex = uiBattlePlayerCommand.EnableBattleCommandCount - 1;
			}

			// 選択不可なら移動しない
			if( !uiBattlePlayerCommand.IsEnableBattleCommand( targetIndex ) ) {
				// 1度見たが移動先無いので、何もせず
				targetIndex = -1;
			}

			// -1でなければ移動して良し
			if( targetIndex >= 0 ) {
				SetCursorPosOnCommand( nowPlayerIndex, targetIndex );
				SoundManager.PlaySE( CueSheetSE.SE_BTL_OPERAT_CURSOR, AudioPlayerCri.seCategory.seCategoryMain );
			}
		}

		/// <summary>
		/// バトルコマンドの選択 (Down)
		/// </summary>
		private void OnDownSelectCommand() {
			// Mirror of the up move, wrapping from the last enabled command to 0.
			if( !IsActivePlayer ) {
				return;
			}

			// 下の選択可能な箇所に動かす
			int targetIndex = nowCommandIndex + 1;
			if( targetIndex >= uiBattlePlayerCommand.EnableBattleCommandCount ) {
				targetIndex = 0;
			}

			// 選択不可なら移動しない
			if( !uiBattlePlayerCommand.IsEnableBattleCommand( targetIndex ) ) {
				// 1度見たが移動先無いので、何もせず
				targetIndex = -1;
			}

			// -1でなければ移動して良し
			if( targetIndex >= 0 ) {
				SetCursorPosOnCommand( nowPlayerIndex, targetIndex );
				SoundManager.PlaySE( CueSheetSE.SE_BTL_OPERAT_CURSOR, AudioPlayerCri.seCategory.seCategoryMain );
			}
		}

		/// <summary>
		/// バトルコマンドの選択 (Left)
		/// </summary>
		private void OnLeftSelectCommand() {
			// Walks left with wrap until an active player is found or the walk comes back to the
			// current one, e.g. with 3 slots, current 0 and slot 2 inactive, it tries 2 and then
			// 1. If no other player is active it lands on the current player, who is selected
			// again, and the sound still plays.
			if( !IsActivePlayer ) {
				return;
			}

			// 行動可能なプレイヤーを探す
			int targetIndex = nowPlayerIndex - 1;
			if( targetIndex < 0 ) {
				targetIndex = uiBattlePlayerCommand.CharaCount - 1;
			}

			// 有効なプレイヤーでなければ、プレイヤー配置分ある有効なキャラを見る
			while( true ) {
				// 有効なら終了
				if( uiBattlePlayerCommand.IsActive( targetIndex ) ) {
					break;
				}

				// 現在のプレイヤーなら終了
				if( targetIndex == nowPlayerIndex ) {
					break;
				}

				if( targetIndex <= 0 ) {
					targetIndex = uiBattlePlayerCommand.CharaCount - 1;
				} else {
					targetIndex--;
				}
			}

			// 移動してよし
			if( targetIndex >= 0 ) {
				// Without cursor memory, nowCommandIndex carries over unchanged, so the new
				// player's cursor opens on the same row, clamped to their command count.
				SetSaveCommandPosition(targetIndex, ref nowCommandIndex);
				SetCursorPosOnCommand( targetIndex, nowCommandIndex );
				uiBattlePlayerCommand.PlayPushAnimLrCursor( false );
				SoundManager.PlaySE( CueSheetSE.SE_BTL_OPERAT_CURSOR, AudioPlayerCri.seCategory.seCategoryMain );
			}
		}

		/// <summary>
		/// バトルコマンドの選択 (Right)
		/// </summary>
		private void OnRightSelectCommand() {
			// Mirror of OnLeftSelectCommand, walking right, wrapping from the last slot to 0 and
			// playing the right-hand push animation.
			if( !IsActivePlayer ) {
				return;
			}

			// 行動可能なプレイヤーを探す
			int targetIndex = nowPlayerIndex + 1;
			if( targetIndex >= uiBattlePlayerCommand.CharaCount ) {
				targetIndex = 0;
			}

			// 有効なプレイヤーでなければ、プレイヤー配置分ある有効なキャラを見る
			while( true ) {
				// 有効なら終了
				if( uiBattlePlayerCommand.IsActive( targetIndex ) ) {
					break;
				}

				// 現在のプレイヤーなら終了
				if( targetIndex == nowPlayerIndex ) {
					break;
				}

				if( targetIndex >= uiBattlePlayerCommand.CharaCount - 1 ) {
					targetIndex = 0;
				} else {
					targetIndex++;
				}
			}

			// 移動してよし
			if( targetIndex >= 0 ) {
				SetSaveCommandPosition(targetIndex, ref nowCommandIndex);
				SetCursorPosOnCommand( targetIndex, nowCommandIndex );
				uiBattlePlayerCommand.PlayPushAnimLrCursor( true );
				SoundManager.PlaySE( CueSheetSE.SE_BTL_OPERAT_CURSOR, AudioPlayerCri.seCategory.seCategoryMain );
			}
		}

		/// <summary>
		/// 次の操作可能なプレイヤーコマンド選択
		/// </summary>
		private void NextSelectCommand() {
			// 行動可能なプレイヤーを探す
			int targetIndex = nowPlayerIndex + 1;
			// First scans from the slot after the current one to the end, then, if nothing was
			// found, from slot 0 through all slots, the current one included. E.g. with 3 slots,
			// current 1, slot 2 inactive and slot 0 active: the first pass ends at -1 and the
			// second picks 0.
			if( targetIndex >= uiBattlePlayerCommand.CharaCount ) {
				targetIndex = 0;
			}

			// 有効なプレイヤーを見る
			for( int i = targetIndex; i < uiBattlePlayerCommand.CharaCount; i++ ) {
				// 有効なら終了
				if( uiBattlePlayerCommand.IsActive( i ) ) {
					targetIndex = i;
					break;
				}

				// 1度見たが移動先無いので、何もせず
				targetIndex = -1;
			}

			// なければ先頭から有効なプレイヤーを探す（この時は現在のプレイヤー以外も見る）
			if( targetIndex < 0 ) {
				for( int i = 0; i < uiBattlePlayerCommand.CharaCount; i++ ) {
					// 有効なら終了
					if( uiBattlePlayerCommand.IsActive( i ) ) {
						targetIndex = i;
						break;
					}
				}
			}

			// 移動してよし
			if( targetIndex >= 0 ) {
				SetSaveCommandPosition(targetIndex, ref nowCommandIndex);
				SetCursorPosOnCommand( targetIndex, nowCommandIndex );
			}
		}

		/// <summary>
		/// 行動コマンド位置記録を反映させ不要であれば上書き
		/// </summary>
		private void SetSaveCommandPosition(int playerIndex, ref int commandIndex)
        {
			// Overwrites commandIndex with the character's stored NowActionCommand only when
			// cursor memory is Command or All; otherwise the caller's value stays.
			// SetCursorPosOnCommand clamps the result later.
			if (SaveDataManager.GetCursorMemoryType() == UiCursorMemoryType.Command || SaveDataManager.GetCursorMemoryType() == UiCursorMemoryType.All)
			{
				BattleCharacter btlChara = BattleManager.BattleCharaList[playerIndex];
				commandIndex = btlChara.charaParam.NowActionCommand;
			}
        }

		/// <summary>
		/// ターゲットの初期化
		/// </summary>
		private bool InitTarget() {
			// ターゲット一覧
			List<int> targetIndexList = BattleCommon.GetDefaultSkillTargetIndexList( ref nowSelectSkill, nowPlayerIndex, ref nowTargetEnemyIndex, itemUseSkillData);
			// BattleCommon builds the default list from nowTargetEnemyIndex, passed by ref, and
			// itemUseSkillData, so a remembered enemy or an item-wide skill can shape it. An empty
			// list means the choice cannot go on: false is returned and nothing is shown or
			// changed.
			if (targetIndexList.IsNullOrEmpty()) {
				Debug.Log( "対象のターゲットが見つからないため、使用不可。" );
				return false;
			}

			// デフォルト対象に全体なので、移動出来ない
			if( nowSelectSkill.IsTargetAll || nowSelectSkill.IsTargetPlayerAndEnemyAll ) {
				// Movement is locked whenever the default already covers a whole group or only the
				// user. IsTargetItemToAll turns a single-character kind into a whole group, since
				// && binds tighter than ||.
				enableMoveCharaSightCursor = false;
			}
			// デフォルト対象に味方全体なので、移動出来ない
			else if( nowSelectSkill.IsTargetAllLiveDeadPlayer ||
					 nowSelectSkill.IsTargetLiveDeadPlayer && itemUseSkillData.IsTargetItemToAll) {
				enableMoveCharaSightCursor = false;
			}
			// デフォルト対象に死んでいる味方全体なので、移動出来ない
			else if( nowSelectSkill.IsTargetAllDeadPlayer ||
					 nowSelectSkill.IsTargetDeadPlayer && itemUseSkillData.IsTargetItemToAll ) {
				enableMoveCharaSightCursor = false;
			}
			// デフォルト対象に生きている味方全体なので、移動出来ない
			else if( nowSelectSkill.IsTargetAllPlayer ||
					 nowSelectSkill.IsTargetPlayer && itemUseSkillData.IsTargetItemToAll ) {
				enableMoveCharaSightCursor = false;
			}
			// デフォルト対象に敵全体なので、移動出来ない
			else if( nowSelectSkill.IsTargetAllEnemy ||
					 nowSelectSkill.IsTargetEnemy && itemUseSkillData.IsTargetItemToAll ) {
				enableMoveCharaSightCursor = false;
			}
			// デフォルト対象に自分と敵全体なので、移動出来ない
			else if( nowSelectSkill.IsTargetSelfAndRivalAll ) {
				enableMoveCharaSightCursor = false;
			}
			// デフォルト対象に自分なので、移動出来ない
			else if( nowSelectSkill.IsTargetSelf ) {
				enableMoveCharaSightCursor = false;
			} else {
				enableMoveCharaSightCursor = true;
			}

			// UI表示開始
			ShowCharaSightCursor( targetIndexList.Count );
			SetCursorPosOnTarget( targetIndexList );
			BattleManager.SetBattleStateWait( true );
			return true;
		}

		/// <summary>
		/// ターゲットの選択決定
		/// </summary>
		private void OnDecideSelectTarget() {
			// ターゲットキャラクターを算出する
			BattleCharacter chara = BattleManager.BattleCharaList[ nowPlayerIndex ];
			// The final list follows the same group kinds, checked in the same order, as
			// InitTarget, so a locked cursor and the characters hit agree; single targets use
			// nowTargetIndex, the character under the cursor.
			List<BattleCharacter> targetList = null;

			// The enemy under the cursor is remembered so the next default enemy target can start
			// there.
			if( nowSelectSkill.IsTargetEnemy ) {
				// 敵選択地点を記録
				nowTargetEnemyIndex = nowTargetIndex;
			}

			// 対象全体
			if( nowSelectSkill.IsTargetAll || nowSelectSkill.IsTargetPlayerAndEnemyAll ) {
				targetList = BattleManager.BattleCharaList.FindAll( x => x.IsLive );
			}
			// 味方全体
			else if (nowSelectSkill.IsTargetAllLiveDeadPlayer ||
					 ( nowSelectSkill.IsTargetLiveDeadPlayer && itemUseSkillData.IsTargetItemToAll ) ) {
				targetList = BattleManager.BattleCharaList.FindAll( x => x.IsPlayer );
			}
			// 味方全体（死亡）
			else if( nowSelectSkill.IsTargetAllDeadPlayer ||
					 ( nowSelectSkill.IsTargetDeadPlayer && itemUseSkillData.IsTargetItemToAll ) ) {
				targetList = BattleManager.BattleCharaList.FindAll( x => x.IsDeadPlayer );
			}
			// 味方全体（生存）
			else if( nowSelectSkill.IsTargetAllPlayer ||
					 ( nowSelectSkill.IsTargetPlayer && itemUseSkillData.IsTargetItemToAll ) ) {
				targetList = BattleManager.BattleCharaList.FindAll( x => x.IsLivePlayer );
			}
			// 敵全員
			else if( nowSelectSkill.IsTargetAllEnemy ||
					 ( nowSelectSkill.IsTargetEnemy && itemUseSkillData.IsTargetItemToAll ) ) {
				targetList = BattleManager.BattleCharaList.FindAll( x => x.IsLiveEnemy );
			}
			// 自分と敵全体
			else if( nowSelectSkill.IsTargetSelfAndRivalAll ) {
				targetList = targetList.SafeAddRange( BattleManager.BattleCharaList.FindAll( x => x.IsLiveEnemy ) );
				targetList = targetList.SafeAdd( chara );
			}
			// 自分
			else if( nowSelectSkill.IsTargetSelf ) {
				targetList = targetList.SafeAdd( chara );
			}
			//自分もしくは敵
			else if(nowSelectSkill.IsTargetSelfAndRival) {
				targetList = targetList.SafeAdd( BattleManager.BattleCharaList[nowTargetIndex] );
				targetList = targetList.SafeAdd( chara);
			}
			// 味方ひとり or 敵ひとり
			else {
				targetList = targetList.SafeAdd( BattleManager.BattleCharaList[nowTargetIndex] );
			}

			// ブレイクアウトは対象から外す
			targetList.RemoveAll( x => x.IsBuffAny( BUFF_TYPE.BREAKAWAY, BUFF_TYPE.SELF_BREAKAWAY ) );

			// 透明状態の敵は対象から外す
			targetList.RemoveAll( x => x.IsEnemy && x.IsBuffAny( BUFF_TYPE.INVISIBLE ) );

			// ターゲットが1つも無い時は弾く
			if( targetList.IsNullOrEmpty() ) {
				// If every target was filtered out, nothing happens and the menu stays in target
				// selection, so the player can move the cursor or cancel.
				return;
			}

			// アイテム一覧から来ていたら
			if( prevState == STATE.SELECT_ITEM ) {
				// Taken only when the item list led here. itemUseSkillData, the skill that opened
				// the item list if any, is handed over and then cleared, and SetActiveCommand ends
				// this player's command and moves the menu on.
				chara.SetUseItemPlayer( targetList, nowSelectItem, ref itemUseSkillData );
				itemUseSkillData.Clear();

				// スクロールリストを切る
				uiBattleScrollList.ClearScrollList();

				// アイテム使用開始
				SetActiveCommand( nowPlayerIndex, false );
			}
			// それ以外はスキル使用
			else {
				// 使用可能か再確認
				if( !BattleCommon.IsAvailableSkill( chara, nowSelectSkill.id, true ) ) {
					// Availability is checked again at decision time; if it fails, the menu stays
					// in target selection.
					return;
				}

				// 協力技スキルなら、自分＋ユーザーがスキル使用者になる
				List<BattleCharacter> userChars = null;
				// For a coop skill every listed user loses their command slot, each found by
				// matching charaId against the command UI slots; each SetActiveCommand call may
				// move nowPlayerIndex to another player.
				if( nowSelectSkill.IsCoop ) {
					userChars = nowSelectSkill.GetCoopUserList();
				} else {
					userChars = userChars.SafeAdd( chara );
				}

				// スキル使用を設定
				chara.SetUseSkillPlayer( userChars, targetList, ref nowSelectSkill, true, false, false, nowSelectElement );

				// ユーザーたちのキャラIDからキャラ位置を取得し、コマンドを終了させる
				for (int charaIdx = 0; charaIdx < userChars.Count; charaIdx++)
				{
					int charaId = userChars[charaIdx].charaParam.CharaId;
					for (int commandIdx = 0; commandIdx < uiBattlePlayerCommand.CharaCount; commandIdx++)
					{
						if (uiBattlePlayerCommand.GetCharaId(commandIdx) == charaId)
						{
							SetActiveCommand(commandIdx, false);
							break;
						}
					}
				}

				// 1つ前の状態がスキル一覧なら、スキル一覧を終わらせる
				if( prevState == STATE.SELECT_SKILL ) {
					uiBattleScrollList.ClearScrollList();
				}
			}

			// 待機状態を解除
			BattleManager.SetBattleStateWait(false);
			BattleManager.ClearTargetColorFlash();
			nowState = STATE.SELECT_COMMAND;
			prevState = STATE.NONE;
			SoundManager.PlaySE( CueSheetSE.SE_BTL_OPERAT_DECIDE, AudioPlayerCri.seCategory.seCategoryMain );

			// カーソルを非表示に
			HideCharaSightCursor();
		}

		/// <summary>
		/// ターゲットの選択キャンセル
		/// </summary>
		private void OnCancelSelectTarget() {
			// 大元の選択に戻る
			switch( prevState ) {
			// Returns to the state in prevState. From the command menu the battle wait is always
			// lifted; from a list, the list is re-enabled and the wait is lifted only when
			// SaveDataManager.IsActiveTimeWait() is false, so with that setting on, time stays
			// held while the player is back in the list.
			case STATE.NONE:
				break;
			case STATE.SELECT_COMMAND:
				
				nowState = STATE.SELECT_COMMAND;
				SetCursorPosOnCommand( nowPlayerIndex, nowCommandIndex );

				// 敵選択地点を記録
				if( nowSelectSkill.IsTargetEnemy ) {
					// The enemy under the cursor is remembered even on cancel, so reopening
					// targeting starts from it.
					nowTargetEnemyIndex = nowTargetIndex;
				}

				// 選択中の内容を終わらせる
				BattleManager.SetBattleStateWait( false );
				break;

			case STATE.SELECT_SKILL:

				nowState = STATE.SELECT_SKILL;
				uiBattleScrollList.ChangeActiveState( true );

				// 敵選択地点を記録
				if( nowSelectSkill.IsTargetEnemy ) {
					nowTargetEnemyIndex = nowTargetIndex;
				}

				// 行動中のままの場合は、ここで切断しなくて良い
				if( !SaveDataManager.IsActiveTimeWait() ) {
					// 選択中の内容を終わらせる
					BattleManager.SetBattleStateWait( false );
				}
				break;

			case STATE.SELECT_ITEM:

				nowState = STATE.SELECT_ITEM;
				uiBattleScrollList.ChangeActiveState( true );
				

				// 行動中のままの場合は、ここで切断しなくて良い
				if( !SaveDataManager.IsActiveTimeWait() ) {
					// 選択中の内容を終わらせる
					BattleManager.SetBattleStateWait( false );
				}
				break;

			case STATE.SELECT_ELEMENT:

				nowState = STATE.SELECT_ELEMENT;
				uiBattleScrollList.ChangeActiveState( true );


				// 行動中のままの場合は、ここで切断しなくて良い
				if( !SaveDataManager.IsActiveTimeWait() ) {
					// 選択中の内容を終わらせる
					BattleManager.SetBattleStateWait( false );
				}
				break;

			case STATE.SELECT_TARGET:
				break;
			default:
				break;
			}

			// prevState is cleared in every case, so a further cancel runs the restored state's
			// own cancel handler.
			prevState = STATE.NONE;
			SoundManager.PlaySE( CueSheetSE.SE_BTL_OPERAT_CANCEL, AudioPlayerCri.seCategory.seCategoryMain );
			// カーソルを非表示に
			HideCharaSightCursor();
			BattleManager.ClearTargetColorFlash();
		}

		// 次(前)のターゲットを選ぶ
		private void OnNextSelectTarget( bool isNext ) {
			// Moves a single cursor to the next or previous candidate by battleCharaIndex.
			// Candidates come from the skill's single-target kind, with living enemies as the
			// fallback, minus breakaway characters and invisible enemies.
			if( !enableMoveCharaSightCursor ) {
				return;
			}

			List<BattleCharacter> chara = null;
			// 対象が生死問わず味方
			if( nowSelectSkill.IsTargetLiveDeadPlayer ) {
				chara = BattleManager.BattleCharaList.FindAll( x => x.IsPlayer );
			}
			// 対象が死亡キャラのみ
			else if( nowSelectSkill.IsTargetDeadPlayer ) {
				chara = BattleManager.BattleCharaList.FindAll( x => x.IsDeadPlayer );
			}
			// 対象がプレイヤーのみ
			else if( nowSelectSkill.IsTargetPlayer ) {
				chara = BattleManager.BattleCharaList.FindAll( x => x.IsLivePlayer );
			}
			// 対象が敵のみ
			else {
				chara = BattleManager.BattleCharaList.FindAll( x => x.IsLiveEnemy );
			}

			// ブレイクアウトは対象から外す
			chara.RemoveAll( x => x.IsBuffAny( BUFF_TYPE.BREAKAWAY, BUFF_TYPE.SELF_BREAKAWAY ) );

			// 透明状態の敵は対象から外す
			chara.RemoveAll( x => x.IsEnemy && x.IsBuffAny( BUFF_TYPE.INVISIBLE ) );

			// ターゲットが1つも無い時は弾く
			if( chara.IsNullOrEmpty() ) {
				return;
			}

			List<int> targetIndexList = new List<int>();
			int targetIndex = -1;

			// 次のキャラクター
			if( isNext ) {
				// Next is the first candidate with a higher index, wrapping to the first; previous
				// is the last with a lower index, wrapping to the last. E.g. candidates listed as
				// 3, 4, 6 with the cursor on 6: next gives 3 and previous gives 4.
				BattleCharacter nextChara = chara.FirstOrDefault( x => x.battleCharaIndex > nowTargetIndex );
				if( nextChara != null ) {
					targetIndex = nextChara.battleCharaIndex;
				} else {
					targetIndex = chara.First().battleCharaIndex; // 最後の場合は最初に戻る
				}

			}
			// 前のキャラクター
			else {
				BattleCharacter backChara = chara.LastOrDefault( x => x.battleCharaIndex < nowTargetIndex );
				if( backChara != null ) {
					targetIndex = backChara.battleCharaIndex;
				} else {
					targetIndex = chara.Last().battleCharaIndex; // 最初の場合は最後に戻る
				}
			}

			targetIndexList.Add( targetIndex );

			SetCursorPosOnTarget( targetIndexList );

			SoundManager.PlaySE( CueSheetSE.SE_BTL_OPERAT_CURSOR, AudioPlayerCri.seCategory.seCategoryMain );
		}

		/// <summary>
		/// スキルの選択決定
		/// </summary>
		private void OnDecideSelectSkill() {
			// スキル変数の初期化
			if( !uiBattleScrollList.GetNowSelectedSkill( out nowSelectSkill ) ) {
				Debug.LogWarning("スキル情報取得失敗");
				return;
			}

			// 選択可能かあらためて調べる
			BattleCharacter chara = BattleManager.BattleCharaList[nowPlayerIndex];

			// The skill leads to one of three next steps, checked in this order: the item list
			// when it targets items, the element list when it lets the player pick an element,
			// otherwise straight to targeting.
			if( !BattleCommon.IsAvailableSkill( chara, nowSelectSkill.id, true, false, false, false, 100, true ) ) {
				// 使用できなければ終わり
				return;
			}

			// アイテムを対象とするスキルなら、まず先にアイテムを選択させる
			if( nowSelectSkill.IsTargetItemAny ) {
				// The skill waits in itemUseSkillData while the item list is shown;
				// OnDecideSelectItem then replaces nowSelectSkill with the item's own skill, and
				// the item path in OnDecideSelectTarget hands both over.
				itemUseSkillData = nowSelectSkill;
				
				// スクロールリストを切る
				uiBattleScrollList.ClearScrollList();

				prevState = STATE.SELECT_COMMAND; // プレビューに戻ると使用コストの扱いが変になるので
				nowState = STATE.SELECT_ITEM;
				SoundManager.PlaySE( CueSheetSE.SE_BTL_OPERAT_DECIDE, AudioPlayerCri.seCategory.seCategoryMain );

				// アイテムリストを作成
				uiBattleScrollList.InitItemList();
			}

			// 属性選択可能なスキル
			else if( nowSelectSkill.HasSelectElement ) {
				// 選択属性をクリア
				nowSelectElement = ELEMENT.NONE;

				// スクロールリストを切る
				uiBattleScrollList.ClearScrollList();

				prevState = STATE.SELECT_COMMAND; // プレビューに戻ると使用コストの扱いが変になるので
				nowState = STATE.SELECT_ELEMENT;
				SoundManager.PlaySE( CueSheetSE.SE_BTL_OPERAT_DECIDE, AudioPlayerCri.seCategory.seCategoryMain );

				// 属性リストを作成
				uiBattleScrollList.InitElementList();
			}

			// ターゲットの設定を行う
			else if( InitTarget() ) {
				// The list stays but is made inactive, so cancelling from targeting can re-enable
				// it.
				uiBattleScrollList.ChangeActiveState( false );

				prevState = STATE.SELECT_SKILL;
				nowState = STATE.SELECT_TARGET;
				SoundManager.PlaySE( CueSheetSE.SE_BTL_OPERAT_DECIDE, AudioPlayerCri.seCategory.seCategoryMain );
			}
		}

		/// <summary>
		/// スキルの選択キャンセル
		/// </summary>
		private void OnCancelSelectSkill() {
			// スクロールリストを切る
			uiBattleScrollList.ClearScrollList();
			// デフォルトにカーソルを戻しておく
			nowState = STATE.SELECT_COMMAND;
			// The command cursor is placed again on the same player and row, which also refreshes
			// the selection marker and the command UI effects.
			SetCursorPosOnCommand( nowPlayerIndex, nowCommandIndex );
			prevState = STATE.NONE;
			SoundManager.PlaySE( CueSheetSE.SE_BTL_OPERAT_CANCEL, AudioPlayerCri.seCategory.seCategoryMain );
		}

		/// <summary>
		/// アイテムの決定
		/// </summary>
		private void OnDecideSelectItem() {
			// アイテムデータ
			if( !uiBattleScrollList.GetNowSelectedItem(out nowSelectItem) ) {
				Debug.LogWarning("アイテム情報取得失敗で選択不可");
				return;
			}

			// 使用可能か再度チェックする
			BattleCharacter chara = BattleManager.BattleCharaList[nowPlayerIndex];

			// 使用できなければ終わり
			if( !BattleCommon.IsAvailableItem( chara, nowSelectItem.type, nowSelectItem.param.id, true ) ) {
				return;
			}

			// 使用可能スキルを取得する
			if( !ParameterManager.GetSkillData( nowSelectItem.param.skillId, out nowSelectSkill ) ) {
				//何らかのエラーで該当データが取れなかった場合は選択前に戻す
				OnCancelSelectItem();
				// Missing skill data for the item behaves like a cancel: the list closes and the
				// menu goes back to commands, with itemUseSkillData cleared.
				return;
			}

			// イベントバトルとボスバトルでは逃走アイテム使用不可
			if( nowSelectSkill.IsEscapeSkill ) {
				// Escape items are refused in event and boss battles; the message shows only with
				// battle help on and a non-empty text, and the item list stays open.
				if( BattleManager.IsEventBattle || BattleManager.IsBossBattle ) {
					Debug.Log( "イベントバトル or ボスバトルでは逃走アイテム  選択不可" );
					// ヘルプONの時だけ表示する
					if( SaveDataManager.IsBattleHelp() ) {
						string str;
						ParameterManager.GetUIMessageData( "BTL16", out str );
						if( !str.IsNullOrEmpty() ) {
							GuiManager.ShowSystemTextBattle( str );
						}
					}
					return;
				}
			}

			// ターゲットの設定を行う
			if( InitTarget() ) {
				uiBattleScrollList.ChangeActiveState( false );

				// SELECT_ITEM as prevState is what makes OnDecideSelectTarget take the item path.
				prevState = STATE.SELECT_ITEM;
				nowState = STATE.SELECT_TARGET;
				SoundManager.PlaySE( CueSheetSE.SE_BTL_OPERAT_DECIDE, AudioPlayerCri.seCategory.seCategoryMain );
			}
		}

		/// <summary>
		/// アイテムの選択キャンセル
		/// </summary>
		private void OnCancelSelectItem() {
			// スクロールリストを切る
			uiBattleScrollList.ClearScrollList();
			// デフォルトにカーソルを戻しておく
			itemUseSkillData.Clear();
			// Cancelling the item list always returns to the command menu, even when a skill
			// opened it, and forgets that skill.
			nowState = STATE.SELECT_COMMAND;
			SetCursorPosOnCommand( nowPlayerIndex, nowCommandIndex );
			prevState = STATE.NONE;
			SoundManager.PlaySE( CueSheetSE.SE_BTL_OPERAT_CANCEL, AudioPlayerCri.seCategory.seCategoryMain );
		}

		/// <summary>
		/// 属性の決定
		/// </summary>
		private void OnDecideSelectElement() {
			// 属性データ
			nowSelectElement = uiBattleScrollList.GetNowSelectedElement();
			// ELEMENT.NONE means no valid choice, so the menu stays in the element list.
			if( nowSelectElement == ELEMENT.NONE ) {
				Debug.LogWarning( "属性取得失敗で選択不可" );
				return;
			}

			// ターゲットの設定を行う
			if( InitTarget() ) {
				uiBattleScrollList.ChangeActiveState( false );

				// With SELECT_ELEMENT as prevState, the target decision takes the skill path and
				// passes nowSelectElement to SetUseSkillPlayer.
				prevState = STATE.SELECT_ELEMENT;
				nowState = STATE.SELECT_TARGET;
				SoundManager.PlaySE( CueSheetSE.SE_BTL_OPERAT_DECIDE, AudioPlayerCri.seCategory.seCategoryMain );
			}
		}

		/// <summary>
		/// 属性の選択キャンセル
		/// </summary>
		private void OnCancelSelectElement() {
			// スクロールリストを切る
			uiBattleScrollList.ClearScrollList();
			// デフォルトにカーソルを戻しておく
			nowState = STATE.SELECT_COMMAND;
			// Goes back to the command menu rather than the skill list; nowSelectElement keeps its
			// value until the next command decision resets it.
			SetCursorPosOnCommand( nowPlayerIndex, nowCommandIndex );
			prevState = STATE.NONE;
			SoundManager.PlaySE( CueSheetSE.SE_BTL_OPERAT_CANCEL, AudioPlayerCri.seCategory.seCategoryMain );
		}

		private void OnDecide() {
			// Dispatches the decide button by state; each handler sets the next state itself.
			switch( nowState ) {
			case STATE.NONE:

				break;

			case STATE.SELECT_COMMAND:

				OnDecideSelectCommand();
				break;

			case STATE.SELECT_SKILL:

				OnDecideSelectSkill();
				break;

			case STATE.SELECT_ITEM:

				OnDecideSelectItem();
				break;

			case STATE.SELECT_ELEMENT:

				OnDecideSelectElement();
				break;

			case STATE.SELECT_TARGET:

				OnDecideSelectTarget();
				break;
			}
		}

		private void OnCancel() {
			// Cancel does nothing in NONE or in the command menu; the other states step back
			// through their own handlers.
			switch( nowState ) {
			case STATE.NONE:

				break;

			case STATE.SELECT_COMMAND:

				// コマンド選択時はキャンセル不可
				break;

			case STATE.SELECT_SKILL:

				OnCancelSelectSkill();
				break;

			case STATE.SELECT_ITEM:

				OnCancelSelectItem();
				break;

			case STATE.SELECT_ELEMENT:

				OnCancelSelectElement();
				break;

			case STATE.SELECT_TARGET:

				OnCancelSelectTarget();
				break;
			}
		}

		private void OnUp() {
			// In the three list states the scroll list moves its own cursor; in targeting, up
			// selects the previous target.
			switch( nowState ) {
			case STATE.NONE:

				break;

			case STATE.SELECT_COMMAND:

				OnUpSelectCommand();
				break;

			case STATE.SELECT_SKILL:
			case STATE.SELECT_ITEM:
			case STATE.SELECT_ELEMENT:

				uiBattleScrollList.OnUpScrollList();
				break;

			case STATE.SELECT_TARGET:

				OnNextSelectTarget( false );
				break;
			}
		}

		private void OnDown() {
			switch( nowState ) {
			case STATE.NONE:

				break;

			case STATE.SELECT_COMMAND:

				OnDownSelectCommand();
				break;

			case STATE.SELECT_SKILL:
			case STATE.SELECT_ITEM:
			case STATE.SELECT_ELEMENT:

				uiBattleScrollList.OnDownScrollList();
				break;

			case STATE.SELECT_TARGET:

				OnNextSelectTarget( true );
				break;
			}
		}

		private void OnLeft() {
			// In target selection left acts like up, choosing the previous target, and right like
			// down, choosing the next.
			switch( nowState ) {
			case STATE.NONE:

				break;

			case STATE.SELECT_COMMAND:

				OnLeftSelectCommand();
				break;

			case STATE.SELECT_SKILL:
			case STATE.SELECT_ITEM:
			case STATE.SELECT_ELEMENT:

				uiBattleScrollList.OnLeftScrollList();
				break;

			case STATE.SELECT_TARGET:

				OnNextSelectTarget( false );
				break;
			}
		}

		private void OnRight() {
			switch( nowState ) {
			case STATE.NONE:

				break;

			case STATE.SELECT_COMMAND:

				OnRightSelectCommand();
				break;

			case STATE.SELECT_SKILL:

			case STATE.SELECT_ITEM:

			case STATE.SELECT_ELEMENT:

				uiBattleScrollList.OnRightScrollList();
				break;

			case STATE.SELECT_TARGET:

				OnNextSelectTarget( true );
				break;
			}
		}

		/// <summary>
		/// UI作成
		/// </summary>
		/// <returns>The UI coroutine.</returns>
		private IEnumerator CreateUiCoroutine() {
			// Loads every battle UI piece in sequence through GameManager.StartIE and
			// CreateUiObjFromResCoroutine, which leaves the new object in createdUiObj; each
			// result is read straight after its load and the field is reset before the next. The
			// three status frames are added in A, B, C order, which fixes their player indexes at
			// 0, 1 and 2.
			string parentName = "UiBattleWindow";

			// 生成はここですべて行う
			createdUiObj = null;
			// Each status frame gets its own container first, and the shared frame resource is
			// then created inside that container by name.
			yield return GameManager.StartIE( CreateUiObjFromResCoroutine( "ui_btl_0001_01", parentName, null, true ) ); //1PHP & MP
			createdUiObj = null;

			yield return GameManager.StartIE( CreateUiObjFromResCoroutine( "ui_btl_0001", "ui_btl_0001_01", "ui_btl_0001_A", false ) );
			uiBattleStatusList.Add( createdUiObj.gameObject.GetComponent<UiBattlePlayerStatus>() );
			createdUiObj = null;

			yield return GameManager.StartIE( CreateUiObjFromResCoroutine( "ui_btl_0001_02", parentName, null, true ) ); //2PHP & MP
			createdUiObj = null;

			yield return GameManager.StartIE( CreateUiObjFromResCoroutine( "ui_btl_0001", "ui_btl_0001_02", "ui_btl_0001_B", false ) );
			uiBattleStatusList.Add( createdUiObj.gameObject.GetComponent<UiBattlePlayerStatus>() );
			createdUiObj = null;

			yield return GameManager.StartIE( CreateUiObjFromResCoroutine( "ui_btl_0001_03", parentName, null, true ) ); //3PHP & MP
			createdUiObj = null;

			// The last argument is true only for the final instance made from a shared resource:
			// the third status frame here and the ninth sight cursor below.
			yield return GameManager.StartIE( CreateUiObjFromResCoroutine( "ui_btl_0001", "ui_btl_0001_03", "ui_btl_0001_C", true ) );
			uiBattleStatusList.Add( createdUiObj.gameObject.GetComponent<UiBattlePlayerStatus>() );
			createdUiObj = null;
					

			yield return GameManager.StartIE( CreateUiObjFromResCoroutine( "ui_btl_0002", parentName, null, true ) );		// 左下コマンド
			uiBattlePlayerCommand = createdUiObj.gameObject.GetComponent<UiBattlePlayerCommand>();
			createdUiObj = null;

			yield return GameManager.StartIE( CreateUiObjFromResCoroutine( "ui_btl_0003", parentName, null, true ) );		// 左側スクロールリスト
			uiBattleScrollList = createdUiObj.gameObject.GetComponent<UiBattleScrollList>();
			uiBattleScrollList.Initialize();
			createdUiObj = null;

			yield return GameManager.StartIE( CreateUiObjFromResCoroutine( "ui_btl_0004", parentName, null, true ) );		// 所持リソースとコスト
			uiBattleNeedRes = createdUiObj.gameObject.GetComponent<UiBattleNeedResources>();

			// Nine cursors named ui_btl_0005_0 to ui_btl_0005_8, all starting hidden.
			uiBattleSightCursor = new UiBattleSightCursor[9];
			for( int i = 0; i < uiBattleSightCursor.Length; i++ ) {			// ターゲットカーソル
				createdUiObj = null;
				bool unload = ( i == uiBattleSightCursor.Length - 1 );
				yield return GameManager.StartIE( CreateUiObjFromResCoroutine( "ui_btl_0005", parentName, "ui_btl_0005_" + i, unload ) );
				uiBattleSightCursor[i] = createdUiObj.gameObject.GetComponent<UiBattleSightCursor>();
				uiBattleSightCursor[i].gameObject.SetActive( false );
			}

			createdUiObj = null;
			yield return GameManager.StartIE( CreateUiObjFromResCoroutine( "ui_btl_0008", parentName, null, true ) ); // ElvezoSystem 自動発動メッセージ
			uiBattleAutoElvezoMsg = createdUiObj.gameObject.GetComponent<UiBattleAutoElvezoMessage>();
			uiBattleAutoElvezoMsg.gameObject.SetActive( false );

			createdUiObj = null;
			yield return GameManager.StartIE( CreateUiObjFromResCoroutine( "ui_btl_0007", parentName, null, true ) ); // スキルタイトル表示

			uiSysTxtSkillName = createdUiObj.gameObject.GetComponent<UiSystemText>();
			uiSysTxtSkillName.gameObject.SetActive( false );
			CanvasGroup sysTxtSkillNameCanvasGroup = uiSysTxtSkillName.GetComponent<CanvasGroup>();
			if( sysTxtSkillNameCanvasGroup != null ){
				sysTxtSkillNameCanvasGroup.alpha = 0;
			}

			createdUiObj = null;
			yield return GameManager.StartIE( CreateUiObjFromResCoroutine( "ui_btl_0010", parentName, null, true ) ); // スキルメッセージ表示

			uiSysTxtSkillMsg = createdUiObj.gameObject.GetComponent<UiSystemText>();
			uiSysTxtSkillMsg.gameObject.SetActive( false );
			CanvasGroup sysTxtSkillMsgCanvasGroup = uiSysTxtSkillMsg.GetComponent<CanvasGroup>();
			if( sysTxtSkillMsgCanvasGroup != null ) {
				sysTxtSkillMsgCanvasGroup.alpha = 0;
			}
			createdUiObj = null;


			// Six announcers, each from its own resource and hidden until ShowElvezoSysAnnounce
			// uses it.
			uiBattleElvezoSysAnnounce = new UiBattleElvezoSysAnnounce[6];

			yield return GameManager.StartIE( CreateUiObjFromResCoroutine( "ui_btl_0009_01", parentName, null, true ) );	// ElvezoSystem
			uiBattleElvezoSysAnnounce[0] = createdUiObj.gameObject.GetComponent<UiBattleElvezoSysAnnounce>();
			createdUiObj.gameObject.SetActive(false);
			yield return GameManager.StartIE( CreateUiObjFromResCoroutine( "ui_btl_0009_02", parentName, null, true ) );	// ElvezoSystem
			uiBattleElvezoSysAnnounce[1] = createdUiObj.gameObject.GetComponent<UiBattleElvezoSysAnnounce>();
			createdUiObj.gameObject.SetActive(false);
			yield return GameManager.StartIE( CreateUiObjFromResCoroutine( "ui_btl_0009_03", parentName, null, true ) );	// ElvezoSystem
			uiBattleElvezoSysAnnounce[2] = createdUiObj.gameObject.GetComponent<UiBattleElvezoSysAnnounce>();
			createdUiObj.gameObject.SetActive(false);
			yield return GameManager.StartIE( CreateUiObjFromResCoroutine( "ui_btl_0009_04", parentName, null, true ) );	// ElvezoSystem
			uiBattleElvezoSysAnnounce[3] = createdUiObj.gameObject.GetComponent<UiBattleElvezoSysAnnounce>();
			createdUiObj.gameObject.SetActive(false);
			yield return GameManager.StartIE( CreateUiObjFromResCoroutine( "ui_btl_0009_05", parentName, null, true ) );	// ElvezoSystem
			uiBattleElvezoSysAnnounce[4] = createdUiObj.gameObject.GetComponent<UiBattleElvezoSysAnnounce>();
			createdUiObj.gameObject.SetActive(false);
			yield return GameManager.StartIE( CreateUiObjFromResCoroutine( "ui_btl_0009_06", parentName, null, true ) );	// ElvezoSystem
			uiBattleElvezoSysAnnounce[5] = createdUiObj.gameObject.GetComponent<UiBattleElvezoSysAnnounce>();
			createdUiObj.gameObject.SetActive(false);

			createdUiObj = null;
			// HUD prefabs are only fetched here, not instantiated; CreateHudTextPool makes the
			// copies. Slot i holds the prefab for HUD_TXT_TYPE value i, so these calls must follow
			// the enum's order.
			goPrefabHudTexts = new GameObject[11];
			string _prefabPath;
			goPrefabHudTexts [0] = GuiManager.GetUiPrefab ("ui_btl_0006_01", out _prefabPath);
			goPrefabHudTexts [1] = GuiManager.GetUiPrefab ("ui_btl_0006_02", out _prefabPath);
			goPrefabHudTexts [2] = GuiManager.GetUiPrefab ("ui_btl_0006_03", out _prefabPath);
			goPrefabHudTexts [3] = GuiManager.GetUiPrefab ("ui_btl_0006_04", out _prefabPath);
			goPrefabHudTexts [4] = GuiManager.GetUiPrefab ("ui_btl_0006_05", out _prefabPath);
			goPrefabHudTexts [5] = GuiManager.GetUiPrefab ("ui_btl_0006_06", out _prefabPath);
			goPrefabHudTexts [6] = GuiManager.GetUiPrefab ("ui_btl_0006_07", out _prefabPath);
			goPrefabHudTexts [7] = GuiManager.GetUiPrefab ("ui_btl_0006_08", out _prefabPath);
			goPrefabHudTexts [8] = GuiManager.GetUiPrefab ("ui_btl_0006_09", out _prefabPath);
			goPrefabHudTexts [9] = GuiManager.GetUiPrefab ("ui_btl_0006_10", out _prefabPath);
			goPrefabHudTexts [10] = GuiManager.GetUiPrefab ("ui_btl_0006_11", out _prefabPath);

		// Marks the UI as built, so InitializeCoroutine skips creation in later battles.
		createdUi = true;
		}

		/// <summary>
		/// HudText用のプールを作成
		/// </summary>
		private void CreateHudTextPool() {
			// Builds one list per HUD type with HUD_POOL_CREATE_NUM[type] inactive copies parented
			// to transHudParent: 30 for DAMAGE_HP and 10 for each other type, 130 objects in all.
			// The array slots start null and take the list SafeAdd returns.
			poolHudTexts = new List<HudTextInfo>[(int)HUD_TXT_TYPE.NUM];
			for( int type = 0; type < poolHudTexts.Length; type++ ) {
				for( int i = 0; i < HUD_POOL_CREATE_NUM[type]; i++ ) {
					GameObject go = Instantiate( goPrefabHudTexts[type] );
					HudTextInfo hudInfo = new HudTextInfo( go );
					hudInfo.gameObject.SetActive( false );
					hudInfo.rectTrans.SetParent( transHudParent, false );
					poolHudTexts[type] = poolHudTexts[type].SafeAdd( hudInfo );
				}
			}
		}
	}
}
