/*
 * Renders shadow casters from a ShadowLight's viewpoint into a square temporary buffer, then blurs
 * it into the shadow buffer and overwrites a thin border. OnPreCull moves the camera to the light
 * and publishes the world-to-shadow-map matrix and the shadow texture. Without a usable light, it
 * instead renders nothing into a dummy buffer and publishes a black texture. OnPostRender relies
 * on the culling mask that OnPreCull set: a zero mask means no blur and no edge pass. The light is
 * looked up in Start and again after each level load.
 */
using UnityEngine;

namespace Elvezo
{
	// シャドウカメラクラス
	public class RenderCameraShadow : RenderCameraBase
	{
		// シャドウ画像の世界への投影に使うマテリアル
		public Shader replacedShader = null;
		public Shader blurShader = null;
		public Shader edgeShader = null;
		
		// 影の生成元
		private ShadowLight	shadowLight;

		// エッジ部分に書き足すためのメッシュ
		private Mesh edgeMesh;
		private Material blurMaterial;
		private Material edgeMaterial;

		private static RenderCameraShadow instance = null;
		public static RenderCameraShadow Instance
		{
			get { return instance; }
		}

		private void GetShadowLight()
		{
			// Takes the first ShadowLight found, or null when there is none.
			shadowLight = null;
			foreach( var light in FindObjectsOfType(typeof(ShadowLight)) ){
				shadowLight = (ShadowLight)light;
				break;
			}
		}

		private void CreateEdgeMesh()
		{
			if( edgeMesh != null ){
				return;
			}
			if( RenderSystem.ShadowBuffer == null ){
				return;
			}
			float width = RenderSystem.ShadowBuffer.width;
			float height = RenderSystem.ShadowBuffer.height;
			// Taking -1 to 1 across the buffer, 2 units span its full width, so this leaves 1.5
			// texels at each side; with a buffer 1024 wide, x is about 0.99707. The four quads
			// below cover everything outside that inner box, out to plus or minus 2.
			float x = 1.0f - 2.0f / width * 1.5f;
			float y = 1.0f - 2.0f / height * 1.5f;
			edgeMesh = new Mesh();
			edgeMesh.vertices = new Vector3[]{
				new Vector3( -2.0f, -2.0f, 0.5f ),
				new Vector3(  2.0f, -2.0f, 0.5f ),
				new Vector3(  2.0f,    -y, 0.5f ),
				new Vector3( -2.0f,    -y, 0.5f ),
				
				new Vector3( -2.0f,     y, 0.5f ),
				new Vector3(  2.0f,     y, 0.5f ),
				new Vector3( -2.0f,  2.0f, 0.5f ),
				new Vector3(  2.0f,  2.0f, 0.5f ),
				
				new Vector3( -2.0f, -2.0f, 0.5f ),
				new Vector3(    -x, -2.0f, 0.5f ),
				new Vector3( -2.0f,  2.0f, 0.5f ),
				new Vector3(    -x,  2.0f, 0.5f ),
				
				new Vector3(     x, -2.0f, 0.5f ),
				new Vector3(  2.0f, -2.0f, 0.5f ),
				new Vector3(     x,  2.0f, 0.5f ),
				new Vector3(  2.0f,  2.0f, 0.5f ),
			};
			edgeMesh.SetTriangles(
				new int[]{
					 0,  1,  2,  1,  2,  3,
					 4,  5,  6,  5,  6,  7,
					 8,  9, 10,  9, 10, 11,
					12, 13, 14, 13, 14, 15,
				},
				0
			);
		}
		
