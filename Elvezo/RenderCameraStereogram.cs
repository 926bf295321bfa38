/*
 * Renders a stereo pair by giving a left-eye camera a generated right-eye child camera, each
 * shifted sideways and off-axis so their views meet at a fixed focus distance. Start on the
 * left-eye instance builds the child camera and its copy of this component. With screen2D set, it
 * also copies some effect components onto the child. Each OnPreCull then offsets the view and
 * projection matrices. Settings are static, so both eye instances share them.
 */
using UnityEngine;

namespace Elvezo {
	/// <summary>
	/// 裸眼立体视用レンダリングカメラクラス
	/// </summary>
	public class RenderCameraStereogram : MonoBehaviour {
		#region definition
		/// <summary>
		/// 目
		/// </summary>
		public enum Eye : int {
			Left,
			Right,
		}
		#endregion definition

		#region variable
		/// <summary>
		/// Static, so shared by every instance; IsEnable needs both flags, and Awake removes the
		/// component whenever supportFlag is false.
		/// </summary>
		private static bool flag = false;
		private static bool supportFlag = false;
		private Eye eyeKind = Eye.Left;
		private Camera targetCamera;
		public bool screen2D = false;
		private static float displayInchSize = 22.0f;
		/// <summary>
		/// Negative until the first Awake computes them from displayInchSize, after which all
		/// instances reuse the values.
		/// </summary>
		private static float displayWidth = -1.0f;
		private static float displayHeight = -1.0f;
		private static float focusLength = 10.0f;
		private static float eyeLength = 0.055f;
		private static float depthOffset = 30.0f;
		#endregion variable

		#region accessor
		/// <summary>
		/// 有効取得
		/// </summary>
		public static bool IsEnable {
			get { return flag && supportFlag; }
		}

		/// <summary>
		/// サポート取得
		/// </summary>
		public static bool IsSupport {
			get { return supportFlag; }
		}

		/// <summary>
		/// 目取得
		/// </summary>
		public Eye EyeKind {
			get { return eyeKind; }
		}

		/// <summary>
		/// ターゲットカメラ取得設定
		/// </summary>
		public Camera TargetCamera {
			get { return targetCamera; }
			set { targetCamera = value; }
		}
		#endregion accessor

		#region function
		/// <summary>
		/// 覚醒時イベント
		/// </summary>
		private void Awake() {
			// サポート無し
			if (supportFlag == false) {
				GameObject.Destroy(this);
				return;
			}

			// ディスプレイ解像度計算
			if (displayWidth < 0.0f || displayHeight < 0.0f) {
				// Assumes a 16:9 panel, whose diagonal spans sqrt(16*16+9*9) = sqrt(337) units;
				// 0.0254 turns inches into metres, so 22 inches gives about 0.487 m wide by 0.274
				// m high.
				displayWidth = 0.0254f * (16.0f / Mathf.Sqrt(337.0f)) * displayInchSize;
				displayHeight = 0.0254f * (9.0f / Mathf.Sqrt(337.0f)) * displayInchSize;
			}
		}

