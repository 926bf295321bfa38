using System.Collections;
using UnityEngine;

namespace Elvezo
{
	/// <summary>
	/// Playing motions that are not states of a character's controller. The controller holds two
	/// override states for the field (s_override_01, s_override_02) and two for battle
	/// (b_override_01, b_override_02), each named after its placeholder clip; a motion is played
	/// by setting its clip on the override state that is not playing and changing to that state,
	/// so a cross-fade runs from the old clip to the new one.
	/// </summary>
	public static class AnimatorExtension
	{
		#region constant field

		private static readonly string[] FIELD_OVERRIDE_STATES = { "s_override_01", "s_override_02" };
		internal static readonly string[] BATTLE_OVERRIDE_STATES = { "b_override_01", "b_override_02" };

		#endregion

		#region method

		/// <summary>
		/// The override state to play the next motion on: the one of the pair (battle or field)
		/// that is not playing on layer 0. During a transition the state being changed to counts
		/// as playing.
		/// </summary>
		public static string GetOverrideStateName( this Animator animator, bool isBattle = false )
		{
			string[] states = isBattle ? BATTLE_OVERRIDE_STATES : FIELD_OVERRIDE_STATES;
			if( animator == null ){ return states[0]; }

			AnimatorStateInfo info = animator.IsInTransition( 0 ) ? animator.GetNextAnimatorStateInfo( 0 ) : animator.GetCurrentAnimatorStateInfo( 0 );
			return info.IsName( states[0] ) ? states[1] : states[0];
		}

		/// <summary>
		/// True while layer 0 plays (or changes to) one of the battle override states.
		/// </summary>
		internal static bool IsBattleOverrideState( this Animator animator )
		{
			if( animator == null ){ return false; }
			AnimatorStateInfo info = animator.IsInTransition( 0 ) ? animator.GetNextAnimatorStateInfo( 0 ) : animator.GetCurrentAnimatorStateInfo( 0 );
			return info.IsName( BATTLE_OVERRIDE_STATES[0] ) || info.IsName( BATTLE_OVERRIDE_STATES[1] );
		}

		/// <summary>
		/// Sets the clip of motionName (from the character's animation clip path, loaded if it is
		/// not yet) on the override state stateName and plays that state on layer 0, cross-fading
		/// over transitionDuration when crossFade is set. A reversed motion starts at its end, for a
		/// negative animator speed. Nothing is played when the clip cannot be had.
		/// </summary>
		public static IEnumerator ChangeStateOverrideCoroutine( this Animator animator, AnimatorOverrideController overrideController, string stateName, string motionName, bool crossFade = false, float transitionDuration = 0.1f, bool reverse = false )
		{
			if( animator == null || overrideController == null || motionName.IsNullOrEmpty() ){ yield break; }

			string filePath = Common.GetAnimationClipFilePath( animator, motionName );
			AnimationClip clip = null;
			if( !ResourceManager.GetResource<AnimationClip>( filePath, ( result, obj ) => { clip = obj; } ) )
			{
				yield return ResourceManager.LoadResource<AnimationClip>( filePath, ( result, obj ) => { clip = obj; } );
			}
			if( clip == null || animator == null )
			{
				Debug.LogWarning( "animation clip not found: " + filePath );
				yield break;
			}

			overrideController[stateName] = clip;

			float startTime = reverse ? 1.0f : 0.0f;
			if( crossFade )
			{
				animator.CrossFade( stateName, transitionDuration, 0, startTime );
			}
			else
			{
				animator.Play( stateName, 0, startTime );
			}
			yield return null;
		}

		#endregion
	}
}
