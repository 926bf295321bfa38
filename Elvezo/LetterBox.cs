/*
 * Masks the parts of the camera view that the main buffer does not cover, using a camera that
 * renders into RenderSystem.FrameBuffer. updateMesh compares the screen size, full-screen state
 * and main buffer size with the values cached at its last rebuild. When any differ, it rebuilds
 * bar quads along one axis and raises screenChangeFlag. OnPostRender draws those bars, plus a
 * full-view quad with the same material on a screen change, whenever RenderSystem.IsChangedScene()
 * is false, and for about 0.2 seconds of frame time after that.
 */
using UnityEngine;

namespace Elvezo
{
    public class LetterBox : RenderCameraBase
    {
        /// <summary>
        /// Sizes cached at the last rebuild; the -1 start values make the first comparison in
        /// updateMesh differ.
        /// </summary>
        int screenWidth = -1;
        int screenHeight = -1;
        int mainBufferWidth = -1;
        int mainBufferHeight = -1;

        bool drawFlag;
        Material letterBoxMaterial;
        Mesh letterBoxMesh;
        bool fullScreen;
        float cameraFar;
        float cameraSize;

        Mesh fillMesh;

        /// <summary>
        /// Raised by each rebuild and cleared by OnPostRender, which then draws the full-view quad
        /// and restarts screenChangeCounter at 0.2 seconds.
        /// </summary>
        bool  screenChangeFlag;
        float screenChangeCounter;

        void updateMesh()
        {
            // Built once, from cameraSize and cameraFar as they are at the first call (from
            // Awake), covering ±cameraSize in x and y; it is not rebuilt on resize.
            if ( fillMesh == null ) {
                fillMesh = new Mesh();
                if ( fillMesh != null ) {
                    fillMesh.vertices = new Vector3[] {
                        new Vector3( -cameraSize , -cameraSize , -cameraFar ),
                        new Vector3( cameraSize , -cameraSize , -cameraFar ),
                        new Vector3( -cameraSize , cameraSize , -cameraFar ),
                        new Vector3( cameraSize , cameraSize , -cameraFar ),
                    };
                    fillMesh.triangles = new int[] { 0 , 1 , 2 , 1 , 2 , 3 };
                }
            }

            if ( letterBoxMesh == null ) {
                letterBoxMesh = new Mesh();
                if ( letterBoxMesh == null ) {
                    return;
                }
            }

            // These locals hide the fields of the same name; the fields are reached through this.
            // below.
            int mainBufferWidth = RenderSystem.MainBufferWidth;
            int mainBufferHeight = RenderSystem.MainBufferHeight;
            // Negative buffer sizes skip the rebuild without updating the cache, so the next call
            // tries again.
            if ( mainBufferWidth < 0 || mainBufferHeight < 0 ) { return; }
            if ( screenWidth == RenderSystem.ScreenWidth && screenHeight == RenderSystem.ScreenHeight 
                && fullScreen == RenderSystem.ScreenFullScreen
                && this.mainBufferWidth == mainBufferWidth && this.mainBufferHeight == mainBufferHeight ) { return; }

            screenChangeFlag = true;

            // A width mismatch takes precedence, so bars go on the left and right and height is
            // not checked. rate is the share of the view the buffer keeps: a 1920-wide screen with
            // a 1440-wide buffer gives 0.75, so each bar runs from ±cameraSize to
            // ±0.75·cameraSize, 12.5% of the width per side.
            if ( RenderSystem.ScreenWidth != mainBufferWidth ) {
                drawFlag = true;
                float rate = (float)mainBufferWidth / (float)RenderSystem.ScreenWidth;
                letterBoxMesh.Clear();
                letterBoxMesh.vertices = new Vector3[] { 
                    new Vector3( -cameraSize , -cameraSize , -cameraFar ) ,
                    new Vector3( -cameraSize * rate , -cameraSize , -cameraFar ) ,
                    new Vector3( -cameraSize , cameraSize , -cameraFar ) ,
                    new Vector3( -cameraSize * rate , cameraSize , -cameraFar ) ,

                    new Vector3( cameraSize , -cameraSize , -cameraFar ) ,
                    new Vector3( cameraSize * rate , -cameraSize , -cameraFar ) ,
                    new Vector3( cameraSize , cameraSize , -cameraFar ) ,
                    new Vector3( cameraSize * rate , cameraSize , -cameraFar ) ,
                };
                letterBoxMesh.triangles = new int[] { 0 , 1 , 2 , 1 , 2 , 3 , 4 , 5 , 6 , 5 , 6 , 7 };
            } else if ( RenderSystem.ScreenHeight != mainBufferHeight ) {
                drawFlag = true;
                float rate = (float)mainBufferHeight / (float)RenderSystem.ScreenHeight;
                letterBoxMesh.Clear();
                letterBoxMesh.vertices = new Vector3[] { 
                    new Vector3( -cameraSize , -cameraSize , -cameraFar ),
                    new Vector3( cameraSize , -cameraSize , -cameraFar ),
                    new Vector3( -cameraSize , -cameraSize * rate , -cameraFar ),
                    new Vector3( cameraSize , -cameraSize * rate , -cameraFar ),

                    new Vector3( -cameraSize , cameraSize * rate , -cameraFar ),
                    new Vector3( cameraSize , cameraSize * rate , -cameraFar ),
                    new Vector3( -cameraSize , cameraSize , -cameraFar ),
                    new Vector3( cameraSize , cameraSize , -cameraFar ),
                };
                letterBoxMesh.triangles = new int[] { 0 , 1 , 2 , 1 , 2 , 3 , 4 , 5 , 6 , 5 , 6 , 7 };
            } else {
                drawFlag = false;
            }

            this.screenWidth = RenderSystem.ScreenWidth;
            this.screenHeight = RenderSystem.ScreenHeight;
            this.fullScreen = RenderSystem.ScreenFullScreen;
            this.mainBufferWidth = mainBufferWidth;
            this.mainBufferHeight = mainBufferHeight;
        }

