namespace Elvezo
{
	/// <summary>
	/// プレイヤーコマンド種別 (UiBattlePlayerCommand's command list, set per entry in the
	/// inspector). NONE is what GetBattleCommandType returns for an index with no enabled command.
	/// </summary>
	public enum BATTLE_COMMAND_TYPE
	{
		// なし
		NONE = 0,
		// 攻撃
		ATTACK,
		// スキル
		SKILL,
		// アイテム
		ITEM,
	}
}
