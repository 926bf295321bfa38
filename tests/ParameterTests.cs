/*
 * Checks the parameter classes against records built in memory: materia slots that open by
 * character level, which stone types a slot accepts, and the skill rules SkillData derives from
 * its record, its action sequence and its collisions. The skill tests build a skill, a sequence
 * and collision data with the small factory helpers. SetTables then resets the engine and writes
 * them into ParameterManager's private table fields by reflection, so lookups by id reach only
 * those records. The sequence is stored under the skill's own id, and each CREATE_COLLISION step
 * names a collision id as text; that is how a skill reaches its collision rows.
 */
using System.Collections.Generic;
using System.Reflection;
using Elvezo;
using UnityEngine;
using Xunit;

namespace Elvezo.Tests
{
	/// <summary>
	/// Parameter data built from the master-table records, and the skill rules read from a skill's
	/// action sequence and collisions.
	/// </summary>
	[Collection("Engine")]
	public class ParameterTests
	{
		/// <summary>
		/// Shared id for a skill and its action sequence; tests that need a second skill with no
		/// sequence use SKILL_ID + 1.
		/// </summary>
		private const int SKILL_ID = 40010;
		/// <summary>
		/// Collision id, written as text into CREATE_COLLISION arguments and used as the key of the
		/// collision table.
		/// </summary>
		private const int COLLISION_ID = 900;

		#region table data

		/// <summary>
		/// Puts skills, action sequences and collisions into ParameterManager's tables, as Unpack
		/// leaves them.
		/// </summary>
		private static void SetTables(Dictionary<int, SkillData> skills, Dictionary<int, BattleActionSequenceData> sequences, Dictionary<int, BattleCollisionData> collisions)
		{
			// A fresh scene, so the manager is a new one holding only these tables.
			EngineLoop.Reset();
			// The static lookups, such as ParameterManager.GetSkillData, read the tables from this
			// singleton instance.
			ParameterManager pm = SingletonMonoBehaviour<ParameterManager>.Instance;
			SetField(pm, "skillDataParameter", skills);
			SetField(pm, "battleActionSequenceParameter", sequences);
			SetField(pm, "battleCollisionParameter", collisions);
		}

		/// <summary>
		/// The name must match a private instance field exactly; otherwise GetField returns null
		/// and SetValue throws a NullReferenceException.
		/// </summary>
		private static void SetField(object target, string name, object value)
		{
			FieldInfo field = target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
			field.SetValue(target, value);
		}

		/// <summary>
		/// One sequence step: the enum is stored as a short in methodName, and argument1 carries
		/// its text argument, which is an effect name, a collision id, a summon id or null.
		/// </summary>
		private static BattleActionMethod Method(BattleActionSequenceData.METHOD method, string argument1)
		{
			BattleActionMethod m = new BattleActionMethod();
			m.methodName = (short)method;
			m.argument1 = argument1;
			return m;
		}

		/// <summary>
		/// Every step goes into a single event timing, so the whole sequence sits in one method
		/// list.
		/// </summary>
		private static BattleActionSequenceData Sequence(int id, params BattleActionMethod[] methods)
		{
			BattleActionEventTiming timing = new BattleActionEventTiming();
			timing.methodList = new List<BattleActionMethod>(methods);
			BattleActionSequenceData seq = new BattleActionSequenceData();
			seq.id = id;
			seq.eventTimingList = new List<BattleActionEventTiming> { timing };
			return seq;
		}

		/// <summary>
		/// Only the first buff and debuff columns and argument1 are filled. With the defaults NONE
		/// and 0, the row carries just its value type.
		/// </summary>
		private static CollisionManageParameter Row(BattleCollisionData.VALUE valueType, BUFF_TYPE buff = BUFF_TYPE.NONE, DEBUFF_TYPE debuff = DEBUFF_TYPE.NONE, float argument1 = 0f)
		{
			CollisionManageParameter p = new CollisionManageParameter();
			p.valueType = (short)valueType;
			p.buffType1 = (short)buff;
			p.debuffType1 = (short)debuff;
			p.argument1 = argument1;
			return p;
		}

		/// <summary>
		/// ctrlParamList is an empty list, so the rules come only from the manage rows.
		/// </summary>
		private static BattleCollisionData Collision(params CollisionManageParameter[] rows)
		{
			BattleCollisionData col = new BattleCollisionData();
			col.ctrlParamList = new List<CollisionControlParameter>();
			col.manageParamList = new List<CollisionManageParameter>(rows);
			return col;
		}

