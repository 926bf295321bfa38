/*
 * Base component holding the comments, id, floor name, progress range and flag values that the
 * group types' SetParameter methods fill from their records.
 */
using UnityEngine;

namespace Elvezo
{
	public class BaseGroupParameter : BaseMonoBehaviour
	{
		public string comment1;				// コメント①
		public string comment2;				// コメント②

		public string id;						// ID
		public string floorName;				// 所属フロア名
		public int minProgress			= -1;	// MIN進行度
		public int maxProgress			= -1;	// MAX進行度
		public string enableFlg;				// 有効フラグ
		public string invalidFlg;				// 無効フラグ

		protected virtual void Awake(){}
	}
}
