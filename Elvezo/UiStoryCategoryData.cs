/*
 * Holds the display state of one story category: its current state, the large and small entries
 * shown, and their group ids. Initialize resets it to the large-content view with nothing selected
 * in the small list.
 */
using UnityEngine;

namespace Elvezo
{
    /// <summary>
    /// ブレイブストーリー画面に使用する構造体
    /// </summary>
    public struct UiStoryCategoryData
    {
        public bool             isEnable;           // ネームプレート利用可能判定
        public UiStoryState     state;              // 表示中ステート
        public int              largeIndex;         // 表示中コンテンツ
        public ControllerData   largeData;          // 表示情報
        public int              smallIndex;         // 詳細内容の表示中コンテンツ
        public ControllerData   smallData;          // 詳細情報
        public int              largeId;            // コンテンツ大グループID
        public int              smallId;            // コンテンツ小グループID

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize()
        {
            isEnable   = false;
            state       = UiStoryState.LargeContent;
            largeIndex  = 0;
            largeData   = default(ControllerData);
            largeData.no = 0;

            // A value of -1 in smallIndex, smallData.no and both ids marks "nothing selected",
            // while largeIndex 0 makes the first large entry current.
            smallIndex  = -1;
            smallData   = default(ControllerData);
            smallData.no = -1;

            largeId     = -1;
            smallId     = -1;
        }

        public void ShowLog(UiStoryCategory _category)
        {
            // Writes to the Unity console, then lets each ControllerData print its own fields.
            Debug.Log("_category : " + _category + " -------------------------------- ");
            Debug.Log("state : " + state + ", largeIndex : " + largeIndex + " , smallIndex : " + smallIndex );
            largeData.ShowLog();
            smallData.ShowLog();
        }


    }
}
