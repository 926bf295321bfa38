/*
 * Five staff-roll states numbered zero to four, Play at zero.
 */
namespace Elvezo {
	public enum UiStaffRollState {
		Play,
		BeginShow,
		AllShow,
		AllShowAfter,
		AllOut,
	}
}
