/*
 * Sub-quest record laid out sequentially with 2-byte packing so it can be marshaled to and from
 * native memory.
 */
using System;
using System.Runtime.InteropServices;

namespace Elvezo
{
	// サブクエスト情報
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi, Pack=2)]
	public struct SubQuestInfo
	{
		/// <summary>
		/// Each ByValTStr field is a fixed 20-byte ANSI block; the null terminator takes one byte,
		/// leaving 19 characters.
		/// </summary>
		[MarshalAsAttribute(UnmanagedType.ByValTStr, SizeConst = 20)]
		public string questID;				// クエストID
		[MarshalAsAttribute(UnmanagedType.ByValTStr, SizeConst = 20)]
		public string eventFile;			// 発生するイベントファイル
		[MarshalAsAttribute(UnmanagedType.ByValTStr, SizeConst = 20)]
		public string battleID;				// バトルID
		[MarshalAsAttribute(UnmanagedType.ByValTStr, SizeConst = 20)]
		public string terms;				// 表示条件
		/// <summary>
		/// The four strings fill offsets 0 to 79, so this starts at 80.
		/// </summary>
		public Int32 dataSize;				// サブクエスト情報のデータサイズ
		public Int32 minProgress;			// 最小進行度
		public Int32 maxProgress;			// 最大進行度
		public Int32 startProgress;			// 必要開始進行度
		public Int32 endProgress;			// 終了時次回進行度
		public Int16 onFlagDataSize;		// 新規フラグのデータサイズ
		public Int16 offFlagDataSize;		// オフフラグのデータサイズ
		public Int16 referenceFlagDataSize;	// 参照フラグのデータサイズ
		public Int16 checkCharaDataSize;	// 参加キャラチェックのデータサイズ
		/// <summary>
		/// The bytes end at offset 113; packing pads the size to 114.
		/// </summary>
		public Byte trigger;				// 発動条件
		public Byte onFlagCount;			// 新規フラグ
		public Byte offFlagCount;			// オフフラグ
		public Byte referenceFlagCount;		// 参照フラグ
		public Byte checkCharaCheckCount;	// 参加キャラチェック数
	}
}
