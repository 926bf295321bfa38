namespace Elvezo
{
	/// <summary>
	/// NPCキャラクターデータクラス
	/// </summary>
	public class NPCCharacter
	{
		public int id;              // ID
		public string name;         // 名前
		public string face;         // 顔
		public string model;        // モデル
		public float scale;         // スケール
		public float moveSpeed;     // 移動速度
		public short range;         // 範囲
	}
}
