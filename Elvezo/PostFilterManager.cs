/*
 * Keeps a shared chain of four reduced-resolution render textures sized from RenderSystem's main
 * buffer. It also configures materials for one base, three filter, three merge and one add shader.
 * Awake, Start and Update each call CreateRenderTexture and then UpdateMaterial, so a main buffer
 * resize recreates the textures and the texel offsets are refreshed every frame. UpdateMaterial
 * does nothing until the textures exist. The camera renders into RenderSystem.MainBuffer and is
 * disabled again after every LateUpdate.
 */
using UnityEngine;

namespace Elvezo
{
    public class PostFilterManager : RenderCameraBase
    {
        const int glareBufferNum = 4;

        /// <summary>
        /// Static, so every PostFilterManager shares, recreates and releases the same array.
        /// </summary>
        static RenderTexture[] renderTexture = null;

        Material baseMaterial;
        Material[] filterMaterial;
        Material[] mergeMaterial;
        Material addMaterial;

        public Shader baseShader;
        public Shader filterShader;
        public Shader mergeShader;
        public Shader addShader;

        void CreateRenderTexture()
        {
            // Integer division: the chain starts at a quarter of the main buffer, and a buffer
            // narrower or shorter than 4 pixels gives 0 and leaves the textures null.
            int width = RenderSystem.MainBufferWidth / 4;
            int height = RenderSystem.MainBufferHeight / 4;
            if ( renderTexture != null ) {
                // Only the first texture's size is compared, since the other three are derived
                // from it.
                if ( renderTexture[0].width != width || renderTexture[0].height != height ) {
                    for ( int i = 0; i < renderTexture.Length; i++ ) {
                        if ( renderTexture[i] != null && renderTexture[i].IsCreated() ) {
                            renderTexture[i].Release();
                        }
                        renderTexture[i] = null;
                    }
                    renderTexture = null;
                }
            }
            if ( renderTexture != null ) { return; }

            if ( width > 0 && height > 0 ) {
                float scale = 1.0f;
                renderTexture = new RenderTexture[4];

                // Each level halves the previous one and truncates; a 1920×1080 buffer gives
                // 480×270, 240×135, 120×67 and 60×33.
                for ( int i = 0; i < 4; i++ ) {
                    renderTexture[i] = new RenderTexture( (int)( width * scale ) , (int)( height * scale ) , 0 , RenderTextureFormat.ARGB32 );
                    renderTexture[i].Create();
                    scale *= 0.5f;
                }
            }
        }

        void UpdateMaterial()
        {
            if ( renderTexture == null ) { return; }
            // Materials are created once, but the vectors below are rewritten on every call.
            if ( baseMaterial == null ) { baseMaterial = new Material( baseShader ); }
            if ( filterMaterial == null ) {
                filterMaterial = new Material[3];
                for ( int i = 0; i < 3; i++ ) {
                    filterMaterial[i] = new Material( filterShader );
                }
            }
            if ( mergeMaterial == null ) {
                mergeMaterial = new Material[3];
                for ( int i = 0; i < 3; i++ ) {
                    mergeMaterial[i] = new Material( mergeShader );
                }
            }
            if ( addMaterial == null ) { addMaterial = new Material( addShader ); }

            if ( baseMaterial != null ) {
                // Float division here, so the texel size can differ slightly from the truncated
                // texture size: a 1366-wide buffer gives 341.5 here but a 341-wide texture.
                float width = RenderSystem.MainBufferWidth / 4.0f;
                float height = RenderSystem.MainBufferHeight / 4.0f;
                if ( width > 0.0f && height > 0.0f ) {
                    // _Offset0 and _Offset1 together hold the four diagonal one-texel offsets
                    // (±1/width, ±1/height).
                    baseMaterial.SetVector( "_Offset0" , new Vector4( 1.0f / width , 1.0f / height , -1.0f / width , 1.0f / height ) );
                    baseMaterial.SetVector( "_Offset1" , new Vector4( 1.0f / width , -1.0f / height , -1.0f / width , -1.0f / height ) );
                }
            }
            if ( filterMaterial != null && renderTexture != null ) {
                // Filter i uses the texel size of renderTexture[i], for levels 0 to 2 only.
                for ( int i = 0; i < 3; i++ ) {
                    if ( filterMaterial[i] == null || renderTexture[i] == null ) { continue; }
                    float width = renderTexture[i].width;
                    float height = renderTexture[i].height;
                    filterMaterial[i].SetVector( "_Offset0" , new Vector4( 1.0f / width , 1.0f / height , -1.0f / width , 1.0f / height ) );
                    filterMaterial[i].SetVector( "_Offset1" , new Vector4( 1.0f / width , -1.0f / height , -1.0f / width , -1.0f / height ) );
                }
            }
            if ( mergeMaterial != null ) {
                for ( int i = 0; i < 3; i++ ) {
                    if ( mergeMaterial[i] == null ) { continue; }
                    // Merge 0 gets (0.5, 0.25); later merges get 1 and 0.5 to the power i + 2, so
                    // merge 1 gets (1, 0.125) and merge 2 gets (1, 0.0625).
                    if ( i == 0 ) {
                        mergeMaterial[i].SetVector( "_BlendRate" , new Vector4( 0.5f , 0.25f , 0.0f , 0.0f ) );
                    } else {
                        mergeMaterial[i].SetVector( "_BlendRate" , new Vector4( 1.0f , Mathf.Pow( 0.5f , i + 2 ) , 0.0f , 0.0f ) );
                    }
                }
            }
        }

        protected override void Awake()
        {
            camera = GetComponent<Camera>();
            if ( camera == null ) {
                GameObject.Destroy( this );
                return;
            }
            RenderUtil.SetCameraDisableCulling( camera, true );
            camera.aspect = 1.0f;
            CreateRenderTexture();
            UpdateMaterial();
            base.Awake();
        }

        protected override void Start()
        {
            CreateRenderTexture();
            UpdateMaterial();
            base.Start();
        }

        protected override void Update()
        {
            CreateRenderTexture();
            UpdateMaterial();
            targetTexture = RenderSystem.MainBuffer;
            base.Update();
        }

        protected override void LateUpdate()
        {
            base.LateUpdate();
            // A disabled camera is not rendered by Unity's own per-frame camera loop.
            if ( camera != null && camera.enabled ) { camera.enabled = false; }
        }

        void OnDestroy()
        {
        }

        protected override void OnPostRender()
        {
            // Without the texture chain, base.OnPostRender is skipped as well.
            if ( renderTexture == null ) { return; }
            base.OnPostRender();
        }
    }
}
