using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Elvezo
{
	/// <summary>
	/// A scroll list of any length shown with a fixed pool of item rows. Row n of the list sits in
	/// pool item n % poolSize at y = -n * itemHeight; as the content scrolls, the pool items are
	/// moved so that they cover the rows from the top of the view downward. Components on this
	/// object that implement IInfiniteScrollSetup hear when the pool is built and when an item
	/// is moved to another row.
	/// </summary>
	public class InfiniteScroll : MonoBehaviour
	{
		[SerializeField]
		private RectTransform m_itemBase;			// 複製する項目
		[SerializeField]
		private int m_instantiateItemCount = 9;		// 作る項目の数

		[HideInInspector]
		public List<RectTransform> m_itemList = new List<RectTransform>();

		private RectTransform content;
		private float itemHeight;
		// 今並べている先頭の行(並べ直しが要るときはint.MinValue)
		private int currentFirstRow = int.MinValue;

		/// <summary>
		/// 項目を作り、先頭から並べる。作るのは最初の1回だけ
		/// </summary>
		public void Initialize()
		{
			if (m_itemList.Count > 0 || m_itemBase == null)
			{
				return;
			}
			ScrollRect scrollRect = GetComponentInParent<ScrollRect>();
			content = (scrollRect != null && scrollRect.content != null) ? scrollRect.content : m_itemBase.parent as RectTransform;
			itemHeight = m_itemBase.sizeDelta.y;

			for (int i = 0; i < m_instantiateItemCount; i++)
			{
				RectTransform item = Instantiate(m_itemBase);
				item.SetParent(content, false);
				item.name = m_itemBase.name + i;
				item.gameObject.SetActive(true);
				m_itemList.Add(item);
			}
			// The template stays as the source of copies only.
			m_itemBase.gameObject.SetActive(false);

			IInfiniteScrollSetup[] setups = GetComponents<IInfiniteScrollSetup>();
			for (int i = 0; i < setups.Length; i++)
			{
				setups[i].OnPostSetupItems();
			}

			currentFirstRow = int.MinValue;
			Update();
		}

		/// <summary>
		/// 使う項目をこの並びにし、次のUpdateで並べ直す
		/// </summary>
		public void Reset<T>(List<T> items) where T : Component
		{
			m_itemList.Clear();
			for (int i = 0; i < items.Count; i++)
			{
				m_itemList.Add(items[i].transform as RectTransform);
			}
			currentFirstRow = int.MinValue;
		}

		/// <summary>
		/// スクロール位置に合わせて項目を並べる
		/// </summary>
		public void Update()
		{
			if (content == null || m_itemList.Count == 0 || itemHeight <= 0f)
			{
				return;
			}
			// The content's y grows as the list scrolls down.
			int first = Mathf.FloorToInt(content.anchoredPosition.y / itemHeight);
			if (first < 0)
			{
				first = 0;
			}
			if (first == currentFirstRow)
			{
				return;
			}
			currentFirstRow = first;

			IInfiniteScrollSetup[] setups = GetComponents<IInfiniteScrollSetup>();
			int count = m_itemList.Count;
			for (int row = first; row < first + count; row++)
			{
				RectTransform item = m_itemList[row % count];
				float y = -row * itemHeight;
				if (item.anchoredPosition.y == y)
				{
					continue;
				}
				item.anchoredPosition = new Vector2(item.anchoredPosition.x, y);
				for (int i = 0; i < setups.Length; i++)
				{
					setups[i].OnUpdateItem(row, item.gameObject);
				}
			}
		}
	}
}
