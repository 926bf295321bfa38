/*
 * Fits an orthographic shadow camera each frame to the part of the scene the main camera can see.
 * Start and each level load gather a scene box from static renderers whose materials receive
 * real-time shadows, with its bottom limited by a floor height. Update then cuts that box with the
 * main camera's frustum to get a view box, and from the light's direction works out the pose,
 * ortho size and culling layers that other code reads through the public properties. Shadow
 * casters register in a static list shared by every ShadowLight, and their culling masks are ORed
 * into CameraLayer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

namespace Elvezo
{
    //*************************************************************
    //*************************************************************
    public class ShadowLight : MonoBehaviour
    {
        /// <summary>
        /// Empty; Unity creates the component, so setup happens in Awake and Start.
        /// </summary>
        public ShadowLight() {}

        //---------------------------------------------------------
        //  カメラサイズ
        //---------------------------------------------------------
        public float CameraSize
        {
            // The value stays -1 until Update has fitted the shadow camera for the first time.
            get { return cameraSize; }
        }
        float cameraSize    = -1.0f;

        //---------------------------------------------------------
        //  カメラ座標
        //---------------------------------------------------------
        public Vector3 CameraPosition
        {
            get { return cameraPosition; }
        }
        /// <summary>
        /// Kept across frames: when Update returns early it leaves the last pose here and only sets
        /// rendererCount to 0.
        /// </summary>
        Vector3 cameraPosition;

        //---------------------------------------------------------
        //  カメラ姿勢
        //---------------------------------------------------------
        public Quaternion CameraRotation
        {
            get { return cameraRotation; }
        }
        Quaternion  cameraRotation;

        //---------------------------------------------------------
        //  影キャスター
        //---------------------------------------------------------
        static List<ShadowCaster>   shadowCasters   = null;

        //---------------------------------------------------------
        //  影キャスター追加
        //---------------------------------------------------------
        public static void AddShadowCaster( ShadowCaster caster )
        {
            if( shadowCasters == null )
            {
                // The list is shared by every ShadowLight and is created on first use.
                shadowCasters  = new List<ShadowCaster>();
                if( shadowCasters == null )
                    return;
            }

            // A duplicate add is ignored, so each caster's mask is ORed only once.
            if( !shadowCasters.Contains( caster ) )
            {
                shadowCasters.Add( caster );
            }
        }

        //---------------------------------------------------------
        //  影キャスター取り除き
        //---------------------------------------------------------
        public static void RemoveShadowCaster( ShadowCaster caster )
        {
            if( shadowCasters == null )
            {
                return;
            }

            // Removing a caster that is not in the list does nothing.
            shadowCasters.Remove( caster );
        }

        //---------------------------------------------------------
        //  カメラレイヤー
        //---------------------------------------------------------
        public int CameraLayer
        {
            get { return cameraLayer; }
        }
        /// <summary>
        /// A layer bitmask, rebuilt from 0 each time Update finds a view box.
        /// </summary>
        int cameraLayer   = 0;

        //---------------------------------------------------------
        //  描画対象の数
        //---------------------------------------------------------
        public int RendererCount
        {
            get { return rendererCount; }
        }
        /// <summary>
        /// Only ever 0 or 1: 0 when there is no main camera or no view box, 1 once the camera has
        /// been fitted.
        /// </summary>
        int rendererCount = 0;
        
        //---------------------------------------------------------
        //  シーン最大範囲情報
        //---------------------------------------------------------
        bool        sceneBoundsEnable   = false;
        /// <summary>
        /// World-space box of the shadow-receiving static renderers; it is meaningful only while
        /// sceneBoundsEnable is true.
        /// </summary>
        Bounds      sceneBounds;
        /// <summary>
        /// The box's 8 corners, tested each frame against the main camera frustum.
        /// </summary>
        Vector3[]   sceneBoundsPoints;
        /// <summary>
        /// The box's 6 faces as planes whose normals point inward.
        /// </summary>
        Plane[]     sceneBoundsInPlanes;
        /// <summary>
        /// The box's 12 edges as unit rays from one corner; sceneBoundsRayLength holds each edge's
        /// length.
        /// </summary>
        Ray[]       sceneBoundsRay;
        float[]     sceneBoundsRayLength;

        //---------------------------------------------------------
        //  シーン最大範囲情報更新
        //---------------------------------------------------------
        void UpdateSceneBounds()
        {
            //  シャドウ高さ最小値
            bool    shadowHeightFlag    = false;
            // The lowest point of any Ground material's bounds, tracked through shadowHeightFlag.
            float   shadowMinHeight     = 0.0f;

            //  ビューバウンディングボックス初期化
            sceneBoundsEnable   = false;

            //  全静的オブジェクト走査
            StaticObjectGroup[]   groupes    = GameObject.FindObjectsOfType( typeof( StaticObjectGroup ) ) as StaticObjectGroup[];
            // FindObjectsOfType walks every loaded object, so this method is called only from
            // Start and OnLevelWasLoaded, not every frame.
            for( int i = 0; i < groupes.Length; i++ )
            {
                //  子供含むRendererを総走査
                Renderer[]      renderers   = groupes[i].GetComponentsInChildren<Renderer>();
                for( int j = 0; j < renderers.Length; j++ )
                {
                    //  シェーダー番号取得
                    bool    commonFlag  = false;
                    // A renderer counts toward the scene bounds if any of its materials receives
                    // real-time shadows; Ground materials only set the height floor.
                    foreach( var mtl in renderers[j].sharedMaterials )
                    {
                        //  一般オブジェシェーダ有効判定
                        if( ShaderDefine.IsEnabled( mtl, ShaderDefine.Category.Common, (ulong)ShaderDefine.Common.RealTimeShadowRecieve ) )
                        {
                            commonFlag  = true;
                        }

                        //  背景オブジェクトシェーダの高さ最小値
                        if( ShaderDefine.IsEnabled( mtl, ShaderDefine.Category.Map, (ulong)ShaderDefine.Map.Ground ) )
                        {
                            // The first Ground renderer sets the floor and later ones can only
                            // lower it. A renderer can set the floor without receiving shadows, so
                            // it may not be part of the box.
                            if( !shadowHeightFlag || shadowMinHeight > renderers[j].bounds.min.y )
                            {
                                shadowMinHeight = renderers[j].bounds.min.y;
                            }
                            shadowHeightFlag    = true;
                        }
                    }

                    //  シェーダー無効なら抜けるション
                    if( !commonFlag )
                    {
                        continue;
                    }
                    
                    if( !sceneBoundsEnable )
                    {
                        // The first shadow-receiving renderer seeds the bounds, so the origin is never
                        // pulled in.
                        sceneBounds         = new Bounds( renderers[j].bounds.center, Vector3.zero );
                        sceneBoundsEnable   = true;
                    }
                    // Renderer.bounds is a world-space axis-aligned box, so the result is one too.
                    sceneBounds.Encapsulate( renderers[j].bounds );
                }
            }

            //  シェーダーが無効になったら抜けるション
            if( !sceneBoundsEnable )
            {
                return;
            }

            //  シーンバウンディングボックス下方拡張
            sceneBounds.Encapsulate( new Vector3( sceneBounds.max.x, sceneBounds.max.y + 3.0f, sceneBounds.max.z ) );

            //  シャドウ最小高さは、高さ指定、もしくは、背景オブジェの高さ最小値
            if( RenderGlobalParameter.ShadowHeightFlag || shadowHeightFlag )
            {
                // The floor is the larger of the configured minimum and the lowest ground point.
                float   shadowHeight    = float.MinValue;
                // shadowHeight starts at float.MinValue, so whichever source is enabled sets it,
                // and with both the higher value wins. E.g. ShadowHeightMin -2 and a lowest ground
                // point of 0.5 give a floor of 0.5.
                if( RenderGlobalParameter.ShadowHeightFlag && shadowHeight < RenderGlobalParameter.ShadowHeightMin )
                {
                    shadowHeight    = RenderGlobalParameter.ShadowHeightMin;
                }

                if( shadowHeightFlag && shadowHeight < shadowMinHeight )
                {
                    shadowHeight    = shadowMinHeight;
                }

                // If the whole box lies below the floor, it collapses to a flat slab at the floor
                // height.
                if( sceneBounds.max.y < shadowHeight )
                {
                    Vector3 boundsMin   = sceneBounds.min;
                    Vector3 boundsMax   = sceneBounds.max;
                    // E.g. a box with y from -5 to -1 and a floor of 0 becomes a zero-height box
                    // at y 0 with the same x and z span.
                    sceneBounds = new Bounds( new Vector3( boundsMax.x, shadowHeight, boundsMax.z ), Vector3.zero );
                    sceneBounds.Encapsulate( new Vector3( boundsMin.x, shadowHeight, boundsMin.z ) );
                }
                else if( sceneBounds.min.y < shadowHeight )
                {
                    Vector3 boundsMin   = sceneBounds.min;
                    Vector3 boundsMax   = sceneBounds.max;
                    // Otherwise the bottom is lifted to the floor and the top is kept.
                    sceneBounds = new Bounds( boundsMax, Vector3.zero );
                    sceneBounds.Encapsulate( new Vector3( boundsMin.x, shadowHeight, boundsMin.z ) );
                }
            }

            //  ポイント生成
            if( sceneBoundsPoints == null )
            {
                sceneBoundsPoints   = new Vector3[8];
            }
            // Corner index bits: 4 selects max x, 2 max y and 1 max z, so index 7 is the max
            // corner.
            sceneBoundsPoints[0]    = new Vector3( sceneBounds.min.x, sceneBounds.min.y, sceneBounds.min.z );
            sceneBoundsPoints[1]    = new Vector3( sceneBounds.min.x, sceneBounds.min.y, sceneBounds.max.z );
            sceneBoundsPoints[2]    = new Vector3( sceneBounds.min.x, sceneBounds.max.y, sceneBounds.min.z );
            sceneBoundsPoints[3]    = new Vector3( sceneBounds.min.x, sceneBounds.max.y, sceneBounds.max.z );
            sceneBoundsPoints[4]    = new Vector3( sceneBounds.max.x, sceneBounds.min.y, sceneBounds.min.z );
            sceneBoundsPoints[5]    = new Vector3( sceneBounds.max.x, sceneBounds.min.y, sceneBounds.max.z );
            sceneBoundsPoints[6]    = new Vector3( sceneBounds.max.x, sceneBounds.max.y, sceneBounds.min.z );
            sceneBoundsPoints[7]    = new Vector3( sceneBounds.max.x, sceneBounds.max.y, sceneBounds.max.z );

            //  プレーン生成
            if( sceneBoundsInPlanes == null )
            {
                // Arrays are allocated on the first call and reused on later level loads.
                sceneBoundsInPlanes = new Plane[6];
            }
            // Each plane normal points into the box, so GetSide is true on the inner side of that
            // face.
            sceneBoundsInPlanes[0]  = new Plane( Vector3.left,      sceneBounds.max );
            sceneBoundsInPlanes[1]  = new Plane( Vector3.right,     sceneBounds.min );
            sceneBoundsInPlanes[2]  = new Plane( Vector3.down,      sceneBounds.max );
            sceneBoundsInPlanes[3]  = new Plane( Vector3.up,        sceneBounds.min );
            sceneBoundsInPlanes[4]  = new Plane( Vector3.back,      sceneBounds.max );
            sceneBoundsInPlanes[5]  = new Plane( Vector3.forward,   sceneBounds.min );

            //  レイ生成
            if( sceneBoundsRay == null )
            {
                sceneBoundsRay  = new Ray[12];
            }
            if( sceneBoundsRayLength == null )
            {
                // Sized from the ray array, so the two stay the same length.
                sceneBoundsRayLength    = new float[sceneBoundsRay.Length];
            }
            // Rays 0-7 trace the bottom and top edge loops and 8-11 the vertical edges; each ray's
            // length is its edge's length.
            sceneBoundsRay[0]   = new Ray(  new Vector3( sceneBounds.min.x, sceneBounds.min.y, sceneBounds.min.z ), Vector3.forward );
            sceneBoundsRay[1]   = new Ray(  new Vector3( sceneBounds.min.x, sceneBounds.min.y, sceneBounds.max.z ), Vector3.right );
            sceneBoundsRay[2]   = new Ray(  new Vector3( sceneBounds.max.x, sceneBounds.min.y, sceneBounds.max.z ), Vector3.back );
            sceneBoundsRay[3]   = new Ray(  new Vector3( sceneBounds.max.x, sceneBounds.min.y, sceneBounds.min.z ), Vector3.left );
            sceneBoundsRay[4]   = new Ray(  new Vector3( sceneBounds.min.x, sceneBounds.max.y, sceneBounds.min.z ), Vector3.forward );
            sceneBoundsRay[5]   = new Ray(  new Vector3( sceneBounds.min.x, sceneBounds.max.y, sceneBounds.max.z ), Vector3.right );
            sceneBoundsRay[6]   = new Ray(  new Vector3( sceneBounds.max.x, sceneBounds.max.y, sceneBounds.max.z ), Vector3.back );
            sceneBoundsRay[7]   = new Ray(  new Vector3( sceneBounds.max.x, sceneBounds.max.y, sceneBounds.min.z ), Vector3.left );
            sceneBoundsRay[8]   = new Ray(  new Vector3( sceneBounds.min.x, sceneBounds.min.y, sceneBounds.min.z ), Vector3.up );
            sceneBoundsRay[9]   = new Ray(  new Vector3( sceneBounds.min.x, sceneBounds.min.y, sceneBounds.max.z ), Vector3.up );
            sceneBoundsRay[10]  = new Ray(  new Vector3( sceneBounds.max.x, sceneBounds.min.y, sceneBounds.max.z ), Vector3.up );
            sceneBoundsRay[11]  = new Ray(  new Vector3( sceneBounds.max.x, sceneBounds.min.y, sceneBounds.min.z ), Vector3.up );
            // Each length is picked from the axis that the edge runs along.
            for( int i = 0; i < sceneBoundsRayLength.Length; i++ )
            {
                // Every direction is an axis unit vector, so the 0.5 thresholds only pick its
                // nonzero axis; e.g. ray 1 runs along +x and gets size.x.
                if( sceneBoundsRay[i].direction.x < -0.5f || sceneBoundsRay[i].direction.x > 0.5f )
                {
                    sceneBoundsRayLength[i]   = sceneBounds.size.x;
                }
                else
                if( sceneBoundsRay[i].direction.y < -0.5f || sceneBoundsRay[i].direction.y > 0.5f )
                {
                    sceneBoundsRayLength[i]   = sceneBounds.size.y;
                }
                else
                if( sceneBoundsRay[i].direction.z < -0.5f || sceneBoundsRay[i].direction.z > 0.5f )
                {
                    sceneBoundsRayLength[i]   = sceneBounds.size.z;
                }
            }
        }

        //---------------------------------------------------------
        //  カメラベクトル計算
        //---------------------------------------------------------
        float       cameraFov           = -1.0f;
        /// <summary>
        /// Corner directions in camera space, recomputed only when the FOV differs from cameraFov.
        /// </summary>
        Vector3[]   cameraVectorLocal   = null;
        /// <summary>
        /// The same directions in world space, rebuilt on every call so that they follow the
        /// camera.
        /// </summary>
        Vector3[]   cameraVectorWorld   = null;
        void UpdateCameraVector( float fov )
        {
            //  ローカルベクトル計算
            if( cameraFov != fov || cameraVectorLocal == null )
            {
                //  カメラ画角保持
                cameraFov   = fov;

                //  領域確保
                if( cameraVectorLocal == null )
                {
                    cameraVectorLocal   = new Vector3[4];
                }

                //  ベクトル計算
                float   vTan    = Mathf.Tan( fov * 0.5f * Mathf.Deg2Rad );
                // A 16:9 frustum is assumed whatever the real aspect is. For fov 60: vTan = 0.577,
                // hTan = 1.026.
                float   hTan    = vTan * 16.0f / 9.0f;
                // Four normalized corner directions of the frustum, in the order top-right,
                // top-left, bottom-right, bottom-left.
                cameraVectorLocal[0]    = Vector3.Normalize( new Vector3(  hTan,  vTan, 1.0f ) );
                // The other three corners mirror the first across x, y or both, so all four stay
                // unit length.
                cameraVectorLocal[1]    = new Vector3( -cameraVectorLocal[0].x,  cameraVectorLocal[0].y,  cameraVectorLocal[0].z );
                cameraVectorLocal[2]    = new Vector3(  cameraVectorLocal[0].x, -cameraVectorLocal[0].y,  cameraVectorLocal[0].z );
                cameraVectorLocal[3]    = new Vector3( -cameraVectorLocal[0].x, -cameraVectorLocal[0].y,  cameraVectorLocal[0].z );
            }

            //  ワールドベクトル計算
            if( cameraVectorWorld == null )
            {
                cameraVectorWorld   = new Vector3[4];
            }
            // With no main camera the local directions stand in as world directions; Update calls
            // this only once the camera has been found non-null.
            if( RenderCameraMain.Camera != null )
            {
                for( int i = 0; i < cameraVectorWorld.Length; i++ )
                {
                    // TransformVector also applies the camera's scale; the directions are used
                    // only as ray directions.
                    cameraVectorWorld[i]    = RenderCameraMain.Camera.transform.TransformVector( cameraVectorLocal[i] );
                }
            }
            else
            {
                for( int i = 0; i < cameraVectorWorld.Length; i++ )
                {
                    cameraVectorWorld[i]    = cameraVectorLocal[i];
                }
            }
        }

        /// <summary>
        /// False at the start of each UpdateViewBounds; the first point added seeds the box.
        /// </summary>
        bool    viewBoundsEnable    = false;
        Bounds  viewBounds;
        void EncapsulateViewBounds( Bounds bounds )
        {
            if( viewBoundsEnable )
            {
                viewBounds.Encapsulate( bounds );
            }
            else
            {
                // The first encapsulate seeds the box from the input, so the default origin is
                // never included.
                viewBounds  = new Bounds( bounds.min, Vector3.zero );
                viewBounds.Encapsulate( bounds.max );
                viewBoundsEnable    = true;
            }
        }
        void EncapsulateViewBounds( Vector3 pos )
        {
            if( viewBoundsEnable )
            {
                viewBounds.Encapsulate( pos );
            }
            else
            {
                // A single point gives a zero-size box that later points widen.
                viewBounds          = new Bounds( pos, Vector3.zero );
                viewBoundsEnable    = true;
            }
        }
        void UpdateViewBounds()
        {
            // The view bounds are rebuilt from scratch every frame and stay disabled when there
            // are no scene bounds.
            viewBoundsEnable    = false;
            if( !sceneBoundsEnable )
            {
                return;
            }

            //  シーンバウンディングで、遮蔽されていない点を針出し
            for( int i = 0; i < sceneBoundsPoints.Length; i++ )
            {
                // The scene box corners that lie inside the main camera frustum are added.
                if( RenderCameraMain.TestPlanesPoint( sceneBoundsPoints[i] ) )
                {
                    // TestPlanesPoint checks only the four side planes, so corners past the far
                    // clip plane still count.
                    EncapsulateViewBounds( sceneBoundsPoints[i] );
                }
            }

            //  カメラ座標取得
            Vector3 cameraPosition   = RenderCameraMain.Camera.transform.position;

            //  カメラからのバウンディングボックス領域と交差上にあればそれを直接取り込む
            //  カメラ→シーンバウンディング領域に入っている
            if( sceneBounds.Contains( cameraPosition ) )
            {
                //  カメラ座標を取り込む
                EncapsulateViewBounds( cameraPosition );

                //  カメラ４方向ベクトル
                for( int i = 0; i < cameraVectorWorld.Length; i++ )
                {
                    //  レイ生成
                    Ray     cameraRay   = new Ray( cameraPosition, cameraVectorWorld[i] );
                    // -1 means no hit yet. With the camera inside the box, each corner ray leaves
                    // through a face, and the nearest non-negative hit among the six faces is
                    // where it leaves.
                    float   length      = -1.0f;

                    //  レイがプレーンに交差した座標を求める
                    for( int j = 0; j < sceneBoundsInPlanes.Length; j++ )
                    {
                        float   dist;
                        if( sceneBoundsInPlanes[j].Raycast( cameraRay, out dist ) )
                        {
                            //  交差した距離が最小のものを保持
                            if( dist >= 0.0f )
                            {
                                // A negative length means no hit yet; the nearest non-negative hit
                                // wins.
                                if( length < 0.0f || length > dist )
                                {
                                    length  = dist;
                                }
                            }
                        }
                    }

                    //  レイがプレーンに交差していた場合、その座標をView座標に取り込む
                    if( length >= 0.0f )
                    {
                        // The exit point stretches the view box to the far wall of the scene box
                        // in that corner's direction.
                        EncapsulateViewBounds( cameraPosition + cameraVectorWorld[i] * length );
                    }
                }
            }

            //  カメラがシーン領域から出ている場合の処理
            else
            {
                // Stays true only if every corner ray meets the scene box; any miss runs the edge
                // clipping pass below.
                bool    isRayCrossInside   = true;

                //  カメラベクトル走査
                for( int i = 0; i < cameraVectorWorld.Length; i++ )
                {
                    //  レイ生成
                    Ray     cameraRay   = new Ray( cameraPosition, cameraVectorWorld[i] );
                    float   length;

                    //  レイがシーン領域に交差していたら
                    if( sceneBounds.IntersectRay( cameraRay, out length ) )
                    {
                        //  交差点情報を取り込む
                        if( length >= 0.0f )
                        {
                            // IntersectRay returns the distance at which the ray enters the box,
                            // so this adds the entry point.
                            EncapsulateViewBounds( cameraPosition + cameraVectorWorld[i] * length );

                            // Only faces that have the camera on their inner side are tried, since
                            // the ray crosses the other faces on its way in; the nearest forward
                            // hit among them is added as a second point.
                            float   postLength  = -1.0f;

                            //  シーンのエリア群を総走査
                            for( int j = 0; j < sceneBoundsInPlanes.Length; j++ )
                            {
                                //  レイに設定したプレーンが、カメラの前にあったら
                                if( sceneBoundsInPlanes[j].GetSide( cameraPosition ) )
                                {
                                    //  エリアプレーンに交差していたら
                                    if( sceneBoundsInPlanes[j].Raycast( cameraRay, out length ) )
                                    {
                                        //  交差点情報を取り込み
                                        if( length >= 0.0f )
                                        {
                                            if( postLength < 0.0f || postLength > length )
                                            {
                                                postLength  = length;
                                            }
                                        }
                                    }
                                }
                            }

                            // カメラベクトルがシーン内で完全に終わってた場合に
                            // 直接Viewエリアに取り込む
                            if( postLength >= 0.0f )
                            {
                                EncapsulateViewBounds( cameraPosition + cameraVectorWorld[i] * postLength );
                            }
                        }
                    }
                    else
                    {
                        //  完全にクロスしていなかったZO
                        isRayCrossInside    = false;
                    }
                }

                //  シーンボックスに対して、カメラベクトルで、レイクロスしなかった処理
                if( !isRayCrossInside )
                {
                    // The four side planes of the main camera frustum as RenderCameraMain keeps
                    // them, without near and far.
                    Plane[] cameraPlanes    = RenderCameraMain.GetPlanes();

                    //  シーンレイのそれぞれに対して
                    for( int i = 0; i < sceneBoundsRay.Length; i++ )
                    {
                        //  カメラから見えるプレーンに対して走査
                        //      ＊前後左右上下の６面からランダム？nullで見えないプレーンに交差はしないから大丈夫。
                        //        そこの、プレーンと交差すれば。。プレーンから近い側が生きてるだろうし。
                        for( int j = 0; j < cameraPlanes.Length; j++ )
                        {
                            // Each box edge is intersected with each frustum side plane; a
                            // crossing point within the edge's length that is inside the other
                            // planes is where a side wall of the frustum cuts the box.
                            float   length  = 0.0f;
                            if( cameraPlanes[j].Raycast( sceneBoundsRay[i], out length ) )
                            {
                                // Raycast reports a negative distance for hits behind the origin;
                                // Abs turns that into the distance along the edge.
                                length  = Mathf.Abs( length );

                                //  元々のレイの長さより小さくなってないかチェック
                                if( length <= sceneBoundsRayLength[i] )
                                {
                                    //  取得座標取り出し
                                    Vector3     position    = sceneBoundsRay[i].origin + sceneBoundsRay[i].direction * length;

                                    bool        insideFlag  = true;
                                    for( int k = 0; k < cameraPlanes.Length; k++ )
                                    {
                                        // A point on plane j is tested only against the other
                                        // planes, so rounding errors cannot reject it.
                                        if( j == k )
                                            continue;

                                        // GetSide is true on the inner side of RenderCameraMain's
                                        // planes, the same test TestPlanesPoint uses.
                                        if( !cameraPlanes[k].GetSide( position ) )
                                        {
                                            insideFlag  = false;
                                            break;
                                        }
                                    }

                                    if( insideFlag )
                                    {
                                        //  この取得座標をViewエリアに反映
                                        EncapsulateViewBounds( position );
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }




        void Awake()
        {
            // The light's own transform serves as the pose until a view box is computed.
            cameraPosition  = transform.position;
            cameraRotation  = transform.rotation;
        }

        void Start()
        {
            // Start runs before the first Update, so the scene box exists by then; if no renderer
            // qualified, sceneBoundsEnable stays false and Update reports zero renderers.
            UpdateSceneBounds();
        }

        void Update()
        {
            //  カメラ更新
            if( RenderCameraMain.Camera == null )
            {
                // Zero renderers tells the shadow pass to draw nothing this frame.
                rendererCount    = 0;
                return;
            }
            // The corner directions must be refreshed before UpdateViewBounds, which casts rays
            // along cameraVectorWorld.
            UpdateCameraVector( RenderCameraMain.Camera.fieldOfView );

            //  ビューバウンディング領域計算
            UpdateViewBounds();
            // No visible part of the scene box, so there is nothing to fit and no shadow is drawn.
            if( !viewBoundsEnable )
            {
                rendererCount   = 0;
                return;
            }

            //  影描画
            Vector3     direction   = transform.forward;

            //  Shadow
            if( Vector3.Dot( direction, Vector3.down ) > 0.9999619f )
            {
                //  算出座標を、下方にそろえトップビュー行列生成
                direction               = Vector3.down;

                // Rotating 90 degrees about X points the camera's forward straight down.
                Quaternion  rotation    = Quaternion.AngleAxis(90.0f, Vector3.right );
                // The camera is pulled back 50 units against the light so casters above the view
                // box still fall in front of it.
                Vector3     position    = viewBounds.center - direction * 50.0f;

                // Reached when the light points nearly straight down. The pose is then fixed
                // instead of taken from the light, so the light's roll does not turn the shadow
                // map.
                cameraRotation  = rotation;
                cameraPosition  = position;

                //  カメラの大きさ
                if( viewBounds.extents.x > viewBounds.extents.z )
                {
                    // The ortho size is the larger horizontal half-extent, so the square shadow
                    // map covers the whole box.
                    cameraSize  = viewBounds.extents.x;
                }
                else
                {
                    // E.g. half-extents of 20 in x and 35 in z give a size of 35; y is ignored
                    // because the camera looks straight down.
                    cameraSize  = viewBounds.extents.z;
                }

                rendererCount   = 1;

                //  影用カメラレイヤー算出
                cameraLayer = 0;
                // The shadow camera renders the union of every registered caster's culling mask.
                for( int i = 0; shadowCasters != null && i < shadowCasters.Count; i++ )
                {
                    cameraLayer |= shadowCasters[i].CullingMask;
                }
            }

            //  Shadow
            else
            {

                // ライトから見たカメラの姿勢を取り込む
                Quaternion  viewRotation    = Quaternion.FromToRotation( Vector3.forward, direction );
                // FromToRotation turns +z onto the light direction, so the shadow camera looks
                // along the light; its roll comes from that rotation and not from the light's own.
                Vector3     viewPosition    = viewBounds.center;

                //  算出座標をライトの方向に伸ばす（シャドウバッファ高速化対策）
                //  ここがデバイス高速化のボードネック。そのため、正射影を有効に
                //  使えるようにしておきたかった。
                //  無理な場合は、前のように、、一眼レフ（＋内蔵カメラ）を作成する
                viewPosition    = viewPosition - direction * 50.0f;

                //  反映
                cameraRotation  = viewRotation;
                // The same 50-unit pull-back as in the top-down case puts the camera behind the
                // view box along the light.
                cameraPosition  = viewPosition;


                //  ビュー座標行列計算
                Matrix4x4   viewMatrix      = Matrix4x4.TRS( viewPosition, viewRotation, Vector3.one );
                // The inverse takes world points into the shadow camera's local frame, where x and
                // y lie across the image and z is depth.
                Matrix4x4   invViewMatrix   = viewMatrix.inverse;

                //  カメラ８方向変換
                Vector3     vertex000       = new Vector3( viewBounds.min.x, viewBounds.min.y, viewBounds.min.z );
                Vector3     vertex100       = new Vector3( viewBounds.max.x, viewBounds.min.y, viewBounds.min.z );
                Vector3     vertex010       = new Vector3( viewBounds.min.x, viewBounds.max.y, viewBounds.min.z );
                Vector3     vertex110       = new Vector3( viewBounds.max.x, viewBounds.max.y, viewBounds.min.z );
                Vector3     vertex001       = new Vector3( viewBounds.min.x, viewBounds.min.y, viewBounds.max.z );
                Vector3     vertex101       = new Vector3( viewBounds.max.x, viewBounds.min.y, viewBounds.max.z );
                Vector3     vertex011       = new Vector3( viewBounds.min.x, viewBounds.max.y, viewBounds.max.z );
                Vector3     vertex111       = new Vector3( viewBounds.max.x, viewBounds.max.y, viewBounds.max.z );
                // The 8 view box corners are transformed by the inverse of the TRS matrix and their
                // span sets the ortho size.
                Bounds      shadowRect      = new Bounds( invViewMatrix.MultiplyPoint3x4( vertex000 ), Vector3.zero );
                shadowRect.Encapsulate( invViewMatrix.MultiplyPoint3x4( vertex100 ) );
                shadowRect.Encapsulate( invViewMatrix.MultiplyPoint3x4( vertex010 ) );
                shadowRect.Encapsulate( invViewMatrix.MultiplyPoint3x4( vertex110 ) );
                shadowRect.Encapsulate( invViewMatrix.MultiplyPoint3x4( vertex001 ) );
                shadowRect.Encapsulate( invViewMatrix.MultiplyPoint3x4( vertex101 ) );
                shadowRect.Encapsulate( invViewMatrix.MultiplyPoint3x4( vertex011 ) );
                shadowRect.Encapsulate( invViewMatrix.MultiplyPoint3x4( vertex111 ) );


                // The ortho size is the larger of the local x and y half-extents; depth (z) does
                // not change it. E.g. local half-extents 12 and 18 give 18.
                if( shadowRect.extents.x > shadowRect.extents.y )
                {
                    cameraSize  = shadowRect.extents.x;
                }
                else
                {
                    cameraSize  = shadowRect.extents.y;
                }

                rendererCount   = 1;

                //  影用カメラレイヤー算出
                cameraLayer = 0;
                for( int i = 0; shadowCasters != null && i < shadowCasters.Count; i++ )
                {
                    cameraLayer |= shadowCasters[i].CullingMask;
                }
            }
        }

        /// <summary>
        /// Rebuilds the scene box for the new level's static objects; the view box is rebuilt from
        /// it on the next Update.
        /// </summary>
        void OnLevelWasLoaded( int level )
        {
            // The scene box is only rebuilt on level load, so static objects added later are
            // ignored.
            UpdateSceneBounds();
        }


    }   //  クラス:ShadowLight

}   //  名前空間:
