namespace Elvezo
{
	/// <summary>
	/// SE_SYSTEMキューシートのキュー名.
	/// </summary>
	/// <remarks>
	/// Each value is the cue's name in the sheet, played through SoundManager.PlaySE(string, ...).
	/// </remarks>
	public static class CueSheetSE
	{
		/// <summary>
		/// バトル: カーソル移動.
		/// </summary>
		public const string SE_BTL_OPERAT_CURSOR = "SE_BTL_OPERAT_CURSOR";
		/// <summary>
		/// バトル: 決定.
		/// </summary>
		public const string SE_BTL_OPERAT_DECIDE = "SE_BTL_OPERAT_DECIDE";
		/// <summary>
		/// バトル: キャンセル.
		/// </summary>
		public const string SE_BTL_OPERAT_CANCEL = "SE_BTL_OPERAT_CANCEL";
		/// <summary>
		/// バトル: ElvezoSystemの割り込み入力開始.
		/// </summary>
		public const string SE_BTL_INTERVENE_IPTR_START = "SE_BTL_INTERVENE_IPTR_START";
	}
}
