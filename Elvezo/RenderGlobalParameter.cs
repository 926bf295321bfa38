/*
 * Pushes this scene's rendering settings into Unity's global shader state once per frame. Awake
 * registers the newest instance as the static singleton and caches a shader property ID for every
 * name in the ID enum. Update writes the snow, fog, reflection, shadow, time and screen-overlay
 * values. It then casts the main camera ray against the area colliders gathered in
 * OnLevelWasLoaded and merges the hit areas, with the default one appended, into a source
 * parameter that the current parameter is blended with. Static accessors return fixed fallbacks,
 * and static setters do nothing, while no instance exists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Elvezo
{
	/// <summary>
	/// Public fields are read again on every Update, so a change from the inspector or from other
	/// code reaches the shaders on the next frame.
	/// </summary>
	public class RenderGlobalParameter : PauseMonoBehaviour 
	{
		// シーングローバルパラメータの定義 //
		public Color	SnowTrailColor				= new Color(0.0f,0.0f,0.0f,0.0f);
		public float	SnowTrailHeightOffset		=  0.0f;
		public float	SnowGroundThickness			= 0.5f;
		/// <summary>
		/// Range only limits the inspector slider. A value assigned from code is passed to the
		/// shader unclamped.
		/// </summary>
		[Range(0,1)]
		public float	HeightFogBaseRate			=  0.0f;
		public Texture2D	HeightFogBaseTexture	= null;
		public Vector4	HeightFogBaseOffsetUV		= new Vector4(0.0f,0.0f,0.0f,0.0f);
		public Color	HeightFogColor				= new Color(0.0f,0.0f,0.0f,0.0f);
		public float	HeightFogDensity			= 0.5f;

		// オーバーレイ表現のモード管理
		public enum ScreenOverlayKind
		{
			Off = 0,
			Additive,
			ScreenBlend,
			Multiply,
		};

		/// <summary>
		/// Starts at -1, which matches no member, so the first UpdateScreenOverlay always sees a
		/// change. With the default Off mode, that first call runs DisableScreenOverlay.
		/// </summary>
		public ScreenOverlayKind	ScreenOverlayModePrev	= (ScreenOverlayKind)(-1);

		public ScreenOverlayKind	ScreenOverlayMode			= ScreenOverlayKind.Off;
		public Texture2D			ScreenOverlayTexture		= null;
		/// <summary>
		/// Sent as the x component of _gScreenOverlayParam, and only while ScreenOverlayMode is not
		/// Off.
		/// </summary>
		public float				ScreenOverlayIndensity		= 1.0f;
		public float				ScreenOverlayTime			= 3.0f;

		public float				ReflectionFadeStart			= -1.0f;
		/// <summary>
		/// Update sends End minus Start as the fade length, so the defaults give -2 - (-1) = -1.
		/// </summary>
		public float				ReflectionFadeEnd			= -2.0f;
		
		public bool					shadowHeightFlag	= false;
		public float				shadowAreaSizeMin	= 10.0f;
		public float				shadowHeightMin		= 0.0f;
		public Color				ShadowColor			= Color.grey;

		public float				MapVertexAnimationRate = 1.0f;
		public float				MapVertexAnimationSpeed = 1.0f;

		public bool					aaDisableFlag	= false;
		public Color				CharacterMaskColor	= Color.clear;

		public bool					mapTextureEnable = true;
		public float				LightProbesRate = 1.0f;
		
		/// <summary>
		/// Multiplies the alpha of CharacterMaskColor in Update. For example, alpha 0.8 with rate
		/// 0.5 is sent as 0.4.
		/// </summary>
		private float				characterMaskRate = 1.0f;

		
		////////// スクリプトマネージメント //////////
		private static RenderGlobalParameter	self = null;
		/// <summary>
		/// Indexed by (int)ID and filled in Awake. Every property write in this class goes through
		/// it.
		/// </summary>
		private int[]	propertyIDs;
		// スペシャルエリア管理
		private RenderAreaParameter[]	sceneAreaParameters	= null;
		/// <summary>
		/// Parallel to sceneAreaParameters: index j of both arrays refers to the same object.
		/// </summary>
		private Collider[]				sceneAreaColliders	= null;
		
		// 現在のエリアパラメータ //
		private RenderAreaParameter[]	targetAreaParameters	= new RenderAreaParameter[0];
		private static int				areaParameterlayerMask	= -1;
		/// <summary>
		/// Holds the merge of the hit areas and the default. currentAreaParameter is blended with
		/// it every frame.
		/// </summary>
		private RenderAreaParameter		sourceAreaParameter		= null;
		/// <summary>
		/// The RenderAreaParameter on this same GameObject. It is always appended last to the area
		/// list.
		/// </summary>
		private RenderAreaParameter		defaultAreaParameter	= null;
		private RenderAreaParameter		currentAreaParameter	= null;
		
		/// <summary>
		/// Shader time in seconds, scaled by TimeRate and reset to zero on every level load.
		/// </summary>
		private float					currentTime = 0.0f;

		public static RenderGlobalParameter Instance
		{
			get { return self; }
		}
		/// <summary>
		/// Falls back to true when no instance exists.
		/// </summary>
		public static bool			MapTextureEnable
		{
			get
			{
				if(self != null)
				{
					return self.mapTextureEnable;
				}
				return true;
			}
		}
		
		/// <summary>
		/// Without an instance, the getter returns 1 and the setter discards the value.
		/// </summary>
		public static float CharacterMaskRate
		{
			get
			{
				if(self != null)
				{
					return self.characterMaskRate;
				}
				return 1.0f;
			}
			set
			{
				if(self != null)
				{
					self.characterMaskRate = value;
				}
			}
		}
		
		/// <summary>
		/// Returns -1 when no instance exists, which differs from the field's own default of 10.
		/// </summary>
		public static float ShadowAreaSizeMin
		{
			get
			{
				if(self != null)
				{
					return self.shadowAreaSizeMin;
				}
				return -1.0f;
			}
		}
		
		public static bool ShadowHeightFlag
		{
			get
			{
				if(self != null)
				{
					return self.shadowHeightFlag;
				}
				return false;
			}
		}
		
		public static float ShadowHeightMin
		{
			get
			{
				if(self != null)
				{
					return self.shadowHeightMin;
				}
				return 0.0f;
			}
		}
		
		public static bool AaDisableFlag
		{
			get
			{
				if(self != null)
				{
					return self.aaDisableFlag;
				}
				return false;
			}
		}
		
		#region Enum

		/// <summary>
		/// Each name is used verbatim as a global shader property name. Awake maps index i to the
		/// name of member i, so the members must stay consecutive from 0. A new member gets its
		/// property ID with no other change.
		/// </summary>
		public enum ID
		{
			_gGrab3dTexture
			,_gCharacterRimVector
			,_gCharacterRimColor
			,_gCharacterRimPower
			,_gSpecularLightVector
			,_gSpecularLightColor
			,_gCharacterMaskColor
			,_gCharacterTransparentTexture
			,_gSnowTrailColor
			,_gSnowTrailHeightOffset
			,_gSnowGroundBounds
			,_gSnowGroundHeight
			,_gSnowGroundThickness
			,_gRefractTexture
			,_gMapTexture
			,_gMapVertexAnimationTexture
			,_gMapVertexAnimationVectorRate
			,_gFogParameter
			,_gFogColor
			,_gHeightFogBaseRate
			,_gHeightFogBaseTexture
			,_gHeightFogBaseOffsetUV
			,_gHeightFogColor
			,_gHeightFogDensity
			,_gScreenOverlayParam
			,_gScreenOverlayTexture
			,_gReflectionTexture
			,_gReflectionPlane
			,_gReflectionFadeStart
			,_gReflectionFadeLength
			,_gEffectLightPosition
			,_gEffectLightColor
			,_gShadowMapTexture
			,_gShadowMapMatrix
			,_gShadowMapColor
			,_gLightProbesRate
			,_gTime
			,_gSinTime
			,_gCosTime

			// ポストエフェクト追加分
			,_gParticleDofLength
			,_gPostCcGamma
			,_gPostCcMatrix
			,_gGlareThreshold
			,_gGlareIntensity
		};

		#endregion

		/// <summary>
		/// Also clears GLOBAL_SO_MODE_OVERLAY, which no mode here enables, and binds the built-in
		/// black texture so the overlay sampler never reads a stale texture.
		/// </summary>
		private void DisableScreenOverlay()
		{
			Shader.DisableKeyword("GLOBAL_SO_MODE_ADDITIVE");
			Shader.DisableKeyword("GLOBAL_SO_MODE_SCREEN_BLEND");
			Shader.DisableKeyword("GLOBAL_SO_MODE_MULTIPLY");
			Shader.DisableKeyword("GLOBAL_SO_MODE_OVERLAY");
			Shader.SetGlobalTexture(propertyIDs[(int)ID._gScreenOverlayTexture], Texture2D.blackTexture);
		}

		/// <summary>
		/// A missing texture forces the effective mode to Off. Keywords are changed only when the
		/// effective mode differs from the previous call's.
		/// </summary>
		private void UpdateScreenOverlay()
		{
			var mode = ScreenOverlayMode;

			if (ScreenOverlayTexture == null)
			{
				mode = ScreenOverlayKind.Off;
				Shader.SetGlobalTexture(propertyIDs[(int)ID._gScreenOverlayTexture], Texture2D.blackTexture);
			}
			else
			{
				Shader.SetGlobalTexture(propertyIDs[(int)ID._gScreenOverlayTexture], ScreenOverlayTexture);
			}

			// Tests the field rather than the effective mode. With Additive set and no texture,
			// mode is Off, so the switch falls to default and clears the keywords.
			if (ScreenOverlayMode != ScreenOverlayKind.Off)
			{
				if (ScreenOverlayModePrev != mode)
				{
					switch (mode)
					{
						case ScreenOverlayKind.Additive:
							Shader.EnableKeyword("GLOBAL_SO_MODE_ADDITIVE");
							Shader.DisableKeyword("GLOBAL_SO_MODE_SCREEN_BLEND");
							Shader.DisableKeyword("GLOBAL_SO_MODE_MULTIPLY");
							Shader.DisableKeyword("GLOBAL_SO_MODE_OVERLAY");
							break;
						case ScreenOverlayKind.ScreenBlend:
							Shader.DisableKeyword("GLOBAL_SO_MODE_ADDITIVE");
							Shader.EnableKeyword("GLOBAL_SO_MODE_SCREEN_BLEND");
							Shader.DisableKeyword("GLOBAL_SO_MODE_MULTIPLY");
							Shader.DisableKeyword("GLOBAL_SO_MODE_OVERLAY");
							break;
						case ScreenOverlayKind.Multiply:
							Shader.DisableKeyword("GLOBAL_SO_MODE_ADDITIVE");
							Shader.DisableKeyword("GLOBAL_SO_MODE_SCREEN_BLEND");
							Shader.EnableKeyword("GLOBAL_SO_MODE_MULTIPLY");
							Shader.DisableKeyword("GLOBAL_SO_MODE_OVERLAY");
							break;
						default:
							DisableScreenOverlay();
							break;
					}
				}
				// Only x is used. The other three components are zeroed.
				Vector4 screen_overlay_param = new Vector4();
				screen_overlay_param.x	= ScreenOverlayIndensity;
				screen_overlay_param.y	= 0.0f;
				screen_overlay_param.z	= 0.0f;
				screen_overlay_param.w	= 0.0f;
				Shader.SetGlobalVector(propertyIDs[(int)ID._gScreenOverlayParam], screen_overlay_param);
			}
			else
			{
				if (ScreenOverlayModePrev != mode)
				{
					DisableScreenOverlay();
				}
			}

			ScreenOverlayModePrev = mode;
		}
		
		#region MonoBehaviourFunction

		protected override void Awake()
		{
			base.Awake();

			if(self != null)
			{
				// A newer instance replaces the older one. The whole GameObject of the previous
				// instance is destroyed, and its OnDestroy leaves self and the overlay alone because
				// self already points here.
				Destroy(self.gameObject);
			}
			self = this;
			// layerの初期化
			if(areaParameterlayerMask == -1)
			{
				// Computed only once per process because the mask is static.
				areaParameterlayerMask = 1 << LayerMask.NameToLayer("RenderAreaParameter");
			}

			// Enum.GetNames has one entry per member, so the array length matches the ID count.
			int length = System.Enum.GetNames(typeof(ID)).Length;
			propertyIDs = new int[length];
			for(int i = 0;i < length;++i)
			{
				propertyIDs[i] = Shader.PropertyToID(System.Enum.GetName(typeof(ID), i));
			}
			UpdateScreenOverlay();
		}
		
		/// <summary>
		/// Runs after Awake, so GetRenderAreaParameter returns null until this has run.
		/// </summary>
		private void Start()
		{
			// デフォルトエリアパラメータの取得
			defaultAreaParameter = GetComponent<RenderAreaParameter>();
			// コピー先のパラメータを作成しデフォルトパラメータで初期化する
			currentAreaParameter = gameObject.AddComponent<RenderAreaParameter>();
			if(currentAreaParameter != null)
			{
				// The two added components are disabled and driven only from this class's Update.
				// Both start as a copy of the default through MergeOverWrite.
				currentAreaParameter.enabled = false;
				currentAreaParameter.MergeOverWrite(defaultAreaParameter );
			}
			sourceAreaParameter = gameObject.AddComponent<RenderAreaParameter>();
			if(sourceAreaParameter != null)
			{
				sourceAreaParameter.enabled = false;
				sourceAreaParameter.MergeOverWrite(defaultAreaParameter );
			}
		}
		
		private void Update()
		{
			Shader.SetGlobalColor(propertyIDs[(int)ID._gCharacterMaskColor],
								  new Color(CharacterMaskColor.r, CharacterMaskColor.g,
								 		    CharacterMaskColor.b, CharacterMaskColor.a * characterMaskRate));

			Shader.SetGlobalColor(propertyIDs[(int)ID._gSnowTrailColor], SnowTrailColor);
			Shader.SetGlobalFloat(propertyIDs[(int)ID._gSnowTrailHeightOffset], SnowTrailHeightOffset);

			Shader.SetGlobalFloat(propertyIDs[(int)ID._gSnowGroundThickness], SnowGroundThickness);

			Shader.SetGlobalFloat(propertyIDs[(int)ID._gHeightFogBaseRate], HeightFogBaseRate);
			if(HeightFogBaseTexture != null)
			{
				Shader.SetGlobalTexture(propertyIDs[(int)ID._gHeightFogBaseTexture], HeightFogBaseTexture);
				Shader.EnableKeyword("GLOBAL_ENABLE_HEIGHT_FOG_TEXTURE");
			}
			else
			{
				Shader.DisableKeyword("GLOBAL_ENABLE_HEIGHT_FOG_TEXTURE");
			}
			Shader.SetGlobalVector(propertyIDs[(int)ID._gHeightFogBaseOffsetUV], HeightFogBaseOffsetUV);
			Shader.SetGlobalColor(propertyIDs[(int)ID._gHeightFogColor], HeightFogColor);
			Shader.SetGlobalFloat(propertyIDs[(int)ID._gHeightFogDensity], HeightFogDensity);

			if (RenderSystem.ReflectionBuffer != null)
			{
				Shader.SetGlobalTexture(propertyIDs[(int)ID._gReflectionTexture], RenderSystem.ReflectionBuffer);
			}
			Shader.SetGlobalFloat(propertyIDs[(int)ID._gReflectionFadeStart],ReflectionFadeStart);
			Shader.SetGlobalFloat(propertyIDs[(int)ID._gReflectionFadeLength],ReflectionFadeEnd - ReflectionFadeStart);

			Shader.SetGlobalColor(propertyIDs[(int)ID._gShadowMapColor], ShadowColor);
			
			Shader.SetGlobalFloat(propertyIDs[(int)ID._gLightProbesRate], LightProbesRate);

			UpdateScreenOverlay();

			// Scaling by TimeRate lets the shader clock slow down or stop together with the rest
			// of the scene.
			currentTime += Time.deltaTime * TimeRate;
			// For example, currentTime 10 is sent as _gTime (0.5, 10, 20, 30).
			Shader.SetGlobalVector(propertyIDs[(int)ID._gTime], new Vector4(currentTime / 20.0f, currentTime, currentTime * 2.0f, currentTime * 3.0f));
			// The sine and cosine components use periods that halve from x to w, with w being the
			// plain sin or cos of currentTime.
			Shader.SetGlobalVector(propertyIDs[(int)ID._gSinTime], new Vector4(Mathf.Sin(currentTime / 8.0f), Mathf.Sin(currentTime / 4.0f), Mathf.Sin(currentTime / 2.0f), Mathf.Sin(currentTime)));
			Shader.SetGlobalVector(propertyIDs[(int)ID._gCosTime], new Vector4(Mathf.Cos(currentTime / 8.0f), Mathf.Cos(currentTime / 4.0f), Mathf.Cos(currentTime / 2.0f), Mathf.Cos(currentTime)));

			Shader.SetGlobalVector(propertyIDs[(int)ID._gMapVertexAnimationVectorRate], new Vector4(MapVertexAnimationRate, MapVertexAnimationRate, MapVertexAnimationRate, 0));
			// A static setting, so it applies to every MapVertexAnimator at once.
			MapVertexAnimator.SpeedRate = MapVertexAnimationSpeed;

			// パラメータの更新
			if(sceneAreaParameters != null && sceneAreaParameters.Length > 0)
			{
				// 接触のあるエリアを列挙
				List<RenderAreaParameter> tmp_list = new List<RenderAreaParameter>();
				// Without a main camera no area can be hit, and the list holds only the default.
				if(RenderCameraMain.Camera != null)
				{
					RaycastHit	tmp;
					for(int j = 0;j < sceneAreaParameters.Length;++j)
					{
						// Hits are collected in the order of sceneAreaParameters, not by distance,
						// so a stable scene gives a stable list.
						if(sceneAreaColliders[j].Raycast(RenderCameraMain.Ray, out tmp, Mathf.Infinity))
						{
							tmp_list.Add(sceneAreaParameters[j]);
						}
					}
				}
				// shader毎で切り替えがなくなるように最終的な合成が行われるたびに末尾に追加する
				tmp_list.Add(defaultAreaParameter);
				// 現在のリストと、対象リストに差があるか確認する
				bool update_flag = false;
				// For example, the previous list [A, default] and the new list [default] differ in
				// length, so a re-merge follows.
				if(targetAreaParameters.Length == tmp_list.Count)
				{
					for(int i = 0;i < targetAreaParameters.Length;++i)
					{
						if(targetAreaParameters[i] != tmp_list[i])
						{
							update_flag = true;
							break;
						}
					}
				}
				else
				{
					update_flag = true;
				}
				// 差がある、または撤去されているときに更新をする
				if(update_flag)
				{
					targetAreaParameters = tmp_list.ToArray();
				}
				
				// パラメータの合成 //
				if(update_flag)
				{
					// Merges the hit areas first and the default last, starting from a cleared
					// source. This runs only when the list changed.
					sourceAreaParameter.ClearParameter();
					for(int i = 0;i < targetAreaParameters.Length;++i)
					{
						sourceAreaParameter.MergeUpdate(targetAreaParameters[i]);
					}
				}

				if(currentAreaParameter != null && sourceAreaParameter != null)
				{
					// Runs every frame even when nothing changed, so the current parameter keeps
					// blending with a fixed source.
					currentAreaParameter.Blend(sourceAreaParameter);
				}
			}
			if(currentAreaParameter != null)
			{
				// Runs even in scenes without areas, so the current parameter is applied every
				// frame.
				currentAreaParameter.UpdateParameter();
			}
		}
		
		protected override void OnDestroy()
		{
			base.OnDestroy();
			// Only the current instance clears the overlay keywords and texture. An older one
			// destroyed from a newer Awake leaves what the newer one has set.
			if(self == this)
			{
				DisableScreenOverlay();
				self = null;
			}
		}
		#endregion
		
		#region Function
		/// <summary>
		/// Unity calls this after a scene load. Only objects that have both a Collider and the
		/// RenderAreaParameter layer become areas; the rest are ignored.
		/// </summary>
		private void OnLevelWasLoaded(int level)
		{
			int layer = LayerMask.NameToLayer("RenderAreaParameter");
			// アタッチされてるかつれレイヤーが正しいエリア情報をすべて取得
			UnityEngine.Object[]	parameters  = FindObjectsOfType(typeof(RenderAreaParameter));
			List<RenderAreaParameter>	plst = new List<RenderAreaParameter>();
			List<Collider>				clst = new List<Collider>();
			foreach(RenderAreaParameter i in parameters)
			{
				if(i.GetComponent<Collider>() != null && i.gameObject.layer == layer)
				{
					plst.Add(i);
					clst.Add(i.GetComponent<Collider>());
				}
			}
			// 取れた場合は抽出
			if(plst.Count > 0)
			{
				sceneAreaParameters = plst.ToArray();
				sceneAreaColliders	= clst.ToArray();
			}
			else
			{
				// Null arrays make Update skip the area merge entirely.
				sceneAreaParameters = null;
				sceneAreaColliders	= null;
			}

			// Restarts the shader clock for each loaded level.
			currentTime = 0.0f;
		}

		/// <summary>
		/// These setters do nothing while no instance exists, so a value set before Awake is lost.
		/// </summary>
		public static void SetParameterFloat(ID id, float param)
		{
			if(self == null)
			{
				return;
			}
			int pid = self.propertyIDs[(int)id];
			Shader.SetGlobalFloat(pid, param);
		}
		public static void SetParameterColor(ID id, Color param)
		{
			if(self == null)
			{
				return;
			}
			int pid = self.propertyIDs[(int)id];
			Shader.SetGlobalColor(pid, param);
		}
		/// <summary>
		/// The fourth component is always sent as 0.
		/// </summary>
		public static void SetParameterVector3(ID id, Vector3 param)
		{
			if(self == null)
			{
				return;
			}
			int pid = self.propertyIDs[(int)id];
			Vector4	v4;
			v4.x	= param.x;
			v4.y	= param.y;
			v4.z	= param.z;
			v4.w	= 0.0f;
			Shader.SetGlobalVector(pid, v4);
		}
		public static void SetParameterVector4(ID id, Vector4 param)
		{
			if(self == null)
			{
				return;
			}
			int pid = self.propertyIDs[(int)id];
			Shader.SetGlobalVector(pid, param);
		}
		public static void SetParameterMatrix(ID id, Matrix4x4 param)
		{
			if(self == null)
			{
				return;
			}
			int pid = self.propertyIDs[(int)id];
			Shader.SetGlobalMatrix(pid, param);
		}
		public static void SetParameterTexture(ID id, Texture param)
		{
			if(self == null)
			{
				return;
			}
			int pid = self.propertyIDs[(int)id];
			Shader.SetGlobalTexture(pid, param);
		}
		
		/// <summary>
		/// Returns the blended parameter. It is null without an instance or before Start has run.
		/// </summary>
		public static RenderAreaParameter GetRenderAreaParameter()
		{
			if(self == null)
			{
				return null;
			}
			return self.currentAreaParameter;
		}


		#endregion
	}
}
