/*
 * Sets up an orthographic UI camera for one of two layers, back or front, and renders it into
 * RenderSystem's frame buffer. The camera settings and projection are reapplied only when the mode
 * or the RenderSystem screen size changes. The projection squeezes depth so that each mode keeps
 * to its own slice of the depth range. A linked panel enables the camera only while one of its
 * children is active.
 */
using UnityEngine;
using System;

namespace Elvezo {
	/// <summary>
	/// UI用レンダリングカメラクラス
	/// </summary>
	public class RenderCameraUI : MonoBehaviour {
		#region definition
		/// <summary>
		/// モード
		/// </summary>
		public enum Mode : int {
			Back,
			Front,
		}
		#endregion definition

		#region variable
		public Mode mode = Mode.Back;
		/// <summary>
		/// Start at -1 so the first UpdateMode call always applies the settings.
		/// </summary>
		private Mode modePrev = (Mode)(-1);
		private int screenWidth = -1;
		private int screenHeight = -1;
		private Camera camera;
		[SerializeField]
		private GameObject panelScreen;
		private Transform panelScreenTransform;
		#endregion variable

		#region function
		/// <summary>
		/// 投影変換更新
		/// </summary>
		private void UpdateProjectionMatrix() {
			Camera cam = camera;
			cam.ResetProjectionMatrix();
			Matrix4x4 projection = cam.projectionMatrix;
			// Near- and far-plane depths after projection, used to rescale depth below.
			Vector3 cntPos = projection.MultiplyPoint(new Vector3(0, 0, -cam.nearClipPlane));
			Vector3 endPos = projection.MultiplyPoint(new Vector3(0, 0, -cam.farClipPlane));

			int modeLength = Enum.GetNames(typeof(Mode)).Length;

			Matrix4x4 shiftPulus = Matrix4x4.TRS(new Vector3(0, 0, -endPos.z), Quaternion.identity, Vector3.one);
			// The chain maps depth so far is 0 and near is 1, divides it by the mode count, adds
			// mode/count, then undoes the first mapping; with near at -1 and far at 1, Back ends
			// up in 0..1 and Front in -1..0.
			shiftPulus = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1, 1, 1 / (cntPos.z - endPos.z))) * shiftPulus;
			shiftPulus = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1, 1, 1 / (float)modeLength)) * shiftPulus;
			shiftPulus = Matrix4x4.TRS(new Vector3(0, 0, (int)mode / (float)(modeLength)), Quaternion.identity, Vector3.one) * shiftPulus;
			shiftPulus = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1, 1, (cntPos.z - endPos.z))) * shiftPulus;
			shiftPulus = Matrix4x4.TRS(new Vector3(0, 0, endPos.z), Quaternion.identity, Vector3.one) * shiftPulus;
			cam.projectionMatrix = shiftPulus * projection;
		}

		/// <summary>
		/// モード更新
		/// </summary>
		private void UpdateMode() {
			// Reapplying only on change keeps the projection from being rebuilt every frame.
			if (modePrev != mode || screenWidth != RenderSystem.ScreenWidth || screenHeight != RenderSystem.ScreenHeight) {
				Camera cam = camera;

				switch (mode) {
				case Mode.Back:
					cam.cullingMask = 1 << LayerMask.NameToLayer("UI_back");
					break;

				case Mode.Front:
					cam.cullingMask = 1 << LayerMask.NameToLayer("UI_front");
					break;

				default:
					// A value outside the enum draws no layers.
					cam.cullingMask = 0;
					break;
				}

				cam.clearFlags = CameraClearFlags.Nothing;
				cam.orthographic = true;
				cam.orthographicSize = 5;
				cam.rect = new Rect(0, 0, 1, 1);
				// Back draws at depth 50 and Front at 52, so Front renders later.
				cam.depth = 50 + (int)mode * 2;
				cam.renderingPath = RenderingPath.Forward;
				cam.useOcclusionCulling = false;
				cam.hdr = false;
				cam.aspect = (float)RenderSystem.ScreenWidth / (float)RenderSystem.ScreenHeight;

				UpdateProjectionMatrix();
				modePrev = mode;
				screenWidth = RenderSystem.ScreenWidth;
				screenHeight = RenderSystem.ScreenHeight;
			}
		}

		/// <summary>
		/// 覚醒時イベント
		/// </summary>
		private void Awake() {
			camera = GetComponent<Camera>();
			if (camera == null) {
				GameObject.Destroy(this);
				return;
			}

			RenderUtil.SetCameraDisableCulling(camera, true);

			if (panelScreen != null) {
				panelScreenTransform = panelScreen.transform;
			}

			UpdateMode();
		}

		/// <summary>
		/// 開始イベント
		/// </summary>
		private void Start() {
			UpdateMode();
		}

		/// <summary>
		/// 更新イベント
		/// </summary>
		private void Update() {
			// With no panel, the enabled state is left as it is; otherwise the camera renders only
			// if some direct child is active.
			if (panelScreenTransform != null) {
				camera.enabled = false;
				for (int i = 0; i < panelScreenTransform.childCount; i++) {
					if (panelScreenTransform.GetChild(i).gameObject.activeSelf) {
						camera.enabled = true;
						break;
					}
				}
			}

			// Set every frame so the camera follows whatever buffer RenderSystem currently
			// exposes.
			camera.targetTexture = RenderSystem.FrameBuffer;
			UpdateMode();
		}

		/// <summary>
		/// カリング前更新イベント
		/// </summary>
		private void OnPreCull() {
			// Sets six global colours to transparent black before this camera culls and renders.
			RenderGlobalParameter.SetParameterColor(RenderGlobalParameter.ID._gCharacterRimColor, Color.clear);
			RenderGlobalParameter.SetParameterColor(RenderGlobalParameter.ID._gSpecularLightColor, Color.clear);
			RenderGlobalParameter.SetParameterColor(RenderGlobalParameter.ID._gFogColor, Color.clear);
			RenderGlobalParameter.SetParameterColor(RenderGlobalParameter.ID._gHeightFogColor, Color.clear);
			RenderGlobalParameter.SetParameterColor(RenderGlobalParameter.ID._gEffectLightColor, Color.clear);
			RenderGlobalParameter.SetParameterColor(RenderGlobalParameter.ID._gShadowMapColor, Color.clear);
		}
		#endregion function
	}
}
