/*
 * Desaturates by pulling each RGB channel toward a weighted luminance, with value×rate as the
 * blend amount t.
 */
using UnityEngine;

namespace Elvezo
{
	// 色補正(モノクロ)
	public class ColorCorrectionMonochrome : ColorCorrectionBaseFloat
	{
		public ColorCorrectionMonochrome()
		{
			UpdateMatrix();
		}
		public ColorCorrectionMonochrome(float param)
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
			// Rows 0–2 become the luminance weights times t, and the diagonal gets 1−t added, so
			// each output channel is (1−t)·channel + t·luma. At t = 1 all three channels equal
			// 0.299R+0.587G+0.114B; at t = 0 the matrix is identity.
			Vector4 srcColor = tmpVector0 * this.value * this.rate;
			float invColor = 1.0f - this.value * this.rate;

			this.colorMatrix.SetRow(0, srcColor);
			this.colorMatrix.SetRow(1, srcColor);
			this.colorMatrix.SetRow(2, srcColor);
			// Row 3 is reset to (0,0,0,1), so the matrix carries no translation.
			this.colorMatrix.SetRow(3, tmpVector1);
			this.colorMatrix[0, 0] += invColor;
			this.colorMatrix[1, 1] += invColor;
			this.colorMatrix[2, 2] += invColor;
		}
	}
}
