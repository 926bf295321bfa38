/*
 * Finds the renderers on this object, or also its descendants, whose materials carry an
 * "ElvezoShadow" tag. It enables ENABLE_REALTIME_SHADOW on their instanced materials and registers
 * itself with ShadowLight. On success, Start also computes a world AABB, a bounding sphere and a
 * layer culling mask. Registration happens even when CreateRenderers fails; if that failure
 * destroyed the component, OnDestroy unregisters it again and destroys every material instance it
 * created.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Elvezo
{
    /// <summary>
    /// Renderingの影を描画するオブジェクト
    /// </summary>
    public class ShadowCaster : MonoBehaviour
    {
        List<Renderer> renderers;
        List<Renderer> renderersAll;
        List<Material> materials;
        /// <summary>
        /// Holds every instance taken from renderer.materials so OnDestroy can destroy them; it is
        /// initialised inline so OnDestroy can always iterate it.
        /// </summary>
        List<Material> instancedMaterials = new List<Material>();

        bool isVisible;
        public bool children = true;

        Bounds bounds;
        int cullingMask;
        /// <summary>
        /// xyz holds the bounds center and w the radius; it stays zero until a visible build.
        /// </summary>
        Vector4 sphere = Vector4.zero;

        public bool IsVisible { get { return isVisible; } }
        public Bounds CasterBounds { get { return bounds; } }
        public Vector4 Sphere { get { return sphere; } }
        public int CullingMask { get { return cullingMask; } }

        bool CreateRenderers()
        {
            if (renderers == null)
            {
                renderers = new List<Renderer>();
            }

            if (renderersAll == null)
            {
                renderersAll = new List<Renderer>();
            }

            if (materials == null)
            {
                materials = new List<Material>();
            }

            Renderer[] renderers_2 = null;
            if (children)
            {
                renderers_2 = gameObject.GetComponentsInChildren<Renderer>();
            }
            else
            {
                renderers_2 = gameObject.GetComponents<Renderer>();
            }

            //
            // 影を描画するかどうかの判定
            //
            if (renderers_2.Length <= 0)
            {
                Destroy(this);
                return false;
            }

            // If the renderers found match the last build in count and membership, nothing is
            // rebuilt and false is returned. The first call cannot match, because an empty result
            // has already returned above.
            if (renderersAll.Count == renderers_2.Length)
            {
                bool flag = true;
                for (int i = 0; i < renderers_2.Length; i++)
                {
                    if (!renderersAll.Contains(renderers_2[i]))
                    {
                        flag = false;
                        break;
                    }
                }

                if (flag)
                {
                    return false;
                }
            }

            renderers.Clear();
            renderersAll.Clear();
            materials.Clear();

            foreach (var renderer in renderers_2)
            {
                if (!renderersAll.Contains(renderer))
                {
                    renderersAll.Add(renderer);
                }

                if (renderers.Contains(renderer))
                {
                    continue;
                }

                // Shared materials are tested first, so untagged renderers are skipped before
                // renderer.materials creates instances.
                bool isSeTouMat = false;
                foreach (var shared in renderer.sharedMaterials)
                {
                    if (shared.GetTag("ElvezoShadow", false, string.Empty) != string.Empty)
                    {
                        isSeTouMat = true;
                        break;
                    }
                }

                if (!isSeTouMat)
                {
                    continue;
                }

                // All instances of a tagged renderer are tracked for destruction, including
                // untagged ones; only tagged ones join materials.
                var instanced = renderer.materials;
                instancedMaterials.AddRange(instanced);
                foreach (var mat in instanced)
                {
                    // Any non-empty value of the "ElvezoShadow" tag marks a material as taking
                    // part in the shadow pass.
                    if (mat.GetTag("ElvezoShadow", false, string.Empty) != string.Empty)
                    {
                        isSeTouMat = true;
                        if (!materials.Contains(mat))
                        {
                            materials.Add(mat);
                        }
                    }
                }

                if (isSeTouMat)
                {
                    renderers.Add(renderer);
                }
            }

            if (renderers.Count <= 0 || materials.Count <= 0)
            {
                Destroy(this);
                return false;
            }

            //
            // 残りの処理
            //
            cullingMask = 0;
            for (int i = 0; i < renderers.Count; i++)
            {
                // Renderers outside any CharacterRenderer or EffectUnit that are still on
                // "Default" move to the "Object" layer before their bit is recorded.
                if (renderers[i].GetComponentInParent<CharacterRenderer>() == null &&
                    renderers[i].GetComponentInParent<EffectUnit>() == null &&
                    renderers[i].gameObject.layer == LayerMask.NameToLayer("Default"))
                {
                    renderers[i].gameObject.layer = LayerMask.NameToLayer("Object");
                }
                // One bit per layer; & 31 keeps the shift in 0..31, so layer 9 sets bit value 512.
                cullingMask |= (1 << (renderers[i].gameObject.layer & 31));
            }
            return true;
        }

        /// <summary>
        /// Toggles the keyword on the instanced materials only; Start calls it with true.
        /// </summary>
        void SetShaderKeyword(bool flag)
        {
            if (materials == null)
            {
                return;
            }

            if (flag)
            {
                foreach (var mat in materials)
                {
                    mat.EnableKeyword("ENABLE_REALTIME_SHADOW");
                }
            }
            else
            {
                foreach (var mat in materials)
                {
                    mat.DisableKeyword("ENABLE_REALTIME_SHADOW");
                }
            }
        }

        void Awake()
        {
        }

        void Start()
        {
            bool flag = CreateRenderers();
            if (flag)
            {
                SetShaderKeyword(true);
                BuildBounds();
            }

            ShadowLight.AddShadowCaster(this);
        }

        void OnDestroy()
        {
            ShadowLight.RemoveShadowCaster(this);
            foreach (var mat in instancedMaterials)
            {
                if (mat != null)
                {
                    Destroy(mat);
                }
            }
            instancedMaterials.Clear();
        }

        /// <summary>
        /// Public, so callers can refresh the bounds after renderers are enabled, disabled or
        /// moved.
        /// </summary>
        public void BuildBounds()
        {
            if (renderers == null || renderers.Count <= 0)
            {
                bounds = new Bounds(Vector3.zero, Vector3.zero);
                isVisible = false;
                return;
            }

            bool flag = true;
            isVisible = false;

            for (int i = 0; i < renderers.Count; i++)
            {
                // Disabled or inactive renderers are ignored; the first visible one seeds the
                // bounds.
                if (renderers[i].enabled && renderers[i].gameObject.activeInHierarchy)
                {
                    isVisible = true;
                    if (flag)
                    {
                        bounds = renderers[i].bounds;
                        flag = false;
                    }
                    else
                    {
                        bounds.Encapsulate(renderers[i].bounds);
                    }
                }
            }

            // With none visible, isVisible is false and sphere keeps its previous value.
            if (!isVisible)
            {
                return;
            }

            // The radius is the half-diagonal: extents (3,4,0) give 5.
            sphere = new Vector4(bounds.center.x,
                                    bounds.center.y,
                                    bounds.center.z,
                                    bounds.extents.magnitude);
        }
    }
}
