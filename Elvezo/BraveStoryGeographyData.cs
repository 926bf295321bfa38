namespace Elvezo
{
	/// <summary>
	/// 地理（フロア）の記録。MarshalBraveStoryGeographyData の一行から作る。
	/// </summary>
	public class BraveStoryGeographyData
	{
		public int id;              // 地域ID（地域の先頭行以外は 0）
		public string floorId;      // 床ID
		public string graphicName;  // 画像名
		public int progress1;       // 条件1
		public int progress2;       // 条件2
		public int progress3;       // 条件3
		public int progress4;       // 条件4
		public int index;           // テーブル内の行番号
	}
}
