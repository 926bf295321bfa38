/*
 * Drives up to two colour properties of this object's material from gradients over time. Awake
 * takes the renderer's material and removes the component when there is no renderer or material,
 * or when the material has neither colour property. On each Update, every channel that has its
 * flag set and its property present advances its time by the scaled frame delta and wraps it by
 * that channel's mode. The time is then turned into a 0..1 gradient position, and the colour is
 * written to the material and to each EffectMaterialProperty on the same object.
 */
using UnityEngine;

namespace Elvezo {
//---------------------------------------------------------------------------------------------------
/** マテリアルカラーアニメーション
 */
public class MaterialColorAnimation : PauseMonoBehaviour {
	public float				animationTime0 = 1.0f;
	public float				animationTime1 = 1.0f;
	private Material			material;
	private bool				enableColor0;
	private bool				enableColor1;

	private float				time0 = 0.0f;
	public bool					flag0 = false;
	public WrapMode				wrapMode0 = WrapMode.Loop;
	public Gradient				gradient0;

	private float				time1 = 0.0f;
	public bool					flag1 = false;
	public WrapMode				wrapMode1 = WrapMode.Loop;
	public Gradient				gradient1;

	/// <summary>
	/// A separate enum from UnityEngine.WrapMode; the wrapMode fields in this class use this one.
	/// </summary>
	public enum WrapMode {
		Clamp,
		Loop,
		PingPong,
	};

	/** 初期化
	 */
	override protected void Awake()
	{
		base.Awake();

		// マテリアル特定
		Renderer rend = GetComponent<Renderer>();
		if (rend != null) {
			// Renderer.material gives this renderer its own material instance, so the colour
			// changes do not reach other renderers that share the original.
			material = rend.material;
		}

		if (rend == null || material == null) {
			Destroy(this);
			return;
		}

		if (material.HasProperty(ShaderPropertyID.Get(ShaderPropertyID.ID._Color))) {
			enableColor0 = true;
		} else {
			enableColor0 = false;
		}
		if (material.HasProperty(ShaderPropertyID.Get(ShaderPropertyID.ID._Color2nd))) {
			enableColor1 = true;
		} else {
			enableColor1 = false;
		}

		if (!enableColor0 && !enableColor1) {
			Destroy(this);
			return;
		}
	}

	/** 更新
	 */
	void Update()
	{
		// Scaled by the inherited TimeRate. A negative result runs the animation backward, and the
		// Loop and PingPong branches fold that back into range.
		float deltaTime = Time.deltaTime * TimeRate;

		if (flag0 && enableColor0) {
			switch (wrapMode0) {
			case WrapMode.Clamp:
				time0 = Mathf.Clamp(time0 + deltaTime, 0.0f, animationTime0);
				break;
			case WrapMode.Loop:
				// C# % keeps the sign of the dividend, so a negative remainder is shifted up: with
				// length 1, time 0.2 and delta -0.5, the result is -0.3 and then 0.7.
				time0 = (time0 + deltaTime) % animationTime0;
				if (time0 < 0.0f) {
					time0 = animationTime0 + time0;
				}
				break;
			case WrapMode.PingPong:
				// PingPong runs the time over twice the length: with length 1, time 1.9 and delta
				// 0.3, the result is 0.2.
				time0 = (time0 + deltaTime) % (animationTime0 * 2.0f);
				if (time0 < 0.0f) {
					time0 = 2.0f*animationTime0 + time0;
				}
				break;
			}
			float time = time0 / animationTime0;
			// Past the midpoint the position runs back: 1.4 becomes 0.6.
			if (time > 1.0f) {
				time = 1.0f - (time - 1.0f);
			}

			Color color = gradient0.Evaluate(time);
			material.SetColor(ShaderPropertyID.Get(ShaderPropertyID.ID._Color), color);

			// EffectMaterialProperty
			EffectMaterialProperty[] effect_mat_prop_list = GetComponents<EffectMaterialProperty>();
			if (effect_mat_prop_list != null) {
				for (int i = 0; i < effect_mat_prop_list.Length; i++) {
					effect_mat_prop_list[i]._Color = color;
				}
			}
		}

		// The second channel repeats the same steps with its own time, mode, gradient and
		// property.
		if (flag1 && enableColor1) {
			switch (wrapMode1) {
			case WrapMode.Clamp:
				time1 = Mathf.Clamp(time1 + deltaTime, 0.0f, animationTime1);
				break;
			case WrapMode.Loop:
				time1 = (time1 + deltaTime) % animationTime1;
				if (time1 < 0.0f) {
					time1 = animationTime1 + time1;
				}
				break;
			case WrapMode.PingPong:
				time1 = (time1 + deltaTime) % (animationTime1 * 2.0f);
				if (time1 < 0.0f) {
					time1 = 2.0f*animationTime1 + time1;
				}
				break;
			}
			float time = time1 / animationTime1;
			if (time > 1.0f) {
				time = 1.0f - (time - 1.0f);
			}

			Color color = gradient1.Evaluate(time);
			material.SetColor(ShaderPropertyID.Get(ShaderPropertyID.ID._Color2nd), color);

			// EffectMaterialProperty
			EffectMaterialProperty[] effect_mat_prop_list = GetComponents<EffectMaterialProperty>();
			if (effect_mat_prop_list != null) {
				for (int i = 0; i < effect_mat_prop_list.Length; i++) {
					effect_mat_prop_list[i]._Color2nd = color;
				}
			}
		}
	}
};

};	// namespace Elvezo
