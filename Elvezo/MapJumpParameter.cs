/*
 * Serializable map jump data that adds a jump type, destination map and transform names, a
 * collision parameter and a sound effect to the base id fields.
 */
using UnityEngine;

namespace Elvezo
{
	[System.Serializable]
	public class MapJumpParameter : BaseObjectParameter
	{
		public	short									jumpType;								// ジャンプするタイプ
		public	string									jumpMapName;							// ジャンプマップ名
		public	string									jumpToTransform;						// ジャンプ先のTransform名
		public	string									collisionType;							// 当たり判定のパラメータ
		public	string									jumpSE;																	// ジャンプ時再生するSE
	}
}
