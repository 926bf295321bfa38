/*
 * Runs one combatant, player or enemy, through a real-time active-time battle. Initialize sets the
 * state flags, the ATB and the elvezo gauge; StartBattle freezes physics and starts
 * ActiveBattleCoroutine, which fills the ATB count on every unpaused frame until the character
 * becomes active. Players then act through SetUseSkillPlayer or SetUseItemPlayer, and enemies
 * through ReserveEnemyAction and GetEnemyAction; the owner queues an ActionInfo on BattleManager,
 * and the turn later closes through EndAction or CancelAction, which reset the ATB and tick
 * turn-based statuses. Damage, UseHp, Death and EnemyDeathFinish handle HP loss, kill flags, drops
 * and death motions, while AddBuff, AddDebuff, RemoveBuff and RemoveDebuff keep charaParam's
 * status lists, effects, color flashes and animator pause in step. Nearly every method reads the
 * shared stateFlag bits, and EndBattle restores the physics and colliders that StartBattle
 * changed.
 */
namespace Elvezo {
	using System;																// 基本システム
	using UnityEngine;															// Unity基本
	using System.Collections;													// コレクション
	using System.Collections.Generic;											// コレクション ジェネリック
	using System.Linq;

	/// <summary>
	/// バトルキャラクター
	/// </summary>
	public class BattleCharacter : BaseMonoBehaviour {

		/// <summary>
		/// Bit set stored in stateFlag, so several bits can be on at once: a living player whose
		/// turn has come holds LIVE, PLAYER and ACTIVE together. IsEnemy is true whenever the
		/// PLAYER bit is absent, so a character that has not been initialized reads as an enemy.
		/// </summary>
		[Flags]
		private enum CHARA_STATE_FLAG {

			LIVE						= 1 << 0,							// 生存
			PLAYER						= 1 << 1,							// プレイヤー

			ACTIVE						= 1 << 2,							// アクティブ状態
			ACTION						= 1 << 3,							// 行動中
		}

		/// <summary>
		/// Seconds that ActiveBattleCoroutine waits before its first update when enableStartWait is
		/// true. Time is counted only on frames where IsBattleCharaPause is false.
		/// </summary>
		private const float WAIT_TIME_BATTLE_START		= 0.75f;

		/// <summary>
		/// Holds the ATB count (countTime, compared against charaParam.ActiveSpeed), the speed
		/// rates and, for players, elvezoGaugePoint. Initialize replaces it with a new instance for
		/// each battle.
		/// </summary>
		public ActiveTimeParam				atParam;							// アクティブ射性値パラメータ

		public BattleAnalyzeParam			analyzeParam;						// アナライズパラメータ

		public CharacterParameter			charaParam;							// キャラクターパラメータ

		/// <summary>
		/// Not serialized. EndAction sets both values back to null unless the step was part of a
		/// divided sequence, so a value survives only across the steps of one divided sequence.
		/// </summary>
		[NonSerialized]
		public Vector3?						keepPos						= null;
		[NonSerialized]
		public Vector3?						keepAngle					= null;

		/// <summary>
		/// Backing fields for the lazily resolved component properties below. Each stays null until
		/// its property is first read.
		/// </summary>
		private FieldCharacter				_fieldCharacter				= null;

		private PlayerControl				_playerControl				= null;

		private MovingTransformControl		_movingTransCtrl			= null;

		private CharacterColorChanger		_charaColorChanger			= null;

		private AnimOverrideControl			_animOverrideCtrl			= null;

		/// <summary>
		/// Rebuilt by SetSublimationBonus before each player action and before a divided sequence
		/// resumes. EndAction reads it for the ATB, heal and elvezo bonuses of the action that just
		/// finished.
		/// </summary>
		private CalcParameter.SublimationBonus _sublimationBonus;												// 覚醒ボーナス

		private CHARA_STATE_FLAG			stateFlag;							// キャラクターステータスフラグ

		private EffectUnit					efUnitWeapon;						// エフェクトユニット

		/// <summary>
		/// Saved by StartBattle before the rigidbody is frozen, and written back by EndBattle.
		/// </summary>
		private RigidbodyConstraints		orgConstraints;						// オリジナルConstraints

		/// <summary>
		/// StartBattle records the capsule's enabled state here, then disables the capsule for the
		/// battle. EndBattle restores the recorded state.
		/// </summary>
		private Collider					charaCollider;						// ボディコライダー
		private bool						orgCharaColliderEnable;				// オリジナルボディコライダー有効フラグ

		/// <summary>
		/// Same save-and-restore pattern for the encounter collider. EndBattle also clears the
		/// reference once it has restored the collider.
		/// </summary>
		private Collider					encountCollider;					// エンカウントコライダー
		private bool						orgEncountColliderEnable;			// オリジナルエンカウントコライダー有効フラグ

		/// <summary>
		/// Motion played by PlayIdleMotion. ResetIdleMotion returns it to b_idleLoop only when no
		/// lock is active, and LockIdleMotionCoroutine replaces it with the clip that is playing
		/// when a lock starts.
		/// </summary>
		private string						idleMotionName;						// 現在再生中待機モーション
		/// <summary>
		/// Turns left on an idle-motion lock. While this is above zero, Damage plays no damage
		/// motion and hit voices are skipped.
		/// </summary>
		private int							lockIdleMotionTurn;					// 待機モーションロック中ターン数
		private BUFF_TYPE					lockIdleMotionBuff;					// 待機モーションロック元バフ
		private DEBUFF_TYPE					lockIdleMotionDebuff;				// 待機モーションロック元デバフ

		/// <summary>
		/// Created only for enemies in Initialize; player characters leave both choosers null.
		/// SummonEnemy reinitializes the existing choosers rather than creating new ones.
		/// </summary>
		private BattleSkillChooser			skillChooser;						// バトルスキル選択

		private BattleTargetChooser			targetChooser;						// バトルターゲット選択

		/// <summary>
		/// Non-null while this character waits to resume a divided sequence. During that wait
		/// NonActiveUpdate counts full ATB bars as turns instead of making the character active,
		/// and ResumeDivideSequence queues the stored action again and clears this field.
		/// </summary>
		private DivideSequenceData			divSeqData;							// 分割シーケンスデータ

		/// <summary>
		/// These two flags decide which effect owns the body color. While either is true,
		/// SetBuffDebuffColorFlash leaves the color alone, and fading also blocks the target flash.
		/// </summary>
		private bool						isTargetting;						// ターゲットされているかどうか
		private bool						isColorFading;						// カラーフェード中かどうか

		/// <summary>
		/// When true, WaitForEndOfMoveCoroutine skips its battle-area edge check and lets the move
		/// run to its destination.
		/// </summary>
		private bool						ignoreBattleRangeAtMove;			// 移動時無視バトルエリアフラグ

		private EnemyParameter.DEAD_TYPE	deadType;							// 最終行動死亡種別

		/// <summary>
		/// While true, EndAction and CancelAction keep the ACTION bit set, and GetEnemyAction
		/// cancels this member's own reserved turn. Death, Escape and EndEnemyCoopMember clear it.
		/// </summary>
		private bool						isEnemyCoopMember;					// 敵側の繰り返し行動をする際のパーティメンバーかどうか

		/// <summary>
		/// Grows through AddPhaseShiftReturnDamage and is read once by
		/// GetAndResetPhaseShiftReturnDamage, which zeroes it. Initialize and Death also zero it.
		/// </summary>
		private int							phaseShiftReturnDamage;				// フェーズシフト系による強制位置戻し

		private bool						isCounterAttack;					// カウンター攻撃
		private bool						isChaseAttack;						// 追撃攻撃
		private bool						isCriticalAttack;					// クリティカル攻撃
		private bool						isLastAttack;						// 最後の攻撃かどうか

		/// <summary>
		/// Set by MotionPause. It makes IsStopMotion true, so motion changes, voices and turning
		/// toward attackers are suppressed until MotionResume, Death, Escape or EndBattle clears
		/// it.
		/// </summary>
		private bool						motionPauseFromSequence;			// シーケンスからモーションのポーズ

		/// <summary>
		/// Lower bound for the target height of UP and DOWN collision moves in
		/// MoveCollisionMoveCoroutine.
		/// </summary>
		private float						yPosAtBattleStart;					// バトル開始時のY座標

		/// <summary>
		/// Raw multiplier. The HateRatio getter applies passive-skill percentages on top of this
		/// stored value.
		/// </summary>
		private short						hateRatio					= 0;	// へイト制御倍率
		public short HateRatio {
			// Applies the HATE_UP passive first, then HATE_DOWN, truncating to short after each
			// step. Example: a stored ratio of 10 with HATE_UP 50 gives 15, and HATE_DOWN 40 then
			// gives 9. When HATE_DOWN is present the result is never below 1, even if the stored
			// ratio is 0.
			get {
				short hateRatio = this.hateRatio;
				if (IsPassiveSkill (BUFF_TYPE.HATE_UP)) {
					PassiveSkillData passiveSkillData = GetPassiveSkillData (BUFF_TYPE.HATE_UP);
					hateRatio = (short)( hateRatio * ( 1.0f + (passiveSkillData.value / 100.0f) ) );
				}
				if (IsPassiveSkill (BUFF_TYPE.HATE_DOWN)) {
					PassiveSkillData passiveSkillData = GetPassiveSkillData (BUFF_TYPE.HATE_DOWN);
					hateRatio = (short) Mathf.Max( hateRatio * ( 1.0f - (passiveSkillData.value / 100.0f) ), 1.0f );
				}
				return hateRatio;
			}
			set {
				hateRatio = value;
			}
		}

		private Vector3			buffDebuffEffectScale		= Vector3.one;			// バフデバフエフェクトのスケール
		/// <summary>
		/// Set by PlayDamageMotion. While it is true, ActiveBattleCoroutine calls
		/// CheckDamageMotionFinish on every frame, including frames where the character is paused.
		/// </summary>
		private bool			isDamageMotionFinishCheck	= false;				// ダメージモーション終了チェックフラグ

		private readonly static Vector3		EYE_FLASH_EFFECT_POS		= new Vector3( 0.0f, 1.5f, 0.75f );		// 目の光るエフェクト位置

		/// <summary>
		/// Debuff types the character is immune to for a while after a removal. AddDebuff rejects
		/// matching types, RemoveDebuff adds entries, and UpdateDebuffInvalidTime counts them down
		/// once per normal action.
		/// </summary>
		public List<DebuffInvalidTime>			debuffInvalidTimeList			= new List<DebuffInvalidTime>();		// デバフ無効時間リスト

		/// <summary>
		/// Keyed by skill id. SetDrainDamageHp and SetDrainDamageMp add repeated hits of the same
		/// skill together, the Get methods take and remove an entry, and EndTurn and Death clear
		/// both dictionaries.
		/// </summary>
		private Dictionary<int, Damage>			drainDamageHpDic				= new Dictionary<int, Damage>();		// <スキルID、ドレインダメージ>
		private Dictionary<int, Damage>			drainDamageMpDic				= new Dictionary<int, Damage>();		// <スキルID、ドレインダメージ>

		/// <summary>
		/// Holds one live effect unit per BuffDebuffEffect key. An effect shared by several
		/// statuses is spawned once, and the first RemoveBuffDebuffEffect call for that key
		/// destroys it.
		/// </summary>
		private Dictionary<BuffDebuffEffect, EffectUnit>	buffDebuffEfUnitDic	= new Dictionary<BuffDebuffEffect, EffectUnit>();		// 再生中のバフデバフエフェクト

		public FieldCharacter fieldCharacter {
			get {
				// Looks up the component on this GameObject and caches it. Unlike the properties
				// below it never adds a component, so the result can be null.
				if( _fieldCharacter == null ) {
					_fieldCharacter = GetComponent<FieldCharacter>();
				}
				return _fieldCharacter;
			}
		}

		public PlayerControl playerControl {
			get {
				if( _playerControl == null ) {
					_playerControl = GetComponent<PlayerControl>();
				}
				return _playerControl;
			}
		}

		public MovingTransformControl movingTransCtrl {
			get {
				// Adds a MovingTransformControl when none exists, so this property does not return
				// null.
				if( _movingTransCtrl == null ) {
					_movingTransCtrl = GetComponent<MovingTransformControl>();
					if( _movingTransCtrl == null ) {
						_movingTransCtrl = gameObject.AddComponent<MovingTransformControl>();
					}
				}
				return _movingTransCtrl;
			}
		}

		CharacterColorChanger charaColorChanger {
			get {
				// Same lookup-or-add pattern as the property above. SetVisibleChara and the death
				// code instead use the changer held by fieldCharacter.
				if( _charaColorChanger == null ) {
					_charaColorChanger = gameObject.GetComponent<CharacterColorChanger>();
					if( _charaColorChanger == null ) {
						_charaColorChanger = gameObject.AddComponent<CharacterColorChanger>();
					}
				}
				return _charaColorChanger;
			}
		}

		AnimOverrideControl animOverrideCtrl {
			get {
				if( _animOverrideCtrl == null ) {
					// Searches the children first, but the fallback component is added to this
					// object itself.
					_animOverrideCtrl = GetComponentInChildren<AnimOverrideControl>();
					if( _animOverrideCtrl == null ) {
						_animOverrideCtrl = gameObject.AddComponent<AnimOverrideControl>();
					}
				}
				return _animOverrideCtrl;
			}
		}

		/// <summary>
		/// 覚醒ボーナス
		/// </summary>
		public CalcParameter.SublimationBonus sublimationBonus {
			get { return _sublimationBonus; }
			set { _sublimationBonus = value; }
		}

		/// <summary>
		/// 分割シーケンス中かどうか
		/// </summary>
		public bool IsDividingSequence {
			get { return( divSeqData != null ); }
		}

		/// <summary>
		/// ターゲット座標Transform
		/// </summary>
		public Transform transformTarget {
			// Initialize sets this to the PG_TARGET_01 child, or to this transform when that child
			// is missing. It anchors HUD text, death effects and the turn toward a target.
			get;
			private set;
		}

		/// <summary>
		/// ステータスUI座標Transform
		/// </summary>
		public Transform transformStatus {
			// Initialize resolves this the same way from the PG_STATUS_01 child, falling back to
			// this transform.
			get;
			private set;
		}

		/// <summary>
		/// バトルキャラIndex
		/// </summary>
		public int battleCharaIndex {
			// Slot index passed to every battle-window call, such as the ATB gauge, the elvezo
			// gauge and the command panel.
			get;
			private set;
		}

		/// <summary>
		/// 移動コリジョン解決による移動中かどうか
		/// </summary>
		public bool movingAtMoveCollision {
			// True from MoveCollisionMoveStart until its coroutine ends. While it is true, further
			// collision moves are ignored.
			get;
			private set;
		}

		/// <summary>
		/// 生存しているかどうか
		/// </summary>
		public bool IsLive {
			get{ return( ( stateFlag & CHARA_STATE_FLAG.LIVE ) != 0 ); }
		}

		/// <summary>
		/// ATBアクティブ状態かどうか
		/// </summary>
		public bool IsActive {
			get{ return( ( stateFlag & CHARA_STATE_FLAG.ACTIVE ) != 0 ); }
		}

		/// <summary>
		/// コープ起動可能かどうか
		/// </summary>
		public bool IsCoopActive {
			// COOP_OPEN lets a character that is not active still take part in a coop skill.
			get{ return( IsActive || IsBuff( BUFF_TYPE.COOP_OPEN ) ); }
		}

		/// <summary>
		/// 行動中かどうか
		/// </summary>
		public bool IsAction {
			get{ return( ( stateFlag & CHARA_STATE_FLAG.ACTION ) != 0 ); }
		}

		/// <summary>
		/// カウンター攻撃かどうか
		/// </summary>
		public bool IsCounter {
			get{ return isCounterAttack; }
			set{ isCounterAttack = value; }
		}
		
		/// <summary>
		/// 追撃攻撃かどうか
		/// </summary>
		public bool IsChase {
			get{ return isChaseAttack; }
			set{ isChaseAttack = value; }
		}

		/// <summary>
		/// クリティカル攻撃かどうか
		/// </summary>
		public bool IsCritical {
			get{ return isCriticalAttack; }
			set{ isCriticalAttack = value; }
		}

		/// <summary>
		/// 最後の攻撃かどうか
		/// </summary>
		public bool IsLastAttack {
			get{ return isLastAttack; }
			set{ isLastAttack = value; }
		}

		/// <summary>
		/// 敵かどうか
		/// </summary>
		public bool IsEnemy {
			// Depends only on the PLAYER bit, which Initialize sets and nothing in this class
			// clears.
			get{ return( ( stateFlag & CHARA_STATE_FLAG.PLAYER ) == 0 ); }
		}

		/// <summary>
		/// 生存中の敵かどうか
		/// </summary>
		public bool IsLiveEnemy {
			get{ return( IsLive && IsEnemy ); }
		}

		/// <summary>
		/// 死亡中の敵かどうか
		/// </summary>
		public bool IsDeadEnemy {
			get{ return( !IsLive && IsEnemy ); }
		}

		/// <summary>
		/// プレイヤーかどうか
		/// </summary>
		public bool IsPlayer {
			get{ return( !IsEnemy ); }
		}

		/// <summary>
		/// 生存中のプレイヤーかどうか
		/// </summary>
		public bool IsLivePlayer {
			get{ return( IsLive && IsPlayer ); }
		}

		/// <summary>
		/// 死亡中のプレイヤーかどうか
		/// </summary>
		public bool IsDeadPlayer {
			get{ return( !IsLive && IsPlayer ); }
		}

