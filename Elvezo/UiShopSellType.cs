/*
 * Maps each sell category to its display text, its "none owned" text and its item type. Text comes
 * from ParameterManager lookups by message key. NONE matches no case, so it yields the empty
 * string or ITEM_TYPE.NONE.
 */
using UnityEngine;

namespace Elvezo
{
	/// <summary>　
	/// Uiショップ売るタイプ.
	/// </summary>　
	public enum UiShopSellType
	{
		NONE	= 0,
		Item,
		Material,
		Houseki,
	}

	/// <summary>　
	/// Uiショップ構造体Extention
	/// </summary>　
	public static class UiShopSellTypeExt
	{
		/// <summary>　
		/// 日本語に変換.
		/// </summary>　
		public static string ToJapanese(this UiShopSellType _type)
		{
			// NONE falls through the switch, so the empty string set here is returned.
			string	jpText	= string.Empty;
			switch(_type)
			{
			case UiShopSellType.Item:					ParameterManager.GetUIMessageData("TOP01", out jpText);		break;
			case UiShopSellType.Material:				ParameterManager.GetUIMessageData("ITEM02", out jpText);	break;
			case UiShopSellType.Houseki:				ParameterManager.GetUIMessageData("TOP03", out jpText);		break;
			}
			return jpText;
		}

		/// <summary>　
		/// 持ってないメッセージ.
		/// </summary>　
		public static string ToNotMessage(this UiShopSellType _type)
		{
			// As in ToJapanese, NONE returns the empty string; the window shows this text in its
			// blank panel when a category has no entries.
			string	jpText	= string.Empty;
			switch(_type)
			{
			case UiShopSellType.Item:					ParameterManager.GetUIMessageData("SHOP53", out jpText);	break;
			case UiShopSellType.Material:				ParameterManager.GetUIMessageData("SHOP54", out jpText);	break;
			case UiShopSellType.Houseki:				ParameterManager.GetUIMessageData("SHOP55", out jpText);	break;
			}
			return jpText;
		}
	
		/// <summary>　
		/// 構造体から、アイテム構造体に変換.
		/// </summary>　
		public static ITEM_TYPE ToITEM_TYPE(this UiShopSellType _type)
		{
			// Houseki maps to DUMMYSTONE, the same type SetItemAbout in the sell window checks
			// before keeping an item's unique id.
			ITEM_TYPE itemType	= ITEM_TYPE.NONE;
			switch(_type)
			{
			case UiShopSellType.Item:					itemType	= ITEM_TYPE.CONSUM;			break;
			case UiShopSellType.Material:				itemType	= ITEM_TYPE.MATERIAL;		break;
			case UiShopSellType.Houseki:				itemType	= ITEM_TYPE.DUMMYSTONE;		break;
			}
			return itemType;
		}
	}
}
