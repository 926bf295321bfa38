using UnityEngine;
using System.Collections.Generic;

namespace Elvezo
{
	/// <summary>
	/// エフェクト用のマテリアルに静的なメモリ割り当て用
	/// </summary>
	public class EffectMaterialProperty : MonoBehaviour {

		/// <summary>
		/// Ambient Color and Transperency
		/// </summary>
		public Color _Color = Color.white;

		/// <summary>
		/// Color2nd and Transperency
		/// </summary>
		public Color _Color2nd = Color.white;

		/// <summary>
		/// Color Animation Control For XYZW(RGBA) Channel
		/// </summary>
		public Texture2D _MainTex;

		/// <summary>
		/// UV Distortion Control Of Animated MainTexture_RGB
		/// </summary>
		public float _UVDistortionRGB = 0.1f;

		/// <summary>
		/// UV Distortion Control Of R Channel
		/// </summary>
		public float _UVDistortionR = 0.1f;

		/// <summary>
		/// UV Distortion Control Of G Channel
		/// </summary>
		public float _UVDistortionG = 0.08f;

		/// <summary>
		///  UV Distortion Control Of B Channel
		/// </summary>
		public float _UVDistortionB = 0.06f;

		/// <summary>
		/// Refract Intensity
		/// </summary>
		public float	_RefractIntensity = 0.05f;

		/// <summary>
		/// Refract Effect Intensity Fading Power
		/// </summary>
		public float	_RefractFadePow = 0.05f;

		/// <summary>
		/// Refract Length = (FrameBufferTextureY/DepthBufferTextureY) * Length 
		/// </summary>
		public	float	_RefractLength = 100.0f;

		/// <summary>
		/// for AlphaErosion
		/// </summary>
		public float	_ErosionValue;

		/// <summary>
		/// for AlphaDepth
		/// </summary>
		public float	_DepthBias;

	    /// <summary>
	    /// 毎フレーム処理するかどうか
	    /// </summary>
	    public bool updateAlways = false;

	    /// <summary>
		/// 処理対象の Renderer
		/// </summary>
		private Renderer renderer;

		/// <summary>
		/// 処理対象のRendererが持っているエフェクト用のマテリアル
		/// </summary>
		private List<Material> materials = new List<Material>();

		/// <summary>
		/// パラメータ値を適用
		/// </summary>
		private void UpdateParameter()
		{
			for( int i = 0; i < materials.Count; i++ )
			{
				materials[i].SetColor             ( ShaderPropertyID.Get( ShaderPropertyID.ID._Color       ), _Color       );
				materials[i].SetColor             ( ShaderPropertyID.Get( ShaderPropertyID.ID._Color2nd    ), _Color2nd    );
				// A null texture leaves the material's existing main texture as it is.
				if( _MainTex != null )
				materials[i].SetTexture           ( ShaderPropertyID.Get( ShaderPropertyID.ID._MainTex      ), _MainTex      );
				materials[i].SetFloat             ( ShaderPropertyID.Get( ShaderPropertyID.ID._UVDistortionRGB ), _UVDistortionRGB );
				materials[i].SetFloat             ( ShaderPropertyID.Get( ShaderPropertyID.ID._UVDistortionR ), _UVDistortionR  );
				materials[i].SetFloat             ( ShaderPropertyID.Get( ShaderPropertyID.ID._UVDistortionG ), _UVDistortionG  );
				materials[i].SetFloat             ( ShaderPropertyID.Get( ShaderPropertyID.ID._UVDistortionB ), _UVDistortionB  );
				materials[i].SetFloat             ( ShaderPropertyID.Get( ShaderPropertyID.ID._RefractIntensity ), _RefractIntensity );
				materials[i].SetFloat             ( ShaderPropertyID.Get( ShaderPropertyID.ID._RefractFadePow ), _RefractFadePow );
				materials[i].SetFloat             ( ShaderPropertyID.Get( ShaderPropertyID.ID._RefractLength ), _RefractLength );
				materials[i].SetFloat             ( ShaderPropertyID.Get( ShaderPropertyID.ID._ErosionValue ), _ErosionValue );
				materials[i].SetFloat             ( ShaderPropertyID.Get( ShaderPropertyID.ID._DepthBias   ), _DepthBias   );
			}
		}
		
		void Awake()
		{
			renderer = GetComponent<Renderer>();
			if( renderer == null )
			{
				Destroy( this );
				return;
			}

			materials.Clear();
			// Renderer.materials gives per-renderer instances, so edits here do not touch the
			// shared material assets.
			foreach( var i in renderer.materials )
			{
				// Only materials whose effect function includes this flag are kept; if none do,
				// the component removes itself.
				if( ShaderDefine.GetFunction( i, ShaderDefine.Category.Effect, 32768ul ) != 0 )
				{
					materials.Add( i );
				}
			}
			if( materials.Count <= 0 )
			{
				Destroy( this );
				return;
			}

			// Values are applied in Awake and again in Start, so changes made in between, such as
			// CopyFrom, also take effect.
			UpdateParameter();
		}
		
		void Start () {
			UpdateParameter();
		}
		
		void Update () {
		    // Without updateAlways, the component removes itself on its first Update, after
		    // applying in Awake and Start.
		    if( updateAlways )
	        {
	            UpdateParameter();
	        }
	        else
	        {
	            Destroy(this);
	            return;
	        }
	    }

		/// <summary>
		/// パラメータをコピー
		/// </summary>
		public void CopyFrom( EffectMaterialProperty src )
		{
			// パラメータ値
			updateAlways       = src.updateAlways;

			// updateAlways is copied first; if it is false, this component still removes itself on
			// its next Update.
			_Color             = src._Color;
			_Color2nd          = src._Color2nd;
			_MainTex           = src._MainTex;
			_UVDistortionRGB   = src._UVDistortionRGB;
			_UVDistortionR     = src._UVDistortionR;
			_UVDistortionG     = src._UVDistortionG;
			_UVDistortionB     = src._UVDistortionB;
			_RefractIntensity  = src._RefractIntensity;
			_RefractFadePow    = src._RefractFadePow;
			_RefractLength     = src._RefractLength;
			_ErosionValue      = src._ErosionValue;
			_DepthBias         = src._DepthBias;

			// 更新
			UpdateParameter();
		}
	}
}
