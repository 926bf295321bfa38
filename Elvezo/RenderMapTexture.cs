/*
 * Keeps a top-down camera that renders the ground area into a render texture and publishes it as
 * the global _gMapTexture, falling back to a static 4x4 black texture when the map is off.
 * ChangeSceneSub does the setup: after three end-of-frame waits it reads the ground bounds from
 * RenderSceneConfig and decides whether the map is used. When the main camera is locked it narrows
 * those bounds to what that camera can see, then sizes the textures and aims this camera straight
 * down. Update then runs a short frame-counted sequence, including a height pass with a
 * replacement shader, before raising FlagSub and IsReady for RenderMapTextureSub. A change of
 * screen size or mode, or the static ChangeScene, restarts the setup, and changeScene holds Update
 * back while it runs.
 */
using UnityEngine;
using System.Collections;

namespace Elvezo
{
	public class RenderMapTexture : PauseMonoBehaviour
	{
		/// <summary>
		/// Returns initFlag, which Update sets when the frame sequence finishes, or at once when
		/// this scene has no map.
		/// </summary>
		public bool IsReady { get { return this.initFlag; } }
		/// <summary>
		/// True on frames when the child RenderMapTextureSub camera should draw into the map.
		/// </summary>
		public bool FlagSub { get { return this.flagSub; } }
		public RenderTexture RenderTextureSub { get { return this.renderTextureSub; } }
		public Material PreMaterial { get { return this.preMaterial; } }

		//************************************************
		const float groundDetailNormal = 0.2f;
		const float groundDetailWorld = 0.5f;
		private Camera camera = null;
		private bool changeScene = false;
		private bool initFlag = false;
		/// <summary>
		/// Whether this scene renders a map at all, decided in ChangeSceneSub and read by Update.
		/// </summary>
		private bool flag = false;
		private bool flagSub = false;
		/// <summary>
		/// Frames since the last setup; Update reads it before incrementing, so the checks for 2, 4
		/// and 5 each run once per setup.
		/// </summary>
		private int counter = 0;
		/// <summary>
		/// World-space area the map covers; it is also published to shaders as the snow ground
		/// vectors.
		/// </summary>
		private Bounds bounds = new Bounds();
		private RenderTexture renderTexture = null;
		private RenderTexture renderTextureSub = null;
		/// <summary>
		/// Last screen size and mode seen; starting at -1 means the first Update normally sees a
		/// change and runs the setup.
		/// </summary>
		private int screenWidth = -1;
		private int screenHeight = -1;
		private bool fullScreen = false;

		public Shader preShader = null;
		public Shader renderHeightShader = null;
		private Material preMaterial = null;
		/// <summary>
		/// Carries the fraction of recovery that is smaller than one 1/255 step over to later
		/// frames.
		/// </summary>
		private float snowRecoverRate = 0.0f;
		public float snowRecoverTime = 0.1f;

		/// <summary>
		/// Shared by all instances and rebuilt in each Start; it is bound whenever no real map
		/// texture exists.
		/// </summary>
		private static Texture2D emptyTexture = null;

