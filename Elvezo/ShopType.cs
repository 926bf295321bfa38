/*
 * Lists three shop kinds; Not is zero, the default value.
 */
namespace Elvezo
{
	// ショップの種類
	public enum ShopType
	{
		Not,
		Npc,
		Association,
	}
}
