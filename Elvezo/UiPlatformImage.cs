/*
 * Each instance registers itself in a shared static list on Awake and removes itself on destroy,
 * so UpdateAllImage can refresh every live instance. UpdateImage also runs on Awake. It passes the
 * pc texture name through UiCommon.ChangeTextureName, sizes the rect to the icon and assigns the
 * sprite.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Elvezo {
	public class UiPlatformImage : MonoBehaviour {
		#region member
		[SerializeField]
		string textureName_vita;
		[SerializeField]
		string textureName_ps4;
		[SerializeField]
		string textureName_pc;

		static List<UiPlatformImage> list = new List<UiPlatformImage>();
		#endregion member

		#region unity method
		void Awake() {
			UpdateImage();
			Add();
        }

		void OnDestroy() {
			Remove();
		}
		#endregion unity method
		#region method
		void Add() {
			list.Add(this);
		}

		void Remove() {
			list.Remove(this);
		}

		public static void UpdateAllImage() {
			for(int i = 0; i < list.Count; i++) {
				list[i].UpdateImage();
			}
		}

		void UpdateImage() {
			Image image = GetComponent<Image>();
			if(image == null) {
				return;
			}
			string textureName = textureName_pc;
			// An empty name leaves the image and its size untouched.
			if(textureName.IsNullOrEmpty()) {
				return;
			}
			textureName = UiCommon.ChangeTextureName(textureName);
			image.rectTransform.sizeDelta = UiCommon.GetButtonIconSize(image, textureName);
			image.sprite = UiCommon.GetSprite(textureName);
		}
		#endregion method
	}
}
