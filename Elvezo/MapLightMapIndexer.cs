/*
 * Stores lightmap settings and writes them onto the sibling Renderer. Once a Renderer is found it
 * removes itself; until then it retries in Awake, Start and every Update, in edit mode as well.
 * ReadLightMapData fills the stored fields from the Renderer, and CopyFrom takes them from another
 * indexer.
 */
using UnityEngine;

namespace Elvezo
{
	// ライトマッピング対象COMPONENT
	[ExecuteInEditMode]
	public class MapLightMapIndexer : MonoBehaviour
	{
		public bool vertexLightMap = false;						// 頂点ライトマッピング対応フラグ

		public int lightmapIndex = -1;							// ライトマップテクスチャインデックス
		public Vector4 lightmapScaleOffset = Vector4.zero;		// ライトマップUVオフセット

		public int realtimeLightmapIndex = -1;					// リアルタイムライトマップテクスチャインデックス
		public Vector4 realtimeLightmapScaleOffset = Vector4.zero;	// リアルタイムライトマップUVオフセット

		private bool WriteLightMapData()
		{
			Renderer r = GetComponent<Renderer>();
			if(r == null)
			{
				return false;
			}

			// In vertex mode the lightmap index becomes 0 with a zero scale/offset, and each
			// material that passes the ShaderDefine check gets the vertex-color keyword. Otherwise
			// the stored precomputed index and offset are applied.
			if (this.vertexLightMap)
			{
				// 頂点カラー利用設定
				r.lightmapIndex = 0;
				r.lightmapScaleOffset = new Vector4( 0, 0, 0, 0 );

				// Reading Renderer.materials gives this renderer its own material instances, so
				// the keyword does not reach shared materials.
				foreach (Material mat in r.materials)
				{
					if (ShaderDefine.IsEnabled(mat, ShaderDefine.Category.Map, 12288ul))
					{
						mat.EnableKeyword("ELVEZO_SHADER_ENABLE_VERTEX_LIGHTMAP_VERTEX_COLOR");
					}
				}
			}
			else
			{
				// 事前計算ライトマップ
				r.lightmapIndex = this.lightmapIndex;
				r.lightmapScaleOffset = this.lightmapScaleOffset;
			}
			// The realtime scale/offset is written in both modes.
			r.realtimeLightmapScaleOffset = this.realtimeLightmapScaleOffset;

			return true;
		}

		void Awake()
		{
			if(WriteLightMapData())
			{
				// Destroy(this) removes only this component; the GameObject and its Renderer stay.
				GameObject.Destroy(this);
				return;
			}
		}

		void Start()
		{
			if(WriteLightMapData())
			{
				GameObject.Destroy(this);
				return;
			}
		}
		
		void Update()
		{
			if(WriteLightMapData())
			{
				GameObject.Destroy(this);
				return;
			}
		}

		public bool ReadLightMapData()
		{
			Renderer r = GetComponent<Renderer>();
			if(r == null)
			{
				return false;
			}
			
			this.lightmapIndex = r.lightmapIndex;
			this.lightmapScaleOffset = r.lightmapScaleOffset;
			this.realtimeLightmapIndex = r.realtimeLightmapIndex;
			this.realtimeLightmapScaleOffset = r.realtimeLightmapScaleOffset;
			
			return true;
		}

		public void CopyFrom(MapLightMapIndexer other)
		{
			this.lightmapIndex = other.lightmapIndex;
			this.lightmapScaleOffset = other.lightmapScaleOffset;
			this.realtimeLightmapIndex = other.realtimeLightmapIndex;
			this.realtimeLightmapScaleOffset = other.realtimeLightmapScaleOffset;
			this.vertexLightMap = other.vertexLightMap;
		}
	}
}
