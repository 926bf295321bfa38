using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Elvezo
{
	/// <summary>
	/// The button guide of a window: a button icon and its label. The icon follows the pad or
	/// keyboard guide setting and plays a push animation when its button is pressed.
	/// </summary>
	public class UiButtonGuide : UiBaseMonoBehaviour
	{
		private const string ANIME_NAME_PUSH = "ui_camite_but_01";

		[SerializeField]
		private Image icon;					// ボタンのアイコン
		[SerializeField]
		private string textureName;			// パッドのボタン画像名
		[SerializeField]
		private Text text;					// 説明
		[SerializeField]
		private Animator iconAnime;			// 押された時のアニメ

		private CanvasGroup _canvasGroup;
		public CanvasGroup canvasGroup
		{
			get
			{
				if (_canvasGroup == null)
				{
					_canvasGroup = GetComponent<CanvasGroup>();
				}
				return _canvasGroup;
			}
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public void Initializa()
		{
			if (iconAnime != null)
			{
				iconAnime.enabled = false;
			}
			SetIcon();
		}

		/// <summary>
		/// ウィンドウを開いた時。操作ガイドの設定が変わっていればアイコンを替え、不透明に戻す
		/// </summary>
		public void OpenLogic()
		{
			SetIcon();
			if (canvasGroup != null)
			{
				canvasGroup.alpha = 1f;
			}
		}

		public void SetText(string _text)
		{
			if (text != null)
			{
				text.text = _text;
			}
		}

		/// <summary>
		/// 押された時のアニメを再生する
		/// </summary>
		public void PlayIconAnime()
		{
			if (iconAnime == null || !gameObject.activeInHierarchy)
			{
				return;
			}
			StartCoroutine(PlayIconAnimeCoroutine());
		}

		private IEnumerator PlayIconAnimeCoroutine()
		{
			iconAnime.enabled = true;
			yield return StartCoroutine(iconAnime.UiPlay(ANIME_NAME_PUSH));
			iconAnime.enabled = false;
		}

		private void SetIcon()
		{
			if (icon == null || textureName.IsNullOrEmpty())
			{
				return;
			}
			string name = UiCommon.ChangeTextureName(textureName);
			icon.rectTransform.sizeDelta = UiCommon.GetButtonIconSize(icon, name);
			icon.sprite = UiCommon.GetSprite(name);
		}
	}
}
