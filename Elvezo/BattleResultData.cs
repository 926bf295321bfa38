/*
 * Collects what one battle yields for the result screen: experience and bonus, items gained, and
 * the refinery IDs attached to each piece of equipment. Initialize empties everything so the
 * object can be reused. AddGetItem and AddSublimation merge entries by ID, so each item or piece
 * of equipment appears once. The accessors and count queries read back the same live lists.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Elvezo
{
	/// <summary>
	/// バトルリザルトデータ
	/// </summary>
	public class BattleResultData
	{

		/// <summary>
		/// リザルトで表示する精錬所のデータ
		/// </summary>
		public struct SublimationData
		{
			/// <summary>
			/// 対象装備品ID
			/// </summary>
			public short		uniqueItemId;
			/// <summary>
			/// 対象装備品のスロット種別
			/// </summary>
			public SLOT_TYPE	slotType;
			/// <summary>
			/// 精錬所一覧
			/// </summary>
			public List<int>	list;
		}

		//! 撃破時の経験値
		public int exp;
		//! 撃破時の経験値ボーナス
		public int expBonus;

		//! 精錬所リスト
		public List<SublimationData>		sublimationList = new List<SublimationData>( 16 );
		//! 獲得アイテムリスト
		private List<HaveItemInfo> getItemList = new List<HaveItemInfo>();

		/// <summary>
		/// 初期化
		/// </summary>
		public void Initialize()
		{
			// Clears the values and both lists in place, so lists already handed out by the
			// accessors also become empty.
			exp = 0;
			expBonus = 0;
			sublimationList.Clear();
			getItemList.Clear();
		}

		/// <summary>
		/// 精錬所記録
		/// </summary>
		public List<SublimationData> GetSublimationList
		{
			// Returns the stored list itself, so changes made by callers change the recorded data.
			get { return sublimationList; }
		}

		/// <summary>
		/// 獲得記録
		/// </summary>
		public List<HaveItemInfo> GetBattleItemList
		{
			get { return getItemList; }
		}

		/// <summary>
		/// 獲得アイテムを追加
		/// </summary>
		/// <param name="itemId">アイテムID</param>
		/// <param name="addNum">追加数</param>
		public void AddGetItem( int itemId , ushort addNum )
		{
			// For an item already in the list, the count is added and clamped to 0..99 without
			// reading item data again; 95 held plus 10 gives 99.
			for( int i=0;i<getItemList.Count;i++ )
			{
				if( getItemList[i].itemId == itemId )
				{
					// Editing the element through the indexer works because HaveItemInfo is a
					// reference type; GetItemNum compares it with null.
					getItemList[i].haveNum += addNum;
					getItemList[i].haveNum = ( ushort)Mathf.Clamp( getItemList[i].haveNum , 0 , 99 );
					return;
				}
			}
			
			ItemData data;
			// A new ID with no item parameters is dropped and nothing is recorded.
			if (ParameterManager.GetItemData(itemId, out data) == false)
			{
				return;
			}
			HaveItemInfo	info = new HaveItemInfo();
			info.itemId = itemId;
			// The object is added before its count is set, and the same object is updated
			// afterwards, so the list entry ends up with the count.
			getItemList.Add(info);

			info.haveNum += addNum;
			info.haveNum = (ushort)Mathf.Clamp(info.haveNum, 0, 99);

		}
		
		/// <summary>
		/// アイテム取得数を取得
		/// </summary>
		/// <param name="itemId"></param>
		/// <returns></returns>
		public ushort GetItemNum( int itemId )
		{
			// An item that was never added gives 0.
			HaveItemInfo info = getItemList.FirstOrDefault( x => x.itemId == itemId );
			if( info == null )
			{
				return 0;
			}
			return info.haveNum;
		}
		
		/// <summary>
		/// 精錬所を追加
		/// </summary>
		/// <param name="uniqueItemId">対象装備品ID</param>
		/// <param name="slotType">対象装備品のスロット種別</param>
		/// <param name="sublimationId">精錬所ID</param>
		public void AddSublimation( short uniqueItemId, SLOT_TYPE slotType, int sublimationId )
		{
			// Entries are matched by uniqueItemId alone, so a later call with another slotType
			// keeps the first slotType.
			for (int i = 0; i < sublimationList.Count; i++)
			{
				// 対象装備品IDが同じであれば、精錬所を追加
				if ((sublimationList[i].uniqueItemId == uniqueItemId) )
				{
					// SublimationData is a struct, but its list field holds a reference, so adding
					// through the indexer's copy still changes the stored list.
					sublimationList[i].list.Add(sublimationId);



					return;
				}
			}

			SublimationData data;

			// なけれは追加
			data = new SublimationData();
			data.uniqueItemId = uniqueItemId;
			data.slotType = slotType;
			data.list = new List<int>();
			data.list.Add(sublimationId);

			sublimationList.Add(data);
		}

		/// <summary>
		/// 対象装備品IDに精錬所が何個入っているかを返す
		/// </summary>
		/// <param name="uniqueItemId">装備品ID</param>
		/// <returns>精錬所の数</returns>
		public int GetSublimationCount( short uniqueItemId )
		{
			for( int i=0;i<sublimationList.Count;i++ )
			{
				if( sublimationList[i].uniqueItemId == uniqueItemId)
				{
					return sublimationList[i].list.Count;
				}
			}

			return 0;
		}

		/// <summary>
		/// 対象装備品IDに特定の精錬所が何個入っているかを返す
		/// </summary>
		/// <param name="uniqueItemId">装備品ID</param>
		/// <param name="selectId">対象精錬所ID</param>
		/// <returns>精錬所の数</returns>
		public int GetSublimationCountFromId(int uniqueItemId, int selectId)
		{
			int count = 0;

			// Every matching entry is scanned and duplicates are counted; with list {3,5,3} and
			// selectId 3 the result is 2.
			for (int i = 0; i < sublimationList.Count; i++)
			{
				if (sublimationList[i].uniqueItemId == uniqueItemId)
				{
					for (int c = 0; c < sublimationList[i].list.Count; c++)
					{
						if (sublimationList[i].list[c] == selectId)
						{
							count++;
						}
					}
				}
			}

			return count;
		}
	}
}
