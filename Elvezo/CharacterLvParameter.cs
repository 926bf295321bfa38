using System;
using System.Runtime.InteropServices;

namespace Elvezo
{
	/// <summary>
	/// キャラクターの育成レベルパラメータ
	/// </summary>
	/// <remarks>
	/// Read straight from the Player/EnemyLvParameter tables and written to and read from save
	/// data by Marshal.SizeOf, so the field order, types and 4-byte packing are the record layout.
	/// </remarks>
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct CharacterLvParameter
	{
		public Int32 id;        // キャラクターID
		public Int32 needExp;   // 次のレベルまでの経験値
		public Int32 maxHp;     // 最大HP
		public Int16 lv;        // レベル
		public Int16 maxMp;     // 最大MP
		public Int16 power;     // 力
		public Int16 magic;     // 魔力
	}
}
