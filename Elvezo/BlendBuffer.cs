/*
 * Composites the frame from the camera this component sits on, in one of two roles set by mode. In
 * Draw mode the camera copies the main render camera each frame and renders into
 * RenderSystem.MainBuffer; after rendering, OnPostRender passes that buffer through an optional
 * anti-alias pass and an optional feedback blur, then into the merge material, and writes the
 * result to RenderSystem.FrameBuffer. In Merge mode the camera targets FrameBuffer directly and
 * draws one oversized triangle with the merge material. Start picks the role by whether a
 * letterbox is needed: a Merge instance removes itself when none is needed, and a Draw instance
 * gives up its merge shaders when one is.
 */
using UnityEngine;

namespace Elvezo
{
//--------------------------------------------------------
//  バッファブレンダー
//--------------------------------------------------------
public class BlendBuffer : MonoBehaviour
{

    //--------------------------------------------------------
    //  カメラコンポーネント
    //--------------------------------------------------------
    Camera  camera;

    //--------------------------------------------------------
    //  保存カリングマスク
    //--------------------------------------------------------
    int cullingMask;

    //--------------------------------------------------------
    //  モード
    //--------------------------------------------------------
    public enum Mode
    {
        Draw,
        Merge,
    }
    public Mode mode = Mode.Draw;

    //--------------------------------------------------------
    //  マージシェーダー
    //--------------------------------------------------------
    public Shader mergeShader;

    //--------------------------------------------------------
    //  マージマテリアル
    //--------------------------------------------------------
    Material    mergeMaterial;

    //--------------------------------------------------------
    //  マージメッシュ
    //--------------------------------------------------------
    Mesh[]  mergeMesh;

    //--------------------------------------------------------
    //  放射フィードバックブラークラウド
    //--------------------------------------------------------
    public Shader aaShader = null;
    /// <summary>
    /// Built in Start only when aaShader is set and quality is High; a null value turns the
    /// anti-alias pass off for the whole lifetime.
    /// </summary>
    Material    aaMaterial;

    public Shader feedbackShader = null;
    /// <summary>
    /// Needs mergeMaterial as well: Update only manages the feedback buffer when both materials
    /// exist.
    /// </summary>
    Material    feedbackMaterial;

    //--------------------------------------------------------
    //  レンダーバッファグラビーティ
    //--------------------------------------------------------
    public Shader   grabShader = null;

    //--------------------------------------------------------
    //  フィードバックシェーダー
    //--------------------------------------------------------
    bool    feedbackBlurFlag;
    /// <summary>
    /// Kept across frames and created only while MainCameraControl.IsShake is true. When
    /// feedbackBlurFlag is false, the next OnPostRender seeds the buffer with a plain copy instead
    /// of blending into stale content.
    /// </summary>
    RenderTexture   feedbackBlurBuffer;

    //--------------------------------------------------------
    //  初期化
    //--------------------------------------------------------
    void Start()
    {
        //  Letterbox判定
        if( !RenderSystem.IsNeedLetterBox() )
        {
            //  不要なら削除
            if( mode == Mode.Merge )
            {
                // Only this component is destroyed, not the Camera, so a Merge camera without a
                // letterbox renders as an ordinary camera.
                Destroy( this );
                return;
            }
        }
        else
        {
            //  シェーダーを無効
            if( mode == Mode.Draw )
            {
                // With a letterbox, the Draw instance leaves compositing to the Merge instance:
                // without mergeMaterial, OnPostRender returns at its first line and the feedback
                // buffer is never created.
                mergeShader = null;
                aaShader    = null;
                grabShader  = null;
            }
        }

        //  カメラコンポーネント設定
        camera  = GetComponent<Camera>();
        // Every later method dereferences camera, so the component removes itself instead of
        // failing each frame.
        if( camera == null )
        {
            Destroy( this );
            return;
        }

        //  自己カリングマスク設定
        cullingMask = camera.cullingMask;

        //  アスペクトを変更
        if( mode == Mode.Merge )
        {
            // A square aspect keeps the orthographic view from -size to +size on both axes, which
            // is the area the merge triangle at 134 is built to cover.
            camera.aspect   = 1.0f;

        }

        //  自己カリング設定
        if( mode == Mode.Merge )
        {
            RenderUtil.SetCameraDisableCulling( camera, true );
        }

        //  マージ設定
        if( mergeShader != null )
        {
            //  マージマテリアル生成
            mergeMaterial   = new Material( mergeShader );

            //  マージパラメータ初期化
            UpdateMergeMaterial( null );

            //  アスペクトを変更
            camera.aspect   = 1.0f;

            // These are read after the aspect is forced to 1, so the triangle matches the view
            // this camera will actually use.
            float   nearClip    = camera.nearClipPlane;
            float   farClip     = camera.farClipPlane;
            float   scale       = camera.orthographicSize;
            mergeMesh       = new Mesh[1];
            mergeMesh[0]            = new Mesh();
            // A single triangle covers the square. With scale 5 the corners are (-5,-5), (-5,15)
            // and (15,-5), and the hypotenuse x+y=10 passes through (5,5), so the whole -5..5
            // square lies inside. Depth is halfway between the clip planes.
            mergeMesh[0].vertices   = new Vector3[]
            {
                new Vector3(    -scale, -scale, (nearClip + farClip) * 0.5f ),
                new Vector3(    -scale, scale * 3, (nearClip + farClip) * 0.5f ),
                new Vector3(    scale * 3, -scale, (nearClip + farClip) * 0.5f ),
            };
            // UVs run 0..2 along legs that are twice the visible width, so the visible square maps
            // to 0..1. At (5,5), u = (5+5)/20·2 = 1.
            mergeMesh[0].uv         = new Vector2[]
            {
                new Vector2(    0, 0 ),
                new Vector2(    0, 2 ),
                new Vector2(    2, 0 ),
            };
            mergeMesh[0].triangles  = new int[]
            {
                0, 1, 2,
            };
        }

        //  放射フィードバックブラー設定
        if( aaShader != null && RenderSystem.Quality == RenderSystem.QualityKind.High )
        {
            aaMaterial  = new Material( aaShader );
            aaMaterial.SetFloat( "_OffsetScale", 0.2f );
            aaMaterial.SetFloat( "_BlurRadius", 18.0f );

        }

        if( feedbackShader != null )
        {
            feedbackMaterial    = new Material( feedbackShader );

        }
    }

