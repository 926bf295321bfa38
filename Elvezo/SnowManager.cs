/*
 * Keeps one live instance that multiplies three emission factors (area, event and battle) and
 * pushes the product to every EffectUnit tagged Snow found after each scene load. The static
 * properties read 1 and ignore writes while no instance exists; Replay restarts those units'
 * particles.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Elvezo
{
	public class SnowManager : MonoBehaviour
	{
		static SnowManager self = null;
		List<EffectUnit> effectUnit;

		float areaEmissionRate = 1.0f;
		float areaEmissionRatePrev = -1.0f;
		public static float AreaEmissionRate {
			get {
				if (self != null) {
					return self.areaEmissionRate;
				}
				return 1.0f;
			}
			set {
				if (self != null) {
					self.areaEmissionRate = value;
				}
			}
		}
		float eventEmissionRate = 1.0f;
		float eventEmissionRatePrev = -1.0f;
		public static float EventEmissionRate {
			get {
				if (self != null) {
					return self.eventEmissionRate;
				}
				return 1.0f;
			}
			set {
				if (self != null) {
					self.eventEmissionRate = value;
				}
			}
		}
		float battleEmissionRate = 1.0f;
		float battleEmissionRatePrev = -1.0f;
		public static float BattleEmissionRate {
			get {
				if (self != null) {
					return self.battleEmissionRate;
				}
				return 1.0f;
			}
			set {
				if (self != null) {
					self.battleEmissionRate = value;
				}
			}
		}

		/// <summary>
		/// Start
		/// </summary>
		void Start() {
			// A newer instance replaces the old one and destroys the old instance's whole
			// GameObject.
			if (self != null) {
				Destroy(self.gameObject);
			}
			self = this;
		}
		/// <summary>
		/// Update
		/// </summary>
		void Update() {
			if (areaEmissionRatePrev != areaEmissionRate
			|| eventEmissionRatePrev != eventEmissionRate
			|| battleEmissionRatePrev != battleEmissionRate
			) {
				// Before the first scene load the list is null, yet the previous values are still
				// recorded, so nothing is pushed until a factor changes or a load resets them.
				if (effectUnit != null) {
					// Example: area 0.5, event 1 and battle 0.4 give 0.2, which each unit
					// multiplies with its own base emission and temperature rate.
					float emissionRate = areaEmissionRate * eventEmissionRate * battleEmissionRate;
					for(int i=0; i<effectUnit.Count; i++) {
						effectUnit[i].SetEmissionRate(emissionRate);
					}
				}
				areaEmissionRatePrev = areaEmissionRate;
				eventEmissionRatePrev = eventEmissionRate;
				battleEmissionRatePrev = battleEmissionRate;
			}
		}
		/// <summary>
		/// OnDestroy
		/// </summary>
		void OnDestroy() {
			if (self == this) {
				self = null;
			}
		}
		/// <summary>
		/// Sceneロード時の処理
		/// </summary>
		void OnLevelWasLoaded(int level) {
			areaEmissionRate = 1.0f;
			// Previous values reset to -1 so the next Update pushes the product even if the
			// factors equal the old ones.
			areaEmissionRatePrev = -1.0f;
			eventEmissionRate = 1.0f;
			eventEmissionRatePrev = -1.0f;
			battleEmissionRate = 1.0f;
			battleEmissionRatePrev = -1.0f;
			// 現在のSceneを取得しEffectUnitをtagが「Snow」のEffectUnitをListに格納する。
			if (effectUnit == null) {
				effectUnit = new List<EffectUnit>();
			}
			effectUnit.Clear();
        	// FindObjectsOfType returns only active objects, so units inactive at load time are
        	// not controlled.
        	UnityEngine.Object[] effect = GameObject.FindObjectsOfType(typeof(EffectUnit));
	        foreach (EffectUnit obj in effect) {
				if (obj.effectTag == EffectUnit.Tag.Snow) {
					effectUnit.Add(obj);
				}
			}
		}
		/// <summary>
		/// パーティクルの再スタート
		/// </summary>
		public static void Replay() {
			if (self == null) {
				return;
			}
			if (self.effectUnit != null) {
				for(int i=0; i<self.effectUnit.Count; i++) {
					self.effectUnit[i].ReplayParticle();
				}
			}
		}
	}
}
