/*
 * Works like the monochrome blend, but tints the luminance term per channel by 240, 200 and 145
 * out of 255 before mixing it in by value×rate.
 */
using UnityEngine;

namespace Elvezo
{
	// 色補正(セピア)
	public class ColorCorrectionSepia : ColorCorrectionBaseFloat
	{
		public ColorCorrectionSepia()
		{
			UpdateMatrix();
		}
		public ColorCorrectionSepia(float param)
		{
			this.value = param;
			UpdateMatrix();
		}

		// 色の変化率(R,G,Bの順)
		// 参考URL:http://www.gamedev.net/topic/233001-grayscale-shader/
		// 計算式:0.299f*R+0.587f*G+0.114f*B(三乗毎(γ補正対応))
		private static Vector4 tmpVector0 = new Vector4(0.299f, 0.587f, 0.114f, 0.0f);
		private static Vector4 tmpVector1 = new Vector4(0.0f, 0.0f, 0.0f, 1.0f);

		protected override void UpdateMatrix()
		{
			Vector4 srcColor = tmpVector0 * this.value * this.rate;
			float invColor = 1.0f - this.value * this.rate;

			// The weights sum to 1, so at t = 1 pure white maps to about (0.94, 0.78, 0.57); at t
			// = 0 the matrix is identity.
			this.colorMatrix.SetRow(0, srcColor * (240.0f / 255.0f));
			this.colorMatrix.SetRow(1, srcColor * (200.0f / 255.0f));
			this.colorMatrix.SetRow(2, srcColor * (145.0f / 255.0f));
			this.colorMatrix.SetRow(3, tmpVector1);
			this.colorMatrix[0, 0] += invColor;
			this.colorMatrix[1, 1] += invColor;
			this.colorMatrix[2, 2] += invColor;
		}
	}
}
