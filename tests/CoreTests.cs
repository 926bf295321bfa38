/*
 * Drives engine-level behaviour one frame at a time through EngineLoop.Step. It covers Pauser's
 * flag-based pausing and how that pausing reaches animators, rigidbodies and time rates, the
 * one-instance rule of the managers, and a behaviour manager that calls Run and LateRun each
 * frame. Each test starts and ends with EngineLoop.Reset and Pauser.Resume, so flags and objects
 * from one test do not leak into the next. Work that Unity defers, such as Destroy, Start or a
 * scene load, only shows after a step, which is why several assertions follow one or two steps.
 */
using System;
using System.Collections.Generic;
using Elvezo;
using UnityEngine;
using Xunit;

namespace Elvezo.Tests
{
	/// <summary>
	/// The game core: pausing by flag, the managers' one-instance rule, and the behaviour managers
	/// that drive Run and LateRun.
	/// </summary>
	[Collection("Engine")]
	public class CoreTests : IDisposable
	{
		public CoreTests()
		{
			// Resetting first discards the objects of the previous test, and resuming then clears
			// any pause flags still raised.
			EngineLoop.Reset();
			Pauser.Resume();
		}

		public void Dispose()
		{
			Pauser.Resume();
			EngineLoop.Reset();
		}

		#region pause

		[Fact]
		public void BattlePauseHoldsAnimatorAndRigidbodyUntilResume()
		{
			GameObject go = new GameObject( "cursor" );
			Animator anim = go.AddComponent<Animator>();
			// A speed other than 1.0 shows that Resume restores the earlier speed rather than
			// setting a fixed one.
			anim.speed = 1.5f;
			Rigidbody body = go.AddComponent<Rigidbody>();
			// TimeRate is read from this component to see whether time is stopped for it.
			UiPauseItem item = go.AddComponent<UiPauseItem>();

			// The flags the battle window raises when Start is pressed.
			Pauser.Pause( PAUSE_FLAG.BATTLE, PAUSE_FLAG.ANIMATOR, PAUSE_FLAG.RIGID_BODY );
			Assert.True( Pauser.isPause );
			Assert.Equal( 0.0f, anim.speed );
			Assert.True( body.isKinematic );
			Assert.Equal( 0.0f, item.TimeRate );

			Pauser.Resume();
			Assert.False( Pauser.isPause );
			Assert.Equal( 1.5f, anim.speed );
			Assert.False( body.isKinematic );
			Assert.Equal( 1.0f, item.TimeRate );
		}

		[Fact]
		public void PauseWithoutAnimatorFlagStopsTimeButNotTheAnimator()
		{
			GameObject go = new GameObject( "effect" );
			Animator anim = go.AddComponent<Animator>();
			UiPauseItem item = go.AddComponent<UiPauseItem>();

			// With EVENT alone, time stops for the item, but the animator keeps its speed because
			// ANIMATOR is not raised.
			Pauser.Pause( PAUSE_FLAG.EVENT );
			Assert.Equal( 0.0f, item.TimeRate );
			Assert.Equal( 1.0f, anim.speed );
		}

		[Fact]
		public void BehaviourCreatedDuringPauseStartsStopped()
		{
			// The pause comes before the object exists, so the new component has to take up the
			// flags already raised when it is added.
			Pauser.Pause( PAUSE_FLAG.ANIMATOR, PAUSE_FLAG.RIGID_BODY, PAUSE_FLAG.MENU );

			GameObject go = new GameObject( "late" );
			Animator anim = go.AddComponent<Animator>();
			go.AddComponent<UiPauseItem>();
			Assert.Equal( 0.0f, anim.speed );

			Pauser.Resume();
			Assert.Equal( 1.0f, anim.speed );
		}

