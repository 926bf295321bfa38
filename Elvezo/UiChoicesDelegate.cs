namespace Elvezo
{
	/// <summary>
	/// Delegate types for choices, select balloons and the name entry.
	/// </summary>
	public class UiChoicesDelegate
	{
		// 引数なし
		public delegate void NotFlag();
		// 押された(SEを鳴らすか)
		public delegate void NeedFlag(bool isPlaySe);
		// 選択・ロック(状態, SEを鳴らすか)
		public delegate void NeedFlagDouble(bool flag, bool isPlaySe);
		// はい・いいえの結果を受け取り、処理したかを返す
		public delegate bool flags(bool flag);
		// 入力された名前を受け取る
		public delegate void GetName(string name);
	}
}
