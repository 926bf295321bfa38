/*
 * Shop sell kinds; None is zero, Houseki the last at three.
 */
namespace Elvezo {
	public enum UiShopSellType {
		None,
		Item,
		Material,
		Houseki,
	} 
}
