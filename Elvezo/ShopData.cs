using System.Collections.Generic;

namespace Elvezo
{
	/// <summary>
	/// ショップデータ
	/// </summary>
	public struct ShopData
	{
		/// <summary>
		/// ショップ種別
		/// </summary>
		public SHOP_TYPE type;

		/// <summary>
		/// 交換品（KINGDOM_MAGIC のショップのみ）
		/// </summary>
		public List<ExchangeItemData> exchangeItemList;

		/// <summary>
		/// 販売品（KINGDOM_MAGIC 以外のショップ）
		/// </summary>
		public List<SellItemData> sellItemList;
	}
}