		/// <summary>
		/// Built through MarshalSkillData and Set, as a table record is unpacked, so the derived
		/// fields are built the normal way.
		/// </summary>
		private static SkillData Skill(int id, SkillData.TARGET target)
		{
			MarshalSkillData m = new MarshalSkillData();
			m.id = id;
			m.target = (short)target;
			SkillData skill = new SkillData();
			skill.Set(m);
			return skill;
		}

		#endregion

		#region characters

		/// <summary>
		/// The record opens slot 1 at level 1 as command and slot 2 at level 5 as passive, with
		/// evoLv2 at 10. It opens slot 3 at level 20. At level 5 the first two slots are open and
		/// the third is still NONE.
		/// </summary>
		[Fact]
		public void PlayerTableOpensMateriaSlotsByLevel()
		{
			MarshalPlayerCharacter m = new MarshalPlayerCharacter();
			m.id = 1;
			m.openLv1 = 1;
			m.type1 = (short)SLOT_TYPE.SLOT_TYPE_COMMAND;
			m.openLv2 = 5;
			m.type2 = (short)SLOT_TYPE.SLOT_TYPE_PASSIVE;
			m.evoLv2 = 10;
			m.openLv3 = 20;
			m.type3 = (short)SLOT_TYPE.SLOT_TYPE_PASSIVE;

			PlayerCharacter player = new PlayerCharacter();
			player.SetParameter(m);

			CharacterParameter chara = new CharacterParameter();
			chara.playerParams = player;
			chara.charaStatus.baseStatus.id = 1;
			chara.charaStatus.baseStatus.lv = 5;
			chara.UpdateMateriaSlot();

			MateriaSlot[] slots = chara.Materia.materiaSlot;
			// The slot array always has SLOT_MAX entries, even though the record defines only
			// three.
			Assert.Equal(CharacterMateria.SLOT_MAX, slots.Length);
			Assert.Equal(SLOT_TYPE.SLOT_TYPE_COMMAND, slots[0].slotType);
			Assert.Equal(SLOT_TYPE.SLOT_TYPE_PASSIVE, slots[1].slotType);
			Assert.Equal(SLOT_TYPE.SLOT_TYPE_NONE, slots[2].slotType);
			// A closed slot refuses a stone before any item is looked up.
			Assert.False(chara.SetMateria(2, 3));

			// At level 10 slot 2 reaches its evoLv2 and becomes MULTI. The change shows in the
			// array still held in slots, so UpdateMateriaSlot writes into the same array.
			chara.charaStatus.baseStatus.lv = 10;
			chara.UpdateMateriaSlot();
			Assert.Equal(SLOT_TYPE.SLOT_TYPE_MULTI, slots[1].slotType);
		}

		/// <summary>
		/// A command slot takes only command stones, while a MULTI slot takes both types. After
		/// Initialize, the held item id is 0 and the slot no longer accepts a command stone.
		/// </summary>
		[Fact]
		public void MateriaSlotAcceptsStonesByType()
		{
			MateriaSlot slot = new MateriaSlot();
			slot.slotType = SLOT_TYPE.SLOT_TYPE_COMMAND;
			Assert.True(slot.IsEquip(SLOT_TYPE.SLOT_TYPE_COMMAND));
			Assert.False(slot.IsEquip(SLOT_TYPE.SLOT_TYPE_PASSIVE));

			slot.slotType = SLOT_TYPE.SLOT_TYPE_MULTI;
			Assert.True(slot.IsEquip(SLOT_TYPE.SLOT_TYPE_COMMAND));
			Assert.True(slot.IsEquip(SLOT_TYPE.SLOT_TYPE_PASSIVE));

			slot.uniqueItemID = 12;
			slot.Initialize();
			Assert.Equal((short)0, slot.uniqueItemID);
			Assert.False(slot.IsEquip(SLOT_TYPE.SLOT_TYPE_COMMAND));
		}

		#endregion

		#region skill rules

		/// <summary>
		/// One needed-skill id is not enough. Setting a third id while the second stays 0 makes the
		/// skill coop, so the count of filled ids decides, not their positions. Set is called again
		/// on the changed record to recompute the flag.
		/// </summary>
		[Fact]
		public void SkillIsCoopWithTwoNeededSkills()
		{
			MarshalSkillData m = new MarshalSkillData();
			m.needSkillId1 = 30002;
			SkillData skill = new SkillData();
			skill.Set(m);
			Assert.False(skill.IsCoop);

			m.needSkillId3 = 31002;
			skill.Set(m);
			Assert.True(skill.IsCoop);
		}

