/*
 * Each LateUpdate tests the public world-space bounds against the main render camera and switches
 * the renderers on this object and its children on or off to match. The renderers are gathered
 * once in Start. dispFlag holds the last state (-1 before the first test), so renderers are
 * toggled only when the result changes.
 */
using UnityEngine;

namespace Elvezo {
//---------------------------------------------------------------------------------------------------
/** Box Culling
 */
public class BoxCuller : MonoBehaviour {
	private Renderer[]		renderers;
	public Bounds			bounds;

	private int				dispFlag = -1;

	void Start()
	{
		renderers = GetComponentsInChildren<Renderer>();
	}

	void LateUpdate()
	{
		bool result = RenderCameraMain.TestPlanesAABB(bounds);

		if (result && dispFlag != 1) {
			for (int i = 0; i < renderers.Length; i++) {
				renderers[i].enabled = true;
			}
			dispFlag = 1;
		} else if (!result && dispFlag != 0) {
			for (int i = 0; i < renderers.Length; i++) {
				renderers[i].enabled = false;
			}
			dispFlag = 0;
		}
	}
};

};	// namespace Elvezo
