/*
 * Declares the shared enums and plain record structs of the Elvezo namespace: codes for party
 * slots, scenario chapters, language and region, messages, map jumps, camera shake, drops,
 * sublimation and the skill-gauge system, plus field records for characters, items, skills, floors
 * and placed objects. Most record structs carry [StructLayout(LayoutKind.Sequential, Pack = 4)]
 * with fixed-width ByValTStr strings, which fixes every field's byte offset when the struct is
 * marshalled. For those structs, field order, field types and SizeConst values therefore form a
 * binary format that must change only in step with the bytes that fill them. LastStatus,
 * ObjectParam, GroupParam, LotTable and NextFloorDataInfo have no layout attribute and hold lists
 * or plain strings, so they are in-memory records whose field order carries no binary meaning.
 * None of these types has methods.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Elvezo
{
    // パーティメンバーステート
    public enum MemberState
    {
        // 固定位置
        FIXED    = 0,
        // 状態変化可能
        POSSIBLE = 1,
        // 離れ状態
        NOTIN    = 2,
    }

    // パーティ構成要素
    public enum PartyMembers
    {
        // プレイヤー
        PLAYER = 0,
        // 最大メンバー数
        MAX_MEMBER = 3,
    }

    // パーティ状態
    public enum PartyState
    {
        // フィールドに出ている
        FIELD_STATE = 0,
        // 空き状態
        EMPTY_STATE  = 1,
    }

    // SCENARIO_PROGRESS
    public enum SCENARIO_PROGRESS
    {
        // 章１
        CHAPTER_1 = 100000,
        // 章２
        CHAPTER_2 = 200000,
        // 章３
        CHAPTER_3 = 300000,
        // 章４
        CHAPTER_4 = 400000,
        // 章５
        CHAPTER_5 = 500000,
    }

    // 設定での言語
    public enum LANGUAGE
    {
        // 日本語
        JP = 0,
        // 英語
        EN = 1
    }
    
    /// <summary>
    /// メッセージタイプ
    /// </summary>
    public enum MESSAGE_TYPE
    {
        // タイトル
        TITLE = 0,
        // システム
        SYSTEM = 1,
        // キャンプ
        CAMP = 2,
        // バトル
        BATTLE,
        // アイテムショップ
        SHOP
    }

    /// <summary>
    /// ゲームの地域
    /// </summary>
    public enum REGION
    {
        /// <summary>
        /// With no explicit values these become 0, 1 and 2 in declaration order, so inserting a
        /// member before EU renumbers every later one and changes what any stored integer means.
        /// REGION has an EU member that LANGUAGE lacks, so the two enums cannot be converted into
        /// each other by casting.
        /// </summary>
        JP,     // 国内版
        EN,     // 海外版(US)
        EU,     // 海外版(EU)
    }

    /// <summary>
    /// CharSet.Unicode makes each ByValTStr field a fixed buffer of SizeConst two-byte characters.
    /// The other marshalled structs here use the default ANSI set instead. The terminating null
    /// sits inside the buffer, so each 30-wide name keeps at most 29 characters and longer ones are
    /// cut. Worked size: 12 strings × 30 × 2 = 720 bytes, 23 floats (92) reach 812, two shorts (4)
    /// reach 816 and five ints (20) end at 836. Every boundary falls on a multiple of 4, so no
    /// padding is added.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    public struct GlobalParameter
    {
        // 足音
        // ステップSE(雪)
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public string stepSeSnow;
        // ステップエフェクト(雪)
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public string stepEffectSnow;
        // ステップSE(砂)
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public string stepSeSand;
        // ステップエフェクト(砂)
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public string stepEffectSand;
        // ステップSE(木)
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public string stepSeWood;
        // ステップエフェクト(木)
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public string stepEffectWood;
        // ステップSE(岩)
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public string stepSeStone;
        // ステップエフェクト(岩)
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public string stepEffectStone;
        // ステップSE(ペンキ雪)
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public string stepSePSnow;
        // ステップエフェクト(ペンキ雪)
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public string stepEffectPSnow;
        // ステップSE(木２)
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public string stepSeWood2;
        // ステップエフェクト(木２)
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public string stepEffectWood2;
        // 接触範囲
        public float charaContactRange;
        // キャラクタアクセス範囲
        public float charaAccessRange;
        // キャラクタアクセス角度
        public float charaAccessAngle;
        // エンカウント起動範囲
        public float charaEncountRange;
        // キャラクタ移動速度_通常
        public float charaTownMoveSpeed;
        // キャラクタ移動速度_ダンジョン
        public float charaDungeonMoveSpeed;
        // キャラクタ移動速度_ワールド
        public float charaWorldMoveSpeed;
        // 敵感知距離
        public float enemyEncountRange;
        // 敵移動速度
        public float enemyMoveSpeed;
        // 敵レアポップ率
        public float enemyRarePopRatio;
        // NPC接触範囲
        public float npcContactRange;
        // NPC会話半径
        public float npcTalkRange;
        // NPC会話角度
        public float npcTalkAngle;
        // NPC移動速度
        public float npcMoveSpeed;
        // 売値倍率
        public float itemBuyRatio;
        // 前方エンカウント開始距離
        public float encountFrontDistance;
        // 後方エンカウント開始距離
        public float encountBackDistance;
        // シャイニング再ポップ時間(秒)
        public float shiningRepopTime;
        // 戦果分配経験値倍率
        public float outPtSplitExpRate;
        // 戦技ゲージ時間回復量増加値
        public float elvezoTimeAdditionValue;
        // 戦技ゲージダメージチャージ量増加値
        public float elvezoDamageAdditionValue;
        // 戦技発動率
        public float elvezoAdventRatio;
        // 昇華発動率
        public float sublimationAdventRatio;
        // 持ち物の最大数
        public short itemMaxPossession;
        // 特殊戦闘リザルトまでのターン
        public short specialBattleTurn1;
        // 経験値1
        public int completeExp1;
        // 経験値2
        public int completeExp2;
        // 経験値3
        public int completeExp3;
        // 経験値4
        public int completeExp4;
        // 経験値5
        public int completeExp5;
    };

    // 最終ステータス
    public struct LastStatus
    {
        /// <summary>
        /// A purely in-memory record with no layout attribute. It mixes an ELEMENT, shorts, floats,
        /// bools and a List. Because it is a struct, assigning it copies every value field but only
        /// the reference in passiveSlillList, so two copies share one list. In default(LastStatus)
        /// that list is null, so it must be created before items are added.
        /// </summary>
        public ELEMENT element;
        public int maxHp;
        public short maxMp;
        public short attack;
        public short magicAttack;
        public short defense;
        public short magicDefense;
        public short critical;
        public short avoid;
        public short hit;
        public short activeInitialValue;
        /// <summary>
        /// activeSpeed is a float here, while MarshalPlayerCharacter and MarshalEnemyCharacter
        /// store activeSpeed as Int16, so moving the value between them needs an explicit
        /// conversion.
        /// </summary>
        public float activeSpeed;
        public short mass;
        public short ignoreElementResist;
        public short ignorePhysicalDefence;
        public short ignoreMagicDefence;
        public short fireResist;
        public short waterResist;
        public short holyResist;
        public short darkResist;
        public short chronoResist;
        public short elvezoInitValue;
        public short elvezoCharge;
        public short elvezoAttackCharge;
        public short elvezoSupportCharge;
        public short elvezoDamageCharge;
        public short criticalDamage;
        public short normalDamage;
        public short fireDamage;
        public short waterDamage;
        public short holyDamage;
        public short darkDamage;
        public short chronoDamage;
        public short hpDrainValue;
        public short mpDrainValue;
        public short healHpCritical;
        public short healMpCritical;
        public short healHpAvoid;
        public short healMpAvoid;
        public short healHpResult;
        public short healMpResult;
        public short healHpLastAttack;
        public short healMpLastAttack;
        public short criticalActiveGaugeValue;
        public short criticalElvezoGaugeValue;
        public float attackRange;
        public float healRange;
        public float supportRange;
        public short itemSaving;
        public short expBonus;
        public short dropBonus;
        public short sublimationBonus;
        public short itemBonusValue;
        /// <summary>
        /// These three flags are plain C# bools in a non-marshalled struct, so their size and
        /// position do not matter to any byte layout.
        /// </summary>
        public bool hpVisualization;
        public bool canCriticalActiveGaugeUp;
        public bool canCriticalElvezoGaugeUp;
        public float slipAdvent;
        public float palsyAdvent;
        public float confuAdvent;
        public float stoneAdvent;
        public float freezeAdvent;
        public float stopAdvent;
        public float stunAdvent;
        public float deathAdvent;
        public float debuffAdvent;
        public short slipResist;
        public short palsyResist;
        public short confuResist;
        public short stoneResist;
        public short freezeResist;
        public short stopResist;
        public short sealedResist;
        public short stunResist;
        public short deathResist;
        public short atkDownResist;
        public short defDownResist;
        public short spdDownResist;
        public short momentDownResist;
        public short elvezoGaugeSpeedDownResist;
        public short magicDefDownResist;
        public short fireResistDownResist;
        public short waterResistDownResist;
        public short holyResistDownResist;
        public short darkResistDownResist;
        public short chronoResistDownResist;
        public short allResistDownResist;
        public short allStasusDownResist;
        public short ignoreBuffResist;
        public short debuffResistDownResist;
        public List<PassiveSkillData> passiveSlillList;
    }

    // アイテム種別
    public enum ITEM_TYPE
    {
        /// <summary>
        /// Values are pinned explicitly from 0 to 8, so a stored integer keeps its meaning even if
        /// members are reordered in source. NONE = 0 is also what default(ITEM_TYPE) yields.
        /// </summary>
        NONE        = 0,    // なし
        CONSUM      = 1,    // 消費アイテム
        MATERIAL    = 2,    // 素材アイテム
        EVENT       = 3,    // イベントアイテム
        WEAPON      = 4,    // 武器アイテム
        ACCESSORY   = 5,    // アクセサリアイテム
        DUMMYSTONE  = 6,    // ダミーストーンアイテム
        INTENSIFY   = 7,    // 増強アイテム
        COOKING     = 8,    // 料理アイテム
    };

    // ショップ種別
    public enum SHOP_TYPE
    {
        /// <summary>
        /// SHOP_TYPE.ACCESSORY is 1 while ITEM_TYPE.ACCESSORY is 5, and SHOP_TYPE.COOKING is 2
        /// while ITEM_TYPE.COOKING is 8. Casting between the two enums by numeric value therefore
        /// mixes up categories.
        /// </summary>
        KINGDOM_MAGIC = 0,
        ACCESSORY     = 1,
        COOKING       = 2,
        ITEM          = 3,
    };

    // スロット種別
    public enum SLOT_TYPE
    {
        /// <summary>
        /// SLOT_TYPE_NONE = 0 is the default for an unset slot. The three non-zero kinds match by
        /// name the commandSlotNum, passiveSlotNum and multiSlotNum counts in MarshalAccessoryItem,
        /// but those counts are plain Int16 numbers, not SLOT_TYPE values.
        /// </summary>
        SLOT_TYPE_NONE    = 0,
        SLOT_TYPE_COMMAND = 1,
        SLOT_TYPE_PASSIVE = 2,
        SLOT_TYPE_MULTI   = 3,
    };

    // 特殊戦闘ルール
    public enum SPECIAL_BATTLE_RULE
    {
        /// <summary>
        /// These are plain sequential codes, not bit flags, so a single value names exactly one
        /// rule and rules cannot be OR-combined into one variable.
        /// </summary>
        INVINCIBILITY                   = 0,
        X_TURN_BATTLE_END               = 1,
        ADD_BUFF_ON_START_SELF_REGENE_1 = 2,
        DISABLE_MOVE                    = 3,
    };

    // 昇華種類
    public enum SUBLIMATION_TYPE
    {
        /// <summary>
        /// Numbering starts at 1, so default(SUBLIMATION_TYPE), which is 0, names no member.
        /// Casting a stored 0 to this enum yields an unnamed value rather than an exception.
        /// </summary>
        SKILLUP                 = 1,  //戦技
        COOPUP                  = 2,  //リンク技
        ELVEZOUP               = 3,  //戦技ゲージ
        OTHERUP                 = 4,  //その他
        ATB_GAUGEUP             = 5,  //ATBゲージ
        MPCUT                   = 6,  //MP消費量
        ELVEZO_GAUGEUP         = 7,  //戦技ゲージ増加
        DAMAGECUT               = 8,  //被ダメージ減少
        HEAL                    = 9,  //回復
        SUPPORT                 = 10, //補助
        ALWAYS_COOP             = 11, //常時リンク
        HEALTHY_SKILLUP         = 12, //初動強化
        DYING_SKILLUP           = 13, //起死回生
        CRITICAL_SKILLUP        = 14, //会心強化
        DAMAGE_SKILLUP          = 15, //ダメージ強化
        ELVEZO_SKILLUP         = 16, //戦技強化
        SUBLIMATION_SKILLUP     = 17, //昇華強化
        AUTOELVEZO_SKILLUP     = 18, //自動戦技
        PASSIVE                 = 19, //受動
    };

    /// <summary>
    /// メッセージページ送り
    /// </summary>
    public enum MessagePageSend
    {
        //ボタン送り
        Button = 0,
        //自動送り
        Auto = 1,
        //行送り
        Scroll = 2,
    }
    /// <summary>
    /// メッセージテキストスピード
    /// </summary>
    public enum MessageSpeed
    {
        //一瞬
        BLUK        = 0,
        //速い
        FAST        = 1,
        //やや速い
        LITTLE_FAST = 2,
        //普通
        NORMAL      = 3,
        //遅い
        SLOW        = 4,
        // 1行ずつ
        LINE        = 5,
    }
    /// <summary>
    /// メッセージ送りタイプ
    /// </summary>
    public enum MessageSend
    {
        // 文字送り
        Char = 0,
        // 行送り
        Line = 1,
        // ページ送り
        Page = 2,
    }
    /// <summary>
    /// メッセージ表示位置
    /// </summary>
    public enum MessagePosition
    {
        // 上
        Top = 0,
        // 中
        Center = 1,
        // 下
		Under = 2,
        // マニュアル
        Manual = 3,
    }

    /// <summary>
    /// マップジャンプタイプ
    /// </summary>
    public enum MapJumpType
    {
        //なし
        NONE = 0,
        //ワールドマップから
        WMAP,
        //タッチ
        TOUCH,
        //ドア
        DOOR,
        //トランスフォーム
        TRANS,
        //移動
        MOVE,
        //ドアSE
        DOOR_SE,
        //タッチ2 
        TOUCH2,
    };

    /// <summary>
    /// マップジャンプオブジェクトの種別
    /// </summary>
    public enum MapjumpObjectType
    {
        // エリア指定
        AREA = 0,
        // 地点指定
        POINT = 1,
    }

    /// <summary>
    /// 揺れの強さ
    /// </summary>
    public enum SHAKE_STRENGTH
    {
        /// <summary>
        /// With no explicit values, LARGE = 0, MEDIUM = 1 and SMALL = 2, so the number rises as the
        /// strength falls. For example, strength &lt; SHAKE_STRENGTH.MEDIUM is true only for LARGE.
        /// </summary>
        LARGE,
        MEDIUM,
        SMALL
    }

    /// <summary>
    /// Two cases, ONE_SHOT = 0 and LOOP = 1, so default(SHAKE_TYPE) is ONE_SHOT.
    /// </summary>
    public enum SHAKE_TYPE
    {
        ONE_SHOT,   // 1回
        LOOP        // ループ
    }

    /// <summary>
    /// 戦技システム効果タイミング種別
    /// </summary>
    public enum ELVEZO_SYSTEM_TIMING
    {
        // なし
        NONE      = 0,
        // 使用者影響
        USER      = 1,
        // 相手影響
        TARGET    = 2,
        // アイテム影響
        ITEM      = 3,
    };

    /// <summary>
    /// 戦技システム効果種別
    /// </summary>
    public enum ELVEZO_SYSTEM_TYPE
    {
        // なし
        NONE            = 0,
        // 戦技系列追加
        ADD_SEQUENCE    = 1,
        // すべての行動を変更する
        CHANGE_ALL      = 2,
        // 戦技ゲージの時間回復量を増やす
        TIME_EXTENSION  = 3,
        // 確定クリティカル
        ABSOLUTE_CRITICAL = 4,
        // ダメージ割合低下
        CUT_DAMAGE = 5,
        // 無効
        NOT_DAMAGE = 6,
        // カウンター効果
        COUNTER         = 7,
        // 戦技再生
        REPLAY_SEQUENCE = 8,
        // 弱体耐性
        IGNORE_DEBUFF   = 9,
        // リンク技連打
        LINK_COMBO      = 10,
        // 復帰カウンター
        REVIVAL_COUNTER = 11,
        // リセットされないタイマー
        COUNT_NO_RESET  = 12,
        // チェンジスペシャル
        CHANGE_SPECIAL  = 13,
        // すべての戦技の属性を変更
        CHANGE_ALL_ELEMENT = 14,
        // リンク技後即行動
        ACTIVE_AFTER_ACTION = 15,
        // アイテム使用時消費無し
        ITEM_NO_COST = 16,
        // 会心率アップ
        CRITICAL_UP = 17,
    };

    // エディタで扱う構造体たち-------------------------------------------------
    public struct ObjectParam
    {
        /// <summary>
        /// A bare wrapper around a list of strings, with no layout attribute. As a value type,
        /// copies share the same list, and default(ObjectParam) holds null.
        /// </summary>
        public List<string> param;
    }

    /// <summary>
    /// Pairs a group's own string list with one ObjectParam per member. Both lists start null in
    /// default(GroupParam), and copying the struct copies only the two list references, so edits
    /// through either copy show in both.
    /// </summary>
    public struct GroupParam
    {
        public List<string> param;
        public List<ObjectParam> memberList;
    }

    /// <summary>
    /// One candidate entry of a lot: item ID, count and chance. getNum and getRate are Int16, so
    /// neither can exceed 32767.
    /// </summary>
    public struct LotItemData
    {
        public Int32 itemId;    //アイテムID
        public Int16 getNum;    //獲得数
        public Int16 getRate;   //獲得確率
    }
    /// <summary>
    /// Holds a drop kind plus the list of LotItemData candidates, and nests the two enums that
    /// describe drop conditions. It has no layout attribute, and list is null in default(LotTable).
    /// </summary>
    public struct LotTable
    {
        /// <summary>
        /// Stored as a raw Int16, not as DROP_TYPE or DROP_FLG, so the struct itself does not fix
        /// which of the two nested enums the number belongs to.
        /// </summary>
        public Int16 dropType;
        public List<LotItemData> list;

        /// <summary>
        /// Marked [Flags] with one bit per condition, so several conditions combine with | and are
        /// tested with &amp;. For most members the bit index equals the matching DROP_TYPE value:
        /// TYPE_FIRE = 3 pairs with FIRE = 1 &lt;&lt; 3 = 8, and TYPE_RARE = 11 pairs with RARE = 1
        /// &lt;&lt; 11 = 2048. At index 9 the names differ: DROP_TYPE has TYPE_NOACTION where
        /// DROP_FLG has DEBUFFKILL.
        /// </summary>
        [Flags]
        public enum DROP_FLG
        {
            // なし
            NONE = 0,
            // 通常
            NORMAL = 1 << 0,
            // オーバーキル
            OVERKILL = 1 << 1,
            // ジャストガード
            JUST = 1 << 2,
            // 属性
            FIRE = 1 << 3,
            WATER = 1 << 4,
            HOLY = 1 << 5,
            DARK = 1 << 6,
            CHRONO = 1 << 7,
            // 戦技攻撃
            ELVEZO = 1 << 8,
            // デバフキル
            DEBUFFKILL = 1 << 9,
            // リンク技攻撃
            LINK = 1 << 10,
            // レア
            RARE = 1 << 11,
        }

        // ドロップシステムタイプ
        public enum DROP_TYPE
        {
            // 通常
            TYPE_NORMAL = 0,
            // オーバーキル
            TYPE_OVERKILL = 1,
            // ジャストガード
            TYPE_JUST = 2,
            // 属性
            TYPE_FIRE = 3,
            /// <summary>
            /// In DROP_TYPE, TYPE_MAX has no explicit value and becomes 12 after TYPE_RARE = 11. It
            /// therefore equals the number of real drop types and can size a per-type array. A new
            /// type added before it raises it automatically.
            /// </summary>
            TYPE_WATER = 4,
            TYPE_HOLY = 5,
            TYPE_DARK = 6,
            TYPE_CHRONO = 7,
            // 戦技攻撃
            TYPE_ELVEZO = 8,
            // ノーアクション
            TYPE_NOACTION = 9,
            // リンク攻撃
            TYPE_LINK = 10,
            // レア状態
            TYPE_RARE = 11,
            // 最大
            TYPE_MAX
        }
    }

    // アクセサリデータ
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct MarshalAccessoryItem
    {
        /// <summary>
        /// releaseFlg is a fixed 20-byte ANSI buffer, so it holds at most 19 characters plus the
        /// terminator. Size: 20 + four Int32 (16) = 36, nine Int16 (18) = 54, padded to 56 so the
        /// struct length is a multiple of 4. Putting strings first and going from wider to narrower
        /// fields leaves no gaps between the fields themselves.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string releaseFlg;
        /// <summary>
        /// The first five fields (releaseFlg, id, skillId, sellPrice, buyPrice) have the same order
        /// and types as MarshalItem, so the first 36 bytes line up between the two layouts.
        /// </summary>
        public Int32 id;                // id
        public Int32 skillId;           // スキルマスタのID
        public Int32 sellPrice;         // 売値
        public Int32 buyPrice;          // 買値
        public Int16 strength;          // 強化値
        public Int16 sublimationType1;  // 昇華種別1
        public Int16 sublimationType2;  // 昇華種別2
        public Int16 sublimationType3;  // 昇華種別3
        public Int16 multiSlotNum;      // 複合スロット数
        public Int16 commandSlotNum;    // コマンドスロット数
        public Int16 passiveSlotNum;    // パッシブスロット数
        /// <summary>
        /// buffType and value act as a pair, as in MarshalWeaponItem. Both are raw Int16 numbers,
        /// so any meaning given to a buff code lives outside this struct.
        /// </summary>
        public Int16 buffType;          // バフ種別
        public Int16 value;             // バフ量
    }

    // 自動戦技システムデータ
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct MarshalAutoElvezoSystemData
    {
        /// <summary>
        /// Layout: Int32 id, six floats and two Int16 codes make 4 + 24 + 4 = 32 bytes with no
        /// padding. type and removeType stay raw Int16 values rather than enums.
        /// </summary>
        public Int32 id;             //id
        public float value1;         // 効果値1
        public float value2;         // 効果値2
        public float hpBorder;       // HP境界判定値
        public float rate1;          // 確率1
        public float rate2;          // 確率2
        public float removeTime;     // 消費時間
        public Int16 type;           // 戦技システム種別
        public Int16 removeType;     // システム消費タイプ
    }

    // バトルアクションイベントタイミング
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct MarshalBattleActionEventTiming
    {
        /// <summary>
        /// argument1 takes 30 bytes, so eventTimingName starts at offset 30, which already meets
        /// its 2-byte alignment. The struct totals 32 bytes with no padding, and argument1 keeps at
        /// most 29 characters.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public string argument1;       // 引数1
        public Int16 eventTimingName;   // イベントタイミング
    }

    // 一時停止フラグ
    public enum PAUSE_FLAG
    {
        // アニメーター処理停止
        ANIMATOR = 0,
        // リジッドボディの動作停止
        RIGID_BODY,
        // イベント由来停止
        EVENT,
        // バトル由来
        BATTLE,
        // メニュー中
        MENU
    };

    // 行動データ
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct MarshalBattleActionSequenceData
    {
        /// <summary>
        /// A single-field record whose marshalled size is 4 bytes. A new field appended later
        /// shifts nothing before it.
        /// </summary>
        public Int32 id;              //  id
    }

    // 地理データ
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct MarshalBraveStoryGeographyData
    {
        /// <summary>
        /// id (4), floorId (16) and graphicName (20) reach 40 bytes, and the four Int32 progress
        /// conditions end the struct at 56. floorId has the same 16-character width as
        /// MarshalFloorDataInfo.id, so a full-length floor ID from one fits the other.
        /// </summary>
        public Int32 id;              //  id
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string floorId;        //  床ID
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string graphicName;    //  画像名
        public Int32 progress1;       //  条件1
        public Int32 progress2;       //  条件2
        public Int32 progress3;       //  条件3
        public Int32 progress4;       //  条件4
    }


    // エネミーキャラクターデータ
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct MarshalEnemyCharacter
    {
        /// <summary>
        /// Ordered as one Int32, ten floats and three Int32 (56 bytes), then 53 Int16 fields ending
        /// at offset 162, then two bools. By default the marshaller treats each bool as a 4-byte
        /// value, so the Int16 run is padded to 164 and the bools end the struct at 172. Changing
        /// either bool's marshalling or adding one Int16 changes every later offset.
        /// </summary>
        public Int32 id;                    // ID
        public float scale;                 // スケール(倍率)
        public float effectScale;           // エフェクトスケール(倍率)
        public float moveSpeed;             // 移動速度
        /// <summary>
        /// battleMoveSpeed is kept separate from moveSpeed, and encountMoveSpeed further down is a
        /// third speed, so each movement context reads its own field.
        /// </summary>
        public float battleMoveSpeed;       // バトル中の移動速度
        public float range;                 // 接触
        public float attackDistance;        // 索敵範囲(遠)
        public float viewAngle;             // 視野角
        public float cautionRange;          // 索敵範囲(近)
        public float moveFrequency;         // 行動ランダム率
        public float encountMoveSpeed;      // エンカウント強制移動時の速度
        public Int32 AIid;                  // 行動AI
        public Int32 dropItemId;            // ドロップテーブルID
        public Int32 exp;                   // 経験値
        public Int16 activeInitialValue;    // アクティブ初期値
        public Int16 activeSpeed;           // アクティブ加速度
        public Int16 critical;              // 会心攻撃発生率
        public Int16 avoid;                 // 会心回避発生率
        public Int16 mass;                  // 質量
        public Int16 deathType;             // 死亡時タイプ
        public Int16 fireResist;            // 火耐性
        public Int16 waterResist;           // 水耐性
        public Int16 holyResist;            // 聖耐性
        public Int16 darkResist;            // 闇耐性
        public Int16 chronoResist;          // 時空耐性
        /// <summary>
        /// Unlike MarshalPlayerCharacter, this record has no sealedResist, momentDownResist or
        /// elvezoGaugeSpeedDownResist, so the resist runs of the two character records do not share
        /// offsets.
        /// </summary>
        public Int16 slipResist;            // スリップ耐性
        public Int16 palsyResist;           // 麻痺耐性
        public Int16 confuResist;           // 混乱耐性
        public Int16 stoneResist;           // 石化耐性
        public Int16 freezeResist;          // 凍結耐性
        public Int16 stopResist;            // 時間停止耐性
        public Int16 stunResist;            // スタン耐性
        public Int16 deathResist;           // 死耐性
        public Int16 atkDownResist;         // 攻撃力低下耐性
        public Int16 defDownResist;         // 防御力低下耐性
        public Int16 spdDownResist;         // スピード低下耐性
        public Int16 magicDefDownResist;    // 魔法防御低下耐性
        public Int16 fireResistDownResist;  // 火属性防御低下耐性
        public Int16 waterResistDownResist; // 水属性防御低下耐性
        public Int16 holyResistDownResist;  // 聖属性防御低下耐性
        public Int16 darkResistDownResist;  // 闇属性防御低下耐性
        public Int16 chronoResistDownResist;// 時空属性防御低下耐性
        public Int16 allResistDownResist;   // 全耐性ダウン耐性
        public Int16 allStatusDownResist;   // 全ステータスダウン耐性
        public Int16 ignoreBuffResist;      // バフ無効耐性
        public Int16 debuffResistDownResist;// デバフ耐性低下耐性
        /// <summary>
        /// The 21 ...InvalidTime fields mirror, one for one and in the same order, the 21 resists
        /// from slipResist to debuffResistDownResist. A resist added to one run needs its partner
        /// in the other at the matching position.
        /// </summary>
        public Int16 slipInvalidTime;       // スリップ無効時間
        public Int16 palsyInvalidTime;      // 麻痺無効時間
        public Int16 confuInvalidTime;      // 混乱無効時間
        public Int16 stoneInvalidTime;      // 石化無効時間
        public Int16 freezeInvalidTime;     // 凍結無効時間
        public Int16 stopInvalidTime;       // 時間停止無効時間
        public Int16 stunInvalidTime;       // スタン無効時間
        public Int16 deathInvalidTime;      // 死無効時間
        public Int16 atkDownInvalidTime;    // 攻撃力低下無効時間
        public Int16 defDownInvalidTime;    // 防御力低下無効時間
        public Int16 spdDownInvalidTime;    // スピード低下無効時間
        public Int16 magicDefDownInvalidTime;// 魔法防御低下無効時間
        public Int16 fireResistDownInvalidTime;     // 火属性防御低下無効時間
        public Int16 waterResistDownInvalidTime;    // 水属性防御低下無効時間
        public Int16 holyResistDownInvalidTime;     // 聖属性防御低下無効時間
        public Int16 darkResistDownInvalidTime;     // 闇属性防御低下無効時間
        public Int16 chronoResistDownInvalidTime;   // 時空属性防御低下無効時間
        public Int16 allResistDownInvalidTime;      // 全耐性ダウン無効時間
        public Int16 allStatusDownInvalidTime;      // 全ステータスダウン無効時間
        public Int16 ignoreBuffInvalidTime;         // バフ無効の無効時間
        public Int16 debuffResistDownInvalidTime;   // デバフ耐性低下無効時間
        public bool ignoreDamageTurn;       // ダメージターンを無くす
        public bool ignorePushOut;          // 弾かれなくなる
    }

    // 交換アイテムテーブルデータ
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct MarshalExchangeItemData
    {
        /// <summary>
        /// Size: releaseFlg (20), five Int32 (20) to 40, four Int16 (8) to 48, with no padding.
        /// needMaterialIdN pairs with needNumN by suffix, so a recipe is described by at most four
        /// material slots.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string releaseFlg;
        public Int32 sellItemId;        // 入手アイテムID
        public Int32 needMaterialId1;   // 必要素材アイテムID1
        public Int32 needMaterialId2;   // 必要素材アイテムID2
        public Int32 needMaterialId3;   // 必要素材アイテムID3
        public Int32 needMaterialId4;   // 必要素材アイテムID4
        /// <summary>
        /// releaseProgress is an Int32 like the SCENARIO_PROGRESS values, whose chapters sit 100000
        /// apart and would not fit in an Int16.
        /// </summary>
        public Int32 releaseProgress;   // 解放進捗
        public Int16 needNum1;          // 必要素材数1
        public Int16 needNum2;          // 必要素材数2
        public Int16 needNum3;          // 必要素材数3
        public Int16 needNum4;          // 必要素材数4
    }

    // 床データ
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct MarshalFloorDataInfo
    {
        /// <summary>
        /// id is a 16-byte ANSI buffer holding at most 15 characters. Worked size: 16 + three Int32
        /// (12) = 28, eleven floats from aimPosX through lookAtPosDistance (44) = 72, three Int16
        /// (6) = 78, two padding bytes to 80, then reverb and farClip end at 88.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string id;       // 床ID
        /// <summary>
        /// switchMinProgress and switchMaxProgress bound a range of progress values. The struct
        /// does not fix whether either end is inclusive.
        /// </summary>
        public int switchMinProgress;       // 床状態切り替え最小進捗
        public int switchMaxProgress;       // 床状態切り替え最大進捗
        public int messageId;               // メッセージID
        public float aimPosX;   // 注視点X
        public float aimPosY;   // 注視点Y
        public float aimPosZ;   // 注視点Z
        public float rotateX;   // 回転X
        public float rotateY;   // 回転Y
        public float rotateZ;   // 回転Z
        public float positionX; // 位置X
        public float positionY; // 位置Y
        public float positionZ; // 位置Z
        public float fieldView; // 視野角
        public float lookAtPosDistance;     // 注視点距離
        public Int16 type;                  // 床タイプ
        public Int16 groundType;            // 足音等の地形情報
        public Int16 projectionType;        // 床カメラ投影法タイプ
        /// <summary>
        /// Because only three Int16 fields come before it, reverb would fall on offset 78. Pack = 4
        /// still aligns a float to 4, so two padding bytes move it to 80.
        /// </summary>
        public float reverb;                // リバーブパラメータ
        public float farClip;               // ファークリップ
    }

    // 増強アイテム
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct MarshalIntensifyItem
    {
        /// <summary>
        /// Size: 20 + three Int32 (12) + four Int16 (8) = 40 bytes. The four up... fields use the
        /// same names and order as the up... run in MarshalWeaponItem.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string releaseFlg;
        public Int32 id;                        // id
        public Int32 sellPrice;                 // 売値
        public Int32 buyPrice;                  // 買値
        public Int16 upPhysicalAtk;             // 物理攻撃力加算値
        public Int16 upMagicAtk;                // 魔術攻撃力加算値
        public Int16 upPhysicalDef;             // 物理防御力加算値
        public Int16 upMagicDef;                // 魔術防御力加算値
    }

    // アイテムデータ
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct MarshalItem
    {
        /// <summary>
        /// Size: releaseFlg (20) plus four Int32 (16) = 36 bytes. This is the common prefix that
        /// MarshalAccessoryItem extends.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string releaseFlg;
        public Int32 id;                        // id
        public Int32 skillId;                   // スキルのID
        public Int32 sellPrice;                 // 売値
        public Int32 buyPrice;                  // 買値
    }

    // マテリアデータ
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct MarshalMateria
    {
        /// <summary>
        /// Unlike MarshalItem, the fourth Int32 here is equipCharId rather than buyPrice, so the
        /// two layouts cannot be read through each other. Size: 20 + 16 = 36, nine Int16 (18) to
        /// 54, padded to 56, two floats to 64, and a 4-byte default bool to 68.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string releaseFlg;
        public Int32 id;                        // id
        public Int32 skillId;                   // スキルのID
        public Int32 sellPrice;                 // 売値
        public Int32 equipCharId;               // 装備可能キャラ
        public Int16 type;                      // マテリア種別
        public Int16 sublimationType;           // 昇華タイプ
        public Int16 needLv;                    // 必要レベル
        /// <summary>
        /// buffType/value, buffType2/value2 and buffType3/value3 pair by suffix. The first pair has
        /// no 1 in its names even though its comments say 1.
        /// </summary>
        public Int16 buffType;                  // バフ種別1
        public Int16 value;                     // バフ量1
        public Int16 buffType2;                 // バフ種別2
        public Int16 value2;                    // バフ量2
        public Int16 buffType3;                 // バフ種別3
        public Int16 value3;                    // バフ量3
        public float attenuationRate;           // 減衰率
        public float randValue;                 // ランダム値
        /// <summary>
        /// canSublimation is the only bool and comes last, so it takes its default 4-byte
        /// marshalled form without disturbing any earlier offset.
        /// </summary>
        public bool  canSublimation;            // 昇華可能か
    }

    // NPCキャラクターデータ
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct MarshalNPCCharacter
    {
        /// <summary>
        /// Size: 4 + 4 + 4 + 2 = 14 bytes, padded to 16. range is an Int16 here, whereas
        /// MarshalEnemyCharacter.range is a float, so the two cannot share code that assumes one
        /// type.
        /// </summary>
        public Int32 id;                    // ID
        public float scale;                 // スケール
        public float moveSpeed;             // 移動速度
        public Int16 range;                 // 範囲
    }

    // プレイヤーキャラクターデータ
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct MarshalPlayerCharacter
    {
        /// <summary>
        /// Layout: Int32 id and three floats (16 bytes), followed only by Int16 fields, 59 of them
        /// from position to evoLv8 (118 bytes). They end at 134, and the struct is padded to 136.
        /// </summary>
        public Int32 id;                    // ID
        public float scale;                 // スケール
        public float moveSpeed;             // 移動速度
        public float battleMoveSpeed;       // 戦闘での移動速度
        public Int16 position;              // 配置場所
        public Int16 activeInitialValue;    // アクティブ初期値
        public Int16 activeSpeed;           // アクティブ加速度
        public Int16 critical;              // 会心攻撃発生率
        public Int16 avoid;                 // 会心回避発生率
        public Int16 mass;                  // 質量
        public Int16 fireResist;            // 火耐性
        public Int16 waterResist;           // 水耐性
        public Int16 holyResist;            // 聖耐性
        public Int16 darkResist;            // 闇耐性
        public Int16 chronoResist;          // 時空耐性
        public Int16 slipResist;            // スリップ耐性
        public Int16 palsyResist;           // 麻痺耐性
        public Int16 confuResist;           // 混乱耐性
        public Int16 stoneResist;           // 石化耐性
        public Int16 freezeResist;          // 凍結耐性
        public Int16 stopResist;            // 時間停止耐性
        /// <summary>
        /// sealedResist appears only in the player record. The enemy record goes straight from
        /// stopResist to stunResist.
        /// </summary>
        public Int16 sealedResist;          // 封印耐性
        public Int16 stunResist;            // スタン耐性
        public Int16 deathResist;           // 死耐性
        public Int16 atkDownResist;         // 攻撃力低下耐性
        public Int16 defDownResist;         // 防御力低下耐性
        public Int16 spdDownResist;         // スピード低下耐性
        public Int16 momentDownResist;      // モーメント低下耐性
        public Int16 elvezoGaugeSpeedDownResist; // 戦技ゲージ速度低下耐性
        public Int16 magicDefDownResist;    // 魔法防御低下耐性
        public Int16 fireResistDownResist;  // 火属性防御低下耐性
        public Int16 waterResistDownResist; // 水属性防御低下耐性
        public Int16 holyResistDownResist;  // 聖属性防御低下耐性
        public Int16 darkResistDownResist;  // 闇属性防御低下耐性
        public Int16 chronoResistDownResist;// 時空属性防御低下耐性
        public Int16 allResistDownResist;   // 全耐性ダウン耐性
        public Int16 allStatusDownResist;   // 全ステータスダウン耐性
        public Int16 ignoreBuffResist;      // バフ無効耐性
        public Int16 debuffResistDownResist;// デバフ耐性低下耐性
        /// <summary>
        /// openLvN, typeN and evoLvN share suffixes 1 to 8. The eight slots are stored as three
        /// parallel runs of eight rather than eight grouped records, so adding a ninth slot needs
        /// one field in each run and shifts every offset after the first insertion.
        /// </summary>
        public Int16 openLv1;               // 技の開放Lv
        public Int16 openLv2;               // 技の開放Lv
        public Int16 openLv3;               // 技の開放Lv
        public Int16 openLv4;               // 技の開放Lv
        public Int16 openLv5;               // 技の開放Lv
        public Int16 openLv6;               // 技の開放Lv
        public Int16 openLv7;               // 技の開放Lv
        public Int16 openLv8;               // 技の開放Lv
        public Int16 type1;                 // 技の解放タイプ
        public Int16 type2;                 // 技の解放タイプ
        public Int16 type3;                 // 技の解放タイプ
        public Int16 type4;                 // 技の解放タイプ
        public Int16 type5;                 // 技の解放タイプ
        public Int16 type6;                 // 技の解放タイプ
        public Int16 type7;                 // 技の解放タイプ
        public Int16 type8;                 // 技の解放タイプ
        public Int16 evoLv1;                // 技の進化Lv
        public Int16 evoLv2;                // 技の進化Lv
        public Int16 evoLv3;                // 技の進化Lv
        public Int16 evoLv4;                // 技の進化Lv
        public Int16 evoLv5;                // 技の進化Lv
        public Int16 evoLv6;                // 技の進化Lv
        public Int16 evoLv7;                // 技の進化Lv
        public Int16 evoLv8;                // 技の進化Lv
    }

    // プレゼント獲得テーブル
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct MarshalPresentData
    {
        /// <summary>
        /// Four fixed slots laid out as parallel runs: getItemIdN, getItemNumN and getItemRateN
        /// share suffix N. Size: four Int32 (16) + nine Int16 (18) = 34, padded to 36. Unlike
        /// LotTable, which holds a list of LotItemData, this record caps a table at four entries.
        /// </summary>
        public Int32 getItemId1;    //獲得アイテムID1
        public Int32 getItemId2;    //獲得アイテムID2
        public Int32 getItemId3;    //獲得アイテムID3
        public Int32 getItemId4;    //獲得アイテムID4
        public Int16 getItemNum1;   //獲得数1
        public Int16 getItemNum2;   //獲得数2
        public Int16 getItemNum3;   //獲得数3
        public Int16 getItemNum4;   //獲得数4
        public Int16 getItemRate1;  //獲得確率1
        public Int16 getItemRate2;  //獲得確率2
        public Int16 getItemRate3;  //獲得確率3
        public Int16 getItemRate4;  //獲得確率4
        public Int16 dropType;      //ドロップタイプ
    }

    // 戦技システムデータ
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct MarshalElvezoSystemData
    {
        /// <summary>
        /// Size: two Int32 and two floats (16), three Int16 (6) to 22, padded to 24, then isOverlap
        /// and isCoop as 4-byte default bools end at 32.
        /// </summary>
        public Int32 id;                        // 識別ID
        public Int32 skillId;                   // スキルID
        public float value;                     // 効果値
        public float value2;                    // 効果値2
        public Int16 type;                      // 戦技システム種別
        public Int16 timing;                    // 効果発動タイミング
        /// <summary>
        /// priority is a raw Int16. The struct does not say whether lower or higher numbers win.
        /// </summary>
        public Int16 priority;                  // 優先順位
        public bool isOverlap;                  // 重ねがけ可能かどうか
        public bool isCoop;                     // リンク能力か
    }

    // スキルデータ
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct MarshalSkillData
    {
        /// <summary>
        /// Size: fourteen Int32 (56), fifteen Int16 (30) to 86, padded to 88, and three 4-byte
        /// default bools to 100. The ch1_, ch2_ and ch3_ fields form three parallel sets. Each set
        /// has two spend values, two spend resources, an active initial value and a gauge addition.
        /// All Int32 spend values come before the Int16 fields, so one set's data is not stored
        /// contiguously.
        /// </summary>
        public Int32 usedCharaId1;              //使用キャラID1
        public Int32 usedCharaId2;              //使用キャラID2
        public Int32 usedCharaId3;              //使用キャラID3
        public Int32 needSkillId1;              //必要スキルID1
        public Int32 needSkillId2;              //必要スキルID2
        public Int32 needSkillId3;              //必要スキルID3
        public Int32 id;                        //ID
        public Int32 elvezoId;                 //戦技ID
        /// <summary>
        /// SpendValueN pairs with SpendResN of the same ch prefix and suffix: for example
        /// ch2_SpendValue1 goes with ch2_SpendRes1.
        /// </summary>
        public Int32 ch1_SpendValue1;           //消費量1 ch1
        public Int32 ch1_SpendValue2;           //消費量2 ch1
        public Int32 ch2_SpendValue1;           //消費量1 ch2
        public Int32 ch2_SpendValue2;           //消費量2 ch2
        public Int32 ch3_SpendValue1;           //消費量1 ch3
        public Int32 ch3_SpendValue2;           //消費量2 ch3
        public Int16 usedPlace;                 //使用場所
        public Int16 target;                    //対象
        public Int16 detective;                 //判定
        public Int16 ch1_SpendRes1;             //消費リソース1 ch1
        public Int16 ch1_SpendRes2;             //消費リソース2 ch1
        public Int16 ch2_SpendRes1;             //消費リソース1 ch2
        public Int16 ch2_SpendRes2;             //消費リソース2 ch2
        public Int16 ch3_SpendRes1;             //消費リソース1 ch3
        public Int16 ch3_SpendRes2;             //消費リソース2 ch3
        public Int16 ch1_activeInitialValue;    //アクティブ初期値 ch1
        public Int16 ch2_activeInitialValue;    //アクティブ初期値 ch2
        public Int16 ch3_activeInitialValue;    //アクティブ初期値 ch3
        public Int16 ch1_elvezoAdditionValue;  //戦技ゲージ加算値 ch1
        public Int16 ch2_elvezoAdditionValue;  //戦技ゲージ加算値 ch2
        public Int16 ch3_elvezoAdditionValue;  //戦技ゲージ加算値 ch3
        public bool shadowAvoid;                //かげろう回避
        public bool magicReflection;            //魔法反射
        public bool damageMultiHit;             //多段ヒット
    }

    // 昇華データ
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct MarshalSublimationData
    {
        /// <summary>
        /// Size: Int32 id plus two Int16 fields = 8 bytes, with no padding.
        /// </summary>
        public Int32 id;                // 昇華ID
        public Int16 type;              // 昇華タイプ
        public Int16 maxAdditionNum;    // 最大加算数
    }

    // ウェポンデータ
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct MarshalWeaponItem
    {
        /// <summary>
        /// releaseFlg (20) and model (12) open the layout. model therefore keeps at most 11
        /// characters. Then six Int32 (24) reach 56 and nineteen Int16 (38) reach 94, padded to 96.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string releaseFlg;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 12)]
        public string model;
        public Int32 id;                        // id
        public Int32 skillId;                   // スキルのID
        public Int32 equipCharId;               // 装備キャラ
        public Int32 sellPrice;                 // 売値
        public Int32 buyPrice;                  // 買値
        /// <summary>
        /// element is stored as an Int32 here, whereas LastStatus.element is typed ELEMENT, so
        /// moving the value between them needs a cast.
        /// </summary>
        public Int32 element;                   // 属性
        /// <summary>
        /// The four stats repeat in the same order (physicalAtk, magicAtk, physicalDef, magicDef)
        /// across the base, up... and max... runs. Reading them by index relies on that order
        /// staying the same in all three runs.
        /// </summary>
        public Int16 physicalAtk;               // 物理攻撃力
        public Int16 magicAtk;                  // 魔術攻撃力
        public Int16 physicalDef;               // 物理防御力
        public Int16 magicDef;                  // 魔術防御力
        public Int16 upPhysicalAtk;             // 物理攻撃力加算値
        public Int16 upMagicAtk;                // 魔術攻撃力加算値
        public Int16 upPhysicalDef;             // 物理防御力加算値
        public Int16 upMagicDef;                // 魔術防御力加算値
        public Int16 maxPhysicalAtk;            // 物理攻撃力上限
        public Int16 maxMagicAtk;               // 魔術攻撃力上限
        public Int16 maxPhysicalDef;            // 物理防御力上限
        public Int16 maxMagicDef;               // 魔術防御力上限
        public Int16 fireResist;                // 耐性
        public Int16 waterResist;               // 耐性
        public Int16 holyResist;                // 耐性
        public Int16 darkResist;                // 耐性
        public Int16 chronoResist;              // 耐性
        public Int16 buffType;                  // バフ種別
        public Int16 value;                     // バフ量
    }

    // ゲーム内メッセージデータのヘッダ記述データ用
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct MessageData
    {
        /// <summary>
        /// id holds at most 7 characters in its 8-byte buffer. With the Int16 stringSize the struct
        /// is 10 bytes, padded to 12.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
        public string id;           // id
        public Int16 stringSize;    // 文字数
    }

    // エディタで扱う構造体たち-------------------------------------------------

    /// <summary>
    /// ギミックカメラのパラメータを扱う構造体
    /// </summary>
    [StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
    public struct GimmickCameraParams
    {
        /// <summary>
        /// id (20) and uniqueId (16) take the first 36 bytes. Vector3 is three floats, so the five
        /// vectors add 60 and reach 96. Three floats reach 108, and cameraMoveType brings the total
        /// to 110, padded to 112.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string id;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string uniqueId;
        public Vector3 pos;
        public Vector3 rot;
        public Vector3 scale;
        public Vector3 aimPos;
        public Vector3 cameraRot;
        public float distance;
        public float fieldView;
        public float cameraMoveTime;
        public short cameraMoveType;
    }

    /// <summary>
    /// common comes first, so memberCount's offset equals the marshalled size of BaseGroupParams
    /// and moves whenever that type's layout changes. ItemBoxGroup and SavePointGroup use the same
    /// two-field shape.
    /// </summary>
    [StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
    public struct GimmickGroup
    {
        public BaseGroupParams common;
        public int memberCount;
    }

    /// <summary>
    /// ギミックオブジェクトのパラメータを扱う構造体
    /// </summary>
    [StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
    public struct GimmickObjectParams
    {
        /// <summary>
        /// id (20) and uniqueId (16) fix the first 36 bytes, the same prefix as
        /// GimmickCameraParams, ItemBoxObjectParams, MapJumpObjectParams and NPCObjectParams.
        /// Everything from initState onward sits after common and so shifts whenever
        /// BaseObjectParameters changes size.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string id;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string uniqueId;
        public BaseObjectParameters common;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string initState;
        public Vector3 pos;
        public Vector3 rot;
        public Vector3 scale;
        /// <summary>
        /// enableConditions is an Int16 followed by a float, so two padding bytes sit between it
        /// and noActionTime.
        /// </summary>
        public short enableConditions;

        public float noActionTime;
        public float enableWait;

        /// <summary>
        /// reactionNumType is another Int16 followed by a float, which adds two more padding bytes
        /// before reactionRange.
        /// </summary>
        public short reactionNumType;                     //  探索反応回数
        public float reactionRange;                       //  探索反応距離
        public float reactionAngle;                       //  探索反応角度
    };

    [StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
    public struct ItemBoxGroup
    {
        public BaseGroupParams common;
        public int memberCount;
    }

    /// <summary>
    /// アイテムボックスオブジェクトのパラメータを扱う構造体
    /// </summary>
    [StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
    public struct ItemBoxObjectParams
    {
        /// <summary>
        /// Shares the id, uniqueId, common, pos, rot, scale and enableConditions sequence with
        /// GimmickObjectParams but has no initState, so the offset of pos differs between the two.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string id;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string uniqueId;
        public BaseObjectParameters common;
        public Vector3 pos;
        public Vector3 rot;
        public Vector3 scale;
        /// <summary>
        /// As in GimmickObjectParams, this Int16 before a float leaves two padding bytes.
        /// </summary>
        public short enableConditions;
        public float reactionRange;
        public float reactionAngle;
    };

    /// <summary>
    /// Unlike GimmickGroup, ItemBoxGroup and SavePointGroup, this struct is marked [Serializable],
    /// so Unity and .NET serializers treat it as serializable data. It carries only common, with no
    /// member count.
    /// </summary>
    [Serializable, StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
    public struct MapJumpGroup
    {
        public BaseGroupParams common;
    }

    /// <summary>
    /// マップジャンプオブジェクトのパラメータを扱う構造体
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct MapJumpObjectParams
    {
        /// <summary>
        /// There is no common block, so every offset depends only on this struct. The six strings
        /// total 20 + 16 + 20 + 16 + 16 + 8 = 96 bytes, the three Vector3 add 36 to reach 132, and
        /// jumpType reaches 134, padded to 136.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string id;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string uniqueId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string soundName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string jumpMapName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string jumpToTransform;
        /// <summary>
        /// collisionType keeps at most 7 characters. jumpMapName and jumpToTransform each keep at
        /// most 15.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
        public string collisionType;
        public Vector3 pos;
        public Vector3 rot;
        public Vector3 scale;
        /// <summary>
        /// jumpType is a raw Int16. Its numbers line up with MapJumpType only if the data was
        /// written that way, since the struct does not use the enum type.
        /// </summary>
        public short jumpType;
    };

    /// <summary>
    /// NPCグループのパラメータを扱う構造体
    /// </summary>
    [StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
    [Serializable]
    public struct NPCGroup
    {
        /// <summary>
        /// Marked [Serializable] like MapJumpGroup. moveRange and moveCenterPos come after common,
        /// so their offsets depend on the marshalled size of BaseGroupParams.
        /// </summary>
        public BaseGroupParams common;
        public float moveRange;                 // NPCの移動範囲
        public Vector3 moveCenterPos;           // NPC移動範囲の中心位置
    }

    /// <summary>
    /// NPCオブジェクトのパラメータを扱う構造体
    /// </summary>
    [StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
    public struct NPCObjectParams
    {
        /// <summary>
        /// Unlike GimmickObjectParams, there is no scale field, so rot is followed directly by
        /// enableConditions.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string id;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string uniqueId;
        public BaseObjectParameters common;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string initState;                // 初期ステート名称

        public Vector3 pos;                 // location
        public Vector3 rot;                 // rotation
        public short enableConditions;          // 動作可能条件
        /// <summary>
        /// invalidCol follows an Int16, so two padding bytes precede it, and as a
        /// default-marshalled bool it takes 4 bytes.
        /// </summary>
        public bool invalidCol;                 // 反応領域無効化フラグ
    };

    /// <summary>
    /// Same layout as GimmickGroup and ItemBoxGroup: common, then an Int32 memberCount whose offset
    /// depends on the size of BaseGroupParams.
    /// </summary>
    [StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
    public struct SavePointGroup
    {
        public BaseGroupParams common;
        public int memberCount;
    }

    /// <summary>
    /// Has no layout attribute or MarshalAs, so mapName is an ordinary string with no length limit,
    /// unlike the fixed-width names in the marshalled structs. Its default has mapName null, pos at
    /// the origin and isVisible false.
    /// </summary>
    public struct NextFloorDataInfo
    {
        public string mapName;
        public Vector3 pos;     //位置
        public bool isVisible;  //床が見えるか
    };

    // カメラ投影法の種類
    enum PROJECTION_TYPE
    {
        /// <summary>
        /// Declared with no access modifier, so the enum is internal to its assembly. Starting at 1
        /// makes ORTHOGRAPHIC 2 and leaves 0, the default value, without a name.
        /// </summary>
        PERSPECTIVE = 1,    //遠近法
        ORTHOGRAPHIC        //正射投影
    };
} // namespace Elvezo
