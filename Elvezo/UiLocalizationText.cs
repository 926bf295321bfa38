/*
 * On Awake, replaces the Text component's content with the UI message looked up by textId. It
 * falls back to the text already authored on the component when the lookup yields an empty string.
 * GetText runs the same lookup on demand without touching the component.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Elvezo {
	public class UiLocalizationText : MonoBehaviour {
		#region member
		[SerializeField]
		string textId = string.Empty;

		private Text textComponent;
		#endregion member
        #region unity method
        void Awake() {
			textComponent = gameObject.GetComponent<Text>();
			if (textComponent != null) {
				// The authored text is saved before it is overwritten so it can be restored when
				// no message is found.
				string txBackUp = textComponent.text;
				string message = string.Empty;
				ParameterManager.GetUIMessageData(textId, out message);
				textComponent.text = message;

				if (textComponent.text == string.Empty) {
					textComponent.text = txBackUp;
				}

			}
		}
		#endregion unity method
		#region method
		public string GetText() {
			string message = string.Empty;
			ParameterManager.GetUIMessageData(textId, out message);
			return message;
		}
		#endregion method
		#region generic

		// テキストの文字幅を行ごとに調べる
		void ChackTextWidth(string Id, Text t, bool isLog) {
			RectTransform r = gameObject.GetComponent<RectTransform>();
			if (t == null || r == null) { return; }
			if (t.text == string.Empty) { return; }

			// Each line is compared against the rect's width, which comes from sizeDelta.x.
			Vector2 size = r.sizeDelta;

			// 改行コード'\n'で分割する
			string[] txts = t.text.Split('\n');
			for (int l = 0; l < txts.Length; l++) {
				t.text = txts[l];
				if (t.preferredWidth <= size.x) {
					continue;
				}

				if (isLog) { }
			}
		}

		// テキストのフォントのみリサイズする
		void ResizeTextFont() {
			if (textComponent == null) { textComponent = GetComponent<Text>(); }
			if (textComponent == null) {
				Debug.LogWarning("Text Compnent is Not");
				return;
			}

			// The font is loaded from the resources path chosen by language; if loading fails, the
			// existing font is kept.
			string path = "UI/Font/";
			switch (Common.GetLanguage()) {
			case LANGUAGE.JP: path += ""; break;
			case LANGUAGE.EN: path += ""; break;
			}

			Font font = null;
			ResourceLoader.LoadFromResource(path, out font);
			if (font == null) { return; }

			textComponent.font = font;
		}
        #endregion method
    }
}
