using System.Collections.Generic;
using UnityEngine;

namespace Elvezo
{
	/// <summary>
	/// A singleton that drives the behaviours added to it: each frame it calls their Run in
	/// Update and their LateRun in LateUpdate, in the order they were added. A behaviour that is
	/// destroyed or inactive is skipped; Clear empties the list (on scene changes).
	/// </summary>
	public class SingletonBehaviorManager<T> : SingletonMonoBehaviour<T> where T : SingletonBehaviorManager<T>
	{
		#region field

		protected static List<PauseMonoBehaviour> behaviorList = new List<PauseMonoBehaviour>();

		#endregion

		#region method

		/// <summary>
		/// Makes the manager exist, kept across scene loads.
		/// </summary>
		public static void CreateInstance()
		{
			DontDestroyOnLoad( Instance.gameObject );
		}

		public static void Add( PauseMonoBehaviour behavior )
		{
			if( !behaviorList.Contains( behavior ) ){ behaviorList.Add( behavior ); }
		}

		public static void Remove( PauseMonoBehaviour behavior )
		{
			behaviorList.Remove( behavior );
		}

		public static void Clear()
		{
			behaviorList.Clear();
		}

		public virtual void Update()
		{
			// A copy, since a Run may add or remove behaviours.
			var list = behaviorList.ToArray();
			for( int i = 0; i < list.Length; i++ )
			{
				if( list[i] != null && list[i].isActiveAndEnabled ){ list[i].Run(); }
			}
		}

		public virtual void LateUpdate()
		{
			var list = behaviorList.ToArray();
			for( int i = 0; i < list.Length; i++ )
			{
				if( list[i] != null && list[i].isActiveAndEnabled ){ list[i].LateRun(); }
			}
		}

		#endregion
	}
}
