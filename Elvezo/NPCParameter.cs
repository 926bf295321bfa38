/*
 * Serializable NPC object data filled by SetUp from an NPCObjectParams record, with the script and
 * arguments taken from its common block.
 */
using UnityEngine;
using System;

namespace Elvezo
{
	[System.Serializable]
	public class NPCParameter : BaseObjectParameter
	{
		public	string									initState;									// 初期状態
		public	short									enableConditions;							// 有効な条件
		public	bool									invalidCol;									// NPCが乗っているギミック(板など)に触れられないようにする
		public	string									argument1;									// 引数①
		public	string									argument2;									// 引数②
		public	float									argument3;									// 引数③
		public	float									argument4;									// 引数④

		public NPCParameter(){}

		public void SetUp( ref NPCObjectParams npcParam )
		{
			this.id               = npcParam.id;
			// Unlike the other object setups, uniqueId and enableConditions are copied without the
			// -1 checks, so a "-1" or -1 is stored as given.
			this.uniqueId         = npcParam.uniqueId;
			this.enableConditions = npcParam.enableConditions;
			this.script           = npcParam.common.script;

			this.initState        = npcParam.initState;
			this.invalidCol       = npcParam.invalidCol;

			this.argument1        = npcParam.common.argument1;
			this.argument2        = npcParam.common.argument2;
			this.argument3        = npcParam.common.argument3;
			this.argument4        = npcParam.common.argument4;
		}
	}
}
