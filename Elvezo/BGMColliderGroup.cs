using System.Runtime.InteropServices;

namespace Elvezo
{
	/**
	 *	BGMコリジョンのグループ情報
	 */
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=4)]
	public struct BGMColliderGroup
	{
		/// <summary>
		/// The member count is not part of this record; the reader takes it from the Int32 that
		/// follows.
		/// </summary>
		public BaseGroupParams common;		// 基本グループパラメータ
	}
}
