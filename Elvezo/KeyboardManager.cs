/*
 * Tracks one text-input session at a time and keeps the caller's close callback and a result
 * seeded with the initial text. Open does nothing while a session is already marked open, and it
 * resets the shared result on each new session.
 */
using UnityEngine;
using UnityEngine.UI;
using Steam;

namespace Elvezo
{
    public class KeyboardManager : SingletonMonoBehaviour<KeyboardManager>
    {

        /// <summary>
        /// Makes Open ignore a second call while this flag is true, so the callback and result set
        /// by the earlier Open are not replaced.
        /// </summary>
        private bool isOpen = false;
        private OnClose userCallback = null;
        /// <summary>
        /// One instance is reused across sessions, and Open re-seeds it in place instead of
        /// allocating a new one.
        /// </summary>
        private Result result = new Result();

        /// <summary>
        /// 結果
        /// </summary>
        private class Result
        {
            EnumResult result;
            EnumResultButton button;
            string text;

            // コンストラクタ
            public Result()
            {
                Initialize();
            }

            /// <summary>
            /// After a reset the result reads as canceled with no button, so IsSuccess returns
            /// false until both fields change.
            /// </summary>
            public void Initialize(string _text = "")
            {
                result = EnumResult.RESULT_CANCELED;
                button = EnumResultButton.BUTTON_NONE;
                text = _text;
            }

            /// <summary>
            /// Success needs a result other than canceled or error and a button other than close.
            /// For example, RESULT_OK with BUTTON_ENTER gives true, and RESULT_OK with BUTTON_CLOSE
            /// gives false.
            /// </summary>
            private bool IsSuccess()
            {
                if (result == EnumResult.RESULT_CANCELED || result == EnumResult.RESULT_ERROR)
                {
                    return false;
                }

                if (button == EnumResultButton.BUTTON_CLOSE)
                {
                    return false;
                }

                return true;
            }

            // テキストの取得
            public string GetText()
            {
                if (IsSuccess())
                {
                }
                return text;
            }
        }

        private enum EnumResult
        {
            RESULT_OK = 0,
            RESULT_CANCELED = 1,
            RESULT_ERROR = 2
        }

        private enum EnumResultButton
        {
            BUTTON_NONE = 0,
            BUTTON_CLOSE = 1,
            BUTTON_ENTER = 2
        }

        public delegate void OnClose(string text);

        public static void Initialize()
        {

        }

        private void Update()
        {

        }


        // アプリが入力中かどうか取得
        public static bool IsOpen()
        {
            return Instance.isOpen;
        }

        /// <summary>
        /// Order matters: the open flag is set first, then the callback is stored, then the result
        /// is re-seeded with initialText.
        /// </summary>
        public static void Open(string titleText, string initialText, uint maxTextLength, OnClose onClose)
        {
            if (IsOpen())
            {
                return;
            }

            Instance.isOpen = true;

            // ユーザーcallbackの設定
            Instance.userCallback = onClose;

            // 結果初期化
            Instance.result.Initialize(initialText);
        }
    }
}
