/*
 * A UI Image that adds shadow, blur and an animation colour through its mesh and material. Once
 * any of these is in use, CreateMaterial copies the rendering material into a private instance;
 * materialDuplicated keeps this a one-time step. Update pushes the animation colour into that
 * copy. When CheckDirty sees a shadow or blur setting change, Update requests a new mesh.
 * OnPopulateMesh then updates shader keywords and lets UiRenderUtil expand the vertices.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Elvezo
{
	/// <summary>
	/// UIに描画するイメージ
	/// </summary>
	public class UiRenderImage : UnityEngine.UI.Image
	{
		int materialKeywordBlur = -1;
		int materialKeywordShadow = -1;

		private bool materialDuplicated = false;

		//影の座標
		public float shadowOffsetX;
		public float shadowOffsetY;
		//影の色
		public Color shadowColor = new Color(0, 0, 0, 0);
		//ぼかし度
		[Range(0f, 1f)]
		public float blurSize;

		// 変更されたかどうかの判断用の値
		private float shadowOffsetXPrev;
		private float shadowOffsetYPrev;
		private Color shadowColorPrev;
		private float blurSizePrev;
	
		private UiRenderAnimationData animationData = null;

		//シェーダー拡張機能を使っているかどうか
		bool IsEnabledExFunction()
		{
			// A shadow counts only with visible alpha and a nonzero offset. Blur counts when
			// nonzero, and the animation colour counts when any channel differs from 1.
			if( shadowColor.a > 0f )
			{
				if( shadowOffsetX != 0f || shadowOffsetY != 0f )
				{
					return true;
				}
			}
			if( blurSize != 0f )
			{
				return true;
			}
			if( animationData != null )
			{
				if( animationData.color.r != 1f || animationData.color.g != 1f || animationData.color.b != 1f || animationData.color.a != 1f )
				{
					return true;
				}
			}
			return false;
		}

		//マテリアル作る
		void CreateMaterial()
		{
			if( materialDuplicated == true )
				return;

			// Without an extended feature the shared material stays in use. Once copied, later
			// calls return at once, even if the features are turned off.
			if( IsEnabledExFunction() == false )
				return;
			
			Material material = new Material( materialForRendering );
			if( material != null )
			{
				this.material = material;
				materialDuplicated = true;
			}
		}

		// 変更されたかどうかチェック
		private bool CheckDirty()
		{
			// Compares each setting with its last value and stores the new one, so each change is
			// reported once. The animation colour is not tracked here, because Update sets it on
			// the material directly.
			bool is_dirty = false;

			if (this.shadowOffsetXPrev != this.shadowOffsetX)
			{
				this.shadowOffsetXPrev = this.shadowOffsetX;
				is_dirty = true;
			}
			if (this.shadowOffsetYPrev != this.shadowOffsetY)
			{
				this.shadowOffsetYPrev = this.shadowOffsetY;
				is_dirty = true;
			}
			if (this.shadowColorPrev != this.shadowColor)
			{
				this.shadowColorPrev = this.shadowColor;
				is_dirty = true;
			}
			if (this.blurSizePrev != this.blurSize)
			{
				this.blurSizePrev = this.blurSize;
				is_dirty = true;
			}
			return is_dirty;
		}
		
		// オブジェクト生成時に呼ばれる
		protected override void Awake()
		{
			base.Awake();

			// アニメーションデータを探す
			animationData = GetComponent<UiRenderAnimationData>();
			
			// マテリアル複製
			CreateMaterial();
		}

		// オブジェクトが初めて有効になったフレームの更新前に呼ばれる
		protected override void Start()
		{
			// CheckDirty here only records the starting values, since the mesh is rebuilt
			// regardless.
			base.Start();

			// マテリアル複製
			CreateMaterial();

			// 変更チェック
			CheckDirty();

			// メッシュをUpdateすることを予約
			SetVerticesDirty();
		}

		// 毎フレーム呼ばれる
		void Update()
		{
			// マテリアル複製
			CreateMaterial();
			if(materialDuplicated && animationData != null)
			{
				material.SetColor( ShaderPropertyID.Get(ShaderPropertyID.ID._AnimationColor), animationData.color );
			}
			// 変更されていたらメッシュの更新を予約
			if (CheckDirty())
			{
				SetVerticesDirty();
			}
		}

		// メッシュを更新
		protected override void OnPopulateMesh(UnityEngine.UI.VertexHelper vh)
		{
			base.OnPopulateMesh(vh);

			// 影と影描画
			if(materialDuplicated)
			{
				// マテリアルキーワード変更
				UiRenderUtil.UpdateMaterialKeyword( material, ref materialKeywordBlur, ref materialKeywordShadow, false, shadowOffsetX, shadowOffsetY, shadowColor, blurSize );
			}
			// Vertices are replaced only when UiRenderUtil says the settings need extra geometry;
			// the stream is read, changed and written back as triangles.
			if(UiRenderUtil.IsNeedFillVBO( false, shadowOffsetX, shadowOffsetY, shadowColor, blurSize ))
			{
				// 座標情報追加
				List<UIVertex> vertexs = new List<UIVertex>();
				vh.GetUIVertexStream( vertexs );
				UiRenderUtil.FillVBO( vertexs, false, shadowOffsetX, shadowOffsetY, shadowColor, blurSize );

				vh.Clear();
				vh.AddUIVertexTriangleStream( vertexs );
			}
		}
	}
}
