using System;
using UnityEngine;

namespace Elvezo
{
	// 会話情報
	public struct TalkInfo {
		/// <summary>
		/// No marshaling layout, so field order is free here. The message array is a reference
		/// shared between struct copies.
		/// </summary>
		public UInt16 id;		// 会話ID
		public Int32 progress;	// 進行度
		public string charaName;	// 発言者名	
		public byte faceImageType;	// 発言者の顔画像のタイプ
		public byte pageNum;	// ページ数
		public string[] message;	// 各ページのセリフ
		public TalkMotionInfo motionInfo;	// 会話に使用するモーション情報
	}
}
