/*
 * Spawns copies of this object's mesh as child objects during a timed emission window, and
 * supplies the curves that animate each copy. Start caches the mesh filter, renderer and shared
 * material, then hides the source renderer and records which shader properties the material has.
 * Update counts scaled emission time and calls CreateGameObject in bursts of emitNum. Each child
 * gets an EffectModelControlSub, which calls back into GetPosition, GetRotation, GetScale,
 * ApplyColor and ApplyUvControl every frame. Children report their lifetime through IncEmitCount
 * and DecEmitCount, which IsPlaying reads.
 */
using System;
using UnityEngine;

namespace Elvezo
{
    public class EffectModelControl : MonoBehaviour
    {
        private enum PropertyID
        {
            _Color,
            _Color2nd,
            _UVScrollOffsetU,
            _UVScrollOffsetV,
            _UVScaleU,
            _UVScaleV
        }

        /// <summary>
        /// One generator shared by every instance, created by the first Start that finds it null.
        /// </summary>
        private static System.Random random = null;
        
        /// <summary>
        /// Multiplies Time.deltaTime for both the emission timers here and each child's animation
        /// clock, so 2 runs everything twice as fast and 0 freezes it.
        /// </summary>
        private float speed = 1.0f;
        /// <summary>
        /// Scaled time since emission began; emission continues while it is below emitTime, and
        /// Stop ends it by setting it to emitTime.
        /// </summary>
        private float emitAllTimer;
        /// <summary>
        /// Countdown to the next burst: at or below zero a burst fires, and each burst adds
        /// emitInterval plus random jitter.
        /// </summary>
        private float emitTimer;
        /// <summary>
        /// Live child count, raised in each child's Start and lowered in its OnDestroy.
        /// </summary>
        private int emitCount;
        /// <summary>
        /// Written into every child's material as _EffectUnitAlpha each frame.
        /// </summary>
        private float alpha = 1.0f;

        public float Speed
        {
            get { return speed; }
            set { speed = value; }
        }
        public float Alpha
        {
            get { return alpha; }
            set { alpha = value; }
        }

        // Control
        public bool emitWorld = true;
        public float emitTime = 1.0f;
        /// <summary>
        /// Update's burst loop ends only once emitTimer rises above zero, so this interval plus the
        /// jitter must add a positive amount.
        /// </summary>
        public float emitInterval = 0.1f;
        public float emitDelay = 0.0f;
        public float emitIntervalAddRandom = 0.0f;
        public int emitNum = 1;
        /// <summary>
        /// Length of one curve cycle in scaled seconds; curves and gradients are sampled over the
        /// range 0 to 1 of it.
        /// </summary>
        public float animationTime = 1.0f;
        public RenderBillboard.Mode billboardMode = RenderBillboard.Mode.None;
        /// <summary>
        /// When false, curves hold their end value and each child destroys itself once its time
        /// reaches animationTime.
        /// </summary>
        public bool loopFlag = true;

        // Random
        public bool randomFlag = false;
        /// <summary>
        /// Half-ranges: each axis is offset uniformly within plus or minus this value, so x = 2
        /// gives an offset between -2 and 2.
        /// </summary>
        public Vector3 randomPosition = Vector3.zero;
        public Vector3 randomRotation = Vector3.zero;
        /// <summary>
        /// Added to a local scale of one, so 0.2 gives each axis a scale between 0.8 and 1.2.
        /// </summary>
        public Vector3 randomScale = Vector3.zero;

        // Position
        public bool positionCurve = false;
        public AnimationCurve positionCurveX;
        public AnimationCurve positionCurveY;
        public AnimationCurve positionCurveZ;

        // Rotate
        public bool rotateCurve = false;
        public AnimationCurve rotateCurveX;
        public AnimationCurve rotateCurveY;
        public AnimationCurve rotateCurveZ;

        // Scale
        public enum ScaleMode
        {
            Off,
            XYZ,
            All
        }
        /// <summary>
        /// Off keeps scale at one, XYZ uses the per-axis curves, and All drives all three axes from
        /// scaleCurveAll.
        /// </summary>
        public ScaleMode scaleCurve = ScaleMode.Off;
        public AnimationCurve scaleCurveX;
        public AnimationCurve scaleCurveY;
        public AnimationCurve scaleCurveZ;
        public AnimationCurve scaleCurveAll;

