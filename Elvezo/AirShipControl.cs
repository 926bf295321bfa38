/*
 * Drives a rideable flying craft. While it is parked, its trigger sphere offers boarding to a
 * party leader who faces it, and a confirm press runs Ride, which hides the party, grows the ring
 * effects and lifts the craft to risePosY. While isRiding is set, Update turns input into
 * acceleration, banking and sound, and FixedUpdate probes for walls ahead and, after a confirm
 * press, for a landing spot below. A spot found there makes Update start Descent, which either
 * lands and restores party and camera or dips and climbs back when walls lie underneath. The
 * isAction, isRiding and isDescent flags keep these phases from overlapping, and LateUpdate spins
 * the propellers throughout.
 */
using System.Collections;
using UnityEngine;

namespace Elvezo
{
	/// <summary>
	/// 空気船を操作するクラス
	/// </summary>
	public class AirShipControl : BaseObject
	{
		#region Constant

		/// <summary>
		/// Fog setting name handed to SceneManager.UpdateFogCoroutine; Ride and EventRide blend it
		/// from 0 to 1, and a real landing in Descent blends it back from 1 to 0.
		/// </summary>
		private const string fogName = "wm_ship";

		/// <summary>SEのシート名</summary>
		private const string seSheetName = "se_eve_airship";
		/// <summary>上昇SE</summary>
		private const int seRiseId = 600001;
		/// <summary>着地SE</summary>
		private const int seDropId = 600002;
		/// <summary>移動SE</summary>
		private const int seMoveId = 600003;
		/// <summary>待機SE</summary>
		private const int seWaitId = 600004;
		/// <summary>演出で乗るSE</summary>
		private const int seEventRideId = 600005;

		/// <summary>
		/// 空気船につく回転する部位
		/// </summary>
		public enum PROPELLER
		{
			/// <summary>
			/// 空気船前方の部位
			/// </summary>
			FRONT,
			/// <summary>
			/// 空気船後方の部位
			/// </summary>
			BACK,
			/// <summary>
			/// 空気船右の部位
			/// </summary>
			RIGHT,
			/// <summary>
			/// 空気船左の部位
			/// </summary>
			LEFT,
			/// <summary>
			/// 空気船右前方の輪っか
			/// </summary>
			RIGHT_FRONT_RING,
			/// <summary>
			/// 空気船左前方の輪っか
			/// </summary>
			LEFT_FRONT_RING,
			/// <summary>
			/// 空気船右後方の輪っか
			/// </summary>
			RIGHT_BACK_RING,
			/// <summary>
			/// 空気船左後方の輪っか
			/// </summary>
			LEFT_BACK_RING,
			/// <summary>
			/// 部位の数
			/// </summary>
			MAX,
		}

		#endregion

		#region Field variable

		/// <summary>操作できるかどうか</summary>
		private bool isOperation = true;
		/// <summary>移動しているかどうか</summary>
		private bool isMove;
		/// <summary>プロペラを回すかどうか</summary>
		private bool isPropeller;
		/// <summary>乗っているかどうか</summary>
		private bool isRiding;
		/// <summary>アクションしたかどうか</summary>
		private bool isAction;
		/// <summary>下降するかどうか</summary>
		private bool isDescent;
		/// <summary>壁に当たったかどうか</summary>
		private bool isWallHit;
		/// <summary>降りる場所</summary>
		private Vector3? hitGround;
		/// <summary>降りる部分の法線</summary>
		private Vector3 hitGroundNormal;
		/// <summary>飛ぶ前のMainCameraのエイムオフセット</summary>
		private Vector3 mainCameraAimOffset;

		/// <summary>空気船につく回転する部位</summary>
		private Transform[] _propeller;
		/// <summary>空気船の進行方向側の当たり判定を調べるオブジェクト</summary>
		private Transform transFrontHitCheck;
		/// <summary>壁のレイヤーマスク</summary>
		private int hitWallLayerMask;

		/// <summary>空気船の当たり判定</summary>
		private SphereCollider _hitCol;
		/// <summary>乗る判定</summary>
		private SphereCollider _reactionCol;
		/// <summary>ワールド外周の当たり判定</summary>
		private CapsuleCollider col;

		/// <summary>傾きの最大角度</summary>
		private const float addAngleZ = 12f;
		/// <summary>回転方向リスト</summary>
		private short[] rotDir = { -1, -1, 1, -1, -1, 1, 1, -1 };
		/// <summary>x回転方向最大スピードリスト</summary>
		private float[] rotMaxVelocity = { 2f, 2f, 3f, 3f, 0.25f, 0.25f, 0.25f, 0.25f };
		/// <summary>x回転方向スピードリスト</summary>
		private float[] rotVelocity = new float[(int)PROPELLER.MAX];
		/// <summary>x回転方向加速度リスト</summary>
		private float[] rotAcceleration = { 0.5f, 0.5f, 0.5f, 0.5f, 0.25f, 0.25f, 0.25f, 0.25f };
		/// <summary>傾き</summary>
		private float angleZ;

		/// <summary>
		/// Handles to the two running alpha fades, kept so that StopEffectFadeCoroutine can stop
		/// them before PlayEffect starts new ones.
		/// </summary>
		private IEnumerator alphaRightCoroutine;
		private IEnumerator alphaLeftCoroutine;
		/// <summary>
		/// Set while an alpha fade runs and cleared when the fade ends; IsEffectFadeOut may also
		/// clear it early, and Update ignores movement input while it reads true.
		/// </summary>
		private bool _isEffectFadeOut;

		/// <summary>
		/// Effects attached to the right and left back rings in EffectInitialize; their alpha is
		/// faded in while moving, rising or descending and out again afterwards.
		/// </summary>
		private EffectUnit rightRingEffect;
		private EffectUnit leftRingEffect;

		/// <summary>
		/// Sound state last requested; it starts as DROP, so a first PlaySE(DROP) is ignored, and
		/// every PlaySE call with an unchanged type returns at once.
		/// </summary>
		private SEType nowSeType = SEType.DROP;

		#endregion

		#region Inspector attach

