/*
 * Static front end over AudioPlayerCri and the CRI Atom classes that the rest of the game calls
 * for BGM, SE and voice. Initialize registers the ACF from the streaming assets folder, loads the
 * SE_SYSTEM sheet, creates a 3D listener at the origin and applies the volumes stored by
 * SaveDataManager; the SE calls that default to SE_SYSTEM rely on it having run. Volume setters
 * both save and apply their value. BGM calls keep currentBGM and lastBGM on the singleton, so a
 * repeated request for the playing track is skipped and the previous track can be replayed. SE and
 * voice calls go through the private PlaySECore and Play3DSECore overloads.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Elvezo
{

	/// <summary>
	/// サウンド管理クラス
	/// </summary>
	public sealed class SoundManager : SingletonMonoBehaviour<SoundManager>
	{

#region constants

		/// <summary>
		/// SEタイプ
		/// </summary>
		public enum SeType : Int16 {
			/// <summary>
			/// Int16-backed, numbered from 0, with SE_MAX = 6 one past SE_SKILL.
			/// </summary>
			SE_INVALID = 0,
			SE_SYSTEM,
			SE_BATTLE,
			SE_EVENT,
			SE_CHARACTER,
			SE_SKILL,

			SE_MAX
		}

		public enum VoiceType : Int16 {
			/// <summary>
			/// Sequential Int16 values from 0, ending with VOICE_MAX = 18 one past VOICE_BEGIN_ACT.
			/// </summary>
			VOICE_INVALID = 0,
			VOICE_BATTLE_START,
			VOICE_BOSSBATTLE_START,
			VOICE_DAMAGE,
			VOICE_LARGE_DAMAGE,
			VOICE_THANKS,
			VOICE_DEAD,
			VOICE_WIN_EASY,
			VOICE_WIN_NORMAL,
			VOICE_WIN_HARD,
			VOICE_ATTACK,
			VOICE_SKILL,
			VOICE_MIDDLE_SKILL,
			VOICE_STRONG_SKILL,
			VOICE_SUPPORT,
			VOICE_STRONG_SUPPORT,
			VOICE_COOP,
			VOICE_BEGIN_ACT,
			VOICE_MAX
		}
#endregion

#region params, accessors

		/// <summary>
		/// 音声リスナー位置
		/// </summary>
		public CriAtomEx3dListener listener = null;

		/// <summary>
		/// BGM関連
		/// </summary>
		public string		currentBGM	= string.Empty;
		/// <summary>
		/// currentBGM holds the cue name last passed to PlayBGM and is empty after StopBGM; lastBGM
		/// holds the one before it. Both start empty.
		/// </summary>
		public string		lastBGM		= string.Empty;
		/// <summary>
		/// Static read-only views of the singleton's fields, so callers need no instance.
		/// </summary>
		public static string CurrentBGM	{ get { return SoundManager.Instance.currentBGM; } }
		public static string LastBGM	{ get { return SoundManager.Instance.lastBGM; } }
#endregion

#region public function

		/// <summary>
		/// 初期化
		/// </summary>
		public static bool Initialize() {
			SoundManager		instance			= SoundManager.Instance;
			// Resolved against CriWare.streamingAssetsPath, giving <streaming
			// assets>/x86_64/Elvezo.acf.
			string				acfName				= "x86_64/Elvezo.acf";
			string				acfFile				= Path.Combine(CriWare.streamingAssetsPath, acfName);
			CriAtomEx.RegisterAcf(null, acfFile);

			// システムSE
			SoundManager.AddCueSheet("SE_SYSTEM", "se_sys");

			// Guarded so repeated Initialize calls keep the existing listener; Update applies the
			// origin position to it.
			if (instance.listener == null) {
				instance.listener = new CriAtomEx3dListener();
				instance.listener.SetPosition(0f, 0f, 0f);
				instance.listener.Update();
			}

			// Re-applies the stored volumes; each setter also writes the same value back to
			// SaveDataManager.
			SoundManager.UpdateVolume();

			return true;
		}

		/// <summary>
		/// ボリューム更新
		/// </summary>
		public static void UpdateVolume() {
			SoundManager.SetVolumeBGM(SaveDataManager.GetBGMVolume());
			SoundManager.SetVolumeSE(SaveDataManager.GetSEVolume());
			SoundManager.SetVolumeVoice(SaveDataManager.GetVoiceVolume());
		}

		/// <summary>
		/// 静的BGMのロード
		/// </summary>
		public static IEnumerator LoadStatic() {
			yield break;

		}

		/// <summary>
		/// キューシートの追加
		/// </summary>
		/// <param name="cueSheetName"></param>
		/// <param name="fileName"></param>
		public static void AddCueSheet(string cueSheetName, string fileName) {

			// Path rule: the first two underscore-separated parts choose a subfolder. "se_sys"
			// gives x86_64/se/se_sys/acb/se_sys.acb and "se_sys_01" gives
			// x86_64/se/se_sys/acb/se_sys_01.acb, while a name without an underscore such as
			// "jingle" gives x86_64/acb/jingle.acb.
			var buildPath = new System.Text.StringBuilder();
			buildPath.Append("x86_64");
			var fileNames = fileName.Split('_');
			if(fileNames != null && fileNames.Length >= 2) {
				buildPath.Append("/se/" + fileNames[0] + "_" + fileNames[1]);
			}

			string acbFile = buildPath.ToString() + "/acb/" + fileName + ".acb";

			AudioPlayerCri.AddCueSheet(cueSheetName, acbFile);
		}

		public static void AddStreamingCueSheet(string cueSheetName, string fileName) {

			// Same folder rule as AddCueSheet, but it also passes the matching awb path, for
			// example x86_64/se/se_sys/awb/se_sys.awb, so the sheet is registered with both files.
			var buildPath = new System.Text.StringBuilder();
			buildPath.Append("x86_64");
			var fileNames = fileName.Split('_');
			if(fileNames != null && fileNames.Length >= 2) {
				buildPath.Append("/se/" + fileNames[0] + "_" + fileNames[1]);
			}

			string acbFile = buildPath.ToString() + "/acb/" + fileName + ".acb";
			string awbFile = buildPath.ToString() + "/awb/" + fileName + ".awb";

			AudioPlayerCri.AddCueSheet(cueSheetName, acbFile, awbFile);
		}

		public static void RemoveCueSheet(string cueSheetName) {
			AudioPlayerCri.RemoveCueSheet(cueSheetName);
		}

		/// <summary>
		/// BGM音量制御
		/// </summary>
		public static void SetVolumeBGM(float volume){
			// Saves first, then applies, so the stored value follows every change, including those
			// made by UpdateVolume.
			SaveDataManager.SetBGMVolume(volume);
			AudioPlayerCri.SetVolumeBGM(volume);
		}

		/// <summary>
		/// 更新
		/// </summary>
		public void Update() {
		}

		/// <summary>
		/// 終了処理
		/// </summary>
		public void OnDestroy() {
			// Nulling after Dispose makes the listener setters skip the disposed object and lets
			// Initialize create a new one.
			if (listener != null) {
				listener.Dispose();
				listener = null;
			}
		}

		/// <summary>
		/// リスナー位置更新
		/// </summary>
		/// <param name="position"></param>
		public static void SetListenerPosition(Vector3 position) {
			SoundManager instance = SoundManager.Instance;
			if (instance.listener != null) {
				// Each change is followed by Update, as in Initialize, to push the new value to
				// the listener.
				instance.listener.SetPosition(position.x, position.y, position.z);
				instance.listener.Update();
			}
		}

		/// <summary>
		/// 音声リスナー間隔変更
		/// </summary>
		/// <param name="distanceFactor"></param>
		public static void SetListenerDistanceFactor(float distanceFactor) {
			SoundManager instance = SoundManager.Instance;
			if (instance.listener != null) {
				// Same set-then-Update pattern, for the distance factor.
				instance.listener.SetDistanceFactor(distanceFactor);
				instance.listener.Update();
			}
		}

		/// <summary>
		/// 不要BGMリソースの解放
		/// </summary>
		/// <param name="name"></param>
		public static void UnusedBGMResource(string name) {
		}

		/// <summary>
		/// SE音量調整
		/// </summary>
		public static void SetVolumeSE(float volume){
			SaveDataManager.SetSEVolume(volume);
			AudioPlayerCri.SetVolumeSE(volume);
		}

		/// <summary>
		/// ボイス音量調整
		/// </summary>
		public static void SetVolumeVoice(float volume){
			SaveDataManager.SetVoiceVolume(volume);
			AudioPlayerCri.SetVolumeVoice(volume);
		}

		/// <summary>
		/// リバーブ調整
		/// </summary>
		public static void SetReverb(float reverb){
			AudioPlayerCri.SetReverb(reverb);
		}

#region play method

		/// <summary>
		/// BGM再生
		/// </summary>
		public static CriAtomExPlayback PlayBGM(
			string	cueName,
			bool	loop		= true,
			float	delay		= 0.0f,
			bool	fadeIn		= true,
			float	fadeInTime	= 0.5f,
			bool	fadeOut		= true,
			float	fadeOutTime	= 0.5f,
			bool	head		= false,
			bool	updateLastBgm = true
		) {
			SoundManager instance = SoundManager.Instance;

			// A request for the track already in currentBGM returns a default CriAtomExPlayback
			// without touching playback, unless head is true, which plays it again. The comparison
			// is exact, so "" matches while nothing is playing.
			if ( ! head	&& instance.IsCurrentBGM(cueName)) {
				return new CriAtomExPlayback();
			}

			// With updateLastBgm false, lastBGM keeps its old value while currentBGM still
			// changes: with last A and current B, PlayBGM("C", updateLastBgm: false) leaves last A
			// and current C.
			if (updateLastBgm) {
				instance.lastBGM = instance.currentBGM;
			}
			instance.currentBGM = cueName;

			// Each BGM cue lives in a sheet named after itself: cue "title" registers
			// x86_64/bgm/acb/title.acb and x86_64/bgm/awb/title.awb under sheet "title", then
			// plays cue "title" from it.
			string acbCue = cueName;
			string acbFile = "x86_64/bgm/acb/" + cueName + ".acb";
			string awbFile = "x86_64/bgm/awb/" + cueName + ".awb";
			AudioPlayerCri.AddCueSheet(cueName, acbFile, awbFile);

			var ret = AudioPlayerCri.PlayBGM(
				acbCue,
				cueName,
				loop,
				delay,
				fadeIn,
				fadeInTime,
				fadeOut,
				fadeOutTime
			);

			return ret;
		}

		/// <summary>
		/// 前回のBGMを再生
		/// ※一度停止したら無効
		/// </summary>
		/// <param name="loop"></param>
		/// <param name="delay"></param>
		/// <param name="fadeIn"></param>
		/// <param name="fadeInTime"></param>
		/// <param name="fadeOut"></param>
		/// <param name="fadeOutTime"></param>
		public static void PlayOldBGM(
			bool			loop		= true,
			float			delay		= 0.0f,
			bool			fadeIn		= true,
			float			fadeInTime	= 0.5f,
			bool			fadeOut		= true,
			float			fadeOutTime	= 0.5f
		) {
			// Replays lastBGM through PlayBGM with updateLastBgm set, so the two names swap: with
			// current A and last B it plays B and leaves last as A. If lastBGM equals currentBGM,
			// PlayBGM skips the call; if lastBGM is empty, the BGM fades out over 0.5 s instead.
			if (SoundManager.Instance.lastBGM != string.Empty) {
				PlayBGM(
					SoundManager.Instance.lastBGM,
					loop,
					delay,
					fadeIn,
					fadeInTime,
					fadeOut,
					fadeOutTime,
					false,
					true
				);
			} else {
				StopBGM(true, 0.5f);
			}
		}

		/// <summary>
		/// BGM停止
		/// </summary>
		public static void StopBGM(
			bool		fadeOut		= true,
			float		fadeOutTime	= 0.5f
		) {
			// Moves currentBGM into lastBGM and clears current, so two StopBGM calls in a row
			// leave lastBGM empty.
			SoundManager.Instance.lastBGM = SoundManager.Instance.currentBGM;
			SoundManager.Instance.currentBGM = string.Empty;

			AudioPlayerCri.StopBGM(fadeOut, fadeOutTime);
		}

		/// <summary>
		/// BGM一時停止
		/// </summary>
		public static void PauseBGM(
			float		fadeOutTime	= 0f
		) {
			AudioPlayerCri.PauseBGM(fadeOutTime);
		}

		/// <summary>
		/// BGM再開
		/// </summary>
		public static void ResumeBGM(float fadeInTime	= 0f) {
			AudioPlayerCri.ResumeBGM(fadeInTime);
		}

		/// <summary>
		/// システムSE再生
		/// </summary>
		public static CriAtomExPlayback PlaySystemSE(int cueId) {
			// System SE come from the SE_SYSTEM sheet that Initialize loads, always in the system
			// category.
			const string CUE_SHEET_SE = "SE_SYSTEM";
			CriAtomExPlayback soundBack = PlaySECore(CUE_SHEET_SE, cueId, AudioPlayerCri.seCategory.seCategorySystem);
			return soundBack;
		}

		public static CriAtomExPlayback PlaySystemSE(string cueName) {
			const string CUE_SHEET_SE = "SE_SYSTEM";
			CriAtomExPlayback soundBack = PlaySECore(CUE_SHEET_SE, cueName, AudioPlayerCri.seCategory.seCategorySystem);
			return soundBack;
		}

		/// <summary>
		/// SE再生
		/// </summary>
		public static CriAtomExPlayback PlaySE(
			int								cueId,
			AudioPlayerCri.seCategory		category = AudioPlayerCri.seCategory.seCategoryMain
		) {
			// Uses the same SE_SYSTEM sheet as PlaySystemSE; only the category can differ, and it
			// defaults to seCategoryMain.
			const string CUE_SHEET_SE = "SE_SYSTEM";
			CriAtomExPlayback soundBack = PlaySECore(CUE_SHEET_SE, cueId, category);
			return soundBack;
		}

		public static CriAtomExPlayback PlaySE(
			string							cueName,
			AudioPlayerCri.seCategory		category = AudioPlayerCri.seCategory.seCategoryMain
		) {
			const string CUE_SHEET_SE = "SE_SYSTEM";
			CriAtomExPlayback soundBack = PlaySECore(CUE_SHEET_SE, cueName, category);
			return soundBack;
		}

		/// <summary>
		/// 3D音源SE再生
		/// </summary>
		public static CriAtomExPlayback Play3DSE(int cueId, ref Vector3 position) {
			// 3D SE also use SE_SYSTEM; position is handed on by ref and is not changed here.
			const string CUE_SHEET_SE = "SE_SYSTEM";
			CriAtomExPlayback soundBack = Play3DSECore(CUE_SHEET_SE, cueId, ref position);
			return soundBack;
		}

		public static CriAtomExPlayback Play3DSE(string cueName, ref Vector3 position) {
			const string CUE_SHEET_SE = "SE_SYSTEM";
			CriAtomExPlayback soundBack = Play3DSECore(CUE_SHEET_SE, cueName, ref position);
			return soundBack;
		}

		/// <summary>
		/// SE再生（シート指定）
		/// </summary>
		public static void PlaySEWithSheet(
			string							cueSheetName,
			int								cueId,
			AudioPlayerCri.seCategory		category = AudioPlayerCri.seCategory.seCategoryMain
		) {
			// The sheet-taking variants discard the returned playback, so callers stop these
			// sounds by sheet and cue or by category rather than by playback.
			PlaySECore(cueSheetName, cueId, category);
		}

		public static void PlaySEWithSheet(
			string							cueSheetName,
			string							cueName,
			AudioPlayerCri.seCategory		category = AudioPlayerCri.seCategory.seCategoryMain
		) {
			PlaySECore(cueSheetName, cueName, category);
		}

		/// <summary>
		/// 3D音源SE再生（シート指定）
		/// </summary>
		public static void Play3DSEWithSheet(
			string							cueSheetName,
			int								cueId,
			ref Vector3						position
		) {
			Play3DSECore(cueSheetName, cueId, ref position);
		}

		public static void Play3DSEWithSheet(
			string							cueSheetName,
			string							cueName,
			ref Vector3						position
		) {
			Play3DSECore(cueSheetName, cueName, ref position);
		}

		/// <summary>
		/// ボイス再生
		/// </summary>
		/// <param name="cueSheetName"></param>
		/// <param name="cueId"></param>
		public static CriAtomExPlayback PlayVoice(string cueSheetName, int cueId){
			// Voices go through the same SE core, with category seCategoryVoice.
			CriAtomExPlayback soundBack = PlaySECore(cueSheetName, cueId, AudioPlayerCri.seCategory.seCategoryVoice);
			return soundBack;
		}

		public static void PlayVoiceWithSheet(
			string cueSheetName,
			string cueName
			) {
			PlaySECore(cueSheetName, cueName, AudioPlayerCri.seCategory.seCategoryVoice);
		}

#endregion

		/// <summary>
		/// 再生のコア処理
		/// </summary>
		/// <param name="cueSheetName"></param>
		/// <param name="cueName"></param>
		/// <param name="category"></param>
		/// <returns></returns>
		private static CriAtomExPlayback PlaySECore(
			string							cueSheetName,
			string							cueName,
			AudioPlayerCri.seCategory		category = AudioPlayerCri.seCategory.seCategoryMain
		) {
			// The PlaySECore overloads only forward to AudioPlayerCri; the name and ID versions
			// differ only in how the cue is chosen.
			return AudioPlayerCri.PlaySE(cueSheetName, cueName, category);
		}

		//int
		private static CriAtomExPlayback PlaySECore(
			string							cueSheetName,
			int								cueId,
			AudioPlayerCri.seCategory		category = AudioPlayerCri.seCategory.seCategoryMain
		) {
			return AudioPlayerCri.PlaySE(cueSheetName, cueId, category);
		}

		private static CriAtomExPlayback Play3DSECore(
			string							cueSheetName,
			string							cueName,
			ref Vector3						position
		) {
			return AudioPlayerCri.Play3DSE(cueSheetName, cueName, ref position);
		}

		//int
		private static CriAtomExPlayback Play3DSECore(
			string							cueSheetName,
			int								cueId,
			ref Vector3						position
		) {
			return AudioPlayerCri.Play3DSE(cueSheetName, cueId, ref position);
		}
			
		/// <summary>
		/// SE停止
		/// </summary>
		public static void StopAllSE(
			AudioPlayerCri.seCategory		category = AudioPlayerCri.seCategory.seCategory3D_End
		) {
			// StopAllSE and the category-taking PauseSE and ResumeSE all default to
			// seCategory3D_End.
			AudioPlayerCri.StopSE(category);
		}
			
		/// <summary>
		/// SE停止
		/// </summary>
		public static void StopSE(
			string							cueSheetName,
			string							cueName
		){
			AudioPlayerCri.StopSE(cueSheetName, cueName);
		}

		public static void StopSE(
			string							cueSheetName,
			int								cueId
		){
			AudioPlayerCri.StopSE(cueSheetName, cueId);
		}

		public static void StopSE(
			string							cueName
		) {
			AudioPlayerCri.StopSE(AudioPlayerCri.seCategory.seCategory3D_End);
		}


		/// <summary>
		/// SE停止
		/// </summary>
		public static void StopSE(
			CriAtomExPlayback				playBack,
			bool							ignoreRelease = false
		) {
			// Stops just this playback; ignoreRelease is passed to Stop unchanged.
			playBack.Stop(ignoreRelease);
		}

		/// <summary>
		/// SE一時停止
		/// </summary>
		public static void PauseSE(
			AudioPlayerCri.seCategory		category = AudioPlayerCri.seCategory.seCategory3D_End
		) {
			AudioPlayerCri.PauseSE(category);
		}

		/// <summary>
		/// SE一時停止
		/// </summary>
		public static void PauseSE(
			CriAtomExPlayback				playBack
		) {
			// Checked so a playback that is already paused is not paused again; ResumeSE mirrors
			// this and resumes with ResumeMode.AllPlayback only when the playback is paused.
			if ( ! playBack.IsPaused()) {
				playBack.Pause();
			}
		}

		/// <summary>
		/// SE再開
		/// </summary>
		public static void ResumeSE(
			AudioPlayerCri.seCategory		category = AudioPlayerCri.seCategory.seCategory3D_End
		) {
			AudioPlayerCri.ResumeSE(category);
		}

		/// <summary>
		/// SE再開
		/// </summary>
		public static void ResumeSE(
			CriAtomExPlayback				playBack
		) {
			if (playBack.IsPaused()) {
				playBack.Resume(CriAtomEx.ResumeMode.AllPlayback);
			}
		}


		/// <summary>
		/// 指定のBGMと現在のBGMが同じかチェック
		/// </summary>
		/// <param name="bgm"></param>
		/// <returns></returns>
		private bool IsCurrentBGM(string bgm) {
			// Reads the field through Instance rather than this and compares with ==, which is
			// case-sensitive.
			if (SoundManager.Instance.currentBGM == bgm) {
				return true;
			}
			return false;
		}

#endregion
			
	}

}
