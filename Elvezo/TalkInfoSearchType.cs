/*
 * Selects which ID a talk lookup matches: text ID or motion.
 */
namespace Elvezo
{
	// 会話情報のID検索タイプ
	public enum TalkInfoSearchType
	{
		TEXT_ID	= 0x00,
		MOTION	= 0x01,
	}
}