        // Color
        private EffectMaterialProperty materialProperty;
        private MeshFilter meshFilter;
        private MeshRenderer meshRenderer;
        private Material material;
        /// <summary>
        /// Index 0 is _Color and index 1 is _Color2nd. It stays null until Start succeeds, and
        /// ApplyColor and ApplyUvControl treat null as not ready.
        /// </summary>
        private bool[] colorSupport;
        public bool color1GradientFlag = false;
        public Gradient color1Gradient;
        public bool color2GradientFlag = false;
        public Gradient color2Gradient;

        // UV Control
        private bool uvOffsetSupport;
        private bool uvScaleSupport;
        public bool uvOffsetFlag = false;
        public AnimationCurve uvOffsetCurveU;
        public AnimationCurve uvOffsetCurveV;
        public bool uvScaleFlag = false;
        public AnimationCurve uvScaleCurveU;
        public AnimationCurve uvScaleCurveV;

        /// <summary>
        /// Creates one child at this object's world pose with unit local scale, applies the random
        /// jitter in local space, and shares the source mesh. Optional billboard and
        /// material-property components are added before the driving EffectModelControlSub is
        /// attached.
        /// </summary>
        void CreateGameObject()
        {
            GameObject subObject = new GameObject();
            subObject.transform.parent = transform;
            subObject.layer = gameObject.layer;
            subObject.transform.position = transform.position;
            subObject.transform.rotation = transform.rotation;
            subObject.transform.localScale = Vector3.one;

            if(randomFlag)
            {
                // NextDouble is in [0,1), so 1 - 2·NextDouble is in (-1,1]; a draw of 0.25 gives
                // 0.5, and with randomPosition.x = 4 that is an offset of +2.
                subObject.transform.localPosition += new Vector3(
                    (randomPosition.x * (1.0f - (float)random.NextDouble() * 2.0f)), 
                    (randomPosition.y * (1.0f - (float)random.NextDouble() * 2.0f)), 
                    (randomPosition.z * (1.0f - (float)random.NextDouble() * 2.0f)));
                // Replaces the local rotation, which is identity at this point because the world
                // rotation was copied from the parent.
                subObject.transform.localRotation = Quaternion.Euler(new Vector3(
                    (randomRotation.x * (1.0f - (float)random.NextDouble() * 2.0f)),
                    (randomRotation.y * (1.0f - (float)random.NextDouble() * 2.0f)),
                    (randomRotation.z * (1.0f - (float)random.NextDouble() * 2.0f))));
                subObject.transform.localScale += new Vector3(
                    (randomScale.x * (1.0f - (float)random.NextDouble() * 2.0f)),
                    (randomScale.y * (1.0f - (float)random.NextDouble() * 2.0f)),
                    (randomScale.z * (1.0f - (float)random.NextDouble() * 2.0f)));
            }

            MeshFilter subMesh = subObject.AddComponent<MeshFilter>();
            subMesh.sharedMesh = meshFilter.sharedMesh;
            MeshRenderer subRenderer = subObject.AddComponent<MeshRenderer>() as MeshRenderer;
            RenderUtil.CopyMeshRenderer(ref subRenderer, meshRenderer);

            // The MeshRenderer is added before the control sub, so the sub's Awake finds it and
            // hides it.
            if(billboardMode != RenderBillboard.Mode.None)
            {
                RenderBillboard subRenderBillboard = subObject.AddComponent<RenderBillboard>();
                subRenderBillboard.mode = billboardMode;
            }

            if(materialProperty != null)
            {
                EffectMaterialProperty subMaterialProperty = subObject.AddComponent<EffectMaterialProperty>();
                if(subMaterialProperty)
                {
                    subMaterialProperty.CopyFrom(materialProperty);
                    subMaterialProperty.updateAlways = true;
                }
            }

            // The sub's Start runs later and destroys the object if control is null, so assigning
            // control right after AddComponent is in time.
            EffectModelControlSub subControl = subObject.AddComponent<EffectModelControlSub>();
            subControl.control = this;
        }

