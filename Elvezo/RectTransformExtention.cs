/*
 * Extension methods that change one part of a RectTransform's anchoredPosition or sizeDelta and
 * keep the rest, each by reading the Vector2, editing it and assigning it back.
 */
using UnityEngine;

namespace Elvezo
{
	/// <summary>
	/// Setting single components of a RectTransform's anchored position and size.
	/// </summary>
	public static class RectTransformExtention
	{
		public static void SetAnchoredPosition( this RectTransform rectTransform, float x, float y )
		{
			rectTransform.anchoredPosition = new Vector2( x, y );
		}

		public static void SetAnchoredPositionX( this RectTransform rectTransform, float x )
		{
			// anchoredPosition returns a Vector2 copy, so changing pos.x alone would do nothing
			// until pos is assigned back.
			Vector2 pos = rectTransform.anchoredPosition;
			pos.x = x;
			rectTransform.anchoredPosition = pos;
		}

		public static void SetAnchoredPositionY( this RectTransform rectTransform, float y )
		{
			Vector2 pos = rectTransform.anchoredPosition;
			pos.y = y;
			rectTransform.anchoredPosition = pos;
		}

		public static void SetSizeDelta( this RectTransform rectTransform, float x, float y )
		{
			rectTransform.sizeDelta = new Vector2( x, y );
		}

		public static void SetSizeDeltaY( this RectTransform rectTransform, float y )
		{
			Vector2 size = rectTransform.sizeDelta;
			size.y = y;
			rectTransform.sizeDelta = size;
		}
	}
}
