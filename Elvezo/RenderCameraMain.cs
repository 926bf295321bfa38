/*
 * Drives the main scene camera: it forces a 16:9 aspect and the main render buffer, publishes the
 * camera, a forward ray and four side frustum planes through static members, and chooses each
 * frame how the screen is cleared. Awake registers the static camera and Update refreshes the
 * planes and ray, so the static tests and conversions see the state from the last Update. The
 * plane tests return false until the first Update has filled the planes. UpdateClearPolicy runs in
 * Awake, in LateUpdate and after a level load, and picks a solid-colour or depth-only clear from
 * the config, the fog settings and the camera pitch.
 */
using UnityEngine;

namespace Elvezo
{
	// メインカメラサブクラス
	public class RenderCameraMain : RenderCameraBase
	{
		private static Camera mainCamera = null;
		private static Plane[] mainCameraPlanes;
		private static Ray mainCameraRay;
		public static Camera Camera
		{
			get
			{
				return mainCamera;
			}
		}
		public static Ray Ray
		{
			get
			{
				return mainCameraRay;
			}
		}

	// クリアポリシー計算

	private float			  prevFov = -1.0f;
	/// <summary>
	/// Local direction of the top edge of the view, cached against prevFov; the -1 start value
	/// forces the first call to compute it.
	/// </summary>
	private Vector3	 fovUpVector = Vector3.forward;

		private void UpdateClearPolicy()
		{
			if( prevFov != mainCamera.fieldOfView ){
				// Example: a 60 degree field of view gives rad 0.5236 and the vector (0, 0.5,
				// 0.866), 30 degrees above forward.
				float	 rad = mainCamera.fieldOfView * 0.5f * Mathf.Deg2Rad;
				fovUpVector = new Vector3( 0.0f, Mathf.Sin(rad), Mathf.Cos(rad) );
				prevFov = mainCamera.fieldOfView;
			}
			// With no config, or a config asking for a background clear, the screen is filled with
			// a solid colour and the normal far plane is kept.
			if( RenderCameraConfig.Instance == null || RenderCameraConfig.Instance.backgroundClear ){
				camera.clearFlags = CameraClearFlags.SolidColor;
				if( RenderCameraConfig.Instance == null ){
					camera.backgroundColor = backgroundColor;
				} else {
					camera.backgroundColor = RenderCameraConfig.Instance.backgroundColor;
				}
				MainCameraControl.ResetFarClipPlane();
			} else if( FogParameter.CameraFlag ){
				// Opaque fog becomes the backdrop only while the top edge of the view points at or
				// above the horizon; in the 60 degree example, pitching down 40 degrees puts that
				// edge 10 degrees below and falls back to a depth clear. The far plane is pulled
				// in to just past the fog end, and the fog colour fills the rest.
				if( FogParameter.CameraColor.a >= 1.0f && transform.TransformVector(fovUpVector).y >= 0.0f ){
					camera.clearFlags = CameraClearFlags.SolidColor;
					camera.backgroundColor = FogParameter.CameraColor;
					MainCameraControl.SetFarClipPlane(FogParameter.CameraEnd + 1.0f);
				} else {
					camera.clearFlags = CameraClearFlags.Depth;
					camera.backgroundColor = backgroundColor;
					MainCameraControl.ResetFarClipPlane();
				}
			} else {
				camera.clearFlags = CameraClearFlags.Depth;
				camera.backgroundColor = backgroundColor;
				MainCameraControl.ResetFarClipPlane();
			}
			// Keeps the base class's clearFlags field in step with what the camera now uses.
			clearFlags = camera.clearFlags;
		}

	public Color	backgroundColor = Color.black;

	// 初期化

