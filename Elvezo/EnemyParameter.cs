/*
 * Serializable enemy object data. SetUp copies an EnemyObjectParams record, taking the script and
 * arguments from its common block and casting the raw death type to DEAD_TYPE.
 */
using UnityEngine;
using System;

namespace Elvezo
{
	[System.Serializable]
	public class EnemyParameter : BaseObjectParameter
	{
		public	int				strengthLv;		// 強さレベル

		// 死亡演出の種類
		public enum DEAD_TYPE
		{
			NONE			= 0,				// 何もしない
			DEAD_EFFECT_A,						// 特定のエフェクト(A)を発生させる
			DEAD_EFFECT_B,						// 特定のエフェクト(B)を発生させる
			DEAD_EFFECT_C,						// 特定のエフェクト(C)を発生させる
			DEAD_MOTION				// 自分のモーションを再生
		}

		public	EnemyParameter.DEAD_TYPE		deadType;			// 死亡演出の種類
		public	bool							isEncount;			// エンカウントフラグ
		public	string							argument1;			// 引数①
		public	string							argument2;			// 引数②
		public	float							argument3;			// 引数③
		public	float							argument4;			// 引数④

		public EnemyParameter(){}

		public void SetUp( ref EnemyObjectParams param )
		{
			this.id				= param.id;						// オブジェクトID

			// A uniqueId of "-1" leaves the current uniqueId untouched.
			if( param.uniqueId != "-1" ) this.uniqueId = param.uniqueId;		// ユニークID

			this.strengthLv		= param.strengthLv;				// 強さレベル
			this.script			= param.common.script;			// スクリプトパス
			// The cast does not check the range: 0 to 4 map to NONE through DEAD_MOTION, and any
			// other number is stored as an unnamed value.
			this.deadType		= (EnemyParameter.DEAD_TYPE)param.deadType;	// 死亡演出の種類
			this.isEncount		= param.isEncount;				// エンカウントフラグ
			this.argument1		= param.common.argument1;		// 引数①
			this.argument2		= param.common.argument2;		// 引数②
			this.argument3		= param.common.argument3;		// 引数③
			this.argument4		= param.common.argument4;		// 引数④
		}
	}
}