        /// <summary>
        /// Caches the components and capability flags that the per-frame methods rely on.
        /// </summary>
        void Start()
        {
            if(random == null)
            {
                random = new System.Random();
            }

            meshFilter = GetComponent<MeshFilter>();
            meshRenderer = GetComponent<MeshRenderer>();
            // Without a filter or renderer the component removes itself, so nothing is ever
            // emitted.
            if(meshFilter == null || meshRenderer == null)
            {
                Destroy(this);
                return;
            }
            material = meshRenderer.sharedMaterial;
            if(material == null)
            {
                Destroy(this);
                return;
            }
            // Only the spawned copies draw; the source object stays invisible.
            meshRenderer.enabled = false;

            materialProperty = GetComponent<EffectMaterialProperty>();
            colorSupport = new bool[2];
            if(material.HasProperty(ShaderPropertyID.Get(ShaderPropertyID.ID._Color)))
            {
                colorSupport[0] = true;
            }
            else
            {
                colorSupport[0] = false;
            }
            if(material.HasProperty(ShaderPropertyID.Get(ShaderPropertyID.ID._Color2nd)))
            {
                colorSupport[1] = true;
            }
            else
            {
                colorSupport[1] = false;
            }

            // UV offset is animated only when the material has both the U and V properties; UV
            // scale below follows the same rule.
            if(material.HasProperty(ShaderPropertyID.Get(ShaderPropertyID.ID._UVScrollOffsetU)) &&
                material.HasProperty(ShaderPropertyID.Get(ShaderPropertyID.ID._UVScrollOffsetV)))
            {
                uvOffsetSupport = true;
            }
            else
            {
                uvOffsetSupport = false;
            }
            if(material.HasProperty(ShaderPropertyID.Get(ShaderPropertyID.ID._UVScaleU)) &&
                material.HasProperty(ShaderPropertyID.Get(ShaderPropertyID.ID._UVScaleV)))
            {
                uvScaleSupport = true;
            }
            else
            {
                uvScaleSupport = false;
            }
        }

	    /// <summary>
	    /// Emission runs while emitAllTimer &lt; emitTime and after emitDelay. With emitInterval
	    /// 0.1 and a scaled frame of 0.25, the first frame bursts once (timer 0 → 0.1 → -0.15). The
	    /// next frame bursts twice (-0.15 → -0.05 → 0.05 → -0.2), so long frames catch up with
	    /// several bursts.
	    /// </summary>
	    void Update()
        {
            if(emitAllTimer < emitTime)
            {
                // The delay is measured on the same clock as emitTime, so it eats into the
                // emission window; a delay of emitTime or more emits nothing.
                if(emitDelay <= emitAllTimer)
                {
                    while(emitTimer <= 0.0f)
                    {
                        for(int i = 0; i < emitNum; ++i)
                        {
                            CreateGameObject();
                        }

                        emitTimer += emitInterval;
                        if(random != null)
                        {
                            emitTimer += (emitIntervalAddRandom * (float)random.NextDouble());
                        }
                    }

                    // Decremented after the loop, so the first burst fires on the first frame past
                    // the delay.
                    emitTimer -= Time.deltaTime * speed;
                }

                emitAllTimer += Time.deltaTime * speed;
            }
        }

        /// <summary>
        /// Maps a child's scaled time to the 0–1 curve range. With animationTime 2 and time 5,
        /// looping gives 5 % 2 = 1 → 0.5, while non-looping clamps to 2 → 1.
        /// </summary>
        float GetAnimationTime(float time)
        {
            if(loopFlag)
            {
                time = time % animationTime;
            }
            else
            {
                time = Mathf.Clamp(time, 0.0f, animationTime);
            }

            time /= animationTime;

            return time;
        }

        /// <summary>
        /// A null curve yields default_val for that axis: 0 for position and rotation offsets, 1
        /// for scale factors.
        /// </summary>
        Vector3 GetAnimationValue(AnimationCurve curveX, AnimationCurve curveY, AnimationCurve curveZ, float time, float default_val)
        {
            time = GetAnimationTime(time);

            float x = default_val;
            if(curveX != null)
            {
                x = curveX.Evaluate(time);
            }

            float y = default_val;
            if(curveY != null)
            {
                y = curveY.Evaluate(time);
            }

            float z = default_val;
            if(curveZ != null)
            {
                z = curveZ.Evaluate(time);
            }

            return new Vector3(x, y, z);
        }

        Vector2 GetAnimationValue(AnimationCurve curveX, AnimationCurve curveY, float time, float default_val)
        {
            time = GetAnimationTime(time);

            float x = default_val;
            if(curveX != null)
            {
                x = curveX.Evaluate(time);
            }

            float y = default_val;
            if(curveY != null)
            {
                y = curveY.Evaluate(time);
            }

            return new Vector2(x, y);
        }

