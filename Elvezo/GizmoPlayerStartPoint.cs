/*
 * Draws an editor-only marker at the object's position: an icon raised by length on the world up
 * axis, a red arrow of width along the object's forward axis with a two-line head, a red line down
 * along local down, a small red V at the base and a yellow wire sphere of radius size.
 */
using UnityEngine;

public class GizmoPlayerStartPoint : MonoBehaviour
{
	[SerializeField]
	private bool icon_fix = false;

	[SerializeField]
	private float length = 1f;

	[SerializeField]
	private float width = 0.5f;

	[SerializeField]
	private float leaf = 0.5f;

	[SerializeField]
	private float size = 0.5f;

	[SerializeField]
	private string icon_file = "gizmo_icon_player_start.psd";

	private void OnDrawGizmos()
	{
		Vector3 position = base.transform.position;
		// Arrowhead and base lines scale with leaf: with leaf 0.5, leafSize is 0.1 and leafSide
		// 0.06, so each head line runs 0.1 back and 0.06 sideways in local space.
		float leafSize = leaf * 0.2f;
		float leafBack = leafSize * -1f;
		float leafSide = leafSize * 0.6f;
		float leafOtherSide = leafSide * -1f;
		Vector3 headOffset = new Vector3(0f, length, 0f);
		Vector3 headPosition = position + headOffset;
		Gizmos.DrawIcon(headPosition, icon_file, icon_fix);
		Gizmos.color = Color.red;
		Vector3 direction = base.transform.TransformDirection(Vector3.forward) * width;
		Gizmos.DrawRay(headPosition, direction);
		Vector3 tipPosition = headPosition + base.transform.forward * width;
		Vector3 direction2 = base.transform.TransformDirection(new Vector3(leafSide, 0f, leafBack));
		Gizmos.DrawRay(tipPosition, direction2);
		direction2 = base.transform.TransformDirection(new Vector3(leafOtherSide, 0f, leafBack));
		Gizmos.DrawRay(tipPosition, direction2);
		direction = base.transform.TransformDirection(Vector3.down) * length;
		Gizmos.DrawRay(headPosition, direction);
		direction2 = base.transform.TransformDirection(new Vector3(leafSide, leafSize, 0f));
		Gizmos.DrawRay(position, direction2);
		direction2 = base.transform.TransformDirection(new Vector3(leafOtherSide, leafSize, 0f));
		Gizmos.DrawRay(position, direction2);
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(position, size);
	}
}
