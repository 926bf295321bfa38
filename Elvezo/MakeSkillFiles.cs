namespace Elvezo
{
	/// <summary>
	/// スキルテーブルの読み込み指定（ParameterManager.MakeSkillData が使う）
	/// </summary>
	public struct MakeSkillFiles
	{
		/// <summary>
		/// テーブルのスキルを使うキャラクターID（0 は共通テーブルでデータの値のまま）
		/// </summary>
		public int id;

		/// <summary>
		/// スキルデータのファイル名
		/// </summary>
		public string dataFileName;

		/// <summary>
		/// 名前と説明のメッセージファイル名（無ければ空文字列）
		/// </summary>
		public string messageFileName;

		public MakeSkillFiles(int id, string dataFileName, string messageFileName)
		{
			this.id = id;
			this.dataFileName = dataFileName;
			this.messageFileName = messageFileName;
		}
	}
}
