/*
 * Drives SoundManager and checks the CRI Atom sources that AudioPlayerCri creates, stepping
 * EngineLoop frames so fades run and effects end. Music moves between the two BGM sources: a new
 * or restarted track starts on the other source while the current one fades out. An old cue sheet
 * is removed once no source plays its cue. Effects need their cue sheet added first. The tests
 * check the main SE source, the returned playbacks and a pool of eight 3D sources. Every test
 * starts with the named sheets removed, and Dispose also restores the camp sound flag.
 */
using System;
using Elvezo;
using UnityEngine;
using Xunit;

namespace Elvezo.Tests
{
	/// <summary>
	/// Sound: which cue sheet is loaded and which cue a source plays, for music (SoundManager's
	/// current and last track, the two crossfading sources) and effects (the camp gate, the SE
	/// sheet, stopping by cue name, the pool of 3D sources).
	/// </summary>
	[Collection("Engine")]
	public class SoundTests : IDisposable
	{
		// AudioPlayerCri adds its sources in this order: two for music, then system, main, voice.
		private const int BGM_0 = 0;
		/// <summary>
		/// Second music source, used when a track replaces or restarts the one on source 0.
		/// </summary>
		private const int BGM_1 = 1;
		/// <summary>
		/// By the order above, index 2 is the system source and index 3 is the main effect source.
		/// </summary>
		private const int SE_MAIN = 3;

		public SoundTests()
		{
			EngineLoop.Reset();
			// CriAtom keeps its cue sheets across tests, so the sheets these tests add are removed
			// first.
			RemoveCueSheets();
		}

		public void Dispose()
		{
			RemoveCueSheets();
			// One test turns this flag off, and PlayCampSE reads it, so it is set back to true for
			// the following tests.
			UiCampManager.IsCampSe = true;
			EngineLoop.Reset();
		}

		private static void RemoveCueSheets()
		{
			// These are the only sheet names the tests add.
			foreach (string name in new[] { "SE_SYSTEM", "bgm_town", "bgm_field" })
			{
				CriAtom.RemoveCueSheet(name);
			}
		}

		private static CriAtomSource[] Sources()
		{
			// GetComponents returns the sources in the order they were added, which the index
			// constants depend on.
			return AudioPlayerCri.Instance.GetComponents<CriAtomSource>();
		}

		#region BGM

		[Fact]
		public void PlayBgmLoadsItsCueSheetAndFadesTheTrackIn()
		{
			// With only the name given, the asserts below show the track looping and starting at
			// volume 0 for its fade-in.
			SoundManager.PlayBGM("bgm_town");

			CriAtomCueSheet sheet = CriAtom.GetCueSheet("bgm_town");
			Assert.NotNull(sheet);
			// A music sheet gets its acb and awb paths under x86_64/bgm, each named after the
			// sheet.
			Assert.Equal("x86_64/bgm/acb/bgm_town.acb", sheet.acbFile);
			Assert.Equal("x86_64/bgm/awb/bgm_town.awb", sheet.awbFile);

			CriAtomSource source = Sources()[BGM_0];
			Assert.Equal(CriAtomSource.Status.Playing, source.status);
			Assert.Equal("bgm_town", source.cueSheet);
			Assert.Equal("bgm_town", source.cueName);
			Assert.True(source.loop);
			// The volume is 0 because no frame has run the fade yet.
			Assert.Equal(0.0f, source.volume);

			// The fade-in lasts half a second; a second later the track is at the music volume.
			for (int i = 0; i < 60; i++) EngineLoop.Step();
			// Sixty frames is well past the half-second fade, so the volume has reached the music
			// volume of 1.0. LastBGM stays empty because nothing was replaced.
			Assert.Equal(1.0f, source.volume);
			Assert.Equal(CriAtomSource.Status.Playing, source.status);
			Assert.Equal("bgm_town", SoundManager.CurrentBGM);
			Assert.Equal(string.Empty, SoundManager.LastBGM);
		}