		/// <summary>降りたプレイヤーのエイムオフセット</summary>
		[SerializeField]
		private Vector3 aimOffset = new Vector3(0, -3f, 0);
		/// <summary>
		/// Only width and height are read: half of each gives the side and front/back offsets for
		/// the downward wall rays, the distance of the front probe and the diagonal exit
		/// directions.
		/// </summary>
		[SerializeField]
		private Rect rayStartPos;
		/// <summary>
		/// Fade duration passed to FieldPartyManager.AirShipCoroutine when the party boards and
		/// when it is set down again.
		/// </summary>
		[SerializeField]
		private float fadeTime;
		/// <summary>
		/// Cruising height. Rise moves end here, the idle branch of Update pins Y to it, and the
		/// downward rays reach twice this distance.
		/// </summary>
		[SerializeField]
		private float risePosY;
		/// <summary>
		/// Shared duration for the rise and descent moves, camera aim and fog blends, and the ring
		/// scaling.
		/// </summary>
		[SerializeField]
		private float riseTime = 2f;
		/// <summary>
		/// Speed cap. The accelerate step checks the cap before adding, so speed can pass it by up
		/// to one acceleration step for a single frame.
		/// </summary>
		[SerializeField]
		private float maxMoveVelocity = 25f;
		/// <summary>
		/// Added to the speed once per frame, not per second, while input is held; braking and wall
		/// recoil use twice this value per frame.
		/// </summary>
		[SerializeField]
		private float acceleration = 2.2f;
		/// <summary>
		/// Height profile for RideMoveCoroutine, evaluated at elapsed time divided by riseTime and
		/// multiplied by the vertical distance.
		/// </summary>
		[SerializeField]
		private AnimationCurve curve;
		/// <summary>
		/// Centre and scale of the WorldCylinder capsule built in Start; with the defaults, radius
		/// 1 and height 2.5 become a world radius of 400 and a height of 1000.
		/// </summary>
		[SerializeField]
		private Vector3 worldCenter = new Vector3(-200, 0, 0);
		[SerializeField]
		private Vector3 capsuleScale = new Vector3(400, 400, 400);

		#endregion

		/// <summary>
		/// エフェクトの透過率を上げているかどうか
		/// </summary>
		/// <returns><c>true</c> if is effect fade out; otherwise, <c>false</c>.</returns>
		private bool IsEffectFadeOut()
		{
			// Ends the busy state early as soon as either ring effect has reached zero alpha, even
			// when its fade coroutine is still running.
			if (_isEffectFadeOut)
			{
				if (rightRingEffect.Alpha <= 0f || leftRingEffect.Alpha <= 0f)
				{
					_isEffectFadeOut = false;
				}
			}

			return _isEffectFadeOut;
		}

		#region Property

		/// <summary>
		/// 空気船の当たり判定
		/// </summary>
		private SphereCollider hitCol
		{
			get
			{
				// Found lazily on first use: the first non-trigger SphereCollider on this object
				// is the solid body; the result stays null when no such collider exists.
				if (_hitCol == null)
				{
					SphereCollider[] colliders = GetComponents<SphereCollider>();

					for (int i = 0; i < colliders.Length; ++i)
					{
						if (!colliders[i].isTrigger)
						{
							_hitCol = colliders[i];
							break;
						}
					}
				}

				return _hitCol;
			}
		}

		/// <summary>
		/// 乗る判定
		/// </summary>
		private SphereCollider reactionCol
		{
			get
			{
				// The first trigger SphereCollider on this object is the boarding zone;
				// OnTriggerExit compares the leader's distance against its radius.
				if (_reactionCol == null)
				{
					SphereCollider[] colliders = GetComponents<SphereCollider>();

					for (int i = 0; i < colliders.Length; ++i)
					{
						if (colliders[i].isTrigger)
						{
							_reactionCol = colliders[i];
							break;
						}
					}
				}

				return _reactionCol;
			}
		}

		/// <summary>
		/// 空気船につく回転する部位
		/// </summary>
		private Transform[] propeller
		{
			get
			{
				// Built on first access; Awake reaches this through EffectInitialize, so the array
				// exists before Update or LateUpdate read it.
				if (_propeller == null)
				{
					InitializepPropeller();
				}
				return _propeller;
			}
		}

		/// <summary>
		/// 空気船につく回転する部位を初期化
		/// </summary>
		private void InitializepPropeller()
		{
			// Slots are indexed by PROPELLER, and the rotDir, rotMaxVelocity, rotVelocity and
			// rotAcceleration arrays use the same order and the same length of eight.
			_propeller = new Transform[(int)PROPELLER.MAX];

			_propeller[(int)PROPELLER.FRONT] = gameObject.FindInChildren("PG_front_propeller").transform;
			_propeller[(int)PROPELLER.BACK] = gameObject.FindInChildren("PG_back_propeller").transform;
			_propeller[(int)PROPELLER.RIGHT] = gameObject.FindInChildren("PG_r_propeller").transform;
			_propeller[(int)PROPELLER.LEFT] = gameObject.FindInChildren("PG_l_propeller").transform;
			_propeller[(int)PROPELLER.RIGHT_FRONT_RING] = gameObject.FindInChildren("PG_r_front_ring").transform;
			_propeller[(int)PROPELLER.LEFT_FRONT_RING] = gameObject.FindInChildren("PG_l_front_ring").transform;
			_propeller[(int)PROPELLER.RIGHT_BACK_RING] = gameObject.FindInChildren("PG_r_back_ring").transform;
			_propeller[(int)PROPELLER.LEFT_BACK_RING] = gameObject.FindInChildren("PG_l_back_ring").transform;
		}

		#endregion

		#region MonoBehaviour method

		/// <summary>
		/// 起動時コール
		/// </summary>
		protected override void Awake()
		{
			base.Awake();

			// Mask for the HitWall layer, used by the front probe and by the downward wall rays;
			// the WorldCylinder built in Start is placed on this layer.
			hitWallLayerMask = LayerMask.GetMask("HitWall");

			name = "AirShip";
			tag = "Gimmick";
			// The craft starts parked, so it carries no speed from a previous state.
			moveVelocity = 0f;

			// 待機アニメーションにしておく
			if (animator != null)
			{
				animator.Play("f_idleLoop");
			}

			// Runs after base.Awake so that the propeller lookup and effect spawning happen before
			// the first frame; both ring effects start fully transparent.
			EffectInitialize();
		}