		//************************************************
		protected override void Awake()
		{
			base.Awake();
			this.camera = GetComponent<Camera>();
			// Without a Camera component this component removes itself, and the other methods then
			// never run against a null camera.
			if (this.camera == null) {
				Destroy(this);
				return;
			}
		}
		// Use this for initialization
		void Start()
		{
			RenderUtil.SetCameraDisableCulling(this.camera, true);
			this.counter = 0;
			this.initFlag = false;
			this.flag = false;
			this.flagSub = false;
			this.snowRecoverRate = 0.0f;
			// A non-positive recovery time is replaced so that the division in Update stays
			// finite.
			if (this.snowRecoverTime <= 0.0f) {
				this.snowRecoverTime = 0.1f;
			}
			if (this.preShader != null) {
				this.preMaterial = new Material(this.preShader);
			}
			// flag is false here, so the camera stays off until ChangeSceneSub enables it.
			this.camera.enabled = this.flag;
			//************************************************************************
			TextureFormat format = TextureFormat.RGBA32;
			if (SystemInfo.SupportsTextureFormat(TextureFormat.RGBA4444)) {
				format = TextureFormat.RGBA4444;
			}
			RenderMapTexture.emptyTexture = new Texture2D(4, 4, format, false);
			if (RenderMapTexture.emptyTexture != null) {
				var color = new Color(0.0f, 0.0f, 0.0f, 1.0f);
				for (int i=0; i<RenderMapTexture.emptyTexture.height; i++) {
					for (int j=0; j<RenderMapTexture.emptyTexture.width; j++) {
						RenderMapTexture.emptyTexture.SetPixel(j, i, color);
					}
				}
				RenderMapTexture.emptyTexture.Apply();
			}
			// Shaders sample the opaque black placeholder until a setup binds a real texture.
			RenderGlobalParameter.SetParameterTexture(RenderGlobalParameter.ID._gMapTexture, RenderMapTexture.emptyTexture);
		}
		// Update is called once per frame
		void Update()
		{
			// While ChangeSceneSub is waiting, the camera is kept off and readiness is withdrawn.
			if (this.changeScene == true) {
				this.camera.enabled = false;
				this.flagSub = false;
				this.initFlag = false;
				return;
			}
			// The texture size depends on the screen state, so a change stores the new values and
			// reruns the whole setup, skipping the rest of this frame.
			if (RenderSystem.ScreenWidth != this.screenWidth || RenderSystem.ScreenHeight != this.screenHeight || RenderSystem.ScreenFullScreen != this.fullScreen) {
				this.screenWidth = RenderSystem.ScreenWidth;
				this.screenHeight = RenderSystem.ScreenHeight;
				this.fullScreen = RenderSystem.ScreenFullScreen;
				StartCoroutine(this.ChangeSceneSub());
				return;
			}
			// With no map for this scene, IsReady is reported at once so that dependants are not
			// left waiting.
			if (this.flag == false) {
				this.camera.enabled = false;
				this.flagSub = false;
				this.initFlag = true;
				return;
			}
			// Frames 0 and 1 render with the setup's solid black clear; on frame 2 the camera
			// keeps the colour, clears only depth, sees all layers and draws only shaders tagged
			// ElvezoGround, using renderHeightShader.
			if (this.counter == 2) {
				this.camera.clearFlags = CameraClearFlags.Depth;
				this.camera.cullingMask = -1;
				this.camera.SetReplacementShader(this.renderHeightShader, "ElvezoGround");
			}
			// From frame 4 the camera clears nothing and culls every layer, so the texture keeps
			// what was drawn.
			if (this.counter == 4) {
				this.camera.clearFlags = CameraClearFlags.Nothing;
				this.camera.cullingMask = 0;
				this.camera.ResetReplacementShader();
			}
			// Frame 5 hands the map over to the child camera and marks it ready.
			if (this.counter == 5) {
				this.flagSub = true;
				this.initFlag = true;
			}
			this.counter++;
			// Once ready, this camera stays off, and the child camera draws only while
			// RenderSystem.Update3dRenderFlag is set.
			if (this.initFlag == true && RenderSystem.Update3dRenderFlag == false) {
				this.camera.enabled = false;
				this.flagSub = false;
			} else if (this.initFlag == true) {
				this.camera.enabled = false;
				this.flagSub = true;
			} else {
				this.camera.enabled = this.flag;
				this.flagSub = false;
			}
			// Recovery accumulates time-scaled progress and sends only whole 1/255 steps; e.g.
			// TimeRate 1, deltaTime 0.016 and snowRecoverTime 0.1 add 0.16, which gives 40 steps
			// (0.1569) sent and about 0.0031 kept.
			if (this.preMaterial != null) {
				float step = 1.0f / 255.0f;
				this.snowRecoverRate += Time.deltaTime * this.TimeRate / this.snowRecoverTime;
				if (this.snowRecoverRate >= step) {
					step *= (int)(this.snowRecoverRate / step);
					this.preMaterial.SetFloat("_SnowRecoverRate", step);
					this.snowRecoverRate -= step;
				} else {
					this.preMaterial.SetFloat("_SnowRecoverRate", 0.0f);
				}
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			// The textures are released and the placeholder is rebound, so the global texture no
			// longer points at a released texture.
			if (this.renderTexture != null) {
				this.renderTexture.Release();
				this.renderTexture = null;
			}
			if (this.renderTextureSub != null) {
				this.renderTextureSub.Release();
				this.renderTextureSub = null;
			}
			RenderGlobalParameter.SetParameterTexture(RenderGlobalParameter.ID._gMapTexture, RenderMapTexture.emptyTexture);
		}

		/// <summary>
		/// Clearing flag leaves the map off after a level load until ChangeScene or a screen change
		/// reruns the setup.
		/// </summary>
		void OnLevelWasLoaded(int level)
		{
			this.initFlag = false;
			this.flag = false;
			this.flagSub = false;

			if (this.camera != null) {
				this.camera.enabled = false;
			}
		}

		/// <summary>
		/// Restarts the setup on every RenderMapTexture currently in the scene.
		/// </summary>
		public static void ChangeScene()
		{
			var objs = FindObjectsOfType(typeof(RenderMapTexture));
			foreach (RenderMapTexture data in objs) {
				data.StartCoroutine(data.ChangeSceneSub());
			}
		}

		IEnumerator ChangeSceneSub()
		{
			// Setting changeScene makes Update return early until the last line of this coroutine
			// clears it.
			this.changeScene = true;
			this.initFlag = false;
			this.flag = false;
			this.flagSub = false;

			if (this.camera != null) {
				this.camera.enabled = false;
			}

			// Three frames are allowed to finish before RenderSceneConfig is read.
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			this.bounds = RenderSceneConfig.Instance.groundBounds;
			this.initFlag = false;
			this.flag = false;
			this.flagSub = false;
			// High quality with ground enables the map; otherwise there must be ground and at
			// least one of height fog, map-texture effects or snow trails, and
			// RenderGlobalParameter.MapTextureEnable can still veto it.
			if (RenderSystem.Quality == RenderSystem.QualityKind.High && RenderSceneConfig.Instance.hasGround == true) {
				this.flag = true;
			} else if (RenderSceneConfig.Instance.hasGround == false || (RenderSceneConfig.Instance.useHeightFog == false && RenderSceneConfig.Instance.useMapTextureEffect == false && RenderSceneConfig.Instance.useSnowTrail == false)) {
				this.flag = false;
			} else {
				this.flag = true;
			}
			if (this.flag == true && RenderGlobalParameter.MapTextureEnable == false) {
				this.flag = false;
			}
			if (this.flag == true) {
				RenderCameraConfig config = RenderCameraConfig.Instance;

				// Get MainCameraControl component.
				MainCameraControl camera_control = (MainCameraControl)FindObjectOfType(typeof(MainCameraControl));

				// If cameralock on and MainCameraControl finded.
				if (config != null && config.cameraLockFlag == true && camera_control != null) {
					// Camera matrix.
					Matrix4x4 mat = Matrix4x4.identity;
					// Builds the locked main camera's transform: pulled back by Distance, rotated
					// by Rotation, raised by AimOffset.y and then by the ground top; the y of the
					// transformed origin is used as the camera height.
					mat = Matrix4x4.TRS(new Vector3(0, 0, -MainCameraControl.Distance), Quaternion.identity, Vector3.one) * mat;
					mat = Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(MainCameraControl.Rotation.x, MainCameraControl.Rotation.y, MainCameraControl.Rotation.z), Vector3.one) * mat;
					mat = Matrix4x4.TRS(new Vector3(0, MainCameraControl.AimOffset.y, 0), Quaternion.identity, Vector3.one) * mat;
					mat = Matrix4x4.TRS(new Vector3(0, bounds.max.y, 0), Quaternion.identity, Vector3.one) * mat;

					// The two candidate camera positions are the lock area's min and max corners,
					// both at that height.
					Vector3[] cam_pos = new Vector3[]{
						new Vector3(config.CameraLockArea.min.x, mat.MultiplyPoint(Vector3.zero).y, config.CameraLockArea.min.z),
						new Vector3(config.CameraLockArea.max.x, mat.MultiplyPoint(Vector3.zero).y, config.CameraLockArea.max.z),
					};

					// Camera ray vector.
					Camera camera_main = camera_control.GetComponent<Camera>();

					// The tangent of half the vertical FOV gives the frustum slope, and the
					// horizontal slope assumes 16:9; e.g. a FOV of 60 gives 0.577 and 1.026.
					float fov_y = camera_main.fieldOfView * 0.5f;
					float vec_y = Mathf.Tan(fov_y * Mathf.PI / 180);
					float vec_x = vec_y * 16 / 9;

					Vector3[] cam_vec = new Vector3[]{
						new Vector3(-vec_x, -vec_y, 1),
						new Vector3( vec_x, -vec_y, 1),
						new Vector3(-vec_x,  vec_y, 1),
						new Vector3( vec_x,  vec_y, 1),
					};
					// MultiplyVector applies only the rotation part of mat, which turns the corner
					// directions into world space.
					for (int i = 0; i < cam_vec.Length; ++ i) {
						cam_vec[i] = mat.MultiplyVector(cam_vec[i]);
						cam_vec[i] = cam_vec[i].normalized;
					}

					// Cliping planes.
					Plane[] plane = new Plane[]{
						new Plane(Vector3.up,       bounds.min),
						new Plane(Vector3.up,       bounds.max),
						new Plane(Vector3.right,    bounds.min),
						new Plane(Vector3.left,     bounds.max),
						new Plane(Vector3.back,     bounds.max),
					};

					// Each of the 2 positions times 4 corner rays is cast against five planes (the
					// ground bottom and top, the min-x and max-x sides and the max-z side); the
					// nearest hit of each ray grows bounds_new, and rays that hit nothing are
					// skipped.
					Bounds bounds_new = new Bounds(Vector3.zero, Vector3.zero);
					bool bounds_flag = false;
					for (int i = 0; i < cam_pos.Length; ++ i) {
						for (int j = 0; j < cam_vec.Length; ++ j) {
							// -1 marks that this ray has no hit yet.
							float enter = -1;
							for (int k = 0; k < plane.Length; ++ k) {
								float enter_tmp = 0;
								if (plane[k].Raycast(new Ray(cam_pos[i], cam_vec[j]), out enter_tmp)) {
									if (enter < 0 || enter > enter_tmp) {
										enter = enter_tmp;
									}
								}
							}
							if (enter >= 0) {
								Vector3 hit_pos = cam_pos[i] + cam_vec[j] * enter;
								if (bounds_flag == true) {
									bounds_new.Encapsulate(hit_pos);
								} else {
									bounds_new = new Bounds(hit_pos, Vector3.zero);
									bounds_flag = true;
								}
							}
						}
					}

					// The visible box is padded by 1 unit in x and z and stretched to the full
					// ground height.
					float margin = 1.0f;
					bounds_new.Encapsulate(new Vector3(bounds_new.min.x - margin, bounds.min.y, bounds_new.min.z - margin));
					bounds_new.Encapsulate(new Vector3(bounds_new.max.x + margin, bounds.max.y, bounds_new.max.z + margin));

					// Taking the larger of the mins and the smaller of the maxes intersects the
					// visible box with the ground bounds.
					Bounds bounds_new2 = new Bounds(Vector3.Max(bounds.min, bounds_new.min), Vector3.zero);
					bounds_new2.Encapsulate(Vector3.Min(bounds.max, bounds_new.max));

					bounds = bounds_new2;
				}
			}
			// Published as (min x, min z, size x, size z) and (min y, max y, size y, 0).
			RenderGlobalParameter.SetParameterVector4(RenderGlobalParameter.ID._gSnowGroundBounds, new Vector4(bounds.min.x, bounds.min.z, bounds.size.x, bounds.size.z));
			RenderGlobalParameter.SetParameterVector4(RenderGlobalParameter.ID._gSnowGroundHeight, new Vector4(bounds.min.y, bounds.max.y, bounds.size.y, 0.0f));
			// Old textures are freed before new ones are sized for the new bounds.
			if (this.renderTexture != null) {
				this.renderTexture.Release();
				this.renderTexture = null;
			}
			if (this.renderTextureSub != null) {
				this.renderTextureSub.Release();
				this.renderTextureSub = null;
			}
			if (this.flag == true) {
				// E.g. 200x100 units at Distance 30 give 1000x500 texels on normal quality, and
				// 4000x2000 on High.
				float groundDetail = groundDetailNormal;
				if (MainCameraControl.Distance > 35.0f) {
					groundDetail = groundDetailWorld;
				}
				if (RenderSystem.Quality == RenderSystem.QualityKind.High) {
					groundDetail /= 4.0f;
				}
				int rt_width = (int)(bounds.size.x / groundDetail);
				int rt_height = (int)(bounds.size.z / groundDetail);
				int max_size;
				if (RenderSystem.Quality == RenderSystem.QualityKind.High) {
					max_size = 8192;
				} else {
					max_size = 2048;
				}
				// The longer side is clamped to max_size and the other side is scaled to keep the
				// aspect ratio; e.g. 12000x6000 on High becomes 8192x4096.
				if (rt_width == rt_height) {
					if (rt_width > max_size) {
						rt_width = max_size;
						rt_height = max_size;
					}
				} else if (rt_width > rt_height) {
					if (rt_width > max_size) {
						rt_height = (int)((float)rt_height * (float)max_size / rt_width);
						rt_width = max_size;
					}
				} else if (rt_height > max_size) {
					rt_width = (int)((float)rt_width * (float)max_size / rt_height);
					rt_height = max_size;
				}
				// The texture has a 16-bit depth buffer, which the depth-only clear on frame 2
				// relies on.
				this.renderTexture = new RenderTexture(rt_width, rt_height, 16, RenderTextureFormat.Default);
				if (this.renderTexture != null) {
					this.renderTexture.Create();
				}
			}
			// Without a texture the map is turned off; otherwise the camera is pointed at it.
			if (this.renderTexture == null) {
				this.flag = false;
			} else {
				this.camera.targetTexture = this.renderTexture;
			}
			if (this.flag == true && this.renderTexture != null) {
				if (RenderSystem.Quality == RenderSystem.QualityKind.High) {
					// On High quality a same-size texture without depth receives the child
					// camera's output, and that texture, not renderTexture, is bound for shaders.
					this.renderTextureSub = new RenderTexture(this.renderTexture.width, this.renderTexture.height, 0, this.renderTexture.format);
					if (this.renderTextureSub != null) {
						this.renderTextureSub.Create();
					}
				}
			}
			if (this.flag == true) {
				if (this.renderTextureSub != null) {
					RenderGlobalParameter.SetParameterTexture(RenderGlobalParameter.ID._gMapTexture, this.renderTextureSub);
				} else {
					RenderGlobalParameter.SetParameterTexture(RenderGlobalParameter.ID._gMapTexture, this.renderTexture);
				}
			} else {
				RenderGlobalParameter.SetParameterTexture(RenderGlobalParameter.ID._gMapTexture, RenderMapTexture.emptyTexture);
			}
			// Resetting counter restarts the frame sequence in Update.
			this.counter = 0;
			this.snowRecoverRate = 0.0f;
			if (this.flag == true) {
				// The camera sits 10 units above the ground top and looks straight down; near 5
				// and far size.y+15 span from 5 above the top to 5 below the bottom, and
				// orthographicSize and aspect fit the bounds to the texture.
				this.transform.position = new Vector3(bounds.center.x, bounds.max.y + 10.0f, bounds.center.z);
				this.transform.rotation = Quaternion.AngleAxis(90.0f, Vector3.right);
				this.camera.nearClipPlane = 5.0f;
				this.camera.farClipPlane = bounds.size.y + 10.0f + 5.0f;
				this.camera.aspect = (float)this.renderTexture.width / (float)this.renderTexture.height ;
				this.camera.orthographicSize = bounds.extents.z;
				this.camera.rect = new Rect(0, 0, 1, 1);
				this.camera.clearFlags = CameraClearFlags.SolidColor;
				this.camera.backgroundColor = new Color(0, 0, 0, 1);
				this.camera.targetTexture = this.renderTexture;
				this.camera.ResetReplacementShader();
			}
			// Enabling follows flag, and clearing changeScene lets Update resume.
			this.camera.enabled = this.flag;
			this.changeScene = false;
		}
		//************************************************
	}
}
