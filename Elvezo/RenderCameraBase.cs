/*
 * Base camera component that switches its camera's rendering on or off in each LateUpdate from
 * RenderSystem state, either by culling everything or by toggling Camera.enabled. It also offers
 * frustum tests against cached planes and, in debug builds, captures the target texture after
 * rendering so it can be saved as PNG. Awake must run first, because it caches the Camera and its
 * original mask and clear flags.
 */
using UnityEngine;

namespace Elvezo
{
	public class RenderCameraBase : MonoBehaviour
	{
		protected	Camera			camera;
		protected	RenderTexture	targetTexture;
		protected	int				cullingMask;
		protected	CameraClearFlags	clearFlags;
		protected	Matrix4x4		billboardMatrix;
		
		protected	Plane[]			testPlanes;

		/// <summary>
		/// The default mode toggles Camera.enabled; AllCulling keeps the camera enabled but draws
		/// nothing.
		/// </summary>
		protected RenderDisableMode	disableMode = RenderDisableMode.EnabledFlagOff;
		
		[SerializeField] protected Texture2D		captureTexture;
		protected bool			captureFlag = false;
		public bool				linkUpdate3dRenderFlag = false;

		protected enum RenderDisableMode
		{
			AllCulling = 0,
			EnabledFlagOff
		};

		protected void SetRenderFlag( bool flag )
		{
			if( flag )
			{
				switch( disableMode )
				{
					// Restores the mask and clear flags saved in Awake.
					case RenderDisableMode.AllCulling :	camera.cullingMask = cullingMask; camera.clearFlags = clearFlags; break;
					case RenderDisableMode.EnabledFlagOff :	camera.enabled = true; break;
				}
			}
			else
			{
				switch( disableMode )
				{
					// A mask of 0 culls every layer, and Nothing leaves the buffer uncleared.
					case RenderDisableMode.AllCulling :	camera.cullingMask = 0; camera.clearFlags = CameraClearFlags.Nothing; break;
					case RenderDisableMode.EnabledFlagOff :	camera.enabled = false; break;
				}
			}
		}

		protected void UpdateTestPlanes()
		{
			// Clearing first means a missing or disabled camera leaves no stale planes, so
			// TestPlanesAABB then returns false.
			testPlanes	= null;
			if( camera == null ) return;
			if(!camera.enabled) return;

			testPlanes	= GeometryUtility.CalculateFrustumPlanes( camera );
		}

		public bool TestPlanesAABB( Bounds bounds )
		{
			if( camera == null ) return false;
			if(!camera.enabled ) return false;
			if( testPlanes == null ) return false;
			
			return GeometryUtility.TestPlanesAABB( testPlanes, bounds );
		}

		// Override controlling method.
		
		protected virtual void Awake()
		{
			if( camera == null )
			{
				camera	= GetComponent<Camera>();
				// Without a Camera the component destroys itself.
				if( camera == null ) { Destroy( this ); return; }
			}
			cullingMask		= camera.cullingMask;
			clearFlags		= camera.clearFlags;
		}

		protected virtual void Start()
		{
		}

		protected virtual void Update()
		{
			// Reapplied every frame, so a targetTexture set by a subclass takes effect on the next
			// Update; null renders to the screen.
			camera.targetTexture	= targetTexture;
		}
		
		protected virtual void LateUpdate()
		{
			// Order of priority: 3D rendering forces drawing. Otherwise a linked camera, or one
			// targeting the main buffer, is switched off, and any other camera keeps drawing.
			if( RenderSystem.Update3dRenderFlag )
			{
				// ３dレンダ時
				SetRenderFlag( true );
			}
			else if( linkUpdate3dRenderFlag || targetTexture == RenderSystem.MainBuffer )
			{			
				// ３dレンダ中でリンクフラグが立っているか、ターゲットがメインバッファ
				SetRenderFlag( false );
			}
			else
			{
				SetRenderFlag( true );
			}
		}


		protected virtual void OnPreCull()
		{
		}

		protected	virtual	void OnPreRender()
		{
		}
		
		protected	virtual	void OnPostRender()
		{
			// キャプチャー取得
			if( UnityEngine.Debug.isDebugBuild && captureFlag == true && targetTexture != null && targetTexture.IsCreated() == true )
			{
				if( captureTexture == null )
				{
					// Created once at the size of the active render texture and reused on later
					// frames.
					captureTexture	= new Texture2D( RenderTexture.active.width, RenderTexture.active.height, TextureFormat.RGB24, false );
				}
				if( captureTexture != null )
				{
					// ReadPixels copies from the currently active render target, and Apply uploads
					// the result.
					captureTexture.ReadPixels( new Rect(0,0,RenderTexture.active.width,RenderTexture.active.height), 0, 0 );
					captureTexture.Apply();
				}
			}
			else
			{
				captureTexture	= null;
			}
		}

		protected virtual void OnLevelWasLoaded( int level )
		{
		}

		public void SetCaptureFlag( bool flag )
		{
			captureFlag	= flag;
		}

		public Texture2D GetCaptureTexture()
		{
			return captureTexture;
		}
		
		public void CaptureFile( string filename )
		{
			if( captureTexture != null )
			{
				byte[] pngData = captureTexture.EncodeToPNG();
				// Written relative to the folder above Application.dataPath; nothing happens when
				// there is no capture.
				System.IO.File.WriteAllBytes( Application.dataPath + "/../" + filename, pngData );
			}
		}
	}

}