		/// <summary>
		/// 初期化処理
		/// </summary>
		void Start()
		{
			// Builds the outer boundary as a capsule scaled by capsuleScale. It stays a trigger
			// while the craft is parked, Ride and EventRide make it solid, and Descent turns it
			// back into a trigger.
			GameObject wall = new GameObject("WorldCylinder");
			wall.transform.position = worldCenter;
			wall.transform.localScale = capsuleScale;
			col = wall.AddComponent<CapsuleCollider>();
			col.isTrigger = true;
			col.radius = 1f;
			col.height = 2.5f;
			wall.layer = LayerMask.NameToLayer("HitWall");

			Vector3 targetPoint = SceneManager.PlayerPos;
			// Distance from the player to the craft's centre, compared against the solid radius
			// plus the party's jump offset and collision radius.
			float dis = (targetPoint - transform.position).magnitude;

			// プレイヤーと空気船が重なってた場合に当たり判定を無くす
			if (dis <= hitCol.radius + FieldPartyManager.JumpToOffset + FieldPartyManager.CollisionRadius)
			{
				// Keeps a player who spawns overlapping the craft from being pushed or trapped;
				// OnTriggerExit re-enables the body once the last party member's capsule leaves.
				hitCol.enabled = false;
			}

			if (transFrontHitCheck == null)
			{
				// The probe point sits rayStartPos.height/2 + 1 ahead of the centre and 1 unit
				// above it, and it is parented so that it turns and moves with the craft.
				transFrontHitCheck = new GameObject("FrontHitCheck").transform;
				transFrontHitCheck.position = transform.position + transform.forward * (rayStartPos.height / 2 + 1);
				transFrontHitCheck.SetPositionY(transform.position.y + 1);
				transFrontHitCheck.parent = transform;
			}

			// Four ring transforms, looked up by the child names eff01 to eff04, together with
			// their authored scales; Scaling later grows them back to these stored scales.
			ringEffectObj = new Transform[4];
			ringEffectObjScale = new Vector3[4];

			for (int i = 0; i < 4; ++i)
			{
				ringEffectObj[i] = gameObject.FindInChildren("eff0" + (i + 1)).transform;
				ringEffectObjScale[i] = ringEffectObj[i].localScale;
			}

			// Collapses the rings to zero scale at once, which is the parked look; Ride grows them
			// again over riseTime.
			Scaling(true, 0);
		}

		/// <summary>
		/// エフェクトの初期化
		/// </summary>
		private void EffectInitialize()
		{
			// Both effects use the back-ring transforms as parent and take each ring's
			// localPosition as their offset.
			Transform rightLerp = propeller[(int)PROPELLER.RIGHT_BACK_RING];
			Transform leftLerp = propeller[(int)PROPELLER.LEFT_BACK_RING];

			rightRingEffect = EffectManager.PlayEffectNoLoad("eff_magim_0001_01", rightLerp.localPosition, new Vector3(270, 0, 0), rightLerp, false);
			leftRingEffect = EffectManager.PlayEffectNoLoad("eff_magim_0001_01", leftLerp.localPosition, new Vector3(270, 0, 0), leftLerp, false);

			rightRingEffect.Alpha = 0;
			leftRingEffect.Alpha = 0;
		}

		/// <summary>
		/// フレーム処理
		/// </summary>
		void Update()
		{
			// No flight control runs during events, message windows, blackouts or fades; only the
			// wall flag reset at the end is skipped as well.
			if (EventManager.IsEvent)
			{
				return;
			}

			if (GuiManager.IsShowingMessageWindow)
			{
				return;
			}

			if (GuiManager.BlackOut)
			{
				return;
			}

			if (GuiManager.Fading)
			{
				return;
			}

			if (isRiding)
			{
				// Layer 0 state is read once per frame and decides both the early return and which
				// crossfades are still needed.
				var stateInfo = animator.GetCurrentAnimatorStateInfo(0);

				// While the takeoff animation plays, input and movement are ignored.
				if (stateInfo.IsName("f_skyStart"))
				{
					return;
				}

				// Negative speed is the recoil after a wall hit: the craft is set to -1.5 times
				// the cap (-37.5 with the defaults) and then gains 4.4 per frame, so it drifts
				// backward along its tilted forward for about nine frames (-37.5, -33.1, ...,
				// -2.3, then clamped to 0) before normal control resumes.
				if (moveVelocity < 0)
				{
					var tmpVelocity = moveVelocity + acceleration * 2;
					moveVelocity = tmpVelocity < 0 ? tmpVelocity : 0f;
					transform.position += transform.forward * moveVelocity * Time.deltaTime;

					if (!animator.IsInTransition(0) && !stateInfo.IsName("f_skyLoop"))
					{
						SetCrossFadeAnimation("f_skyLoop", 0.1f);
					}

					return;
				}

				// Any axis input counts, but only while isOperation is set; the stop animation
				// clears it until f_skyLoop plays again.
				if (isOperation && (InputManager.Horizontal != 0f || InputManager.Vertical != 0f))
				{
					// エフェクトの透過率を上げているかどうか
					if (!IsEffectFadeOut())
					{
						//テンキー左右キー入力されてる
						CreateMoveVec();
						// The forward direction with its vertical part removed, so banking and
						// pitch do not change the height while moving under input.
						Vector3 flatForward = new Vector3(transform.forward.x, 0, transform.forward.z);
						RotateUpdate();

						// Banking starts only when the wanted direction differs from the current
						// heading by more than 25 degrees; Slope then tilts toward the side given
						// by the sign of the dot product with transform.right.
						float slopeAngle = Vector3.Angle(moveDirection, transform.forward);

						if (slopeAngle > 25)
						{
							Slope(true);
						}
						else
						{
							Slope(false);
						}

						// With the defaults, speed climbs 0, 2.2, ..., 24.2, then 26.4 because
						// 24.2 is still under the cap of 25, then settles at 25. A wall flagged by
						// FixedUpdate replaces this with the recoil speed handled in the
						// negative-speed branch above.
						if (!isWallHit)
						{
							// 移動ボタンを押したときの加速
							moveVelocity = moveVelocity <= maxMoveVelocity ? moveVelocity + acceleration : maxMoveVelocity;
							transform.position += flatForward * moveVelocity * Time.deltaTime;

							PlaySE(SEType.MOVE);
						}
						else
						{
							// 壁に当たった時の減速
							moveVelocity = maxMoveVelocity * -1.5f;

							PlaySE(SEType.WAIT);
						}

						if (!animator.IsInTransition(0) && !stateInfo.IsName("f_walkLoop"))
						{
							SetCrossFadeAnimation("f_walkLoop", 0.1f);
						}

						// The fade-in starts only on the frame when movement begins, not on every
						// frame of movement.
						if (!isMove)
						{
							// エフェクトをを出す
							PlayEffect(true);
						}
						isMove = true;
					}
				}
				else
				{
					// Without input the speed drops by twice the acceleration per frame down to 0,
					// and the height is pinned back to risePosY.
					var tmpVelocity = moveVelocity - acceleration * 2;
					moveVelocity = tmpVelocity > 0 ? tmpVelocity : 0f;
					transform.position += transform.forward * moveVelocity * Time.deltaTime;
					transform.SetPositionY(risePosY);

					Slope(false);

					// Control returns once the loop animation is playing; until then, a craft
					// still faster than 1 plays f_stop with f_skyLoop queued and locks input, and
					// a slower one goes straight to f_skyLoop.
					if (stateInfo.IsName("f_skyLoop"))
					{
						isOperation = true;
					}
					else if (!animator.IsInTransition(0) && !stateInfo.IsName("f_stop"))
					{
						if (moveVelocity > 1)
						{
							isOperation = false;
							SetCrossFadeAnimation("f_stop", 0.1f);
							SetCrossFadeQueuedAnimation("f_skyLoop", 0.1f);
						}
						else
						{
							SetCrossFadeAnimation("f_skyLoop", 0.1f);
						}
					}

					if (isMove)
					{
						// エフェクトをを切る
						PlayEffect(false);
					}
					isMove = false;

					PlaySE(SEType.WAIT);

					// A wall found while idling also starts the backward recoil on the next frame.
					if (isWallHit)
					{
						// 壁に当たった時の速度
						moveVelocity = maxMoveVelocity * -1.5f;
					}
				}

				// The press is only recorded here; FixedUpdate turns it into a ground search and
				// clears it again.
				if (InputManager.IsCircle)
				{
					isAction = true;
				}

				// Descent clears isRiding at once, so this branch is skipped from the next frame
				// on and the coroutine is started only once per landing attempt.
				if (hitGround != null)
				{
					StartCoroutine(Descent());
				}
			}

			// FixedUpdate sets the flag again while riding, so a wall counts only until the next
			// Update has acted on it.
			isWallHit = false;
		}

