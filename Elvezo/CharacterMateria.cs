namespace Elvezo
{
	/// <summary>
	/// キャラクターのマテリア装着情報
	/// </summary>
	public struct CharacterMateria
	{
		/// <summary>
		/// スロット数（本体 8 + アクセサリー 4）
		/// </summary>
		public const int SLOT_MAX = 12;

		/// <summary>
		/// マテリアスロット
		/// </summary>
		public MateriaSlot[] materiaSlot;

		/// <summary>
		/// 全スロットを閉じた状態で作り直す
		/// </summary>
		public void Initialize()
		{
			materiaSlot = new MateriaSlot[SLOT_MAX];
			for (int i = 0; i < materiaSlot.Length; ++i)
			{
				materiaSlot[i].Initialize();
			}
		}
	}
}
