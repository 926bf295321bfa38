/*
 * Boots the logo scene. Awake sets GameManager's title-start flag. Start either launches system
 * initialization and additively loads the GameInitialize scene, or, if the system is already
 * initialized, only creates the resident UI; it then builds and shows the logo UI. NextScene waits
 * until both system initialization and the GUI root prefab are done, then destroys the manager and
 * loads Title.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Elvezo
{
	public class LogoManager : SingletonMonoBehaviour<LogoManager>
	{
		public static bool IsLogo = false;

		void Awake()
		{
			GameManager.isTitleStart = true;
		}

        // Use this for initialization
        void Start()
        {
            Initialize();
        }

        /// <summary>
        /// ゲーム起動時の初期化
        /// </summary>
        void Initialize()
        {
            if (!GameManager.IsSystemInitialized)
            {
                // Both branches start their work without waiting for it; the wait happens later in
                // NextScene.
                GameManager.StartIE(GameManager.InitializeSystem(true)); // フェード
                Application.LoadLevelAdditiveAsync("GameInitialize");
            }
            else
            {
                GameManager.StartIE(GuiManager.CreateResidentUI() ); // フェードさせない場合
            }

			IsLogo = true;
			GuiManager.CreateLogoUI();
			GuiManager.SetLogoActive( true );
        }

        /// <summary>
        /// 次のシーンへ
        /// </summary>
        public static IEnumerator NextScene()
        {
            LogoManager self = LogoManager.Instance;

            // Polls once per frame, so the scene change is held back for as long as either flag
            // stays false.
            while ( ! GameManager.IsSystemInitialized || ! GuiManager.isCreatedRootPrefab )
            {
                yield return new WaitForEndOfFrame();
            }

            Object.Destroy( self.gameObject );

			Application.LoadLevelAsync( "Title" );// フェードさせない場合
        }
    }
}
