/*
 * Two map kinds: Map is zero and the default, Tutorial one.
 */
namespace Elvezo {
	public enum UiMapType {
		Map,
		Tutorial,
	}
}
