/*
 * Exercises field objects through the stepped frame loop, with BaseObjectManager initialized
 * first. It covers collider switching for falls and battle, the state delegate run each frame,
 * keeping to the ground and falling, timed moves and turns, map-jump placement, NPC setup and
 * gimmicks. Components are built on new GameObjects by small helpers. Gimmicks are configured
 * while inactive, so their parameters are in place when they wake. Static fields set by reflection
 * are restored in a finally block so they do not reach later tests.
 */
using System;
using Elvezo;
using UnityEngine;
using Xunit;

namespace Elvezo.Tests
{
	/// <summary>
	/// The field characters: collider flags, the per-frame state delegate, moves and turns.
	/// </summary>
	[Collection("Engine")]
	public class FieldTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so this setup runs before every test.
		/// </summary>
		public FieldTests()
		{
			EngineLoop.Reset();
			Pauser.Resume();
			// As GameManager does before any character wakes.
			BaseObjectManager.Initialize();
		}

		public void Dispose()
		{
			Pauser.Resume();
			EngineLoop.Reset();
		}

		private static T Create<T>( string name ) where T : Component
		{
			return new GameObject( name ).AddComponent<T>();
		}

		[Fact]
		public void PlayerFallsThroughAndLandsOnItsCollider()
		{
			PlayerControl player = Create<PlayerControl>( "player" );
			player.transform.position = new Vector3( 0.0f, 10.0f, 0.0f );

			player.OnFall();
			// Falling turns the field capsule off and marks a cliff fall.
			Assert.False( player.Capsule.enabled );
			Assert.True( player.isFallFromCliff );

			// A drop of one unit ends the fall at once, without the landing motion.
			player.transform.position = new Vector3( 0.0f, 9.0f, 0.0f );
			// Landing one unit lower turns the capsule back on and clears the cliff-fall mark.
			player.OnGround();
			Assert.True( player.Capsule.enabled );
			Assert.False( player.isFallFromCliff );
		}

		[Fact]
		public void BattleFlagHoldsTheFieldColliderOffUntilCleared()
		{
			FieldCharacter chara = Create<FieldCharacter>( "enemy" );
			Assert.True( chara.Capsule.enabled );

			// The battle flag swaps colliders: the field capsule goes off and the battle collider
			// comes on.
			chara.EnableColliderFlag( BaseCharacter.COLLIDER_FLAG.BATTLE );
			Assert.False( chara.Capsule.enabled );
			Assert.True( chara.battleCollider.enabled );

			// Neither the system switch nor a landing brings the field collider back in battle.
			chara.EnableColliderFromSystem( true );
			// While BATTLE is raised, neither call re-enables the capsule.
			chara.EnableColliderFlag( BaseCharacter.COLLIDER_FLAG.SYSTEM );
			Assert.False( chara.Capsule.enabled );

			// Clearing BATTLE alone restores the capsule and turns the battle collider off.
			chara.DisableColliderFlag( BaseCharacter.COLLIDER_FLAG.BATTLE );
			Assert.True( chara.Capsule.enabled );
			Assert.False( chara.battleCollider.enabled );
		}

		[Fact]
		public void StateDelegateRunsEachFrameUntilReplacedAndStopsWhilePaused()
		{
			FieldCharacter chara = Create<FieldCharacter>( "chara" );
			chara.DisableUpdateHeight = true;
			int first = 0;
			int second = 0;

			chara.ChangeState( () => first++ );
			// Two frames run the first delegate twice.
			for (int i = 0; i < 2; i++) EngineLoop.Step();
			chara.ChangeState( () => second++ );
			// The replaced delegate runs from this frame on, and the first stays at 2.
			EngineLoop.Step();
			Assert.Equal( 2, first );
			Assert.Equal( 1, second );

			// A MENU pause without ANIMATOR is enough to stop the delegate.
			Pauser.Pause( PAUSE_FLAG.MENU );
			EngineLoop.Step();
			Assert.Equal( 1, second );
		}

		/// <summary>
		/// A box one unit tall, centred half a unit below top, has its upper face at top; for
		/// example, top -3 gives a centre at -3.5 and a span from -4 to -3, on the HitGround layer.
		/// </summary>
		private static void CreateGround( float x, float top )
		{
			GameObject ground = new GameObject( "ground" );
			ground.layer = LayerMask.NameToLayer( "HitGround" );
			ground.AddComponent<BoxCollider>().size = new Vector3( 2.0f, 1.0f, 2.0f );
			ground.transform.position = new Vector3( x, top - 0.5f, 0.0f );
		}

