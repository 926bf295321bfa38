/*
 * Holds a dropped item together with a long play-time stamp.
 */
namespace Elvezo
{
	public struct ShiningPointRepopData
	{
		public DropItemData dropItem;		// ドロップアイテムデータ
		public long getPlayTime;			// 取得時刻
	}
}
