/*
 * A singleton registry of the enemy groups placed on the field, keyed by group name. Initialize
 * must run before any other call, because it creates the dictionary; later calls to it only empty
 * the dictionary. Add ignores a name that is already present, so the first group registered under
 * that name is kept. Remove and GetGroupParameter accept unknown names, and GetGroupParameter
 * returns null for one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Elvezo{
    /// <summary>
    /// フィールド上に置かれている敵キャラクターを管理する。
    /// </summary>
    public class FieldEnemyManager : SingletonMonoBehaviour<FieldEnemyManager>
    {
        /// <summary>
        /// 配置されている敵グループ（キー:グループ名）
        /// </summary>
        private Dictionary<string, EnemyGroupParameter> enemyDictionary = null;

        /// <summary>
        /// 使用前に初期化処理を行う。
        /// </summary>
        public static void Initialize()
        {
            FieldEnemyManager me = Instance;

            if (me.enemyDictionary == null)
            {
                // 32 is only the starting capacity; the dictionary grows past it as needed.
                me.enemyDictionary = new Dictionary<string, EnemyGroupParameter>(32);
            }
            else
            {
                Clear();
            }
        }
        /// <summary>
        /// ゲーム中のすべての敵グループを削除する。
        /// </summary>
        public static void Clear()
        {
            FieldEnemyManager me = Instance;

            // This relies on Initialize having created the dictionary first.
            me.enemyDictionary.Clear();
        }

        /// <summary>
        /// 敵グループを登録する。
        /// </summary>
        /// <param name="groupName"></param>
        /// <param name="groupParameter"></param>
        public static void Add(string groupName, EnemyGroupParameter groupParameter)
        {
            FieldEnemyManager me = Instance;

            // Registering a duplicate name does nothing and keeps the existing group.
            if (!me.enemyDictionary.ContainsKey(groupName))
            {
                me.enemyDictionary.Add(groupName, groupParameter);
            }
        }

        /// <summary>
        /// 登録した敵グループを削除する。
        /// </summary>
        /// <param name="groupName"></param>
        public static void Remove(string groupName)
        {
            FieldEnemyManager me = Instance;

            if (me.enemyDictionary.ContainsKey(groupName))
            {
                me.enemyDictionary.Remove(groupName);
            }
        }

        /// <summary>
        /// グループパラメータを取得する
        /// </summary>
        /// <param name="groupName"></param>
        public static EnemyGroupParameter GetGroupParameter(string groupName)
        {
            FieldEnemyManager me = Instance;

            if (me.enemyDictionary.ContainsKey(groupName))
            {
                return me.enemyDictionary[groupName];
            }

            // An unknown group name yields null, so callers must check for it.
            return null;
        }

    }
}