		/// <summary>
		/// エフェクトを再生
		/// </summary>
		/// <param name="isEffect">エフェクトを出すか表示</param>
		private void PlayEffect(bool isEffect)
		{
			// Stopping an unfinished fade first keeps two coroutines from writing the same alpha;
			// each new fade then starts from whatever alpha is current.
			StopEffectFadeCoroutine();

			if (isEffect)
			{
				// Fade-in to full alpha over 0.25 seconds on both rings.
				alphaRightCoroutine = AlphaFadeEffectCoroutine(rightRingEffect, 1, 0.25f);
				alphaLeftCoroutine = AlphaFadeEffectCoroutine(leftRingEffect, 1, 0.25f);
				StartCoroutine(alphaRightCoroutine);
				StartCoroutine(alphaLeftCoroutine);
			}
			else
			{
				// Fade-out to zero alpha over the same 0.25 seconds.
				alphaRightCoroutine = AlphaFadeEffectCoroutine(rightRingEffect, 0, 0.25f);
				alphaLeftCoroutine = AlphaFadeEffectCoroutine(leftRingEffect, 0, 0.25f);
				StartCoroutine(alphaRightCoroutine);
				StartCoroutine(alphaLeftCoroutine);
			}
		}

		/// <summary>
		/// エフェクトの透過率を上げているコルーチンの停止
		/// </summary>
		private void StopEffectFadeCoroutine()
		{
			// The stored coroutines are only stopped while the busy flag is set.
			if (_isEffectFadeOut)
			{
				StopCoroutine(alphaRightCoroutine);
				StopCoroutine(alphaLeftCoroutine);
				_isEffectFadeOut = false;
			}
		}

		/// <summary>
		/// エフェクトアルファ 徐々にフェードしていくコルーチン
		/// </summary>
		/// <returns></returns>
		private IEnumerator AlphaFadeEffectCoroutine(EffectUnit efUnit, float to, float time, params PAUSE_FLAG[] pauseFlags)
		{
			// A zero or negative duration applies the target alpha at once and never marks the
			// fade as running.
			if (time <= 0)
			{
				efUnit.Alpha = to;
				_isEffectFadeOut = false;
				yield break;
			}

			var from = efUnit.Alpha;
			float timeCount = 0;

			_isEffectFadeOut = true;

			while (true)
			{
				// While the given pause flags are active the timer does not advance, so a pause
				// stretches the fade instead of skipping it.
				if (Pauser.CheckPauseFlag(pauseFlags))
				{
					yield return 0;
					continue;
				}

				// Alpha moves linearly from the starting value to the target. Example: from 0 to 1
				// over 0.25 s, after 0.125 s t is 0.5 and alpha is 0.5.
				float t = timeCount / time;
				efUnit.Alpha = Mathf.Lerp(from, to, t);

				// The loop ends only after a frame with t at or above 1, and the final alpha is
				// then set exactly to the target.
				if (t >= 1) break;
				yield return 0;
				timeCount += Time.deltaTime;
			}

			efUnit.Alpha = to;
			_isEffectFadeOut = false;
		}

		/// <summary>
		/// 方向転換のスクリプト
		/// </summary>
		private void Slope(bool isSlope)
		{
			// The tilt changes at addAngleZ degrees per second and is held within plus or minus 12
			// degrees; at 60 fps that is about 0.2 degrees per frame, so full bank takes about one
			// second.
			if (isSlope)
			{
				if (0 < Vector3.Dot(transform.right, moveDirection))
				{
					angleZ += addAngleZ * Time.deltaTime;
					angleZ = angleZ > addAngleZ ? addAngleZ : angleZ;
				}
				else
				{
					angleZ -= addAngleZ * Time.deltaTime;
					angleZ = angleZ < -addAngleZ ? -addAngleZ : angleZ;
				}
			}
			else
			{
				// Without a turn the tilt returns toward 0 at the same rate and stops exactly at 0
				// instead of swinging past it.
				if (angleZ < 0)
				{
					angleZ += addAngleZ * Time.deltaTime;
					angleZ = angleZ >= 0 ? 0f : angleZ;
				}
				else
				{
					angleZ -= addAngleZ * Time.deltaTime;
					angleZ = angleZ <= 0 ? 0f : angleZ;
				}
			}

			transform.SetEulerAnglesZ(angleZ);
		}

