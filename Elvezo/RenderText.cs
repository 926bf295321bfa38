/*
 * Extends UI Text with a drop shadow drawn from duplicated vertices and with effects driven by the
 * material. UiRenderText copies its rendering material once any extra effect is active, pushes the
 * animation colour from a sibling UiRenderAnimationData into that copy each frame, and marks
 * vertices dirty when shadow or blur settings change. When the mesh is rebuilt, UiRenderUtil sets
 * the shadow shader keyword on the copy. When a visible offset shadow is set, it also doubles the
 * vertex stream so a shifted, recoloured copy lies beneath the original glyphs.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

namespace Elvezo {
//---------------------------------------------------------------------------------------------------
/**
 *	@brief	テキストコンポーネントを拡張した描画クラス
 */
public class UiRenderText : Text
{
	/// <summary>
	/// Set once the material has been copied, after which no further copy is made.
	/// </summary>
	private bool materialDuplicated = false;
	/// <summary>
	/// Last keyword state applied; -1 matches neither 0 nor 1, so the first UpdateMaterialKeyword
	/// call always writes the keyword.
	/// </summary>
	private int materialKeywordBlur = -1;
	private int materialKeywordShadow = -1;
	private float shadowOffsetXPrev = 0.0f;
	private float shadowOffsetYPrev = 0.0f;
	private Color shadowColorPrev;
	private float blurSizePrev = 0.0f;
	private UiRenderAnimationData animationData = null;

	public float shadowOffsetX = 0.0f;
	public float shadowOffsetY = 0.0f;
	public Color shadowColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);
	[Range(0f, 1f)]
	public float blurSize = 0.0f;

	/// <summary>
	/// True for a visible shadow with a nonzero offset, a nonzero blur, or an animation colour
	/// other than white; only then is a material copy made.
	/// </summary>
	private bool IsEnabledExFunction()
	{
		// 影
		if (shadowColor.a > 0.0f) {
			if (shadowOffsetX != 0.0f || shadowOffsetY != 0.0f) {
				return true;
			}
		}

		// 拡散
		if (blurSize != 0.0f) {
			return true;
		}

		// アニメーション
		if (animationData != null) {
			if (animationData.color.r != 1.0f || animationData.color.g != 1.0f || animationData.color.b != 1.0f || animationData.color.a != 1.0f) {
				return true;
			}
		}

		return false;
	}

	private void CreateMaterial()
	{
		if (materialDuplicated) {
			return;
		}

		if (!IsEnabledExFunction()) {
			return;
		}

		// マテリアル複製
		Material mat = new Material(materialForRendering);
		if (mat != null) {
			material = mat;
			materialDuplicated = true;
		}
	}

	/// <summary>
	/// Compares each setting with the value stored last time and stores the new one, so a change is
	/// reported once. The animation colour is not tracked here.
	/// </summary>
	private bool CheckDirty()
	{
		bool flag = false;
		if (shadowOffsetXPrev != shadowOffsetX) {
			shadowOffsetXPrev = shadowOffsetX;
			flag = true;
		}
		if (shadowOffsetYPrev != shadowOffsetY) {
			shadowOffsetYPrev = shadowOffsetY;
			flag = true;
		}
		if (shadowColorPrev != shadowColor) {
			shadowColorPrev = shadowColor;
			flag = true;
		}
		if (blurSizePrev != blurSize) {
			blurSizePrev = blurSize;
			flag = true;
		}
		return flag;
	}

	override protected void Awake()
	{
		base.Awake();

		animationData = GetComponent<UiRenderAnimationData>();

		// マテリアルを複製できるならしておく
		CreateMaterial();
	}

	void Start()
	{
		base.Start();

		// マテリアルを複製できるならしておく
		CreateMaterial();

		// Stores the starting values so the first Update does not see a change.
		CheckDirty();

		SetVerticesDirty();
	}

	void Update()
	{
		// マテリアルを複製できるならしておく
		CreateMaterial();

		if (materialDuplicated) {
			if (animationData != null) {
				// Runs only with the copied material; without the copy the animation colour is not
				// pushed.
				material.SetColor(ShaderPropertyID.Get(ShaderPropertyID.ID._AnimationColor), animationData.color);
			}
		}

		if (CheckDirty()) {
			SetVerticesDirty();
		}
	}

	protected override void OnPopulateMesh(VertexHelper vh)
	{
		base.OnPopulateMesh(vh);

		if (materialDuplicated) {
			UiRenderUtil.UpdateMaterialKeyword(material, ref materialKeywordBlur, ref materialKeywordShadow, true, shadowOffsetX, shadowOffsetY, shadowColor, blurSize);
		}

		// Only a shadow causes the vertex rewrite; blur alone does not.
		if (UiRenderUtil.IsNeedFillVBO(true, shadowOffsetX, shadowOffsetY, shadowColor, blurSize)) {
			// GetUIVertexStream gives a flat triangle list with three vertices per triangle, so
			// the list is written back with AddUIVertexTriangleStream.
			List<UIVertex> vbo = new List<UIVertex>();
			vh.GetUIVertexStream(vbo);
			UiRenderUtil.FillVBO(vbo, true, shadowOffsetX, shadowOffsetY, shadowColor, blurSize);
			vh.Clear();
			vh.AddUIVertexTriangleStream(vbo);
		}
	}
}

