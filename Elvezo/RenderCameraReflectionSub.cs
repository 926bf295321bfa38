/*
 * Renders one mirrored view of the scene into the reflection buffer for one set of coplanar
 * reflection planes. Start builds the reflection matrix, the clip-plane vector and the shared mask
 * materials and command buffers. Update turns the camera on only when the main camera sees one of
 * the set's plane bounds, then copies the main camera and mirrors its view. Static fields are
 * shared by all sub cameras: cameraNumber counts the cameras enabled this frame, and stencilDraw
 * lets only the first camera to render each frame clear the buffer and draw the stencil masks, so
 * later cameras draw over the same image.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace Elvezo
{
	// リフレクションカメラサブクラス
	public class RenderCameraReflectionSub : RenderCameraBase
	{
		// 初期化
		protected override void Awake()
		{
			targetTexture = RenderSystem.ReflectionBuffer;
			camera = GetComponent<Camera>();
			if( camera == null ){
				Destroy(this);
				return;
			}
			base.Awake();
		}
		protected override void Start()
		{
			// 念のためもう一度セットしておく
			targetTexture = RenderSystem.ReflectionBuffer;
			camera.depth += depthOffset;
			camera.cullingMask = root.CameraLayer;
			camera.aspect = (16.0f / 9.0f);
			camera.SetReplacementShader( root.replacedShader, "ElvezoReflection" );

			////////////////////////
			// 反射に使う行列の計算 :開始:
			Quaternion planeRot  = Quaternion.identity;
			// The steps below multiply on the left, so a point is first moved so the plane passes
			// through the origin, rotated so the normal points up, flipped in y, then rotated and
			// moved back, which reflects it across the plane. Example: for the plane y = 2 facing
			// up, distance is -2 and planePos is (0,-2,0); the point (0,5,0) becomes (0,3,0), then
			// (0,-3,0), then (0,-1,0).
			planeRot.SetFromToRotation( cameraPlane.normal, Vector3.up );
			Vector3	planePos = cameraPlane.distance * cameraPlane.normal;

				// ワールドへ座標を移動
				matrixOffset = Matrix4x4.TRS( planePos, Quaternion.identity, Vector3.one ) * matrixOffset;

				// ワールドで平面と行列を揃える
				matrixOffset = Matrix4x4.TRS( Vector3.zero, planeRot, Vector3.one ) * matrixOffset;

				// ワールドでY方向のスケールを反転
				matrixOffset = Matrix4x4.Scale( new Vector3(1, -1, 1) ) * matrixOffset;

				// ワールドで平面と行列の軸を戻す
				matrixOffset = Matrix4x4.TRS( Vector3.zero, Quaternion.Inverse(planeRot), Vector3.one ) * matrixOffset;

				// ワールドへ座標を移動
				matrixOffset = Matrix4x4.TRS( -planePos, Quaternion.identity, Vector3.one ) * matrixOffset;

			matrixOffsetInv = matrixOffset.inverse;
			// 反射に使う行列の計算 :終了:

			////////////////////////
			// 平面クリップのための平面の計算　:開始:
				Vector3 p = cameraPlane.distance * cameraPlane.normal;
				Vector3 n = cameraPlane.normal.normalized;
				// With a unit normal, d equals the plane's distance, so the plane y = 2 facing up
				// gives (0, 1, 0, -2).
				float d = Vector3.Dot( n, p );
			cameraPlaneParam = new Vector4( n.x, n.y, n.z, d );
			// 平面クリップのための平面の計算　:終了:

			// マスクシェーダ
			if( maskShader != null && reflectionMesh != null && reflectionMesh.Length > 0 ){
				// Mask material i writes stencil value i + 1, the same value sub camera i tests
				// against in OnPreCull.
				maskMaterial = new Material[reflectionMesh.Length];
				for( var i = 0; i < reflectionMesh.Length; i++ ){
					maskMaterial[i] = new Material(maskShader);
					maskMaterial[i].SetInt( "_StencilRef", (i+1) );
				}
			} else {
				maskMaterial = null;
			}
			if( maskMaterial != null ){
				// The first buffer draws every mask mesh. The second runs pass 1 of the first mask
				// material over the camera target and is attached only when more than one sub
				// camera is enabled.
				commandBuffer = new CommandBuffer[2];
				commandBuffer[0] = new CommandBuffer();
				commandBuffer[1] = new CommandBuffer();
				for( var i = 0; i < reflectionMesh.Length; i++ ){
					commandBuffer[0].DrawMesh( reflectionMesh[i], Matrix4x4.identity, maskMaterial[i], 0, 0 );
				}
				commandBuffer[1].Blit( BuiltinRenderTextureType.CameraTarget, BuiltinRenderTextureType.CameraTarget, maskMaterial[0], 1 );
			} else {
				commandBuffer = null;
			}
			base.Start();
		}
		protected override void Update()
		{
			// オフスクリーンバッファ設定
			targetTexture = RenderSystem.ReflectionBuffer;

			// このフレームで何枚描画したか
			cameraNumber = 0;
			camera.enabled = true;

			// カメラがないために終了
			if( RenderCameraMain.Camera == null ){
				camera.enabled = false;
			}
			if( root == null ){
				camera.enabled = false;
			}

			// 全体的なバウンディングボックスのチェック:最適化のために精度は落とす:
			// 消える・現れる境目で処理落ちすると危険だから
			if( !RenderCameraMain.TestPlanesAABB( allBounds ) ){
				camera.enabled = false;
			}

			// 各反射メッシュごとのチェック
			if( camera.enabled ){
				camera.enabled = false;
				// The camera starts disabled and turns back on at the first plane bounds that
				// intersect the main camera's side planes.
				for( var i = 0; i < reflectionBounds.Length; i++ ){
					if( RenderCameraMain.TestPlanesAABB( reflectionBounds[i] ) ){
						camera.enabled = true;
						break;
					}
				}
			}

			// カメラ確認
			if( camera.enabled ){

				// カメラ情報のコピー
				RenderUtil.CopyCamera( ref camera, RenderCameraMain.Camera );

				// レイヤーマスク
				camera.cullingMask = root.CameraLayer;

				// 行列変換による座標系の反転
				camera.ResetWorldToCameraMatrix();
				// Applying the mirror matrix before the view matrix renders the scene reflected
				// across the plane.
				camera.worldToCameraMatrix = camera.worldToCameraMatrix * matrixOffset;

				// 平面クリップによるカメラ内部反転防止
				UpdateTestPlanes();
			}

			// 親更新
			base.Update();
		}
		protected override void LateUpdate()
		{
			// 親更新
			stencilDraw = false;
			
			if( camera.enabled ){
				base.LateUpdate();
			}
			if( camera.enabled ){
				// After every Update has reset it to zero, each enabled camera adds one, so by
				// render time it holds the number of enabled sub cameras.
				cameraNumber++;
			}
		}
		protected override void OnPreCull ()
		{
			base.OnPreCull ();
				// マスク設定
				Shader.SetGlobalInt( ShaderPropertyID.Get(ShaderPropertyID.ID._gReflectionStencilRef), stencilRef );
				Shader.SetGlobalInt( ShaderPropertyID.Get(ShaderPropertyID.ID._gReflectionStencilReadMask), 0xff );
				Shader.SetGlobalInt( ShaderPropertyID.Get(ShaderPropertyID.ID._gReflectionStencilWriteMask), 0x00 );
				Shader.SetGlobalInt( ShaderPropertyID.Get(ShaderPropertyID.ID._gReflectionStencilComp), (int)UnityEngine.Rendering.CompareFunction.Equal );
				Shader.SetGlobalInt( ShaderPropertyID.Get(ShaderPropertyID.ID._gReflectionStencilPass), (int)UnityEngine.Rendering.StencilOp.Keep );
				Shader.SetGlobalInt( ShaderPropertyID.Get(ShaderPropertyID.ID._gReflectionStencilFail), (int)UnityEngine.Rendering.StencilOp.Keep );
				Shader.SetGlobalInt( ShaderPropertyID.Get(ShaderPropertyID.ID._gReflectionStencilZFail), (int)UnityEngine.Rendering.StencilOp.Keep );
		}
		protected override void OnPreRender()
		{
			camera.RemoveAllCommandBuffers();
			// Only the first sub camera each frame sets the mask matrix, draws the masks and
			// clears with a solid colour; the others clear nothing, so their reflections build up
			// in the same buffer.
			if( !stencilDraw && maskMaterial != null ){
				// マスク設定
				Shader.SetGlobalMatrix( ShaderPropertyID.Get(ShaderPropertyID.ID._gReflectionMaskMatrix), matrixOffsetInv );
				// マスクデプス処理
				if( cameraNumber > 1 ){
					Shader.SetGlobalInt( ShaderPropertyID.Get(ShaderPropertyID.ID._gReflectionDepthWrite), 1 );
				} else {
					Shader.SetGlobalInt( ShaderPropertyID.Get(ShaderPropertyID.ID._gReflectionDepthWrite), 0 );
				}
				if( commandBuffer != null ){
					camera.AddCommandBuffer( CameraEvent.BeforeForwardOpaque, commandBuffer[0] );
					if( cameraNumber > 1 ){
						camera.AddCommandBuffer( CameraEvent.BeforeForwardOpaque, commandBuffer[1] );
					}
				}
				camera.clearFlags = CameraClearFlags.SolidColor;
				stencilDraw = true;
			} else {
				camera.clearFlags = CameraClearFlags.Nothing;
			}
			
			// 平面クリップによるカメラ内部反転防止
			RenderGlobalParameter.SetParameterVector4( RenderGlobalParameter.ID._gReflectionPlane, cameraPlaneParam );

			// 基底処理は最後へ
			base.OnPreRender();
		}
		protected override void OnPostRender()
		{
			base.OnPostRender ();
		}

		// 変数たち
		private static CommandBuffer[]	commandBuffer;
		private static bool		stencilDraw;
		private static Material[]	maskMaterial = null;
		private static int		cameraNumber;
		private Matrix4x4	matrixOffset = Matrix4x4.identity;
		private Matrix4x4	matrixOffsetInv;
		private Vector4		cameraPlaneParam;

		// 設定項目
		public RenderCameraReflection root;
		public Bounds	allBounds;
		public Bounds[]	reflectionBounds;
		public Plane	cameraPlane;
		public int		depthOffset;
		public int		stencilRef;
		public static Mesh[]	reflectionMesh;
		public static Shader	maskShader = null;
	}
}
