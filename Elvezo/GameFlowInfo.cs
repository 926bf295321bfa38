using UnityEngine;
using Elvezo;

namespace Elvezo
{
	/// <summary>
	/// ゲームフロー情報
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 2)]
	public struct GameFlowInfo
	{
		// 演出ファイル名
		[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst=20)]
		public string eventFile;
		
		// バトルID
		[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst=20)]
		public string battleID;
		
		// 本フローのバイトサイズ
		public int dataSize;
		
		// 本フローの開始位置
		public int startProgress;
		
		// 本フローの終了位置
		public int endProgress;
		
		// 本フローが実行される条件を表す対象ファイル名
		[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst=20)]
		public string terms;
		
		// PC参戦フラグ
		public short PartyPlayer;
		// 刹那参戦フラグ
		public short PartyElvezo;
		// 九条ツクシ参戦フラグ
		public short PartyTsukushi; // 2byte
		// 八雲ヨミ参戦フラグ
		public short PartyYomi; // 2byte
		// キシル参戦フラグ
		public short PartyKishil; // 2byte
		// シオン参戦フラグ
		public short PartySion; // 2byte
		// グリムリーパー参戦フラグ
		public short PartyGrimreaper; // 2byte
		// 演出起動フラグオン条件のバイト数
		public short onFlagDataSize; // 2byte
		// 演出起動フラグオフ条件のバイト数
		public short offFlagDataSize; // 2byte
		// 条件に参照するフラグのバイト数
		public short referenceFlagDataSize; // 2byte
		
		// 開始トリガー
		public byte trigger; // 1byte
		// 演出起動フラグオン条件数
		public byte onFlagCount; // 1byte
		// 演出起動フラグオフ条件数
		public byte offFlagCount; // 1byte
		// 条件に参照するフラグの数
		public byte referenceFlagCount; // 1byte
	}
}
