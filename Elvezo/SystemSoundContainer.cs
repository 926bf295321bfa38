namespace Elvezo
{
	/// <summary>
	/// システムSEの種類.
	/// </summary>
	public static class SystemSoundContainer
	{
		/// <summary>
		/// SE_SYSTEMのキューID, as ints for UiShopManager.PlayShopSE.
		/// </summary>
		public static class SoundEffectType
		{
			/// <summary>
			/// キャンセル音: cue 4, which the shop also plays when a trade is refused.
			/// </summary>
			public const int Cancel = 4;
		}
	}
}