		[Fact]
		public void TheCurrentBgmIsNotRestartedUnlessHeadIsAsked()
		{
			SoundManager.PlayBGM("bgm_town", true, 0.0f, false);
			// One frame is stepped so the track is running before the next call.
			EngineLoop.Step();

			// Asking for the track that is already playing returns a playback that is already
			// Removed. LastBGM is left empty and the second source is not used.
			CriAtomExPlayback again = SoundManager.PlayBGM("bgm_town");
			Assert.Equal(CriAtomExPlayback.Status.Removed, again.GetStatus());
			Assert.Equal(string.Empty, SoundManager.LastBGM);
			Assert.Equal(CriAtomSource.Status.Stop, Sources()[BGM_1].status);

			// From the head: the same track starts on the other source while the first fades out,
			// and its cue sheet stays loaded because the new source still plays that cue.
			SoundManager.PlayBGM("bgm_town", true, 0.0f, false, 0.5f, true, 0.5f, true);
			// A restart records the same name as the last track.
			Assert.Equal("bgm_town", SoundManager.LastBGM);
			Assert.Equal(CriAtomSource.Status.Playing, Sources()[BGM_1].status);
			for (int i = 0; i < 60; i++) EngineLoop.Step();
			Assert.Equal(CriAtomSource.Status.Stop, Sources()[BGM_0].status);
			Assert.Equal(CriAtomSource.Status.Playing, Sources()[BGM_1].status);
			Assert.NotNull(CriAtom.GetCueSheet("bgm_town"));
		}

		[Fact]
		public void ANewBgmCrossfadesAndReleasesTheOldCueSheet()
		{
			SoundManager.PlayBGM("bgm_town", true, 0.0f, false);
			EngineLoop.Step();

			// Right after the call both sources play: bgm_field on source 1, and bgm_town on
			// source 0 while it fades.
			SoundManager.PlayBGM("bgm_field", true, 0.0f, false);
			Assert.Equal("bgm_field", Sources()[BGM_1].cueName);
			Assert.Equal(CriAtomSource.Status.Playing, Sources()[BGM_1].status);
			Assert.Equal(CriAtomSource.Status.Playing, Sources()[BGM_0].status);

			for (int i = 0; i < 60; i++) EngineLoop.Step();
			Assert.Equal(CriAtomSource.Status.Stop, Sources()[BGM_0].status);
			// Once source 0 has stopped, no source plays bgm_town, so its sheet is removed; the
			// new sheet stays.
			Assert.Null(CriAtom.GetCueSheet("bgm_town"));
			Assert.NotNull(CriAtom.GetCueSheet("bgm_field"));
			Assert.Equal("bgm_field", SoundManager.CurrentBGM);
			Assert.Equal("bgm_town", SoundManager.LastBGM);
		}

		[Fact]
		public void PlayOldBgmReplaysTheStoppedTrackOrElseStopsTheMusic()
		{
			// Nothing played yet: there is no last track, so the music is only stopped.
			SoundManager.PlayOldBGM();
			// CurrentBGM is the empty string here, not null.
			Assert.Equal(string.Empty, SoundManager.CurrentBGM);
			Assert.Equal(CriAtomSource.Status.Stop, Sources()[BGM_0].status);

			SoundManager.PlayBGM("bgm_town", true, 0.0f, false);
			EngineLoop.Step();
			// StopBGM(false) stops the source within the call and moves the name from CurrentBGM
			// to LastBGM.
			SoundManager.StopBGM(false);
			Assert.Equal(CriAtomSource.Status.Stop, Sources()[BGM_0].status);
			Assert.Equal("bgm_town", SoundManager.LastBGM);
			Assert.Equal(string.Empty, SoundManager.CurrentBGM);

			// PlayOldBGM starts LastBGM again on source 0 and makes it the current track.
			SoundManager.PlayOldBGM(true, 0.0f, false);
			Assert.Equal("bgm_town", SoundManager.CurrentBGM);
			Assert.Equal("bgm_town", Sources()[BGM_0].cueName);
			Assert.Equal(CriAtomSource.Status.Playing, Sources()[BGM_0].status);
		}

		[Fact]
		public void BgmPausedWithAFadeOutResumesAtTheMusicVolume()
		{
			SoundManager.PlayBGM("bgm_town", true, 0.0f, false);
			EngineLoop.Step();
			// The pause fades out over 0.5 seconds; after 60 frames the source reports paused.
			SoundManager.PauseBGM(0.5f);
			for (int i = 0; i < 60; i++) EngineLoop.Step();
			Assert.True(Sources()[BGM_0].IsPaused());

			SoundManager.ResumeBGM();
			Assert.False(Sources()[BGM_0].IsPaused());
			// Resuming sets the volume back to 1.0, not to the faded level.
			Assert.Equal(1.0f, Sources()[BGM_0].volume);
		}

		#endregion

		#region SE