		[Fact]
		public void FlagsOfSeveralSystemsStandTogetherUntilResume()
		{
			Assert.False( Pauser.CheckPauseFlag( PAUSE_FLAG.MENU ) );

			Pauser.Pause( PAUSE_FLAG.ANIMATOR, PAUSE_FLAG.RIGID_BODY, PAUSE_FLAG.MENU );
			Pauser.Pause( PAUSE_FLAG.BATTLE );
			Assert.True( Pauser.CheckPauseFlag( PAUSE_FLAG.MENU ) );
			Assert.True( Pauser.CheckPauseFlag( PAUSE_FLAG.BATTLE ) );
			Assert.False( Pauser.CheckPauseFlag( PAUSE_FLAG.EVENT ) );
			// Any one of several flags is enough; an empty list never pauses.
			Assert.True( Pauser.CheckPauseFlag( PAUSE_FLAG.EVENT, PAUSE_FLAG.BATTLE ) );
			// With no flags given, the check returns false even while other flags are raised.
			Assert.False( Pauser.CheckPauseFlag() );

			Pauser.Resume();
			Assert.False( Pauser.CheckPauseFlag( PAUSE_FLAG.MENU ) );
			Assert.False( Pauser.CheckPauseFlag( PAUSE_FLAG.BATTLE ) );
		}

		[Fact]
		public void EffectIgnoringTheMenuPauseKeepsPlayingInTheCampMenu()
		{
			EffectUnitManager.CreateInstance();

			GameObject go = new GameObject( "eff" );
			// The object stays inactive while it is configured, so pauseIgnoreFlag is already set
			// when the EffectUnit's Awake runs on activation.
			go.SetActive( false );
			// An animator in a state keeps the effect playing (it stops once nothing plays).
			Animator anim = go.AddComponent<Animator>();
			anim.runtimeAnimatorController = new RuntimeAnimatorController();
			EffectUnit effect = go.AddComponent<EffectUnit>();
			effect.pauseIgnoreFlag = EffectUnit.PauseFlag.Menu;
			go.SetActive( true );

			// The camp menu's pause.
			Pauser.Pause( PAUSE_FLAG.ANIMATOR, PAUSE_FLAG.RIGID_BODY, PAUSE_FLAG.MENU );
			// The effect applies the pause during its frame update, so the assertion needs a step
			// first.
			EngineLoop.Step();
			Assert.Equal( 1.0f, effect.TimeRate );
			Assert.Equal( 1.0f, anim.speed );

			// The battle pause is not ignored.
			Pauser.Resume();
			Pauser.Pause( PAUSE_FLAG.BATTLE, PAUSE_FLAG.ANIMATOR, PAUSE_FLAG.RIGID_BODY );
			EngineLoop.Step();
			Assert.Equal( 0.0f, effect.TimeRate );
			Assert.Equal( 0.0f, anim.speed );

			Pauser.Resume();
			EngineLoop.Step();
			Assert.Equal( 1.0f, anim.speed );
		}

		#endregion

		#region singleton

		[Fact]
		public void ManagerCreatedOnFirstUseOutlivesSceneLoads()
		{
			// No manager exists until the first call to Initialize.
			Assert.Null( UnityEngine.Object.FindObjectOfType<AnimationNameListManager>() );

			AnimationNameListManager.Initialize();
			List<string> names = new List<string> { "idle" };
			AnimationNameListManager.AddNameList( "ctrl", names );

			UnityEngine.Object[] managers = UnityEngine.Object.FindObjectsOfType(typeof(AnimationNameListManager));
			Assert.Single( managers );
			// The manager is created on its own GameObject, named after its type.
			Assert.Equal( "AnimationNameListManager", ((Component)managers[0]).gameObject.name );

			// A scene load removes the scene's objects, not the game's managers.
			GameObject sceneObject = new GameObject( "map object" );
			// LoadLevel completes over the following frames, so two steps are taken before
			// checking.
			Application.LoadLevel( "Title" );
			for (int i = 0; i < 2; i++) EngineLoop.Step();
			Assert.Equal( "Title", Application.loadedLevelName );
			// A destroyed Unity object compares equal to null only through Unity's == overload, so
			// == is used instead of Assert.Null.
			Assert.True( sceneObject == null );
			Assert.Same( managers[0], AnimationNameListManager.Instance );
			Assert.Same( names, AnimationNameListManager.GetNameList( "ctrl" ) );
		}

