/*
 * Shop buy kinds; None is zero, Cooking the last at five.
 */
namespace Elvezo {
	public enum UiShopBuyType {
		None,
		Item,
		Weapon,
		Accessories,
		Intensify,
		Cooking,
	} 

}
