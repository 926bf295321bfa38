using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Elvezo
{
	/// <summary>
	/// Breaks a text into lines that fit the width of its Text, by Japanese rules: a line is broken
	/// between any two characters, except that a closing bracket, punctuation mark, prolonged sound
	/// mark or small kana never begins a line and an opening bracket never ends one (the character
	/// before it moves down with it); a run of Latin letters or digits is kept whole unless it is
	/// wider than a line by itself; a space at a break is dropped. Line breaks already in the text
	/// are kept, and rich text tags take no width.
	/// </summary>
	[RequireComponent(typeof(Text))]
	public class HyphenationJpn : MonoBehaviour
	{
		// 行頭に来てはいけない文字
		private const string NOT_AT_LINE_START =
			"、。，．・：；？！゛゜ヽヾゝゞ々ー〜～…‥）］｝」』】〕〉》〙〗’”" +
			"ぁぃぅぇぉっゃゅょゎゕゖァィゥェォッャュョヮヵヶ" +
			"｡､｣ｧｨｩｪｫｬｭｮｯｰ" +
			",.!?:;)]}%";
		// 行末に来てはいけない文字
		private const string NOT_AT_LINE_END = "（［｛「『【〔〈《〘〖‘“([{";

		private Text uiText;
		private readonly Dictionary<char, float> charWidths = new Dictionary<char, float>();

		/// <summary>
		/// Textの幅に収まるよう改行を入れた文字列を返す
		/// </summary>
		public string GetText(string _text)
		{
			if (_text.IsNullOrEmpty())
			{
				return _text;
			}
			if (uiText == null)
			{
				uiText = GetComponent<Text>();
			}
			float maxWidth = uiText.rectTransform.rect.width;
			if (maxWidth <= 0f)
			{
				return _text;
			}

			// Widths are measured by the Text itself, one character at a time.
			string original = uiText.text;
			charWidths.Clear();
			string[] paragraphs = _text.Split('\n');
			StringBuilder result = new StringBuilder(_text.Length + 16);
			for (int i = 0; i < paragraphs.Length; i++)
			{
				if (i > 0)
				{
					result.Append('\n');
				}
				BreakParagraph(paragraphs[i], maxWidth, result);
			}
			uiText.text = original;
			return result.ToString();
		}

		private void BreakParagraph(string _paragraph, float _maxWidth, StringBuilder _result)
		{
			List<string> line = new List<string>();
			float lineWidth = 0f;
			bool isFirstLine = true;

			foreach (string unit in SplitUnits(_paragraph, _maxWidth))
			{
				float width = GetWidth(unit);
				if (width > 0f && lineWidth + width > _maxWidth && HasVisible(line, line.Count))
				{
					// 行の分け目。禁則の文字は前の文字を連れて次の行へ
					List<string> carry = new List<string>();
					if (IsIn(NOT_AT_LINE_START, unit[0]))
					{
						CarryLastVisible(line, carry);
					}
					while (EndsWithNotAtEnd(line))
					{
						if (!CarryLastVisible(line, carry))
						{
							break;
						}
					}

					AppendLine(line, isFirstLine, _result);
					isFirstLine = false;
					line = carry;
					lineWidth = 0f;
					for (int i = 0; i < line.Count; i++)
					{
						lineWidth += GetWidth(line[i]);
					}
					if (unit == " " && line.Count == 0)
					{
						continue;
					}
				}
				line.Add(unit);
				lineWidth += width;
			}
			AppendLine(line, isFirstLine, _result);
		}

		private static void AppendLine(List<string> _line, bool _isFirstLine, StringBuilder _result)
		{
			if (!_isFirstLine)
			{
				_result.Append('\n');
			}
			// The space where a line was broken is dropped.
			int end = _line.Count;
			while (end > 0 && _line[end - 1] == " ")
			{
				end--;
			}
			for (int i = 0; i < end; i++)
			{
				_result.Append(_line[i]);
			}
		}

		/// <summary>
		/// 行の最後の文字(とその後ろのタグ)を次の行へ移す。行が空になるなら移さない
		/// </summary>
		private static bool CarryLastVisible(List<string> _line, List<string> _carry)
		{
			int last = _line.Count - 1;
			while (last >= 0 && IsTag(_line[last]))
			{
				last--;
			}
			if (last < 0 || !HasVisible(_line, last))
			{
				return false;
			}
			_carry.InsertRange(0, _line.GetRange(last, _line.Count - last));
			_line.RemoveRange(last, _line.Count - last);
			return true;
		}

		private static bool EndsWithNotAtEnd(List<string> _line)
		{
			for (int i = _line.Count - 1; i >= 0; i--)
			{
				if (!IsTag(_line[i]))
				{
					string unit = _line[i];
					return IsIn(NOT_AT_LINE_END, unit[unit.Length - 1]);
				}
			}
			return false;
		}

		// _count個目より前に表示される文字があるか
		private static bool HasVisible(List<string> _line, int _count)
		{
			for (int i = 0; i < _count; i++)
			{
				if (!IsTag(_line[i]) && _line[i] != " ")
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// 分けられない単位に切る: タグ、英数字の続き、それ以外の1文字。1行より長い英数字の続きは1文字ずつ
		/// </summary>
		private IEnumerable<string> SplitUnits(string _text, float _maxWidth)
		{
			int i = 0;
			while (i < _text.Length)
			{
				char c = _text[i];
				if (c == '<')
				{
					int close = _text.IndexOf('>', i + 1);
					if (close > i)
					{
						yield return _text.Substring(i, close - i + 1);
						i = close + 1;
						continue;
					}
				}
				if (IsWordChar(c))
				{
					int end = i;
					while (end < _text.Length && IsWordChar(_text[end]))
					{
						end++;
					}
					string word = _text.Substring(i, end - i);
					if (GetWidth(word) <= _maxWidth)
					{
						yield return word;
					}
					else
					{
						for (int j = 0; j < word.Length; j++)
						{
							yield return word[j].ToString();
						}
					}
					i = end;
					continue;
				}
				yield return c.ToString();
				i++;
			}
		}

		private float GetWidth(string _unit)
		{
			if (IsTag(_unit))
			{
				return 0f;
			}
			float width = 0f;
			for (int i = 0; i < _unit.Length; i++)
			{
				float w;
				if (!charWidths.TryGetValue(_unit[i], out w))
				{
					uiText.text = _unit[i].ToString();
					w = uiText.preferredWidth;
					charWidths[_unit[i]] = w;
				}
				width += w;
			}
			return width;
		}

		private static bool IsTag(string _unit)
		{
			return _unit.Length > 1 && _unit[0] == '<' && _unit[_unit.Length - 1] == '>';
		}

		private static bool IsWordChar(char _c)
		{
			return (_c >= 'a' && _c <= 'z') || (_c >= 'A' && _c <= 'Z') || (_c >= '0' && _c <= '9')
				|| (_c >= 'ａ' && _c <= 'ｚ') || (_c >= 'Ａ' && _c <= 'Ｚ') || (_c >= '０' && _c <= '９');
		}

		private static bool IsIn(string _set, char _c)
		{
			return _set.IndexOf(_c) >= 0;
		}
	}
}
