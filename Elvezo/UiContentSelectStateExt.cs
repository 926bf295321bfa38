/*
 * Steps a held-input selection forward one stage: Wait becomes First, and every other state
 * becomes Second.
 */
namespace Elvezo
{
	/// <summary>
	/// 押しっぱなしの連続選択の段階を進める拡張
	/// </summary>
	public static class UiContentSelectStateExt
	{
		/// <summary>
		/// Wait(最初の入力)→First(1回目の待ち)→Second(以降の連続)。Secondはそのまま
		/// </summary>
		public static UiContentSelectState ToNext(this UiContentSelectState _state)
		{
			switch (_state)
			{
				case UiContentSelectState.Wait:
					return UiContentSelectState.First;
				// First and Second both land here, so Second repeats.
				default:
					return UiContentSelectState.Second;
			}
		}
	}
}
