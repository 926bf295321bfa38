/*
 * Each frame casts a ray from the main camera through the mouse, and on any hit tints all of this
 * renderer's materials by the hit's texture coordinate.
 */
using UnityEngine;

namespace Elvezo.Sample
{
	public class DomaeHitTest : MonoBehaviour {
	
		void Awake() {

		}

		void Start() {
		}
	
		void Update() {

			RaycastHit hit = new RaycastHit();
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(ray, out hit))
			{
				foreach (Material m in GetComponent<Renderer>().materials)
				{
					m.color = new Color(hit.textureCoord.x, hit.textureCoord.y, 1, 1);
				}
			}
		}
	}
}//end namespace
