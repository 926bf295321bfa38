/*
 * Runs the scrolling staff roll of the ending. Reset stacks the serialized elements downward,
 * starting one screen height below the origin, and derives a scroll speed that carries the whole
 * stack past in BGM_SECOND seconds. Show instantiates queued prefabs, and the first one starts
 * FadeIn, which turns scrolling on and starts the BGM. Update moves every element each frame while
 * scrolling is on; once all elements report AllOut it starts FadeOut, which stops scrolling and
 * clears the showing flag that UiEndingWindow waits on. Initialize must run first, since Update
 * and Show read the window's mode.
 */
namespace Elvezo
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// UIシーン　エンディング　本体
    /// </summary>
    public class UiEndingMain : UiBaseMonoBehaviour
    {
        /// <summary>
        /// スタッフロール要素
        /// </summary>
        [SerializeField]
        private UiEndingObject[] staffrollObjects;

        /// <summary>
        /// スタッフロール要素リスト
        /// </summary>
        private List<UiEndingObject> staffrollObjectList = new List<UiEndingObject>();

        /// <summary>
        /// BGM再生秒
        /// </summary>
        private const float BGM_SECOND = 163f;
        
        /// <summary>
        /// 現在状態
        /// </summary>
        private UiEndingState currentState = UiEndingState.Auto;

        /// <summary>
        /// 表示フラグ
        /// </summary>
        private bool isShowing = false;

        /// <summary>true:更新中</summary>
        private bool isUpdate = false;

        /// <summary>
        /// 経過時間
        /// </summary>
        private float timeCount = 0f;

        /// <summary>
        /// 総高さ
        /// </summary>
        private float totalHeight = 0f;

        /// <summary>
        /// 移動速度
        /// </summary>
        private float scrollSpeed = 0f;

        /// <summary>
        /// Ending　Window
        /// </summary>
        private UiEndingWindow endingWindow = null;

        /// <summary>
        /// クレジット　Object
        /// </summary>
        private UiEndingObject creditObject = null;
        
        /// <summary>
        /// 通常時の更新処理
        /// </summary>
        private void Update()
        {
            var _endingMode = endingWindow.Mode;
            // Only StaffRoll mode scrolls; in any other mode the elements stay where they are.
            switch (_endingMode)
            {
                case UiEndingType.StaffRoll:
                    if (!isUpdate)
                    {
                        return;
                    }

                    for (int _loop = 0; _loop < staffrollObjects.Length; _loop++)
                    {
                        // Each element gets this frame's share of the speed, but UiEndingObject
                        // applies it only on frames where its own 0.01 s timer has run out.
                        staffrollObjects[_loop].UpdatePosition(scrollSpeed * Time.deltaTime);
                    }

                    // An empty array counts as all out, so FadeOut would start on the first
                    // scrolling frame.
                    bool _isAllOut = true;
                    for (int _loop = 0; _loop < staffrollObjects.Length; _loop++)
                    {
                        if (staffrollObjects[_loop].staffRollState != UiStaffRollState.AllOut)
                        {
                            _isAllOut = false;
                        }
                    }

                    if (_isAllOut)
                    {
                        // FadeOut clears isUpdate, after which Update returns early and never
                        // reaches this check again.
                        GameManager.StartIE(FadeOut());
                    }

                    break;
            }
        }
        #region Get / Set

        /// <summary>
        /// 表示フラグ(取得)
        /// </summary>
        public bool IsShowing
        {
            get
            {
                return isShowing;
            }
        }
        #endregion

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize(UiEndingWindow _mainWin)
        {
            endingWindow = _mainWin;

            Reset();
        }

        /// <summary>
        /// リセット
        /// </summary>
        public void Reset()
        {
            // Returns to the state before the roll: hidden, not scrolling, with each element
            // repositioned and deactivated by SetupPosition.
            isShowing = false;
            currentState = UiEndingState.Auto;
            timeCount = 0f;
            isUpdate = false;

            gameObject.SetActive(false);

            // Starts 1080 units below the origin so the first element begins off-screen; each
            // later element is placed directly below the one before it.
            var _totalHeight = -1080f;
            for (int _loop = 0; _loop < staffrollObjects.Length; ++_loop)
            {
                staffrollObjects[_loop].SetupPosition(transform, _totalHeight);
                _totalHeight -= staffrollObjects[_loop].GetHeight();
            }

            // Example: heights 2000 and 1500 place the elements at -1080 and -3080 and leave
            // _totalHeight at -4580, so totalHeight is 4580 and scrollSpeed is 4580 / 163, about
            // 28.1 units per second.
            totalHeight = -_totalHeight;
            scrollSpeed = totalHeight / BGM_SECOND;
        }

        /// <summary>
        /// Ending 生成
        /// </summary>
        public void Show(string _prefabName)
        {
            string _prefabPath = string.Empty;
            // The out parameter returns the path that was tried, and the code uses it only in the
            // warning.
            GameObject _prefab = GuiManager.GetUiPrefab(_prefabName, out _prefabPath);
            if (_prefab == null)
            {
                Debug.LogWarning("Prefab Psth : " + _prefabPath);
                // When the prefab is missing, the window drops this name from its queue and shows
                // the next one, so one bad name doesn't stall the rest.
                if (endingWindow)
                {
                    endingWindow.UpdateShow();
                }

                return;
            }

            GameObject _clone = Instantiate(_prefab);
            var _object = _clone.gameObject.GetComponent<UiEndingObject>();
            if (_object != null)
            {
                // Parents the clone under this object at y 0; SetupPosition also leaves it
                // inactive.
                _object.SetupPosition(this.transform, 0f);
            }

            var _endingMode = endingWindow.Mode;
            switch (_endingMode)
            {
                case UiEndingType.StaffRoll:
                    staffrollObjectList.Add(_object);

                    // Only the first clone starts FadeIn; later clones are just added.
                    if (staffrollObjectList.Count == 1)
                    {
                        GameManager.StartIE(FadeIn());
                    }

                    break;
            }
        }

        /// <summary>
        /// フェード
        /// </summary>
        public IEnumerator FadeIn()
        {
            isShowing = true;

            gameObject.SetActive(true);
            // The animator is enabled only for the fade and is turned off again afterwards.
            animator.enabled = true;

            yield return GameManager.StartIE(animator.UiPlay(UiCommon.ANIME_NAME_ENDING_FADE_IN));

            animator.enabled = false;

            // Scrolling begins only after the fade-in animation has finished.
            isUpdate = true;

            SoundManager.PlayBGM("bgm_0036", false, 0f, false, 0f, false, 0f, false, true);
        }

        /// <summary>
        /// フェード
        /// </summary>
        private IEnumerator FadeOut()
        {
            // With nothing showing or no animator, nothing happens and isUpdate and isShowing keep
            // their values.
            if (!isShowing || animator == null)
            {
                yield break;
            }

            timeCount = 0f;
            isUpdate = false;
            
            animator.enabled = true;

            yield return GameManager.StartIE(
                animator.UiPlay(UiCommon.ANIME_NAME_ENDING_FADE_OUT));

            animator.enabled = false;

            if (creditObject != null)
            {
                Destroy(creditObject.gameObject);
                creditObject = null;
            }

            // Clearing this ends the wait loop in UiEndingWindow.StartStaffRoll.
            isShowing = false;
            gameObject.SetActive(false);
        }
    }
}
