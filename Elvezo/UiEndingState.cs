/*
 * Two ending states: Auto is zero and the default, Button one.
 */
namespace Elvezo {
	public enum UiEndingState {
		Auto,
		Button,
	}
}
