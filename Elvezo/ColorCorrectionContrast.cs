/*
 * Scales RGB about mid-gray 0.5 by translating to the origin, scaling, and translating back.
 */
using UnityEngine;

namespace Elvezo
{
	// 色補正(コントラスト)
	public class ColorCorrectionContrast : ColorCorrectionBaseFloat
	{
		private static Matrix4x4 tmpMatrix0;
		private static Matrix4x4 tmpMatrix1;

		public ColorCorrectionContrast()
		{
			UpdateMatrix();
		}
		public ColorCorrectionContrast(float param)
		{
			this.value = param;
			UpdateMatrix();
		}

		private static bool initFlag = false;
		protected override void UpdateMatrix()
		{
			// Both translation matrices are static and built once, on the first update of any
			// instance.
			if(!initFlag)
			{
				tmpMatrix0 = Matrix4x4.identity;
				tmpMatrix0.SetColumn(3, new Vector4(0.5f, 0.5f, 0.5f, 1.0f));

				tmpMatrix1 = Matrix4x4.identity;
				tmpMatrix1.SetColumn(3, new Vector4(-0.5f, -0.5f, -0.5f, 1.0f));

				initFlag = true;
			}

			// With value 127.5 at rate 1, the scale is 1/(1−0.5) = 2, which doubles each channel's
			// distance from 0.5; negative values give a scale below 1.
			float value = 1.0f / (1.0f - this.value * this.rate / 255.0f);
			Matrix4x4 tmpMatrix2 = Matrix4x4.identity;
			tmpMatrix2[0, 0] = value;
			tmpMatrix2[1, 1] = value;
			tmpMatrix2[2, 2] = value;

			this.colorMatrix = tmpMatrix0 * tmpMatrix2 * tmpMatrix1;
		}
	}
}
