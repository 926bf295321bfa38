namespace Elvezo
{
	/// <summary>
	/// バトルUIのカーソル位置記憶.
	/// Each character keeps its last command and its skill list scroll position (a struct field of
	/// CharacterParameter); the item list position is one for the whole party, so it is static.
	/// </summary>
	public struct BattleUiSaveCursor
	{
		// 選択していたコマンド
		public short nowCommandIndex;
		// スキルリストのスクロール位置
		public short nowScroolX;
		public short nowScroolY;

		// アイテムリストのスクロール位置(全キャラ共通)
		public static short nowItemScroolX;
		public static short nowItemScroolY;

		/// <summary>
		/// アイテムリストのスクロール位置を戻す (the list of held items has changed).
		/// </summary>
		public static void ResetItemScroolPosition()
		{
			nowItemScroolX = 0;
			nowItemScroolY = 0;
		}

		/// <summary>
		/// フィールドパーティのスキルリストのスクロール位置を戻す (the field party has changed, so
		/// the coop skills in each member's list have changed).
		/// </summary>
		public static void ResetFieldPartyScroolPosition()
		{
			int[] fieldMember = ParameterManager.FieldMember;
			for (int i = 0; i < fieldMember.Length; i++)
			{
				if (fieldMember[i] == 0) continue;

				CharacterParameter param = ParameterManager.GetCharacterParameter(fieldMember[i]);
				if (param != null)
				{
					param.ResetActionScroolPosition();
				}
			}
		}
	}
}
