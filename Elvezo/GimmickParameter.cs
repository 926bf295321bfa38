/*
 * Gimmick object data plus facing tests. Two SetUp overloads fill it from a gimmick record or an
 * item box record, where -1 in the range, angle, condition or count-type fields means keep the
 * current value, and they derive trigger and reactionType by casting. IsReaction requires the
 * party leader, Member[0], to stand within reactionAngle in front of the gimmick and to be looking
 * roughly toward it. Member[0] must exist.
 */
using UnityEngine;
using System;

namespace Elvezo
{
	[System.Serializable]
	public class GimmickParameter : BaseObjectParameter
	{
		public	string						initState;			// 初期状態
		public	short						enableConditions;	// 有効な条件
		public	float						reactionRange;		// 反応範囲半径
		public	float						reactionAngle;		// 反応範囲:パーティから正面に(片側で)何度に入っているのが有効か
		public	string						argument1;			// 引数①
		public	string						argument2;			// 引数②
		public	float						argument3;			// 引数③
		public	float						argument4;			// 引数④
		public	float						noActionTime;		// 未操作受付時間
		public	float						enableWait;			// 有効になる前に待つ時間(ギミック開始時刻からの時間)

		public	short	reactionNumType;

		public GIMMICK_TRIGGER trigger;

		/// <summary>反応回数パターン</summary>
		public GIMMICK_REACTION_NUM_TYPE reactionType;

		public GimmickParameter(){}

		public void SetUp( ref GimmickObjectParams param )
		{
			this.id					= param.id;						// オブジェクトID

			if( param.uniqueId != "-1" )				this.uniqueId			= param.uniqueId;				// ユニークID
			if( param.reactionRange != -1.0f )			this.reactionRange		= param.reactionRange;			// 反応範囲
			if( param.reactionAngle != -1.0f )			this.reactionAngle		= param.reactionAngle;			// 反応範囲
			if( param.enableConditions != -1 )			this.enableConditions	= param.enableConditions;		// 条件
			if( param.reactionNumType != -1 )			this.reactionNumType	= param.reactionNumType;		// 反応回数のタイプ

			// The casts run after the sentinel checks, so a -1 in the record yields the value
			// already held, which is 0 on a fresh instance.
			this.trigger			= (GIMMICK_TRIGGER)this.enableConditions;
			this.reactionType		= (GIMMICK_REACTION_NUM_TYPE)this.reactionNumType;

			this.script				= param.common.script;			// スクリプトパス
			this.argument1			= param.common.argument1;		// 引数①
			this.argument2			= param.common.argument2;		// 引数②
			this.argument3			= param.common.argument3;		// 引数③
			this.argument4			= param.common.argument4;		// 引数④
			
			this.initState			= param.initState;				// 初期状態
			this.noActionTime		= param.noActionTime;			// 未操作受付時間
			this.enableWait			= param.enableWait;				// 有効になる前に待つ時間
			this.reactionNumType	= param.reactionNumType;		// 反応回数
		}

		// ItemBox取得用に追加
		public void SetUp(ref ItemBoxObjectParams param)
		{
			this.id = param.id;						// オブジェクトID

			if (param.uniqueId != "-1") this.uniqueId = param.uniqueId;				// ユニークID
			if (param.reactionRange != -1.0f) this.reactionRange = param.reactionRange;			// 反応範囲
			if (param.reactionAngle != -1.0f) this.reactionAngle = param.reactionAngle;			// 反応範囲
			if (param.enableConditions != -1) this.enableConditions = param.enableConditions;		// 条件

			this.trigger = (GIMMICK_TRIGGER)this.enableConditions;
			// This record supplies no count type, so reactionType is cast from whatever
			// reactionNumType already holds.
			this.reactionType = (GIMMICK_REACTION_NUM_TYPE)this.reactionNumType;

			this.script = param.common.script;			// スクリプトパス
			this.argument1 = param.common.argument1;		// 引数①
			this.argument2 = param.common.argument2;		// 引数②
			this.argument3 = param.common.argument3;		// 引数③
			this.argument4 = param.common.argument4;		// 引数④
		}


		/// <summary>反応範囲か調べる</summary>
		public bool IsReactionAngle(Transform trans)
		{
			// パーティの方向ベクトル
			var angle = Vector3.Angle(trans.forward, FieldPartyManager.Member[0].transform.position - trans.position);
			// Vector3.Angle returns 0 to 180 degrees between the gimmick's forward and the
			// direction to the leader. With reactionAngle 45, a leader 30 degrees off-axis passes,
			// one 60 degrees off fails, and exactly 45 passes.
			if (angle > this.reactionAngle)
			{
				// 範囲外
				return false;
			}
			return true;
		}

		/// <summary>正面を向いているか調べる</summary>
		public bool IsFacing(Transform trans)
		{
			//プレイヤーの方向ベクトル
			var toPlayerVec = FieldPartyManager.Member[0].transform.position - trans.position;
			toPlayerVec.Normalize();

			//プレイヤーの正面ベクトル
			var angle = Vector3.Angle(toPlayerVec, FieldPartyManager.Member[0].transform.forward);
			// This angle is between the gimmick-to-leader direction and the leader's forward. A
			// leader looking straight at the gimmick gives 180 and one looking away gives 0, so
			// only 100 or more counts as facing, which means within 80 degrees of looking at it.
			if (angle < 100.0f)
			{
				// 正面を向いているか
				return false;
			}
			return true;
		}

		/// <summary>反応できるか</summary>
		public bool IsReaction(Transform trans)
		{
			// Both tests must pass; the facing test is skipped when the angle test fails.
			if (IsReactionAngle(trans) == false)
			{
				return false;
			}

			if (IsFacing(trans) == false)
			{
				return false;
			}

			return true;
		}
	}
}
