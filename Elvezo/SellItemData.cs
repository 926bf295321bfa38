using System.Runtime.InteropServices;

namespace Elvezo
{
	/**
	 *	 ショップ用販売アイテムデータ
	 */
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 4)]
	public struct SellItemData
	{
		// 開放フラグ
		[MarshalAsAttribute(UnmanagedType.ByValTStr, SizeConst = 20)]
		public string releaseFlg;
		// 営業データＩＤ
		public int sellItemId;
		// 開放進行度または個数
		public int releaseProgress;
	}
}
