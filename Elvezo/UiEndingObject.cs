/*
 * Moves one staff-roll element up the screen and tracks whether it has yet to appear, is visible,
 * or has fully scrolled out. SetupPosition parents and places it, resets it to Play and
 * deactivates it. UiEndingMain then calls UpdatePosition every frame, which moves it, switches it
 * to BeginShow and shows it once its anchored y reaches -1080, and switches it to AllOut and hides
 * it once that y reaches its own background height.
 */
namespace Elvezo
{
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// UIシーン　エンディング　要素
    /// </summary>
    public class UiEndingObject : UiBaseMonoBehaviour
    {
        /// <summary>
        /// 背景
        /// </summary>
        [SerializeField]
        private RectTransform background;

        /// <summary>
        /// 状態
        /// </summary>
        [SerializeField]
        private UiEndingType type;

        [SerializeField]
        private UiEndingState state;
        
        #region Get / Set

        /// <summary>
        /// 状態(取得)
        /// </summary>
        public UiEndingType Type
        {
            get
            {
                return this.type;
            }
        }

        /// <summary>
        /// 状態(取得)
        /// </summary>
        public UiEndingState State
        {
            get
            {
                return this.state;
            }
        }

        /// <summary>
        /// スタッフロールの状態
        /// </summary>
        public UiStaffRollState staffRollState { get; set; }
        #endregion

        /// <summary>
        /// Time since this element last applied a step; it is cleared each time a step is applied.
        /// </summary>
        private float tempTile = 0f;

        /// <summary>
        /// 初期配置
        /// </summary>
        public void SetupPosition(Transform _person, float y = 0f)
        {
            // The element is always deactivated at the end whatever its type, but only StaffRoll
            // elements get a y position and the Play state.
            transform.SetParent(_person);
            rectTransform.SetLocalScale(1f, 1f, 1f);
            switch (type)
            {
                case UiEndingType.StaffRoll:
                    staffRollState = UiStaffRollState.Play;

                    rectTransform.SetAnchoredPositionY(y);
                    break;
            }

            gameObject.SetActive(false);


        }

        /// <summary>
        /// UiEndingMain uses this height to stack elements; it is read from the background, so a
        /// background must be assigned.
        /// </summary>
        public float GetHeight()
        {
            return background.sizeDelta.y;
        }
        /// <summary>
        /// 位置を更新
        /// </summary>
        public void UpdatePosition(float speed)
        {
            if (staffRollState == UiStaffRollState.AllOut)
            {
                return;
            }

            // A step is applied at most once per 0.01 s; on frames in between, the speed passed in
            // is dropped, not saved up.
            tempTile += Time.deltaTime;

            if (tempTile >= 0.01f)
            {
                tempTile = 0f;
                
                var _pos = rectTransform.anchoredPosition;
                _pos.y += speed;

                rectTransform.SetAnchoredPosition(_pos.x, _pos.y);

                switch (staffRollState)
                {
                    case UiStaffRollState.Play:

                        // Example: an element set up at -1080 passes this test on its first step,
                        // because any upward move keeps y at -1080 or above.
                        if (background != null && _pos.y >= -1080f)
                        {
                            staffRollState = UiStaffRollState.BeginShow;
                            gameObject.SetActive(true);
                        }

                        break;
                    case UiStaffRollState.BeginShow:

                        if (background != null)
                        {
                            // An element whose background is 500 high is hidden once its anchored
                            // y reaches 500; an element without a background never reaches AllOut.
                            if (_pos.y >= background.sizeDelta.y)
                            {
                                staffRollState = UiStaffRollState.AllOut;
                                gameObject.SetActive(false);
                            }
                        }

                        break;
                }
            }
        }
 
    }
}
