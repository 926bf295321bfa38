/*
 * Static rendering helpers that work directly on Unity objects. They build hierarchy paths, copy
 * renderer, camera and component settings, and build bit masks of the vertex streams a mesh holds,
 * which are trimmed by what the renderer's shaders use according to ShaderDefine. They also prune
 * hierarchies of objects that hold nothing but a Transform, and bake a renderer's lightmap scale
 * and offset into mesh UVs.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

namespace Elvezo
{
	/// <summary>
	/// レンダリング関係のユーティリティクラス
	/// </summary>
    public class RenderUtil
	{
		/// <summary>
		/// ゲームオブジェクト関係の汎用情報を取得する
		/// </summary>
		public static string GetGameObjectFullName( GameObject go )
		{
			string name = string.Empty;
			Transform parent = go.transform;
			do
			{
				// Prepends each ancestor's name while walking up to the root, so a child B under
				// root A yields "/A/B".
				name =  "/"+parent.gameObject.name + name;
				parent = parent.parent;
			}while( parent != null );
			return name;
		}
		

		/// <summary>
		/// 2つのマテリアルが同一のものかどうか比較する
		/// </summary>
		public static bool IsSameMaterial( Material mat0, Material mat1 )
		{
			// Uses Unity's overloaded equality, so two null or destroyed materials also count as
			// the same.
			if( mat0 == mat1 ) return true;
			return false;
		}

		/// <summary>
		/// コンポーネントの複製
		/// ただの参照コピー
		/// </summary>
		public static T CopyComponent<T>(T original, GameObject destination) where T : Component
		{
			// Takes the runtime type rather than T, so a derived component is recreated as its own
			// type.
			System.Type type = original.GetType();
			Component copy = destination.AddComponent(type);
			// GetFields with no flags returns public fields only; properties and private fields
			// are not copied, and reference-typed values end up shared between both components.
			System.Reflection.FieldInfo[] fields = type.GetFields();
			foreach (System.Reflection.FieldInfo field in fields) {
				field.SetValue(copy, field.GetValue(original));
			}
			return copy as T;
		}

		public static void CopyRenderer( ref Renderer dst, Renderer src )
		{
			dst.lightmapIndex							= src.lightmapIndex;
			dst.lightmapScaleOffset						= src.lightmapScaleOffset;
			dst.realtimeLightmapScaleOffset				= src.realtimeLightmapScaleOffset;
			dst.receiveShadows							= src.receiveShadows;
			dst.reflectionProbeUsage					= src.reflectionProbeUsage;
			dst.shadowCastingMode						= src.shadowCastingMode;
			dst.sharedMaterial							= src.sharedMaterial;
			// Assigned after sharedMaterial, so dst ends up with src's whole material array.
			dst.sharedMaterials							= src.sharedMaterials;
			dst.sortingLayerID							= src.sortingLayerID;
			dst.sortingLayerName						= src.sortingLayerName;
			dst.sortingOrder							= src.sortingOrder;
			dst.useLightProbes							= src.useLightProbes;
		}

		public static void CopyMeshRenderer( ref MeshRenderer dst, MeshRenderer src )
		{
			dst.lightmapIndex							= src.lightmapIndex;
			dst.lightmapScaleOffset						= src.lightmapScaleOffset;
			dst.realtimeLightmapScaleOffset				= src.realtimeLightmapScaleOffset;
			dst.receiveShadows							= src.receiveShadows;
			dst.reflectionProbeUsage					= src.reflectionProbeUsage;
			dst.shadowCastingMode						= src.shadowCastingMode;
			dst.sharedMaterial							= src.sharedMaterial;
			dst.sharedMaterials							= src.sharedMaterials;
			dst.sortingLayerID							= src.sortingLayerID;
			dst.sortingLayerName						= src.sortingLayerName;
			dst.sortingOrder							= src.sortingOrder;
			dst.useLightProbes							= src.useLightProbes;
		}

		public static void CopyCamera( ref Camera dst, Camera src )
		{
			// Position and rotation are copied in world space, but scale is copied as local scale.
			dst.transform.position						= src.transform.position;
			dst.transform.rotation						= src.transform.rotation;
			dst.transform.localScale					= src.transform.localScale;
			dst.aspect									= src.aspect;
			dst.farClipPlane							= src.farClipPlane;
			dst.fieldOfView								= src.fieldOfView;
			dst.nearClipPlane							= src.nearClipPlane;
			dst.orthographic							= src.orthographic;
			dst.orthographicSize						= src.orthographicSize;
		}

		/// <summary>
		/// シェーダで使用されている入力ストリームを取得する
		/// </summary>
		public enum MeshInputIndex
		{
			/// <summary>
			/// Each member's value is the bit position that GetMeshInputMask sets for that stream.
			/// </summary>
			Vertex										= 0,
			Color,
			Normal,
			Tangent,
			Uv,
			Uv2,
			Uv3,
			Uv4,
		}

		public static int GetMeshInputMask( Mesh mesh )
		{
			int mask = 0;
			// A mesh with vertices, normals and uv only gives bits 0, 2 and 4, which is 1 + 4 + 16
			// = 21.
			if( mesh.vertices != null && mesh.vertices.Length > 0 )					mask |= 1 << (int)MeshInputIndex.Vertex;
			if( mesh.colors != null && mesh.colors.Length > 0 )						mask |= 1 << (int)MeshInputIndex.Color;
			if( mesh.normals != null && mesh.normals.Length > 0 )					mask |= 1 << (int)MeshInputIndex.Normal;
			if( mesh.tangents != null && mesh.tangents.Length > 0 )					mask |= 1 << (int)MeshInputIndex.Tangent;
			if( mesh.uv != null && mesh.uv.Length > 0 )								mask |= 1 << (int)MeshInputIndex.Uv;
			if( mesh.uv2 != null && mesh.uv2.Length > 0 )							mask |= 1 << (int)MeshInputIndex.Uv2;
			if( mesh.uv3 != null && mesh.uv3.Length > 0 )							mask |= 1 << (int)MeshInputIndex.Uv3;
			if( mesh.uv4 != null && mesh.uv4.Length > 0 )							mask |= 1 << (int)MeshInputIndex.Uv4;
			return mask;
		}

		public static int GetMeshInputMask( Renderer renderer, Mesh mesh )
		{
			// Clears the color, tangent and normal bits when no shared material on the renderer
			// flags them, while the UV bits are kept. ShaderDefine treats any non-Map shader as
			// using normals, so the normal bit is only dropped for Map shaders.
			int mask = GetMeshInputMask( mesh );
			if( !ShaderDefine.HasColor( renderer ) )								mask = mask & ~( 1 << (int)MeshInputIndex.Color );
			if( !ShaderDefine.HasTangent( renderer ) )								mask = mask & ~( 1 << (int)MeshInputIndex.Tangent );
			if( !ShaderDefine.HasNormal( renderer ) )								mask = mask & ~( 1 << (int)MeshInputIndex.Normal );
			return mask;
		}

		//-------------------------------------------------
		public static void SetCameraDisableCulling( Camera camera, bool flag )
		{
		}

		/// <summary>
		/// 表示も当たりも含めて中身のないゲームオブジェクトかどうか調べる
		/// </summary>
		public static bool IsEmptyGameObject( GameObject go )
		{
			// Includes inactive objects, but only components on go itself are counted. An object
			// whose content lies only in its children still counts as empty.
			Component[] components = go.GetComponentsInChildren<Component>( true );
			int hitCompoCount = 0;
			foreach( var c in components )
			{
				if( c.gameObject == go ) hitCompoCount++;
			}
			// A count of one means the Transform is the only component.
			if( hitCompoCount <= 1 ) return true;
			return false;
		}

		/// <summary>
		/// 空のゲームオブジェクトを消す
		/// </summary>
		public static void RemoveEmptyGameObject( GameObject go )
		{
			// The list holds go itself as well as all its descendants, inactive ones included.
			Transform[] gameObjectList = go.GetComponentsInChildren<Transform>( true );
			List<Transform> gameObjectResults = new List<Transform>( gameObjectList );
			if( gameObjectResults == null ) return;
			if( gameObjectResults.Count <= 0 ) return;

			bool isExecute = true;
			while( isExecute )
			{
				isExecute = false;
				foreach( Transform transform in gameObjectResults )
				{
					// Only leaves are candidates, so an object with children is never destroyed
					// here.
					if( transform.childCount > 0 ) continue;
		
					if( IsEmptyGameObject( transform.gameObject ) )
					{
						GameObject.Destroy( transform.gameObject );
						gameObjectResults.Remove( transform );
						isExecute = true;
						// Breaks because the list was changed during the foreach; the while loop
						// rescans from the start and stops after a pass that destroys nothing.
						break;
					}
				}
			}
		}

		/// <summary>
		/// MapLightMapIndexer用に見かけ用にに絞っているライトマップの情報を再計算する
		/// </summary>
		public static void RebuildSimpleRendererLightMap( Renderer renderer )
		{
			MeshFilter meshFilter = renderer.GetComponent<MeshFilter>();
			if( meshFilter == null ) return;
			// Accessing mesh through a MeshFilter gives this renderer its own mesh instance, so
			// rewriting uv2 leaves the shared asset untouched.
			Mesh mesh = meshFilter.mesh;
			if( mesh == null ) return;
			// A negative lightmap index means the renderer is not lightmapped, so there is nothing
			// to bake.
			if( renderer.lightmapIndex < 0 ) return;
			
			Vector2[] uvs = new Vector2[mesh.vertexCount];
			for( int i = 0; i < uvs.Length; i++ )
			{
				if( mesh.uv2.Length == uvs.Length )
				{
					// For example, uv2 (0.5, 0.5) with scale-offset (0.25, 0.25, 0.5, 0) becomes
					// (0.625, 0.125). When uv2 does not match the vertex count, uv is used
					// instead.
					uvs[i] = new Vector2( mesh.uv2[i].x * renderer.lightmapScaleOffset.x + renderer.lightmapScaleOffset.z, mesh.uv2[i].y * renderer.lightmapScaleOffset.y + renderer.lightmapScaleOffset.w );
				}
				else
				{
					uvs[i] = new Vector2( mesh.uv[i].x * renderer.lightmapScaleOffset.x + renderer.lightmapScaleOffset.z, mesh.uv[i].y * renderer.lightmapScaleOffset.y + renderer.lightmapScaleOffset.w );
				}
			}
			mesh.uv2 = uvs;
			// Resets scale-offset to identity so that the baked UVs are not transformed a second
			// time.
			renderer.lightmapScaleOffset = new Vector4(1.0f, 1.0f, 0.0f, 0.0f);
			// Makes sure the renderer carries a MapLightMapIndexer and that it rereads the
			// lightmap data after the UV rewrite.
			if( renderer.GetComponent<MapLightMapIndexer>() == null )
			{
				MapLightMapIndexer indexer = renderer.gameObject.AddComponent<MapLightMapIndexer>();
				indexer.ReadLightMapData();
			}
			if( renderer.GetComponent<MapLightMapIndexer>() != null )
			{
				renderer.GetComponent<MapLightMapIndexer>().ReadLightMapData();
			}
		}
		
		public static void BakeVertexLightMap( Renderer renderer )
		{
		}
    }
}
