/*
 * Runs the ending sequence around its UiEndingMain child. InitializeCoroutine binds that child and
 * marks the window ready. StartStaffRoll then sets StaffRoll mode, resets the child, fades this
 * window in once, starts the child's FadeIn and waits until the child stops showing; after that it
 * can fade out and move to the next scene. AddShow and UpdateShow keep a queue of prefab names in
 * which only the head is handed to the child's Show, and the child calls UpdateShow to move the
 * queue on. The child reads Mode to decide whether it scrolls and accepts elements.
 */
namespace Elvezo
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// UIシーン　エンディング
    /// </summary>
    public class UiEndingWindow : UiBaseMonoBehaviour
    {
        /// <summary>l正:テストモード</summary>
        private bool isTest = false;

        /// <summary>
        /// テストテキスト
        /// </summary>
        [SerializeField]
        private Text testText;

        /// <summary>
        /// メインオブジェクト
        /// </summary>
        private UiEndingMain mainObject = null;
        
        // エンディングのモード
        private UiEndingType mode;

        // スタッフロール要素リスト
        private List<string> staffRollList = new List<string>();
        
        // 初期化フラグ
        private bool isInit = false;
        /// <summary>
        /// True from the window's fade-in in StartEnding until its fade-out in EndEnding, so each
        /// of these plays once per roll.
        /// </summary>
        private bool isStart = false;

        #region Get / Set
        
        /// <summary>
        /// 表示フラグ(取得)
        /// </summary>
        public bool IsShowing
        {
	        get 
	        {
                // False until InitializeCoroutine has bound the child.
                return mainObject != null && mainObject.IsShowing;
            }
        }

        /// <summary>
        /// StaffRoll while a roll runs and None after it; StartStaffRoll also uses it to refuse a
        /// second start.
        /// </summary>
        public UiEndingType Mode
        {
            get
            {
                return mode;
            }
        }
        #endregion
    
        /// <summary>
        /// ウィンドウを初期化する。
        /// </summary>
        public IEnumerator InitializeCoroutine()
        {
            if (!createdUi)
            {
                // Binds the child by this fixed name; Initialize gives the child the back
                // reference it reads Mode from.
                mainObject = transform.FindChild("ui_ending_0001").gameObject.GetComponent<UiEndingMain>();
                if (mainObject != null)
                {
                    mainObject.Initialize(this);
                }

                createdUi = true;
            }

            while (!createdUi)
            {
                yield return new WaitForEndOfFrame();
            }
            
            // Initializing again drops any queued names.
            staffRollList.Clear();

            testText.color = Color.red;
            testText.text = "■ Ending Test ■";

            isStart = false;
            isInit = true;
        }

        /// <summary>
        /// スタッフロール開始
        /// </summary>
        public IEnumerator StartStaffRoll(bool _isEnd)
        {
            // A second call while a roll is in progress returns at once.
            if (mode == UiEndingType.StaffRoll)
            {
                yield break;
            }
 
            mode = UiEndingType.StaffRoll;
            
            if (mainObject != null)
            {
                mainObject.Reset();
            }

            // Waits for initialization and for the window's own fade-in before the child fades in.
            yield return GameManager.StartIE(StartEnding());
            GameManager.StartIE(mainObject.FadeIn());

            // Ends when the child's FadeOut clears its showing flag; it only waits if FadeIn has
            // already set that flag.
            while (IsShowing)
            {
                yield return new WaitForEndOfFrame();
            }
            
            if (_isEnd)
            {
                yield return GameManager.StartIE(EndEnding());
            }

            // Setting the mode back to None lets a later call start a new roll.
            mode = UiEndingType.None;
        }

        /// <summary>
        /// エンディング開始
        /// </summary>
        private IEnumerator StartEnding()
        {
            while (!isInit)
            {
                yield return new WaitForEndOfFrame();
            }

            // 未開始
            if (!isStart)
            {
                gameObject.SetActive(true);

                if (animator != null)
                {
                    animator.enabled = true;

                    yield return GameManager.StartIE(
                        animator.UiPlay(UiCommon.ANIME_NAME_ENDING_FADE_IN));

                    animator.enabled = false;
                }

                isStart = true;
            }
        }

        /// <summary>
        /// エンディング終了
        /// </summary>
        private IEnumerator EndEnding()
        {
            while (!isInit)
            {
                yield return new WaitForEndOfFrame();
            }

            // There is nothing to fade out if StartEnding has not shown the window.
            if (!isStart)
            {
                yield break;
            }

            if (animator != null)
            {
                animator.enabled = true;

                yield return new WaitForEndOfFrame();

                yield return GameManager.StartIE(
                    animator.UiPlay(UiCommon.ANIME_NAME_ENDING_FADE_OUT));

                animator.enabled = false;
            }

            gameObject.SetActive(false);
            isStart = false;

            // In test mode the sequence ends here without changing scene.
            if (!isTest)
            {
                EndingManager.NextScene();
            }
        }

        /// <summary>
        /// スタッフロール生成追加
        /// </summary>
        public void AddShow(string _prefabName)
        {
            var _endingMode = Mode;
            switch (_endingMode)
            {
                case UiEndingType.StaffRoll:
                    staffRollList.Add(_prefabName);
                    
                    // Only the first queued name is shown right away; later names wait until
                    // UpdateShow removes the head.
                    if (staffRollList.Count == 1)
                    {
                        if (mainObject != null)
                        {
                            mainObject.Show(staffRollList[0]);
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// スタッフロール生成更新
        /// </summary>
        public void UpdateShow()
        {
            var _endingMode = Mode;
            switch (_endingMode)
            {
                case UiEndingType.StaffRoll:
                    // Removes the head, so the queue must not be empty here: RemoveAt(0) on an
                    // empty list throws.
                    staffRollList.RemoveAt(0);

                    if (staffRollList.Count >= 1)
                    {
                        mainObject.Show(staffRollList[0]);
                    }

                    break;
            }
        }

        /// <summary>
        /// エンディング再生(テスト用)
        /// </summary>
        public void StartEnding(bool isTest_)
        {
            // The test text is visible only in test mode, and test mode also skips the scene
            // change in EndEnding.
            isTest = isTest_;
            testText.enabled = isTest;

            // Passes true, so the window always fades out and ends the sequence after the roll.
            GameManager.StartIE(StartStaffRoll(true));
        }
    }
}
