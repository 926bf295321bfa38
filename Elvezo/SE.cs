namespace Elvezo
{
	/// <summary>
	/// システムSEのキューID (SE_SYSTEM).
	/// </summary>
	/// <remarks>
	/// Plain ints so they go straight to UiShopManager.PlayShopSE and SoundManager.PlaySE.
	/// </remarks>
	public static class SE
	{
		/// <summary>
		/// 選択音: the same cue 2 a list or menu plays when its cursor selects an entry.
		/// </summary>
		public const int SELECT_NORMAL = 2;
	}
}