		[Fact]
		public void SeCueSheetPathFollowsTheFirstTwoPartsOfItsName()
		{
			// AddCueSheet places the acb under x86_64/se/se_sys/acb and sets no awb.
			// AddStreamingCueSheet puts both files directly in the acb and awb folders, named by
			// its second argument.
			SoundManager.AddCueSheet("SE_SYSTEM", "se_sys");
			Assert.Equal("x86_64/se/se_sys/acb/se_sys.acb", CriAtom.GetCueSheet("SE_SYSTEM").acbFile);
			Assert.Null(CriAtom.GetCueSheet("SE_SYSTEM").awbFile);

			SoundManager.AddStreamingCueSheet("bgm_field", "field");
			Assert.Equal("x86_64/acb/field.acb", CriAtom.GetCueSheet("bgm_field").acbFile);
			Assert.Equal("x86_64/awb/field.awb", CriAtom.GetCueSheet("bgm_field").awbFile);
		}

		[Fact]
		public void SeOfACueSheetNotLoadedPlaysNothing()
		{
			// No sheet has been added in this test, so the playback comes back Removed and the
			// main source stays stopped.
			CriAtomExPlayback playback = SoundManager.PlaySE("SE_BTL_OPERAT_DECIDE");

			Assert.Equal(CriAtomExPlayback.Status.Removed, playback.GetStatus());
			Assert.Equal(CriAtomSource.Status.Stop, Sources()[SE_MAIN].status);
		}

		[Fact]
		public void CampSePlaysOnTheSystemSheetOnlyWhileTheCampAllowsIt()
		{
			SoundManager.AddCueSheet("SE_SYSTEM", "se_sys");

			UiCampManager.IsCampSe = false;
			UiCampManager.PlayCampSE(CampSEPlayer.CAMP_SE.DECIDE001);
			// While IsCampSe is false, the call plays nothing.
			Assert.Equal(CriAtomSource.Status.Stop, Sources()[SE_MAIN].status);

			UiCampManager.IsCampSe = true;
			UiCampManager.PlayCampSE(CampSEPlayer.CAMP_SE.DECIDE001);
			CriAtomSource main = Sources()[SE_MAIN];
			// The camp sound plays on the main effect source from the system sheet.
			Assert.Equal("SE_SYSTEM", main.cueSheet);
			Assert.Equal(CriAtomSource.Status.Playing, main.status);

			// An effect is not looped, so it is over by the next frame.
			EngineLoop.Step();
			Assert.Equal(CriAtomSource.Status.PlayEnd, main.status);
		}

		[Fact]
		public void StopSeByNameStopsOnlyThatCue()
		{
			SoundManager.AddCueSheet("SE_SYSTEM", "se_sys");
			// Both cues play at once from the same sheet. StopSE with the sheet and cue name
			// removes only the decide playback.
			CriAtomExPlayback decide = SoundManager.PlaySE(CueSheetSE.SE_BTL_OPERAT_DECIDE);
			CriAtomExPlayback cursor = SoundManager.PlaySE(CueSheetSE.SE_BTL_OPERAT_CURSOR);

			SoundManager.StopSE("SE_SYSTEM", CueSheetSE.SE_BTL_OPERAT_DECIDE);

			Assert.Equal(CriAtomExPlayback.Status.Removed, decide.GetStatus());
			Assert.Equal(CriAtomExPlayback.Status.Playing, cursor.GetStatus());
		}

		[Fact]
		public void ThreeDimensionalSeWaitsForAFreeSourceOfTheEight()
		{
			SoundManager.AddCueSheet("SE_SYSTEM", "se_sys");
			Vector3 position = new Vector3(1.0f, 0.0f, 2.0f);

			for (int i = 0; i < 8; i++)
			{
				// Eight plays fill the whole 3D pool, and each gets a source.
				CriAtomExPlayback playing = SoundManager.Play3DSE(CueSheetSE.SE_BTL_OPERAT_DECIDE, ref position);
				Assert.Equal(CriAtomExPlayback.Status.Playing, playing.GetStatus());
			}
			CriAtomExPlayback ninth = SoundManager.Play3DSE(CueSheetSE.SE_BTL_OPERAT_DECIDE, ref position);
			// With no free source, a ninth play comes back Removed and does not take a busy one.
			Assert.Equal(CriAtomExPlayback.Status.Removed, ninth.GetStatus());

			// Once the effects have ended, AudioPlayerCri's next Update returns their sources.
			for (int i = 0; i < 2; i++) EngineLoop.Step();
			CriAtomExPlayback later = SoundManager.Play3DSE(CueSheetSE.SE_BTL_OPERAT_DECIDE, ref position);
			Assert.Equal(CriAtomExPlayback.Status.Playing, later.GetStatus());
		}

		#endregion
	}
}