    //--------------------------------------------------------
    //  更新
    //--------------------------------------------------------
    void Update()
    {
        //  描画先設定
        if( mode == Mode.Draw )
        {
            // Update runs before rendering, so the target set here is the one used this frame.
            camera.targetTexture    = RenderSystem.MainBuffer;
        }
        else
        if( mode == Mode.Merge )
        {
            camera.targetTexture    = RenderSystem.FrameBuffer;
        }

        if( mergeMaterial != null && feedbackMaterial != null )
        {
            if( MainCameraControl.IsShake )
            {
                if( feedbackBlurBuffer == null )
                {
                    // Matches MainBuffer in size and format, with no depth buffer, so the blits in
                    // OnPostRender copy one to one.
                    feedbackBlurBuffer  = new RenderTexture(RenderSystem.MainBuffer.width, RenderSystem.MainBuffer.height, 0, RenderSystem.MainBuffer.format);
                    if( feedbackBlurBuffer != null )
                    {
                        feedbackBlurBuffer.Create();
                    }
                    // Forces the first post-render to seed the buffer with a plain copy.
                    feedbackBlurFlag    = false;
                }
            }
            else
            {
                if( feedbackBlurBuffer != null )
                {
                    feedbackBlurBuffer.Release();
                    Destroy( feedbackBlurBuffer );
                    feedbackBlurBuffer  = null;

                }
                feedbackBlurFlag    = false;
            }
        }
    }

    //--------------------------------------------------------
    //  更新後
    //--------------------------------------------------------
    void LateUpdate()
    {
        //  カリング設定
        if( !RenderSystem.Update3dRenderFlag )
        {
            // A mask of 0 makes the camera render no layers while 3D rendering is off. The mask
            // saved in Start restores the layers afterwards.
            camera.cullingMask  = 0;
        }
        else
        {
            camera.cullingMask  = cullingMask;
        }

        //  カメラパラメータ設定
        if( mode == Mode.Draw )
        {
            RenderUtil.CopyCamera( ref camera, RenderCameraMain.Camera );
            // This runs after the copy, so this camera ends up without a depth texture whatever
            // the copy set.
            camera.depthTextureMode = DepthTextureMode.None;
        }
    }

    //--------------------------------------------------------
    //  描画前
    //--------------------------------------------------------
    void OnPreRender()
    {
        //  屈折用コピー
        if( mode == Mode.Draw && EffectUnit.GetDrawLayerNumber(EffectUnit.DrawLayer.Distortion) > 0 )
        {
            // OnPreRender runs before this camera draws, so this captures the target's contents so
            // far for distortion effects. The copy only happens when the Distortion layer has
            // something to draw.
            Graphics.Blit( camera.targetTexture, RenderSystem.ReflectionBuffer );
            RenderGlobalParameter.SetParameterTexture( RenderGlobalParameter.ID._gRefractTexture, RenderSystem.ReflectionBuffer );
        }
    }

