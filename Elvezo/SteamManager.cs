using System;
using UnityEngine;

namespace Elvezo
{
    /// <summary>
    /// Manage Steam's API
    /// Attach this script to a GameObject
    /// </summary>
    public class SteamManager : SingletonMonoBehaviour<SteamManager>
    {

        /// <summary>
        /// Caches one store achievement's unlocked state so completion checks need not query the
        /// store each time.
        /// </summary>
        class Achievement
        {
            public Achievement(string name_)
            {
                name = name_;
                // Passing init forces the first read from the store even though isUnlocked starts
                // false.
                Update(true);
            }

            public bool IsUnlocked()
            {
                return isUnlocked;
            }

            public void Unlock()
            {
                if (isUnlocked)
                {
					return;
				}

				// When the store call fails, the cached state stays locked, so a later Unlock
				// retries it.
				if (!Steam.UserStats.UnlockAchievement(name))
				{
					return;
				}
				Update();
			}

            public void Update(bool init = false)
            {
                // Once unlocked, the cached true is kept and the store is not queried again.
                if (!init && isUnlocked)
                {
                    return;
                }
                isUnlocked = Steam.UserStats.GetAchievement(name);
            }

            private string name;
            private bool isUnlocked;
        }

        // Game identifier.
		// 本番用。
		private const uint APP_ID = 441830;

		// Achievement array which will hold data about the achievements and their state
		private Achievement[] achievements = new Achievement[(int)TrophyManager.TROPHY_ID.TROPHY_MAX];

		public SteamManager()
		{
		}
		
		// Initialize Steam
		public static bool Initialize()
		{
			// SteamManager を Instance化しとく
			SteamManager steamMgr = SteamManager.Instance;

			// 対象の Steam ゲームディレクトリの隣に steam_appid.txt を作成必須でいないと起動エラー
			if (Steam.API.RestartAppIfNecessary(APP_ID))
			{
				// Execution continues after Quit is requested, so Init below may still run during
				// this frame.
				Application.Quit();
			}
			// 初期化失敗
			if (!Steam.API.Init())
			{
				return false;
			}

			// 初期化失敗
			if (!Steam.UserStats.Init())
			{
				return false;
			}

			// 初期化成功
			steamMgr.InitializeAchievements();

			return true;
		}

		// Initialize the achievements array
		private void InitializeAchievements()
		{
			// achievementNames is indexed by TROPHY_ID position, so both lists must stay in the
			// same order and length (51 entries, PLATINUM at 0).
			for (int i = 0; i < (int)TrophyManager.TROPHY_ID.TROPHY_MAX; i++)
			{
				achievements[i] = new Achievement(achievementNames[i]);
			}
		}

		// This should only ever be called once and only by this class//
		private void OnDestroy()
		{
			// Shuts the Steam API for the whole process; nothing may call Steam after this object
			// is destroyed.
			Steam.API.Shutdown();
		}
    
		private void Update()
		{
			// This is necessary so Steamworks API callbacks don't time out or overflow
			Steam.API.RunCallbacks();
		}

		/// <summary>
		/// Only the exact store language string "japanese" counts; a null or empty language reads
		/// as not Japanese.
		/// </summary>
		public static bool IsJapanese()
		{

			string lang = Steam.Apps.GetCurrentGameLanguage();

			if (OtherExtention.IsNullOrEmpty(lang))
			{
				return false;
			}

			return (lang.Equals("japanese"));
		}

		// Achievement strings let developer set
		private static string[] achievementNames = new string[]
		{
			"PLATINUM",

			"KITO",
			"LYSIN",
			"TAGISHI",
			"AMATSU",
			"HYDRO",
			"ROKKASU",
			"SAYAGI",
			"TEMBA",
			"YUTESU",
			"YOUTH",

			"API",
			"TIKINAKI",
			"LUMA",
			"SHIP",
			"DEVELOPER_VILLAGE",

			"MATERIA_END",
			"MATERIA_ELVEZO",
			"MATERIA_KUON",
			"MATERIA_YOMI",
			"MATERIA_KEEL",
			"MATERIA_JURION",
			"MATERIA_FIDES",

			"EAT_IMO",
			"EAT_GRATIN",
			"EAT_SEIRO",
			"EAT_CAKE",
			"EAT_STEW",

			"KILL_PENG",
			"KILL_NICO",
			"KILL_MATERIA",

			"KILL_POWERUP_BOSS",
			"KILL_TALK_BOSS",
			"KILL_URA_BOSS",

			"DROP_4",
			"DROP_8",
			"JUST_KILL",
			"OVER_KILL",
			"ALL_KILL",

			"DAMAGE_500",
			"DAMAGE_1000",
			"ONE_BATTLE_ELVEZO",
			"COOP_ELVEZO",
			"ELVEZO",

			"COMMAND_SUBLIMATE",
			"PASSIVE_SUBLIMATE",
			"ONE_BATTLE_SUBLIMATE",
			"SUBLIMATE",

			"LIMIT_SUBLIMATE",
			"LAST_ELIXIR"
		};

