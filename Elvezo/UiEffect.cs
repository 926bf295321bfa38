/*
 * Eleven UI effect kinds from None at zero to Title at ten.
 */
namespace Elvezo {
	public enum UiEffect {
		None,
		Decide,
		Character,
		Result_Open,
		Result_LvUp,
		Feed,
		Config,
		ElvezoAdd,
		ElvezoRemove,
		AutoElvezo,
		Title,
	}
}
