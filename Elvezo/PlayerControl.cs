/*
 * Moves a field party character in one of two ways: PlayerUpdate uses stick input, and ChaseUpdate
 * follows the chaseObj character. IsOperation gates input by global UI, camera, event and scene
 * states. Following runs as a small state machine held in private fields. Direct chase continues
 * until a wall or NPC blocks it for a while, then StartAvoidWallChase seeds a detour that
 * AvoidWallChase steers with directions probed by CheckChaseWallHitDirection. StopChase eases a
 * stray follower to a halt, and ChaseWarp teleports a member that falls more than 9 units behind.
 * Both paths share the cliff-fall handling set up by OnFall and OnGround, and both feed horizontal
 * travel into UpdatePoison's static, party-wide counter.
 */
using UnityEngine;

namespace Elvezo
{
	/// <summary>
	/// 操作可能なキャラクターを表すクラス。
	/// </summary>
	public class PlayerControl : FieldCharacter 
	{
        // 追跡例外規定数
        private const float LIMIT_CHASE_DISTANCE = 9.0f;
        /// <summary>
        /// Seconds AvoidWallChase may detour before it refills the timer and sets isStray.
        /// </summary>
        private const float LIMIT_CHASE_TIME = 3.0f;
        /// <summary>
        /// Seconds the direct chase may keep touching a wall before StartAvoidWallChase runs; the
        /// counter refills as soon as contact stops.
        /// </summary>
        private const float LIMIT_CHASE_WALL_HIT_TIME = 0.05f;
        /// <summary>
        /// Same as the wall timer, but for an NPC in front of the character.
        /// </summary>
        private const float LIMIT_CHASE_NPC_HIT_TIME = 1.0f;
        /// <summary>
        /// Starting value of chaseStopTime, over which StopChase eases speed from CHASE_SPEED_MAX
        /// to 0.
        /// </summary>
        private const float LIMIT_CHASE_STOP_TIME = 0.5f;
        /// <summary>
        /// Total seconds of moving away from the target that AvoidWallChase accepts before
        /// reversing direction.
        /// </summary>
        private const float LIMIT_CHASE_AWAY_TIME = 0.4f;
        /// <summary>
        /// Probe length for each of the 18 directions in CheckAround.
        /// </summary>
        private const float LIMIT_CHASE_CHECK_AROUND_LENGTH = 0.625f;
        /// <summary>
        /// Probe length for wall checks in CheckChaseWallHitDirection and for the segment built in
        /// CheckNpcCollision.
        /// </summary>
        private const float LIMIT_CHASE_CHECK_WALL_LENGTH = 0.85f;
        /// <summary>
        /// Fixed length that AvoidWallChase passes to SetChaseAnim and
        /// SetChaseDirectionAndPosition. Off the world map it runs whenever distance is below 6,
        /// since 7 - distance must exceed 1.
        /// </summary>
        private const float CHASE_SPEED = 7.0f;
        /// <summary>
        /// Degrees between candidate directions in CheckChaseWallHitDirection; its sign picks the
        /// side that is swept.
        /// </summary>
        private const float CHASE_CHECK_ANGLE = 10.0f;

        //落下アニメ
        private const string FALL_ANIMATION = "f_fallLoop";
        /// <summary>
        /// JumpEnd crossfades to this state, and both fall branches clear isFallFromCliff once it
        /// finishes or loops.
        /// </summary>
        private const string LANDING_ANIMATION = "f_fallEnd";

        /// <summary>
        /// Caps each frame's chase displacement in SetChaseDirectionAndPosition and is the starting
        /// speed in StopChase.
        /// </summary>
        private const float CHASE_SPEED_MAX = 5.0f;

        //スリップダメージが発生する移動距離
        private const float SLIP_DISTANCE_LENGTH = 5.0f;

        /// <summary>
        /// Speed used on the world map for both input movement and chasing.
        /// </summary>
        public float WorldVelocity = 0;

		public CharacterVariable variable;		//移動中の各状態変数

		//プレイヤーか、追従出来る
		public bool isPlayer = false;			//プレイヤーかどうか

        public float RunVelocity = 5.0f;                    //走っている時の移動速度
        public float WalkVelocity = 4.5f;                  //歩いている時の移動速度
            
        /// <summary>
        /// True while the direct chase runs; false sends ChaseUpdate to the detour or stop branch.
        /// </summary>
        private bool isChaseMove = true;

        /// <summary>
        /// Set from the effect coroutine's callback; null lets SetBreathEffect attach an effect
        /// again.
        /// </summary>
        private EffectUnit breathEffect = null;

        //追従関連

        public PlayerControl chaseObj = null;           //追うオブジェクト
        /// <summary>
        /// ChaseUpdate stops moving once within this gap, and the value is subtracted from the
        /// length in SetChaseAnim and SetChaseDirectionAndPosition.
        /// </summary>
        public float distance = 0;		                //追従対象との距離
        public bool enableTransWallCheck = false;       //壁避け追跡計算を壁に引っかかった時だけ使用するか
        
        /// <summary>
        /// Counts down while the direct chase touches a wall; it is refilled by StartAvoidWallChase
        /// and whenever contact ends.
        /// </summary>
        private float chaseWallHitTime;
        private float chaseNpcHitTime;
        /// <summary>
        /// Current detour heading: it starts as forward when the detour begins, and is turned by
        /// chaseVectorAngle on every blocked frame in AvoidWallChase.
        /// </summary>
        private Vector3 chaseHitVector = Vector3.zero;
        /// <summary>
        /// Turn angle in degrees from StartAvoidWallChase, computed as (1 - dot) * 90: 0 for the
        /// same heading, 90 for a perpendicular one, 180 for the opposite one.
        /// </summary>
        private float chaseVectorAngle = 0;
        /// <summary>
        /// Set when the first full sweep in CheckChaseWallHitDirection finds an open direction;
        /// later calls use the narrower forward sweep.
        /// </summary>
        private bool ischaseFirstHit = false;
        private float chaseTime;
        /// <summary>
        /// Set when the detour times out; ChaseUpdate then runs StopChase instead of
        /// AvoidWallChase.
        /// </summary>
        private bool isStray = false;
        /// <summary>
        /// Set once StopChase gives up; ChaseUpdate then returns early until a clear line to the
        /// target resets it.
        /// </summary>
        private bool isChaseStop = false;
        /// <summary>
        /// Set when the detour reverses, which blocks any further reversal until direct chase
        /// resumes.
        /// </summary>
        private bool isReverse = false;
        /// <summary>
        /// Side toward which sweeps turn; the first successful sweep chooses it, and each reversal
        /// flips it.
        /// </summary>
        private bool chaseCheckLeft = true;
        /// <summary>
        /// Last frame's distance from the target's position at detour start; a larger distance this
        /// frame counts as moving away.
        /// </summary>
        private float chaseMissLength = 0;
        private float chaseAwayTime;
        private Vector3 chaseMissPosition = Vector3.zero;
        /// <summary>
        /// Direction AvoidWallChase moves along, recomputed only while the target stays blocked.
        /// </summary>
        private Vector3 nextMoveVector = Vector3.zero;
        private float chaseStopTime;

		public float fallStartHeight = 0;				//落下開始位置

