/*
 * Group record: base group parameters followed by an Int32 member count, laid out sequentially
 * with 4-byte packing.
 */
using System;
using System.Runtime.InteropServices;

namespace Elvezo
{
	/**
	 *	きらきらポイント指定のポップグループ情報
	 */
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=4)]
	public struct ShiningPointGroup
	{
		public BaseGroupParams common;		// 基本グループパラメータ
		public Int32 memberCount;			// pointIDListの数
	}
}
