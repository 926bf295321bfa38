using UnityEngine;

namespace Elvezo
{
	/// <summary>
	/// 昇華データクラス
	/// </summary>
	public class SublimationData
	{
		/// <summary>
		/// 名前
		/// </summary>
		public string name;
		/// <summary>
		/// 説明
		/// </summary>
		public string description;
		/// <summary>
		/// 昇華ｺｰﾄ
		/// </summary>
		public int id;
		/// <summary>
		/// 尺度
		/// </summary>
		public short type;
		/// <summary>
		/// 最大回数
		/// </summary>
		public short maxAdditionNum;
		
		/// <summary>
		/// マーシャルを受け取る
		/// </summary>
		public void Set(MarshalSublimationData _sublimationData)
		{
			// Only id, type and maxAdditionNum are copied; name and description are left as they
			// were.
			id = _sublimationData.id;
			type = _sublimationData.type;
			maxAdditionNum = _sublimationData.maxAdditionNum;
		}
	}
}
