/*
 * Eight config categories, with None as zero and the default.
 */
namespace Elvezo {
	public enum UiConfigCategory {
		None,
		Atb,
		BattleCursor,
		BattleHelp,
		Bgm,
		Se,
		Voice,
		PlayerVoice,
	}
}