		protected override void Awake()
		{
			camera = GetComponent<Camera>();
			// Without a Camera the component removes itself before mainCamera is assigned.
			if( camera == null ){
				Destroy(this);
				return;
			}
			mainCamera = camera;
			targetTexture = RenderSystem.MainBuffer;
			disableMode = RenderDisableMode.AllCulling;
			UpdateClearPolicy();
			camera.aspect = (16.0f / 9.0f);
			base.Awake();
		}
		protected override void Start()
		{
			// 念のためもう一度セットしておく
			targetTexture = RenderSystem.MainBuffer;
			base.Start();
		}
		protected override void Update()
		{
			targetTexture = RenderSystem.MainBuffer;
			camera.aspect = (16.0f / 9.0f);
			if( mainCameraPlanes == null ){
				mainCameraPlanes = new Plane[4];
			}
			if( mainCamera != null ){
				Plane[]	planes = GeometryUtility.CalculateFrustumPlanes(mainCamera);
				Vector3 forward = mainCamera.transform.forward;
				int count = 0;
				// Frustum planes whose normal is nearly parallel to the view direction (the near
				// and far planes) are skipped, so only the four side planes go into
				// mainCameraPlanes and the plane tests below ignore distance.
				for( var i = 0; i < planes.Length; i++ ){
					float	dot = Vector3.Dot( forward, planes[i].normal );
					if( dot > 0.999f || dot < -0.999f ){
						continue;
					}
					mainCameraPlanes[count] = planes[i];
					count++;
				} 
			}
			mainCameraRay = new Ray( mainCamera.transform.position, mainCamera.transform.forward );
			base.Update();
		}
		protected override void LateUpdate()
		{
			UpdateClearPolicy();
			base.LateUpdate();
		}
		void OnDestroy()
		{
			// Clears the static reference only while it still names this camera, so a main camera
			// registered by a newer instance stays in place.
			if( mainCamera == camera ){
				mainCamera = null;
			}
		}
		protected override void OnLevelWasLoaded(int level)
		{
			base.OnLevelWasLoaded(level);
			UpdateClearPolicy();
		}

		// ワールド座標をスクリーン座標に変換する
		public static Vector3 WorldToScreenPoint( Vector3 pos )
		{
			if( mainCamera == null ){
				return Vector3.zero;
			}

      Vector3 wtosc = mainCamera.WorldToScreenPoint(pos);

      return wtosc;
		}

		// ワールド座標をスクリーン座標に変換する
		public static Vector3 WorldToScreenPoint1920x1080( Vector3 pos )
		{
			if( mainCamera == null ){
				return Vector3.zero;
			}
			
      Vector3 wtosc = mainCamera.WorldToScreenPoint(pos);
      
      // Rescales into a fixed 1920x1080 space; for example, on a camera 1280 pixels wide, x 640
      // becomes 960.
      wtosc.x *= 1920.0f / mainCamera.pixelWidth;
      wtosc.y *= 1080.0f / mainCamera.pixelHeight;

      return wtosc;
		}

		// プレイングの取得
		public static Plane[] GetPlanes()
		{
			return mainCameraPlanes;
		}

		// プレイング内かの判定
		public static bool TestPlanesAABB( Bounds bounds )
		{
			if( mainCameraPlanes == null ){
				return false;
			}
			return GeometryUtility.TestPlanesAABB( mainCameraPlanes, bounds );
		}
		public static bool TestPlanesSphere( Vector3 center, float radius )
		{
			if( mainCameraPlanes == null ){
				return false;
			}
			// A sphere is rejected only when its centre lies more than radius on the negative side
			// of one of the side planes.
			for( var i = 0; i < mainCameraPlanes.Length; i++ ){
				// プレイング計算の結果は何故か裏面を指してる模様
				if( mainCameraPlanes[i].GetDistanceToPoint( center ) < -radius ){
					return false;
				}
			}
			return true;
		}
		public static bool TestPlanesPoint( Vector3 pos )
		{
			if( mainCameraPlanes == null ){
				return false;
			}
			for( var i = 0; i < mainCameraPlanes.Length; i++ ){
				if( !mainCameraPlanes[i].GetSide( pos ) ){
					return false;
				}
			}
			return true;
		}
	}
}
