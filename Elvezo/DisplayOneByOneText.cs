/*
 * Plays text into a UI Text a character or a line at a time as a coroutine. An optional
 * HyphenationJpn on the same object reformats the text first. A message skip, a GoNext call or a
 * non-positive interval shows the whole text at once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Text;
namespace Elvezo
{
	[RequireComponent (typeof(Text))]
	public class DisplayOneByOneText : MonoBehaviour {
		public float betweenTimeOneByOne { get; set; }	// 表示間隔	
		private bool _isLine;							// 1行づつ表示
		public Text UseText{get{return uiText;}}
		public bool IsLine
		{
			get{return _isLine;}
			set{_isLine = value;}
		}
		
		/// <summary>
		/// Looked up lazily by GetTextComponent, together with the optional HyphenationJpn
		/// component.
		/// </summary>
		private Text uiText;							// 使うテキスト
		private HyphenationJpn jpnUiText;				// 日本語テキストのハイフンシステム
		private bool nextFlag;							// 次に移行するフラグ
		private System.Text.StringBuilder strBuilder = new StringBuilder();					// 表示するテキスト文字

		// テキストコンポーネントの取得
		private void GetTextComponent()
		{
			if(uiText == null)
			{
				uiText = GetComponent<Text>();
				jpnUiText = GetComponent<HyphenationJpn>();
			}
		}

		public void SetText(string str)
		{
			GetTextComponent();
			uiText.text = str;
		}

		// 1文字づつ表示する
		public IEnumerator DisplayOneByOneCoroutine(string fullText)
		{
			GetTextComponent();
			if(jpnUiText != null){fullText = jpnUiText.GetText(fullText);}
			// Clears the text and the GoNext flag before each run. A GoNext call from an earlier
			// message therefore has no effect on this one.
			SetText(string.Empty);
			nextFlag 								= false;

			// 文字数無し
			if(fullText.Length == 0)	
			{yield break;}
			// 末尾が改行⇒改行を消す
			if(fullText.Substring(fullText.Length-1, 1) == "\n")
			{fullText 								= fullText.Substring(0, fullText.Length-1);}

			//1文字づつ
			if(IsLine == false)
			{
				// Length is set to zero before Capacity because Capacity cannot be set below the
				// current Length.
				strBuilder.Length 						= 0;
				strBuilder.Capacity 					= fullText.Length;
				for(int i = 0; i < fullText.Length; i++)
				{
					strBuilder.Append(fullText.Substring(i, 1));
					SetText(strBuilder.ToString() );
					// The skip state is checked before waiting, so skipping never waits. When a
					// wait does happen, the sound effect plays after it, once for each character
					// shown.
					if(EventManager.IsSkipMsg == false && betweenTimeOneByOne > 0.0f)
					{
						yield return new WaitForSeconds(betweenTimeOneByOne);
						SoundManager.PlaySE(1, AudioPlayerCri.seCategory.seCategoryMain);
					}
					// An interval of zero or less ends the loop after the first character by
					// showing the full text.
					if(EventManager.IsSkipMsg == true || nextFlag == true || betweenTimeOneByOne <= 0.0f)
					{
						SetText(fullText);
						break;
					}
				}
			}
			//1行づつ
			else
			{
				bool foundNewline								= false;
				strBuilder.Length 						= 0;
				strBuilder.Capacity 					= fullText.Length;
				for(int i = 0; i < fullText.Length; i++)
				{
					foundNewline								= false;
					// Appends characters up to and including the next newline, then sets i to that
					// newline so the outer i++ resumes after it. For "ab\ncd", the first step
					// shows "ab\n" and the second shows "ab\ncd".
					for(int j = i; j < fullText.Length; j++)
					{
						if(fullText.Substring(j, 1) != "\n")
						{strBuilder.Append(fullText.Substring(j, 1));}
						else
						{
							foundNewline						= true;
							strBuilder.Append(fullText.Substring(j, 1));
							i 							= j;
							break;
						}
					}
					if(foundNewline == false)
					{i = fullText.Length;}
					SetText(strBuilder.ToString() );
					if(EventManager.IsSkipMsg == false && betweenTimeOneByOne > 0.0f) 
					{
						yield return new WaitForSeconds(betweenTimeOneByOne);
						SoundManager.PlaySE(1, AudioPlayerCri.seCategory.seCategoryMain);
					}
					if(EventManager.IsSkipMsg == true || nextFlag == true || betweenTimeOneByOne <= 0.0f)
					{
						SetText(fullText);
						break;
					}
				}
			}
		}
		
		/// <summary>
		/// 次に行く処理
		/// </summary>
		public void GoNext()
		{
			// Read only between steps of DisplayOneByOneCoroutine, so the full text appears at the
			// next check.
			nextFlag								= true;
		}
	}
}
