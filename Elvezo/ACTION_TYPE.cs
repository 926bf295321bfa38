namespace Elvezo
{
	/// <summary>
	/// 行動種別 (ActionInfo.actionType).
	/// NONE is a cleared ActionInfo; RESERVE is an enemy turn queued by ReserveEnemyAction whose
	/// skill and targets are chosen when BattleManager starts it.
	/// </summary>
	public enum ACTION_TYPE
	{
		// なし
		NONE = 0,
		// スキル使用
		USE_SKILL,
		// アイテム使用
		USE_ITEM,
		// 行動予約(敵)
		RESERVE,
	}
}
