/*
 * Holds a 4x4 color matrix and an apply rate that subclasses rebuild in UpdateMatrix. It also
 * provides RGB↔YUV conversion matrices, which are built on first use and shared by every
 * correction.
 */
using UnityEngine;

namespace Elvezo
{
	// 色補正ベースクラス
	public class ColorCorrectionBase
	{
		protected Matrix4x4 colorMatrix = Matrix4x4.identity;	// フィルタ
		protected float rate = 1.0f;	// 適用率(0.0～1.0)

		private static Matrix4x4 matrixRGB2YUV = Matrix4x4.identity;	// 色空間変換用(RGB⇔YUV)
		private static Matrix4x4 matrixYUV2RGB = Matrix4x4.identity;	// 色空間変換用(RGB⇔YUV)

		// 色空間変換用
		// RGB⇒YUV
		protected static Matrix4x4 MatrixRGB2YUV
		{
			get
			{
				// An identity matrix has zero at [0,2], while the finished table holds a positive
				// value there, so the rows are filled only on first use.
				if(matrixRGB2YUV[0, 2] <= 0.0f)
				{
					matrixRGB2YUV = Matrix4x4.identity;
					matrixRGB2YUV.SetRow(0, new Vector4( 0.299f,  0.587f,  0.114f, 0.0f));
					matrixRGB2YUV.SetRow(1, new Vector4(-0.169f, -0.331f,  0.500f, 0.0f));
					matrixRGB2YUV.SetRow(2, new Vector4( 0.500f, -0.419f, -0.081f, 0.0f));
				}
				return matrixRGB2YUV;
			}
		}

		// YUV⇒RGB
		protected static Matrix4x4 MatrixYUV2RGB
		{
			get
			{
				// Same lazy build as MatrixRGB2YUV; the finished table holds 1.402 at [0,2].
				if(matrixYUV2RGB[0, 2] <= 0.0f)
				{
					matrixYUV2RGB = Matrix4x4.identity;
					matrixYUV2RGB.SetRow(0, new Vector4(1.0f,  0.000f,  1.402f, 0.0f));
					matrixYUV2RGB.SetRow(1, new Vector4(1.0f, -0.344f, -0.714f, 0.0f));
					matrixYUV2RGB.SetRow(2, new Vector4(1.0f,  1.772f,  0.000f, 0.0f));
				}
				return matrixYUV2RGB;
			}
		}

		// フィルタ取得
		public Matrix4x4 ColorMatrix
		{
			get{ return this.colorMatrix; }
		}

		// 適用率(0.0～1.0)
		public float Rate
		{
			set
			{
				// The matrix is rebuilt only on an actual change; the setter does not clamp to
				// 0–1, so any float is used as given.
				if(this.rate != value)
				{
					this.rate = value;
					UpdateMatrix();
				}
			}
			get{ return this.rate; }
		}

		// フィルタ更新
		protected virtual void UpdateMatrix()
		{
			// Do nothing.
		}
	}
}
