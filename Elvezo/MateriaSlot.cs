namespace Elvezo
{
	/// <summary>
	/// マテリアスロット
	/// </summary>
	public struct MateriaSlot
	{
		/// <summary>
		/// スロットの種類
		/// </summary>
		public SLOT_TYPE slotType;

		/// <summary>
		/// 装着しているアイテムの固有ID（0 は未装着）
		/// </summary>
		public short uniqueItemID;

		/// <summary>
		/// スロットを閉じ、装着しているマテリアを外す
		/// </summary>
		public void Initialize()
		{
			slotType = SLOT_TYPE.SLOT_TYPE_NONE;
			uniqueItemID = 0;
		}

		/// <summary>
		/// 指定した種類のマテリアを装着できるか
		/// </summary>
		/// <param name="type">マテリアのスロット種類</param>
		public bool IsEquip(SLOT_TYPE type)
		{
			// As CharacterParameter.SetMateria checks: a MULTI slot takes any stone, any other
			// open slot only a stone of its own type.
			if (slotType == SLOT_TYPE.SLOT_TYPE_NONE)
			{
				return false;
			}
			return (slotType == SLOT_TYPE.SLOT_TYPE_MULTI || slotType == type);
		}
	}
}