		/// <summary>
		/// 30001 and 30002 have the same target, yet only 30001 is a normal attack, so the id
		/// decides here, not the target.
		/// </summary>
		[Fact]
		public void NormalAttackIsTheAttackGivenToEveryCharacter()
		{
			Assert.True(Skill(30001, SkillData.TARGET.ENEMY).IsNormalAttack);
			Assert.True(Skill(36001, SkillData.TARGET.ENEMY).IsNormalAttack);
			Assert.True(Skill(37999, SkillData.TARGET.PLAYER).IsNormalAttack);
			Assert.False(Skill(30002, SkillData.TARGET.ENEMY).IsNormalAttack);
		}

		/// <summary>
		/// Each row gives one target and the expected value of the five group properties. For
		/// example, DEAD_PLAYER_ALL is in the all-target group but not the all-live group, and
		/// SELF_AND_RIVAL_ALL is in the self group as well.
		/// </summary>
		[Theory]
		// target, all-any, all-live, dead-any, self-any, item-any
		[InlineData(SkillData.TARGET.PLAYER, false, false, false, false, false)]
		[InlineData(SkillData.TARGET.PLAYER_ALL, true, true, false, false, false)]
		[InlineData(SkillData.TARGET.SELF_AND_RIVAL_ALL, true, true, false, true, false)]
		[InlineData(SkillData.TARGET.DEAD_PLAYER, false, false, true, false, false)]
		[InlineData(SkillData.TARGET.DEAD_PLAYER_ALL, true, false, true, false, false)]
		[InlineData(SkillData.TARGET.ITEM_DOUBLE_UP, false, false, false, false, true)]
		public void TargetGroups(SkillData.TARGET target, bool allAny, bool allLive, bool deadAny, bool selfAny, bool itemAny)
		{
			SkillData skill = Skill(SKILL_ID, target);
			Assert.Equal(allAny, skill.IsTargetAllAny);
			Assert.Equal(allLive, skill.IsTargetAllLive);
			Assert.Equal(deadAny, skill.IsTargetDeadAny);
			Assert.Equal(selfAny, skill.IsTargetSelfAny);
			Assert.Equal(itemAny, skill.IsTargetItemAny);
		}

		[Fact]
		public void ItemToAllWidensTheItemSkillTarget()
		{
			SkillData itemSkill = Skill(SKILL_ID, SkillData.TARGET.PLAYER);
			SetTables(new Dictionary<int, SkillData> { { SKILL_ID, itemSkill } },
				new Dictionary<int, BattleActionSequenceData>(), new Dictionary<int, BattleCollisionData>());

			ItemData item = new ItemData();
			item.param.skillId = SKILL_ID;
			SkillData toAll = Skill(SKILL_ID + 1, SkillData.TARGET.ITEM_TO_ALL);
			// Create is given an owner that has a CharacterParameter.
			BattleCharacter owner = new GameObject("owner").AddComponent<BattleCharacter>();
			owner.charaParam = new CharacterParameter();
			ActionInfo info = new ActionInfo();
			// The item's skillId points at the single-target record in the table, and the
			// ITEM_TO_ALL skill is passed by ref. The assertions show that the resulting action
			// targets all players.
			info.Create(owner, null, null, item, ref toAll, -1);

			Assert.True(info.useSkill.IsTargetAllPlayer);
			// The action works on its own copy: the master record keeps its single target.
			SkillData master;
			Assert.True(ParameterManager.GetSkillData(SKILL_ID, out master));
			Assert.True(master.IsTargetPlayer);
		}

