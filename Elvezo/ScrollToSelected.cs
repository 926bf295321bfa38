/*
 * Update eases the content toward the target every frame, and ForceSetScrollToSelected jumps there
 * in one step. Both rely on GetTargetPosition, which measures offsets downward from the content's
 * top edge so that they match content.anchoredPosition.y, and on SetScrollPosition, which also
 * moves the vertical scrollbar. Nothing moves unless the selected object is a RectTransform below
 * the content in the hierarchy and part of it lies outside the view.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Elvezo
{
	/// <summary>
	/// Keeps the selected item of a vertical scroll list in view: when the EventSystem's selected
	/// object lies in the list's content above or below the visible part, the content scrolls
	/// (eased each frame, or at once with ForceSetScrollToSelected) until it is just inside.
	/// </summary>
	[RequireComponent(typeof(ScrollRect))]
	public class ScrollToSelected : MonoBehaviour
	{
		[SerializeField]
		private float scrollSpeed = 10f;		// 1秒あたりに詰める割合

		private ScrollRect scrollRect;

		private void Awake()
		{
			scrollRect = GetComponent<ScrollRect>();
		}

		private void Update()
		{
			float target;
			if (GetTargetPosition(out target))
			{
				float now = scrollRect.content.anchoredPosition.y;
				// Lerp with t = scrollSpeed * deltaTime closes that fraction of the remaining gap
				// each frame; at speed 10 and 60 fps, t is about 0.17. Clamp01 makes a long frame
				// land on the target.
				SetScrollPosition(Mathf.Lerp(now, target, Mathf.Clamp01(scrollSpeed * Time.deltaTime)));
			}
		}

		/// <summary>
		/// 選択中の項目が見える位置まで即座にスクロールする
		/// </summary>
		public void ForceSetScrollToSelected()
		{
			// Fetched here too, because this can be called before Awake has run.
			if (scrollRect == null)
			{
				scrollRect = GetComponent<ScrollRect>();
			}
			float target;
			if (GetTargetPosition(out target))
			{
				SetScrollPosition(target);
			}
		}

		/// <summary>
		/// 選択中の項目を表示するのに必要なスクロール量(コンテンツ上端から下向き)。動かす必要が無ければfalse
		/// </summary>
		private bool GetTargetPosition(out float target)
		{
			target = 0f;
			RectTransform content = scrollRect.content;
			if (content == null || EventSystem.current == null)
			{
				return false;
			}
			GameObject selected = EventSystem.current.currentSelectedGameObject;
			if (selected == null)
			{
				return false;
			}
			RectTransform item = selected.transform as RectTransform;
			if (item == null || !IsInContent(item, content))
			{
				return false;
			}

			Rect contentRect = content.rect;
			float contentTop = contentRect.y + contentRect.height;
			Vector3 pivot = content.InverseTransformPoint(item.position);
			Rect itemRect = item.rect;
			// pivot.y plus the item's rect gives its edges in content space; subtracting them from
			// contentTop turns them into downward distances, so itemTop is less than itemBottom.
			float itemTop = contentTop - (pivot.y + itemRect.y + itemRect.height);
			float itemBottom = contentTop - (pivot.y + itemRect.y);

			float viewHeight = ((RectTransform)scrollRect.transform).rect.height;
			float offset = content.anchoredPosition.y;
			if (itemTop < offset)
			{
				target = itemTop;
			}
			else if (itemBottom > offset + viewHeight)
			{
				target = itemBottom - viewHeight;
			}
			else
			{
				return false;
			}
			// Kept inside the scroll range; content shorter than the view gives a range of 0, so
			// the target becomes 0.
			target = Mathf.Clamp(target, 0f, Mathf.Max(0f, contentRect.height - viewHeight));
			return true;
		}

		private void SetScrollPosition(float y)
		{
			RectTransform content = scrollRect.content;
			content.anchoredPosition = new Vector2(content.anchoredPosition.x, y);

			// スクロールバーは1が最上部
			if (scrollRect.verticalScrollbar != null)
			{
				float range = content.rect.height - ((RectTransform)scrollRect.transform).rect.height;
				// The scrollbar runs from 1 at the top to 0 at the bottom; e.g. range 400 and y
				// 100 give 0.75.
				scrollRect.verticalScrollbar.value = range > 0f ? 1f - y / range : 1f;
			}
		}

		private static bool IsInContent(Transform item, Transform content)
		{
			for (Transform t = item.parent; t != null; t = t.parent)
			{
				if (t == content)
				{
					return true;
				}
			}
			return false;
		}
	}
}
