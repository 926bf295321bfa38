/*
 * Links an event character ID to a motion name for talks.
 */
using System;
using UnityEngine;

namespace Elvezo
{
	// 会話情報内のモーション情報
	public struct TalkMotionInfo
	{
		public Int32 eventCharaID;		// イベントキャラID
		public string motion;			// モーション名
	}
}
