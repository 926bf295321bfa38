/*
 * Holds one character's battle and field state. Properties and methods read and write three
 * records: the saved status (base stats, current HP/MP, equipment, materia slots, buff and debuff
 * lists), the per-character parameter record read by most Base* accessors, and lastStatus, which
 * the battle-facing properties read and write. Most methods that change equipment, materia, buffs
 * or debuffs end by calling CalcParameter.RecalcParameter(this). Skill availability is built in
 * stages: UpdateCommandSkill lays down the normal attack and equipped command materia,
 * UpdateCoopSkill can then append cooperative skills that depend on other party members' lists,
 * and UpdateSkillEffect derives effect ids from whatever list results. Buff and debuff lists are
 * created on first use by the query and mutation methods.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Elvezo
{
public class CharacterParameter
{
    #region パブリック変数

    //--- ステータス
    public CharacterStatus  charaStatus;    // キャラクターの現在ステータス
    /// <summary>
    /// Name falls back to this. For ids outside 1–7 it is the only source, and for ids 1–7 it is
    /// used when the save data gives back an empty name.
    /// </summary>
    public string displayName;          // 表示名
    /// <summary>
    /// The adjusted stat record behind most battle properties below: their getters read it and
    /// their setters write it, while the Base* counterparts read charaStatus.baseStatus or
    /// playerParams instead. MaxHp and MaxMp also live here, so the HP/MP caps come from this
    /// record and not from the base maximums.
    /// </summary>
    public LastStatus lastStatus;
    public PlayerCharacter  playerParams;   // プレイヤーのパラメータ

    // 使用可能スキルリスト(戦技、通常スキル、連携技)
    public System.Collections.Generic.List<CommandSkill> commandSkillList;

    // スキル効果一覧
    public List<string> skillEffectIdList;

    // 戦闘パラメータ
    public float    range;      // リーダーから自分までの許容範囲
    public float    attackDistance; // 突撃を開始する距離

    // フィールドパラメータ
    public float    viewAngle;  // 視野範囲
    public float    cautionRange; // 警戒範囲

    // 撃破後ドロップするアイテムID
    public int dropItemId = 0;

    // 現在位置を保持しておく
    public BattleUiSaveCursor uiSaveCursor;

    /// <summary>
    /// One entry of commandSkillList. UpdateCommandSkill writes uniqueItemId 0 for the normal
    /// attack and the materia's unique id for command skills. UpdateCoopSkill writes 0 with isCoop
    /// true. In this class isBattle is false only on cooperative entries whose partners are not all
    /// on the field.
    /// </summary>
    public struct CommandSkill
    {
        public short uniqueItemId;
        public int skillId;
        public bool isCoop; // 連携技判定
        public bool isBattle;   // 戦闘使用可、不可
    }

    #endregion

	#region コンストラクタ

    /// <summary>
    /// Runs the materia block's Initialize before anything else touches the slots, because the rest
    /// of the class indexes materiaSlot 0–11 directly without checking it first.
    /// </summary>
    public CharacterParameter()
    {
        charaStatus.materia.Initialize();
    }

	#endregion

	#region プロパティ

    public bool IsPlayer
    {
        // True only for ids 1 through 7. Name and UpdateCommandSkill test the same range directly
        // instead of calling this.
        get { return (CharaId >= 1 && CharaId <= 7); }
    }


    public int CharaId
    {
        // Reads the id from baseStatus. UpdateCoopSkill keys on playerParams.id instead, so the
        // two records are expected to carry the same id.
        get { return charaStatus.baseStatus.id; }
    }


    public int Level
    {
        get { return charaStatus.baseStatus.lv; }
    }
    
    public string Name
    {
        get 
        {
            // Only ids 1–7 consult the save data, so a saved name wins for them, and an empty
            // result falls through to displayName. Example: id 3 with an empty saved name returns
            // displayName, and id 40 never calls SaveDataManager.
            if (1 <= charaStatus.baseStatus.id && charaStatus.baseStatus.id <= 7)
            {
                string str = SaveDataManager.GetCharacterName(charaStatus.baseStatus.id);
                if (!str.IsNullOrEmpty())
                {
                    return str;
                }
            }

            return displayName;
        }
    }


    // HP

    public int Hp
    {
        get { return charaStatus.fluStatus.hp; }
        // No lower bound is enforced. A value above MaxHp re-enters this setter with MaxHp, and
        // that second pass stops because the value now equals the cap. Example: MaxHp 200, Hp =
        // 250 stores 250 and then rewrites 200. Negative values are stored as given.
        set
        {
            charaStatus.fluStatus.hp = value;
            if (MaxHp < Hp)
            {
                Hp = MaxHp;
            }
        }
    }

    /// <summary>
    /// 素のHP上限。レベルアップで上げるのはこちらなので注意。バトルではMaxHpを使用する。
    /// </summary>
    public int BaseMaxHp
    {
        get { return charaStatus.baseStatus.maxHp; }
        // This setter writes only the base record. It leaves current HP and lastStatus.maxHp as
        // they are, so the battle cap does not move here.
        set { charaStatus.baseStatus.maxHp = value; }
    }

    public int MaxHp
    {
        get { return lastStatus.maxHp; }
        // Changing the cap pulls current HP down when HP now exceeds it, but never raises HP.
        // Example: with Hp 180, MaxHp = 150 leaves Hp at 150, while MaxHp = 300 leaves Hp at 180.
        set 
        {
            lastStatus.maxHp = value;
            if (MaxHp < Hp)
            {
                Hp = MaxHp;
            }
        }
    }

    // MP

    public short Mp
    {
        get { return charaStatus.fluStatus.mp; }
        // Same clamp-to-cap pattern as Hp, on a short. A value over MaxMp re-enters once with
        // MaxMp, and there is no lower bound.
        set
        {
            charaStatus.fluStatus.mp = value;
            if (MaxMp < Mp)
            {
                Mp = MaxMp;
            }
        }
    }

    public short BaseMaxMp
    {
        get { return charaStatus.baseStatus.maxMp; }
        // Like BaseMaxHp, this writes only the base record. Current MP and the MaxMp cap are left
        // unchanged.
        set { charaStatus.baseStatus.maxMp = value; }
    }

    public short MaxMp
    {
        get { return lastStatus.maxMp; }
        // Lowering the cap pulls current MP down to it. Raising it leaves MP unchanged.
        set 
        { 
            lastStatus.maxMp = value;
            if (MaxMp < Mp)
            {
                Mp = MaxMp;
            }
        }
    }

    // 攻撃力
    public short Attack
    {
        // Attack, Defense, MagicAttack, MagicDefense, Hit, Critical, Avoid, Mass and
        // ActiveInitialValue are unclamped pass-throughs to lastStatus. Setting them triggers no
        // recalculation.
        get { return lastStatus.attack; }
        set { lastStatus.attack = value; }
    }

    public short BaseAttack
    {
        get { return charaStatus.baseStatus.power; }
    }

    // 防御力

    public short Defense
    {
        get { return lastStatus.defense; }
        set { lastStatus.defense = value; }
    }

    public short BaseDefense
    {
        get { return charaStatus.baseStatus.power; }
    }

    // 魔法力
    public short MagicAttack
    {
        get { return lastStatus.magicAttack; }
        set { lastStatus.magicAttack = value; }
    }

    public short BaseMagicAttack
    {
        get { return charaStatus.baseStatus.magic; }
    }
    // 魔法抵抗
    public short MagicDefense
    {
        get { return lastStatus.magicDefense; }
        set { lastStatus.magicDefense = value; }
    }

    public short BaseMagicDefense
    {
        get { return charaStatus.baseStatus.magic; }
    }

    // 命中
    public short Hit
    {
        get { return lastStatus.hit; }
        set { lastStatus.hit = value; }
    }
    public short BaseHit
    {
        // From hit onward the Base* values come from playerParams, not from the level-based
        // baseStatus that UpdateLevel rewrites.
        get { return playerParams.hit; }
    }

    // クリティカル
    public short Critical
    {
        get { return lastStatus.critical; }
        set { lastStatus.critical = value; }
    }

    public short BaseCritical
    {
        get { return playerParams.critical; }
    }

    // 回避
    public short Avoid
    {
        get { return lastStatus.avoid; }
        set { lastStatus.avoid = value; }
    }

    public short BaseAvoid
    {
        get { return playerParams.avoid; }
    }

    // バランス
    public short Mass
    {
        get { return lastStatus.mass; }
        set { lastStatus.mass = value; }
    }

    public short BaseMass
    {
        get { return playerParams.mass; }
    }

    // 速度
    public float ActiveSpeed
    {
        get { return lastStatus.activeSpeed; }
        // Clamped to 0–100 as a float: 130.5 stores 100 and -4 stores 0. BaseActiveSpeed is a
        // short from playerParams, so the two are held in different types.
        set { lastStatus.activeSpeed = Mathf.Clamp(value, 0f, 100f); }
    }

	public short BaseActiveSpeed
    {
        get { return playerParams.activeSpeed; }
    }

    // 初期行動値
    public short ActiveInitialValue
    {
        get { return lastStatus.activeInitialValue; }
        set { lastStatus.activeInitialValue = value; }
    }

    public short BaseActiveInitialValue
    {
        get { return playerParams.activeInitialValue; }
    }

    // 火耐性
    public short FireResist
    {
        get { return lastStatus.fireResist; }
        // Element resistances (fire, water, holy, dark, chrono) are clamped to -1000..100 before
        // narrowing to short. For example, 150 stores 100 and -1200 stores -1000. That range fits
        // in a short, so the cast never wraps.
        set { lastStatus.fireResist = (short)Mathf.Clamp(value, -1000, 100); }
    }

    public short BaseFireResist
    {
        get { return playerParams.fireResist; }
    }

    // 水耐性
    public short WaterResist
    {
        get { return lastStatus.waterResist; }
        set { lastStatus.waterResist = (short)Mathf.Clamp(value, -1000, 100); }
    }

    public short BaseWaterResist
    {
        get { return playerParams.waterResist; }
    }

    // 聖耐性
    public short HolyResist
    {
        get { return lastStatus.holyResist; }
        set { lastStatus.holyResist = (short)Mathf.Clamp(value, -1000, 100); }
    }

    public short BaseHolyResist
    {
        get { return playerParams.holyResist; }
    }

    // 暗耐性
    public short DarkResist
    {
        get { return lastStatus.darkResist; }
        set { lastStatus.darkResist = (short)Mathf.Clamp(value, -1000, 100); }
    }

    public short BaseDarkResist
    {
        get { return playerParams.darkResist; }
    }

    // 時耐性
    public short ChronoResist
    {
        get { return lastStatus.chronoResist; }
        set { lastStatus.chronoResist = (short)Mathf.Clamp(value, -1000, 100); }
    }

    public short BaseChronoResist
    {
        get { return playerParams.chronoResist; }
    }

    //--- 武器

    public short EquipWeaponUniqueItemID
    {
        get { return charaStatus.equip.weaponUniqueItemId; }
        // The id is stored before RecalcParameter so the recalculation sees the new weapon. Unlike
        // the accessory setter, this does not rebuild commandSkillList or touch materia slots.
        set
        {
            charaStatus.equip.weaponUniqueItemId = value;
            // パラメータ計算を再度行う
            CalcParameter.RecalcParameter(this);
        }
    }

    public CharacterMateria Materia
    {
        // Returns charaStatus.materia as stored. IsAllMateriaSublimation reads the slots through
        // this.
        get { return charaStatus.materia; }
    }

    // 元素
    public ELEMENT BaseElement
    {
        // Always NONE. The element used by the battle-facing property lives in lastStatus and
        // changes only through Element.
        get { return ELEMENT.NONE; }
    }

    public ELEMENT Element
    {
        get { return lastStatus.element; }
        set { lastStatus.element = value; }
    }

    // 毒抵抗
    public short BaseSlipResist // 操作可能なキャラクターの場合のみ使用
    {
        get { return playerParams.slipResist; }
    }

    public short SlipResist
    {
        get { return lastStatus.slipResist; }
        // Ailment and stat-down resistances clamp to -1000..1000, a higher ceiling than the
        // element resistances' 100; SlipResist = 1200 stores 1000. Every setter from here through
        // DebuffResistDownResist follows this pattern, each on its own lastStatus field.
        set { lastStatus.slipResist = (short)Mathf.Clamp(value, -1000, 1000); }
    }

    // 麻痺抵抗
    public short BasePalsyResist // 操作可能なキャラクターの場合のみ使用
    {
        get { return playerParams.palsyResist; }
    }

    public short PalsyResist
    {
        get { return lastStatus.palsyResist; }
        set { lastStatus.palsyResist = (short)Mathf.Clamp(value, -1000, 1000); }

    }

    // 混乱抵抗
    public short BaseConfuResist // 操作可能なキャラクターの場合のみ使用
    {
        get { return playerParams.confuResist; }
    }

    public short ConfuResist
    {
        get { return lastStatus.confuResist; }
        set { lastStatus.confuResist = (short)Mathf.Clamp(value, -1000, 1000); }
    }

    // 石化抵抗
    public short BaseStoneResist // 操作可能なキャラクターの場合のみ使用
    {
        get { return playerParams.stoneResist; }
    }

    public short StoneResist
    {
        get { return lastStatus.stoneResist; }
        set { lastStatus.stoneResist = (short)Mathf.Clamp(value, -1000, 1000); }
    }

    // 凍結抵抗
    public short BaseFreezeResist // 操作可能なキャラクターの場合のみ使用
    {
        get { return playerParams.freezeResist; }
    }

    public short FreezeResist
    {
        get { return lastStatus.freezeResist; }
        set { lastStatus.freezeResist = (short)Mathf.Clamp(value, -1000, 1000); }
    }

    // 行動不能抵抗
    public short BaseStopResist // 操作可能なキャラクターの場合のみ使用
    {
        get { return playerParams.stopResist; }
    }

    public short StopResist
    {
        get { return lastStatus.stopResist; }
        set { lastStatus.stopResist = (short)Mathf.Clamp(value, -1000, 1000); }
    }

    // 封印抵抗
    public short BaseSealedResist // 操作可能なキャラクターの場合のみ使用
    {
        get { return playerParams.sealedResist; }
    }

    public short SealedResist
    {
        get { return lastStatus.sealedResist; }
        set { lastStatus.sealedResist = (short)Mathf.Clamp(value, -1000, 1000); }
    }

    // スタン抵抗
    public short BaseStunResist // 操作可能なキャラクターの場合のみ使用
    {
        get { return playerParams.stunResist; }
    }

    public short StunResist
    {
        get { return lastStatus.stunResist; }
        set { lastStatus.stunResist = (short)Mathf.Clamp(value, -1000, 1000); }
    }

    // 死亡抵抗
    public short BaseDeathResist // 操作可能なキャラクターの場合のみ使用
    {
        get { return playerParams.deathResist; }
    }

    public short DeathResist
    {
        get { return lastStatus.deathResist; }
        set { lastStatus.deathResist = (short)Mathf.Clamp(value, -1000, 1000); }
    }

    // 攻撃力低下抵抗
    public short BaseAtkDownResist // 操作可能なキャラクターの場合のみ使用
    {
        get { return playerParams.atkDownResist; }
    }

    public short AtkDownResist
    {
        get { return lastStatus.atkDownResist; }
        set { lastStatus.atkDownResist = (short)Mathf.Clamp(value, -1000, 1000); }
    }

    // 防御力低下抵抗
    public short BaseDefDownResist // 操作可能なキャラクターの場合のみ使用
    {
        get { return playerParams.defDownResist; }
    }

    public short DefDownResist
    {
        get { return lastStatus.defDownResist; }
        set { lastStatus.defDownResist = (short)Mathf.Clamp(value, -1000, 1000); }
    }

    // 速度低下抵抗
    public short BaseSpdDownResist // 操作可能なキャラクターの場合のみ使用
    {
        get { return playerParams.spdDownResist; }
    }

    public short SpdDownResist
    {
        get { return lastStatus.spdDownResist; }
        set { lastStatus.spdDownResist = (short)Mathf.Clamp(value, -1000, 1000); }
    }

    // バランス低下抵抗
    public short BaseMomentDownResist // 操作可能なキャラクターの場合のみ使用
    {
        get { return playerParams.momentDownResist; }
    }

    public short MomentDownResist
    {
        get { return lastStatus.momentDownResist; }
        set { lastStatus.momentDownResist = (short)Mathf.Clamp(value, -1000, 1000); }
    }

    // elvezoゲージ上昇速度低下抵抗
    public short BaseElvezoGaugeSpeedDownResist // 操作可能なキャラクターの場合のみ使用
    {
        get { return playerParams.elvezoGaugeSpeedDownResist; }
    }

    public short ElvezoGaugeSpeedDownResist
    {
        get { return lastStatus.elvezoGaugeSpeedDownResist; }
        set { lastStatus.elvezoGaugeSpeedDownResist = (short)Mathf.Clamp(value, -1000, 1000); }
    }

    // 魔法防御低下抵抗
    public short BaseMagicDefDownResist // 操作可能なキャラクターの場合のみ使用
    {
        get { return playerParams.magicDefDownResist; }
    }

    public short MagicDefDownResist
    {
        get { return lastStatus.magicDefDownResist; }
        set { lastStatus.magicDefDownResist = (short)Mathf.Clamp(value, -1000, 1000); }
    }

    // 火耐性低下抵抗
    public short BaseFireResistDownResist // 操作可能なキャラクターの場合のみ使用
    {
        get { return playerParams.fireResistDownResist; }
    }

    public short FireResistDownResist
    {
        get { return lastStatus.fireResistDownResist; }
        set { lastStatus.fireResistDownResist = (short)Mathf.Clamp(value, -1000, 1000); }
    }

    // 水耐性低下抵抗
    public short BaseWaterResistDownResist // 操作可能なキャラクターの場合のみ使用
    {
        get { return playerParams.waterResistDownResist; }
    }

    public short WaterResistDownResist
    {
        get { return lastStatus.waterResistDownResist; }
        set { lastStatus.waterResistDownResist = (short)Mathf.Clamp(value, -1000, 1000); }
    }

    // 聖耐性低下抵抗
    public short BaseHolyResistDownResist // 操作可能なキャラクターの場合のみ使用
    {
        get { return playerParams.holyResistDownResist; }
    }

    public short HolyResistDownResist
    {
        get { return lastStatus.holyResistDownResist; }
        set { lastStatus.holyResistDownResist = (short)Mathf.Clamp(value, -1000, 1000); }
    }

    // 暗耐性低下抵抗
    public short BaseDarkResistDownResist // 操作可能なキャラクターの場合のみ使用
    {
        get { return playerParams.darkResistDownResist; }
    }

    public short DarkResistDownResist
    {
        get { return lastStatus.darkResistDownResist; }
        set { lastStatus.darkResistDownResist = (short)Mathf.Clamp(value, -1000, 1000); }
    }

    // 時耐性低下抵抗
    public short BaseChronoResistDownResist // 操作可能なキャラクターの場合のみ使用
    {
        get { return playerParams.chronoResistDownResist; }
    }

    public short ChronoResistDownResist
    {
        get { return lastStatus.chronoResistDownResist; }
        set { lastStatus.chronoResistDownResist = (short)Mathf.Clamp(value, -1000, 1000); }
    }

    // 全属性耐性低下抵抗
    public short BaseAllResistDownResist // 操作可能なキャラクターの場合のみ使用
    {
        get { return playerParams.allResistDownResist; }
    }

    public short AllResistDownResist
    {
        get { return lastStatus.allResistDownResist; }
        set { lastStatus.allResistDownResist = (short)Mathf.Clamp(value, -1000, 1000); }
    }

    //  全能力値減少
    public short BaseAllStatusDownResist // 操作可能なキャラクターの場合のみ使用
    {
        get { return playerParams.allStatusDownResist; }
    }

    public short AllStatusDownResist
    {
        get { return lastStatus.allStasusDownResist; }
        set { lastStatus.allStasusDownResist = (short)Mathf.Clamp(value, -1000, 1000); }
    }

    // 強化妨害解除
    public short BaseIgnoreBuffResist // 操作可能なキャラクターの場合のみ使用
    {
        get { return playerParams.ignoreBuffResist; }
    }

    public short IgnoreBuffResist
    {
        get { return lastStatus.ignoreBuffResist; }
        set { lastStatus.ignoreBuffResist = (short)Mathf.Clamp(value, -1000, 1000); }
    }

    // デバフ抵抗結果
    public short BaseDebuffResistDownResist // 操作可能なキャラクターの場合のみ使用
    {
        get { return playerParams.debuffResistDownResist; }
    }

    public short DebuffResistDownResist
    {
        get { return lastStatus.debuffResistDownResist; }
        set { lastStatus.debuffResistDownResist = (short)Mathf.Clamp(value, -1000, 1000); }
    }

    // 毒無効時間
    public short SlipInvalidTime // 操作可能なキャラクターの場合のみ使用
    {
        // The invalid-time values are read-only and come straight from playerParams. None of them
        // has a lastStatus counterpart or a setter.
        get { return playerParams.slipInvalidTime; }
    }

    // 麻痺無効時間
    public short ParalysisInvalidTime // 操作可能なキャラクターの場合のみ使用
    {
        get { return playerParams.palsyInvalidTime; }
    }

    // 混乱無効時間
    public short ConfusionInvalidTime // 操作可能なキャラクターの場合のみ使用
    {
        get { return playerParams.confuInvalidTime; }
    }

    // 石化無効時間
    public short StoneInvalidTime // 操作可能なキャラクターの場合のみ使用
    {
        get { return playerParams.stoneInvalidTime; }
    }

    // 凍結無効時間
    public short FreezeInvalidTime // 操作可能なキャラクターの場合のみ使用
    {
        get { return playerParams.freezeInvalidTime; }
    }

    // 行動不能無効時間
    public short StopInvalidTime // 操作可能なキャラクターの場合のみ使用
    {
        get { return playerParams.stopInvalidTime; }
    }

    // スタン無効時間
    public short StanInvalidTime // 操作可能なキャラクターの場合のみ使用
    {
        get { return playerParams.stunInvalidTime; }
    }

    // 死亡無効時間
    public short DeathInvalidTime // 操作可能なキャラクターの場合のみ使用
    {
        get { return playerParams.deathInvalidTime; }
    }

    // 攻撃力低下無効時間
    public short AtkDownInvalidTime // 操作可能なキャラクターの場合のみ使用
    {
        get { return playerParams.atkDownInvalidTime; }
    }

    // 防御力低下無効時間
    public short DefDownInvalidTime // 操作可能なキャラクターの場合のみ使用
    {
        get { return playerParams.defDownInvalidTime; }
    }

    // 速度低下無効時間
    public short SpeedDownInvalidTime // 操作可能なキャラクターの場合のみ使用
    {
        get { return playerParams.spdDownInvalidTime; }
    }

    // 魔法防御低下無効時間
    public short MagicDefDownInvalidTime // 操作可能なキャラクターの場合のみ使用
    {
        get { return playerParams.magicDefDownInvalidTime; }
    }

    // 火属性耐性低下無効時間
    public short FireResistDownInvalidTime // 操作可能なキャラクターの場合のみ使用
    {
        get { return playerParams.fireResistDownInvalidTime; }
    }

    // 水属性耐性低下無効時間
    public short WaterResistDownInvalidTime // 操作可能なキャラクターの場合のみ使用
    {
        get { return playerParams.waterResistDownInvalidTime; }
    }

    // 聖属性耐性低下無効時間
    public short HolyResistDownInvalidTime // 操作可能なキャラクターの場合のみ使用
    {
        get { return playerParams.holyResistDownInvalidTime; }
    }

    // 暗属性耐性低下無効時間
    public short DarkResistDownInvalidTime // 操作可能なキャラクターの場合のみ使用
    {
        get { return playerParams.darkResistDownInvalidTime; }
    }

    // 時属性耐性低下無効時間
    public short ChronoResistDownInvalidTime // 操作可能なキャラクターの場合のみ使用
    {
        get { return playerParams.chronoResistDownInvalidTime; }
    }

    // 全属性耐性低下無効時間
    public short AllElementResistDownInvalidTime // 操作可能なキャラクターの場合のみ使用
    {
        get { return playerParams.allResistDownInvalidTime; }
    }

    // 全ステータス低下無効時間
    public short AllStatusDownInvalidTime // 操作可能なキャラクターの場合のみ使用
    {
        get { return playerParams.allStatusDownInvalidTime; }
    }

    // 強化妨害解除無効時間
    public short IgnoreBuffInvalidTime // 操作可能なキャラクターの場合のみ使用
    {
        get { return playerParams.ignoreBuffInvalidTime; }
    }

    // デバフ抵抗結果低下無効時間
    public short DebuffResistDownInvalidTime // 操作可能なキャラクターの場合のみ使用
    {
        get { return playerParams.debuffResistDownInvalidTime; }
    }

    // 毒耐性の有無
    public float SlipAdvent
    {
        // The Advent values are floats passed through to lastStatus with no clamping, unlike the
        // short resistance values above.
        get { return lastStatus.slipAdvent; }
        set { lastStatus.slipAdvent = value; }
    }

    // 麻痺耐性の有無
    public float PalsyAdvent
    {
        get { return lastStatus.palsyAdvent; }
        set { lastStatus.palsyAdvent = value; }
    }

    // 混乱耐性の有無
    public float ConfuAdvent
    {
        get { return lastStatus.confuAdvent; }
        set { lastStatus.confuAdvent = value; }
    }

    // 石化耐性の有無
    public float StoneAdvent
    {
        get { return lastStatus.stoneAdvent; }
        set { lastStatus.stoneAdvent = value; }
    }

    // 凍結の有無
    public float FreezeAdvent
    {
        get { return lastStatus.freezeAdvent; }
        set { lastStatus.freezeAdvent = value; }
    }

    // 行動不能の有無
    public float StopAdvent
    {
        get { return lastStatus.stopAdvent; }
        set { lastStatus.stopAdvent = value; }
    }

    // スタンの有無
    public float StunAdvent
    {
        get { return lastStatus.stunAdvent; }
        set { lastStatus.stunAdvent = value; }
    }

    // 死亡の有無
    public float DeathAdvent
    {
        get { return lastStatus.deathAdvent; }
        set { lastStatus.deathAdvent = value; }
    }

    // 全てのデバフ適用率低下耐性
    public float DebuffAdvent
    {
        get { return lastStatus.debuffAdvent; }
        set { lastStatus.debuffAdvent = value; }
    }

    // クリティカルによって与えるダメージを置き換える
    public short CriticalDamage
    {
        // Everything from CriticalDamage through HPVisualization is a plain lastStatus
        // pass-through, with no clamping, no recalculation and no side effects on set.
        get { return lastStatus.criticalDamage; }
        set { lastStatus.criticalDamage = value; }
    }

    // クリティカル時アクティブゲージ上昇
    public bool CanCriticalActiveGaugeUp
    {
        get { return lastStatus.canCriticalActiveGaugeUp; }
        set { lastStatus.canCriticalActiveGaugeUp = value; }
    }

    public short CriticalActiveGaugeValue
    {
        get { return lastStatus.criticalActiveGaugeValue; }
        set { lastStatus.criticalActiveGaugeValue = value; }
    }

    // クリティカル時elvezoゲージ上昇
    public bool CanCriticalElvezoGaugeUp
    {
        get { return lastStatus.canCriticalElvezoGaugeUp; }
        set { lastStatus.canCriticalElvezoGaugeUp = value; }
    }

    public short CriticalElvezoGaugeValue
    {
        get { return lastStatus.criticalElvezoGaugeValue; }
        set { lastStatus.criticalElvezoGaugeValue = value; }
    }

    // 通常攻撃の時に攻撃力を置き換える
    public short NormalDamage
    {
        get { return lastStatus.normalDamage; }
        set { lastStatus.normalDamage = value; }
    }

    // 火属性攻撃を受けた時の被ダメージを置き換える
    public short FireDamage
    {
        get { return lastStatus.fireDamage; }
        set { lastStatus.fireDamage = value; }
    }

    // 水属性攻撃を受けた時の被ダメージを置き換える
    public short WaterDamage
    {
        get { return lastStatus.waterDamage; }
        set { lastStatus.waterDamage = value; }
    }

    //  聖属性攻撃を受けた時の被ダメージを置き換える
    public short HolyDamage
    {
        get { return lastStatus.holyDamage; }
        set { lastStatus.holyDamage = value; }
    }

    // 暗属性攻撃を受けた時の被ダメージを置き換える
    public short DarkDamage
    {
        get { return lastStatus.darkDamage; }
        set { lastStatus.darkDamage = value; }
    }

    // 時属性攻撃を受けた時の被ダメージを置き換える
    public short ChronoDamage
    {
        get { return lastStatus.chronoDamage; }
        set { lastStatus.chronoDamage = value; }
    }

    // elvezoゲージの初期値設定
    public short ElvezoInitValue
    {
        get { return lastStatus.elvezoInitValue; }
        set { lastStatus.elvezoInitValue = value; }
    }

    // elvezoゲージ上昇
    public short ElvezoCharge
    {
        get { return lastStatus.elvezoCharge; }
        set { lastStatus.elvezoCharge = value; }
    }
    // 攻撃を行った時にelvezoゲージ上昇
    public short ElvezoAttackCharge
    {
        get { return lastStatus.elvezoAttackCharge; }
        set { lastStatus.elvezoAttackCharge = value; }
    }
    // 補助を行った時にelvezoゲージ上昇
    public short ElvezoSupportCharge
    {
        get { return lastStatus.elvezoSupportCharge; }
        set { lastStatus.elvezoSupportCharge = value; }
    }
    // ダメージを受けた時にelvezoゲージ上昇
    public short ElvezoDmageCharge
    {
        get { return lastStatus.elvezoDamageCharge; }
        set { lastStatus.elvezoDamageCharge = value; }
    }
    // 属性と魔法防御無視
    public short IgnoreElementResist
    {
        get { return lastStatus.ignoreElementResist; }
        set { lastStatus.ignoreElementResist = value; }
    }

    public short IgnorePhysicalDefence
    {
        get { return lastStatus.ignorePhysicalDefence; }
        set { lastStatus.ignorePhysicalDefence = value; }
    }

    public short IgnoreMagicDefence
    {
        get { return lastStatus.ignoreMagicDefence; }
        set { lastStatus.ignoreMagicDefence = value; }
    }

    //	攻撃時HP吸収能力
    public short HpDrainValue
    {
        get { return lastStatus.hpDrainValue; }
        set { lastStatus.hpDrainValue = value; }
    }

    // 	攻撃時MP吸収能力
    public short MpDrainValue
    {
        get { return lastStatus.mpDrainValue; }
        set { lastStatus.mpDrainValue = value; }
    }

    // クリティカル回復時のHP上昇
    public short HealHpCritical
    {
        get { return lastStatus.healHpCritical; }
        set { lastStatus.healHpCritical = value; }
    }

    // クリティカル回復時のMP上昇
    public short HealMpCritical
    {
        get { return lastStatus.healMpCritical; }
        set { lastStatus.healMpCritical = value; }
    }

    // 回避時のHP回復量
    public short HealHpAvoid
    {
        get { return lastStatus.healHpAvoid; }
        set { lastStatus.healHpAvoid = value; }
    }

    // 回避時のMP回復量
    public short HealMpAvoid
    {
        get { return lastStatus.healMpAvoid; }
        set { lastStatus.healMpAvoid = value; }
    }

    // HP回復量
    public short HealHpResult
    {
        get { return lastStatus.healHpResult; }
        set { lastStatus.healHpResult = value; }
    }

    // MP回復量
    public short HealMpResult
    {
        get { return lastStatus.healMpResult; }
        set { lastStatus.healMpResult = value; }
    }

    public short HealHpLastAttack
    {
        get { return lastStatus.healHpLastAttack; }
        set { lastStatus.healHpLastAttack = value; }
    }

    public short HealMpLastAttack
    {
        get { return lastStatus.healMpLastAttack; }
        set { lastStatus.healMpLastAttack = value; }
    }

    // 攻撃/回復等範囲拡大
    public float AttackRange
    {
        get { return lastStatus.attackRange; }
        set { lastStatus.attackRange = value; }
    }

    public float HealRange
    {
        get { return lastStatus.healRange; }
        set { lastStatus.healRange = value; }
    }

    public float SupportRange
    {
        get { return lastStatus.supportRange; }
        set { lastStatus.supportRange = value; }
    }

    // 入手ギル結果倍増
    public short ItemSaving
    {
        get { return lastStatus.itemSaving; }
        set { lastStatus.itemSaving = value; }
    }

    // 入手ガイル結果ボーナス化
    public short ItemBonus
    {
        get { return lastStatus.itemBonusValue; }
        set { lastStatus.itemBonusValue = value; }
    }

    // 得られる経験値量アップ
    public short ExpBonus
    {
        get { return lastStatus.expBonus; }
        set { lastStatus.expBonus = value; }
    }

    // ドロップ率アップ
    public short DropBonus
    {
        get { return lastStatus.dropBonus; }
        set { lastStatus.dropBonus = value; }
    }

    // 覚醒率上昇
    public short SublimationBonus
    {
        get { return lastStatus.sublimationBonus; }
        set { lastStatus.sublimationBonus = value; }
    }

    // 敵のHPが見える
    public bool HPVisualization
    {
        get { return lastStatus.hpVisualization; }
        set { lastStatus.hpVisualization = value; }
    }

    // 現在位置を保持しておく
    public short NowActionCommand
    {
        // The command index and the action scroll position are per character, stored in this
        // instance's uiSaveCursor, so each character keeps its own values.
        get
        {
            return uiSaveCursor.nowCommandIndex;
        }
        set
        {
            uiSaveCursor.nowCommandIndex = value;
        }
    }
    public short NowActionScroolX
    {
        get
        {
            return uiSaveCursor.nowScroolX;
        }
        set
        {
            uiSaveCursor.nowScroolX = value;
        }
    }
    public short NowActionScroolY
    {
        get
        {
            return uiSaveCursor.nowScroolY;
        }
        set
        {
            uiSaveCursor.nowScroolY = value;
        }
    }
    /// <summary>
    /// The item scroll position is static on BattleUiSaveCursor, so every CharacterParameter reads
    /// and writes the same pair. Setting it through one character changes it for all of them.
    /// </summary>
    public static short NowItemScroolX
    {
        get
        {
            return BattleUiSaveCursor.nowItemScroolX;
        }
        set
        {
            BattleUiSaveCursor.nowItemScroolX = value;
        }
    }
    public static short NowItemScroolY
    {
        get
        {
            return BattleUiSaveCursor.nowItemScroolY;
        }
        set
        {
            BattleUiSaveCursor.nowItemScroolY = value;
        }
    }
    /// <summary>
    /// Resets only the action scroll X and Y; NowActionCommand keeps its value. SetMateria calls
    /// this after rebuilding skills, so the scroll restarts at 0,0 over the new list.
    /// </summary>
    public void ResetActionScroolPosition()
    {
        NowActionScroolX = 0;
        NowActionScroolY = 0;
    }

    // アクセサリー測定
    public short EquipAccessoryUniqueItemID
    {
        get 
        {
            return charaStatus.equip.accessoryUniqueItemId; 
        }
        set
        {
            // Slots 8–11 belong to the accessory. A positive id takes their slot types from the
            // item's four slotTypes and empties them; zero or a negative id resets them through
            // Initialize. If the item lookup fails, the slots are left as they were, yet the id is
            // still stored below.
            if (0 < value)
            {
                var itemInfo = ItemManager.GetItemInfoFromUniqueId(value);
                ItemData data;
                if (itemInfo != null && itemInfo.GetItemData(out data))
                {
                    // count + 8 maps the item's slotTypes[0..3] onto slots 8..11. Any materia id
                    // already in those slots is cleared to 0, not carried over.
                    for (int count = 0; count < 4; count++)
                    {
                        charaStatus.materia.materiaSlot[count + 8].slotType
                            = data.param.slotTypes[count];
                        charaStatus.materia.materiaSlot[count + 8].uniqueItemID 
                            = 0;
                    }
                }
            }
            else
            {
                for (int count = 8;
                    count < 12;
                    count++)
                {
                    charaStatus.materia.materiaSlot[count].Initialize();
                }
            }
            // The id is stored before the recalculation and the skill rebuild so both see the new
            // accessory. UpdateCommandSkill then drops skills from materia cleared above, and
            // Common.UpdateCoopSkill runs after it because the rebuild discards cooperative
            // entries.
            charaStatus.equip.accessoryUniqueItemId = value;
            // パラメータ計算を再度行う
            CalcParameter.RecalcParameter(this);
            UpdateCommandSkill();
            // 装備替えでも連携技は更新する
            Common.UpdateCoopSkill();
        }
    }

    #endregion

    #region パブリックメソッド

    #region HP・MP回復

    /// <summary>
    /// Adds a full cap to HP and to MP, then clamps each. Any current value from 0 up ends exactly
    /// at its lastStatus cap.
    /// </summary>
    public void FullRecovery()
    {
        HpRecovery(1.0f);
        MpRecovery(1.0f);
    }

    #region HP回復

    public void HpRecovery(float fRate)
    {
        // The amount is the cap times the rate, truncated toward zero: maxHp 357 at rate 0.5 gives
        // 178. A negative rate gives a negative amount, which the int overload then subtracts.
        int value = (int)(lastStatus.maxHp * fRate);
        HpRecovery(value);
    }

    public void HpRecovery(int value)
    {
        // Only the upper bound is enforced: hp 90 plus 30 with a cap of 100 gives 100. A negative
        // value can push HP down with no floor.
        charaStatus.fluStatus.hp += value;
        if (lastStatus.maxHp < charaStatus.fluStatus.hp)
        {
            charaStatus.fluStatus.hp = lastStatus.maxHp;
        }
    }

    #endregion

    #region MP回復

    public void MpRecovery(float fRate) 
    {
        // Same truncation as HpRecovery, cast to short: maxMp 45 at rate 0.3 gives 13.
        var value = (short)(lastStatus.maxMp * fRate);
        MpRecovery(value);
    }

    public void MpRecovery(short value)
    {
        // Adds the value, then caps at lastStatus.maxMp. There is no lower bound.
        charaStatus.fluStatus.mp += value;
        if (lastStatus.maxMp < charaStatus.fluStatus.mp)
        {
            charaStatus.fluStatus.mp = lastStatus.maxMp;
        }
    }

    #endregion

    #endregion

    #region HP・MP消費

    /// <summary>
    /// HP消費
    /// </summary>
    /// <param name="useHp">消費するHP</param>
    /// <param name="leaveOne">leaveValを残すか。</param>
    /// <param name="leaveVal">残す値</param>
    /// <param name="isJustKill">ぴったり計算にするか、HPが足りない時は残量ギリギリ消費にする</param>
    public int UseHp(int useHp, bool leaveOne = false, int leaveVal = 1, bool isJustKill = false)
    {
        // A character already at 0 or below is not changed. With isJustKill the call returns 0;
        // otherwise it returns the full requested amount even though nothing was taken.
        if (charaStatus.fluStatus.hp <= 0)
        {
            if(isJustKill)
            {
                return 0;
            }
            // 実際に消費する値は0持っていないかったけど、消費する値を返す
            return useHp;
        }
        
        // 1を残す場合
        if (leaveOne)
        {
            // With leaveOne, a cost that would reach or pass zero is cut so that leaveVal remains.
            // Example: hp 30, useHp 50, leaveVal 1 gives useHp 29 and leaves hp at 1. A cost
            // smaller than hp is left as is.
            if (charaStatus.fluStatus.hp <= useHp)
            {
                useHp = charaStatus.fluStatus.hp - leaveVal;
            }
        }
        // 減らす値を差し引かない
        if(isJustKill)
        {
            // 消費したかったけど、HPが足りない場合、全て消費する
            if (charaStatus.fluStatus.hp <= useHp)
            {
                // With isJustKill, a cost at or above current HP is capped to current HP, so hp 30
                // with useHp 50 returns 30 and leaves 0. When leaveOne has already cut the cost
                // below HP, this branch does not fire.
                useHp = charaStatus.fluStatus.hp;
            }
        }
        // Without either flag, an overdraw is clamped to 0 here but the full cost is still
        // returned: hp 30 with useHp 50 leaves 0 and returns 50.
        charaStatus.fluStatus.hp -= useHp;
        if (charaStatus.fluStatus.hp < 0)
        {
            charaStatus.fluStatus.hp = 0;
        }

        // Under the BLESS_OF_GOD auto elvezo system, player characters (ids 1-7) cannot drop
        // below 1 HP from this path, but the returned value still counts the full cost.
        if (BattleManager.IsAutoElvezoSystemEnable(AUTO_ELVEZO_SYSTEM_TYPE.BLESS_OF_GOD) && IsPlayer && charaStatus.fluStatus.hp < 1)
        {
            charaStatus.fluStatus.hp = 1;
        }
        // 実際に消費した値を返す
        return useHp;
    }

    /// <summary>
    /// Returns the requested amount, not what was actually removed: mp 5 with useMp 8 leaves 0 and
    /// returns 8. CheckEnoughMp is the way to test affordability beforehand.
    /// </summary>
    public short UseMp(short useMp)
    {
        charaStatus.fluStatus.mp -= useMp;
        if (charaStatus.fluStatus.mp < 0)
        {
            charaStatus.fluStatus.mp = 0;
        }
        return useMp;
    }

    /// <summary>
    /// HIDE_DEATH counts as dead even at positive HP. AddBuff and AddDebuff check this first, so a
    /// dead character accepts neither.
    /// </summary>
    public bool IsDead()
    {
        // HPが 0 以下、もしくは死亡デバフ所持時は死亡判定
        return charaStatus.fluStatus.hp <= 0 || IsDebuffAny(DEBUFF_TYPE.DEATH, DEBUFF_TYPE.HIDE_DEATH);
        
    }

    public bool CheckEnoughMp(short checkMp)
    {
        // An exact match counts as enough: mp 10 passes a check of 10.
        return checkMp <= charaStatus.fluStatus.mp;
    }
    #endregion

    #region 強化・弱体化

    /// <summary>
    /// Creates the buff list only if it is absent. Every method here that reads buffList calls this
    /// first, except GetBuffList.
    /// </summary>
    private void InitializeBuffList()
    {
        if (charaStatus.buffList == null)
        {
            charaStatus.buffList = new List<BuffInfo>();
        }
    }

    /// <summary>
    /// Same lazy creation for the debuff list. Every debuff reader here calls it first, except
    /// GetDebuffList.
    /// </summary>
    private void InitializeDebuffList()
    {
        if (charaStatus.debuffList == null)
        {
            charaStatus.debuffList = new List<DebuffInfo>();
        }
    }
    #region バフ

    // バフを追加する
    public bool AddBuff(BuffInfo buffInfo)
    {
        // Gates run in this order: null, dead, a held buff that forbids this type (IsAvailableBuff
        // returns true), then an IGNORE_BUFF debuff, which lets through only BREAKAWAY,
        // SELF_BREAKAWAY or no-dispel buffs. The method returns true only when the buff was added
        // and stats recalculated.
        if (buffInfo != null)
        {
            // 死亡中は付与しない
            if (IsDead())
            {
                return false;
            }
            // 付与できない強化を持っている場合は付与しない
            if (IsAvailableBuff(buffInfo.buffType))
            {
                return false;
            }
            if (IsDebuff(DEBUFF_TYPE.IGNORE_BUFF))
            {
                // 強化妨害解除デバフを持っている時は一部のバフ以外付与しない
                if (!(buffInfo.buffType == BUFF_TYPE.BREAKAWAY || buffInfo.buffType == BUFF_TYPE.SELF_BREAKAWAY || buffInfo.isNoDispel))
                {
                    return false;
                }
            }
            // 既に存在している場合
            InitializeBuffList();
            int listCount = charaStatus.buffList.Count;
            // When the type is already held, the incoming buff's overlapType decides between
            // merging, keeping the shorter timer, or rejecting. Only the first held entry of the
            // type, found by GetBuffInfo, is compared.
            if (IsBuff(buffInfo.buffType))
            {
                var IsBuffInfo = GetBuffInfo(buffInfo.buffType);
                switch (buffInfo.overlapType)
                {
                case BuffDebuffGlobalData.OVERLAP_TYPE.OVERLAP: // どちらも付与できる
                    // This is the incoming buff's first skill id, or -1 when it has none.
                    // SUPER_COMBINE always merges; other types merge only when that id is positive
                    // and not already in the held entry's list. Example: held value 10 with skills
                    // [101] plus incoming value 5 with [102] becomes value 15 carrying both ids,
                    // while an incoming [101] is rejected.
                    var skillId = buffInfo.skillIdList.IsNullOrEmpty() ? -1 : buffInfo.skillIdList[0];
                    // 魂の繋ぎは例外
                    if (buffInfo.buffType == BUFF_TYPE.SUPER_COMBINE ||
                        (skillId > 0 && !IsBuffInfo.skillIdList.Contains(skillId)))
                    {
                        // パラメータを足し合わせる
                        buffInfo.value += IsBuffInfo.value;
                        // The incoming object carries the sum, the combined ids and the held
                        // effects. RemoveBuff then removes dispellable entries of this type,
                        // possibly recalculating on its own, before SafeAdd appends the merged
                        // object.
                        buffInfo.skillIdList = buffInfo.skillIdList.SafeAddRange(IsBuffInfo.skillIdList);
                        // 同じものが重複した場合はエフェクトを上書きしない
                        buffInfo.effect1 = IsBuffInfo.effect1;
                        buffInfo.effect2 = IsBuffInfo.effect2;
                        // 古いものを削除する
                        RemoveBuff(buffInfo.buffType);
                    }
                    else
                    {
                        return false;
                    }
                    break;
                case BuffDebuffGlobalData.OVERLAP_TYPE.USE_SHORT_LIFE: // 残存時間が短いほうを付与する
                    // A strictly shorter timer wins. Held removeTime 10 with incoming 6 is
                    // replaced and keeps the held effects, while an incoming 10 or more is
                    // rejected.
                    if (buffInfo.removeTime < IsBuffInfo.removeTime)
                    {
                        // バフの時間が短い場合は古いバフの情報は必要ないので削除
                        buffInfo.effect1 = IsBuffInfo.effect1;
                        buffInfo.effect2 = IsBuffInfo.effect2;
                        RemoveBuff(buffInfo.buffType);
                    }
                    else
                    {
                        // バフの時間内長い場合は付与しない
                        return false;
                    }
                    break;
                // Any other overlap type rejects a duplicate, so a held buff of that type blocks
                // re-application until it is removed.
                default: // どちらも付与できない
                    return false;  
                }
            }
            // SafeAdd's result is assigned back to buffList.
            charaStatus.buffList = charaStatus.buffList.SafeAdd(buffInfo);

            // ターン依存のバフがある場合、時間延長の時間を設定する
            if (buffInfo.buffType == BUFF_TYPE.TIME_EXTENSION)
            {
                // A TIME_EXTENSION buff lengthens every other buff whose first or second timer
                // counts turns and is still above 0, adding its own removeTime: a 3-turn buff with
                // a 2-turn extension becomes 5. Each timer is tested separately. Timers at 0 or
                // below, non-turn timers and extension entries are left alone.
                for (int count = 0; count < charaStatus.buffList.Count; count++)
                {
                    if(charaStatus.buffList[count].buffType != BUFF_TYPE.TIME_EXTENSION)
                    {
                        if (charaStatus.buffList[count].timeType == BuffDebuffGlobalData.TIME_TYPE.TURN )
                        {
                            if(charaStatus.buffList[count].removeTime > 0.0f)
                            {
                                charaStatus.buffList[count].removeTime += buffInfo.removeTime;
                            }
                        }
                        if (charaStatus.buffList[count].timeType2 == BuffDebuffGlobalData.TIME_TYPE.TURN )
                        {
                            if(charaStatus.buffList[count].removeTime2 > 0.0f)
                            {
                                charaStatus.buffList[count].removeTime2 += buffInfo.removeTime;
                            }
                        }
                    }
                }
            }
            

            // Runs once, after the list is final, whether or not the extension loop ran.
            CalcParameter.RecalcParameter(this);

            return true;
        }
        return false;
    }

    #endregion

    #region デバフ

    // デバフを追加する
    public bool AddDebuff(DebuffInfo debuffInfo)
    {
        // Gates run in this order: null, dead, a held IGNORE_DEBUFF or ZONE_5 buff, then a held
        // debuff that forbids this type (IsAvailableDebuff returns true). Unlike AddBuff, no
        // debuff types are exempt.
        if (debuffInfo != null)
        {
            // 死亡中は付与しない
            if (IsDead())
            {
                return false;
            }
            // 強化妨害デバフを持っている場合は付与しない
            if (IsBuff(BUFF_TYPE.IGNORE_DEBUFF))
            {
                return false;
            }
            // ゾーン5を持っている場合は付与しない
            if (IsBuff(BUFF_TYPE.ZONE_5))
            {
                return false;
            }
            // 付与できないデバフを持っている場合は付与しない
            if (IsAvailableDebuff(debuffInfo.debuffType))
            {
                return false;
            }
            // 既に存在している場合
            InitializeDebuffList();
            int listCount = charaStatus.debuffList.Count;
            // Overlap handling matches AddBuff with one difference: OVERLAP has no SUPER_COMBINE
            // exception, so a debuff stacks only when its first skill id is positive and not
            // already on the held entry.
            if (IsDebuff(debuffInfo.debuffType))
            {
                var IsDebuffInfo = GetDebuffInfo(debuffInfo.debuffType);
                switch (debuffInfo.overlapType)
                {
                case BuffDebuffGlobalData.OVERLAP_TYPE.OVERLAP: // どちらもかかる
                    // Example: held value 3 from skill [201] plus incoming value 2 from [202]
                    // becomes one entry of value 5 with both ids. An incoming debuff with no skill
                    // ids (id -1) is rejected when its type is already held.
                    var skillId = debuffInfo.skillIdList.IsNullOrEmpty() ? -1 : debuffInfo.skillIdList[0];
                    // 同一スキル(バフの内容も同じ）のの場合、数を増やすことはできない
                    if (skillId > 0 && !IsDebuffInfo.skillIdList.Contains(skillId))
                    {
                        // パラメータを足し合わせる
                        debuffInfo.value += IsDebuffInfo.value;
                        debuffInfo.skillIdList = debuffInfo.skillIdList.SafeAddRange(IsDebuffInfo.skillIdList);
                        // 同じものが重複した場合はエフェクトを上書きしない
                        debuffInfo.effect1 = IsDebuffInfo.effect1;
                        debuffInfo.effect2 = IsDebuffInfo.effect2;
                        // 古いものを削除する
                        RemoveDebuff(debuffInfo.debuffType);
                    }
                    else
                    {
                        return false;
                    }
                    break;
                case BuffDebuffGlobalData.OVERLAP_TYPE.USE_SHORT_LIFE: // 残存時間が短いほうを残す
                    // A strictly shorter timer wins here too. An equal or longer incoming debuff
                    // is rejected and the held one stays.
                    if (debuffInfo.removeTime < IsDebuffInfo.removeTime)
                    {
                        // バフの時間が短い場合は古いバフの情報は必要ないので削除
                        debuffInfo.effect1 = IsDebuffInfo.effect1;
                        debuffInfo.effect2 = IsDebuffInfo.effect2;
                        RemoveDebuff(debuffInfo.debuffType);
                    }
                    else
                    {
                        // バフの時間内長い場合は付与しない
                        return false;
                    }
                    break;
                default: // どちらもかからない
                    return false;
                }
            }
            // The recalculation happens only on this success path. Every return false above leaves
            // the stats untouched.
            charaStatus.debuffList = charaStatus.debuffList.SafeAdd(debuffInfo);
            CalcParameter.RecalcParameter(this);
            return true;
        }
        return false;
    }

    #endregion

    #region 共通

    /// <summary>
    /// Removes every entry of this type except those marked isNoDispel. It recalculates only when
    /// the count dropped, so removing an absent or protected buff changes nothing.
    /// </summary>
    public void RemoveBuff(BUFF_TYPE buffType)
    {
        InitializeBuffList();
        int minusValue = charaStatus.buffList.Count;
        charaStatus.buffList.RemoveAll(x => x.buffType == buffType && !x.isNoDispel);
        if (minusValue > charaStatus.buffList.Count)
        {
            CalcParameter.RecalcParameter(this);
        }
    }

    /// <summary>
    /// Works like RemoveBuff, but an actual removal also calls FieldPartyManager.FieldDebuffHeal
    /// for this character before the recalculation.
    /// </summary>
    public void RemoveDebuff(DEBUFF_TYPE debuffType)
    {
        InitializeDebuffList();
        int minusValue = charaStatus.debuffList.Count;
        charaStatus.debuffList.RemoveAll(x => x.debuffType == debuffType && !x.isNoDispel);
        if (minusValue > charaStatus.debuffList.Count)
        {
            FieldPartyManager.FieldDebuffHeal(CharaId);
            CalcParameter.RecalcParameter(this);
        }
    }

    /// <summary>
    /// The default true clears protected buffs too; pass false to keep isNoDispel entries. The
    /// recalculation runs every time, even when the list was already empty.
    /// </summary>
    public void AllRemoveBuff(bool includeIsNoDispel = true)
    {
        InitializeBuffList();
        int listCount = charaStatus.buffList.Count;
        // 削除を許可されない強化を削除対象にしない
        if (includeIsNoDispel)
        {
            charaStatus.buffList.Clear();
        }
        else
        {
            charaStatus.buffList.RemoveAll(x => !x.isNoDispel);
        }
        CalcParameter.RecalcParameter(this);
    }

    /// <summary>
    /// Same choice as AllRemoveBuff. FieldDebuffHeal and the recalculation always run, even when
    /// nothing was removed.
    /// </summary>
    public void AllRemoveDebuff(bool includeIsNoDispel = true)
    {
        InitializeDebuffList();
        int listCount = charaStatus.debuffList.Count;
        // 削除を許可されないデバフを削除対象にしない
        if (includeIsNoDispel)
        {
            charaStatus.debuffList.Clear();
        }
        else
        {
            charaStatus.debuffList.RemoveAll(x => !x.isNoDispel);
        }

        FieldPartyManager.FieldDebuffHeal(CharaId);
        CalcParameter.RecalcParameter(this);
    }

    // 戦闘中のみ効果のあるデバフを削除する
    public void RemoveBattleOnlyDebuff()
    {
        // Keeps only SLIP, PARALYSIS and CONFUSION and removes every other debuff. The filter does
        // not check isNoDispel, so protected entries go as well. It recalculates only when
        // something was removed.
        InitializeDebuffList();
        int listCount = charaStatus.debuffList.Count;
        charaStatus.debuffList.RemoveAll(
            // 恒久的に戦闘外にも効果のあるデバフ以外を削除対象にする
            x => x.debuffType != DEBUFF_TYPE.SLIP &&
            x.debuffType != DEBUFF_TYPE.PARALYSIS &&
            x.debuffType != DEBUFF_TYPE.CONFUSION);
        if (listCount > charaStatus.debuffList.Count)
        {
            CalcParameter.RecalcParameter(this);
        }
    }
    #endregion

    // バフの存在判定
    public bool IsBuff(BUFF_TYPE buffType)
    {
        // True when any entry has this type, whatever its isNoDispel flag or remaining time.
        InitializeBuffList();
        int index = charaStatus.buffList.FindIndex(x => x.buffType == buffType);
        if (index >= 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    // 指定したバフのいずれかを所有しているか
    public bool IsBuffAny(params BUFF_TYPE[] buffTypes)
    {
        // Stops at the first held type. An empty argument list returns false.
        for (int i = 0;i < buffTypes.Length;i++)
        {
            if (IsBuff(buffTypes[i]))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the live list, not a copy, and does not create it, so this is null until some other
    /// buff method has run. Changes made through it skip the recalculation that the add and remove
    /// methods perform.
    /// </summary>
    public List<BuffInfo> GetBuffList()
    {
        return charaStatus.buffList;
    }
    #region デバフ

    // デバフの存在判定
    public bool IsDebuff(bool ignoreHideDebuff = true)
    {
        // With the default true, HIDE_DEATH alone does not count: a list holding only HIDE_DEATH
        // returns false. Passing false returns true for any non-empty list.
        InitializeDebuffList();
        if (ignoreHideDebuff)
        {
            int index = charaStatus.debuffList.FindIndex(x => !(x.debuffType == DEBUFF_TYPE.HIDE_DEATH));
            if (index >= 0)
            {
                return true;
            }
        }
        else
        {
            if (charaStatus.debuffList.Count > 0)
            {
                return true;
            }
        }
        return false;
    }

    public bool IsDebuff(DEBUFF_TYPE debuffType)
    {
        InitializeDebuffList();
        int index = charaStatus.debuffList.FindIndex(x => x.debuffType == debuffType);
        if (index >= 0)
        {
            return true;
        }
        return false;
    }

    // 渡されたデバフのどれかを持っていたらtrue
    public bool IsDebuffAny(params DEBUFF_TYPE[] debuffType)
    {
        // Short-circuits on the first held type. IsDead calls it with DEATH and HIDE_DEATH.
        for (int i = 0;i < debuffType.Length;i++)
        {
            if (IsDebuff(debuffType[i]))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the live list, possibly null, like GetBuffList.
    /// </summary>
    public List<DebuffInfo> GetDebuffList()
    {
        return charaStatus.debuffList;
    }
    #endregion

    #region 共通

    // パッシブスキルのデバフ、強化妨害を受けない効果では想定していない
    // 付与できない強化を所持しているかどうかを判定する
    public bool IsAvailableBuff(BUFF_TYPE buffType)
    {
        // Returns true when some held buff forbids the given type, and AddBuff rejects on true.
        // Each buff carries five unavailable masks covering type values in blocks of 32, and the
        // type is mapped to one block and one bit within it.
        InitializeBuffList();
        // The block is type / 32 and the bit is 1 << (type % 32 - 1). Type 5 checks bit 16 of
        // unavailableType, and type 37 checks bit 16 of unavailableType2. A remainder of 0 leaves
        // bit at 0.
        int index = (int)buffType / 32;
        int bit = (int)buffType % 32;
        if(bit != 0)
        {
            bit = 1 << (bit - 1);
        }
        // 32の倍数のバフタイプはビットで表せないため個別に判定する
        if(index != 0 && bit == 0)
        {
            // A nonzero multiple of 32 has no bit in the mask. This branch returns true when any
            // held buff has any of its five unavailable fields set to a nonzero multiple of 32,
            // without comparing which multiple it is.
            int resultIndex = charaStatus.buffList.FindIndex(
                buff => 
                ((buff.unavailableType != 0 && buff.unavailableType % 32 == 0)
                    || buff.unavailableType2 != 0 && buff.unavailableType2 % 32 == 0
                    || buff.unavailableType3 != 0 && buff.unavailableType3 % 32 == 0
                    || buff.unavailableType4 != 0 && buff.unavailableType4 % 32 == 0
                    || buff.unavailableType5 != 0 && buff.unavailableType5 % 32 == 0)
                    );
            if (resultIndex >= 0)
            {
                return true;
            }
        }
        else
        {
            // Only the mask for the computed block is tested. A block of 5 or more matches no
            // entry, and type 0 reaches here with bit 0, which matches nothing.
            int resultIndex = charaStatus.buffList.FindIndex(
                buff => (index == 0 && ((buff.unavailableType & bit) >= 1)) ||
                (index == 1 && ((buff.unavailableType2 & bit) >= 1)) ||
                (index == 2 && ((buff.unavailableType3 & bit) >= 1)) ||
                (index == 3 && ((buff.unavailableType4 & bit) >= 1)) ||
                (index == 4 && ((buff.unavailableType5 & bit) >= 1))
                    );
            if (resultIndex >= 0)
            {
                return true;
            }
        }
        return false;
    }

    // 付与できないデバフを所持しているかどうかを判定する
    public bool IsAvailableDebuff(DEBUFF_TYPE debuffType)
    {
        InitializeDebuffList();
        // Uses the same block and bit mapping as IsAvailableBuff, but the predicate holds only for
        // block 0 against each debuff's single unavailableType. So only types 1–31 can be reported
        // as forbidden, and for type 32 or above the result is false.
        int index = (int)debuffType / 32;
        int bit = (int)debuffType % 32;
        if(bit != 0)
        {
            bit = 1 << (bit - 1);
        }
        int resultIndex = charaStatus.debuffList.FindIndex(
            debuff => index == 0 && ((debuff.unavailableType & bit) >= 1)
                );
        if (resultIndex >= 0)
        {
            return true;
        }
        return false;
    }
    #endregion
    #endregion

    #region 情報取得

    #region バフ

    /// <summary>
    /// Returns the first entry of the type, or null when none is held. AddBuff merges with, or
    /// compares against, exactly this entry.
    /// </summary>
    public BuffInfo GetBuffInfo(BUFF_TYPE buffType)
    {
        InitializeBuffList();
        return charaStatus.buffList.Find(buff => buff.buffType == buffType);
    }

    /// <summary>
    /// Collects the first entry for each requested type that is held. It returns null, not an empty
    /// list, when none are, and SafeAdd creates the list on the first hit. Asking for the same type
    /// twice adds that entry twice.
    /// </summary>
    public System.Collections.Generic.List<BuffInfo> GetBuffInfoAny(params BUFF_TYPE[] buffTypes)
    {
        System.Collections.Generic.List<BuffInfo> resultList = null;
        for(int i = 0;i < buffTypes.Length;i++)
        {
            var buffInfo = GetBuffInfo(buffTypes[i]);
            if (buffInfo != null)
            {
                resultList = resultList.SafeAdd(buffInfo);
            }
        }
        return resultList;
    }
    #endregion

    #region デバフ

    public DebuffInfo GetDebuffInfo(DEBUFF_TYPE debuffType)
    {
        InitializeDebuffList();
        return charaStatus.debuffList.Find(debuff => debuff.debuffType == debuffType);
    }

    /// <summary>
    /// Same contract as GetBuffInfoAny: null when nothing matches.
    /// </summary>
    public System.Collections.Generic.List<DebuffInfo> GetDebuffInfoAny(params DEBUFF_TYPE[] debuffTypes)
    {
        System.Collections.Generic.List<DebuffInfo> resultList = null;
        for(int i = 0;i < debuffTypes.Length;i++)
        {
            var debuffInfo = GetDebuffInfo(debuffTypes[i]);
            if (debuffInfo != null)
            {
                resultList = resultList.SafeAdd(debuffInfo);
            }
        }
        return resultList;
    }
    #endregion
    #region パッシブスキル

    /// <summary>
    /// Passive skills are kept in lastStatus, not in the buff list, though they are keyed by
    /// BUFF_TYPE. The list is created here when absent.
    /// </summary>
    public bool IsPassiveSkill(BUFF_TYPE pSkillType)
    {
        if (lastStatus.passiveSlillList == null)
        {
            lastStatus.passiveSlillList = new System.Collections.Generic.List<PassiveSkillData>();
        }
        int index = lastStatus.passiveSlillList.FindIndex(skill => skill.type == pSkillType);
        if (index >= 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True on the first passive type held. False when called with no arguments.
    /// </summary>
    public bool IsPassiveSkillAny(params BUFF_TYPE[] pSkillTypes)
    {
        for (int i = 0; i < pSkillTypes.Length; i++)
        {
            if (IsPassiveSkill(pSkillTypes[i]))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first matching passive entry, or the type's default when none is held.
    /// </summary>
    public PassiveSkillData GetPassiveSkillData(BUFF_TYPE pSkillType)
    {
        if (lastStatus.passiveSlillList == null)
        {
            lastStatus.passiveSlillList = new System.Collections.Generic.List<PassiveSkillData>();
        }
        return lastStatus.passiveSlillList.Find(skill => skill.type == pSkillType);
    }
    #endregion

    #endregion

    #region パラメータの基礎変更

    // もろもろの更新
    public void UpdateMateriaSlot()
    {
        // Opens or resets slots 0–7 from playerParams.slotInfo against the current level. Rules in
        // order: a positive evolLevel at or below the level makes the slot MULTI, reaching
        // openLevel gives the slot its listed type, otherwise the slot is reset. With evolLevel 30
        // and openLevel 10, level 5 resets, level 20 gets the listed type, and level 35 becomes
        // MULTI. Materia ids in opened slots are kept.
        int charaLevel = charaStatus.baseStatus.lv;
        for (int count = 0; count < 8; count++)
        {
            // マテリアの解放に必要な進化段階がキャラクターの進化レベル以下
            if (0 < playerParams.slotInfo[count].evolLevel && playerParams.slotInfo[count].evolLevel <= charaLevel)
            {
                charaStatus.materia.materiaSlot[count].slotType = SLOT_TYPE.SLOT_TYPE_MULTI;
            }
            // マテリアの解放に必要なレベルがキャラクターのレベル以下
            else if (playerParams.slotInfo[count].openLevel <= charaLevel)
            {
                // マテリアスロットの種類を取得する
                charaStatus.materia.materiaSlot[count].slotType = playerParams.slotInfo[count].slotType;
            }
            else
            {
                // マテリアスロットを初期化する
                charaStatus.materia.materiaSlot[count].Initialize();
            }
        }
    }
    // レベルを変更した時に実行する
    public void UpdateLevel(int level)
    {
        // レベルをもとにステータスを更新
        Common.GetCharacterLvParameter(charaStatus.baseStatus.id, level, out charaStatus.baseStatus);

        // もろもろを更新
        UpdateMateriaSlot();
        // GetCharacterLvParameter first replaces the whole baseStatus for the new level; current
        // HP and MP in fluStatus are not touched here. UpdateMateriaSlot then reads the new lv,
        // and the recalculation runs last so it sees both the new stats and the new slot layout.
        CalcParameter.RecalcParameter(this);
    }
    // 対象の箇所にマテリアを設定する
    public bool SetMateria(int slot, short uniqueItemID)
    {
        // 指定の場所にマテリアを装着できるか調べる
        if (slot < 0 || 12 <= slot)
        {
            // Slots 0–11 are valid: 0–7 from the character and 8–11 from the accessory. A slot of
            // type NONE accepts nothing, not even a detach.
            return false;
        }
        SLOT_TYPE slotType = charaStatus.materia.materiaSlot[slot].slotType;
        if (slotType == SLOT_TYPE.SLOT_TYPE_NONE)
        {
            return false;
        }

        // マテリアを外す場合
        bool isNeedUpdateSkillData = false;
        // Id 0 detaches. On a usable slot this always succeeds. It refreshes skills only for
        // COMMAND or MULTI slots, because the type check below keeps command items out of every
        // other slot type.
        if (uniqueItemID == 0)
        {
            // 設定する
            charaStatus.materia.materiaSlot[slot].uniqueItemID = uniqueItemID;
            // スロットに何かがセットされていたら、連携技を更新する
            if (charaStatus.materia.materiaSlot[slot].slotType == SLOT_TYPE.SLOT_TYPE_COMMAND
                || charaStatus.materia.materiaSlot[slot].slotType == SLOT_TYPE.SLOT_TYPE_MULTI)
            {
                isNeedUpdateSkillData = true;
            }
        }
        // マテリアを取り付ける場合
        else
        {
            // 指定の場所にマテリアを装着できるか調べる
            var itemInfo = ItemManager.GetItemInfoFromUniqueId(uniqueItemID);
            ItemData itemData;
            // If the unique id resolves to no item, nothing is written and no refresh happens, yet
            // the method still recalculates and returns true.
            if (itemInfo != null && itemInfo.GetItemData(out itemData))
            {
                // スロットの種類が合わない場合
                if (slotType != SLOT_TYPE.SLOT_TYPE_MULTI && slotType != itemData.param.slotType)
                {
                    // A MULTI slot takes any materia type; any other slot takes only its own type.
                    // The character's level must also reach the item's needLevel: needLevel 15 at
                    // level 14 returns false and leaves the slot unchanged.
                    return false;
                }
                if (itemData.param.needLevel <= charaStatus.baseStatus.lv)
                {
                    charaStatus.materia.materiaSlot[slot].uniqueItemID = uniqueItemID;
                }
                else
                {
                    return false;
                }
                // Decided by the slot's type, not the item's: a passive item in a MULTI slot still
                // triggers the skill refresh, while anything placed in a PASSIVE slot does not.
                if (slotType != SLOT_TYPE.SLOT_TYPE_PASSIVE)
                {
                    isNeedUpdateSkillData = true;
                }
            }
        }
        // Order matters. The command list is rebuilt first, which discards cooperative entries.
        // Then the scroll is reset, cooperative skills are re-added, and effect ids are rebuilt
        // from the resulting skills. The stat recalculation runs on every path that reaches here.
        if (isNeedUpdateSkillData)
        {
            // コマンドスキルを更新
            UpdateCommandSkill();
            // 現在地にも反映
            ResetActionScroolPosition();
            // 連携技が更新されているかもしれないので更新しておく
            Common.UpdateCoopSkill();
            // スキルエフェクトも更新
            Common.UpdateSkillEffect();
        }
        // パラメータを再計算
        CalcParameter.RecalcParameter(this);
        return true;
    }

    // スキルリストを更新する
    public void UpdateCommandSkill()
    {
        // Rebuilds commandSkillList from scratch: index 0 is always the normal attack, followed by
        // one entry per command materia in slot order 0–11. Cooperative entries are dropped by the
        // Clear and must be re-added by a later UpdateCoopSkill.
        if (commandSkillList == null)
        {
            commandSkillList = new System.Collections.Generic.List<CommandSkill>(16);
        }
        // 全消去
        commandSkillList.Clear();

        // 通常攻撃（戦闘中やフィールドで常に使われるスキルなので、特別に各スキルIDを直で指定する）
        int normalAttackSkillId = 0;
        // Indexed directly by character id, so element 0 is never read for ids 1–7; id 2, for
        // example, gets 31001. Any other id gets the fixed value 37999.
        int[] normalAttackSkillIdList =
        {
            0,
            30001,
            31001,
            32001,
            33001,
            34001,
            35001,
            36001
        };
        switch(charaStatus.baseStatus.id)
        {
        case 1:
        case 2:
        case 3:
        case 4:
        case 5:
        case 6:
        case 7:
            normalAttackSkillId = normalAttackSkillIdList[charaStatus.baseStatus.id];
            break;
        default:
            normalAttackSkillId = 37999;
            break;
        }

        // 通常攻撃
        CommandSkill normalAttackData = new CommandSkill();
        normalAttackData.uniqueItemId = 0;
        normalAttackData.skillId = normalAttackSkillId;
        normalAttackData.isCoop = false;
        normalAttackData.isBattle = true;
        // The normal attack carries no materia (uniqueItemId 0) and is always marked usable in
        // battle.
        commandSkillList.Add(normalAttackData);
        // スキル入力
        for (int count = 0; count < 12; count++)
        {
            var uniqueItemID = charaStatus.materia.materiaSlot[count].uniqueItemID;

            ItemData ItemData;
            // The test uses the item's slot type, not the slot's, so a command materia sitting in
            // a MULTI or accessory slot still adds its skill. Empty slots and ids that resolve to
            // no item are skipped.
            if (0 < uniqueItemID && ItemManager.GetItemDataFromUniqueId(uniqueItemID, out ItemData))
            {
                if (ItemData.param.slotType == SLOT_TYPE.SLOT_TYPE_COMMAND)
                {
                    CommandSkill commandData = new CommandSkill();
                    commandData.uniqueItemId = uniqueItemID;
                    commandData.skillId = ItemData.param.skillId;
                    commandData.isCoop = false;
                    commandData.isBattle = true;
                    commandSkillList.Add(commandData);
                }
            }
        }
    }

    #region 連携技
    /// <summary>
    /// Removes only the cooperative entries and leaves the normal attack and command skills. No
    /// recalculation follows.
    /// </summary>
    public void RemoveCoopSkill()
    {
        commandSkillList.RemoveAll(skillData => skillData.isCoop == true);
    }

    /// <summary>
    /// Appends one cooperative entry for each coop skill of playerParams.id whose requirements
    /// hold. It does not remove earlier coop entries first. Partner lists come from
    /// ParameterManager, so each partner's command list must already be built before this runs.
    /// </summary>
    public void UpdateCoopSkill()
    {
        List<SkillData> coopSkillList = ParameterManager.GetCoopSkillDataList(playerParams.id);
        for (int index = 0; index < coopSkillList.Count; index++)
        {
            // 連携技に必要な戦技を取得
            int neededSkillIndex = -1;
            // The branch matching this character's position in the coop definition picks which
            // required skill to look for in its own list. If this character's id is not among the
            // three users, or that skill is missing, the coop skill is skipped.
            if (coopSkillList[index].usedCharaId1 == playerParams.id)
            {
                neededSkillIndex = commandSkillList.FindIndex(skillData => skillData.skillId == coopSkillList[index].needSkillId1);
            }
            else if (coopSkillList[index].usedCharaId2 == playerParams.id)
            {
                neededSkillIndex = commandSkillList.FindIndex(skillData => skillData.skillId == coopSkillList[index].needSkillId2);
            }
            else if (coopSkillList[index].usedCharaId3 == playerParams.id)
            {
                neededSkillIndex = commandSkillList.FindIndex(skillData => skillData.skillId == coopSkillList[index].needSkillId3);
            }
            if (neededSkillIndex < 0)
            {
                continue;
            }
            HaveItemInfo needItemInfo1 = null;
            if (0 < commandSkillList[neededSkillIndex].uniqueItemId)
            {
                needItemInfo1 = ItemManager.GetItemInfoFromUniqueId(commandSkillList[neededSkillIndex].uniqueItemId);
            }

            // 必要な戦技が使われたとき戦闘に出ているか確認
            bool isBattle = Common.IsFieldMember(playerParams.id);
            // Each nonzero partner other than this character must be a party member and must have
            // its own required skill in its list, or the coop skill is skipped. A partner who is
            // in the party but not on the field still allows the entry, but marks it as not usable
            // in battle.
            if (coopSkillList[index].usedCharaId1 != 0)
            {
                // 自身のキャラクターではない場合
                if (coopSkillList[index].usedCharaId1 != playerParams.id)
                {
                    // 使用するキャラクターがパーティメンバーではないので、連携技は作らない
                    if (Common.IsPartyMember(coopSkillList[index].usedCharaId1) == false)
                    {
                        continue;
                    }
                    // 装着しているマテリアを取得
                    CharacterParameter usedCharaParam = ParameterManager.GetCharacterParameter(coopSkillList[index].usedCharaId1);
                    neededSkillIndex = usedCharaParam.commandSkillList.FindIndex(skillData => skillData.skillId == coopSkillList[index].needSkillId1);
                    if (neededSkillIndex < 0)
                    {
                        continue;
                    }
                    if (0 < usedCharaParam.commandSkillList[neededSkillIndex].uniqueItemId)
                    {
                        needItemInfo1 = ItemManager.GetItemInfoFromUniqueId(usedCharaParam.commandSkillList[neededSkillIndex].uniqueItemId);
                    }
                    if (Common.IsFieldMember(coopSkillList[index].usedCharaId1) == false)
                    {
                        isBattle = false;
                    }
                }
            }
            if (coopSkillList[index].usedCharaId2 != 0)
            {
                // 自身のキャラクターではない場合
                if (coopSkillList[index].usedCharaId2 != playerParams.id)
                {
                    // 使用するキャラクターがパーティメンバーではないので、連携技は作らない
                    if (Common.IsPartyMember(coopSkillList[index].usedCharaId2) == false)
                    {
                        continue;
                    }
                    // 装着しているマテリアを取得
                    CharacterParameter usedCharaParam = ParameterManager.GetCharacterParameter(coopSkillList[index].usedCharaId2);
                    neededSkillIndex = usedCharaParam.commandSkillList.FindIndex(skillData => skillData.skillId == coopSkillList[index].needSkillId2);
                    if (neededSkillIndex < 0)
                    {
                        continue;
                    }
                    if (0 < usedCharaParam.commandSkillList[neededSkillIndex].uniqueItemId)
                    {
                        needItemInfo1 = ItemManager.GetItemInfoFromUniqueId(usedCharaParam.commandSkillList[neededSkillIndex].uniqueItemId);
                    }
                    if (Common.IsFieldMember(coopSkillList[index].usedCharaId2) == false)
                    {
                        isBattle = false;
                    }
                }
            }
            if (coopSkillList[index].usedCharaId3 != 0)
            {
                // 自身のキャラクターではない場合
                if (coopSkillList[index].usedCharaId3 != playerParams.id)
                {
                    // 使用するキャラクターがパーティメンバーではないので、連携技は作らない
                    if (Common.IsPartyMember(coopSkillList[index].usedCharaId3) == false)
                    {
                        continue;
                    }
                    // 装着しているマテリアを取得
                    CharacterParameter usedCharaParam = ParameterManager.GetCharacterParameter(coopSkillList[index].usedCharaId3);
                    neededSkillIndex = usedCharaParam.commandSkillList.FindIndex(skillData => skillData.skillId == coopSkillList[index].needSkillId3);
                    if (neededSkillIndex < 0)
                    {
                        continue;
                    }
                    if (0 < usedCharaParam.commandSkillList[neededSkillIndex].uniqueItemId)
                    {
                        needItemInfo1 = ItemManager.GetItemInfoFromUniqueId(usedCharaParam.commandSkillList[neededSkillIndex].uniqueItemId);
                    }

                    if (Common.IsFieldMember(coopSkillList[index].usedCharaId3) == false)
                    {
                        isBattle = false;
                    }
                }
            }

            // Example: users self, 3 and 0, with self and 3 both on the field, gives isBattle
            // true. If 3 is in the party but off the field, the entry is still added with isBattle
            // false. uniqueItemId stays 0, and skillId is the coop skill's own id.
            CommandSkill commandData = new CommandSkill();
            commandData.uniqueItemId = 0;
            commandData.isCoop = true;
            commandData.isBattle = isBattle;    // 必要なキャラクターが全員戦闘に出ているか
            commandData.skillId = coopSkillList[index].id;


            commandSkillList.Add(commandData);
        }
    }
    #endregion

    #region スキルから作られている効果の一覧を更新
    /// <summary>
    /// Clears any existing list, then appends the effect ids of each entry in commandSkillList in
    /// order, and SafeAddRange creates the list when it is null. Skills with no data contribute
    /// nothing. The result reflects whatever command and coop entries are present at the call.
    /// </summary>
    public void UpdateSkillEffect()
    {
        if (skillEffectIdList != null)
        {
            skillEffectIdList.Clear();
        }
        for (int count = 0; count < commandSkillList.Count; count++)
        {
            SkillData skillData;
            if (ParameterManager.GetSkillData(commandSkillList[count].skillId, out skillData))
            {
                List<string> addEffect = skillData.GetEffectIdList();
                skillEffectIdList = skillEffectIdList.SafeAddRange(addEffect);
            }
        }
    }
    #endregion

    #region マテリアからマテリアの中に格納されているItemのuniqueItemIDを取得
    /// <summary>
    /// Maps a skill id back to the unique id of the equipped command materia that provides it; 0
    /// means none. Only slots reporting IsEquip(SLOT_TYPE_COMMAND) are searched, in order 0–11, and
    /// the first match wins.
    /// </summary>
    public short GetMateriaUniqueItemIdFromSkillId(int skillId)
    {
        if (skillId == 0)
        {
            return 0;
        }
        SkillData skillData;
        if (ParameterManager.GetSkillData(skillId, out skillData) == false)
        {
            return 0;
        }
        bool isCoop = skillData.IsCoop;

        // マテリアを取得
        for (int count = 0; count < 12; count++)
        {
            if (charaStatus.materia.materiaSlot[count].IsEquip(SLOT_TYPE.SLOT_TYPE_COMMAND))
            {
                var uniqueItemID = charaStatus.materia.materiaSlot[count].uniqueItemID;
                ItemData itemData;
                if (0 < uniqueItemID && ItemManager.GetItemDataFromUniqueId(uniqueItemID, out itemData))
                {
                    if (itemData.param.slotType != SLOT_TYPE.SLOT_TYPE_COMMAND)
                    {
                        continue;
                    }
                    // For a coop skill, a materia matching any of its three required skills
                    // counts. The first one found is returned even if it serves a different user
                    // position in the coop definition.
                    if (isCoop)
                    {

                        // 連携技
                        if (itemData.param.skillId == skillData.needSkillId1 ||
                            itemData.param.skillId == skillData.needSkillId2 ||
                            itemData.param.skillId == skillData.needSkillId3)
                        {
                            return uniqueItemID;
                        }
                    }
                    // 連携技以外
                    else
                    {
                        if (itemData.param.skillId == skillId)
                        {
                            return uniqueItemID;
                        }
                    }
                }
            }
        }
        return 0;
    }


    #endregion

    #region スキルIDからマテリアの名前を取得

    /// <summary>
    /// Returns "No_data" for id 0 or an unknown skill, the skill's own name for coop skills, and
    /// the materia item's name when a command materia provides the skill. Otherwise it returns the
    /// skill's name.
    /// </summary>
    public string GetMateriaNameFromSkillId(int skillId)
    {
        if (skillId == 0)
        {
            return "No_data";
        }

        SkillData skillData;
        if (ParameterManager.GetSkillData(skillId, out skillData) == false)
        {
            return "No_data";
        }
        // For a coop skill, the second GetSkillData call repeats a lookup that just succeeded, so
        // this branch always returns the coop skill's name.
        if (skillData.IsCoop == true && ParameterManager.GetSkillData(skillId, out skillData))
        {
            return skillData.name;
        }
        var uniqueItemId = GetMateriaUniqueItemIdFromSkillId(skillId);
        if (uniqueItemId != 0)
        {
            var hitItemInfo = ItemManager.GetItemInfoFromUniqueId(uniqueItemId);
            return hitItemInfo.GetItemName();
        }
        else
        {
            if (ParameterManager.GetSkillData(skillId, out skillData))
            {
                return skillData.name;
            }
        }
        return "No_data";
    }
    #endregion

    /// <summary>
    /// True only when at least one equipped materia resolves to an item and every such item has
    /// SublimationId(9) above 0. Slots with id 0 or an unknown id are ignored, and with no
    /// resolvable materia at all the result is false.
    /// </summary>
    public bool IsAllMateriaSublimation()
    {
        bool hasItem = false;
        // マテリアを取得
        for (int count = 0; count < 12; count++)
        {
            short uniqueItemId = Materia.materiaSlot[count].uniqueItemID;
            if (uniqueItemId <= 0)
            {
                continue;
            }
            ItemData itemData;
            if (ItemManager.GetItemDataFromUniqueId(uniqueItemId, out itemData) == false)
            {
                continue;
            }
            hasItem = true;

            HaveItemInfo itemInfo = ItemManager.GetItemInfoFromUniqueId(uniqueItemId);
            if (itemInfo.SublimationId(9) <= 0)
            {
                return false;
            }
        }
        return hasItem;
    }

    /// <summary>
    /// Returns false when BattleManager has no battle character for this id. Otherwise it is true
    /// when any listed skill is provided by an equipped materia that has ALWAYS_COOP sublimation.
    /// Skills with no providing materia are skipped.
    /// </summary>
    public bool IsAlwaysUseCoopSkill(params int[] useSkills)
    {
        BattleCharacter battleChara = BattleManager.GetBattleChara(CharaId);
        if (battleChara != null)
        {
            for (int count = 0; count < useSkills.Length; count++)
            {
                short uniqueItemID = GetMateriaUniqueItemIdFromSkillId(useSkills[count]);
                if (0 < uniqueItemID)
                {
                    HaveItemInfo itemInfo = ItemManager.GetItemInfoFromUniqueId(uniqueItemID);
                    if (itemInfo.HasSublimation(SUBLIMATION_TYPE.ALWAYS_COOP))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        return false;

    }
    #endregion

    #endregion
}
}
