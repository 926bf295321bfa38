/*
 * Drives a singleton UI blur camera whose strength and tint can be read and set through static
 * properties. Each frame it targets RenderSystem's frame buffer and turns the camera and
 * UiBlurOptimized on or off from the current blur rate.
 */
using UnityEngine;

namespace Elvezo {
	/// <summary>
	/// UI用ブラーレンダリングカメラクラス
	/// </summary>
	public class RenderCameraUIBlur : RenderSingletonMonoBehaviour<RenderCameraUIBlur> {
		#region variable
		[SerializeField]
		private Color blurColor = new Color(0, 0, 0, 0);
		[Range(0, 1)]
		[SerializeField]
		private float blurRate = 0;
		private UiBlurOptimized blurEffect;
		private Camera camera;
		#endregion variable

		#region accessor
		/// <summary>
		/// ブラー率
		/// </summary>
		public static float BlurRate {
			// With no instance, reading gives 0 and writing is ignored.
			get {
				if (RenderSingletonMonoBehaviour<RenderCameraUIBlur>.Instance != null) {
					return RenderSingletonMonoBehaviour<RenderCameraUIBlur>.Instance.blurRate;
				}
				return 0;
			}
			set {
				if (RenderSingletonMonoBehaviour<RenderCameraUIBlur>.Instance != null) {
					RenderSingletonMonoBehaviour<RenderCameraUIBlur>.Instance.blurRate = value;
				}
			}
		}

		/// <summary>
		/// ブラー色
		/// </summary>
		public static Color BlurColor {
			// With no instance, reading gives transparent black and writing is ignored.
			get {
				if (RenderSingletonMonoBehaviour<RenderCameraUIBlur>.Instance != null) {
					return RenderSingletonMonoBehaviour<RenderCameraUIBlur>.Instance.blurColor;
				}
				return new Color(0, 0, 0, 0);
			}
			set {
				if (RenderSingletonMonoBehaviour<RenderCameraUIBlur>.Instance != null) {
					RenderSingletonMonoBehaviour<RenderCameraUIBlur>.Instance.blurColor = value;
				}
			}
		}
		#endregion accessor

		#region function
		/// <summary>
		/// ブラー率更新
		/// </summary>
		private void UpdateBlurRate() {
			// A rate of 0 or less switches off both the camera and the blur effect, so nothing is
			// rendered.
			if (blurRate <= 0) {
				camera.enabled = false;
				blurEffect.enabled = false;
			} else {
				camera.enabled = true;
				blurEffect.enabled = true;
				// The rate and colour reach the effect only while the blur is on.
				blurEffect.BlurRate = blurRate;
				blurEffect.BlurColor = blurColor;
			}
		}

		/// <summary>
		/// 覚醒時イベント
		/// </summary>
		private new void Awake() {
			base.Awake();

			blurEffect = GetComponent<UiBlurOptimized>();
			camera = GetComponent<Camera>();

			if (blurEffect == null || camera == null) {
				// Removes the whole GameObject, not just this component, when either required
				// component is absent.
				GameObject.Destroy(gameObject);
				return;
			}
			RenderUtil.SetCameraDisableCulling(camera, true);
			UpdateBlurRate();
		}

		/// <summary>
		/// 開始イベント
		/// </summary>
		private new void Start() {
			UpdateBlurRate();
		}

		/// <summary>
		/// 更新イベント
		/// </summary>
		private void Update() {
			GetComponent<Camera>().targetTexture = RenderSystem.FrameBuffer;
			// Reapplied each frame so changes made through the static properties take effect.
			UpdateBlurRate();
		}
		#endregion function
	}
}
