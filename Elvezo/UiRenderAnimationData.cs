using UnityEngine;

namespace Elvezo
{
	/// <summary>
	/// A colour that an animation writes; UiRenderImage and RenderText multiply their material by
	/// it while it is not white.
	/// </summary>
	public class UiRenderAnimationData : MonoBehaviour
	{
		public Color color = Color.white;
	}
}
