using System;
using System.Runtime.InteropServices;
using UnityEngine;

namespace Elvezo
{
	/**
	 *	BGMコリジョンオブジェクトのパラメータ
	 */
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=4)]
	public struct BGMColliderObjectParams
	{
		// データベースID
		[MarshalAsAttribute(UnmanagedType.ByValTStr, SizeConst = 20)]
		public string id;
		// 固有ID
		[MarshalAsAttribute(UnmanagedType.ByValTStr, SizeConst = 16)]
		public string uniqueid;
		// BGM名、SEの場合はSE名
		[MarshalAsAttribute(UnmanagedType.ByValTStr, SizeConst = 20)]
		public string bgm;
		// 地区名のメッセージID
		[MarshalAsAttribute(UnmanagedType.ByValTStr, SizeConst = 20)]
		public string districtName;
		// 位置情報
		public Vector3 pos;
		// 回転情報
		public Vector3 rot;
		// スケール情報
		public Vector3 scale;
		// 音の種類(BGMCOLLIDER_TYPE)
		public Int32 soundType;
	}
}
