/*
 * Plays the ending: Start raises IsEnding, shows the ending UI and chains a fade-out with argument
 * 0 into a fade-in with argument 1. The static NextScene destroys this singleton, removes the
 * ending window, clears IsEnding and changes to the scene given by the floor data for a fixed key.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Elvezo
{
    public class EndingManager : SingletonMonoBehaviour<EndingManager>
    {
        public static bool  IsEnding   = false;

        void Start()
        {
            StartCoroutine( InitializeCoroutine() );
        }

        /// <summary>
        /// ゲーム開始時の初期化
        /// </summary>
        IEnumerator InitializeCoroutine()
        {
            // Raised before the first yield, so the flag is already set while both fades run.
            IsEnding = true;

            // エンディング用のUIを表示
            GuiManager.StartEnding( false );

            // フェードアウト
            yield return StartCoroutine( GuiManager.FadeOutCoroutine( 0f ) );

            // フェードイン
            yield return StartCoroutine( GuiManager.FadeInCoroutine( 1f ) );
        }

        /// <summary>
        /// 次のシーンへ
        /// </summary>
        public static void NextScene()
        {
            EndingManager self = EndingManager.Instance;

            Object.Destroy( self.gameObject );
            GuiManager.RemoveUiObject( "UiEndingWindow", UI_ROOT_TYPE.BACK );

            IsEnding   = false;

			string floorText = ParameterManager.GetFloorData( "ma_0051_01" );

			SceneManager.ChangeScene(
				floorText,
				0,
				0,
				25,
				0,
				false );
        }
    }
}
