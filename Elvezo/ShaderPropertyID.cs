/*
 * Maps each ID member to a Unity shader property ID, using the member's own name as the property
 * name. The enum names must therefore match the shader properties exactly. The table is built on
 * the first Get call and cached in a static array indexed by the member's integer value.
 */
using UnityEngine;

namespace Elvezo
{
	public class ShaderPropertyID
	{
		/// <summary>
		/// プロパティID
		/// </summary>
		public enum ID
		{
			_MainTex,
			_Color,
			_Color2nd,
			_DepthBias,
			_EffectUnitAlpha,
			_ProbesColor,
			_RefractIntensity,
			_RefractFadePow,
			_RefractLength,
			_ErosionValue,
			_UVDistortionRGB,
			_UVDistortionR,
			_UVDistortionG,
			_UVDistortionB,
			_UVScrollOffsetU,
			_UVScrollOffsetV,
			_UVScaleU,
			_UVScaleV,
			_gReflectionMaskMatrix,
			_gReflectionDepthWrite,
			_gReflectionStencilRef,
			_gReflectionStencilReadMask,
			_gReflectionStencilWriteMask,
			_gReflectionStencilComp,
			_gReflectionStencilPass,
			_gReflectionStencilFail,
			_gReflectionStencilZFail,
			_AnimationColor,
		}
		private static int[] propertyID = null;							//プロパティIDのリスト
		private static void CreatePropertyID()
		{
			if( propertyID == null )
			{
				propertyID = new int[System.Enum.GetNames( typeof( ID ) ).Length];
				if( propertyID != null )
				{
					for( int i = 0; i < System.Enum.GetNames( typeof( ID ) ).Length; i++ )
					{
						// GetName returns the member whose value is i, which relies on the members
						// keeping the default values counting up from 0.
						propertyID[i] = Shader.PropertyToID( System.Enum.GetName( typeof( ID ), i ) );
					}
				}
			}
		}
		public static int Get( ID id )
		{
			CreatePropertyID();
			// The array index is the enum value itself, so an explicit member value beyond the
			// count would fall outside the array.
			return propertyID[(int)id];
		}
	}
}
