/*
 * Holds per-scene render facts gathered in one scan. The scan checks whether any EffectUnit draws
 * to the map texture and whether RenderGlobalParameter has visible height fog. It also checks
 * whether any material selects snow trails, and builds the combined bounds of the ground
 * renderers. Instance creates a holder object on demand; Awake makes the newest component the
 * instance and scans at once, and initFlag blocks rescans until it is cleared.
 */
using UnityEngine;

namespace Elvezo
{
	[ExecuteInEditMode]
	public class RenderSceneConfig : MonoBehaviour
	{
		/// <summary>
		/// Adding the component runs Awake, which assigns instance before the getter returns it.
		/// </summary>
		public static RenderSceneConfig Instance
		{
			get
			{
				if (instance == null) {
					var obj = new GameObject("RenderSceneConfig");
					obj.AddComponent<RenderSceneConfig>();
				}
				return instance;
			}
		}

		private static RenderSceneConfig instance = null;
		public bool initFlag = false;
		public bool useHeightFog = false;
		public bool useMapTextureEffect = false;
		public bool useSnowTrail = false;
		public bool hasGround = false;
		public Bounds groundBounds = new Bounds();

		private void UpdateSceneConfig()
		{
			if (this.initFlag == true) {
				return;
			}
			this.initFlag = true;

			// MapTextureEffect.
			this.useMapTextureEffect = false;
			var allobjs = FindObjectsOfType(typeof(EffectUnit));
			foreach (EffectUnit ec in allobjs) {
				if (ec.drawLayer == EffectUnit.DrawLayer.MapTexture) {
					this.useMapTextureEffect = true;
					break;
				}
			}

			// HeightFogEffect.
			this.useHeightFog = false;
			RenderGlobalParameter rgp = FindObjectOfType(typeof(RenderGlobalParameter)) as RenderGlobalParameter;
			if (rgp != null && rgp.HeightFogBaseRate > 0.0f && rgp.HeightFogColor.a > 0.0f) {
				this.useHeightFog = true;
			}

			// SnowTrailEffect.
			this.useSnowTrail = false;
			this.hasGround = false;
			this.groundBounds = new Bounds();
			var allobjs2 = FindObjectsOfType(typeof(Renderer));
			foreach (Renderer r in allobjs2) {
				foreach (Material m in r.sharedMaterials) {
					// For each material of each renderer, one of two ShaderDefine Map function
					// values turns on snow trails, and any enabled Map function adds the
					// renderer's bounds to the ground.
					if (ShaderDefine.GetFunction(m, ShaderDefine.Category.Map, 896ul) == 384ul || ShaderDefine.GetFunction(m, ShaderDefine.Category.Map, 896ul) == 512ul) {
						this.useSnowTrail = true;
					}
					if (ShaderDefine.IsEnabled(m, ShaderDefine.Category.Map, 896ul) == true) {
						if (this.hasGround == false) {
							// The first ground renderer seeds the box from its own corners, so the
							// world origin is not included.
							this.groundBounds = new Bounds(r.bounds.min, Vector3.zero);
							this.groundBounds.Encapsulate(r.bounds.max);
							this.hasGround = true;
						} else {
							this.groundBounds.Encapsulate(r.bounds);
						}
					}
				}
			}
		}

		void Awake()
		{
			// A newer component replaces the previous instance and destroys it.
			if (instance != null) {
				Destroy(instance);
				instance = null;
			}
			instance = this;

			UpdateSceneConfig();
		}

		void Update()
		{
			UpdateSceneConfig();
		}

		void OnDestroy()
		{
			if (instance == this) {
				instance = null;
			}
		}
	}
}