    //--------------------------------------------------------
    //  描画後
    //--------------------------------------------------------
    void OnPostRender()
    {
        // This covers the letterbox Draw case and a missing mergeShader.
        if( mergeMaterial == null ) return;

        bool    aaFlag  = true;
        if( aaMaterial == null ) aaFlag  = false;
        // Quality and the global disable are re-checked every frame, even though aaMaterial was
        // only built for High quality at start.
        if( RenderSystem.Quality != RenderSystem.QualityKind.High ) aaFlag   = false;
        if( RenderGlobalParameter.AaDisableFlag ) aaFlag = false;

        //  MainBuffer取得
        RenderTexture   srcTexture  = RenderSystem.MainBuffer;

        //  一時テクスチャ
        RenderTexture   aaBuffer    = null;

        //  放射フィードバックブラー処理
        if( aaFlag )
        {
            // This temporary texture must be returned at 314 every frame.
            aaBuffer    = RenderTexture.GetTemporary( RenderSystem.MainBuffer.width, RenderSystem.MainBuffer.height, 0, RenderSystem.MainBuffer.format );
            if( aaBuffer != null )
            {
                Graphics.Blit( RenderSystem.MainBuffer, aaBuffer, aaMaterial, 0 );

                srcTexture  = aaBuffer;
            }
        }

        //  フィードバック処理
        if( feedbackBlurBuffer != null )
        {
            if( !feedbackBlurFlag )
            {
                // The first shake frame copies as-is. Later frames draw through pass 0 of
                // feedbackMaterial into the same buffer, which still holds the previous frame's
                // result.
                Graphics.Blit( srcTexture, feedbackBlurBuffer );
                feedbackBlurFlag    = true;
            }
            else
            {
                Graphics.Blit( srcTexture, feedbackBlurBuffer, feedbackMaterial, 0 );
            }
            srcTexture  = feedbackBlurBuffer;
        }

        //  マテリアルパラメータ更新
        UpdateMergeMaterial( srcTexture );

        //  コピー
        if( mode == Mode.Merge )
        {
            mergeMaterial.SetPass( 0 );
            Graphics.SetRenderTarget( RenderSystem.FrameBuffer );
            // DrawMeshNow uses the pass set by SetPass(0) and the render target set just before,
            // so these three calls must stay in this order.
            Graphics.DrawMeshNow( mergeMesh[0], Vector3.zero, Quaternion.identity );
        }
        else
        {
            // Draw mode composites with a full-screen blit instead of the triangle mesh.
            Graphics.Blit( srcTexture, RenderSystem.FrameBuffer, mergeMaterial, 0 );
        }

        //  D.Distortion用テクスチャ開放
        RenderCameraDistortion2D.ReleaseTexture();

        //  一時テクスチャ開放
        if( aaBuffer != null )
        {
            RenderTexture.ReleaseTemporary( aaBuffer );

        }
        aaBuffer    = null;
    }

    //--------------------------------------------------------
    //  マージマテリアル更新
    //--------------------------------------------------------
    void UpdateMergeMaterial( RenderTexture srcTexture = null )
    {
        if( mergeMaterial != null )
        {
            //  参照テクスチャ
            if( srcTexture == null )
            {
                srcTexture  = RenderSystem.MainBuffer;
            }
            mergeMaterial.SetTexture("_MainTex2", srcTexture );

            //  D.Distortion
            if( EffectUnit.GetDrawLayerNumber(EffectUnit.DrawLayer.Distortion2D) > 0 )
            {
                mergeMaterial.EnableKeyword( "ENABLE_DISTORTION_2D" );
                mergeMaterial.SetTexture( "_Distortion2dTex", RenderCameraDistortion2D.SrcTexture );
            }
            else
            {
                mergeMaterial.DisableKeyword( "ENABLE_DISTORTION_2D" );
            }

            //  Leeter Holeサイズ設定
            if( RenderSystem .IsNeedLetterBox() )
            {
                Vector4 scaleUv;
                // The wider side gets stretched. For 2560×1080 the ratio is 2.37 > 1.78, so x =
                // 9·2560/1080/16 = 1.33 and y = 1. For 1024×768, y = 16·768/1024/9 = 1.33 and x =
                // 1. An exact 16:9 falls to the else branch and gives 1, 1.
                if( (float)RenderSystem.ScreenWidth / RenderSystem.ScreenHeight > 16.0f/9.0f )
                {
                    scaleUv.x   = 9.0f * RenderSystem.ScreenWidth / RenderSystem.ScreenHeight / 16.0f;
                    scaleUv.y   = 1.0f;
                }
                else
                {
                    scaleUv.x   = 1.0f;
                    scaleUv.y   = 16.0f * RenderSystem.ScreenHeight / RenderSystem.ScreenWidth / 9.0f;
                }

                scaleUv.z   = 0.5f;
                scaleUv.w   = 0.5f;

                mergeMaterial.SetVector( "_ScaleUV", scaleUv );
            }
            else
            {
                // Without a letterbox, the same vector is used with no stretch on either axis.
                mergeMaterial.SetVector( "_ScaleUV", new Vector4( 1.0f, 1.0f, 0.5f, 0.5f ) );
            }
        }
    }

}   //  クラス:BlendBuffer

}