        /// <summary>
        /// The completion award is refused here so callers cannot grant it directly; it is granted
        /// only by the check below.
        /// </summary>
        public static void UnlockAchievement(int id)
        {
            if (id == (int)TrophyManager.TROPHY_ID.TROPHY_PLATINUM)
            {
                return;
            }

            // Out-of-range ids are ignored, which also covers calls made before the array is
            // filled.
            if (id < 0 || id >= SteamManager.Instance.achievements.Length)
            {
                return;
            }

            // Entries are null until Initialize succeeds, so unlocks before then are dropped.
            if (SteamManager.Instance.achievements[id] != null)
            {
                SteamManager.Instance.achievements[id].Unlock();
            }

            // Completion is checked after every unlock, so the award follows the final missing
            // achievement in the same call.
            if (SteamManager.Instance.IsCompletedAchievement() && SteamManager.Instance.achievements[(int)TrophyManager.TROPHY_ID.TROPHY_PLATINUM] != null)
            {
                SteamManager.Instance.achievements[(int)TrophyManager.TROPHY_ID.TROPHY_PLATINUM].Unlock();
            }
		}

		/// <summary>
		/// Achievements🏆全部取ったか
		/// </summary>
		///
		/// <returns>
		/// true: 全部取った / false: 未取得がある
		/// </returns>
        private bool IsCompletedAchievement()
        {
            // Index 0 is skipped; a null slot counts as not held, so before initialization this
            // always returns false.
            for (int i = 0; i < SteamManager.Instance.achievements.Length; i++)
            {
                if (i == (int)TrophyManager.TROPHY_ID.TROPHY_PLATINUM)
                {
                    continue;
                }
                if (SteamManager.Instance.achievements[i] == null || !SteamManager.Instance.achievements[i].IsUnlocked())
                {
                    return false;
                }
            }
            return true;
        }

		/// <summary>
		/// ファイル書き込み
		/// </summary>
		///
		/// <remarks>
		/// 保存データ用
		/// </remarks>
		///
		/// <param name="name">ファイル名</param>
		/// <param name="data">バイナリ</param>
		/// <param name="dataSize">バイナリ容量</param>
        public static void WriteFile(string name, byte[] data, int dataSize)
        {
			// Write failures are ignored and the caller is not told.
			if (!Steam.RemoteStorage.FileWrite(name, data, dataSize))
			{
			}
        }

		/// <summary>
		/// ファイル読み込み
		/// </summary>
		///
		/// <remarks>
		/// 保存データ用
		/// </remarks>
		///
		/// <param name="name">ファイル名</param>
        public static byte[] ReadFile(string name)
        {
            // Reads the whole file from the store's cloud storage as one byte array.
            return Steam.RemoteStorage.FileRead(name);
        }

		/// <summary>
		/// ファイル削除
		/// </summary>
		///
		/// <remarks>
		/// 保存データ用
		/// </remarks>
		///
		/// <param name="name">ファイル名</param>
        public static void DeleteFile(string name)
        {
			// A failed delete, including for a missing file, is ignored.
			if (!Steam.RemoteStorage.FileDelete(name))
			{
			}
        }

		/// <summary>
		/// ファイル存在確認
		/// </summary>
		///
		/// <remarks>
		/// 保存データ用
		/// </remarks>
		///
		/// <param name="name">ファイル名</param>
        public static bool IsExistFile(string name)
        {
            return Steam.RemoteStorage.FileExists(name);
        }
    }
}
