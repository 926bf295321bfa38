/*
 * NPC group component. SetParameter copies the comments, id, progress range, flags, move range and
 * move centre from an NPCGroup record, then tags the GameObject "NPC".
 */
using UnityEngine;

namespace Elvezo
{
	public class NPCGroupParameter : BaseGroupParameter
	{
		public	float	moveRange;							//< 行動範囲
		public	Vector3	moveCenterPos;						//< 行動範囲の中心点

		public NPCGroupParameter(){}

		public void SetParameter(ref NPCGroup param, string _comment1=null, string _comment2=null)
		{
			this.comment1 = _comment1;
			this.comment2 = _comment2;

			this.id				= param.common.id;					// ID
			this.minProgress	= param.common.minProgress;			// MIN進行度
			this.maxProgress	= param.common.maxProgress;			// MAX進行度
			this.enableFlg		= param.common.enableFlg;			// 有効フラグ
			this.invalidFlg		= param.common.invalidFlg;			// 無効フラグ

			// Copied as is, with no default substituted for negative values.
			this.moveRange		= param.moveRange;					// 行動範囲
			this.moveCenterPos	= param.moveCenterPos;				// 行動範囲中心点

			this.gameObject.tag		= "NPC";
		}

		protected override void Awake()
		{
			base.Awake();
		}
	}
}
