/*
 * Runs the title scene. Start sets the title game state, and a coroutine shows the title UI,
 * resets options, applies the saved volumes, starts the title music and fades. The new game, load
 * and delete paths each fade out and tear down the title and logo through DestroyObject. New game
 * then asks about player voice, and the answer's callback starts a coroutine that fades out,
 * starts the new game and changes scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Elvezo
{
    public class TitleManager : SingletonMonoBehaviour<TitleManager>
    {
        public static bool  IsTitle   = false;

		private const float FADE_TIME = 1.0f;						//< フェードアウトする時間

        void Start()
        {
            GameManager.ChangeGameState( GAME_STATE.TITLE );
            StartCoroutine( InitializeCoroutine() );
        }

        /// <summary>
        /// ゲーム開始時の初期化
        /// </summary>
        IEnumerator InitializeCoroutine()
        {
			GuiManager.CreateTitleUI();
            GuiManager.SetTitleActive( true );

            Debug.Log("Title Initialize");

			// Options are reset before the volumes are read, so the volumes applied are those
			// stored after the reset.
			SaveDataManager.ResetOption();
			SoundManager.SetVolumeBGM( SaveDataManager.GetBGMVolume() );
			SoundManager.SetVolumeSE( SaveDataManager.GetSEVolume() );
			SoundManager.SetVolumeVoice( SaveDataManager.GetVoiceVolume() );
            SoundManager.PlayBGM("bgm_0032", true, 0.0f, true, 1.0f, true, 0.5f, false, true );

            // フェードアウト
            yield return StartCoroutine( GuiManager.FadeOutCoroutine( 0 ) );

            // フェードイン
            yield return StartCoroutine( GuiManager.FadeInCoroutine( 1f ) );
        }

        public static IEnumerator OnNewGame()
        {
			yield return GameManager.StartIE( FrontNewGame() );
        }

        public static IEnumerator OnLoad()
        {
			yield return GameManager.StartIE( GuiManager.FadeOutCoroutine( FADE_TIME ) );
			GuiManager.StopFilter( 0 );
			DestroyObject();

			GuiManager.OpenSaveLoadWindow( UiSaveLoadWindow.MODE.LOAD );
        }

		public static IEnumerator OnDeleteSaveData()
		{
			yield return GameManager.StartIE( GuiManager.FadeOutCoroutine( FADE_TIME ) );
			
			// Unlike OnLoad, the delete window opens before the title is torn down, and the filter
			// is left running.
			GuiManager.OpenSaveLoadWindow( UiSaveLoadWindow.MODE.DELETE );
			DestroyObject();
		}

		/// <summary>
		/// Clears both the logo and title flags and removes both windows. It needs
		/// TitleManager.Instance to exist when called.
		/// </summary>
		private static void DestroyObject()
		{
			// 削除
			TitleManager self   = TitleManager.Instance;
            LogoManager.IsLogo = false;
            IsTitle   = false;
            GuiManager.SetTitleActive( false );
			Object.Destroy( self.gameObject );
			GuiManager.RemoveUiObject( "UiTitleWindow", UI_ROOT_TYPE.BACK );

			GuiManager.RemoveUiObject( "UiLogoWindow", UI_ROOT_TYPE.BACK ); //ロゴ破棄
		}

		/// <summary>
		/// ボイスの選択.
		/// ConfirmWindow用
		/// </summary>
		private static bool OnCheckPlayerVoice( bool _flag )
		{
			//プレイヤーボイスのフラグをオンかオフにする
			SaveDataManager.SetPlayerVoice( _flag );
			// The yes or no answer becomes a voice volume of 1 or 0.
			if( _flag )
			{
				SaveDataManager.SetVoiceVolume( 1 );
			}
			else
			{
				SaveDataManager.SetVoiceVolume( 0 );
			}

			// Started without waiting, so the callback returns while the fade-out is still
			// running.
			GameManager.StartIE( BackNewGame() );

			return true;
		}

		/// <summary>
		/// ゲームスタート
		/// </summary>
		private static IEnumerator FrontNewGame()
		{
			yield return GameManager.StartIE( GuiManager.FadeOutCoroutine( FADE_TIME ) );
			
			DestroyObject();
			
			// 画面暗転
			GuiManager.SetFilter( 0, 0, 0, 255, 0.1f );
			
			// フェードイン
			yield return GameManager.StartIE( GuiManager.FadeInCoroutine( FADE_TIME ) );
			
			// プレイヤーのボイスをオンにするかどうかのUIを出す
			string text = string.Empty;
			ParameterManager.GetUIMessageData( "SYS226", out text );
			// OnCheckPlayerVoice is passed as the callback, so the new game only proceeds once the
			// player answers.
			GuiManager.OpenSystemSelect( text, true, OnCheckPlayerVoice, true );
		}

		/// <summary>
		/// ゲームスタート
		/// </summary>
		private static IEnumerator BackNewGame()
		{
			yield return GameManager.StartIE( GuiManager.FadeOutCoroutine( FADE_TIME ) );

			GuiManager.StopFilter(0);

			// The scene change waits until StartNewGame has finished.
			yield return GameManager.StartIE( GameManager.StartNewGame( false ) );

			// 移動
			SceneManager.ChangeScene( "ma_0002_01" );
		}
    }
}
