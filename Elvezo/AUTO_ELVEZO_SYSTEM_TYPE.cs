namespace Elvezo
{
	/// <summary>
	/// 自動発動セツナシステム種別: the value of AutoElvezoSystemData.type (the auto system table's
	/// type column) that BattleManager.IsAutoElvezoSystemEnable compares against.
	/// </summary>
	public enum AUTO_ELVEZO_SYSTEM_TYPE
	{
		// なし
		NONE = 0,
		// 会心率(value1)・弱体付与率(value2)アップ
		RATIO_UP,
		// 刹那ゲージ回復速度(value1)・刹那追加戦技の威力(value2)アップ
		ELVEZO_UP,
		// プレイヤーの行動までの時間短縮(value1)
		CHRONO_ACCEL,
		// 昇華数に応じて威力アップ(value2)・スキル威力(value1)アップ
		PHASE_SHIFT,
		// 全属性攻撃・属性耐性100
		ELEMENT_BURST,
		// 撃破時に確定ドロップ
		FULL_DROP,
		// 戦闘カウンターがリセットされない
		INFLATION,
		// プレイヤーが戦闘不能にならない
		BLESS_OF_GOD,
	}
}
