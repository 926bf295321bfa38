/*
 * Serves as a carrier in a UI scene. On Awake it hands each listed object to UiSceneManager, which
 * reparents it, and then destroys its own GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Elvezo {
	public class UiScene : UiBaseMonoBehaviour {
		#region member
		[SerializeField]
		GameObject[] uiObject;
		#endregion member

		#region unity method
		/// Awakeでシーンに子、孫を登録して
		/// 自分を削除する
		void Awake() {
			for (int i = 0; i < uiObject.Length; i++) {
				UiSceneManager.AddChild(uiObject[i]);
			}

			// Objects already moved under the manager's panel are not destroyed with this object.
			Destroy(gameObject);
		}
		#endregion unity method
	}
}