		/// <summary>
		/// アクティブ中のプレイヤーかどうか
		/// </summary>
		public bool IsActivePlayer {
			get{ return( IsActive && IsPlayer ); }
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public void Initialize( CharacterParameter charaParam, bool isPlayer, int battleCharaIndex, EnemyParameter.DEAD_TYPE deadType ) {
			// Missing marker children fall back to the root transform, so later effect and HUD
			// code always has an anchor.
			transformTarget = transform.FindInChildren( "PG_TARGET_01" );
			if( transformTarget == null ) {
				transformTarget = transform;
			}

			transformStatus = transform.FindInChildren( "PG_STATUS_01" );
			if( transformStatus == null ) {
				transformStatus = transform;
			}

			this.battleCharaIndex = battleCharaIndex;

			this.deadType = deadType;

			analyzeParam.Initialize();

			phaseShiftReturnDamage = 0;

			// The parameters are recalculated before anything below reads ActiveSpeed, MaxHp or
			// the initial values.
			CalcParameter.RecalcParameter( charaParam );
			this.charaParam = charaParam;

			if( fieldCharacter != null ) {
				fieldCharacter.SetEnableSphere( false );
			}

			// A player enters alive only with HP above zero, so a fallen member starts the battle
			// dead. Enemies get LIVE unconditionally, are fully healed, and receive fresh skill
			// and target choosers.
			if( isPlayer ) {
				stateFlag |= CHARA_STATE_FLAG.PLAYER;
				if( charaParam.Hp > 0 ) {
					stateFlag |= CHARA_STATE_FLAG.LIVE;
				}
			}else{
				stateFlag |= CHARA_STATE_FLAG.LIVE;
				charaParam.FullRecovery();
				skillChooser = new BattleSkillChooser();
				skillChooser.Initialize( this );
				targetChooser = new BattleTargetChooser();
				targetChooser.Initialize( this );
			}

			// A non-positive effectScale falls back to 1. The resulting uniform vector scales
			// every buff, debuff and shield effect on this character.
			float scale = fieldCharacter.effectScale > 0.0f ? fieldCharacter.effectScale : 1.0f;
			buffDebuffEffectScale = new Vector3( scale, scale, scale );

			_sublimationBonus = new CalcParameter.SublimationBonus();
			_sublimationBonus.Initialize();

			bool isPreemptiveAttack = BattleManager.IsPreemptiveAttack;

			atParam = new ActiveTimeParam();
			// ActiveInitialValue is a 0 to 100 share of ActiveSpeed. Example: an initial value of
			// 40 with ActiveSpeed 5 gives countTime 2, leaving 3 seconds at rate 1 before the
			// character becomes active. A preemptive attack starts players at the full 100.
			float activeTime = Mathf.Clamp( (float)charaParam.ActiveInitialValue, 0.0f, 100.0f );
			if( isPlayer && isPreemptiveAttack ) {
				activeTime = 100.0f;
			}
			atParam.countTime = ( activeTime / 100.0f ) * charaParam.ActiveSpeed;
			atParam.orgSpeedRate = 1.0f;
			atParam.nowSpeedRate = 1.0f;

			if( isPlayer ) {
				float point = charaParam.ElvezoInitValue;
				if( isPreemptiveAttack ) {
					// A preemptive attack adds 100 points to the starting elvezo gauge.
					point += 100.0f;
				}
				
				atParam.elvezoGaugePoint = point;
			}

			// Battle collision mode is switched on here, and EndBattle switches it off.
			if( fieldCharacter != null ) {
				fieldCharacter.EnableColliderFlag( BaseCharacter.COLLIDER_FLAG.BATTLE );
			}

			// Clears the kill flags and the final-attack reservation so a reused instance starts
			// fresh. SummonEnemy resets the same two fields.
			dropFlg = LotTable.DROP_FLG.NONE;
			isReserveFinalAttack = false;
		}

		/// <summary>
		/// バトル開始
		/// </summary>
		public void StartBattle( bool enableStartWait = true ) {
			// Freezes position and rotation for the battle. The previous constraints are kept in
			// orgConstraints for EndBattle.
			orgConstraints = rigidbody.constraints;
			rigidbody.constraints = ( RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePosition );

			// The body capsule and the encounter collider are disabled for the battle after their
			// enabled states are saved. The battle collider is switched on in their place.
			charaCollider = fieldCharacter.Capsule;
			if( charaCollider != null ) {
				orgCharaColliderEnable = charaCollider.enabled;
				charaCollider.enabled = false;
			}

			EncountCollider encountCollider = GetComponentInChildren<EncountCollider>();
			if( encountCollider != null ) {
				this.encountCollider = encountCollider.collider;
				if( this.encountCollider != null ) {
					orgEncountColliderEnable = this.encountCollider.enabled;
					this.encountCollider.enabled = false;
				}
			}

			fieldCharacter.battleCollider.enabled = true;

			yPosAtBattleStart = transform.position.y;

			// A living enemy goes straight to its idle motion. A living player plays b_idleStart
			// with a command SE, unless it is already looping idle. A dead character starts the
			// death motion instead, without a weapon effect or status effects.
			if( IsLive ) {
				ResetIdleMotion( false, true );
				if( IsEnemy ) {
					PlayIdleMotion();
				}else{
					if( !IsPlayingMotion( "b_idleLoop" ) ) {
						GameManager.StartIE( ChangeMotionCoroutine( "b_idleStart" ) );
						SoundManager.PlaySEWithSheet( "SE_SYSTEM", 1010, AudioPlayerCri.seCategory.seCategoryMain );						// SE: 号令
					}
				}

				SetWeaponEffect();

				SetBuffDebuffEffectOnStart();
			}else{
				StartDeathMotion();
			}

			// 戦闘開始時すばやさ最大チェック
			// [称号：先手必勝 戦闘開始時ATB最大]を実行
			if( IsPlayer && CalcParameter.IsBattleStartATBMax() ) {
				// Setting countTime equal to ActiveSpeed makes the next NonActiveUpdate tick turn
				// this player active.
				atParam.countTime = charaParam.ActiveSpeed;
			}

			// 戦闘開始時刹那最大チェック
			// [称号：ハンドレッドセンサー 戦闘開始時刹那ゲージ最大]を実行
			if( CalcParameter.IsBattleStartElvezoGaugeMax() ) {
				// Adds 300. AddElvezoGauge ignores enemies, so this affects players only, even
				// though the condition does not check for a player.
				AddElvezoGauge( 300.0f );
			}

			// 戦闘開始時に絶対回避を付与
			if( IsPlayer && CalcParameter.IsBattleStartAbsoluteAvoid() ) {
				// Both removal limits are set to one unit; whether that unit is a turn, a second
				// or a count depends on the time types taken from global data.
				BuffDebuffGlobalData buffGlobalData = ParameterManager.GetBuffData( BUFF_TYPE.ABSOLUTE_AVOID );
				BuffInfo buffInfo = new BuffInfo( BUFF_TYPE.ABSOLUTE_AVOID, ref buffGlobalData, ELEMENT.NONE, 0 );
				buffInfo.removeTime = 1.0f;
				buffInfo.removeTime2 = 1.0f;
				AddBuff( buffInfo, this );
			}

			// 先制回復
			if( BattleCommon.IsSpecialBattleEnemy( SPECIAL_BATTLE_RULE.ADD_BUFF_ON_START_SELF_REGENE_1, this ) ) {
				// Enemies covered by this special battle rule start with SELF_REGENE_1 at its
				// global-data settings, credited to themselves.
				BuffDebuffGlobalData buffGlobalData = ParameterManager.GetBuffData( BUFF_TYPE.SELF_REGENE_1 );
				BuffInfo buffInfo = new BuffInfo( BUFF_TYPE.SELF_REGENE_1, ref buffGlobalData, ELEMENT.NONE, 0 );
				AddBuff( buffInfo, this );
			}

			// 刹那初期値がある場合はゲージ表示を更新
			if( IsPlayer && charaParam.ElvezoInitValue != 0 ) {
				AddElvezoGauge( 0.0f );
			}

			// The main loop stops by itself once this object is destroyed or deactivated.
			GameManager.StartIE( ActiveBattleCoroutine( enableStartWait ) );
		}

		/// <summary>
		/// 待機
		/// </summary>
		private IEnumerator WaitCoroutine( float waitTime ) {
			// Time accrues only on unpaused frames, so the wait is measured in active battle time
			// rather than wall time.
			float countTime = 0.0f;
			while( countTime < waitTime ) {
				if( IsBattleCharaPause() ) {
					yield return 0;
					continue;
				}
				
				yield return 0;
				countTime += Time.deltaTime;
			}
		}

		/// <summary>
		/// バトルキャラクターポーズ中かどうか
		/// </summary>
		private bool IsBattleCharaPause() {
			// This character's ATB stops during a global battle pause, in any battle state other
			// than ACTIVE_TIME, while any action is running or queued, while this character is
			// acting, and after death.
			if( Pauser.CheckPauseFlag( PAUSE_FLAG.BATTLE ) ||
				BattleManager.NowBattleState != BATTLE_STATE.ACTIVE_TIME ||
				BattleManager.IsActioning ||
				BattleManager.IsActionStock ||
				IsAction ||
				!IsLive ) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// キャラクター表示・非表示設定
		/// </summary>
		public void SetVisibleChara( bool visible ) {
			// Alpha 0 hides both the body and the weapon effect without deactivating the object,
			// so coroutines and state keep running.
			fieldCharacter.charaColorChanger.SetAlpha( visible ? 1.0f : 0.0f );

			if( efUnitWeapon != null ) {
				efUnitWeapon.Alpha = visible ? 1.0f : 0.0f;
			}
		}

		/// <summary>
		/// 装備アイテムの表示設定
		/// </summary>
		public void SetActiveWeapon( bool active ) {
			Transform tweapon;

			// Each hand marker is toggled on its own, so a character with only one weapon marker
			// is handled without error.
			tweapon = transform.FindInChildren( "PG_WEAPON_RIGHT_01" );
			if( tweapon != null ) {
				tweapon.gameObject.SetActive( active );
			}

			tweapon = null;
			tweapon = transform.FindInChildren( "PG_WEAPON_LEFT_01" );
			if( tweapon != null ) {
				tweapon.gameObject.SetActive( active );
			}
		}

		/// <summary>
		/// 武器のエフェクトを再生
		/// </summary>
		private void SetWeaponEffect() {
			// Only the character with CharaId 1 gets a weapon effect. The effect unit arrives
			// through the callback, so efUnitWeapon stays null until that callback runs.
			if( charaParam.CharaId == 1 ) {
				Transform tweapon;
				
				tweapon = transform.FindInChildren( "PG_WEAPON_RIGHT_01" );
				GameManager.StartIE( EffectManager.PlayEffectCoroutine( "eff_cp_0001_01_01", Vector3.zero, delegate ( EffectUnit ret ) {
					efUnitWeapon = ret;
				}, tweapon, false ) );
			}
		}

		/// <summary>
		/// ベースメインループ
		/// </summary>
		private IEnumerator ActiveBattleCoroutine( bool enableStartWait ) {
			if( enableStartWait ) {
				// Nothing below runs, not even the damage-motion check, until the opening wait has
				// finished.
				yield return GameManager.StartIE( WaitCoroutine( WAIT_TIME_BATTLE_START ) );
			}

			while( true ) {
				// 非アクティブ化されたらMonoBehabiourの破棄を行なう
				if( this == null || !gameObject.activeInHierarchy ) {
					break;
				}

				// ダメージモーション終了チェック
				if( isDamageMotionFinishCheck ) {
					// The damage-motion check runs before the pause check, so the return to idle
					// happens even while the battle is paused.
					CheckDamageMotionFinish();
				}

				// バトルキャラポーズチェック
				if( IsBattleCharaPause() ) {
					yield return 0;
					continue;
				}

				// スリープ状態なら起こす
				if( rigidbody.IsSleeping() ) {
					// A sleeping rigidbody is woken each unpaused frame so physics moves and
					// collisions keep working while its constraints are frozen.
					rigidbody.WakeUp();
				}

				// アクティブになっていない
				if( !IsActive ) {
					NonActiveUpdate();
				}else{
					// アクティブになっている
					ActiveUpdate();
				}

				// バフデバフターン更新チェック
				BuffDebuffUpdate( false );
				
				yield return 0;
			}
		}

		/// <summary>
		/// 通常時更新処理
		/// </summary>
		private void NonActiveUpdate() {
			// Real frame time scaled by the current speed rate. At nowSpeedRate 0.5 the ATB fills
			// half as fast.
			float deltaSpeed = Time.deltaTime * atParam.nowSpeedRate;

			// [分割シーケンス中]			
			if( divSeqData != null ) {
				// While a divided sequence waits, each full bar counts one turn and the bar
				// restarts at zero. On reaching resumeTurn the stored action is queued again. The
				// player's gauge reads empty for the whole wait.
				atParam.countTime += deltaSpeed;
				// アクティブ射性値最大チェック
				if( atParam.countTime >= charaParam.ActiveSpeed ) {
					divSeqData.countTurn++;
					// 復帰ターンに達した
					if( divSeqData.countTurn >= divSeqData.resumeTurn ) {
						ResumeDivideSequence();
					}else{
						atParam.countTime = 0.0f;
					}
				}

				if( IsPlayer ) {
					GuiManager.BattleWindow.UpdateAtbGauge( battleCharaIndex, 0.0f, charaParam.ActiveSpeed );
				}
				return;
			}

			// [状態異常 問答無用]中
			if( IsBuff( BUFF_TYPE.BREAKAWAY ) ) {
				// BREAKAWAY holds the ATB at zero and returns before any activation check.
				atParam.countTime = 0.0f;
				GuiManager.BattleWindow.UpdateAtbGauge( battleCharaIndex, atParam.countTime, charaParam.ActiveSpeed );
				return;
			}

			// [石化]、[凍結]、[氷結]、[スタン]中のアクティブ射性値停止
			if( IsDebuffAny( DEBUFF_TYPE.STONE, DEBUFF_TYPE.FREEZE, DEBUFF_TYPE.STOP, DEBUFF_TYPE.STAN ) ) {
				// These four debuffs hold the bar at zero. The activation check below still runs
				// but cannot pass while ActiveSpeed is positive.
				atParam.countTime = 0.0f;

			}else{
				// オート刹那システム [クロノアクセル]
				// プレイヤー行動可能になるまでの時間がs%短縮
				if( IsPlayer && BattleManager.IsAutoElvezoSystemEnable( AUTO_ELVEZO_SYSTEM_TYPE.CHRONO_ACCEL ) ) {
					// Example: with value1 25, a frame worth 0.016 seconds of fill becomes 0.02.
					deltaSpeed = deltaSpeed + ( deltaSpeed * ( BattleManager.AutoElvezoSystemData.value1 / 100.0f ) );
				}

				atParam.countTime += deltaSpeed;
			}

			// アクティブ射性値最大チェック
			if( atParam.countTime >= charaParam.ActiveSpeed ) {
				// Players only gain ACTIVE and wait for a command. A paralysed enemy loses the
				// turn through EndAction with an ATB start of 0 plus any bonus. Any other enemy
				// goes through ReserveEnemyAction, which clears ACTIVE again and sets ACTION.
				PlayVoice( SoundManager.VoiceType.VOICE_BEGIN_ACT );

				// プレイヤー側行動場合
				if( IsPlayer ) {
					stateFlag |= CHARA_STATE_FLAG.ACTIVE;

					// アクティブ状態にする
					GuiManager.BattleWindow.SetActiveCommand( battleCharaIndex, true );

					// アクティブ状態になった瞬間発生するイベントを判定
					AddElvezoGauge( 0.0f );

				// 敵側行動場合
				}else{
					// [麻痺]状態なら何もせずターンを消化
					if( IsDebuff( DEBUFF_TYPE.PARALYSIS ) ) {
						EndAction( 0, 0, false,
									false, false, false, false );

					// それ以外なら行動を予約する
					}else{
						stateFlag |= CHARA_STATE_FLAG.ACTIVE;
						ReserveEnemyAction();
					}
				}
			}

			if( IsPlayer ) {
				GuiManager.BattleWindow.UpdateAtbGauge( battleCharaIndex, atParam.countTime, charaParam.ActiveSpeed );
			}
		}

		/// <summary>
		/// アクティブ時更新処理
		/// </summary>
		private void ActiveUpdate() {
			// Only an active player without BREAKAWAY fills the elvezo gauge over time.
			if( IsEnemy || IsBuff( BUFF_TYPE.BREAKAWAY ) ) {
				return;
			}

			// 基準値
			float reference = ParameterManager.GetGlobalData().elvezoTimeAdditionValue;

			// 刹那値倍率
			float valueRate = 1.0f;


			// [刹那ゲージ上昇速度UP]がかかっている場合刹那ゲージ回復速度up
			if( IsBuff( BUFF_TYPE.ELVEZO_GAUGE_SPEED_UP ) ) {
				valueRate += ( charaParam.GetBuffInfo( BUFF_TYPE.ELVEZO_GAUGE_SPEED_UP ).value / 100.0f );
			}

			// [ゾーン２]がかかっている場合刹那ゲージ回復速度up
			if ( IsBuff ( BUFF_TYPE.ZONE_2 ) ) {
				valueRate += ( charaParam.GetBuffInfo ( BUFF_TYPE.ZONE_2 ).value / 100.0f );
			}
			
			// [刹那ゲージ下降速度DOWN]がかかっている場合刹那ゲージ回復速度down
			if( IsDebuff( DEBUFF_TYPE.ELVEZO_GAUGE_SPEED_DOWN ) ) {
				valueRate -= ( charaParam.GetDebuffInfo( DEBUFF_TYPE.ELVEZO_GAUGE_SPEED_DOWN ).value / 100.0f );
			}


			// オート刹那システム [刹那ゲージ上昇]
			// 刹那ゲージ回復速度up
			if( BattleManager.IsAutoElvezoSystemEnable( AUTO_ELVEZO_SYSTEM_TYPE.ELVEZO_UP ) ) {
				valueRate += ( BattleManager.AutoElvezoSystemData.value1 / 100.0f );
			}


			if ( valueRate < 0.0f ) {
				// Slowing effects can stop the gauge from filling, but the clamp keeps them from
				// draining it.
				valueRate = 0.0f;
			}

			// 刹那値
			float elvezoValue = reference * valueRate;

			// 固有パラメータによる刹那チャージ
			elvezoValue *= ( 1.0f + charaParam.ElvezoCharge / 100.0f );

			// 刹那ゲージ加算
			elvezoValue *= Time.deltaTime;
			AddElvezoGauge( elvezoValue );
		}

		/// <summary>
		/// プレイヤースキル使用セットアップ
		/// </summary>
		public void SetUseSkillPlayer( List<BattleCharacter> userList,
										List<BattleCharacter> targetList,
										ref SkillData useSkill,
										bool isOwner,
										bool isChase,
										bool isCounter,
										ELEMENT selectElement,
										bool ignoreRes = false,
										short useResRatio = 100 ) {
			// Coop skills re-enter this method once for every user, the owner included, with
			// isOwner false. Those nested calls only clear ACTIVE, set ACTION and load the bonus;
			// only the owner's outer call queues the ActionInfo.
			if( IsEnemy ) {
				return;
			}

			// Built before any flag changes. It lists users who were not active but joined the
			// coop skill through COOP_OPEN or an always-usable coop skill, and it travels on the
			// ActionInfo. It stays null when nobody qualifies.
			List<BattleCharacter> coopOpenuserList = null;
			// オーナーキャラのみコープ起動可能かどうか行動前にチェックする
			if( !isChase && !isCounter &&
				isOwner && useSkill.IsCoop ) {
				for( int i=0; i<userList.Count; i++ ) {
					BattleCharacter chara = userList[i];
					if( !chara.IsActive ) {
						if( chara.IsBuff( BUFF_TYPE.COOP_OPEN ) ||
							chara.charaParam.IsAlwaysUseCoopSkill( useSkill.needSkillId1, useSkill.needSkillId2, useSkill.needSkillId3 ) ) {
							coopOpenuserList = coopOpenuserList.SafeAdd( chara );
						}
					}
				}
			}

			// 行動を開始するキャラ(オーナー/コープメンバー)は行動前にActiveをfalseにする
			if( !isChase && !isCounter ) {
				// A normal action requires the character to be active, or to be a user of a coop
				// skill it can always use; otherwise the call stops here. Chase and counter
				// actions skip this gate and leave ACTIVE as it was.
				if( IsActive || ( useSkill.IsCoop && charaParam.IsAlwaysUseCoopSkill( useSkill.needSkillId1, useSkill.needSkillId2, useSkill.needSkillId3 ) ) ) {
					stateFlag &= ~CHARA_STATE_FLAG.ACTIVE;
				}else{
					return;
				}
			}

			stateFlag |= CHARA_STATE_FLAG.ACTION;

			// The bonus is loaded before the action is queued so EndAction can read it when the
			// action finishes.
			SetSublimationBonus( useSkill.id );

			if( isOwner ) {
				// コープスキル使用
				if( useSkill.IsCoop ) {
					for( int i=0; i<userList.Count; i++ ) {
						userList[i].SetUseSkillPlayer( userList, targetList, ref useSkill, false,
														isChase, isCounter, selectElement,
														ignoreRes, useResRatio );
					}
				}

				// Chase and counter attacks never trigger elvezo systems.
				List<ElvezoSystemData>	elvezoSystemList = ( isChase || isCounter ) ?
									null : BattleCommon.GetElvezoList( this, ref useSkill, ELVEZO_SYSTEM_TIMING.USER );

				// アクションデータを生成、追加
				ActionInfo actionInfo = new ActionInfo();
				// The ActionInfo carries the players' CharaId. Enemy actions built in
				// GetEnemyAction pass -1 instead.
				actionInfo.Create( this, targetList, userList, ref useSkill, charaParam.CharaId, selectElement );
				actionInfo.isChase = isChase;
				actionInfo.isCounter = isCounter;
				actionInfo.ignoreResource = ignoreRes;
				actionInfo.useResourceRatio = useResRatio;
				actionInfo.coopOpenuserList = coopOpenuserList;
				BattleManager.AddActionInfo( ref actionInfo );
			}
		}

		/// <summary>
		/// プレイヤーアイテム使用セットアップ
		/// </summary>
		public void SetUseItemPlayer( List<BattleCharacter> targetList, ItemData useItem, ref SkillData itemUseSkillData ) {
			// An item needs an active player, and the queued action always lists this character as
			// its only user.
			if( IsEnemy || !IsActive ) {
				return;
			}

			stateFlag &= ~CHARA_STATE_FLAG.ACTIVE;
			stateFlag |= CHARA_STATE_FLAG.ACTION;

			// The bonus is cleared first, then reloaded for the skill attached to the item.
			sublimationBonus.Initialize();
			SetSublimationBonus( itemUseSkillData.id );

			// アクションデータを生成、追加
			ActionInfo actionInfo = new ActionInfo();
			List<BattleCharacter> userList = new List<BattleCharacter>();
			userList.Add( this );
			actionInfo.Create( this, targetList, userList, useItem, ref itemUseSkillData, charaParam.CharaId );
			BattleManager.AddActionInfo( ref actionInfo );
		}

		/// <summary>
		/// 行動と行動順をキャンセル
		/// </summary>
		public void CancelAction( bool isFinalAttack, bool isChase = false ) {
			// 最終行動スキルだった場合は
			// ここでキャンセルをせずに
			// 死亡処理と同じ経路に流す
			if( isFinalAttack ) {
				// A cancelled final attack is finished the same way as a death, so the enemy does
				// not stay alive waiting for a last move that will never run.
				EnemyDeathFinish();
				return;
			}

			// 行動中フラグを解除
			if( !isEnemyCoopMember ) {
				// A coop member keeps ACTION after a cancel. EndEnemyCoopMember, Death or Escape
				// release it.
				stateFlag &= ~CHARA_STATE_FLAG.ACTION;
			}

			if( !isChase && !IsDebuffAny( DEBUFF_TYPE.STONE, DEBUFF_TYPE.FREEZE, DEBUFF_TYPE.STOP, DEBUFF_TYPE.STAN ) ) {
				// Unless the cancel came from a chase or the character is held by stone, freeze,
				// stop or stun, the ATB is filled. The character therefore becomes active on its
				// next NonActiveUpdate tick instead of waiting a whole bar.
				atParam.countTime = charaParam.ActiveSpeed;
			}
		}

		/// <summary>
		/// 行動終了
		/// </summary>
		public void EndAction( short activeInitValue, short elvezoAddValue, bool targetIsDead,
								bool isChase, bool isCounter, bool isSequenceDividing, bool isAttackSkill ) {
			// A coop member keeps the ACTION bit until the shared coop action releases it.
			if( !isEnemyCoopMember ) {
				// 行動中フラグを解除
				stateFlag &= ~CHARA_STATE_FLAG.ACTION;
			}

			// 生存中なら
			if( IsLive ) {
				// Only a normal turn resets ATB, ticks turn-based buffs, and grants elvezo.
				// Chase, counter and divided sequence steps skip all of this.
				if( !isChase && !isCounter && !isSequenceDividing ) {
					// 2回行動
					if ( IsBuff ( BUFF_TYPE.DOUBLE_ACTION ) ) {
						// DOUBLE_ACTION fills the bar for an immediate second turn. The buff's
						// COUNT counter advances by one, so its count limit caps the extra turns.
						atParam.countTime = charaParam.ActiveSpeed;

						CountUpBuffUpdate( BUFF_TYPE.DOUBLE_ACTION );
					} else {
						// ATB初期化
						float nextActiveTime = Mathf.Clamp( (float)( activeInitValue + sublimationBonus.initialATBBonus ), 0.0f, 100.0f );

						// [クイックスタート3] : 行動後のATB初期化値  +X%
						if( IsBuff( BUFF_TYPE.QUICK_INIT_ATB ) ) {
							BuffInfo buffInfo = charaParam.GetBuffInfo( BUFF_TYPE.QUICK_INIT_ATB );
							nextActiveTime = Mathf.Clamp ( nextActiveTime + buffInfo.value, 0.0f, 100.0f );
							CountUpBuffUpdate( BUFF_TYPE.QUICK_INIT_ATB );
						}

						// 称号：刹那効果 [攻撃後に刹那使用]
						if( IsPassiveSkill( BUFF_TYPE.ATB_ELVEZO_CHARGE ) && BattleManager.TurnElvezoSysActioning ) {
							PassiveSkillData passiveSkillData = GetPassiveSkillData( BUFF_TYPE.ATB_ELVEZO_CHARGE );
							nextActiveTime = Mathf.Clamp( nextActiveTime + passiveSkillData.value, 0.0f, 100.0f );
						}

						// [クリティカルでATB回復]
						if( charaParam.CanCriticalActiveGaugeUp && BattleManager.IsCritical ) {
							nextActiveTime = Mathf.Clamp( nextActiveTime + charaParam.CriticalActiveGaugeValue, 0.0f, 100.0f );
						}
						
						// [ラストアタックでアクティブ射性値回復]
						if( IsLastAttack && IsPassiveSkill( BUFF_TYPE.CHARGE_ATB_LAST_ATTACK ) ) {
							PassiveSkillData passiveSkillData = GetPassiveSkillData( BUFF_TYPE.CHARGE_ATB_LAST_ATTACK );
							nextActiveTime = Mathf.Clamp( nextActiveTime + passiveSkillData.value, 0.0f, 100.0f );
						}
						
						atParam.countTime = ( nextActiveTime / 100.0f ) * charaParam.ActiveSpeed;
					}
					
					// バフデバフターン更新チェック
					BuffDebuffUpdate( true );

					// デバフ無効時間更新
					UpdateDebuffInvalidTime();

					// プレイヤー側行動場合
					if( IsPlayer ) {
						// 【覚醒】 行動後HP 回復
						if( sublimationBonus.healRate != 0 ) {
							// Example: healRate 0.1 on 900 max HP heals 90 after the action,
							// truncated to int.
							BattleCommon.HpRecovery( this,
													(int)( charaParam.MaxHp * sublimationBonus.healRate ),
													this );
						}
						
						// 刹那を使わなかった場合
						if( !analyzeParam.isUseElvezo ) {
							BattleManager.AddBattlePersonalCounter( this, BattlePersonalCounterParam.COUNT_TYPE.ELVEZO_NON_USE_COUNT, 1 );
						}
						
						// 固有パラメータによるチャージ量上昇
						short chargeRate = 0;
						if( isAttackSkill ) {
							chargeRate = charaParam.ElvezoAttackCharge;
						}else{
							chargeRate = charaParam.ElvezoSupportCharge;
						}

						// クリティカルで刹那回復
						short criticalElvezoRecover = 0;
						if ( charaParam.CanCriticalElvezoGaugeUp && BattleManager.IsCritical ) {
							criticalElvezoRecover = charaParam.CriticalElvezoGaugeValue;
						}

						// [ラストアタックで刹那ゲージ回復]
						if( IsLastAttack && IsPassiveSkill( BUFF_TYPE.CHARGE_ELVEZO_LAST_ATTACK ) ) {
							PassiveSkillData passiveSkillData = GetPassiveSkillData( BUFF_TYPE.CHARGE_ELVEZO_LAST_ATTACK );
							criticalElvezoRecover += (short)passiveSkillData.value;
						}
						
						// Example: elvezoAddValue 20 with ElvezoAttackCharge 50 gives 30. The
						// awakening bonus and any critical or last-attack points are then added
						// without the charge multiplier.
						AddElvezoGauge( ( elvezoAddValue * ( 1.0f + chargeRate / 100.0f ) ) +
											sublimationBonus.elvezoGaugeBonus + criticalElvezoRecover );
					}
				}
	
				// カウンター攻撃ペナルティ
				if( isCounter ) {
					// Finishing a counter uses up one count of PHYSICAL_COUNTER and clears
					// IsCounter. The chase block below does the same for both chase buffs.
					if( IsBuff( BUFF_TYPE.PHYSICAL_COUNTER ) ) {
						CountUpBuffUpdate( BUFF_TYPE.PHYSICAL_COUNTER );
					}
					IsCounter = false;
				}

				// 追撃攻撃ペナルティ
				if( isChase ) {
					if( IsBuff( BUFF_TYPE.PHYSICAL_CHASE ) ) {
						CountUpBuffUpdate( BUFF_TYPE.PHYSICAL_CHASE );
					}
					if ( IsBuff ( BUFF_TYPE.MAGIC_CHASE ) ) {
						CountUpBuffUpdate ( BUFF_TYPE.MAGIC_CHASE );
					}
					IsChase = false;
				}

				// シーケンスによる行動を分割している場合、ATBは0にしておく
				if( isSequenceDividing ) {
					// Between the steps of a divided sequence the bar stays empty. NonActiveUpdate
					// then counts the wait in full bars.
					atParam.countTime = 0.0f;
				}else{
					PlayIdleMotion();

					// 追撃攻撃の場合の当たり判定対象いなくなった場合
					if( IsPlayer && targetIsDead ) {
						// 再度ターゲットを決める
						BattleCharacter targetChara = BattleManager.BattleCharaList.Find( delegate( BattleCharacter x )
						{
							return( IsEnemy ) ? x.IsLivePlayer : x.IsLiveEnemy;
						});

						if( targetChara != null ) {
							movingTransCtrl.SpinToPos( 640.0f,
														targetChara.transformTarget.position.x,
														targetChara.transformTarget.position.z,
														isRes:true, useGravity:false,
														isNext:true );
						}
					}
				}
			}

			if( !isSequenceDividing ) {
				// The held position and angle survive only between the steps of a divided
				// sequence.
				keepPos = null;
				keepAngle = null;
			}

			// Per-action flags are cleared on every ending, including chase, counter and sequence
			// steps.
			IsCritical = false;
			IsLastAttack = false;

			analyzeParam.isDamage = false;
			analyzeParam.isAction = true;
			analyzeParam.isUseElvezo = false;
			analyzeParam.isSublimate = false;

			// 追撃攻撃、カウンター攻撃、分割シーケンス行動でないなら
			if( !isChase && !isCounter && !isSequenceDividing ) {
				// Only normal turns count toward the action totals and the per-turn
				// personal-counter reset.
				analyzeParam.totalActionCount ++;
				
				//オート刹那システム [輝術士] の 攻撃回数管理
				analyzeParam.totalActionCountForAutoElvezo ++;

				// プレイヤー行動なら
				if( IsPlayer ) {
					//【覚醒】 行動後刹那発動率UP
					if( sublimationBonus.supportValue != 0 ) {
						const BUFF_TYPE buffType = BUFF_TYPE.SUPPORT;
						// The SUPPORT buff takes its global-data template with the awakening value
						// written over it, and is credited to this character.
						BuffDebuffGlobalData buffGlobalData = ParameterManager.GetBuffData( buffType );
						buffGlobalData.value = sublimationBonus.supportValue;
						BuffInfo buffInfo = new BuffInfo( buffType, ref buffGlobalData, ELEMENT.NONE, 0 );
						AddBuff( buffInfo, this );
					}

					//オート刹那システム [輝術士] 専用判定
					if ( BattleCommon.CheckAdventAutoElvezoSystem ( this ) ) {
						// When the auto-elvezo check passes, the action count for that system
						// starts again from zero.
						analyzeParam.totalActionCountForAutoElvezo = 0;	//ターンここで切り替わる 初期化
					}
				}

				BattleManager.ResetBattlePersonalCounterToEndTurn( this );
			}

			// アクティブ射性値ゲージ更新
			if( IsPlayer ) {
				GuiManager.BattleWindow.UpdateAtbGauge( battleCharaIndex, atParam.countTime, charaParam.ActiveSpeed );
			}
		}

		/// <summary>
		/// 経過ターン終了
		/// </summary>
		public void EndTurn() {
			// 詳細データリセット
			analyzeParam.turnUseHp = 0;
			// Per-turn totals restart here. UseHp, Damage and the hit-voice logic fill them again
			// during the next turn.
			analyzeParam.turnDamage = 0;

			analyzeParam.playedFirstHitDamageVoice = false;
			
			// 行動済みならisActionを初期化
			if( analyzeParam.isDamage ) {
				// isAction is cleared only when the character took damage this turn; otherwise it
				// keeps the value EndAction set.
				analyzeParam.isAction = false;
			}

			// ドレインダメージクリア
			drainDamageHpDic.Clear();
			drainDamageMpDic.Clear();

			// 攻撃属性リセット
			analyzeParam.lastHitElement = ELEMENT.NONE;

			// ラストアタックキャラIDリセット
			// 毎ターン行いたいので死亡時ではなくターン終了時にクリアする
			if( !analyzeParam.lastHitCharIdList.IsNullOrEmpty() ) {
				analyzeParam.lastHitCharIdList.Clear();
			}
		}

		/// <summary>
		/// 刹那ゲージ加算
		/// </summary>
		public void AddElvezoGauge( float value ) {
			// Only players have a elvezo gauge. Enemy gauges never change.
			if( IsEnemy ) {
				return;
			}

			// No clamp is applied in this method, so the caller decides how far the point may go.
			atParam.elvezoGaugePoint += value;

			GuiManager.BattleWindow.UpdateElvezoGauge( battleCharaIndex, ref atParam );
		}

		/// <summary>
		/// 刹那ゲージ使用
		/// </summary>
		public void UseElvezoGauge( float value ) {
			if( IsEnemy ) {
				return;
			}

			// Same rules as AddElvezoGauge: enemies are ignored, no clamp is applied, and the UI
			// is refreshed after the change.
			atParam.elvezoGaugePoint -= value;

			GuiManager.BattleWindow.UpdateElvezoGauge( battleCharaIndex, ref atParam );
		}

		/// <summary>
		/// シールドHP使用
		/// </summary>
		public int UseShieldHp ( int val, bool physical ) {
			// Returns how much of val the shield absorbed, or val itself when no shield of that
			// kind is up. Example: a 50-point shield hit for 80 absorbs 50 and is removed; a
			// 100-point shield hit for 80 absorbs 80 and keeps 20.
			BUFF_TYPE shieldType = ( physical ) ? BUFF_TYPE.PHYSICAL_SHIELD : BUFF_TYPE.MAGIC_SHIELD;
			if ( !IsBuff ( shieldType ) ) {
				return val;
			}
			
			BuffInfo shieldBuff = charaParam.GetBuffInfo ( shieldType );
			int calcDamageVal = 0;
			if ( shieldBuff.value >= val ) {
				calcDamageVal = val;
				shieldBuff.value -= val;
			} else {
				calcDamageVal = (int) shieldBuff.value;
				shieldBuff.value = 0;
			}
			
			// The effect shows the stage after the hit. A shield that just broke reads 0 of its
			// maximum and gets the lowest stage before it is removed.
			ShowShieldEffect ( shieldType );
			
			if ( shieldBuff.value <= 0 ) {
				RemoveBuff( shieldType );
			}
			return calcDamageVal;
		}

		/// <summary>
		/// HP使用
		/// </summary>
		/// <param name="val"></param>
		/// <param name="leaveOne">HPが1残るようにする</param>
		/// <param name="enableEndure">[根性]が発動するかどうか</param>
		/// <returns></returns>
		public int UseHp( int val, bool leaveOne = false, bool enableEndure = false, int leaveVal = 1, bool isJustKill = false ) {
			
			// 無敵指定の敵はダメージを受けない
			if( BattleCommon.IsSpecialBattleEnemy( SPECIAL_BATTLE_RULE.INVINCIBILITY, this ) ) {
				// Invincible enemies still pass through the rest of this method, so a zero-point
				// use is recorded.
				val = 0;
			}

			// 根性発動チェック
			if( enableEndure && charaParam.Hp <= val && IsBuffAny( BUFF_TYPE.ENDURE, BUFF_TYPE.HIDE_ENDURE ) ) {
				BuffInfo buffInfo = null;
				if( IsBuff( BUFF_TYPE.ENDURE ) ) {
					buffInfo = charaParam.GetBuffInfo( BUFF_TYPE.ENDURE );
				}else{
					buffInfo = charaParam.GetBuffInfo( BUFF_TYPE.HIDE_ENDURE );
				}
				if( buffInfo != null ) {
					leaveVal = CalcParameter.CalcEndureLeaveHP( (int)buffInfo.value, val );
					leaveOne = true;
					CountUpBuffUpdate( buffInfo.buffType );
				}
			}

			// HP使用
			int usedHp = charaParam.UseHp( val, leaveOne, leaveVal, isJustKill );

			// 累計使用HP更新
			analyzeParam.totalUseHp += usedHp;

			// 経過ターン使用HP更新
			analyzeParam.turnUseHp += usedHp;

			return usedHp;
		}

		/// <summary>
		/// MP使用
		/// </summary>
		/// <param name="val"></param>
		/// <returns></returns>
		public short UseMp( short val ) {
			// MP使用
			charaParam.UseMp( val );

			// The requested amount is returned unchanged, whatever charaParam removed.
			return val;
		}

		/// <summary>
		/// ダメージ
		/// </summary>
		public void Damage( int usedHp, int skillId, ELEMENT element, BattleCharacter otherChara, bool mpDamage = false ) {
			// ダメージを受けた対象者が硬直状態で無くかつ、ダメージを与えたものが対象の位置を認識出来るなら
			if ( !IsStopMotion() && !fieldCharacter.ignoreDamageTurn ) {
				// The character turns toward the attacker only when it is not motion-stopped, the
				// field character does not ignore damage turning, and it is not in the middle of
				// its own action.
				if ( !IsAction ) {
					// ダメージを受けた対象者、与えた対象者の位置を把握
					movingTransCtrl.SpinToPos( 640.0f,
						otherChara.transformTarget.position.x,
						otherChara.transformTarget.position.z,
						isRes:true, useGravity:false,
						isNext:true );
				}
			}
			
			// 経過ターン受けたダメージ更新
			analyzeParam.turnDamage += usedHp;

			// Share of max HP removed by this hit, as a percent. A max HP of zero or less gives 0
			// instead of dividing by zero.
			float damageRatio = ( charaParam.MaxHp <= 0 ) ? 0.0f : ((float) usedHp / charaParam.MaxHp) * 100;
			
			PlayHitDamageVoice( skillId ,damageRatio );

			// ドレインダメージは適用させない
			if ( !mpDamage ) {
				// MP damage does not advance DAMAGE-type status timers.
				BuffDebuffDamageUpdate( usedHp );
			}

			// ダメージモーション再生
			if ( lockIdleMotionTurn <= 0 && !IsStopMotion() ) {
				// An idle lock, stopped motion, an ongoing action or invincibility suppresses the
				// damage motion.
				if ( !IsAction && !BattleCommon.IsSpecialBattleEnemy( SPECIAL_BATTLE_RULE.INVINCIBILITY, this ) ) {
					PlayDamageMotion();
				}
			}

			BattleManager.AddBattlePersonalCounter( this, BattlePersonalCounterParam.COUNT_TYPE.DAMAGE_COUNT, 1 );
			BattleManager.AddBattlePersonalCounter( this, BattlePersonalCounterParam.COUNT_TYPE.TOTAL_DAMAGE, usedHp );

			analyzeParam.isDamage = true;
			analyzeParam.lastHitSkillId = skillId;
			// Elements from every hit this turn are ORed together. EndTurn resets them and the
			// kill-type checks in SetDropFlag read them.
			analyzeParam.lastHitElement |= element;
			
			BattleManager.NowAttackElement = element;
			
			// スキルが複合Gnosisの場合は全員分のGnosisキャラIdを格納する
			SkillData skillData;
			// lastHitCharIdList collects the attacker, or every user of a coop skill. Death and
			// SetDropFlag use it to credit the kill.
			ParameterManager.GetSkillData( skillId, out skillData );
			if( skillData.IsCoop ) {
				if( skillData.usedCharaId1 != 0 ) {
					analyzeParam.lastHitCharIdList.SafeAdd( skillData.usedCharaId1 );
				}
				if( skillData.usedCharaId2 != 0 ) {
					analyzeParam.lastHitCharIdList.SafeAdd( skillData.usedCharaId2 );
				}
				if( skillData.usedCharaId3 != 0 ) {
					analyzeParam.lastHitCharIdList.SafeAdd( skillData.usedCharaId3 );
				}
			}else{
				analyzeParam.lastHitCharIdList.SafeAdd( otherChara.charaParam.CharaId );
			}

			// プレイヤーが敵から受けたダメージ(刹那攻撃以外もくくる)で加算
			// ダメージ量を判定
			if( IsPlayer && !mpDamage ) {
				// 刹那ゲージの増加量
				float calcElvezoVal = ParameterManager.GetGlobalData().elvezoDamageAdditionValue;
				// A zero or negative addition value turns off damage charging and avoids a
				// division by zero.
				if( calcElvezoVal > 0.0f ) {
					// For example, a 30% HP hit with elvezoDamageAdditionValue 10 gives 3 points.
					// A 50% charge raises this to 4.5.
					float value = damageRatio / calcElvezoVal;

					// 固有パラメータによる刹那チャージ増加量有効
					// スキルか刹那攻撃どちらの計算もここで計算
					if( charaParam.ElvezoDmageCharge > 0 ) {
						value *= ( 1.0f + charaParam.ElvezoDmageCharge / 100.0f );
					}

					AddElvezoGauge( value );
				}
			}
			
			// 分析リストに追加
			if( IsPlayer ) {
				BattleManager.AddBattlePartyCounter( BattlePartyCounterParam.COUNT_TYPE.TOTAL_DAMAGE, usedHp );
			}

			if ( otherChara.IsPlayer && 0 < usedHp ) {
				// Records the largest single hit dealt by any player. Zero-damage hits are not
				// recorded.
				SaveDataManager.Military_UpdateMaxDamege ( (uint) usedHp );
			}
		}

		/// <summary>
		/// 敵、プレイヤーの死亡
		/// </summary>
		public void Death ( ref ActionInfo nowActionInfo ) {
			// Death is skipped for a character that is already dead, and for an enemy whose final
			// attack is running or reserved, so that attack can play out. CancelAction later hands
			// the finish to EnemyDeathFinish.
			if( !IsLive ||
				( ( nowActionInfo.isFinalAttack && nowActionInfo.ownerChara == this ) || isReserveFinalAttack ) ) {
				return;
			}

			// 死亡したら刹那など余計なことが起きないようにする
			atParam.countTime = 0.0f;
			atParam.nowSpeedRate = 1.0f;
			atParam.elvezoGaugePoint = 0.0f;

			// アクティブとアクションの削除
			if( IsActive ) {
				stateFlag &= ~CHARA_STATE_FLAG.ACTIVE;
			}
			if( IsAction ) {
				stateFlag &= ~CHARA_STATE_FLAG.ACTION;
			}

			// ドレインダメージクリア
			drainDamageHpDic.Clear();
			drainDamageMpDic.Clear();
			
			// 分割シーケンス
			divSeqData = null;
			phaseShiftReturnDamage = 0;

			// シーケンスポーズ
			motionPauseFromSequence = false;

			// デバフ無効時間リストクリア
			debuffInvalidTimeList.Clear();

			if( IsPlayer ) {
				// 死亡したらバフデバフステータスを削除する
				if( IsBuff( BUFF_TYPE.AUTO_RAISE ) ) {
					// The AUTO_RAISE amount is read and handed to the action controller before
					// RemoveAllBuffDebuff erases the buff.
					float autoRaiseAmount = charaParam.GetBuffInfo( BUFF_TYPE.AUTO_RAISE ).value;
					BattleManager.BattleActCtrl.SetAutoRaise( this, autoRaiseAmount );
				}
				RemoveAllBuffDebuff();

				// 5:死亡
				PlayVoice( SoundManager.VoiceType.VOICE_DEAD );

				// 死亡したら保持しているパラメータはのこるが、戦闘不能になる
				stateFlag &= ~CHARA_STATE_FLAG.LIVE;

				StartDeathMotion();

				// UI更新・クリア
				GuiManager.BattleWindow.UpdateAtbGauge( battleCharaIndex, atParam.countTime, charaParam.ActiveSpeed );
				GuiManager.BattleWindow.UpdateElvezoGauge( battleCharaIndex, ref atParam );
				GuiManager.BattleWindow.SetActiveCommand( battleCharaIndex, false );
				BattleManager.AddBattlePartyCounter( BattlePartyCounterParam.COUNT_TYPE.DEATH_COUNT, 1 );
			}else{

				// 最後に自分を攻撃したキャラにLastAttack状態を付ける
				for( int i=0; i < analyzeParam.lastHitCharIdList.Count; i++ ) {
					// Every recorded last hitter gets IsLastAttack. A hitter with last-attack heal
					// values recovers that percent of this enemy's max HP and MP, at least 1 point
					// each. Example: an enemy with 1000 max HP and HealHpLastAttack 5 heals the
					// hitter for 50.
					BattleCharacter chara = BattleManager.GetBattleChara( analyzeParam.lastHitCharIdList[i], false, null );
					chara.IsLastAttack = true;

					// 固有パラメータによるHP回復
					if( chara.charaParam.HealHpLastAttack != 0 ) {
						int maxHp = charaParam.MaxHp;
						int healVal = (int)Mathf.Max( maxHp * ( chara.charaParam.HealHpLastAttack / 100.0f ), 1.0f );
						BattleCommon.HpRecovery( chara, healVal, chara );
					}
					
					// 固有パラメータによるMP回復
					if( chara.charaParam.HealMpLastAttack != 0 ) {
						int maxMp = charaParam.MaxMp;
						short healVal = (short)Mathf.Max( maxMp * ( chara.charaParam.HealMpLastAttack / 100.0f ), 1.0f );
						BattleCommon.MpRecovery( chara, healVal );
					}
				}

				// The kill belongs to the first recorded hitter. An empty list gives null, which
				// leads to a plain death.
				BattleCharacter lastHitChara = ( analyzeParam.lastHitCharIdList.IsNullOrEmpty() ) ? null : BattleManager.GetBattleChara( analyzeParam.lastHitCharIdList[0], false, null );

				// 最終行動スキルがあるかどうか判定
				// あり＝最終行動
				// なし＝敵の死亡処理
				if( lastHitChara != null && lastHitChara.IsPlayer && skillChooser.GetFinalAttackSkill() > 0 ) {
					SetDropFlag();
					ReserveEnemyAction( true );
				}else{
					// 最終行動がなかったので敵死亡処理で完了
					SetDropFlag();
					EnemyDeathFinish();
				}
			}

			// The idle lock is dropped, so a later revival starts from the default idle motion.
			ResetIdleMotion( false, true );

			// 敵行動繰り返し起動したかどうか
			isEnemyCoopMember = false;

			// 死亡したので、固有パラメータを再計算する
			CalcParameter.RecalcParameter( charaParam );
		}

		/// <summary>
		/// 敵の死亡処理終了
		/// </summary>
		/// <remarks>通常死亡から呼ばれる場合もある。</remarks>
		public void EnemyDeathFinish() {
			// Reached from Death for a plain kill and from CancelAction once a final attack is
			// over.
			if( IsPlayer ) {
				return;
			}

			// アクティブとアクションの削除
			if( IsActive ) {
				stateFlag &= ~CHARA_STATE_FLAG.ACTIVE;
			}
			if( IsAction ) {
				stateFlag &= ~CHARA_STATE_FLAG.ACTION;
			}


			// 死亡中に初期化、死亡ステータス
			// 行動出来ない
			stateFlag &= ~CHARA_STATE_FLAG.LIVE;

			// 戦闘経過を最後まで運ぶ為の処理
			BattleManager.AddKillEnemyList( charaParam.CharaId );

			// アイテムドロップ(ドロップ確定で処理を行う、戦闘画面のドロップエフェクトは撃破ごとに表示)
			CheckItemDrop();

			// 全てのバフとデバフを削除する
			RemoveAllBuffDebuff();

			// EXP
			BattleManager.AddExp( charaParam.charaStatus.exp );

			// 武器エフェクトを消去
			if( efUnitWeapon != null ) {
				EffectManager.DestroyEffect( efUnitWeapon );
			}

			// 死亡アクション
			switch( deadType ) {
				// ボス用死亡エフェクトＢ
				case EnemyParameter.DEAD_TYPE.DEAD_EFFECT_B:

					// ボス用死亡演出へ
					BattleManager.StartBossDead( this );

					break;


				// ボス側から指定された死亡アクション
				case EnemyParameter.DEAD_TYPE.DEAD_EFFECT_C:

					// ボス用死亡演出へ
					BattleManager.StartBossDead( this );
					break;

				// モーション死亡
				case EnemyParameter.DEAD_TYPE.DEAD_MOTION:

					// 死亡モーションを再生開始更新
					StartDeathMotion();
					break;

				// 通常死亡
				default:
					// もろもろ通常バトル死亡時の処理
					if ( fieldCharacter.charaColorChanger.alpha > 0.0f ) {
						GameManager.StartIE( EffectManager.PlayEffectCoroutine( "eff_com_0008_01_01", transformTarget.position, null, null, true ) );
						SoundManager.PlaySEWithSheet( "SE_SYSTEM", 1091, AudioPlayerCri.seCategory.seCategoryMain );							// SE: 敵が消えるとき
					}
					gameObject.SetActive( false );
					break;
			}

			// 透明状態解除処理
			if( fieldCharacter.charaColorChanger.alpha < 1.0f ) {
				// Full visibility is restored so a revived or summoned enemy does not come back
				// transparent.
				SetVisibleChara( true );
			}
		}
		
		/// <summary>
		///  死亡演出で用いるドロップ種別
		/// </summary>
		private void SetDropFlag () {
			// The kill type is fixed once per death; a value other than NONE returns early.
			// Initialize and SummonEnemy reset it to NONE.
			if ( dropFlg != LotTable.DROP_FLG.NONE ) {
				// ドロップ種別判定済み
				return;
			}
			
			SkillData skillData;
			ParameterManager.GetSkillData ( analyzeParam.lastHitSkillId, out skillData );
			
			// プレイヤーによるとどめ なら
			bool IsPlayerKillChara = ( !analyzeParam.lastHitCharIdList.IsNullOrEmpty () &&
										analyzeParam.lastHitCharIdList [ 0 ] < 8 );

			// オーバーキル演出
			int charaMaxHp = charaParam.MaxHp;
			int overkillThreshold = 0;
			// Overkill threshold: max HP plus 80 up to 133, max HP plus 800 from 1333, and 1.6
			// times max HP, floored, in between. Example: 500 max HP gives 800, so OVERKILL is set
			// once 800 HP in total has been removed through UseHp during this life.
			if ( charaMaxHp <= 133 ) {
				overkillThreshold = charaMaxHp + 80;
				
			} else if ( charaMaxHp >= 1333 ) {
				overkillThreshold = charaMaxHp + 800;
				
			} else {
				overkillThreshold = Mathf.FloorToInt ( charaParam.MaxHp * 1.6f );
				
			}
			
			if ( overkillThreshold <= analyzeParam.totalUseHp ) {
				dropFlg |= LotTable.DROP_FLG.OVERKILL;
				SaveDataManager.AddOverKillCount ();
			}
			
			// ジャストキル演出
			int downHpLowerLimit = 0; // 演出発生上限値
			// Just-kill upper bound: max HP plus 5 up to 62, max HP plus 40 from 500, and 1.08
			// times max HP, floored, in between. Example: 200 max HP gives 216, so a total loss
			// from 200 to 216 sets JUST.
			if ( charaMaxHp <= 62 ) {
				downHpLowerLimit = charaMaxHp + 5;
				
			} else if ( charaMaxHp >= 500 ) {
				downHpLowerLimit = charaMaxHp + 40;
				
			} else {
				downHpLowerLimit = Mathf.FloorToInt ( charaMaxHp * 1.08f );
				
			}
			
			if ( charaMaxHp <= analyzeParam.totalUseHp && analyzeParam.totalUseHp <= downHpLowerLimit ) {
				dropFlg |= LotTable.DROP_FLG.JUST;
				SaveDataManager.AddJustKillCount ();
			}

			// デバフキル
			if ( charaParam.IsDebuff(true) ) {
				// DEBUFFKILL is set when the enemy carried a debuff of the kind IsDebuff(true)
				// checks at the moment it died.
				dropFlg |= LotTable.DROP_FLG.DEBUFFKILL;
			}
			
			if ( IsPlayerKillChara ) {
				
				// リンクキル
				// 単体、Coopでも討伐の際にはLinkとなります。
				if ( skillData.IsCoop || BattleManager.CoopElvezoSysActioning ) {
					// A coop skill, or a coop elvezo system running at the time, marks a player
					// kill as LINK.
					dropFlg |= LotTable.DROP_FLG.LINK;
				}
				
			}
			
			// 刹那キル演出
			if ( skillData.IsElvezoSystem || BattleManager.TurnElvezoSysActioning ) {
				// ELVEZO is set for an elvezo-system skill or while the turn's elvezo system is
				// running, whoever landed the hit.
				dropFlg |= LotTable.DROP_FLG.ELVEZO;
			}
			
			// 属性キル演出
				if ( ( analyzeParam.lastHitElement & ELEMENT.FIRE ) != 0 ) {
					// Each element seen this turn adds its own flag, so a mixed-element turn sets
					// several flags.
					dropFlg |= LotTable.DROP_FLG.FIRE;
				}

				if ( ( analyzeParam.lastHitElement & ELEMENT.WATER ) != 0 ) {
					dropFlg |= LotTable.DROP_FLG.WATER;
				}

				if ( ( analyzeParam.lastHitElement & ELEMENT.HOLY ) != 0 ) {
					dropFlg |= LotTable.DROP_FLG.HOLY;
				}

				if ( ( analyzeParam.lastHitElement & ELEMENT.DARK ) != 0 ) {
					dropFlg |= LotTable.DROP_FLG.DARK;
				}

				if ( ( analyzeParam.lastHitElement & ELEMENT.CHRONO ) != 0 ) {
					dropFlg |= LotTable.DROP_FLG.CHRONO;
				}
			
			// NORMAL is always added. CheckItemDrop swaps it for RARE when a rare item drops.
			dropFlg |= LotTable.DROP_FLG.NORMAL;

			//撃破情報操作
			SaveDataManager.AddKillFlag ( dropFlg );
			return;
		}
		
		/// <summary>
		/// アイテムドロップを処理
		/// </summary>
		private void CheckItemDrop() {
			float rareItemAdditionalRate = 0.0f;
			// The rare-rate bonus is truncated to int before it is handed to Common.GetDropItems
			// together with the drop id and the kill flags.
			CalcParameter.IsRareDropRateUp( out rareItemAdditionalRate );
			bool autoFullDroop = BattleManager.IsAutoElvezoSystemEnable( AUTO_ELVEZO_SYSTEM_TYPE.FULL_DROP );
			List<DropItemData> dropItems = Common.GetDropItems( charaParam.dropItemId, dropFlg, (int)rareItemAdditionalRate, charaParam.CharaId, autoFullDroop );

			if( dropItems.IsNullOrEmpty() ) {
				return;
			}
			
			// ドロップ内にレアドロップが含まれているかチェック
			for( int i=0;i<dropItems.Count;i++ ) {
				// One rare item is enough to replace NORMAL with RARE in the kill flags.
				if( dropItems[i].isRareDrop ) {
					dropFlg &= ~LotTable.DROP_FLG.NORMAL;
					dropFlg |= LotTable.DROP_FLG.RARE;
					break;
				}
			}

			// 最大アイテム取得数チェック対象
			int dropCount = dropItems.Count;

			// パーティキャラクターの持つドロップ率による追加ドロップチェック
			short additionalDropRate = 0;
			// The bonus drop chance is the sum of DropBonus over every non-enemy in
			// BattleCharaList, dead ones included, clamped to 0 to 100. Example: bonuses of 30 and
			// 20 give a 50 percent chance.
			for( int i=0;i<BattleManager.BattleCharaList.Count;i++ ) {
				if( !BattleManager.BattleCharaList[i].IsEnemy ) {
					additionalDropRate += BattleManager.BattleCharaList[i].charaParam.DropBonus;
				}
			}
			
			// ドロップ率追加本数UPを最大100％で補正
			additionalDropRate = (short)Mathf.Clamp( (int)additionalDropRate, 0, 100 );
			
			for( int i=0; i<dropItems.Count; i++ ) {
				if( dropItems[i].item == null ) {
					continue;
				}

				// ドロップ率UPの判定を行う
				int value = Common.RandomRange( 1, 100 );
				int addCount = 0;
				if( value <= additionalDropRate ) {
					addCount = 1;
					dropCount++;
				}

				BattleManager.AddGetItem( dropItems[i].item.param.id, (ushort)( dropItems[i].getNum + addCount ) );
			}
			
			// 最大ドロップ数の場合順番を考慮
			if( dropCount > BattleManager.GetBattlePartyCounter( BattlePartyCounterParam.COUNT_TYPE.DROP ) ) {
				BattleManager.ResetBattlePartyCounter( BattlePartyCounterParam.COUNT_TYPE.DROP );
				BattleManager.AddBattlePartyCounter( BattlePartyCounterParam.COUNT_TYPE.DROP, dropCount );
			}
			
			//敵図鑑
			SaveDataManager.AddEncountMonster(charaParam.CharaId, dropFlg);
			
			//HUDテキスト表示
			string message = null;
			// One HUD line appears for each kill flag whose message exists, so a single kill can
			// show several lines.
			if ( ( dropFlg & LotTable.DROP_FLG.OVERKILL ) != 0 && ParameterManager.GetUIMessageData("BTL18", out message) ) {
					GuiManager.BattleWindow.ShowHudText ( transformTarget, message, UiBattleWindow.HUD_TXT_TYPE.KILL ); // オーバーキル演出
			}
			if ( ( dropFlg & LotTable.DROP_FLG.JUST ) != 0 && ParameterManager.GetUIMessageData("BTL19", out message) ) {
					GuiManager.BattleWindow.ShowHudText ( transformTarget, message, UiBattleWindow.HUD_TXT_TYPE.KILL ); // ジャストキル演出
			}
			if ( ( dropFlg & LotTable.DROP_FLG.FIRE ) != 0 && ParameterManager.GetUIMessageData("BTL20", out message) ) {
					GuiManager.BattleWindow.ShowHudText ( transformTarget, message, UiBattleWindow.HUD_TXT_TYPE.KILL ); // 火キル演出
			}
			if ( ( dropFlg & LotTable.DROP_FLG.WATER ) != 0 && ParameterManager.GetUIMessageData("BTL21", out message) ) {
					GuiManager.BattleWindow.ShowHudText ( transformTarget, message, UiBattleWindow.HUD_TXT_TYPE.KILL ); // 水キル演出
			}
			if ( ( dropFlg & LotTable.DROP_FLG.HOLY ) != 0 && ParameterManager.GetUIMessageData("BTL22", out message) ) {
					GuiManager.BattleWindow.ShowHudText ( transformTarget, message, UiBattleWindow.HUD_TXT_TYPE.KILL ); // 光キル演出
			}
			if ( ( dropFlg & LotTable.DROP_FLG.DARK ) != 0 && ParameterManager.GetUIMessageData("BTL23", out message) ) {
					GuiManager.BattleWindow.ShowHudText ( transformTarget, message, UiBattleWindow.HUD_TXT_TYPE.KILL ); // 闇キル演出
			}
			if ( ( dropFlg & LotTable.DROP_FLG.CHRONO ) != 0 && ParameterManager.GetUIMessageData("BTL24", out message) ) {
					GuiManager.BattleWindow.ShowHudText ( transformTarget, message, UiBattleWindow.HUD_TXT_TYPE.KILL ); // 時キル演出
			}
			if ( ( dropFlg & LotTable.DROP_FLG.ELVEZO ) != 0 && ParameterManager.GetUIMessageData("BTL25", out message) ) {
					GuiManager.BattleWindow.ShowHudText ( transformTarget, message, UiBattleWindow.HUD_TXT_TYPE.KILL ); // 刹那キル演出
			}

			if ( ( dropFlg & LotTable.DROP_FLG.DEBUFFKILL ) != 0 && ParameterManager.GetUIMessageData ( "BTL26" , out message ) ) {
					GuiManager.BattleWindow.ShowHudText ( transformTarget, message, UiBattleWindow.HUD_TXT_TYPE.KILL ); //デバフキル演出
			}

			if ( ( dropFlg & LotTable.DROP_FLG.LINK ) != 0 && ParameterManager.GetUIMessageData ( "BTL27" , out message ) ) {
					GuiManager.BattleWindow.ShowHudText ( transformTarget, message, UiBattleWindow.HUD_TXT_TYPE.KILL ); //リンクキル演出						
			}	
			
			return;
		}

		/// <summary>
		/// 敵を召喚する
		/// </summary>
		public void SummonEnemy() {
			// Only a dead enemy can be summoned. Its choosers, analysis data and kill flags are
			// reset, the object is shown again, and battle setup reruns without the opening wait.
			if( !IsDeadEnemy ) {
				return;
			}

			// 生存状態
			stateFlag |= CHARA_STATE_FLAG.LIVE;

			// HP, MPを全快
			charaParam.FullRecovery();

			skillChooser.Initialize( this );
			targetChooser.Initialize(this);

			analyzeParam.Initialize();

			// 表示
			gameObject.SetActive( true );

			dropFlg = LotTable.DROP_FLG.NONE;
			isReserveFinalAttack = false;

			// 戦闘中召喚
			StartBattle( false );
		}

		/// <summary>
		/// プレイヤーの蘇生
		/// </summary>
		/// <param name="isBattleEnd">バトル終了時のリザレクションならtrue</param>
		public void RebirthPlayer( bool isBattleEnd = false, float autoRaiseRate = 0.0f ) {
			// Only a dead player can be revived, and LIVE is set at once. The motion change runs
			// in RebirthCoroutine.
			if( !IsDeadPlayer ) {
				return;
			}

			// 生存状態
			stateFlag |= CHARA_STATE_FLAG.LIVE;

			// 自動レイズ
			if( autoRaiseRate > 0.0f ) {
				// Example: 400 max HP at a rate of 25 heals 100, floored. Without a rate no HP is
				// restored here.
				int healHp = Mathf.FloorToInt( charaParam.MaxHp * (autoRaiseRate / 100.0f) );
				BattleCommon.HpRecovery( this, healHp, null );
			}

			GameManager.StartIE( RebirthCoroutine( isBattleEnd ) );
			return;
		}

		private IEnumerator RebirthCoroutine( bool isBattleEnd ) {
			// Waits for the current motion, plays b_deathEnd and waits again. At battle end it
			// then plays the idle motion and b_winStart, unless win motions are turned off;
			// otherwise it returns to idle. A character that dies again in between stops at the
			// second IsLive check.
			if( !IsLive ) {
				yield break;
			}

			yield return GameManager.StartIE( WaitForEndOfMotionCoroutine() );

			// 蘇生モーション
			yield return GameManager.StartIE( ChangeMotionCoroutine( "b_deathEnd" ) );

			yield return GameManager.StartIE( WaitForEndOfMotionCoroutine() );

			if( !IsLive ) {
				yield break;
			}

			if( isBattleEnd ) {
				ResetIdleMotion( false, true );
				yield return GameManager.StartIE( ChangeMotionCoroutine( idleMotionName ) );
				
				if ( !BattleManager.DisableWinMotion ) {
					yield return GameManager.StartIE ( WaitForEndOfMotionCoroutine () );
					GameManager.StartIE ( ChangeMotionCoroutine ( "b_winStart" ) );
				}
			}else{
				PlayIdleMotion();
			}
		}
		
		/// <summary>
		/// 敵を場から撤退させる
		/// </summary>
		public void Escape() {
			// Only a living enemy can escape. It is removed like a death, but with no drops, EXP,
			// kill record or death motion.
			if( !IsLive ) {
				return;
			}

			if( IsPlayer ) {
				return;
			}

			atParam.countTime = 0.0f;

			// アクティブを削除
			if( IsActive ) {
				stateFlag &= ~CHARA_STATE_FLAG.ACTIVE;
			}

			stateFlag &= ~CHARA_STATE_FLAG.LIVE;

			// 非表示
			gameObject.SetActive( false );

			// シーケンスポーズ
			motionPauseFromSequence = false;

			// バフデバフ削除
			RemoveAllBuffDebuff();

			ResetIdleMotion( false, true );

			// 敵行動繰り返し起動したかどうか
			isEnemyCoopMember = false;

			// 固有パラメータを再計算する
			CalcParameter.RecalcParameter( charaParam );
		}


		/// <summary>
		/// バトル終了時の設定に戻す
		/// </summary>
		public void EndBattle() {
			// This stops the coroutines started on this component, such as DeathMotionCoroutine,
			// which is started through StartCoroutine.
			StopAllCoroutines();

			motionPauseFromSequence = false;

			// バフデバフ削除
			RemoveAllBuffDebuff( true );

			// ポジション判定を再度行うRigidbody設定を元に戻す
			rigidbody.constraints = orgConstraints;

			if( charaCollider != null ) {
				charaCollider.enabled = orgCharaColliderEnable;
			}

			if( encountCollider != null ) {
				encountCollider.enabled = orgEncountColliderEnable;
				encountCollider = null;
			}

			fieldCharacter.battleCollider.enabled = false;

			if( fieldCharacter != null ) {
				fieldCharacter.SetEnableSphere( true );
			}

			if( IsPlayer ) {
				// 戦闘不能なら
				if( charaParam.IsDead() ) {
					charaParam.HpRecovery( 1 );

				}else{
					if( charaParam.HealHpResult != 0 ) {
						charaParam.HpRecovery( charaParam.HealHpResult );
					}
					
					if( charaParam.HealMpResult != 0 ) {
						charaParam.MpRecovery( charaParam.HealMpResult );
					}
				}
			}

			// 武器エフェクトを消去
			if( efUnitWeapon != null ) {
				EffectManager.DestroyEffect( efUnitWeapon );
			}

			OtherExtention.ClearOverrideState( animator, animOverrideCtrl, fieldCharacter );

			if( fieldCharacter != null ) {
				fieldCharacter.DisableColliderFlag( BaseCharacter.COLLIDER_FLAG.BATTLE );
			}
		}

		/// <summary>
		/// 指定位置に移動させる
		/// </summary>
		public void MoveToPos( float speed, float x, float z, bool useGravity, bool ignoreBattleRange ) {
			// 既に破棄されている場合は戻る
			if( !gameObject.activeInHierarchy ) {
				// An inactive object does not move, and ignoreBattleRangeAtMove keeps its old
				// value.
				return;
			}

			ignoreBattleRangeAtMove = ignoreBattleRange;
			movingTransCtrl.selfPause = false;
			movingTransCtrl.MoveToPos( speed, x, z, useGravity, true );
		}

		/// <summary>
		/// 移動型コリジョンによる移動
		/// </summary>
		public void MoveCollisionMoveStart( ref Vector3 moveVec,
											float speed, float moveRange,
											BattleCollisionData.MOVE_TYPE moveType) {
			// Ignored while a collision move is running, or when a DISABLE_MOVE rule covers this
			// character's id.
			if( movingAtMoveCollision ||
				BattleCommon.IsSpecialBattleEnemy( SPECIAL_BATTLE_RULE.DISABLE_MOVE, charaParam.CharaId ) ) {
				return;
			}

			movingAtMoveCollision = true;

			GameManager.StartIE( MoveCollisionMoveCoroutine( moveVec, speed, moveRange, moveType ) );
		}

		/// <summary>
		/// 移動型コリジョンによる移動
		/// </summary>
		private IEnumerator MoveCollisionMoveCoroutine( Vector3 moveVec,
														float speed, float moveRange,
														BattleCollisionData.MOVE_TYPE moveType ) {
			// The target point lies moveRange along moveVec from the current position and is
			// clamped into the battle range.
			Vector3 toPos = transform.position + ( moveVec * moveRange );

			BattleCommon.ClampPosBattleRange( ref toPos );

			// PUSH and PULL walk to the point with gravity and keep the battle-area check. UP and
			// DOWN ignore the area, move in 3D without gravity, and never go below the height
			// recorded at battle start.
			switch( moveType ) {
				case BattleCollisionData.MOVE_TYPE.PULL:
				case BattleCollisionData.MOVE_TYPE.PUSH:
					MoveToPos( speed, toPos.x, toPos.z, true, false );
					break;

				case BattleCollisionData.MOVE_TYPE.UP:
				case BattleCollisionData.MOVE_TYPE.DOWN:
					ignoreBattleRangeAtMove = true;
					movingTransCtrl.selfPause = false;
					// バトル開始地点のY座標以下にならない
					toPos.y = ( toPos.y >= yPosAtBattleStart ) ? toPos.y : yPosAtBattleStart;
					movingTransCtrl.MoveToPos( speed, toPos.x, toPos.y, toPos.z,
												false,						// useGravity:
												true );
					break;
			}

			// wait end of moving
			GameManager.StartIE ( WaitForEndOfMoveCoroutine ( Common.STOP_LAYER_MASK_BATTLE_IGNORE_CHARA, true ) );
			while( movingTransCtrl.moving ) {
				yield return new WaitForFixedUpdate();

				// 横方向への移動中はキャラが重なっていないか判定する
				if( moveType == BattleCollisionData.MOVE_TYPE.PULL ||
					moveType == BattleCollisionData.MOVE_TYPE.PUSH ) {
					BattleManager.FixOverlapCharacter( this );
				}
			}

			// Cleared only after the move ends, so a new collision move can start only from that
			// point.
			movingAtMoveCollision = false;
			yield break;
		}

		/// <summary>
		/// 移動が終了するまで待機する
		/// </summary>
		public IEnumerator WaitForEndOfMoveCoroutine( int hitCheckLayerMask, bool waitSpin = true ) {
			// 既に破棄されている場合は戻る
			if( !gameObject.activeInHierarchy ) {
				yield break;
			}

			// A character that dies or is deactivated mid-move has its move cancelled, and the
			// loop ends on the next check of moving.
			while( movingTransCtrl.moving ) {
				// キャラが消失した場合の処理
				if( !IsLive || !gameObject.activeInHierarchy ) {
					movingTransCtrl.MoveCancel();
				}

				// 移動可能エリアにとどまる判定を行う
				if ( !ignoreBattleRangeAtMove ) {
					// Looks one range ahead along the move direction. Unless IsMoveToCenter
					// accepts the step from fromPos to toPos, a sphere check toward the
					// destination, sized with half the range and the full range, cancels the move
					// on any hit in the layer mask.
					Vector2 fromPos = transform.GetV2PositionXZ();
					Vector2 direction = (new Vector2( movingTransCtrl.toX, movingTransCtrl.toZ ) - fromPos).normalized;
					Vector2 toPos = fromPos + ( direction * charaParam.range );
					float checkRange = charaParam.range / 2.0f;
					float distance = charaParam.range;

					// ターゲットポイント方向への[距離0.5]をチェック
					if ( !BattleCommon.IsMoveToCenter ( ref fromPos, ref toPos ) ) {
						if( fieldCharacter.DirectionHitCheckSphere( movingTransCtrl.toX, movingTransCtrl.toZ, checkRange, checkRange, distance, hitCheckLayerMask, fieldCharacter.battleCollider ) ) {
							movingTransCtrl.MoveCancel();
						}
					}
				}

				yield return 0;
			}

			if( waitSpin ) {
				// With waitSpin, the coroutine also waits for turning to finish, cancelling the
				// turn if the character disappears.
				while( movingTransCtrl.spinning ) {
					// キャラが消失した場合の処理
					if( !IsLive || !gameObject.activeInHierarchy ) {
						movingTransCtrl.SpinCancel();
					}

					yield return 0;
				}
			}
		}

		/// <summary>
		/// 指定アニメーションクリップを再生中かどうか
		/// </summary>
		public bool IsPlayingMotion( string motionName ) {
			return animator.IsPlayingMotion ( animOverrideCtrl, motionName );
		}

		/// <summary>
		/// 指定モーションへ切り替え
		/// </summary>
		public IEnumerator ChangeMotionCoroutine( string animName, float motionSpeed = 1.0f, bool waitForPrevMotion = false, bool enableReplay = false, bool disableCrossFade = false ) {
			// OverrideControllerが設定されていない場合は何もしない
			// キャラクター情報が初期化できていない場合は何もしない
			if ( animator == null ||
				animOverrideCtrl.overrideController == null ||
				animName.IsNullOrEmpty () ||
				!gameObject.activeInHierarchy ||
				IsStopMotion () ) {
				yield break;
			}

			if( !enableReplay ) {
				if( animator.IsPlayingMotion( animOverrideCtrl, animName ) ) {
					yield break;
				}
			}
			
			if( waitForPrevMotion ) {
				yield return GameManager.StartIE( WaitForEndOfMotionCoroutine() );
			}
			
			// The speed stays set for later motions until another change sets it again.
			animator.speed = motionSpeed;
			
			// 常在ステートならそのステートを再生
			if ( Common.IsResidentStateOrClip ( fieldCharacter, animName ) ) {
				yield return GameManager.StartIE ( animator.ChangeStateCoroutine ( animName, !disableCrossFade ) );

			} else {
				string prevStateName = animator.GetOverrideStateName ( true );
				yield return GameManager.StartIE( animator.ChangeStateOverrideCoroutine(
																			animOverrideCtrl.overrideController, prevStateName, animName,
																			!disableCrossFade ) );
			}
		}

		/// <summary>
		/// アニメーションクリップの再生が終了するまで待機する
		/// </summary>
		public IEnumerator WaitForEndOfMotionCoroutine( string animName = null ) {
			// 既に破棄されている場合は戻る
			if( animator == null || !gameObject.activeInHierarchy || IsStopMotion() ) {
				yield break;
			}
			yield return GameManager.StartIE( animator.WaitForEndOfStateCoroutine( animName, animOverrideCtrl ) );
		}

		/// <summary>
		/// 待機モーションのリセット
		/// </summary>
		public void ResetIdleMotion( bool countTurn = true, bool forceReset = false ) {
			// 強制リセット
			if( forceReset ) {
				// forceReset drops every lock, and countTurn uses up one locked turn. The idle
				// returns to b_idleLoop only when the turn count, the buff lock and the debuff
				// lock are all clear, so a buff or debuff lock keeps the custom idle after its
				// turns run out.
				lockIdleMotionTurn = 0;
				lockIdleMotionBuff = BUFF_TYPE.NONE;
				lockIdleMotionDebuff = DEBUFF_TYPE.NONE;
			}

			// ターン待機
			if( countTurn && lockIdleMotionTurn > 0 ) {
				lockIdleMotionTurn--;

			}
			
			// 特に固定するものがなければデフォルトの待機モーションにリセット
			if( lockIdleMotionTurn <= 0 && 
				lockIdleMotionBuff == BUFF_TYPE.NONE &&
				lockIdleMotionDebuff == DEBUFF_TYPE.NONE ) {
				idleMotionName = "b_idleLoop";
			}
		}

		/// <summary>
		/// 待機モーションを再生中かどうか
		/// </summary>
		public bool IsPlayingIdleMotion() {
			return IsPlayingMotion( idleMotionName );
		}

		/// <summary>
		/// 待機モーション再生
		/// </summary>
		public void PlayIdleMotion() {
			// 既に破棄されている場合は戻る
			if( gameObject.activeInHierarchy ) {
				// PlayIdleMotion switches at once. PlayIdleMotionNext below first waits for the
				// current motion to end.
				GameManager.StartIE( ChangeMotionCoroutine( idleMotionName ) );
			}
		}

		/// <summary>
		/// 待機モーション次に再生
		/// </summary>
		public void PlayIdleMotionNext() {
			// 既に破棄されている場合は戻る
			if( gameObject.activeInHierarchy ) {
				GameManager.StartIE( ChangeMotionCoroutine( idleMotionName, 1, true ) );
			}
		}


		/// <summary>
		/// 待機モーションをロック
		/// </summary>
		public void LockIdleMotion( int turn, BUFF_TYPE buffType, DEBUFF_TYPE debuffType ) {
			// The lock lasts until its turns run down through ResetIdleMotion and the named buff
			// or debuff has been removed.
			lockIdleMotionTurn = turn;
			lockIdleMotionBuff = buffType;
			lockIdleMotionDebuff = debuffType;

			GameManager.StartIE( LockIdleMotionCoroutine() );
		}

		/// <summary>
		/// 待機モーションをロック(名前検索)
		/// </summary>
		private IEnumerator LockIdleMotionCoroutine() {
			// 遷移中は待機
			while ( animator.IsInTransition ( 0 ) ) {
				
				yield return new WaitForEndOfFrame ();
			}

			string clipName = animator.GetPlayingMotionName ( animOverrideCtrl );
			if ( clipName.IsNullOrEmpty () ) {
				yield break;
			}
			// An empty clip name leaves the previous idle motion in place.
			idleMotionName = clipName;
		}

		/// <summary>
		/// ダメージモーション再生
		/// </summary>
		private void PlayDamageMotion() {
			if ( !IsLive || !gameObject.activeInHierarchy ) {
				return;
			}
			
			// enableReplay restarts b_damage even while it is already playing, so each hit shows
			// again.
			GameManager.StartIE ( ChangeMotionCoroutine ( "b_damage", 1, false, true ) );

			// ダメージモーションの終了をチェックする
			isDamageMotionFinishCheck = true;
		}
		
		/// <summary>
		/// ダメージモーション終了チェック
		/// </summary>
		private void CheckDamageMotionFinish() {
			// Once b_damage reaches normalizedTime 1, the character returns to idle if alive and
			// the polling stops. While another motion has replaced b_damage, the flag stays set.
			if ( IsPlayingMotion ( "b_damage" ) ) {
				if ( animator.GetCurrentAnimatorStateInfo ( 0 ).normalizedTime >= 1.0f ) {
					if ( IsLive ) {
						PlayIdleMotion();
					}

					isDamageMotionFinishCheck = false;
				}
			}
		}

		/// <summary>
		/// 死滅モーション再生開始
		/// </summary>
		private void StartDeathMotion() {
			// 既に破棄されている場合は戻る
			if( !gameObject.activeInHierarchy ) {
				return;
			}

			// Started on this component rather than through GameManager, so EndBattle's
			// StopAllCoroutines ends it.
			StartCoroutine( DeathMotionCoroutine() );

			return;
		}

		/// <summary>
		/// 死滅モーション再生
		/// </summary>
		private IEnumerator DeathMotionCoroutine() {
			// 既に破棄されている場合は戻る
			if( !gameObject.activeInHierarchy ) {
				yield break;
			}

			// Waits for the previous motion before b_deathStart, then loops b_deathLoop once
			// b_deathStart has finished.
			yield return GameManager.StartIE( ChangeMotionCoroutine( "b_deathStart", 1, true ) );

			yield return GameManager.StartIE( WaitForEndOfMotionCoroutine( "b_deathStart" ) );

			yield return GameManager.StartIE( ChangeMotionCoroutine( "b_deathLoop" ) );
		}

		/// <summary>
		/// 勝利モーション開始
		/// </summary>
		public void StartWinMotion() {
			// 既に破棄されている場合は戻る
			if( !gameObject.activeInHierarchy ) {
				return;
			}

			// Battle-only statuses and their effects are cleared, the body is shown again and the
			// idle lock is dropped before the win pose.
			RemoveAllBuffDebuff( true );

			// 見えていなければ再表示
			SetVisibleChara( true );

			ResetIdleMotion( false, true );

			if( IsLivePlayer ) {
				// 勝利省略がオフならば
				if ( !BattleManager.DisableWinMotion ) {
					// 勝利モーション更新開始
					GameManager.StartIE ( ChangeMotionCoroutine ( "b_winStart" ) );
					
				} else {
					// With win motions turned off, a living player just makes sure it is in idle.
					if ( !IsPlayingMotion ( "b_idleLoop" ) ) {
						PlayIdleMotion ();
					}
				}
				
			}else if( IsDeadPlayer ) {
				// 戦闘終了時に自動レイズ
				RebirthPlayer( true );
			}
		}

		/// <summary>
		/// 勝利モーション終了
		/// </summary>
		public IEnumerator EndWinMotionCoroutine() {
			// 既に破棄されている場合は戻る
			if( !gameObject.activeInHierarchy || IsEnemy ) {
				// Enemies and inactive objects skip the closing motions.
				yield break;
			}

			// wait勝利モーション
			if ( !BattleManager.DisableWinMotion ) {
				// 勝利終了モーション更新開始
				yield return GameManager.StartIE ( ChangeMotionCoroutine ( "b_winEnd" ) );
				
				// wait勝利終了モーション
				yield return GameManager.StartIE ( WaitForEndOfMotionCoroutine ( "b_winEnd" ) );
				
				// 勝利終了モーション・フィールド外モーション更新開始
				yield return GameManager.StartIE ( ChangeMotionCoroutine ( "f_idleLoop" ) );
			}


		}

		/// <summary>
		/// モーションを停止させる対象かどうか
		/// </summary>
		public bool IsStopMotion() {
			// True while a sequence pause is on, or while any buff or debuff has stopMotion. The
			// add and remove methods use it to disable or re-enable the animator.
			if( motionPauseFromSequence ) {
				return true;
			}

			if( !charaParam.charaStatus.buffList.IsNullOrEmpty() ) {
				if( charaParam.charaStatus.buffList.FindIndex( delegate ( BuffInfo x ) { return x.stopMotion; } ) >= 0 ) {
					return true;
				}
			}

			if( !charaParam.charaStatus.debuffList.IsNullOrEmpty() ) {
				if( charaParam.charaStatus.debuffList.FindIndex( delegate ( DebuffInfo x ) { return x.stopMotion; } ) >= 0 ) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// モーションを停止させる
		/// </summary>
		public void MotionPause() {
			// The animator is disabled at once, so the pose freezes mid-motion.
			motionPauseFromSequence = true;
			SetAnimaterEnable( false );
		}

		/// <summary>
		/// モーションを再開させる
		/// </summary>
		public void MotionResume() {
			motionPauseFromSequence = false;

			// The animator is re-enabled only when no stop-motion status remains.
			if( !IsStopMotion() ) {
				SetAnimaterEnable( true );
			}
		}

		/// <summary>
		/// アニメーターをアクティブにするかどうか
		/// </summary>
		/// <param name="enable"></param>
		private void SetAnimaterEnable( bool enable ) {
			animator.enabled = enable;
		}

		/// <summary>
		/// バフ・デバフ更新処理
		/// </summary>
		/// <param name="turnUpdate">ターン更新ならtrue</param>
		private void BuffDebuffUpdate( bool turnUpdate ) {
			// Called each frame with deltaTime for SECOND timers, and once per normal action for
			// TURN timers. When valueTime reaches time, the periodic effect fires and valueTime
			// restarts. countTime and countTime2 measure lifetime against removeTime and
			// removeTime2, and a negative limit means the status does not expire. Example: a TURN
			// regen with time 1 and removeTime 3 heals on three actions and is removed on the
			// third.
			float time = ( turnUpdate ) ? 1.0f : Time.deltaTime;

			if ( !charaParam.charaStatus.buffList.IsNullOrEmpty() ) {
				List<BuffInfo> removeList = null;
				for ( int i=0; i < charaParam.charaStatus.buffList.Count; i++ ) {
					BuffInfo buffInfo = charaParam.charaStatus.buffList[i];

					if( ( turnUpdate && buffInfo.timeType == BuffDebuffGlobalData.TIME_TYPE.TURN ) ||
						( !turnUpdate && buffInfo.timeType == BuffDebuffGlobalData.TIME_TYPE.SECOND ) ) {

						buffInfo.valueTime += time;
						buffInfo.countTime += time;

						// 回復ターンに達したかどうか
						if( buffInfo.time >= 0.0f && buffInfo.valueTime >= buffInfo.time ) {
							// 回復
							ActivateBuffValue( buffInfo );
						}

						// 解除ターンに達したらバフ解除
						if( buffInfo.removeTime >= 0.0f && buffInfo.countTime >= buffInfo.removeTime ) {
							// A status that reaches both of its limits can be listed twice; the
							// second removal finds it already gone.
							removeList = removeList.SafeAdd( buffInfo );
						}

					}

					if( ( turnUpdate && buffInfo.timeType2 == BuffDebuffGlobalData.TIME_TYPE.TURN ) ||
						( !turnUpdate && buffInfo.timeType2 == BuffDebuffGlobalData.TIME_TYPE.SECOND ) ) {

						buffInfo.countTime2 += time;

						// 解除ターンに達したらバフ解除
						if( buffInfo.removeTime2 >= 0.0f && buffInfo.countTime2 >= buffInfo.removeTime2 ) {
							removeList = removeList.SafeAdd( buffInfo );
						}
					}
				}

				// Removals wait until the loop has finished so the status list is not changed
				// while it is being walked.
				if ( removeList != null ) {
					for ( int i=0; i < removeList.Count; i++ ) {
						RemoveBuff( removeList[i].buffType );
					}
				}
			}

			if( !charaParam.charaStatus.debuffList.IsNullOrEmpty() ) {
				List<DebuffInfo> removeList = null;
				for( int i=0; i < charaParam.charaStatus.debuffList.Count; i++ ) {
					DebuffInfo debuffInfo = charaParam.charaStatus.debuffList[i];

					if( ( turnUpdate && debuffInfo.timeType == BuffDebuffGlobalData.TIME_TYPE.TURN ) ||
						( !turnUpdate && debuffInfo.timeType == BuffDebuffGlobalData.TIME_TYPE.SECOND ) ) {

						debuffInfo.valueTime += time;
						debuffInfo.countTime += time;

						// 回復ターンに達したかどうか
						if( debuffInfo.time >= 0.0f && debuffInfo.valueTime >= debuffInfo.time ) {
							// 回復
							ActivateDebuffValue( debuffInfo );
						}

						// 解除ターンに達したらデバフ解除
						if( debuffInfo.removeTime >= 0.0f && debuffInfo.countTime >= debuffInfo.removeTime ) {
							removeList = removeList.SafeAdd( debuffInfo );
						}

					}

					if( ( turnUpdate && debuffInfo.timeType2 == BuffDebuffGlobalData.TIME_TYPE.TURN ) ||
						( !turnUpdate && debuffInfo.timeType2 == BuffDebuffGlobalData.TIME_TYPE.SECOND ) ) {

						debuffInfo.countTime2 += time;

						// 解除ターンに達したらデバフ解除
						if( debuffInfo.removeTime2 >= 0.0f && debuffInfo.countTime2 >= debuffInfo.removeTime2 ) {
							removeList = removeList.SafeAdd( debuffInfo );
						}
					}
				}

				if ( removeList != null ) {
					for ( int i=0; i < removeList.Count; i++ ) {
						RemoveDebuff( removeList[i].debuffType );
					}
				}
			}
		}

		/// <summary>
		/// バフ・デバフカウントアップ更新処理
		/// </summary>
		/// <param name="buffType"></param>
		public void CountUpBuffUpdate( BUFF_TYPE buffType ) {
			// Only COUNT-type counters advance, by one; turn- and second-based timers are left
			// alone. A missing buff is ignored.
			BuffInfo info = charaParam.GetBuffInfo( buffType );

			if( info == null ) {
				return;
			}

			bool bRemove = false;

			if( info.timeType == BuffDebuffGlobalData.TIME_TYPE.COUNT ) {
				info.countTime ++;
				bRemove = ( info.removeTime >= 0.0f && info.countTime >= info.removeTime );
			}

			if( info.timeType2 == BuffDebuffGlobalData.TIME_TYPE.COUNT ) {
				info.countTime2 ++;
				bRemove = ( info.removeTime2 >= 0.0f && info.countTime2 >= info.removeTime2 );
			}


			// 解除ターンに達したらバフ解除
			if( bRemove ) {
				RemoveBuff( buffType );
			}
		}
		
		/// <summary>
		/// バフ・デバフカウントアップ更新処理
		/// </summary>
		/// <param name="debuffType"></param>
		public void CountUpDebuffUpdate( DEBUFF_TYPE debuffType ) {
			// Debuff counterpart of CountUpBuffUpdate, advancing only COUNT-type counters.
			DebuffInfo info = charaParam.GetDebuffInfo( debuffType );

			if( info == null ) {
				return;
			}

			bool bRemove = false;

			if( info.timeType == BuffDebuffGlobalData.TIME_TYPE.COUNT ) {
				info.countTime ++;
				bRemove = ( info.removeTime >= 0.0f && info.countTime >= info.removeTime );
			}

			if( info.timeType2 == BuffDebuffGlobalData.TIME_TYPE.COUNT ) {
				info.countTime2 ++;
				bRemove = ( info.removeTime2 >= 0.0f && info.countTime2 >= info.removeTime2 );
			}


			// 解除ターンに達したらデバフ解除
			if( bRemove ) {
				RemoveDebuff( debuffType );
			}
		}
		
		/// <summary>
		/// バフ・デバフダメージ量更新処理
		/// </summary>
		/// <param name="damageVal"></param>
		private void BuffDebuffDamageUpdate( int damageVal ) {
			// DAMAGE-type timers count HP lost. A buff with removeTime 500 breaks once 500 damage
			// in total has landed.
			if( !charaParam.charaStatus.buffList.IsNullOrEmpty() ) {
				List<BuffInfo> removeList = null;
				for( int i=0; i < charaParam.charaStatus.buffList.Count; i++ ) {
					BuffInfo buffInfo = charaParam.charaStatus.buffList[i];

					if( buffInfo.timeType == BuffDebuffGlobalData.TIME_TYPE.DAMAGE ) {
						buffInfo.countTime += damageVal;

						// 解除ダメージ量に達したらバフ解除
						if( buffInfo.removeTime >= 0.0f && buffInfo.countTime >= buffInfo.removeTime ) {
							removeList = removeList.SafeAdd( buffInfo );

							// シェルバリア
							// シェルバリアと物理シールドを解除
							if( buffInfo.buffType == BUFF_TYPE.SHELL_BARRIER && IsEnemy ) {
								// When an enemy's SHELL_BARRIER breaks, its idle lock and queued
								// next skill are reset and any PHYSICAL_SHIELD is removed with it.
								ResetIdleMotion( false, true );
								skillChooser.ResetNextSkill();

								if( IsBuff( BUFF_TYPE.PHYSICAL_SHIELD ) ) {
									RemoveBuff( BUFF_TYPE.PHYSICAL_SHIELD );
								}
							}
						}
					}

					if( buffInfo.timeType2 == BuffDebuffGlobalData.TIME_TYPE.DAMAGE ) {
						buffInfo.countTime2 += damageVal;

						// 解除ダメージ量に達したらバフ解除
						if( buffInfo.removeTime2 >= 0.0f && buffInfo.countTime2 >= buffInfo.removeTime2 ) {
							removeList = removeList.SafeAdd( buffInfo );
						}
					}
				}

				if ( removeList != null ) {
					for ( int i=0; i < removeList.Count; i++ ) {
						RemoveBuff( removeList[i].buffType );
					}
				}
			}

			if( !charaParam.charaStatus.debuffList.IsNullOrEmpty() ) {
				List<DebuffInfo> removeList = null;
				for( int i=0; i < charaParam.charaStatus.debuffList.Count; i++ ) {
					DebuffInfo debuffInfo = charaParam.charaStatus.debuffList[i];

					if( debuffInfo.timeType == BuffDebuffGlobalData.TIME_TYPE.DAMAGE ) {
						debuffInfo.countTime += damageVal;

						// 解除ダメージ量に達したらデバフ解除
						if( debuffInfo.removeTime >= 0.0f && debuffInfo.countTime >= debuffInfo.removeTime ) {
							removeList = removeList.SafeAdd( debuffInfo );
						}
					}

					if( debuffInfo.timeType2 == BuffDebuffGlobalData.TIME_TYPE.DAMAGE ) {
						debuffInfo.countTime2 += damageVal;

						// 解除ダメージ量に達したらデバフ解除
						if( debuffInfo.removeTime2 >= 0.0f && debuffInfo.countTime2 >= debuffInfo.removeTime2 ) {
							removeList = removeList.SafeAdd( debuffInfo );
						}
					}
				}

				if ( removeList != null ) {
					for ( int i=0; i < removeList.Count; i++ ) {
						RemoveDebuff( removeList[i].debuffType );
					}
				}
			}
		}

		/// <summary>
		/// バフの効果を実行
		/// </summary>
		/// <param name="buff"></param>
		private void ActivateBuffValue( BuffInfo buff ) {
			// Under BREAKAWAY the effect is skipped and valueTime is not reset, so the effect
			// fires on the first tick after BREAKAWAY ends.
			if( IsBuff( BUFF_TYPE.BREAKAWAY ) ) {
				return;
			}

			// 固定回復
			if( buff.buffType == BUFF_TYPE.REGENE ||
				buff.buffType == BUFF_TYPE.SELF_REGENE_1 ||
				buff.buffType == BUFF_TYPE.SELF_REGENE_2 ||
				buff.buffType == BUFF_TYPE.SELF_REGENE_3 ||
				buff.buffType == BUFF_TYPE.SELF_REGENE_4 ||
				buff.buffType == BUFF_TYPE.SELF_REGENE_5 ) {
				if( buff.value > 0.0f ) {
					// Example: REGENE value 10 on 750 max HP heals 75 each period, floored.
					int healVal = Mathf.FloorToInt( charaParam.MaxHp * ( buff.value / 100.0f ) );
					BattleCommon.HpRecovery( this, healVal, this );
				}
			}

			// MP回復
			if( buff.buffType == BUFF_TYPE.MP_REGENE ) {
				// MP regeneration has no positive-value check. The amount is floored and cast to
				// short.
				short healVal = (short)Mathf.FloorToInt( charaParam.MaxMp * ( buff.value / 100.0f ) );
				BattleCommon.MpRecovery( this, healVal );
			}

			// ターン経過を初期化する(カウントは続く)
			buff.valueTime = 0.0f;

			// A periodic trigger also uses up one count for COUNT-type limits.
			CountUpBuffUpdate( buff.buffType );
		}

		/// <summary>
		/// デバフの効果を実行
		/// </summary>
		/// <param name="debuff"></param>
		private void ActivateDebuffValue( DebuffInfo debuff ) {
			if( IsBuff( BUFF_TYPE.BREAKAWAY ) ) {
				return;
			}

			// スリップダメージ
			if( debuff.debuffType == DEBUFF_TYPE.SLIP && debuff.value > 0.0f ) {
				// leaveOne keeps slip damage from killing. Example: value 5 on 800 max HP takes
				// 40.
				int damageVal = Mathf.FloorToInt( charaParam.MaxHp * ( debuff.value / 100.0f ) );
				int usedHp = UseHp( damageVal, leaveOne:true );

				if( IsPlayer ) {
					GuiManager.BattleWindow.UpdateHp( battleCharaIndex, charaParam.Hp, charaParam.MaxHp );
				}

				if( usedHp > 0 ) {
					GuiManager.BattleWindow.ShowHudText( transformTarget, usedHp.ToString(), UiBattleWindow.HUD_TXT_TYPE.DAMAGE_HP );
				}
			}

			// ターン経過を初期化する(カウントは続く)
			debuff.valueTime = 0.0f;

			CountUpDebuffUpdate( debuff.debuffType );
		}

		/// <summary>
		/// 全てのバフ・デバフ削除
		/// </summary>
		/// <param name="removeBattleOnlyDebuff">バトル中のみのデバフだけを削除するかどうか</param>
		private void RemoveAllBuffDebuff( bool removeBattleOnlyDebuff = false ) {
			// Buffs are always fully cleared. With true, debuffs are removed only when marked as
			// battle-only.
			charaParam.AllRemoveBuff( true );

			if ( removeBattleOnlyDebuff ) {
				charaParam.RemoveBattleOnlyDebuff ();
			} else {
				charaParam.AllRemoveDebuff ( true );
			}

			// エフェクト削除
			RemoveAllBuffDebuffEffect();

			// 点滅対象更新
			SetBuffDebuffColorFlash();

			// 停止していたアニメーターを再開
			if ( !animator.enabled ) {
				// The animator is turned back on in case a stop-motion status had disabled it.
				SetAnimaterEnable( true );
			}
		}

		/// <summary>
		/// バフ追加
		/// </summary>
		public void AddBuff( BuffInfo buffInfo, BattleCharacter skillUser, bool isCritical = false ) {
			// Order matters: skill-up and critical adjustments come first, then the shield
			// conversion, the turn offset, storing in charaParam and overwriting rivals. HUD text,
			// special effects, SE, visuals and the animator pause come last, and a buff that
			// charaParam refuses skips all of them.
			if( buffInfo == null || BattleCommon.IsSpecialBattleEnemy( SPECIAL_BATTLE_RULE.INVINCIBILITY, this ) ) {
				return;
			}

			// [称号：コアセレクター] : ルナが選択する属性を変更し、適用
			BattleCommon.ChangeSelectElementBuffType( ref buffInfo );


			// 戦技の値を考慮
			if( skillUser != null ) {
				switch( buffInfo.skillupType ) {
					case BuffDebuffGlobalData.SKILLUP_TYPE.VALUE:
						if( buffInfo.value >= 0 ) {
							// VALUE adds the user's skill-up rate as percent points. Example: a
							// rate of 1.15 adds 15 to the value.
							buffInfo.value += Mathf.Round( ( CalcParameter.CalcSkillUpRate( skillUser, isCritical ) - 1.0f ) * 100 );
						}
						break;

					case BuffDebuffGlobalData.SKILLUP_TYPE.TIME:
						if( buffInfo.removeTime > 0.0f && buffInfo.timeType == BuffDebuffGlobalData.TIME_TYPE.COUNT ) {
							// TIME extends only removal limits that are positive and COUNT-based.
							buffInfo.removeTime += CalcParameter.CalcSublimationSkillUp( buffInfo.skillupValue, ( CalcParameter.CalcSkillUpRate( skillUser, isCritical ) - 1.0f ) * 100 );
						}
						if( buffInfo.removeTime2 > 0.0f && buffInfo.timeType2 == BuffDebuffGlobalData.TIME_TYPE.COUNT ) {
							buffInfo.removeTime2 += CalcParameter.CalcSublimationSkillUp( buffInfo.skillupValue, ( CalcParameter.CalcSkillUpRate( skillUser, isCritical ) - 1.0f ) * 100 );
						}
						break;
				}
			}

			buffInfo.isCritical = isCritical;


			// 付与時のクリティカル効果
			if( buffInfo.isCritical ) {
				// 反撃、追撃
				if( buffInfo.buffType == BUFF_TYPE.PHYSICAL_COUNTER ||
					buffInfo.buffType == BUFF_TYPE.PHYSICAL_CHASE || 
					buffInfo.buffType == BUFF_TYPE.MAGIC_CHASE || 
					buffInfo.buffType == BUFF_TYPE.EXTRA_ATTACK
					) {
					// クリティカル時の効果が付与されない
				}else{
					// Example: a critical VALUE buff of 30 becomes 36. A COUNT limit of 3 gains 1,
					// since the 0.6 gain is raised to the minimum of 1, and a limit of 10 gains
					// about 2.
					switch( buffInfo.skillupType ) {
						case BuffDebuffGlobalData.SKILLUP_TYPE.VALUE:
							if( buffInfo.value >= 0 ) {
								// 20パーセント増加
								buffInfo.value *= 1.2f;
							}
							break;

						case BuffDebuffGlobalData.SKILLUP_TYPE.TIME:
							float addRemoveTime = 0.0f;
							
							if( buffInfo.removeTime > 0.0f && buffInfo.timeType == BuffDebuffGlobalData.TIME_TYPE.COUNT ) {
								addRemoveTime = ( buffInfo.removeTime *  0.20000005f );
								if( addRemoveTime < 1.0f ) {
									addRemoveTime = 1.0f;
								}
								buffInfo.removeTime += addRemoveTime;
							}

							if( buffInfo.removeTime2 > 0.0f && buffInfo.timeType2 == BuffDebuffGlobalData.TIME_TYPE.COUNT ) {
								addRemoveTime = ( buffInfo.removeTime2 *  0.20000005f );
								if( addRemoveTime < 1.0f ) {
									addRemoveTime = 1.0f;
								}
								buffInfo.removeTime2 += addRemoveTime;
							}
							break;
					}
				}
			}


			// シールド値を最大HPから算出
			if( buffInfo.buffType == BUFF_TYPE.PHYSICAL_SHIELD ||
				buffInfo.buffType == BUFF_TYPE.MAGIC_SHIELD ) {
				// Shield value is read as a percent of max HP. Example: 20 on 1200 max HP gives a
				// 240-point shield, which is also kept as shieldMaxHp for the effect stages. A
				// result of 0 adds nothing.
				buffInfo.value = Mathf.FloorToInt( charaParam.MaxHp * ( buffInfo.value / 100.0f ) );
				if( buffInfo.value <= 0 ) {
					// シールド値が0の場合
					// 付与を行なわない
					return;
				}

				buffInfo.shieldMaxHp = buffInfo.value;
				
			}

			// 行動中のスキル使用者自身への付与なら経過ターンを調整
			if ( BattleManager.IsActioningSkillUserChara ( this ) ) {

			// A status given to the character whose skill is running starts its TURN counters at
			// -1, so the EndAction that closes this same action brings them to 0 instead of using
			// up a turn.
			if( buffInfo.timeType == BuffDebuffGlobalData.TIME_TYPE.TURN ) {
				buffInfo.countTime = -1.0f;
				buffInfo.valueTime = -1.0f;
			}
			if( buffInfo.timeType2 == BuffDebuffGlobalData.TIME_TYPE.TURN ) {
				buffInfo.countTime2 = -1.0f;
			}
			}


			bool addBuff = charaParam.AddBuff( buffInfo );
			if ( !addBuff ) {
				// エフェクト表示、追加SE等はキャンセル
				return;
			}

			// 上書き対象のバフを削除
			OverWriteBuff( buffInfo.buffType );


			// デバフ解除のバフ効果
			if( buffInfo.buffType == BUFF_TYPE.DEBUFF_CLEAR ) {
				// DEBUFF_CLEAR removes every debuff that is not marked isNoDispel.
				List<DebuffInfo> removeDebuffList = charaParam.charaStatus.debuffList.IsNullOrEmpty() ? null : charaParam.charaStatus.debuffList.FindAll( delegate ( DebuffInfo x ) { return !x.isNoDispel; } );
				if( !removeDebuffList.IsNullOrEmpty() ) {
					for( int i=0; i < removeDebuffList.Count; i++ ) {
						RemoveDebuff( removeDebuffList[i].debuffType );
					}
				}
			}

			// HUD文字表示
			if( !buffInfo.displayName.IsNullOrEmpty() ) {
				GuiManager.BattleWindow.ShowHudText( transformTarget, buffInfo.displayName,
														( buffInfo.isCritical ) ?
														UiBattleWindow.HUD_TXT_TYPE.BUFF_CRITICAL :
														UiBattleWindow.HUD_TXT_TYPE.BUFF );
			}

			// バフ、デバフ毎の特別処理を行う
			if( buffInfo.buffType == BUFF_TYPE.RAISE ) {
				// RebirthPlayer does nothing unless the player is dead.
				RebirthPlayer( false, 0.0f );
			}else if( buffInfo.buffType == BUFF_TYPE.BREAKAWAY ) {
				// 強制行動のためActive状態を解除
				stateFlag &= ~CHARA_STATE_FLAG.ACTIVE;

				if( IsPlayer ) {
					GuiManager.BattleWindow.SetActiveCommand( battleCharaIndex, false );
					
					// 行動を削除(プレイヤー自身以外)
					if( skillUser != this ) {
						BattleManager.RemoveActionInfo( this );
					}
				}

			}else if( buffInfo.buffType == BUFF_TYPE.ELVEZO_ADD ) {
				// 刹那ゲージ加算
				if( IsPlayer ) {
					// ELVEZO_ADD grants its value, after the adjustments above, to a player's
					// gauge at once.
					AddElvezoGauge( buffInfo.value );
				}
			}

			// 追加SE
			if( !buffInfo.seCueName.IsNullOrEmpty() ) {
				if( fieldCharacter != null ) {
					fieldCharacter.PlaySE( buffInfo.seCueName, null );
				}
			}

			// エフェクトを表示
			if( buffInfo.effect1 != null ) {
				SetBuffDebuffEffect( buffInfo.effect1 );
			}
			if( buffInfo.effect2 != null ) {
				SetBuffDebuffEffect( buffInfo.effect2 );
			}

			// 点滅対象更新
			SetBuffDebuffColorFlash();

			// 停止対象のバフかどうか
			if( IsStopMotion() ) {
				SetAnimaterEnable( false );
			}
		}

		/// <summary>
		/// バフ削除
		/// </summary>
		public void RemoveBuff( BUFF_TYPE buffType ) {
			// The effects are removed before the buff data, because their keys are read from the
			// stored BuffInfo.
			BuffInfo buffInfo = charaParam.GetBuffInfo( buffType );
			if( buffInfo != null ) {
				if( buffInfo.effect1 != null ) {
					RemoveBuffDebuffEffect( buffInfo.effect1 );
				}
				if( buffInfo.effect2 != null ) {
					RemoveBuffDebuffEffect( buffInfo.effect2 );
				}
			}

			charaParam.RemoveBuff( buffType );

			if( lockIdleMotionBuff == buffType ) {
				lockIdleMotionBuff = BUFF_TYPE.NONE;


				// 行動中にリセットすると、遅延するのを防ぐ
				if( IsLive && !IsAction ) {
					// The idle motion is reset only when the character is alive and not acting, so
					// an ongoing action is not delayed.
					ResetIdleMotion( false, false );
					PlayIdleMotion();
				}
			}

			// 点滅対象更新
			SetBuffDebuffColorFlash();

			// The animator is re-enabled only when no stop-motion status remains.
			if( !IsStopMotion() && !animator.enabled ) {
				SetAnimaterEnable( true );
			}
		}

		/// <summary>
		/// 指定バフがかかっているかどうか
		/// </summary>
		public bool IsBuff( BUFF_TYPE buffType ) {
			return charaParam.IsBuff( buffType );
		}

		/// <summary>
		/// 指定バフがかかっているかどうか(いずれかのバフ)
		/// </summary>
		public bool IsBuffAny( params BUFF_TYPE[] buffTypes ) {
			return charaParam.IsBuffAny( buffTypes );
		}

		/// <summary>
		/// デバフ追加
		/// </summary>
		public void AddDebuff( DebuffInfo debuffInfo, int skillId, ELEMENT element, BattleCharacter skillUser, bool isCritical = false ) {
			// Invincible enemies refuse debuffs entirely. For VALUE debuffs a critical multiplies
			// the value by 1.2 after skill-up; for TIME debuffs it multiplies each extended limit
			// by 1.2 whatever its time type. Example: a limit of 5 after skill-up becomes 6 on a
			// critical.
			if( debuffInfo == null || BattleCommon.IsSpecialBattleEnemy( SPECIAL_BATTLE_RULE.INVINCIBILITY, this ) ) {
				return;
			}

			// 属性デバフを変更 -- 称号：コアセレクター
			BattleCommon.ChangeSelectElementDebuffType( ref debuffInfo );

			
			debuffInfo.isCritical = isCritical;

			switch( debuffInfo.skillupType ) {
				case BuffDebuffGlobalData.SKILLUP_TYPE.VALUE:
					if( debuffInfo.value >= 0 ) {
						debuffInfo.value += Mathf.Round( ( CalcParameter.CalcSkillUpRate( skillUser, isCritical ) - 1.0f ) * 100 );
						if ( isCritical ) {
							debuffInfo.value *= 1.2f;
						}
					}
					break;

				case BuffDebuffGlobalData.SKILLUP_TYPE.TIME:
					if( debuffInfo.removeTime > 0.0f ) {
						debuffInfo.removeTime += CalcParameter.CalcSublimationSkillUp( debuffInfo.skillupValue, ( CalcParameter.CalcSkillUpRate( skillUser, isCritical ) - 1.0f ) * 100 );
						if ( isCritical ) {
							switch ( debuffInfo.timeType ) {
								case BuffDebuffGlobalData.TIME_TYPE.TURN:
									debuffInfo.removeTime *= 1.2f;
									break;
								
								case BuffDebuffGlobalData.TIME_TYPE.SECOND:
									debuffInfo.removeTime *= 1.2f;
									break;
								
								case BuffDebuffGlobalData.TIME_TYPE.COUNT:
									debuffInfo.removeTime *= 1.2f;
									break;
							}
						}
					}
					if( debuffInfo.removeTime2 >= 0.0f ) {
						debuffInfo.removeTime2 += CalcParameter.CalcSublimationSkillUp( debuffInfo.skillupValue, ( CalcParameter.CalcSkillUpRate( skillUser, isCritical ) - 1.0f ) * 100 );
						if ( isCritical ) {
							switch ( debuffInfo.timeType2 ) {
								case BuffDebuffGlobalData.TIME_TYPE.TURN:
									debuffInfo.removeTime2 *= 1.2f;
									break;
								
								case BuffDebuffGlobalData.TIME_TYPE.SECOND:
									debuffInfo.removeTime2 *= 1.2f;
									break;
								
								case BuffDebuffGlobalData.TIME_TYPE.COUNT:
									debuffInfo.removeTime2 *= 1.2f;
									break;
							}
						}
					}
					break;
			}


			// デバフが無効期間中の場合は判定を行わない
			int index = debuffInvalidTimeList.FindIndex( delegate ( DebuffInvalidTime x ) { return x.debuffType == debuffInfo.debuffType; } );
			// Immunity is checked after the adjustments. A blocked debuff shows the immunity's
			// display name as MISS text when it has one.
			if ( index >= 0 ) {
				if ( !debuffInvalidTimeList [index].displayName.IsNullOrEmpty () ) {
					GuiManager.BattleWindow.ShowHudText ( transformTarget, debuffInvalidTimeList [index].displayName, UiBattleWindow.HUD_TXT_TYPE.MISS );
				}
				
				return;
			}


			// 行動中のスキル使用者自身への付与なら経過ターンを調整
			if ( BattleManager.IsActioningSkillUserChara ( this ) ) {
			// Same rule as AddBuff: a debuff on the character whose skill is running starts its
			// TURN counters at -1.
			if( debuffInfo.timeType == BuffDebuffGlobalData.TIME_TYPE.TURN ) {
				debuffInfo.countTime = -1.0f;
				debuffInfo.valueTime = -1.0f;
			}
			if( debuffInfo.timeType2 == BuffDebuffGlobalData.TIME_TYPE.TURN ) {
				debuffInfo.countTime2 = -1.0f;
			}
			}


			// デバフをかける
			bool addDebuff = charaParam.AddDebuff( debuffInfo );
			if ( !addDebuff ) {
				// 効果がかかっていないのでエフェクトを表示、各種SE等はキャンセル
				return;
			}

			OverWriteDebuff( debuffInfo.debuffType );

			
			// バフ解除のデバフ
			if( debuffInfo.debuffType == DEBUFF_TYPE.BUFF_CLEAR ) {
				// BUFF_CLEAR removes every buff that is not marked isNoDispel.
				List<BuffInfo> removeBuffList = charaParam.charaStatus.buffList.IsNullOrEmpty() ? null : charaParam.charaStatus.buffList.FindAll( delegate ( BuffInfo x ) { return !x.isNoDispel; } );
				if( !removeBuffList.IsNullOrEmpty() ) {
					for( int i=0; i < removeBuffList.Count; i++ ) {
						RemoveBuff( removeBuffList[i].buffType );
					}
				}
			}

			// HUD文字表示
			if( !debuffInfo.displayName.IsNullOrEmpty() ) {
				GuiManager.BattleWindow.ShowHudText( transformTarget, debuffInfo.displayName,
														( debuffInfo.isCritical ) ?
														UiBattleWindow.HUD_TXT_TYPE.DEBUFF_CRITICAL :
														UiBattleWindow.HUD_TXT_TYPE.DEBUFF );
			}

			// バフ、デバフ毎の特別処理を行う
			if( debuffInfo.debuffType == DEBUFF_TYPE.STONE ||
				debuffInfo.debuffType == DEBUFF_TYPE.FREEZE ||
				debuffInfo.debuffType == DEBUFF_TYPE.STOP ||
				debuffInfo.debuffType == DEBUFF_TYPE.STAN ) {
				// 行動不能状態ならActive状態を解除
				stateFlag &= ~CHARA_STATE_FLAG.ACTIVE;

				// プレイヤー側の場合はコマンド表示を消す
				if( IsPlayer ) {
					GuiManager.BattleWindow.SetActiveCommand( battleCharaIndex, false );
				}

			}else if( debuffInfo.debuffType == DEBUFF_TYPE.DEATH || debuffInfo.debuffType == DEBUFF_TYPE.HIDE_DEATH ) {
				// [死の宣告]、[隠し死の宣告]ならHPを0にして死亡処理を行う
				charaParam.UseHp( int.MaxValue );
				analyzeParam.lastHitSkillId = skillId;
				analyzeParam.lastHitElement = element;
				
				analyzeParam.lastHitCharIdList.Clear();
				SkillData skillData;
				ParameterManager.GetSkillData ( analyzeParam.lastHitSkillId, out skillData );
				// スキルが複合Gnosisの場合は全員分のGnosisキャラIdを格納する
				if ( skillData.IsCoop ) {
					if ( skillData.usedCharaId1 != 0 ) {
						analyzeParam.lastHitCharIdList.Add ( skillData.usedCharaId1 );
					}
					if ( skillData.usedCharaId2 != 0 ) {
						analyzeParam.lastHitCharIdList.Add ( skillData.usedCharaId2 );
					}
					if ( skillData.usedCharaId3 != 0 ) {
						analyzeParam.lastHitCharIdList.Add ( skillData.usedCharaId3 );
					}
					
				} else {
					analyzeParam.lastHitCharIdList.Add( skillUser.charaParam.CharaId );
					
				}
			}
			
			// 追加SE
			if( !debuffInfo.seCueName.IsNullOrEmpty() ) {
				if( fieldCharacter != null ) {
					fieldCharacter.PlaySE( debuffInfo.seCueName, null );
				}
			}

			// エフェクトを表示
			if( debuffInfo.effect1 != null ) {
				SetBuffDebuffEffect( debuffInfo.effect1 );
			}
			if( debuffInfo.effect2 != null ) {
				SetBuffDebuffEffect( debuffInfo.effect2 );
			}

			// 点滅対象更新
			SetBuffDebuffColorFlash();

			// 停止対象のデバフかどうか
			if( IsStopMotion() ) {
				SetAnimaterEnable( false );
			}
		}

		/// <summary>
		/// デバフ削除
		/// </summary>
		public void RemoveDebuff( DEBUFF_TYPE debuffType ) {
			// 危機状態の解除時はHPを1残してダメージ
			if ( debuffType == DEBUFF_TYPE.CRISIS ) {
				int usedHp = UseHp( charaParam.MaxHp, true );
				GuiManager.BattleWindow.ShowHudText( transformTarget, usedHp.ToString(), UiBattleWindow.HUD_TXT_TYPE.DAMAGE_HP );
				if( IsPlayer ) {
					GuiManager.BattleWindow.UpdateHp( battleCharaIndex, charaParam.Hp, charaParam.MaxHp );
				}
			}
			
			// The effects are removed before the debuff data, which holds their keys.
			DebuffInfo debuffInfo = charaParam.GetDebuffInfo( debuffType );
			if( debuffInfo != null ) {
				if( debuffInfo.effect1 != null ) {
					RemoveBuffDebuffEffect( debuffInfo.effect1 );
				}
				if( debuffInfo.effect2 != null ) {
					RemoveBuffDebuffEffect( debuffInfo.effect2 );
				}
			}

			charaParam.RemoveDebuff( debuffType );

			// 待機モーションロック中にデバフが解けた場合は
			if( lockIdleMotionDebuff == debuffType ) {
				lockIdleMotionDebuff = DEBUFF_TYPE.NONE;

				// 行動中にリセットすると、遅延するのを防ぐ
				if( IsLive && !IsAction ) {
					// The idle motion is reset only when the character is alive and not acting, as
					// in RemoveBuff.
					ResetIdleMotion( false, false );
					PlayIdleMotion();
				}
			}

			// 点滅対象更新
			SetBuffDebuffColorFlash();

			if( !IsStopMotion() && !animator.enabled ) {
				SetAnimaterEnable( true );
			}

			// 対象のデバフが無効化されているかどうかチェック
			DebuffInvalidTime invalidTimeData = BattleCommon.GetDebuffInvalidTime( charaParam, debuffType );
			// A debuff that grants immunity after its removal is added to the list once. An entry
			// already present keeps its remaining turns.
			if( invalidTimeData != null ) {
				if( debuffInvalidTimeList.FindIndex( delegate ( DebuffInvalidTime x ) { return x.debuffType == debuffType; } ) < 0 ) {
					debuffInvalidTimeList.Add( invalidTimeData );
				}
			}
		}
		
		/// <summary>
		///  上書き対象のバフを削除
		/// </summary>
		public void OverWriteBuff( BUFF_TYPE buffType ) {
			// A type number maps to a 32-wide word index and a bit. Example: type 37 gives index 1
			// and bit 1 << 4 = 16, so buffs whose overWriteType2 has bit 16 set are removed. A
			// type that is a nonzero multiple of 32 leaves condBit at 0 and instead removes buffs
			// whose any word is a nonzero multiple of 32.
			int condIndex = (int) buffType / 32;
			int condBit = (int) buffType % 32;
			
			if ( condBit != 0 ) {
				condBit = 1 << ( condBit - 1 );
			}
			
			List<BuffInfo> buffList = charaParam.GetBuffList();
			if ( !buffList.IsNullOrEmpty() ) {
				List<BuffInfo> removeBuffList = null;
				if ( condIndex != 0 && condBit == 0 ) {
					removeBuffList = buffList.FindAll(delegate (BuffInfo buff) {
										return ( buff.overWriteType != 0 && buff.overWriteType % 32 == 0 ) ||
												( buff.overWriteType2 != 0 && buff.overWriteType2 % 32 == 0 ) ||
												( buff.overWriteType3 != 0 && buff.overWriteType3 % 32 == 0 ) ||
												( buff.overWriteType4 != 0 && buff.overWriteType4 % 32 == 0 ) ||
												( buff.overWriteType5 != 0 && buff.overWriteType5 % 32 == 0 );
									  });
				} else {
					removeBuffList = buffList.FindAll(delegate (BuffInfo buff) {
										return ( ( condIndex == 0 ) && ( buff.overWriteType & condBit ) >= 1 ) ||
												( ( condIndex == 1 ) && ( buff.overWriteType2 & condBit ) >= 1 ) ||
												( ( condIndex == 2 ) && ( buff.overWriteType3 & condBit ) >= 1 ) ||
												( ( condIndex == 3 ) && ( buff.overWriteType4 & condBit ) >= 1 ) ||
												( ( condIndex == 4 ) && ( buff.overWriteType5 & condBit ) >= 1 );
								  });
				}
				
				//対象のバフ除去
				if ( !removeBuffList.IsNullOrEmpty() ) {
					for ( int i=0; i < removeBuffList.Count; i++ ) {
						RemoveBuff ( removeBuffList [ i ].buffType );
					}
				}
			}
		}
		
		/// <summary>
		///  上書き対象のデバフを削除
		/// </summary>
		public void OverWriteDebuff( DEBUFF_TYPE debuffType ) {
			// Same mapping as OverWriteBuff, but only word 0, for types below 32, is compared.
			int condIndex = (int) debuffType / 32;
			int condBit = (int) debuffType % 32;
			
			if ( condBit != 0 ) {
				condBit = 1 << ( condBit - 1 );
			}
			
			List<DebuffInfo> debuffList = charaParam.GetDebuffList();
			if ( !debuffList.IsNullOrEmpty() ) {
				List<DebuffInfo> removeDebuffList = debuffList.FindAll(delegate (DebuffInfo debuff) {
									return ( condIndex == 0 ) && ( debuff.overWriteType & condBit ) >= 1;
								  });
				//対象のデバフ除去
				if ( !removeDebuffList.IsNullOrEmpty() ) {
					for ( int i=0; i < removeDebuffList.Count; i++ ) {
						RemoveDebuff ( removeDebuffList [ i ].debuffType );
					}
				}
			}
		}

		/// <summary>
		/// 指定デバフがかかっているかどうか
		/// </summary>
		public bool IsDebuff( DEBUFF_TYPE debuffType ) {
			return charaParam.IsDebuff( debuffType );
		}

		/// <summary>
		/// 指定デバフがかかっているかどうか(いずれかのデバフ)
		/// </summary>
		public bool IsDebuffAny( params DEBUFF_TYPE[] debuffTypes ) {
			return charaParam.IsDebuffAny( debuffTypes );
		}

		/// <summary>
		/// 徘徊を無効にするバフ・デバフがかかっているかどうか
		/// </summary>
		/// <returns></returns>
		public bool IsDisableWandering() {
			if( !charaParam.charaStatus.buffList.IsNullOrEmpty() ) {
				if( charaParam.charaStatus.buffList.FindIndex( delegate ( BuffInfo x ) { return x.disableWandering; } ) >= 0 ) {
					return true;
				}
			}

			if( !charaParam.charaStatus.debuffList.IsNullOrEmpty() ) {
				if( charaParam.charaStatus.debuffList.FindIndex( delegate ( DebuffInfo x ) { return x.disableWandering; } ) >= 0 ) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// バフデバフエフェクトを再生
		/// </summary>
		private void SetBuffDebuffEffect( BuffDebuffEffect buffDebuffEffect ) {
			// An effect that is already playing is not started again. CHARA effects spawn at the
			// named child plus the offset, falling back to the root, and follow it through a
			// TransformTracer when asked to. UI effects are made only for players.
			if( buffDebuffEfUnitDic.ContainsKey( buffDebuffEffect ) ) {
				return;
			}

			EffectUnit efUnit = null;

			switch( buffDebuffEffect.effectType ) {
				// キャラクター上に再生
				case BuffDebuffGlobalData.EFFECT_TYPE.CHARA:
					Transform parent = transform.FindInChildren( buffDebuffEffect.parentName );
					if( parent == null ) {
						parent = transform;
					}

					efUnit = EffectManager.PlayEffect(
																buffDebuffEffect.effectId,
																buffDebuffEffect.offsetPos + parent.position,
																( buffDebuffEffect.traceAngle ? parent.eulerAngles : Vector3.zero ),
																buffDebuffEffectScale );

					// 座標、角度トレースを行う場合はトレーサーを追加
					if( buffDebuffEffect.tracePos || buffDebuffEffect.traceAngle ) {
						TransformTracer tr = efUnit.gameObject.AddComponent<TransformTracer>();
						tr.StartTrace( parent, buffDebuffEffect.offsetPos, Vector3.zero, Vector3.zero, buffDebuffEffect.tracePos, buffDebuffEffect.traceAngle, false, true );
					}

					break;

				// UIコマンドに再生
				case BuffDebuffGlobalData.EFFECT_TYPE.UI_COMMAND:
				// UIステータスに再生
				case BuffDebuffGlobalData.EFFECT_TYPE.UI_STATUS:
					if( IsEnemy ) {
						return;
					}

					efUnit = GuiManager.BattleWindow.SetBuffDebuffEffectOnUi( this, buffDebuffEffect );
					break;
			}

			// 再生できたら管理リストへ追加
			if( efUnit != null ) {
				if( !buffDebuffEfUnitDic.ContainsKey( buffDebuffEffect ) ) {
					buffDebuffEfUnitDic.Add( buffDebuffEffect, efUnit );
				}
			}
		}

		/// <summary>
		/// バフデバフエフェクトを再生（バトル開始時）
		/// </summary>
		private void SetBuffDebuffEffectOnStart() {
			// Restores the visuals of statuses carried into the battle. It is called from
			// StartBattle for living characters only.
			if( !charaParam.charaStatus.buffList.IsNullOrEmpty() ) {
				for( int i=0; i < charaParam.charaStatus.buffList.Count; i++ ) {
					BuffInfo buffInfo = charaParam.charaStatus.buffList[i];
					if( buffInfo.effect1 != null ) {
						SetBuffDebuffEffect( buffInfo.effect1 );
					}
					if( buffInfo.effect2 != null ) {
						SetBuffDebuffEffect( buffInfo.effect2 );
					}
				}
			}

			if( !charaParam.charaStatus.debuffList.IsNullOrEmpty() ) {
				for( int i=0; i < charaParam.charaStatus.debuffList.Count; i++ ) {
					DebuffInfo debuffInfo = charaParam.charaStatus.debuffList[i];
					if( debuffInfo.effect1 != null ) {
						SetBuffDebuffEffect( debuffInfo.effect1 );
					}
					if( debuffInfo.effect2 != null ) {
						SetBuffDebuffEffect( debuffInfo.effect2 );
					}
				}
			}

			SetBuffDebuffColorFlash();
		}

		/// <summary>
		/// バフデバフエフェクトを削除
		/// </summary>
		private void RemoveBuffDebuffEffect( BuffDebuffEffect buffDebuffEffect ) {
			// Missing keys are ignored. A null unit is skipped but its key is still removed.
			if( !buffDebuffEfUnitDic.ContainsKey( buffDebuffEffect ) ) {
				return;
			}

			if( buffDebuffEfUnitDic[buffDebuffEffect] != null ) {
				EffectManager.DestroyEffect( buffDebuffEfUnitDic[buffDebuffEffect] );
			}

			buffDebuffEfUnitDic.Remove( buffDebuffEffect );
		}

		/// <summary>
		/// バフデバフエフェクトを削除
		/// </summary>
		private void RemoveAllBuffDebuffEffect() {
			// Destroys every tracked unit, then empties the dictionary in one step after the loop.
			foreach( KeyValuePair<BuffDebuffEffect, EffectUnit> kv in buffDebuffEfUnitDic ) {
				if( buffDebuffEfUnitDic != null ) {
					EffectManager.DestroyEffect( kv.Value );
				}
			}
			buffDebuffEfUnitDic.Clear();
		}

		/// <summary>
		/// バフデバフエフェクト(UIコマンドに設定されたもの)リストを取得
		/// </summary>
		public List<EffectUnit> GetBuffDebuffEffectOnUiCommandList() {
			// Returns null, not an empty list, when no UI command effects are playing.
			List<EffectUnit> effectList = null;
			foreach( KeyValuePair<BuffDebuffEffect, EffectUnit> kv in buffDebuffEfUnitDic ) {
				if( kv.Key.effectType == BuffDebuffGlobalData.EFFECT_TYPE.UI_COMMAND ) {
					effectList = effectList.SafeAdd( kv.Value );
				}
			}

			return effectList;
		}

		/// <summary>
		/// シールドのエフェクトを表示
		/// </summary>
		private void ShowShieldEffect( BUFF_TYPE shieldType ) {
			// Picks one of three stages by the share of shieldMaxHp that remains: 65 percent and
			// above, 25 percent and above, or below 25. Example: a 240-point shield with 100 left
			// is about 42 percent, the middle stage.
			if( shieldType != BUFF_TYPE.PHYSICAL_SHIELD && shieldType != BUFF_TYPE.MAGIC_SHIELD ) {
				return;
			}

			if( IsBuff( shieldType ) ) {
				BuffInfo buffInfo = charaParam.GetBuffInfo( shieldType );
				if( buffInfo.shieldMaxHp > 0.0f ) {
					string effectName = null;
					float valueRatio = buffInfo.value / buffInfo.shieldMaxHp * 100;

					if( valueRatio >= 65.0f ) {
						if( buffInfo.buffType == BUFF_TYPE.PHYSICAL_SHIELD ) {
							effectName = "eff_cp_0001_01_32";
						}else if( buffInfo.buffType == BUFF_TYPE.MAGIC_SHIELD ) {
							effectName = "eff_coop_0047_01_02";
						}
					}else if( valueRatio >= 25.0f ) {
						if( buffInfo.buffType == BUFF_TYPE.PHYSICAL_SHIELD ) {
							effectName = "eff_cp_0001_01_33";
						}else if( buffInfo.buffType == BUFF_TYPE.MAGIC_SHIELD ) {
							effectName = "eff_coop_0047_01_03";
						}
					}else{
						if( buffInfo.buffType == BUFF_TYPE.PHYSICAL_SHIELD ) {
							effectName = "eff_cp_0001_01_34";
						}else if( buffInfo.buffType == BUFF_TYPE.MAGIC_SHIELD ) {
							effectName = "eff_coop_0047_01_04";
						}
					}

					if( effectName.IsNullOrEmpty() ) {
						return;
					}

					Transform parent = transform.FindInChildren( "PG_TARGET_01" );
					if( parent == null ) {
						parent = transform;
					}

					EffectUnit efUnit = EffectManager.PlayEffect( effectName,
																	parent.position,
																	parent.eulerAngles,
																	buffDebuffEffectScale );

					TransformTracer tr = efUnit.gameObject.AddComponent<TransformTracer>();
					tr.StartTrace( parent, Vector3.zero, Vector3.zero, Vector3.zero, true, true, false, true );

					// Looping effects are left in place; other effects are destroyed once they
					// stop playing.
					GameManager.StartIE( AutoDestroyEffectCoroutine( efUnit ) );
				}
			}
		}

		/// <summary>
		/// エフェクト削除を管理
		/// </summary>
		private IEnumerator AutoDestroyEffectCoroutine( EffectUnit efUnit ) {
			if( efUnit.IsLoop ) {
				yield break;
			}

			while( efUnit.IsPlaying ) {
				yield return 0;
			}

			EffectManager.DestroyEffect( efUnit );
			yield break;
		}

		/// <summary>
		/// 行動成立デバフのリストを取得
		/// </summary>
		public List<CalcDebuffData> GetDebuffAdventList() {
			// Lists only nonzero chances, each tagged with a fixed type code, in a fixed order. It
			// returns an empty list, never null.
			List<CalcDebuffData> calcDebuffDataList = new List<CalcDebuffData>();

			CalcDebuffData calcDebuffData;

			// [スリップ]の付与率
			if( charaParam.SlipAdvent != 0.0f ) {
				calcDebuffData = new CalcDebuffData();

				calcDebuffData.type = 1;
				calcDebuffData.advent = charaParam.SlipAdvent;

				calcDebuffDataList.Add( calcDebuffData );
			}

			// [麻痺]の付与率
			if( charaParam.PalsyAdvent != 0.0f ) {
				calcDebuffData = new CalcDebuffData();

				calcDebuffData.type = 2;
				calcDebuffData.advent = charaParam.PalsyAdvent;

				calcDebuffDataList.Add( calcDebuffData );
			}

			// [混乱]の付与率
			if( charaParam.ConfuAdvent != 0.0f ) {
				calcDebuffData = new CalcDebuffData();

				calcDebuffData.type = 3;
				calcDebuffData.advent = charaParam.ConfuAdvent;

				calcDebuffDataList.Add( calcDebuffData );
			}

			// [石化]の付与率
			if( charaParam.StoneAdvent != 0.0f ) {
				calcDebuffData = new CalcDebuffData();

				calcDebuffData.type = 4;
				calcDebuffData.advent = charaParam.StoneAdvent;

				calcDebuffDataList.Add( calcDebuffData );
			}

			// [凍結]の付与率
			if( charaParam.FreezeAdvent != 0.0f ) {
				calcDebuffData = new CalcDebuffData();

				calcDebuffData.type = 5;
				calcDebuffData.advent = charaParam.FreezeAdvent;

				calcDebuffDataList.Add( calcDebuffData );
			}

			// [氷結]の付与率
			if( charaParam.StopAdvent != 0.0f ) {
				calcDebuffData = new CalcDebuffData();

				calcDebuffData.type = 6;
				calcDebuffData.advent = charaParam.StopAdvent;

				calcDebuffDataList.Add( calcDebuffData );
			}

			// [スタン]の付与率
			if( charaParam.StunAdvent != 0.0f ) {
				calcDebuffData = new CalcDebuffData();

				calcDebuffData.type = 8;
				calcDebuffData.advent = charaParam.StunAdvent;

				calcDebuffDataList.Add( calcDebuffData );
			}

			// [死の宣告]の付与率
			if( charaParam.DeathAdvent != 0.0f ) {
				calcDebuffData = new CalcDebuffData();

				calcDebuffData.type = 9;
				calcDebuffData.advent = charaParam.DeathAdvent;

				calcDebuffDataList.Add( calcDebuffData );
			}

			return calcDebuffDataList;
		}

		/// <summary>
		/// デバフ無効時間更新処理
		/// </summary>
		private void UpdateDebuffInvalidTime() {
			// Decrements each entry once and drops those at zero or below. An entry added by the
			// status update earlier in the same EndAction is decremented right away.
			if( debuffInvalidTimeList.IsNullOrEmpty() ) {
				return;
			}

			for( int i=0; i < debuffInvalidTimeList.Count; i++ ) {
				debuffInvalidTimeList[i].ignoreTurn --;
			}

			debuffInvalidTimeList.RemoveAll( delegate ( DebuffInvalidTime x ) { return x.ignoreTurn <= 0; } );
		}

		#region パッシブスキル
		/// <summary>
		/// パッシブスキルを有しているかどうか
		/// </summary>
		public bool IsPassiveSkill( BUFF_TYPE pSkillType ) {
			return charaParam.IsPassiveSkill( pSkillType );
		}

		/// <summary>
		/// パッシブスキルを有しているかどうか(いずれか)
		/// </summary>
		public bool IsPassiveSkillAny( params BUFF_TYPE[] pSkillTypes ) {
			return charaParam.IsPassiveSkillAny( pSkillTypes );
		}

		/// <summary>
		/// パッシブスキルのデータを取得
		/// </summary>
		public PassiveSkillData GetPassiveSkillData( BUFF_TYPE pSkillType ) {
			return charaParam.GetPassiveSkillData( pSkillType );
		}
		#endregion

		/// <summary>
		/// ドレインダメージを設定
		/// </summary>
		public void SetDrainDamageHp( int skillId, Damage drainDamage ) {
			// Example: two 30-point drains from the same skill leave one entry of 60 until
			// GetDrainDamageHp takes it.
			if( drainDamageHpDic.ContainsKey( skillId ) ) {
				drainDamage.valueHp += drainDamageHpDic[skillId].valueHp;
			}
			drainDamageHpDic[skillId] = drainDamage;
		}

		/// <summary>
		/// ドレインダメージを取得
		/// </summary>
		public bool GetDrainDamageHp( int skillId, ref Damage damage ) {
			// Returns false and leaves damage unchanged when nothing is stored. A stored entry is
			// handed out once and then removed.
			if( !drainDamageHpDic.ContainsKey( skillId ) ) {
				return false;
			}

			damage = drainDamageHpDic[skillId];

			drainDamageHpDic.Remove( skillId );
			return true;
		}

		/// <summary>
		/// ドレインダメージを設定
		/// </summary>
		public void SetDrainDamageMp( int skillId, Damage drainDamage ) {
			// Same accumulation as the HP version, summed on valueMp.
			if( drainDamageMpDic.ContainsKey( skillId ) ) {
				drainDamage.valueMp += drainDamageMpDic[skillId].valueMp;
			}
			drainDamageMpDic[skillId] = drainDamage;
		}

		/// <summary>
		/// ドレインダメージを取得
		/// </summary>
		public bool GetDrainDamageMp( int skillId, ref Damage damage ) {
			if( !drainDamageMpDic.ContainsKey( skillId ) ) {
				return false;
			}

			damage = drainDamageMpDic[skillId];

			drainDamageMpDic.Remove( skillId );
			return true;
		}

		/// <summary>
		/// フェーズシフトによる強制位置戻し
		/// </summary>
		public void AddPhaseShiftReturnDamage( int val ) {
			phaseShiftReturnDamage += val;
		}

		/// <summary>
		/// フェーズシフトによる強制位置戻しを取得後にクリア
		/// </summary>
		public int GetAndResetPhaseShiftReturnDamage() {
			int val = phaseShiftReturnDamage;
			phaseShiftReturnDamage = 0;
			return val;
		}

		/// <summary>
		/// シーケンス分割情報のセット
		/// </summary>
		public void SetDivideSequence( DivideSequenceData divSeqData ) {
			// Any non-null value sends NonActiveUpdate into the divided-sequence branch.
			this.divSeqData = divSeqData;
		}
		
		/// <summary>
		/// シーケンス分割によって停止していたキャラクターの復帰
		/// </summary>
		private void ResumeDivideSequence() {
			// Sets ACTION and the skill's bonus as a new player action would, queues the stored
			// ActionInfo, and clears divSeqData so NonActiveUpdate goes back to the normal ATB.
			if( divSeqData == null ) {
				return;
			}

			stateFlag |= CHARA_STATE_FLAG.ACTION;

			SetSublimationBonus( divSeqData.actInfo.useSkill.id );
			
			// 行動開始
			ActionInfo actionInfo = divSeqData.actInfo;
			BattleManager.AddActionInfo( ref actionInfo );

			divSeqData = null;
		}

		/// <summary>
		/// 覚醒ボーナスをセット
		/// </summary>
		private void SetSublimationBonus( int skillId ) {
			// The bonus is cleared and then recalculated from the unique item tied to the skill.
			_sublimationBonus.Initialize();
			short uniqueItemId = charaParam.GetMateriaUniqueItemIdFromSkillId( skillId );
			CalcParameter.CalcSublimation( uniqueItemId, ref _sublimationBonus );
		}

		/// <summary>
		/// キャラの声を再生
		/// </summary>
		public void PlayVoice( SoundManager.VoiceType voiceType, bool bCheckEnemy = true ) {
			// Reads the cached field without the lazy lookup, so voices play only after
			// fieldCharacter has been read once, which Initialize does. By default enemies are
			// silent.
			if( _fieldCharacter == null || IsStopMotion() ) {
				return;
			}

			if( bCheckEnemy && IsEnemy ) {
				return;
			}

			bool ret = _fieldCharacter.PlayVoice( voiceType );
			if( !ret ) {
			}
		}

		/// <summary>
		/// キャラの声を再生
		/// </summary>
		public void PlayVoice( int cueId, bool bCheckEnemy = true ) {
			// Same rules as the voice-type overload, for a raw cue id.
			if( _fieldCharacter == null || IsStopMotion() ) {
				return;
			}

			if( bCheckEnemy && IsEnemy ) {
				return;
			}

			bool ret = _fieldCharacter.PlayVoice( cueId );
			if( !ret ) {
			}
		}

		/// <summary>
		/// 被ダメージボイス再生
		/// </summary>
		private void PlayHitDamageVoice( int skillId, float damageRatio ) {
			// Multi-hit skills voice the first hit, then each later hit only when a 1 to 100 roll
			// is 30 or less. A single hit is voiced once per turn, with the large voice when it
			// took at least 61 percent of max HP. playedFirstHitDamageVoice resets in EndTurn.
			if( !IsLive || IsAction || lockIdleMotionTurn > 0 || IsStopMotion() ) {
				return;
			}

			// 連続攻撃かどうか
			bool damageMultiHit = false;

			SkillData skillData;
			if( ParameterManager.GetSkillData( skillId, out skillData ) ) {
				damageMultiHit = skillData.damageMultiHit;
			}

			//ボイス判定
			//ダメージ量から判定させる
			if( damageMultiHit ) {
				// 2回目以降は30%の確率で再生
				if( analyzeParam.playedFirstHitDamageVoice && ( Common.RandomRange( 1, 100 )  > 30 ) ) {
					return;
				}

				PlayVoice( SoundManager.VoiceType.VOICE_DAMAGE );
				analyzeParam.playedFirstHitDamageVoice = true;
			}else{
				if( analyzeParam.playedFirstHitDamageVoice ) {
					return;
				}

				// 単発かまたは連撃の最後
				// HPが6割以上ダメージを受けた場合はダメージ0　それいがいはダメージ1で固定
				if( damageRatio >= 61.0f ) {
					PlayVoice( SoundManager.VoiceType.VOICE_LARGE_DAMAGE );
					
				}else{
					PlayVoice( SoundManager.VoiceType.VOICE_DAMAGE );
				}
				analyzeParam.playedFirstHitDamageVoice = true;
			}

			return;
		}

		/// <summary>
		/// 被ダメージボイス再生(連撃の最後)
		/// </summary>
		public void PlayLastHitDamageVoice( bool damageMultiHit ) {
			// 連撃の場合は被ダメージボイスを再生する
			if( !analyzeParam.playedFirstHitDamageVoice ||
				!IsLive || IsAction || lockIdleMotionTurn > 0 || IsStopMotion() ) {
				// Uses the whole turn's damage. Example: three hits of 250 on 1200 max HP total
				// 62.5 percent, which gives the large voice.
				return;
			}

			// 連続攻撃かどうか
			if( damageMultiHit ) {
				float damageRatio = ( charaParam.MaxHp <= 0 ) ? 0.0f : ( (float)analyzeParam.turnDamage / (float)charaParam.MaxHp ) * 100;
				
				//ボイス判定
				//ダメージ量から判定させる
				if( damageRatio >= 61.0f ) {
					PlayVoice( SoundManager.VoiceType.VOICE_LARGE_DAMAGE );
				}else{
					PlayVoice( SoundManager.VoiceType.VOICE_DAMAGE );
				}
			}
		}

		public void EyeFlash() {
			// Spawned at a fixed offset under this transform.
			EffectManager.PlayEffectNoLoad( "eff_com_0009_01_01", EYE_FLASH_EFFECT_POS, transform, true );
		}



		// #########################
		// ##### カラー制御
		// #########################
		/// <summary>
		/// 色変化コルーチン
		/// </summary>
		private IEnumerator SetColorPingPongCoroutine( Color from, Color to, float time ) {
			// GUIの処理順の関係でカラーが上書きされる可能性があるため、フレーム終了を待ってからカラー更新を行なう
			yield return new WaitForEndOfFrame();

			charaColorChanger.PingPongColor( ref from, ref to, time );
		}
		
		/// <summary>
		/// 色フェードコルーチン
		/// </summary>
		private IEnumerator SetColorFadeCoroutine( Color from, Color to, float time ) {
			// GUIの処理順の関係でカラーが上書きされる可能性があるため、フレーム終了を待ってからカラー更新を行なう
			yield return new WaitForEndOfFrame();

			charaColorChanger.FadeColor( ref from, ref to, time );
		}

		/// <summary>
		/// カラーをフェードさせる
		/// </summary>
		/// <param name="from"></param>
		/// <param name="to"></param>
		/// <param name="time"></param>
		public void SetColorFade( ref Color from, ref Color to, float time ) {
			// 既に破棄されている場合は戻る
			if( !gameObject.activeInHierarchy ) {
				return;
			}

			// Takes over the body color: any ping-pong and running fade are stopped, and a zero
			// time sets the from color directly. isColorFading stays true until ClearColorFade,
			// which blocks the target and status flashes.
			isColorFading = true;

			if( charaColorChanger.colorPingPonging ) {
				charaColorChanger.StopPingPongColor( true );
			}
			if( charaColorChanger.colorFading ) {
				charaColorChanger.StopFadeColor();
			}
			if( time <= 0.0f ) {
				// 時間指定がゼロの場合は直接セットして処理を終了
				charaColorChanger.SetColor( from );
				return;
			}

			GameManager.StartIE( SetColorFadeCoroutine( from, to, time ) );
		}

		/// <summary>
		/// カラーフェードを止める
		/// </summary>
		public void ClearColorFade() {
			// Once the fade stops, the target flash takes precedence over the status flash.
			isColorFading = false;
			
			charaColorChanger.StopFadeColor();
			if( isTargetting ) {
				SetTargetColorFlash();
			}else{
				SetBuffDebuffColorFlash();
			}
		}
		
		/// <summary>
		/// ターゲットされた際のカラー制御
		/// </summary>
		public void SetTargetColorFlash() {
			// 既に破棄されている場合は戻る
			if( !gameObject.activeInHierarchy ) {
				return;
			}

			// The flag is set even while a fade blocks the flash, so ClearColorFade starts the
			// flash later.
			isTargetting = true;
			
			// フェードカラー制御中はカラーを上書きしない
			if( isColorFading ) {
				return;
			}

			GameManager.StartIE( SetColorPingPongCoroutine( BattleCommon.BATTLE_TARGET_FADE_COLOR_FROM,
															BattleCommon.BATTLE_TARGET_FADE_COLOR_TO,
															1.0f ) );
		}
		
		/// <summary>
		/// ターゲット解除
		/// </summary>
		public void ClearTargetColorFlash() {
			// The status flash takes over again once the target flash stops.
			isTargetting = false;

			if( charaColorChanger.colorPingPonging ) {
				charaColorChanger.StopPingPongColor( true );
			}
			SetBuffDebuffColorFlash();
		}

		/// <summary>
		/// バフデバフ切り替え
		/// </summary>
		private void SetBuffDebuffColorFlash() {
			// The last flashing debuff wins over the last flashing buff. Without flash data, or on
			// an inactive object, flashing stops. A zero fadeTime sets a steady color; otherwise
			// the color pulses from clear.
			if( isColorFading || isTargetting ) {
				return;
			}

			BuffDebuffCharaFlash flashData = null;
			BuffInfo buffInfo = charaParam.charaStatus.buffList.IsNullOrEmpty() ? null : charaParam.charaStatus.buffList.LastOrDefault( delegate ( BuffInfo x ) { return ( x.charaFlash != null ); } );
			if( buffInfo != null && buffInfo.charaFlash != null ) {
				flashData = buffInfo.charaFlash;
			}

			DebuffInfo debuffInfo = charaParam.charaStatus.debuffList.IsNullOrEmpty() ? null : charaParam.charaStatus.debuffList.LastOrDefault( delegate ( DebuffInfo x ) { return ( x.charaFlash != null ); } );
			if( debuffInfo != null && debuffInfo.charaFlash != null ) {
				flashData = debuffInfo.charaFlash;
			}

			if( flashData == null || !gameObject.activeInHierarchy ) {
				charaColorChanger.StopPingPongColor( true );
				return;
			}

			if( charaColorChanger.colorPingPonging ) {
				charaColorChanger.StopPingPongColor( true );
			}

			if( flashData.fadeTime <= 0.0f ) {
				// 時間指定がゼロの場合は直接セットして処理を終了
				charaColorChanger.SetColor( flashData.color );
			}else{
				GameManager.StartIE( SetColorPingPongCoroutine( Color.clear, flashData.color, flashData.fadeTime ) );
			}
		}
		#region 敵AI

		/// <summary>
		/// AIによるスキル選択
		/// </summary>
		private bool ChooseSkillEnemy( ref EnemyAIParameter enemyAIParameter, bool isFinalAttack ) {
			// A final attack uses the chooser's final-attack skill and succeeds only for an id
			// above 0. Without a chooser the result is false.
			if( skillChooser != null ) {
				if( isFinalAttack ) {
					enemyAIParameter.skillId = skillChooser.GetFinalAttackSkill();
					return( enemyAIParameter.skillId > 0 );
				}else{
					return skillChooser.ChooseSkill( this, ref enemyAIParameter );
				}
			}

			return false;
		}

		/// <summary>
		/// AIによるターゲット選択
		/// </summary>
		private List<BattleCharacter> ChooseTargetEnemy( ref SkillData skill, ref EnemyAIParameter enemyAIParameter ) {
			if( targetChooser != null ) {
				return targetChooser.ChooseTarget( ref skill, ref enemyAIParameter );
			}

			return null;
		}

		/// <summary>
		/// 行動予約
		/// </summary>
		/// <param name="isFinalAttack">最終行動かどうか</param>
		/// <param name="isInterrupt">割り込み行動かどうか</param>
		public void ReserveEnemyAction( bool isFinalAttack = false, bool isInterrupt = false ) {
			// Only a living enemy can reserve. The RESERVE entry carries no skill, and
			// GetEnemyAction builds the actual action.
			if( !IsLiveEnemy ) {
				return;
			}

			// 予約中はアクティブ状態を解除し行動中にする
			stateFlag &= ~CHARA_STATE_FLAG.ACTIVE;
			stateFlag |= CHARA_STATE_FLAG.ACTION;

			// アクションデータを生成、追加
			ActionInfo actionInfo = new ActionInfo();
			actionInfo.actionType = ACTION_TYPE.RESERVE;
			actionInfo.isFinalAttack = isFinalAttack;
			actionInfo.isInterrupt = isInterrupt;
			actionInfo.ownerChara = this;
			List<BattleCharacter> userList = new List<BattleCharacter>();
			userList.Add( this );
			actionInfo.userList = userList;

			BattleManager.AddActionInfo( ref actionInfo );

			// 最終行動が予約された場合フラグを立て、以降は操作しない
			if( isFinalAttack ) {
				// Once set, Death skips this enemy until its final attack ends through
				// CancelAction.
				isReserveFinalAttack = true;
			}
		}

		/// <summary>
		/// 行動予約を取得
		/// </summary>
		/// <param name="isFinalAttack">最終行動かどうか</param>
		/// <param name="isInterrupt">割り込み行動かどうか</param>
		public bool GetEnemyAction( out ActionInfo actionInfo, bool isFinalAttack, bool isInterrupt ) {
			// Every failure path goes through CancelAction, so the enemy leaves the ACTION state
			// and, unless held, becomes active again right away.
			actionInfo = new ActionInfo();

			if( !IsLiveEnemy ) {
				return false;
			}

			if( isEnemyCoopMember ) {
				CancelAction( isFinalAttack );
				return false;
			}

			// 行動中にする
			stateFlag &= ~CHARA_STATE_FLAG.ACTIVE;
			stateFlag |= CHARA_STATE_FLAG.ACTION;

			// AIによるスキル選択
			EnemyAIParameter enemyAIParameter = new EnemyAIParameter();
			if( !ChooseSkillEnemy( ref enemyAIParameter, isFinalAttack ) ) {
				// 行動をキャンセルした場合でも、行動不能は解除する
				CancelAction( isFinalAttack );
				return false;
			}

			// スキルIDから対象スキルデータを取得
			SkillData skillData;
			if( !ParameterManager.GetSkillData( enemyAIParameter.skillId, out skillData ) ) {
				// 行動をキャンセルした場合でも、行動不能は解除する
				CancelAction( isFinalAttack );
				return false;
			}

			// AIによるターゲット選択
			List<BattleCharacter> targetList = ChooseTargetEnemy( ref skillData, ref enemyAIParameter );
			if( targetList.IsNullOrEmpty() ) {
				// 行動をキャンセルした場合でも、行動不能は解除する
				CancelAction( isFinalAttack );
				return false;
			}

			// 敵側がコープスキルならば、使用キャラIDからBattleCharacterを検索してuserListに格納する
			List<BattleCharacter> userList = new List<BattleCharacter>();
			userList.Add( this );
			// Each listed user id other than this enemy's own must resolve to a battle character,
			// or the action is cancelled. This enemy's own id must also appear among the three, so
			// it cannot start a coop skill it is not part of. All users are then marked as coop
			// members.
			if( skillData.IsCoop ) {
				bool idCheck = false;	// userListにBattleCharacter自身のIDが含まれているかどうか
				if( skillData.usedCharaId1 > 0 ) {
					if( !idCheck && charaParam.CharaId == skillData.usedCharaId1 ) {
						idCheck = true;
					}else{
						BattleCharacter chara = BattleManager.GetBattleChara( skillData.usedCharaId1, true, userList );
						if( chara != null ) {
							userList.Add( chara );
						}else{
							// 行動をキャンセルした場合でも、行動不能は解除する
							CancelAction( isFinalAttack );
							return false;
						}
					}
				}
				if( skillData.usedCharaId2 > 0 ) {
					if( !idCheck && charaParam.CharaId == skillData.usedCharaId2 ) {
						idCheck = true;
					}else{
						BattleCharacter chara = BattleManager.GetBattleChara( skillData.usedCharaId2, true, userList );
						if( chara != null ) {
							userList.Add( chara );
						}else{
							// 行動をキャンセルした場合でも、行動不能は解除する
							CancelAction( isFinalAttack );
							return false;
						}
					}
				}
				if( skillData.usedCharaId3 > 0 ) {
					if( !idCheck && charaParam.CharaId == skillData.usedCharaId3 ) {
						idCheck = true;
					}else{
						BattleCharacter chara = BattleManager.GetBattleChara( skillData.usedCharaId3, true, userList );
						if( chara != null ) {
							userList.Add( chara );
						}else{
							// 行動をキャンセルした場合でも、行動不能は解除する
							CancelAction( isFinalAttack );
							return false;
						}
					}
				}
				if( !idCheck ) {
					// 行動をキャンセルした場合でも、行動不能は解除する
					CancelAction( isFinalAttack );
					return false;
				}

				for( int i=0; i<userList.Count; i++ ) {
					userList[i].SetEnemyCoopMember();
				}
			}

			// 特定のコープスキル使用時はトークフラグを立てる
			if ( skillData.id == 10816 ) {
				BattleManager.TalkFlag = true;
			}

			// 行動開始データ作成
			actionInfo.Create( this, targetList, userList, ref skillData, -1, ELEMENT.NONE );
			actionInfo.isFinalAttack = isFinalAttack;
			actionInfo.isInterrupt = isInterrupt;

			return true;
		}

		/// <summary>
		/// 敵側コープ行動のパーティの1人として参加
		/// </summary>
		public void SetEnemyCoopMember() {
			// The member leaves ACTIVE and stays in ACTION until EndEnemyCoopMember, Death or
			// Escape.
			stateFlag &= ~CHARA_STATE_FLAG.ACTIVE;
			stateFlag |= CHARA_STATE_FLAG.ACTION;

			isEnemyCoopMember = true;
		}

		/// <summary>
		/// 敵側コープ行動リストから削除
		/// </summary>
		public void EndEnemyCoopMember() {
			isEnemyCoopMember = false;
			// Also removes any action this member had queued with BattleManager.
			BattleManager.RemoveActionInfo( this );
		}

		/// <summary>
		/// 次発動スキルをセット
		/// </summary>
		public bool SetNextUseSkillEnemy( int skillId, bool bClear = false ) {
			// With bClear, earlier next-skill settings are dropped before the new skill is set.
			// The return value reports whether the chooser accepted it.
			if( bClear ) {
				skillChooser.ClearNextSkillParameter();
			}

			return( skillChooser.SetNextSkill( skillId ) );
		}

		/// <summary>
		/// 敵が強制的にスキルを使用する
		/// </summary>
		/// <param name="skillId"></param>
		/// <param name="userBattleChara"></param>
		public void ForceUseSkill( int skillId, BattleCharacter userBattleChara ) {
			// Ignored for dead enemies, for forced-action statuses, for a reserved final attack,
			// and for a skill the chooser lacks. Otherwise the skill is queued as the next one, an
			// interrupt reservation is placed, and the forcing character becomes the only recorded
			// hitter.
			if( !IsLiveEnemy || IsBuffAny( BUFF_TYPE.BREAKAWAY, BUFF_TYPE.SELF_BREAKAWAY ) ||
				BattleManager.IsReserveFinalAttack( this ) ) {
				return;
			}

			if( !skillChooser.HasSkill( skillId ) ) {
				return;
			}

			SetNextUseSkillEnemy( skillId, bClear:true );
			stateFlag |= CHARA_STATE_FLAG.ACTIVE;
			ReserveEnemyAction( false, true );
			analyzeParam.lastHitCharIdList.Clear();
			analyzeParam.lastHitCharIdList.Add( userBattleChara.charaParam.CharaId );
		}
		#endregion
		#region ドロップ

		/// <summary>
		/// ドロップ時の演出他要素の状態
		/// </summary>
		private LotTable.DROP_FLG				dropFlg				= LotTable.DROP_FLG.NONE;

		#endregion

		/// <summary>
		/// 最終行動が予約済みかどうか
		/// </summary>
		private bool isReserveFinalAttack;
	}
}
