/*
 * Loads the game's parameter tables from binary packs into in-memory dictionaries and lists, and
 * serves them through static lookups that all go to the singleton instance. Initialize allocates
 * every table, then LoadStatic copies the main pack's files into dataList, and Unpack runs the
 * Make* parsers. Each parser reads its named file through GetParameter, which decrypts it, and
 * decodes fixed-size structs and length-prefixed strings. After parsing, the consumed entries are
 * removed from dataList. Encyclopedia text comes from a second pack that LoadBraveStoryMessage
 * loads on demand and DeleteBraveStoryMessageData empties again. The class also builds the
 * playable characters' runtime parameters, equips their starting gear through ItemManager, and can
 * reload every table with ReloadParameter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Security.Cryptography;
using System.Text;
using System.Runtime.InteropServices;

namespace Elvezo
{
	/// <summary>
	/// Every static member here reads and writes the fields of
	/// SingletonMonoBehaviour&lt;ParameterManager&gt;.Instance instead of static fields. All parsed
	/// state therefore lives on one component, and calls made before that instance exists cannot
	/// succeed.
	/// </summary>
	public class ParameterManager : SingletonMonoBehaviour<ParameterManager>
	{
		/// <summary>
		/// Stays EN until LoadStatic copies Common.GetLanguage() into it at the end of loading. The
		/// Language property returns this cached copy, not a fresh call to Common.
		/// </summary>
		LANGUAGE language = LANGUAGE.EN;

		/// <summary>
		/// Resource folder used for both the packs read by PackDataLoad and the chapter text files
		/// read by LoadChapterText. The file name is appended after a '/'.
		/// </summary>
		private const string parameterPath = "Parameters/x86_64/Init";

		/// <summary>
		/// Pack entries that are kept after loading because they are not in parameterList.
		/// BraveStoryNoteMessage is parsed during Unpack yet stays here, and EncryptionData is one
		/// of the three names that DecryptParameter returns without decrypting.
		/// </summary>
		private string[] staticParameterList =
		{
				"GameFlow"
				, "SubQuestFlow"
				, "ScenarioMessageData_NormalConversation"
				, "SubQuestMessageData"
				, "BraveStoryNoteMessage"
				, "EventCollisionSetParameter"
				, "EncryptionData"
		};

		/// <summary>
		/// Names of the pack entries that Unpack consumes. LoadStatic removes each of them from
		/// dataList afterwards, which frees the bytes that were copied out of the pack. A Make*
		/// method that reads a file not named here leaves that file's bytes in memory for the life
		/// of the component.
		/// </summary>
		private string[] parameterList =
		{
				"PlayerSetParameter"
				, "PlayerLvParameter"
				, "NPCSetParameter"
				, "EnemySetParameter"
				, "EnemyLvParameter"
				, "EnemyAIParameter"
				, "FloorData"
				, "LocationData"
				, "GlobalData"
				, "BuffGlobalData"
				, "DebuffGlobalData"
				, "KingdomMagicShop"
				, "AccessoryShop"
				, "CookingShop"
				, "ItemShop"
				, "PresentData"
				, "ConsumptionItem"
				, "WeaponItem"
				, "MaterialItem"
				, "EventItem"
				, "AccessoryItem"
				, "Materia"
				, "IntensifyItem"
				, "CookingItem"
				, "ElvezoSystemData"
				, "AutoElvezoSystemData"
				, "SublimationData"
				, "BatActSeqData"
				, "PlayerSkillData"
				, "ElvezoSkillData"
				, "TsukushiSkillData"
				, "YomiSkillData"
				, "KishilSkillData"
				, "SionSkillData"
				, "GrimreaperSkillData"
				, "TwoPlayerCoopSkillData"
				, "ThreePlayerCoopSkillData"
				, "EnemySkillData"
				, "EnemyBossSkillData"
				, "EnemyCoopSkillData"
				, "ItemSkillData"
				, "WeaponSkillData"
				, "AccessorySkillData"
				, "MateriaSkillData"
				, "ElvezoSystemSkillData"
				, "BtlColData"
				, "BattleMessage"
				, "CampMessage"
				, "ShopMessage"
				, "SystemMessage"
				, "TitleMessage"
				, "EnemyMessage"
				, "FloorDataMessage"
				, "ConsumptionItemMessage"
				, "MaterialItemMessage"
				, "WeaponItemMessage"
				, "EventItemMessage"
				, "AccessoryItemMessage"
				, "MateriaMessage"
				, "IntensifyMessage"
				, "CookingItemMessage"
				, "PlayerSetParameterMessage"
				, "NPCSetParameterMessage"
				, "EnemySetParameterMessage"
				, "PlayerSkillDataMessage"
				, "ElvezoSkillDataMessage"
				, "TsukushiSkillDataMessage"
				, "YomiSkillDataMessage"
				, "KishilSkillDataMessage"
				, "SionSkillDataMessage"
				, "GrimreaperSkillDataMessage"
				, "TwoPlayerCoopSkillDataMessage"
				, "ThreePlayerCoopSkillDataMessage"
				, "EnemySkillDataMessage"
				, "EnemyBossSkillDataMessage"
				, "EnemyCoopSkillDataMessage"
				, "ItemSkillDataMessage"
				, "WeaponSkillDataMessage"
				, "AccessorySkillDataMessage"
				, "ElvezoSystemDataMessage"
				, "AutoElvezoSystemDataMessage"
				, "SublimationDataMessage"
				, "BraveStoryAccessory"
				, "BraveStoryGeography"
				, "BraveStoryItem"
				, "BraveStoryMateria"
				, "BraveStoryMemo"
				, "BraveStoryMonster"
				, "BraveStoryNote"
				, "BraveStoryPerson"
				, "BraveStoryShiningPoint"
				, "BraveStoryShop"
				, "BraveStoryWeapon"
				, "BraveStoryCoop"
				, "BraveStoryElvezo"
				, "BraveStorySublimation"
		};

		/// <summary>
		/// Parsed tables keyed by record id. Most Make* methods fill them with Add, so an id that
		/// repeats in the data throws ArgumentException and stops Unpack at that parser.
		/// itemDataParameter is the exception: it checks ContainsKey first and keeps the first
		/// record for each id.
		/// </summary>
		private Dictionary<int, PlayerCharacter> playerCharacterParameter;
		private Dictionary<int, NPCCharacter> npcCharacterParameter;
		private Dictionary<int, EnemyCharacter> enemyCharacterParameter;
		private Dictionary<int, BattleActionSequenceData> battleActionSequenceParameter;
		/// <summary>
		/// Keyed by enemy AI id. Each value is the complete list of AI rows stored under that id,
		/// in file order.
		/// </summary>
		private Dictionary<int, List<EnemyAIParameter>> enemyAiParameter;
		private Dictionary<int, PresentData> presentDataParameter;
		/// <summary>
		/// Keyed by the floor's string id rather than an int. GetFloorData(string sceneName) scans
		/// this table linearly to map a scene name back to its id.
		/// </summary>
		private Dictionary<string, FloorDataInfo> floorDataParameter;
		private Dictionary<int, ItemData> itemDataParameter;
		private Dictionary<int, SkillData> skillDataParameter;
		/// <summary>
		/// Holds the player and enemy level tables in one dictionary. Each value is an 11-row group
		/// keyed by the id in its first row, so a player id equal to an enemy id throws when the
		/// second table is added.
		/// </summary>
		private Dictionary<int, List<CharacterLvParameter>> characterLvParameter;
		private Dictionary<int, BattleCollisionData> battleCollisionParameter;
		private Dictionary<BUFF_TYPE, BuffDebuffGlobalData> buffGlobalParameter;
		private Dictionary<DEBUFF_TYPE, BuffDebuffGlobalData> debuffGlobalParameter;
		/// <summary>
		/// UI text keyed by the string id from each MessageData struct, stored with its tags still
		/// unconverted. All six UI message files share this one dictionary.
		/// </summary>
		private Dictionary<string, string> uiMessageParameter;
		private Dictionary<int, ShopData> shopParameter;
		private Dictionary<int, SublimationData> sublimationParameter;
		private Dictionary<int, ElvezoSystemData> elvezoParameter;
		private Dictionary<int, AutoElvezoSystemData> autoElvezoParameter;
		/// <summary>
		/// Floor message rows whose key is 30000 or above, kept under the raw key. The other floor
		/// texts go into a temporary dictionary and are copied into each FloorDataInfo.
		/// </summary>
		private Dictionary<int, string> districtMessage;
		/// <summary>
		/// Encyclopedia records kept in file order. The getters hand out these list objects
		/// directly, and ReloadParameter clears them in place rather than replacing them.
		/// </summary>
		private List<BraveStoryAccessoryData> braveStoryAccessoryParameter;
		private List<BraveStoryLocationData> braveStoryLocationParameter;
		private List<BraveStoryItemData> braveStoryItemParameter;
		private List<BraveStoryMateriaData> braveStoryMateriaParameter;
		private List<BraveStoryMemoData> braveStoryMemoParameter;
		private List<BraveStoryMonsterData> braveStoryMonsterParameter;
		private List<BraveStoryNoteData> braveStoryNoteParameter;
		private List<BraveStoryPersonData> braveStoryPersonParameter;
		private List<BraveStoryShopData> braveStoryShopParameter;
		private List<BraveStoryWeaponData> braveStoryWeaponParameter;
		private List<BraveStoryCoopData> braveStoryCoopParameter;
		private List<BraveStoryElvezoSystemData> braveStoryElvezoSystemParameter;
		private List<BraveStorySublimationData> braveStorySublimationParameter;
		/// <summary>
		/// Filled only by MakeBraveStoryCategoryMessageData, which splits one category file into
		/// these seven lists.
		/// </summary>
		private List<BraveStoryMessageData> braveStoryCategoryGeographyMessage;
		private List<BraveStoryMessageData> braveStoryCategoryItemMessage;
		private List<BraveStoryMessageData> braveStoryCategoryMateriaMessage;
		private List<BraveStoryMessageData> braveStoryCategoryMemoMessage;
		private List<BraveStoryMessageData> braveStoryCategoryMonsterMessage;
		private List<BraveStoryMessageData> braveStoryCategoryNoteMessage;
		private List<BraveStoryMessageData> braveStoryCategoryPersonMessage;
		/// <summary>
		/// Encyclopedia text lists that LoadBraveStoryMessage fills and DeleteBraveStoryMessageData
		/// empties. braveStoryNoteMessage is the exception: Unpack fills it, and the delete method
		/// leaves it alone.
		/// </summary>
		private List<BraveStoryMessageData> braveStoryGeographyMessage;
		private List<BraveStoryMessageData> braveStoryItemMessage;
		private List<BraveStoryMessageData> braveStoryMateriaMessage;
		private List<BraveStoryMessageData> braveStoryMemoMessage;
		private List<BraveStoryMessageData> braveStoryMonsterMessage;
		private List<BraveStoryMessageData> braveStoryNoteMessage;
		private List<BraveStoryMessageData> braveStoryPersonMessage;
		private List<BraveStoryMessageData> braveStoryWeaponMessage;
		private List<BraveStoryMessageData> braveStoryCoopMessage;
		private List<BraveStoryMessageData> braveStorySublimationMessage;
		private List<BraveStoryMessageData> braveStoryElvezoMessage;
		/// <summary>
		/// Eight lists indexed by character id. MakeSkillData adds a cooperative skill to the list
		/// of each of its user ids from 1 to 7, so index 0 is never filled.
		/// </summary>
		private List<SkillData>[] coopSkillParameter;
		/// <summary>
		/// Copy of autoElvezoParameter.Values, taken once parsing is done. GetAutoElvezoSystemData
		/// and GetAutoElvezoSystemDataList read this list, not the dictionary.
		/// </summary>
		List<AutoElvezoSystemData> autoElvezoParameterList;

		/// <summary>
		/// Starts as the default object created in Initialize. MakeGlobalData replaces it only when
		/// GlobalData is read successfully.
		/// </summary>
		GlobalParameter globalParameter;
		/// <summary>
		/// Runtime state of the playable characters, one entry per character id, built by
		/// CreateCharacterParameter. ReloadParameter does not clear it.
		/// </summary>
		private List<CharacterParameter> characterParameter;
		/// <summary>
		/// Width of the pack header's name and count fields, and of each directory entry's size and
		/// offset fields.
		/// </summary>
		private const int PACK_INT_SIZE = 4;
		private const int PACK_VER_SIZE = 4;
		/// <summary>
		/// Maps a file name to its bytes exactly as they were stored in the pack. GetParameter
		/// decrypts a fresh array on every read, so the stored bytes stay as they are, and reading
		/// the same entry twice decrypts it twice.
		/// </summary>
		private Dictionary<string, byte[]> dataList = new Dictionary<string, byte[]>();

		#region Accessor
		/// <summary>
		/// Returns the cached language field, which is EN until the first LoadStatic has finished.
		/// </summary>
		public static LANGUAGE Language
		{
			get { return SingletonMonoBehaviour<ParameterManager>.Instance.language; }
		}

		/// <summary>
		/// The setter replaces the whole list, so later calls to CreateCharacterParameter and
		/// GetCharacterParameter work on the new list. Assigning null makes GetCharacterParameter
		/// return null and makes RecalcParameterAll do nothing.
		/// </summary>
		public static List<CharacterParameter> CharacterParameter
		{
			get { return SingletonMonoBehaviour<ParameterManager>.Instance.characterParameter; }
			set { SingletonMonoBehaviour<ParameterManager>.Instance.characterParameter = value; }
		}
		#endregion

		#region Property
		/// <summary>
		/// Calls SaveDataManager on every access. The counting loops below evaluate it again on
		/// each iteration instead of keeping one result.
		/// </summary>
		public static int[] PartyMember
		{
			get { return SaveDataManager.GetPartyMember(); }
		}

		public static int[] FieldMember
		{
			get { return SaveDataManager.GetFieldMember(); }
		}

		/// <summary>
		/// Counts the non-zero slots, since 0 marks an empty field slot. Example: a field of
		/// [3,0,5] gives 2.
		/// </summary>
		public static int FieldMemberNum
		{
			get
			{
				int num = 0;
				for (int i = 0; i < ParameterManager.FieldMember.Length; i++)
				{
					if (ParameterManager.FieldMember[i] != 0) num++;
				}
				return num;
			}
		}

		/// <summary>
		/// Counts distinct party ids that are not currently on the field. An id of 0 is treated as
		/// an empty slot and is never counted.
		/// </summary>
		public static int PartyMemberNum
		{
			get
			{
				int num = 0;
				// This counts members in the party who are not also on the field. Example: party
				// [1,2,3,0,...] and field [1,0,0] gives 2.
				for (int i = 0; i < ParameterManager.PartyMember.Length; i++)
				{
					if (ParameterManager.PartyMember[i] == 0) continue;

					bool isInField = false;
					for (int j = 0; j < ParameterManager.FieldMember.Length; j++)
					{
						if (ParameterManager.PartyMember[i] == ParameterManager.FieldMember[j])
						{
							isInField = true;
							break;
						}
					}

					if (!isInField) num++;
				}
				return num;
			}
		}

		/// <summary>
		/// Set by LoadStatic only after unpacking, the chapter text load and the dataList cleanup
		/// have all finished. ReloadParameter clears it before loading again, so code that cannot
		/// yield on the coroutine can poll this flag instead.
		/// </summary>
		public bool isLoadFinished { get; private set; }
		/// <summary>
		/// False while LoadChapterText waits for a chapter file. It is not touched when the load is
		/// skipped, so in that case it keeps whatever value it had before.
		/// </summary>
		public bool isLoadChapterTextFinished { get; private set; }
		#endregion

		#region PublicMethod
		/// <summary>
		/// Allocates every table before the load, because the Make* methods add to them without
		/// null checks. coopSkillParameter has 8 lists, indexed by character id.
		/// </summary>
		public static IEnumerator Initialize()
		{
			var instance = SingletonMonoBehaviour<ParameterManager>.Instance;

			// The capacities are only starting sizes. Each dictionary and list grows if the data
			// holds more records than the number given.
			instance.playerCharacterParameter = new Dictionary<int, PlayerCharacter>(32);
			instance.npcCharacterParameter = new Dictionary<int, NPCCharacter>(256);
			instance.enemyCharacterParameter = new Dictionary<int, EnemyCharacter>(256);
			instance.battleActionSequenceParameter = new Dictionary<int, BattleActionSequenceData>(512);
			instance.presentDataParameter = new Dictionary<int, PresentData>(256);
			instance.enemyAiParameter = new Dictionary<int, List<EnemyAIParameter>>(256);
			instance.floorDataParameter = new Dictionary<string, FloorDataInfo>(256);
			instance.itemDataParameter = new Dictionary<int, ItemData>(512);
			instance.skillDataParameter = new Dictionary<int, SkillData>(512);
			instance.battleCollisionParameter = new Dictionary<int, BattleCollisionData>(512);
			instance.characterLvParameter = new Dictionary<int, List<CharacterLvParameter>>(128);
			instance.characterParameter = new List<CharacterParameter>(8);
			instance.buffGlobalParameter = new Dictionary<BUFF_TYPE, BuffDebuffGlobalData>(32);
			instance.debuffGlobalParameter = new Dictionary<DEBUFF_TYPE, BuffDebuffGlobalData>(32);
			instance.uiMessageParameter = new Dictionary<string, string>(512);
			instance.shopParameter = new Dictionary<int, ShopData>(64);
			instance.sublimationParameter = new Dictionary<int, SublimationData>(32);
			instance.elvezoParameter = new Dictionary<int, ElvezoSystemData>(32);
			instance.autoElvezoParameter = new Dictionary<int, AutoElvezoSystemData>(32);
			instance.districtMessage = new Dictionary<int, string>(16);
			instance.globalParameter = new GlobalParameter();
			instance.braveStoryAccessoryParameter = new List<BraveStoryAccessoryData>(128);
			instance.braveStoryLocationParameter = new List<BraveStoryLocationData>(128);
			instance.braveStoryItemParameter = new List<BraveStoryItemData>(128);
			instance.braveStoryMateriaParameter = new List<BraveStoryMateriaData>(128);
			instance.braveStoryMemoParameter = new List<BraveStoryMemoData>(128);
			instance.braveStoryMonsterParameter = new List<BraveStoryMonsterData>(128);
			instance.braveStoryNoteParameter = new List<BraveStoryNoteData>(128);
			instance.braveStoryPersonParameter = new List<BraveStoryPersonData>(128);
			instance.braveStoryShopParameter = new List<BraveStoryShopData>(128);
			instance.braveStoryWeaponParameter = new List<BraveStoryWeaponData>(128);
			instance.braveStoryCoopParameter = new List<BraveStoryCoopData>(128);
			instance.braveStoryElvezoSystemParameter = new List<BraveStoryElvezoSystemData>(32);
			instance.braveStorySublimationParameter = new List<BraveStorySublimationData>(32);
			instance.braveStoryCategoryGeographyMessage = new List<BraveStoryMessageData>(32);
			instance.braveStoryCategoryItemMessage = new List<BraveStoryMessageData>(32);
			instance.braveStoryCategoryMateriaMessage = new List<BraveStoryMessageData>(32);
			instance.braveStoryCategoryMemoMessage = new List<BraveStoryMessageData>(32);
			instance.braveStoryCategoryMonsterMessage = new List<BraveStoryMessageData>(32);
			instance.braveStoryCategoryNoteMessage = new List<BraveStoryMessageData>(32);
			instance.braveStoryCategoryPersonMessage = new List<BraveStoryMessageData>(32);
			instance.braveStoryGeographyMessage = new List<BraveStoryMessageData>(64);
			instance.braveStoryItemMessage = new List<BraveStoryMessageData>(256);
			instance.braveStoryMateriaMessage = new List<BraveStoryMessageData>(256);
			instance.braveStoryMemoMessage = new List<BraveStoryMessageData>(128);
			instance.braveStoryMonsterMessage = new List<BraveStoryMessageData>(128);
			instance.braveStoryNoteMessage = new List<BraveStoryMessageData>(128);
			instance.braveStoryPersonMessage = new List<BraveStoryMessageData>(64);
			instance.braveStoryWeaponMessage = new List<BraveStoryMessageData>(128);
			instance.braveStoryCoopMessage = new List<BraveStoryMessageData>(192);
			instance.braveStorySublimationMessage = new List<BraveStoryMessageData>(128);
			instance.braveStoryElvezoMessage = new List<BraveStoryMessageData>(64);
			instance.coopSkillParameter = new List<SkillData>[8];
			for (int i = 0; i < 8; i++)
			{
				instance.coopSkillParameter[i] = new List<SkillData>(32);
			}

			//Load Parameter Binary
			yield return instance.StartCoroutine(instance.LoadStatic());
		}

		/// <summary>
		/// Runs as a coroutine so the pack load and the chapter load can each take several frames.
		/// Steps that parse data run synchronously between the yields, within a single frame.
		/// </summary>
		public IEnumerator LoadStatic()
		{
			// The timing check wraps only the pack load, not the parse that follows it.
			Common.CheckStartProcessTime();
			yield return StartCoroutine(PackDataLoad("Parameter"));
			Common.CheckEndProcessTime();
			// Unpack must run after the pack is loaded, because every Make* method reads from
			// dataList through GetParameter.
			Unpack();
			// The chapter text is read through ResourceManager and not through dataList, so the
			// cleanup below does not affect it.
			yield return StartCoroutine(LoadChapterText());

			// The message parsers read Common.GetLanguage() directly rather than this field, so
			// setting it after Unpack does not change which language was decoded.
			language = Common.GetLanguage();

			// Only the tables in parameterList are dropped once Unpack has consumed them. The
			// staticParameterList names stay in dataList so they can still be found later. A later
			// GetParameter for a dropped name falls through to ResourceManager.
			foreach (var parameterName in parameterList)
			{
				this.dataList.Remove(parameterName);
			}

			isLoadFinished = true;
		}

		/// <summary>
		/// Loads and parses the encyclopedia text pack on demand. Its entries go into the same
		/// dataList as the main pack, so their names must not match any entry still held there, or
		/// PackDataLoad throws on Add.
		/// </summary>
		public static IEnumerator LoadBraveStoryMessage()
		{
			var instance = SingletonMonoBehaviour<ParameterManager>.Instance;
			// These names are removed from dataList after parsing. They match the eleven files
			// that MakeBraveStoryMessageData reads, one for one.
			string[] braveStoryMessageList =
			{
				"BraveStoryCategoryMessage"
				, "BraveStoryGeographyMessage"
				, "BraveStoryItemMessage"
				, "BraveStoryMateriaMessage"
				, "BraveStoryMemoMessage"
				, "BraveStoryMonsterMessage"
				, "BraveStoryPersonMessage"
				, "BraveStoryWeaponMessage"
				, "BraveStoryCoopMessage"
				, "BraveStorySublimationMessage"
				, "BraveStoryElvezoMessage"
			};
			// Encyclopedia message texts come from a separate pack loaded on demand. Their entries
			// are dropped from dataList once they are parsed.
			yield return instance.StartCoroutine(instance.PackDataLoad("BraveStoryMessage"));
			// Parsing has to come before the removal loop. Once the names are gone from dataList,
			// GetParameter would look them up in ResourceManager instead.
			instance.MakeBraveStoryMessageData();

			foreach (var parameterName in braveStoryMessageList)
			{
				instance.dataList.Remove(parameterName);
			}
		}

		/// <summary>
		/// キャラクターパラメーターを作る
		/// </summary>
		public static void CreateCharacterParameter()
		{
			//パラメータの初期生成
			int[] memberList = new int[]
			{
				(int)CHARACTER_ID.ELVEZO,
				(int)CHARACTER_ID.SECTIONNER,
				(int)CHARACTER_ID.TSUKUSHI,
				(int)CHARACTER_ID.YOMI,
				(int)CHARACTER_ID.KISHIL,
				(int)CHARACTER_ID.SION,
				(int)CHARACTER_ID.GRIMREAPER
			};

			// The field has 3 slots and the party 7. Both are cleared before the characters are
			// rebuilt at level 1.
			for (int i = 0; i < 3; i++)
				ParameterManager.FieldMember[i] = 0;

			for (int i = 0; i < 7; i++)
				ParameterManager.PartyMember[i] = 0;

			// Every character in the roster is rebuilt at level 1. Each call adds the character to
			// characterParameter or replaces it there.
			for (int i = 0; i < memberList.Length; i++)
			{
				byte level = 1;
				// The byte local is passed to an int parameter, so it only fixes the starting
				// level. Calling this method again rebuilds all seven characters in place rather
				// than appending duplicates.
				CreateCharacterParameter(memberList[i], level);
			}

			// Cooperative skills and skill effects are updated only after every character exists,
			// because they depend on the whole roster.
			Common.UpdateCoopSkill();
			Common.UpdateSkillEffect();
		}

		/// <summary>
		/// キャラクターパラメーターを作る
		/// </summary>
		/// <param name="charaId">キャラクターID</param>
		/// <param name="level">レベル</param>
		/// <returns>作ったCharacterParameter</returns>
		public static CharacterParameter CreateCharacterParameter(int charaId, int level)
		{
			// Precondition: charaId must be a key of playerCharacterParameter, which Unpack fills.
			// This method therefore belongs after LoadStatic.
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;

			//プレイヤーキャラクター取得
			PlayerCharacter playerCharacter;
			// The returned flag is not examined here. The character's base parameters are taken
			// from the out value alone.
			ParameterManager.GetPlayerCharacter(charaId, out playerCharacter);

			//キャラクター作成
			CharacterParameter chara = new CharacterParameter();
			// playerParams must be set before CharacterCreator runs. Later lookups match
			// characters by playerParams.id.
			chara.playerParams = playerCharacter;
			// The rebuilt character starts as NOTIN, whatever member state the previous entry for
			// this id had.
			chara.charaStatus.memberState = MemberState.NOTIN;
			CharacterCreator.CreateCharacterParameter(chara, CharacterType.PLAYER, charaId, level);
			chara.displayName = playerCharacter.name;
			chara.UpdateMateriaSlot();
			CalcParameter.RecalcParameter(chara);

			bool adding = true; //追加または更新フラグ

			// A character already in the list is replaced in place, so list order and the count of
			// 8 are kept.
			for (int i = 0; i < instance.characterParameter.Count; i++)
			{
				if (instance.characterParameter[i].playerParams.id == charaId)
				{
					instance.characterParameter[i] = chara;
					adding = false;
					break;
				}
			}

			if (adding) instance.characterParameter.Add(chara);

			chara.UpdateCommandSkill();
			// Full recovery comes last, after the stats and command skills are set, so it refills
			// to the recalculated maximums.
			chara.FullRecovery();

			return chara;
		}

		/// <summary>
		/// Linear search by playerParams.id that returns the first match. It returns null when the
		/// list is missing or holds no such id. Example: with entries for ids 1 and 3, id 2 gives
		/// null.
		/// </summary>
		public static CharacterParameter GetCharacterParameter(int id)
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;

			if (instance.characterParameter != null)
			{
				for (int i = 0; i < instance.characterParameter.Count; i++)
				{
					if (instance.characterParameter[i].playerParams.id == id)
					{
						return instance.characterParameter[i];
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Recalculates stats for current party members only. Characters outside the party keep the
		/// values from their last calculation.
		/// </summary>
		public static void RecalcParameterAll()
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;

			if (instance.characterParameter != null)
			{
				for (int i = 0; i < ParameterManager.PartyMember.Length; i++)
				{
					// Only ids that Common.IsPartyMember accepts are recalculated.
					if (Common.IsPartyMember(ParameterManager.PartyMember[i]))
					{
						CharacterParameter playerParam = ParameterManager.GetCharacterParameter(ParameterManager.PartyMember[i]);
						CalcParameter.RecalcParameter(playerParam);
					}
				}
			}
		}

		/// <summary>
		/// Loads the scenario text of the chapter that Common names into ResourceManager under the
		/// dynamic category. This load does not go through dataList or DecryptParameter.
		/// </summary>
		public static IEnumerator LoadChapterText()
		{
			var instance = SingletonMonoBehaviour<ParameterManager>.Instance;
			var chapterTextName = Common.GetChapterTextName();
			// A null or empty name ends the coroutine before EventManager.chapterName or the
			// finished flag are touched.
			if (chapterTextName.IsNullOrEmpty()) yield break;
			// Reloading the chapter that is already current is skipped; the chapter name doubles
			// as the cache key.
			if (EventManager.chapterName == chapterTextName) yield break;
			// The name is recorded before the load completes. A second call made while the load is
			// still running is therefore skipped as if that chapter were already current.
			EventManager.chapterName = chapterTextName;
			instance.isLoadChapterTextFinished = false;

			var filePath = parameterPath + "/" + chapterTextName;
			// Waits until ResourceManager holds the file. The bytes stay there and are not parsed
			// by this class.
			yield return instance.StartCoroutine(ResourceManager.LoadResourceParameter(filePath, null, ResourceManager.loadCategory.loadCategoryDynamic));

			instance.isLoadChapterTextFinished = true;

			Debug.Log("シナリオデータ：" + chapterTextName + "を読み込みました。");
		}
		#endregion

		#region PrivateMethod
		/// <summary>
		/// Runs every table parser in a fixed order. MakeSkillData needs the coopSkillParameter
		/// lists from Initialize, and MakeBraveStoryData builds locations before shining points.
		/// Most parsers log and return when their file is missing, so the remaining parsers still
		/// run. An exception in any parser ends Unpack, and the LoadStatic coroutine stops with it.
		/// </summary>
		public void Unpack()
		{
			MakePlayerCharacter();
			MakeNPCCharacter();
			MakeEnemyCharacter();
			MakeBattleActionSequence();
			MakePresentData();
			MakeEnemyAIParameter();
			MakeFloorDataInfo();
			MakeItemData();
			MakeSkillData();
			MakeBattleCollisionData();
			MakeCharacterLvParameter();
			MakeBuffDebuffGlobalData();
			MakeGlobalData();
			MakeUiMessageData();
			MakeShopData();
			MakeSublimationData();
			MakeElvezoSystemData();
			MakeAutoElvezoSystemData();
			MakeBraveStoryData();
			MakeBraveStoryNoteMessageData();
		} // Unpack

		/// <summary>
		/// Parses the eleven files of the encyclopedia text pack. Every target list is cleared and
		/// refilled except the category split, which appends to its lists.
		/// </summary>
		public void MakeBraveStoryMessageData()
		{
			MakeBraveStoryCategoryMessageData();
			MakeBraveStoryGeographyMessageData();
			MakeBraveStoryItemMessageData();
			MakeBraveStoryMateriaMessageData();
			MakeBraveStoryMemoMessageData();
			MakeBraveStoryMonsterMessageData();
			MakeBraveStoryPersonMessageData();
			MakeBraveStoryWeaponMessageData();
			MakeBraveStoryCoopMessageData();
			MakeBraveStorySublimationMessageData();
			MakeBraveStoryElvezoMessageData();
		}

		/// <summary>
		/// Empties the lists filled by MakeBraveStoryMessageData. braveStoryNoteMessage is kept
		/// because Unpack fills it. The lists stay allocated, so the getters return empty lists
		/// afterwards rather than null.
		/// </summary>
		public static void DeleteBraveStoryMessageData()
		{
			var instance = SingletonMonoBehaviour<ParameterManager>.Instance;
			instance.braveStoryCategoryGeographyMessage.Clear();
			instance.braveStoryCategoryItemMessage.Clear();
			instance.braveStoryCategoryMateriaMessage.Clear();
			instance.braveStoryCategoryMemoMessage.Clear();
			instance.braveStoryCategoryMonsterMessage.Clear();
			instance.braveStoryCategoryNoteMessage.Clear();
			instance.braveStoryCategoryPersonMessage.Clear();
			instance.braveStoryGeographyMessage.Clear();
			instance.braveStoryItemMessage.Clear();
			instance.braveStoryMateriaMessage.Clear();
			instance.braveStoryMemoMessage.Clear();
			instance.braveStoryMonsterMessage.Clear();
			instance.braveStoryPersonMessage.Clear();
			instance.braveStoryWeaponMessage.Clear();
			instance.braveStoryCoopMessage.Clear();
			instance.braveStorySublimationMessage.Clear();
			instance.braveStoryElvezoMessage.Clear();
		}

		/// <summary>
		/// Decodes a count-prefixed table into messageList, one entry per record, each holding
		/// messageCount strings in the current language. On a missing file the list keeps its old
		/// contents, because Clear runs only after the lookup has succeeded.
		/// </summary>
		private void MakeBraveStoryMessage(string fileName, ref List<BraveStoryMessageData> messageList, int messageCount, bool tagConvert = true)
		{
			byte[] data;

			bool ret = GetParameter(fileName, out data);

			if (!ret || data == null)
			{
				Debug.LogError("failed make " + fileName);
				return;
			}

			// The ref list is emptied here, so reparsing a file replaces its earlier contents
			// instead of adding to them.
			messageList.Clear();

			// Every table here keeps its int16 record count at byte offset 2; the first two bytes
			// are not read.
			int index = 2;
			short num = BitConverter.ToInt16(data, index);
			index += 2;

			// japaneseかどうか
			bool isJp = (Common.GetLanguage() == LANGUAGE.JP);

			// num is a signed int16. A count of zero or a negative count leaves the list empty.
			for (int i = 0; i < num; ++i)
			{

				BraveStoryMessageData messageData = new BraveStoryMessageData();
				// The capacity of 4 is only a starting size. A record with more strings simply
				// grows the list.
				messageData.message = new List<string>(4);
				for (int j = 0; j < messageCount; ++j)
				{
					// Uses the same JP/other pair layout as MakeMessageData. messageCount is the
					// number of string pairs per record.
					short count = BitConverter.ToInt16(data, index);
					index += 2;
					if (isJp == false)
					{
						index += count;
						count = BitConverter.ToInt16(data, index);
						index += 2;
					}
					// Code page 1200 is UTF-16 little-endian, and count is a byte length. Example:
					// a three-character string is stored with count 6.
					string mes = Encoding.GetEncoding(1200).GetString(data, index, count);
					index += count;

					// Tags are converted once here, at load time. GetUIMessageData, by contrast,
					// converts tags on every lookup.
					if (tagConvert)
					{
						List<UiTagData> checkList = new List<UiTagData>();
						if (UiCommon.CheckTag(mes, ref checkList))
						{
							mes = UiCommon.ConversionTag(mes, ref checkList);
						}
					}

					messageData.message.Add(mes);
					if (isJp == true)
					{
						count = BitConverter.ToInt16(data, index);
						index += 2;
						index += count;
					}
				}
				messageList.Add(messageData);
			}
		}

		/// <summary>
		/// The category file is read with one string per record and then cut into seven consecutive
		/// slices, one for each encyclopedia category.
		/// </summary>
		private void MakeBraveStoryCategoryMessageData()
		{
			var fileName = "BraveStoryCategoryMessage";
			// The local list receives the parsed records, so only the seven category lists below
			// keep them once this method returns.
			List<BraveStoryMessageData> allMessageList = new List<BraveStoryMessageData>(128);
			MakeBraveStoryMessage(fileName, ref allMessageList, 1);
			// The category file holds 7 categories back to back. The sizes 10+10+15+20+40+10+10
			// add up to 115 records, and a file with fewer throws ArgumentOutOfRangeException.
			int[] separateList = new int[] { 10, 10, 15, 20, 40, 10, 10 };
			// index marks where the current category's slice starts within allMessageList.
			int index = 0;

			// The category lists are appended to without being cleared first. Loading a second
			// time without DeleteBraveStoryMessageData duplicates the entries.
			for (int i = index; i < index + separateList[0]; ++i)
			{
				braveStoryCategoryGeographyMessage.Add(allMessageList[i]);
			}
			index += separateList[0];
			for (int i = index; i < index + separateList[1]; ++i)
			{
				braveStoryCategoryItemMessage.Add(allMessageList[i]);
			}
			index += separateList[1];
			// After the first two slices index is 20, so the materia slice takes records 20 to 34.
			for (int i = index; i < index + separateList[2]; ++i)
			{
				braveStoryCategoryMateriaMessage.Add(allMessageList[i]);
			}
			index += separateList[2];
			for (int i = index; i < index + separateList[3]; ++i)
			{
				braveStoryCategoryMemoMessage.Add(allMessageList[i]);
			}
			index += separateList[3];
			// After 10+10+15+20 records index is 55, so the monster slice takes records 55 to 94.
			for (int i = index; i < index + separateList[4]; ++i)
			{
				braveStoryCategoryMonsterMessage.Add(allMessageList[i]);
			}
			index += separateList[4];
			for (int i = index; i < index + separateList[5]; ++i)
			{
				braveStoryCategoryNoteMessage.Add(allMessageList[i]);
			}
			index += separateList[5];
			// The last slice starts at 105 and takes records 105 to 114 for the person category.
			for (int i = index; i < index + separateList[6]; ++i)
			{
				braveStoryCategoryPersonMessage.Add(allMessageList[i]);
			}
		}

		/// <summary>
		/// Each geography record holds four strings, stored in order as message[0] to message[3].
		/// </summary>
		private void MakeBraveStoryGeographyMessageData()
		{
			var fileName = "BraveStoryGeographyMessage";
			MakeBraveStoryMessage(fileName, ref braveStoryGeographyMessage, 4);
		}

		private void MakeBraveStoryItemMessageData()
		{
			var fileName = "BraveStoryItemMessage";
			MakeBraveStoryMessage(fileName, ref braveStoryItemMessage, 1);
		}

		private void MakeBraveStoryMateriaMessageData()
		{
			var fileName = "BraveStoryMateriaMessage";
			MakeBraveStoryMessage(fileName, ref braveStoryMateriaMessage, 1);
		}

		/// <summary>
		/// Memo records carry two strings each; the monster file below uses the same count.
		/// </summary>
		private void MakeBraveStoryMemoMessageData()
		{
			var fileName = "BraveStoryMemoMessage";
			MakeBraveStoryMessage(fileName, ref braveStoryMemoMessage, 2);
		}

		private void MakeBraveStoryMonsterMessageData()
		{
			var fileName = "BraveStoryMonsterMessage";
			MakeBraveStoryMessage(fileName, ref braveStoryMonsterMessage, 2);
		}

		private void MakeBraveStoryNoteMessageData()
		{
			var fileName = "BraveStoryNoteMessage";
			// Notes are parsed in Unpack rather than with the other encyclopedia messages, and
			// tags are left unconverted. GetCurrentStoryMessage depends on this list.
			MakeBraveStoryMessage(fileName, ref braveStoryNoteMessage, 5, false);
		}

		private void MakeBraveStoryPersonMessageData()
		{
			var fileName = "BraveStoryPersonMessage";
			MakeBraveStoryMessage(fileName, ref braveStoryPersonMessage, 4);
		}

		private void MakeBraveStoryWeaponMessageData()
		{
			var fileName = "BraveStoryWeaponMessage";
			MakeBraveStoryMessage(fileName, ref braveStoryWeaponMessage, 1);
		}

		private void MakeBraveStoryCoopMessageData()
		{
			var fileName = "BraveStoryCoopMessage";
			MakeBraveStoryMessage(fileName, ref braveStoryCoopMessage, 1);
		}

		private void MakeBraveStorySublimationMessageData()
		{
			var fileName = "BraveStorySublimationMessage";
			MakeBraveStoryMessage(fileName, ref braveStorySublimationMessage, 1);
		}

		private void MakeBraveStoryElvezoMessageData()
		{
			var fileName = "BraveStoryElvezoMessage";
			MakeBraveStoryMessage(fileName, ref braveStoryElvezoMessage, 1);
		}

		/// <summary>
		/// Passes the decrypted PlayerSetParameter bytes to the parsing overload, which writes into
		/// playerCharacterParameter through its ref parameter.
		/// </summary>
		private void MakePlayerCharacter()
		{
			byte[] data;

			GetParameter("PlayerSetParameter", out data);

			MakePlayerCharacter(ref playerCharacterParameter, ref data);
		}

		/// <summary>
		/// Reads a table whose first int16 is a CharacterType tag that must equal PLAYER, followed
		/// by an int16 record count. Names come from PlayerSetParameterMessage by record position.
		/// The face, model and sound names come from each record's variable block.
		/// </summary>
		private void MakePlayerCharacter(ref Dictionary<int, PlayerCharacter> dictionary, ref byte[] bytes)
		{
			int index = 0;
			CharacterType type = (CharacterType)BitConverter.ToInt16(bytes, index);
			if (type != CharacterType.PLAYER)
			{
				Debug.LogError("failed make playercharacter parameter");
				return;
			}

			// The message file is parsed only after the type tag has matched, so a table with the
			// wrong tag also skips the message parse.
			var messageList = MakeMessageData("PlayerSetParameterMessage");
			var errorMessage = "No_Data";

			index += 2;

			MarshalPlayerCharacter marshalPlayerCharacter = new MarshalPlayerCharacter();
			int count = BitConverter.ToInt16(bytes, index);
			index += 2;
			// Marshal.SizeOf gives the unmanaged size of the struct layout. It must equal the
			// record width in the file, or every later record is read from the wrong offset.
			int structSize = Marshal.SizeOf(marshalPlayerCharacter);
			// One unmanaged buffer is reused for every record and freed after the loop.
			IntPtr intPtr = Marshal.AllocHGlobal(structSize);

			for (int i = 0; i < count; ++i)
			{
				// Copies exactly structSize bytes from the current position into the buffer.
				// PtrToStructure then reads them using the struct layout.
				Marshal.Copy(bytes, index, intPtr, structSize);

				marshalPlayerCharacter = (MarshalPlayerCharacter)Marshal.PtrToStructure(intPtr, typeof(MarshalPlayerCharacter));
				index += structSize;

				// Each record is a fixed struct, then an int16 byte count, then a variable block
				// of that length. The strings inside the block are read through modelIndex. index
				// then jumps by the full block length, so any unread bytes in the block are
				// skipped.
				short byteSize = BitConverter.ToInt16(bytes, index);
				index += 2;

				int modelIndex = index;
				PlayerCharacter playerCharacter = new PlayerCharacter();
				playerCharacter.SetParameter(marshalPlayerCharacter);
				// Names are matched to records by position. A message file shorter than the table
				// leaves the remaining names as "No_Data".
				if (i >= messageList.Count)
				{
					playerCharacter.name = errorMessage;
				}
				else
				{
					playerCharacter.name = messageList[i].name;
				}

				// face
				short stringSize = BitConverter.ToInt16(bytes, modelIndex);
				modelIndex += 2;
				// Code page 20127 is US-ASCII.
				playerCharacter.face = Encoding.GetEncoding(20127).GetString(bytes, modelIndex, stringSize);
				modelIndex += stringSize;

				// model
				stringSize = BitConverter.ToInt16(bytes, modelIndex);
				modelIndex += 2;
				playerCharacter.model = Encoding.GetEncoding(20127).GetString(bytes, modelIndex, stringSize);
				modelIndex += stringSize;
				// Trailing NULs in the fixed-width strings are stripped so the model and face
				// strings can be used as resource names.
				playerCharacter.model = playerCharacter.model.Replace("\0", string.Empty);
				playerCharacter.face = playerCharacter.face.Replace("\0", string.Empty);

				// se
				stringSize = BitConverter.ToInt16(bytes, modelIndex);
				modelIndex += 2;
				playerCharacter.se = Encoding.GetEncoding(20127).GetString(bytes, modelIndex, stringSize);
				modelIndex += stringSize;

				// Add throws on a repeated id, so ids must be unique within the table.
				dictionary.Add(playerCharacter.id, playerCharacter);

				// Example: face 4, model 6 and sound 3 bytes use 19 bytes of a 20-byte block.
				// index moves 20 bytes past the length field, so the one leftover byte is skipped.
				index += byteSize;
			}

			// Memory from AllocHGlobal is outside the garbage collector, so it is released here
			// once every record has been read.
			Marshal.FreeHGlobal(intPtr);
		} // MakePlayerCharacter

		private void MakeNPCCharacter()
		{
			byte[] data;

			GetParameter("NPCSetParameter", out data);

			MakeNPCCharacter(ref npcCharacterParameter, ref data);
		}

		/// <summary>
		/// Uses the same layout as the player table, but with an NPC type tag and only face and
		/// model strings in each block.
		/// </summary>
		private void MakeNPCCharacter(ref Dictionary<int, NPCCharacter> dictionary, ref byte[] bytes)
		{
			MarshalNPCCharacter marshalNPCCharacter = new MarshalNPCCharacter();

			int index = 0;
			CharacterType type = (CharacterType)BitConverter.ToInt16(bytes, index);
			if (type != CharacterType.NPC)
			{
				Debug.LogError("failed make npccharacter parameter");
				return;
			}

			var messageList = MakeMessageData("NPCSetParameterMessage");
			var errorMessage = "No_Data";

			index += 2;
			int count = BitConverter.ToInt16(bytes, index);
			index += 2;
			int structSize = Marshal.SizeOf(marshalNPCCharacter);
			IntPtr intPtr = Marshal.AllocHGlobal(structSize);

			for (int i = 0; i < count; ++i)
			{
				Marshal.Copy(bytes, index, intPtr, structSize);

				marshalNPCCharacter = (MarshalNPCCharacter)Marshal.PtrToStructure(intPtr, typeof(MarshalNPCCharacter));
				index += structSize;

				short byteSize = BitConverter.ToInt16(bytes, index);
				index += 2;

				int modelIndex = index;
				NPCCharacter npcCharacter = new NPCCharacter();

				// Only id, scale, moveSpeed and range are taken from the struct; they are copied
				// field by field instead of through a SetParameter call.
				npcCharacter.id = marshalNPCCharacter.id;
				npcCharacter.scale = marshalNPCCharacter.scale;
				npcCharacter.moveSpeed = marshalNPCCharacter.moveSpeed;
				npcCharacter.range = marshalNPCCharacter.range;
				if (i >= messageList.Count)
				{
					npcCharacter.name = errorMessage;
				}
				else
				{
					npcCharacter.name = messageList[i].name;
				}

				// face
				short stringSize = BitConverter.ToInt16(bytes, modelIndex);
				modelIndex += 2;
				npcCharacter.face = Encoding.GetEncoding(20127).GetString(bytes, modelIndex, stringSize);
				modelIndex += stringSize;
				// model
				stringSize = BitConverter.ToInt16(bytes, modelIndex);
				modelIndex += 2;
				npcCharacter.model = Encoding.GetEncoding(20127).GetString(bytes, modelIndex, stringSize);
				modelIndex += stringSize;
				npcCharacter.model = npcCharacter.model.Replace("\0", string.Empty);
				dictionary.Add(npcCharacter.id, npcCharacter);

				// Advancing by byteSize from the start of the block keeps records aligned, however
				// much of the block the two strings used.
				index += byteSize;
			}

			Marshal.FreeHGlobal(intPtr);
		}

		private void MakeEnemyCharacter()
		{
			byte[] data;

			GetParameter("EnemySetParameter", out data);

			MakeEnemyCharacter(ref enemyCharacterParameter, ref data);
		}

		/// <summary>
		/// Enemy blocks carry a model name and a sound name. Unlike the player table, there is no
		/// face string.
		/// </summary>
		private void MakeEnemyCharacter(ref Dictionary<int, EnemyCharacter> dictionary, ref byte[] bytes)
		{
			MarshalEnemyCharacter marshalEnemyCharacter = new MarshalEnemyCharacter();

			int index = 0;
			CharacterType type = (CharacterType)BitConverter.ToInt16(bytes, index);
			if (type != CharacterType.ENEMY)
			{
				Debug.LogError("failed make enemy parameter");
				return;
			}

			var messageList = MakeMessageData("EnemySetParameterMessage");
			var errorMessage = "No_Data";

			index += 2;
			int count = BitConverter.ToInt16(bytes, index);
			index += 2;
			int structSize = Marshal.SizeOf(marshalEnemyCharacter);
			IntPtr intPtr = Marshal.AllocHGlobal(structSize);

			for (int i = 0; i < count; ++i)
			{
				Marshal.Copy(bytes, index, intPtr, structSize);

				marshalEnemyCharacter = (MarshalEnemyCharacter)Marshal.PtrToStructure(intPtr, typeof(MarshalEnemyCharacter));
				index += structSize;

				short byteSize = BitConverter.ToInt16(bytes, index);
				index += 2;

				int modelIndex = index;
				EnemyCharacter enemyCharacter = new EnemyCharacter();
				enemyCharacter.SetParameter(marshalEnemyCharacter);
				if (i >= messageList.Count)
				{
					enemyCharacter.name = errorMessage;
				}
				else
				{
					enemyCharacter.name = messageList[i].name;
				}

				// model
				short stringSize = BitConverter.ToInt16(bytes, modelIndex);
				modelIndex += 2;
				enemyCharacter.model = Encoding.GetEncoding(20127).GetString(bytes, modelIndex, stringSize);
				enemyCharacter.model = enemyCharacter.model.Replace("\0", string.Empty);
				modelIndex += stringSize;

				// se
				stringSize = BitConverter.ToInt16(bytes, modelIndex);
				modelIndex += 2;
				enemyCharacter.se = Encoding.GetEncoding(20127).GetString(bytes, modelIndex, stringSize);
				modelIndex += stringSize;

				dictionary.Add(enemyCharacter.id, enemyCharacter);

				index += byteSize;
			}

			Marshal.FreeHGlobal(intPtr);
		} // MakeEnemyCharacter

		/// <summary>
		/// Parses the player and enemy level tables, in that order, into the shared
		/// characterLvParameter dictionary. A missing table is logged and skipped so the other one
		/// can still load.
		/// </summary>
		private void MakeCharacterLvParameter()
		{
			for (int i = 0; i < 2; ++i)
			{
				// 0がプレイヤー、1が敵パラメータ
				string[] parameterNameList = new string[] { "PlayerLvParameter", "EnemyLvParameter" };
				string[] errorMessageList = new string[] { "failed make player lv parameter", "failed make enemy lv parameter" };
				byte[] data = null;

				bool ret = GetParameter(parameterNameList[i], out data);

				if (!ret || data == null)
				{
					Debug.LogError(errorMessageList[i]);
					continue;
				}

				int index = 2;
				// The header counts rows, and each character owns exactly 11 consecutive rows.
				// Example: 77 rows give 7 characters. A remainder of fewer than 11 rows is never
				// read.
				short num = (short)(BitConverter.ToInt16(data, index) / 11);
				index += 2;
				// Every row has the same struct layout, and the struct is stored exactly as read,
				// with no field conversion.
				int structSize = Marshal.SizeOf(typeof(CharacterLvParameter));
				IntPtr intPtr = Marshal.AllocHGlobal(structSize);

				for (short j = 0; j < num; ++j)
				{
					List<CharacterLvParameter> characterList = new List<CharacterLvParameter>();
					// charaId stays 0 only until the first row of the group has been read.
					int charaId = 0;

					for (int k = 0; k < 11; ++k)
					{
						CharacterLvParameter characterLvParameter = new CharacterLvParameter();

						Marshal.Copy(data, index, intPtr, structSize);

						characterLvParameter = (CharacterLvParameter)Marshal.PtrToStructure(intPtr, typeof(CharacterLvParameter));
						// The dictionary key comes from the first row of each 11-row group only.
						if (k == 0) charaId = characterLvParameter.id;

						index += structSize;

						characterList.Add(characterLvParameter);
					}

					// Add throws if two groups, in either table, start with the same id.
					this.characterLvParameter.Add(charaId, characterList);
				}

				// The buffer is allocated once per table, so it is also freed once per table,
				// inside the outer loop.
				Marshal.FreeHGlobal(intPtr);
			}
		} // MakeCharacterLvParameter

		/// <summary>
		/// Builds collision entries from records packed back to back with no length prefix. Each
		/// record is a CollisionParameter, two int16 counts, and then that many manage structs
		/// followed by that many control structs. Because there is no length to jump by, every
		/// struct size must match the file exactly.
		/// </summary>
		private void MakeBattleCollisionData()
		{
			int colSize = Marshal.SizeOf(typeof(CollisionParameter));
			int manSize = Marshal.SizeOf(typeof(CollisionManageParameter));
			int ctrlSize = Marshal.SizeOf(typeof(CollisionControlParameter));

			IntPtr colPtr = Marshal.AllocHGlobal(colSize);
			IntPtr manPtr = Marshal.AllocHGlobal(manSize);
			IntPtr ctrlPtr = Marshal.AllocHGlobal(ctrlSize);

			byte[] data = null;

			bool ret = GetParameter("BtlColData", out data);

			if (!ret || data == null)
			{
				Debug.LogError("failed makeBtlColData");
				return;
			}

			/*byteSize取得*/
			int byteSizeIndex = 2;
			Int16 colDataNum = BitConverter.ToInt16(data, byteSizeIndex);
			byteSizeIndex += 2;

			CollisionParameter colParam = new CollisionParameter();

			// Example: an entry with 2 manage rows and 1 control row spans colSize + 4 + 2*manSize
			// + ctrlSize bytes.
			for (Int16 colIdx = 0; colIdx < colDataNum; ++colIdx)
			{
				BattleCollisionData bcd = new BattleCollisionData();
				bcd.manageParamList = new List<CollisionManageParameter>();
				bcd.ctrlParamList = new List<CollisionControlParameter>();

				//
				//マーシャルから詰め替え
				//
				//CollisionParameter部分
				Marshal.Copy(data, byteSizeIndex, colPtr, colSize);
				colParam = (CollisionParameter)Marshal.PtrToStructure(colPtr, typeof(CollisionParameter));
				byteSizeIndex += colSize;
				// CollisionManageParameter部分
				Int16 manDataNum = BitConverter.ToInt16(data, byteSizeIndex);
				byteSizeIndex += 2;
				// CollisionControlParameter部分
				Int16 ctrlDataNum = BitConverter.ToInt16(data, byteSizeIndex);
				byteSizeIndex += 2;

				// 詰め替え
				bcd.colParam = colParam;
				//Manage
				for (Int16 manIdx = 0; manIdx < manDataNum; ++manIdx)
				{
					Marshal.Copy(data, byteSizeIndex, manPtr, manSize);
					CollisionManageParameter manParam = (CollisionManageParameter)Marshal.PtrToStructure(manPtr, typeof(CollisionManageParameter));
					byteSizeIndex += manSize;
					bcd.manageParamList.Add(manParam);
				}
				//Ctrl
				for (Int16 ctrlIdx = 0; ctrlIdx < ctrlDataNum; ++ctrlIdx)
				{
					Marshal.Copy(data, byteSizeIndex, ctrlPtr, ctrlSize);
					CollisionControlParameter ctrlParam = (CollisionControlParameter)Marshal.PtrToStructure(ctrlPtr, typeof(CollisionControlParameter));
					byteSizeIndex += ctrlSize;
					bcd.ctrlParamList.Add(ctrlParam);
				}

				// The key is the id stored inside the collision struct, and Add throws if it
				// repeats.
				battleCollisionParameter.Add(bcd.colParam.id, bcd);
			}

			Marshal.FreeHGlobal(colPtr);
			Marshal.FreeHGlobal(manPtr);
			Marshal.FreeHGlobal(ctrlPtr);
		}

		/// <summary>
		/// Parses nested records. Each sequence is a header struct, an int16 total length, an int16
		/// event count and then the events. Each event is a struct, an int16 length, an int16
		/// method count and then the method structs. Both lengths count from the start of their own
		/// record, so the parser jumps to the next record by length instead of adding up the parts.
		/// </summary>
		private void MakeBattleActionSequence()
		{
			int manageSize = Marshal.SizeOf(typeof(MarshalBattleActionSequenceData));
			int eventSize = Marshal.SizeOf(typeof(MarshalBattleActionEventTiming));
			int methodSize = Marshal.SizeOf(typeof(BattleActionMethod));

			IntPtr managePtr = Marshal.AllocHGlobal(manageSize);
			IntPtr eventPtr = Marshal.AllocHGlobal(eventSize);
			IntPtr methodPtr = Marshal.AllocHGlobal(methodSize);

			BattleActionSequenceData seqData = new BattleActionSequenceData();

			byte[] data = null;

			bool ret = GetParameter("BatActSeqData", out data);

			if (!ret || data == null)
			{
				Debug.LogError("failed makeBatActSeqData");
				return;
			}

			/*byteSize取得*/
			int byteSizeIndex = 2;
			Int16 actSeqDataNum = BitConverter.ToInt16(data, byteSizeIndex);
			byteSizeIndex += 2;

			for (Int16 seqIdx = 0; seqIdx < actSeqDataNum; ++seqIdx)
			{
				MarshalBattleActionSequenceData manageParam = new MarshalBattleActionSequenceData();
				Marshal.Copy(data, byteSizeIndex, managePtr, manageSize);
				manageParam = (MarshalBattleActionSequenceData)Marshal.PtrToStructure(managePtr, typeof(MarshalBattleActionSequenceData));
				seqData.id = manageParam.id;
				// eventSize読み飛ばし
				Int16 eventNum = BitConverter.ToInt16(data, byteSizeIndex + manageSize + 2/* 2は子サイズ*/);
				int eventIndex = byteSizeIndex + manageSize + 2/* 2は子サイズ*/ + 2/*2は孫個数*/;

				seqData.eventTimingList = new List<BattleActionEventTiming>();

				for (Int16 eventIdx = 0; eventIdx < eventNum; ++eventIdx)
				{
					BattleActionEventTiming eventParam = new BattleActionEventTiming();
					MarshalBattleActionEventTiming eventData = new MarshalBattleActionEventTiming();

					Marshal.Copy(data, eventIndex, eventPtr, eventSize);
					eventData = (MarshalBattleActionEventTiming)Marshal.PtrToStructure(eventPtr, typeof(MarshalBattleActionEventTiming));

					eventParam.eventTimingName = eventData.eventTimingName;
					eventParam.argument1 = eventData.argument1;

					// methodSize分飛ばす
					Int16 methodNum = BitConverter.ToInt16(data, eventIndex + eventSize + 2);
					int methodIndex = eventIndex + eventSize + 2 + 2;

					eventParam.methodList = new List<BattleActionMethod>();

					for (Int16 methodIdx = 0; methodIdx < methodNum; ++methodIdx)
					{
						BattleActionMethod methodParam = new BattleActionMethod();

						Marshal.Copy(data, methodIndex, methodPtr, methodSize);
						methodParam = (BattleActionMethod)Marshal.PtrToStructure(methodPtr, typeof(BattleActionMethod));

						eventParam.methodList.Add(methodParam);
						//孫サイズ分移動
						methodIndex += methodSize;
					}

					seqData.eventTimingList.Add(eventParam);

					// eventSize読み飛ばす
					Int16 childSize = BitConverter.ToInt16(data, eventIndex + eventSize);
					// childSize counts from the start of the event struct, so it covers the
					// struct, both int16 fields and all methods. Example: eventSize 8 with two
					// 12-byte methods gives 8+2+2+24 = 36.
					eventIndex += childSize;
				}
				battleActionSequenceParameter.Add(seqData.id, seqData);

				//ID分インデックスを進める (byteSizeの直後にIDがくる)
				Int16 seqSize = BitConverter.ToInt16(data, byteSizeIndex + manageSize);
				// Example: a 16-byte header with two 36-byte events gives a sequence length of
				// 16+2+2+72 = 92, which moves byteSizeIndex to the next sequence.
				byteSizeIndex += seqSize;
			}

			Marshal.FreeHGlobal(managePtr);
			Marshal.FreeHGlobal(eventPtr);
			Marshal.FreeHGlobal(methodPtr);
		}

		/// <summary>
		/// Each record is an int32 key, an int16 table count and that many MarshalPresentData
		/// structs. Each struct becomes one lot table holding up to four drops.
		/// </summary>
		private void MakePresentData()
		{
			byte[] data = null;

			bool ret = GetParameter("PresentData", out data);

			if (!ret || data == null)
			{
				Debug.LogError("failed make present data parameter");
				return;
			}

			int index = 2;
			short num = BitConverter.ToInt16(data, index);
			index += 2;
			int structSize = Marshal.SizeOf(typeof(MarshalPresentData));
			IntPtr intPtr = Marshal.AllocHGlobal(structSize);

			for (short i = 0; i < num; ++i)
			{
				PresentData presentData = new PresentData();
				presentData.tableList = new List<LotTable>();

				// The key is read from the stream, before the structs, not from inside a struct.
				int key = BitConverter.ToInt32(data, index);
				index += 4;

				short tableNum = BitConverter.ToInt16(data, index);
				index += 2;

				for (int j = 0; j < tableNum; ++j)
				{
					LotTable lotTabel = new LotTable();
					lotTabel.list = new List<LotItemData>();
					MarshalPresentData marshalPresentData = new MarshalPresentData();

					Marshal.Copy(data, index, intPtr, structSize);

					marshalPresentData = (MarshalPresentData)Marshal.PtrToStructure(intPtr, typeof(MarshalPresentData));
					lotTabel.dropType = marshalPresentData.dropType;
					LotItemData lotItem = new LotItemData();

					// Up to four drops per lot table. Slots with an id of zero or less are
					// omitted.
					if (marshalPresentData.getItemId1 > 0)
					{
						lotItem = new LotItemData();
						lotItem.itemId = marshalPresentData.getItemId1;
						lotItem.getRate = marshalPresentData.getItemRate1;
						lotItem.getNum = marshalPresentData.getItemNum1;
						lotTabel.list.Add(lotItem);
					}

					if (marshalPresentData.getItemId2 > 0)
					{
						lotItem = new LotItemData();
						lotItem.itemId = marshalPresentData.getItemId2;
						lotItem.getRate = marshalPresentData.getItemRate2;
						lotItem.getNum = marshalPresentData.getItemNum2;
						lotTabel.list.Add(lotItem);
					}

					if (marshalPresentData.getItemId3 > 0)
					{
						lotItem = new LotItemData();
						lotItem.itemId = marshalPresentData.getItemId3;
						lotItem.getRate = marshalPresentData.getItemRate3;
						lotItem.getNum = marshalPresentData.getItemNum3;
						lotTabel.list.Add(lotItem);
					}

					if (marshalPresentData.getItemId4 > 0)
					{
						lotItem = new LotItemData();
						lotItem.itemId = marshalPresentData.getItemId4;
						lotItem.getRate = marshalPresentData.getItemRate4;
						lotItem.getNum = marshalPresentData.getItemNum4;
						lotTabel.list.Add(lotItem);
					}

					// A lot table is added even when all four slots were empty; its list is then
					// empty.
					presentData.tableList.Add(lotTabel);

					index += structSize;
				}

				// Add throws if the key repeats.
				presentDataParameter.Add(key, presentData);
			}

			Marshal.FreeHGlobal(intPtr);
		} // MakePresentData

		/// <summary>
		/// Uses the same grouped layout as the present data: an int32 enemy AI id, an int16 row
		/// count, then the rows, each stored as the struct itself.
		/// </summary>
		private void MakeEnemyAIParameter()
		{
			byte[] data = null;

			bool ret = GetParameter("EnemyAIParameter", out data);

			if (!ret || data == null)
			{
				Debug.LogError("failed make enemy ai parameter");
				return;
			}

			int index = 2;
			short num = BitConverter.ToInt16(data, index);
			index += 2;
			int structSize = Marshal.SizeOf(typeof(EnemyAIParameter));
			IntPtr intPtr = Marshal.AllocHGlobal(structSize);

			for (short i = 0; i < num; ++i)
			{
				List<EnemyAIParameter> enemyAiList = new List<EnemyAIParameter>();

				int eId = BitConverter.ToInt32(data, index);
				index += 4;

				short dataNum = BitConverter.ToInt16(data, index);
				index += 2;

				for (int j = 0; j < dataNum; ++j)
				{
					EnemyAIParameter enemyAiParameter = new EnemyAIParameter();

					Marshal.Copy(data, index, intPtr, structSize);

					enemyAiParameter = (EnemyAIParameter)Marshal.PtrToStructure(intPtr, typeof(EnemyAIParameter));

					enemyAiList.Add(enemyAiParameter);

					index += structSize;
				}

				this.enemyAiParameter.Add(eId, enemyAiList);
			}

			Marshal.FreeHGlobal(intPtr);
		}

		/// <summary>
		/// Parses seventeen skill tables into one skillDataParameter dictionary and collects
		/// cooperative skills per character. Each table takes names from its paired message file by
		/// position. The materia and Elvezo-system tables have no message file, so their skills get
		/// empty names and descriptions.
		/// </summary>
		private void MakeSkillData()
		{
			MakeSkillFiles[] makeSkillFilesList =
			{
					new MakeSkillFiles((int)CHARACTER_ID.ELVEZO, "PlayerSkillData", "PlayerSkillDataMessage"),
					new MakeSkillFiles((int)CHARACTER_ID.SECTIONNER, "ElvezoSkillData", "ElvezoSkillDataMessage"),
					new MakeSkillFiles((int)CHARACTER_ID.TSUKUSHI, "TsukushiSkillData", "TsukushiSkillDataMessage"),
					new MakeSkillFiles((int)CHARACTER_ID.YOMI, "YomiSkillData", "YomiSkillDataMessage"),
					new MakeSkillFiles((int)CHARACTER_ID.KISHIL, "KishilSkillData", "KishilSkillDataMessage"),
					new MakeSkillFiles((int)CHARACTER_ID.SION, "SionSkillData", "SionSkillDataMessage"),
					new MakeSkillFiles((int)CHARACTER_ID.GRIMREAPER, "GrimreaperSkillData", "GrimreaperSkillDataMessage"),
					new MakeSkillFiles((int)0, "TwoPlayerCoopSkillData", "TwoPlayerCoopSkillDataMessage"),
					new MakeSkillFiles((int)0, "ThreePlayerCoopSkillData", "ThreePlayerCoopSkillDataMessage"),
					new MakeSkillFiles((int)0, "EnemySkillData", "EnemySkillDataMessage"),
					new MakeSkillFiles((int)0, "EnemyBossSkillData", "EnemyBossSkillDataMessage"),
					new MakeSkillFiles((int)0, "EnemyCoopSkillData", "EnemyCoopSkillDataMessage"),
					new MakeSkillFiles((int)0, "ItemSkillData", "ItemSkillDataMessage"),
					new MakeSkillFiles((int)0, "WeaponSkillData", "WeaponSkillDataMessage"),
					new MakeSkillFiles((int)0, "AccessorySkillData", "AccessorySkillDataMessage"),
					new MakeSkillFiles((int)0,"MateriaSkillData", string.Empty),
					new MakeSkillFiles((int)0,"ElvezoSystemSkillData", string.Empty),
			};

			int structSize = Marshal.SizeOf(typeof(MarshalSkillData));
			// A single buffer serves every table, because all seventeen tables use
			// MarshalSkillData.
			IntPtr intPtr = Marshal.AllocHGlobal(structSize);

			for (int n = 0; n < makeSkillFilesList.Length; n++)
			{
				byte[] data = null;
				bool ret = GetParameter(makeSkillFilesList[n].dataFileName, out data);

				if (!ret || data == null)
				{
					Debug.LogError("failed make" + makeSkillFilesList[n].dataFileName);
					continue;
				}

				List<TmpMessageData> messageList = new List<TmpMessageData>();
				// An empty message file name marks a table that has no texts. messageList then
				// stays empty, and every record gets empty strings.
				if (makeSkillFilesList[n].messageFileName != string.Empty)
				{
					messageList = MakeMessageData(makeSkillFilesList[n].messageFileName);
				}

				int index = 2;
				short num = BitConverter.ToInt16(data, index);
				index += 2;

				MarshalSkillData marshalSkillData = new MarshalSkillData();

				for (short i = 0; i < num; ++i)
				{
					SkillData skillData = new SkillData();

					Marshal.Copy(data, index, intPtr, structSize);

					marshalSkillData = (MarshalSkillData)Marshal.PtrToStructure(intPtr, typeof(MarshalSkillData));
					skillData.Set(marshalSkillData);

					if (i >= messageList.Count)
					{
						skillData.name = string.Empty;
						skillData.description = string.Empty;
					}
					else
					{
						skillData.name = messageList[i].name;
						skillData.description = messageList[i].desc;
					}

					// Tables tied to a character stamp that character as the first user. The
					// shared tables, marked with id 0, keep the ids from the data.
					if (makeSkillFilesList[n].id != 0)
					{
						skillData.usedCharaId1 = makeSkillFilesList[n].id;
					}
					// A skill counts as a cooperative skill when at least two of its needed-skill
					// slots are non-zero. Three filled slots register the skill with all three
					// users; two filled slots register it with the matching pair only.
					bool hasNeedSkillId1 = (skillData.needSkillId1 != 0);
					bool hasNeedSkillId2 = (skillData.needSkillId2 != 0);
					bool hasNeedSkillId3 = (skillData.needSkillId3 != 0);
					bool noNeedSkillAnyway = hasNeedSkillId1 && hasNeedSkillId2 && hasNeedSkillId3;
					// Example: needSkillId values 5, 0 and 9 take the 1-and-3 branch, so only
					// usedCharaId1 and usedCharaId3 receive the skill. A user id of 0, or of 8 and
					// above, is never added to any list.
					if (noNeedSkillAnyway)
					{
						//3枠協力スキルを持つキャラを順にリストに追加
						if ((skillData.usedCharaId1 != 0) && (skillData.usedCharaId1 < 8))
						{
							coopSkillParameter[skillData.usedCharaId1].Add(skillData);
						}
						if ((skillData.usedCharaId2 != 0) && (skillData.usedCharaId2 < 8))
						{
							coopSkillParameter[skillData.usedCharaId2].Add(skillData);
						}
						if ((skillData.usedCharaId3 != 0) && (skillData.usedCharaId3 < 8))
						{
							coopSkillParameter[skillData.usedCharaId3].Add(skillData);
						}
					}
					else if (hasNeedSkillId1 && hasNeedSkillId2)
					{
						//2枠協力スキルを持つキャラを順にリストに追加
						if ((skillData.usedCharaId1 != 0) && (skillData.usedCharaId1 < 8))
						{
							coopSkillParameter[skillData.usedCharaId1].Add(skillData);
						}
						if ((skillData.usedCharaId2 != 0) && (skillData.usedCharaId2 < 8))
						{
							coopSkillParameter[skillData.usedCharaId2].Add(skillData);
						}
					}
					else if (hasNeedSkillId1 && hasNeedSkillId3)
					{
						//2枠協力スキルを持つキャラを順にリストに追加
						if ((skillData.usedCharaId1 != 0) && (skillData.usedCharaId1 < 8))
						{
							coopSkillParameter[skillData.usedCharaId1].Add(skillData);
						}
						if ((skillData.usedCharaId3 != 0) && (skillData.usedCharaId3 < 8))
						{
							coopSkillParameter[skillData.usedCharaId3].Add(skillData);
						}
					}
					else if (hasNeedSkillId2 && hasNeedSkillId3)
					{
						//2枠協力スキルを持つキャラを順にリストに追加
						if ((skillData.usedCharaId2 != 0) && (skillData.usedCharaId2 < 8))
						{
							coopSkillParameter[skillData.usedCharaId2].Add(skillData);
						}
						if ((skillData.usedCharaId3 != 0) && (skillData.usedCharaId3 < 8))
						{
							coopSkillParameter[skillData.usedCharaId3].Add(skillData);
						}
					}

					// index now points at the int16 block length that follows the struct.
					index += structSize;

					// After the struct come an int16 block length and a block that starts with the
					// sound name. index advances by the block length, not by the sound string.
					short byteSize = BitConverter.ToInt16(data, index);
					index += 2;

					// soundのインデックスまでずらす
					int soundIndex = index;

					short byteSize2 = BitConverter.ToInt16(data, soundIndex);
					soundIndex += 2;
					// The sound name is ASCII. soundIndex is a separate cursor, so anything else
					// in the block is passed over by the byteSize jump below.
					skillData.sound = Encoding.GetEncoding(20127).GetString(data, soundIndex, byteSize2);
					soundIndex += byteSize2;

					// Skill ids must be unique across all seventeen tables, because every table
					// adds into the same dictionary.
					skillDataParameter.Add(skillData.id, skillData);

					// 解析した行数分インデックスを飛ばす
					index += byteSize;
				}

				// Clearing only affects this table's list; a new list is made for the next table.
				messageList.Clear();
			}

			Marshal.FreeHGlobal(intPtr);
		}

		/// <summary>
		/// Parses eight item tables into one itemDataParameter. The four arrays below run in
		/// parallel: index i names the data file, its message file, its error text and the item
		/// type.
		/// </summary>
		private void MakeItemData()
		{
			string[] fileNameList =
			{
				"ConsumptionItem",
				"WeaponItem",
				"MaterialItem",
				"EventItem",
				"AccessoryItem",
				"Materia",
				"IntensifyItem",
				"CookingItem",
			};

			string[] messageFileName =
			{
				"ConsumptionItemMessage",
				"WeaponItemMessage",
				"MaterialItemMessage",
				"EventItemMessage",
				"AccessoryItemMessage",
				"MateriaMessage",
				"IntensifyMessage",
				"CookingItemMessage",
			};

			string[] errorMessageList =
			{
				"failed make consumption item parameter",
				"failed make weapon item parameter",
				"failed make material item parameter",
				"failed make event item parameter",
				"failed make accessory item parameter",
				"failed make materia item parameter",
				"failed make intensify item parameter",
				"failed make cooking item parameter",
			};

			// The order here must match fileNameList. Materia records are typed as DUMMYSTONE, and
			// that type selects the MarshalMateria layout.
			ITEM_TYPE[] itemTypeList =
			{
				ITEM_TYPE.CONSUM,
				ITEM_TYPE.WEAPON,
				ITEM_TYPE.MATERIAL,
				ITEM_TYPE.EVENT,
				ITEM_TYPE.ACCESSORY,
				ITEM_TYPE.DUMMYSTONE,
				ITEM_TYPE.INTENSIFY,
				ITEM_TYPE.COOKING,
			};

			for (int i = 0; i < fileNameList.Length; i++)
			{
				byte[] data = null;

				bool ret = GetParameter(fileNameList[i], out data);

				if (!ret || data == null)
				{
					Debug.LogError(errorMessageList[i]);
					continue;
				}

				List<TmpMessageData> messageList = MakeMessageData(messageFileName[i]);
				var errorMessage = "No_Data";

				int index = 2;
				short num = BitConverter.ToInt16(data, index);
				index += 2;
				int structSize = 0;
				// The pointer is zero until one of the cases below assigns the real buffer.
				IntPtr intPtr = new IntPtr();
				// The struct layout is chosen once per table. Consumption, material, event and
				// cooking items all fall to the default case and share MarshalItem.
				switch (itemTypeList[i])
				{
					case ITEM_TYPE.WEAPON:
						structSize = Marshal.SizeOf(typeof(MarshalWeaponItem));
						intPtr = Marshal.AllocHGlobal(structSize);
						break;
					case ITEM_TYPE.ACCESSORY:
						structSize = Marshal.SizeOf(typeof(MarshalAccessoryItem));
						intPtr = Marshal.AllocHGlobal(structSize);
						break;
					case ITEM_TYPE.DUMMYSTONE:
						structSize = Marshal.SizeOf(typeof(MarshalMateria));
						intPtr = Marshal.AllocHGlobal(structSize);
						break;
					case ITEM_TYPE.INTENSIFY:
						structSize = Marshal.SizeOf(typeof(MarshalIntensifyItem));
						intPtr = Marshal.AllocHGlobal(structSize);
						break;
					default:
						structSize = Marshal.SizeOf(typeof(MarshalItem));
						intPtr = Marshal.AllocHGlobal(structSize);
						break;
				}

				for (short j = 0; j < num; ++j)
				{
					ItemData itemData = new ItemData();

					Marshal.Copy(data, index, intPtr, structSize);

					switch (itemTypeList[i])
					{
						case ITEM_TYPE.WEAPON:
							MarshalWeaponItem wItem = (MarshalWeaponItem)Marshal.PtrToStructure(intPtr, typeof(MarshalWeaponItem));
							itemData.param.Set(wItem);
							break;
						case ITEM_TYPE.ACCESSORY:
							MarshalAccessoryItem aItem = (MarshalAccessoryItem)Marshal.PtrToStructure(intPtr, typeof(MarshalAccessoryItem));
							itemData.param.Set(aItem);
							break;
						case ITEM_TYPE.DUMMYSTONE:
							MarshalMateria mItem = (MarshalMateria)Marshal.PtrToStructure(intPtr, typeof(MarshalMateria));
							itemData.param.Set(mItem);
							break;
						case ITEM_TYPE.INTENSIFY:
							MarshalIntensifyItem iItem = (MarshalIntensifyItem)Marshal.PtrToStructure(intPtr, typeof(MarshalIntensifyItem));
							itemData.param.Set(iItem);
							break;
						default:
							MarshalItem itemItem = (MarshalItem)Marshal.PtrToStructure(intPtr, typeof(MarshalItem));
							itemData.param.Set(itemItem);
							break;
					}

					itemData.type = itemTypeList[i];

					// Item records have no trailing block, so index moves by the struct size
					// alone.
					index += structSize;

					// Records past the end of the message list get "No_Data" in all four text
					// fields.
					if (j >= messageList.Count)
					{
						itemData.param.name = errorMessage;
						itemData.param.description = errorMessage;
						itemData.param.sublimationName = errorMessage;
						itemData.param.sublimationDescription = errorMessage;
					}
					else
					{
						itemData.param.name = messageList[j].name;
						itemData.param.description = messageList[j].desc;
						// Sublimation texts are read only for MateriaMessage; for the other files
						// MakeMessageData leaves them as "No_Data".
						itemData.param.sublimationName = messageList[j].sublimationName;
						itemData.param.sublimationDescription = messageList[j].sublimationDesc;
					}

					// If an id appears in more than one item file, the first file in fileNameList
					// wins and later duplicates are dropped.
					if (!itemDataParameter.ContainsKey(itemData.param.id))
					{
						itemDataParameter.Add(itemData.param.id, itemData);
					}
				}

				// Each table allocated its own buffer for its own layout, so the buffer is freed
				// before the next table is read.
				Marshal.FreeHGlobal(intPtr);
			}
		} // MakeItemData

		/// <summary>
		/// Reads fixed-size records and takes their names from ElvezoSystemDataMessage by position.
		/// Records with no matching message get empty strings rather than "No_Data".
		/// </summary>
		private void MakeElvezoSystemData()
		{
			byte[] data = null;

			bool ret = GetParameter("ElvezoSystemData", out data);

			if (!ret || data == null)
			{
				Debug.LogError("failed make elvezo system parameter");
				return;
			}

			List<TmpMessageData> messageList = MakeMessageData("ElvezoSystemDataMessage");

			int index = 2;
			short num = BitConverter.ToInt16(data, index);
			index += 2;
			int structSize = Marshal.SizeOf(typeof(MarshalElvezoSystemData));
			IntPtr intPtr = Marshal.AllocHGlobal(structSize);

			for (int i = 0; i < num; ++i)
			{
				MarshalElvezoSystemData marshalElvezoSystemData = new MarshalElvezoSystemData();

				Marshal.Copy(data, index, intPtr, structSize);

				marshalElvezoSystemData = (MarshalElvezoSystemData)Marshal.PtrToStructure(intPtr, typeof(MarshalElvezoSystemData));

				ElvezoSystemData ssdata = new ElvezoSystemData();

				ssdata.Set(marshalElvezoSystemData);

				if (i >= messageList.Count)
				{
					ssdata.name = string.Empty;
					ssdata.description = string.Empty;
				}
				else
				{
					ssdata.name = messageList[i].name;
					ssdata.description = messageList[i].desc;
				}

				elvezoParameter.Add(ssdata.id, ssdata);

				index += structSize;
			}

			Marshal.FreeHGlobal(intPtr);
		} // MakeElvezoSystemData

		/// <summary>
		/// Works like MakeElvezoSystemData, but unmatched records get "No_Data", and each entry's
		/// turn and time counters start at zero.
		/// </summary>
		private void MakeAutoElvezoSystemData()
		{
			byte[] data = null;

			bool ret = GetParameter("AutoElvezoSystemData", out data);

			if (!ret || data == null)
			{
				Debug.LogError("failed make auto elvezo system parameter");
				return;
			}

			List<TmpMessageData> messageList = MakeMessageData("AutoElvezoSystemDataMessage");
			var errorMessage = "No_Data";

			int index = 2;
			short num = BitConverter.ToInt16(data, index);
			index += 2;
			int structSize = Marshal.SizeOf(typeof(MarshalAutoElvezoSystemData));
			IntPtr intPtr = Marshal.AllocHGlobal(structSize);

			for (int i = 0; i < num; ++i)
			{
				MarshalAutoElvezoSystemData marshalAutoElvezoSystemData = new MarshalAutoElvezoSystemData();

				Marshal.Copy(data, index, intPtr, structSize);

				marshalAutoElvezoSystemData = (MarshalAutoElvezoSystemData)Marshal.PtrToStructure(intPtr, typeof(MarshalAutoElvezoSystemData));

				AutoElvezoSystemData assdata = new AutoElvezoSystemData();

				assdata.Set(marshalAutoElvezoSystemData);

				if (i >= messageList.Count)
				{
					assdata.name = errorMessage;
					assdata.description = errorMessage;
				}
				else
				{
					assdata.name = messageList[i].name;
					assdata.description = messageList[i].desc;
				}

				// The counters are zeroed at load time. ReloadParameter resets them by rebuilding
				// every entry from the data.
				assdata.timeCount = 0f;
				assdata.turnCount = 0;

				autoElvezoParameter.Add(assdata.id, assdata);

				index += structSize;
			}

			Marshal.FreeHGlobal(intPtr);

			// Snapshot of the dictionary values in the order Values gave; GetAutoElvezoSystemData
			// searches it.
			autoElvezoParameterList = new List<AutoElvezoSystemData>(autoElvezoParameter.Values);
		} // MakeAutoElvezoSystemData

		/// <summary>
		/// Reads fixed-size sublimation records and names them from SublimationDataMessage by
		/// position, with "No_Data" for any record past the end of that file.
		/// </summary>
		private void MakeSublimationData()
		{
			byte[] data = null;

			bool ret = GetParameter("SublimationData", out data);

			if (!ret || data == null)
			{
				Debug.LogError("failed make sublimation parameter");
				return;
			}

			List<TmpMessageData> messageList = MakeMessageData("SublimationDataMessage");
			var errorMessage = "No_Data";

			int index = 2;
			short num = BitConverter.ToInt16(data, index);
			index += 2;
			int structSize = Marshal.SizeOf(typeof(MarshalSublimationData));
			IntPtr intPtr = Marshal.AllocHGlobal(structSize);

			for (int i = 0; i < num; ++i)
			{
				MarshalSublimationData marshalSublimationData = new MarshalSublimationData();

				Marshal.Copy(data, index, intPtr, structSize);

				marshalSublimationData = (MarshalSublimationData)Marshal.PtrToStructure(intPtr, typeof(MarshalSublimationData));

				SublimationData sdata = new SublimationData();

				sdata.Set(marshalSublimationData);

				if (i >= messageList.Count)
				{
					sdata.name = errorMessage;
					sdata.description = errorMessage;
				}
				else
				{
					sdata.name = messageList[i].name;
					sdata.description = messageList[i].desc;
				}

				sublimationParameter.Add(sdata.id, sdata);

				index += structSize;
			}

			Marshal.FreeHGlobal(intPtr);
		} // MakeSublimationData

		/// <summary>
		/// Each floor record is a fixed struct, 2 skipped bytes, then four length-prefixed ASCII
		/// strings: scene, switch scene, BGM and ambient sound. Names come from the floor message
		/// dictionary by the struct's messageId, not by record position.
		/// </summary>
		private void MakeFloorDataInfo()
		{
			byte[] data = null;

			bool ret = GetParameter("FloorData", out data);

			if (!ret || data == null)
			{
				Debug.LogError("failed make floor parameter");
				return;
			}

			Dictionary<int, TmpMessageData> messageList = MakeFloorMessageData();

			// Unlike the other tables, the floor record count starts at byte 0.
			int index = 0;
			short num = BitConverter.ToInt16(data, index);
			index += 2;

			MarshalFloorDataInfo marshalFloorDataInfo = new MarshalFloorDataInfo();
			int structSize = Marshal.SizeOf(marshalFloorDataInfo);
			IntPtr intPtr = Marshal.AllocHGlobal(structSize);

			for (int i = 0; i < num; ++i)
			{
				FloorDataInfo floorDataInfo = new FloorDataInfo();

				Marshal.Copy(data, index, intPtr, structSize);

				marshalFloorDataInfo = (MarshalFloorDataInfo)Marshal.PtrToStructure(intPtr, typeof(MarshalFloorDataInfo));
				index += structSize;

				//2byte 無駄
				index += 2;

				floorDataInfo.Set(marshalFloorDataInfo);

				// A messageId that is missing from the message file leaves mapName and hiraMapName
				// unassigned here.
				if (messageList.ContainsKey(marshalFloorDataInfo.messageId))
				{
					floorDataInfo.mapName = messageList[marshalFloorDataInfo.messageId].name;
					floorDataInfo.hiraMapName = messageList[marshalFloorDataInfo.messageId].desc;
				}

				short byteSize = BitConverter.ToInt16(data, index);
				index += 2;

				floorDataInfo.sceneName = Encoding.GetEncoding(20127).GetString(data, index, byteSize);
				index += byteSize;

				byteSize = BitConverter.ToInt16(data, index);
				index += 2;

				floorDataInfo.switchSceneName = Encoding.GetEncoding(20127).GetString(data, index, byteSize);
				index += byteSize;

				byteSize = BitConverter.ToInt16(data, index);
				index += 2;

				floorDataInfo.bgm = Encoding.GetEncoding(20127).GetString(data, index, byteSize);
				index += byteSize;

				byteSize = BitConverter.ToInt16(data, index);
				index += 2;

				floorDataInfo.ambient = Encoding.GetEncoding(20127).GetString(data, index, byteSize);
				index += byteSize;

				// The key is the string id, and Add throws if two records share one.
				floorDataParameter.Add(floorDataInfo.id, floorDataInfo);
			}

			Marshal.FreeHGlobal(intPtr);
		} // MakeFloorDataInfo

		/// <summary>
		/// Reads floor texts into a dictionary keyed by message id. If the file is missing it
		/// returns an empty dictionary, so MakeFloorDataInfo still runs and simply leaves the names
		/// unset.
		/// </summary>
		private Dictionary<int, TmpMessageData> MakeFloorMessageData()
		{
			byte[] data = null;

			Dictionary<int, TmpMessageData> dictionary = new Dictionary<int, TmpMessageData>();

			bool ret = GetParameter("FloorDataMessage", out data);

			if (!ret || data == null)
			{
				Debug.LogError("failed make location name binary");
				return dictionary;
			}

			// japaneseかどうか
			bool isJp = (Common.GetLanguage() == LANGUAGE.JP);

			int index = 2;
			short num = BitConverter.ToInt16(data, index);
			index += 2;

			for (short i = 0; i < num; ++i)
			{
				// Each record is an int32 key, 2 unread bytes, then one JP/other string pair.
				int key = BitConverter.ToInt32(data, index);

				index += 4;

				//2byte

				index += 2;

				// Defaults remain for every field that this record does not supply.
				TmpMessageData tmpMessageData = new TmpMessageData();
				tmpMessageData.name = "No_data";
				tmpMessageData.shortName = "No_data";
				tmpMessageData.desc = "No_data";
				tmpMessageData.sublimationName = "No_data";
				tmpMessageData.sublimationDesc = "No_data";

				{
					string tmpData;
					Int16 messageByteSize = BitConverter.ToInt16(data, index);
					index += 2;
					if (isJp == false)
					{
						index += messageByteSize;
						messageByteSize = BitConverter.ToInt16(data, index);
						index += 2;
					}
					tmpData = Encoding.GetEncoding(1200).GetString(data, index, messageByteSize);
					index += messageByteSize;
					if (isJp == true)
					{
						messageByteSize = BitConverter.ToInt16(data, index);
						index += 2;
						index += messageByteSize;
					}

					// The key range picks the field. 30000 and above is district text, stored
					// separately. 20000 and above is a short name. 10000 and above is a
					// description. Anything lower is a name. Example: 20005 becomes key 5 with a
					// short name, and 10005 becomes key 5 with a description.
					if (key >= 30000)
					{
						// A repeated district key makes Add throw.
						districtMessage.Add(key, tmpData);
						continue;
					}

					if (key >= 20000)
					{
						key -= 20000;
						tmpMessageData.shortName = tmpData;
					}

					// A short-name key also reaches the else branch below, so its text is stored
					// as the name as well. Example: 20005 sets both shortName and name for key 5,
					// and an earlier entry for key 5 then restores its own name.
					if (key >= 10000)
					{
						key -= 10000;
						tmpMessageData.desc = tmpData;
					}
					else
					{
						tmpMessageData.name = tmpData;
					}

					// When a key repeats, only the name from the earlier entry is carried over
					// into the new entry.
					if (dictionary.ContainsKey(key))
					{
						tmpMessageData.name = dictionary[key].name;
						dictionary[key] = tmpMessageData;
					}
					else
					{
						dictionary.Add(key, tmpMessageData);
					}
				}
			}

			return dictionary;
		} // MakeFloorMessageData

		private void MakeGlobalData()
		{
			byte[] data = null;

			bool ret = GetParameter("GlobalData", out data);

			if (!ret || data == null)
			{
				Debug.LogError("failed make global parameter");
				return;
			}

			// The global table is a single struct starting after a 4-byte header.
			int index = 2;
			index += 2;

			int structSize = Marshal.SizeOf(typeof(GlobalParameter));
			IntPtr intPtr = Marshal.AllocHGlobal(structSize);

			GlobalParameter globalParam = new GlobalParameter();

			Marshal.Copy(data, index, intPtr, structSize);

			globalParam = (GlobalParameter)Marshal.PtrToStructure(intPtr, typeof(GlobalParameter));

			// This replaces the instance made in Initialize only once the struct has been copied
			// successfully.
			globalParameter = globalParam;

			Marshal.FreeHGlobal(intPtr);
		} // MakeGlobalData

		/// <summary>
		/// Parses the buff and debuff tables with one struct type. The struct's type field becomes
		/// the key, cast to BUFF_TYPE or DEBUFF_TYPE depending on which file is being read.
		/// </summary>
		private void MakeBuffDebuffGlobalData()
		{
			for (int i = 0; i < 2; ++i)
			{
				// 0がバフ、1がデバフ
				string[] fileNameList = new string[] { "BuffGlobalData", "DebuffGlobalData" };
				string[] errorMessageList = new string[] { "failed make global buff parameter", "failed make global debuff parameter" };
				byte[] data = null;

				bool ret = GetParameter(fileNameList[i], out data);

				if (!ret || data == null)
				{
					Debug.LogError(errorMessageList[i]);
					continue;
				}

				int index = 2;
				short num = BitConverter.ToInt16(data, index);
				index += 2;
				int structSize = Marshal.SizeOf(typeof(BuffDebuffGlobalData));
				IntPtr intPtr = Marshal.AllocHGlobal(structSize);

				for (short j = 0; j < num; ++j)
				{
					BuffDebuffGlobalData buffDebuffGlobalData = new BuffDebuffGlobalData();

					Marshal.Copy(data, index, intPtr, structSize);

					buffDebuffGlobalData = (BuffDebuffGlobalData)Marshal.PtrToStructure(intPtr, typeof(BuffDebuffGlobalData));

					index += structSize;

					if (i == 0)
					{
						// Add throws if a type appears twice in the same file.
						buffGlobalParameter.Add((BUFF_TYPE)buffDebuffGlobalData.type, buffDebuffGlobalData);
					}
					else
					{
						debuffGlobalParameter.Add((DEBUFF_TYPE)buffDebuffGlobalData.type, buffDebuffGlobalData);
					}
				}

				Marshal.FreeHGlobal(intPtr);
			}
		} // MakeBuffDebuffGlobalData

		/// <summary>
		/// Reads six UI message files into uiMessageParameter. Each record is a MessageData struct,
		/// which supplies the string id, followed by one JP/other text pair.
		/// </summary>
		private void MakeUiMessageData()
		{
			string tmp = string.Empty;
			string[] stringList = new string[]
			{
			"BattleMessage",
			"CampMessage",
			"ShopMessage",
			"SystemMessage",
			"TitleMessage",
			"EnemyMessage",
			};

			string[] errorMessageList = new string[]
			{
			"failed make ui message battle",
			"failed make ui message camp",
			"failed make ui message shop",
			"failed make ui message system",
			"failed make ui message title",
			"failed make ui message enemy",
			};

			// japaneseかどうか
			LANGUAGE language = Common.GetLanguage();
			bool isJp = (language == LANGUAGE.JP);

			for (int i = 0; i < stringList.Length; ++i)
			{
				byte[] data = null;

				bool ret = GetParameter(stringList[i], out data);

				if (!ret || data == null)
				{
					Debug.LogError(errorMessageList[i]);
					continue;
				}

				int index = 2;
				short num = BitConverter.ToInt16(data, index);
				index += 2;
				int structSize = Marshal.SizeOf(typeof(MessageData));
				IntPtr intPtr = Marshal.AllocHGlobal(structSize);
				MessageData messageData = new MessageData();
				for (short j = 0; j < num; ++j)
				{
					Marshal.Copy(data, index, intPtr, structSize);

					messageData = (MessageData)Marshal.PtrToStructure(intPtr, typeof(MessageData));

					index += structSize;

					// japaneseの場合は頭からそれ以外は文字列が飛ばして格納されているため、2を足してsizeを決める
					short sizeTemp = BitConverter.ToInt16(data, index);
					index += 2;

					if (isJp == false)
					{
						index += sizeTemp;
						sizeTemp = BitConverter.ToInt16(data, index);
						index += 2;
					}
					// Example: JP text of 6 bytes and English text of 10 bytes. A non-JP build
					// skips 2+6 bytes, reads the English size, and reads 10 bytes starting 10
					// bytes after the pair begins.
					tmp = Encoding.GetEncoding(1200).GetString(data, index, sizeTemp);
					index += sizeTemp;
					if (isJp == true)
					{
						sizeTemp = BitConverter.ToInt16(data, index);
						index += 2;
						index += sizeTemp;
					}
					// Ids must be unique across all six files, since they share one dictionary.
					uiMessageParameter.Add(messageData.id, tmp);
				}

				Marshal.FreeHGlobal(intPtr);
			}
		}

		/// <summary>
		/// Reads four shop files. Each record is an int32 shop key, an int16 entry count and the
		/// entries. Kingdom magic shops hold exchange structs; the other shops hold SellItemData
		/// structs, which are stored as read.
		/// </summary>
		private void MakeShopData()
		{
			for (int i = 0; i < 4; ++i)
			{
				string[] fileNameList = new string[] { "KingdomMagicShop", "AccessoryShop", "CookingShop", "ItemShop" };
				string[] errorMessageList = new string[] { "failed make shop kingdom magic parameter", "failed make shop accessory parameter", "failed make shop cooking parameter", "failed make shop item parameter" };
				byte[] data = null;

				bool ret = GetParameter(fileNameList[i], out data);

				if (!ret || data == null)
				{
					Debug.LogError(errorMessageList[i]);
					continue;
				}

				int index = 2;
				short num = BitConverter.ToInt16(data, index);
				index += 2;

				int marshalSellItemDataStructSize = Marshal.SizeOf(typeof(SellItemData));
				IntPtr marshalSellItemDataIntPtr = Marshal.AllocHGlobal(marshalSellItemDataStructSize);

				int marshalExchangeItemDataStructSize = Marshal.SizeOf(typeof(MarshalExchangeItemData));
				IntPtr marshalExchangeItemDataIntPtr = Marshal.AllocHGlobal(marshalExchangeItemDataStructSize);

				for (short j = 0; j < num; ++j)
				{
					List<ExchangeItemData> exchangeItemList = new List<ExchangeItemData>();
					List<SellItemData> sellItemList = new List<SellItemData>();

					int key = BitConverter.ToInt32(data, index);
					index += 4;

					short dataNum = BitConverter.ToInt16(data, index);
					index += 2;

					for (int k = 0; k < dataNum; ++k)
					{
						// The file order matches SHOP_TYPE, so index i is cast directly. KINGDOM_MAGIC
						// shops store exchange records, and every other type stores plain sell
						// records.
						SHOP_TYPE shopType = (SHOP_TYPE)i;

						switch (shopType)
						{
							case SHOP_TYPE.KINGDOM_MAGIC:
								{
									MarshalExchangeItemData marshalExchangeItemData = new MarshalExchangeItemData();

									Marshal.Copy(data, index, marshalExchangeItemDataIntPtr, marshalExchangeItemDataStructSize);

									marshalExchangeItemData = (MarshalExchangeItemData)Marshal.PtrToStructure(marshalExchangeItemDataIntPtr, typeof(MarshalExchangeItemData));

									ExchangeItemData exchangeItemData = new ExchangeItemData();
									exchangeItemData.needMaterialNumList = new List<Int16>();
									exchangeItemData.needMaterialIdList = new List<int>();

									exchangeItemData.sellItemId = marshalExchangeItemData.sellItemId;
									exchangeItemData.releaseFlg = marshalExchangeItemData.releaseFlg;
									exchangeItemData.releaseProgress = marshalExchangeItemData.releaseProgress;

									// Only material slots with a positive id are kept. The id and
									// count lists stay parallel, so the same index pairs a
									// material with its count.
									if (marshalExchangeItemData.needMaterialId1 > 0)
									{
										exchangeItemData.needMaterialIdList.Add(marshalExchangeItemData.needMaterialId1);
										exchangeItemData.needMaterialNumList.Add(marshalExchangeItemData.needNum1);
									}

									if (marshalExchangeItemData.needMaterialId2 > 0)
									{
										exchangeItemData.needMaterialIdList.Add(marshalExchangeItemData.needMaterialId2);
										exchangeItemData.needMaterialNumList.Add(marshalExchangeItemData.needNum2);
									}

									if (marshalExchangeItemData.needMaterialId3 > 0)
									{
										exchangeItemData.needMaterialIdList.Add(marshalExchangeItemData.needMaterialId3);
										exchangeItemData.needMaterialNumList.Add(marshalExchangeItemData.needNum3);
									}

									if (marshalExchangeItemData.needMaterialId4 > 0)
									{
										exchangeItemData.needMaterialIdList.Add(marshalExchangeItemData.needMaterialId4);
										exchangeItemData.needMaterialNumList.Add(marshalExchangeItemData.needNum4);
									}

									exchangeItemList.Add(exchangeItemData);

									index += marshalExchangeItemDataStructSize;
								}
								break;
							default:
								{
									SellItemData sellItemData = new SellItemData();

									Marshal.Copy(data, index, marshalSellItemDataIntPtr, marshalSellItemDataStructSize);

									sellItemData = (SellItemData)Marshal.PtrToStructure(marshalSellItemDataIntPtr, typeof(SellItemData));
									sellItemList.Add(sellItemData);

									index += marshalSellItemDataStructSize;
								}
								break;
						}
					}

					// Both lists are always set. The list that this shop type does not use stays
					// empty.
					ShopData shopData = new ShopData();
					shopData.type = (SHOP_TYPE)i;
					shopData.exchangeItemList = exchangeItemList;
					shopData.sellItemList = sellItemList;

					// Shop keys must be unique across all four files, since every file adds into
					// shopParameter.
					shopParameter.Add(key, shopData);
				}

				Marshal.FreeHGlobal(marshalSellItemDataIntPtr);
				Marshal.FreeHGlobal(marshalExchangeItemDataIntPtr);
			}
		} // MakeShopData

		/// <summary>
		/// Reads a count-prefixed table of name and description pairs in the current language, plus
		/// sublimation texts for MateriaMessage. On a missing file it logs and returns an empty
		/// list, and callers then fall back to their defaults by position.
		/// </summary>
		private List<TmpMessageData> MakeMessageData(string fileName)
		{
			byte[] data = null;

			List<TmpMessageData> messageList;

			messageList = new List<TmpMessageData>();

			bool ret = GetParameter(fileName, out data);

			if (!ret || data == null)
			{
				Debug.LogError("failed make " + fileName);
				return messageList;
			}

			// japaneseかどうか
			bool isJp = (Common.GetLanguage() == LANGUAGE.JP);

			int index = 2;
			short num = BitConverter.ToInt16(data, index);
			index += 2;

			for (int i = 0; i < num; ++i)
			{
				TmpMessageData messageData = new TmpMessageData();

				// These defaults cover fields that no branch below reads, such as shortName, and
				// the sublimation fields in files other than MateriaMessage.
				messageData.name = "No_Data";
				messageData.shortName = "No_Data";
				messageData.desc = "No_Data";
				messageData.sublimationName = "No_Data";
				messageData.sublimationDesc = "No_Data";

				// Each message string is stored as two entries, Japanese first and then the other
				// language. Each entry is an int16 byte count followed by UTF-16LE bytes.
				// Non-Japanese builds skip the first entry, and Japanese builds skip the second.
				// Example: JP size 6 and EN size 10 advance the index by 2+6+2+10 = 20 bytes
				// either way.
				short size = BitConverter.ToInt16(data, index);
				index += 2;

				if (isJp == false)
				{
					index += size;
					size = BitConverter.ToInt16(data, index);
					index += 2;
				}
				messageData.name = Encoding.GetEncoding(1200).GetString(data, index, size);
				index += size;

				if (isJp == true)
				{
					size = BitConverter.ToInt16(data, index);
					index += 2;
					index += size;
				}


				// The description pair follows the name pair and uses the same layout.
				size = BitConverter.ToInt16(data, index);
				index += 2;

				if (isJp == false)
				{
					index += size;
					size = BitConverter.ToInt16(data, index);
					index += 2;
				}
				messageData.desc = Encoding.GetEncoding(1200).GetString(data, index, size);
				index += size;

				if (isJp == true)
				{
					size = BitConverter.ToInt16(data, index);
					index += 2;
					index += size;
				}

				// Only MateriaMessage records carry two extra string pairs, for the sublimation
				// name and description. Any other file with those pairs would lose alignment.
				if (fileName == "MateriaMessage")
				{
					size = BitConverter.ToInt16(data, index);
					index += 2;
					if (isJp == false)
					{
						index += size;
						size = BitConverter.ToInt16(data, index);
						index += 2;
					}
					messageData.sublimationName = Encoding.GetEncoding(1200).GetString(data, index, size);
					index += size;

					if (isJp == true)
					{
						size = BitConverter.ToInt16(data, index);
						index += 2;
						index += size;
					}


					size = BitConverter.ToInt16(data, index);
					index += 2;
					if (isJp == false)
					{
						index += size;
						size = BitConverter.ToInt16(data, index);
						index += 2;
					}
					messageData.sublimationDesc = Encoding.GetEncoding(1200).GetString(data, index, size);
					index += size;

					if (isJp == true)
					{
						size = BitConverter.ToInt16(data, index);
						index += 2;
						index += size;
					}
				}

				messageList.Add(messageData);
			}

			return messageList;
		} // MakeMessageData

		/// <summary>
		/// Only the order between MakeBraveStoryGeographyData and MakeBraveStoryShiningPointData
		/// matters; every other call fills its own separate list.
		/// </summary>
		private void MakeBraveStoryData()
		{
			MakeBraveStoryAccessoryData();
			MakeBraveStoryGeographyData();
			MakeBraveStoryItemData();
			MakeBraveStoryPersonData();
			MakeBraveStoryMateriaData();
			MakeBraveStoryMemoData();
			MakeBraveStoryMonsterData();
			MakeBraveStoryNoteData();
			MakeBraveStoryShiningPointData();
			MakeBraveStoryShopData();
			MakeBraveStoryWeaponData();
			MakeBraveStoryCoopData();
			MakeBraveStoryElvezoSystemData();
			MakeBraveStorySublimationData();
		}

		/// <summary>
		/// Reads fixed-size structs back to back after the 4-byte header and appends them in file
		/// order. The item, person, materia, memo, monster, note, shop, weapon, coop, Elvezo-system
		/// and sublimation readers below follow the same pattern.
		/// </summary>
		private void MakeBraveStoryAccessoryData()
		{
			byte[] data = null;

			bool ret = GetParameter("BraveStoryAccessory", out data);

			if (!ret || data == null)
			{
				Debug.LogError("failed make bravestory accessory");
				return;
			}

			int structSize = Marshal.SizeOf(typeof(BraveStoryAccessoryData));
			IntPtr intPtr = Marshal.AllocHGlobal(structSize);

			// This starting value is always overwritten. Each PtrToStructure call produces a new
			// value, so entries added to the list are not shared with each other.
			BraveStoryAccessoryData braveStoryAccessoryData = new BraveStoryAccessoryData();

			int index = 2;
			short num = BitConverter.ToInt16(data, index);
			index += 2;

			for (int i = 0; i < num; ++i)
			{
				Marshal.Copy(data, index, intPtr, structSize);

				braveStoryAccessoryData = (BraveStoryAccessoryData)Marshal.PtrToStructure(intPtr, typeof(BraveStoryAccessoryData));

				braveStoryAccessoryParameter.Add(braveStoryAccessoryData);

				index += structSize;
			}

			Marshal.FreeHGlobal(intPtr);
		} // MakeBraveStoryAccessoryData

		/// <summary>
		/// Groups geography rows into locations. Each location's floorList receives its own rows in
		/// order, and each row records its position i in the file.
		/// </summary>
		private void MakeBraveStoryGeographyData()
		{
			byte[] data = null;

			bool ret = GetParameter("BraveStoryGeography", out data);

			if (!ret || data == null)
			{
				Debug.LogError("failed make bravestory geography");
				return;
			}

			int structSize = Marshal.SizeOf(typeof(MarshalBraveStoryGeographyData));
			IntPtr intPtr = Marshal.AllocHGlobal(structSize);

			MarshalBraveStoryGeographyData marshalBraveStoryGeographyData = new MarshalBraveStoryGeographyData();

			int index = 2;
			short num = BitConverter.ToInt16(data, index);
			index += 2;

			// locationIndex points at the location added most recently; it becomes 0 after the
			// first row with a non-zero id.
			int locationIndex = -1;
			for (int i = 0; i < num; ++i)
			{
				Marshal.Copy(data, index, intPtr, structSize);

				marshalBraveStoryGeographyData = (MarshalBraveStoryGeographyData)Marshal.PtrToStructure(intPtr, typeof(MarshalBraveStoryGeographyData));

				// A row with a non-zero id starts a new location, and rows with id 0 add floors to
				// the most recent location. The first row must have a non-zero id, or
				// locationIndex is still -1.
				BraveStoryLocationData braveStoryLocationData = new BraveStoryLocationData();
				// Example: ids 3, 0, 0, 7 give location 3 with three floor rows and location 7
				// with one.
				if (marshalBraveStoryGeographyData.id != 0)
				{
					braveStoryLocationData.id = marshalBraveStoryGeographyData.id;
					braveStoryLocationData.floorList = new List<BraveStoryGeographyData>();
				}
				else
				{
					// A row with id 0 fetches the existing location object and adds to its floor
					// list in place.
					braveStoryLocationData = braveStoryLocationParameter[locationIndex];
				}

				BraveStoryGeographyData braveStoryGeographyData = new BraveStoryGeographyData();

				braveStoryGeographyData.id = marshalBraveStoryGeographyData.id;
				braveStoryGeographyData.floorId = marshalBraveStoryGeographyData.floorId;
				braveStoryGeographyData.graphicName = marshalBraveStoryGeographyData.graphicName;
				braveStoryGeographyData.progress1 = marshalBraveStoryGeographyData.progress1;
				braveStoryGeographyData.progress2 = marshalBraveStoryGeographyData.progress2;
				braveStoryGeographyData.progress3 = marshalBraveStoryGeographyData.progress3;
				braveStoryGeographyData.progress4 = marshalBraveStoryGeographyData.progress4;
				braveStoryGeographyData.index = i;

				braveStoryLocationData.floorList.Add(braveStoryGeographyData);

				if (marshalBraveStoryGeographyData.id != 0)
				{
					// itemList is created here so that MakeBraveStoryShiningPointData can append
					// to it later.
					braveStoryLocationData.itemList = new List<BraveStoryShiningPointData>(20);
					braveStoryLocationParameter.Add(braveStoryLocationData);
					locationIndex++;
				}

				index += structSize;
			}

			Marshal.FreeHGlobal(intPtr);
		} // MakeBraveStoryGeographyData

		private void MakeBraveStoryItemData()
		{
			byte[] data = null;

			bool ret = GetParameter("BraveStoryItem", out data);

			if (!ret || data == null)
			{
				Debug.LogError("failed make bravestory item");
				return;
			}

			int structSize = Marshal.SizeOf(typeof(BraveStoryItemData));
			IntPtr intPtr = Marshal.AllocHGlobal(structSize);

			BraveStoryItemData braveStoryItemData = new BraveStoryItemData();

			int index = 2;
			short num = BitConverter.ToInt16(data, index);
			index += 2;

			for (int i = 0; i < num; ++i)
			{
				Marshal.Copy(data, index, intPtr, structSize);

				braveStoryItemData = (BraveStoryItemData)Marshal.PtrToStructure(intPtr, typeof(BraveStoryItemData));

				braveStoryItemParameter.Add(braveStoryItemData);

				index += structSize;
			}

			Marshal.FreeHGlobal(intPtr);
		} // MakeBraveStoryItemData

		private void MakeBraveStoryPersonData()
		{
			byte[] data = null;

			bool ret = GetParameter("BraveStoryPerson", out data);

			if (!ret || data == null)
			{
				Debug.LogError("failed make bravestory person");
				return;
			}

			int structSize = Marshal.SizeOf(typeof(BraveStoryPersonData));
			IntPtr intPtr = Marshal.AllocHGlobal(structSize);

			BraveStoryPersonData braveStoryPersonData = new BraveStoryPersonData();

			int index = 2;
			short num = BitConverter.ToInt16(data, index);
			index += 2;

			for (int i = 0; i < num; ++i)
			{
				Marshal.Copy(data, index, intPtr, structSize);

				braveStoryPersonData = (BraveStoryPersonData)Marshal.PtrToStructure(intPtr, typeof(BraveStoryPersonData));

				braveStoryPersonParameter.Add(braveStoryPersonData);

				index += structSize;
			}

			Marshal.FreeHGlobal(intPtr);
		} // MakeBraveStoryPersonData

		private void MakeBraveStoryMateriaData()
		{
			byte[] data = null;

			bool ret = GetParameter("BraveStoryMateria", out data);

			if (!ret || data == null)
			{
				Debug.LogError("failed make bravestory materia");
				return;
			}

			int structSize = Marshal.SizeOf(typeof(BraveStoryMateriaData));
			IntPtr intPtr = Marshal.AllocHGlobal(structSize);

			BraveStoryMateriaData braveStoryMateriaData = new BraveStoryMateriaData();

			int index = 2;
			short num = BitConverter.ToInt16(data, index);
			index += 2;

			for (int i = 0; i < num; ++i)
			{
				Marshal.Copy(data, index, intPtr, structSize);

				braveStoryMateriaData = (BraveStoryMateriaData)Marshal.PtrToStructure(intPtr, typeof(BraveStoryMateriaData));

				braveStoryMateriaParameter.Add(braveStoryMateriaData);

				index += structSize;
			}

			Marshal.FreeHGlobal(intPtr);
		} // MakeBraveStoryMateriaData

		private void MakeBraveStoryMemoData()
		{
			byte[] data = null;

			bool ret = GetParameter("BraveStoryMemo", out data);

			if (!ret || data == null)
			{
				Debug.LogError("failed make bravestory materia");
				return;
			}

			int structSize = Marshal.SizeOf(typeof(BraveStoryMemoData));
			IntPtr intPtr = Marshal.AllocHGlobal(structSize);

			BraveStoryMemoData braveStoryMemoData = new BraveStoryMemoData();

			int index = 2;
			short num = BitConverter.ToInt16(data, index);
			index += 2;

			for (int i = 0; i < num; ++i)
			{
				Marshal.Copy(data, index, intPtr, structSize);

				braveStoryMemoData = (BraveStoryMemoData)Marshal.PtrToStructure(intPtr, typeof(BraveStoryMemoData));

				braveStoryMemoParameter.Add(braveStoryMemoData);

				index += structSize;
			}

			Marshal.FreeHGlobal(intPtr);
		} // MakeBraveStoryMemoData

		private void MakeBraveStoryMonsterData()
		{
			byte[] data = null;

			bool ret = GetParameter("BraveStoryMonster", out data);

			if (!ret || data == null)
			{
				Debug.LogError("failed make bravestory monster");
				return;
			}

			int structSize = Marshal.SizeOf(typeof(BraveStoryMonsterData));
			IntPtr intPtr = Marshal.AllocHGlobal(structSize);

			BraveStoryMonsterData braveStoryMonsterData = new BraveStoryMonsterData();

			int index = 2;
			short num = BitConverter.ToInt16(data, index);
			index += 2;

			for (int i = 0; i < num; ++i)
			{
				Marshal.Copy(data, index, intPtr, structSize);

				braveStoryMonsterData = (BraveStoryMonsterData)Marshal.PtrToStructure(intPtr, typeof(BraveStoryMonsterData));

				braveStoryMonsterParameter.Add(braveStoryMonsterData);

				index += structSize;
			}

			Marshal.FreeHGlobal(intPtr);
		} // MakeBraveStoryMonsterData

		private void MakeBraveStoryNoteData()
		{
			byte[] data = null;

			bool ret = GetParameter("BraveStoryNote", out data);

			if (!ret || data == null)
			{
				Debug.LogError("failed make bravestory note");
				return;
			}

			int structSize = Marshal.SizeOf(typeof(BraveStoryNoteData));
			IntPtr intPtr = Marshal.AllocHGlobal(structSize);

			BraveStoryNoteData braveStoryNoteData = new BraveStoryNoteData();

			int index = 2;
			short num = BitConverter.ToInt16(data, index);
			index += 2;

			for (int i = 0; i < num; ++i)
			{
				Marshal.Copy(data, index, intPtr, structSize);

				braveStoryNoteData = (BraveStoryNoteData)Marshal.PtrToStructure(intPtr, typeof(BraveStoryNoteData));

				braveStoryNoteParameter.Add(braveStoryNoteData);

				index += structSize;
			}

			Marshal.FreeHGlobal(intPtr);
		} // MakeBraveStoryNoteData

		/// <summary>
		/// Attaches shining points to the locations built from geography, moving to the next
		/// location in list order each time a new group starts.
		/// </summary>
		private void MakeBraveStoryShiningPointData()
		{
			byte[] data = null;

			bool ret = GetParameter("BraveStoryShiningPoint", out data);

			if (!ret || data == null)
			{
				Debug.LogError("failed make bravestory shiningpoint");
				return;
			}

			int structSize = Marshal.SizeOf(typeof(BraveStoryShiningPointData));
			IntPtr intPtr = Marshal.AllocHGlobal(structSize);

			BraveStoryShiningPointData braveStoryShiningPointData = new BraveStoryShiningPointData();

			int index = 2;
			short num = BitConverter.ToInt16(data, index);
			index += 2;

			// Starts at 0, so the first row goes to the first location whatever its id is.
			int locationIndex = 0;
			for (int i = 0; i < num; ++i)
			{
				Marshal.Copy(data, index, intPtr, structSize);

				braveStoryShiningPointData = (BraveStoryShiningPointData)Marshal.PtrToStructure(intPtr, typeof(BraveStoryShiningPointData));

				// A non-zero id after the first row moves on to the next location in order. This
				// needs MakeBraveStoryGeographyData to have created the locations and their item
				// lists first, which is why it runs earlier in MakeBraveStoryData.
				if (i != 0 && braveStoryShiningPointData.id != 0)
				{
					locationIndex++;
				}

				// Example: ids 1, 0, 4, 0 put the first two points in location 0 and the last two
				// in location 1.
				braveStoryLocationParameter[locationIndex].itemList.Add(braveStoryShiningPointData);

				index += structSize;
			}

			Marshal.FreeHGlobal(intPtr);
		} // MakeBraveStoryShiningPointData

		private void MakeBraveStoryShopData()
		{
			byte[] data = null;

			bool ret = GetParameter("BraveStoryShop", out data);

			if (!ret || data == null)
			{
				Debug.LogError("failed make bravestory shop");
				return;
			}

			int structSize = Marshal.SizeOf(typeof(BraveStoryShopData));
			IntPtr intPtr = Marshal.AllocHGlobal(structSize);

			BraveStoryShopData braveStoryShopData = new BraveStoryShopData();

			int index = 2;
			short num = BitConverter.ToInt16(data, index);
			index += 2;

			for (int i = 0; i < num; ++i)
			{
				Marshal.Copy(data, index, intPtr, structSize);

				braveStoryShopData = (BraveStoryShopData)Marshal.PtrToStructure(intPtr, typeof(BraveStoryShopData));

				braveStoryShopParameter.Add(braveStoryShopData);

				index += structSize;
			}

			Marshal.FreeHGlobal(intPtr);
		} // MakeBraveStoryShopData

		private void MakeBraveStoryWeaponData()
		{
			byte[] data = null;

			bool ret = GetParameter("BraveStoryWeapon", out data);

			if (!ret || data == null)
			{
				Debug.LogError("failed make bravestory weapon");
				return;
			}

			int structSize = Marshal.SizeOf(typeof(BraveStoryWeaponData));
			IntPtr intPtr = Marshal.AllocHGlobal(structSize);

			BraveStoryWeaponData braveStoryWeaponData = new BraveStoryWeaponData();

			int index = 2;
			short num = BitConverter.ToInt16(data, index);
			index += 2;

			for (int i = 0; i < num; ++i)
			{
				Marshal.Copy(data, index, intPtr, structSize);

				braveStoryWeaponData = (BraveStoryWeaponData)Marshal.PtrToStructure(intPtr, typeof(BraveStoryWeaponData));

				braveStoryWeaponParameter.Add(braveStoryWeaponData);

				index += structSize;
			}

			Marshal.FreeHGlobal(intPtr);
		} // MakeBraveStoryWeaponData

		private void MakeBraveStoryCoopData()
		{
			byte[] data = null;
			bool ret = GetParameter("BraveStoryCoop", out data);
			if (!ret || data == null)
			{
				Debug.LogError("failed make bravestory weapon");
				return;
			}
			int structSize = Marshal.SizeOf(typeof(BraveStoryCoopData));
			IntPtr intPtr = Marshal.AllocHGlobal(structSize);
			BraveStoryCoopData braveStoryCoopData = new BraveStoryCoopData();
			int index = 2;
			short num = BitConverter.ToInt16(data, index);
			index += 2;
			for (int i = 0; i < num; ++i)
			{
				Marshal.Copy(data, index, intPtr, structSize);
				braveStoryCoopData = (BraveStoryCoopData)Marshal.PtrToStructure(intPtr, typeof(BraveStoryCoopData));
				braveStoryCoopParameter.Add(braveStoryCoopData);
				index += structSize;
			}
			Marshal.FreeHGlobal(intPtr);
		} // MakeBraveStoryCoopData
		private void MakeBraveStoryElvezoSystemData()
		{
			byte[] data = null;
			bool ret = GetParameter("BraveStoryElvezo", out data);
			if (!ret || data == null)
			{
				Debug.LogError("failed make bravestory weapon");
				return;
			}
			int structSize = Marshal.SizeOf(typeof(BraveStoryElvezoSystemData));
			IntPtr intPtr = Marshal.AllocHGlobal(structSize);
			BraveStoryElvezoSystemData braveStoryElvezoSystemData = new BraveStoryElvezoSystemData();
			int index = 2;
			short num = BitConverter.ToInt16(data, index);
			index += 2;
			for (int i = 0; i < num; ++i)
			{
				Marshal.Copy(data, index, intPtr, structSize);
				braveStoryElvezoSystemData = (BraveStoryElvezoSystemData)Marshal.PtrToStructure(intPtr, typeof(BraveStoryElvezoSystemData));
				braveStoryElvezoSystemParameter.Add(braveStoryElvezoSystemData);
				index += structSize;
			}
			Marshal.FreeHGlobal(intPtr);
		} // MakeBraveStoryElvezoSystemData

		private void MakeBraveStorySublimationData()
		{
			byte[] data = null;
			bool ret = GetParameter("BraveStorySublimation", out data);
			if (!ret || data == null)
			{
				Debug.LogError("failed make bravestory weapon");
				return;
			}
			int structSize = Marshal.SizeOf(typeof(BraveStorySublimationData));
			IntPtr intPtr = Marshal.AllocHGlobal(structSize);
			BraveStorySublimationData braveStorySublimationData = new BraveStorySublimationData();
			int index = 2;
			short num = BitConverter.ToInt16(data, index);
			index += 2;
			for (int i = 0; i < num; ++i)
			{
				Marshal.Copy(data, index, intPtr, structSize);
				braveStorySublimationData = (BraveStorySublimationData)Marshal.PtrToStructure(intPtr, typeof(BraveStorySublimationData));
				braveStorySublimationParameter.Add(braveStorySublimationData);
				index += structSize;
			}
			Marshal.FreeHGlobal(intPtr);
		} // MakeBraveStorySublimationData

		/// <summary>
		/// Reads names and descriptions from a resource under parameterPath through Resources.Load.
		/// It returns an empty list if nothing is found; otherwise it makes one entry per record,
		/// with shortName and the sublimation fields left as "No_Data".
		/// </summary>
		private List<TmpMessageData> MakeMessageData_Debug(string fileName)
		{
			byte[] data = null;

			List<TmpMessageData> messageList;

			messageList = new List<TmpMessageData>();

			TextAsset textAsset = Resources.Load<TextAsset>(parameterPath + "/" + fileName);
			if (textAsset == null)
			{
				Debug.LogError("failed make " + fileName);
				return messageList;
			}

			data = textAsset.bytes;

			int index = 2;
			short num = BitConverter.ToInt16(data, index);
			index += 2;

			for (int i = 0; i < num; ++i)
			{
				TmpMessageData messageData = new TmpMessageData();

				messageData.name = "No_Data";
				messageData.shortName = "No_Data";
				messageData.desc = "No_Data";
				messageData.sublimationName = "No_Data";
				messageData.sublimationDesc = "No_Data";

				// This reads the first string of each pair from a raw resource and skips the
				// second, with no language choice and no decryption.
				short size = BitConverter.ToInt16(data, index);
				index += 2;
				messageData.name = Encoding.GetEncoding(1200).GetString(data, index, size);
				index += size;

				size = BitConverter.ToInt16(data, index);
				index += 2;
				index += size;

				size = BitConverter.ToInt16(data, index);
				index += 2;
				messageData.desc = Encoding.GetEncoding(1200).GetString(data, index, size);
				index += size;

				size = BitConverter.ToInt16(data, index);
				index += 2;
				index += size;

				messageList.Add(messageData);
			}

			textAsset = null;

			return messageList;
		}


		#region Get

		/// <summary>
		/// IDよりプレイヤー情報を取得する
		/// </summary>
		/// <param name="id">プレイヤーのID</param>
		/// <returns>プレイヤー情報</returns>
		public static bool GetPlayerCharacter(int id, out PlayerCharacter playerCharacter)
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;
			// For an unknown id this returns false and sets the out value to its default. It
			// throws NullReferenceException if called before Initialize has allocated the
			// dictionary.
			return instance.playerCharacterParameter.TryGetValue(id, out playerCharacter);
		}

		/// <summary>
		/// IDよりNPC情報を取得する
		/// </summary>
		/// <param name="id">NPCのID</param>
		/// <returns>NPC情報</returns>
		public static bool GetNPCCharacter(int id, out NPCCharacter npcCharacter)
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;
			return instance.npcCharacterParameter.TryGetValue(id, out npcCharacter);
		}

		/// <summary>
		/// IDより敵キャラクター情報を取得する
		/// </summary>
		/// <param name="id">敵キャラクターのID</param>
		/// <returns>敵キャラクター情報</returns>
		public static bool GetEnemyCharacter(int id, out EnemyCharacter enemyCharacter)
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;
			return instance.enemyCharacterParameter.TryGetValue(id, out enemyCharacter);
		}

		/// <summary>
		/// キャラクターの育成レベル情報
		/// </summary>
		/// <param name="id">キャラクター</param>
		/// <param name="characterLvParamList">育成レベル情報</param>
		/// <returns>存在したか</returns>
		public static bool GetCharacterLvParameter(int id, out List<CharacterLvParameter> characterLvParamList)
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;
			// Returns the stored 11-row list built by MakeCharacterLvParameter, so changes made by
			// the caller affect later lookups.
			return instance.characterLvParameter.TryGetValue(id, out characterLvParamList);
		}

		/// <summary>
		/// バトルアクションシーケンスIDからシーケンス情報取得
		/// </summary>
		/// <param name="id">シーケンスID</param>
		/// <param name="sequenceData">シーケンス情報</param>
		/// <returns>存在したか</returns>
		public static bool GetBattleActionSequenceData(int id, out BattleActionSequenceData sequenceData)
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;
			return instance.battleActionSequenceParameter.TryGetValue(id, out sequenceData);
		}

		/// <summary>
		/// バトルコリジョンデータ取得　キー＝コリジョンID
		/// </summary>
		public static bool GetBattleCollisionData(int id, out BattleCollisionData colData)
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;
			return instance.battleCollisionParameter.TryGetValue(id, out colData);
		}



		/// <summary>
		/// 南京錠プレゼントデータ取得
		/// </summary>
		/// <param name="id">南京錠のID</param>
		/// <param name="presentData">南京錠データ</param>
		/// <returns>存在したか</returns>
		public static bool GetPresentData(int id, out PresentData presentData)
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;
			return instance.presentDataParameter.TryGetValue(id, out presentData);
		}

		/// <summary>
		/// IDより敵AIパラメータを取得する
		/// </summary>
		/// <param name="id">敵AIのID</param>
		/// <returns>敵AI情報</returns>
		public static bool GetEnemyAiParameter(int id, out List<EnemyAIParameter> enemyAIParamList)
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;
			return instance.enemyAiParameter.TryGetValue(id, out enemyAIParamList);
		}

		/// <summary>
		/// スキルIDよりスキル情報を取得する
		/// </summary>
		/// <param name="id">スキルのID</param>
		/// <returns>スキル情報</returns>
		public static bool GetSkillData(int id, out SkillData skillData)
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;
			return instance.skillDataParameter.TryGetValue(id, out skillData);
		}

		/// <summary>
		/// フロア情報を取得
		/// </summary>
		/// <param name="id">フロアの名前</param>
		/// <returns>フロア情報</returns>
		public static bool GetFloorData(string id, out FloorDataInfo floorData)
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;
			return instance.floorDataParameter.TryGetValue(id, out floorData);
		}

		/// <summary>
		/// フロア情報を取得
		/// </summary>
		/// <param name="sceneName">MAPのシーン名</param>
		/// <returns>FloorDataId</returns>
		public static string GetFloorData(string sceneName)
		{
			// Scans every floor, and when several share the scene name the last one in key
			// enumeration order wins. With no match it returns string.Empty.
			string floorDataId = string.Empty;
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;
			// The keys are copied to an array so the loop can reach them by index.
			string[] keyList = new string[instance.floorDataParameter.Keys.Count];
			instance.floorDataParameter.Keys.CopyTo(keyList, 0);
			//ディクショナリにFloorDataIdをキーとしているため、Id以外で検索はせずに回す
			for (int i = 0; i < instance.floorDataParameter.Count; ++i)
			{
				if (instance.floorDataParameter[keyList[i]].sceneName == sceneName)
				{
					floorDataId = instance.floorDataParameter[keyList[i]].id;
				}
			}

			return floorDataId;
		}

		/// <summary>
		/// アイテム情報を取得
		/// </summary>
		/// <param name="id">アイテムのID</param>
		/// <returns>アイテム情報</returns>
		public static bool GetItemData(int id, out ItemData itemData)
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;
			return instance.itemDataParameter.TryGetValue(id, out itemData);
		}

		/// <summary>
		/// 昇華情報を取得
		/// </summary>
		/// <param name="id">昇華のID</param>
		/// <returns>昇華情報</returns>
		public static bool GetSublimationData(int id, out SublimationData sublimitionData)
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;
			return instance.sublimationParameter.TryGetValue(id, out sublimitionData);
		}

		/// <summary>
		/// セツナシステムを取得
		/// </summary>
		/// <param name="id">セツナシステムのID</param>
		/// <returns>セツナシステム情報</returns>
		public static bool GetElvezoSystemData(int id, out ElvezoSystemData elvezoSystemData)
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;
			return instance.elvezoParameter.TryGetValue(id, out elvezoSystemData);
		}

		/// <summary>
		/// オートセツナシステムを取得
		/// </summary>
		/// <param name="id">オートセツナシステムのID</param>
		/// <returns>セツナシステム情報</returns>
		public static bool GetAutoElvezoSystemData(int id, out AutoElvezoSystemData autoElvezoSystemData)
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;

			// This searches the list, so entries come back in the order Values gave when the list
			// was built.
			int index = instance.autoElvezoParameterList.FindIndex(x => x.id == id);

			if (index < 0)
			{
				autoElvezoSystemData = null;
				return false;
			}
			else
			{
				autoElvezoSystemData = instance.autoElvezoParameterList[index];
				return true;
			}
		}

		/// <summary>
		/// オートセツナ一覧を取得
		/// </summary>
		/// <returns>オートセツナ一覧</returns>
		public static List<AutoElvezoSystemData> GetAutoElvezoSystemDataList()
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;

			// Returns the stored list, so changes made by a caller also change what
			// GetAutoElvezoSystemData searches.
			return instance.autoElvezoParameterList;
		}

		/// <summary>
		/// バフデータ取得
		/// </summary>
		/// <param name="type">バフ種類</param>
		/// <returns>バフ情報</returns>
		public static BuffDebuffGlobalData GetBuffData(BUFF_TYPE type)
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;
			// The indexer throws KeyNotFoundException for a type missing from the data.
			return instance.buffGlobalParameter[type];
		}

		/// <summary>
		/// デバフデータ取得
		/// </summary>
		/// <param name="type">デバフ種類</param>
		/// <returns>デバフ情報</returns>
		public static BuffDebuffGlobalData GetDebuffData(DEBUFF_TYPE type)
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;
			// Throws KeyNotFoundException for a debuff type that the file does not contain.
			return instance.debuffGlobalParameter[type];
		}

		//スキル効果用　鉄壁パーティクルID取得 プロジェクトごとに仕様がちがうため共通化できません・・・
		public static List<string> GetBuffDebuffEffectIdList()
		{
			// Collects both effect ids of every buff and debuff. If both tables are empty it
			// returns null, because the list starts as null and is only created through SafeAdd.
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;
			List<string> effectIds = null;

			foreach (var b in instance.buffGlobalParameter)
			{
				effectIds = effectIds.SafeAdd(b.Value.effectId1);
				effectIds = effectIds.SafeAdd(b.Value.effectId2);
			}

			foreach (var c in instance.debuffGlobalParameter)
			{
				effectIds = effectIds.SafeAdd(c.Value.effectId1);
				effectIds = effectIds.SafeAdd(c.Value.effectId2);
			}

			//空文字を除外
			if (!effectIds.IsNullOrEmpty())
			{
				// Empty effect ids are removed so callers get only real ids.
				effectIds.RemoveAll(x => x.IsNullOrEmpty());
			}

			return effectIds;
		}

		/// <summary>
		/// contentName_objeName_columnのデータを取得
		/// </summary>
		/// <param name="id">contentName_objeName_columnのデータ</param>
		/// <param name="str">該当列の文字列</param>
		/// <returns>取得出来たか</returns>
		public static bool GetUIMessageData(string id, out string str)
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;

			// For an unknown id this returns false and leaves str null.
			if (!instance.uiMessageParameter.TryGetValue(id, out str))
			{
				return false;
			}

			List<UiTagData> data = new List<UiTagData>();
			// Tags are converted again on every lookup; the stored text keeps its raw tags.
			if (UiCommon.CheckTag(str, ref data))
			{
				str = UiCommon.ConversionTag(str, ref data);
			}
			return true;
		}

		/// <summary>
		/// 地域情報をGetする
		/// </summary>
		/// <param name="id">地域ID</param>
		/// <param name="str">地域メッセージ</param>
		/// <returns>取得出来たか</returns>
		public static bool GetDistrictMessageData(string id, out string str)
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;
			// A non-numeric id throws FormatException. Only keys of 30000 and above are ever
			// stored here.
			int intId = Int32.Parse(id);
			return instance.districtMessage.TryGetValue(intId, out str);
		}

		// グローバルデータ
		public static GlobalParameter GetGlobalData()
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;
			return instance.globalParameter;
		}

		public static bool GetShopData(int id, out ShopData shopData)
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;
			return instance.shopParameter.TryGetValue(id, out shopData);
		}

		/// <summary>
		/// Every returned buffer passes through DecryptParameter, whether it came from a pack or
		/// from ResourceManager.
		/// </summary>
		public static bool GetParameter(string name, out byte[] result)
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;

			// Files unpacked from the pack take priority. Anything else is looked up in
			// ResourceManager before the method gives up and returns false.
			if (instance.SearchData(name, out result))
			{
				// result becomes the decrypted array, and the entry in dataList keeps its original
				// bytes.
				result = DecryptParameter(name, result);
				return true;
			}
			else
			{
				if (ResourceManager.GetResource(name, out result))
				{
					result = DecryptParameter(name, result);
					return true;
				}
				else
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Decides by file name alone. Three names pass through unchanged, and every other buffer
		/// is decrypted with a key and IV built from fixed strings in UTF-8. A new RijndaelManaged
		/// and decryptor are created on every call.
		/// </summary>
		private static byte[] DecryptParameter(string name, byte[] data)
		{
			// GetFileName drops any directory part, so "Parameters/x86_64/Init/Parameter" is
			// treated the same as "Parameter".
			string fileName = Path.GetFileName(name);
			//String.Equalsの方が遅い
			if (fileName != "EncryptionData" &&
							fileName != "BraveStoryMessage" &&
							fileName != "Parameter")
			{
				// RijndaelManaged defaults to a 128-bit block, CBC mode and PKCS7 padding. Data
				// that does not match the key, IV or padding makes TransformFinalBlock throw
				// CryptographicException.
				RijndaelManaged rijndaelManaged = new RijndaelManaged();
				byte[] key = System.Text.Encoding.UTF8.GetBytes("PLACEHOLDER_KEY_");
				byte[] iv = System.Text.Encoding.UTF8.GetBytes("PLACEHOLDER_IV__");
				ICryptoTransform decryptor = rijndaelManaged.CreateDecryptor(key, iv);
				// Decrypts the whole buffer in one step and strips the padding, so the result is
				// shorter than the input. Example: 48 encrypted bytes whose last block holds 5
				// padding bytes give 43 bytes.
				return decryptor.TransformFinalBlock(data, 0, data.Length);
			}
			else
			{
				//EncryptionDataは暗号化しない
				return data;
			}
		}

		// Update is called once per frame
		void Update()
		{

		}

		#endregion

		/// <summary>
		/// Checks that itemId is a weapon, reuses an owned copy or adds a new one, and stores the
		/// item's unique id on the character. Returns null, with nothing changed, when the item is
		/// missing, is not a weapon, or cannot be added.
		/// </summary>
		private static HaveItemInfo AddItemAndEquipWeapon(CharacterParameter charaParam, int itemId)
		{
			ItemData itemData = null;
			if (ParameterManager.GetItemData(itemId, out itemData))
			{
				if (itemData.type != ITEM_TYPE.WEAPON)
				{
					Debug.LogWarning("武器でないものを装備しようとしました:" + itemId);
					return null;
				}
			}
			else
			{
				Debug.LogWarning("アイテムが存在しません:" + itemId);
				return null;
			}

			// A weapon the player already owns is reused. Accessories and materia below always add
			// a new copy.
			HaveItemInfo item = ItemManager.GetItemInfo(itemId);

			if (item == null)
			{
				item = ItemManager.AddHaveItem(itemId, 1);
				if (item == null)
				{
					Debug.LogError("アイテム所持上限に達しており、初期装備の設定に失敗しました");
					return null;
				}
			}

			// A null charaParam still gets the item added and returned, but nothing is equipped.
			if (charaParam != null)
			{
				charaParam.EquipWeaponUniqueItemID = item.uniqueId;
			}

			return item;
		}

		/// <summary>
		/// Looks the character up by id. An unknown id returns null before any item is added.
		/// </summary>
		public static HaveItemInfo AddItemAndEquipWeapon(int id, int itemId)
		{
			CharacterParameter charaParam = ParameterManager.GetCharacterParameter(id);

			if (charaParam != null)
			{
				return ParameterManager.AddItemAndEquipWeapon(charaParam, itemId);
			}

			return null;
		}

		/// <summary>
		/// Requires an ACCESSORY item. Returns null if the item is missing, is of another type, or
		/// is refused by the inventory; otherwise it equips the new copy.
		/// </summary>
		private static HaveItemInfo AddItemAndEquipAccessory(CharacterParameter charaParam, int itemId)
		{
			ItemData itemData = null;
			if (ParameterManager.GetItemData(itemId, out itemData))
			{
				if (itemData.type != ITEM_TYPE.ACCESSORY)
				{
					Debug.LogWarning("アクセサリでないものを装備しようとしました:" + itemId);
					return null;
				}
			}
			else
			{
				Debug.LogWarning("アイテムが存在しません:" + itemId);
				return null;
			}
			HaveItemInfo item = ItemManager.AddHaveItem(itemId, 1);


			if (item == null)
			{
				Debug.LogError("アイテム所持上限に達しており、初期装備の設定に失敗しました" + itemId);
				return null;
			}

			if (charaParam != null)
			{
				charaParam.EquipAccessoryUniqueItemID = item.uniqueId;
			}

			return item;
		}

		public static HaveItemInfo AddItemAndEquipAccessory(int id, int itemId)
		{
			CharacterParameter charaParam = ParameterManager.GetCharacterParameter(id);

			if (charaParam != null)
			{
				return ParameterManager.AddItemAndEquipAccessory(charaParam, itemId);
			}

			return null;
		}

		/// <summary>
		/// Requires a DUMMYSTONE item, which is the type MakeItemData gives to every materia
		/// record.
		/// </summary>
		private static HaveItemInfo AddItemAndEquipMateria(CharacterParameter charaParam, int itemId)
		{
			ItemData itemData = null;
			if (ParameterManager.GetItemData(itemId, out itemData))
			{
				if (itemData.type != ITEM_TYPE.DUMMYSTONE)
				{
					Debug.LogWarning("法石でないものを装備しようとしました:" + itemId);
					return null;
				}
			}
			else
			{
				Debug.LogWarning("アイテムが存在しません:" + itemId);
				return null;
			}


			HaveItemInfo item = ItemManager.AddHaveItem(itemId, 1);


			if (item == null)
			{
				Debug.LogError("アイテム所持上限に達しており、初期装備の設定に失敗しました" + itemId);
				return null;
			}

			if (charaParam != null)
			{
				// If IsMateria returns false for this character, the stone is added to the
				// inventory but not equipped.
				if (ItemManager.IsMateria(charaParam.playerParams.id, itemData) == true)
				{
					CharacterMateria materia = charaParam.Materia;
					// Places the stone in the first of 12 slots that exists, is empty and accepts
					// its slot type. If none fits, the item is still added but not equipped.
					for (int i = 0; i < 12; i++)
					{
						if (materia.materiaSlot[i].slotType != SLOT_TYPE.SLOT_TYPE_NONE &&
							materia.materiaSlot[i].uniqueItemID == 0 &&
							materia.materiaSlot[i].IsEquip(itemData.param.slotType) == true)
						{
							// Example: with slots 0 and 1 filled and slot 2 accepting the stone's
							// type, the stone goes into slot 2 and the search stops.
							charaParam.SetMateria(i, item.uniqueId);
							break;
						}
					}
				}
			}

			return item;
		}

		public static HaveItemInfo AddItemAndEquipMateria(int id, int itemId)
		{
			CharacterParameter charaParam = ParameterManager.GetCharacterParameter(id);

			if (charaParam != null)
			{
				return ParameterManager.AddItemAndEquipMateria(charaParam, itemId);
			}

			return null;
		}

		/// <summary>
		/// charaId indexes the 8-element array directly, so valid ids are 0 to 7. Id 0 always
		/// returns an empty list, because MakeSkillData never adds to it.
		/// </summary>
		public static List<SkillData> GetCoopSkillDataList(int charaId)
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;

			return instance.coopSkillParameter[charaId];
		}

		/// <summary>
		/// These getters return the stored lists themselves, so callers see later reloads and any
		/// changes made by other callers.
		/// </summary>
		public static List<BraveStoryAccessoryData> GetBraveStoryAccessoryList()
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;

			return instance.braveStoryAccessoryParameter;
		}

		public static List<BraveStoryLocationData> GetBraveStoryLocationList()
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;
			// Each location holds its floor rows and its shining points, linked together during
			// Unpack.
			return instance.braveStoryLocationParameter;
		}

		public static List<BraveStoryMessageData> GetBraveStoryGeographyMessageList()
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;

			return instance.braveStoryGeographyMessage;
		}

		public static List<BraveStoryMessageData> GetBraveStoryCategoryGeographyMessageList()
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;

			return instance.braveStoryCategoryGeographyMessage;
		}

		public static List<BraveStoryItemData> GetBraveStoryItemList()
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;

			return instance.braveStoryItemParameter;
		}

		public static List<BraveStoryMessageData> GetBraveStoryItemMessageList()
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;

			return instance.braveStoryItemMessage;
		}

		public static List<BraveStoryMessageData> GetBraveStoryCategoryItemMessageList()
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;

			return instance.braveStoryCategoryItemMessage;
		}

		public static List<BraveStoryMateriaData> GetBraveStoryMateriaList()
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;

			return instance.braveStoryMateriaParameter;
		}

		public static List<BraveStoryMessageData> GetBraveStoryMateriaMessageList()
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;

			return instance.braveStoryMateriaMessage;
		}

		public static List<BraveStoryMessageData> GetBraveStoryCategoryMateriaMessageList()
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;

			return instance.braveStoryCategoryMateriaMessage;
		}

		public static List<BraveStoryMemoData> GetBraveStoryMemoList()
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;

			return instance.braveStoryMemoParameter;
		}

		public static List<BraveStoryMessageData> GetBraveStoryMemoMessageList()
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;

			return instance.braveStoryMemoMessage;
		}

		public static List<BraveStoryMessageData> GetBraveStoryCategoryMemoMessageList()
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;

			return instance.braveStoryCategoryMemoMessage;
		}

		public static List<BraveStoryMonsterData> GetBraveStoryMonsterList()
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;

			return instance.braveStoryMonsterParameter;
		}

		public static List<BraveStoryMessageData> GetBraveStoryMonsterMessageList()
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;

			return instance.braveStoryMonsterMessage;
		}

		public static List<BraveStoryMessageData> GetBraveStoryCategoryMonsterMessageList()
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;

			return instance.braveStoryCategoryMonsterMessage;
		}

		public static List<BraveStoryNoteData> GetBraveStoryNoteList()
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;

			return instance.braveStoryNoteParameter;
		}

		/// <summary>
		/// Filled during Unpack, so it is available without calling LoadBraveStoryMessage.
		/// </summary>
		public static List<BraveStoryMessageData> GetBraveStoryNoteMessageList()
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;

			return instance.braveStoryNoteMessage;
		}

		public static List<BraveStoryMessageData> GetBraveStoryCategoryNoteMessageList()
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;

			return instance.braveStoryCategoryNoteMessage;
		}

		public static List<BraveStoryPersonData> GetBraveStoryPersonList()
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;

			return instance.braveStoryPersonParameter;
		}

		public static List<BraveStoryMessageData> GetBraveStoryPersonMessageList()
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;

			return instance.braveStoryPersonMessage;
		}

		public static List<BraveStoryMessageData> GetBraveStoryCategoryPersonMessageList()
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;

			return instance.braveStoryCategoryPersonMessage;
		}

		public static List<BraveStoryShopData> GetBraveStoryShopList()
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;

			return instance.braveStoryShopParameter;
		}

		public static List<BraveStoryWeaponData> GetBraveStoryWeaponList()
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;

			return instance.braveStoryWeaponParameter;
		}

		public static List<BraveStoryMessageData> GetBraveStoryWeaponMessageList()
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;

			return instance.braveStoryWeaponMessage;
		}

		public static List<BraveStoryCoopData> GetBraveStoryCoopList()
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;

			return instance.braveStoryCoopParameter;
		}

		public static List<BraveStoryMessageData> GetBraveStoryCoopMessageList()
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;

			return instance.braveStoryCoopMessage;
		}

		public static List<BraveStoryElvezoSystemData> GetBraveStoryElvezoSystemList()
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;

			return instance.braveStoryElvezoSystemParameter;
		}

		public static List<BraveStoryMessageData> GetBraveStoryElvezoMessageList()
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;

			return instance.braveStoryElvezoMessage;
		}

		public static List<BraveStorySublimationData> GetBraveStorySublimationList()
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;

			return instance.braveStorySublimationParameter;
		}

		public static List<BraveStoryMessageData> GetBraveStorySublimationMessageList()
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;

			return instance.braveStorySublimationMessage;
		}

		/// <summary>
		/// Uses the current event progression from EventManager as the progress value.
		/// </summary>
		public static void GetCurrentStoryMessage(out string message)
		{
			int progress = EventManager.EventProgression;
			GetCurrentStoryMessage(out message, progress);
		}

		public static void GetCurrentStoryMessage(out string message, int progress)
		{
			ParameterManager instance = SingletonMonoBehaviour<ParameterManager>.Instance;

			int noteIndex = 0;
			// This picks the first note whose progress1 is greater than progress, clamped to the
			// last note. Example: with progress1 values 10, 20, 30, progress 15 gives index 1 and
			// progress 35 gives index 2. An empty note list leaves index -1 and throws.
			for (noteIndex = 0; noteIndex < instance.braveStoryNoteParameter.Count; ++noteIndex)
			{
				if (progress < instance.braveStoryNoteParameter[noteIndex].progress1)
				{
					break;
				}
			}

			if (instance.braveStoryNoteParameter.Count <= noteIndex)
			{
				noteIndex = instance.braveStoryNoteParameter.Count - 1;
			}

			// Notes and note messages are matched by position. Only the first of each record's
			// five strings is returned.
			message = instance.braveStoryNoteMessage[noteIndex].message[0];
		}


		/// <summary>
		/// パラメーターをリロードして初期値に戻す。
		/// </summary>
		/// <returns>The parameter.</returns>
		public static IEnumerator ReloadParameter()
		{
			var instance = SingletonMonoBehaviour<ParameterManager>.Instance;
			// Every dictionary and list has to be emptied because the Make* methods use Add, which
			// throws on duplicate keys. characterParameter and the encyclopedia message lists are
			// left as they are.
			instance.playerCharacterParameter.Clear();
			instance.npcCharacterParameter.Clear();
			instance.enemyCharacterParameter.Clear();
			instance.battleActionSequenceParameter.Clear();
			instance.presentDataParameter.Clear();
			instance.enemyAiParameter.Clear();
			instance.floorDataParameter.Clear();
			instance.itemDataParameter.Clear();
			instance.skillDataParameter.Clear();
			instance.battleCollisionParameter.Clear();
			instance.characterLvParameter.Clear();
			instance.buffGlobalParameter.Clear();
			instance.debuffGlobalParameter.Clear();
			instance.uiMessageParameter.Clear();
			instance.shopParameter.Clear();
			instance.sublimationParameter.Clear();
			instance.elvezoParameter.Clear();
			instance.autoElvezoParameter.Clear();
			instance.districtMessage.Clear();
			instance.braveStoryAccessoryParameter.Clear();
			instance.braveStoryLocationParameter.Clear();
			instance.braveStoryItemParameter.Clear();
			instance.braveStoryMateriaParameter.Clear();
			instance.braveStoryMemoParameter.Clear();
			instance.braveStoryMonsterParameter.Clear();
			instance.braveStoryNoteParameter.Clear();
			instance.braveStoryPersonParameter.Clear();
			instance.braveStoryShopParameter.Clear();
			instance.braveStoryWeaponParameter.Clear();
			instance.braveStoryCoopParameter.Clear();
			instance.braveStoryElvezoSystemParameter.Clear();
			instance.braveStorySublimationParameter.Clear();
			for (int i = 0; i < 8; ++i)
			{
				instance.coopSkillParameter[i].Clear();
			}
			// The pack is cleared as well, so LoadStatic reads it again from the resource.
			instance.dataList.Clear();
			// The flag is cleared before loading so that anything polling it waits for the new
			// data.
			instance.isLoadFinished = false;
			yield return instance.StartCoroutine(instance.LoadStatic());
		}

		#region パック
		/// <summary>
		/// パック情報を取得
		/// </summary>
		/// <param name="fileName">パックファイル名</param>
		private IEnumerator PackDataLoad(string fileName)
		{
			// パック読み込み
			var filePath = parameterPath + "/" + fileName;

			ParameterManager instance =
					SingletonMonoBehaviour<ParameterManager>.Instance;
			// The pack is loaded through ResourceManager first. GetResource then reads it under
			// the bare file name, not the full path.
			yield return instance.StartCoroutine(ResourceManager.LoadResourceParameter(filePath, null, ResourceManager.loadCategory.loadCategoryDynamic));
			byte[] packData;
			ResourceManager.GetResource(fileName, out packData);
			// A missing pack logs an error and ends the coroutine with dataList unchanged. The
			// caller continues as though the load had finished.
			if (packData == null)
			{
				Debug.LogError(filePath + " open error");
				yield break;
			}
			// 展開
			PackDataLoad(ref packData);
			// Once dataList holds its own copies of the files, the raw pack resource is no longer
			// needed.
			ResourceManager.UnLoadResource(fileName, ResourceManager.loadCategory.loadCategoryUnknown, false);
		}
		/// <summary>
		/// パック情報の展開
		/// </summary>
		/// <param name="data">パックデータ</param>
		private void PackDataLoad(ref byte[] data)
		{
			// The pack starts with a 4-byte name and a 4-byte little-endian file count. After that
			// comes one directory entry per file: its name ending in '.', then a 4-byte size and a
			// 4-byte offset. The offset counts from the start of the pack, not from the entry.
			int index = 0;          // 現在のデータ位置

			/* パック情報の解析 */
			byte[] count_4byte = new byte[4]; // カウントのバイト配列
			byte[] packName_4byte = new byte[4];  // パック名

			// パック名の抽出
			Buffer.BlockCopy(data, index, packName_4byte, 0, PACK_INT_SIZE);
			index += PACK_INT_SIZE;
			string packName = Encoding.UTF8.GetString(packName_4byte);
			// ファイル数の抽出
			int fileNum = 0;
			Buffer.BlockCopy(data, index, count_4byte, 0, PACK_INT_SIZE);
			index += PACK_INT_SIZE;
			// Example: count bytes 03 00 00 00 give fileNum 3.
			fileNum = BitConverter.ToInt32(count_4byte, 0);

			// 各ファイルの解析
			for (int loop = 0; loop < fileNum; loop++)
			{
				// A name longer than 128 bytes runs past this buffer and throws. The name must not
				// itself contain '.', because the first '.' ends it.
				byte[] filename = new byte[128];    // ファイル名バイト配列
				// ファイル名を取り出す
				int fileNameSize = 0;
				// Scans byte by byte up to the first '.', copying each name byte into the 128-byte
				// buffer as it goes.
				while (data[index] != Encoding.UTF8.GetBytes(".")[0])
				{
					filename[fileNameSize++] = data[index++];
				}
				byte[] amendFileName = new byte[fileNameSize];
				Buffer.BlockCopy(filename, 0, amendFileName, 0, fileNameSize);
				string fileName = Encoding.UTF8.GetString(amendFileName);
				index++;	// ファイル名終端は'.'で終端
				// サイズの抽出
				int fileByteSize = 0;
				byte[] fileByteSize_4byte = new byte[4];
				Buffer.BlockCopy(data, index, fileByteSize_4byte, 0,
										PACK_INT_SIZE);
				index += 4;
				fileByteSize = BitConverter.ToInt32(fileByteSize_4byte, 0);
				// オフセットの抽出
				int offset = 0;
				byte[] offset_4byte = new byte[4];
				Buffer.BlockCopy(data, index, offset_4byte, 0,
										PACK_INT_SIZE);
				index += 4;
				// Example: an entry "Foo." followed by size 100 and offset 500 uses 4+1+4+4 = 13
				// directory bytes and copies pack bytes 500 to 599.
				offset = BitConverter.ToInt32(offset_4byte, 0);
				// ファイル情報 取得
				byte[] fileData = new byte[fileByteSize];
				// The file is copied out of the pack, so dataList does not hold on to the whole
				// pack. Offset plus size must lie inside the pack, or BlockCopy throws.
				Buffer.BlockCopy(data, offset, fileData, 0, fileByteSize);
				// Add throws if two entries share a name, so each file name must be unique within
				// the pack.
				dataList.Add(fileName, fileData);
			}
		} // PackDataLoad

		/// <summary>
		/// Looks up a file copied from a pack. The name must match exactly, including case, because
		/// dataList uses the default string comparer.
		/// </summary>
		public bool SearchData(string filePath,
													 out byte[] result)
		{
			if( !dataList.TryGetValue(filePath , out result) )
			{
				return false;
			}

			return true;
		} // SearchData

		#endregion
		#endregion
	}
}
