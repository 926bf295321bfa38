/*
 * Six story-screen object kinds, Sort at zero to Voice at five.
 */
namespace Elvezo {
	public enum UiStoryOtherObject {
		Sort,
		Control,
		Page,
		Rotation,
		Motion,
		Voice,
	}
}