		/// <summary>
		/// 空気船の進行方向側の当たり判定
		/// </summary>
		private bool FrontHitCheck(int layerMask)
		{
			// The segment runs from the probe point to the craft's centre at the probe's height,
			// so it covers the strip in front of the craft.
			Vector3 pos = new Vector3(transform.position.x, transFrontHitCheck.position.y, transform.position.z);
			RaycastHit hit;
			bool ret = false;

			if (transFrontHitCheck != null)
			{
				// The line is cast in both directions, because a cast does not report a collider
				// it starts inside; either direction finding a wall counts as a hit.
				if (Physics.Linecast(transFrontHitCheck.position, pos, out hit, layerMask))
				{
					ret = true;
				}
				else if (Physics.Linecast(pos, transFrontHitCheck.position, out hit, layerMask))
				{
					ret = true;
				}

				if (ret)
				{
					// An impact effect is placed at the hit point, turned to face along the
					// surface normal, with no parent.
					EffectManager.PlayEffectNoLoad("eff_magim_0021_01", hit.point, Quaternion.LookRotation(hit.normal).eulerAngles, null, false);
				}
			}

			return ret;
		}

		private void FixedUpdate()
		{
			if (isRiding)
			{
				// Wall probing runs every physics step while riding; Update consumes the flag and
				// then resets it.
				isWallHit = FrontHitCheck(hitWallLayerMask);
			}

			if (!isAction || !isRiding)
			{
				return;
			}

			RaycastHit hit;
			Vector3 pos = gameObject.transform.position;

			// 降りる場所の検索
			if (Physics.Raycast(pos, -Vector3.up, out hit, risePosY * 2, hitGroundLayerMask))
			{
				hitGround = hit.point;
				hitGroundNormal = hit.normal;
				isDescent = true;
			}

			// レイがヒットしている間
			if (hitGround != null)
			{
				// With ground found, the wall layer is checked below the centre and at the right,
				// left, front and back offsets taken from rayStartPos; any wall there cancels the
				// landing.
				if (Physics.Raycast(pos, -Vector3.up, out hit, risePosY * 2, hitWallLayerMask))
				{
					isDescent = false;
				}
				// 横判定
				else if (Physics.Raycast(pos + (transform.right * (rayStartPos.width / 2)), -Vector3.up, out hit, risePosY * 2, hitWallLayerMask))
				{
					isDescent = false;
				}
				// 横判定
				else if (Physics.Raycast(pos + (-transform.right * (rayStartPos.width / 2)), -Vector3.up, out hit, risePosY * 2, hitWallLayerMask))
				{
					isDescent = false;
				}
				// 縦判定
				else if (Physics.Raycast(pos + (transform.forward * (rayStartPos.height / 2)), -Vector3.up, out hit, risePosY * 2, hitWallLayerMask))
				{
					isDescent = false;
				}
				// 縦判定
				else if (Physics.Raycast(pos + (-transform.forward * (rayStartPos.height / 2)), -Vector3.up, out hit, risePosY * 2, hitWallLayerMask))
				{
					isDescent = false;
				}

				if (!isDescent)
				{
					// When landing is cancelled, the target becomes the wall hit point, so Descent
					// dips to that height and then climbs back instead of setting down.
					hitGround = hit.point;
				}
			}

			// Each confirm press gives one search; a miss leaves hitGround null and nothing
			// further happens.
			isAction = false;
		}

		private void LateUpdate()
		{
			// Each part's speed factor ramps toward 1 while isPropeller is set and back toward 0
			// otherwise, at its own rate from rotAcceleration.
			for (int i = 0; i < propeller.Length; ++i)
			{
				// Full spin rate in degrees per second, with its sign from rotDir: the front
				// propeller turns at 2 × 360 × -1 = -720 deg/s and each ring at 0.25 × 360 = 90
				// deg/s in either direction.
				var tmpVel = rotMaxVelocity[i] * 360 * rotDir[i];

				// A factor that steps past 0 while slowing down is set to 0 on the next frame; one
				// that steps past 1 while speeding up is set to 1.
				rotVelocity[i] = isPropeller ?
					(rotVelocity[i] < 1 ? rotVelocity[i] + rotAcceleration[i] * Time.deltaTime : 1)
					: (rotVelocity[i] > 0 ? rotVelocity[i] - rotAcceleration[i] * Time.deltaTime : 0);

				// Each part turns about its local up axis by the spin rate times the factor times
				// the frame time.
				propeller[i].localRotation *= Quaternion.AngleAxis(tmpVel * rotVelocity[i] * Time.deltaTime, Vector3.up);
			}
		}

		/// <summary>
		/// キャラクターの当たり判定
		/// </summary>
		/// <param name="collide"></param>
		private void OnTriggerStay(Collider collide)
		{
			// Boarding is not offered during events, message windows, the camp menu, blackouts or
			// fades.
			if (EventManager.IsEvent)
			{
				return;
			}
			if (GuiManager.IsShowingMessageWindow)
			{
				return;
			}
			if (UiCampManager.IsShowing)
			{
				return;
			}
			if (GuiManager.BlackOut)
			{
				return;
			}
			if (GuiManager.Fading)
			{
				return;
			}

			if (!isAction)
			{
				if (FieldPartyManager.IsPlayer(ref collide))
				{
					//プレイヤーはAirShipに対向してるか
					Vector3 leaderToShip = transform.position - FieldPartyManager.Member[0].transform.position;

					if (!FieldPartyManager.isNearAirShip && Vector3.Angle(leaderToShip, FieldPartyManager.Member[0].transform.forward) <= 90f)
					{
						FieldPartyManager.isNearAirShip = true;

						NextFloorDataInfo nextFloorData;

						// The craft's position and the saved craft name are stored as the
						// next-floor info, and the same name is shown in the telop.
						nextFloorData.pos = transform.position;
						nextFloorData.isVisible = true;
						nextFloorData.mapName = SaveDataManager.GetAirShipName();

						SceneManager.NextFloorInfo = nextFloorData;
						GuiManager.OpenTelop(BalloonPosition.TOP, SceneManager.NextFloorInfo.mapName);
					}

					// A confirm press while inside the zone closes the prompt and starts boarding;
					// Ride sets isAction, which blocks this method from running again while
					// boarding is under way.
					if (InputManager.IsCircle)
					{
						GuiManager.CloseCommonWindow();
						StartCoroutine(Ride());
					}
				}
			}
		}

