using System.Runtime.InteropServices;
using UnityEngine;

namespace Elvezo
{
	/**
	 *	起動ポイントオブジェクトのパラメータ
	 */
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=4)]
	public struct SavePointObjectParams
	{
		// データベースID
		[MarshalAsAttribute(UnmanagedType.ByValTStr, SizeConst = 20)]
		public string id;
		// 固有ID
		[MarshalAsAttribute(UnmanagedType.ByValTStr, SizeConst = 16)]
		public string uniqueId;
		// 共通情報
		public BaseObjectParameters common;
		// 位置情報
		public Vector3 pos;
		// 回転情報
		public Vector3 rot;
		// スケール情報
		public Vector3 scale;
		// 有効にする条件
		public short enableConditions;
		// イベント反応範囲
		public float reactionRange;
		// イベント反応角度
		public float reactionAngle;
	}
}
