/*
 * Ending kinds None, Credit and StaffRoll, numbered zero to two.
 */
namespace Elvezo {
	public enum UiEndingType {
		None,
		Credit,
		StaffRoll,
	}
}