        public float moveDistance = 0.0f;				//移動距離の合計(プレイヤーのみ)
        /// <summary>
        /// Static, so travel by any instance adds to the same count; it is cleared on level load.
        /// </summary>
        private static float slipMoveDistance = 0.0f;	//パーティメンバーの移動距離の合計

        public bool isMapJumpMove = false;				//マップジャンプ中か
        public bool isJumpSceneMove = false;            //マップジャンプ以外の処理でシーンが始まってから移動を完了したか
        public bool isFallFromCliff = false;			//崖からの落下中かどうか

        public string lastWeaponModelName;				//最後に読み込んだ武器モデル名
        public GameObject goWeapon1;
        public GameObject goWeapon2;

        /// <summary>
        /// 初期化処理。
        /// </summary>
        public void Initialize(string tag)
        {
            //追う対象がいなければプレイヤーとする
            if(chaseObj == null)
            {
                // Only a character with no chase target gets the Player tag, but every character
                // gets the Player layer.
                gameObject.tag = "Player";
            }
            gameObject.layer = LayerMask.NameToLayer("Player");

            SetBreathEffect();

            IsForceUpdateHeight = true;

            if(isPlayer)
            {
                enableTransWallCheck = true;
            }

            // The collider is turned off from the system side and the SYSTEM flag is set; OnFall
            // clears this flag, and OnGround and ChangeScene set it again.
            EnableColliderFromSystem(false);
            EnableColliderFlag(COLLIDER_FLAG.SYSTEM);

            // Followers wait in ChaseUpdate until their target's flag is true, so setting it here
            // lets them move.
            isJumpSceneMove = true;

            var overrideController = animOverrideCtrl.overrideController;
        }

        /// <summary>
        /// シーン読み込み時に移動状態をリセットする。
        /// </summary>
        private void OnLevelWasLoaded(int level)
        {
            // Unity calls this after a scene loads. Clearing isJumpSceneMove holds followers of
            // this character until it moves again, and the shared slip distance restarts from
            // zero.
            isJumpSceneMove = false;
            isMapJumpMove = false;
            moveVelocity = 0;
            slipMoveDistance = 0;
        }

        /// <summary>
        /// 更新処理。
        /// </summary>
        protected override void Update()
        {
            //ループアニメに反転が指示されていた際のループ
            if (isAnimationReverse && overrideMotionName.IndexOf("Loop") >= 0)
            {
                // For reversed Loop motions: once normalized time reaches 0, the state is replayed
                // from its end (1.0), so it keeps looping backwards.
                if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime <= 0.0f)
                {
                    animator.Play(overrideMotionState, 0, 1.0f);
                }
            }

            if (stepSignalKeeper != null)
            {
                stepSignalKeeper.Run();
            }

            // While input is blocked, base.Update is skipped, but the reverse-loop fix and step
            // signals above still run.
            if(IsOperation() == false)
            {
                return;
            }

            base.Update();

        }

        /// <summary>
        /// キャラクターの操作が出来るかどうか調べる
        /// </summary>
        /// <returns>出来る場合は、true。それ以外はfalse。</returns>
        public bool IsOperation()
        {
            //プレイヤーの場合の追加条件
            if(isPlayer)
            {
                //パーティジャンプ中ではなく（メッセージウィンドウやタイトル画面遷移時に動いてしまわないように）、シーンが変更中なら移動不可
                if(isMapJumpMove == false && SceneManager.IsChangingScene)
                {
                    // A scene change blocks the player unless a map jump move is in progress.
                    return false;
                }
            }
            
            //移動制限を調べる
            //メッセージウィンドウ表示中、ショップ会話中、ショップ選択中、パーティインアウトイベント中なら操作が出来ない
            if( GuiManager.IsShowingMessageWindow || GuiManager.IsShopSpeak || UiShopManager.IsShowing)
            {
                return false;
            }

            //キャンプ中は操作出来ない
            if(UiCampManager.IsShowing)
            {
                return false;
            }

            //パーティインアウトイベント中は操作不能
            if(GuiManager.IsPartyInOutShowing)
            {
                return false;
            }
            
            //カメラを移動中かつ、カメラのメイン移動ではないのなら移動不能
            if(MainCameraControl.IsMove && MainCameraControl.IsGimmickCamera == false)
            {
                return false;
            }
            
            if(EventManager.IsEvent)
            {
                return false;
            }

            if(BattleManager.IsEventBattle)
            {
                return false;
            }
            
            //移動出来る
            return true;
        }

        //エフェクトマネージャから呼ばれる。（戦闘マップ切替時に必要）
        public void SetBreathEffect()
        {
            if(Common.IsWorldMap())
            {
                return;
            }

            // Attaches an effect only when none is held; ChangeScene clears breathEffect first to
            // force a new one.
            if (breathEffect == null)
            {
                Transform t = transform.FindInChildren("PG_BREATH_01");
                // Needs the PG_BREATH_01 node and an active object, since a coroutine cannot start
                // on an inactive GameObject.
                if (t != null && this.gameObject.activeSelf == true)
                {
                    // breathEffect is assigned when the coroutine's callback runs, not at this
                    // call.
                    StartCoroutine(EffectManager.PlayEffectCoroutine("eff_com_0012_01_01", Vector3.zero, delegate(EffectUnit ret)
                    {
                        breathEffect = ret;

                    }, t, false));

                    //呼吸エフェクトを付けると、頭などの見せたくないパーツが映り込む場合があるので、事前IDリストを作る
                    Renderer.SetDirtyRendererList();

                }
                else
                {
                    // Also reached when the node exists but the object is inactive.
                    Debug.LogWarning("ノード: PG_BREATH_01 が見つかりませんでした。");
                }
            }
        }

        /// <summary>
        /// フィールドパーティマネージャでのみ使用するステート変更
        /// </summary>
        /// <param name="state"></param>
        public override void ChangeState(pUpdate state, string tag = null)
        {
            isFallFromCliff = false;		//ステート変更時にすべて強制解除
            moveDistance = 0; //ステート変更時に、攻撃移動などが入ってしまう場合の対応

            base.ChangeState (state, tag);
        }

        /// <summary>
        /// 移動時のバステ更新（プレイヤーのみ）
        /// </summary>
        /// <param name="last">1フレーム前の位置</param>
        /// <param name="current">現在の位置</param>
        public void UpdatePoison(Vector3 last, Vector3 current)
        {
            //プレイヤー以外は処理を行わない
            if (isPlayer == false)
            {
                return;
            }
            
            //移動距離の取得
            float magnitude = (last - current).magnitude;
            // Added to the static total, so steps of every party member instance count toward the
            // same tick.
            slipMoveDistance += magnitude;

            if (slipMoveDistance >= SLIP_DISTANCE_LENGTH)
            {
                // Subtracting instead of zeroing keeps the overshoot: 4.8 plus a 0.4 step is 5.2,
                // which fires one tick and leaves 0.2.
                slipMoveDistance -= SLIP_DISTANCE_LENGTH;

                //パーティメンバー全体のスリップ更新
                if (FieldPartyManager.PoisonDamageUpdate())
                {
                    // The effect plays only when PoisonDamageUpdate reports true.
                    StartCoroutine(FieldPartyManager.PoisonEffectCroutine());
                }
            }
        }