		/// <summary>
		/// 開始イベント
		/// </summary>
		private void Start() {
			// カメラ未登録
			if (targetCamera == null) {
				targetCamera = GetComponent<Camera>();

				// カメラ取得不可
				if (targetCamera == null) {
					GameObject.Destroy(this);
					return;
				}
			}

			// 左目のときは右目カメラ生成
			if (eyeKind == Eye.Left) {
				GameObject go = new GameObject(gameObject.name + "(Right)");
				if (go != null) {
					// The clone starts from the left camera's settings and is drawn 30 depth units
					// later.
					Camera cameraRight = go.AddComponent<Camera>();
					cameraRight.CopyFrom(targetCamera);
					// デプス値オフセット
					cameraRight.depth = cameraRight.depth + depthOffset;

					// AddComponent runs the new component's Awake at once, which only reads
					// statics; setting TargetCamera here makes its Start skip the GetComponent
					// fallback, and Eye.Right stops it spawning a further camera.
					RenderCameraStereogram rcs = go.AddComponent<RenderCameraStereogram>();
					if (rcs != null) {
						rcs.TargetCamera = GetComponent<Camera>();
						rcs.eyeKind = Eye.Right;
						rcs.screen2D = screen2D;
					}

					// エフェクト複製
					if (screen2D) {
						// ブレンドバッファ
						if (GetComponent<BlendBuffer>() != null) {
							BlendBuffer blendBuffer = go.AddComponent<BlendBuffer>();
							// GetFields with no flags returns only public fields, so only those
							// values reach the copy.
							System.Reflection.FieldInfo[] membersF = GetComponent<BlendBuffer>().GetType().GetFields();
							foreach (var mem in membersF) {
								mem.SetValue(blendBuffer, mem.GetValue(GetComponent<BlendBuffer>()));
							}
							blendBuffer.enabled = true;
						}

						// ポストフィルター
						if (GetComponent<PostFilterManager>() != null) {
							PostFilterManager postFilterManager = go.AddComponent<PostFilterManager>();
							System.Reflection.FieldInfo[] membersF = GetComponent<PostFilterManager>().GetType().GetFields();
							foreach (var mem in membersF) {
								mem.SetValue(postFilterManager, mem.GetValue(GetComponent<PostFilterManager>()));
							}
							postFilterManager.enabled = true;
						}

						// カメラリフレクション
						if (GetComponent<RenderCameraReflection>() != null) {
							RenderCameraReflection rcr = go.AddComponent<RenderCameraReflection>();
							System.Reflection.FieldInfo[] membersF = GetComponent<RenderCameraReflection>().GetType().GetFields();
							foreach (var mem in membersF) {
								mem.SetValue(rcr, mem.GetValue(GetComponent<RenderCameraReflection>()));
							}
							rcr.enabled = true;
						}
					}

					// 左目への親子付け
					go.transform.parent = gameObject.transform;
				}
			}
		}

		/// <summary>
		/// 更新イベント
		/// </summary>
		private void Update() {
		}

		/// <summary>
		/// カリング前更新イベント
		/// </summary>
		private void OnPreCull() {
			// ターゲットカメラと自カメラが異なる時は自カメラを更新
			if (GetComponent<Camera>() != targetCamera) {
				// Only the right eye gets here; it takes the left camera's current settings every
				// frame, so later changes to the left camera carry over.
				GetComponent<Camera>().CopyFrom(targetCamera);
				// デプス値オフセット
				GetComponent<Camera>().depth = GetComponent<Camera>().depth + depthOffset;
				// 座標設定
				GetComponent<Camera>().gameObject.transform.position = transform.position;
				// 角度設定
				GetComponent<Camera>().gameObject.transform.rotation = transform.rotation;
			}
			// In 2D mode both eyes keep the unshifted view and projection.
			if (screen2D) {
				return;
			}

			// 投影表列をリセット
			GetComponent<Camera>().ResetProjectionMatrix();
			GetComponent<Camera>().ResetWorldToCameraMatrix();

			// ディスプレイ平面上のオフセット値
			float eyeOffsetPos;
			// フォーカスディスタンスからディスプレイ平面のオフセット値に変更
			float eyeFocusDistance = focusLength / GetComponent<Camera>().projectionMatrix[0, 0];
			eyeOffsetPos = eyeLength * 0.5f * eyeFocusDistance / (displayWidth * 0.5f);

			// 左目の時は値を反転
			if (eyeKind == Eye.Left) {
				// The left eye moves toward negative camera x, the right eye toward positive x.
				eyeOffsetPos = -eyeOffsetPos;
			}

			// ワールド座標からカメラ座標をずらす
			GetComponent<Camera>().worldToCameraMatrix = Matrix4x4.TRS(new Vector3(-eyeOffsetPos, 0, 0), Quaternion.identity, Vector3.one) * GetComponent<Camera>().worldToCameraMatrix;

			// 投影変換をずらす
			float projectionEyeOffset = GetComponent<Camera>().projectionMatrix[0, 0] * eyeOffsetPos / focusLength;
			Matrix4x4 it = GetComponent<Camera>().projectionMatrix;
			// This shear cancels the eye shift at depth focusLength, so points there land at the
			// same screen x in both eyes; with [0,0] = 1 and an offset of 1.13, the entry is
			// -0.113.
			it[0, 2] = -projectionEyeOffset;
			GetComponent<Camera>().projectionMatrix = it;
		}
		#endregion function
	}
}
