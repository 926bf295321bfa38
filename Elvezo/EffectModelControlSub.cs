/*
 * Drives one spawned copy with its own clock. Each frame it sets its pose to the base pose plus
 * the owner's curve values, and pushes colour, alpha and UV settings into its material. It
 * registers with the owning control in Start and unregisters in OnDestroy, which keeps the owner's
 * live count.
 */
using UnityEngine;

namespace Elvezo
{
    public class EffectModelControlSub : MonoBehaviour
    {
        private EffectMaterialProperty materialProperty;
        private MeshRenderer meshRenderer;
        /// <summary>
        /// Captured in Start and already including the random jitter; held in world or local space
        /// depending on emitWorld.
        /// </summary>
        private Vector3 basePosition;
        private Vector3 baseRotation;
        private Vector3 baseScale;
        private bool world = true;
        private Material instancedMaterial;

        public EffectModelControl control;
        /// <summary>
        /// Scaled seconds since this copy's first Update, advanced by the owner's Speed.
        /// </summary>
        public float time;

        /// <summary>
        /// Hides the renderer so the copy does not draw at its spawn pose before the first Update
        /// poses it.
        /// </summary>
        void Awake()
        {
            meshRenderer = GetComponent<MeshRenderer>();
            if(meshRenderer != null)
            {
                meshRenderer.enabled = false;
            }
        }

        void Start()
        {
            if(control == null)
            {
                Destroy(gameObject);
                return;
            }

            control.IncEmitCount();

            if(control.emitWorld)
            {
                world = true;
                basePosition = transform.position;
                baseRotation = transform.rotation.eulerAngles;
                baseScale = transform.localScale;
            }
            else
            {
                world = false;
                basePosition = transform.localPosition;
                baseRotation = transform.localRotation.eulerAngles;
                baseScale = transform.localScale;
            }

            materialProperty = GetComponent<EffectMaterialProperty>();
        }

	    void Update ()
        {
            if(control == null) return;

            if(meshRenderer != null) meshRenderer.enabled = true;

            if(world)
            {
                transform.position = basePosition + control.GetPosition(time);
                transform.rotation = Quaternion.Euler(baseRotation + (control.GetRotation(time) * 360.0f));
                Vector3 scale = control.GetScale(time);
                transform.localScale = new Vector3(baseScale.x * scale.x, baseScale.y * scale.y, baseScale.z * scale.z);
            }
            else
            {
                // Matches the owner's pose first, then overwrites the local values with base plus
                // curve.
                transform.position = control.gameObject.transform.position;
                transform.rotation = control.gameObject.transform.rotation;
                transform.localScale = control.gameObject.transform.localScale;
                transform.localPosition = basePosition + control.GetPosition(time);
                transform.localRotation = Quaternion.Euler(baseRotation + (control.GetRotation(time) * 360.0f));
                Vector3 scale = control.GetScale(time);
                transform.localScale = new Vector3(baseScale.x * scale.x, baseScale.y * scale.y, baseScale.z * scale.z);
            }

            if(meshRenderer != null)
            {
                // Reading material yields a per-renderer instance, kept so OnDestroy can destroy
                // it.
                instancedMaterial = meshRenderer.material;
                control.ApplyColor(meshRenderer.material, materialProperty, time);
                meshRenderer.material.SetFloat(ShaderPropertyID.Get(ShaderPropertyID.ID._EffectUnitAlpha), control.Alpha);
                control.ApplyUvControl(meshRenderer.material, time);
            }

            // A non-looping copy draws one last frame at its clamped end pose and is then removed.
            if(!control.loopFlag && time >= control.animationTime)
            {
                Destroy(gameObject);
                return;
            }

            // Advanced after the values are applied, so the first frame samples time 0.
            time += (Time.deltaTime * control.Speed);
	    }

        /// <summary>
        /// Releases this copy's slot in the owner's count and destroys the instanced material it
        /// created.
        /// </summary>
        void OnDestroy()
        {
            if(control != null)
            {
                control.DecEmitCount();
            }
            if(instancedMaterial != null)
            {
                Destroy(instancedMaterial);
            }
        }
    }
}