        /// <summary>
        /// バステの赤色点滅を再生する
        /// </summary>
        public void UpdateDebuffColorFade(bool isStop)
        {
            //赤色点滅系のバステが含まれているなら、更新する
            var debuffList = charaParam.GetDebuffInfoAny(DEBUFF_TYPE.SLIP, DEBUFF_TYPE.PARALYSIS, DEBUFF_TYPE.CONFUSION);
            // With no slip, paralysis or confusion debuff active, the flashing stops.
            if (debuffList.IsNullOrEmpty())
            {
                charaColorChanger.StopPingPongColor(true);
                return;
            }

            if (isStop)
            {
                //更新をギリギリで止められた場合は、止める
                charaColorChanger.StopPingPongColor(true);
            }
            else
            {
                //timeとremoveTimeの割合が最も高い要素を求める
                int nearestIndex = 0;
                float delDeleteTimeRatio = 0;
                // Picks the debuff with the highest time/removeTime ratio. For example, 2/4 = 0.5
                // beats 3/10 = 0.3. On a tie the earlier entry wins, and index 0 stays chosen if
                // no ratio is above 0.
                for (int i = 0; i < debuffList.Count; ++i)
                {
                    var deleteTimeRatio = debuffList[i].time / debuffList[i].removeTime;
                    if (deleteTimeRatio > delDeleteTimeRatio)
                    {
                        delDeleteTimeRatio = deleteTimeRatio;
                        nearestIndex = i;
                    }
                }

                // If the chosen debuff has no flash setting, the current colour state is left as
                // it is.
                if (debuffList[nearestIndex].charaFlash == null)
                {
                    return;
                }

                var minColor = Color.clear;
                var maxColor = debuffList[nearestIndex].charaFlash.color;
                var fadeTime = debuffList[nearestIndex].charaFlash.fadeTime;

                // The colour swings between clear and the flash colour over fadeTime.
                charaColorChanger.PingPongColor(ref minColor, ref maxColor, fadeTime);
            }
        }
        
        //フィールドモードのプレイヤーの動作を定義
        public void PlayerUpdate()
        {
            // During a map jump, stick input is ignored and speed follows the playing walk or run
            // state.
            if(isMapJumpMove)
            {
                MapJumpTouch();
                return;
            }

            // Flattened to XZ, so the poison distance counts only horizontal travel.
            Vector3 lastPosition = new Vector3( transform.position.x, 0.0f, transform.position.z );

            AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
            

            if(isFallFromCliff == false)
            {
                // Any stick deflection counts as movement, and setting isJumpSceneMove releases
                // the followers.
                if(InputManager.Horizontal != 0 || InputManager.Vertical != 0)
                {
                    //モーションを進行させる
                    isJumpSceneMove = true;
                    CreateMoveVec();
                    
                    if(GameManager.NowGameState == GAME_STATE.WORLD)
                    {
                        //ワールドマップの場合の処理
                        moveVelocity = WorldVelocity;
                        // CrossFade is issued only when no transition is running and the state is
                        // not already playing, so the loop is not restarted every frame.
                        if (!animator.IsInTransition(0) && !stateInfo.IsName("w_walkLoop"))
                        {
                            animator.CrossFade("w_walkLoop", 0.1f);
                        }
                    }
                    else
                    {
                        float horizontal = InputManager.Horizontal;
                        float vertical = InputManager.Vertical;
                        //走行時の歩行速度の計算に使う
                        //正規化前のベクトルの大きさを求める
                        var motionMagnitude = Mathf.Sqrt(horizontal * horizontal + vertical * vertical);
                        // The raw stick length picks the gait: (0.4, 0.4) has length about 0.57
                        // and walks, while (0.5, 0.5) has about 0.71 and runs.
                        if (motionMagnitude < 0.65f)
                        {
                            moveVelocity = WalkVelocity;
                            if (!animator.IsInTransition(0) && !stateInfo.IsName("f_walkLoop"))
                            {
                                animator.CrossFade("f_walkLoop", 0.1f);
                            }
                        }
                        else
                        {
                            moveVelocity = RunVelocity;
                            if (!animator.IsInTransition(0) && !stateInfo.IsName("f_runLoop"))
                            {
                                animator.CrossFade("f_runLoop", 0.1f);
                            }
                        }
                    }

                    RotateUpdate();

                }
                else
                {
                    LastStep = null;        //移動の最後に立つのが足音（歩行、ジャンプ着地などあるので）

                    // Velocity is left unchanged while a scene change is in progress.
                    if(SceneManager.IsChangingScene == false)
                    {
                        moveVelocity = 0;
                    }

                    if (!animator.IsInTransition(0) && !stateInfo.IsName("f_idleLoop"))
                    {
                        animator.CrossFade("f_idleLoop", 0.1f);
                    }
                }
                
                // Runs in both branches; on the ground with zero velocity it moves nothing, but in
                // the air it still applies moveVelocity.
                WalkUpdate();
            }
            else
            {
                //崖からの落下状態
                string motionName = OtherExtention.GetPlayingMotionName(animator, animOverrideCtrl);
                // The fall ends when the landing motion reaches normalized time 1 or is a looping
                // state; otherwise the fall loop keeps playing.
                if(motionName == LANDING_ANIMATION)
                {
                    AnimatorStateInfo animState = animator.GetCurrentAnimatorStateInfo(0);
                    if(animState.normalizedTime >= 1.0f || animState.loop)
                    {
                        isFallFromCliff = false;
                    }
                }
                else if(!animator.IsInTransition(0) && !stateInfo.IsName(FALL_ANIMATION) )
                {
                    animator.CrossFade(FALL_ANIMATION, 0.1f);
                }
            }

            Vector3 currentPosition = new Vector3( transform.position.x, 0.0f, transform.position.z );
            // Poison tick from this frame's horizontal travel.
            UpdatePoison(lastPosition, currentPosition);
            
        }
        
