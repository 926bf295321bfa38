using System.Collections.Generic;
using UnityEngine;

namespace Elvezo
{
	/// <summary>
	/// キャラクターの描画設定(アルファ、状態異常色、表情、描画レイヤー)を配下のRendererへ反映する。
	/// Renderers under an EffectUnit (breath and other attached effects) are left to the effect.
	/// </summary>
	public class CharacterRenderer : BaseMonoBehaviour
	{
		#region constant field

		/// <summary>
		/// The draw layers have the names of the physics layers they put the renderers on.
		/// </summary>
		public enum Layer
		{
			Player,
			NPC,
			Enemy,
		}

		private const string FACIAL_INDEX_PROPERTY = "_FacialIndex";

		#endregion

		#region property

		/// <summary>
		/// 不透明度。The alpha of each material's _Color.
		/// </summary>
		public float Alpha
		{
			get { return this.alpha; }
			set
			{
				this.alpha = value;
				this.ApplyAlpha();
			}
		}

		/// <summary>
		/// 状態異常色(_AnimationColor)。Color.clear means no status color.
		/// </summary>
		public Color StatusColor
		{
			get { return this.statusColor; }
			set
			{
				this.statusColor = value;
				this.ApplyStatusColor();
			}
		}

		/// <summary>
		/// 表情(まばたき)アニメーションの番号。Set on the materials whose shader has the Facial
		/// function.
		/// </summary>
		public int AnimationDataFacialIndex
		{
			get { return this.facialIndex; }
			set
			{
				this.facialIndex = value;
				this.ApplyFacialIndex();
			}
		}

		public Layer DrawLayer
		{
			get { return this.drawLayer; }
			set
			{
				this.drawLayer = value;
				this.isDrawLayerSet = true;
				this.ApplyDrawLayer();
			}
		}

		#endregion

		#region field

		private float alpha = 1.0f;
		private Color statusColor = Color.clear;
		private int facialIndex = 0;
		private Layer drawLayer = Layer.Player;
		private bool isDrawLayerSet = false;

		private List<Renderer> renderers = new List<Renderer>();
		private List<Material> materials = new List<Material>();
		private bool isDirtyRendererList = true;

		#endregion

		#region method

		/// <summary>
		/// 配下のRendererを集め直し、現在の設定をすべて反映する。
		/// </summary>
		public void Initialize()
		{
			this.isDirtyRendererList = true;
			this.ApplyAll();
		}

		/// <summary>
		/// Renderers were added or removed (a weapon, for example); they are gathered again and
		/// given the current settings.
		/// </summary>
		public void SetDirtyRendererList()
		{
			this.Initialize();
		}

		private void UpdateRendererList()
		{
			if( !this.isDirtyRendererList ){ return; }
			this.isDirtyRendererList = false;

			this.renderers.Clear();
			this.materials.Clear();
			Renderer[] list = this.GetComponentsInChildren<Renderer>( true );
			for( int i = 0; i < list.Length; i++ )
			{
				if( list[i].GetComponentInParent<EffectUnit>() != null ){ continue; }
				this.renderers.Add( list[i] );
				this.materials.AddRange( list[i].materials );
			}

			// Renderers found for the first time get the current settings too.
			if( this.isDrawLayerSet ){ this.ApplyDrawLayerToList(); }
		}

		private void ApplyAll()
		{
			this.ApplyAlpha();
			this.ApplyStatusColor();
			this.ApplyFacialIndex();
		}

		private void ApplyAlpha()
		{
			this.UpdateRendererList();
			int colorId = ShaderPropertyID.Get( ShaderPropertyID.ID._Color );
			for( int i = 0; i < this.materials.Count; i++ )
			{
				Material material = this.materials[i];
				if( material == null || !material.HasProperty( colorId ) ){ continue; }
				Color color = material.GetColor( colorId );
				color.a = this.alpha;
				material.SetColor( colorId, color );
			}
		}

		private void ApplyStatusColor()
		{
			this.UpdateRendererList();
			int colorId = ShaderPropertyID.Get( ShaderPropertyID.ID._AnimationColor );
			for( int i = 0; i < this.materials.Count; i++ )
			{
				Material material = this.materials[i];
				if( material == null || !material.HasProperty( colorId ) ){ continue; }
				material.SetColor( colorId, this.statusColor );
			}
		}

		private void ApplyFacialIndex()
		{
			this.UpdateRendererList();
			for( int i = 0; i < this.materials.Count; i++ )
			{
				Material material = this.materials[i];
				if( material == null || !ShaderDefine.IsEnabled( material, ShaderDefine.Category.Character, (ulong)ShaderDefine.Character.Facial ) ){ continue; }
				material.SetFloat( FACIAL_INDEX_PROPERTY, this.facialIndex );
			}
		}

		private void ApplyDrawLayer()
		{
			this.UpdateRendererList();
			this.ApplyDrawLayerToList();
		}

		private void ApplyDrawLayerToList()
		{
			int layer = LayerMask.NameToLayer( this.drawLayer.ToString() );
			for( int i = 0; i < this.renderers.Count; i++ )
			{
				if( this.renderers[i] != null ){ this.renderers[i].gameObject.layer = layer; }
			}
		}

		#endregion
	}
}