		/// <summary>
		/// The sequence repeats one effect name, puts a DIVIDE_SEQUENCE step with a null argument
		/// and a summon step between them, and ends with a CREATE_COLLISION whose argument is not a
		/// number.
		/// </summary>
		[Fact]
		public void SequenceAndCollisionsGiveTheSkillRules()
		{
			SkillData skill = Skill(SKILL_ID, SkillData.TARGET.ENEMY);
			BattleActionSequenceData seq = Sequence(SKILL_ID,
				Method(BattleActionSequenceData.METHOD.EFFECT_PLAY, "eff_btl_0001"),
				Method(BattleActionSequenceData.METHOD.CREATE_COLLISION, COLLISION_ID.ToString()),
				Method(BattleActionSequenceData.METHOD.EFFECT_PLAY, "eff_btl_0001"),
				Method(BattleActionSequenceData.METHOD.DIVIDE_SEQUENCE, null),
				Method(BattleActionSequenceData.METHOD.SUMMON_ENEMY, "12"),
				Method(BattleActionSequenceData.METHOD.CREATE_COLLISION, "not-an-id"));
			// Row 1 is an attack that grants SELECT_ELEMENT and SLIP. Row 2 heals BREAKAWAY, and
			// row 3 only manages ATK_UP_1. Row 4 stores its power-manage type as a float in
			// argument1.
			BattleCollisionData col = Collision(
				Row(BattleCollisionData.VALUE.PHYSICAL_ATTACK, BUFF_TYPE.SELECT_ELEMENT, DEBUFF_TYPE.SLIP),
				Row(BattleCollisionData.VALUE.BUFF_HEAL, BUFF_TYPE.BREAKAWAY),
				Row(BattleCollisionData.VALUE.BUFF_MANAGE, BUFF_TYPE.ATK_UP_1),
				Row(BattleCollisionData.VALUE.POWER_MANAGE, argument1: (float)BattleCollisionData.POWER_MANAGE_TYPE.REMAIN_HP));
			SetTables(new Dictionary<int, SkillData> { { SKILL_ID, skill } },
				new Dictionary<int, BattleActionSequenceData> { { SKILL_ID, seq } },
				new Dictionary<int, BattleCollisionData> { { COLLISION_ID, col } });

			// Only one collision is found: the step whose argument is not a number adds none.
			Assert.Single(skill.GetCollisionDataList());
			Assert.True(skill.IsAttackSkill);
			// IsHealSkill stays false even though a BUFF_HEAL row is present.
			Assert.False(skill.IsHealSkill);
			Assert.True(skill.HasSelectElement);
			// The DIVIDE_SEQUENCE step counts by being present; its null argument does not stop
			// it.
			Assert.True(skill.HasDivideSequence);
			Assert.False(skill.IsEscapeSkill);
			Assert.True(skill.HasPowManageCollision(BattleCollisionData.POWER_MANAGE_TYPE.REMAIN_HP));
			Assert.False(skill.HasPowManageCollision(BattleCollisionData.POWER_MANAGE_TYPE.HIT_DECAY));
			// Heal rows list what they remove, manage rows only adjust: neither counts as granted.
			Assert.Equal(new List<BUFF_TYPE> { BUFF_TYPE.SELECT_ELEMENT }, skill.GetBuffList());
			Assert.Equal(new List<DEBUFF_TYPE> { DEBUFF_TYPE.SLIP }, skill.GetDebuffList());
			Assert.Equal(new List<BUFF_TYPE> { BUFF_TYPE.BREAKAWAY }, skill.GetHealBuffList());
			// The effect played twice is listed once.
			Assert.Equal(new List<string> { "eff_btl_0001" }, skill.GetEffectIdList());
			// The summon step's text argument "12" comes back as the integer 12.
			Assert.Equal(new List<int> { 12 }, skill.GetSummonCharaIdList());

			// A skill without a sequence has nothing of the kind.
			SkillData bare = Skill(SKILL_ID + 1, SkillData.TARGET.ENEMY);
			// With no sequence, the collision list is empty rather than null, while the other
			// lists and GetCoopUserList return null. Callers must check for null before using
			// them.
			Assert.Empty(bare.GetCollisionDataList());
			Assert.False(bare.IsAttackSkill);
			Assert.Null(bare.GetBuffList());
			Assert.Null(bare.GetEffectIdList());
			Assert.Null(bare.GetCoopUserList());
		}

		/// <summary>
		/// A row of type OTHER carrying BUFF_TYPE.DEBUFF_CLEAR marks the skill as clearing every
		/// debuff. A DEBUFF_HEAL row that names a single debuff does not.
		/// </summary>
		[Fact]
		public void DebuffClearSkillHealsAllDebuffs()
		{
			SkillData skill = Skill(SKILL_ID, SkillData.TARGET.PLAYER);
			SetTables(new Dictionary<int, SkillData> { { SKILL_ID, skill } },
				new Dictionary<int, BattleActionSequenceData> { { SKILL_ID, Sequence(SKILL_ID, Method(BattleActionSequenceData.METHOD.CREATE_COLLISION, COLLISION_ID.ToString())) } },
				new Dictionary<int, BattleCollisionData> { { COLLISION_ID, Collision(Row(BattleCollisionData.VALUE.OTHER, BUFF_TYPE.DEBUFF_CLEAR)) } });
			Assert.True(UiCampManager.IsAllHealDebuffSkill(SKILL_ID));

			// SetTables resets the engine again, so this call replaces all three tables rather
			// than adding to them.
			SetTables(new Dictionary<int, SkillData> { { SKILL_ID, skill } },
				new Dictionary<int, BattleActionSequenceData> { { SKILL_ID, Sequence(SKILL_ID, Method(BattleActionSequenceData.METHOD.CREATE_COLLISION, COLLISION_ID.ToString())) } },
				new Dictionary<int, BattleCollisionData> { { COLLISION_ID, Collision(Row(BattleCollisionData.VALUE.DEBUFF_HEAL, debuff: DEBUFF_TYPE.SLIP)) } });
			Assert.False(UiCampManager.IsAllHealDebuffSkill(SKILL_ID));
		}

		#endregion
	}
}
