/*
 * Builds a blend toward the source color: RGB is scaled by 1−alpha and color×alpha is added, where
 * alpha is color alpha times rate.
 */
using UnityEngine;

namespace Elvezo
{
	// 色補正(ブレンド)
	public class ColorCorrectionBlend : ColorCorrectionBaseColor
	{
		public ColorCorrectionBlend()
		{
			UpdateMatrix();
		}
		public ColorCorrectionBlend(Color color)
		{
			this.srcColor = color;
			UpdateMatrix();
		}
		
		protected override void UpdateMatrix()
		{
			float alpha = this.srcColor.a * this.rate;
			// With alpha 0.25, a red of 0.8 becomes 0.8×0.75 plus 0.25 times the source red.
			this.colorMatrix = Matrix4x4.Scale(new Vector3(1.0f - alpha, 1.0f - alpha, 1.0f - alpha));
			this.colorMatrix.SetColumn(3, new Vector4(this.srcColor.r * alpha, this.srcColor.g * alpha, this.srcColor.b * alpha, 1.0f));
		}
	}
}
