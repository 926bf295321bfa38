/*
 * Fades the color of the Image on this object. SetFilter moves from the image's current color to a
 * target given as 0–255 components over a time in seconds and then holds it. StopFilter fades from
 * the current color to fully transparent black and then deactivates the object. Update advances
 * whichever fade the state selects each frame; when there is no Image, both setters just fall back
 * to WAIT.
 */
namespace Elvezo
{
    using UnityEngine;
    using UnityEngine.UI;

    public class UiFilterWindow : UiBaseMonoBehaviour
    {
        /// <summary>
        /// フィルター状態
        /// </summary>
        public enum FilterState
        {
            /// <summary>
            /// Idle; Update changes nothing.
            /// </summary>
            WAIT,
            /// <summary>
            /// Moving toward the SetFilter target.
            /// </summary>
            LOADING,
            /// <summary>
            /// Target reached and held.
            /// </summary>
            SHOW,
            /// <summary>
            /// Fading out after StopFilter.
            /// </summary>
            ENDING,
        }

        private FilterState state;  
        public FilterState State
        {
            get
            {
                return state;
            }
            private set
            {
                state = value;
            }
        }

        private Image image;
        /// <summary>
        /// In LOADING these hold target minus start for each channel; in ENDING they hold the start
        /// color itself.
        /// </summary>
        private float currentR;
        private float currentG;
        private float currentB;
        private float currentA;
        /// <summary>
        /// Fade length in seconds; countTime counts up to it.
        /// </summary>
        private float currentTime;
        private float countTime;

        private Color tempColor = new Color(0f, 0f, 0f, 0f);
        /// <summary>
        /// Start color of a SetFilter fade, to which the scaled deltas are added.
        /// </summary>
        private Color tempImageColor = new Color(0f, 0f, 0f, 0f);

        private void Awake()
        {
            if (image == null)
            {
                image = GetComponent<Image>();
            }

            tempColor = new Color(0f, 0f, 0f, 0f);
            tempImageColor = new Color(0f, 0f, 0f, 0f);

            countTime = 0f;
        }

        /// <summary>
        /// 更新処理
        /// </summary>
        private void Update()
        {
            if (image == null)
            {
                return;
            }

            switch (state)
            {
                case FilterState.WAIT:
                case FilterState.SHOW:
                    break;
                case FilterState.LOADING:
                    LoadingColor();
                    break;
                case FilterState.ENDING:
                    EndingColor();
                    break;
            }
        }

        /// <summary>
        /// フィルター色設定
        /// </summary>
        public void SetFilter(float r ,float g, float b, float a, float time)
        {
            if (image == null)
            {
                state = FilterState.WAIT;
                return;
            }

            // Example: for an image at alpha 0, passing a = 255 stores an alpha delta of 1.
            currentR = (r / 255f) - image.color.r;
            currentG = (g / 255f) - image.color.g;
            currentB = (b / 255f) - image.color.b;
            currentA = (a / 255f) - image.color.a;

            currentTime = time;

            tempImageColor = image.color;

            countTime = 0f;
            state = FilterState.LOADING;
            
            // The object is activated so Update runs; StopFilter does not reactivate it, so it
            // only fades an object that is already active.
            gameObject.SetActive(true);
        }

        /// <summary>
        /// フィルター停止
        /// </summary>
        public void StopFilter(float time)
        {
            if (image == null)
            {
                state = FilterState.WAIT;
                return;
            }

            currentR = image.color.r;
            currentG = image.color.g;
            currentB = image.color.b;
            currentA = image.color.a;

            currentTime = time;

            countTime = 0f;
            state = FilterState.ENDING;
        }

        /// <summary>
        /// フィルター色設定
        /// </summary>
        private void LoadingColor()
        {
            countTime += Time.deltaTime;

            //感知終了
            if (countTime >= currentTime)
            {
                // Clamped so that the last frame lands exactly on the target.
                countTime = currentTime;
                state = FilterState.SHOW;
            }

            // current is currentTime / countTime, so dividing by it scales the delta by the
            // elapsed fraction: with a time of 2 and 0.5 s elapsed, current is 4 and alpha becomes
            // 0 + 1 / 4 = 0.25. A time of 0 or less applies the whole delta at once.
            float current = currentTime > 0f ? currentTime / countTime : 1f;
            tempColor.r = tempImageColor.r + (currentR / current);
            tempColor.g = tempImageColor.g + (currentG / current);
            tempColor.b = tempImageColor.b + (currentB / current);
            tempColor.a = tempImageColor.a + (currentA / current);

            image.color = tempColor;
        }

        /// <summary>
        /// フィルター停止
        /// </summary>
        private void EndingColor()
        {
            countTime += Time.deltaTime;

            //感知終了
            if (countTime >= currentTime)
            {
                countTime = currentTime;
                state = FilterState.WAIT;
                // At the end the object is hidden and waits for the next SetFilter.
                gameObject.SetActive(false);
            }

            float current = currentTime > 0f ? currentTime / countTime : 1f;
            // Uses the same fraction, subtracted: every channel, color included, falls linearly
            // from its start value to 0, which ends as transparent black.
            tempColor.r = currentR - (currentR / current);
            tempColor.g = currentG - (currentG / current);
            tempColor.b = currentB - (currentB / current);
            tempColor.a = currentA - (currentA / current);

            image.color = tempColor;
        }

    }
}
