/*
 * Process-wide cache that maps a controller name to its list of animation names, reached through
 * the singleton instance. Initialize must run before GetNameList or AddNameList, because the
 * dictionary is created only there; calling it again discards every stored list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Elvezo
{
	/// <summary>
	/// アニメーション名リストマネージャー
	/// </summary>
	public class AnimationNameListManager : SingletonMonoBehaviour<AnimationNameListManager>
	{

#region params
		Dictionary<String, List<String>> nameListDictionary;
#endregion

		/// <summary>
		/// 初期化
		/// </summary>
		public static void Initialize() {
			AnimationNameListManager instance = AnimationNameListManager.Instance;
			instance.nameListDictionary = new Dictionary<String, List<String>> (64);
		}

		/// <summary>
		/// 名前リストの取得
		/// </summary>
		/// <returns>The name list.</returns>
		/// <param name="name">Name.</param>
		public static List<String> GetNameList(String name) {
			AnimationNameListManager instance = AnimationNameListManager.Instance;
			// Returns the stored List itself, not a copy, so all callers for one name share the
			// same list and see each other's changes; an unknown name gives null.
			if (instance.nameListDictionary.ContainsKey(name)) {
				return instance.nameListDictionary[name];
			}
			return null;
		}

		/// <summary>
		/// 名前リストの登録
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="list">List.</param>
		public static void AddNameList(String name, List<String> list) {
			AnimationNameListManager instance = AnimationNameListManager.Instance;
			// Dictionary.Add throws ArgumentException if the name is already present, so callers
			// look the name up with GetNameList first.
			instance.nameListDictionary.Add(name, list);
		}
	}

}
