/*
 * Defines the marshalable records for event colliders. A group record holds only the shared
 * BaseGroupParams. A per-object record holds an id, a script name and position, rotation and scale
 * vectors. A shape record pairs an id and scale with a model number that selects a box or a
 * sphere.
 */
namespace Elvezo
{
	using System;
	using System.Runtime.InteropServices;
	using UnityEngine;

	//----------------------------------------------------------------------------
	// イベント用コリジョングループ情報
	//----------------------------------------------------------------------------
	[System.Serializable]
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
	public struct EventColliderGroup
	{
		public BaseGroupParams common;
	}
	
	//----------------------------------------------------------------------------
	// イベント用オブジェクトパラメータ
	//----------------------------------------------------------------------------
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
	public struct EventColliderObjectParams
	{
		[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst=20)]
		public string id;
		[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst=20)]
		public string script;
		/// <summary>
		/// Each Vector3 is three floats, so pos, rot and scale add 36 bytes after the two 20-byte
		/// strings, 76 bytes in all.
		/// </summary>
		public Vector3 pos;
		public Vector3 rot;
		public Vector3 scale;
	}
	
	//----------------------------------------------------------------------------
	// イベント用コリジョンパラメータ
	//----------------------------------------------------------------------------
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
	public struct EventColliderParameter
	{
		/// <summary>
		/// BOX is 1 and SPHERE implicitly takes 2; no member is 0, so a zeroed model field matches
		/// neither shape.
		/// </summary>
		public enum MODEL : int
		{
			BOX = 1,
			SPHERE,
		}
		
		[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst=20)]
		public string id;
		public float scale;
		/// <summary>
		/// Declared short rather than MODEL, so comparing it with a shape needs a cast such as
		/// (short)MODEL.SPHERE, which is 2.
		/// </summary>
		public short model;
	}
}
