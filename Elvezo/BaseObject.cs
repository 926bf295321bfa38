/*
 * Gives a scene object a swappable per-frame state, camera-relative movement helpers, animation
 * playback and player-trigger tracking. Awake registers it with BaseObjectManager and OnDestroy
 * unregisters it. StateUpdate runs whatever delegate ChangeState last stored. Animations play
 * either as a resident animator state or through the override controller's state slot. isAnimation
 * stays true while a direct play or cross-fade runs. Queued requests wait on that flag and on the
 * end of the current state before replaying through the direct methods. A new direct play drops
 * any pending queued request. OnTriggerEnter and OnTriggerExit add and remove the object in
 * EventManager.onTriggerObject when the player touches it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Elvezo
{
	public class BaseObject : PauseMonoBehaviour
	{
		#region constant field

		#endregion

		#region property

		private BaseObjectParameter _param;
		public BaseObjectParameter param
		{
			get
			{
				// The getter creates the parameter object on first read, so it never returns null.
				// Assigning null through the setter makes the next read build a fresh, default
				// instance.
				if( this._param == null ){ this._param = new BaseObjectParameter(); }
				return this._param;
			}
			set
			{
				this._param = value;
			}
		}

		/// <summary>
		/// Both are written only by the play and cross-fade coroutines, and only when the motion is
		/// not resident: the override state slot used and the clip name loaded into it.
		/// </summary>
		public string overrideMotionName { get; private set; }
		public string overrideMotionState { get; private set; }

		private bool disableUpdateHeight;
		public bool DisableUpdateHeight
		{
			get { return disableUpdateHeight; }
			set { disableUpdateHeight = value; }
		}

		public bool isAnimation { get; private set; }

		/// <summary>
		/// Cached after the first successful read. While animator is null the field stays null, so
		/// each read tries again.
		/// </summary>
		private string[] _residentAnimation = null;
		public string[] residentAnimation
		{
			get
			{
				if( this._residentAnimation == null )
				{
					if( this.animator != null )
					{
						this._residentAnimation = this.animator.GetClipNames();
					}
				}

				return this._residentAnimation;
			}
		}

		private AnimOverrideControl _animOverrideCtrl = null;
		public AnimOverrideControl animOverrideCtrl
		{
			get
			{
				if( this._animOverrideCtrl == null )
				{
					// Searches this object and its children. When none is found, one is added to
					// this object itself, and the cached result is reused afterwards.
					this._animOverrideCtrl = this.GetComponentInChildren<AnimOverrideControl>();
					if( this._animOverrideCtrl == null ){ this._animOverrideCtrl = this.gameObject.AddComponent<AnimOverrideControl>(); }
				}

				return this._animOverrideCtrl;
			}
		}

		private MovingTransformControl _movingTransCtrl = null;
		public MovingTransformControl movingTransCtrl
		{
			get
			{
				if( this._movingTransCtrl == null )
				{
					// Unlike animOverrideCtrl, this looks only on this GameObject, not its
					// children.
					this._movingTransCtrl = this.gameObject.GetComponent<MovingTransformControl>();
					if( this._movingTransCtrl == null ){ this._movingTransCtrl = this.gameObject.AddComponent<MovingTransformControl>(); }
				}

				return this._movingTransCtrl;
			}
		}

		#endregion

		#region field

		protected int hitGroundLayerMask;
		protected int wallLayerMask;

		public string charaName;
		public bool isMyEvent;
		[NonSerialized]
		public bool isAnimationReverse;
		/// <summary>
		/// This flag and queuedMotionName hold a single pending queued request. Queued calls set
		/// them. Direct play and cross-fade calls clear them, cancelling whatever was queued.
		/// </summary>
		private bool isQueuedAnimation;
		private string queuedMotionName;
		public float rotSpeed = 1;

		protected Vector3 moveDirection;

		public float moveVelocity;

		protected bool isAir;
		/// <summary>
		/// Awake fills every axis with float.MaxValue instead of leaving it at zero.
		/// </summary>
		protected Vector3 beforePosition;
		protected float airTime;
		#endregion

		#region method

		public void StateUpdate()
		{
			// Nothing runs until ChangeState has stored a delegate.
			if( this.pUp != null ){ this.pUp(); }
		}

		protected override void Awake()
		{
			base.Awake();
			// The ground mask covers only the HitGround layer; the wall mask covers both HitGround
			// and HitWall.
			this.hitGroundLayerMask = LayerMask.GetMask( "HitGround" );
			this.wallLayerMask = LayerMask.GetMask( "HitGround", "HitWall" );
			this.beforePosition.Set( float.MaxValue, float.MaxValue, float.MaxValue );
			// BaseObjectManager.Add does nothing when no manager instance exists, so such objects
			// are never listed.
			BaseObjectManager.Add( this );
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			BaseObjectManager.Remove( this );
		}

		public delegate void pUpdate();
		private pUpdate pUp;

		/// <summary>
		/// The same string becomes both the tag and the layer name. Passing null keeps both as they
		/// are and only swaps the delegate.
		/// </summary>
		public virtual void ChangeState( pUpdate state, string tag = null )
		{
			if( tag != null ){ this.ChangeTagAndLayer( tag ); }
			this.pUp = state;
		}

		public void EmptyFunction(){}
		private void ChangeTagAndLayer( string tagLayer )
		{
			this.gameObject.tag = tagLayer;
			this.gameObject.ChangeLayer( tagLayer );
		}

		protected void CreateMoveVec()
		{
			// Crossing camera right with world up gives a horizontal forward that ignores camera
			// pitch. For example, a right of (1,0,0) yields (0,0,1). Normalizing restores unit
			// length when the camera is rolled.
			Vector3 moveForward = Vector3.Cross( MainCameraControl.cameraTransform.right, Vector3.up );
			moveForward.Normalize();

			// Vertical input scales the flattened forward and Horizontal input scales camera
			// right. Any height this leaves is zeroed by RotateUpdate.
			this.moveDirection = moveForward * InputManager.Vertical + MainCameraControl.cameraTransform.right * InputManager.Horizontal;
		}

		protected void RotateUpdate()
		{
			// Zeroing y keeps the turn to yaw only. rotSpeed is the Slerp fraction: the default 1
			// snaps straight to the move direction, while 0.5 closes half the remaining angle per
			// call.
			this.moveDirection.y = 0;
			this.transform.rotation = Quaternion.Slerp
			(
				 this.transform.rotation
				,Quaternion.LookRotation( this.moveDirection.normalized )
				,this.rotSpeed
			);
		}

		public void SetPlayAnimation( string motionName )
		{
			// The flag is set before the coroutine starts, so queued coroutines see it at once.
			this.isAnimation = true;
			this.isQueuedAnimation = false;
			this.queuedMotionName = null;
			StartCoroutine( this.CoroutinePlayAnimation( motionName ) );
		}
		public IEnumerator CoroutinePlayAnimation( string motionName )
		{
			// A resident motion switches state by name. Otherwise the clip is placed in the
			// override state slot, honoring isAnimationReverse.
			if( Common.IsResidentStateOrClip( this, motionName ) )
			{
				yield return StartCoroutine( this.animator.ChangeStateCoroutine( motionName ) );
			}
			else
			{
				this.overrideMotionState = this.animator.GetOverrideStateName();
				this.overrideMotionName = motionName;

				yield return StartCoroutine( this.animator.ChangeStateOverrideCoroutine( this.animOverrideCtrl.overrideController, this.overrideMotionState, this.overrideMotionName, false, 0, this.isAnimationReverse ) );
			}

			// isAnimation is cleared only one end-of-frame after the state change has finished.
			yield return new WaitForEndOfFrame();
			this.isAnimation = false;
		}

		public void SetCrossFadeAnimation( string motionName, float transitionDuration = 0.1f )
		{
			this.isAnimation = true;
			this.isQueuedAnimation = false;
			this.queuedMotionName = null;
			StartCoroutine( this.CoroutineCrossFadeAnimation( motionName, transitionDuration ) );
		}
		public IEnumerator CoroutineCrossFadeAnimation( string motionName, float transitionDuration = 0.1f )
		{
			if( Common.IsResidentStateOrClip( this, motionName ) )
			{
				yield return StartCoroutine( this.animator.ChangeStateCoroutine( motionName, true, transitionDuration ) );
			}
			else
			{
				this.overrideMotionState = this.animator.GetOverrideStateName();
				this.overrideMotionName = motionName;

				yield return StartCoroutine( this.animator.ChangeStateOverrideCoroutine( this.animOverrideCtrl.overrideController, this.overrideMotionState, this.overrideMotionName, true, transitionDuration, this.isAnimationReverse ) );
			}

			yield return new WaitForEndOfFrame();
			this.isAnimation = false;
		}

		public void SetPlayQueuedAnimation( string motionName )
		{
			this.isQueuedAnimation = true;
			StartCoroutine( this.CoroutinePlayQueuedAnimation( motionName ) );
		}
		public IEnumerator CoroutinePlayQueuedAnimation( string motionName )
		{
			this.queuedMotionName = motionName;

			// Waits until any direct play or cross-fade has finished.
			while( this.isAnimation )
			{
				yield return new WaitForEndOfFrame();
			}

			// Then waits for the current animator state to end.
			yield return StartCoroutine( this.animator.WaitForEndOfStateCoroutine() );
			// Both values are checked again because a direct play started in the meantime clears
			// them. All queued coroutines share queuedMotionName, so a later queued call
			// overwrites it. The earlier waiter then plays the newer name, and the later one finds
			// null and does nothing.
			if( this.isQueuedAnimation && this.queuedMotionName != null )
			{
				this.SetPlayAnimation( this.queuedMotionName );
				this.queuedMotionName = null;
				this.isQueuedAnimation = false;
			}
		}

		public void SetCrossFadeQueuedAnimation( string motionName, float transitionDuration )
		{
			this.isQueuedAnimation = true;
			StartCoroutine( this.CoroutineCrossFadeQueuedAnimation( motionName, transitionDuration ) );
		}
		private IEnumerator CoroutineCrossFadeQueuedAnimation( string motionName, float transitionDuration )
		{
			this.queuedMotionName = motionName;

			while( this.isAnimation )
			{
				yield return new WaitForEndOfFrame();
			}

			yield return StartCoroutine( this.animator.WaitForEndOfStateCoroutine() );
			if( this.isQueuedAnimation && this.queuedMotionName != null )
			{
				// Same as the play variant, but replays as a cross-fade using the given
				// transitionDuration.
				this.SetCrossFadeAnimation( this.queuedMotionName, transitionDuration );
				this.queuedMotionName = null;
				this.isQueuedAnimation = false;
			}
		}

		public void IsPlayingAnimation( string motionName )
		{
			StartCoroutine( CoroutineIsPlayingAnimation( motionName ) );
		}
		public IEnumerator CoroutineIsPlayingAnimation( string motionName )
		{
			// Waits until layer 0 is out of transition and no direct play is running, then reads
			// the clip now playing.
			while( this.animator.IsInTransition( 0 ) || this.isAnimation )
			{
				yield return new WaitForEndOfFrame();
			}

			AnimationClip clip = this.animator.GetPlayingMotionClip( this.animOverrideCtrl );
			if( clip.name == motionName )
			{
				
			}
		}

		public void SetAnimationSpeed( float motionSpeed )
		{
			StartCoroutine( this.SetCoroutineAnimationSpeed( motionSpeed ) );
		}
		public IEnumerator SetCoroutineAnimationSpeed( float motionSpeed )
		{
			// Speed changes at once. The reverse flag follows at end of frame: a negative speed
			// means reverse, zero or positive does not. Later override plays pass that flag on.
			this.animator.speed = motionSpeed;
			yield return new WaitForEndOfFrame();

			if( motionSpeed >= 0 )
			{
				this.isAnimationReverse = false;
			}
			else
			{
				this.isAnimationReverse = true;
			}
		}

		public void ChangeMotion( string animName, string myTag = null, float transitionDuration = 0.1f )
		{
			// An inactive object cannot start coroutines, so the call returns early.
			if( !this.gameObject.activeSelf ){ return; }

			myTag = myTag == null ? this.tag : myTag;

			if( Common.IsResidentStateOrClip( this, animName ) )
			{
				StartCoroutine( this.animator.ChangeStateCoroutine( animName, true, transitionDuration ) );
			}
			else
			{
				// Unlike the play methods, this path does not record overrideMotionState or
				// overrideMotionName.
				StartCoroutine( this.animator.ChangeStateOverrideCoroutine( this.animOverrideCtrl.overrideController, AnimatorExtension.GetOverrideStateName( this.animator ), animName, true, 0.1f, false ) );
			}
		}

		public string GetPlayingAnimation()
		{
			// Returns null when there is no animator.
			if( this.animator != null )
			{
				return this.animator.GetPlayingMotionName( this.animOverrideCtrl );
			}

			return null;
		}

		protected virtual void OnTriggerEnter( Collider collide )
		{
			// Only colliders that FieldPartyManager reports as the player count.
			if( !FieldPartyManager.IsPlayer( ref collide ) ){ return; }

			//既に登録されている場合は登録しない
			if( EventManager.onTriggerObject.Contains( this ) ){ return; }

			//シーン切り替え中でワールド以外なら登録しない
			if( SceneManager.IsChangingScene && GameManager.NowGameState != GAME_STATE.WORLD ){ return; }

			// Added at most once. OnTriggerExit removes it when the player leaves.
			EventManager.onTriggerObject.Add( this );
		}

		protected virtual void OnTriggerExit( Collider collide )
		{
			if( FieldPartyManager.IsPlayer( ref collide ) )
			{
				EventManager.onTriggerObject.Remove( this );
			}
		}

		public virtual void StartAction()
		{

		}

		public virtual void EndEventInitialize()
		{
			// Undoes SetAnimationSpeed by restoring forward playback at speed 1.
			this.isAnimationReverse = false;
			if( this.animator != null )
			{
				this.animator.speed = 1;
			}
		}

		public virtual bool IsLookAt()
		{
			return false;
		}

		public virtual bool IsAlphaFading()
		{
			return false;
		}

		public virtual bool IsWandering()
		{
			return false;
		}

		#endregion
	}
}