//---------------------------------------------------------------------------------------------------
public class UiRenderUtil
{
	public static void UpdateMaterialKeyword(Material material, ref int materialBlur, ref int materialShadow, bool font, float shadowOffsetX, float shadowOffsetY, Color shadowColor, float blurSize)
	{
		// シャドウ
		{
			// 1 enables ENABLE_UI_SHADOW and 0 disables it. When font is true the flag stays 0, so
			// text always disables it; for other callers it is 1 only with a visible, offset
			// shadow that is not black.
			int flag = 0;
			if (shadowColor.a > 0.0f) {
				if (shadowOffsetX != 0.0f || shadowOffsetY != 0.0f) {
					bool font_flag = false;
					if (font) {
						font_flag = false;
					} else {
						if (shadowColor.r <= 0.0f && shadowColor.g <= 0.0f && shadowColor.b <= 0.0f) {
							font_flag = false;
						} else {
							font_flag = true;
						}
					}
					if (!font) {
						if (font_flag) {
							flag = 1;
						} else {
							flag = 0;
						}
					}
				}
			}
			// The keyword is written only when the state differs from the last one applied, which
			// is tracked through the ref.
			if (materialShadow != flag) {
				switch (flag) {
				case 0:
					material.DisableKeyword("ENABLE_UI_SHADOW");
					break;
				case 1:
					material.EnableKeyword("ENABLE_UI_SHADOW");
					break;
				}
				materialShadow = flag;
			}
		}
	}

	public static bool IsNeedFillVBO(bool font, float shadowOffsetX, float shadowOffsetY, Color shadowColor, float blurSize)
	{
		// Shadow
		if (shadowColor.a > 0.0f) {
			if (shadowOffsetX != 0.0f || shadowOffsetY != 0.0f) {
				return true;
			}
		}
		return false;
	}

	public static void FillVBO(List<UIVertex> vbo, bool font, float shadowOffsetX, float shadowOffsetY, Color shadowColor, float blurSize)
	{
		int offset0 = 0;
		int vboCount = vbo.Count;
		int offset1 = 0;
		int add_num = 0;

		// Shadow
		if (shadowColor.a > 0.0f) {
			if (shadowOffsetX != 0.0f || shadowOffsetY != 0.0f) {
				// Appends a copy of every vertex: a stream of 6 becomes 12, and indices 6 to 11
				// are the untouched copy drawn last, on top.
				for (int i = 0; i < vboCount; i++) {
					vbo.Add(vbo[offset0 + i]);
				}

				offset0 = vboCount;
				add_num = vboCount;

				bool font_flag = false;
				if (font) {
					font_flag = false;
				} else {
					if (shadowColor.r <= 0.0f && shadowColor.g <= 0.0f && shadowColor.b <= 0.0f) {
						font_flag = false;
					} else {
						font_flag = true;
					}
				}

				// Y is negated, so a shadowOffsetY of 2 moves the shadow 2 units down.
				Vector3 pos = new Vector3(shadowOffsetX, -shadowOffsetY, -1.0f);

				// The front half, starting at offset1 0, becomes the shadow: it is shifted and
				// recoloured.
				for (int i = 0; i < add_num; i++) {
					UIVertex v = vbo[offset1 + i];
					v.position += pos;
					v.color = shadowColor;
					vbo[offset1 + i] = v;
				}

				// With font_flag set, uv1.x is 1 on shadow vertices and 0 on original ones; font
				// true never sets it.
				if (font_flag) {
					for (int i = 0; i < add_num; i++) {
						UIVertex v = vbo[offset1 + i];
						v.uv1 = new Vector2(1.0f, v.uv1.y);
						vbo[offset1 + i] = v;
					}

					for (int i = 0; i < vboCount; i++) {
						UIVertex v = vbo[offset0 + i];
						v.uv1 = new Vector2(0.0f, v.uv1.y);
						vbo[offset0 + i] = v;
					}
				}
			}
		}
	}
}

};	// namespace Elvezo
