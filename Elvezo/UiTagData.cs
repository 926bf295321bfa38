namespace Elvezo
{
	/// <summary>
	/// A tag found in a message by UiCommon.CheckTag: written as &lt;Type&gt; or &lt;Type=value&gt;,
	/// where Type is a UiTagType name. ConversionTag replaces the tag text with what it stands for.
	/// </summary>
	public class UiTagData
	{
		// タグの種類
		public UiTagType type;
		// '='の後ろの値(無ければ空)
		public string value;
		// メッセージ中のタグ文字列そのもの
		public string tag;

		public UiTagData(UiTagType _type, string _value, string _tag)
		{
			type = _type;
			value = _value;
			tag = _tag;
		}
	}
}
