/*
 * Drives one attack hit volume for a battle action: Create places and sizes a trigger collider
 * from collision data, then starts LifeTimeCoroutine, which waits out a delay, steps the volume
 * each physics frame and finally destroys the object. Progress runs either on a clock against time
 * windows or by step indexes that the movement routines advance when each motion finishes.
 * ControlUpdate picks the current control step, moves and scales the volume and sweeps for
 * contacts. Every contact, whether from a sweep or a trigger callback, funnels into HitEvent,
 * which filters targets, throttles repeats, computes damage and applies buffs, debuffs and pushes.
 * Start, hit, miss and end are reported back to the owning BattleActionSequence.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

namespace Elvezo
{
	/*************************************************************************
	 *	@brief	BATTLE - コリジョン（攻撃当たり判定）クラス
	 ************************************************************************/
	public class BattleHitCollision : BaseMonoBehaviour
	{
		// 接触履歴
		private struct HitData
		{
			/// <summary>
			/// Per-contact record keyed by character plus manage-parameter index, so the same
			/// character can be hit separately by each processing step; hitCount and lastHitTime
			/// enforce maxHit and hitInterval.
			/// </summary>
			public BattleCharacter battleChara;
			public int manageParamIndex;
			public short hitCount;
			public float lastHitTime;
		}

		// 発動者情報
		private BattleActionSequence btlActSeq = null;
		/// <summary>
		/// Filled by ParameterManager in Create; its colParam.life is decremented on each accepted
		/// hit, and its parameter lists drive both movement and damage.
		/// </summary>
		private BattleCollisionData colData;
		private BattleCharacter userBattleChara = null;
		private BattleCharacter targetBattleChara = null;
		/// <summary>
		/// Taken from the sequence rather than the user argument; damage, range bonuses, drains and
		/// buff chances are read from this character, while HP damage and heal events credit
		/// userBattleChara.
		/// </summary>
		private BattleCharacter orgUserChara = null; // 発動者のオリジナルキャラクタを格納
		private int skillId = -1;
		private SkillData skillData;

		/// <summary>
		/// Set when the configured life is negative; HitEvent then skips the life check, so the
		/// volume can hit without limit until its time or steps run out.
		/// </summary>
		private bool infiniteLife = false;
		private bool timeControl = false;
		private float timeCount = 0.0f;
		/// <summary>
		/// Step index used only when timeControl is false; AddProgressIndex moves it past modifier
		/// entries so it always lands on a main manage entry or past the end of the list.
		/// </summary>
		private int progressIndexManage = 0; // 描写単位で処理パラメーターを移行するため
		private int progressIndexControl = 0; // 描写単位で移行パターンを移行するため
		private BattleCollisionData.COLLISION collisionType = BattleCollisionData.COLLISION.CUBE;
		private BoxCollider boxCol = null;
		private CapsuleCollider capsuleCol = null;
		private SphereCollider sphereCol = null;
		private List<HitData> hitDataList = new List<HitData>();
		/// <summary>
		/// Starts at -1 so the first ControlUpdate always sees a change and initialises the
		/// per-step state (start position, timers, boomerang flag).
		/// </summary>
		private int lastCtrlParamIndex = -1;

		private Vector3 ctrlStartPos = Vector3.zero;
		private Vector3 prevFramePos = Vector3.zero;
		private float ctrlRunningTime = 0.0f;
		private float circleTimer = 0.0f;
		private bool isReturnBoomerang = false;

		/// <summary>
		/// Percentage passed through to BattleCommon.GetDamage; 100 is the neutral default.
		/// </summary>
		private short colValueRatio = 100;
		/// <summary>
		/// Negative means off; any value of zero or more turns every hit into a fixed attack of
		/// this amount, split across maxHit.
		/// </summary>
		private int phaseShiftDamageValue = -1;

		private bool debugLog = false;

		private bool isExtraAttack = false;

		// ストーカー位置情報
		private int elvezoUserId = -1;

		//---------------------------------------------
		private int NowManageParamIndex
		{
			// In time mode this is the first entry that is not a modifier type and whose
			// [startTime, endTime] window contains timeCount, or -1 when no window matches; in
			// step mode it is the progress index.
			get
			{
				if(timeControl)
				{
					return (colData.manageParamList.FindIndex(x =>
					{
						if(BattleCommon.IsManageTypeCollision(x.valueType)) return false;
						return (x.startTime <= timeCount && timeCount <= x.endTime);
					}));
				}

				return progressIndexManage;
			}
		}

		private int NowCtrlParamIndex
		{
			get
			{
				if(timeControl)
				{
					// Same rule for control entries: the first window containing timeCount wins,
					// and -1 means no motion this frame.
					return (colData.ctrlParamList.FindIndex(x => x.startTime <= timeCount && timeCount <= x.endTime));
				}

				return progressIndexControl;
			}
		}

		//---------------------------------------------
		private List<CollisionManageParameter> GetNowPowerManageParamList()
		{
			// These wrappers differ only in the BattleCommon predicate; each returns null when no
			// entry of that kind is active.
			return GetNowManageParamList(BattleCommon.IsPowerManageCollision);
		}

		private List<CollisionManageParameter> GetNowBuffManageParamList()
		{
			return GetNowManageParamList(BattleCommon.IsBuffManageCollision);
		}

		private List<CollisionManageParameter> GetNowDebuffManageParamList()
		{
			return GetNowManageParamList(BattleCommon.IsDebuffManageCollision);
		}

		private List<CollisionManageParameter> GetNowAddBuffDebuffParamList()
		{
			return GetNowManageParamList(BattleCommon.IsAddBuffDebuffCollision);
		}

		private List<CollisionManageParameter> GetNowMoveManageParamList()
		{
			return GetNowManageParamList(BattleCommon.IsMoveManageCollision);
		}

		/// <summary>
		/// Collects the modifier entries active right now. An entry qualifies when its own time
		/// window contains timeCount, or when both its times are negative and it belongs to the
		/// current main entry. Example: [A main, B power, C main, D buff], all with negative times
		/// and NowManageParamIndex 2: D's owner is C at index 2 so D is included; B's owner is A at
		/// index 0 so B is left out.
		/// </summary>
		private List<CollisionManageParameter> GetNowManageParamList(Func<short,bool> isManageCollisionMethod)
		{
			List<CollisionManageParameter> nowManageParamList = new List<CollisionManageParameter>();

			for(int paramIndex = 0;paramIndex < colData.manageParamList.Count;paramIndex++)
			{
				CollisionManageParameter manageParam = colData.manageParamList[paramIndex];

				// Searches backwards from paramIndex for the nearest entry that is not a modifier
				// type; that entry is the owner the modifier is attached to.
				int lastNowManageParamIndex = colData.manageParamList.FindLastIndex(paramIndex, x =>
				{
					return (BattleCommon.IsManageTypeCollision(x.valueType) == false);
				});

				if(isManageCollisionMethod(manageParam.valueType) == true)
				{
					if((manageParam.startTime <= timeCount && timeCount <= manageParam.endTime) ||
					   (manageParam.startTime < 0.0f && manageParam.endTime < 0.0f && lastNowManageParamIndex == NowManageParamIndex))
					{
						nowManageParamList.Add(manageParam);
					}
				}
			}

			// Returns null instead of an empty list, so callers test with IsNullOrEmpty before
			// indexing.
			return ((nowManageParamList.Count > 0)? nowManageParamList : null);
		}

		//---------------------------------------------
		public bool Create(
			BattleActionSequence seq, BattleCharacter user, BattleCharacter target,
			int collisionId, int skillId, float delayTime, short colValueRatio, int phaseShiftDamageValue, bool isExtraAttack = false
		)
		{
			// A null user or target aborts before any component is added, so a false result leaves
			// the GameObject untouched; the caller must clean it up.
			if(user == null)
			{
				Debug.LogWarning("ユーザーが存在しません。");
				return false;
			}

			if(target == null)
			{
				Debug.LogWarning("ターゲットが存在しません。");
				return false;
			}

			//
			timeCount = 0.0f;
			// Both step indexes restart at the first entry; the counters must be zero before the
			// coroutine reads them.
			progressIndexManage = 0;
			progressIndexControl = 0;

			//
			btlActSeq = seq;
			userBattleChara = user;
			targetBattleChara = target;
			this.skillId = skillId;

			this.colValueRatio = colValueRatio;
			this.phaseShiftDamageValue = phaseShiftDamageValue;

			this.isExtraAttack = isExtraAttack;

			// Cached here because the sequence is not queried again for this id when counter or
			// debuff-ignore checks run.
			elvezoUserId = seq.ElvezoUserId;

			// スキルのオーナーキャラクターを保持
			orgUserChara = seq.OrgUserChara;

			// スキルデータ参照
			if(ParameterManager.GetSkillData(skillId, out skillData) == false) Debug.LogWarning("スキルデータ取得失敗");

			// コリジョンデータ参照
			if(ParameterManager.GetBattleCollisionData(collisionId, out colData) == false)
			{
				Debug.LogWarning("コリジョンデータの取得に失敗しました。");
				return false;
			}

			//
			infiniteLife = (colData.colParam.life < 0.0f);
			timeControl = (colData.colParam.endTime > 0.0f);

			// A kinematic Rigidbody lets the trigger collider receive OnTriggerEnter/OnTriggerStay
			// callbacks without the physics engine moving the object.
			Rigidbody rigidbody = this.gameObject.AddComponent<Rigidbody>();
			rigidbody.isKinematic = true;

			// 初期位置設定
			Vector3 startPos = Vector3.zero;
			// An unmatched start point leaves the volume at the world origin.
			switch((BattleCollisionData.START_POINT)colData.colParam.startPoint)
			{
				case BattleCollisionData.START_POINT.USER:
				{
					startPos = userBattleChara.transformTarget.position;
					break;
				}
				case BattleCollisionData.START_POINT.TARGET:
				{
					startPos = targetBattleChara.transformTarget.position;
					break;
				}
				case BattleCollisionData.START_POINT.CENTER:
				{
					startPos = MainCameraControl.ScreenCenterWorldPosition;
					break;
				}
			}

			// Position is set before the rotation so that the offsets below, applied after
			// rotation, follow the rotated local axes.
			this.transform.position = startPos;

			// 初期回転設定
			Quaternion startRot = Quaternion.identity;
			switch((BattleCollisionData.START_ROT)colData.colParam.startRot)
			{
				case BattleCollisionData.START_ROT.NONE:
				{
					// With NONE, the rotation follows whichever character the start point was
					// taken from; a CENTER start keeps identity.
					if((BattleCollisionData.START_POINT)colData.colParam.startPoint == BattleCollisionData.START_POINT.USER)
					{
						startRot = userBattleChara.transformTarget.rotation;
					}
					else if((BattleCollisionData.START_POINT)colData.colParam.startPoint == BattleCollisionData.START_POINT.TARGET)
					{
						startRot = targetBattleChara.transformTarget.rotation;
					}
					break;
				}
				case BattleCollisionData.START_ROT.USER:
				{
					startRot = userBattleChara.transformTarget.rotation;
					break;
				}
				case BattleCollisionData.START_ROT.TARGET:
				{
					startRot = targetBattleChara.transformTarget.rotation;
					break;
				}
				case BattleCollisionData.START_ROT.ORIGIN:
				{
					break;
				}
			}
			
			this.transform.rotation = startRot;

			// 初期位置補正
			if(colData.colParam.offsetX != 0) this.transform.position += (this.transform.right * colData.colParam.offsetX);
			// Each offset is added along the current local axis. Example: facing +Z with offsetZ 2
			// and offsetY 1, the volume moves 2 forward and 1 up from the start point.
			if(colData.colParam.offsetY != 0) this.transform.position += (this.transform.up * colData.colParam.offsetY);
			if(colData.colParam.offsetZ != 0) this.transform.position += (this.transform.forward * colData.colParam.offsetZ);

			// ユーザーの装備テーブルからコリジョン範囲の追加％取得
			float rangeAddRate = 0;

			// Only one range bonus applies, chosen by collision kind in this order; a collision
			// that is none of the three gets no bonus.
			if(colData.IsAttackCollision)
			{
				rangeAddRate = orgUserChara.charaParam.AttackRange;
			}
			else if(colData.IsHealCollision)
			{
				rangeAddRate = orgUserChara.charaParam.HealRange;
			}
			else if(colData.IsSupportCollision)
			{
				rangeAddRate = orgUserChara.charaParam.SupportRange;
			}

			// コリジョン生成
			collisionType = (BattleCollisionData.COLLISION)colData.colParam.colType;
			// The collider starts disabled so nothing can register before the delay ends; the
			// coroutine enables it.
			if(collisionType == BattleCollisionData.COLLISION.CUBE)
			{
				boxCol = this.gameObject.AddComponent<BoxCollider>();
				boxCol.enabled = false;
				boxCol.isTrigger = true;
				Vector3 v = Vector3.zero;
				v.x = colData.colParam.size1;
				v.y = 10.0f;
				v.z = colData.colParam.size2;
				// Box height is fixed at 10 before scaling, so only the footprint follows the
				// data. Example: size1 4, size2 2 and a 25% bonus give (5, 12.5, 2.5).
				boxCol.size = v + (v * (rangeAddRate / 100));
			}
			else if(collisionType == BattleCollisionData.COLLISION.CAPSULE)
			{
				capsuleCol = this.gameObject.AddComponent<CapsuleCollider>();
				capsuleCol.enabled = false;
				capsuleCol.isTrigger = true;
				// Radius and height grow by the same percentage. Example: radius 1.0 with a 20%
				// bonus becomes 1.2.
				capsuleCol.radius = colData.colParam.size1 + (colData.colParam.size1 * (rangeAddRate / 100));
				capsuleCol.height = colData.colParam.size2 + (colData.colParam.size2 * (rangeAddRate / 100));
			}
			else
			{
				sphereCol = this.gameObject.AddComponent<SphereCollider>();
				sphereCol.enabled = false;
				sphereCol.isTrigger = true;
				sphereCol.radius = colData.colParam.size1 + (colData.colParam.size1 * (rangeAddRate / 100));
			}

			// 初期サイズ設定
			float scale = colData.colParam.scale;
			// The transform scale is applied on top of the collider size; ChangeScale later
			// changes only this transform scale.
			this.transform.SetLocalScale(scale, scale, scale);

			// レイヤー情報設定
			this.gameObject.ChangeLayer("HitCollision");
			this.gameObject.tag = "HitCollision";

			// 生成開始
			this.StartCoroutine(this.LifeTimeCoroutine(delayTime));

			// Success only means the volume was built; the delay, hits and destruction all happen
			// later in LifeTimeCoroutine.
			return true;
		}

		//---------------------------------------------
		private IEnumerator LifeTimeCoroutine(float delayTime)
		{
			// Runs one volume from start to destruction; it must be started only once, by Create.
			if(debugLog) Debug.Log("コリジョン生成開始");

			//
			if(delayTime > 0.0f)
			{
				// The delay uses only frames when the battle is not paused, so pausing stretches
				// the wait in real time.
				float delayTimeCount = 0.0f;
				while(delayTimeCount < delayTime)
				{
					yield return 0;
					// The check comes after the yield, so a frame that ends in pause adds no time.
					if(Pauser.CheckPauseFlag(PAUSE_FLAG.BATTLE) == false) delayTimeCount += Time.deltaTime;
				}
			}

			//
			btlActSeq.CollisionStartEvent(colData.colParam.id);

			//
			this.collider.enabled = true;

			// 一定時間制御の場合 time by time
			this.prevFramePos = this.transform.position;
			// roop is re-evaluated before each wait, so the loop ends on the frame timeCount
			// passes endTime or either step index runs off its list.
			bool roop = true;
			while(roop)
			{
				//
				if(timeControl)
				{
					// Inclusive test: with endTime 1.0 the loop still runs on a frame where
					// timeCount equals exactly 1.0.
					roop = (timeCount <= colData.colParam.endTime);
				}
				else
				{
					// Both lists must still have an entry; whichever runs out first ends the
					// volume.
					roop = (progressIndexManage < colData.manageParamList.Count && progressIndexControl < colData.ctrlParamList.Count);
				}

				//
				if(roop)
				{
					// A paused frame yields without stepping or advancing the clock, so movement
					// and time windows freeze.
					if(Pauser.CheckPauseFlag(PAUSE_FLAG.BATTLE))
					{
						yield return 0;
					}
					else
					{
						//
						yield return new WaitForFixedUpdate();

						//
						this.ControlUpdate();

						//
						timeCount += Time.deltaTime;
					}
				}
			}

			//
			this.HitCheckBetweenPrevFramePosition(); // スロー移動, 高速移動によるコリジョン取りこぼしを防ぐため
			// Runs after the loop so contacts along the last frame's path and at the final
			// position are still counted before the collider is switched off.
			this.HitCheckNowPosition();

			//
			this.collider.enabled = false;

			//
			btlActSeq.CollisionEndEvent(colData.colParam.id);
			if(debugLog) Debug.Log("コリジョン生成終了");
			// Destroying the GameObject ends this coroutine too, so nothing else runs after the
			// end event.
			Destroy(this.gameObject);
		}

		//---------------------------------------------
		private void ControlUpdate()
		{
			// Called once per fixed update from the coroutine; it resets per-step state on a step
			// change, scales, moves, sweeps and then records prevFramePos.
			int nowCtrlParamIndex = this.NowCtrlParamIndex;
			if(lastCtrlParamIndex != nowCtrlParamIndex)
			{
				// Resetting here restarts the timers that the movement routines use for t, and the
				// new start position becomes the origin of the next motion.
				lastCtrlParamIndex = nowCtrlParamIndex;
				ctrlRunningTime = 0.0f;
				circleTimer = 0.0f;
				isReturnBoomerang = false;
				ctrlStartPos = this.transform.position;
			}

			//
			if(nowCtrlParamIndex < 0 || nowCtrlParamIndex >= colData.ctrlParamList.Count)
			{
				// With no valid step the method returns before prevFramePos is updated, so the
				// next sweep covers the whole distance moved since the last valid step.
				if(debugLog) Debug.Log("有効な挙動パラメタがありません");
				return;
			}

			// The previous step's target scale is this step's starting scale; the first step
			// starts from colParam.scale.
			CollisionControlParameter ctrlParam = colData.ctrlParamList[nowCtrlParamIndex];

			//
			float fromScale = (nowCtrlParamIndex > 0)? colData.ctrlParamList[nowCtrlParamIndex-1].changeScale : colData.colParam.scale;

			//
			if(timeControl == true)
			{
				// Fraction of the step's time window already elapsed. Example: window 1.0 to 3.0
				// at timeCount 1.5 gives t 0.25; Mathf.Lerp clamps values outside 0 to 1.
				float t = (timeCount - ctrlParam.startTime) / (ctrlParam.endTime - ctrlParam.startTime);
				ChangeScale(fromScale, ctrlParam.changeScale, t);
			}

			//
			BattleCollisionData.CTRL_TYPE ctrlType = (BattleCollisionData.CTRL_TYPE)ctrlParam.moveType;
			// In step mode only LINER, BOOMERANG, HOMING and WAIT call AddProgressIndex; NONE and
			// CIRCLE never advance, so only time mode can end those steps.
			switch(ctrlType)
			{
				case BattleCollisionData.CTRL_TYPE.NONE:
				{
					break;
				}
				case BattleCollisionData.CTRL_TYPE.LINER:
				{
					LinearMoveUpdate(ref ctrlParam, fromScale);
					break;
				}
				case BattleCollisionData.CTRL_TYPE.CIRCLE:
				{
					CircleMoveUpdate(ref ctrlParam);
					break;
				}
				case BattleCollisionData.CTRL_TYPE.BOOMERANG:
				{
					BoomerangMoveUpdate(ref ctrlParam, fromScale);
					break;
				}
				case BattleCollisionData.CTRL_TYPE.HOMING:
				{
					HomingMoveUpdate(ref ctrlParam, fromScale);
					break;
				}
				case BattleCollisionData.CTRL_TYPE.WAIT:
				{
					WaitUpdate(ref ctrlParam);
					break;
				}
			}

			//
			ctrlRunningTime += Time.deltaTime;

			//
			if(ctrlType != BattleCollisionData.CTRL_TYPE.NONE && ctrlType != BattleCollisionData.CTRL_TYPE.WAIT)
			{
				// Only moving steps sweep here; during NONE or WAIT, contacts come only from the
				// trigger callbacks.
				this.HitCheckBetweenPrevFramePosition();
				this.HitCheckNowPosition();
			}

			//
			prevFramePos = this.transform.position;
		}

		//---------------------------------------------
		private void HitCheckBetweenPrevFramePosition()
		{
			// The cast runs from the current position back toward the previous one, covering the
			// ground skipped between two physics frames.
			Vector3 direction = (prevFramePos - this.transform.position).normalized;
			float distance = Vector3.Distance(prevFramePos, this.transform.position);
			RaycastHit[] hits = null;
			// A cube only passes the null check and casts nothing, so box volumes rely on trigger
			// callbacks for contacts between frames.
			if(collisionType == BattleCollisionData.COLLISION.CUBE)
			{
				if(boxCol == null) return;
			}
			else if(collisionType == BattleCollisionData.COLLISION.CAPSULE)
			{
				if(capsuleCol == null) return;

				// Capsule end centres are placed vertically, ignoring rotation. Example: height 4
				// and radius 1 at y 0 give centres at y 1 and y -1.
				Vector3 p1 = new Vector3(this.transform.position.x, (this.transform.position.y + (capsuleCol.height / 2.0f) - capsuleCol.radius), this.transform.position.z);
				Vector3 p2 = new Vector3(this.transform.position.x, (this.transform.position.y - (capsuleCol.height / 2.0f) + capsuleCol.radius), this.transform.position.z);
				// Only layers in LAYER_MASK_BATTLE_COLLISION are reported.
				hits = Physics.CapsuleCastAll(p1, p2, capsuleCol.radius, direction, distance, Common.LAYER_MASK_BATTLE_COLLISION);
			}
			else
			{
				if(sphereCol == null) return;
				hits = Physics.SphereCastAll(this.transform.position, sphereCol.radius, direction, distance, Common.LAYER_MASK_BATTLE_COLLISION);
			}

			// Own collider and MeshColliders are skipped; every other hit becomes a HitEvent,
			// which does its own filtering and repeat throttling.
			if(hits.IsNullOrEmpty() == false)
			{
				for(int i = 0;i < hits.Length;i++)
				{
					Collider collider = hits[i].collider;
					if(collider.gameObject != this.gameObject && collider.GetType() != typeof(MeshCollider))
					{
						this.HitEvent(collider.gameObject);
					}
				}
			}
		}

		//---------------------------------------------
		private void HitCheckNowPosition()
		{
			// Checks the volume in place; a cube again does nothing here.
			if(collisionType == BattleCollisionData.COLLISION.CUBE)
			{
				if(boxCol == null) return;
			}
			else if(collisionType == BattleCollisionData.COLLISION.CAPSULE)
			{
				if(capsuleCol == null) return;

				// カプセルコライダーにおいて、コライダーを指し示す2点の座標の高低差を、2次元ベクトルの長さに利用
				Vector3 p1 = new Vector3(this.transform.position.x, (this.transform.position.y + (capsuleCol.height / 2.0f) - capsuleCol.radius), this.transform.position.z);
				// The distance between the two centres is used as the cast length. Example: height
				// 4 and radius 1 give centres 2 apart.
				Vector3 p2 = new Vector3(this.transform.position.x, (this.transform.position.y - (capsuleCol.height / 2.0f) + capsuleCol.radius), this.transform.position.z);
				float distance = Mathf.Abs(p2.y - p1.y);
				// A sphere of the capsule radius is swept upward from the upper centre over that
				// length.
				RaycastHit[] hits = Physics.SphereCastAll(p1, capsuleCol.radius, Vector3.up, distance, Common.LAYER_MASK_BATTLE_COLLISION);

				if(hits.IsNullOrEmpty() == false)
				{
					for(int i = 0;i < hits.Length;i++)
					{
						Collider collider = hits[i].collider;
						if(collider.gameObject != this.gameObject && collider.GetType() != typeof(MeshCollider))
						{
							this.HitEvent(collider.gameObject);
						}
					}
				}
			}
			else
			{
				if(sphereCol == null) return;

				// For a sphere the current overlap is read directly, with the same filter on self
				// and MeshColliders.
				Collider[] hitList = Physics.OverlapSphere(this.transform.position, sphereCol.radius, Common.LAYER_MASK_BATTLE_COLLISION);
				foreach(Collider collider in hitList)
				{
					if(collider.gameObject != this.gameObject && collider.GetType() != typeof(MeshCollider))
					{
						this.HitEvent(collider.gameObject);
					}
				}
			}
		}

		//---------------------------------------------
		private void AddProgressIndex()
		{
			// Loops past modifier entries, which belong to the preceding main entry, so the index
			// stops at the next main entry or at Count, which the coroutine then reads as
			// finished.
			for(;;)
			{
				progressIndexManage++; // 先行していく
				if(progressIndexManage >= colData.manageParamList.Count) break;
				CollisionManageParameter manageParam = colData.manageParamList[progressIndexManage];
				if(BattleCommon.IsManageTypeCollision(manageParam.valueType) == false) break;
			}

			// The control index always moves by exactly one, even when the manage index skipped
			// several modifiers.
			progressIndexControl++;
		}

		//---------------------------------------------
		private void ChangeScale(float from, float to, float t)
		{
			// Mathf.Lerp clamps t to 0..1, so overshooting t values hold the target scale.
			float scale = Mathf.Lerp(from, to, t);
			this.transform.SetLocalScale(scale, scale, scale);
		}

		//.............................................
		private void LinearMoveUpdate(ref CollisionControlParameter ctrlParam, float fromScale)
		{
			// moveArgument1 is the speed and moveArgument2 is how far past the target the path
			// extends.
			float moveSpeed = ctrlParam.moveArgument1;
			float moveOffset = ctrlParam.moveArgument2;

			//
			float distance = Common.GetLinearTime(ctrlStartPos, targetBattleChara.transformTarget.position, moveSpeed);
			// The target position is read every frame, so the path follows a moving target.
			Vector3 offset = (targetBattleChara.transformTarget.position - ctrlStartPos).normalized * moveOffset;
			// Destination lies beyond the target along the start-to-target line. Example: start
			// (0,0,0), target (10,0,0), offset 2 gives (12,0,0); a negative offset stops short.
			Vector3 dstPos = targetBattleChara.transformTarget.position + offset;

			//
			float t = (distance <= 0.0f)? 0.0f : ctrlRunningTime / distance;
			// The value from Common.GetLinearTime is used as the step duration; t is elapsed time
			// over it, and Vector3.Lerp clamps it to the destination.
			this.transform.position = Vector3.Lerp(ctrlStartPos, dstPos, t);

			//
			if(timeControl == false)
			{
				ChangeScale(fromScale, ctrlParam.changeScale, t);
			}

			//
			if(t >= 1.0f || distance <= 0.0f)
			{
				// Reached when the duration is complete or the duration is zero or negative, so a
				// zero-distance step ends at once.
				AddProgressIndex();
			}
		}

		//.............................................
		private void CircleMoveUpdate(ref CollisionControlParameter ctrlParam)
		{
			// Circles on the XZ plane around the position where the step began, at speed radians
			// per second and at moveRadius; height stays fixed.
			float moveSpeed = ctrlParam.moveArgument1;
			float moveRadius = ctrlParam.moveArgument2;
			float dirType = ctrlParam.moveArgument3;

			//
			bool isDirTypeOdd = (dirType <= 0);

			//
			circleTimer += (Time.deltaTime * moveSpeed);

			//
			float cosvalue = Mathf.Sin(circleTimer);
			// cosvalue holds the sine and sinvalue the cosine; the dirType swap below exchanges
			// which axis gets which, reversing the direction of turn.
			float sinvalue = Mathf.Cos(circleTimer);
			// Example: at circleTimer 0 with dirType 0 or less, x = start.x + radius and z =
			// start.z; with dirType above 0, x = start.x and z = start.z + radius.
			float x = ctrlStartPos.x + ((isDirTypeOdd)? sinvalue : cosvalue) * moveRadius;
			float y = ctrlStartPos.y;
			float z = ctrlStartPos.z + ((isDirTypeOdd)? cosvalue : sinvalue) * moveRadius;
			// The first frame jumps radius away from the start point, which is the centre and not
			// a point on the circle.
			this.transform.position = new Vector3(x, y, z);
		}

		//.............................................
		private void BoomerangMoveUpdate(ref CollisionControlParameter ctrlParam, float fromScale)
		{
			// Outbound leg goes from the step's start to the target, the return leg comes back;
			// moveArgument2 bends each leg sideways.
			float moveSpeed = ctrlParam.moveArgument1;
			float moveOffset = ctrlParam.moveArgument2;
			float dirType = ctrlParam.moveArgument3;

			//
			bool isDirTypeOdd = (dirType <= 0);

			//
			Vector3 startPos = (isReturnBoomerang)? targetBattleChara.transformTarget.position : ctrlStartPos;
			// Both ends are re-read each frame, so the arc follows a moving target in both
			// directions.
			Vector3 endPos = (isReturnBoomerang)? ctrlStartPos : targetBattleChara.transformTarget.position;
			// The control point starts at the midpoint and is then pushed sideways along the
			// volume's right axis.
			Vector3 controlPos = (Vector3.Lerp(startPos, endPos, 0.5f));

			//
			if(isReturnBoomerang == true)
			{
				// The sign is opposite to the outbound leg; the right axis does not turn, so the
				// two arcs bulge to opposite sides and form a loop.
				controlPos += ((isDirTypeOdd)? this.transform.right * moveOffset : this.transform.right * -moveOffset);
			}
			else
			{
				controlPos += ((isDirTypeOdd)? this.transform.right * -moveOffset : this.transform.right * moveOffset);
			}
            
			//
			float distance = Common.GetLinearTime(startPos, endPos, moveSpeed);
			// ctrlRunningTime is not reset at the turn, so on the return leg t runs from 1 to 2
			// before the subtraction below. Example: duration 2 and running time 3 give 1.5, then
			// 0.5.
			float t = (distance <= 0.0f)? 0.0f : ctrlRunningTime / distance;

			//
			if(isReturnBoomerang) t = t - 1.0f;

			//
			this.transform.position = GetBezierPoint(startPos, controlPos, endPos, t);

			//
			if(timeControl == false)
			{
				if(isReturnBoomerang == false)
				{
					// The outbound leg covers the first half of the scale change and the return
					// leg the second. Example: return t 0.5 gives lerp 0.75.
					ChangeScale(fromScale, ctrlParam.changeScale, (t / 2.0f));
				}
				else
				{
					ChangeScale(fromScale, ctrlParam.changeScale, ((t / 2.0f) + 0.5f));
				}
			}

			//
			if((isReturnBoomerang && t >= 1.0f) || distance <= 0.0f)
			{
				// The step ends only when the return leg is complete, or at once when the duration
				// is zero or negative.
				AddProgressIndex();
			}

			//
			if(isReturnBoomerang == false && t >= 1.0f) isReturnBoomerang = true;
		}

		//.............................................
		private void HomingMoveUpdate(ref CollisionControlParameter ctrlParam, float fromScale)
		{
			float moveSpeed = ctrlParam.moveArgument1;
			float moveOffset = ctrlParam.moveArgument2;
			float moveAngle = ctrlParam.moveArgument3;
			float moveHeight = ctrlParam.moveArgument4;
			float dirType = ctrlParam.moveArgument5;

			//
			bool isDirTypeOdd = (dirType <= 0);

			//
			Vector3 targetPos = (isDirTypeOdd)? targetBattleChara.transformTarget.position : userBattleChara.transformTarget.position;

			// 初期座標に戻す
			float prevEulerAngleZ = this.transform.eulerAngles.z;
			// The Z rotation is set to -moveAngle only to obtain a tilted up vector for the
			// control point, then restored before the position is written.
			this.transform.SetEulerAnglesZ(-moveAngle);

			//
			Vector3 controlPos = (Vector3.Lerp(ctrlStartPos, targetPos, moveHeight));
			// moveHeight picks how far along the straight line the control point sits. Example:
			// 0.5 is the midpoint; moveOffset then lifts it along the tilted up axis.
			controlPos += this.transform.up * moveOffset;

			//
			this.transform.SetEulerAnglesZ(prevEulerAngleZ);

			//
			float distance = Common.GetLinearTime(ctrlStartPos, targetPos, moveSpeed);
			// Same timing rule as the linear move: elapsed time over the duration from
			// Common.GetLinearTime, clamped in GetBezierPoint.
			float t = (distance <= 0.0f)? 0.0f : ctrlRunningTime / distance;
			// With dirType 0 or less the curve goes to the target; otherwise it flies back to the
			// user.
			this.transform.position = GetBezierPoint(ctrlStartPos, controlPos, targetPos, t);

			//
			if(timeControl == false)
			{
				ChangeScale(fromScale, ctrlParam.changeScale, t);
			}

			//
			if(t >= 1.0f || distance <= 0.0f)
			{
				// Ends at the arrival time, or immediately when the duration is zero or negative.
				AddProgressIndex();
			}
		}

		//.............................................
		private void WaitUpdate(ref CollisionControlParameter ctrlParam)
		{
			// moveArgument1 is the wait in seconds of ctrlRunningTime; the volume stays still and
			// sweeps nothing during it.
			float wait = ctrlParam.moveArgument1;

			//
			if(ctrlRunningTime >= wait)
			{
				AddProgressIndex();
			}
		}

		//---------------------------------------------
		private Vector3 GetBezierPoint(Vector3 p0, Vector3 p1, Vector3 p2, float t)
		{
			// Clamping keeps overshooting t at the end point. Example: t 0.5 gives 0.25*p0 +
			// 0.5*p1 + 0.25*p2.
			t = Mathf.Clamp01(t);
			float oneMinusT = 1.0f - t;
			return ((oneMinusT * oneMinusT) * p0) + ((2.0f * oneMinusT) * t * p1) + ((t * t) * p2);
		}

		//---------------------------------------------
		private void OnTriggerEnter(Collider collider)
		{
			// Trigger callbacks feed the same HitEvent as the sweeps; repeats are limited by the
			// hit records, not here.
			this.HitEvent(collider.gameObject);
		}

		//---------------------------------------------
		private void OnTriggerStay(Collider collider)
		{
			// Stay fires on every physics step while overlapping, so maxHit and hitInterval are
			// what space out repeated hits.
			this.HitEvent(collider.gameObject);
		}

		//---------------------------------------------
		private void HitEvent(GameObject goOther)
		{
			// Handles one contact: validation, target filtering, repeat throttling, then damage or
			// healing, status effects, pushes, life use and event reports.
			if(Pauser.CheckPauseFlag(PAUSE_FLAG.BATTLE)) return;
			if(debugLog) Debug.Log("コリジョン接触開始");

			//
			if(infiniteLife == false && colData.colParam.life <= 0.0f)
			{
				// Life is used up by accepted hits across all targets. Example: life 3 allows
				// three hits, after which every contact stops here.
				if(debugLog) Debug.Log("コリジョンの耐久度が0です");
				return;
			}

			//
			int manageParamIndex = NowManageParamIndex;
			// Contacts outside any active manage window, or after the last step, do nothing.
			if(manageParamIndex < 0 || manageParamIndex >= colData.manageParamList.Count)
			{
				if(debugLog) Debug.Log("有効な処理パラメタがありません");
				return;
			}

			//
			CollisionManageParameter manageParam = colData.manageParamList[manageParamIndex];

			// エフェクトシステムで特殊攻撃の場合攻撃種を特殊攻撃に変える
			if(btlActSeq.IsElvezoSysTypeEnable(ELVEZO_SYSTEM_TYPE.CHANGE_SPECIAL) || orgUserChara.IsBuffAny(
				BUFF_TYPE.ZONE_4, BUFF_TYPE.FORCE_SPECIAL_ATTACK
			))
			{
				// Under the effect system's CHANGE_SPECIAL, or with ZONE_4 or FORCE_SPECIAL_ATTACK
				// on the owner, physical and magic variants become the special variant of the same
				// kind; other value types are kept.
				switch((BattleCollisionData.VALUE)(manageParam.valueType))
				{
					case BattleCollisionData.VALUE.PHYSICAL_ATTACK:
					case BattleCollisionData.VALUE.MAGIC_ATTACK:
					{
						manageParam.valueType = (short)BattleCollisionData.VALUE.SPECIAL_ATTACK;
						break;
					}
					case BattleCollisionData.VALUE.PHYSICAL_ATTACK_HP_DRAIN:
					case BattleCollisionData.VALUE.MAGIC_ATTACK_HP_DRAIN:
					{
						manageParam.valueType = (short)BattleCollisionData.VALUE.SPECIAL_ATTACK_HP_DRAIN;
						break;
					}
					case BattleCollisionData.VALUE.PHYSICAL_ATTACK_MP_DRAIN:
					case BattleCollisionData.VALUE.MAGIC_ATTACK_MP_DRAIN:
					{
						manageParam.valueType = (short)BattleCollisionData.VALUE.SPECIAL_ATTACK_MP_DRAIN;
						break;
					}
					case BattleCollisionData.VALUE.PHYSICAL_ATTACK_HP_DRAIN_ALL_HEAL:
					case BattleCollisionData.VALUE.MAGIC_ATTACK_HP_DRAIN_ALL_HEAL:
					{
						manageParam.valueType = (short)BattleCollisionData.VALUE.SPECIAL_ATTACK_HP_DRAIN_ALL_HEAL;
						break;
					}
					case BattleCollisionData.VALUE.PHYSICAL_ATTACK_MP_DRAIN_ALL_HEAL:
					case BattleCollisionData.VALUE.MAGIC_ATTACK_MP_DRAIN_ALL_HEAL:
					{
						manageParam.valueType = (short)BattleCollisionData.VALUE.SPECIAL_ATTACK_MP_DRAIN_ALL_HEAL;
						break;
					}
					case BattleCollisionData.VALUE.PHYSICAL_ATTACK_IGNORE_DEF:
					case BattleCollisionData.VALUE.MAGIC_ATTACK_IGNORE_DEF:
					{
						manageParam.valueType = (short)BattleCollisionData.VALUE.SPECIAL_ATTACK_IGNORE_DEF;
						break;
					}
				}
			}

			// 位相空間と被ダメージ同期とEQ共鳴の共存で位相空間に確率で一定ダメージ増加
			if(phaseShiftDamageValue >= 0)
			{
				// Overrides the value type whatever it was, including the conversion above.
				manageParam.valueType = (short)BattleCollisionData.VALUE.FIX_ATTACK;
				manageParam.argument1 = phaseShiftDamageValue;
				manageParam.argument2 = 1;

				//
				if(manageParam.maxHit > 1)
				{
					// The fixed amount is split over the maximum hit count. Example: 900 with
					// maxHit 3 gives 300 per hit.
					manageParam.argument1 = manageParam.argument1 / manageParam.maxHit;
				}
			}

			//
			BattleCharacter target = goOther.GetComponentInParent<BattleCharacter>();
			// Looks upward from the touched collider, so child colliders of a character count as
			// that character.
			if(target == null)
			{
				if(debugLog) Debug.Log("BattleCharacter以外はコリジョンの対象外です");
				return;
			}

			//
			bool isHpDrainCollision = BattleCommon.IsHpDrainCollision(manageParam.valueType);
			// These flags are taken after the value-type rewrites above, so they reflect the
			// converted type.
			bool isMpDrainCollision = BattleCommon.IsMpDrainCollision(manageParam.valueType);
			bool isHealDrainCollision = BattleCommon.IsHealDrainCollision(ref manageParam);
			bool isHealDrainAllHealCollision = BattleCommon.IsHealDrainAllHealCollision(ref manageParam);

			if(isHealDrainCollision == true)
			{
				// A plain heal drain may only touch the user; the all-heal form accepts anyone on
				// the user's side and rejects the other side.
				if((isHealDrainAllHealCollision == true && target.IsEnemy != userBattleChara.IsEnemy) ||
				   (isHealDrainAllHealCollision == false && target != userBattleChara))
				{
					if(debugLog) Debug.Log("吸収（回復）コリジョンの対象外です");
					return;
				}
			}

			//
			if(target.IsLive == false)
			{
				// Dead players stay hittable only when the skill targets the dead; dead enemies
				// are always skipped.
				if(target.IsEnemy == true || skillData.IsTargetDeadAny == false)
				{
					if(debugLog) Debug.Log("接触相手が死んでいます");
					return;
				}
			}

			//
			if(BattleCommon.IsBuffHealCollision(ref manageParam, BUFF_TYPE.BREAKAWAY) == false && target.IsBuff(BUFF_TYPE.BREAKAWAY) == true)
			{
				// Characters with BREAKAWAY or SELF_BREAKAWAY are skipped unless
				// BattleCommon.IsBuffHealCollision matches this parameter for that same buff.
				if(debugLog) Debug.Log("接触相手が離脱しています");
				return;
			}

			//
			if(BattleCommon.IsBuffHealCollision(ref manageParam, BUFF_TYPE.SELF_BREAKAWAY) == false && target.IsBuff(BUFF_TYPE.SELF_BREAKAWAY) == true)
			{
				if(debugLog) Debug.Log("接触相手が自己離脱しています");
				return;
			}

			//
			var powerManageList = GetNowPowerManageParamList();
			// A power entry whose argument1 equals TARGET_SELECT takes over targeting through
			// its argument2. When none exists, the friendly-fire rules below apply instead.
			int powerStateBadStatusPossibleParamIndex = (powerManageList.IsNullOrEmpty())? -1 : powerManageList.FindIndex(x => ((int)(x.argument1)) == (int)(BattleCollisionData.POWER_MANAGE_TYPE.TARGET_SELECT));

			// ターゲットタイプ処理 ------------------------------
			if(powerStateBadStatusPossibleParamIndex >= 0)
			{
				// 状態異常フラグの場合は対象に関係なくイベントが発生
				BattleCollisionData.TARGET_TYPE targetType = (BattleCollisionData.TARGET_TYPE)((int)(powerManageList[powerStateBadStatusPossibleParamIndex].argument2));
				// An unrecognised target type, like ANYONE, accepts every character.
				switch(targetType)
				{
					case BattleCollisionData.TARGET_TYPE.PLAYER:
					{
						if(target.IsEnemy == true)
						{
							if(debugLog) Debug.Log("コリジョンの対象外です");
							return;
						}
						break;
					}
					case BattleCollisionData.TARGET_TYPE.ENEMY:
					{
						if(target.IsPlayer == true)
						{
							if(debugLog) Debug.Log("コリジョンの対象外です");
							return;
						}
						break;
					}
					case BattleCollisionData.TARGET_TYPE.SELF:
					{
						// SELF accepts only the acting character; TARGET_ONE accepts only the
						// character the action was aimed at.
						if(target != userBattleChara)
						{
							if(debugLog) Debug.Log("コリジョンの対象外です");
							return;
						}
						break;
					}
					case BattleCollisionData.TARGET_TYPE.TARGET_ONE:
					{
						if(target != targetBattleChara)
						{
							if(debugLog) Debug.Log("コリジョンの対象外です");
							return;
						}
						break;
					}
					// These checks replace the friendly-fire rules below; nothing else filters by
					// side when a target selection entry exists.
					case BattleCollisionData.TARGET_TYPE.ANYONE:
					{
						break;
					}
				}
			}
			else if(skillData.IsTargetAll == false)
			{
				// スキルターゲットが自分のみ対応時に自分以外の除外処理（DAT側のターゲット属性は「敵全体」）
				// 強制反撃スキル使用状態異常時は除外処理をしない
				if((skillData.IsTargetSelfAny == false || userBattleChara != target) &&
				   BattleCommon.IsForceUseSkillCollision(manageParam.valueType) == false)
				{
					// 基本的なアタック、回復については誤爆防止の処理を行う
					if(target.IsPlayer == true)
					{
						// A player target is rejected when a player user hits it with a non-heal,
						// or an enemy user hits it with a heal; the two IsHealCollision calls pass
						// different flags, so they can classify one type differently.
						if((userBattleChara.IsPlayer == true && BattleCommon.IsHealCollision(manageParam.valueType,  true,  true) == false) ||
							(userBattleChara.IsEnemy == true && BattleCommon.IsHealCollision(manageParam.valueType, false, false) == true))
						{
							// 吸収（回復）の場合は除外条件が異なる
							if(((isHealDrainCollision == true && target == userBattleChara) ||
							    (isHealDrainAllHealCollision == true && target.IsEnemy == userBattleChara.IsEnemy)) == false)
							{
								// Drain heals that passed the drain check above are let through
								// here.
								if(debugLog) Debug.Log("コリジョンの対象外です");
								return;
							}
						}
					}
					else
					{
						// Mirror image for enemy targets, with player and enemy roles swapped.
						if((userBattleChara.IsEnemy == true && BattleCommon.IsHealCollision(manageParam.valueType,  true,  true) == false) ||
							(userBattleChara.IsPlayer == true && BattleCommon.IsHealCollision(manageParam.valueType, false, false) == true))
						{
							// 吸収（回復）の場合は除外条件が異なる
							if(((isHealDrainCollision == true && target == userBattleChara) ||
							    (isHealDrainAllHealCollision == true && target.IsEnemy == userBattleChara.IsEnemy)) == false)
							{
								if(debugLog) Debug.Log("コリジョンの対象外です");
								return;
							}
						}
					}
				}
			}

			//
			int hitIndex = hitDataList.FindIndex(x => (x.battleChara == target && x.manageParamIndex == manageParamIndex));
			// Records are per character and per manage index, so a new step can hit the same
			// character again from a count of zero.
			if(hitIndex < 0)
			{
				// The first contact is accepted without checking maxHit or hitInterval, so even
				// maxHit 0 gives one hit per character and step.
				HitData hitData = new HitData();
				hitData.battleChara = target;
				hitData.manageParamIndex = manageParamIndex;
				hitData.hitCount = 1;
				hitData.lastHitTime = timeCount;

				hitDataList.Add(hitData);

				// Looks the new record up again after adding it to the list.
				hitIndex = hitDataList.FindIndex(x => (x.battleChara == target && x.manageParamIndex == manageParamIndex));
			}
			else
			{
				// List elements of a struct type are copies, so the changed record is written back
				// below.
				HitData hitData = hitDataList[hitIndex];
				
				// Example: maxHit 3 allows the first hit and two more; the fourth is refused.
				if((hitData.hitCount + 1) > manageParam.maxHit)
				{
					if(debugLog) Debug.Log("コリジョンの最大ヒット数を超えています");
					return;
				}

				// Elapsed time since the last accepted hit must reach the interval. Example:
				// interval 0.5 with the last hit at 1.0 refuses until timeCount reaches 1.5.
				if(manageParam.hitInterval > (timeCount - hitData.lastHitTime))
				{
					if(debugLog) Debug.Log("コリジョンの最低ヒット間隔に達していません");
					return;
				}

				hitData.hitCount++;
				hitData.lastHitTime = timeCount;

				// Writing back is what keeps the new count and time for the next contact.
				hitDataList[hitIndex] = hitData;
			}

			//
			if(BattleCommon.IsMoveCollision(manageParam.valueType))
			{
				// 移動系はここで処理しちゃって処理終了
				if(debugLog) Debug.Log("移動処理開始");
				// Move and forced-skill types return before life is used and before any hit event,
				// so they do not use up the volume.
				MoveTargetPosition(target, ref manageParam);
				return;
			}
			else if(BattleCommon.IsForceUseSkillCollision(manageParam.valueType))
			{
				// 強制反撃系はここで処理しちゃって処理終了
				int skillId = (int)manageParam.argument1;
				// argument1 carries the skill id the target is made to use against the user.
				target.ForceUseSkill(skillId, userBattleChara);
				return;
			}

			//
			Damage valueParam;
			// Heal-drain hits pay out drain stored earlier on the user for this skill id, and
			// apply it to the user.
			if((isHealDrainCollision  == true && target == userBattleChara) ||
			   (isHealDrainAllHealCollision == true && target.IsEnemy == userBattleChara.IsEnemy))
			{
				// 吸収（回復）
				valueParam = new Damage();
				// Nothing is applied when the user has no stored drain for this skill; valueParam
				// then stays a default Damage, whose judge decides the later buff step.
				if((isHpDrainCollision == true && userBattleChara.GetDrainDamageHp(this.skillId, ref valueParam) == true) ||
				   (isMpDrainCollision == true && userBattleChara.GetDrainDamageMp(this.skillId, ref valueParam) == true))
				{
					// The healing goes to userBattleChara, even when the all-heal form touched
					// another ally.
					SetDamageParameter(userBattleChara, ref valueParam, (BattleCollisionData.VALUE)manageParam.valueType);
				}
			}
			else
			{
				// 通常時
				int hitCount = hitDataList.FindAll(x => x.manageParamIndex == manageParamIndex).Count - 1;
				// hitCount counts records for this step across all characters minus one, so it
				// grows with each distinct character hit. Example: three characters hit once each
				// gives 2.
				float distanceXZ = Vector2.Distance(this.transform.GetV2PositionXZ(), target.transformTarget.GetV2PositionXZ());
				// distanceXZ is the horizontal distance from the volume to the target, ignoring
				// height.
				valueParam = BattleCommon.GetDamage(orgUserChara, target, ref manageParam, powerManageList, btlActSeq, skillId, hitCount, distanceXZ, this.colValueRatio, this.isExtraAttack);
				// The dealt damage is applied to the touched target through the judge-based
				// dispatch.
				SetDamageParameter(target, ref valueParam, (BattleCollisionData.VALUE)manageParam.valueType);

				// ダメージ系の吸収（吸血）の場合はここで処理
				if(BattleCommon.IsDamageDrainCollision(ref manageParam))
				{
					// The drain is derived from the HP value just computed and stored on the owner
					// for this skill, ready for a later heal-drain collision to pay out.
					Damage drainDamage = BattleCommon.GetDrainDamage(valueParam.valueHp, ref manageParam);

					if(isHpDrainCollision == true) orgUserChara.SetDrainDamageHp(skillId, drainDamage);
					if(isMpDrainCollision == true) orgUserChara.SetDrainDamageMp(skillId, drainDamage);

					// 敵味方全体にもかける場合
					if(BattleCommon.IsDamageDrainAllHealCollision(ref manageParam))
					{
						// For the all-heal form the same stored drain is also given to the owner's
						// allies as returned by BattleManager.GetOtherBattleChara.
						List<BattleCharacter> otherBattleCharaList = BattleManager.GetOtherBattleChara(orgUserChara, orgUserChara.IsEnemy, true);
						for(int i = 0;i < otherBattleCharaList.Count;i++)
						{
							if(isHpDrainCollision == true) otherBattleCharaList[i].SetDrainDamageHp(skillId, drainDamage);
							if(isMpDrainCollision == true) otherBattleCharaList[i].SetDrainDamageMp(skillId, drainDamage);
						}
					}
				}
			}

			//
			if(valueParam.isCritical && orgUserChara.charaParam.HealHpCritical != 0)
			{
				// Critical hits restore HP and MP to the owner when its parameters grant those
				// passives.
				BattleCommon.HpRecovery(orgUserChara, orgUserChara.charaParam.HealHpCritical, orgUserChara);
			}
			if(valueParam.isCritical && orgUserChara.charaParam.HealMpCritical != 0)
			{
				BattleCommon.MpRecovery(orgUserChara, orgUserChara.charaParam.HealMpCritical);
			}

			// 回避されてない場合はバフ・デバフ処理
			if(valueParam.judge != Damage.JUDGE.MISS)
			{
				//
				if(BattleCommon.IsDebuffHealCollision(manageParam.valueType))
				{
					// Debuff-heal and buff-heal types remove status; every other type tries to add
					// buffs and debuffs instead.
					RemoveDebuffParameter(target, ref manageParam);
				}
				else if(BattleCommon.IsBuffHealCollision(manageParam.valueType))
				{
					RemoveBuffParameter(target, ref manageParam);
				}
				else
				{
					SetBuffDebuffParameter(target, ref manageParam, powerManageList, valueParam.element, valueParam.isCritical);
				}

				// 移動系
				var moveManageList = GetNowMoveManageParamList();
				// Move modifiers attached to the current step push the target after a non-miss
				// hit, one push per modifier.
				if(!moveManageList.IsNullOrEmpty())
				{
					for(int i = 0;i < moveManageList.Count;++i)
					{
						if(debugLog) Debug.Log("移動処理開始");
						var manageParam2 = moveManageList[i];
						MoveTargetPosition(target, ref manageParam2);
					}
				}
			}

			//
			colData.colParam.life--;

			//
			Transform trans = target.transformTarget;
			// A miss still uses up life and is reported as a miss; any other judge fires the hit
			// event.
			if(valueParam.judge == Damage.JUDGE.MISS)
			{
				btlActSeq.CollisionHitMissEvent(colData.colParam.id, trans);
			}
			else
			{
				btlActSeq.CollisionHitEvent(colData.colParam.id, trans, target.IsEnemy, manageParam.valueType, target);

				// The extra target event fires only when the touched character is the one the
				// action was aimed at.
				if(targetBattleChara == target)
				{
					btlActSeq.CollisionHitTargetEvent(colData.colParam.id, trans);
				}
			}
		}

		//---------------------------------------------
		private void SetDamageParameter(BattleCharacter target, ref Damage damage, BattleCollisionData.VALUE colValType)
		{
			// Dispatches by the judge of the computed Damage; a judge not listed here applies
			// nothing.
			switch(damage.judge)
			{
				case Damage.JUDGE.ATK_PHYSIC:
				case Damage.JUDGE.ATK_MAGIC:
				{
					DamageHpParameter(target, ref damage, colValType);
					break;
				}
				case Damage.JUDGE.RATIO_HP:
				case Damage.JUDGE.RATIO_MP:
				case Damage.JUDGE.RATIO_ALL:
				{
					DamageHpMpRatioParameter(target, ref damage, colValType);
					break;
				}
				case Damage.JUDGE.FIX_HP:
				case Damage.JUDGE.FIX_MP:
				case Damage.JUDGE.FIX_ALL:
				{
					DamageHpMpFixParameter(target, ref damage, colValType);
					break;
				}
				case Damage.JUDGE.MISS:
				{
					// On a miss the evading target may recover HP and MP through its passives
					// before the MISS text is shown.
					if(target.charaParam.HealHpAvoid != 0)
					{
						// 回避でHP回復のパッシブを所持していたなら回復する
						BattleCommon.HpRecovery(target, target.charaParam.HealHpAvoid, target);
					}

					if(target.charaParam.HealMpAvoid != 0)
					{
						// 回避でMP回復のパッシブを所持していたなら回復する
						BattleCommon.MpRecovery(target, target.charaParam.HealMpAvoid);
					}

					GuiManager.BattleWindow.ShowHudText(target.transformTarget, null, UiBattleWindow.HUD_TXT_TYPE.MISS);
					break;
				}
				case Damage.JUDGE.HEAL_HP:
				{
					HealHpParameter(target, ref damage);
					break;
				}
				case Damage.JUDGE.HEAL_MP:
				{
					HealMpParameter(target, ref damage);
					break;
				}
				case Damage.JUDGE.HEAL_ALL:
				{
					HealHpParameter(target, ref damage);
					HealMpParameter(target, ref damage);
					break;
				}
			}
		}
		
		//.............................................
		private void DamageHpParameter(BattleCharacter target, ref Damage damage, BattleCollisionData.VALUE colValType)
		{
			// Applies attack damage to HP after reduction, reflection and shields, then checks for
			// counter damage.
			int realDamage = damage.valueHp;

			// ダメージ軽減を反映
			if(target.analyzeParam.isAction)
			{
				// Example: damage 1000 with damageCutRate 0.3 becomes 700; the clamp keeps the
				// factor between 0 and 1.
				realDamage = (int)((float)realDamage * Mathf.Clamp(1.0f - (target.sublimationBonus.damageCutRate), 0.0f, 1.0f));
			}

			// 魔法反射持ち対象の場合は自分に返す
			if(skillData.magicReflection && target.IsBuff(BUFF_TYPE.MAGIC_REFLEC))
			{
				BuffInfo magicReflecInfo = target.charaParam.GetBuffInfo(BUFF_TYPE.MAGIC_REFLEC);
				// The reflected amount is the buff value as a percentage. Example: 700 with value
				// 50 becomes 350.
				realDamage = Mathf.FloorToInt((float)realDamage * (magicReflecInfo.value / 100.0f));

				// カウントアップバフ
				target.CountUpBuffUpdate(BUFF_TYPE.MAGIC_REFLEC);

				// From here the user takes the damage; CheckCounterDamage then returns at once
				// because the target is the user.
				target = userBattleChara;
			}

			// シールド持ちは仮想HPにダメージを肩代わりさせる
			bool useShield = false;
			if((target.IsBuff(BUFF_TYPE.PHYSICAL_SHIELD) && damage.judge == Damage.JUDGE.ATK_PHYSIC) ||
			   (target.IsBuff(BUFF_TYPE.MAGIC_SHIELD) && damage.judge == Damage.JUDGE.ATK_MAGIC))
			{
				useShield = true;
				// The returned amount is shown as damage and taken off realDamage. Example: 350
				// with 300 returned leaves 50 for HP.
				int shieldHp = target.UseShieldHp(realDamage, damage.judge == Damage.JUDGE.ATK_PHYSIC);
				GuiManager.BattleWindow.ShowHudText(target.transformTarget, shieldHp.ToString(), (damage.isCritical ? UiBattleWindow.HUD_TXT_TYPE.CRITICAL : UiBattleWindow.HUD_TXT_TYPE.DAMAGE_HP));

				// 実際のダメージを再計算
				realDamage -= shieldHp;
			}

			//
			if(useShield == false || realDamage > 0)
			{
				// Without a shield the damage is always applied, even at zero; with a shield only
				// a positive remainder reaches HP.
				BattleCommon.HpDamage(this.userBattleChara, target, realDamage, this.skillId, damage.element, damage.isCritical, this.btlActSeq.skillUserList);
				this.CheckHitCombo(target);
			}

			// カウンターダメージ系チェック
			CheckCounterDamage(target, realDamage, colValType);
		}

		//.............................................
		private void DamageHpMpRatioParameter(BattleCharacter target, ref Damage damage, BattleCollisionData.VALUE colValType)
		{
			// -1 marks a part that does not apply; 0 still counts as applied and reaches HpDamage
			// or MpDamage.
			int hpDamage = -1;
			short mpDamage = -1;

			//
			if(damage.judge == Damage.JUDGE.RATIO_HP || damage.judge == Damage.JUDGE.RATIO_ALL)
			{
				// The ratio is of the target's current HP. Example: 5000 HP at ratio 20 gives
				// 1000.
				hpDamage = Mathf.FloorToInt((float)target.charaParam.Hp * (damage.ratio / 100.0f));
			}

			//
			if(damage.judge == Damage.JUDGE.RATIO_MP || damage.judge == Damage.JUDGE.RATIO_ALL)
			{
				// MP uses the same percentage of current MP, truncated to short.
				mpDamage = (short)Mathf.FloorToInt((float)target.charaParam.Mp * (damage.ratio / 100.0f));
			}

			//
			if(hpDamage >= 0)
			{
				BattleCommon.HpDamage(this.userBattleChara, target, hpDamage, this.skillId, damage.element, damage.isCritical, this.btlActSeq.skillUserList);
				this.CheckHitCombo(target);

				// カウンターダメージ系チェック
				CheckCounterDamage(target, hpDamage, colValType);
			}

			//
			if(mpDamage >= 0)
			{
				// The last argument is true only when no HP part was applied for this hit.
				BattleCommon.MpDamage(this.userBattleChara, target, mpDamage, this.skillId, damage.element, (hpDamage < 0));
				this.CheckHitCombo(target);
			}
		}

		//.............................................
		private void DamageHpMpFixParameter(BattleCharacter target, ref Damage damage, BattleCollisionData.VALUE colValType)
		{
			// Fixed damage uses the computed values directly; the same -1 marker rule applies.
			int hpDamage = -1;
			short mpDamage = -1;

			//
			if(damage.judge == Damage.JUDGE.FIX_HP || damage.judge == Damage.JUDGE.FIX_ALL)
			{
				hpDamage = damage.valueHp;
			}

			//
			if(damage.judge == Damage.JUDGE.FIX_MP || damage.judge == Damage.JUDGE.FIX_ALL)
			{
				mpDamage = damage.valueMp;
			}

			//
			if(hpDamage >= 0)
			{
				BattleCommon.HpDamage(this.userBattleChara, target, hpDamage, this.skillId, damage.element, damage.isCritical, this.btlActSeq.skillUserList);
				this.CheckHitCombo(target);

				// カウンターダメージ系チェック
				CheckCounterDamage(target, hpDamage, colValType);
			}

			//
			if(mpDamage >= 0)
			{
				// As in the ratio case, the flag reports whether an HP part was skipped.
				BattleCommon.MpDamage(this.userBattleChara, target, mpDamage, this.skillId, damage.element, (hpDamage < 0));
				this.CheckHitCombo(target);
			}
		}

		//.............................................
		private void CheckCounterDamage(BattleCharacter orgTarget, int orgDmgValue, BattleCollisionData.VALUE colValType)
		{
			// ダメージを与えた対象が自分自身なら無視
			if(orgTarget == userBattleChara) return;

			// Sums every counter source as a share of the damage taken, then returns it to the
			// user as one physical hit.
			int counterValue = 0;

			//
			if(this.elvezoUserId >= 0)
			{
				BattleCharacter elvezoUserBtlChara = BattleManager.GetBattleChara(this.elvezoUserId);
				// Applies only when the damaged player is the stalker-position character and the
				// COUNTER effect is active.
				if(orgTarget.IsPlayer && orgTarget == elvezoUserBtlChara && btlActSeq.IsElvezoSysTypeEnable(ELVEZO_SYSTEM_TYPE.COUNTER) == true)
				{
					// ダメージ受領者がストーカーで、エフェクトシステムでカウンター＆成功している場合

					float counterRate = btlActSeq.GetElvezoSysValue(ELVEZO_SYSTEM_TYPE.COUNTER);
					if(counterRate > 0.0f)
					{
						// Example: 1000 damage at counter rate 30 adds 300; each source is floored
						// on its own.
						counterValue += Mathf.FloorToInt((float)orgDmgValue * (counterRate / 100.0f));

						// Eyes演出
						orgTarget.EyeFlash();
					}
				}
			}

			//
			if(orgTarget.IsPlayer && orgTarget.IsPassiveSkill(BUFF_TYPE.DAMAGE_COUNTER))
			{
				PassiveSkillData passiveSkill = orgTarget.GetPassiveSkillData(BUFF_TYPE.DAMAGE_COUNTER);
				// A DAMAGE_COUNTER passive adds its value as a percentage of the damage.
				counterValue += Mathf.FloorToInt((float)orgDmgValue * ((float)passiveSkill.value / 100.0f));
			}

			// 挑発中はダメージ反射で合わせてダメージを返す
			if(userBattleChara.IsDebuff(DEBUFF_TYPE.CONFUSION))
			{
				if(colValType == BattleCollisionData.VALUE.PHYSICAL_ATTACK || colValType == BattleCollisionData.VALUE.MAGIC_ATTACK || colValType == BattleCollisionData.VALUE.SPECIAL_ATTACK || colValType == BattleCollisionData.VALUE.PHYSICAL_ATTACK_IGNORE_DEF || colValType == BattleCollisionData.VALUE.MAGIC_ATTACK_IGNORE_DEF || colValType == BattleCollisionData.VALUE.SPECIAL_ATTACK_IGNORE_DEF || colValType == BattleCollisionData.VALUE.RATIO_ATTACK || colValType == BattleCollisionData.VALUE.FIX_ATTACK)
				{
					// When the user carries CONFUSION, direct attack types return the debuff's
					// value as a percentage of the damage.
					DebuffInfo confusion = userBattleChara.charaParam.GetDebuffInfo(DEBUFF_TYPE.CONFUSION);
					counterValue += Mathf.FloorToInt((float)orgDmgValue * ((float)(confusion.value) / 100.0f));
				}
			}

			// ダメージカウンター値があるなら
			if(counterValue > 0)
			{
				// Counter damage is physical, non-critical and without element. Example: 1000
				// damage with a 20% passive and 10% confusion returns 300.
				Damage counterDamage = new Damage();
				counterDamage.judge = Damage.JUDGE.ATK_PHYSIC;
				counterDamage.valueHp = counterValue;
				counterDamage.isCritical = false;
				counterDamage.elvezoSysDmg = false;
				counterDamage.element = ELEMENT.NONE;
				counterDamage.ratio = 0;
				// The counter targets the user, so its own CheckCounterDamage returns at once and
				// the counters do not chain.
				DamageHpParameter(userBattleChara, ref counterDamage, colValType);
			}
		}

		//.............................................
		private void HealHpParameter(BattleCharacter target, ref Damage damage)
		{
			// HP healing credits the user as its source.
			BattleCommon.HpRecovery(target, damage.valueHp, userBattleChara);
		}

		//.............................................
		private void HealMpParameter(BattleCharacter target, ref Damage damage)
		{
			BattleCommon.MpRecovery(target, damage.valueMp);
		}

		//.............................................
		private void SetBuffDebuffParameter(BattleCharacter target, ref CollisionManageParameter manageParam, List<CollisionManageParameter> powerManageList, ELEMENT element, bool isCritical)
		{
			// バフ・デバフ処理 ========================================
			var addList = new List<CollisionManageParameter>();
			// The main parameter comes first, followed by add-buff-debuff modifiers active for the
			// current step.
			addList.Add(manageParam);
			addList = addList.SafeAddRange(GetNowAddBuffDebuffParamList());

			var debuffManageList = GetNowDebuffManageParamList();
			// CalcParameter.CalcDebuffAdvent turns these entries into debuff types and chances;
			// each goes through its own roll in SetDebuff.
			List<CalcDebuffData> calcList = CalcParameter.CalcDebuffAdvent(orgUserChara, target, addList);
			for(int i = 0;i < calcList.Count;++i)
			{
				// Debuff override values come from the current debuff modifier list.
				SetDebuff(target, powerManageList, calcList[i].type, calcList[i].advent, element, isCritical, debuffManageList);
			}

			//
			var buffManageList = GetNowBuffManageParamList();
			for(int i = 0;i < addList.Count;++i)
			{
				// Each entry has three buff slots; slots of zero or less are skipped inside
				// SetBuff.
				SetBuff(target, addList[i].buffType1, addList[i].buffAdvent1, isCritical, buffManageList);
				SetBuff(target, addList[i].buffType2, addList[i].buffAdvent2, isCritical, buffManageList);
				SetBuff(target, addList[i].buffType3, addList[i].buffAdvent3, isCritical, buffManageList);
			}
		}

		//.............................................
		private void SetBuff(BattleCharacter target, short buffTypeNum, float buffAdvent, bool isCritical, List<CollisionManageParameter> buffManageList)
		{
			// パラメーター値処理と昇華によるバフの上昇率を加算
			buffAdvent += ((this.orgUserChara.sublimationBonus.otherRate - 1) * 100) + CalcParameter.CalcSublimationBuffAdvent((BUFF_TYPE)buffTypeNum, CalcParameter.CalcSkillUpRate(orgUserChara, isCritical));

			// 会心時バフ補正率
			buffAdvent *= CalcParameter.GetBuffCriticalRatio((BUFF_TYPE)buffTypeNum, isCritical);

			//
			if(buffTypeNum > 0 && Common.RandomRange(1, 100) <= buffAdvent)
			{
				// The chance is raised by the owner's otherRate and sublimation bonus, then scaled
				// for criticals, before the roll. Example: base 50 with otherRate 1.1 adds 10.
				BUFF_TYPE buffType = (BUFF_TYPE)buffTypeNum;

				// グローバルデータの叩き替えがあるため、復帰をさせない
				BuffDebuffGlobalData buffData = ParameterManager.GetBuffData(buffType);

				// Built from the shared buff data for this type, with the action's selected
				// element and skill id.
				BuffInfo buffInfo = new BuffInfo(buffType, ref buffData, this.btlActSeq.SelectElement, this.skillId);

				// 値等の補正
				if(!buffManageList.IsNullOrEmpty())
				{
					// Matching modifiers replace value, time and both removal times; if several
					// match, the last one wins.
					for(int loop = 0;loop < buffManageList.Count;++loop)
					{
						if(buffTypeNum == buffManageList[loop].buffType1 ||
						buffTypeNum == buffManageList[loop].buffType2 ||
						buffTypeNum == buffManageList[loop].buffType3)
						{
							// argument1 to argument4 map onto value, time, removeTime and
							// removeTime2.
							buffInfo.value = buffManageList[loop].argument1;
							buffInfo.time = buffManageList[loop].argument2;
							buffInfo.removeTime = buffManageList[loop].argument3;
							buffInfo.removeTime2 = buffManageList[loop].argument4;
						}
					}
				}

				// 効果時間延長
				if(btlActSeq.IsElvezoSysTypeEnable(ELVEZO_SYSTEM_TYPE.TIME_EXTENSION) == true)
				{
					// The extension is added only to removal times above zero, so zero or negative
					// settings stay as they are.
					float extTime = btlActSeq.GetElvezoSysValue(ELVEZO_SYSTEM_TYPE.TIME_EXTENSION);
					if(buffInfo.removeTime > 0.0f) buffInfo.removeTime += extTime;
					if(buffInfo.removeTime2 > 0.0f) buffInfo.removeTime2 += extTime;
				}

				// The owner is passed as the source of the buff.
				target.AddBuff(buffInfo, this.orgUserChara, isCritical);
			}
		}

		//.............................................
		private void SetDebuff(BattleCharacter target, List<CollisionManageParameter> powerManageList, short debuffTypeNum, float debuffAdvent, ELEMENT element, bool isCritical, List<CollisionManageParameter> debuffManageList)
		{
			// ストーカー位置かつエフェクトシステム有効ならデバフを無視する
			if(this.elvezoUserId >= 0)
			{
				// A debuff on the stalker-position player is dropped before any roll while
				// IGNORE_DEBUFF is active.
				BattleCharacter elvezoUserBtlChara = BattleManager.GetBattleChara(this.elvezoUserId);
				if(target.IsPlayer &&
				   target == elvezoUserBtlChara &&
				   btlActSeq.IsElvezoSysTypeEnable(ELVEZO_SYSTEM_TYPE.IGNORE_DEBUFF))
				{
					return;
				}
			}

			// パラメーター値処理とスキルアップによる補正値を加算
			float advent = ((this.orgUserChara.sublimationBonus.otherRate - 1) * 100) + CalcParameter.CalcSublimationDebuffAdvent((DEBUFF_TYPE)debuffTypeNum, CalcParameter.CalcSkillUpRate(orgUserChara, isCritical));

			// 自動システムの成功率上昇は味方のみ
			if (orgUserChara.IsPlayer && BattleManager.IsAutoElvezoSystemEnable(AUTO_ELVEZO_SYSTEM_TYPE.RATIO_UP))
			{
				// The auto system's bonus applies only when the owner is a player.
				advent += BattleManager.AutoElvezoSystemData.value2;
			}
			DEBUFF_TYPE type = (DEBUFF_TYPE)debuffTypeNum;
			// A power modifier whose argument1 equals the FIX_ATTACK value turns off resistance
			// for this debuff.
			bool isForceAttack = (powerManageList.IsNullOrEmpty())? false : (powerManageList.FindIndex(x => ((int)(x.argument1)) == (int)(BattleCollisionData.VALUE.FIX_ATTACK)) >= 0);

			// 強制攻撃時は耐性計算を反映しない
			float resistRate = 0.0f;
			if(isForceAttack == false)
			{
				// Resistance is a percentage read from CalcParameter for this debuff type and
				// target.
				resistRate = CalcParameter.GetCalcResultRatioDebuffResist(type, target);
			}
			// Example: base chance 60, bonus 10 and resist 30 give (60 + 10) * 0.7 = 49.
			float calcTemp = (debuffAdvent + advent) * ((100.0f - resistRate) / 100.0f);

			// 会心時デバフ補正率
			calcTemp *= CalcParameter.GetDebuffCriticalRatio((DEBUFF_TYPE)debuffTypeNum, isCritical);

			//
			if(debuffTypeNum > 0 && Common.RandomRange(1, 100) <= calcTemp)
			{
				// グローバルデータの叩き替えがあるため、復帰をさせない
				BuffDebuffGlobalData debuffData = ParameterManager.GetDebuffData(type);

				// Built from the shared debuff data; the override and extension rules below match
				// those for buffs.
				DebuffInfo debuffInfo = new DebuffInfo(type, ref debuffData, this.btlActSeq.SelectElement, this.skillId);

				// 値等の補正
				if(!debuffManageList.IsNullOrEmpty())
				{
					for(int loop = 0;loop < debuffManageList.Count;++loop)
					{
						if(debuffTypeNum == debuffManageList[loop].debuffType1 ||
						   debuffTypeNum == debuffManageList[loop].debuffType2 ||
						   debuffTypeNum == debuffManageList[loop].debuffType3)
						{
							// Matching debuff modifiers replace value, time and removal times; the
							// last match wins.
							debuffInfo.value = debuffManageList[loop].argument1;
							debuffInfo.time = debuffManageList[loop].argument2;
							debuffInfo.removeTime = debuffManageList[loop].argument3;
							debuffInfo.removeTime2 = debuffManageList[loop].argument4;
						}
					}
				}

				// 効果時間延長
				if(btlActSeq.IsElvezoSysTypeEnable(ELVEZO_SYSTEM_TYPE.TIME_EXTENSION) == true)
				{
					// Removal times of zero or less are left unextended.
					float extTime = btlActSeq.GetElvezoSysValue(ELVEZO_SYSTEM_TYPE.TIME_EXTENSION);
					if(debuffInfo.removeTime > 0.0f) debuffInfo.removeTime += extTime;
					if(debuffInfo.removeTime2 > 0.0f) debuffInfo.removeTime2 += extTime;
				}

				// The hit's element and the owner are passed with the debuff.
				target.AddDebuff(debuffInfo, this.skillId, element, this.orgUserChara, isCritical);
			}
		}

		//.............................................
		private void RemoveDebuffParameter(BattleCharacter target, ref CollisionManageParameter manageParam)
		{
			// All three debuff slots are cleared; empty slots are skipped in RemoveDebuff.
			RemoveDebuff(target, manageParam.debuffType1);
			RemoveDebuff(target, manageParam.debuffType2);
			RemoveDebuff(target, manageParam.debuffType3);
		}

		//.............................................
		private void RemoveBuffParameter(BattleCharacter target, ref CollisionManageParameter manageParam)
		{
			// Same for the three buff slots.
			RemoveBuff(target, manageParam.buffType1);
			RemoveBuff(target, manageParam.buffType2);
			RemoveBuff(target, manageParam.buffType3);
		}

		//.............................................
		private void RemoveBuff(BattleCharacter target, short buffTypeNum)
		{
			// Only positive type numbers name a buff; zero or negative values mark an empty slot.
			if(buffTypeNum > 0)
			{
				BUFF_TYPE type = (BUFF_TYPE)buffTypeNum;
				target.RemoveBuff(type);
			}
		}

		//.............................................
		private void RemoveDebuff(BattleCharacter target, short debuffTypeNum)
		{
			// Same rule for debuff slots.
			if(debuffTypeNum > 0)
			{
				DEBUFF_TYPE type = (DEBUFF_TYPE)debuffTypeNum;
				target.RemoveDebuff(type);
			}
		}

		//.............................................
		private void MoveTargetPosition(BattleCharacter target, ref CollisionManageParameter manageParam)
		{
			// argument1 is the strength, argument2 the move type and argument3 the height given to
			// the move.
			float value = manageParam.argument1;
			BattleCollisionData.MOVE_TYPE moveType = (BattleCollisionData.MOVE_TYPE)((int)manageParam.argument2);
			float height = manageParam.argument3;

			//
			Vector3 direction;
			if(moveType == BattleCollisionData.MOVE_TYPE.PULL) // 引力（引き寄せ）
			{
				// PULL aims from the target toward the volume's centre, including any height
				// difference.
				direction = (this.transform.position - target.transform.position).normalized;
			}
			else if(moveType == BattleCollisionData.MOVE_TYPE.PUSH) // 斥力（押し出し）
			{
				if(Vector2.Distance(target.transform.GetV2PositionXZ(), this.transform.GetV2PositionXZ()) <= 0.2f)
				{
					// Within 0.2 horizontally the volume centre gives no usable push direction, so
					// the direction from the user to the target is used.
					direction = (target.transform.position - this.userBattleChara.transform.position).normalized;
				}
				else
				{
					direction = (target.transform.position - this.transform.position).normalized;
				}

				// If that is still zero, the target is pushed backwards relative to its own
				// facing.
				if(direction == Vector3.zero)
				{
					direction = -target.transform.forward;
				}
			}
			else if(moveType == BattleCollisionData.MOVE_TYPE.UP) // 上昇
			{
				// UP and DOWN use the target's own vertical axis.
				direction = target.transform.up.normalized;
			}
			else if(moveType == BattleCollisionData.MOVE_TYPE.DOWN) // 落下
			{
				direction = (-target.transform.up).normalized;
			}
			else
			{
				// An unknown move type still starts a move, with a zero direction.
				direction = Vector3.zero;
			}

			// 移動係数計算
			// 余り厳密にやりすぎても楽しくないだろうということで調整しております
			float power = (value / 3.0f) * (4 - target.charaParam.Mass);

			// 引力（引き寄せ）の時には最大移動値とターゲットまでの距離で比較し移動量を調整する
			if(moveType == BattleCollisionData.MOVE_TYPE.PULL)
			{
				// Power is (value / 3) * (4 - Mass); for pulls it is then capped at the horizontal
				// distance to the centre. Example: value 6, mass 1 gives 6, and a target 4 away is
				// pulled only 4.
				float distance = Vector2.Distance(target.transform.GetV2PositionXZ(), this.transform.GetV2PositionXZ());
				if(power > distance) power = distance;
			}

			// 移動開始
			target.MoveCollisionMoveStart(ref direction, height, power, moveType);
		}

		//.............................................
		private void CheckHitCombo(BattleCharacter hitBattleChara)
		{
			// Player hits on enemies add one to the party combo, enemy hits on players reset it,
			// and same-side hits leave it unchanged.
			if(userBattleChara.IsPlayer && hitBattleChara.IsEnemy)
			{
				// 味方の攻撃が敵に有効ならコンボ+1
				BattleManager.AddBattlePartyCounter(BattlePartyCounterParam.COUNT_TYPE.HIT_COMBO, 1);
			}
			else if(userBattleChara.IsEnemy && hitBattleChara.IsPlayer)
			{
				// 敵の攻撃が味方に有効ならコンボリセット
				BattleManager.ResetBattlePartyCounter(BattlePartyCounterParam.COUNT_TYPE.HIT_COMBO);
			}
		}
	}
}