		/// <summary>
		/// キャラクターの当たり判定から離れた
		/// </summary>
		/// <param name="collide"></param>
		protected override void OnTriggerExit(Collider collide)
		{
			base.OnTriggerExit(collide);

			if (!isAction)
			{
				if (FieldPartyManager.IsPlayer(ref collide))
				{
					// A trigger exit can also come from other colliders, so the prompt state is
					// cleared only when the leader is actually outside the boarding radius.
					float len = (FieldPartyManager.Member[0].transform.position - transform.position).magnitude;

					if (len > reactionCol.radius)
					{
						FieldPartyManager.isNearAirShip = false;
						GuiManager.CloseCommonWindow();
					}
				}
				else if (collide == FieldPartyManager.Member[FieldPartyManager.GetPartyMemberNum() - 1].Capsule)
				{
					// Here the last party member's capsule has left, so the solid body that Start
					// disabled for an overlapping spawn is turned back on.
					hitCol.enabled = true;
				}
			}
		}

		#endregion

		/// <summary>
		/// 卵状態から空へ
		/// </summary>
		private IEnumerator Ride()
		{
			// The current camera aim offset is kept so that a real landing in Descent can restore
			// it.
			mainCameraAimOffset = MainCameraControl.GetAimOffset();
			isAction = true;
			hitCol.enabled = false;

			Vector3 fromPos = transform.position;
			Vector3 ppos = FieldPartyManager.Member[0].transform.position;

			// The party is walked to the point on the solid sphere's surface that faces the
			// leader, that is, the centre moved by hitCol.radius toward the leader.
			fromPos += (ppos - fromPos).normalized * hitCol.radius;
			StartCoroutine(MainCameraControl.MoveToLookAtMovingPosition(transform, 1, CAMERA_MOVE_TYPE.LINEAR, Common.CAMERA_MOVE_NONE, Common.CAMERA_MOVE_NONE));
			yield return StartCoroutine(FieldPartyManager.AirShipCoroutine(fromPos, 1f, 0, fadeTime, true));
			SoundManager.PlayBGM("bgm_0020", true, 0f, true, 0.5f, true, 0.5f, false, true);

			UiCommon.DistrictName = null;

			FieldPartyManager.SetPartyActive(false);

			// Propellers spin up from here; LateUpdate ramps their speed factors toward full.
			isPropeller = true;
			Vector3 toAimOffset = aimOffset;
			// The camera aim is raised by the climb so that the view follows the craft. Example:
			// an aim Y of -3, the craft at Y 0 and risePosY 20 give a target aim Y of 17.
			toAimOffset.y += risePosY - transform.position.y;
			StartCoroutine(MainCameraControl.UpdateAimOffset(toAimOffset, riseTime));
			StartCoroutine(SceneManager.UpdateFogCoroutine(fogName, riseTime, 0, 1));

			SetCrossFadeAnimation("f_skyStart", 0.1f);
			SetCrossFadeQueuedAnimation("f_skyLoop", 0.1f);
			moveVelocity = 0f;

			// エフェクトをを出す
			PlayEffect(true);

			// Rises to risePosY along the curve; the ring effects grow at the same time through
			// Scaling.
			yield return StartCoroutine(RideMoveCoroutine(risePosY, false));

			// Riding is not enabled until the camera has finished blending its aim offset.
			while (MainCameraControl.IsUpdateAim)
			{
				yield return 0;
			}

			MainCameraControl.SetAimOffset(aimOffset);
			MainCameraControl.SetTargetFollow();
			MainCameraControl.TargetName = transform;

			PlayEffect(false);
			isRiding = true;
			isAction = false;
			// While flying, the world cylinder becomes solid, so it acts as the outer boundary.
			col.isTrigger = false;
		}

		/// <summary>
		/// 空の移動
		/// </summary>
		/// <returns>The move coroutine.</returns>
		/// <param name="endPosY">End position y.</param>
		/// <param name="isLanding">If set to <c>true</c> is landing.</param>
		private IEnumerator RideMoveCoroutine(float endPosY, bool isLanding)
		{
			float time = 0;

			var startY = transform.position.y;
			// Vertical distance to the target height; because it is a magnitude, it is always
			// positive, whichever way the craft moves.
			var length = (new Vector3(transform.position.x, endPosY, transform.position.z) - transform.position).magnitude;

			// Rings shrink to zero for a landing and grow back to their stored scales for a rise,
			// over riseTime.
			Scaling(isLanding, riseTime);

			PlaySE(isLanding ? SEType.DROP : SEType.RISE);

			while (time <= riseTime)
			{

				if (Pauser.isPause)
				{
					yield return 0;
					continue;
				}

				if (isLanding)
				{
					// A landing stops early once the craft is at or below the target height.
					if (transform.position.y <= endPosY)
					{
						break;
					}
				}

				float curvePos;
				float nowPosY;

				if (isLanding)
				{
					// A landing runs the curve backwards from its last key time. If the curve went
					// from 0 to 1 over the range 0 to 1, the height would start at endPosY plus
					// length and fall to endPosY.
					curvePos = curve.Evaluate(curve.keys[curve.length - 1].time - (time / riseTime));
					nowPosY = endPosY + (curvePos * length);
				}
				else
				{
					curvePos = curve.Evaluate(time / riseTime);
					// Rising example: start Y 0, end Y 20 and a curve value of 0.5 at half time
					// give a height of 0 + 0.5 × 20 = 10.
					nowPosY = startY + (curvePos * length);
				}

				transform.SetPositionY(nowPosY);
				time += Time.deltaTime;

				yield return 0;
			}

			// Snaps to the exact target height, since the last frame's curve sample may stop short
			// of it.
			transform.SetPositionY(endPosY);

			if (!isLanding)
			{
				// Only after a rise are the pending event trigger objects cleared.
				EventManager.onTriggerObject.Clear();
			}
		}

