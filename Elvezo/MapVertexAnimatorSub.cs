/*
 * Prepares vertex-animation data once for the meshes under its game object, then removes itself.
 * Start resolves the shader property IDs, collects the MeshRenderers whose shared materials expose
 * either property, and gathers their per-renderer materials. It pushes the animator's vector and
 * texture into those materials and writes a UV4 channel into each mesh. In that channel, x is
 * TextureU and y is an alpha taken from the animator's curve over the combined mesh bounds. Any
 * step that finds nothing destroys the component early, leaving MeshFlag false.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Elvezo
{
    /// <summary>
    /// 頂点アニメーション処理のサブスクリプト
    /// </summary>
    public class MapVertexAnimatorSub : PauseMonoBehaviour
    {
        /// <summary>プロパティ用 ID</summary>
        enum ID
        {
            /// <summary>
            /// Each member name goes verbatim into Shader.PropertyToID, so it must match the shader
            /// property name exactly; member order gives the index into propertyID.
            /// </summary>
            _MapVextexAnimationVector,      // 頂点アニメーション用のベクトル配列
            _MapVextexAnimationTex,         // 頂点アニメーション用のテクスチャ
        }
        /// <summary>
        /// Shared by all instances and filled lazily by GetPropertyID; UpdateMaterial and
        /// GetMaterials index it directly, so GetPropertyID must have run first (Start does this).
        /// </summary>
        static int[] propertyID = null;

        /// <summary>
        /// Must be assigned through Animator before Start, which reads its AnimationTexture,
        /// animationVector, alphaCurve and alphaWrite.
        /// </summary>
        MapVertexAnimator animator;
        /// <summary>
        /// Written into UV4.x of every vertex; Start reads it once, so set it before then.
        /// </summary>
        float textureU;
        List<Material> materials;
        List<MeshRenderer> renderers;
        /// <summary>
        /// Becomes true only after every step of Start has succeeded.
        /// </summary>
        bool meshFlag;

        #region accessor
        public MapVertexAnimator Animator { get { return animator; } set { animator = value; } }
        public float TextureU { get { return textureU; } set { textureU = value; } }
        public bool MeshFlag { get { return meshFlag; } }

        /// <summary>メッシュレンダラー配列を返す</summary>
        public MeshRenderer[] MeshRenderers { get { return renderers.ToArray(); } }
        #endregion

        #region static method
        static void GetPropertyID()
        {
            if (propertyID == null)
            {
                // One slot per enum member, so propertyID[(int)ID.x] lines up with the member.
                propertyID = new int[Enum.GetNames(typeof(ID)).Length];
                if (propertyID != null)
                {
                    // Enum.GetName(typeof(ID), i) works here because the members keep their
                    // default values 0..n-1.
                    for (int i = 0; i < Enum.GetNames(typeof(ID)).Length; i++)
                    {
                        propertyID[i] = Shader.PropertyToID(Enum.GetName(typeof(ID), i));
                    }
                }
            }
        }

        /// <summary>
        /// メッシュ情報を更新する
        /// </summary>
        /// <param name="textureU">テクスチャUV</param>
        /// <returns>true:成功</returns>
        public static bool UpdateMesh(MapVertexAnimator animator, List<MeshRenderer> renderers, float textureU)
        {
            // The first pass gathers the meshes and the union of their local bounds; the second
            // pass needs that finished union, so the two loops cannot merge.
            Bounds bounds = new Bounds(Vector3.zero, Vector3.zero);
            List<Mesh> meshList = new List<Mesh>();
            int meshCount = 0;

            for (int i = 0; i < renderers.Count; i++)
            {
                MeshFilter meshFilter = renderers[i].GetComponent<MeshFilter>();
                Mesh mesh = null;
                // MeshFilter.mesh gives this renderer its own mesh instance, so the UV writes
                // below do not change the shared mesh asset.
                mesh = meshFilter.mesh;

                if (mesh != null)
                {
                    // The first mesh seeds the bounds, because encapsulating into the zero-size
                    // box at the origin would wrongly pull the origin into the union.
                    if (meshCount <= 0)
                    {
                        bounds = new Bounds(mesh.bounds.center, mesh.bounds.size);
                    }
                    else
                    {
                        // 複数のメッシュの大きさ情報をまとめる
                        bounds.Encapsulate(mesh.bounds);
                    }
                    meshCount++;

                    meshList.Add(mesh);
                }
            }

            for (int i = 0; i < meshList.Count; i++)
            {
                Mesh mesh = meshList[i];

                Vector2[] uvs = new Vector2[mesh.vertexCount];
                for (int idx = 0; idx < uvs.Length; idx++)
                {
                    float alpha = 1.0f;

                    if (animator.alphaCurve != null)
                    {
                        // Any other alphaWrite value leaves alpha at 1.0.
                        switch (animator.alphaWrite)
                        {
                            case MapVertexAnimator.AlphaWrite.AxisY:
                                // Normalises height over the whole group: with combined min.y 0
                                // and size.y 4, a vertex at y 1 samples the curve at 0.25.
                                alpha = animator.alphaCurve.Evaluate((mesh.vertices[idx].y - bounds.min.y) / bounds.size.y);
                                break;
                            case MapVertexAnimator.AlphaWrite.AxisX:
                                alpha = animator.alphaCurve.Evaluate((mesh.vertices[idx].x - bounds.min.x) / bounds.size.x);
                                break;
                        }
                    }

                    // GetCurveRandomRate is called once per vertex and scales the curve result.
                    alpha *= animator.GetCurveRandomRate();

                    uvs[idx] = new Vector2(textureU, alpha);
                }
                // Replaces the whole UV4 channel; the array length equals vertexCount, as Unity
                // requires.
                mesh.uv4 = uvs;
                mesh.Optimize();
            }
            return true;
        }

        /// <summary>
        /// マテリアルを更新
        /// </summary>
        /// <returns>bool型.true:成功 false:失敗</returns>
        public static bool UpdateMaterial(MapVertexAnimator animator, Texture2D tex, List<Material> materials)
        {
            // A null animator leaves every material untouched; Start ignores this result.
            if (animator == null)
            {
                return false;
            }

            Vector4 animationVec = animator.animationVector;

            // Every collected material gets the same vector and texture, set by the cached
            // property IDs.
            foreach (Material material in materials)
            {
                material.SetVector(propertyID[(int)ID._MapVextexAnimationVector], animationVec);
                material.SetTexture(propertyID[(int)ID._MapVextexAnimationTex], tex);
            }
            return true;
        }

        /// <summary>
        /// 頂点アニメーションが有効なメッシュレンダラーを取得
        /// </summary>
        /// <param name="go">対象のオブジェクト</param>
        /// <returns>メッシュレンダラーのリスト. 無い場合は null</returns>
        public static List<MeshRenderer> GetMeshRenderers(GameObject go)
        {
            List<MeshRenderer> renderers = new List<MeshRenderer>();
            // Searches go itself and its active descendants.
            MeshRenderer[] r_array = go.GetComponentsInChildren<MeshRenderer>();
            if (r_array != null && r_array.Length > 0)
            {
                foreach (MeshRenderer renderer in r_array)
                {
                    // Renderers that only cast shadows, or that have no material with either
                    // property, are skipped.
                    if (!IsEnableAnimation(renderer))
                    {
                        continue;
                    }

                    if (!renderers.Contains(renderer))
                    {
                        renderers.Add(renderer);
                    }
                }

                // Returns null instead of an empty list, which is how Start detects "none".
                if (renderers.Count <= 0)
                {
                    return null;
                }

                return renderers;
            }
            return null;
        }

        /// <summary>
        /// 頂点アニメーション用のプロパティを持つマテリアルを取得
        /// </summary>
        /// <param name="renderers">対象のメッシュレンダラー</param>
        /// <returns>マテリアルのリスト. 無い場合は null</returns>
        public static List<Material> GetMaterials(List<MeshRenderer> renderers)
        {
            List<Material> materials = new List<Material>();
            if (materials != null)
            {
                foreach (MeshRenderer renderer in renderers)
                {
                    // renderer.materials yields this renderer's own instances, so the values
                    // written later affect only these renderers; IsEnableAnimation checks
                    // sharedMaterials instead.
                    Material[] a_mat = renderer.materials;
                    foreach (Material material in a_mat)
                    {
                        for (int i = 0; i < Enum.GetNames(typeof(ID)).Length; i++)
                        {
                            // Having either property qualifies a material; break stops the loop
                            // once it is added, and Contains prevents duplicates across renderers.
                            if (!materials.Contains(material) && material.HasProperty(propertyID[i]))
                            {
                                materials.Add(material);
                                break;
                            }
                        }
                    }
                }

                if (materials.Count <= 0)
                {
                    return null;
                }

                return materials;
            }
            return null;
        }
        #endregion static method

        /// <summary>
        /// 初期化.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
        }

        /// <summary>
        /// 開始
        /// </summary>
        void Start()
        {
            // Property IDs must exist before GetMaterials and UpdateMaterial index propertyID.
            GetPropertyID();

            //	対象となるゲームオブジェクトからマテリアルを取得する
            renderers = GetMeshRenderers(this.gameObject);
            // With no qualifying renderer or material, the component removes itself and MeshFlag
            // stays false.
            if (renderers == null)
            {
                Destroy(this);
                return;
            }

            materials = GetMaterials(renderers);
            if (materials == null)
            {
                Destroy(this);
                return;
            }

            //	マテリアルにテクスチャ・パラメータの反映
            UpdateMaterial(animator, animator.AnimationTexture, materials);

            //	メッシュにUV座標の情報を反映
            if (!UpdateMesh(animator, renderers, textureU))
            {
                Destroy(this);
                return;
            }

            //  初期化完了
            meshFlag = true;
            // Success also destroys the component, so the work runs once; the edited meshes and
            // materials remain. Unity defers Destroy to the end of the frame, so MeshFlag can
            // still be read until then.
            Destroy(this);
        }

        /// <summary>
        /// 更新
        /// </summary>
        void Update()
        {
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // After base teardown, the game object is passed to RenderUtil.RemoveEmptyGameObject.
            RenderUtil.RemoveEmptyGameObject(gameObject);
        }

        /// <summary>
        /// アニメーションが有効か判定する
        /// </summary>
        /// <param name="gameobject">判定対象</param>
        public static bool IsEnableAnimation(GameObject gameobject)
        {
            // True as soon as any renderer under the object qualifies; false when it has no
            // renderer.
            GetPropertyID();
            MeshRenderer[] rendererList = gameobject.GetComponentsInChildren<MeshRenderer>();
            if (rendererList == null || rendererList.Length <= 0)
            {
                return false;
            }

            foreach (MeshRenderer item in rendererList)
            {
                if (IsEnableAnimation(item))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// アニメーションが有効か判定する
        /// </summary>
        /// <param name="renderer">判定対象</param>
        public static bool IsEnableAnimation(MeshRenderer renderer)
        {
            GetPropertyID();
            // Shadow-only renderers never count, whatever their materials.
            if (renderer.shadowCastingMode == UnityEngine.Rendering.ShadowCastingMode.ShadowsOnly)
            {
                return false;
            }

            // sharedMaterials is used so this test does not create material instances.
            Material[] materials = renderer.sharedMaterials;
            foreach (Material material in materials)
            {
                for (int i = 0; i < Enum.GetNames(typeof(ID)).Length; i++)
                {
                    if (material.HasProperty(propertyID[i]))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// objにattachされているレンダリングオブジェクト群を削除する
        /// </summary>
        public void DeleteRenderer()
        {
            // Needs renderers to be non-null: Start must have found renderers, and this method
            // must not already have run. It removes each MeshFilter and renderer, drops both lists
            // and then destroys this component.
            for (int i = 0; i < renderers.Count; i++)
            {
                if (renderers[i].GetComponent<MeshFilter>() != null)
                {
                    Destroy(renderers[i].GetComponent<MeshFilter>());
                }
                Destroy(renderers[i]);
            }
            this.materials = null;
            this.renderers = null;
            Destroy(this);
        }
    }
}
