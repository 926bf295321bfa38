/*
 * Twelve story categories, None at zero through Memo at eleven.
 */
namespace Elvezo {
	public enum UiStoryCategory {
		None,
		History,
		Person,
		Monster,
		Weapon,
		Accessories,
		Materia,
		Item,
		Shop,
		Location,
		Keyword,
		Memo,
	}
}
