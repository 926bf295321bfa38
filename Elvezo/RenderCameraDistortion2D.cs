/*
 * Sets up an orthographic camera that renders the 2D distortion layer into a reduced-size
 * temporary texture, exposed through the static SrcTexture. The camera and texture are static, so
 * ReleaseTexture can be called without an instance. Each frame LateUpdate enables the camera only
 * when the Distortion2D layer has entries and releases the texture, and OnPreCull obtains a fresh
 * one just before rendering.
 */
using UnityEngine;

namespace Elvezo
{
	public class RenderCameraDistortion2D : MonoBehaviour
	{
		static	Camera				camera;
		int							screenWidth = -1;
		int							screenHeight = -1;

		static RenderTexture		renderTexture = null;
		public static RenderTexture SrcTexture
		{
			get { return renderTexture; }
		}
		
		private	void UpdateCamera()
		{
			// The -1 initial sizes force the first call to apply the settings; later calls reapply
			// them only after the screen size changes.
			if( screenWidth == RenderSystem.ScreenWidth && screenHeight == RenderSystem.ScreenHeight ) return;
			
			Camera cam		= camera;
			cam.orthographic			= true;
			cam.orthographicSize	= 5.0f;
			cam.renderingPath			= RenderingPath.Forward;
			cam.useOcclusionCulling	= false;
			cam.hdr					= false;
			cam.aspect = (float)RenderSystem.ScreenWidth / (float)RenderSystem.ScreenHeight;
			
			screenWidth = RenderSystem.ScreenWidth;
			screenHeight = RenderSystem.ScreenHeight;
		}
		
		// Use this for initialization
		private	void Awake()
		{
			camera	= GetComponent<Camera>();
			if( camera == null ) { Destroy( this ); return; }
			RenderUtil.SetCameraDisableCulling( camera, true );

			UpdateCamera();
		}
		
		// Use this for initialization
		private	void Start()
		{
			UpdateCamera();
		}
		
		// Update is called once per frame
		private	void LateUpdate()
		{
			if( EffectUnit.GetDrawLayerNumber( EffectUnit.DrawLayer.Distortion2D ) > 0 )
			{
				camera.enabled	= true;
			}
			else
			{
				camera.enabled	= false;
			}
			
			ReleaseTexture();
			UpdateCamera();
		}
		
		private	void OnPreCull()
		{
			ReleaseTexture();
			if( renderTexture == null )
			{
				int	bufferScale	= 4;
				// For example, a 1920x1080 main buffer gives 480x270, or 960x540 on High quality.
				if( RenderSystem.Quality == RenderSystem.QualityKind.High ) bufferScale = 2;
				renderTexture	= RenderTexture.GetTemporary( RenderSystem.MainBufferWidth / bufferScale, RenderSystem.MainBufferHeight / bufferScale, 0, RenderTextureFormat.ARGB32 );
			}
			if( renderTexture == null )
			{
				camera.enabled	= false;
				return;
			}
			camera.enabled	= true;
			camera.targetTexture	= renderTexture;
			camera.aspect	= (float)renderTexture.width / (float)renderTexture.height;
		}

		public static void ReleaseTexture()
		{
			if( renderTexture != null )
			{
				// Points the camera at the dummy buffer before the release, so the camera never
				// holds a released texture.
				camera.targetTexture	= RenderSystem.DummyBuffer;
				RenderTexture.ReleaseTemporary( renderTexture );
				renderTexture = null;
			}
		}
	}

}
