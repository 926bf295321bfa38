/*
 * Turns game events into Steam achievement unlocks by matching each event against fixed static
 * tables. Each CheckTrophyUnlock* method scans one table for rows whose key equals its input, and
 * hands every matching trophy id to Unlock. The inputs are a scenario event id with a start flag,
 * a sub-quest flag index, a location string, a dish item id, a list of killed enemy ids, or a
 * battle counter. Unlock drops the platinum id and passes the rest to
 * SteamManager.UnlockAchievement. That method unlocks platinum itself once every other entry
 * reports unlocked. The tables are static and are only read here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Elvezo
{
    public class TrophyManager : SingletonMonoBehaviour<TrophyManager>
    {
        private string newLocationId;

        #region enum や構造体の定義
        /// <summary>
        /// Each value is also an index into SteamManager's achievements array and its
        /// achievementNames list, matched by position, so any insert or reorder here must be
        /// mirrored there. TROPHY_MAX sets the array size and is not itself a trophy. The Int16
        /// value is cast to int before indexing.
        /// </summary>
        public enum TROPHY_ID : Int16
        {
            /// <summary>
            /// Index 0 is never unlocked directly: Unlock and SteamManager.UnlockAchievement both
            /// return on it, and it is unlocked only after every other index reports unlocked.
            /// </summary>
            TROPHY_PLATINUM,				// プラチナ

			TROPHY_KITO,
			TROPHY_LYSIN,
			TROPHY_TAGISHI,
			TROPHY_AMATSU,
			TROPHY_HYDRO,
			TROPHY_ROKKASU,
			TROPHY_RINDO,
			TROPHY_TEMBA,
			TROPHY_YUTESU,
			TROPHY_YAMI,

			TROPHY_LOOK_ABI,
			TROPHY_LOOK_TIKINAKI,
			TROPHY_LOOK_LUMA,
			TROPHY_LOOK_SHIP,
			TROPHY_LOOK_DEVELOPER_VILLAGE,

			TROPHY_MATERIA_END,
			TROPHY_MATERIA_ELVEZO,
			TROPHY_MATERIA_KUON,
			TROPHY_MATERIA_YOMI,
			TROPHY_MATERIA_KEEL,
			TROPHY_MATERIA_JURION,
			TROPHY_MATERIA_FIDES,

			TROPHY_EAT_IMO,
			TROPHY_EAT_GRATIN,
			TROPHY_EAT_SEIRO,
			TROPHY_EAT_CAKE,
			TROPHY_EAT_STEW,

			TROPHY_KILL_PENG,
			TROPHY_KILL_NICO,
			TROPHY_KILL_MATERIA,

			TROPHY_KILL_POWERUP_BOSS,
			TROPHY_KILL_TALK_BOSS,
			TROPHY_KILL_URA_BOSS,

			TROPHY_DROP_1,
			TROPHY_DROP_2,
			TROPHY_JUST_KILL,
			TROPHY_OVER_KILL,
			TROPHY_ALL_KILL,

			TROPHY_DAMAGE_1,
			TROPHY_DAMAGE_2,
			TROPHY_ONE_BATTLE_ELVEZO,
			TROPHY_COOP_ELVEZO,
			TROPHY_ELVEZO,

			TROPHY_COMMAND_SUBLIMATE,
			TROPHY_PASSIVE_SUBLIMATE,
			TROPHY_ONE_BATTLE_SUBLIMATE,
			TROPHY_SUBLIMATE,

			TROPHY_LIMIT_SUBLIMATE,
			TROPHY_LAST_ELIXIR,

			TROPHY_MAX,
        };

        /// <summary>
        /// Selects which counter a CheckTrophyUnlockBattle call reports; only rows in
        /// trophyBattleData with the same value are tested, so NONE matches no row.
        /// </summary>
        public enum TROPHY_COUNT_TYPE
        {
			NONE = 0,
			DAMAGE,							/* ダメージ */
			SUBLIMATE,						/* 昇華カウント */
			ELVEZO,						/* 刹那 */
			COOP_ELVEZO,					/* 共闘刹那 */
			DROP,							/* ドロップ */
			COMMAND_SUBLIMATE,				/* ボタン押し昇華命令 */
			PASSIVE_SUBLIMATE,				/* 自動昇華命令 */
			JUST_KILL,						/* JUST KILLボーナス */
			OVER_KILL,						/* OVER KILLボーナス */
			ONE_BATTLE_ELVEZO,				/* 1バトル中に発動した刹那 */
			ONE_BATTLE_SUBLIMTE,			/* 1バトル中に昇華した回数 */
        };

        /// <summary>
        /// Chooses how CheckTrophyUnlockBattle compares the reported count with a row's target; a
        /// row with NONE never fires.
        /// </summary>
        public enum TROPHY_COUNT_COMPARE_TYPE
        {
            NONE = 0,
            EQUAL,							// 指定した数と同じなら
            OVER,							// 指定した数以上なら
        };

        /// <summary>
        /// GROUP rows keep a group index in killId, while SOLO rows keep a concrete enemy id.
        /// </summary>
        public enum ENEMY_KILL_TYPE
        {
            GROUP,							// グループ
            SOLO,							// 単体
        }

        /// <summary>
        /// Values are used as indexes into enemyKillList, so this order must match that array: PENG
        /// 0, NICO 1, MATERIA 2.
        /// </summary>
        public enum ENEMY_KILL_GROUP_TYPE
        {
            PENG,
            NICO,
            MATERIA,
        }

        /// <summary>
        /// Shared row shape for the scenario and cook tables. Only CheckTrophyUnlockScenerio
        /// compares isEventStart, and cook rows leave it at its default of true.
        /// </summary>
        public struct TROPHY_UNLOCK_DATA
        {
            public TrophyManager.TROPHY_ID trophyId;
            public int checkId;				// シナリオ：イベントID / 料理：素材アイテムID
            public bool isEventStart;		
            public TROPHY_UNLOCK_DATA(TrophyManager.TROPHY_ID trophyId, int checkId, bool isEventStart = true)
            {
                this.trophyId = trophyId;
                this.checkId = checkId;
                this.isEventStart = isEventStart;
            }
        }

        /// <summary>
        /// Pairs a trophy with a string key. CheckTrophyUnlockEvent turns a sub-quest flag name
        /// into an index, and CheckTrophyUnlockLocation compares a location id directly.
        /// </summary>
        public struct TROPHY_UNLOCK_STRING_DATA
        {
            public TrophyManager.TROPHY_ID trophyId;
            public string stringName;
            public TROPHY_UNLOCK_STRING_DATA(TrophyManager.TROPHY_ID trophyId, string stringName)
            {
                this.trophyId = trophyId;
                this.stringName = stringName;
            }
        }

        /// <summary>
        /// Row for enemy kills; what killId holds depends on killType (see ENEMY_KILL_TYPE).
        /// </summary>
        public struct TROPHY_UNLOCK_ENEMY_DATA
        {
            public TrophyManager.TROPHY_ID trophyId;
            public TrophyManager.ENEMY_KILL_TYPE killType;
            public int killId;
            public TROPHY_UNLOCK_ENEMY_DATA(TrophyManager.TROPHY_ID trophyId, TrophyManager.ENEMY_KILL_TYPE killType, int killId)
            {
                this.trophyId = trophyId;
                this.killType = killType;
                this.killId = killId;
            }
        }

        /// <summary>
        /// Row for battle counters. count is Int16, so targets above 32767 cannot be stored, and it
        /// is widened to int when compared.
        /// </summary>
        public struct TROPHY_UNLOCK_COUNT_DATA
        {
            public TrophyManager.TROPHY_ID trophyId;
            public TrophyManager.TROPHY_COUNT_TYPE countType;
            public Int16 count;
            public TrophyManager.TROPHY_COUNT_COMPARE_TYPE compareType;

            public TROPHY_UNLOCK_COUNT_DATA(TrophyManager.TROPHY_ID trophyId, TrophyManager.TROPHY_COUNT_TYPE countType, Int16 count, TrophyManager.TROPHY_COUNT_COMPARE_TYPE compareType)
            {
                this.trophyId = trophyId;
                this.countType = countType;
                this.count = count;
                this.compareType = compareType;
            }
        }
        #endregion // enum や構造体の定義

        #region トロフィーの解除マスターデータ

        // シナリオで進めたら解除されるもの
        private static TROPHY_UNLOCK_DATA[] trophyScenarioData = {
            new TROPHY_UNLOCK_DATA(TrophyManager.TROPHY_ID.TROPHY_KITO,			    101020, false),		// S1 
            new TROPHY_UNLOCK_DATA(TrophyManager.TROPHY_ID.TROPHY_LYSIN,			111070, false),		// S6
            new TROPHY_UNLOCK_DATA(TrophyManager.TROPHY_ID.TROPHY_TAGISHI,		    121120, false),		// S7
            new TROPHY_UNLOCK_DATA(TrophyManager.TROPHY_ID.TROPHY_AMATSU,			131120, false),		// S8
            new TROPHY_UNLOCK_DATA(TrophyManager.TROPHY_ID.TROPHY_HYDRO,			    211060, false),		// S11
            new TROPHY_UNLOCK_DATA(TrophyManager.TROPHY_ID.TROPHY_ROKKASU,		    231040, false),		// S13
            new TROPHY_UNLOCK_DATA(TrophyManager.TROPHY_ID.TROPHY_RINDO,			    311060, false),		// S17
            new TROPHY_UNLOCK_DATA(TrophyManager.TROPHY_ID.TROPHY_TEMBA,			    331060),			// S22
            new TROPHY_UNLOCK_DATA(TrophyManager.TROPHY_ID.TROPHY_YUTESU,			411190),			// S30
            new TROPHY_UNLOCK_DATA(TrophyManager.TROPHY_ID.TROPHY_KILL_POWERUP_BOSS,421050, false),
            new TROPHY_UNLOCK_DATA(TrophyManager.TROPHY_ID.TROPHY_YAMI,			    431040)				// S37
        };

        // サブシナリオで進めたら解除されるもの
        private static TROPHY_UNLOCK_STRING_DATA[] trophySubQuestData = {
            new TROPHY_UNLOCK_STRING_DATA(TrophyManager.TROPHY_ID.TROPHY_MATERIA_END,		"FLAG_09001_10"),
            new TROPHY_UNLOCK_STRING_DATA(TrophyManager.TROPHY_ID.TROPHY_MATERIA_ELVEZO,	"FLAG_09002_10"),
            new TROPHY_UNLOCK_STRING_DATA(TrophyManager.TROPHY_ID.TROPHY_MATERIA_KUON,		"FLAG_09003_10"),
            new TROPHY_UNLOCK_STRING_DATA(TrophyManager.TROPHY_ID.TROPHY_MATERIA_YOMI,		"FLAG_09004_10"),
            new TROPHY_UNLOCK_STRING_DATA(TrophyManager.TROPHY_ID.TROPHY_MATERIA_KEEL,		"FLAG_09005_10"),
            new TROPHY_UNLOCK_STRING_DATA(TrophyManager.TROPHY_ID.TROPHY_MATERIA_JURION,	"FLAG_09006_10"),
            new TROPHY_UNLOCK_STRING_DATA(TrophyManager.TROPHY_ID.TROPHY_MATERIA_FIDES,		"FLAG_09007_10")
        };

        // 新しいロケーションに行ったら解除されるもの
        private static TROPHY_UNLOCK_STRING_DATA[] trophyLocationData = {
            new TROPHY_UNLOCK_STRING_DATA(TrophyManager.TROPHY_ID.TROPHY_LOOK_ABI,					"MA_1001_01"),
            new TROPHY_UNLOCK_STRING_DATA(TrophyManager.TROPHY_ID.TROPHY_LOOK_TIKINAKI,				"MA_1002_01"),
            new TROPHY_UNLOCK_STRING_DATA(TrophyManager.TROPHY_ID.TROPHY_LOOK_LUMA,					"MA_1003_01"),
            new TROPHY_UNLOCK_STRING_DATA(TrophyManager.TROPHY_ID.TROPHY_LOOK_SHIP,					"MA_1005_01"),
            new TROPHY_UNLOCK_STRING_DATA(TrophyManager.TROPHY_ID.TROPHY_LOOK_DEVELOPER_VILLAGE,	"MA_2002_01")
        };

        // 敵を倒したら解除されるもの
        private static TROPHY_UNLOCK_ENEMY_DATA[] trophyEnemyData = {

            new TROPHY_UNLOCK_ENEMY_DATA(TrophyManager.TROPHY_ID.TROPHY_KILL_PENG,			 TrophyManager.ENEMY_KILL_TYPE.GROUP, (Int32)TrophyManager.ENEMY_KILL_GROUP_TYPE.PENG),
            new TROPHY_UNLOCK_ENEMY_DATA(TrophyManager.TROPHY_ID.TROPHY_KILL_NICO,			 TrophyManager.ENEMY_KILL_TYPE.GROUP, (Int32)TrophyManager.ENEMY_KILL_GROUP_TYPE.NICO),
            new TROPHY_UNLOCK_ENEMY_DATA(TrophyManager.TROPHY_ID.TROPHY_KILL_MATERIA,		 TrophyManager.ENEMY_KILL_TYPE.GROUP, (Int32)TrophyManager.ENEMY_KILL_GROUP_TYPE.MATERIA),
            new TROPHY_UNLOCK_ENEMY_DATA(TrophyManager.TROPHY_ID.TROPHY_KILL_TALK_BOSS,		 TrophyManager.ENEMY_KILL_TYPE.SOLO,	1650001),
            new TROPHY_UNLOCK_ENEMY_DATA(TrophyManager.TROPHY_ID.TROPHY_KILL_URA_BOSS,		 TrophyManager.ENEMY_KILL_TYPE.SOLO,	1660001)
        };

        // 料理を食べたら解除されるもの
        private static TROPHY_UNLOCK_DATA[] trophyCookData = {
            new TROPHY_UNLOCK_DATA(TrophyManager.TROPHY_ID.TROPHY_EAT_IMO,					7014),
            new TROPHY_UNLOCK_DATA(TrophyManager.TROPHY_ID.TROPHY_EAT_GRATIN,				7012),
            new TROPHY_UNLOCK_DATA(TrophyManager.TROPHY_ID.TROPHY_EAT_SEIRO,				7013),
            new TROPHY_UNLOCK_DATA(TrophyManager.TROPHY_ID.TROPHY_EAT_CAKE,					7017),
            new TROPHY_UNLOCK_DATA(TrophyManager.TROPHY_ID.TROPHY_EAT_STEW,					7016)
        };

        // バトルプレイに関するもの
        private static TROPHY_UNLOCK_COUNT_DATA[] trophyBattleData = {
            new TROPHY_UNLOCK_COUNT_DATA(TrophyManager.TROPHY_ID.TROPHY_DROP_1,					 TrophyManager.TROPHY_COUNT_TYPE.DROP,				4,  TrophyManager.TROPHY_COUNT_COMPARE_TYPE.OVER),
            new TROPHY_UNLOCK_COUNT_DATA(TrophyManager.TROPHY_ID.TROPHY_DROP_2,					 TrophyManager.TROPHY_COUNT_TYPE.DROP,				8,  TrophyManager.TROPHY_COUNT_COMPARE_TYPE.OVER),
            new TROPHY_UNLOCK_COUNT_DATA(TrophyManager.TROPHY_ID.TROPHY_JUST_KILL,				 TrophyManager.TROPHY_COUNT_TYPE.JUST_KILL,			10, TrophyManager.TROPHY_COUNT_COMPARE_TYPE.EQUAL),
            new TROPHY_UNLOCK_COUNT_DATA(TrophyManager.TROPHY_ID.TROPHY_OVER_KILL,				 TrophyManager.TROPHY_COUNT_TYPE.OVER_KILL,			10, TrophyManager.TROPHY_COUNT_COMPARE_TYPE.EQUAL),
            new TROPHY_UNLOCK_COUNT_DATA(TrophyManager.TROPHY_ID.TROPHY_DAMAGE_1,				 TrophyManager.TROPHY_COUNT_TYPE.DAMAGE,			500, TrophyManager.TROPHY_COUNT_COMPARE_TYPE.OVER),
            new TROPHY_UNLOCK_COUNT_DATA(TrophyManager.TROPHY_ID.TROPHY_DAMAGE_2,				 TrophyManager.TROPHY_COUNT_TYPE.DAMAGE,			1000, TrophyManager.TROPHY_COUNT_COMPARE_TYPE.OVER),
            new TROPHY_UNLOCK_COUNT_DATA(TrophyManager.TROPHY_ID.TROPHY_ONE_BATTLE_ELVEZO,		 TrophyManager.TROPHY_COUNT_TYPE.ONE_BATTLE_ELVEZO, 10, TrophyManager.TROPHY_COUNT_COMPARE_TYPE.EQUAL),
            new TROPHY_UNLOCK_COUNT_DATA(TrophyManager.TROPHY_ID.TROPHY_COOP_ELVEZO,			 TrophyManager.TROPHY_COUNT_TYPE.COOP_ELVEZO,		30, TrophyManager.TROPHY_COUNT_COMPARE_TYPE.EQUAL),
            new TROPHY_UNLOCK_COUNT_DATA(TrophyManager.TROPHY_ID.TROPHY_ELVEZO,				 TrophyManager.TROPHY_COUNT_TYPE.ELVEZO,			100, TrophyManager.TROPHY_COUNT_COMPARE_TYPE.EQUAL),
            new TROPHY_UNLOCK_COUNT_DATA(TrophyManager.TROPHY_ID.TROPHY_COMMAND_SUBLIMATE,		 TrophyManager.TROPHY_COUNT_TYPE.COMMAND_SUBLIMATE, 10, TrophyManager.TROPHY_COUNT_COMPARE_TYPE.EQUAL),
            new TROPHY_UNLOCK_COUNT_DATA(TrophyManager.TROPHY_ID.TROPHY_PASSIVE_SUBLIMATE,		 TrophyManager.TROPHY_COUNT_TYPE.PASSIVE_SUBLIMATE, 10, TrophyManager.TROPHY_COUNT_COMPARE_TYPE.EQUAL),
            new TROPHY_UNLOCK_COUNT_DATA(TrophyManager.TROPHY_ID.TROPHY_ONE_BATTLE_SUBLIMATE,	 TrophyManager.TROPHY_COUNT_TYPE.ONE_BATTLE_SUBLIMTE, 4, TrophyManager.TROPHY_COUNT_COMPARE_TYPE.EQUAL),
            new TROPHY_UNLOCK_COUNT_DATA(TrophyManager.TROPHY_ID.TROPHY_SUBLIMATE,				 TrophyManager.TROPHY_COUNT_TYPE.SUBLIMATE,			200, TrophyManager.TROPHY_COUNT_COMPARE_TYPE.EQUAL)
        };
        #endregion // トロフィーの解除マスターデータ

        // 敵を倒した系はクエリで引っかかったらアンロック
        private static Int32[] enemyKillListPeng = {
            1000000,
            1000001,
            1000002,
            1000003,
            1580001,
            1580002,
            1580003,
        };

        private static Int32[] enemyKillListNico = {
            1010000,
            1010001,
            1010002,
            1010003,
        };

        /// <summary>
        /// A kill id can appear in more than one list; for example, 1000003 is in both the Peng
        /// list and this one, so a single kill is tested against each group that holds it.
        /// </summary>
        private static Int32[] EnemyKillListMateria = {
            1000003,
            1010003,
            1020003,
            1030003,
            1040003,
            1050003,
            1060003,
            1070003,
            1080003,
            1090003,
            1100003,
            1110003,
            1120003,
            1130003,
            1140003,
        };

        /// <summary>
        /// Indexed by the killId of GROUP rows; a GROUP killId outside 0 to 2 would throw
        /// IndexOutOfRangeException in CheckTrophyUnlockEnemy.
        /// </summary>
        private static Int32[][] enemyKillList = {
            enemyKillListPeng,
            enemyKillListNico,
            EnemyKillListMateria
        };

        public string NewLocationId
        {
            get { return this.newLocationId; }
            set { this.newLocationId = value; }
        }

        #region トロフィー解除関数
        /// <summary>
        /// A row fires only when both checkId and isEventStart equal its values: (101020, false)
        /// reaches TROPHY_KITO, while (101020, true) matches nothing. The loop does not stop at the
        /// first match, so every matching row is unlocked.
        /// </summary>
        public static void CheckTrophyUnlockScenerio(int checkId, bool isEventStart)
        {
			for (int i = 0; i < trophyScenarioData.Length; i++)
            {
                if (checkId == trophyScenarioData[i].checkId && isEventStart == trophyScenarioData[i].isEventStart)
                {
                    // 特殊条件：指定フラグがどれも立っていなければ解除
                    if (checkId == 421050)
                    {
                        // Row 421050 is the only one with an extra gate: it fires only when all
                        // four listed event flags are unset. If any flag is set, this call does
                        // nothing for it and nothing here retries it.
                        if (!Common.GetEventFlag("FLAG_04201_01") &&
                            !Common.GetEventFlag("FLAG_04202_01") &&
                            !Common.GetEventFlag("FLAG_04203_01") &&
                            !Common.GetEventFlag("FLAG_04204_01"))
                        {
                            Unlock(trophyScenarioData[i].trophyId);
                        }
                    }
                    else
                    {
                        Unlock(trophyScenarioData[i].trophyId);
                    }
                }
            }
        }

        /// <summary>
        /// subQuestId is compared with the index that EventManager.GetEventFlagIndex returns for
        /// each row's flag name, so the caller passes a flag index, not a name. The lookup is
        /// repeated for every row on every call.
        /// </summary>
        public static void CheckTrophyUnlockEvent(int subQuestId)
        {
			for (int i = 0; i < trophySubQuestData.Length; i++)
            {
                int index = EventManager.GetEventFlagIndex(trophySubQuestData[i].stringName);
                if (subQuestId == index)
                {
                    Unlock(trophySubQuestData[i].trophyId);
                }
            }
        }

        /// <summary>
        /// Uses exact, case-sensitive string equality via ==; a null or unknown locationId matches
        /// no row.
        /// </summary>
        public static void CheckTrophyUnlockLocation(string locationId)
        {
			for (int i = 0; i < trophyLocationData.Length; i++)
            {
                if (locationId == trophyLocationData[i].stringName)
                {
                    Unlock(trophyLocationData[i].trophyId);
                }
            }
        }

        /// <summary>
        /// Only checkId is compared here and isEventStart is ignored; for example, 7012 unlocks
        /// TROPHY_EAT_GRATIN.
        /// </summary>
        public static void CheckTrophyUnlockCook(int checkId)
        {
			for (int i = 0; i < trophyCookData.Length; i++)
            {
                if (checkId == trophyCookData[i].checkId)
                {
                    Unlock(trophyCookData[i].trophyId);
                }
            }
        }

        /// <summary>
        /// Every killed id is checked against every row. An empty list does nothing, and a null
        /// list throws on Count.
        /// </summary>
        public static void CheckTrophyUnlockEnemy(List<Int32> killEnemyIdList)
        {
			for (int i = 0; i < killEnemyIdList.Count; i++)
            {
                for (int j = 0; j < trophyEnemyData.Length; j++)
                {
                    // グループ系の敵討伐
                    if (trophyEnemyData[j].killType == TrophyManager.ENEMY_KILL_TYPE.GROUP)
                    {
                        // 0：ピヨ 1：ニコ 2：マテリア 番号でlistデータを渡す
                        Int32 enemyGroupId = trophyEnemyData[j].killId;
                        // A GROUP row fires when the killed id is one of the group's ids and
                        // SaveDataManager.IsEnemyListAllKill confirms that every id in that group
                        // has been killed. The test runs for each killed id in the group, so
                        // Unlock can be called more than once per call. Repeats return early in
                        // SteamManager's Achievement.Unlock once that entry reports unlocked.
                        for (int k = 0; k < enemyKillList[enemyGroupId].Length; k++)
                        {
                            // 倒した敵がリストにあり、リストの敵を全部倒しているか
							if (killEnemyIdList[i] == enemyKillList[enemyGroupId][k] &&
								SaveDataManager.Instance.IsEnemyListAllKill(enemyKillList[enemyGroupId]))
                            {
                                Unlock(trophyEnemyData[j].trophyId);
                            }
                        }
                    }
                    // 個別敵撃破
                    else if (trophyEnemyData[j].killId == killEnemyIdList[i])
                    {
                        // 特殊条件：トーク戦の場合はトーク中かどうか
                        if (killEnemyIdList[i] == 1650001)
                        {
                            // For 1650001 the kill counts only if BattleManager.TalkFlag is set
                            // when this runs; otherwise the row is skipped for this call.
                            if (BattleManager.TalkFlag)
                            {
                                Unlock(trophyEnemyData[j].trophyId);
                            }
                        }
                        else
                        {
                            Unlock(trophyEnemyData[j].trophyId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tests every row of the given counter type, so one call can unlock several rows: DROP
        /// with count 9 passes both the 4 and 8 OVER targets, while count 6 passes only the first.
        /// EQUAL rows fire only on an exact value, so JUST_KILL fires at 10 but not at 9 or 11.
        /// </summary>
        public static void CheckTrophyUnlockBattle(TrophyManager.TROPHY_COUNT_TYPE countType, int count)
        {
			for (int i = 0; i < trophyBattleData.Length; i++)
            {
                if (countType == trophyBattleData[i].countType)
                {
                    if ((trophyBattleData[i].compareType == TrophyManager.TROPHY_COUNT_COMPARE_TYPE.EQUAL &&
						count == trophyBattleData[i].count) ||

                        (trophyBattleData[i].compareType == TrophyManager.TROPHY_COUNT_COMPARE_TYPE.OVER &&
						count >= trophyBattleData[i].count))
                    {
                        Unlock(trophyBattleData[i].trophyId);
                    }
                }
            }
        }
        #endregion // トロフィー解除関数

        #region ステームトロフィーマネージャ用処理など

        /// <summary>
        /// Does no setup of its own. Until SteamManager.Initialize fills the achievements array,
        /// its entries are null, and SteamManager.UnlockAchievement skips null entries.
        /// </summary>
        public static void Initialize()
        {
        }

        /// <summary>
        /// Returns true unconditionally, whether or not SteamManager.Initialize succeeded.
        /// </summary>
        public static bool IsInitialized()
        {
            return true;
        }

        // Update is called once per frame
        void Update()
        {
        }

        /// <summary>
        /// Platinum is filtered here and again in SteamManager.UnlockAchievement. That method also
        /// rejects ids outside its array and, after each unlock, unlocks platinum when all other
        /// entries report unlocked.
        /// </summary>
        public static void Unlock(TrophyManager.TROPHY_ID id)
        {
            if (id == TrophyManager.TROPHY_ID.TROPHY_PLATINUM)
            {
                return;
            }

            SteamManager.UnlockAchievement((int)id);
        }
        #endregion // ステームトロフィーマネージャ用処理など
    }
}