        public Vector3 GetPosition(float time)
        {
            if(positionCurve)
            {
                return GetAnimationValue(positionCurveX, positionCurveY, positionCurveZ, time, 0.0f);
            }
            else
            {
                return Vector3.zero;
            }
        }

        /// <summary>
        /// Values are in turns; the child multiplies them by 360, so 0.25 becomes 90 degrees.
        /// </summary>
        public Vector3 GetRotation(float time)
        {
            if(rotateCurve)
            {
                return GetAnimationValue(rotateCurveX, rotateCurveY, rotateCurveZ, time, 0.0f);
            }
            else
            {
                return Vector3.zero;
            }
        }

        public Vector3 GetScale(float time)
        {
            if(scaleCurve == ScaleMode.XYZ)
            {
                return GetAnimationValue(scaleCurveX, scaleCurveY, scaleCurveZ, time, 1.0f);
            }
            else if(scaleCurve == ScaleMode.All)
            {
                return GetAnimationValue(scaleCurveAll, scaleCurveAll, scaleCurveAll, time, 1.0f);
            }

            return Vector3.one;
        }

        /// <summary>
        /// Writes gradient colours into mat, and mirrors them into property when given, for each
        /// colour whose property exists and whose gradient flag is set. Support flags come from the
        /// source shared material, so mat is assumed to use the same shader.
        /// </summary>
        public void ApplyColor(Material mat, EffectMaterialProperty property, float time)
        {
            if(colorSupport == null) return;

            time = GetAnimationTime(time);

            if(colorSupport[0])
            {
                if(color1GradientFlag)
                {
                    Color color = color1Gradient.Evaluate(time);
                    mat.SetColor(ShaderPropertyID.Get(ShaderPropertyID.ID._Color), color);
                    if(property != null)
                    {
                        property._Color = color;
                    }
                }
            }

            if(colorSupport[1])
            {
                if(color2GradientFlag)
                {
                    Color color = color2Gradient.Evaluate(time);
                    mat.SetColor(ShaderPropertyID.Get(ShaderPropertyID.ID._Color2nd), color);
                    if(property != null)
                    {
                        property._Color2nd = color;
                    }
                }
            }
        }

        /// <summary>
        /// Offset curves default to 0 and scale curves to 1 when a curve is null.
        /// </summary>
        public void ApplyUvControl(Material mat, float time)
        {
            if(colorSupport == null) return;

            if(uvOffsetSupport && uvOffsetFlag)
            {
                Vector2 offset = GetAnimationValue(uvOffsetCurveU, uvOffsetCurveV, time, 0.0f);
                mat.SetFloat(ShaderPropertyID.Get(ShaderPropertyID.ID._UVScrollOffsetU), offset.x);
                mat.SetFloat(ShaderPropertyID.Get(ShaderPropertyID.ID._UVScrollOffsetV), offset.y);
            }

            if(uvScaleSupport && uvScaleFlag)
            {
                Vector2 scale = GetAnimationValue(uvScaleCurveU, uvScaleCurveV, time, 1.0f);
                mat.SetFloat(ShaderPropertyID.Get(ShaderPropertyID.ID._UVScaleU), scale.x);
                mat.SetFloat(ShaderPropertyID.Get(ShaderPropertyID.ID._UVScaleV), scale.y);
            }
        }

        public void IncEmitCount()
        {
            emitCount++;
        }

        public void DecEmitCount()
        {
            emitCount--;
        }

        /// <summary>
        /// Stays true while emission is running or any spawned copy is still alive.
        /// </summary>
        public bool IsPlaying()
        {
            if(emitAllTimer < emitTime)
            {
                return true;
            }

            if(emitCount > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Restarts the emission window, and the next Update bursts at once because emitTimer is
        /// zero; existing children keep running.
        /// </summary>
        public void Replay()
        {
            emitAllTimer = 0.0f;
            emitTimer = 0.0f;
        }

        /// <summary>
        /// Ends emission and destroys the child objects found by GetComponentsInChildren.
        /// Destruction is deferred to the end of the frame, and each child's OnDestroy lowers
        /// emitCount.
        /// </summary>
        public void Stop()
        {
            emitAllTimer = emitTime;
            EffectModelControlSub[] subs = gameObject.GetComponentsInChildren<EffectModelControlSub>();
            for (int i= 0; i < subs.Length; ++i)
            {
                Destroy(subs[i].gameObject);
            }
        }
    }
}
