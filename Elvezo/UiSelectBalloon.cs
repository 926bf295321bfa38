/*
 * A choice balloon that lists answers and lets the player move a cursor with the stick or d-pad
 * and confirm with circle. ShowSelectMessage takes the caller's SelectTalkInfo, fills one row per
 * answer, highlights the first row and starts the open animation. Update sends input to
 * OnSelectUp, OnSelectDown and OnSelectDecide; the first two wrap nowNum within numMax and repaint
 * the rows. A decision can post a feed message, then runs the callback registered through
 * SetDelegate for the chosen index. It then clears every callback and starts CloseCoroutine, which
 * hides the balloon and notifies the message window.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

namespace Elvezo
{
    public class UiSelectBalloon : UiBaseMonoBehaviour
    {
        /// <summary>
        /// One answer row. orgTextColor is filled the first time SetCursorPosition visits the row,
        /// so an unselected row gets its original color back after being painted black.
        /// </summary>
        [System.Serializable]
        struct SelectItem
        {
            public RectTransform transRoot;
            public Text txtAnswer;
            public Image imgSelectCursor;
            public Color? orgTextColor;
        }

        
        #region メンバー変数

        [SerializeField]
        private Image imgFace;

        [SerializeField]
        private string openAnimeName;
        [SerializeField]
        private string closeAnimeName;

        [SerializeField]
        private UiSelectBalloon.SelectItem[] selectItemArr;

        /// <summary>
        /// 吹き出しの初期アンカー
        /// </summary>
        [SerializeField]
        private Vector2 defaultBalloonAnchor = new Vector2(0.5f, 0.2f);

        private UiMessageWindow uiMsgWin;

        /// <summary>
        /// 選択系のセリフ
        /// </summary>
        private UiMessageWindow.SelectTalkInfo selectTalkInfo;

        private string faceImageFilePath;

        /// <summary>
        /// One callback slot per answer index, filled through SetDelegate and emptied after every
        /// decision.
        /// </summary>
        UiChoicesDelegate.NotFlag[] selectDelegate = new UiChoicesDelegate.NotFlag[3];

        /// <summary>
        /// Set by a decision and cleared only when the next open animation ends, so input after a
        /// choice is ignored while the balloon closes.
        /// </summary>
        private bool goNextBtnPressed;

        private bool isOpening;

        #endregion


        #region プロパティ

        public bool IsShowing { get; private set; }


        /// <summary>
        /// 選択の結果
        /// </summary>
        public sbyte SelectTalkResult { get { return this.selectTalkInfo.nowNum; } }

        #endregion


        #region Unityイベント

        private void Awake()
        {
            // Pinning both anchors to the same point places the balloon relative to one spot of
            // its parent: by default halfway across and a fifth of the way up.
            this.rectTransform.anchorMin = this.defaultBalloonAnchor;
            this.rectTransform.anchorMax = this.defaultBalloonAnchor;
        }


        private void Update()
        {
            if (!this.IsShowing || this.isOpening) { return; }
            // While the event pause flag is set, input is taken only if the camp UI is showing.
            if (Pauser.CheckPauseFlag(PAUSE_FLAG.EVENT) && !UiCampManager.IsShowing) { return; }

            if (this.goNextBtnPressed) { return; }

            // When pressed in the same frame, up wins over down, and both win over decide.
            if (InputManager.GetLeftStick(InputManager.JOYSTICK.NOW_INPUT_UP, true) || InputManager.IsDpadUp)
            {
                this.OnSelectUp();
            }
            else if (InputManager.GetLeftStick(InputManager.JOYSTICK.NOW_INPUT_DOWN, true) || InputManager.IsDpadDown)
            {
                this.OnSelectDown();
            }
            else if (InputManager.IsCircle)
            {
                this.OnSelectDecide();
            }
        }

        #endregion


        #region コルーチン

        private IEnumerator OpenCoroutine(int _seId)
        {
            // An id of 0 plays no sound.
            if (_seId != 0) SoundManager.PlaySE(_seId, AudioPlayerCri.seCategory.seCategoryMain);

            // With no open animation name, the flags below clear straight away.
            if(this.openAnimeName != string.Empty)
            {
                yield return GameManager.StartIE(this.animator.UiPlay(this.openAnimeName));
            }

            this.goNextBtnPressed = false;
            this.isOpening = false;

            yield break;
        }


        private IEnumerator CloseCoroutine()
        {
            GuiManager.CloseCommonWindow();

            // The close animation is skipped when the object is already inactive.
            if (this.gameObject.activeSelf == true && this.closeAnimeName != string.Empty)
            {
                yield return GameManager.StartIE(this.animator.UiPlay(this.closeAnimeName));
            }

            this.gameObject.SetActive(false);
            for(int i = 0; i < this.selectItemArr.Length; i++) { this.selectItemArr[i].txtAnswer.text = null; }
            this.IsShowing = false;
            // Unity's bool conversion is false for a missing or destroyed window.
            if ((bool)this.uiMsgWin) { this.uiMsgWin.ChackMessegeWindow(); }

            yield break;
        }

        #endregion


        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize(UiMessageWindow uiMsgWin)
        {
            this.uiMsgWin = uiMsgWin;
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// _answerList.Count must not exceed selectItemArr.Length. Each answer shows only the first
        /// line of its message, with tags converted when present.
        /// </summary>
        public void ShowSelectMessage(List<TalkInfo> _answerList, ref UiMessageWindow.SelectTalkInfo _selectTalkInfo, int _seId)
        {
            this.selectTalkInfo = _selectTalkInfo;

            for(int i = 0; i < this.selectItemArr.Length; i++) { this.selectItemArr[i].transRoot.gameObject.SetActive(false); }
            for(int i = 0; i < _answerList.Count; i++)
            {
                string met = _answerList[i].message[0];

                List<UiTagData> tagList = new List<UiTagData>();
                if (UiCommon.CheckTag(met, ref tagList))
                {
                    met = UiCommon.ConversionTag(met, ref tagList);
                }


                this.selectItemArr[i].txtAnswer.text = met;
                this.selectItemArr[i].transRoot.gameObject.SetActive(true);
            }

            this.SetCursorPosition(0);

            if ((bool)this.uiMsgWin) { this.uiMsgWin.gameObject.SetActive(true); }
            this.gameObject.SetActive(true);

            // Set before the coroutine starts, which clears it at once when there is no open
            // animation.
            this.isOpening = true;
            GameManager.StartIE(this.OpenCoroutine(_seId));

            this.IsShowing = true;
        }

        private void SetCursorPosition(int selectIndex)
        {
            // Example: with three rows, an index of 5 is clamped to 2 and -1 to 0.
            selectIndex = Mathf.Clamp(selectIndex, 0, this.selectItemArr.Length - 1);

            for(int i = 0; i < this.selectItemArr.Length; i++)
            {
                if (this.selectItemArr[i].orgTextColor.HasValue == false)
                {
                    this.selectItemArr[i].orgTextColor = this.selectItemArr[i].txtAnswer.color;
                }


                if (i == selectIndex)
                {
                    this.selectItemArr[i].imgSelectCursor.enabled = true;
                    this.selectItemArr[i].txtAnswer.color = UiCommon.color_Black;
                }
                else
                {
                    this.selectItemArr[i].imgSelectCursor.enabled = false;
                    this.selectItemArr[i].txtAnswer.color = this.selectItemArr[i].orgTextColor.Value;
                }
            }
        }

        private void OnSelectUp()
        {
            this.selectTalkInfo.nowNum--;
            // Wraps upward: with numMax 3, moving up from 0 gives -1 and then 2.
            if (this.selectTalkInfo.nowNum < 0) { this.selectTalkInfo.nowNum = (sbyte)(this.selectTalkInfo.numMax - 1); }
            this.SetCursorPosition(this.selectTalkInfo.nowNum);
            SoundManager.PlaySE(2, AudioPlayerCri.seCategory.seCategoryMain);

            Debug.Log("現在の選択項目は" + (this.selectTalkInfo.nowNum + 1) + "です");
        }

        private void OnSelectDown()
        {
            this.selectTalkInfo.nowNum++;
            // Wraps downward: with numMax 3, moving down from 2 gives 3 and then 0.
            if (this.selectTalkInfo.nowNum > (this.selectTalkInfo.numMax - 1)) { this.selectTalkInfo.nowNum = 0; }
            this.SetCursorPosition(this.selectTalkInfo.nowNum);
            SoundManager.PlaySE(2, AudioPlayerCri.seCategory.seCategoryMain);

            Debug.Log("現在の選択項目は" + (this.selectTalkInfo.nowNum + 1) + "です");
        }

        private void OnSelectDecide()
        {
            this.goNextBtnPressed = true;

            // プレイヤーフィードにする
            if (this.selectTalkInfo.toFeed.isFlg)
            {
                // The feed message id for the chosen answer sits in IdList at the same index, and
                // the message window turns it into text.
                ushort id = this.selectTalkInfo.toFeed.IdList[this.selectTalkInfo.nowNum];
                string met = this.uiMsgWin.GetMessage(id);
                GuiManager.ShowFeedMessage(met);
            }

            SoundManager.PlaySE(3, AudioPlayerCri.seCategory.seCategoryMain);
            // The chosen index picks the callback. All slots are emptied afterwards, so a later
            // balloon runs only callbacks set for it.
            if (this.selectDelegate[this.SelectTalkResult] != null)
            {
                this.selectDelegate[this.SelectTalkResult]();
            }

            // デリゲートをクリアしちゃう
            for(int i = 0; i < this.selectDelegate.Length; i++)
            {
                this.selectDelegate[i] = null;
            }

            this.StartCoroutine(this.CloseCoroutine());
        }

        public void SetDelegate(int no, UiChoicesDelegate.NotFlag function)
        {
            // Indexes outside the three slots are ignored.
            if (no < 0 || no >= this.selectDelegate.Length) { return; }
            this.selectDelegate[no] = function;
        }
    }
}
