/*
 * Fifteen tag kinds, None at zero through Button at fourteen.
 */
namespace Elvezo
{
	public enum UiTagType{
		None,
		Player,
		Npc,
		Enemy,
		Item,
		Skill,
		Location,
		ElvezoSystem,
		MenuMessage,
		NAME_SHIP,
		M_R,
		TM,
		C_RIGHT,
		MULT,
		Button,
	}
}
