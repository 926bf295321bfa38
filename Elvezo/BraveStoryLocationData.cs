/*
 * Stands for one region: its id, its floor rows (in the geography table only the first of them
 * carries the id) and its shining points.
 */
using System.Collections.Generic;

namespace Elvezo
{
	/// <summary>
	/// 地域の記録。地理テーブルの地域ごとのフロアと、その地域のシャイニングポイントをまとめる。
	/// </summary>
	public class BraveStoryLocationData
	{
		public int id;                                      // 地域ID
		public List<BraveStoryGeographyData> floorList;     // 地域のフロア
		public List<BraveStoryShiningPointData> itemList;   // 地域のシャイニングポイント
	}
}
