using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Elvezo
{
	/// <summary>
	/// Fades over time. With a CanvasGroup on the object its alpha is faded (a window fading in
	/// and out as a whole); otherwise the colour of the Graphic is set and its alpha faded (a
	/// cover over the screen, black or any colour).
	/// </summary>
	public class UiFadeInOut : MonoBehaviour
	{
		[SerializeField]
		private Graphic image;				// 画面を覆う画像

		private CanvasGroup canvasGroup;

		// フェード中
		public bool fading { get; private set; }

		// 覆いきっている(不透明になっている)
		public bool BlackOut { get; private set; }

		public void Initialize()
		{
			canvasGroup = GetComponent<CanvasGroup>();
			if (image == null)
			{
				image = GetComponent<Graphic>();
			}
			fading = false;
			BlackOut = Alpha >= 1f;
		}

		private float Alpha
		{
			get
			{
				if (canvasGroup != null) { return canvasGroup.alpha; }
				if (image != null) { return image.color.a; }
				return 0f;
			}
			set
			{
				if (canvasGroup != null)
				{
					canvasGroup.alpha = value;
				}
				else if (image != null)
				{
					Color color = image.color;
					color.a = value;
					image.color = color;
				}
			}
		}

		/// <summary>
		/// 覆いを外す(透明にする)
		/// </summary>
		public IEnumerator FadeInCoroutine(float fadeTime)
		{
			yield return StartCoroutine(FadeCoroutine(fadeTime, 0f));
		}

		/// <summary>
		/// 指定の色(無ければ黒)で覆う
		/// </summary>
		public IEnumerator FadeOutCoroutine(float fadeTime, Color? color = null)
		{
			SetColor(color ?? Color.black);
			yield return StartCoroutine(FadeCoroutine(fadeTime, 1f));
		}

		/// <summary>
		/// 色を合わせ、アルファを alpha(0 か 1)まで変える
		/// </summary>
		public IEnumerator ColorAlphaFadeCoroutine(float fadeTime, Color color, byte alpha)
		{
			SetColor(color);
			yield return StartCoroutine(FadeCoroutine(fadeTime, Mathf.Clamp01(alpha)));
		}

		// 覆いの色(アルファは今のまま)。CanvasGroupで消すものには色を付けない
		private void SetColor(Color color)
		{
			if (canvasGroup != null || image == null)
			{
				return;
			}
			color.a = image.color.a;
			image.color = color;
		}

		private IEnumerator FadeCoroutine(float fadeTime, float to)
		{
			fading = true;
			BlackOut = false;
			float from = Alpha;
			float time = 0f;
			while (time < fadeTime)
			{
				Alpha = Mathf.Lerp(from, to, time / fadeTime);
				yield return null;
				time += Time.deltaTime;
			}
			Alpha = to;
			BlackOut = to >= 1f;
			fading = false;
		}
	}
}