		[Fact]
		public void SecondManagerDoesNotReplaceTheFirst()
		{
			// The first component exists before Initialize, and Instance later stays this object,
			// so Initialize does not create another.
			AnimationNameListManager first = new GameObject( "first" ).AddComponent<AnimationNameListManager>();
			AnimationNameListManager.Initialize();
			List<string> names = new List<string> { "idle" };
			AnimationNameListManager.AddNameList( "ctrl", names );

			GameObject other = new GameObject( "second" );
			AnimationNameListManager second = other.AddComponent<AnimationNameListManager>();
			// The duplicate is removed during this step.
			EngineLoop.Step();

			Assert.Same( first, AnimationNameListManager.Instance );
			Assert.True( second == null );
			// Only the duplicate component goes, not its object.
			Assert.True( other != null );
			Assert.Same( names, AnimationNameListManager.GetNameList( "ctrl" ) );
		}

		#endregion

		#region behaviour manager

		/// <summary>
		/// Counts Run and LateRun calls, so the test can see how many times the manager drove each
		/// behaviour.
		/// </summary>
		private class CountingBehaviour : PauseMonoBehaviour
		{
			public int runCount;
			public int lateRunCount;
			public override void Run() { this.runCount++; }
			public override void LateRun() { this.lateRunCount++; }
		}

		[Fact]
		public void ManagerRunsAddedBehavioursEachFrameUntilCleared()
		{
			MapJumpManager.CreateInstance();
			MapJumpManager.Clear();
			CountingBehaviour active = new GameObject( "a" ).AddComponent<CountingBehaviour>();
			CountingBehaviour hidden = new GameObject( "b" ).AddComponent<CountingBehaviour>();
			MapJumpManager.Add( active );
			// The same behaviour is added twice, yet it runs once per frame (2 runs after 2
			// frames).
			MapJumpManager.Add( active );
			MapJumpManager.Add( hidden );
			// The behaviour is deactivated after it is added, and it is never run.
			hidden.gameObject.SetActive( false );

			for (int i = 0; i < 2; i++) EngineLoop.Step();
			Assert.Equal( 2, active.runCount );
			Assert.Equal( 2, active.lateRunCount );
			Assert.Equal( 0, hidden.runCount );

			// A scene change clears the list.
			MapJumpManager.Clear();
			EngineLoop.Step();
			// After Clear, a further frame leaves the count at 2.
			Assert.Equal( 2, active.runCount );
		}

		#endregion

		[Fact]
		public void ShiningPointPoolSetUpEndsWhenItsModelsFailToLoad()
		{
			// The start's pool setup: the model is missing here, so every creator reports a failure.
			System.Collections.IEnumerator setUp = GameObjectCacheManager.Initialize();
			// MoveNext returns false on its first call, so the setup ends without yielding, and
			// nothing is left to take from the pool.
			Assert.False( setUp.MoveNext() );
			Assert.Null( GameObjectCacheManager.ScoopShiningPoint() );
		}

		[Fact]
		public void NewRenderParameterKeepsItsOverlayWhenTheOldOneIsDestroyed()
		{
			new GameObject( "old" ).AddComponent<RenderGlobalParameter>();
			GameObject go = new GameObject( "new" );
			// The object stays inactive so the overlay mode and texture are set before the
			// component wakes.
			go.SetActive( false );
			RenderGlobalParameter current = go.AddComponent<RenderGlobalParameter>();
			current.ScreenOverlayMode = RenderGlobalParameter.ScreenOverlayKind.Additive;
			current.ScreenOverlayTexture = new Texture2D( 4, 4, TextureFormat.RGBA32, false );
			go.SetActive( true );

			// The old one is destroyed at the end of the frame.
			EngineLoop.Step();
			// A second step lets the new parameter act once the old one is gone.
			EngineLoop.Step();
			Assert.Same( current, RenderGlobalParameter.Instance );
			// The global shader keyword for the additive overlay mode is left enabled.
			Assert.True( Shader.IsKeywordEnabled( "GLOBAL_SO_MODE_ADDITIVE" ) );
		}
	}
}
