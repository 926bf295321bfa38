/*
 * Gathers the shared enumerations, two load/unload delegates and the small value structs that the
 * rest of the game code exchanges. These cover buff and debuff kinds, camera, menu, direction,
 * element, event and gimmick codes, plus character status, damage, drop, exchange and floor camera
 * records. Every enum here assigns each value explicitly, so numbers stored in data stay tied to
 * the same member even if members are reordered. The structs have no methods and only group
 * fields; several embed types declared elsewhere, such as CharacterLvParameter and
 * MainCameraControl.MODE.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Elvezo {
	//----------------------------------------------------------------------------
	// バフ種別
	//----------------------------------------------------------------------------
	public enum BUFF_TYPE : int
	{
		/// <summary>
		/// Values run without gaps from 0 through 197. ZONE_10 at 197 comes after
		/// IGNORES_COUNT_RESET, not next to ZONE_9 at 180, so a range test from ZONE_1 to ZONE_9
		/// misses ZONE_10.
		/// </summary>
		NONE = 0,
		REGENE = 1,
		CLONE_TECHNIQUE = 2,
		MAGIC_REFLEC = 3,
		ABSOLUTE_AVOID = 4,
		ABSOLUTE_HIT = 5,
		DOUBLE_ACTION = 6,
		COOP_OPEN = 7,
		ABSOLUTE_CRITICAL = 8,
		INVISIBLE = 9,
		APPEAL = 10,
		RAISE = 11,
		/// <summary>
		/// The ATK/DEF/SPEED tiers interleave: ATK_UP_1 is 12, ATK_UP_2 is 15 and ATK_UP_3 is 18,
		/// each tier 3 above the previous tier of the same stat.
		/// </summary>
		ATK_UP_1 = 12,
		DEF_UP_1 = 13,
		SPEED_UP_1 = 14,
		ATK_UP_2 = 15,
		DEF_UP_2 = 16,
		SPEED_UP_2 = 17,
		ATK_UP_3 = 18,
		DEF_UP_3 = 19,
		SPEED_UP_3 = 20,
		ELEMENT_FIRE = 21,
		ELEMENT_WATER = 22,
		ELEMENT_HOLY = 23,
		ELEMENT_DARK = 24,
		ELEMENT_CHRONO = 25,
		DEBUFF_CLEAR = 26,
		IGNORE_DEBUFF = 27,
		TIME_EXTENSION = 28,
		ENDURE = 29,
		HP_UP = 30,
		MP_UP = 31,
		RESIST_FIRE = 32,
		RESIST_WATER = 33,
		RESIST_HOLY = 34,
		RESIST_DARK = 35,
		RESIST_CHRONO = 36,
		EXP_UP = 37,
		ALL_STATUS_UP = 38,
		PHYSICAL_CHASE = 39,
		MAGIC_CHASE = 40,
		PHYSICAL_COUNTER = 41,
		CRITICAL_RATE_UP = 42,
		BREAKAWAY = 43,
		PHYSICAL_SHIELD = 44,
		MAGIC_SHIELD = 45,
		ENCHANT_SLIP = 46,
		ENCHANT_PALSY = 47,
		ENCHANT_CONFU = 48,
		ENCHANT_STONE = 49,
		ENCHANT_FREEZE = 50,
		ENCHANT_STOP = 51,
		ENCHANT_STUN = 52,
		ENCHANT_DEATH = 53,
		DEBUFF_ADVENT_UP = 54,
		RESIST_SLIP = 55,
		RESIST_PALSY = 56,
		RESIST_CONFU = 57,
		RESIST_STONE = 58,
		RESIST_FREEZE = 59,
		RESIST_STOP = 60,
		RESIST_SEALED = 61,
		RESIST_STUN = 62,
		RESIST_DEATH = 63,
		ELVEZO_NOT_DAMAGE = 64,
		ELVEZO_ADD = 65,
		REGIST_SELECT_ELEMENT = 66,
		AVOID_RATE_UP = 67,
		HIT_RATE_UP = 68,
		AUTO_RAISE = 69,
		HP_DRAIN = 70,
		MP_DRAIN = 71,
		INIT_ATB_UP = 72,
		DAMAGE_UP_CRITICAL = 73,
		DAMAGE_UP_NORMAL = 74,
		DAMAGE_UP_FIRE = 75,
		DAMAGE_UP_WATER = 76,
		DAMAGE_UP_HOLY = 77,
		DAMAGE_UP_DARK = 78,
		DAMAGE_UP_CHRONO = 79,
		ELVEZO_INIT_UP = 80,
		ELVEZO_CHARGE_UP = 81,
		ELVEZO_ATTACK_CHARGE_UP = 82,
		ELVEZO_SUPPORT_CHARGE_UP = 83,
		ELVEZO_DAMAGE_CHARGE_UP = 84,
		IGNORE_ELEMENT_RESIST = 85,
		IGNORE_PHYSICAL_DEFENCE = 86,
		IGNORE_MAGIC_DEFENCE = 87,
		BOOST = 88,
		HEAL_HP_CRITICAL = 89,
		HEAL_MP_CRITICAL = 90,
		HEAL_HP_AVOID = 91,
		HEAL_MP_AVOID = 92,
		EXTRA_ATTACK = 93,
		HEAL_HP_RESULT = 94,
		HEAL_MP_RESULT = 95,
		HEAL_HP_LAST_ATTACK = 96,
		HEAL_MP_LAST_ATTACK = 97,
		RANGE_UP_ATTACK = 98,
		RANGE_UP_HEAL = 99,
		RANGE_UP_SUPPORT = 100,
		ITEM_SAVING = 101,
		DROP_UP = 102,
		SUBLIMATION_UP = 103,
		CRITICAL_CHARGE_ATB = 104,
		ELEMENT_HP_DRAIN = 105,
		ELEMENT_MP_DRAIN = 106,
		ELEMENT_ELVEZO_DRAIN = 107,
		BUFF_TIME_UP = 108,
		NOT_EXP = 109,
		ITEM_POWER_UP = 110,
		/// <summary>
		/// Here the tiers of one stat are consecutive instead, 111 to 113 and then 114 to 116,
		/// unlike the interleaved ATK/DEF/SPEED block.
		/// </summary>
		PHYSICAL_DEF_UP_1 = 111,
		PHYSICAL_DEF_UP_2 = 112,
		PHYSICAL_DEF_UP_3 = 113,
		MAGIC_DEF_UP_1 = 114,
		MAGIC_DEF_UP_2 = 115,
		MAGIC_DEF_UP_3 = 116,
		TRANSFORM_1 = 117,
		SELF_REGENE_1 = 118,
		SELF_REGENE_2 = 119,
		SELF_REGENE_3 = 120,
		SELF_REGENE_4 = 121,
		SELF_REGENE_5 = 122,
		SELF_BREAKAWAY = 123,
		ELVEZO_REPLAY_SEQUENCE = 124,
		DEF_UP_SNOWMAN = 125,
		PHASE_SHIFT = 126,
		SYMPATHY = 127,
		HP_VISUALIZATION = 128,
		ELVEZO_GAUGE_SPEED_UP = 129,
		SUPER_COMBINE = 130,
		PHYSICAL_ATK_UP_1 = 131,
		PHYSICAL_ATK_UP_2 = 132,
		PHYSICAL_ATK_UP_3 = 133,
		MAGIC_ATK_UP_1 = 134,
		MAGIC_ATK_UP_2 = 135,
		MAGIC_ATK_UP_3 = 136,
		RARE_DROP_RATE_UP = 137,
		BATTLE_START_ATB_MAX = 138,
		BATTLE_START_ELVEZO_MAX = 139,
		BATTLE_START_ABSOLUTE_AVOID = 140,
		HIDE_ENDURE = 141,
		SELECT_ELEMENT = 142,
		FORCE_SELECT_ELEMENT = 143,
		FORCE_ELEMENT_FIRE = 144,
		FORCE_ELEMENT_WATER = 145,
		FORCE_ELEMENT_HOLY = 146,
		FORCE_ELEMENT_DARK = 147,
		FORCE_ELEMENT_CHRONO = 148,
		HP_PROPORTIONALITY = 149,
		HP_INVERSE_PROPORTIONALITY = 150,
		MP_PROPORTIONALITY = 151,
		MP_INVERSE_PROPORTIONALITY = 152,
		ELVEZO_PROPORTIONALITY = 153,
		ELVEZO_INVERSE_PROPORTIONALITY = 154,
		WEAK_SPECIFIC = 155,
		/// <summary>
		/// BUFF_NUM, SUBLIMATION_NUM and the other *_NUM members sit inside the value range as
		/// ordinary members, not at its end.
		/// </summary>
		BUFF_NUM = 156,
		SUBLIMATION_NUM = 157,
		COOKING = 158,
		CRITICAL_CHARGE_ELVEZO = 159,
		COOP_POWER_UP = 160,
		COOP_SAVE_MP = 161,
		DEBUFF_NUM = 162,
		CHARGE_ATB_LAST_ATTACK = 163,
		CHARGE_ELVEZO_LAST_ATTACK = 164,
		HEAL_MP_DAMAGE = 165,
		DAMAGE_COUNTER = 166,
		HIT_COMBO = 167,
		SKILL_COMBO = 168,
		SAME_ELEMENT_COMBO = 169,
		DIFFERENT_ELEMENT_COMBO = 170,
		COOP_SKILL_NUM = 171,
		ZONE_1 = 172,
		ZONE_2 = 173,
		ZONE_3 = 174,
		ZONE_4 = 175,
		ZONE_5 = 176,
		ZONE_6 = 177,
		ZONE_7 = 178,
		ZONE_8 = 179,
		ZONE_9 = 180,
		ELVEZO_ATTACK_NUM = 181,
		ELVEZO_DEFFENCE_NUM = 182,
		ELVEZO_POW_UP = 183,
		QUICK_INIT_ATB = 184,
		ATB_ELVEZO_CHARGE = 185,
		MP_REGENE = 186,
		DEBUFF_RESIST_UP = 187,
		SUPPORT = 188,
		JUST_KILL = 189,
		HATE_UP = 190,
		HATE_DOWN = 191,
		SHELL_BARRIER = 192,
		ELEMENT_ALL = 193,
		FORCE_SPECIAL_ATTACK = 194,
		REGIST_ALL_ELEMENT = 195,
		IGNORES_COUNT_RESET = 196,
		ZONE_10 = 197,
	}

	//----------------------------------------------------------------------------
	// デバフ種別
	//----------------------------------------------------------------------------
	public enum DEBUFF_TYPE : int
	{
		/// <summary>
		/// Values run from 0 to 30 with no gaps.
		/// </summary>
		NONE = 0,
		SLIP = 1,
		PARALYSIS = 2,
		CONFUSION = 3,
		STONE = 4,
		FREEZE = 5,
		STOP = 6,
		SEALED = 7,
		STAN = 8,
		DEATH = 9,
		ATK_DOWN = 10,
		DEF_DOWN = 11,
		SPEED_DOWN = 12,
		MOMENT_DOWN = 13,
		CRISIS = 14,
		BUFF_CLEAR = 15,
		REGIST_SELECT_ELEMENT_DONW = 16,
		RESIST_FIRE_DOWN = 17,
		RESIST_WATER_DOWN = 18,
		RESIST_HOLY_DOWN = 19,
		RESIST_DARK_DOWN = 20,
		RESIST_CHRONO_DOWN = 21,
		ALL_STATUS_DOWN = 22,
		ELVEZO_GAUGE_SPEED_DOWN = 23,
		RESIST_ALL_ELEMENT_DOWN = 24,
		IGNORE_BUFF = 25,
		HIDE_DEATH = 26,
		DEBUFF_RESIST_DOWN = 27,
		MAGIC_DEF_DOWN = 28,
		AVOID_RATE_DOWN = 29,
		/// <summary>
		/// Equals 30, one above the highest other member, AVOID_RATE_DOWN at 29.
		/// </summary>
		DEBUFF_TYPE_MAX = 30,
	}

	// 吹き出し位置
	public enum BalloonPosition : int
	{
		TOP = 0,
		CENTER = 1,
		UNDER = 2,
	}

	// カメラ移動補間
	public enum CAMERA_MOVE_TYPE : int
	{
		/// <summary>
		/// NONE is 0, so a default-initialized field of this type selects no interpolation.
		/// </summary>
		NONE = 0,
		LINEAR = 1,
		EASE_IN = 2,
		EASE_OUT = 3,
		EASE_INOUT = 4,
	}

	/// <summary>
	/// Internal to the assembly; FOLLOW is 1 and FIX is 2 with no 0 member, so default(CAMERA_TYPE)
	/// names neither mode.
	/// </summary>
	enum CAMERA_TYPE : int
	{
		FOLLOW = 1,
		FIX = 2,
	}

	/// <summary>
	/// Same two modes as CAMERA_TYPE with different numbers: fix is 0 here but FIX is 2 there, so a
	/// direct integer cast between the two enums lands on different members.
	/// </summary>
	enum CameraType : int
	{
		fix = 0,
		follow = 1,
	}

	// ロード・アンロード通知
	public delegate void CallbackLoad(string filePath, System.Type type, UnityEngine.Object obj);
	/// <summary>
	/// Same signature as CallbackLoad but a separate delegate type, so an instance of one cannot be
	/// assigned to a variable of the other, although one method can be wrapped by either.
	/// </summary>
	public delegate void CallbackUnLoad(string filePath, System.Type type, UnityEngine.Object obj);

	// キャンプメニュー種別
	public enum CampType : int
	{
		/// <summary>
		/// Values 0 to 25 are contiguous, but related entries are not adjacent (Shop_Buy 14,
		/// Shop_Sell 16, Shop_Special 19), so one numeric range cannot select a family of menus.
		/// </summary>
		Item = 0,
		Skill = 1,
		Materia = 2,
		Weapon = 3,
		Organize = 4,
		Story = 5,
		Config = 6,
		Save = 7,
		Title = 8,
		Tutorial = 9,
		Downloads = 10,
		Menu = 11,
		Resident = 12,
		Not = 13,
		Shop_Buy = 14,
		Accessories = 15,
		Shop_Sell = 16,
		Materia_mine = 17,
		Materia_acce = 18,
		Shop_Special = 19,
		Story_L = 20,
		Story_S = 21,
		UpgradeWapon = 22,
		ResultItem = 23,
		ResultSublimation = 24,
		SaveLoad = 25,
	}

	// キャラクター装備
	public struct CharacterEquip
	{
		/// <summary>
		/// Held as short, so these ids range from -32768 to 32767.
		/// </summary>
		public short weaponUniqueItemId;
		public short accessoryUniqueItemId;
	}

	// キャラクターステータス
	public struct CharacterStatus
	{
		public CharacterLvParameter baseStatus;
		public FluctuateStatus fluStatus;
		public CharacterEquip equip;
		public CharacterMateria materia;
		public MemberState memberState;
		public int exp;
		/// <summary>
		/// These lists are references: copying a CharacterStatus shares the same buff and debuff
		/// lists, and default(CharacterStatus) leaves both null until they are assigned.
		/// </summary>
		public List<BuffInfo> buffList;
		public List<DebuffInfo> debuffList;
	}

	public enum CharacterType : short
	{
		PLAYER = 0,
		ENEMY = 1,
		NPC = 2,
		EVENT_COLLISION = 3,
	}

	// キャラクター移動情報
	public struct CharacterVariable
	{
		public Vector3 moveDirection;
		public float moveVelocity;
		public float rotateVelocity;
	}

	public enum DIRECTION : int
	{
		NONE = 0,
		NORTH = 1,
		SOUTH = 2,
		EAST = 3,
		WEST = 4,
	}

	// ダメージ情報
	public struct Damage
	{
		/// <summary>
		/// NONE is 0, so a new Damage starts with no judgement. The HEAL, RATIO and FIX families
		/// each come as HP, MP and ALL in that order, for example RATIO_HP 7, RATIO_MP 8, RATIO_ALL
		/// 9.
		/// </summary>
		public enum JUDGE : int
		{
			NONE = 0,
			ATK_PHYSIC = 1,
			ATK_MAGIC = 2,
			MISS = 3,
			HEAL_HP = 4,
			HEAL_MP = 5,
			HEAL_ALL = 6,
			RATIO_HP = 7,
			RATIO_MP = 8,
			RATIO_ALL = 9,
			FIX_HP = 10,
			FIX_MP = 11,
			FIX_ALL = 12,
		}

		/// <summary>
		/// valueHp is an int but valueMp is a short, the same widths as FluctuateStatus.hp and mp,
		/// so an MP amount above 32767 cannot be held.
		/// </summary>
		public int valueHp;
		public short valueMp;
		public bool isCritical;
		public bool elvezoSysDmg;
		/// <summary>
		/// Typed as the ELEMENT flags enum, so one Damage can carry several elements at once, for
		/// example FIRE | HOLY = 2 + 8 = 10.
		/// </summary>
		public ELEMENT element;
		public float ratio;
		public JUDGE judge;
	}

	// ドロップアイテム情報
	public struct DropItemData
	{
		public ItemData item;
		/// <summary>
		/// ushort, so a drop count ranges from 0 to 65535.
		/// </summary>
		public ushort getNum;
		public bool isRareDrop;
	}

	/// <summary>
	/// Each member is a distinct power of two, so elements combine with bitwise OR: FIRE | WATER is
	/// 2 + 4 = 6 and prints as "FIRE, WATER". Because NONE is 0, HasFlag(ELEMENT.NONE) returns true
	/// for every value.
	/// </summary>
	[System.Flags]
	public enum ELEMENT : int
	{
		NONE = 0,
		NORMAL = 1,
		FIRE = 2,
		WATER = 4,
		HOLY = 8,
		DARK = 16,
		CHRONO = 32,
	}

	/// <summary>
	/// No member is 0, so an uninitialized field of this type matches neither NORMAL nor EVENT.
	/// </summary>
	public enum ENEMY_GROUP_TYPE : int
	{
		NORMAL = 1,
		EVENT = 2,
	}

	// イベントフラグの開始位置
	public enum EVENT_FLAG_INDEX : int
	{
		/// <summary>
		/// Each category owns a block of 500 flag indices starting at its value; ITEM_BOX covers
		/// 1000 to 1499, so item box flag 3 is index 1003. EVENT_FLAG_MAX at 2500 is the index just
		/// past the DEBUG block.
		/// </summary>
		MAIN_EVENT = 0,
		SUB_EVENT = 500,
		ITEM_BOX = 1000,
		GIMMICK = 1500,
		DEBUG = 2000,
		EVENT_FLAG_MAX = 2500,
	}

	// イベント開始トリガー
	public enum EventTriger : int
	{
		/// <summary>
		/// TRIG_NULL is 0, so an unset trigger reads as no trigger.
		/// </summary>
		TRIG_NULL = 0,
		TRIG_TALK = 1,
		TRIG_ENTER = 2,
		TRIG_EVENT_END = 3,
		TRIG_BATTLE_END = 4,
		TRIG_FLOOR_IN = 5,
		TRIG_GAMEOVER = 6,
	}

	// 交換アイテム情報
	public struct ExchangeItemData
	{
		public int sellItemId;
		public string releaseFlg;
		public int releaseProgress;
		/// <summary>
		/// These are two separate lists, int ids and short counts. Both are null in a default
		/// value, and a struct copy shares them.
		/// </summary>
		public List<int> needMaterialIdList;
		public List<short> needMaterialNumList;
	}

	/// <summary>
	/// Backed by byte, so each value takes one byte.
	/// </summary>
	public enum FadeColor : byte
	{
		BLACK = 0,
		WHITE = 1,
	}

	// フロアのカメラ情報
	public struct FloorCameraData
	{
		public Vector3 position;
		public Vector3 lookAtPos;
		public Vector3 eulerAngles;
		public float lookAtPosDistance;
		public float fieldView;
		/// <summary>
		/// Typed with the enum nested in MainCameraControl, so this struct depends on that class.
		/// </summary>
		public MainCameraControl.MODE mode;
	}

	// 変動ステータス
	public struct FluctuateStatus
	{
		public int hp;
		public short mp;
	}

	public enum GAME_STATE : int
	{
		NONE = 0,
		TITLE = 1,
		FIELD = 2,
		WORLD = 3,
		BATTLE = 4,
		MENU = 5,
		SHOP = 6,
	}

	public enum GIMMICK_REACTION_NUM_TYPE : int
	{
		NONE = 0,
		ONCE = 1,
		MULTIPLE = 2,
	}

	public enum GIMMICK_TRIGGER : int
	{
		NONE = 0,
		WITH_KEY = 1,
		SWITCH = 2,
		TOUCH = 3,
		BUTTON = 4,
		INVALID = 5,
		DOOR_CL = 6,
		STANDBY = 7,
	}

	// 地面の種類
	enum GROUND_TYPE : int
	{
		/// <summary>
		/// Internal to the assembly, with NONE as 0 for a default value.
		/// </summary>
		NONE = 0,
		SNOW = 1,
		SAND = 2,
		WOOD = 3,
		STONE = 4,
		PSNOW = 5,
		WOOD2 = 6,
	}
}
