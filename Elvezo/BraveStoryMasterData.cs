/*
 * Declares fixed-layout records for one group of master data, and each one starts with an Int32
 * id. Seven of them hold nothing else. The memo, note and person records add progress numbers and
 * a flag name, and the person and monster records add a character id, a scale and a vertical
 * offset. Sequential layout with Pack = 4 keeps fields in declaration order at offsets aligned to
 * at most 4 bytes, so Marshal.PtrToStructure and Marshal.SizeOf see the byte shape the
 * declarations describe. No CharSet is given, so ByValTStr strings marshal as one ANSI byte per
 * character.
 */
namespace Elvezo
{
	using System;
	using System.Runtime.InteropServices;
	
	/// <summary>
	/// Marshals to 20 bytes: 4 for id, then the 16-byte floorId buffer.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
	public struct BraveStoryShopData
	{
		public Int32 id;
		/// <summary>
		/// ByValTStr stores the string inline in a 16-byte buffer that includes the terminating
		/// null, so at most 15 characters survive marshaling and longer text is truncated.
		/// </summary>
		[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst=16)]
		public string floorId;
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
	public struct BraveStoryItemData
	{
		public Int32 id;
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
	public struct BraveStorySublimationData
	{
		public Int32 id;
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
	public struct BraveStoryWeaponData
	{
		public Int32 id;
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
	public struct BraveStoryAccessoryData
	{
		public Int32 id;
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
	public struct BraveStoryCoopData
	{
		public Int32 id;
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
	public struct BraveStoryMateriaData
	{
		public Int32 id;
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
	public struct BraveStoryElvezoSystemData
	{
		public Int32 id;
	}

	/// <summary>
	/// Marshals to 28 bytes: id and progress take 8 and globalFlag takes 20.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
	public struct BraveStoryMemoData
	{
		public Int32 id;
		public Int32 progress;
		[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst=20)]
		public string globalFlag;
	}

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
	public struct BraveStoryNoteData
	{
		public Int32 id;
		public Int32 progress1;
		public Int32 progress2;
		public Int32 progress3;
		public Int32 progress4;
		[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst=20)]
		public string globalFlag;
	}

	/// <summary>
	/// Marshals to 52 bytes: eight 4-byte fields (two ints, two floats, four progress ints), then
	/// the 20-byte globalFlag.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
	public struct BraveStoryPersonData
	{
		public Int32 id;
		public Int32 characterId;
		public float scale;
		public float offsetY;
		public Int32 progress1;
		public Int32 progress2;
		public Int32 progress3;
		public Int32 progress4;
		[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst=20)]
		public string globalFlag;
	}

	/// <summary>
	/// Its four fields have the same types and order as the first four of BraveStoryPersonData, so
	/// the first 16 bytes of both layouts line up.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
	public struct BraveStoryMonsterData
	{
		public Int32 id;
		public Int32 characterId;
		public float scale;
		public float offsetY;
	}

	/// <summary>
	/// Two Int32 fields, 8 bytes with no padding.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
	public struct BraveStoryShiningPointData
	{
		public Int32 id;
		public Int32 itemId;
	}
}
