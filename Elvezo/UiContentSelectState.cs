/*
 * Selection states Wait, First and Second, numbered zero to two.
 */
namespace Elvezo {
	public enum UiContentSelectState {
		Wait,
		First,
		Second,
	}
}