		/// <summary>
		/// 空気船の卵のスケール変更
		/// </summary>
		/// <param name="isLanding">If set to <c>true</c> is landing.</param>
		/// <param name="fadeTime">Fade time.</param>
		private void Scaling(bool isLanding, float fadeTime)
		{
			// Start fills ringEffectObj, so any call made before Start has run does nothing.
			if (ringEffectObj == null)
			{
				return;
			}

			var max = ringEffectObj.Length;
			for (int i = 0; i < max; ++i)
			{
				StartCoroutine(ScalingCoroutine(ringEffectObj[i],
					isLanding ? Vector3.zero : ringEffectObjScale[i], fadeTime));
			}
		}

		private Transform[] ringEffectObj;
		private Vector3[] ringEffectObjScale;

		/// <summary>
		/// 空気船の卵のスケール変更
		/// </summary>
		/// <returns>The coroutine.</returns>
		/// <param name="ringEffect">Ring effect.</param>
		/// <param name="toScale">To scale.</param>
		/// <param name="fadeTime">Fade time.</param>
		private IEnumerator ScalingCoroutine(Transform ringEffect, Vector3 toScale, float fadeTime)
		{
			// A duration within 0.001 of zero sets the target scale at once.
			if (fadeTime.SafeEquals(0f, 0.001f))
			{
				ringEffect.localScale = toScale;
				yield break;
			}

			float time = 0;

			// Scale moves in a straight line toward the target at a constant rate of distance
			// divided by duration, and is set exactly to the target at the end.
			Vector3 addVec = toScale - ringEffect.transform.localScale;
			float addScale = addVec.magnitude / fadeTime;

			while (time <= fadeTime)
			{
				if (Pauser.isPause)
				{
					yield return 0;
					continue;
				}

				ringEffect.localScale += addVec.normalized * (addScale * Time.deltaTime);
				time += Time.deltaTime;

				yield return 0;
			}

			ringEffect.localScale = toScale;
		}

		/// <summary>
		/// 空気船に演出で乗る
		/// </summary>
		public void EventRide()
		{
			// Mounts at once for a scripted scene: the camera aim, fog and ring scale are applied
			// with zero duration, and the craft is placed at risePosY already riding.
			mainCameraAimOffset = MainCameraControl.GetAimOffset();
			StartCoroutine(MainCameraControl.UpdateAimOffset(aimOffset, 0));
			StartCoroutine(SceneManager.UpdateFogCoroutine(fogName, 0, 0, 1));
			Scaling(false, 0);
			animator.Play("f_skyLoop");
			hitCol.enabled = false;
			col.isTrigger = false;
			isPropeller = true;

			GuiManager.CloseCommonWindow();
			FieldPartyManager.PartyStateChange(PartyState.EMPTY_STATE, null);

			transform.position = new Vector3(transform.position.x, risePosY, transform.position.z);
			// The craft's mounted position and facing are stored through
			// Common.SaveAirShipTransform.
			Common.SaveAirShipTransform(transform.position, transform.forward);
			FieldPartyManager.FadeAlpha(1, 0, 0);
			MainCameraControl.TargetName = transform;
			FieldPartyManager.SetPartyActive(false);
			isRiding = true;
			// The party manager's flag mirrors the riding state set just above.
			FieldPartyManager.isAirShip = isRiding;

			PlaySE(SEType.EVENT_RIDE);
		}

		/// <summary>
		/// 空より卵状態へ
		/// </summary>
		private IEnumerator Descent()
		{
			// Clearing isRiding stops Update's flight control, so Update does not start this
			// coroutine again.
			isAction = true;
			isRiding = false;

			// Camera, aim and fog are only reverted when an actual landing is going to happen.
			if (isDescent)
			{
				col.isTrigger = true;

				MainCameraControl.MoveToLookAtPosition((Vector3)hitGround, riseTime, CAMERA_MOVE_TYPE.NONE, Common.CAMERA_MOVE_NONE, Common.CAMERA_MOVE_NONE);
				StartCoroutine(MainCameraControl.UpdateAimOffset(mainCameraAimOffset, riseTime));
				StartCoroutine(SceneManager.UpdateFogCoroutine(fogName, riseTime, 1, 0));
			}

			SetCrossFadeAnimation("f_skyEnd", 0.1f);
			// Pitch and bank are levelled before the descent, keeping only the heading.
			transform.SetEulerAngles(0, transform.eulerAngles.y, 0);
			angleZ = 0f;

			// エフェクトをを出す
			PlayEffect(true);

			// Lowers the craft to the target height: the ground point for a landing, or the wall
			// hit point when the landing was cancelled.
			yield return StartCoroutine(RideMoveCoroutine(((Vector3)hitGround).y, true));

			// 下降した
			if (isDescent)
			{
				while (MainCameraControl.IsUpdateAim)
				{
					yield return 0;
				}

				MainCameraControl.SetAimOffset(mainCameraAimOffset);
				PlayEffect(false);

				isPropeller = false;

				//イベントの当たり判定を消す
				EventManager.onTriggerObject.Clear();

				// The idle loop is queued after the end animation, and the party is placed at the
				// craft's transform before being made active again.
				SetCrossFadeQueuedAnimation("f_idleLoop", 0.1f);
				FieldPartyManager.SetPartyPosition(transform, false);

				MainCameraControl.UpdateLeader();
				MainCameraControl.SetTargetFollow();

				FieldPartyManager.SetPartyActive(true);

				// The party is moved to a free spot beside the craft, found by
				// DescentPlayerPosition, while the fade runs.
				yield return StartCoroutine(FieldPartyManager.AirShipCoroutine(DescentPlayerPosition(), 0, 1, fadeTime, false));
				Common.SaveAirShipTransform(transform.position, transform.forward);
				FieldPartyManager.PartyStateChange(PartyState.FIELD_STATE, null);
				// Ground state is restored: the solid body is on again and the boarding prompt can
				// be shown again.
				hitCol.enabled = true;
				FieldPartyManager.isNearAirShip = false;
			}
			else
			{
				// Landing was cancelled, so the craft climbs back to risePosY and riding resumes
				// from rest.
				SetCrossFadeAnimation("f_skyStart", 0.1f);
				SetPlayQueuedAnimation("f_skyLoop");

				yield return StartCoroutine(RideMoveCoroutine(risePosY, false));

				// エフェクトをを出す
				PlayEffect(false);
				isRiding = true;
				moveVelocity = 0f;
			}

			// Landing state is cleared in both outcomes, so a new confirm press must run a fresh
			// search.
			hitGround = null;
			isDescent = false;
			isAction = false;
		}

