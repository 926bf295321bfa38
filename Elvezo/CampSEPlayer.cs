namespace Elvezo
{
	/// <summary>
	/// キャンプのSE.
	/// </summary>
	/// <remarks>
	/// Camp sounds play through UiCampManager.PlayCampSE, which takes the SE_SYSTEM cue id.
	/// </remarks>
	public static class CampSEPlayer
	{
		/// <summary>
		/// キャンプSEのキューID.
		/// </summary>
		public static class CAMP_SE
		{
			/// <summary>
			/// 決定音.
			/// </summary>
			public const int DECIDE001 = 3;
			/// <summary>
			/// キャンセル音; camp windows play it too when an action is refused.
			/// </summary>
			public const int CANCEL001 = 4;
		}
	}
}
