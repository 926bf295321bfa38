/*
 * Base for render singletons: Instance finds the first T in the scene lazily, and returns null
 * outside play mode or once quitting has begun. Awake keeps that instance across scene loads and
 * destroys every other copy together with its GameObject.
 */
using UnityEngine;

namespace Elvezo
{
	public abstract class RenderSingletonMonoBehaviour<T> : BaseMonoBehaviour where T : BaseMonoBehaviour
	{
		// Singleton.
		protected static T Instance
		{
			get
			{
				if (RenderSingletonMonoBehaviour<T>.isQuitting == true || UnityEngine.Application.isPlaying == false) {
					return null;
				}
				if (RenderSingletonMonoBehaviour<T>.instance == null) {
					RenderSingletonMonoBehaviour<T>.instance = FindObjectOfType<T>();
				}
				return RenderSingletonMonoBehaviour<T>.instance;
			}
		}

		protected virtual void Awake()
		{
			// Reading Instance here may run the scene lookup; if the lookup returns a different
			// object, this copy is removed.
			if (this != RenderSingletonMonoBehaviour<T>.Instance) {
				var obj = this.gameObject;
				Destroy(this);
				Destroy(obj);
			} else {
				DontDestroyOnLoad(this.gameObject);
			}
		}

		protected virtual void OnApplicationQuit()
		{
			RenderSingletonMonoBehaviour<T>.isQuitting = true;
		}

		private static bool isQuitting = false;
		private static T instance;
		
	}
}
