/*
 * Shared helpers that the rest of the game calls instead of the managers directly. Many of them
 * just forward to SaveDataManager, ParameterManager, EventManager or GameManager. The party and
 * field member arrays are edited through AddMember, RemoveMember and PackMember, with 0 marking an
 * empty slot. Other methods turn id strings (CHARACTER_ID names, "ITEM_CNS_014", SE names) into
 * numbers, roll drops from present tables, apply weapon reinforcement caps and build resource
 * paths. The rest is small math: random picks, angles, and pushing overlapping characters apart.
 * Its own state is the constants, cached layer masks, the item code table and the timing start
 * value.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Elvezo
{
	/// <summary>
	/// ゲーム全体で使う共通処理
	/// 所持金・パーティ・フラグなどはセーブデータ(SaveDataManager)や各マネージャーが持つ値を読み書きする
	/// </summary>
	public static class Common
	{
		#region 定数

		/// <summary>
		/// オートセツナシステムのID開始番号。スキルIDと同じ5桁(99999未満)の範囲に置く
		/// </summary>
		public const int AUTO_ELVEZO_ID_START_INDEX = 90000;

		/// <summary>
		/// カメラ移動の接線を指定しない(移動タイプの既定値を使う)
		/// </summary>
		public const float CAMERA_MOVE_NONE = MainCameraControl.NONE;

		/// <summary>
		/// 配置データで「未設定」を表す座標
		/// </summary>
		public static readonly Vector3 VECTOR3_MINUS_ONE = new Vector3( -1.0f, -1.0f, -1.0f );

		/// <summary>
		/// 敵グループの戦闘時カメラ注視位置(カメラの既定の注視位置と同じ高さ)
		/// </summary>
		public static readonly Vector3 DEFAULT_ENEMY_BATTLE_CAMERA_OFFSET = new Vector3( 0.0f, 1.0f, 0.0f );

		/// <summary>
		/// バイブレーションの最大秒数
		/// </summary>
		public const float VIBRATION_TIME_MAX = 5.0f;

		/// <summary>
		/// ゲームクリアで立つフラグ(GLOBALFLAGの名前)
		/// </summary>
		public const string GAME_CLEAR_FLAG = "FLAG_99999_01";

		/// <summary>
		/// 戦闘用当たり判定のレイヤー(BaseCharacter.battleCollider が置かれる)
		/// </summary>
		public static readonly int LAYER_MASK_BATTLE_COLLISION = LayerMask.GetMask( "BattleCollision" );

		/// <summary>
		/// 戦闘中の移動を止める障害物(地形・オブジェクト・キャラの戦闘用当たり判定)
		/// </summary>
		public static readonly int STOP_LAYER_MASK_BATTLE = LayerMask.GetMask( "HitWall", "HitGround", "Object", "BattleCollision" );

		/// <summary>
		/// 戦闘中の移動を止める障害物(キャラは除く)
		/// </summary>
		public static readonly int STOP_LAYER_MASK_BATTLE_IGNORE_CHARA = LayerMask.GetMask( "HitWall", "HitGround", "Object" );

		/// <summary>
		/// フィールドでの移動を止める障害物(地形・オブジェクト・キャラ)
		/// </summary>
		public static readonly int STOP_LAYER_MASK_FIELD = LayerMask.GetMask( "HitWall", "HitGround", "Object", "Player", "NPC", "Enemy" );

		// プレイヤーキャラのID範囲
		private const int PLAYER_ID_MIN = 1;
		/// <summary>
		/// Matches the highest CHARACTER_ID value (GRIMREAPER = 7); IsPlayerId includes both
		/// bounds.
		/// </summary>
		private const int PLAYER_ID_MAX = 7;
		// レベル上限
		private const int LEVEL_MAX = 99;
		// 名前はUTF-8でセーブされる。1文字は最大3バイト(基本多言語面)
		private const int SAVE_NAME_BYTES_PER_CHAR = 3;
		// アイテム名(マテリア名)のセーブサイズ(SaveDataManager の HaveItemInfo 保存)
		private const int SAVE_ITEM_NAME_SIZE = 48;
		// アイテムIDは千の位ごとに種類がまとまっている
		private const int ITEM_ID_BLOCK = 1000;
		/// <summary>
		/// ItemIdToIndex tries blocks 1 through 9, so "ITEM_DSH_003" is tried as 1003, 2003 and so
		/// on up to 9003.
		/// </summary>
		private const int ITEM_ID_BLOCK_MAX = 9;
		// 抽選確率は百分率
		private const int LOT_RATE_MAX = 100;
		// 浮遊船のモデル
		private const string AIRSHIP_MODEL_NAME = "mg_ship_01";
		// 禁止ワード一覧のメッセージID(改行かカンマ区切り)
		private const string VULGAR_WORD_MESSAGE_ID = "NG_WORD";
		// 名前の置き換えに使う空白文字のメッセージID(GuiManagerと同じ)
		private const string BLANK_MESSAGE_ID = "SYS07";
		// SE用キューシート名の頭
		private const string SE_CUE_SHEET_PREFIX = "SE_";
		/// <summary>
		/// Used when an SE name has no underscore, so a bare cue number such as "232" goes to this
		/// sheet; it also passes the SE_ prefix check.
		/// </summary>
		private const string SE_SYSTEM_CUE_SHEET = "SE_SYSTEM";
		// 章テキストの名前
		private const string CHAPTER_TEXT_NAME = "ScenarioMessageData_C";

		// リソースのパス(カテゴリ/種類/名前。ロードはファイル名で行われる)
		private const string CHARACTER_PATH = "Character/Prefab/";
		private const string WEAPON_PATH = "Weapon/Prefab/";
		private const string GIMMICK_PATH = "Gimmick/Prefab/";
		private const string ANIMATION_PATH = "Animation/";
		private const string PLACEMENT_PATH = "Parameters/x86_64/Placement/";
		private const string PLACEMENT_SUFFIX = "_Placement";

		// アイテムID文字列の種類コード
		private static readonly Dictionary<string, ITEM_TYPE> itemCodeTable = new Dictionary<string, ITEM_TYPE>
		{
			{ "CNS", ITEM_TYPE.CONSUM },
			{ "MAT", ITEM_TYPE.MATERIAL },
			{ "EVT", ITEM_TYPE.EVENT },
			{ "WEP", ITEM_TYPE.WEAPON },
			{ "ACC", ITEM_TYPE.ACCESSORY },
			{ "MTR", ITEM_TYPE.DUMMYSTONE },
			{ "INT", ITEM_TYPE.INTENSIFY },
			{ "DSH", ITEM_TYPE.COOKING },
		};

		// 計測開始時刻(計測していないときは負)
		private static float processStartTime = -1.0f;

		#endregion

		#region 所持金

		/// <summary>
		/// The money helpers forward unchanged to SaveDataManager and add no checks of their own.
		/// </summary>
		public static uint GetMoney()
		{
			return SaveDataManager.GetMoney();
		}

		public static void SetMoney( uint money )
		{
			SaveDataManager.SetMoney( money );
		}

		public static void AddMoney( uint money )
		{
			SaveDataManager.AddMoney( money );
		}

		public static void SubMoney( uint money )
		{
			SaveDataManager.SubMoney( money );
		}

		public static bool CheckEnoughMoney( uint money )
		{
			return SaveDataManager.CheckEnoughMoney( money );
		}

		#endregion

		#region ショップ

		/// <summary>
		/// Shop sell counts and exchange checks also forward to SaveDataManager with their
		/// arguments as given.
		/// </summary>
		public static bool AddSellCount( int shopId, int itemId, uint count )
		{
			return SaveDataManager.AddSellCount( shopId, itemId, count );
		}

		public static uint GetSellCount( int shopId, int itemId )
		{
			return SaveDataManager.GetSellCount( shopId, itemId );
		}

		public static bool ResetSellCount( int shopId, int itemId, int resetNum )
		{
			return SaveDataManager.ResetSellCount( shopId, itemId, resetNum );
		}

		public static bool IsExchange( int shopId, ref ExchangeItemData exchangeItemData )
		{
			return SaveDataManager.IsExchange( shopId, ref exchangeItemData );
		}

		#endregion

		#region 料理

		/// <summary>
		/// Cooking state is likewise read and written through SaveDataManager.
		/// </summary>
		public static bool EatCooking( int itemId )
		{
			return SaveDataManager.EatCooking( itemId );
		}

		public static bool IsEatCooking()
		{
			return SaveDataManager.IsEatCooking();
		}

		public static bool GetCookingItemData( out ItemData itemData )
		{
			return SaveDataManager.GetCookingItemData( out itemData );
		}

		#endregion

		#region パーティ・フィールドメンバー

		/// <summary>
		/// パーティメンバーに加える(空いている最初の枠に入る。加入済み・満員なら何もしない)
		/// </summary>
		public static void AddPartyMember( int charaId )
		{
			AddMember( ParameterManager.PartyMember, charaId );
		}

		/// <summary>
		/// パーティメンバーから外す(枠は空きになり、詰めない)
		/// </summary>
		public static void RemovePartyMember( int charaId )
		{
			RemoveMember( ParameterManager.PartyMember, charaId );
		}

		public static bool IsPartyMember( int charaId )
		{
			// 0 is ruled out first because empty slots hold 0, and Array.IndexOf would otherwise
			// find one of them and report 0 as a member.
			return charaId != 0 && Array.IndexOf( ParameterManager.PartyMember, charaId ) >= 0;
		}

		/// <summary>
		/// パーティメンバーを並びを保ったまま前に詰める
		/// </summary>
		public static void SetupPartyMember()
		{
			PackMember( ParameterManager.PartyMember );
		}

		/// <summary>
		/// フィールドメンバー(戦闘に出る3人)に加える
		/// </summary>
		public static void AddFieldMember( int charaId )
		{
			AddMember( ParameterManager.FieldMember, charaId );
		}

		/// <summary>
		/// フィールドメンバーから外す(枠は空きになり、詰めない)
		/// </summary>
		public static void RemoveFieldMember( int charaId )
		{
			RemoveMember( ParameterManager.FieldMember, charaId );
		}

		public static bool IsFieldMember( int charaId )
		{
			return charaId != 0 && Array.IndexOf( ParameterManager.FieldMember, charaId ) >= 0;
		}

		/// <summary>
		/// フィールドメンバーを並びを保ったまま前に詰める(先頭がリーダー)
		/// </summary>
		public static void SetupFieldMember()
		{
			PackMember( ParameterManager.FieldMember );
		}

		/// <summary>
		/// フィールドメンバーの入れ替え
		/// 両方フィールドにいれば位置を入れ替え、片方だけならその枠をもう片方にする。
		/// 0 は空き枠を表すので、0 との入れ替えは空き枠への加入・枠からの離脱になる
		/// </summary>
		public static void SwitchMember( int charaId1, int charaId2 )
		{
			// Equal ids leave the field unchanged.
			if ( charaId1 == charaId2 )
			{
				return;
			}

			int[] field = ParameterManager.FieldMember;
			// A 0 id finds the first empty slot. For example, [3,0,5] with (5, 0) swaps 5 into the
			// empty slot and gives [3,5,0]. A full [3,4,5] with (5, 0) finds no 0, so 5 is just
			// cleared, giving [3,4,0].
			int index1 = Array.IndexOf( field, charaId1 );
			int index2 = Array.IndexOf( field, charaId2 );

			if ( 0 <= index1 && 0 <= index2 )
			{
				field[index1] = charaId2;
				field[index2] = charaId1;
			}
			else if ( 0 <= index1 )
			{
				// Only charaId1 is fielded, so charaId2 takes over its slot; for example, [3,4,5]
				// with (5, 6) becomes [3,4,6].
				field[index1] = charaId2;
			}
			else if ( 0 <= index2 )
			{
				field[index2] = charaId1;
			}
		}

		private static void AddMember( int[] members, int charaId )
		{
			// Ids of 0 and ids already present are ignored, so this path never puts one character
			// in two slots.
			if ( charaId == 0 || 0 <= Array.IndexOf( members, charaId ) )
			{
				return;
			}

			// The first 0 is the first free slot, which may lie between members because
			// RemoveMember leaves holes.
			int index = Array.IndexOf( members, 0 );
			if ( index < 0 )
			{
				Debug.LogWarning( "メンバーがいっぱいです。:" + charaId );
				return;
			}
			members[index] = charaId;
		}

		private static void RemoveMember( int[] members, int charaId )
		{
			if ( charaId == 0 )
			{
				return;
			}

			// Clears every slot holding the id, not only the first, and does not close the gaps;
			// PackMember does that.
			for ( int i = 0; i < members.Length; ++i )
			{
				if ( members[i] == charaId )
				{
					members[i] = 0;
				}
			}
		}

		private static void PackMember( int[] members )
		{
			// count is both the number of ids kept and the next write position; it never passes i,
			// so a write never overwrites a slot not yet read.
			int count = 0;
			for ( int i = 0; i < members.Length; ++i )
			{
				int charaId = members[i];
				// Searching only the first count slots drops zeros and later duplicates; for
				// example, [0,4,2,4] packs to [4,2,0,0].
				if ( charaId == 0 || 0 <= Array.IndexOf( members, charaId, 0, count ) )
				{
					continue;
				}
				members[count++] = charaId;
			}
			for ( int i = count; i < members.Length; ++i )
			{
				members[i] = 0;
			}
		}

		#endregion

		#region ID

		/// <summary>
		/// キャラクターID文字列(CHARACTER_ID の名前)をインデックスにする。数字の文字列はその数値
		/// </summary>
		public static int CharacterIdToIndex( string characterId )
		{
			// Null or empty input gives 0, the no-character id, without a warning.
			if ( OtherExtention.IsNullOrEmpty( characterId ) )
			{
				return 0;
			}
			// The string form of Enum.IsDefined matches names case-sensitively. "ELVEZO" gives 1,
			// but "Elvezo" falls through to number parsing, returns 0 and logs a warning. A digit
			// string such as "3" is not a name, so it also reaches IntTryParse and gives 3.
			if ( Enum.IsDefined( typeof( CHARACTER_ID ), characterId ) )
			{
				return (int)Enum.Parse( typeof( CHARACTER_ID ), characterId );
			}
			int index = IntTryParse( characterId );
			if ( index == 0 )
			{
				Debug.LogWarning( "キャラクターIDがありません。:" + characterId );
			}
			return index;
		}

		/// <summary>
		/// インデックスの文字列をキャラクターID文字列(CHARACTER_ID の名前)にする。名前のないIDはそのまま返す
		/// </summary>
		public static string IndexIdToCharacterId( string indexId )
		{
			// A non-numeric string or 0 skips the lookup, and ids without a name come back as
			// given; for example, "4" gives "YOMI" and "12" stays "12".
			int index = IntTryParse( indexId );
			if ( index != 0 && Enum.IsDefined( typeof( CHARACTER_ID ), index ) )
			{
				return ( (CHARACTER_ID)index ).ToString();
			}
			return indexId;
		}

		public static bool IsPlayerId( int charaId )
		{
			return PLAYER_ID_MIN <= charaId && charaId <= PLAYER_ID_MAX;
		}

		/// <summary>
		/// NPCテーブルにあるIDか
		/// </summary>
		public static bool IsNPCId( int charaId )
		{
			NPCCharacter npc;
			// Player ids are rejected before the NPC table is read, so an id in both counts only
			// as a player.
			return !IsPlayerId( charaId ) && ParameterManager.GetNPCCharacter( charaId, out npc );
		}

		/// <summary>
		/// アイテムID文字列("ITEM_CNS_014" = 種類コード + 種類内の番号)をアイテムIDにする。数字の文字列はその数値
		/// 種類内の番号は千の位ごとのIDの下3桁(例: 料理7003 = "ITEM_DSH_003")
		/// </summary>
		public static int ItemIdToIndex( string itemId )
		{
			if ( OtherExtention.IsNullOrEmpty( itemId ) )
			{
				return 0;
			}

			// A valid string splits into exactly three parts, and the first part is not checked.
			// The number must be plain digits (NumberStyles.None allows no sign or spaces).
			// Anything else is parsed as an integer, which gives 0 if it is not numeric.
			string[] parts = itemId.Split( '_' );
			ITEM_TYPE type;
			int number;
			if ( parts.Length != 3 || !itemCodeTable.TryGetValue( parts[1], out type )
				|| !int.TryParse( parts[2], NumberStyles.None, CultureInfo.InvariantCulture, out number ) )
			{
				return IntTryParse( itemId );
			}

			// The number alone does not tell which thousands block holds the type, so blocks are
			// tried in order, and the first id whose item data has the matching type wins. If 7003
			// is the first cooking item on that path, "ITEM_DSH_003" returns 7003.
			for ( int block = 1; block <= ITEM_ID_BLOCK_MAX; ++block )
			{
				int id = block * ITEM_ID_BLOCK + number;
				ItemData itemData;
				if ( ParameterManager.GetItemData( id, out itemData ) && itemData.type == type )
				{
					return id;
				}
			}

			Debug.LogWarning( "アイテムIDが見つかりません。:" + itemId );
			return 0;
		}

		/// <summary>
		/// 名前の最後の "_" 以降の番号を取得する(例: "SHOP_100" は 100)。番号がなければ 0
		/// </summary>
		public static int GetSerialNumber( string name )
		{
			if ( OtherExtention.IsNullOrEmpty( name ) )
			{
				return 0;
			}

			// LastIndexOf gives -1 when there is no underscore, so the whole name is scanned. Only
			// leading digits count: "SHOP_100a" gives 100, while "SHOP_A1" gives 0.
			string last = name.Substring( name.LastIndexOf( '_' ) + 1 );
			int length = 0;
			while ( length < last.Length && char.IsDigit( last[length] ) )
			{
				++length;
			}
			return length == 0 ? 0 : IntTryParse( last.Substring( 0, length ) );
		}

		/// <summary>
		/// 敵グループの再出現ID。フロア(配置データの元になるシーン)とグループIDから決まる負でない値
		/// </summary>
		public static int GetRepopID( string groupId )
		{
			FloorDataInfo floor = SceneManager.CurrentFloorInfo;
			// With no current floor the key is just "/" plus the group id, so the same group id
			// only gets distinct values per floor when a floor is set.
			string key = ( floor != null ? floor.sceneName : string.Empty ) + "/" + groupId;

			// FNV-1a(実行ごとに変わらない)
			uint hash = 2166136261;
			for ( int i = 0; i < key.Length; ++i )
			{
				hash ^= key[i];
				hash *= 16777619;
			}
			// Masking the top bit keeps the int cast non-negative.
			return (int)( hash & 0x7FFFFFFF );
		}

		/// <summary>
		/// セツナシステムIDをブレイヴストーリーの項目IDにする。
		/// 項目にないIDは同じ種類のセツナシステムの項目にまとめる
		/// </summary>
		public static int ConvetBravestoryElvezoSystemID( int elvezoSystemId )
		{
			List<BraveStoryElvezoSystemData> list = ParameterManager.GetBraveStoryElvezoSystemList();
			// An id that has its own brave story entry is returned unchanged.
			if ( list.FindIndex( x => x.id == elvezoSystemId ) >= 0 )
			{
				return elvezoSystemId;
			}

			ElvezoSystemData data;
			// An id missing from the system table is also returned unchanged.
			if ( !ParameterManager.GetElvezoSystemData( elvezoSystemId, out data ) )
			{
				return elvezoSystemId;
			}
			// Otherwise the first listed entry whose system data has the same type stands in, so
			// list order decides which entry collects the unlisted ids.
			for ( int i = 0; i < list.Count; ++i )
			{
				ElvezoSystemData entry;
				if ( ParameterManager.GetElvezoSystemData( list[i].id, out entry ) && entry.type == data.type )
				{
					return list[i].id;
				}
			}
			return elvezoSystemId;
		}

		#endregion

		#region キャラクター

		/// <summary>
		/// フィールドメンバーの平均レベル(いなければ1)
		/// </summary>
		public static int GetAverageLevel()
		{
			int total = 0;
			int count = 0;
			int[] field = ParameterManager.FieldMember;
			for ( int i = 0; i < field.Length; ++i )
			{
				CharacterParameter param = ParameterManager.GetCharacterParameter( field[i] );
				if ( field[i] == 0 || param == null )
				{
					continue;
				}
				total += param.Level;
				++count;
			}
			// Integer division rounds down: levels 10, 11 and 13 give 11. With no fielded
			// characters, 1 is returned instead of dividing by zero.
			return count == 0 ? 1 : total / count;
		}

		/// <summary>
		/// レベル lv で今のレベル内の経験値 exp を持つキャラのレベルアップ判定。
		/// 上がった場合はキャラクターのレベルと残りの経験値を更新する
		/// </summary>
		/// <returns>レベルが上がったか</returns>
		public static bool CheckLvUp( int charaId, int lv, int exp )
		{
			CharacterParameter param = ParameterManager.GetCharacterParameter( charaId );
			if ( param == null )
			{
				return false;
			}

			// Each loop pays that level's needExp and goes up one. It stops at LEVEL_MAX, at a
			// level with no exact table row, at a needExp of 0 or less, or when exp runs short.
			// For example, lv 5 with exp 250 and needExp 100, 120 and 140 at levels 5, 6 and 7
			// leaves 150 at 6, then 30 at 7, then stops.
			int level = lv;
			while ( level < LEVEL_MAX )
			{
				CharacterLvParameter lvParam;
				if ( !GetCharacterLvParameter( charaId, level, out lvParam ) || lvParam.needExp <= 0 || exp < lvParam.needExp )
				{
					break;
				}
				exp -= lvParam.needExp;
				++level;
			}

			if ( level == lv )
			{
				return false;
			}

			// Only on a level-up is the leftover exp stored; with no change, the character's exp
			// is left as it was.
			param.charaStatus.exp = exp;
			param.UpdateLevel( level );
			return true;
		}

		/// <summary>
		/// キャラクターのレベルパラメータを取得する。
		/// 表にないレベルは表の範囲に収めたものを返し、false を返す
		/// </summary>
		public static bool GetCharacterLvParameter( int charaId, int level, out CharacterLvParameter lvParameter )
		{
			// With no table, the out value is a zeroed record carrying only the id and the
			// requested level.
			List<CharacterLvParameter> list;
			if ( !ParameterManager.GetCharacterLvParameter( charaId, out list ) || list.Count == 0 )
			{
				lvParameter = new CharacterLvParameter();
				lvParameter.id = charaId;
				lvParameter.lv = (short)level;
				return false;
			}

			// When no row matches exactly, the row with the closest lv is returned along with
			// false. The strict comparison keeps the earlier row on ties; for example, rows 1 to
			// 50 and level 60 give the level 50 row.
			int nearest = 0;
			for ( int i = 0; i < list.Count; ++i )
			{
				if ( list[i].lv == level )
				{
					lvParameter = list[i];
					return true;
				}
				if ( Math.Abs( list[i].lv - level ) < Math.Abs( list[nearest].lv - level ) )
				{
					nearest = i;
				}
			}
			lvParameter = list[nearest];
			return false;
		}

		/// <summary>
		/// HP・MPを全回復し、状態異常を治す
		/// </summary>
		public static void RecoverCharacter( ref CharacterParameter param )
		{
			if ( param == null )
			{
				return;
			}
			// Debuffs are removed before HP and MP are refilled.
			param.AllRemoveDebuff();
			param.FullRecovery();
		}

		/// <summary>
		/// キャラクターの名前。プレイヤーは名前変更後の名前、ほかはキャラクターテーブルの名前
		/// </summary>
		public static string GetCharacterName( int charaId )
		{
			if ( IsPlayerId( charaId ) )
			{
				// A saved (renamed) player name takes precedence; an empty one falls back to the
				// player table name.
				string saveName = SaveDataManager.GetCharacterName( charaId );
				if ( !OtherExtention.IsNullOrEmpty( saveName ) )
				{
					return saveName;
				}
				PlayerCharacter player;
				if ( ParameterManager.GetPlayerCharacter( charaId, out player ) && player != null )
				{
					return player.name;
				}
				return string.Empty;
			}

			// Non-player ids check the NPC table before the enemy table, so an id in both returns
			// the NPC name.
			NPCCharacter npc;
			if ( ParameterManager.GetNPCCharacter( charaId, out npc ) && npc != null )
			{
				return npc.name;
			}
			EnemyCharacter enemy;
			if ( ParameterManager.GetEnemyCharacter( charaId, out enemy ) && enemy != null )
			{
				return enemy.name;
			}
			return string.Empty;
		}

		/// <summary>
		/// キャラクター名の最大文字数(セーブの名前領域に収まる数)
		/// </summary>
		public static uint GetCharacterNameLength()
		{
			// Dividing by 3 bytes per character gives a count that fits even when every character
			// needs the UTF-8 worst case for the Basic Multilingual Plane; a 36-byte field, for
			// instance, would allow 12.
			return (uint)( SaveDataManager.Header.NAME_SIZE / SAVE_NAME_BYTES_PER_CHAR );
		}

		/// <summary>
		/// 浮遊船名の最大文字数(キャラクター名と同じ大きさでセーブされる)
		/// </summary>
		public static uint GetAirshipNameLength()
		{
			return (uint)( SaveDataManager.Header.NAME_SIZE / SAVE_NAME_BYTES_PER_CHAR );
		}

		/// <summary>
		/// マテリア名の最大文字数(アイテム名の領域に収まる数)
		/// </summary>
		public static uint GetMateriaNameLength()
		{
			// 48 / 3 allows 16 characters.
			return (uint)( SAVE_ITEM_NAME_SIZE / SAVE_NAME_BYTES_PER_CHAR );
		}

		/// <summary>
		/// 禁止ワードの判定。含まれていれば false を返し、その部分を空白文字にした名前を text に返す
		/// </summary>
		public static bool CheckVulgarWord( string name, out string text )
		{
			// text starts as the input, so every early return hands back the name unchanged with
			// true, including when the word list message is missing or empty.
			text = name;
			string words;
			if ( OtherExtention.IsNullOrEmpty( name ) || !ParameterManager.GetUIMessageData( VULGAR_WORD_MESSAGE_ID, out words ) || OtherExtention.IsNullOrEmpty( words ) )
			{
				return true;
			}

			string blank;
			if ( !ParameterManager.GetUIMessageData( BLANK_MESSAGE_ID, out blank ) || OtherExtention.IsNullOrEmpty( blank ) )
			{
				blank = " ";
			}

			bool isClean = true;
			// Words may be separated by commas or line breaks; each is trimmed, and empty ones are
			// skipped.
			string[] wordList = words.Split( new char[] { ',', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries );
			for ( int i = 0; i < wordList.Length; ++i )
			{
				string word = wordList[i].Trim();
				if ( word.Length == 0 )
				{
					continue;
				}
				// Matching is ordinal and ignores case. Each hit is replaced by one blank per
				// character of the word, and the next search starts after the inserted mask. For
				// example, "abXYZc" with the word "xyz" and a blank of " " becomes "ab   c" and
				// returns false.
				int index = text.IndexOf( word, StringComparison.OrdinalIgnoreCase );
				while ( index >= 0 )
				{
					isClean = false;
					string mask = string.Empty;
					for ( int j = 0; j < word.Length; ++j )
					{
						mask += blank;
					}
					text = text.Substring( 0, index ) + mask + text.Substring( index + word.Length );
					index = text.IndexOf( word, index + mask.Length, StringComparison.OrdinalIgnoreCase );
				}
			}
			return isClean;
		}

		/// <summary>
		/// 全キャラクターの連携技を作り直す(連携技はメンバー構成で変わる)
		/// </summary>
		public static void UpdateCoopSkill()
		{
			List<CharacterParameter> list = ParameterManager.CharacterParameter;
			if ( list == null )
			{
				return;
			}
			// Every character's coop skills are removed before any are rebuilt, so no rebuild runs
			// while another character still holds old coop skills; characters with a null
			// commandSkillList are skipped in both passes.
			for ( int i = 0; i < list.Count; ++i )
			{
				if ( list[i] != null && list[i].commandSkillList != null )
				{
					list[i].RemoveCoopSkill();
				}
			}
			for ( int i = 0; i < list.Count; ++i )
			{
				if ( list[i] != null && list[i].commandSkillList != null )
				{
					list[i].UpdateCoopSkill();
				}
			}
		}

		/// <summary>
		/// 全キャラクターのスキル効果一覧を作り直す
		/// </summary>
		public static void UpdateSkillEffect()
		{
			List<CharacterParameter> list = ParameterManager.CharacterParameter;
			if ( list == null )
			{
				return;
			}
			for ( int i = 0; i < list.Count; ++i )
			{
				if ( list[i] != null && list[i].commandSkillList != null )
				{
					list[i].UpdateSkillEffect();
				}
			}
		}

		#endregion

		#region イベントフラグ

		/// <summary>
		/// メインイベントのフラグ(GLOBALFLAG の名前)を取得する
		/// </summary>
		public static bool GetEventFlag( string flagName )
		{
			return EventManager.IsEventFlag( flagName );
		}

		/// <summary>
		/// メインイベントのフラグ(GLOBALFLAG の名前)を設定する
		/// </summary>
		public static void SetEventFlag( string flagName, bool flag )
		{
			EventManager.SetScenarioEventFlag( EventManager.GetEventFlagIndex( flagName ), flag );
		}

		/// <summary>
		/// イベント変数の取得。indexType の区画の id 番目
		/// </summary>
		public static float GetEventVariable( uint id, EVENT_FLAG_INDEX indexType )
		{
			// indexType is the start offset of a section in one event variable array; for example,
			// id 3 in a section starting at 100 reads entry 103.
			return SaveDataManager.GetEventVariable( id + (uint)indexType );
		}

		public static void SetEventVariable( uint id, float value, EVENT_FLAG_INDEX indexType )
		{
			SaveDataManager.SetEventVariable( id + (uint)indexType, value );
		}

		#endregion

		#region セーブ

		public static bool IsEnableSave()
		{
			return GameManager.IsEnableSave;
		}

		public static void SetEnableSave( bool enable )
		{
			GameManager.IsEnableSave = enable;
		}

		/// <summary>
		/// セーブするスロットを選ぶウィンドウを開く
		/// </summary>
		public static void Save()
		{
			// Only opens the window in save mode; choosing the slot is left to the window.
			GuiManager.OpenSaveLoadWindow( UiSaveLoadWindow.MODE.SAVE );
		}

		public static void DeleteSaveData( int no )
		{
			SaveDataManager.DeleteSaveData( no );
		}

		#endregion

		#region ストーリー

		/// <summary>
		/// 現在の進行度の章番号(章に入る前は0)
		/// </summary>
		public static int GetChapterNumber()
		{
			int progress = EventManager.EventProgression;
			int chapter = 0;
			// Each SCENARIO_PROGRESS value is taken as a chapter start, and the chapter is the
			// number of starts already reached. Starts of 100, 200 and 300 with progress 250 give
			// chapter 2.
			foreach ( SCENARIO_PROGRESS start in Enum.GetValues( typeof( SCENARIO_PROGRESS ) ) )
			{
				if ( (int)start <= progress )
				{
					++chapter;
				}
			}
			return chapter;
		}

		/// <summary>
		/// 現在の章のテキスト(シナリオメッセージ)の名前。章に入る前は空
		/// </summary>
		public static string GetChapterTextName()
		{
			int chapter = GetChapterNumber();
			// Chapter 2 gives "ScenarioMessageData_C2".
			return chapter == 0 ? string.Empty : CHAPTER_TEXT_NAME + chapter;
		}

		public static string GetCurrentStoryMessage( int progress )
		{
			string message;
			ParameterManager.GetCurrentStoryMessage( out message, progress );
			return message;
		}

		#endregion

		#region 再出現

		public static bool IsEnemyRepop( string groupId )
		{
			return SaveDataManager.IsEnemyRepop( groupId );
		}

		public static void OffRepopEnemy( int repopId )
		{
			SaveDataManager.OffRepopEnemy( repopId );
		}

		public static ShiningPointRepopData GetShiningPointRepopData( int index )
		{
			return SaveDataManager.GetShiningPointRepopData( index );
		}

		public static void SetShiningPointRepopData( int index, ShiningPointRepopData data )
		{
			SaveDataManager.SetShiningPointRepopData( index, data );
		}

		/// <summary>
		/// 敵のレベルをパーティの平均レベルまで上げるか(クリア後)
		/// </summary>
		public static bool IsEnemyLevelToPlayerAverageLevel()
		{
			// Enemy level scaling is on exactly when the game clear flag is set.
			return GetEventFlag( GAME_CLEAR_FLAG );
		}

		#endregion

		#region ドロップ

		/// <summary>
		/// プレゼントデータ(抽選表)からドロップアイテムを決める。
		/// 表の dropType(1始まり)のビットが dropFlag に立っている抽選だけを行う。
		/// 通常抽選の2つ目以降はレアで、確率に rareAdditionalRate が加わる。fullDrop なら全て落とす
		/// </summary>
		public static List<DropItemData> GetDropItems( int presentId, LotTable.DROP_FLG dropFlag, int rareAdditionalRate, int charaId, bool fullDrop )
		{
			List<DropItemData> result = new List<DropItemData>();

			PresentData present;
			if ( !ParameterManager.GetPresentData( presentId, out present ) || present == null || present.tableList == null )
			{
				Debug.LogWarning( "プレゼントデータがありません。ID:" + presentId + " キャラ:" + charaId );
				return result;
			}

			for ( int i = 0; i < present.tableList.Count; ++i )
			{
				LotTable table = present.tableList[i];
				// dropType counts from 1 and maps to bit dropType - 1 of dropFlag; for example,
				// dropType 2 needs bit value 2 (1 << 1). A dropType of 0 or less, or a null list,
				// skips the table.
				int dropIndex = table.dropType - 1;
				if ( table.list == null || dropIndex < 0 || ( (int)dropFlag & ( 1 << dropIndex ) ) == 0 )
				{
					continue;
				}

				// Only a normal-type table with two or more rows is split: row 0 is the common
				// item and rows 1 onward are rares.
				bool hasRare = ( dropIndex == (int)LotTable.DROP_TYPE.TYPE_NORMAL ) && 1 < table.list.Count;
				if ( fullDrop )
				{
					for ( int j = 0; j < table.list.Count; ++j )
					{
						// In full drop mode every row with item data is added, and rows after the
						// first are marked rare only in such split tables.
						AddDropItem( result, table.list[j], hasRare && 0 < j );
					}
					continue;
				}

				// 1つの抽選からは1つだけ落ちる
				int start = hasRare ? 1 : 0;
				bool isDrop = false;
				// Rows are rolled in order, and the loop ends at the first one actually added.
				// Rares add rareAdditionalRate to their rate. RandomRange(1, 100) <= rate means a
				// rate of 30 hits 30 times in 100, and 100 or more always hits.
				for ( int j = start; j < table.list.Count && !isDrop; ++j )
				{
					int rate = table.list[j].getRate + ( hasRare ? rareAdditionalRate : 0 );
					if ( RandomRange( 1, LOT_RATE_MAX ) <= rate )
					{
						isDrop = AddDropItem( result, table.list[j], hasRare );
					}
				}
				// Row 0 is rolled only when no rare dropped, so a rare replaces the common item
				// rather than joining it.
				if ( hasRare && !isDrop && RandomRange( 1, LOT_RATE_MAX ) <= table.list[0].getRate )
				{
					AddDropItem( result, table.list[0], false );
				}
			}
			return result;
		}

		private static bool AddDropItem( List<DropItemData> result, LotItemData lotItem, bool isRare )
		{
			DropItemData drop = new DropItemData();
			// A row whose item id is not in the item table adds nothing and returns false, which
			// lets the rare loop go on to the next row.
			if ( !ParameterManager.GetItemData( lotItem.itemId, out drop.item ) )
			{
				return false;
			}
			// A getNum below 1 is raised to 1.
			drop.getNum = (ushort)Mathf.Max( 1, lotItem.getNum );
			drop.isRareDrop = isRare;
			result.Add( drop );
			return true;
		}

		#endregion

		#region 武器強化

		/// <summary>
		/// 強化素材 item で武器(weaponInfo)を強化できるか。weaponData に武器のデータを返す
		/// </summary>
		public static bool IsWeaponRainforcement( ItemData item, HaveItemInfo weaponInfo, out ItemData weaponData )
		{
			weaponData = null;
			if ( item == null || weaponInfo == null || item.type != ITEM_TYPE.INTENSIFY )
			{
				return false;
			}
			if ( !weaponInfo.GetItemData( out weaponData ) || weaponData == null || weaponData.type != ITEM_TYPE.WEAPON )
			{
				return false;
			}

			// Index 0 to 3 are physical attack, physical defense, magic attack and magic defense.
			// The answer is true only if at least one bonus would change, so a material that adds
			// nothing, or a weapon already at every cap, gives false.
			short[] value = GetWeaponRainforcementValue( item, weaponData, weaponInfo );
			return value[0] != weaponInfo.UpPhysicalAttack
				|| value[1] != weaponInfo.UpPhysicalDefense
				|| value[2] != weaponInfo.UpMagicAttack
				|| value[3] != weaponInfo.UpMagicDefense;
		}

		/// <summary>
		/// 強化後の加算値(物理攻撃・物理防御・魔術攻撃・魔術防御)。武器ごとの上限を超えない
		/// </summary>
		public static short[] GetWeaponRainforcementValue( ItemData item, ItemData weapon, HaveItemInfo weaponInfo )
		{
			return new short[]
			{
				RainforcementValue( weaponInfo.UpPhysicalAttack, item.param.upPhysicalAttack, weapon.param.physicalAttack, weapon.param.maxPhysicalAttack ),
				RainforcementValue( weaponInfo.UpPhysicalDefense, item.param.upPhysicalDefense, weapon.param.physicalDefense, weapon.param.maxPhysicalDefense ),
				RainforcementValue( weaponInfo.UpMagicAttack, item.param.upMagicAttack, weapon.param.magicAttack, weapon.param.maxMagicAttack ),
				RainforcementValue( weaponInfo.UpMagicDefense, item.param.upMagicDefense, weapon.param.magicDefense, weapon.param.maxMagicDefense ),
			};
		}

		/// <summary>
		/// 所持している武器を強化素材 itemId で強化する
		/// </summary>
		public static bool WeaponRainforcement( HaveItemInfo weaponInfo, int itemId )
		{
			ItemData item;
			ItemData weapon;
			// Runs the same check as IsWeaponRainforcement, so a call that would change nothing
			// returns false and leaves weaponInfo untouched.
			if ( !ParameterManager.GetItemData( itemId, out item ) || !IsWeaponRainforcement( item, weaponInfo, out weapon ) )
			{
				return false;
			}

			short[] value = GetWeaponRainforcementValue( item, weapon, weaponInfo );
			weaponInfo.UpPhysicalAttack = value[0];
			weaponInfo.UpPhysicalDefense = value[1];
			weaponInfo.UpMagicAttack = value[2];
			weaponInfo.UpMagicDefense = value[3];
			return true;
		}

		private static short RainforcementValue( int current, int add, int baseValue, int maxValue )
		{
			// The bonus may reach max minus base, and never less than 0. The upper bound is
			// max(current, limit), so a bonus already above the cap is not cut back. For example,
			// base 50, max 80, current 25 and add 10 give limit 30; 35 is clamped to 30.
			int limit = Mathf.Max( 0, maxValue - baseValue );
			return (short)Mathf.Clamp( current + add, 0, Mathf.Max( current, limit ) );
		}

		#endregion

		#region 浮遊船・マップ

		public static void SaveAirShipTransform( Vector3 position, Vector3 forward )
		{
			SaveDataManager.SaveAirShipTransform( position, forward );
		}

		public static Vector3 GetAirShipPosition()
		{
			return SaveDataManager.GetAirShipPosition();
		}

		public static Vector3 GetAirShipForward()
		{
			return SaveDataManager.GetAirShipForward();
		}

		public static string GetAirShipPath()
		{
			// The ship model resolves through the gimmick prefab folder.
			return GetGimmickPath( AIRSHIP_MODEL_NAME );
		}

		/// <summary>
		/// 浮遊船が手に入っているか(手に入れたときに名前が付けられる)
		/// </summary>
		public static bool IsAppearAirShip()
		{
			// An empty saved ship name means the ship has not been obtained.
			return !OtherExtention.IsNullOrEmpty( SaveDataManager.GetAirShipName() );
		}

		public static bool IsWorldMap()
		{
			return GameManager.NowGameState == GAME_STATE.WORLD;
		}

		#endregion

		#region 画面・言語・サウンド

		/// <summary>
		/// 画面の解像度を変更する
		/// </summary>
		public static void ChangeScreenResolution( GameManager.GameDisplaySize size, bool fullScreen )
		{
			int height;
			switch ( size )
			{
				case GameManager.GameDisplaySize.DisplaySize_2160p: height = 2160; break;
				case GameManager.GameDisplaySize.DisplaySize_1440p: height = 1440; break;
				case GameManager.GameDisplaySize.DisplaySize_1080p: height = 1080; break;
				case GameManager.GameDisplaySize.DisplaySize_540p: height = 540; break;
				// Any size not listed falls back to 720.
				default: height = 720; break;
			}
			// 16:9
			Screen.SetResolution( height * 16 / 9, height, fullScreen );
		}

		/// <summary>
		/// ディスプレイで使える最大の高さ(デスクトップの解像度)
		/// </summary>
		public static int GetScreenHeightMax()
		{
			return Screen.currentResolution.height;
		}

		public static LANGUAGE GetLanguage()
		{
			return GameManager.Language;
		}

		public static float GetVoiceVolume()
		{
			return SaveDataManager.GetVoiceVolume();
		}

		/// <summary>
		/// SE名("SE_SYSTEM_232" = SE用キューシート名 + "_" + キューID。数字だけならシステムSE)から
		/// キューシート名とキューIDを取得する。SE名でなければ false
		/// </summary>
		public static bool GetSEParameter( string seName, ref string cueSheetName, ref int cueId, bool isLog = true )
		{
			if ( !OtherExtention.IsNullOrEmpty( seName ) )
			{
				// The last underscore splits sheet from cue id, so "SE_SYSTEM_232" gives sheet
				// "SE_SYSTEM" and cue 232. With no underscore, separator + 1 is 0 and the whole
				// name is read as the cue id. The sheet must start with "SE_" and the id must be
				// plain digits.
				int separator = seName.LastIndexOf( '_' );
				string sheet = separator < 0 ? SE_SYSTEM_CUE_SHEET : seName.Substring( 0, separator );
				int id;
				if ( sheet.StartsWith( SE_CUE_SHEET_PREFIX, StringComparison.Ordinal )
					&& int.TryParse( seName.Substring( separator + 1 ), NumberStyles.None, CultureInfo.InvariantCulture, out id ) )
				{
					cueSheetName = sheet;
					cueId = id;
					return true;
				}
			}

			// On failure the ref arguments are left as they were; passing isLog false silences the
			// warning.
			if ( isLog )
			{
				Debug.LogWarning( "SE名ではありません。:" + seName );
			}
			return false;
		}

		#endregion

		#region ポーズ

		/// <summary>
		/// メニューと同じくキャラクターの動作を止める
		/// </summary>
		public static void Pause()
		{
			Pauser.Pause( PAUSE_FLAG.ANIMATOR, PAUSE_FLAG.RIGID_BODY, PAUSE_FLAG.MENU );
		}

		public static void Resume()
		{
			Pauser.Resume();
		}

		#endregion

		#region リソースのパス

		public static string GetCharacterPath( string modelName )
		{
			return MakePath( CHARACTER_PATH, modelName );
		}

		public static string GetWeaponPath( string modelName )
		{
			return MakePath( WEAPON_PATH, modelName );
		}

		public static string GetEffectPath( string effectName )
		{
			return MakePath( EffectManager.EFFECT_PREFAB_PATH, effectName );
		}

		/// <summary>
		/// ギミックのパス。IDがなければ空
		/// </summary>
		public static string GetGimmickPath( string gimmickId )
		{
			return MakePath( GIMMICK_PATH, gimmickId );
		}

		/// <summary>
		/// アニメーションクリップのパス(アニメーターのコントローラー名のフォルダ)
		/// </summary>
		public static string GetAnimationClipFilePath( Animator animator, string clipName )
		{
			string controller = ( animator != null && animator.runtimeAnimatorController != null ) ? animator.runtimeAnimatorController.name : string.Empty;
			// The clip sits in a folder named after the runtime controller: controller "Hero" and
			// clip "Run" give "Animation/Hero/Run".
			return MakePath( ANIMATION_PATH + controller + "/", clipName );
		}

		/// <summary>
		/// シーンの配置データの名前。シーンを省くと現在のフロアのもの
		/// </summary>
		public static string GetNextPlacementBinaryName( string sceneName = null )
		{
			if ( sceneName == null )
			{
				FloorDataInfo floor = SceneManager.CurrentFloorInfo;
				sceneName = floor != null ? floor.sceneName : null;
			}
			// The scene name is the value checked, so a missing floor and scene give an empty
			// result; scene "F01" gives the placement folder plus "F01_Placement".
			return MakePath( PLACEMENT_PATH, sceneName + PLACEMENT_SUFFIX, sceneName );
		}

		private static string MakePath( string folder, string name )
		{
			return MakePath( folder, name, name );
		}

		private static string MakePath( string folder, string name, string checkName )
		{
			// An empty check name, or "-1", yields an empty path rather than the bare folder.
			if ( OtherExtention.IsNullOrEmpty( checkName ) || checkName == "-1" )
			{
				return string.Empty;
			}
			// Every '\0' is removed from the name, so a name padded with nulls still forms a
			// usable path.
			return folder + name.Replace( "\0", string.Empty );
		}

		#endregion

		#region アニメーション

		/// <summary>
		/// アニメーターのコントローラーに元から入っているクリップか(BaseObject.residentAnimation)
		/// </summary>
		public static bool IsResidentClip( BaseObject obj, string clipName )
		{
			if ( obj == null || OtherExtention.IsNullOrEmpty( clipName ) )
			{
				return false;
			}
			string[] names = obj.residentAnimation;
			return names != null && Array.IndexOf( names, clipName ) >= 0;
		}

		/// <summary>
		/// アニメーターのコントローラーにあるステート、または元から入っているクリップか
		/// </summary>
		public static bool IsResidentStateOrClip( BaseObject obj, string name )
		{
			if ( obj == null || obj.animator == null || OtherExtention.IsNullOrEmpty( name ) )
			{
				return false;
			}
			// Only state names on layer 0 of the controller are checked.
			return obj.animator.HasState( 0, Animator.StringToHash( name ) ) || IsResidentClip( obj, name );
		}

		/// <summary>
		/// クリップの長さ(秒)。見つからなければ 0
		/// </summary>
		public static float GetAnimationClipLength( Animator animator, string clipName )
		{
			if ( animator == null || animator.runtimeAnimatorController == null )
			{
				return 0.0f;
			}
			AnimationClip[] clips = animator.runtimeAnimatorController.animationClips;
			for ( int i = 0; clips != null && i < clips.Length; ++i )
			{
				// The first clip whose name matches exactly wins.
				if ( clips[i] != null && clips[i].name == clipName )
				{
					return clips[i].length;
				}
			}
			return 0.0f;
		}

		#endregion

		#region 計算

		/// <summary>
		/// min 以上 max 以下の整数の乱数
		/// </summary>
		public static int RandomRange( int min, int max )
		{
			// UnityEngine.Random.Range for ints excludes its upper bound, so max + 1 makes max
			// inclusive: (1, 100) returns 1 to 100.
			return UnityEngine.Random.Range( min, max + 1 );
		}

		public static T RandomFromArr<T>( T[] array )
		{
			if ( array == null || array.Length == 0 )
			{
				return default( T );
			}
			// Indices run from 0 to Length - 1 inclusive.
			return array[RandomRange( 0, array.Length - 1 )];
		}

		public static T RandomFromList<T>( List<T> list )
		{
			if ( list == null || list.Count == 0 )
			{
				return default( T );
			}
			return list[RandomRange( 0, list.Count - 1 )];
		}

		/// <summary>
		/// value を min 以上 max 以下に循環させる(例: 0～9 で 10 は 0、-1 は 9)
		/// </summary>
		public static int RepeatInt( int value, int min, int max )
		{
			int range = max - min + 1;
			if ( range <= 0 )
			{
				return min;
			}
			// In C# the first % can be negative, so range is added and % applied again: min 0, max
			// 9 and value -1 give (-1 % 10 + 10) % 10 = 9.
			return ( ( value - min ) % range + range ) % range + min;
		}

		/// <summary>
		/// 整数に変換する。変換できなければ 0
		/// </summary>
		public static int IntTryParse( string text )
		{
			int value;
			// NumberStyles.Integer allows surrounding spaces and a leading sign. The invariant
			// culture keeps parsing independent of the device locale. Overflow also gives 0.
			if ( text != null && int.TryParse( text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value ) )
			{
				return value;
			}
			return 0;
		}

		/// <summary>
		/// 指定の桁数まで0で埋めた文字列
		/// </summary>
		public static string FormatZeroPadding( int value, int digits )
		{
			// The sign stays in front and longer numbers are not cut: -5 with 3 digits gives
			// "-005".
			return value.ToString( "D" + digits, CultureInfo.InvariantCulture );
		}

		/// <summary>
		/// 等速で from から to に移動するのにかかる時間
		/// </summary>
		public static float GetLinearTime( Vector3 from, Vector3 to, float speed )
		{
			// A speed of zero or less returns 0 rather than dividing by it.
			if ( speed <= 0.0f )
			{
				return 0.0f;
			}
			return Vector3.Distance( from, to ) / speed;
		}

		/// <summary>
		/// from から to への向きのY軸角度(0～360。+Z が 0、+X が 90)
		/// </summary>
		public static float GetYangleFromTwoPosition( Vector3 from, Vector3 to )
		{
			// Atan2 with x first measures from +Z toward +X: a target along +X gives 90, and one
			// along -X gives -90, which is shifted to 270.
			float angle = Mathf.Atan2( to.x - from.x, to.z - from.z ) * Mathf.Rad2Deg;
			return angle < 0.0f ? angle + 360.0f : angle;
		}

		/// <summary>
		/// Y軸角度から東西南北を求める(+Z が北、+X が東)
		/// </summary>
		public static DIRECTION GetDirectionFromAngle( float angle )
		{
			// C# % keeps the sign, so -90 stays -90 and is then shifted to 270 (WEST). Each
			// direction covers 90 degrees around its axis, and 45 itself counts as EAST.
			angle %= 360.0f;
			if ( angle < 0.0f )
			{
				angle += 360.0f;
			}
			if ( angle < 45.0f || 315.0f <= angle )
			{
				return DIRECTION.NORTH;
			}
			if ( angle < 135.0f )
			{
				return DIRECTION.EAST;
			}
			if ( angle < 225.0f )
			{
				return DIRECTION.SOUTH;
			}
			return DIRECTION.WEST;
		}

		/// <summary>
		/// XZ平面で center から range 以内に収める
		/// </summary>
		public static void ClampPosRangeXZ( ref Vector3 position, Vector3 center, float range )
		{
			Vector2 offset = new Vector2( position.x - center.x, position.z - center.z );
			// Positions within range, border included, are left alone; Y is never changed.
			if ( offset.magnitude <= range )
			{
				return;
			}
			// Otherwise the point moves along the same direction to exactly range from center; an
			// offset of (6, 8) with range 5 becomes (3, 4).
			offset = offset.normalized * range;
			position.x = center.x + offset.x;
			position.z = center.z + offset.y;
		}

		/// <summary>
		/// キャラクター同士の重なりを当たり判定の半径をもとに押し出して直す。
		/// notMoveChara は動かさない。押し出した位置は center から range 以内に収める。
		/// isHighPrecision なら押し出しを繰り返して精度を上げる
		/// </summary>
		public static void FixOverlapCharacter( List<FieldCharacter> charaList, FieldCharacter notMoveChara, bool isHighPrecision, Vector3 center, float range )
		{
			if ( charaList == null )
			{
				return;
			}

			// High precision allows up to 8 passes over every pair; either mode stops after a pass
			// in which no pair overlapped.
			int loopNum = isHighPrecision ? 8 : 1;
			for ( int loop = 0; loop < loopNum; ++loop )
			{
				bool isMoved = false;
				for ( int i = 0; i < charaList.Count; ++i )
				{
					for ( int j = i + 1; j < charaList.Count; ++j )
					{
						isMoved |= PushApart( charaList[i], charaList[j], notMoveChara, center, range );
					}
				}
				if ( !isMoved )
				{
					break;
				}
			}
		}

		private static bool PushApart( FieldCharacter a, FieldCharacter b, FieldCharacter notMoveChara, Vector3 center, float range )
		{
			if ( a == null || b == null || a == b || !a.gameObject.activeSelf || !b.gameObject.activeSelf )
			{
				return false;
			}
			// notMoveChara stays put and the other character takes the whole push; otherwise each
			// takes half.
			bool moveA = a != notMoveChara;
			bool moveB = b != notMoveChara;

			Vector3 posA = a.transform.position;
			Vector3 posB = b.transform.position;
			Vector2 diff = new Vector2( posB.x - posA.x, posB.z - posA.z );
			float minDistance = GetBodyRadius( a ) + GetBodyRadius( b );
			float distance = diff.magnitude;
			// Overlap is measured in XZ only, against the sum of both scaled capsule radii.
			if ( distance >= minDistance )
			{
				return false;
			}

			// 完全に重なっているときは中心から離れる向きに押す
			Vector2 dir = distance > 0.0001f ? diff / distance : new Vector2( posB.x - center.x, posB.z - center.z ).normalized;
			// If B also sits on the center, the direction falls back to +X.
			if ( dir == Vector2.zero )
			{
				dir = new Vector2( 1.0f, 0.0f );
			}
			// Radii of 0.5 and 0.5 at distance 0.6 give a push of 0.4, so each moves 0.2 and they
			// end 1.0 apart before clamping.
			float push = minDistance - distance;
			float rateA = moveA ? ( moveB ? 0.5f : 1.0f ) : 0.0f;
			float rateB = moveB ? ( moveA ? 0.5f : 1.0f ) : 0.0f;

			posA.x -= dir.x * push * rateA;
			posA.z -= dir.y * push * rateA;
			posB.x += dir.x * push * rateB;
			posB.z += dir.y * push * rateB;
			// Keeping both positions within range of center takes priority over full separation.
			ClampPosRangeXZ( ref posA, center, range );
			ClampPosRangeXZ( ref posB, center, range );
			a.transform.position = posA;
			b.transform.position = posB;
			// True whenever the pair overlapped, since at least one of two distinct characters can
			// move.
			return moveA || moveB;
		}

		private static float GetBodyRadius( FieldCharacter chara )
		{
			CapsuleCollider capsule = chara.Capsule;
			// The radius is scaled by the X component of lossyScale only; a character with no
			// capsule counts as radius 0.
			return capsule != null ? capsule.radius * chara.transform.lossyScale.x : 0.0f;
		}

		#endregion

		#region 検索

		/// <summary>
		/// キャラクターID文字列(type が UNIQUE_ID ならユニークID)からキャラクターを探す
		/// </summary>
		public static BaseCharacter SearchBaseCharacter( string charaId, TypeId type )
		{
			// Passes both the numeric index from CharacterIdToIndex and the original string; which
			// one is used for a given type is up to EventManager.
			return EventManager.GetEventCharaFromID( CharacterIdToIndex( charaId ), charaId, type );
		}

		/// <summary>
		/// キャラクターIDのキャラクターのオブジェクトを探す
		/// </summary>
		public static GameObject SearchByIdObject( int charaId )
		{
			List<BaseObject> objects = BaseObjectManager.GetList();
			for ( int i = 0; objects != null && i < objects.Count; ++i )
			{
				// Only BaseCharacter objects are checked, and the first in the manager's list
				// whose param id parses to charaId is returned.
				if ( objects[i] is BaseCharacter && objects[i].param != null && IntTryParse( objects[i].param.id ) == charaId )
				{
					return objects[i].gameObject;
				}
			}
			return null;
		}

		/// <summary>
		/// タグ tag の付いたオブジェクトから名前 name のものを探す
		/// </summary>
		public static GameObject SearchObject( string name, string tag )
		{
			// Unity's FindGameObjectsWithTag returns active objects only and throws for a tag that
			// is not defined.
			GameObject[] objects = GameObject.FindGameObjectsWithTag( tag );
			for ( int i = 0; objects != null && i < objects.Length; ++i )
			{
				if ( objects[i].name == name )
				{
					return objects[i];
				}
			}
			return null;
		}

		#endregion

		#region オブジェクト

		/// <summary>
		/// オブジェクト以下のレンダラーが持つマテリアルを破棄する
		/// </summary>
		public static void DestroyMaterials( GameObject obj )
		{
			if ( obj == null )
			{
				return;
			}
			Renderer[] renderers = obj.GetComponentsInChildren<Renderer>( true );
			for ( int i = 0; i < renderers.Length; ++i )
			{
				// sharedMaterials gives the materials as currently assigned; reading materials
				// instead would create new instances first.
				Material[] materials = renderers[i].sharedMaterials;
				for ( int j = 0; materials != null && j < materials.Length; ++j )
				{
					if ( materials[j] != null )
					{
						UnityEngine.Object.Destroy( materials[j] );
					}
				}
			}
		}

		/// <summary>
		/// オブジェクト以下の当たり判定(トリガーは除く)を有効・無効にする
		/// </summary>
		public static void EnableCollider( GameObject obj, bool enable )
		{
			if ( obj == null )
			{
				return;
			}
			Collider[] colliders = obj.GetComponentsInChildren<Collider>( true );
			for ( int i = 0; i < colliders.Length; ++i )
			{
				// Triggers keep their state, so only physical collision is switched.
				if ( !colliders[i].isTrigger )
				{
					colliders[i].enabled = enable;
				}
			}
		}

		#endregion

		#region 処理時間の計測

		public static void CheckStartProcessTime()
		{
			processStartTime = Time.realtimeSinceStartup;
		}

		public static void CheckEndProcessTime()
		{
			// Without a preceding start nothing is logged, and each end resets the start, so a
			// second end also logs nothing.
			if ( processStartTime < 0.0f )
			{
				return;
			}
			Debug.Log( "処理時間 : " + ( Time.realtimeSinceStartup - processStartTime ).ToString( "F3" ) + " sec" );
			processStartTime = -1.0f;
		}

		#endregion
	}
}
