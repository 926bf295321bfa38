using System.Collections.Generic;
using UnityEngine;

namespace Elvezo{
	/// <summary>
	/// フィールド上に置かれているNPCキャラクターを管理する。
	/// </summary>
	public class FieldNPCManager : SingletonMonoBehaviour<FieldNPCManager>
    {
		/// <summary>
		/// Static list, so it is shared by every instance of the manager.
		/// </summary>
		public static List<NPCControl> npcGroup = null;
		
		/// <summary>
		/// 使用前に初期化処理を行う。
		/// </summary>
		public static void Initialize()
		{
			if (npcGroup == null)
			{
				npcGroup = new List<NPCControl>();
			}
			else
			{
				// Calling again empties the existing list instead of replacing it.
				Clear();
			}
		}

		/// <summary>
		/// 削除
		/// </summary>
		public static void Clear()
		{
			if (npcGroup != null)
			{
				npcGroup.Clear();
			}
		}

		/// <summary>
		/// 追加
		/// </summary>
		/// <param name="_npc"></param>
		public static void Add(NPCControl _npc)
		{
			npcGroup = npcGroup.SafeAdd(_npc);
		}

		/// <summary>
		/// 除去
		/// </summary>
		/// <param name="_npc"></param>
		public static void Remove(NPCControl _npc)
		{
			// Throws if Initialize or Add has not created the list yet.
			npcGroup.Remove(_npc);
		}
	}
}
