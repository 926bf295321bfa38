using UnityEngine;

namespace Elvezo
{
	/// <summary>
	/// Base of the game's managers: Instance is the one live instance, found in the scene or
	/// created on first use. The first instance stays; a later one removes its component in Awake,
	/// so a subclass checks "this != Instance" after base.Awake() and returns.
	/// </summary>
	public class SingletonMonoBehaviour<T> : BaseMonoBehaviour where T : BaseMonoBehaviour
	{
		#region property

		private static T instance;
		private static bool isQuitting = false;

		public static T Instance
		{
			get
			{
				if( instance == null )
				{
					instance = FindObjectOfType<T>();
					// A manager no scene holds is a system of the whole game, so it is kept across
					// scene loads like GameManager's object; a scene's own manager (TitleManager,
					// LogoManager) destroys its object when it leaves the scene. Nothing is created
					// while the application quits, so a manager read from an OnDestroy during
					// teardown does not come back to life.
					if( instance == null && !isQuitting )
					{
						instance = new GameObject( typeof( T ).Name ).AddComponent<T>();
						DontDestroyOnLoad( instance.gameObject );
					}
				}
				return instance;
			}
		}

		#endregion

		#region method

		protected virtual void Awake()
		{
			if( instance == null )
			{
				instance = this as T;
			}
			else if( instance != this )
			{
				// Only the component goes: other components on the same object are not this
				// manager's.
				Destroy( this );
			}
		}

		protected virtual void OnDestroy()
		{
			if( instance == this ){ instance = null; }
		}

		protected virtual void OnApplicationQuit()
		{
			isQuitting = true;
		}

		#endregion
	}
}
