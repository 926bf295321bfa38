/*
 * Shifts brightness in YUV space: the RGB color converts to YUV, Y gains value×rate/255 through
 * the translation column, and the result converts back to RGB.
 */
using UnityEngine;

namespace Elvezo
{
	// 色補正(明度)
	public class ColorCorrectionBrightness : ColorCorrectionBaseFloat
	{
		public ColorCorrectionBrightness()
		{
			UpdateMatrix();
		}
		public ColorCorrectionBrightness(float param)
		{
			this.value = param;
			UpdateMatrix();
		}
		
		protected override void UpdateMatrix()
		{
			this.colorMatrix = Matrix4x4.identity;
			this.colorMatrix.SetColumn(3, new Vector4(this.value * this.rate / 255.0f, 0.0f, 0.0f, 1.0f));
			// The rightmost matrix applies first, so RGB→YUV runs before the offset.
			this.colorMatrix = MatrixYUV2RGB * this.colorMatrix * MatrixRGB2YUV;
		}
	}
}
