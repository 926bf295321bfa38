/*
 * Three story screen states, History at zero to SmallContent at two.
 */
namespace Elvezo {
	public enum UiStoryState {
		History,
		LargeContent,
		SmallContent,
	}
}