        //移動更新
        private void WalkUpdate()
        {
            //前方判定を飛び込み/突き飛ばしなど壁を突き抜けても良いし、進行不能な場合がある
            //フラグもだが、ループに入った段階で、処理を抜けるようにしている
            const bool allowFrontHit = false;
            if (allowFrontHit && FrontHitCheck(wallLayerMask, null))
            {
                return;
            }

            //空中移動処理
            if (isAir == true)
            {
                // Airborne movement follows moveDirection with no wall or ground checks.
                transform.position = transform.position + (moveDirection.normalized * moveVelocity * Time.deltaTime);
            }
            else if(moveVelocity != 0.0f)
            {
                //実際にキャラを進める

                Vector3 BeforeXZ = new Vector3( beforePosition.x, 0.0f, beforePosition.z );
                Vector3 currentXZ = new Vector3( transform.position.x, 0.0f, transform.position.z );

                Vector3 capsuleWorldPos = new Vector3(Capsule.transform.position.x, Capsule.transform.position.y, Capsule.transform.position.z);
                Vector3 forwardXZ = new Vector3(transform.forward.x, 0.0f, transform.forward.z);

                // Intended step is forward on XZ times speed times frame time, for example 5 *
                // 0.02 s = 0.1 units.
                Vector3 moveVecTmp = forwardXZ * moveVelocity * Time.deltaTime;

                Vector3 afterPosition = transform.position;

                // This local moveDistance hides the field of the same name and measures travel
                // from beforePosition. Below 0.001 the sphere test is skipped and the step is
                // treated as unblocked.
                float moveDistance = (BeforeXZ - currentXZ).magnitude;		//移動値を計算

                bool isWallHit = false;
                if (moveDistance >= 0.001f)
                {
                    // 当たり判定を取りに行く Rayクラスのインスタンスを作成
                    Ray ray;
                    ray = new Ray();

                    ray.direction = forwardXZ;
                    ray.origin = new Vector3(transform.position.x, transform.position.y + Capsule.center.y, transform.position.z);

                    // ↑のRayの四隅を出す(Rayが地面と水平な場合のみ使用できる方法)
                    float rayOffset = Capsule.radius * 0.9f;

                    // sphereの判定を追加
                    RaycastHit[] hitList = Physics.SphereCastAll(ray, rayOffset, 0, hitGroundLayerMask);
                    // SphereCastAll with zero distance reports colliders overlapping a sphere at
                    // the ray origin, with radius 0.9 times the capsule radius.
                    if (hitList.Length > 0)
                    {
                        // A SphereCollider hit counts only when the centres are within the sum of
                        // both radii. For example, radii 0.27 and 0.5 with centres 0.9 apart are
                        // ignored, since 0.77 < 0.9. Any other collider type blocks at once.
                        for (int i = 0; i < hitList.Length; i++)
                        {
                            // 球の判定(単体)
                            if(hitList[i].collider.GetType() == typeof(SphereCollider))
                            {
                                SphereCollider sphere = (SphereCollider)hitList[i].collider;
                                
                                // プレイヤーの前の球体からの当たり判定
                                // 球体の半径より近い場合当たっている
                                Vector3 distance = ray.origin - hitList[i].transform.position;
                                if(rayOffset + sphere.radius < distance.magnitude)
                                {
                                    continue;
                                }
                            }

                            // 当たったとき
                            isWallHit = true;
                            break;
                        }
                    }
                }
                else
                {
                    isWallHit = false;
                }

                // A blocked step keeps the current position for this frame.
                if(isWallHit)
                {
                    // 即座に止める
                    afterPosition = transform.position;
                }
                else
                {
                    // 正面に壁があるか調べる
                    const float OFFSET_HEIGHT = 0.3f;
                    // A ray from 0.3 above the feet, one frame's step long; on a hit, the
                    // candidate position is shortened to the hit point.
                    var checkPos = new Vector3(transform.position.x, transform.position.y + OFFSET_HEIGHT, transform.position.z);
                    RaycastHit hit;
                    Vector3 frontPos;
                    if (Physics.Raycast(checkPos, forwardXZ, out hit, moveVelocity * Time.deltaTime, hitGroundLayerMask))
                    {
                        frontPos = new Vector3(hit.point.x, transform.position.y, hit.point.z);
                    }
                    else
                    {
                        // 何もないのでそのままの値を採用
                        frontPos = transform.position + moveVecTmp;
                    }

                    // プレイヤーの進行方向に座標を持っていき、下に向けてレイを出す
                    Vector3 checkHeightOffset = new Vector3(0, 2.0f, 0);
                    // The ground probe starts 2 units above the candidate position and reaches 2.5
                    // down, ending 0.5 below the character's height.
                    Vector3 checkPositionUnder = frontPos + checkHeightOffset;
                    const float CHECK_GROUND_RAY_LENGTH = 2.5f;
                    if (Physics.Raycast(checkPositionUnder, -Vector3.up, out hit, CHECK_GROUND_RAY_LENGTH, hitGroundLayerMask))
                    {
                        // 地面からカプセルへのベクトルと進行方向のベクトルの内積から進行を判断
                        var underToPlayerDirection = (hit.point - capsuleWorldPos);
                        underToPlayerDirection.Normalize();
                        var moveVecNormal = moveVecTmp;
                        moveVecNormal.Normalize();
                        // The step is scaled by the dot of the capsule-to-ground direction and the
                        // move direction, so it shrinks as that direction turns away from the
                        // move.
                        var isOkDirection = Vector3.Dot(underToPlayerDirection, moveVecNormal);

                        // 傾斜が 90度以上なら、進めない
                        if (isOkDirection < 0)
                        {
                            // A negative factor is clamped to 0, so the step is never taken
                            // backwards.
                            isOkDirection = 0;
                        }

                        // 地面の傾斜が90度以下なら、進む
                        afterPosition += moveVecTmp * isOkDirection;
                    }
                    else
                    {
                        // 崖なので、進む
                        afterPosition += moveVecTmp;
                    }
                }
                
                transform.position = afterPosition;
            }
        }

        /// <summary>
        /// 追従時のアニメーションを貼る
        /// </summary>
        private void SetChaseAnim(float _distanceLength)
        {
            AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);

            // Chasing counts as moving, which also releases anyone following this character.
            if(isJumpSceneMove == false)
            {
                isJumpSceneMove = true;
            }
            
