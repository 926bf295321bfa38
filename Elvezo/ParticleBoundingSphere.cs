/*
 * Turns particle renderers below this object on or off by testing a sphere, offset in local space,
 * against the main camera's planes. Awake keeps only renderers whose object has a ParticleSystem
 * and removes the component if none remain.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Elvezo
{
	public class ParticleBoundingSphere : MonoBehaviour {
		public Vector3		offset = Vector3.zero;
		public float		radius = 1.0f;
		private List<Renderer>	renderers;
		private int				isVisiblePrev = -1;
		private bool			isVisible = true;

		void Awake() {
			renderers = new List<Renderer>();
			Renderer[] r = GetComponentsInChildren<Renderer>();
			for(int i=0; i<r.Length; i++) {
				if (r[i].GetComponent<ParticleSystem>() == null) {
					continue;
				}
				renderers.Add(r[i]);
			}
			if (renderers.Count <= 0) {
				Destroy(this);
				return;
			}
		}

		void Start() {
		}
		
		void LateUpdate() {
			Vector3	v = transform.TransformPoint(offset);
			if (RenderCameraMain.TestPlanesSphere(v, radius)) {
				isVisible = true;
			}
			else {
				isVisible = false;
			}
			// isVisiblePrev starts at -1 so the first frame always applies a state; afterwards
			// renderers are written only when visibility changes.
			if (isVisiblePrev != 1 && isVisible) {
				for(int i=0; i<renderers.Count; i++) {
					renderers[i].enabled = true;
				}
				isVisiblePrev = 1;
			}
			else if (isVisiblePrev != 0 && !isVisible) {
				for(int i=0; i<renderers.Count; i++) {
					renderers[i].enabled = false;
				}
				isVisiblePrev = 0;
			}
		}
	}
}
