/*
 * Declares a serializable gimmick camera group record that holds only the shared BaseGroupParams
 * block, so it marshals to the same 68 bytes.
 */
namespace Elvezo
{
	using System;
	using System.Runtime.InteropServices;

	//----------------------------------------------------------------------------
	// グループパラメーター演出カメラ情報
	//----------------------------------------------------------------------------
	[System.Serializable]
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
	public struct GimmickCameraGroup
	{
		public BaseGroupParams common;
	}
};