		[Fact]
		public void CharacterKeepsToTheGroundAndFallsOffALedge()
		{
			CreateGround( 0.0f, 0.0f );
			// The second floor spans x 4 to 6, away from the first at x -1 to 1, so at x 5 the
			// character has only the lower floor beneath it.
			CreateGround( 5.0f, -3.0f );
			FieldCharacter chara = Create<FieldCharacter>( "chara" );
			chara.transform.position = new Vector3( 0.0f, 0.3f, 0.0f );

			// One frame pulls the character from 0.3 down onto the surface at 0.
			EngineLoop.Step();
			Assert.Equal( 0.0f, chara.transform.position.y, 3 );

			// Off the ledge it falls, faster each frame, until the lower floor stops it.
			chara.transform.position = new Vector3( 5.0f, 0.0f, 0.0f );
			for (int i = 0; i < 10; i++) EngineLoop.Step();
			float fallen = chara.transform.position.y;
			Assert.InRange( fallen, -2.9f, -0.01f );
			// 110 more frames are enough to reach the lower floor at -3 and stop there.
			for (int i = 0; i < 110; i++) EngineLoop.Step();
			Assert.Equal( -3.0f, chara.transform.position.y, 3 );
		}

		[Fact]
		public void PlayerStateChangeEndsACliffFall()
		{
			PlayerControl player = Create<PlayerControl>( "player" );
			player.isFallFromCliff = true;
			// A non-zero distance makes its reset to 0 visible.
			player.moveDistance = 3.0f;

			player.ChangeState( player.EmptyFunction );

			Assert.False( player.isFallFromCliff );
			Assert.Equal( 0.0f, player.moveDistance );
		}

		[Fact]
		public void MoveRunsAtItsSpeedAndIsNotReplacedWithoutIsNext()
		{
			MovingTransformControl mover = Create<MovingTransformControl>( "mover" );

			// One unit at two units a second takes half a second, 30 frames at 60 fps.
			mover.MoveToPos( 2.0f, 1.0f, 0.0f, false );
			// This second call comes while the first move is still running; the end position (1,
			// 0, 0) shows the first target held.
			mover.MoveToPos( 2.0f, 5.0f, 5.0f, false, false );
			// 15 frames at 60 fps is a quarter second: 2 units a second times 0.25 gives 0.5
			// units.
			for (int i = 0; i < 15; i++) EngineLoop.Step();
			Assert.True( mover.moving );
			Assert.Equal( 0.5f, mover.transform.position.x, 3 );

			// selfPause holds the mover in place for these frames.
			mover.selfPause = true;
			for (int i = 0; i < 15; i++) EngineLoop.Step();
			Assert.Equal( 0.5f, mover.transform.position.x, 3 );

			mover.selfPause = false;
			// 15 more frames complete the 30 moving frames, and the mover rests exactly on its
			// target.
			for (int i = 0; i < 15; i++) EngineLoop.Step();
			Assert.False( mover.moving );
			Assert.Equal( new Vector3( 1.0f, 0.0f, 0.0f ), mover.transform.position );
		}

		[Fact]
		public void SpinTakesTheShorterWayUnlessToldOtherwise()
		{
			MovingTransformControl shortWay = Create<MovingTransformControl>( "short" );
			MovingTransformControl longWay = Create<MovingTransformControl>( "long" );

			// Facing +z, a point on -x lies 90 degrees to the left or 270 to the right.
			shortWay.SpinToPos( 90.0f, -1.0f, 0.0f );
			// The extra arguments make it turn the long way: 270 degrees at 90 a second takes 3
			// seconds, so it is still turning after 60 frames.
			longWay.SpinToPos( 90.0f, -1.0f, 0.0f, true, false, true, false );
			for (int i = 0; i < 60; i++) EngineLoop.Step();

			Assert.False( shortWay.spinning );
			// A quarter turn to the left ends at -90 degrees, which eulerAngles reports as 270.
			Assert.Equal( 270.0f, shortWay.transform.eulerAngles.y, 1 );
			Assert.True( longWay.spinning );
		}

		[Fact]
		public void WorldMapExitPressedWithTheCampMenuOpenLeavesTheJumpFlagClear()
		{
			System.Reflection.BindingFlags hidden = System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic;
			// These static flags stand for an open camp menu and a shown telop.
			typeof( UiCampManager ).GetField( "_isShowing", hidden ).SetValue( null, true );
			typeof( GuiManager ).GetField( "isShowTelop", hidden ).SetValue( null, true );
			try
			{
				MapJump exit = Create<MapJump>( "exit" );
				exit.jumpType = MapJumpType.WMAP;
				// With both set, StartAction leaves the jump flag clear.
				exit.StartAction();
				Assert.False( MapJumpManager.isMapJump );
			}
			finally
			{
				// Static fields persist between tests, so they are restored even when an assertion
				// fails.
				typeof( UiCampManager ).GetField( "_isShowing", hidden ).SetValue( null, false );
				typeof( GuiManager ).GetField( "isShowTelop", hidden ).SetValue( null, false );
			}
		}

