/*
 * Runs the battle's action sequences and battle state rules by stepping the engine loop one frame
 * at a time and counting frames, where one second is about 60 steps. Each test fills
 * ParameterManager tables through CommonTests.SetTable, builds characters and the sequence as
 * GameObjects, and starts the sequence through Start and Wait, which set a flag when the coroutine
 * has finished. FramesUntilDone then steps until that flag shows. The constructor and Dispose
 * reset the shared static engine and pause state. The xunit Engine collection keeps these tests
 * from running in parallel with others that share that state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Elvezo;
using UnityEngine;
using Xunit;

namespace Elvezo.Tests
{
	/// <summary>
	/// The battle's action sequences (skill-start methods, collision events, divided skills, the
	/// elvezo systems an action carries) and the battle state rules.
	/// </summary>
	[Collection("Engine")]
	public class BattleTests : IDisposable
	{
		/// <summary>
		/// The sequence table entry and the skill built by Action share this id, so the sequence an
		/// action looks up is always the one SetSequence stored.
		/// </summary>
		private const int SKILL_ID = 40010;
		private const int COLLISION_ID = 900;

		/// <summary>
		/// Resetting the engine loop and resuming the pauser before each test, and again in
		/// Dispose, keeps a pause or leftover objects from one test from holding another test's
		/// clocks.
		/// </summary>
		public BattleTests()
		{
			EngineLoop.Reset();
			Pauser.Resume();
		}

		public void Dispose()
		{
			Pauser.Resume();
			EngineLoop.Reset();
		}

		#region helpers

		/// <summary>
		/// For WAIT_TIME, argument3 carries the seconds; for DIVIDE_SEQUENCE the tests pass the
		/// turn count in it. For CREATE_COLLISION, argument1 carries the collision id as text. The
		/// enum is stored cast to short, as the data fields expect.
		/// </summary>
		private static BattleActionMethod Method(BattleActionSequenceData.METHOD method, float argument3 = 0f, string argument1 = null)
		{
			BattleActionMethod m = new BattleActionMethod();
			m.methodName = (short)method;
			m.argument1 = argument1;
			m.argument3 = argument3;
			return m;
		}

		/// <summary>
		/// argument1 ties a collision timing to one collision id, written as decimal text such as
		/// "900". The skill-start and hit timings in these tests pass null.
		/// </summary>
		private static BattleActionEventTiming Timing(BattleActionSequenceData.TIMING timing, string argument1, params BattleActionMethod[] methods)
		{
			BattleActionEventTiming t = new BattleActionEventTiming();
			t.eventTimingName = (short)timing;
			t.argument1 = argument1;
			t.methodList = new List<BattleActionMethod>(methods);
			return t;
		}

		/// <summary>
		/// Puts the skill's sequence into ParameterManager's table, as Unpack leaves it.
		/// </summary>
		private static void SetSequence(params BattleActionEventTiming[] timings)
		{
			// The table is replaced with a single entry, so each call drops the sequence set
			// before it. TargetOneEventRunsOnceWhileTargetEventRunsOnEveryHit relies on this to
			// swap the hit event between its two runs.
			BattleActionSequenceData seq = new BattleActionSequenceData();
			seq.id = SKILL_ID;
			seq.eventTimingList = new List<BattleActionEventTiming>(timings);
			CommonTests.SetTable("battleActionSequenceParameter", new Dictionary<int, BattleActionSequenceData> { { SKILL_ID, seq } });
		}

		private static BattleCharacter Chara(string name)
		{
			return new GameObject(name).AddComponent<BattleCharacter>();
		}

		/// <summary>
		/// The owner is the only user and the given character the only target. elvezoList is
		/// assigned after Create and stays null unless a test passes systems.
		/// </summary>
		private static ActionInfo Action(BattleCharacter owner, BattleCharacter target, List<ElvezoSystemData> elvezoList = null)
		{
			MarshalSkillData m = new MarshalSkillData();
			m.id = SKILL_ID;
			SkillData skill = new SkillData();
			skill.Set(m);
			ActionInfo info = new ActionInfo();
			info.Create(owner, new List<BattleCharacter> { target }, new List<BattleCharacter> { owner }, ref skill, 1);
			info.elvezoList = elvezoList;
			return info;
		}

		/// <summary>
		/// A reference holder lets the coroutine report its end to the test, since an iterator
		/// method cannot take ref or out parameters.
		/// </summary>
		private sealed class Run
		{
			public bool done;
		}

		/// <summary>
		/// Starts the sequence as BattleActionControl does and tells when it has ended.
		/// </summary>
		private static Run Start(BattleActionSequence seq, ActionInfo info)
		{
			Run run = new Run();
			seq.StartCoroutine(Wait(seq, info, run));
			return run;
		}

		/// <summary>
		/// Yielding the started coroutine holds Wait until the whole action sequence has finished,
		/// so done is set only then.
		/// </summary>
		private static IEnumerator Wait(BattleActionSequence seq, ActionInfo info, Run run)
		{
			yield return seq.StartCoroutine(seq.ActionSequenceStartCotroutine(info));
			run.done = true;
		}

		/// <summary>
		/// Counts from 1 and stops at the first step after which done is seen. A run that ends
		/// during the first step gives 1, and one that has not ended within max steps gives -1.
		/// Steps taken before the call are not counted.
		/// </summary>
		private static int FramesUntilDone(Run run, int max)
		{
			for (int i = 1; i <= max; i++)
			{
				EngineLoop.Step();
				if (run.done) return i;
			}
			return -1;
		}

		#endregion

		#region action sequence

		[Fact]
		public void SequenceEndsAfterItsStartMethodsAndTheEventsOfItsCollisions()
		{
			// The skill waits 0.5 s; the start of collision 900 adds a 1 s wait of its own, while
			// the event for collision 901 never comes.
			SetSequence(
				Timing(BattleActionSequenceData.TIMING.SKILL_START, null, Method(BattleActionSequenceData.METHOD.WAIT_TIME, 0.5f)),
				Timing(BattleActionSequenceData.TIMING.COLLISION_START, COLLISION_ID.ToString(), Method(BattleActionSequenceData.METHOD.WAIT_TIME, 1.0f)),
				Timing(BattleActionSequenceData.TIMING.COLLISION_START, (COLLISION_ID + 1).ToString(), Method(BattleActionSequenceData.METHOD.WAIT_TIME, 5.0f)));
			BattleActionSequence seq = new GameObject("control").AddComponent<BattleActionSequence>();
			Run run = Start(seq, Action(Chara("user"), Chara("target")));

			// The skill's own 0.5 s wait is about 30 steps, so it is already past when the
			// collision starts after 12.
			for (int i = 0; i < 12; i++) EngineLoop.Step();
			// Only collision 900 starts. If the 5 s wait of collision 901 held the end, it would
			// take about 300 steps, and FramesUntilDone would give -1 within its 120.
			seq.CollisionStartEvent(COLLISION_ID);

			// Past the skill's own 0.5 s the event still holds the end.
			for (int i = 0; i < 30; i++) EngineLoop.Step();
			Assert.False(run.done);

			// The event's second ends 60 frames after the collision started, 30 after the check.
			Assert.InRange(FramesUntilDone(run, 120), 28, 32);
		}

		[Fact]
		public void HitAreaHoldsTheSequenceForTheEndTimeOfItsData()
		{
			// Collision 900 lives 1 s in time mode; its clock counts on the fixed step.
			BattleCollisionData col = new BattleCollisionData();
			col.colParam.id = COLLISION_ID;
			col.colParam.endTime = 1.0f;
			col.colParam.life = -1.0f;
			col.ctrlParamList = new List<CollisionControlParameter>();
			col.manageParamList = new List<CollisionManageParameter>();
			CommonTests.SetTable("battleCollisionParameter", new Dictionary<int, BattleCollisionData> { { COLLISION_ID, col } });
			CommonTests.SetTable("skillDataParameter", new Dictionary<int, SkillData>());
			SetSequence(Timing(BattleActionSequenceData.TIMING.SKILL_START, null, Method(BattleActionSequenceData.METHOD.CREATE_COLLISION, 0f, COLLISION_ID.ToString())));
			BattleActionSequence seq = new GameObject("control").AddComponent<BattleActionSequence>();

			// The sequence has no wait of its own, so the collision's 1 s endTime, about 60 steps,
			// is what holds it until the end.
			Assert.InRange(FramesUntilDone(Start(seq, Action(Chara("user"), Chara("target"))), 120), 59, 63);
		}

		[Fact]
		public void SequenceWithoutDataEndsAtOnce()
		{
			CommonTests.SetTable("battleActionSequenceParameter", new Dictionary<int, BattleActionSequenceData>());
			BattleActionSequence seq = new GameObject("control").AddComponent<BattleActionSequence>();

			// With no entry for SKILL_ID, the sequence has nothing to run and ends within the
			// first one or two steps.
			Run run = Start(seq, Action(Chara("user"), Chara("target")));
			Assert.InRange(FramesUntilDone(run, 5), 1, 2);
		}

		[Fact]
		public void BattlePauseStopsTheSequenceClock()
		{
			SetSequence(Timing(BattleActionSequenceData.TIMING.SKILL_START, null, Method(BattleActionSequenceData.METHOD.WAIT_TIME, 0.5f)));
			BattleActionSequence seq = new GameObject("control").AddComponent<BattleActionSequence>();
			Run run = Start(seq, Action(Chara("user"), Chara("target")));

			Pauser.Pause(PAUSE_FLAG.BATTLE);
			// The pause starts before the first step and lasts 60 steps, twice the 0.5 s wait. If
			// time had run during it, the sequence would already be done.
			for (int i = 0; i < 60; i++) EngineLoop.Step();
			Assert.False(run.done);

			Pauser.Resume();
			// About 30 steps remain after the resume, the full 0.5 s, so no time counted while
			// paused.
			Assert.InRange(FramesUntilDone(run, 60), 29, 32);
		}

		[Fact]
		public void DividedSkillStopsAtTheDivideAndResumesAfterIt()
		{
			// 0.2 s before the divide, 1 s after it; the owner comes back after 2 turns.
			SetSequence(Timing(BattleActionSequenceData.TIMING.SKILL_START, null,
				Method(BattleActionSequenceData.METHOD.WAIT_TIME, 0.2f),
				Method(BattleActionSequenceData.METHOD.DIVIDE_SEQUENCE, 2f),
				Method(BattleActionSequenceData.METHOD.WAIT_TIME, 1.0f)));
			BattleCharacter owner = Chara("user");
			BattleActionSequence seq = new GameObject("control").AddComponent<BattleActionSequence>();

			ActionInfo info = Action(owner, Chara("target"));
			// The first run ends at the divide, after the 0.2 s wait of about 12 steps. The 1 s
			// wait after the divide does not run, and the owner is left marked as dividing.
			Assert.InRange(FramesUntilDone(Start(seq, info), 120), 11, 14);
			Assert.True(owner.IsDividingSequence);
			// Clear resets the sequence's state before the same component is started again.
			seq.Clear();

			// The resumed half skips what ran before the divide.
			info.isResumeDivide = true;
			// 59 to 62 steps is the 1 s wait alone; running the 0.2 s wait again would need about
			// 72.
			Assert.InRange(FramesUntilDone(Start(seq, info), 120), 59, 62);
		}

		[Fact]
		public void TargetOneEventRunsOnceWhileTargetEventRunsOnEveryHit()
		{
			// The skill runs for 0.1 s, so the hits come while it is running.
			BattleActionEventTiming skillStart = Timing(BattleActionSequenceData.TIMING.SKILL_START, null, Method(BattleActionSequenceData.METHOD.WAIT_TIME, 0.1f));
			SetSequence(skillStart, Timing(BattleActionSequenceData.TIMING.COLLISION_HIT_TARGET_ONE, null, Method(BattleActionSequenceData.METHOD.WAIT_TIME, 1.0f)));
			BattleActionSequence seq = new GameObject("control").AddComponent<BattleActionSequence>();
			BattleCharacter target = Chara("target");
			Run run = Start(seq, Action(Chara("user"), target));

			// A second hit half a second later does not run the event again.
			seq.CollisionHitTargetEvent(COLLISION_ID, target.transform);
			for (int i = 0; i < 30; i++) EngineLoop.Step();
			seq.CollisionHitTargetEvent(COLLISION_ID, target.transform);
			Assert.InRange(FramesUntilDone(run, 120), 28, 32);

			SetSequence(skillStart, Timing(BattleActionSequenceData.TIMING.COLLISION_HIT_TARGET, null, Method(BattleActionSequenceData.METHOD.WAIT_TIME, 1.0f)));
			// The first run has already finished inside FramesUntilDone, so clearing here resets
			// the hit bookkeeping for a fresh run with the swapped timing.
			seq.Clear();
			run = Start(seq, Action(Chara("user"), target));
			seq.CollisionHitTargetEvent(COLLISION_ID, target.transform);
			for (int i = 0; i < 30; i++) EngineLoop.Step();
			seq.CollisionHitTargetEvent(COLLISION_ID, target.transform);
			// Here the second hit starts another 1 s wait, so the end moves to about 90 steps
			// after the start, about 60 after the loop.
			Assert.InRange(FramesUntilDone(run, 120), 58, 62);
		}

		[Fact]
		public void HitsCountPerCharacterUntilTheSequenceIsCleared()
		{
			SetSequence(Timing(BattleActionSequenceData.TIMING.SKILL_START, null, Method(BattleActionSequenceData.METHOD.WAIT_TIME, 1.0f)));
			BattleActionControl control = BattleManager.BattleActCtrl;
			// This sequence sits on the battle control's own object rather than on a new one.
			BattleActionSequence seq = control.gameObject.AddComponent<BattleActionSequence>();
			BattleCharacter target = Chara("target");
			BattleCharacter other = Chara("other");
			Start(seq, Action(Chara("user"), target));

			Assert.True(seq.IsFirstHit(target));
			// A hit marks only the character it names. The other character still counts as a first
			// hit, and Clear returns the target to that state as well.
			seq.CollisionHitEvent(COLLISION_ID, target.transform, true, (short)BattleCollisionData.VALUE.PHYSICAL_ATTACK, target);
			Assert.False(seq.IsFirstHit(target));
			Assert.True(seq.IsFirstHit(other));

			seq.Clear();
			Assert.True(seq.IsFirstHit(target));
		}

		[Fact]
		public void ElvezoSystemOfTheActionAppliesOnceThePlayerStartsIt()
		{
			SetSequence(Timing(BattleActionSequenceData.TIMING.SKILL_START, null, Method(BattleActionSequenceData.METHOD.WAIT_TIME, 1.0f)));
			BattleActionControl control = BattleManager.BattleActCtrl;
			BattleActionSequence seq = control.gameObject.AddComponent<BattleActionSequence>();
			ElvezoSystemData cut = new ElvezoSystemData();
			cut.type = (short)ELVEZO_SYSTEM_TYPE.CUT_DAMAGE;
			cut.value = 50.0f;
			Start(seq, Action(Chara("user"), Chara("target"), new List<ElvezoSystemData> { cut }));

			// Before the player starts it, the system in the action neither counts as enabled nor
			// yields its value; 0 is returned instead of 50.
			Assert.False(seq.IsElvezoSysTypeEnable(ELVEZO_SYSTEM_TYPE.CUT_DAMAGE));
			Assert.Equal(0.0f, seq.GetElvezoSysValue(ELVEZO_SYSTEM_TYPE.CUT_DAMAGE));

			// The player presses the system button of the battle window.
			int frameRate = Application.targetFrameRate;
			new GameObject("battle window").AddComponent<UiBattleWindow>().OnDecideElvezoSystem();
			// Pressing the button must leave Application.targetFrameRate as it was.
			Assert.Equal(frameRate, Application.targetFrameRate);
			Assert.True(seq.IsElvezoSysTypeEnable(ELVEZO_SYSTEM_TYPE.CUT_DAMAGE));
			Assert.Equal(50.0f, seq.GetElvezoSysValue(ELVEZO_SYSTEM_TYPE.CUT_DAMAGE));
			// Only the types carried in the action's list become enabled, so NOT_DAMAGE stays off.
			Assert.False(seq.IsElvezoSysTypeEnable(ELVEZO_SYSTEM_TYPE.NOT_DAMAGE));

			// Clearing the sequence drops the systems with the action.
			seq.Clear();
			Assert.False(seq.IsElvezoSysTypeEnable(ELVEZO_SYSTEM_TYPE.CUT_DAMAGE));
		}

		[Fact]
		public void MemberNamesNameTheActionsCharacters()
		{
			BattleActionSequence seq = new GameObject("control").AddComponent<BattleActionSequence>();
			BattleCharacter user = Chara("user");
			BattleCharacter partner = Chara("partner");
			BattleCharacter target = Chara("target");
			ActionInfo info = Action(user, target);
			// The user list now holds the owner first and the partner second.
			info.userList.Add(partner);

			// A null name gives the user passed in. TARGET gives the target, and COOP_MEMBER_2
			// gives the second user, the partner. COOP_MEMBER_3 gives null because there are only
			// two users, and the plain text USER resolves to nobody.
			Assert.Same(user, seq.GetBattleCharaFromIdOrMemberConst(null, user, info));
			Assert.Same(target, seq.GetBattleCharaFromIdOrMemberConst(BattleActionSequenceData.TARGET, user, info));
			Assert.Same(partner, seq.GetBattleCharaFromIdOrMemberConst(BattleActionSequenceData.COOP_MEMBER_2, user, info));
			Assert.Null(seq.GetBattleCharaFromIdOrMemberConst(BattleActionSequenceData.COOP_MEMBER_3, user, info));
			Assert.Null(seq.GetBattleCharaFromIdOrMemberConst("USER", user, info));
		}

		#endregion

		[Fact]
		public void SpeedBuffIsAppliedToTheBaseSpeedOnEachRecalculation()
		{
			new CommonTests();
			// Calling MoveNext once runs the enumerator-based initializer only up to its first
			// yield.
			ParameterManager.Initialize().MoveNext();
			var levels = new Dictionary<int, List<CharacterLvParameter>>();
			// Each of the ids 1 through 7 gets a single level-1 entry, which is enough for the
			// players that CreatePlayers sets up.
			for (int id = 1; id <= 7; ++id)
			{
				levels.Add(id, new List<CharacterLvParameter> { new CharacterLvParameter { id = id, lv = 1, needExp = 10 } });
			}
			CommonTests.SetTable("characterLvParameter", levels);
			CommonTests.CreatePlayers(100);
			CharacterParameter chara = ParameterManager.GetCharacterParameter(1);
			chara.BaseMaxHp = 100;
			CalcParameter.RecalcParameter(chara);
			chara.Hp = 10;
			BuffDebuffGlobalData speedUp = new BuffDebuffGlobalData();
			speedUp.value = 20;
			speedUp.msgId = "";
			Assert.True(chara.AddBuff(new BuffInfo(BUFF_TYPE.SPEED_UP_1, ref speedUp)));

			// A 20 speed-up buff gives 80. A second recalculation gives the same 80, so the buff
			// is taken from the base each time and does not stack on the last result. The check
			// uses 3 decimal places.
			CalcParameter.RecalcParameter(chara);
			Assert.Equal(80f, chara.ActiveSpeed, 3);
			CalcParameter.RecalcParameter(chara);
			Assert.Equal(80f, chara.ActiveSpeed, 3);
		}

		#region battle state

		[Fact]
		public void EncounterStartsOnlyOutsideABattleAndWaitSwapsOnlyTheTimeStates()
		{
			Assert.Equal(BATTLE_STATE.NONE, BattleManager.NowBattleState);
			EnemyGroupParameter group = new GameObject("group").AddComponent<EnemyGroupParameter>();

			// A group with no enemy and no encounter object is taken in, and the battle goes no
			// further than the encounter.
			BattleManager.StartEncount(group, 0, false, null);
			// An empty group with no encounter object still moves the state from NONE to ENCOUNT,
			// and it goes no further.
			Assert.Equal(BATTLE_STATE.ENCOUNT, BattleManager.NowBattleState);

			// ENCOUNT is not one of the states the wait swaps, so turning the wait on and off both
			// leave it as it is.
			BattleManager.SetBattleStateWait(true);
			Assert.Equal(BATTLE_STATE.ENCOUNT, BattleManager.NowBattleState);
			BattleManager.SetBattleStateWait(false);
			Assert.Equal(BATTLE_STATE.ENCOUNT, BattleManager.NowBattleState);
		}

		#endregion
	}
}
