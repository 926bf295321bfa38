using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Elvezo
{
	/// <summary>
	/// Small helpers used across the game: null-safe checks and list building, delegate calls,
	/// layers and children of GameObjects, and waiting on or changing Animator states.
	/// </summary>
	public static class OtherExtention
	{
		#region value

		/// <summary>
		/// Default tolerance of SafeEquals.
		/// </summary>
		public const float EPSILON = 0.0001f;

		public static bool IsNullOrEmpty( this string str )
		{
			return string.IsNullOrEmpty( str );
		}

		/// <summary>
		/// True for a null or empty list, array, stack or other sequence.
		/// </summary>
		public static bool IsNullOrEmpty<T>( this IEnumerable<T> source )
		{
			if( source == null ){ return true; }
			IReadOnlyCollection<T> collection = source as IReadOnlyCollection<T>;
			if( collection != null ){ return collection.Count == 0; }
			using( IEnumerator<T> e = source.GetEnumerator() )
			{
				return !e.MoveNext();
			}
		}

		/// <summary>
		/// Float comparison within a tolerance.
		/// </summary>
		public static bool SafeEquals( this float a, float b, float epsilon = EPSILON )
		{
			return Mathf.Abs( a - b ) <= epsilon;
		}

		/// <summary>
		/// Adds to a list that may not exist yet; returns the list, created when it was null.
		/// </summary>
		public static List<T> SafeAdd<T>( this List<T> list, T item )
		{
			if( list == null ){ list = new List<T>(); }
			list.Add( item );
			return list;
		}

		/// <summary>
		/// Adds a range to a list that may not exist yet; a null range adds nothing.
		/// </summary>
		public static List<T> SafeAddRange<T>( this List<T> list, IEnumerable<T> items )
		{
			if( list == null ){ list = new List<T>(); }
			if( items != null ){ list.AddRange( items ); }
			return list;
		}

		/// <summary>
		/// Indexes of the items that match, in list order; empty when none does.
		/// </summary>
		public static List<int> FindAllIndex<T>( this List<T> list, Predicate<T> match )
		{
			List<int> indexes = new List<int>();
			for( int i = 0; i < list.Count; i++ )
			{
				if( match( list[i] ) ){ indexes.Add( i ); }
			}
			return indexes;
		}

		#endregion

		#region delegate

		/// <summary>
		/// Calls the delegate when there is one; with errorIfNull a missing one is logged.
		/// </summary>
		public static void Call( this Action action, bool errorIfNull )
		{
			if( action != null ){ action(); }
			else if( errorIfNull ){ Debug.LogError( "callback is null" ); }
		}

		public static void Call<T>( this Action<T> action, T arg, bool errorIfNull )
		{
			if( action != null ){ action( arg ); }
			else if( errorIfNull ){ Debug.LogError( "callback is null" ); }
		}

		public static void Call<T1, T2>( this Action<T1, T2> action, T1 arg1, T2 arg2, bool errorIfNull )
		{
			if( action != null ){ action( arg1, arg2 ); }
			else if( errorIfNull ){ Debug.LogError( "callback is null" ); }
		}

		#endregion

		#region GameObject

		/// <summary>
		/// Puts the object on the named layer.
		/// </summary>
		public static void ChangeLayer( this GameObject gameObject, string layerName )
		{
			gameObject.layer = LayerMask.NameToLayer( layerName );
		}

		/// <summary>
		/// Puts the object and all its children on the named layer; includeInactive reaches the
		/// inactive children too.
		/// </summary>
		public static void ChangeLayerIncludeChildren( GameObject gameObject, string layerName, bool includeInactive = false )
		{
			int layer = LayerMask.NameToLayer( layerName );
			gameObject.layer = layer;
			Transform[] children = gameObject.GetComponentsInChildren<Transform>( includeInactive );
			for( int i = 0; i < children.Length; i++ )
			{
				children[i].gameObject.layer = layer;
			}
		}

		/// <summary>
		/// The first descendant with the given name, searched depth first; null when none.
		/// </summary>
		public static Transform FindInChildren( this Transform parent, string name )
		{
			if( parent == null ){ return null; }
			foreach( Transform child in parent )
			{
				if( child.name == name ){ return child; }
				Transform found = child.FindInChildren( name );
				if( found != null ){ return found; }
			}
			return null;
		}

		public static GameObject FindInChildren( this GameObject parent, string name )
		{
			if( parent == null ){ return null; }
			Transform found = parent.transform.FindInChildren( name );
			return found != null ? found.gameObject : null;
		}

		#endregion

		#region Animator

		/// <summary>
		/// Names of the clips in the animator's controller.
		/// </summary>
		public static string[] GetClipNames( this Animator animator )
		{
			if( animator == null || animator.runtimeAnimatorController == null ){ return new string[0]; }
			AnimationClip[] clips = animator.runtimeAnimatorController.animationClips;
			string[] names = new string[clips.Length];
			for( int i = 0; i < clips.Length; i++ )
			{
				names[i] = clips[i].name;
			}
			return names;
		}

		/// <summary>
		/// The motion playing on layer 0: for an override state the name of the clip set on it,
		/// otherwise the state's name (see AnimOverrideControl.GetAnimationName). Empty when the
		/// state is not one of the controller's.
		/// </summary>
		public static string GetPlayingMotionName( this Animator animator, AnimOverrideControl animOverrideCtrl )
		{
			string name = string.Empty;
			if( animator != null && animOverrideCtrl != null && animOverrideCtrl.overrideController != null )
			{
				animOverrideCtrl.GetAnimationName( animator, ref name );
			}
			return name;
		}

		/// <summary>
		/// The clip playing on layer 0.
		/// </summary>
		public static AnimationClip GetPlayingMotionClip( this Animator animator, AnimOverrideControl animOverrideCtrl )
		{
			if( animator == null || animOverrideCtrl == null || animOverrideCtrl.overrideController == null ){ return null; }
			return animOverrideCtrl.GetAnimationClip( animator );
		}

		/// <summary>
		/// True while the named motion plays on layer 0, by state name or by the clip set on an
		/// override state.
		/// </summary>
		public static bool IsPlayingMotion( this Animator animator, AnimOverrideControl animOverrideCtrl, string motionName )
		{
			if( animator == null || motionName.IsNullOrEmpty() ){ return false; }
			if( animator.GetCurrentAnimatorStateInfo( 0 ).IsName( motionName ) ){ return true; }
			return animator.GetPlayingMotionName( animOverrideCtrl ) == motionName;
		}

		/// <summary>
		/// Takes the battle motions off the battle override states (see AnimatorExtension). A
		/// character still playing one of them goes back to the field override state it played
		/// last.
		/// </summary>
		public static void ClearOverrideState( Animator animator, AnimOverrideControl animOverrideCtrl, BaseObject baseObject )
		{
			if( animator == null || animOverrideCtrl == null || animOverrideCtrl.overrideController == null ){ return; }

			if( baseObject != null && !baseObject.overrideMotionState.IsNullOrEmpty() && animator.IsBattleOverrideState() )
			{
				animator.Play( baseObject.overrideMotionState, 0, 0.0f );
			}
			for( int i = 0; i < AnimatorExtension.BATTLE_OVERRIDE_STATES.Length; i++ )
			{
				animOverrideCtrl.overrideController[AnimatorExtension.BATTLE_OVERRIDE_STATES[i]] = null;
			}
		}

		/// <summary>
		/// Plays the state on layer 0 from its start, cross-fading over transitionDuration when
		/// crossFade is set, and returns once the animator has taken it.
		/// </summary>
		public static IEnumerator ChangeStateCoroutine( this Animator animator, string stateName, bool crossFade = false, float transitionDuration = 0.1f )
		{
			if( animator == null || stateName.IsNullOrEmpty() ){ yield break; }

			if( crossFade )
			{
				animator.CrossFade( stateName, transitionDuration, 0, 0.0f );
			}
			else
			{
				animator.Play( stateName, 0, 0.0f );
			}
			yield return null;
		}

		/// <summary>
		/// Waits until the state on layer 0 has played to its end (a looping state ends with its
		/// first cycle) and no transition is running. With stateName, the wait also ends as soon
		/// as another motion plays; animOverrideCtrl lets stateName be the clip of an override
		/// state. waitFirstFrame lets a Play or CrossFade issued this frame take effect before the
		/// state is read.
		/// </summary>
		public static IEnumerator WaitForEndOfStateCoroutine( this Animator animator, string stateName = null, AnimOverrideControl animOverrideCtrl = null, bool waitFirstFrame = true )
		{
			if( animator == null ){ yield break; }
			if( waitFirstFrame ){ yield return null; }

			while( animator != null && animator.isActiveAndEnabled )
			{
				if( !animator.IsInTransition( 0 ) )
				{
					if( !stateName.IsNullOrEmpty() && !animator.IsPlayingMotion( animOverrideCtrl, stateName ) ){ yield break; }
					if( animator.GetCurrentAnimatorStateInfo( 0 ).normalizedTime >= 1.0f ){ yield break; }
				}
				yield return null;
			}
		}

		/// <summary>
		/// Plays a UI animation state from its start and returns when it has played to its end.
		/// </summary>
		public static IEnumerator UiPlay( this Animator animator, string stateName )
		{
			if( animator == null ){ yield break; }

			animator.Play( stateName, 0, 0.0f );
			yield return animator.WaitForEndOfStateCoroutine( stateName, null, true );
		}

		#endregion
	}
}
