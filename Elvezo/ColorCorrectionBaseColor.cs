/*
 * Adds a source color to the base correction and rebuilds the matrix whenever any of its four
 * components changes.
 */
using UnityEngine;

namespace Elvezo
{
	// 色補正(Color)ベースクラス
	public class ColorCorrectionBaseColor : ColorCorrectionBase
	{
		protected Color srcColor = Color.clear;	// 指定色

		// 指定色
		public Color SrcColor
		{
			set
			{
				if(this.srcColor.r != value.r
					|| this.srcColor.g != value.g
					|| this.srcColor.b != value.b
					|| this.srcColor.a != value.a)
				{
					this.srcColor = value;
					UpdateMatrix();
				}
			}
			get{ return this.srcColor; }
		}
	}
}
