/*
 * Adds one float parameter to the base correction and rebuilds the matrix only when that value
 * changes.
 */
using UnityEngine;

namespace Elvezo
{
	// 色補正(float)ベースクラス
	public class ColorCorrectionBaseFloat : ColorCorrectionBase
	{
		protected float value;	// 指定値

		// 指定値
		public float Value
		{
			set
			{
				if(this.value != value)
				{
					this.value = value;
					UpdateMatrix();
				}
			}
			get{ return this.value; }
		}
	}
}
