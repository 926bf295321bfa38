//**************************************************
//Battle Managerクラス
//**************************************************
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Elvezo
{
	//バトル全体を管理するクラス
	public class BattleManager : SingletonMonoBehaviour<BattleManager> 
	{
		/// <summary>
		/// The battle state machine. It is NONE outside battle. StartEncount sets ENCOUNT and
		/// StartBattleCoroutine sets ACTIVE_TIME. SetBattleStateWait swaps ACTIVE_TIME and
		/// WAIT_TIME. BattleMainCoroutine sets DEAD, ESCAPE or RESULT, and EndResultCoroutine or
		/// GameOverCoroutine finally returns it to NONE. StartEncount does nothing unless the state
		/// is NONE, so a new encounter cannot begin until the end coroutines have finished.
		/// </summary>
		private BATTLE_STATE nowBattleState = BATTLE_STATE.NONE;	//現在バトル状態
		/// <summary>
		/// Every static accessor in this class reads or writes fields of
		/// SingletonMonoBehaviour&lt;BattleManager&gt;.Instance, so all of the static battle state
		/// is really instance state of that one object.
		/// </summary>
		public static BATTLE_STATE NowBattleState{get{return SingletonMonoBehaviour<BattleManager>.Instance.nowBattleState;}}
		/// <summary>
		/// Returns the manager's own list object, not a copy, so a caller that adds or removes
		/// entries changes the roster that every check below iterates.
		/// </summary>
		public static List<BattleCharacter> BattleCharaList{get{return SingletonMonoBehaviour<BattleManager>.Instance.battleCharaList;}} 	//バトルキャラリスト
		/// <summary>
		/// Filled by InitBattleCharacter with party members first, then active enemies, in that
		/// order. It is emptied by ClearBattleCharaList, which also destroys each BattleCharacter
		/// component.
		/// </summary>
		private List<BattleCharacter> battleCharaList = new List<BattleCharacter>();	//バトルキャラリスト

		/// <summary>
		/// Paths registered through AddLoadedMotion. Each one is passed to
		/// ResourceManager.UnLoadResource by EndResultCoroutine or GameOverCoroutine, and the list
		/// is then cleared.
		/// </summary>
		private List<string> loadedMotionPathList = new List<string>();	//読み込んだモーションのパスリスト

		/// <summary>
		/// Holds the FieldCharacter of each battle character, collected at the end of
		/// InitBattleCharacter. FixOverlapCharacter uses it, and it is cleared together with
		/// battleCharaList.
		/// </summary>
		private List<FieldCharacter> fieldCharaList = new List<FieldCharacter>();	//フィールドキャラリスト

		/// <summary>
		/// True while the elvezo input window is open or the elvezo coroutine is still running.
		/// </summary>
		public static bool IsElvezoSysActioning{get{return GuiManager.BattleWindow.enableElvezoSysInput || SingletonMonoBehaviour<BattleManager>.Instance.elvezoSysActioning;}}	//絆システムが使用中か
		/// <summary>
		/// The manager only stores this flag for other code. Nothing else in this class reads or
		/// writes coopElvezoSysActioning, and the same holds for the two flags below.
		/// </summary>
		public static bool CoopElvezoSysActioning										//共鳴絆システム(共鳴ボタンを押している最中か)
		{
			get{return SingletonMonoBehaviour<BattleManager>.Instance.coopElvezoSysActioning;}
			set{SingletonMonoBehaviour<BattleManager>.Instance.coopElvezoSysActioning = value;}
		}
		/// <summary>
		/// True from StartElvezoSystem until the next StartAction takes an action off the queue.
		/// </summary>
		public static bool IsElvezoSysValueEnable{get{return SingletonMonoBehaviour<BattleManager>.Instance.elvezoSysEnable;}}	//絆システムが有効か
		public static bool TurnElvezoSysActioning
		{
			get{return SingletonMonoBehaviour<BattleManager>.Instance.turnElvezoSysActioning;}
			set{SingletonMonoBehaviour<BattleManager>.Instance.turnElvezoSysActioning = value;}
		}
		public static bool IsAllElementElvezoSysActioning
		{
			get{return SingletonMonoBehaviour<BattleManager>.Instance.isAllElementElvezoSysActioning;}
			set{SingletonMonoBehaviour<BattleManager>.Instance.isAllElementElvezoSysActioning = value;}
		}
		/// <summary>
		/// Reading this property can change state. When the count-keeping character is no longer
		/// alive, the getter clears it first, so the count-keeping effect ends as soon as that
		/// character dies.
		/// </summary>
		public static bool IsElvezoSysCountNoReset						//絆システムCount維持キャラがいるか
		{
			get{
				// Clears the stored count-keeping character when it is no longer alive, before the
				// null check below.
				if(SingletonMonoBehaviour<BattleManager>.Instance.elvezoSysCountNoResetChara != null && !SingletonMonoBehaviour<BattleManager>.Instance.elvezoSysCountNoResetChara.IsLive){ClearElvezoSysCountNoResetChara();}
				return SingletonMonoBehaviour<BattleManager>.Instance.elvezoSysCountNoResetChara != null;
			}
		}
		/// <summary>
		/// Null while no automatic elvezo data is active. SetAutoElvezoSystemData sets it, and
		/// ClearAutoElvezoSystem drops it at battle start, at battle end, or when
		/// UpdateAutoElvezoSystem finds it has expired.
		/// </summary>
		public static AutoElvezoSystemData AutoElvezoSystemData{get{return SingletonMonoBehaviour<BattleManager>.Instance.autoElvezoSystemData;}}		//絆システム自動発動用データ
		/// <summary>
		/// Automatic elvezo may fire when there is no auto data, or once its timer passes 30
		/// seconds.
		/// </summary>
		public static bool CanAutoElvezoSystemAdvent{get{return AutoElvezoSystemData == null || AutoElvezoSystemData.timeCount > 30.0f;}}			//絆システム自動発動可能か
		/// <summary>
		/// Delegates to BattleActCtrl, so reading it creates or finds the controller component if
		/// none is cached yet.
		/// </summary>
		public static bool IsActioning{get{return BattleActCtrl.isActioning;}}						//誰かが行動中か
		/// <summary>
		/// True while actionList holds queued actions that StartAction has not yet taken.
		/// </summary>
		public static bool IsActionStock{get{return !SingletonMonoBehaviour<BattleManager>.Instance.actionList.IsNullOrEmpty();}}			//実行していないアクションデータがあるか
		/// <summary>
		/// Reset to true by Initialize and at the end of EndResultCoroutine and GameOverCoroutine.
		/// EncountCoroutine and EndResultCoroutine move the camera only when both this and
		/// IsBattleMoveCamera are true.
		/// </summary>
		public static bool IsEncountMoveCamera{get{return SingletonMonoBehaviour<BattleManager>.Instance.isEncountMoveCamera;} set{SingletonMonoBehaviour<BattleManager>.Instance.isEncountMoveCamera = value;}}		//カメラが動くか
		/// <summary>
		/// Unlike IsEncountMoveCamera, only Initialize resets this flag, so a false value lasts
		/// across battles until Initialize runs.
		/// </summary>
		public static bool IsBattleMoveCamera{get{return SingletonMonoBehaviour<BattleManager>.Instance.isBattleMoveCamera;} set{SingletonMonoBehaviour<BattleManager>.Instance.isBattleMoveCamera=value;}}		//カメラが戦闘中に動くか
		/// <summary>
		/// When true, ResultCoroutine skips every wait on the b_winLoop and b_winEnd motions and
		/// the finish sound effect.
		/// </summary>
		public static bool DisableWinMotion{get{return SingletonMonoBehaviour<BattleManager>.Instance.disableWinMotion;} set{SingletonMonoBehaviour<BattleManager>.Instance.disableWinMotion=value;}}		//勝利モーションが無効か
		/// <summary>
		/// Makes EscapePlayer do nothing. EndResultCoroutine and GameOverCoroutine reset it to
		/// false.
		/// </summary>
		public static bool IsEventBattle{get{return SingletonMonoBehaviour<BattleManager>.Instance.isEventBattle;} set{SingletonMonoBehaviour<BattleManager>.Instance.isEventBattle = value;}}				//イベント戦闘か
		/// <summary>
		/// Computed by EncountCoroutine from the enemy ids. It selects the battle positions, blocks
		/// escape, and changes the victory-voice thresholds.
		/// </summary>
		public static bool IsBossBattle{get{return SingletonMonoBehaviour<BattleManager>.Instance.isBossBattle;}}				//ボスバトルか
		/// <summary>
		/// StartEncount writes it each encounter. This class stores it for other code and does not
		/// read it itself.
		/// </summary>
		public static bool IsPreemptiveAttack{get{return SingletonMonoBehaviour<BattleManager>.Instance.isPreemptiveAttack;}set{SingletonMonoBehaviour<BattleManager>.Instance.isPreemptiveAttack = value;}}				//先制攻撃か
		/// <summary>
		/// A one-shot override: the next StartEncount uses it in place of its direction argument
		/// and resets it to NONE.
		/// </summary>
		public static DIRECTION KeepDirection{get{return SingletonMonoBehaviour<BattleManager>.Instance.keepDirection;}set{SingletonMonoBehaviour<BattleManager>.Instance.keepDirection = value;}}				//遭遇方向指定
		/// <summary>
		/// Lazily resolves the controller. It uses a BattleActionControl already on this
		/// GameObject, or adds one, and caches it. CollisionHit and ElvezoSystemCoroutine read the
		/// cached field directly, so they see null until this getter has run once. Initialize runs
		/// it.
		/// </summary>
		public static BattleActionControl BattleActCtrl{								//バトルコントローラー
			get{
				if(SingletonMonoBehaviour<BattleManager>.Instance.battleActCtrl == null){
					SingletonMonoBehaviour<BattleManager>.Instance.battleActCtrl = SingletonMonoBehaviour<BattleManager>.Instance.GetComponent<BattleActionControl>();
					if(SingletonMonoBehaviour<BattleManager>.Instance.battleActCtrl == null){
						SingletonMonoBehaviour<BattleManager>.Instance.battleActCtrl = SingletonMonoBehaviour<BattleManager>.Instance.gameObject.AddComponent<BattleActionControl>();
					}
				}
				return SingletonMonoBehaviour<BattleManager>.Instance.battleActCtrl;
			}
		}
		public static Vector3 BattleCenterPos{get{return SingletonMonoBehaviour<BattleManager>.Instance.battleCenterPos;}}			//バトル中心位置
		public static Vector2 BattleCenterPosV2{get{return SingletonMonoBehaviour<BattleManager>.Instance.battleCenterPosV2;}}		//バトル中心位置(2D)
		public static Vector3 EncountPos{get{return SingletonMonoBehaviour<BattleManager>.Instance.encountPos;}}						//遭遇位置
		/// <summary>
		/// Falls back to 5.0 whenever the stored range is zero or negative. That covers the time
		/// before the first MoveToBattlePosition and a group whose battleMoveRange is 0.
		/// </summary>
		public static float BattleRange{get{return SingletonMonoBehaviour<BattleManager>.Instance.battleRange > 0.0f ? SingletonMonoBehaviour<BattleManager>.Instance.battleRange : 5.0f;}}						//バトル範囲
		/// <summary>
		/// True when at least one party member has HPVisualization set on its parameters. An empty
		/// list, or a list with no such player, gives false.
		/// </summary>
		public static bool CanEnemyHpVisualization
		{
			get{
				if(!BattleCharaList.IsNullOrEmpty()){
					for(int i = 0;i < BattleCharaList.Count;i++){
						BattleCharacter battleChara = BattleCharaList[i];
						if(battleChara.IsPlayer && battleChara.charaParam.HPVisualization){return true;}
					}
				}
				return false;
			}
		}

		/// <summary>
		/// EndBattleCoroutine and EndResultCoroutine read this after the main loop has set the
		/// state to DEAD, to choose the defeat path.
		/// </summary>
		private bool IsGameover{get{return nowBattleState == BATTLE_STATE.DEAD;}}		//ゲームオーバー状態か
		private bool IsEscape{get{return nowBattleState == BATTLE_STATE.ESCAPE;}}		//EscapeFlag

		//キャラが移動中か
		private bool CharaMoving
		{
			get{
				for(int i = 0;i < battleCharaList.Count;i++){
					BattleCharacter battleChara = battleCharaList[i];
					// The && binds tighter than ||, so a character counts as moving when its field
					// character is non-null and still moving to its battle position, or when its
					// movingTransCtrl is moving or spinning.
					if(battleChara.fieldCharacter != null && battleChara.fieldCharacter.movingToBattlePos || (battleChara.movingTransCtrl.moving || battleChara.movingTransCtrl.spinning)){return true;}
				}
				return false;
			}
		}

		//プレイヤーが全滅したか
		private static bool IsPlayerAllDead
		{
			get{
				BattleManager self = SingletonMonoBehaviour<BattleManager>.Instance;
				for(int i = 0;i < self.battleCharaList.Count;i++){
					BattleCharacter battleChara = self.battleCharaList[i];
					if(battleChara.IsEnemy){continue;}
					// A single player who is alive and free of the three debuffs is enough to keep
					// the party in the fight.
					if(battleChara.IsLive && !battleChara.IsDebuffAny(DEBUFF_TYPE.STONE, DEBUFF_TYPE.FREEZE, DEBUFF_TYPE.STOP)){return false;}
				}
				return true;
			}
		}

		//敵が全滅したか
		private static bool IsEnemyAllDead
		{
			get{
				BattleManager self = SingletonMonoBehaviour<BattleManager>.Instance;
				for(int i = 0;i < self.battleCharaList.Count;i++){
					BattleCharacter battleChara = self.battleCharaList[i];
					if(battleChara.IsLiveEnemy){return false;}
				}
				return true;
			}
		}

		//優先的に討伐する敵が倒れたか
		private static bool IsTargetEnemyDead
		{
			get{
				BattleManager self = SingletonMonoBehaviour<BattleManager>.Instance;
				if(TargetEnemyId == 0){return false;}
				for(int i = 0;i < self.battleCharaList.Count;i++){
					BattleCharacter battleChara = self.battleCharaList[i];
					if(!battleChara.IsLiveEnemy && battleChara.charaParam.CharaId == TargetEnemyId){return true;}
				}
				return false;
			}
		}

		//特殊ルールのバトル終了条件を満たしたか
		private static bool IsSpecialBattleEnd
		{
			get{
				BattleManager self = SingletonMonoBehaviour<BattleManager>.Instance;
				int index = self.battleCharaList.FindIndex(chara => BattleCommon.IsSpecialBattleEnemy(SPECIAL_BATTLE_RULE.X_TURN_BATTLE_END, chara));
				if(index >= 0){
					BattleCharacter battleChara = self.battleCharaList[index];
					// For example, with specialBattleTurn1 at 10, the check becomes true right
					// after the flagged character's tenth counted action, on the main loop's next
					// pass.
					if(battleChara.analyzeParam.totalActionCount >= ParameterManager.GetGlobalData().specialBattleTurn1){return true;}
				}
				return false;
			}
		}

		/// <summary>
		/// Defaults to true. Initialize and EndResultCoroutine set it back to true, so a false
		/// value affects one battle's result display only.
		/// </summary>
		public static bool IsShowResult{get{return SingletonMonoBehaviour<BattleManager>.Instance.isShowResult;} set{SingletonMonoBehaviour<BattleManager>.Instance.isShowResult = value;}}		//リザルト表示するか
		/// <summary>
		/// 0 means no priority target. EndResultCoroutine resets it to 0.
		/// </summary>
		public static int TargetEnemyId{get{return SingletonMonoBehaviour<BattleManager>.Instance.targetEnemyId;} set{SingletonMonoBehaviour<BattleManager>.Instance.targetEnemyId = value;}}		//優先的に討伐する敵

		private BattleActionControl battleActCtrl = null;							//バトルコントローラー
		private Vector3 battleCenterPos = Vector3.zero;								//バトル範囲の中心位置
		private Vector2 battleCenterPosV2 = Vector2.zero;							//バトル範囲の中心位置
		private Vector3 encountPos = Vector2.zero;									//遭遇位置
		private float battleRange = 0.0f;											//バトル範囲
		private int targetEnemyId = 0;												//優先的に討伐する敵
		/// <summary>
		/// Set from StartEncount's int argument, or from keepDirection when that is set.
		/// MoveToBattlePosition derives it from positions only while it is still NONE.
		/// </summary>
		private DIRECTION encountDirection = DIRECTION.NONE;						//プレイヤーの遭遇方向
		private DIRECTION keepDirection = DIRECTION.NONE;							//遭遇方向指定
		private bool isEncountMoveCamera = true;									//カメラを動かすか
		private bool isBattleMoveCamera = true;										//カメラを戦闘中に動かすか
		private bool disableWinMotion = false;										//勝利モーションが無効か
		private bool isEventBattle = false;											//イベントバトルか
		private bool isBossBattle = false;											//ボスバトルか
		/// <summary>
		/// Set by StartEncount, read throughout the encounter, battle and result flow, and set to
		/// null at the very end of EndResultCoroutine and GameOverCoroutine.
		/// </summary>
		private EnemyGroupParameter enemyGroupParam = null;							//グループパラメータ
		private bool isPreemptiveAttack = false;									//先制攻撃か

		private bool elvezoSysEnable = false;										//絆システムが有効か
		private bool elvezoSysActioning = false;									//絆システムの演出を再生中か
		private bool coopElvezoSysActioning = false;								//共鳴絆システムの演出を再生中か
		private bool turnElvezoSysActioning = false;								//絆システムターンの演出を再生中か
		private bool isAllElementElvezoSysActioning = false;						//全属性絆システムの演出を再生中か
		/// <summary>
		/// Character whose presence keeps the party and personal counters from resetting. The
		/// getter of IsElvezoSysCountNoReset drops it once it is no longer alive.
		/// </summary>
		private BattleCharacter elvezoSysCountNoResetChara = null;					//絆システムCount維持キャラ
		private AutoElvezoSystemData autoElvezoSystemData = null;					//絆システム自動発動用データ
		/// <summary>
		/// Set by EscapePlayer and reset by StartEncount. The main loop reads it after the
		/// party-wipe check.
		/// </summary>
		private bool escapePlayer = false;											//EscapeFlag

		/// <summary>
		/// Allocated only in Awake of the singleton instance. It collects exp, items and
		/// sublimations during a battle and is re-initialized when the battle ends.
		/// </summary>
		private BattleResultData resultData = null;									//バトル結果データ

		/// <summary>
		/// Also allocated in Awake. StartBattleCoroutine initializes it at each battle start, so
		/// party counters never carry over between battles.
		/// </summary>
		private BattlePartyCounterParam battlePartyCountData = null;				//パーティーチェック用カウントデータ
		/// <summary>
		/// Null until InitBattleCharacter assigns the list returned by SafeAdd. Every accessor
		/// below treats a null or empty list as "character not found".
		/// </summary>
		private List<BattlePersonalCounterParam> battlePersonalCountData = null;	//個人チェック用カウントデータ

		/// <summary>
		/// Queue of pending actions. AddActionInfo appends to it, and StartAction takes one entry
		/// per call, chosen by priority rather than strictly from the front.
		/// </summary>
		private List<ActionInfo> actionList = new List<ActionInfo>();				//行動データリスト
		/// <summary>
		/// Skill ids of the current link combo in the order they were used. AddLinkComboStack trims
		/// it so it never holds more than three.
		/// </summary>
		private List<int> linkComboSkillIdStack = new List<int>();					//リンクコンボ用

		/// <summary>
		/// While true, BattleMainCoroutine makes no end check and starts no action, which holds the
		/// battle until the boss death effect finishes.
		/// </summary>
		private bool isBossDeadPlaying = false;										//ボス死亡演出中か

		private bool isShowResult = true;											//リザルト表示するか

		/// <summary>
		/// Only the instance that equals the singleton allocates the result and party counter data.
		/// Any other instance returns early and leaves those fields null.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			//以下初回生成時のみ
			if(this != SingletonMonoBehaviour<BattleManager>.Instance){return;}
			resultData = new BattleResultData();
			battlePartyCountData = new BattlePartyCounterParam();
		}

		#region //**************************************************初期化
		//初期化
		public static void Initialize()
		{
			BattleActCtrl.Initialize();
			SingletonMonoBehaviour<BattleManager>.Instance.isEncountMoveCamera = true;
			SingletonMonoBehaviour<BattleManager>.Instance.isBattleMoveCamera = true;
			SingletonMonoBehaviour<BattleManager>.Instance.isShowResult = true;
		}

		//バトルキャラ取得
		public static BattleCharacter GetBattleChara(int charaId, bool liveAndBreakawayFalseOnly = false, List<BattleCharacter> ignoreList = null)
		{
			int index = -1;
			if(ignoreList == null){
				if(liveAndBreakawayFalseOnly){
					index = BattleCharaList.FindIndex(x => x.charaParam.CharaId == charaId && x.IsLive && !x.IsBuffAny(BUFF_TYPE.BREAKAWAY, BUFF_TYPE.SELF_BREAKAWAY));
				}else{
					index = BattleCharaList.FindIndex(x => x.charaParam.CharaId == charaId);
				}
			}else{
				if(liveAndBreakawayFalseOnly){
					index = BattleCharaList.FindIndex(x => x.charaParam.CharaId == charaId && x.IsLive && !x.IsBuffAny(BUFF_TYPE.BREAKAWAY, BUFF_TYPE.SELF_BREAKAWAY) && !ignoreList.Contains(x));
				}else{
					index = BattleCharaList.FindIndex(x => x.charaParam.CharaId == charaId && !ignoreList.Contains(x));
				}
			}
			if(index < 0){return null;}
			return BattleCharaList[index];
		}

		//自分以外の味方か、敵を取得
		public static List<BattleCharacter> GetOtherBattleChara(BattleCharacter battleChara, bool isEnemy, bool liveAndBreakawayFalseOnly = false)
		{
			if(liveAndBreakawayFalseOnly){
				return BattleCharaList.FindAll(x => x.IsEnemy == isEnemy && x != battleChara && x.IsLive && !x.IsBuffAny(BUFF_TYPE.BREAKAWAY, BUFF_TYPE.SELF_BREAKAWAY));
			}else{
				return BattleCharaList.FindAll(x => x.IsEnemy == isEnemy && x != battleChara);
			}
		}

		//戦闘に参加している敵が指定のモーションを再生中か
		public static bool IsMotionPlayingAnyChara(params string[] motionNames)
		{
			if(!BattleCharaList.IsNullOrEmpty()){
				for(int i = 0;i < BattleCharaList.Count;i++){
					BattleCharacter battleChara = BattleCharaList[i];
					if(!battleChara.gameObject.activeInHierarchy || battleChara.IsStopMotion()){continue;}
					for(int ii = 0;ii < motionNames.Length;ii++){
						if(battleChara.IsPlayingMotion(motionNames[ii])){
							return true;
						}
					}
				}
			}
			return false;
		}

		//戦闘に参加している味方が指定のモーションを再生中か
		public static bool IsMotionPlayingAllPlayerChara(string motionName)
		{
			if(!BattleCharaList.IsNullOrEmpty()){
				for(int i = 0;i < BattleCharaList.Count;i++){
					BattleCharacter battleChara = BattleCharaList[i];
					if(battleChara.IsPlayer){
						if(!battleChara.IsPlayingMotion(motionName)){return false;}
					}
				}
			}
			return true;
		}

		//指定キャラのActCtrlがActionコルーチンを実行中か
		public static bool IsActioningSkillUserChara(BattleCharacter chara)
		{
			BattleManager self = SingletonMonoBehaviour<BattleManager>.Instance;
			if(self.battleActCtrl == null || !BattleManager.IsActioning){return false;}
			return self.battleActCtrl.IsActioningSkillUserChara(chara);
		}

		//一番近い敵か味方を取得
		public static Transform GetNearCharaTransform(Transform checkTransform, bool onlyLiveAndBreakawayFalse, bool onlyPlayer = false, bool onlyEnemy = false)
		{
			if(BattleCharaList.IsNullOrEmpty()){return null;}
			Vector2 checkPos = checkTransform.GetV2PositionXZ();
			float lastLength = float.MaxValue;
			Transform nearTransform = null;
			for(int i = 0;i < BattleCharaList.Count;i++){
				BattleCharacter battleChara = BattleCharaList[i];
				// Skips the checking object itself, then dead or breakaway characters when asked,
				// then characters of the wrong side.
				if(battleChara.gameObject == checkTransform.gameObject || (onlyLiveAndBreakawayFalse && (!battleChara.IsLive || battleChara.IsBuffAny(BUFF_TYPE.BREAKAWAY, BUFF_TYPE.SELF_BREAKAWAY)) || (onlyPlayer && !battleChara.IsPlayer || onlyEnemy && !battleChara.IsEnemy))){continue;}
				Vector2 targetPos = battleChara.transformTarget.GetV2PositionXZ();
				float distance = Vector2.Distance(checkPos, targetPos);
				if(distance < lastLength){
					lastLength = distance;
					nearTransform = battleChara.transformTarget;
				}
			}
			return nearTransform;
		}

		//重なっているキャラを動かして、被らないようにする
		public static void FixOverlapCharacter(BattleCharacter notMoveChara)
		{
			BattleManager self = SingletonMonoBehaviour<BattleManager>.Instance;
			if(!self.fieldCharaList.IsNullOrEmpty()){
				Common.FixOverlapCharacter(self.fieldCharaList, notMoveChara != null ? notMoveChara.fieldCharacter : null, true, BattleCenterPos, BattleRange);
			}
		}

		//指定時間待つ(バトルのポーズ中はカウントしない)
		public static IEnumerator WaitTimeCoroutine(float waitTime)
		{
			BattleManager self = SingletonMonoBehaviour<BattleManager>.Instance;
			yield return self.StartCoroutine(self.WaitTimeCoroutineCore(waitTime));
		}

		//指定時間待つ(バトルのポーズ中はカウントしない)
		private IEnumerator WaitTimeCoroutineCore(float waitTime)
		{
			float countTime = 0.0f;
			while(countTime < waitTime){
				if(Pauser.CheckPauseFlag(PAUSE_FLAG.BATTLE)){
					yield return 0;continue;
				}
				yield return 0;
				countTime += Time.deltaTime;
			}
		}
		#endregion

		#region //**************************************************バトル前後の初期化・終了処理
		//バトルキャラリストをクリア
		private void ClearBattleCharaList(bool saveEncountMonster)
		{
			if(!battleCharaList.IsNullOrEmpty()){
				for(int i = 0;i < battleCharaList.Count;i++){
					if(saveEncountMonster && battleCharaList[i].IsEnemy){
						SaveDataManager.AddEncountMonster(battleCharaList[i].charaParam.CharaId, LotTable.DROP_FLG.NONE);
					}
					Destroy(battleCharaList[i]);
					battleCharaList[i] = null;
				}
				battleCharaList.Clear();
				fieldCharaList.Clear();
			}
		}
		#endregion

		#region //**************************************************バトル開始
		//バトル開始
		//
		//【引数】
		//	groupParam				:	敵グループのパラメータ
		//	playerDirection			:	遭遇方向
		//	preemptiveAttack		:	先制攻撃か
		//	encountObject			:	遭遇位置決定のオブジェクト(nullなら先頭の敵オブジェクト)
		public static void StartEncount(EnemyGroupParameter groupParam, int playerDirection, bool preemptiveAttack, GameObject encountObject)
		{
			BattleManager self = SingletonMonoBehaviour<BattleManager>.Instance;
			if(NowBattleState != BATTLE_STATE.NONE){return;}//遭遇しているか

			self.nowBattleState = BATTLE_STATE.ENCOUNT;
			self.enemyGroupParam = groupParam;
			self.encountDirection = (DIRECTION)playerDirection;
			if(self.keepDirection != DIRECTION.NONE){
				self.encountDirection = self.keepDirection;
				self.keepDirection = DIRECTION.NONE;
			}
			self.escapePlayer = false;
			self.isPreemptiveAttack = preemptiveAttack;
			if(encountObject == null){
				if(groupParam.partyMembers.Count <= 0){return;}//先頭の敵がいない
				encountObject = groupParam.partyMembers[0].gameObject;//基準となるオブジェクトは先頭にいる敵
			}
			// Copies the position when the encounter starts, so later movement of encountObject
			// does not change the direction derived in MoveToBattlePosition.
			self.encountPos = new Vector3(encountObject.transform.position.x, encountObject.transform.position.y, encountObject.transform.position.z);
			// Cancels everything still running on the manager, such as fades or waits from an
			// earlier battle, before the encounter flow starts.
			self.StopAllCoroutines();
			self.StartCoroutine(self.EncountCoroutine());
		}

		//バトル開始
		private IEnumerator EncountCoroutine()
		{
			SoundManager.PlaySE(3, AudioPlayerCri.seCategory.seCategoryMain);
			if(isEncountMoveCamera && isBattleMoveCamera){
				Vector3 battleLookAt = enemyGroupParam.moveCenterPos;
				// The look-at move is skipped when the group's moveCenterPos equals Vector3.zero
				// or Common.VECTOR3_MINUS_ONE, though the battle camera mode is still set below.
				if(battleLookAt != Vector3.zero && battleLookAt != Common.VECTOR3_MINUS_ONE){
					MainCameraControl.MoveToLookAtPosition(battleLookAt, 0.5f, CAMERA_MOVE_TYPE.EASE_INOUT, Common.CAMERA_MOVE_NONE, Common.CAMERA_MOVE_NONE);
					StartCoroutine(MainCameraControl.UpdateAimOffset(enemyGroupParam.aimPos, 0.5f));
				}
			}else{
				MainCameraControl.StopTargetFollorw();
			}

			MainCameraControl.ChangeCameraState(MainCameraControl.MODE.BATTLE);

			InitBattleCharacter();//バトルキャラ設定
			
			//ボスバトルか
			isBossBattle = false;
			for (int i = 0; i < battleCharaList.Count; ++i)
			{
				BattleCharacter battleChara = battleCharaList[i];
				// Any enemy with a character id of 1500000 or more makes this a boss battle. The
				// flag must be set before MoveToBattlePosition, because it chooses the battle
				// positions there and skips moving the enemies.
				if (battleChara.IsEnemy && battleChara.charaParam.CharaId >= 1500000)
				{
					isBossBattle = true;
					break;
				} 
			}

			MoveToBattlePosition(); //プレイヤー・敵の移動

			//移動終了待ち
			while(CharaMoving){
				yield return 0;
			}
			StartCoroutine(StartBattleCoroutine()); //バトル開始
		}

		//バトルキャラ設定
		private void InitBattleCharacter()
		{
			ClearPersonalCounter();

			//プレイヤー
			List<PlayerControl> members = FieldPartyManager.Member;
			for(int i = 0;i < members.Count;i++){
				PlayerControl field = members[i];
				BattleCharacter battleCharacter = field.gameObject.AddComponent<BattleCharacter>();
				battleCharacter.Initialize(field.charaParam, true, i, EnemyParameter.DEAD_TYPE.DEAD_MOTION);
				battleCharaList.Add(battleCharacter);
				battlePersonalCountData = battlePersonalCountData.SafeAdd(new BattlePersonalCounterParam(battleCharacter));
			}
			//敵
			int monsterNum = 0;
			for(int i = 0;i < enemyGroupParam.partyMembers.Count;i++){
				EnemyControl monster = enemyGroupParam.partyMembers[i];
				if(!monster.gameObject.activeSelf){continue;}//非アクティブならスキップ
				monsterNum++;
				BattleCharacter battleCharacter = monster.gameObject.AddComponent<BattleCharacter>();
				battleCharacter.Initialize(monster.charaParam, false, FieldPartyManager.Member.Count + i, monster.enemyParam.deadType);
				battleCharaList.Add(battleCharacter);
				battlePersonalCountData = battlePersonalCountData.SafeAdd(new BattlePersonalCounterParam(battleCharacter));
			}

			//フィールドキャラを取得
			for(int i = 0;i < battleCharaList.Count;i++){
				fieldCharaList = fieldCharaList.SafeAdd(battleCharaList[i].fieldCharacter);
			}
		}

		//プレイヤー・敵を戦闘位置に移動
		private void MoveToBattlePosition()
		{
			battleCenterPos = enemyGroupParam.moveCenterPos;
			battleCenterPosV2 = new Vector2(battleCenterPos.x, battleCenterPos.z);
			battleRange = enemyGroupParam.battleMoveRange;
			if(encountDirection == DIRECTION.NONE){
				//遭遇方向が設定されていなかったら設定値から算出する
				Vector3 partyCenterPos = encountPos;
				float nowAngle = Common.GetYangleFromTwoPosition(partyCenterPos, battleCenterPos);
				encountDirection = Common.GetDirectionFromAngle(nowAngle);
			}
			List<Vector3> moveToPoss = FieldPartyManager.GetBattlePosition(encountDirection, ref battleCenterPos, isBossBattle);//移動位置の用意
			Vector3? firstPos = null;
			List<Vector3> enemyMoveToPoss = new List<Vector3>();
			// In boss battles enemies stay where they are. Otherwise each enemy moves relative to
			// the first enemy's defaultPos. The targets they return are passed to
			// FieldPartyManager so the party can place itself against them.
			if(!isBossBattle){
				//敵を移動
				for(int i = 0;i < battleCharaList.Count;i++){
					BattleCharacter battleChara = battleCharaList[i];
					if(!battleChara.IsEnemy){continue;}
					EnemyControl enemy = battleChara.GetComponent<EnemyControl>();
					if(enemy == null){continue;}
					if(firstPos == null){firstPos = enemy.defaultPos;}
					enemy.isCaution = true;//索敵状態解除
					Vector3 toPos = enemy.MoveToBattlePosition(encountDirection, firstPos.Value, ref battleCenterPos, moveToPoss);
					enemyMoveToPoss.Add(toPos);
				}
			}
			//プレイヤーを移動
			FieldPartyManager.MoveToBattlePosition(moveToPoss, enemyMoveToPoss, ref battleCenterPos);
		}

		//バトル開始
		private IEnumerator StartBattleCoroutine()
		{
			this.SetOptimizeParameter();

			//ボスバトルか
			bool bossFlg = false;
			for(int i = 0;i < battleCharaList.Count;i++){
				if(battleCharaList[i].IsEnemy && battleCharaList[i].charaParam.CharaId >= 1500000){
					bossFlg = true;
					break;
				}
			}

			//BGMを再生
			string bgmName = "bgm_0028";
			// BGM choice: the default track, replaced by the group's playBgm unless it is empty or
			// "-1". A rare-pop group overrides both, because its check runs last.
			if(!enemyGroupParam.playBgm.IsNullOrEmpty() && enemyGroupParam.playBgm != "-1"){
				bgmName = enemyGroupParam.playBgm;
			}
			if(ObjectPlacementManager.placementParameter.rarePopPartyId == enemyGroupParam.id){
				bgmName = "bgm_0065";
			}
			SoundManager.PlayBGM(bgmName, true, 0.0f, true, 1.0f, true, 0.5f, false, true);

			// The battle window is fully shown before any character's StartBattle runs and before
			// the state becomes ACTIVE_TIME.
			yield return StartCoroutine(GuiManager.ShowBattleWindowCoroutine());//バトル画面表示

			for(int i = 0;i < battleCharaList.Count;i++){
				BattleCharacter battleChara = battleCharaList[i];
				battleChara.StartBattle(true);
			}

			//イベントで使用するリストを削除
			EventManager.onTriggerObject.Clear();

			if(bossFlg){
				FieldPartyManager.PlayVoice(SoundManager.VoiceType.VOICE_BOSSBATTLE_START);//ボス戦開始時セリフ
			}else{
				FieldPartyManager.PlayVoice(SoundManager.VoiceType.VOICE_BATTLE_START);//戦闘開始時セリフ
			}
			nowBattleState = BATTLE_STATE.ACTIVE_TIME;//バトル中

			// Party counters and automatic elvezo data are reset just before the main loop, so
			// nothing from the encounter phase carries into the first turn.
			battlePartyCountData.Initialize();
			ClearAutoElvezoSystem();
			StartCoroutine(BattleMainCoroutine());//メインを開始
		}

		//メイン処理
		private IEnumerator BattleMainCoroutine()
		{
			while(true){
				//ポーズ中か
				if(Pauser.CheckPauseFlag(PAUSE_FLAG.BATTLE) || IsActioning || this.isBossDeadPlaying){
					yield return 0;
					continue;
				}

				yield return new WaitForEndOfFrame();

				while (IsMotionPlayingAnyChara("b_deathStart", "b_deathEnd"))
				{
					yield return new WaitForEndOfFrame();
				}

				if(IsPlayerAllDead){//プレイヤーが全滅
					nowBattleState = BATTLE_STATE.DEAD;
					bool enableGameOver = true;
					// A TRIG_GAMEOVER event for this group replaces the game-over screen with the
					// normal end path. The state stays DEAD, so EndBattleCoroutine takes its
					// defeat branch.
					bool isGameOverEvent = EventManager.CheckEvent(EventTriger.TRIG_GAMEOVER, enemyGroupParam.id, false);
					if(isGameOverEvent){enableGameOver = false;}
					if(enableGameOver){
						StartCoroutine(GameOverCoroutine());
					}else{
						StartCoroutine(EndBattleCoroutine());
					}
					break;
				}
				// Checked after the wipe test, so a party that is wiped out in the same frame it
				// escapes gets the defeat flow.
				if(escapePlayer){//撤退
					nowBattleState = BATTLE_STATE.ESCAPE;
					StartCoroutine(EndBattleCoroutine());//バトル終了
					break;
				}
				// Winning covers all enemies down, the priority target down, or the special-rule
				// action limit reached. All three lead to RESULT.
				if(IsEnemyAllDead || IsTargetEnemyDead || IsSpecialBattleEnd){
					nowBattleState = BATTLE_STATE.RESULT;
					StartCoroutine(EndBattleCoroutine());//バトル終了
					break;
				}

				if(NowBattleState == BATTLE_STATE.WAIT_TIME){
					yield return 0;
					continue;
				}

				// Checked again because the yields above let an action start in between. Only one
				// queued action is started per pass.
				if(!IsActioning){
					StartAction();
				}
				// Automatic elvezo time only accumulates in passes that reach this line, so paused
				// frames, action frames and WAIT_TIME frames add none.
				UpdateAutoElvezoSystem(false);

				yield return 0;
			}
		}

		//**************************************************戦闘

		//行動開始
		private void StartAction()
		{
			if(actionList.IsNullOrEmpty()){return;}

			// The manual elvezo flag lasts only until the next action starts.
			elvezoSysEnable = false;//絆システムの有効フラグをターン終了時にOFFにする。

			int actIndex = actionList.FindIndex(x=> x.isFinalAttack);
			if(actIndex < 0){
				actIndex = actionList.FindIndex(x=> x.isChase | x.isCounter);
			}
			if(actIndex < 0){
				actIndex = actionList.FindIndex(x=> x.isInterrupt);
			}
			if(actIndex < 0){
				//優先度の高い行動がなければ先頭の行動を実行
				actIndex = 0;
			}
			ActionInfo actInfo = actionList[actIndex];
			actionList.RemoveAt(actIndex);
			// A reserved entry is resolved only now, by asking its owner for a concrete enemy
			// action. If GetEnemyAction returns false, the entry is dropped without acting.
			if(actInfo.actionType == ACTION_TYPE.RESERVE){
				//予約行動を実行する
				ActionInfo reserveActInfo;
				if(actInfo.ownerChara.GetEnemyAction(out reserveActInfo, actInfo.isFinalAttack, actInfo.isInterrupt)){
					BattleActCtrl.SetActionInfo(ref reserveActInfo);
				}
			}else{
				BattleActCtrl.SetActionInfo(ref actInfo);
			}
		}

		//行動データを追加する
		public static void AddActionInfo(ref ActionInfo actionInfo)
		{
			BattleManager self = SingletonMonoBehaviour<BattleManager>.Instance;
			self.actionList.Add(actionInfo);
		}

		//指定キャラが攻撃者・対象になっている行動データを削除する
		public static void RemoveActionInfo(BattleCharacter removeChara)
		{
			BattleManager self = SingletonMonoBehaviour<BattleManager>.Instance;
			for(int i = self.actionList.Count - 1;i >= 0;i--){
				if(self.actionList[i].userList.Contains(removeChara)){
					for(int ii = 0;ii < self.actionList[i].userList.Count;ii++){
						self.actionList[i].userList[ii].CancelAction(self.actionList[i].isFinalAttack, self.actionList[i].isChase);
					}
					self.actionList.RemoveAt(i);
				}
			}
		}

		//指定キャラの行動一覧に最期の攻撃が予約されているか
		public static bool IsReserveFinalAttack(BattleCharacter chara)
		{
			BattleManager self = SingletonMonoBehaviour<BattleManager>.Instance;
			if(self.actionList.IsNullOrEmpty()){return false;}
			return self.actionList.FindIndex(x=> x.ownerChara == chara && x.isFinalAttack) >= 0;
		}

		//プレイヤーが逃げる
		public static void EscapePlayer()
		{
			BattleManager self = SingletonMonoBehaviour<BattleManager>.Instance;
			if(self.isEventBattle || self.isBossBattle){return;}//逃げられない戦闘
			for(int i = 0;i < self.battleCharaList.Count;i++){
				BattleCharacter monster = self.battleCharaList[i];
				if(monster.IsEnemy){
					monster.Escape();
				}
			}
			self.escapePlayer = true;
		}

		//ターゲットになる敵の色を点滅(ターゲットになるプレイヤーは明るくする)
		public static void SetTargetColorFlash(int charaIndex)
		{
			BattleManager self = SingletonMonoBehaviour<BattleManager>.Instance;
			ClearTargetColorFlash(charaIndex);
			if(charaIndex >= 0 && charaIndex < self.battleCharaList.Count){
				self.battleCharaList[charaIndex].SetTargetColorFlash();
			}
		}

		//ターゲットになる敵の色を通常色にもどす
		public static void ClearTargetColorFlash(int ignoreIndex = -1)
		{
			BattleManager self = SingletonMonoBehaviour<BattleManager>.Instance;
			for(int i = 0;i < self.battleCharaList.Count;i++){
				if(i == ignoreIndex){continue;}
				self.battleCharaList[i].ClearTargetColorFlash();
			}
		}

		//当たり判定の発生
		//
		//【引数】
		//	colManageValType	:	BattleCollisionData.val_managementに格納されている通番
		public static void CollisionHit(short colManageValType)
		{
			BattleManager self = SingletonMonoBehaviour<BattleManager>.Instance;
			self.battleActCtrl.CollisionHit(colManageValType);
		}
		#endregion
		#region //**************************************************絆システム

		//絆システム
		public static void StartElvezoSystem()
		{
			BattleManager self = SingletonMonoBehaviour<BattleManager>.Instance;

			// Ignored while a elvezo effect is running. The flag clears only when the control
			// coroutine ends.
			if(self.elvezoSysActioning){return;}
			self.elvezoSysActioning = true;
			self.elvezoSysEnable = true;
			self.StartCoroutine(self.ElvezoSystemCoroutine());
		}

		//絆システム
		private IEnumerator ElvezoSystemCoroutine()
		{
			yield return StartCoroutine(battleActCtrl.UseElvezoSystemCoroutine());
			elvezoSysActioning = false;
		}

		/// <summary>
		/// Adds raw exp. The party's exp bonus is applied once, in ResultCoroutine, to the total
		/// collected by then.
		/// </summary>
		public static void AddExp(int exp)
		{
			BattleManager self = SingletonMonoBehaviour<BattleManager>.Instance;
			self.resultData.exp += exp;
		}

		#endregion
		#region //**************************************************状態制御

		/// <summary>
		/// Switches only between ACTIVE_TIME and WAIT_TIME. From any other state the call does
		/// nothing, so it cannot restart an ended battle. While in WAIT_TIME, the main loop checks
		/// for the end but starts no actions.
		/// </summary>
		public static void SetBattleStateWait(bool wait)
		{
			BattleManager self = SingletonMonoBehaviour<BattleManager>.Instance;
			if(wait){//バトル停止
				if(NowBattleState == BATTLE_STATE.ACTIVE_TIME){
					self.nowBattleState = BATTLE_STATE.WAIT_TIME;
				}
			}else{//バトル開始
				if(NowBattleState == BATTLE_STATE.WAIT_TIME){
					self.nowBattleState = BATTLE_STATE.ACTIVE_TIME;
				}
			}
		}
		#endregion
		#region //**************************************************その他

		//読み込んだモーションを追加する
		public static void AddLoadedMotion(string motionPath)
		{
			BattleManager self = SingletonMonoBehaviour<BattleManager>.Instance;
			self.loadedMotionPathList = self.loadedMotionPathList.SafeAdd(motionPath);
		}

		//読み込んだモーションを追加する
		public static void AddLoadedMotion(List<string> motionPathList)
		{
			BattleManager self = SingletonMonoBehaviour<BattleManager>.Instance;
			self.loadedMotionPathList = self.loadedMotionPathList.SafeAddRange(motionPathList);
		}

		//バトル終了演出・撤退時のバトル終了演出
		private IEnumerator EndBattleCoroutine()
		{
			yield return StartCoroutine(GuiManager.CloseBattleWindowCoroutine());//バトル画面非表示

			if(IsGameover){//敗北
				for(int i = 0;i < BattleCharaList.Count;i++){
					BattleCharacter battleChara = BattleCharaList[i];
					if(battleChara.gameObject.activeInHierarchy){
						if(!battleChara.animator.enabled){battleChara.animator.enabled = true;}
						battleChara.ResetIdleMotion(false, true);//idle再設定
						if(!battleChara.IsPlayingMotion("b_idleLoop")){
							battleChara.PlayIdleMotion();
						}
					}
				}
				yield return new WaitForEndOfFrame();
				for(int i = 0;i < battleCharaList.Count;i++){
					battleCharaList[i].EndBattle();
				}
				yield return new WaitForEndOfFrame();
				StartCoroutine(EndResultCoroutine());
			}else{//撤退 / 勝利
				StartCoroutine(ResultCoroutine());
			}
			this.ResetOptimizeParameter();
		}

		//勝利演出
		private IEnumerator ResultCoroutine()
		{
			SoundManager.PlayBGM("bgm_ME005", false, 0.0f, true, 0.5f, true, 0.5f, false, false);//システムBGM

			int totalTurn = GetBattlePartyCounter(BattlePartyCounterParam.COUNT_TYPE.TOTAL_TURN);
			int deathCount = GetBattlePartyCounter(BattlePartyCounterParam.COUNT_TYPE.DEATH_COUNT);
			int totalDamage = GetBattlePartyCounter(BattlePartyCounterParam.COUNT_TYPE.TOTAL_DAMAGE);
			int partyMaxHp = 0;
			for(int i = 0;i < battleCharaList.Count;i++){
				if(battleCharaList[i].IsPlayer){
					partyMaxHp += battleCharaList[i].charaParam.MaxHp;
				}
			}
			// Damage taken as a percentage of the party's summed max HP. It is 0 when the party
			// has no max HP, which avoids a division by zero.
			float totalDamageRatio = partyMaxHp <= 0 ? 0.0f : (float)totalDamage / (float)partyMaxHp * 100.0f;
			if (deathCount >= 3
			    || (!this.isBossBattle && totalTurn >= 16)
			    || (this.isBossBattle && totalDamageRatio >= 61.0f))
			{
				//ハードな戦闘
				FieldPartyManager.PlayVoice (SoundManager.VoiceType.VOICE_WIN_HARD);
			}
			else if (deathCount >= 1 
			         || (!this.isBossBattle && totalTurn >= 5)
			         || (this.isBossBattle && totalDamageRatio >= 26.0f))
			{ 
				//普通
				FieldPartyManager.PlayVoice (SoundManager.VoiceType.VOICE_WIN_NORMAL);
			}
			else
			{
				//簡単な戦闘
				FieldPartyManager.PlayVoice (SoundManager.VoiceType.VOICE_WIN_EASY);
			}

			for(int i = 0;i < BattleCharaList.Count;i++){
				BattleCharaList[i].StartWinMotion();
			}

			//ボーナス計算
			float expBonus = 0.0f;
			// The bonuses of all players are added up and applied once to the raw exp total, and
			// the result replaces resultData.exp.
			for(int i = 0;i < BattleCharaList.Count;i++){
				if(BattleCharaList[i].IsPlayer){
					expBonus += CalcParameter.GetExpBonus(BattleCharaList[i].charaParam);
				}
			}
			resultData.exp = CalcParameter.CalcBattleExp(resultData.exp, expBonus);

			if(!KillEnemyList.IsNullOrEmpty()){
				TrophyManager.CheckTrophyUnlockEnemy(KillEnemyList);
			}

			// With the full result shown, the flow waits until the result window is done.
			// Otherwise the field summary is shown with no wait. The party summary below is shown
			// in both cases.
			if (isShowResult) {
				//勝利メッセージ表示
				GuiManager.OpenResult (resultData);
				while (GuiManager.IsPlayingResult) {
					yield return new WaitForEndOfFrame ();
				}
			} else {
				GuiManager.SimpleResult_Field (resultData);
			}
			
			//簡易リザルト表示
			GuiManager.SimpleResult_Party(resultData);
			
			//勝利モーション再生待ち
			if(!DisableWinMotion){
				// Waits with no timeout until every player plays b_winLoop before the win motions
				// are told to end.
				while(!IsMotionPlayingAllPlayerChara("b_winLoop")){
					yield return new WaitForEndOfFrame();
				}
			}

			for(int i = 0;i < BattleCharaList.Count;i++){
				StartCoroutine(BattleCharaList[i].EndWinMotionCoroutine());
			}
			if(!DisableWinMotion){
				SoundManager.PlaySEWithSheet("SE_SYSTEM", 1012, AudioPlayerCri.seCategory.seCategoryMain);//Finish専用SE
			}

			yield return new WaitForEndOfFrame();
			// The two loops first wait for any character to start b_winEnd and then for all of
			// them to finish it, so the flow does not continue before the end motion has begun.
			if(!DisableWinMotion){
				while(!IsMotionPlayingAnyChara("b_winEnd")){
					yield return new WaitForEndOfFrame();
				}
				while(IsMotionPlayingAnyChara("b_winEnd")){
					yield return new WaitForEndOfFrame();
				}
			}
			for(int i = 0;i < battleCharaList.Count;i++){
				battleCharaList[i].EndBattle();
			}
			yield return new WaitForEndOfFrame();

			StartCoroutine(EndResultCoroutine());
		}

		//各種状態フラグ等をリセット
		private IEnumerator EndResultCoroutine()
		{
			for(int i = 0;i < loadedMotionPathList.Count;i++){
				ResourceManager.UnLoadResource(loadedMotionPathList[i], ResourceManager.loadCategory.loadCategoryUnknown, false);
			}
			loadedMotionPathList.Clear();
			TargetEnemyId = 0;
			actionList.Clear();
			ClearAutoElvezoSystem();
			ClearLinkComboStack();
			ClearElvezoSysCountNoResetChara();
			BattleActCtrl.Clear();
			ClearPersonalCounter();

			SaveDataManager.SubCookingContinuationCount();
			resultData.Initialize();
			ClearBattleCharaList(true);
			SoundManager.PlayOldBGM(true, 0.0f, true, 0.5f, true, 0.5f);
			isEventBattle = false;

			// Control returns to the party and the field camera only after GameManager's
			// battle-finished flow completes.
			yield return StartCoroutine(GameManager.BattleFinishedCoroutine(enemyGroupParam, IsGameover));
			FieldPartyManager.PartyStateChange(PartyState.FIELD_STATE, null);
			//カメラ処理
			if(isEncountMoveCamera && isBattleMoveCamera){
				MainCameraControl.SetFloorAimOffset(0.5f);
				yield return StartCoroutine(MainCameraControl.MoveToLookAtTargetPosition(0.5f, CAMERA_MOVE_TYPE.EASE_INOUT, Common.CAMERA_MOVE_NONE, Common.CAMERA_MOVE_NONE));
			}
			MainCameraControl.ChangeCameraState(MainCameraControl.MODE.FIELD);
			isEncountMoveCamera = true;

			// Reads enemyGroupParam once more for respawn handling, which is why it is set to null
			// only after this check.
			if (enemyGroupParam.respawnOff) {
				Common.OffRepopEnemy(enemyGroupParam.repopId);
			}
			enemyGroupParam = null;

			//リザルト表示有無 戻し
			if (!isShowResult) {
				isShowResult = true;
			}

			SaveDataManager.Military_AddBattleCount(1);

			nowBattleState = BATTLE_STATE.NONE;
		}

		//ゲームオーバー演出
		private IEnumerator GameOverCoroutine()
		{
			yield return StartCoroutine(GuiManager.CloseBattleWindowCoroutine());//バトル画面非表示
			
			for(int i = 0;i < loadedMotionPathList.Count;i++){
				ResourceManager.UnLoadResource(loadedMotionPathList[i], ResourceManager.loadCategory.loadCategoryUnknown, false);
			}
			loadedMotionPathList.Clear();
			actionList.Clear();
			ClearAutoElvezoSystem();
			ClearLinkComboStack();
			ClearElvezoSysCountNoResetChara();
			BattleActCtrl.Clear();
			ClearPersonalCounter();

			resultData.Initialize();
			ClearBattleCharaList(false);
			
			nowBattleState = BATTLE_STATE.NONE;
			isEncountMoveCamera = true;
			isEventBattle = false;
			enemyGroupParam = null;

			SoundManager.PlayBGM("bgm_0035", true, 0.0f, true, 0.5f, true, 0.5f, false, true);//システムBGM
			GuiManager.PlayGameOver();
			this.ResetOptimizeParameter();
		}

		//色の補正値をフェードで変更する
		public static void ColorFilterFade(int filterIndex, BattleActionSequenceData.COLOR_FILTER_TYPE filterType,
		                                   Color fromColor, float fadeTime, Color toColor)
		{
			BattleManager self = SingletonMonoBehaviour<BattleManager>.Instance;
			self.StartCoroutine(self.ColorFilterFadeCoroutine(filterIndex, filterType, fromColor, fadeTime, toColor));
		}

		//色の補正値をフェードで変更する
		private IEnumerator ColorFilterFadeCoroutine(int filterIndex, BattleActionSequenceData.COLOR_FILTER_TYPE filterType,
		                                             Color fromColor, float fadeTime, Color toColor)
		{
			ColorCorrectionBaseColor colorCorrect = null;
			switch(filterType){
			case BattleActionSequenceData.COLOR_FILTER_TYPE.ADD:
				colorCorrect = new ColorCorrectionAdd(fromColor);
				break;
			case BattleActionSequenceData.COLOR_FILTER_TYPE.BLEND:
				colorCorrect = new ColorCorrectionBlend(fromColor);
				break;
			}
			if(colorCorrect == null){yield break;}

			//色の補正を変更する
			ColorCorrectionManager.SetEffectFilter(filterIndex, colorCorrect);
			if(fadeTime <= 0.0f){yield break;}

			//色を徐々に変化させる
			float countTime = 0.0f;
			while(countTime < fadeTime){
				if(Pauser.CheckPauseFlag(PAUSE_FLAG.BATTLE)){
					yield return 0;continue;
				}
				colorCorrect.SrcColor = Color.Lerp(fromColor, toColor, countTime / fadeTime);
				ColorCorrectionManager.SetEffectFilter(filterIndex, colorCorrect);
				yield return 0;
				countTime += Time.deltaTime;
			}

			//最後の色を入れる
			colorCorrect.SrcColor = toColor;
			ColorCorrectionManager.SetEffectFilter(filterIndex, colorCorrect);
		}

		//色の補正値をフェードで変更する
		public static void ScreenFilterFade(int filterIndex, BattleActionSequenceData.SCREEN_FILTER_TYPE filterType,
		                                    float fromParam, float fadeTime, float toParam)
		{
			BattleManager self = SingletonMonoBehaviour<BattleManager>.Instance;
			self.StartCoroutine(self.ScreenFilterFadeCoroutine(filterIndex, filterType, fromParam, fadeTime, toParam));
		}

		//色の補正値をフェードで変更する
		private IEnumerator ScreenFilterFadeCoroutine(int filterIndex, BattleActionSequenceData.SCREEN_FILTER_TYPE filterType,
		                                              float fromParam, float fadeTime, float toParam)
		{
			ColorCorrectionBaseFloat colorCorrect = null;
			switch(filterType){
			case BattleActionSequenceData.SCREEN_FILTER_TYPE.MONOCHROME:
				colorCorrect = new ColorCorrectionMonochrome(fromParam);
				break;
			case BattleActionSequenceData.SCREEN_FILTER_TYPE.SEPIA:
				colorCorrect = new ColorCorrectionSepia(fromParam);
				break;
			}
			if(colorCorrect == null){yield break;}

			//色の補正を変更する
			ColorCorrectionManager.SetEffectFilter(filterIndex, colorCorrect);
			if(fadeTime <= 0.0f){yield break;}

			//色を徐々に変化させる
			float countTime = 0.0f;
			while(countTime < fadeTime){
				if(Pauser.CheckPauseFlag(PAUSE_FLAG.BATTLE)){
					yield return 0;continue;
				}
				colorCorrect.Value = Mathf.Lerp(fromParam, toParam, countTime / fadeTime);
				ColorCorrectionManager.SetEffectFilter(filterIndex, colorCorrect);
				yield return 0;
				countTime += Time.deltaTime;
			}

			//最後の色を入れる
			colorCorrect.Value = toParam;
			ColorCorrectionManager.SetEffectFilter(filterIndex, colorCorrect);
		}
		#endregion

		#region//***bossDead***

		//ボス死亡演出開始
		public static void StartBossDead (BattleCharacter bossChara)
		{
			BattleManager self = SingletonMonoBehaviour<BattleManager>.Instance;
			self.isBossDeadPlaying = true;
			self.StartCoroutine(self.BossDeadCoroutine (bossChara));
		}

		//ボス死亡演出
		private IEnumerator BossDeadCoroutine(BattleCharacter bossChara)
		{
			SoundManager.PlaySE(1100, AudioPlayerCri.seCategory.seCategoryMain);

			//1段階目のエフェクトと色変化
			StartCoroutine(EffectManager.PlayEffectCoroutine("eff_ce_0101_01_01", bossChara.transformTarget.position, null, null, false));
			ColorFilterFade(2, BattleActionSequenceData.COLOR_FILTER_TYPE.ADD, BattleCommon.COLOR_FILTER_BOSS_DEAD_01_FROM, 1.5f, BattleCommon.COLOR_FILTER_BOSS_DEAD_01_TO);
			yield return StartCoroutine(WaitTimeCoroutineCore(1.5f));

			//2段階目のエフェクトと色変化、ボスを非表示
			StartCoroutine(EffectManager.PlayEffectCoroutine("eff_ce_0101_01_02", bossChara.transformTarget.position, null, null, false));
			bossChara.gameObject.SetActive(false);
			ColorFilterFade(2, BattleActionSequenceData.COLOR_FILTER_TYPE.ADD, BattleCommon.COLOR_FILTER_BOSS_DEAD_02_FROM, 0.1f, BattleCommon.COLOR_FILTER_BOSS_DEAD_02_TO);
			yield return StartCoroutine(WaitTimeCoroutineCore(3.5f));

			isBossDeadPlaying = false;
		}
		#endregion

		#region //***AutoElvezoSystem***

		//絆システム自動発動用データを更新
		public static void UpdateAutoElvezoSystem(bool turnUpdate)
		{
			BattleManager self = SingletonMonoBehaviour<BattleManager>.Instance;
			
			if(self.autoElvezoSystemData == null) { return; }

			if(turnUpdate) {
				self.autoElvezoSystemData.turnCount++;

				//ターン消滅する絆システムの終了判定
				if(self.autoElvezoSystemData.removeType == 1 && 
				   self.autoElvezoSystemData.turnCount >= self.autoElvezoSystemData.removeTime) { ClearAutoElvezoSystem(); }
			} else {
				self.autoElvezoSystemData.timeCount += Time.deltaTime;

				//時間で消滅する絆システムの終了判定
				if(self.autoElvezoSystemData.removeType == 2 && 
				   self.autoElvezoSystemData.timeCount >= self.autoElvezoSystemData.removeTime) { ClearAutoElvezoSystem(); }
			}
		}
		
		//絆システム自動発動用データを設定
		public static void SetAutoElvezoSystemData(AutoElvezoSystemData autoElvezoSysData)
		{
			BattleManager self = SingletonMonoBehaviour<BattleManager>.Instance;

			if(autoElvezoSysData == null){ return; }

			self.autoElvezoSystemData = autoElvezoSysData;
			self.autoElvezoSystemData.timeCount = 0.0f;
			self.autoElvezoSystemData.turnCount = 0;
			GuiManager.BattleWindow.ShowAutoElvezoSystemMessage(self.autoElvezoSystemData);	//絆システムのメッセージ表示
			SaveDataManager.AddNewElvezoSystem(autoElvezoSysData.id);
		}

		//絆システム自動発動用データをクリア
		public static void ClearAutoElvezoSystem(){
			BattleManager self = SingletonMonoBehaviour<BattleManager>.Instance;

			if(self.autoElvezoSystemData != null){
				self.autoElvezoSystemData.timeCount = 0.0f;
				self.autoElvezoSystemData.turnCount = 0;
				self.autoElvezoSystemData = null;
			}
		}
		
		/// <summary>
		/// Compares the active data's int type with the enum value. It is false whenever no data is
		/// active.
		/// </summary>
		public static bool IsAutoElvezoSystemEnable(AUTO_ELVEZO_SYSTEM_TYPE autoElvezoSysType)
		{
			BattleManager self = SingletonMonoBehaviour<BattleManager>.Instance;
			if (self.autoElvezoSystemData == null){ return false; }

			return self.autoElvezoSystemData.type == (int)autoElvezoSysType;
		}
		#endregion

		#region //***LinkComboStack***
		
		//リンクコンボ用のスキルリストをクリアする(バトル終了時と、スキルリストに積んだスキルで対応するものがなかったときに呼ばれる)
		public static void ClearLinkComboStack(){
			BattleManager self = SingletonMonoBehaviour<BattleManager>.Instance;
			self.linkComboSkillIdStack.Clear();
		}

		// スキル配置が 1 → 2 → 3 → ... 1 → 2 → ... と進行した際、重複行動させぬための条件追加
		// リンクコンボでは推奨行動を配置していると純粋に 1 → 2 → 3 の必殺が発動するの状態のみ
		// スキルを何度でも使用可能な状態にしてあるため、配列位置によりスキルを取り潰している
		private bool IsBeforeSkill (int nowSkillId)
		{
			BattleManager self = SingletonMonoBehaviour<BattleManager>.Instance;
			if (self.linkComboSkillIdStack.IsNullOrEmpty()) {
				// 当関数にこない事が前提
				return false;
			}
			if (self.linkComboSkillIdStack.Count == 2) {
                if(self.linkComboSkillIdStack[1] == nowSkillId){
                    return true;
                }
			} else if (self.linkComboSkillIdStack.Count == 1) {
                if(self.linkComboSkillIdStack[0] == nowSkillId){
                    return true;
                }
			}
			return false;
		}

		//リンクコンボ用のスキルリストにスキルを追加する
		public static void AddLinkComboStack(BattleCharacter user, int useSkillId)
		{
			BattleManager self = SingletonMonoBehaviour<BattleManager>.Instance;

			//素材に必要絆システムが無ければ何もしない
			if(!BattleCommon.HasElvezoTypeMaterial(user, ELVEZO_SYSTEM_TYPE.LINK_COMBO)){ 
				ClearLinkComboStack();
				return; 
			}

			//スキルリストの要素が3つだったら一番古い要素を消しておく
			if(self.linkComboSkillIdStack.Count == 3){
				// Remove deletes the first occurrence of that value, which is the element at index
				// 0 itself.
				self.linkComboSkillIdStack.Remove(self.linkComboSkillIdStack[0]);
			}

			// 重複行動例
			// 前方が scid 1 で今のスキルは scid 2、絆必殺は scid 3 で、ここで 1 に戻ると
			// 1 → 2 → 1 → 2 → 1 → 2 → 3 の必殺が発動するの状態
			// リンクコンボの配置が 1 → 2 → 3 のケースはスキルを何度でも使用可能な状態にしてあるため
			// 上記のようなケースが成立してしまうので 1 に戻ってきた際に積んでいるスキルを取り潰している
			if (SingletonMonoBehaviour<BattleManager>.Instance.IsBeforeSkill(useSkillId)) {
                ClearLinkComboStack();
			}

			//コマンド使用が認められているスキルかチェック。リンクコンボの進行で必ずcoopskillが出て来ていないと、システムバグ
			//投げられる絆システムは推奨していないので、共鳴リストだけで完結する
			List<SkillData> coopSkillList = ParameterManager.GetCoopSkillDataList(user.charaParam.CharaId);

			//リンクコンボ用のスキルリストが空じゃなかったら、リンクコンボの進行を行う
			if(!self.linkComboSkillIdStack.IsNullOrEmpty()){
				// With two stacked, some attack coop skill must need all three ids, otherwise the
				// stack is cleared. When the new id equals the first stacked id, that entry is
				// removed, so the add below keeps the ids in use order: [A,B] followed by A
				// becomes [B,A].
				if(self.linkComboSkillIdStack.Count == 2){
					int stackId1 = self.linkComboSkillIdStack[0];
					int stackId2 = self.linkComboSkillIdStack[1];
					int ccIndex = coopSkillList.FindIndex( x => 
					                                      x.IsAttackSkill && 
					                                      (x.needSkillId1 == stackId1 || x.needSkillId2 == stackId1 || x.needSkillId3 == stackId1) &&
					                                      (x.needSkillId1 == stackId2 || x.needSkillId2 == stackId2 || x.needSkillId3 == stackId2) &&
					                                      (x.needSkillId1 == useSkillId || x.needSkillId2 == useSkillId || x.needSkillId3 == useSkillId)
					                                      );
					if(ccIndex == -1){
						ClearLinkComboStack();//対応するコマンドスキルが無かったら積んでいるスキルをクリア
					}else{
						//使用したコマンドスキルが、積んでいる1つ目と一緒だったら既に使用済だから取り除いて考えなおす
						if(stackId1 == useSkillId){
							self.linkComboSkillIdStack.Remove(useSkillId);
						}
					}
				}else if(self.linkComboSkillIdStack.Count == 1){
					int stackId1 = self.linkComboSkillIdStack[0];
					int ccIndex = coopSkillList.FindIndex( x => 
					                                      x.IsAttackSkill && 
					                                      (x.needSkillId1 == stackId1 || x.needSkillId2 == stackId1 || x.needSkillId3 == stackId1) &&
					                                      (x.needSkillId1 == useSkillId || x.needSkillId2 == useSkillId || x.needSkillId3 == useSkillId)
					                                      );
					if(ccIndex == -1){
						ClearLinkComboStack();//対応するコマンドスキルが無かったら積んでいるスキルをクリア
					}
				}
			}

			// Reached with an empty stack, either from the start or after a clear. The new id
			// starts a combo only if some attack coop skill needs it. Otherwise nothing is stored.
			if(self.linkComboSkillIdStack.IsNullOrEmpty()){
				//リンクコンボ用のスキルリストが空だったら、コマンドスキルのリストにコマンドスキルがあるかチェックをかける
				int ccIndex = coopSkillList.FindIndex( x => x.IsAttackSkill && (x.needSkillId1 == useSkillId || x.needSkillId2 == useSkillId || x.needSkillId3 == useSkillId));
				if(ccIndex == -1){
					return;//コマンドスキルとして登録されていなかったら何もせず返す
				}
			}

			self.linkComboSkillIdStack.Add(useSkillId);

			//UI表示
			for(int i = 0;i < BattleManager.BattleCharaList.Count;i++){
				BattleCharacter battleChara = BattleManager.BattleCharaList[i];
				if(battleChara.IsEnemy){continue;}
				if(!BattleCommon.HasElvezoTypeMaterial(battleChara, ELVEZO_SYSTEM_TYPE.LINK_COMBO)){ continue;}
				GuiManager.BattleWindow.ShowCountUp(battleChara.battleCharaIndex, "BTL41", self.linkComboSkillIdStack.Count);
			}
		}

		//リンクコンボの発動チェックをかけて、発動スキルIDを返す
		public static int CheckLinkComboInvocation(BattleCharacter user, int useSkillId)
		{
			BattleManager self = SingletonMonoBehaviour<BattleManager>.Instance;

			//コマンド使用が認められているスキルかチェック。リンクコンボの進行で必ずcoopskillが出て来ていないと、システムバグ
			//投げられる絆システムは推奨していないので、共鳴リストだけで完結する
			List<SkillData> coopSkillList = ParameterManager.GetCoopSkillDataList(user.charaParam.CharaId);

			int resultSkillId = -1;

			//リンクコンボ用のスキルリストが3ならば、2番目と3番目のスキルで判定する
			if (self.linkComboSkillIdStack.Count == 3) {
				int stackId1 = self.linkComboSkillIdStack [1];
				int stackId2 = self.linkComboSkillIdStack [2];
				//2,3の中に入りこの条件を通っていたら絆システムを返す
				if(stackId1 != useSkillId && stackId2 != useSkillId){//2番目3番目のidと同じなら、コマンドスキルとして使用済み
					int skillIndex = coopSkillList.FindIndex( x => 
					                                       x.IsAttackSkill && //攻撃スキルフラグがある
					                                       (x.needSkillId1 == stackId1 || x.needSkillId2 == stackId1 || x.needSkillId3 == stackId1) && //絆一番目
					                                       (x.needSkillId1 == stackId2 || x.needSkillId2 == stackId2 || x.needSkillId3 == stackId2) && //絆二番目
					                                       (x.needSkillId1 == useSkillId || x.needSkillId2 == useSkillId || x.needSkillId3 == useSkillId) //必要絆システム
					                                       );
					if(skillIndex >= 0){
						SkillData stackSkillData = coopSkillList[skillIndex];
						resultSkillId = stackSkillData.id;
					}
				}
				// Fallback for two-part skills built from the latest stacked id and the current
				// one. It is skipped when the current id repeats that stacked id.
				if(resultSkillId <= 0 && stackId2 != useSkillId){
					int skillIndex = coopSkillList.FindIndex( x => 
					                                         x.IsAttackSkill && //攻撃スキルフラグがある
					                                         (x.needSkillId1 == stackId2 || x.needSkillId2 == stackId2) && //絆一番目
					                                         (x.needSkillId1 == useSkillId || x.needSkillId2 == useSkillId) && //必要絆システム
					                                         x.needSkillId3 == 0
					                                         );
					if(skillIndex >= 0){
						SkillData stackSkillData = coopSkillList[skillIndex];
						resultSkillId = stackSkillData.id;
					}
				}
			} else if(self.linkComboSkillIdStack.Count == 2){
				int stackId1 = self.linkComboSkillIdStack[0];
				int stackId2 = self.linkComboSkillIdStack[1];
				//1,2の中に入りこの条件を通っていたら絆システムを返す
				if(stackId1 != useSkillId && stackId2 != useSkillId){//1番目2番目のidと同じなら、コマンドスキルとして使用済み
					int skillIndex = coopSkillList.FindIndex( x => 
					                                       x.IsAttackSkill && //攻撃スキルフラグがある
					                                       (x.needSkillId1 == stackId1 || x.needSkillId2 == stackId1 || x.needSkillId3 == stackId1) && //絆一番目
					                                       (x.needSkillId1 == stackId2 || x.needSkillId2 == stackId2 || x.needSkillId3 == stackId2) && //絆二番目
					                                       (x.needSkillId1 == useSkillId || x.needSkillId2 == useSkillId || x.needSkillId3 == useSkillId) //必要絆システム
					                                       );
					if(skillIndex >= 0){
						SkillData stackSkillData = coopSkillList[skillIndex];
						resultSkillId = stackSkillData.id;
					}
				}
				if(resultSkillId <= 0 && stackId2 != useSkillId){
					int skillIndex = coopSkillList.FindIndex( x => 
					                                         x.IsAttackSkill && //攻撃スキルフラグがある
					                                         (x.needSkillId1 == stackId2 || x.needSkillId2 == stackId2) && //絆一番目
					                                         (x.needSkillId1 == useSkillId || x.needSkillId2 == useSkillId) && //必要絆システム
					                                         x.needSkillId3 == 0
					                                         );
					if(skillIndex >= 0){
						SkillData stackSkillData = coopSkillList[skillIndex];
						resultSkillId = stackSkillData.id;
					}
				}
			} else if(self.linkComboSkillIdStack.Count == 1) {//リンクコンボ用のスキルリストが1ならば、coopSkillListに2つ目のスキルが含まれているかを抽出する
				int stackId1 = self.linkComboSkillIdStack[0];
				if(stackId1 != useSkillId){
					int skillIndex = coopSkillList.FindIndex( x =>
					                                        x.IsAttackSkill && //攻撃スキルフラグがある
					                                        (x.needSkillId1 == stackId1 || x.needSkillId2 == stackId1) && //絆一番目
					                                        (x.needSkillId1 == useSkillId || x.needSkillId2 == useSkillId) && //必要絆システム
					                                        x.needSkillId3 == 0
					                                        );
					if(skillIndex >= 0) {
						SkillData stackSkillData = coopSkillList[skillIndex];
						resultSkillId = stackSkillData.id;
					}
				}
			}

			// A found skill is returned only if IsAvailableSkill accepts it for the user. An id of
			// 0 or less is never returned.
			if (resultSkillId > 0 && BattleCommon.IsAvailableSkill(user, resultSkillId, false, true, true, true, 100, false, null)) {
				return resultSkillId;
			}
			//リンクコンボを返さなかった場合は発動スキルは-1で返す
			return -1;
		}
		#endregion
		#region //***Elvezo sys count no reset chara***

		//絆システムCount維持キャラを設定
		public static void SetElvezoSysCountNoResetChara(BattleCharacter battleChara){
			BattleManager self = SingletonMonoBehaviour<BattleManager>.Instance;

			self.elvezoSysCountNoResetChara = battleChara;
		}

		//絆システムCount維持キャラをクリア
		public static void ClearElvezoSysCountNoResetChara()
		{
			BattleManager self = SingletonMonoBehaviour<BattleManager>.Instance;

			self.elvezoSysCountNoResetChara = null;
		}

		//指定キャラが絆システムCount維持キャラか
		public static bool IsElvezoSysCountNoResetChara(BattleCharacter battleChara)
		{
			BattleManager self = SingletonMonoBehaviour<BattleManager>.Instance;

			return self.elvezoSysCountNoResetChara == battleChara;
		}
		#endregion
		#region //***ItemData***
		/// <summary>
		/// Items collected during the current battle, read from resultData. ResultCoroutine hands
		/// resultData to the result UI, and EndResultCoroutine and GameOverCoroutine re-initialize
		/// it.
		/// </summary>
		public static List<HaveItemInfo> GetBattleItemList
		{
			get
			{
				BattleManager self = SingletonMonoBehaviour<BattleManager>.Instance;
				return self.resultData.GetBattleItemList;
			}			
		}

		public static void AddGetItem(int itemId, ushort addNum)
		{
			BattleManager self = SingletonMonoBehaviour<BattleManager>.Instance;
			self.resultData.AddGetItem(itemId, addNum);
		}

		public static ushort GetItemNum(int itemId)
		{
			BattleManager self = SingletonMonoBehaviour<BattleManager>.Instance;

			return self.resultData.GetItemNum(itemId);
		}
		#endregion
		#region //***SublimateData***
		//空きスロットリミットブレイク
		public static bool Sublimate(CharacterParameter charaParam, short uniqueItemId, short enemyLevel)
		{
			BattleManager self = SingletonMonoBehaviour<BattleManager>.Instance;
			if(uniqueItemId == 0){return false;}

			HaveItemInfo itemInfo = ItemManager.GetItemInfoFromUniqueId(uniqueItemId);
			int useCount = itemInfo.GetSublimationCount() + self.resultData.GetSublimationCount(uniqueItemId);
			ItemData itemData = null;
			// is Sublimation check
			if (CalcParameter.IsSublimation(itemInfo, enemyLevel, charaParam.SublimationBonus, useCount)) {
				// get not sublimation materia
				short accessoryItemId = charaParam.EquipAccessoryUniqueItemID;
				if(accessoryItemId == 0){return false;}
				if(!ItemManager.GetItemDataFromUniqueId(accessoryItemId, out itemData)){return false;}

				int randomCount = 0;
				int[] randomList = new int[3];
				for(int i = 0; i < randomList.Length; i++){
					int subId = itemData.param.sublimationId[i];
					if(subId == 0){continue;}
					if(subId != (int)SUBLIMATION_TYPE.PASSIVE && !IsMaxSublimation(ref itemInfo, uniqueItemId, (short)subId, (short)useCount)){continue;}
					randomList[randomCount++] = subId;
				}
				if(randomCount == 0){return false;}

				
				// The int overload excludes the upper bound, so with two candidates the index is 0
				// or 1.
				int random = UnityEngine.Random.Range(0, randomCount);
				SUBLIMATION_TYPE type = (SUBLIMATION_TYPE)randomList[random];
				
				if(type == SUBLIMATION_TYPE.PASSIVE){
					return PassiveSublimate(charaParam, enemyLevel);
				}
				self.resultData.AddSublimation(uniqueItemId, SLOT_TYPE.SLOT_TYPE_COMMAND, randomList[random]);
				SaveDataManager.AddCommandSublimateCount();
				return true;
			}
			return false;
		}

		//パッシブリミットブレイク
		public static bool PassiveSublimate(CharacterParameter charaParam, short enemyLevel)
		{
			BattleManager self = SingletonMonoBehaviour<BattleManager>.Instance;
			int useCount = 0;
			int candidatesSublimateCount = int.MaxValue;
			short selectUniqueId = 0;
			List<int> randomList = new List<int>(10);
			ItemData itemData = null;
			HaveItemInfo itemInfo = null;
			for(int i = 0; i < 12; i++){
				short uniqueId = charaParam.Materia.materiaSlot[i].uniqueItemID;
				if(uniqueId == 0){continue;}
				if(charaParam.Materia.materiaSlot[i].slotType != SLOT_TYPE.SLOT_TYPE_PASSIVE && 
				   charaParam.Materia.materiaSlot[i].slotType != SLOT_TYPE.SLOT_TYPE_MULTI){continue;}

				itemInfo = ItemManager.GetItemInfoFromUniqueId(uniqueId);
				if(!itemInfo.GetItemData(out itemData)){continue;}
				if(itemData.param.slotType != SLOT_TYPE.SLOT_TYPE_PASSIVE){continue;}
				if(itemData.param.canSublimation){
					// Candidates are collected before the use-count checks, so an item already at
					// 10 uses can still be picked as the value.
					randomList = randomList.SafeAdd((int)uniqueId);
				}

				useCount = itemInfo.GetSublimationCount() + self.resultData.GetSublimationCount(uniqueId);
				if(useCount >= 10){continue;}//すでに10回ブレイクしていたらスキップ
				if(candidatesSublimateCount < useCount){continue;}//最小のブレイク数より多かったらスキップ
				if(!CalcParameter.IsSublimation(itemInfo, enemyLevel, charaParam.SublimationBonus, useCount)){continue;}//ブレイクしなかったらスキップ
				if(selectUniqueId != 0 && UnityEngine.Random.Range(0.0f, 1.0f) < 0.5f){continue;}

				candidatesSublimateCount = useCount;
				selectUniqueId = uniqueId;
			}

			// The target is removed from its own candidates. The call fails with no target or no
			// remaining candidate. The value recorded is the chosen candidate's unique item id.
			randomList.Remove((int)selectUniqueId);
			if(selectUniqueId == 0 || randomList.Count == 0){return false;}

			itemInfo = ItemManager.GetItemInfoFromUniqueId(selectUniqueId);
			int random = UnityEngine.Random.Range(0, randomList.Count);
			int sublimationId = randomList[random];

			// Counts how often the chosen value already sits in the target's 10 saved values, plus
			// the copies pending in this battle. A second copy is the most allowed: with one saved
			// and none pending, the count is 1 and the call goes on.
			int sameTypDecay = 0;
			for(int i = 0;i < 10;i++){
				if(itemInfo.values[i] == sublimationId){
					sameTypDecay++;
				}
			}
			sameTypDecay += self.resultData.GetSublimationCountFromId(selectUniqueId, sublimationId);
			if(sameTypDecay >= 2){
				return false;
			}

			int typeCnt = itemInfo.GetSublimationTypeCount(self.resultData.sublimationList, (short)sublimationId);
			if(typeCnt > 8){
				return false;
			}

			self.resultData.AddSublimation(selectUniqueId, SLOT_TYPE.SLOT_TYPE_PASSIVE, sublimationId);
			SaveDataManager.AddPassiveSublimateCount();
			return true;
		}

		//追加リミットブレイク可能か
		private static bool IsMaxSublimation(ref HaveItemInfo itemInfo, short uniqueItemId, short sublimationId, short alreadyAddSublimateCount)
		{
			if(10 <= alreadyAddSublimateCount){
				return false;
			}

			BattleManager self = SingletonMonoBehaviour<BattleManager>.Instance;
			SublimationData sublimationData;
			if(!ParameterManager.GetSublimationData(sublimationId, out sublimationData)){return false;}
			
			int sublimCount = itemInfo.GetSublimationCount((int)sublimationId);
			int decaySublimCount = self.resultData.GetSublimationCountFromId(uniqueItemId, sublimationId);

			if(sublimationData.maxAdditionNum <= sublimCount + decaySublimCount){
				return false;
			}

			int typeCount = itemInfo.GetSublimationTypeCount(self.resultData.sublimationList, sublimationId);
			if(typeCount > 8){
				return false;
			}
			return true;
		}
		#endregion

		#region //***BattlePartyCounterData***
		/// <summary>
		/// Element of the current attack, stored in the party counter data. StartBattleCoroutine
		/// resets that data at each battle start.
		/// </summary>
		public static ELEMENT NowAttackElement
		{
			get{return SingletonMonoBehaviour<BattleManager>.Instance.battlePartyCountData.nowElement;} 
			set{SingletonMonoBehaviour<BattleManager>.Instance.battlePartyCountData.nowElement = value;}
		}
		public static ELEMENT OldAttackElement
		{
			get{return SingletonMonoBehaviour<BattleManager>.Instance.battlePartyCountData.oldElement;} 
			set{SingletonMonoBehaviour<BattleManager>.Instance.battlePartyCountData.oldElement = value;}
		}
		/// <summary>
		/// True when the current attack's element equals the previous one.
		/// </summary>
		public static bool CheckNowOldAttackElement{get{
				return NowAttackElement == OldAttackElement;
			}}

		/// <summary>
		/// Ids of the enemies defeated this battle. ResultCoroutine passes the list to the trophy
		/// check when it is non-empty.
		/// </summary>
		public static List<int> KillEnemyList
		{
			get{return SingletonMonoBehaviour<BattleManager>.Instance.battlePartyCountData.killEnemyList;}
		}

		public static bool TalkFlag
		{
			get{return SingletonMonoBehaviour<BattleManager>.Instance.battlePartyCountData.useTalkSkill;}
			set{SingletonMonoBehaviour<BattleManager>.Instance.battlePartyCountData.useTalkSkill = value;}
		}

		public static bool IsCritical
		{
			get{return SingletonMonoBehaviour<BattleManager>.Instance.battlePartyCountData.isCritical;}
			set{SingletonMonoBehaviour<BattleManager>.Instance.battlePartyCountData.isCritical = value;}
		}

		//指定カウントを有効化(ターン終了時に0に戻す)
		public static void ActiveBattlePartyCounter(BattlePartyCounterParam.COUNT_TYPE countType)
		{
			if((int)countType >= 0 && (int)countType < 12){
				SingletonMonoBehaviour<BattleManager>.Instance.battlePartyCountData.resetFlag[(int)countType] = true;
			}
		}

		//指定カウントの値を取得()
		public static int GetBattlePartyCounter(BattlePartyCounterParam.COUNT_TYPE countType)
		{
			if((int)countType >= 0 && (int)countType < 12){
				return SingletonMonoBehaviour<BattleManager>.Instance.battlePartyCountData.counter[(int)countType];
			}
			return 0;
		}

		//指定カウントの値を変更する()
		public static void AddBattlePartyCounter(BattlePartyCounterParam.COUNT_TYPE countType, int addVal = 1)
		{
			BattleManager self = SingletonMonoBehaviour<BattleManager>.Instance;
			if((int)countType >= 0 && (int)countType < 12){
				self.battlePartyCountData.counter[(int)countType] += addVal;
				ShowPartyCounterUI(countType, self.battlePartyCountData.counter[(int)countType]);
				//絆システム発動回数だったら、Countをみて称号の解禁チェックを行う
				if(countType == BattlePartyCounterParam.COUNT_TYPE.ELVEZO_SYS_COUNT){
					int battleElvezoUseCount = GetBattlePartyCounter(BattlePartyCounterParam.COUNT_TYPE.ELVEZO_SYS_COUNT);
					TrophyManager.CheckTrophyUnlockBattle(TrophyManager.TROPHY_COUNT_TYPE.ONE_BATTLE_ELVEZO, battleElvezoUseCount);
				}else if(countType == BattlePartyCounterParam.COUNT_TYPE.SUBLIATE){
					TrophyManager.CheckTrophyUnlockBattle(TrophyManager.TROPHY_COUNT_TYPE.ONE_BATTLE_SUBLIMTE, GetBattlePartyCounter(BattlePartyCounterParam.COUNT_TYPE.SUBLIATE));
				}
			}
		}

		//ターン終了時リセットフラグが立っているカウントをリセット
		public static void ResetBattlePartyCounterToEndTurn()
		{
			BattleManager self = SingletonMonoBehaviour<BattleManager>.Instance;
			for(int i = 0;i < self.battlePartyCountData.num;i++){
				if(self.battlePartyCountData.resetFlag[i]){
					BattlePartyCounterParam.COUNT_TYPE countType = (BattlePartyCounterParam.COUNT_TYPE)i;
					ResetBattlePartyCounter(countType);
					self.battlePartyCountData.resetFlag[i] = false;
				}
			}
		}

		//指定カウントをリセット
		public static void ResetBattlePartyCounter(BattlePartyCounterParam.COUNT_TYPE countType)
		{
			//カウント維持
			bool resetFlag = true;
			for(int i = 0;i < BattleCharaList.Count;i++){
				if(BattleCharaList[i].IsBuffAny(BUFF_TYPE.ZONE_9, BUFF_TYPE.IGNORES_COUNT_RESET)){
					resetFlag = false;
					break;
				}
			}
			if(IsElvezoSysCountNoReset){ resetFlag = false; }
			if(IsAutoElvezoSystemEnable(AUTO_ELVEZO_SYSTEM_TYPE.INFLATION)){ resetFlag = false; }

			if(resetFlag && (int)countType >= 0 && (int)countType < 12){
				SingletonMonoBehaviour<BattleManager>.Instance.battlePartyCountData.counter[(int)countType] = 0;
			}
		}

		//討伐したモンスターIDをリストに加える
		public static void AddKillEnemyList(int killEnemyId)
		{
			SingletonMonoBehaviour<BattleManager>.Instance.battlePartyCountData.killEnemyList.SafeAdd(killEnemyId);
		}
		
		//カウントUI表示
		private static void ShowPartyCounterUI(BattlePartyCounterParam.COUNT_TYPE countType, int val)
		{
			//状態変化カウントアップ対象プレイヤーのみ表示する
			for(int i = 0;i < BattleCharaList.Count;i++){
				BattleCharacter chara = BattleCharaList[i];
				if(chara.IsEnemy){continue;}
				//カウント値アイコンの表示・非表示
				switch(countType){
				case BattlePartyCounterParam.COUNT_TYPE.HIT_COMBO:
					if(chara.IsPassiveSkill(BUFF_TYPE.HIT_COMBO)){
						GuiManager.BattleWindow.ShowCountUp(chara.battleCharaIndex, "BTL28", val);
					}
					break;
				case BattlePartyCounterParam.COUNT_TYPE.SKILL_COMBO:
					if(chara.IsPassiveSkill(BUFF_TYPE.SKILL_COMBO)){
						GuiManager.BattleWindow.ShowCountUp(chara.battleCharaIndex, "BTL29", val);
					}
					break;
				case BattlePartyCounterParam.COUNT_TYPE.SAME_ELEMENT_COMBO:
					if(chara.IsPassiveSkill(BUFF_TYPE.SAME_ELEMENT_COMBO)){
						GuiManager.BattleWindow.ShowCountUp(chara.battleCharaIndex, "BTL30", val);
					}
					break;
				case BattlePartyCounterParam.COUNT_TYPE.DIFFERENT_ELEMENT_COMBO:
					if(chara.IsPassiveSkill(BUFF_TYPE.DIFFERENT_ELEMENT_COMBO)){
						GuiManager.BattleWindow.ShowCountUp(chara.battleCharaIndex, "BTL31", val);
					}
					break;
				case BattlePartyCounterParam.COUNT_TYPE.COOP_SKILL_COUNT:
					if(chara.IsPassiveSkill(BUFF_TYPE.COOP_SKILL_NUM)){
						GuiManager.BattleWindow.ShowCountUp(chara.battleCharaIndex, "BTL34", val);
					}
					break;
				case BattlePartyCounterParam.COUNT_TYPE.DEATH_COUNT:
					break;
				case BattlePartyCounterParam.COUNT_TYPE.TOTAL_DAMAGE:
					break;
				case BattlePartyCounterParam.COUNT_TYPE.TOTAL_TURN:
					break;
				case BattlePartyCounterParam.COUNT_TYPE.NOW_ALL_DEATH_COUNT:
					break;
				case BattlePartyCounterParam.COUNT_TYPE.DROP:
					break;
				case BattlePartyCounterParam.COUNT_TYPE.ELVEZO_SYS_COUNT:
					break;
				case BattlePartyCounterParam.COUNT_TYPE.SUBLIATE:
					break;
				case BattlePartyCounterParam.COUNT_TYPE.END:
					break;
				}
			}
		}
		#endregion

		#region //***BattlePersonalCounterData***
		//個人データ初期化処理
		private void ClearPersonalCounter()
		{
			if(battlePersonalCountData.IsNullOrEmpty()){return;}
			battlePersonalCountData.Clear();
		}

		//指定キャラが指定したカウントアップ対象なら、対象のカウントを有効化
		public static void ActiveBattlePersonalCounter(BattleCharacter battleChara, BattlePersonalCounterParam.COUNT_TYPE countType)
		{
			BattleManager self = SingletonMonoBehaviour<BattleManager>.Instance;
			int index = self.battlePersonalCountData.IsNullOrEmpty() ? -1 : self.battlePersonalCountData.FindIndex(x=> x.battleChara == battleChara);
			if(index < 0){return;}
			if((int)countType >= 0 && (int)countType < 10){
				self.battlePersonalCountData[index].resetFlag[(int)countType] = true;
			}
		}

		//キャラ個人のカウントの値を取得
		public static int GetBattlePersonalCounter(BattleCharacter battleChara, BattlePersonalCounterParam.COUNT_TYPE countType)
		{
			BattleManager self = SingletonMonoBehaviour<BattleManager>.Instance;
			int index = self.battlePersonalCountData.IsNullOrEmpty() ? -1 : self.battlePersonalCountData.FindIndex(x=> x.battleChara == battleChara);
			if(index < 0){return 0;}
			if((int)countType >= 0 && (int)countType < 10){
				return self.battlePersonalCountData[index].counter[(int)countType];
			}
			return 0;
		}

		//キャラ個人のカウントの値を加算
		public static void AddBattlePersonalCounter(BattleCharacter battleChara, BattlePersonalCounterParam.COUNT_TYPE countType, int addVal = 1, int skillId = -1, bool useItem = false)
		{
			BattleManager self = SingletonMonoBehaviour<BattleManager>.Instance;
			int cntIndex = self.battlePersonalCountData.IsNullOrEmpty() ? -1 : self.battlePersonalCountData.FindIndex(x=> x.battleChara == battleChara);
			if(cntIndex < 0){return;}
			if((int)countType >= 0 && (int)countType < 10){
				if(countType == BattlePersonalCounterParam.COUNT_TYPE.ACTION_TYPE){
					if(skillId >= 0){
						int itemActionNum = battleChara.analyzeParam.wasUseItemAction ? 1 : 0;
						// Item uses skip the duplicate check and the id list. Only the item flag
						// moves the count.
						if(!useItem){//アイテムの種類に限り重複してカウントアップする
							if(self.battlePersonalCountData[cntIndex].actionIdList.FindIndex(x => x == skillId) >= 0){return;}
							self.battlePersonalCountData[cntIndex].actionIdList = self.battlePersonalCountData[cntIndex].actionIdList.SafeAdd(skillId);
						}
						self.battlePersonalCountData[cntIndex].counter[(int)countType] = self.battlePersonalCountData[cntIndex].actionIdList.Count + itemActionNum;
					}
				}else{
					self.battlePersonalCountData[cntIndex].counter[(int)countType] += addVal;
				}
				ShowPersonalCounterUI(battleChara, countType, self.battlePersonalCountData[cntIndex].counter[(int)countType]);
			}
		}

		//キャラ個人のカウントをターン終了時のリセット
		public static void ResetBattlePersonalCounterToEndTurn(BattleCharacter battleChara)
		{
			BattleManager self = SingletonMonoBehaviour<BattleManager>.Instance;
			int index = self.battlePersonalCountData.IsNullOrEmpty() ? -1 : self.battlePersonalCountData.FindIndex(x=> x.battleChara == battleChara);
			if(index < 0){return;}
			for(int i = 0;i < self.battlePersonalCountData[index].num;i++){
				if(self.battlePersonalCountData[index].resetFlag[i]){
					BattlePersonalCounterParam.COUNT_TYPE countType = (BattlePersonalCounterParam.COUNT_TYPE)i;
					ResetBattlePersonalCounter(battleChara, countType);
					self.battlePersonalCountData[index].resetFlag[i] = false;
				}
			}
		}

		//キャラ個人のカウントをリセット
		public static void ResetBattlePersonalCounter(BattleCharacter battleChara, BattlePersonalCounterParam.COUNT_TYPE countType)
		{
			BattleManager self = SingletonMonoBehaviour<BattleManager>.Instance;
			int index = self.battlePersonalCountData.IsNullOrEmpty() ? -1 : self.battlePersonalCountData.FindIndex(x=> x.battleChara == battleChara);
			if(index < 0){return;}
			//カウント維持
			if(battleChara.IsBuffAny(BUFF_TYPE.ZONE_9, BUFF_TYPE.IGNORES_COUNT_RESET)){return;}
			if(IsElvezoSysCountNoReset){ return; }
			if(IsAutoElvezoSystemEnable(AUTO_ELVEZO_SYSTEM_TYPE.INFLATION)){return;}

			if((int)countType >= 0 && (int)countType < 10){
				if(countType == BattlePersonalCounterParam.COUNT_TYPE.ACTION_TYPE){
					self.battlePersonalCountData[index].actionIdList.Clear();
					battleChara.analyzeParam.wasUseItemAction = false;
				}
				self.battlePersonalCountData[index].counter[(int)countType] = 0;
			}
		}

		//カウントUI表示
		private static void ShowPersonalCounterUI(BattleCharacter battleChara, BattlePersonalCounterParam.COUNT_TYPE countType, int val)
		{
			//状態変化カウントアップ対象プレイヤーのみ表示する
			if(battleChara.IsEnemy){return;}
			//カウント値アイコンの表示・非表示
			switch(countType){
			case BattlePersonalCounterParam.COUNT_TYPE.ACTION_COUNT:
				if(BattleCommon.HasPowManageTypeMaterial(battleChara, BattleCollisionData.POWER_MANAGE_TYPE.TOTAL_ACTION_NUM)){
					GuiManager.BattleWindow.ShowCountUp(battleChara.battleCharaIndex, "BTL32", val);
				}
				break;
			case BattlePersonalCounterParam.COUNT_TYPE.ACTION_TYPE:
				if(BattleCommon.HasPowManageTypeMaterial(battleChara, BattleCollisionData.POWER_MANAGE_TYPE.ACTION_TYPE)){
					GuiManager.BattleWindow.ShowCountUp(battleChara.battleCharaIndex, "BTL33", val);
				}
				break;
			case BattlePersonalCounterParam.COUNT_TYPE.TOTAL_HEAL:
				if(BattleCommon.HasPowManageTypeMaterial(battleChara, BattleCollisionData.POWER_MANAGE_TYPE.TOTAL_HEAL)){
					GuiManager.BattleWindow.ShowCountUp(battleChara.battleCharaIndex, "BTL37", val);
				}
				break;
			case BattlePersonalCounterParam.COUNT_TYPE.DAMAGE_COUNT:
				if(BattleCommon.HasPowManageTypeMaterial(battleChara, BattleCollisionData.POWER_MANAGE_TYPE.TOTAL_DMG_NUM)){
					GuiManager.BattleWindow.ShowCountUp(battleChara.battleCharaIndex, "BTL38", val);
				}
				break;
			case BattlePersonalCounterParam.COUNT_TYPE.TOTAL_DAMAGE:
				if(BattleCommon.HasPowManageTypeMaterial(battleChara, BattleCollisionData.POWER_MANAGE_TYPE.TOTAL_DMG_VAL)){
					GuiManager.BattleWindow.ShowCountUp(battleChara.battleCharaIndex, "BTL39", val);
				}
				break;
			case BattlePersonalCounterParam.COUNT_TYPE.CRITICAL_COUNT:
				if(BattleCommon.HasPowManageTypeMaterial(battleChara, BattleCollisionData.POWER_MANAGE_TYPE.CRITICAL_NUM)){
					GuiManager.BattleWindow.ShowCountUp(battleChara.battleCharaIndex, "BTL40", val);
				}
				break;
			case BattlePersonalCounterParam.COUNT_TYPE.ELVEZO_ATTACK_COUNT:
				if(battleChara.IsPassiveSkill(BUFF_TYPE.ELVEZO_ATTACK_NUM)){
					GuiManager.BattleWindow.ShowCountUp(battleChara.battleCharaIndex, "BTL46", val);
				}
				break;
			case BattlePersonalCounterParam.COUNT_TYPE.ELVEZO_DEFFENCE_COUNT:
				if(battleChara.IsPassiveSkill(BUFF_TYPE.ELVEZO_DEFFENCE_NUM)){
					GuiManager.BattleWindow.ShowCountUp(battleChara.battleCharaIndex, "BTL47", val);
				}
				break;
			case BattlePersonalCounterParam.COUNT_TYPE.ELVEZO_USE_COUNT:
				if(BattleCommon.HasPowManageTypeMaterial(battleChara, BattleCollisionData.POWER_MANAGE_TYPE.ELVEZO_NUM)){
					GuiManager.BattleWindow.ShowCountUp(battleChara.battleCharaIndex, "BTL35", val);
				}
				break;
			case BattlePersonalCounterParam.COUNT_TYPE.ELVEZO_NON_USE_COUNT:
				if(BattleCommon.HasPowManageTypeMaterial(battleChara, BattleCollisionData.POWER_MANAGE_TYPE.ELVEZO_UNUSE)){
					GuiManager.BattleWindow.ShowCountUp(battleChara.battleCharaIndex, "BTL36", val);
				}
				break;
			case BattlePersonalCounterParam.COUNT_TYPE.END:
				break;
			}
		}
		#endregion
        #region //***Optimize***
        /// <summary>
        /// StartBattleCoroutine calls this at battle start. ResetOptimizeParameter is its
        /// counterpart, called from EndBattleCoroutine and GameOverCoroutine.
        /// </summary>
        private void SetOptimizeParameter ()
        {
        }
        
        private void ResetOptimizeParameter ()
        {
        }
        #endregion
	}
}
