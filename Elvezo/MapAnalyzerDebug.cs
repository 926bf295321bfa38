/*
 * Analyses the loaded map by sampling it on a one-unit grid in the XZ plane. In CameraLock mode it
 * moves a dummy object tagged Player across the grid, one point every few frames, and after each
 * move records the camera position into three bounds. Which bounds grow depends on whether the
 * magenta background or the map edge boxes are in view. In LightProbes mode it raycasts the whole
 * grid in one frame and stores two candidate probe heights per ground column. Both modes fall back
 * to Off when they finish, and the public getters expose what was collected.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Elvezo
{
	/// <summary>
	/// マップアナライザデバッグ
	/// </summary>
	public class MapAnalyzerDebug : MonoBehaviour
	{
		/// <summary>
		/// Setting mode from outside starts an analysis; Update compares mode with modePrev to run
		/// the one-time setup.
		/// </summary>
		public enum Mode {
			Off,			// 無し
			CameraLock,		// カメラ移動可能領域
			LightProbes,	// ライトプローブ座標抜き出し
		};

		public MapAnalyzerDebug.Mode mode;
		private MapAnalyzerDebug.Mode modePrev;

		public Shader analyzeShader;
		
		private RenderCameraMain renderCameraMain;
		private Bounds mapBounds;
		private Bounds[] edgeBounds;
		private bool cameraBackgroundClear;
		private Bounds cameraAllBounds;
		private Bounds cameraLockBounds;
		private Bounds cameraAxisBounds;

		private List<Vector3> lightProbesPoints;
		
		private Vector3 locate;
		int vSyncCount;

		/// <summary>
		/// Frame counter within one grid step. It is reset to 0 on a mode change and after each
		/// step, and incremented at the end of every other Update.
		/// </summary>
		int counter;

		GameObject dummyPlayer;

		/// <summary>
		/// デバッグテクスチャにマゼンダ（背景色にしている色）が含まれているかどうか
		/// </summary>
		bool IsDispBackgroundColor()
		{
			if( renderCameraMain == null ) return false;
			if( renderCameraMain.GetCaptureTexture() == null ) return false;
			
			var pixels = renderCameraMain.GetCaptureTexture().GetPixels();
			// Tests for exact equality with magenta, the background color set in CameraLock, so
			// any pixel not covered by geometry is detected.
			if( System.Array.IndexOf( pixels, Color.magenta ) >= 0 ) return true;
			return false;
		}
		
		/// <summary>
		/// マップ端が映っているかどうか
		/// </summary>
		bool IsDispMapEdge(Vector3 pos, int mode)
		{
			if( MainCameraControl.camera == null ) return false;

			var planes = GeometryUtility.CalculateFrustumPlanes( MainCameraControl.camera );
			for( int i = 0; i < edgeBounds.Length; i++ )
			{
				// A negative mode tests all four edge boxes; otherwise only the box at that index
				// is tested.
				if( mode >= 0 && mode != i ) continue;
				// Each edge box is moved to the dummy's height, so the test uses the ground level
				// at the sampled point.
				var bounds = new Bounds( new Vector3( edgeBounds[i].center.x, pos.y, edgeBounds[i].center.z ), edgeBounds[i].size );
				Debug.Log( i + " : " + GeometryUtility.TestPlanesAABB( planes, bounds ) + " : " + bounds );
				if( GeometryUtility.TestPlanesAABB( planes, bounds ) ) return true;
			}
			return false;
		}

		/// <summary>
		/// RenderCameraMain を取得
		/// </summary>
		void GetCameraComponent()
		{
			if( renderCameraMain == null )
			{
				foreach( var i in FindObjectsOfType(typeof(RenderCameraMain)) )
				{
					renderCameraMain = (RenderCameraMain)i;
					break;
				}
			}
		}

		void SetDummyPlayerPosition( Vector3 pos )
		{
			if( dummyPlayer != null ) dummyPlayer.transform.position = pos;
		}
		void SetDummyPlayerPosition( float x, float y, float z )
		{
			SetDummyPlayerPosition( new Vector3(x,y,z) );
		}

		/// <summary>
		/// マップ・Collider の情報を再ロード
		/// </summary>
		void UpdateMapBounds()
		{
			bool isBase = false;
			Bounds rendererBounds = new Bounds(Vector3.zero, Vector3.zero);
			foreach( var i in FindObjectsOfType( typeof(Renderer) ) )
			{
				var renderer = (Renderer)i;
				if( renderer.enabled == false ) continue;

				if( isBase == false )
				{
					rendererBounds = new Bounds( renderer.bounds.center, renderer.bounds.size );
					isBase = true;
				}
				else
				{
					rendererBounds.Encapsulate( renderer.bounds );
				}
			}
			
			isBase = false;
			Bounds colliderBounds = new Bounds(Vector3.zero, Vector3.zero);
			foreach( var i in FindObjectsOfType( typeof(Collider) ) )
			{
				var collider = (Collider)i;
				if( collider.enabled == false ) continue;
				
				if( isBase == false )
				{
					colliderBounds = new Bounds( collider.bounds.center, collider.bounds.size );
					isBase = true;
				}
				else
				{
					colliderBounds.Encapsulate( collider.bounds );
				}
			}

			var minPos = new Vector3( 0.0f, 0.0f, 0.0f );
			var maxPos = new Vector3( 0.0f, 0.0f, 0.0f );
			// Intersects the renderer and collider extents on X and Z but unites them on Y.
			// Renderers spanning x -50..50 and colliders spanning -40..60 give x -40..50. With no
			// enabled renderer or collider, that side stays a zero box at the origin and still
			// takes part in the comparison.
			minPos.x = Mathf.Max(rendererBounds.min.x, colliderBounds.min.x);
			minPos.y = Mathf.Min(rendererBounds.min.y, colliderBounds.min.y);
			minPos.z = Mathf.Max(rendererBounds.min.z, colliderBounds.min.z);
			maxPos.x = Mathf.Min(rendererBounds.max.x, colliderBounds.max.x);
			maxPos.y = Mathf.Max(rendererBounds.max.y, colliderBounds.max.y);
			maxPos.z = Mathf.Min(rendererBounds.max.z, colliderBounds.max.z);
			mapBounds = new Bounds( minPos, Vector3.zero ); mapBounds.Encapsulate( maxPos );

			float wallSizeX = 1.0f;
			float wallSizeZ = 1.0f;
			// Four flat boxes one unit outside the map at its floor height: 0 runs along min z, 1
			// along max z, 2 along min x and 3 along max x.
			edgeBounds = new Bounds[4];
			edgeBounds[0] = new Bounds( new Vector3( mapBounds.min.x - wallSizeX, mapBounds.min.y, mapBounds.min.z - wallSizeZ ), Vector3.zero );
			edgeBounds[0].Encapsulate(  new Vector3( mapBounds.max.x + wallSizeX, mapBounds.min.y, mapBounds.min.z - wallSizeZ ) );
			edgeBounds[1] = new Bounds( new Vector3( mapBounds.min.x - wallSizeX, mapBounds.min.y, mapBounds.max.z + wallSizeZ ), Vector3.zero );
			edgeBounds[1].Encapsulate(  new Vector3( mapBounds.max.x + wallSizeX, mapBounds.min.y, mapBounds.max.z + wallSizeZ ) );
			edgeBounds[2] = new Bounds( new Vector3( mapBounds.min.x - wallSizeX, mapBounds.min.y, mapBounds.min.z - wallSizeZ ), Vector3.zero );
			edgeBounds[2].Encapsulate(  new Vector3( mapBounds.min.x - wallSizeX, mapBounds.min.y, mapBounds.max.z + wallSizeZ ) );
			edgeBounds[3] = new Bounds( new Vector3( mapBounds.max.x + wallSizeX, mapBounds.min.y, mapBounds.min.z - wallSizeZ ), Vector3.zero );
			edgeBounds[3].Encapsulate(  new Vector3( mapBounds.max.x + wallSizeX, mapBounds.min.y, mapBounds.max.z + wallSizeZ ) );
		}

		/// <summary>
		/// 座標を取得する
		/// </summary>
		bool GetLookAtPoint(ref Vector3 pos, float x, float z)
		{
			RaycastHit hit;
			// Casts down from twice the map top against the HitGround layer only; on a miss, pos
			// is left unchanged.
			var rayOrigin = new Vector3( x, mapBounds.max.y * 2, z );
			if( Physics.Raycast( rayOrigin, Vector3.down, out hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("HitGround") ) )
			{
				pos = hit.point;
				return true;
			}
			return false;
		}

		void Awake()
		{
			UpdateMapBounds();
			GetCameraComponent();
			vSyncCount = QualitySettings.vSyncCount;
		}

		void Start()
		{
			UpdateMapBounds();
			GetCameraComponent();
			cameraBackgroundClear = true;
			// A size of -1 marks an empty result; later code tests size.x < 0 before growing or
			// returning these bounds.
			cameraAllBounds = new Bounds( mapBounds.center, new Vector3(-1,-1,-1) );
			cameraLockBounds= new Bounds( mapBounds.center, new Vector3(-1,-1,-1) );

			dummyPlayer = new GameObject( "DummyPlayer" );
			if( dummyPlayer != null ) dummyPlayer.tag = "Player";
			SetDummyPlayerPosition( mapBounds.center );
		}

		void Update()
		{
			GetCameraComponent();

			bool changeMode = false;
			if( mode != modePrev )
			{
				changeMode = true;
			}

			switch( mode )
			{
			case Mode.Off:
				if( changeMode )
				{
					QualitySettings.vSyncCount = vSyncCount;
				}
				locate = new Vector3( mapBounds.min.x, 0.0f, mapBounds.min.z );
				break;
			case Mode.CameraLock:
				if( changeMode )
				{
					cameraBackgroundClear = true;
					if( dummyPlayer == null )
					{
						dummyPlayer = new GameObject( "DummyPlayer" );
						dummyPlayer.tag = "Player";
						SetDummyPlayerPosition( mapBounds.center );
					}
					// The scan runs with vsync off; the count saved in Awake is restored by
					// OnDestroy and when Update sees mode newly set to Off.
					QualitySettings.vSyncCount = 0;
					MainCameraControl.CameraLock = false;
					if( analyzeShader != null )
					{
						MainCameraControl.camera.SetReplacementShader( analyzeShader, "RenderType" );
					}
					// Starts as a point at the camera position and later grows along only one axis
					// at a time.
					cameraAxisBounds = new Bounds( MainCameraControl.GetPosition(), Vector3.zero );
					RenderSystem.RebuildMainBuffer(-1,-1,false,false);
					// IsDispBackgroundColor reads GetCaptureTexture and returns false while it is
					// null.
					renderCameraMain.SetCaptureFlag( true );
				}
				if( renderCameraMain != null ) renderCameraMain.backgroundColor = Color.magenta;

				// 0 フレーム目に前回の描画やテクスチャデバッグ描画が終わってなかったりして値がおかしくなるで！
				if( counter == 1 )
				{
					// Frame 1 of a step: places the dummy on the ground under the current grid
					// point.
					var ret = false;
					var pos = new Vector3();
					ret = GetLookAtPoint(ref pos, locate.x, locate.z);
					Debug.Log( ret + "    " + pos + "    " + locate );
					if( ret ) SetDummyPlayerPosition( pos );
					else
					{
						// レイが当たらなかったらループ数を進める（これないならマップのサイズが広すぎ）
						counter = 1000;
					}
				}
				if( counter == 3 )
				{
					// Frame 3: the camera position always grows cameraAllBounds, and grows
					// cameraLockBounds only when neither magenta nor any edge box is visible.
					if( cameraAllBounds.size.x < 0 )
					{
						cameraAllBounds = new Bounds( MainCameraControl.GetPosition(), Vector3.zero );
					}
					else
					{
						cameraAllBounds.Encapsulate( MainCameraControl.GetPosition() );
					}

					if( IsDispBackgroundColor() == false && IsDispMapEdge( dummyPlayer.transform.position, -1 ) == false )
					{
						cameraBackgroundClear = false;
						if( cameraLockBounds.size.x < 0 )
						{
							cameraLockBounds = new Bounds( MainCameraControl.GetPosition(), Vector3.zero );
						}
						else
						{
							cameraLockBounds.Encapsulate( MainCameraControl.GetPosition() );
						}
					}
					
					// i = 0 checks the two z-side edges, 0 and 1, and if neither is visible it
					// extends the axis bounds along z only; i = 1 does the same along x for edges
					// 2 and 3.
					for( int i = 0; i < 2; i++ )
					{
						if( IsDispMapEdge( dummyPlayer.transform.position, i * 2 ) == false &&
						    IsDispMapEdge( dummyPlayer.transform.position, i * 2 + 1 ) == false )
						{
							if( i == 0 ) cameraAxisBounds.Encapsulate( new Vector3( cameraAxisBounds.center.x, cameraAxisBounds.center.y, MainCameraControl.GetPosition().z ) );
							else         cameraAxisBounds.Encapsulate( new Vector3( MainCameraControl.GetPosition().x, cameraAxisBounds.center.y, cameraAxisBounds.center.z ) );
						}
					}
				}
				
				// 最初の２フレームは前回の描画と今回の描画がブレるで
				if( counter >= 3 )
				{
					// Moves one unit along x, wrapping to the next row in z; past the last row the
					// scan ends, logs the bounds and removes the dummy. A miss at frame 1 sets
					// counter to 1000, so this block runs in that same frame and skips the point
					// without a capture.
					locate.x += 1.0f;
					if( locate.x > mapBounds.max.x )
					{
						locate.x = mapBounds.min.x;
						locate.z += 1.0f;
						if( locate.z > mapBounds.max.z )
						{
							mode = Mode.Off;
							Debug.Log( cameraLockBounds );
							Debug.Log( cameraAxisBounds );
							Destroy( dummyPlayer );
							dummyPlayer = null;
						}
					}
					counter = 0;
				}
				break;
			case Mode.LightProbes:
				if( changeMode )
				{
					lightProbesPoints = new List<Vector3>();

					var staticObjectGroup = GameObject.Find("StaticObjectGroup");
					if( staticObjectGroup != null )
					{
						// Colliders added here carry a material named map_analyzer, so raycast
						// hits on them can be told apart from the scene's own colliders. They are
						// added on each switch into this mode.
						var mapAnalyefPhysicMaterial = new PhysicMaterial( "map_analyzer" );
						foreach( var i in staticObjectGroup.GetComponentsInChildren<MeshRenderer>() )
						{
							var meshCollider = i.gameObject.AddComponent<MeshCollider>();
							meshCollider.material = mapAnalyefPhysicMaterial;
						}
					}
				}

				// Steps are floor(size) + 1 and the loops include both ends, so a 10-unit span
				// gives stepsX 11 and 12 samples spaced 10/11 apart.
				var stepsX = (int)(mapBounds.size.x / 1.0f) + 1;
				var stepsZ = (int)(mapBounds.size.z / 1.0f) + 1;
				var rayOriginBase = new Vector3();
				rayOriginBase.y = mapBounds.max.y * 2;
				for( int x = 0; x < stepsX + 1; x++ )
				{
					rayOriginBase.x = mapBounds.min.x + mapBounds.size.x * (x / (float)stepsX);
					for( int z = 0; z < stepsZ + 1; z++ )
					{
						rayOriginBase.z = mapBounds.min.z + mapBounds.size.z * (z / (float)stepsZ);
						var rayOrigin = rayOriginBase;
						var hits = Physics.RaycastAll( rayOrigin, Vector3.down, Mathf.Infinity, 1 << LayerMask.NameToLayer("HitGround") );
						if( hits.Length > 0 )
						{
							var isHit = false;
							var hitRay = new Vector3( rayOrigin.x, mapBounds.min.y, rayOrigin.z );
							var hitMap = new Vector3( rayOrigin.x, mapBounds.min.y, rayOrigin.z );
							foreach( var hit in hits )
							{
								// hitRay tracks the highest hit on a collider not tagged
								// map_analyzer; hitMap tracks the highest hit on any collider,
								// added ones included.
								if( hit.collider.material.name.IndexOf("map_analyzer") < 0 )
								{
									if( isHit == false )
									{
										hitRay.y = hit.point.y;
									}
									else
									{
										if( hitRay.y < hit.point.y ) hitRay.y = hit.point.y;
									}
									isHit = true;
								}
								if( hitMap.y < hit.point.y )
								{
									hitMap.y = hit.point.y;
								}
							}
							// Only columns with at least one untagged hit yield points: one 0.1
							// above the higher of the two tops, and one 2.0 above it.
							if( isHit )
							{
								if( hitRay.y < hitMap.y ) hitRay.y = hitMap.y;
								hitRay.y += 0.1f;
								lightProbesPoints.Add( hitRay );
								hitRay.y += 1.9f;
								lightProbesPoints.Add( hitRay );
							}
						}
					}
				}
				// The whole sweep runs in a single frame, after which the component returns to
				// Off.
				mode = Mode.Off;
				break;
			}

			if( modePrev != mode )
			{
				counter = 0;
				modePrev = mode;
			}
			else
			{
				counter++;
			}
		}

		void OnDestroy()
		{
			QualitySettings.vSyncCount = vSyncCount;
		}

		/// <summary>
		/// カメラがロックできるエリアのバウンディングボックスを取得
		/// </summary>
		public Bounds GetCameraLockArea()
		{
			// Falls back to all recorded camera positions when no lock position was found.
			if( cameraLockBounds.size.x < 0 )
			{
				return cameraAllBounds;
			}
			return cameraLockBounds;
		}

		/// <summary>
		/// この解析でロックできるエリアを取得したかどうか
		/// </summary>
		public bool GetCameraLockFlag()
		{
			// True once any camera position has passed both the background check and the edge
			// check.
			if( cameraLockBounds.size.x < 0 )
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// 端が映らない・アウトラインが表示されない高さかどうか
		/// </summary>
		public bool GetCameraBackgroundClearFlag()
		{
			// Starts true and becomes false at the first sampled point where neither magenta nor
			// an edge box is visible.
			return cameraBackgroundClear;
		}

		/// <summary>
		/// ライトプローブ抜き出し解析での情報を取得
		/// </summary>
		public Vector3[] GetLightProbesPoints()
		{
			// Null until LightProbes mode has run once.
			if( lightProbesPoints == null ) return null;
			return lightProbesPoints.ToArray();
		}
	}
}