        protected override void Awake()
        {
            // When no letterbox is needed, the whole GameObject is removed, not just this
            // component.
            if ( !RenderSystem.IsNeedLetterBox() ) {
                GameObject.Destroy( gameObject );
                return;
            }
            letterBoxMaterial = new Material( letterBoxShader );
            camera = GetComponent<Camera>();
            if ( camera == null ) {
                GameObject.Destroy( this );
                return;
            }
            RenderUtil.SetCameraDisableCulling( camera, true );
            // With aspect forced to 1, quads at ±cameraSize reach the edges of an orthographic
            // view in both axes.
            camera.aspect = 1.0f;
            // The midpoint of the near and far clip distances; the quads are placed at z =
            // -cameraFar.
            cameraFar = ( camera.farClipPlane + camera.nearClipPlane ) * 0.5f;
            cameraSize = camera.orthographicSize;
            updateMesh();
            base.Awake();
        }

        protected override void Start()
        {
            updateMesh();
            base.Start();
        }

        protected override void Update()
        {
            // Retargets every frame, before updateMesh and base.Update, so a replaced frame buffer
            // is picked up.
            targetTexture = RenderSystem.FrameBuffer;
            updateMesh();
            base.Update();
        }

        protected override void OnPostRender()
        {
            if ( letterBoxMaterial == null ) {
                base.OnPostRender();
                return;
            }

            if ( drawFlag ) {
                letterBoxMaterial.SetPass( 0 );
                Graphics.DrawMeshNow( letterBoxMesh , Vector3.zero , Quaternion.identity );
            }

            // Each draw in the first branch resets the counter to 0.2. Once a scene change is
            // reported and no screen change is pending, the quad keeps being drawn only until 0.2
            // seconds of Time.deltaTime have been subtracted.
            if ( screenChangeFlag || !RenderSystem.IsChangedScene() ) {
                screenChangeFlag = false;
                screenChangeCounter = 0.2f;
                letterBoxMaterial.SetPass( 0 );
                Graphics.DrawMeshNow( fillMesh , Vector3.zero , Quaternion.identity );
            } else if ( screenChangeCounter > 0.0f ) {
                screenChangeCounter -= Time.deltaTime;
                letterBoxMaterial.SetPass( 0 );
                Graphics.DrawMeshNow( fillMesh , Vector3.zero , Quaternion.identity );
            }

            base.OnPostRender();
        }

        /// <summary>
        /// Must be assigned before Awake, which builds letterBoxMaterial from it.
        /// </summary>
        public Shader letterBoxShader;
    }
}
