using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Elvezo
{
	/// <summary>
	/// A panel of the battle result: the exp panel (one text), the panel of dropped items (a row
	/// per item, with a mark when more dropped than it has rows) or the game over panel. Each
	/// opens and closes with an animation of its own.
	/// </summary>
	public class UiResultCommon : UiBaseMonoBehaviour
	{
		private const string ANIME_NAME_GAMEOVER_IN = "ui_btlres_gameover_in";
		private const string ANIME_NAME_GAMEOVER_OUT = "ui_btlres_gameover_out";

		[SerializeField]
		private Text text;					// 経験値・ゲームオーバーの文章
		[SerializeField]
		private Text[] itemNames;			// 獲得アイテム名
		[SerializeField]
		private Text[] itemNums;			// 獲得数
		[SerializeField]
		private GameObject moreMark;		// 表示しきれない時の印

		public bool isShowing { get; private set; }

		public void Init()
		{
			Close();
		}

		public void Init_Gameover()
		{
			Close();
		}

		public void SetText(string _text)
		{
			if (text != null)
			{
				text.text = _text;
			}
		}

		/// <summary>
		/// 表示してアニメを最後まで再生する
		/// </summary>
		public IEnumerator OpenAndAnime(string _animeName)
		{
			gameObject.SetActive(true);
			isShowing = true;
			yield return GameManager.StartIE(PlayAnime(_animeName));
		}

		/// <summary>
		/// アニメを最後まで再生して閉じる
		/// </summary>
		public IEnumerator CloseAndAnime(string _animeName)
		{
			yield return GameManager.StartIE(PlayAnime(_animeName));
			Close();
		}

		public void Close()
		{
			isShowing = false;
			gameObject.SetActive(false);
		}

		/// <summary>
		/// 獲得アイテムを並べる。並べるために表示し、1フレーム待つ
		/// </summary>
		/// <param name="_isOver">行に収まらないほど獲得したか</param>
		public IEnumerator SetupItem(bool _isOver)
		{
			gameObject.SetActive(true);
			isShowing = true;

			List<HaveItemInfo> items = BattleManager.GetBattleItemList;
			int rows = itemNames == null ? 0 : itemNames.Length;
			for (int i = 0; i < rows; i++)
			{
				ItemData data = null;
				bool isShow = i < items.Count && ParameterManager.GetItemData(items[i].itemId, out data) && data != null;
				if (itemNames[i] != null)
				{
					itemNames[i].gameObject.SetActive(isShow);
					itemNames[i].text = isShow ? UiCommon.GetItemFontIcon(data) + data.param.name : string.Empty;
				}
				if (itemNums != null && i < itemNums.Length && itemNums[i] != null)
				{
					itemNums[i].gameObject.SetActive(isShow);
					itemNums[i].text = isShow ? UiCommon.FONT_MULTIPLICATION + items[i].haveNum : string.Empty;
				}
			}
			if (moreMark != null)
			{
				moreMark.SetActive(_isOver);
			}
			yield return null;
		}

		/// <summary>
		/// ゲームオーバーを表示する
		/// </summary>
		public IEnumerator PlayGameOver()
		{
			yield return GameManager.StartIE(OpenAndAnime(ANIME_NAME_GAMEOVER_IN));
		}

		/// <summary>
		/// ゲームオーバーを閉じる
		/// </summary>
		public IEnumerator EndGameOver()
		{
			yield return GameManager.StartIE(CloseAndAnime(ANIME_NAME_GAMEOVER_OUT));
		}

		private IEnumerator PlayAnime(string _animeName)
		{
			if (animator == null)
			{
				yield break;
			}
			animator.enabled = true;
			yield return GameManager.StartIE(animator.UiPlay(_animeName));
			animator.enabled = false;
		}
	}
}
