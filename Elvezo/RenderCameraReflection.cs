/*
 * Finds every renderer whose materials request reflection, groups the scene's reflection planes
 * into coplanar sets, and builds one RenderCameraReflectionSub camera per set after each level
 * load. The Camera on this object is disabled and serves only as the template that each sub camera
 * copies. The meshes of each set are combined into one mesh per set and handed to the sub class
 * through static fields, and each sub camera gets a stencil reference and a depth offset equal to
 * its index plus one. Afterwards the reflection plane components are destroyed, and TestPlanesAABB
 * asks the sub cameras whether bounds fall inside any reflection view.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Elvezo
{
	// リフレクションカメラクラス
	public class RenderCameraReflection : RenderSingletonMonoBehaviour<RenderCameraReflection>
	{
		// カメラ
		private new Camera camera;

		// サブカメラ
		private GameObject[]	cameraObject;
		private RenderCameraReflectionSub[]	cameraSub;

		// 対象カウント
		private int rendererCount;

		// カメラレイヤー
		private int cameraLayer;

		// 反射判定
		private ReflectionPlane[]	reflectionPlanes;

		// サブカメラ用データ
		private class ReflectionData
		{
			/// <summary>
			/// Union of all plane bounds in the set; the sub camera uses it as a coarse visibility
			/// test before testing each plane's own bounds.
			/// </summary>
			public Bounds	allBounds;
			public List<Bounds>	reflectionBounds;
			public List<Mesh>	reflectionMesh;
			public Plane	cameraPlane;
		}
		private List<ReflectionData>	reflectionData;

		// 対象範囲
		private Bounds	targetBounds;

		// リフレクトレンダラーを持つゲームオブジェクトの収集
		private List<Renderer>	targetRenderers = new List<Renderer>();

		// フォグのオンオフ
		private bool fogFlag = false;

		// カメラレイヤー
		public int CameraLayer
		{
			get { return cameraLayer; }
		}

		// 特殊シェーダ
		public Shader replacedShader = null;
		public Shader maskShader = null;

		// リフレクトレンダラーを持つゲームオブジェクトの収集
		private void GetRendererAll()
		{
			// 初期化
			cameraLayer = 0;
			targetRenderers.Clear();
			// Stays true until the first reflecting renderer is found; that renderer seeds
			// targetBounds, and later ones are encapsulated into it.
			bool flag = true;

			// 検索
			foreach( Renderer renderer in FindObjectsOfType(typeof(Renderer)) ){
				foreach( Material material in renderer.sharedMaterials ){
					// 反射チェック
					if( ShaderDefine.GetFunction(material, ShaderDefine.Category.Map, 12ul) != 0ul ){
						targetRenderers.Add(renderer);
						if( flag ){
							// Starting from a zero-size box at min and then encapsulating max
							// copies the renderer's bounds without depending on the field's
							// previous value.
							targetBounds = new Bounds( renderer.bounds.min, Vector3.zero );
							targetBounds.Encapsulate( renderer.bounds.max );
							flag = false;
						} else {
							targetBounds.Encapsulate( renderer.bounds );
						}
					}
					// 反射レイヤーチェック
					if( ShaderDefine.GetFunction(material, ShaderDefine.Category.Common, 0x10000000000ul) != 0ul ){
						// The & 0x1f keeps the shift between 0 and 31 for the int mask.
						cameraLayer |= 1 << (renderer.gameObject.layer & 0x1f);
					}
				}
			}
			rendererCount = targetRenderers.Count;

			// メッシュフィルタ検索
			reflectionPlanes = FindObjectsOfType(typeof(ReflectionPlane)) as ReflectionPlane[];
			// If reflecting renderers exist but the scene has no ReflectionPlane, one is generated
			// on top of targetBounds, centred in x and z, with identity rotation.
			if( !flag && reflectionPlanes.Length <= 0 ){
				GameObject go = new GameObject();
				var rp = go.AddComponent<ReflectionPlane>();
				go.transform.parent = transform;
				go.transform.position = new Vector3( targetBounds.center.x, targetBounds.max.y, targetBounds.center.z );
				go.transform.rotation = Quaternion.identity;
				// Divides out the parent's scale so the generated object ends up with a world
				// scale of about one.
				go.transform.localScale = new Vector3( 1.0f / go.transform.lossyScale.x, 1.0f / go.transform.lossyScale.y, 1.0f / go.transform.lossyScale.z );
				rp.useMeshFilter = false;
				rp.sizeX = targetBounds.extents.x;
				rp.sizeZ = targetBounds.extents.z;
				// Start is called directly so that the plane's data is ready before the search
				// below picks it up.
				rp.Start();

				reflectionPlanes = FindObjectsOfType(typeof(ReflectionPlane)) as ReflectionPlane[];
			}

			// サブカメラ用データ収集
			if( reflectionData == null )
				reflectionData = new List<ReflectionData>();
			else
				reflectionData.Clear();
			foreach( ReflectionPlane reflectionPlane in reflectionPlanes ){
				reflectionPlane.Start();
				Plane plane = reflectionPlane.Plane;
				bool merge = false;
				for( int i = 0; i < reflectionData.Count; i++ ){
					// A plane joins an existing set when its centre lies within 0.02 of that set's
					// plane and its normal matches to 0.99999. For example, floors at y 0 and y
					// 0.01 facing up share a set, while one at y 0.5 gets its own camera. Planes
					// facing opposite ways give a dot product near -1 and never merge.
					float distance = Mathf.Abs(reflectionData[i].cameraPlane.GetDistanceToPoint(reflectionPlane.Center));
					if( distance > 0.02f ){
						continue;
					}
					float dot = Vector3.Dot(reflectionData[i].cameraPlane.normal, reflectionPlane.Plane.normal);
					if( dot < 0.99999f ){
						continue;
					}
					reflectionData[i].allBounds.Encapsulate(reflectionPlane.Bounds);
					reflectionData[i].reflectionBounds.Add(reflectionPlane.Bounds);
					reflectionData[i].reflectionMesh.Add(reflectionPlane.Mesh);
					merge = true;
					break;
				}
				if( !merge ){
					ReflectionData data = new ReflectionData();
					data.allBounds = new Bounds( reflectionPlane.Bounds.min, Vector3.zero );
					data.allBounds.Encapsulate( reflectionPlane.Bounds.max );
					data.reflectionBounds = new List<Bounds>();
					data.reflectionBounds.Add(reflectionPlane.Bounds);
					data.reflectionMesh = new List<Mesh>();
					data.reflectionMesh.Add(reflectionPlane.Mesh);
					data.cameraPlane = plane;
					reflectionData.Add(data);
				}
			}

			// 最終的にレイヤーを追加しておく
			cameraLayer |= 1 << (LayerMask.NameToLayer("Player") & 0x1f);
			cameraLayer |= 1 << (LayerMask.NameToLayer("Enemy") & 0x1f);
			cameraLayer |= 1 << (LayerMask.NameToLayer("NPC") & 0x1f);
		}

		// 初期化
		void Awake()
		{
			base.Awake();

			camera = GetComponent<Camera>();
			if( camera == null ){
				Destroy(this);
				return;
			}
			// The template camera never renders; the sub cameras copy its settings.
			camera.enabled = false;
		}

		// シーンが更新されたら
		void OnLevelWasLoaded(int level)
		{
			// 各種取得
			GetRendererAll();

			// サブカメラの破棄
			if( cameraObject != null ){
				for( int i = 0; i < cameraObject.Length; i++ ){
					Destroy(cameraObject[i]);
					cameraObject[i] = null;
				}
				cameraObject = null;
			}
			cameraObject = null;
			cameraSub = null;

			// サブカメラの生成
			if( reflectionData != null && reflectionData.Count > 0 && camera != null ){

				// 全メッシュの結合
				var meshList = new Mesh[reflectionData.Count];
				for( var i = 0; i < meshList.Length; i++ ){
					var combineList = new CombineInstance[reflectionData[i].reflectionMesh.Count];
					for( var j = 0; j < combineList.Length; j++ ){
						combineList[j].mesh			= reflectionData[i].reflectionMesh[j];
						combineList[j].subMeshIndex	= 0;
						// An identity transform combines each mesh with its vertices exactly as
						// stored.
						combineList[j].transform	= Matrix4x4.identity;
					}
					meshList[i] = new Mesh();
					meshList[i].CombineMeshes(combineList);
				}
				// This field is static, so every sub camera sees all combined meshes. Mesh i later
				// gets mask stencil value i + 1, matching the stencilRef of sub camera i.
				RenderCameraReflectionSub.reflectionMesh = meshList;
				RenderCameraReflectionSub.maskShader = maskShader;

				// カメラの複製と生成
				cameraObject = new GameObject[reflectionData.Count];
				cameraSub = new RenderCameraReflectionSub[reflectionData.Count];
				var stencilRef = 1;
				for( var i = 0; i < cameraObject.Length; i++ ){
					cameraObject[i] = new GameObject();
					cameraObject[i].transform.parent = transform;
					var subcam = cameraObject[i].AddComponent<Camera>();
					subcam.CopyFrom(camera);
					subcam.enabled = true;
					var sub = cameraObject[i].AddComponent<RenderCameraReflectionSub>();
					sub.linkUpdate3dRenderFlag = true;
					sub.root = this;
					sub.allBounds = reflectionData[i].allBounds;
					sub.reflectionBounds = reflectionData[i].reflectionBounds.ToArray();
					sub.cameraPlane = reflectionData[i].cameraPlane;
					// Each sub camera's depth is raised above the template's by its index plus
					// one, and its stencil reference also counts up from 1.
					sub.depthOffset = (i + 1);
					sub.stencilRef = stencilRef;
					cameraSub[i] = sub;
					stencilRef++;
				}
			}

			// メッシュフィルタの破棄
			if( reflectionPlanes != null ){
				foreach( var reflectionPlane in reflectionPlanes ){
					// A plane that used a mesh filter loses only its component, while a generated
					// plane is removed together with its whole object.
					if( reflectionPlane.useMeshFilter ){
						Destroy(reflectionPlane);
					} else {
						Destroy(reflectionPlane.gameObject);
					}
				}
				reflectionPlanes = null;
			}
		}

		public static bool TestPlanesAABB( Bounds bounds )
		{
			// Returns false when there is no instance or there are no sub cameras, so a scene
			// without reflection planes reports nothing as reflected.
			if( RenderCameraReflection.Instance == null ){
				return false;
			}
			if( RenderCameraReflection.Instance.cameraSub == null ){
				return false;
			}
			for( var i = 0; i < RenderCameraReflection.Instance.cameraSub.Length; i++ ){
				if( RenderCameraReflection.Instance.cameraSub[i].TestPlanesAABB( bounds ) ){
					return true;
				}
			}
			return false;
		}
	}
}
