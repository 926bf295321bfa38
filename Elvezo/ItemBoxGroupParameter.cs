/*
 * Item box group component. SetParameter copies the comments, id, progress range and
 * enable/invalid flags from an ItemBoxGroup record, then tags the GameObject "ItemBox".
 */
using UnityEngine;

namespace Elvezo
{
	public class ItemBoxGroupParameter : BaseGroupParameter
	{
		public ItemBoxGroupParameter(){}

		public void SetParameter( ref ItemBoxGroup param, string _comment1=null, string _comment2=null )
		{
			this.comment1 = _comment1;
			this.comment2 = _comment2;
			
			this.id				= param.common.id;					// ID
			this.minProgress	= param.common.minProgress;			// MIN進行度
			this.maxProgress	= param.common.maxProgress;			// MAX進行度
			this.enableFlg		= param.common.enableFlg;			// 有効フラグ
			this.invalidFlg		= param.common.invalidFlg;			// 無効フラグ
			
			this.gameObject.tag		= "ItemBox";
		}

		protected override void Awake()
		{
			base.Awake();
		}
	}
}
