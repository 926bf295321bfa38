/*
 * Loads UI window scenes additively and gathers their window objects under one panel so they can
 * be found by name. LoadAllUiScene builds a list of scene names, adding some only when
 * GuiManager.CheckCreateUI allows, and loads them one at a time in that order. Objects handed over
 * through AddChild are reparented, rescaled, deactivated and recorded. GetWindow then searches the
 * recorded objects by GameObject name. Both static methods rely on the singleton instance already
 * existing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Elvezo {
	public class UiSceneManager : SingletonMonoBehaviour<UiSceneManager> {
		#region member
		[SerializeField]
		private Transform parentPanel;
		private List<GameObject> windowList = new List<GameObject>();
		#endregion member

		#region coroutine method
		public static IEnumerator LoadAllUiScene() {
			List<string> _windowName = new List<string>();
			_windowName.Add("UiBattleWindow");
			_windowName.Add("UiCampWindow");

			if(GuiManager.CheckCreateUI(CampType.Materia)) { _windowName.Add("UiCampMateriaWindow"); }
			if (GuiManager.CheckCreateUI(CampType.Story)) { _windowName.Add("UiCampStoryWindow"); }
			_windowName.Add("UiShopWindow");
			if (GuiManager.CheckCreateUI(UiShopType.Buy)) { _windowName.Add("UiShopBuyWindow"); }
			if (GuiManager.CheckCreateUI(UiShopType.Sell)) { _windowName.Add("UiShopSellWindow"); }
            if (GuiManager.CheckCreateUI(UiShopType.Special)) { _windowName.Add("UiShopSpecialWindow"); }
            _windowName.Add("UiOtherWindow");

			CheckProcessingTime("Scene Load");

			AsyncOperation _async;
			for (int i = 0; i < _windowName.Count; i++) {
				_async = Application.LoadLevelAdditiveAsync(_windowName[i]);

				// Each scene is waited on frame by frame until it reports done with progress of at
				// least 0.9 before the next load starts.
				while (!_async.isDone || _async.progress < 0.9f) {
					yield return new WaitForEndOfFrame();
				}
			}

			yield return new WaitForEndOfFrame();
			CheckProcessingTime("Scene Load");
		}

		public static IEnumerator LoadUiScene(string _sceneNasme) {
			AsyncOperation _async;
			_async = Application.LoadLevelAdditiveAsync(_sceneNasme);

			while (!_async.isDone || _async.progress < 0.9f) {
				yield return new WaitForEndOfFrame();
			}

			yield return new WaitForEndOfFrame();
			// Light probes are reset only after a single-scene load.
			RenderSystem.ResetLightProbes();
		}

		#endregion
		#region method
		public static void AddChild(GameObject _uiObejct) {
			// A null object is ignored; the same object passed twice is recorded twice.
			if (_uiObejct == null) { return; }

			UiSceneManager _scene = SingletonMonoBehaviour<UiSceneManager>.Instance;
			_uiObejct.transform.SetParent(_scene.parentPanel);
			// SetParent keeps the world transform by default, which can change local scale, so the
			// scale is reset to one afterwards.
			_uiObejct.transform.localScale = Vector3.one;
			_uiObejct.SetActive(false);
			_scene.windowList.Add(_uiObejct);
		}

		public static GameObject GetWindow(string _windowName) {
			UiSceneManager _scene = SingletonMonoBehaviour<UiSceneManager>.Instance;
			// The first live object with a matching name wins; destroyed entries are skipped, and
			// null is returned when nothing matches.
			for (int i = 0; i < _scene.windowList.Count; i++) {
				if (_scene.windowList[i] != null && 
					_scene.windowList[i].name == _windowName
				) {
					if (UiCommon.UiDebug) {
						Debug.Log("Get UiWindow 【 " + _windowName + " 】");
					}
					return SingletonMonoBehaviour<UiSceneManager>.Instance.windowList[i];
				}
			}
			return null;
		}
		#endregion method
		#region static
		protected static void CheckProcessingTime(string _name) {
		}
		#endregion static

	}
}
