/*
 * Drives an effect light whose range, color and intensity each come either from a constant or from
 * an animation curve, and publishes the result as two global shader vectors. All instances share a
 * static registry: Awake and OnEnable register the light, OnDisable and OnDestroy remove it, and
 * each change re-evaluates a global shader keyword. Awake also builds one curve player for each
 * curve that is set, and OnEnable resets them. Each Update first advances the players, then
 * evaluates them into a position-plus-range vector and a premultiplied color.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Elvezo
{
	/// <summary>
	/// 落雷用
	/// </summary>
	public class EffectLight : PauseMonoBehaviour
	{
		/// <summary>
		/// Chooses, per property, between the constant field and its curve; Curve falls back to the
		/// constant when the matching curve was not set.
		/// </summary>
		public enum Mode {
			Constant = 0,
			Curve,
		};

		/// <summary>
		/// When true, the light still computes its parameters but never writes the global vectors,
		/// and it does not count toward enabling the global keyword.
		/// </summary>
		public bool characterOnly;

		public Mode rangeMode;
		public float range = 10.0f;
		public AnimationCurve rangeCurve;

		public Mode colorMode;
		public Color color = Color.white;
		public AnimationCurve colorRCurve;
		public AnimationCurve colorGCurve;
		public AnimationCurve colorBCurve;
		public AnimationCurve colorACurve;
		

		public Mode intensityMode;
		public float intensity = 1.0f;
		public AnimationCurve intensityCurve;

		enum CurveKind {
			Range = 0,
			ColorR,
			ColorG,
			ColorB,
			ColorA,
			Intensity,
		};
		/// <summary>
		/// One slot per CurveKind, indexed by casting the kind; a slot stays null when its curve
		/// field was null at creation.
		/// </summary>
		AnimationCurvePlayer[] curvePlayer;

		// 0 : gEffectLightPosition
		// 1 : gEffectLightColor
		Vector4[] shader_param;

		/// <summary>
		/// Shared by every instance and created lazily, so it outlives any single light.
		/// </summary>
		private static List<EffectLight> lightList = null;

		void CreateLightList()
		{
			if( lightList != null ) return;
			lightList = new List<EffectLight>();
		}

		/// <summary>
		/// Enables the keyword if at least one registered light has characterOnly false; an empty
		/// list disables it. A later change to characterOnly is picked up only when an instance is
		/// next added or removed.
		/// </summary>
		void UpdateGlobalShaderKeyword()
		{
			if( lightList == null ) return;
			var flag = false;
			foreach( var i in lightList )
			{
				if( i.characterOnly == false )
				{
					flag = true;
					break;
				}
			}
			if( flag ) Shader.EnableKeyword( "GLOBAL_EFFECT_LIGHT_ENABLE" );
			else Shader.DisableKeyword( "GLOBAL_EFFECT_LIGHT_ENABLE" );
		}

		void AddLightList()
		{
			CreateLightList();
			if( lightList == null ) return;
			// Awake and OnEnable both register the light, so the Contains check keeps one entry
			// per instance.
			if( lightList.Contains(this) == false ) lightList.Add( this );
			UpdateGlobalShaderKeyword();
		}

		void RemoveLightList()
		{
			CreateLightList();
			if( lightList == null ) return;
			lightList.Remove( this );
			UpdateGlobalShaderKeyword();
		}

		void UpdateShaderParameter()
		{
			if( shader_param == null )
			{
				shader_param = new Vector4[2];
				if( shader_param == null ) return;
			}
			// 色そのものはメインテクスチャに流れ込んできてるので
			// 乗算で色を決めます。光れ！
			shader_param[0].x = transform.position.x;
			shader_param[0].y = transform.position.y;
			shader_param[0].z = transform.position.z;
			if( rangeMode == Mode.Curve && curvePlayer != null && curvePlayer[(int)CurveKind.Range] != null )
			{
				shader_param[0].w = curvePlayer[(int)CurveKind.Range].Evaluate();
			}
			else
			{
				shader_param[0].w = range;
			}
			// Curve color needs all four channel players; if any one is missing, the whole color
			// comes from the constant.
			if( colorMode == Mode.Curve
				&& curvePlayer != null && curvePlayer[(int)CurveKind.ColorR] != null
				&& curvePlayer[(int)CurveKind.ColorG] != null
				&& curvePlayer[(int)CurveKind.ColorB] != null
				&& curvePlayer[(int)CurveKind.ColorA] != null )
			{
				shader_param[1].x = curvePlayer[(int)CurveKind.ColorR].Evaluate();
				shader_param[1].y = curvePlayer[(int)CurveKind.ColorG].Evaluate();
				shader_param[1].z = curvePlayer[(int)CurveKind.ColorB].Evaluate();
				shader_param[1].w = curvePlayer[(int)CurveKind.ColorA].Evaluate();
			}
			else
			{
				shader_param[1].x = color.r;
				shader_param[1].y = color.g;
				shader_param[1].z = color.b;
				shader_param[1].w = color.a;
			}
			float intensityFactor = 0.0f; ;
			if( intensityMode == Mode.Curve && curvePlayer != null && curvePlayer[(int)CurveKind.Intensity] != null )
			{
				intensityFactor = curvePlayer[(int)CurveKind.Intensity].Evaluate();
			}
			else
			{
				intensityFactor = intensity;
			}
			// Scales RGB by alpha times intensity, then clears w. Color (1, 0.5, 0, 0.5) with
			// intensity 2 gives a factor of 1 and a result of (1, 0.5, 0, 0); opaque white with
			// intensity 2 gives (2, 2, 2, 0).
			shader_param[1] *= (shader_param[1].w * intensityFactor);
			shader_param[1].w = 0.0f;
			if( characterOnly == false )
			{
				RenderGlobalParameter.SetParameterVector4( RenderGlobalParameter.ID._gEffectLightPosition, shader_param[0] );
				RenderGlobalParameter.SetParameterVector4( RenderGlobalParameter.ID._gEffectLightColor,    shader_param[1] );
			}
		}

		void CreateCurvePlayers()
		{
			// Players are built once, so curves assigned later are ignored.
			if( curvePlayer != null ) return;

			// Sized from the CurveKind name count, six entries, so the array matches the enum.
			curvePlayer = new AnimationCurvePlayer[System.Enum.GetNames(typeof(CurveKind)).Length];
			if( curvePlayer != null )
			{
				for( int i = 0; i < curvePlayer.Length; i++ ) curvePlayer[i] = null;
				if( rangeCurve != null ) { curvePlayer[(int)CurveKind.Range] = new AnimationCurvePlayer(); curvePlayer[(int)CurveKind.Range].Init( rangeCurve, false ); }
				if( colorRCurve != null ){ curvePlayer[(int)CurveKind.ColorR] = new AnimationCurvePlayer(); curvePlayer[(int)CurveKind.ColorR].Init( colorRCurve, false ); }
				if( colorGCurve != null ){ curvePlayer[(int)CurveKind.ColorG] = new AnimationCurvePlayer(); curvePlayer[(int)CurveKind.ColorG].Init( colorGCurve, false ); }
				if( colorBCurve != null ){ curvePlayer[(int)CurveKind.ColorB] = new AnimationCurvePlayer(); curvePlayer[(int)CurveKind.ColorB].Init( colorBCurve, false ); }
				if( colorACurve != null ){ curvePlayer[(int)CurveKind.ColorA] = new AnimationCurvePlayer(); curvePlayer[(int)CurveKind.ColorA].Init( colorACurve, false ); }
				if( intensityCurve != null ){ curvePlayer[(int)CurveKind.Intensity] = new AnimationCurvePlayer(); curvePlayer[(int)CurveKind.Intensity].Init( intensityCurve, false ); }
			}
		}

		void PlayCurvePlayers()
		{
			if( curvePlayer == null ) return;
			for( int i = 0; i < curvePlayer.Length; i++ )
			{
				// Advances each player by the frame delta scaled by TimeRate; Update calls this
				// before UpdateShaderParameter evaluates the players.
				if( curvePlayer[i] != null ) curvePlayer[i].Play( Time.deltaTime * TimeRate );
			}
		}

		void ResetCurvePlayers()
		{
			if( curvePlayer == null ) return;
			for( int i = 0; i < curvePlayer.Length; i++ )
			{
				if( curvePlayer[i] != null ) curvePlayer[i].Reset();
			}
		}

		protected override void Awake()
		{
			base.Awake();

			AddLightList();
			CreateCurvePlayers();
		}

		void Start()
		{
		}

		void Update()
		{
			PlayCurvePlayers();
			UpdateShaderParameter();
		}

		void OnEnable()
		{
			AddLightList();
			// Resets each player every time the light is enabled, after it is registered.
			ResetCurvePlayers();
		}

		void OnDisable()
		{
			RemoveLightList();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			RemoveLightList();
		}
	}
}
