/*
 * On Awake, replaces the Image's sprite with the one UiCommon returns for the same sprite name,
 * and keeps the current sprite when none is found.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Elvezo {
	public class UiLocalizationImage : MonoBehaviour {

		#region unity method
		void Awake() {
			ChangeImage();
		}
		#endregion unity method

		#region method
		void ChangeImage() {
			Image image = GetComponent<Image>();
			if (image != null && image.sprite != null) {
				string spriteName = image.sprite.name;
				Sprite sprite = UiCommon.GetSprite(spriteName);
				if(sprite != null) {
					image.sprite = sprite;
				}
			}
		}
		#endregion method
	}
}