            if(GameManager.NowGameState == GAME_STATE.WORLD)
            {
                //ワールドマップの場合の処理
                moveVelocity = WorldVelocity;
                if (!animator.IsInTransition(0) && !stateInfo.IsName("w_walkLoop"))
                {
                    animator.CrossFade("w_walkLoop", 0.1f);
                }
            }
            else
            {
                // Runs when the length exceeds distance by more than 1. With distance 1, a length
                // of 2.5 runs and 1.8 walks.
                if(_distanceLength - distance > 1.0f)
                {
                    moveVelocity = RunVelocity;
                    if(!animator.IsInTransition(0) && !stateInfo.IsName("f_runLoop"))
                    {
                        animator.CrossFade("f_runLoop", 0.1f);
                    }
                }
                else
                {
                    moveVelocity = WalkVelocity;
                    if(!animator.IsInTransition(0) && !stateInfo.IsName("f_walkLoop"))
                    {
                        animator.CrossFade("f_walkLoop", 0.1f);
                    }
                }
            }
        }
        
        /// <summary>
        /// 線分と円の交差判定
        /// </summary>
        /// <param name="_roundPosition">当たり判定中決に置く位置</param>
        /// <param name="_radius">半径</param>
        /// <param name="_lineStart">直線の始点座標</param>
        /// <param name="_lineEnd">直線の終点座標</param>
        private bool CheckRoundLine(Vector3 _roundPosition, float _radius, Vector3 _lineStart, Vector3 _lineEnd)
        {
            // Circles more than 4 units from the segment start are skipped, measured before y is
            // flattened.
            const float CHECK_FAR_LENGTH = 4.0f;

            //縦ベクトル
            var lineVec = _lineEnd - _lineStart;

            //当たり判定の中心取海岸ベクトル
            var centerVec = _roundPosition - _lineStart;

            //壇抜けチェック用ベクトル
            var wallEscapeVec = _roundPosition - _lineEnd;

            if((_roundPosition - _lineStart).magnitude > CHECK_FAR_LENGTH)
            {
                //判定に必要のない、遠距離なので、処理終了
                return false;
            }

            //正面の法線とのベクトルから、正面から離れていれば、判定をとらない
            lineVec.y = 0;
            // All three vectors lose their y part, so the rest of the test works on the XZ plane.
            centerVec.y = 0;
            wallEscapeVec.y = 0;

            //渡された中心からの座標ベクトルから、線分までの長さを算出 (距離の計算)
            var distance = Vector3.Cross(lineVec, centerVec).magnitude / (lineVec).magnitude;

            //距離が当たり判定領域より小さい
            if(distance > _radius)
            {
                // The distance to the infinite line is |line x centre| / |line|. For a line
                // (2,0,0) and centre offset (1,0,0.5), the cross product has length 1, giving a
                // distance of 0.5.
                return false;
            }

            //追跡線と中心点とのドット積と、追跡線と壁抜けチェック用ベクトルのドット積を比較する
            //0はapiVecに対して直角、0以下は当たっている状態
            if((Vector3.Dot(centerVec, lineVec) * Vector3.Dot(wallEscapeVec, lineVec)) <= 0)
            {
                // Dot products of opposite sign mean the centre projects between the segment's
                // ends, so the circle touches the segment.
                return true;
            }

            //壁抜けしている場合は判定
            if(_radius > centerVec.magnitude || _radius > wallEscapeVec.magnitude)
            {
                // Otherwise it touches only if either endpoint lies inside the circle.
                return true;
            }

            return false;
        }

        /// <summary>
        /// 自身の現在の位置から、追跡先に向かって、自身の向き、移動座標を計算して適応させる
        /// </summary>
        /// <param name="_distanceLength">追跡先の移動速度</param>
        private void SetChaseDirectionAndPosition(float _distanceLength)
        {
            //x,z 平面上の移動ベクトルから、回転ベクトルを取得
            var VecY0 = moveDirection;
            // Facing follows the XZ move direction; a zero direction keeps the current rotation,
            // since LookRotation needs a non-zero vector.
            VecY0.y = 0;
            var slerpVec = VecY0.normalized;
            
            //回転値が入っていれば、回転処理を行う
            if(slerpVec != Vector3.zero)
            {
                transform.SlerpRotate(Quaternion.LookRotation(slerpVec), 1);
            }

            //移動座標の計算
            var distancePosition = (_distanceLength - distance + 0.5f) * Time.deltaTime;
            // moveDirection is not normalized here, so the step grows with its length. In
            // ChaseUpdate, with a gap of 2, length 2, distance 1 and dt 0.02, the step is 2 * (2 -
            // 1 + 0.5) * 0.02 = 0.06.
            var chaseMoveVec = moveDirection * distancePosition;

            //移動速度があまりにも早ければ、規定最大まで押さえる
            if(chaseMoveVec.magnitude > CHASE_SPEED_MAX)
            {
                // Limits displacement to 5 units per frame.
                chaseMoveVec = chaseMoveVec.normalized * CHASE_SPEED_MAX;
            }

            transform.position += chaseMoveVec;
        }

        /// <summary>
        /// ぶつかったNPCを検知する
        /// </summary>
        /// <param name="_radiusRange">NPCの大きさ倍率</param>
        private bool CheckNpcCollision(Vector3 _moveVec, float _radiusRange = 1.25f)
        {
            // The probe segment runs 0.85 units from the character along the given direction.
            _moveVec.Normalize();
            _moveVec = _moveVec * LIMIT_CHASE_CHECK_WALL_LENGTH;

            // With no NPC group there is nothing to hit.
            if(Equals(FieldNPCManager.npcGroup, null))
            {
                return false;
            }

            float npcRadius = 0.3f;

            for(int i = 0; i < FieldNPCManager.npcGroup.Count; ++i)
            {
                var fieldNpc = FieldNPCManager.npcGroup[i];
                var fieldNpc_Capsule = fieldNpc.GetComponent<CapsuleCollider>();

                // Only enabled capsules are tested, with radius scaled by the range factor: 0.4 *
                // 2 = 0.8 for callers passing 2.
                if(fieldNpc_Capsule && fieldNpc_Capsule.enabled)
                {
                    npcRadius = fieldNpc_Capsule.radius;
                    npcRadius = npcRadius * _radiusRange;

                    if(CheckRoundLine(fieldNpc.transform.position, npcRadius, transform.position, transform.position + _moveVec))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 追従対象の最も近い階が、プレイヤーキャラの追従位置と一致している階の場合は、移動停止状態に入る
        /// </summary>
        private void StopChase(Vector3 _moveDirection)
        {
            moveDirection = _moveDirection;
            
            //移動停止に入ってから経過時間を算出
            var speed = Mathf.Lerp(CHASE_SPEED_MAX, 0, 1f - (chaseStopTime / LIMIT_CHASE_STOP_TIME));
            // Speed eases linearly with the remaining stop time: 5 at 0.5 s, 2.5 at 0.25 s, and 0
            // once the time is 0 or below, because Lerp clamps.
            SetChaseAnim(speed);
            
            SetChaseDirectionAndPosition(speed);

            //移動停止時間の計算は、毎frame行う
            chaseStopTime -= Time.deltaTime;

            // Direct chase resumes when DirectionHitCheck toward the target and the NPC check with
            // doubled radius both report false. Otherwise, once the stop timer is negative, the
            // follower idles and isChaseStop is set.
            Vector3 moveVec = (chaseObj.transform.position - transform.position);
            float magnitudeVec = moveVec.magnitude;
            if(DirectionHitCheck(transform.position.x + moveVec.x, transform.position.z + moveVec.z, magnitudeVec, wallLayerMask) == false
                && CheckNpcCollision(moveVec, 2f) == false)
            {
                isChaseMove = true;
                isStray = false;
                isChaseStop = false;
                isReverse = false;
            }
            else if(chaseStopTime < 0.0f)
            {
                AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
                if(!animator.IsInTransition(0) && !stateInfo.IsName("f_idleLoop"))
                {
                    animator.CrossFade("f_idleLoop", 0.1f);
                }
                isChaseStop = true;
            }
        }
        
        /// <summary>
        /// 壁に行く道が通せんぼされている場合は、壁を避けるように移動方向を変える
        /// </summary>
        /// <param name="_moveVec">ぶつかった壁の法線</param>
        private void AvoidWallChase(Vector3 _moveVec)
        {            
            // After 3 s of detouring, the timer refills and isStray is set, so the next
            // ChaseUpdate calls StopChase.
            chaseTime -= Time.deltaTime;

            if(chaseTime < 0f)
            {
                //追従相手との距離が開きすぎているので諦める
                chaseTime = LIMIT_CHASE_TIME;
                isStray = true;
            }
            
            moveDirection = _moveVec;
            Vector3.Normalize(moveDirection);

            bool isChaseAway = false;

            var checkQuad = CHASE_SPEED;

            //相手が行く方向に居なくて、反対に行っている場合は、完全に逃げるので、反対から来るように仕向ける
            if(isReverse == false)
            {
                // Compares the distance from the target's starting position with last frame's; a
                // growing distance marks this frame as moving away.
                var missLength = (chaseMissPosition - transform.position).magnitude;

                if(chaseMissLength < missLength)
                {
                    isChaseAway = true;
                }
                chaseMissLength = missLength;
                
                if(isChaseAway)
                {
                    // Only frames spent moving away count down chaseAwayTime, and reversal happens
                    // at most once until isReverse is cleared.
                    chaseAwayTime -= Time.deltaTime;
                    if(chaseAwayTime < 0.0f)
                    {
                        //色々な条件から、追従対象が遠ざかっていると判断
                        isReverse = true;

						//移動方向を反対 (壁に当たって、ある程度進んでいる場合は、鏡反射のように逃がす）
						if(chaseVectorAngle > 45.0f && chaseVectorAngle < 90.0f)
						{
							// Between 45 and 90 degrees of turn, the negated vector is reflected
							// off the plane whose normal is chaseHitVector; any other angle simply
							// negates it.
							_moveVec = Vector3.Reflect(-_moveVec, chaseHitVector.normalized);
						}
						else
						{
							_moveVec *= -1;
						}

                        moveDirection = _moveVec;

                        // Flipping the side makes later sweeps search the other way.
                        if(chaseCheckLeft)
                        {
                            chaseCheckLeft = false;
                        }
                        else
                        {
                            chaseCheckLeft = true;
                        }

                        
                    }                    
                }
            }

            // Detour speed uses the fixed CHASE_SPEED value, whatever the actual gap.
            SetChaseAnim(checkQuad);
            SetChaseDirectionAndPosition(checkQuad);
            
            Vector3 chaseVec = chaseObj.transform.position - transform.position;            
            float chaseMove = chaseVec.magnitude;

            // While the target is blocked by a wall or NPC, or is closer than 0.5, a new heading
            // is probed and chaseHitVector is turned by chaseVectorAngle.
            if(VectorHitCheck(chaseObj.transform.position, chaseMove, wallLayerMask) || CheckNpcCollision(chaseVec, 2.0f) || chaseMove < 0.5f)
            {
                nextMoveVector = CheckChaseWallHitDirection(chaseHitVector);
                var vecQuad = Vector3.Dot(nextMoveVector, _moveVec);
                vecQuad = 1.0f;
                // The turn is +chaseVectorAngle, or negative when chaseCheckLeft is false.
                if(chaseCheckLeft == false)
                {
                    vecQuad = vecQuad * -1.0f;
                }
                chaseHitVector = Quaternion.Euler(0, chaseVectorAngle * vecQuad, 0) * nextMoveVector;
            }
            else
            {
                // A clear path to the target returns ChaseUpdate to direct chase on the next
                // frame.
                isChaseMove = true;
                isReverse = false;
            }
        }
        
        /// <summary>
        /// プレイヤーキャラの周りを調べて、ぶつからない最大円を求める
        /// </summary>
        /// <returns>周りがスカスカならtrue</returns>
        private bool CheckAround()
        {
            // Tests 18 directions 20 degrees apart from forward, each 0.625 units for walls and
            // NPCs; a single hit returns false.
            const int ROUTE_SPLIT_NUM = 18;
            const float ROTATE_ANGLE = 360.0f / ROUTE_SPLIT_NUM;

            //Angleの値を18分割されたforwardをキャラクターの位置に持っていき、順次チェックしていく
            for(int i = 0; i < ROUTE_SPLIT_NUM; ++i)
            {
                Vector3 routeVec = transform.forward;
                routeVec = Quaternion.Euler(0, ROTATE_ANGLE * i, 0) * routeVec;

                if(DirectionHitCheck(transform.position.x + routeVec.x, transform.position.z + routeVec.z, LIMIT_CHASE_CHECK_AROUND_LENGTH, wallLayerMask) || CheckNpcCollision(routeVec, 1.25f))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 壁があるとき、その壁をどっちに迂回するべきか判定し、次のベクトルをセットする
        /// </summary>
        /// <param name="_checkVec">ぶつかった壁の法線</param>
        /// <returns>次の回転先</returns>
        private Vector3 CheckChaseWallHitDirection(Vector3 _checkVec)
        {
            // The sweep angle is negated only when the side is left and a first hit has already
            // been found.
            var checkAngle = CHASE_CHECK_ANGLE;
            if(chaseCheckLeft && ischaseFirstHit)
            {
                checkAngle *= -1;
            }

            //分割数のライン上を、ぶつからない限界距離まで検査し、その幅まで、自分の位置から移動する(この時、Time.deltaTimeを掛ける)
            Vector3 returnVec = _checkVec;
            // With open surroundings, forward turns by 10 * 50 degrees per second, about 8.3
            // degrees at 60 fps.
            if(CheckAround())
            {
                //自分の現在の位置から、正面の方向を補正し、そこに向けて移動する
                returnVec = Quaternion.Euler(0, -checkAngle * Time.deltaTime * 50.0f, 0) * transform.forward;
            }
            else
            {
                // The first detour sweeps both sides of the hit vector, i from 0 to 18 (up to 180
                // degrees), trying the positive angle before the negative one. The side found open
                // first fixes chaseCheckLeft.
                if(ischaseFirstHit == false)
                {
                    const int ROUTE_SPLIT_MAX = 18;               //壁ぶつかり時の検査分割数.
                    for(int i = 0; i <= ROUTE_SPLIT_MAX; ++i)
                    {
                        returnVec = _checkVec; ;
                        returnVec = Quaternion.Euler(0, checkAngle * i, 0) * returnVec;
                        
                        //NPCにぶつかっていなければ、前方判定
                        if(CheckNpcCollision(returnVec, 1.25f) == false)
                        {
                            if(DirectionHitCheck(transform.position.x + returnVec.x, transform.position.z + returnVec.z, LIMIT_CHASE_CHECK_WALL_LENGTH, wallLayerMask) == false)
                            {
                                if(ischaseFirstHit == false)
                                {
                                    // An opening on the positive-angle side sets chaseCheckLeft
                                    // false; an opening on the negative side sets it true.
                                    ischaseFirstHit = true;
                                    chaseCheckLeft = false;
                                }
                                return returnVec;
                            }
                        }

                        returnVec = _checkVec;
                        returnVec = Quaternion.Euler(0, -checkAngle * i, 0) * returnVec;

                        //NPCにぶつかっていれば、判定しない
                        if(CheckNpcCollision(returnVec, 1.25f))
                        {
                            // A negative-side candidate blocked by an NPC moves straight on to the
                            // next angle.
                            continue;
                        }
                
                        //前方判定
                        if(DirectionHitCheck(transform.position.x + returnVec.x, transform.position.z + returnVec.z, LIMIT_CHASE_CHECK_WALL_LENGTH, wallLayerMask) == false && CheckNpcCollision(returnVec, 1.25f) == false)
                        {
                            if(ischaseFirstHit == false)
                            {
                                ischaseFirstHit = true;
                                chaseCheckLeft = true;
                            }
                            return returnVec;
                        }
                    }
                }
                else
                {
                    // Later calls sweep only one side of forward, from 0 to 90 degrees in
                    // 10-degree steps.
                    const int ROUTE_SPLIT_MIN = 9;      //max/2 分割数、初回判定済みで、可能ならば、通せる方向を探す
                    for(int i = 0; i <= ROUTE_SPLIT_MIN; ++i)
                    {
                        returnVec = transform.forward;
                        returnVec = Quaternion.Euler(0, checkAngle * i, 0) * returnVec;
                                        
                        //前方判定
                        if(DirectionHitCheck(transform.position.x + returnVec.x, transform.position.z + returnVec.z, LIMIT_CHASE_CHECK_WALL_LENGTH, wallLayerMask) == false
                        && CheckNpcCollision(returnVec, 1.25f) == false)
                        {
                            return returnVec;
                        }
                    }
                }
            }

            // When no candidate is open, the last one tried is returned.
            return returnVec;
        }

        /// <summary>
        /// 壁避け追跡の初期化処理
        /// </summary>
        private void StartAvoidWallChase()
        {
            // Switches ChaseUpdate to the detour branch and resets every detour state field.
            isChaseMove = false;
            ischaseFirstHit = false;
            isChaseStop = false;
            isReverse = false;
            
            chaseHitVector = transform.forward;

            //前方直線位置から、次の向き方向を調べる
            nextMoveVector = CheckChaseWallHitDirection(transform.forward);
            // Turn angle from the first probe: dot 1 gives 0 degrees, 0.5 gives 45, and 0 gives
            // 90.
            chaseVectorAngle = Vector3.Dot(transform.forward, nextMoveVector);
            chaseVectorAngle = (1 - chaseVectorAngle) * 90;

            chaseTime = LIMIT_CHASE_TIME;           //追跡計算予備時間　壁ぶつかりに使用する
            chaseStopTime = LIMIT_CHASE_STOP_TIME;
            // The baselines for the moving-away check use the target's current position.
            chaseMissLength = (chaseObj.transform.position - transform.position).magnitude;
            chaseAwayTime = LIMIT_CHASE_AWAY_TIME;
            chaseMissPosition = chaseObj.transform.position;
            // Contact timers are refilled so that resuming direct chase does not trigger a new
            // detour at once.
            chaseWallHitTime = LIMIT_CHASE_WALL_HIT_TIME;
            chaseNpcHitTime = LIMIT_CHASE_NPC_HIT_TIME;
        }

        //追従停止モードで追従相手が大きく移動した場合にワープさせないといけないので、どのキャラクターかを調べて、同じ場所にワープさせる
        private void ChaseWarp()
        {
            //自分以外のキャラクターを探す
            for (int i = 1; i < FieldPartyManager.Member.Count; ++i)
            {
                // Index 0 is skipped; the loop looks for this character among the remaining
                // members.
                PlayerControl chara = FieldPartyManager.Member[i];
                if(chara == this)
                {
                    //このキャラクターは、反撃の機会、追従停止モードだったとしても、リセットする必要はあるので、やっておく
                    isChaseMove = true;
                    isStray = false;
                    isChaseStop = false;

                    //対象へのワープは、何も考えずにやる。急に目の前にいた場合は、描画優先順位をちゃんと考えてないといけないかも知れない
                    Vector3 targetPosition = chaseObj.transform.position;
                    // Teleports onto the chase target's position.
                    transform.SetPosition(targetPosition.x, targetPosition.y, targetPosition.z);

                    //外で待機中の場合は、続けてさらにワープを行うので、ここで、ワープすべきメンバーの+1の人も続けてワープさせる
                    if(i + 1 < FieldPartyManager.Member.Count)
                    {
                        // The next member is also reset and placed at this character's chase
                        // target, not at this character.
                        PlayerControl playerControl = FieldPartyManager.Member[i + 1];
                        playerControl.isChaseMove = true;
                        playerControl.isStray = false;
                        playerControl.isChaseStop = false;
                        targetPosition = chaseObj.transform.position;
                        playerControl.transform.SetPosition(targetPosition.x, targetPosition.y, targetPosition.z);
                    }
                }
            }
        }

        //追跡
        public void ChaseUpdate()
        {
            //イベントマップ遷移中はキャラクターが移動してはならない
            if( chaseObj.isJumpSceneMove == false )
            {
                // Waits until the target has moved since the last scene load, because
                // OnLevelWasLoaded clears its flag.
                return;
            }

            //アニメーションステートの取得
            AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);

            
            // Gap on the XZ plane; moveDirection keeps its length, which later scales the step.
            moveDirection = chaseObj.transform.position - transform.position;
            moveDirection.y = 0;
            var moveToChaseLength = moveDirection.magnitude;

            //追いつかないくらい追っていかれた場合は、ワープ
            if(moveToChaseLength > LIMIT_CHASE_DISTANCE)
            {
                // Beyond 9 units the member teleports, and nothing else runs this frame.
                ChaseWarp();
                return;
            }
            
            //移動する前の位置を保存する
            Vector3 lastPosition = new Vector3( transform.position.x, 0.0f, transform.position.z );

            if(isFallFromCliff == false)
            {
                if(isChaseStop)
                {
                    //メンバーを追いかけているとき、相手が移動していれば、また移動を始めるようにする処理
                    //この処理でないと、追従相手が動かないときに、景色ごと移動してしまう
                    if(VectorHitCheck(chaseObj.transform.position, moveToChaseLength, wallLayerMask) == false && CheckNpcCollision(moveDirection, 2.0f) == false)
                    {
                        // A stopped follower resumes once the line to the target is clear of walls
                        // and NPCs.
                        isChaseMove = true;
                        isStray = false;
                        isChaseStop = false;
                        isReverse = false;
                    }
                }

                //まずは現在の距離を検査し、どの程度もっと近づくか計算する
                float distanceLength = moveToChaseLength;

                //最大距離を固定して、歩行速度を固定値にする
                if(distanceLength > 2.5f)
                {
                    // Gaps above 2.5 are treated as 2.5 for gait and speed, so a gap of 6 uses
                    // 2.5.
                    distanceLength = 2.5f;
                }

                // Moves only while farther than distance; inside it, the follower idles.
                if(distanceLength > distance)
                {
                    //追跡移動対象との距離が離れている
                    if(isChaseMove && isStray == false)
                    {
                        //追従対象が向かう方向へ移動を開始する。
                        //距離エリア外なので、移動を続けて良い
                        SetChaseAnim(distanceLength);

                        SetChaseDirectionAndPosition(distanceLength);

                        //壁判定
                        if(VectorHitCheck(chaseObj.transform.position, 0.75f, wallLayerMask))
                        {
                            // Wall contact near the target line counts down. After 0.05 s of wall
                            // contact, or 1 s with an NPC ahead, the detour starts below.
                            chaseWallHitTime -= Time.deltaTime;
                        }
                        else
                        {
                            chaseWallHitTime = LIMIT_CHASE_WALL_HIT_TIME;
                        }

                        //ぶつかったNPCを検知する
                        if(CheckNpcCollision(transform.forward, 1.25f))
                        {
                            chaseNpcHitTime -= Time.deltaTime;
                        }
                        else
                        {
                            chaseNpcHitTime = LIMIT_CHASE_NPC_HIT_TIME;
                        }

						//追跡対象に対して、進行禁止区域にぶつかっていて、決められた時間経過しているのなら
						//壁避け追跡の初期化
						if( chaseWallHitTime < 0.0f || chaseNpcHitTime < 0.0f )
						{
							StartAvoidWallChase();
						}
                    }
                    else
                    {
                        //追跡中の移動停止モードの場合は、何もしない
                        if(isChaseStop)
                        {
                            // Fully stopped: nothing moves until the clear-line check above resets
                            // isChaseStop.
                            return;
                        }

                        // A stray follower eases to a stop; otherwise the detour continues along
                        // nextMoveVector.
                        if(isStray)
                        {
                            //追従対象から、プレイヤーキャラが遠ざかっているので、プレイヤーキャラは停止中
                            StopChase(transform.forward);
                        }
                        else
                        {
                            //追従対象に向かってプレイヤーキャラが移動している時、壁に当たったので、壁を避けるように移動する
                            AvoidWallChase(nextMoveVector);
                        }
                    }
                }
                else
                {
                    //追跡を完了し、追跡領域に入ったので、座標移動、方向転換は禁止
                    isChaseMove = true;
                    // Inside the follow distance, all chase flags and contact timers reset.
                    isStray = false;
                    isChaseStop = false;
                    chaseWallHitTime = LIMIT_CHASE_WALL_HIT_TIME;
					chaseNpcHitTime = LIMIT_CHASE_NPC_HIT_TIME;


					if(!animator.IsInTransition(0) && !stateInfo.IsName("f_idleLoop"))
					{
						animator.CrossFade("f_idleLoop", 0.1f);
					}
                }
            }
            else
            {
                //崖からの落下状態
                string motionName = OtherExtention.GetPlayingMotionName(animator, animOverrideCtrl);
                if(motionName == LANDING_ANIMATION)
                {
                    AnimatorStateInfo animState = animator.GetCurrentAnimatorStateInfo(0);
                    if(animState.normalizedTime >= 1.0f || animState.loop)
                    {
                        // Same landing rule as in PlayerUpdate: the fall ends once the landing
                        // motion finishes or loops.
                        isFallFromCliff = false;
                    }
                }
                else if(!animator.IsInTransition(0) && !stateInfo.IsName(FALL_ANIMATION) )
                {
                    animator.CrossFade(FALL_ANIMATION, 0.1f);
                }
            }
            
            Vector3 currentPosition = new Vector3( transform.position.x, 0.0f, transform.position.z );
            UpdatePoison( lastPosition, currentPosition );

        }

        //マップ遷移中の移動速度をアニメーションに合わせて設定し、移動する
        private void MapJumpTouch()
        {

            AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);

            // Speed follows the animation: walk or run speed while that loop plays; otherwise the
            // previous moveVelocity stays.
            if(!animator.IsInTransition(0) && stateInfo.IsName("f_walkLoop"))
            {
                moveVelocity = WalkVelocity;
            }
            else if(!animator.IsInTransition(0) && stateInfo.IsName("f_runLoop"))
            {
                moveVelocity = RunVelocity;
            }

            WalkUpdate();

        }

        //落下時に呼ばれる
        public override void OnFall()
        {
            // The SYSTEM flag is cleared and the start height is kept for OnGround's landing test.
            EnableColliderFromSystem(false);
            DisableColliderFlag(COLLIDER_FLAG.SYSTEM);

            isFallFromCliff = true;
            fallStartHeight = transform.position.y;

            //親の処理
            base.OnFall();
        }

        //着地時に呼ばれる
        public override void OnGround()
        {
            EnableColliderFlag(COLLIDER_FLAG.SYSTEM);

            const float FALL_TO_LANDING_MIN_HEIGHT = 2.0f;

            //着地における落下モーションの強制解除
            var dropHeight = transform.position.y;
            // The landing motion plays only after a drop of more than 2 units. From 10 down to 7.5
            // plays it (7.5 + 2 < 10); down to 8.5 does not, and the fall ends at once.
            if(dropHeight + FALL_TO_LANDING_MIN_HEIGHT < fallStartHeight)
            {
                // isFallFromCliff stays set until the update's fall branch sees the landing motion
                // finish.
                JumpEnd();
            }
            else
            {
                isFallFromCliff = false;
            }

            //親の処理
            base.OnGround();
        }

        /// <summary>
        /// ジャンプ終了
        /// </summary>
        public void JumpEnd()
        {
            if(animator != null)
            {
                animator.CrossFade(LANDING_ANIMATION, 0.1f);
            }
        }

        /// <summary>
        /// 立ちモーション
        /// </summary>
        public void Idle()
        {
            if(animator != null)
            {
                StartCoroutine(OtherExtention.ChangeStateCoroutine(animator, "f_idleLoop", true, 0.1f));
            }
        }
        
        /// <summary>
        /// キャラの高さ位置だけを地面の高さに合わせる
        /// </summary>
        public void ChangeScene()
        {
            //高さだけを地面に合わせる
            RaycastHit hit;

            const float RAISE_HEIGHT = 1.5f;
            const float RAY_LENGTH = RAISE_HEIGHT + 20f;                                        //地面判定用レイの距離。プレイヤーの高さより上なら大丈夫

            //ray判定処理(下方向へ、プレイヤーの高さより高い位置から探査する)
            Vector3 raiseVec = new Vector3(0, RAISE_HEIGHT, 0);

            //地面の高さを計測
            Vector3 checkPosition = transform.position + raiseVec;
            // Casts from 1.5 above down 21.5 units, reaching 20 below the feet; a miss keeps the
            // current height.
            if(Physics.Raycast(checkPosition, -Vector3.up, out hit, RAY_LENGTH, hitGroundLayerMask))
            {
                transform.SetPositionY(hit.point.y);
            }
            //対象なし、nullはスルー
            
            beforePosition = new Vector3(transform.position.x, transform.position.y, transform.position.z);
            // With beforePosition and these fields reset, the next WalkUpdate measures travel from
            // here and the character starts grounded.
            moveDistance = 0;
            isAir = false;
            isFallFromCliff = false;
            EnableColliderFlag(COLLIDER_FLAG.SYSTEM);

            //ワールドマップなど呼吸エフェクトを付ける場合がまだあって、エフェクトマネージャのリセットとともに死んでしまう場合があるので、フィールド内はやっておく
            breathEffect = null;
            // Because breathEffect was cleared, SetBreathEffect attaches a fresh effect.
            SetBreathEffect();

        }
        
        /// <summary>
        /// プレイヤーの座標を指定された座標にする
        /// </summary>
        public void ResetPosition(Vector3 position)
        {
            transform.position = new Vector3 (position.x,position.y,position.z);
            // beforePosition is matched as well, so WalkUpdate does not count the jump as travel.
            beforePosition = new Vector3 (position.x,position.y,position.z);
        }

        /// <summary>
        /// オブジェクト削除時に特定の処理を行う
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            // マップ切り替え時に破棄する武器モデルは、ロード時にResourceManager側でUnloadされる前提。
            // UnloadされていないのにResourceManagerから削除すると、リソースが2重解放されてしまう。
            // ワールドマップからフィールド開始直後しか参照情報のなくなる武器モデルがあるので、ちゃんと解放しておく。
            if(!string.IsNullOrEmpty(lastWeaponModelName))
            {
                // ResourceManager側でリソースが完全に解放されないので、仕方なくここでUnloadする
                ResourceManager.UnLoadResource(Common.GetWeaponPath(lastWeaponModelName), ResourceManager.loadCategory.loadCategoryUnknown, false);
            }
        }

        /// <summary>
        /// プレイヤーがプレイヤー操作に使用するキャラかどうか
        /// </summary>
        /// <returns>しようする場合は、true。それ以外は、false。</returns>
        public override bool IsPlayer()
        {
            // Every PlayerControl returns true here, while IsControlPlayer depends on isPlayer.
            return true;
        }

        /// <summary>
        /// フィールドでプレイヤーが操作出来るキャラかどうか調べる
        /// </summary>
        /// <returns>操作出来る場合は、true。それ以外は、false。</returns>
        public override bool IsControlPlayer()
        {
            return isPlayer;
        }
	}
}
