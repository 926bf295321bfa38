/*
 * Demonstrates AudioPlayerCri. Start waits for a packed file to load through ResourceLoader,
 * registers one cue sheet from inside that pack and another from loose paths, unloads the pack and
 * then, as the two inspector flags allow, launches the BGM and SE demo coroutines, which run side
 * by side. Each demo steps through play, pause, resume, volume and stop calls on timed waits and
 * removes its own cue sheet at the end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Elvezo
{ 

	/// <summary>
	/// AudioPlayerCriサンプルコード
	/// フォルダ「Resources/data/Audio/Test」以下の内容列を使ってサンプルコードは動作します
	/// </summary>
	public class AudioCriExample : MonoBehaviour
	{

		/// <summary>
		/// 使用するキューシート
		/// </summary>
		private const string	CUE_SHEET_SE	= "CueSheet_0";
		private const string	CUE_SHEET_BGM	= "CueSheet_1";

		/// <summary>
		/// キュー名
		/// </summary>
		private const string	CUE_BGM_1	= "loop3";
		private const string	CUE_BGM_2	= "whistle";
		private const string	CUE_BGM_3	= "strings";

		/// <summary>
		/// キュー名
		/// </summary>
		private readonly string[]	CUE_SE			= new string[] {
			"noise",
			"orchehit",
			"p25",
			"p125",
			"piano",
			"saw",
			"sq",
			"trance",
			"tri"
		};

		/// <summary>
		/// BGMのサンプルコード 呼び出し
		/// </summary>
		[SerializeField]
		private bool			playBgmExample	= true;

		/// <summary>
		/// SEのサンプルコード 呼び出し
		/// </summary>
		[SerializeField]
		private bool			playSeExample	= true;

		/// <summary>
		/// サンプルコード サウンドファイル準備など
		/// </summary>
		private IEnumerator Start()
		{

			ResourceLoader.SetCallback(null, null);
			// Waits until loading finishes, because the SE cue sheet registered next names this
			// pack as the source of its files.
			yield return StartCoroutine(
				ResourceLoader.LoadCpkCoroutine(
					null,
					new string[] {
						"/data/Audio/Test/CueSheetPackTest.cpk",
					}
				)
			);

			// キューシートの登録
			// SEキューシートの登録
			AudioPlayerCri.AddCueSheet(
				CUE_SHEET_SE,
				"CueSheet_0.acb",
				"CueSheet_0.awb",
				"/data/Audio/Test/CueSheetPackTest.cpk"
			);
			// BGMキューシートの登録
			AudioPlayerCri.AddCueSheet(
				CUE_SHEET_BGM,
				"/data/Audio/Test/CueSheet_1.acb",
				"/data/Audio/Test/CueSheet_1.awb"
			);

			ResourceLoader.UnLoadCpk(
				new string[] {
					"/data/Audio/Test/CueSheetPackTest.cpk",
				}
			);

			if (playBgmExample) {
				StartCoroutine(BgmExampleCoroutine());
			}

			// SEのサンプル。6つ目のSEを再生した際に一時停止を行う
			if (playSeExample) {
				StartCoroutine(SeExampleCoroutine());
			}

		}

		/// <summary>
		/// BGMのサンプルコード
		/// </summary>
		/// <returns></returns>
		private IEnumerator BgmExampleCoroutine()
		{
			Debug.Log("BGM Example Start");
				
			AudioPlayerCri.PlayBGM(
				CUE_SHEET_BGM,
				CUE_BGM_1
			);

			// Timeline: loop3 for 6 s, strings for 3 s, paused 3 s, resumed 3 s, whistle through
			// the longer overload for 8 s, then 5 s at quarter volume before stopping, about 28 s
			// in all.
			yield return new WaitForSeconds(6.0f);

			AudioPlayerCri.PlayBGM(
				CUE_SHEET_BGM,
				CUE_BGM_3
			);

			yield return new WaitForSeconds(3.0f);

			AudioPlayerCri.PauseBGM();

			yield return new WaitForSeconds(3.0f);

			AudioPlayerCri.ResumeBGM();

			yield return new WaitForSeconds(3.0f);

			AudioPlayerCri.PlayBGM(
				CUE_SHEET_BGM,
				CUE_BGM_2,
				true,
				3f,
				false,
				0,
				true,
				1f
			);

			yield return new WaitForSeconds(8.0f);

			AudioPlayerCri.SetVolumeBGM(0.25f);

			yield return new WaitForSeconds(5.0f);

			AudioPlayerCri.StopBGM();

			// Removes the BGM sheet, so any later PlayBGM on CUE_SHEET_BGM needs it added again.
			AudioPlayerCri.RemoveCueSheet(CUE_SHEET_BGM);

			Debug.Log("BGM Example Finish");
		}

		/// <summary>
		/// SEのサンプルコード
		/// </summary>
		/// <returns></returns>
		private IEnumerator SeExampleCoroutine()
		{
			Debug.Log("SE Example Start");
				
			int	cnt	= 0;
			foreach(string cue in CUE_SE)
			{
				AudioPlayerCri.PlaySE(
					CUE_SHEET_SE,
					cue
				);

				// cnt counts from 0, so 5 is the sixth cue, "sq". Playback in that category is
				// paused 0.25 s after the cue starts and resumed 1.75 s later, which makes that
				// step 2 s against 1 s for each other cue, or 10 s for all nine.
				if (5 == cnt) {
					yield return new WaitForSeconds(0.25f);
					AudioPlayerCri.PauseSE(
						AudioPlayerCri.seCategory.seCategory3D_End
					);
					yield return new WaitForSeconds(1.75f);
					AudioPlayerCri.ResumeSE(
						AudioPlayerCri.seCategory.seCategory3D_End
					);
				} else {
					yield return new WaitForSeconds(1.0f);
				}
				cnt += 1;
			}

			// The second pass replays all nine cues at quarter volume and waits 1 s before each
			// play rather than after it.
			AudioPlayerCri.SetVolumeSE(0.25f);

			foreach(string cue in CUE_SE)
			{
				yield return new WaitForSeconds(1.0f);

				AudioPlayerCri.PlaySE(
					CUE_SHEET_SE,
					cue
				);
			}

			// Runs right after the last play with no wait, so the final cue is stopped at once.
			AudioPlayerCri.StopSE(
				AudioPlayerCri.seCategory.seCategory3D_End
			);

			AudioPlayerCri.RemoveCueSheet(CUE_SHEET_SE);

			Debug.Log("SE Example Finish");
		}

	}

}
