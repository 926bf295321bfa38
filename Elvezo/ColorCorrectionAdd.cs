/*
 * Builds an additive matrix: RGB passes through unchanged and gains the source color times its
 * alpha and the rate.
 */
using UnityEngine;

namespace Elvezo
{
	// 色セット(加算)
	public class ColorCorrectionAdd : ColorCorrectionBaseColor
	{
		public ColorCorrectionAdd()
		{
			UpdateMatrix();
		}
		public ColorCorrectionAdd(Color color)
		{
			this.srcColor = color;
			UpdateMatrix();
		}
		
		protected override void UpdateMatrix()
		{
			float alpha = this.srcColor.a * this.rate;
			this.colorMatrix = Matrix4x4.identity;
			this.colorMatrix.SetColumn(3, new Vector4(this.srcColor.r * alpha, this.srcColor.g * alpha, this.srcColor.b * alpha, 1.0f));
		}
	}
}