		/// <summary>
		/// 法線のベクトルに傾ける
		/// </summary>
		/// <returns>The correction.</returns>
		/// <param name="normal">Normal.</param>
		private IEnumerator AngleCorrection(Vector3 normal)
		{
			// Turns about the local X axis at a steady rate, covering in riseTime the angle
			// between the craft's up and the given normal.
			float addAngleX = Vector3.Angle(transform.up, normal) / riseTime;
			float time = 0;

			while (time <= riseTime)
			{
				Quaternion q = Quaternion.AngleAxis(addAngleX * Time.deltaTime, Vector3.right);
				transform.localRotation = q * transform.localRotation;

				time += Time.deltaTime;
				yield return 0;
			}
		}

		/// <summary>
		/// 空気船に降りるときのプレイヤーのポジション決め
		/// </summary>
		/// <returns>The player position.</returns>
		private Vector3 DescentPlayerPosition()
		{
			// Tries to put the party just outside the solid sphere: right, then left, then behind,
			// then ahead, taking the first direction with no wall within the radius plus twice the
			// collision radius.
			Vector3 ret = transform.position;

			float halfWidth = rayStartPos.width / 2;
			float halfHeight = rayStartPos.height / 2;

			RaycastHit hit;
			if (!Physics.Raycast(ret, transform.right, out hit, hitCol.radius + FieldPartyManager.CollisionRadius * 2, wallLayerMask))
			{
				// The party is placed at the radius plus one collision radius, which leaves a
				// margin before the wall distance that was checked.
				ret += transform.right * (hitCol.radius + FieldPartyManager.CollisionRadius);
			}
			else if (!Physics.Raycast(ret, -transform.right, out hit, hitCol.radius + FieldPartyManager.CollisionRadius * 2, wallLayerMask))
			{
				ret += -transform.right * (hitCol.radius + FieldPartyManager.CollisionRadius);
			}
			else if (!Physics.Raycast(ret, -transform.forward, out hit, hitCol.radius + FieldPartyManager.CollisionRadius * 2, wallLayerMask))
			{
				ret += -transform.forward * (hitCol.radius + FieldPartyManager.CollisionRadius);
			}
			else if (!Physics.Raycast(ret, transform.forward, out hit, hitCol.radius + FieldPartyManager.CollisionRadius * 2, wallLayerMask))
			{
				ret += transform.forward * (hitCol.radius + FieldPartyManager.CollisionRadius);
			}
			else
			{
				// Adding ret and then subtracting it leaves only the offset, so these are four
				// diagonal directions built from half the width and half the height of
				// rayStartPos.
				Vector3 tl = ret + (transform.right * halfWidth + transform.forward * halfHeight) - ret;
				Vector3 tr = ret + (transform.right * halfWidth + -transform.forward * halfHeight) - ret;
				Vector3 bl = ret + (-transform.right * halfWidth + transform.forward * halfHeight) - ret;
				Vector3 br = ret + (-transform.right * halfWidth + -transform.forward * halfHeight) - ret;

				if (!Physics.Raycast(ret, tl.normalized, out hit, hitCol.radius + FieldPartyManager.CollisionRadius * 2, wallLayerMask))
				{
					ret += tl.normalized * (hitCol.radius + FieldPartyManager.CollisionRadius);
				}
				else if (!Physics.Raycast(ret, tr.normalized, out hit, hitCol.radius + FieldPartyManager.CollisionRadius * 2, wallLayerMask))
				{
					ret += tr.normalized * (hitCol.radius + FieldPartyManager.CollisionRadius);
				}
				else if (!Physics.Raycast(ret, bl.normalized, out hit, hitCol.radius + FieldPartyManager.CollisionRadius * 2, wallLayerMask))
				{
					ret += bl.normalized * (hitCol.radius + FieldPartyManager.CollisionRadius);
				}
				else if (!Physics.Raycast(ret, br.normalized, out hit, hitCol.radius + FieldPartyManager.CollisionRadius * 2, wallLayerMask))
				{
					ret += br.normalized * (hitCol.radius + FieldPartyManager.CollisionRadius);
				}
			}

			// When every direction is blocked, the craft's own position is returned.
			return ret;
		}

		private void PlaySE(SEType type)
		{
			// Repeated requests for the same sound do nothing, which lets Update call this on
			// every frame.
			if(nowSeType == type)
			{
				return;
			}

			switch(type)
			{
				case SEType.RISE:
					SoundManager.PlaySEWithSheet(seSheetName, seRiseId, AudioPlayerCri.seCategory.seCategoryMain);
					nowSeType = SEType.RISE;
					break;
				case SEType.DROP:
					// Each case stops the sound ids listed in its own case and then plays its own
					// id from the same sheet.
					SoundManager.StopSE(seSheetName, seMoveId);
					SoundManager.StopSE(seSheetName, seWaitId);
					SoundManager.StopSE(seSheetName, seEventRideId);
					SoundManager.PlaySEWithSheet(seSheetName, seDropId, AudioPlayerCri.seCategory.seCategoryMain);
					nowSeType = SEType.DROP;
					break;
				case SEType.MOVE:
					SoundManager.StopSE(seSheetName, seRiseId);
					SoundManager.StopSE(seSheetName, seWaitId);
					SoundManager.StopSE(seSheetName, seEventRideId);
					SoundManager.PlaySEWithSheet(seSheetName, seMoveId, AudioPlayerCri.seCategory.seCategoryMain);
					nowSeType = SEType.MOVE;
					break;
				case SEType.WAIT:
					SoundManager.StopSE(seSheetName, seRiseId);
					SoundManager.StopSE(seSheetName, seMoveId);
					SoundManager.PlaySEWithSheet(seSheetName, seWaitId, AudioPlayerCri.seCategory.seCategoryMain);
					nowSeType = SEType.WAIT;
					break;
				case SEType.EVENT_RIDE:
					SoundManager.PlaySEWithSheet(seSheetName, seEventRideId, AudioPlayerCri.seCategory.seCategoryMain);
					nowSeType = SEType.EVENT_RIDE;
					break;
			}
        }

		private enum SEType
		{
			RISE,
			DROP,
			MOVE,
			WAIT,
			EVENT_RIDE,
        }
	}
}
