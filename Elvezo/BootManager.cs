/*
 * Runs the boot sequence: it starts at 720p, starts system initialization, loads the
 * "GameInitialize" scene additively and waits until the system reports ready. It then loads the
 * saved config or picks defaults, applies localization, shows the config window, re-applies
 * localization and the chosen resolution, and hands off to the "Logo" scene. IsBoot is raised
 * during this sequence.
 */
using UnityEngine;
using System.Collections;

namespace Elvezo
{
    public class BootManager : SingletonMonoBehaviour<BootManager>
    {
        public static bool IsBoot = false;

        void Awake()
        {
            Common.ChangeScreenResolution(GameManager.GameDisplaySize.DisplaySize_720p, GameManager.IsFullScreen);
            GameManager.isTitleStart = true;
        }

        void Start()
        {
            StartCoroutine(Initialize());
        }

        IEnumerator Initialize()
        {
            GameManager.StartIE(GameManager.InitializeSystem(false));
            Application.LoadLevelAdditiveAsync("GameInitialize");
            IsBoot = true;

            while (!GameManager.IsSystemInitialized)
                yield return new WaitForEndOfFrame();

            // When no saved config loads, defaults follow Steam's language: Japanese keeps the
            // decision button unreversed, any other language reverses it.
            if (!GameManager.LoadConfig())
            {
                if (SteamManager.IsJapanese())
                {
                    GameManager.Language = LANGUAGE.JP;
                    GameManager.IsReverseDecisionButton = false;
                }
                else
                {
                    GameManager.Language = LANGUAGE.EN;
                    GameManager.IsReverseDecisionButton = true;
                }
            }

            yield return GameManager.StartIE(GameManager.ChangeLanguage()); // Apply localization now; re-apply after config close in case user changed it.

            GuiManager.OpenConfigWindow();
            while (GuiManager.IsShowingConfig)
                yield return new WaitForEndOfFrame();

            yield return GameManager.StartIE(GameManager.ChangeLanguage()); // Re-apply localization

            Common.ChangeScreenResolution(GameManager.DisplaySize, GameManager.IsFullScreen);

            // Unity defers Destroy to the end of the frame, so the scene load and flag reset below
            // still run.
            Destroy(gameObject);
            Application.LoadLevelAsync("Logo");
            IsBoot = false;
            yield break;
        }
    }
}
