/*
 * Six shop screen kinds, None at zero through Special at five.
 */
namespace Elvezo
{
	public enum UiShopType
	{
		None,
		Top,
		Buy,
		Sell,
		Resident,
		Special,
	}
}
