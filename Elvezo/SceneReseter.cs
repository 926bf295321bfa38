/*
 * Singleton component with a static loaded flag that SetLoadedFlag sets; GetPrevLevel returns
 * null, and Awake is overridden with an empty body.
 */
using UnityEngine;

namespace Elvezo
{
	/// <summary>
	/// リトライ時の挙動を把握するためだけのシーンリセットコンポーネント
	/// </summary>
	public class SceneReseter : RenderSingletonMonoBehaviour<SceneReseter>
	{
		private string prevLevelName;
		private int loadCounter;

		static bool loadedFlag = false;

		public static string GetPrevLevel()
		{
			return null;
		}

		public static void SetLoadedFlag()
		{
			loadedFlag = true;
		}
		
		protected override void Awake() {
		}
	}
}
