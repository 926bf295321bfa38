/*
 * Serializable item box data. SetParameter copies the record but keeps the current values where
 * the unique id is "-1" or the range, angle or condition is -1. IsReaction combines a position
 * test and a facing test around the party leader, Member[0].
 */
using UnityEngine;

namespace Elvezo
{
	[System.Serializable]
	public class ItemBoxObjectParameter : BaseObjectParameter
	{
		public	short							enableConditions;							// 有効な条件
		public	float							reactionRange;								// 反応範囲半径
		public	float							reactionAngle;								// 反応範囲:パーティから正面に(片側で)何度に入っているのが有効か
		public	string							argument1;									// 引数①
		public	string							argument2;									// 引数②
		public	float							argument3;									// 引数③
		public	float							argument4;									// 引数④

		public ItemBoxObjectParameter(){}

		public void SetParameter( ref ItemBoxObjectParams param, string _comment3=null )
		{
			this.id					= param.id;						// オブジェクトID

			if( param.uniqueId != "-1" ) this.uniqueId	= param.uniqueId;	// ユニークID
			if( param.reactionRange != -1.0f ) this.reactionRange = param.reactionRange;		// 反応範囲
			if( param.reactionAngle != -1.0f ) this.reactionAngle = param.reactionAngle;		// 反応範囲
			if( param.enableConditions != -1 ) this.enableConditions = param.enableConditions;	// 条件

			this.script				= param.common.script;			// スクリプトパス
			this.argument1			= param.common.argument1;		// 引数①
			this.argument2			= param.common.argument2;		// 引数②
			this.argument3			= param.common.argument3;		// 引数③
			this.argument4			= param.common.argument4;		// 引数④
		}

		/// <summary>反応範囲か調べる</summary>
		public bool IsReactionAngle(Transform trans)
		{
			// パーティの方向ベクトル
			float angle = Vector3.Angle(trans.forward, FieldPartyManager.Member[0].transform.position - trans.position);
			// This is the angle, from 0 to 180, between the box's forward and the direction to the
			// leader. The leader must be within reactionAngle of straight ahead; with 45, a leader
			// 30 degrees off passes.
			if( angle > this.reactionAngle )
			{
				// 範囲外
				return false;
			}
			return true;
		}
		
		/// <summary>正面を向いているか調べる</summary>
		public bool IsFacing(Transform trans)
		{
			//プレイヤーの正面ベクトル
			var angle = Vector3.Angle(trans.forward, FieldPartyManager.Member[0].transform.forward);
			// Compares the two forward vectors: facing the same way gives 0 and fails, while
			// facing each other gives 180 and passes. With reactionAngle 45, the headings must
			// differ by more than 45 degrees.
			if(angle <= this.reactionAngle)
			{
				// 正面を向いているか
				return false;
			}
			return true;
		}
		
		/// <summary>反応できるか</summary>
		public bool IsReaction(Transform trans)
		{
			if( IsReactionAngle( trans ) == false )
			{
				return false;
			}
			
			if( IsFacing( trans ) == false )
			{
				return false;
			}
			
			return true;
		}
	}

}