		// 初期化
		protected override void Awake()
		{
			// Set before the camera check, so Instance is assigned even if the component then
			// removes itself.
			instance = this;
			targetTexture = RenderSystem.ShadowTmpBuffer;
			camera = GetComponent<Camera>();
			if( camera == null ){
				Destroy(this);
				return;
			}
			camera.aspect = 1.0f;
			camera.SetReplacementShader( replacedShader, "ElvezoShadow" );
			// Returns without a mesh if the shadow buffer does not exist yet; OnPostRender tries
			// again.
			CreateEdgeMesh();
			if( blurShader != null ){
				blurMaterial = new Material(blurShader);
			} else {
				blurMaterial = null;
			}
			if( edgeShader != null ){
				edgeMaterial = new Material(edgeShader);
			} else {
				edgeMaterial = null;
			}
			base.Awake();
		}
		protected override void Start()
		{
			// 念のためもう一度セットしておく
			targetTexture = RenderSystem.ShadowTmpBuffer;
			base.Start();
			GetShadowLight();
		}
		protected override void Update()
		{
			targetTexture = RenderSystem.ShadowTmpBuffer;
			camera.aspect = 1.0f;
			base.Update();
			UpdateTestPlanes();
		}
		protected override void LateUpdate()
		{
			base.LateUpdate();
			camera.orthographicSize = 0.1f;
		}
		protected override void OnPreCull ()
		{
			base.OnPreCull();

			// 影の生成元がないから描画の必要なし
			if( shadowLight == null || shadowLight.RendererCount <= 0 || shadowLight.CameraLayer == 0 ){
				camera.enabled = true;
				camera.cullingMask = 0;
				camera.targetTexture = RenderSystem.ShadowDummyBuffer;
				RenderGlobalParameter.SetParameterTexture( RenderGlobalParameter.ID._gShadowMapTexture, Texture2D.blackTexture );
				return;
			}

			camera.enabled = true;
			camera.targetTexture = targetTexture;
			camera.SetReplacementShader( replacedShader, "ElvezoShadow" );
			camera.cullingMask = shadowLight.CameraLayer;

			// 位置合わせ
			gameObject.transform.position = shadowLight.CameraPosition;
			gameObject.transform.rotation = shadowLight.CameraRotation;
			camera.orthographicSize = shadowLight.CameraSize;
			// Projection times view maps a world position into the shadow camera's clip space; it
			// is taken after the camera has been moved to the light.
			Matrix4x4 mat = camera.projectionMatrix * camera.worldToCameraMatrix;

			// 値転送
			RenderGlobalParameter.SetParameterMatrix( RenderGlobalParameter.ID._gShadowMapMatrix, mat );
			RenderGlobalParameter.SetParameterTexture( RenderGlobalParameter.ID._gShadowMapTexture, RenderSystem.ShadowBuffer );
		}
		protected override void OnPostRender ()
		{
			// 影の生成元がないから描画の必要なし
			if( camera.cullingMask == 0 ){
				return;
			}

			// ブラー処理
			if( blurMaterial != null ){
				float width = RenderSystem.ShadowTmpBuffer.width;
				float height = RenderSystem.ShadowTmpBuffer.height;
				// Half-texel offsets in four diagonal directions; with a 1024 square buffer each
				// one is about 0.000488.
				blurMaterial.SetVector( "_Offset0", new Vector4( 0.5f / width,  0.5f / height, -0.5f / width,  0.5f / height ) );
				blurMaterial.SetVector( "_Offset1", new Vector4( 0.5f / width, -0.5f / height, -0.5f / width, -0.5f / height ) );
				Graphics.Blit( RenderSystem.ShadowTmpBuffer, RenderSystem.ShadowBuffer, blurMaterial );
			} else {
				Graphics.Blit( RenderSystem.ShadowTmpBuffer, RenderSystem.ShadowBuffer );
			}

			// エッジ部分の打ち消し
			Graphics.SetRenderTarget( RenderSystem.ShadowBuffer );
			CreateEdgeMesh();
			if( edgeMaterial != null && edgeMesh != null ){
				edgeMaterial.SetPass( 0 );
				Graphics.DrawMeshNow( edgeMesh, Vector3.zero, Quaternion.identity );
			}

			// 基底処理は最後へ
			base.OnPostRender();
		}

		protected override void OnLevelWasLoaded(int level)
		{
			base.OnLevelWasLoaded(level);
			GetShadowLight();
		}
	}
}
