/*
 * Describes a field enemy group as one marshalable record. The shared BaseGroupParams block comes
 * first, followed by script and BGM names, movement ranges and positions, spawn flags and a member
 * count. EnemyRepopData pairs a group id with a repop flag.
 */
using UnityEngine;
using Elvezo;

namespace Elvezo
{
	//----------------------------------------------------------------------------
	// 敵グループ情報
	//----------------------------------------------------------------------------
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
	public struct EnemyGroup
	{
		public BaseGroupParams common;
		[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst=20)]
		public string groupScript;
		[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst=20)]
		public string playBgm;
		public float battleMoveRange;
		public float moveRange;
		public Vector3 moveCenterPos;
		public Vector3 aimPos;
		/// <summary>
		/// bool fields marshal as 4-byte values by default, so each flag here takes 4 bytes in the
		/// packed layout.
		/// </summary>
		public bool respawnOff;
		public bool isRarePop;
		public int memberCount;
	}

	// 敵グループの再出現情報
	public struct EnemyRepopData
	{
		public int groupId;
		public bool isRepop;
	}
}
