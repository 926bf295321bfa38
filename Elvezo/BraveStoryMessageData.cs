/*
 * A struct holding only a list reference, so copies share one list.
 */
using System.Collections.Generic;

namespace Elvezo
{
	/// <summary>
	/// 冒険の書の一項目のメッセージ（項目ごとに決まった数の文）
	/// </summary>
	public struct BraveStoryMessageData
	{
		public List<string> message;
	}
}