		[Fact]
		public void MapJumpGroupOfTwoIsPlacedAndReusedOnTheNextPlacement()
		{
			MapJumpGroup group = new MapJumpGroup();
			group.common.id = "MJG_01";
			MapJumpObjectParams[] jumps = new MapJumpObjectParams[2];
			// The elements are assigned in place, which works because MapJumpObjectParams is a
			// value type.
			jumps[0].id = "MJA_01"; jumps[0].uniqueId = "A"; jumps[0].collisionType = "BOX"; jumps[0].scale = Vector3.one;
			jumps[1].id = "MJA_02"; jumps[1].uniqueId = "B"; jumps[1].collisionType = "BOX"; jumps[1].scale = Vector3.one;
			// SceneManager's Start makes the list that MapJump registers in.
			SceneManager sceneManager = SingletonMonoBehaviour<SceneManager>.Instance;
			EngineLoop.Step();

			// Placing the same group twice still gives two children, so the second placement does
			// not add duplicates.
			for (int placement = 0; placement < 2; placement++)
			{
				bool placed = false;
				System.Collections.IEnumerator create = ObjectPlacementManager.CreateMapJumpObjectCoroutine( group, jumps, r => placed = r );
				// The coroutine is drained here, outside the frame loop.
				while (create.MoveNext()) { }
				Assert.True( placed );
				Assert.Equal( 2, GameObject.Find( "MJG_01" ).transform.childCount );
			}
		}

		[Fact]
		public void InvisibleNpcWithAUniqueIdIsSetUpUnderThatId()
		{
			GameObject go = new GameObject( "9001" );
			go.AddComponent<NPCControl>();
			NPCCharacter info = new NPCCharacter();
			info.model = "None";
			info.scale = 1f;
			NPCObjectParams npc = new NPCObjectParams();
			npc.id = "9001";
			npc.uniqueId = "npc_01";
			// The object starts named after the NPC id and is renamed to the unique id by
			// NPCSetup.
			Assert.NotNull( CharacterCreator.NPCSetup( go, info, ref npc ) );
			Assert.Equal( "npc_01", go.name );
		}

		// A gimmick as its prefab brings it: the parameters are in place before it wakes.
		private static T CreateGimmick<T>( string id, Action<GimmickParameter> setUp ) where T : BaseGimmickObject
		{
			GameObject go = new GameObject( id );
			// The object stays inactive, so gimmickParam is set before the components wake; the
			// step after activation lets Start run.
			go.SetActive( false );
			go.AddComponent<Animator>();
			go.AddComponent<BoxCollider>();
			T gimmick = go.AddComponent<T>();
			gimmick.gimmickParam = new GimmickParameter();
			gimmick.gimmickParam.id = id;
			setUp( gimmick.gimmickParam );
			go.SetActive( true );
			EngineLoop.Step();
			return gimmick;
		}

		[Fact]
		public void FadeGimmickTogglesVisibilityAndIgnoresACallWhileFading()
		{
			BaseGimmickObject gimmick = CreateGimmick<BaseGimmickObject>( "GMK_01", p => { } );
			gimmick.StartCoroutine( gimmick.FadeGimmick( 0.5f ) );
			// The second call comes while the first fade is running, so it does not toggle back
			// and the gimmick ends hidden after 60 frames.
			gimmick.StartCoroutine( gimmick.FadeGimmick( 0.5f ) );
			for (int i = 0; i < 60; i++) EngineLoop.Step();

			CharacterColorChanger changer = gimmick.GetComponent<CharacterColorChanger>();
			Assert.Equal( 0.0f, changer.alpha );
			Assert.False( gimmick.GetComponent<BoxCollider>().enabled );

			// A later call, once the fade is done, shows the gimmick again.
			gimmick.StartCoroutine( gimmick.FadeGimmick( 0.5f ) );
			for (int i = 0; i < 60; i++) EngineLoop.Step();
			Assert.Equal( 1.0f, changer.alpha );
			Assert.True( gimmick.GetComponent<BoxCollider>().enabled );
		}

		[Fact]
		public void LeverSavedOnStaysOnWhenTheMapLoads()
		{
			// An empty save state over empty master tables.
			new CommonTests();
			BaseObjectManager.Initialize();
			// Flag 7 of the gimmick block is raised before the lever wakes.
			EventManager.SetEventFlag( 7, true, EVENT_FLAG_INDEX.GIMMICK );
			// The third part of the id, 1, makes it a lever.
			GimmickSwitch lever = CreateGimmick<GimmickSwitch>( "GMK_SW_1", p =>
			{
				p.uniqueId = "LEVER_7";
				p.reactionType = GIMMICK_REACTION_NUM_TYPE.MULTIPLE;
			} );
			// The lever wakes already in its on animation state.
			Assert.True( lever.animator.GetCurrentAnimatorStateInfo( 0 ).IsName( "mg_swtc_common_on" ) );
		}
	}
}
