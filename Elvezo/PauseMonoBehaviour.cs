using System.Collections.Generic;
using UnityEngine;

namespace Elvezo
{
	/// <summary>
	/// Base of the behaviours that stop while the game is paused (see Pauser). A paused behaviour
	/// reads TimeRate as 0; while PAUSE_FLAG.ANIMATOR is raised its animator stands still, and
	/// while PAUSE_FLAG.RIGID_BODY is raised its rigidbody is held. A behaviour that ignores one
	/// of the raised flags (SetIgnorePause) keeps running, as CharacterColorChanger's fades do.
	/// Run and LateRun are driven by a SingletonBehaviorManager the behaviour is added to.
	/// </summary>
	public class PauseMonoBehaviour : BaseMonoBehaviour
	{
		#region field

		// Every live behaviour, so a pause reaches the ones already in the scene.
		private static readonly List<PauseMonoBehaviour> pauseList = new List<PauseMonoBehaviour>();

		private PAUSE_FLAG[] ignorePauseFlags = new PAUSE_FLAG[0];

		// What was stopped, and the state to give back on resume.
		private Animator pausedAnimator;
		private float pausedAnimatorSpeed;
		private Rigidbody pausedRigidbody;
		private bool pausedIsKinematic;
		private Vector3 pausedVelocity;

		#endregion

		#region property

		/// <summary>
		/// True while a pause flag that this behaviour does not ignore stands.
		/// </summary>
		public bool IsPause
		{
			get { return Pauser.isPause && !Pauser.CheckPauseFlag( this.ignorePauseFlags ); }
		}

		/// <summary>
		/// The rate this behaviour's time runs at: 0 while paused, 1 otherwise.
		/// </summary>
		public float TimeRate
		{
			get { return this.IsPause ? 0.0f : 1.0f; }
		}

		#endregion

		#region method

		protected virtual void Awake()
		{
			pauseList.Add( this );
			// Created during a pause, it starts stopped like the rest.
			this.ApplyPause();
		}

		protected virtual void OnDestroy()
		{
			pauseList.Remove( this );
		}

		/// <summary>
		/// Per-frame work, called by the SingletonBehaviorManager this behaviour is added to.
		/// </summary>
		public virtual void Run()
		{
		}

		/// <summary>
		/// Per-frame work after every Run, called by the same manager.
		/// </summary>
		public virtual void LateRun()
		{
		}

		/// <summary>
		/// Flags whose pause this behaviour runs through.
		/// </summary>
		public void SetIgnorePause( params PAUSE_FLAG[] flags )
		{
			this.ignorePauseFlags = flags ?? new PAUSE_FLAG[0];
			this.ApplyPause();
		}

		/// <summary>
		/// Called by Pauser after the flags change.
		/// </summary>
		public static void ApplyPauseAll()
		{
			// A copy, since a destroyed behaviour leaves the list while it is walked.
			var list = pauseList.ToArray();
			for( int i = 0; i < list.Length; i++ )
			{
				if( list[i] != null ){ list[i].ApplyPause(); }
			}
		}

		private void ApplyPause()
		{
			bool paused = this.IsPause;

			bool stopAnimator = paused && Pauser.CheckPauseFlag( PAUSE_FLAG.ANIMATOR );
			if( stopAnimator && this.pausedAnimator == null )
			{
				Animator anim = this.animator;
				if( anim != null )
				{
					this.pausedAnimator = anim;
					this.pausedAnimatorSpeed = anim.speed;
					anim.speed = 0.0f;
				}
			}
			else if( !stopAnimator && this.pausedAnimator != null )
			{
				this.pausedAnimator.speed = this.pausedAnimatorSpeed;
				this.pausedAnimator = null;
			}

			bool stopRigidbody = paused && Pauser.CheckPauseFlag( PAUSE_FLAG.RIGID_BODY );
			if( stopRigidbody && this.pausedRigidbody == null )
			{
				Rigidbody body = this.rigidbody;
				if( body != null )
				{
					this.pausedRigidbody = body;
					this.pausedIsKinematic = body.isKinematic;
					this.pausedVelocity = body.velocity;
					body.isKinematic = true;
				}
			}
			else if( !stopRigidbody && this.pausedRigidbody != null )
			{
				this.pausedRigidbody.isKinematic = this.pausedIsKinematic;
				if( !this.pausedIsKinematic ){ this.pausedRigidbody.velocity = this.pausedVelocity; }
				this.pausedRigidbody = null;
			}
		}

		#endregion
	}
}
