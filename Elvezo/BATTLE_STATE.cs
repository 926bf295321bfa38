namespace Elvezo
{
	/// <summary>
	/// バトル状態 (BattleManager.NowBattleState).
	/// NONE (no battle) → ENCOUNT (StartEncount) → ACTIVE_TIME (the battle runs); ACTIVE_TIME and
	/// WAIT_TIME swap while a player chooses a command (SetBattleStateWait); the battle then ends in
	/// RESULT (won), ESCAPE (ran away) or DEAD (party wiped), and goes back to NONE.
	/// </summary>
	public enum BATTLE_STATE
	{
		// バトルしていない
		NONE = 0,
		// 遭遇
		ENCOUNT,
		// 時間経過中
		ACTIVE_TIME,
		// 時間停止中(コマンド選択中)
		WAIT_TIME,
		// 勝利
		RESULT,
		// 逃走
		ESCAPE,
		// 全滅
		DEAD,
	}
}
