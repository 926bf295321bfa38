/*
 * Plays UI effects positioned over a given RectTransform and turns itself off once none are
 * playing. PlayEffect activates the window and maps the enum to an effect name. It converts the
 * target's world position to a screen point with the front UI root's canvas camera, then converts
 * that point into this window's local space and adds the offset. It plays the effect as a child of
 * this window and records its name. Update checks for an empty list before pruning finished
 * effects, so the window hides on the frame after the last effect stops.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Elvezo {
	public class UiEffectWindow : UiBaseMonoBehaviour {
		#region member       
		List<string> currentEffectNameList = new List<string>();
		#endregion member

		#region unity method
		void Update() {
			if(currentEffectNameList.IsNullOrEmpty()) {
				gameObject.SetActive(false);
			}
			currentEffectNameList.RemoveAll(x => EffectManager.IsPlayingEffect(x) == false);
		}
		#endregion unity method

		#region method
		public EffectUnit PlayEffect(UiEffect _effect, RectTransform _rectTransform, Vector2 _offset) {
			// A None effect or a missing target plays nothing and returns null.
			if (_effect == UiEffect.None || _rectTransform == null) {
				return null;
			}
			if(gameObject.activeSelf == false) {
				gameObject.SetActive(true);
			}
			string effectName = string.Empty;
			switch (_effect) {
			case UiEffect.Decide: effectName = "eff_ui_0005_01_01"; break;
			case UiEffect.Character: effectName = "eff_ui_0005_01_02"; break;
			case UiEffect.Result_Open: effectName = "eff_ui_0101_01_01"; break;
			case UiEffect.Result_LvUp: effectName = "eff_ui_0101_01_03"; break;
			case UiEffect.Feed: effectName = "eff_ui_0003_01_01"; break;
			case UiEffect.Config: effectName = "eff_ui_0005_01_01"; break;
			case UiEffect.ElvezoAdd: effectName = "eff_ui_0001_01_10"; break;
			case UiEffect.ElvezoRemove: effectName = "eff_ui_0001_01_11"; break;
			case UiEffect.AutoElvezo: effectName = "eff_ui_0001_01_18"; break;
			case UiEffect.Title: effectName = "eff_ui_0006_01_01"; break;
			default: break;
			}
            UiRoot uiRoot = GuiManager.GetUiRoot(UI_ROOT_TYPE.FRONT);
            Vector2 screenPos = RectTransformUtility.WorldToScreenPoint(uiRoot.rootCanvas.worldCamera, _rectTransform.position);
			Vector2 localPoint = Vector2.zero;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, screenPos, uiRoot.rootCanvas.worldCamera, out localPoint);
			// The offset is in this window's local units: a point (10, 20) with an offset (0, 50)
			// becomes (10, 70).
			localPoint.x += _offset.x;
			localPoint.y += _offset.y;
			EffectUnit effect = EffectManager.PlayEffectNoLoad(effectName, localPoint, transform, false);
			// Recording the name keeps Update from hiding the window until EffectManager reports
			// that the effect has stopped.
			currentEffectNameList = currentEffectNameList.SafeAdd(effectName);
			return effect;
		}
		#endregion method
	}
}
