/*
 * Manages the optional parts of the camp story screen. These are the sort, control and page panels
 * toggled by SetObjectActive, a page counter, a square-button guide, and a row of three control
 * items packed against a right edge. Init records that edge from item 2, hides items 1 and 2, then
 * packs the row. Each later toggle of a row item repacks it, so hidden items leave no gap. Init
 * must run first, because lastXPos stays zero until then.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Elvezo
{
    public class UiCampStoryOther : UiCampChoices
    {
        [SerializeField]
        private RectTransform sortObject;

        [SerializeField]
        private RectTransform controlObject;

        [SerializeField]
        private List<controlChildObject> objectList;

        [SerializeField]
        private RectTransform pageObject;
        [SerializeField]
        private Text pageNum;
        [SerializeField]
        private UiButtonGuide squareButton;

        /// <summary>
        /// The x of the right edge the packed row ends at. Example: item 2 at anchored x 100 with
        /// width 40 gives 120.
        /// </summary>
        private float lastXPos;
        #region public method
        
        public void Init(UiCampStoryWindow _mainWin)
        {
            campStoryWindow = _mainWin;
            mainUiBase = _mainWin;

            // Measured before Update_childPos moves anything, so it reflects the layout as placed
            // in the scene. It also needs objectList to hold at least three entries.
            lastXPos = objectList[2].rectTransform.anchoredPosition.x + objectList[2].rectTransform.sizeDelta.x / 2;

            SetObjectActive(UiStoryOtherObject.Motion, false);
            SetObjectActive(UiStoryOtherObject.Voice, false);
          
            Update_childPos();

            if (squareButton)
            {
                squareButton.Initializa();
            }
            Initialize();
        }

        /// <summary>
        /// オブジェクトの表示状態を設定する。
        /// </summary>
        /// <param name="_isActive">表示状態.</param>
        public void SetObjectActive(UiStoryOtherObject _object,bool _isActive)
        {
            switch(_object)
            {
                case UiStoryOtherObject.Sort:
                {
                    if (sortObject)
                        sortObject.gameObject.SetActive(_isActive);

                    // Only showing the sort panel starts the guide's open logic; hiding it leaves
                    // the guide untouched.
                    if (_isActive && squareButton)
                    {
                        squareButton.OpenLogic();
                    }
                }
                break;
                case UiStoryOtherObject.Control:
                {
                    if (controlObject)
                        controlObject.gameObject.SetActive(_isActive);
                }
                break;
                case UiStoryOtherObject.Page:
                {
                    if (pageObject)
                        pageObject.gameObject.SetActive(_isActive);
                }
                break;
                case UiStoryOtherObject.Rotation:
                {
                    // Rotation, Motion and Voice map to objectList indices 0, 1 and 2, and each
                    // change repacks the row.
                    objectList[0].gameObject.SetActive(_isActive);
                    Update_childPos();
                }
                break;
                case UiStoryOtherObject.Motion:
                {
                    objectList[1].gameObject.SetActive(_isActive);
                    Update_childPos();
                }
                break;
                case UiStoryOtherObject.Voice:
                {
                    objectList[2].gameObject.SetActive(_isActive);
                    Update_childPos();
                }
                break;  
            }
        }

        /// <summary>
        /// ブレイブストーリー画面で表示時に呼び出す、ついでにアイコンを動かす。
        /// </summary>
        public void BraveStory_Square()
        {
            if (squareButton)
            {
                squareButton.PlayIconAnime();
            }
        }

        /// <summary>
        /// ページ番号更新。
        /// </summary>
        /// <param name="_pageNum">Page number.</param>
        /// <param name="_maxPageNum">Max page number.</param>
        public void SetPageNum(int _pageNum, int _maxPageNum)
        {
            if (pageNum)
                pageNum.text = _pageNum.ToString() + "/" + _maxPageNum.ToString();
        }
        #endregion


        private void Update_childPos()
        {
            // Lists of zero or one entries return without moving anything.
            if ((int)(objectList.Count - 1) <= 0)   //エフェクトの数を引いた値が0以下だとエラー。
            {
                return;
            }

            Vector2 pos;
            int insertPos = -1;  //座標動かす行列
            // Walks from the last item to the first. The rightmost visible item is placed first,
            // and each earlier visible item goes flush against the left edge of the one placed
            // before it.
            for (int count = objectList.Count - 1; count >= 0; count--)
            {
                if (!objectList[count].gameObject.activeSelf)
                {
                    continue;   //非表示のオブジェクトはスキップ
                }

                pos = objectList[count].rectTransform.anchoredPosition;

                if (insertPos == -1)
                {
                    //最初のオブジェクト
                    pos.x = lastXPos - objectList[count].rectTransform.sizeDelta.x / 2;
                    insertPos = count;
                }
                else
                {
                    // Reads the previous item's position after this loop has already updated it.
                    // Example: lastXPos 120 with widths 40 then 30 puts the first centre at 100
                    // and the next at 100 - 20 - 15 = 65.
                    pos.x = objectList[insertPos].rectTransform.anchoredPosition.x - objectList[insertPos].rectTransform.sizeDelta.x / 2 - objectList[count].rectTransform.sizeDelta.x / 2;
                    insertPos = count;
                }
                objectList[count].rectTransform.anchoredPosition = pos;
            }
        }
        #region structure

        [System.Serializable]
        private struct controlChildObject
        {
            public GameObject gameObject;
            public RectTransform rectTransform;
            public Image image;
            public Text text;
        }

        #endregion
    }
}
