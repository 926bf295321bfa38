/*
 * Plays the startup logos before moving to the next scene. InitializeCoroutine creates one object
 * for each registered prefab name containing "ui_start_", skipping the first. Open resets the
 * flags, hides every logo and starts FadeCoroutine. FadeCoroutine fades each logo in, holds it for
 * up to 2 seconds, fades it out, and finally starts LogoManager.NextScene. Update turns a Circle
 * press during a hold into an early end of that hold.
 */
namespace Elvezo
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// UI ロゴウィンドウ
    /// </summary>
    public class UiLogoWindow : UiBaseWindow
    {
        /// <summary>
        /// ロゴアニメター
        /// </summary>
        private Animator[] logoAnimes = null;

        /// <summary>オープンフラグ</summary>
        private bool isOpen = false;
        
        /// <summary>長押しフラグ</summary>
        private bool isPress = false;
        
        /// <summary>フェードインフラグ</summary>
        private bool isFadeIn = false;

        /// <summary>フェードアウトフラグ</summary>
        private bool isFadeOut = false;

        /// <summary>経過時間</summary>
        private float tempCount = 0f;

        /// <summary>
        /// ウィンドウを初期化する。
        /// </summary>
        public IEnumerator InitializeCoroutine()
        {
            if (!createdUi)
            {
                // UI生成.
                string parentName = "UiLogoWindow";

                // Keeps the order of UiPrefabName.names, which is also the order the logos play
                // in.
                List<string> _logoPrafabNameList = new List<string>();
                for (int i = 0; i < UiPrefabName.names.Length; i++)
                {
                    if (UiPrefabName.names[i].IndexOf("ui_start_") >= 0)
                    { 
                        _logoPrafabNameList.Add(UiPrefabName.names[i]);
                    }
                }

                // Sized for every matching name, so slot 0 stays null and the loops below skip it.
                logoAnimes = new Animator[_logoPrafabNameList.Count];

                for (int i = 0; i < _logoPrafabNameList.Count; i++)
                {
                    // ロゴ生成.
                    createdUiObj = null;
                    
                    // 先頭のロゴは利用しない
                    if (i == 0)
                    {
                        continue;
                    }

                    yield return GameManager.StartIE(CreateUiObjFromResCoroutine(_logoPrafabNameList[i], parentName, null, true, UI_ROOT_TYPE.BACK));

                    logoAnimes[i] = createdUiObj.gameObject.GetComponent<Animator>();
                }

                createdUiObj = null;

                // 作成済み.
                createdUi = true;
            }

            while (!createdUi)
            {
                yield return 0;
            }
        }

        /// <summary>
        /// アップデート
        /// </summary>
        public override void Update()
        {
            // Input is ignored while the window is closed or a logo is fading in or out, so only
            // presses during a hold count.
            if (!isOpen || isFadeIn || isFadeOut)
            {
                return;
            }

            // 入力を検知
            if (!isPress)
            {
                // A press stays recorded until FadeAnime uses it up.
                if (InputManager.GetButtonDown("Circle"))
                {
                    isPress = true;
                }
            }

            // base.Update runs only on frames when this window accepts input.
            base.Update();
        }

        /// <summary>
        /// オープン
        /// </summary>
        public IEnumerator Open()
        {
            while (!createdUi)
            {
                yield return 0;
            }

            isOpen = true;
            // Cleared so that a press left over from before Open doesn't cut the first logo short.
            isPress = false;
            isFadeIn = false;
            isFadeOut = false;
            tempCount = 0f;

            SetActive(true);
            // Hidden so that each logo appears only when FadeAnime activates it.
            for (int i = 0; i < logoAnimes.Length; i++)
            {
                if (logoAnimes[i] != null)
                {
                    logoAnimes[i].gameObject.SetActive(false);
                }
            }

            // Runs on this component rather than through GameManager.StartIE.
            StartCoroutine(FadeCoroutine());
        }

        /// <summary>
        /// クローズ
        /// </summary>
        public IEnumerator Close()
        {
            while (!createdUi)
            {
                yield return 0;
            }

            SetActive(false);
            isOpen = false;
        }

        /// <summary>
        /// フェード
        /// </summary>
        private IEnumerator FadeCoroutine()
        {
            // ロゴ再生
            for (int i = 0; i < logoAnimes.Length; i++)
            {
                // Logos play one after another, and the null slot 0 is skipped.
                if (logoAnimes[i] != null)
                {
                    yield return GameManager.StartIE(FadeAnime(logoAnimes[i]));
                }
            }

            // シーン移行を開始
            GameManager.StartIE(LogoManager.NextScene());
        }

        /// <summary>
        /// フェード
        /// </summary>
        private IEnumerator FadeAnime(Animator _animator)
        {
            _animator.gameObject.SetActive(true);
            _animator.enabled = true;

            // フェードイン
            isFadeIn = true;
            yield return GameManager.StartIE(_animator.UiPlay("ui_start_fade_in"));
            isFadeIn = false;

            // 表示中 or ボタン入力まで待機
            while (true)
            {
                tempCount += Time.deltaTime;
                // tempCount is shared by all logos, so it is reset here for the next one. Example:
                // a press 0.8 s into a hold ends it at once, and the next logo again gets its full
                // 2 s.
                if (tempCount >= 2f || isPress)
                {
                    isPress = false;
                    tempCount = 0f;
                    break;
                }
                // Elapsed time is added once per frame, before each wait.
                yield return new WaitForEndOfFrame();
            }
            
            // フェードアウト
            isFadeOut = true;
            yield return GameManager.StartIE(_animator.UiPlay("ui_start_fade_out"));
            isFadeOut = false;

            _animator.enabled = false;
            _animator.gameObject.SetActive(false);
        }
    }
}
