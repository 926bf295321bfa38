/*
 * A system dialog with one or two buttons. Open stores the callback and runs OpenCoroutine, which
 * closes a visible dialog first and waits for the close. It then lays out the buttons, picks the
 * highlighted one and plays the open animation while isOpening blocks input. Update ignores input
 * while opening or closing. In two-button mode, ChackStick and UpdateStick move the highlight with
 * auto-repeat, and circle passes whether the first button is chosen to the callback.
 * CloseCoroutine waits for any running open, plays the close animation and hides the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Elvezo
{
    public class UiSystemSelectBallon : UiBaseMonoBehaviour
    {
        /// <summary>
        /// Bundles one button's object, position, cursor and label so the dialog can show, place
        /// and highlight it with single calls.
        /// </summary>
        [System.Serializable]
        private struct SelectButton
        {
            public GameObject gameObejct;
            public RectTransform rectTransform;
            public GameObject cursor;
            public Text text;

            public void SetActive(bool _active)
            {
                this.gameObejct.SetActive(_active);
            }

            public void SetPosX(float x)
            {
                this.rectTransform.SetAnchoredPositionX(x);
            }

            public void SetCursorActive(bool _active)
            {
                this.cursor.SetActive(_active);
            }

            public void SetTextColor(Color _color)
            {
                this.text.color = _color;
            }
        }

        [SerializeField]
        private Text text;
        [SerializeField]
        private SelectButton[] buttons;

        private bool isShowing;
        /// <summary>
        /// Callback given by Open. It receives whether the first button is chosen, and its result
        /// decides whether the dialog closes.
        /// </summary>
        private UiChoicesDelegate.flags onSelect;

        /// <summary>
        /// 0 is the first (left) button and 1 the second.
        /// </summary>
        private int buttonIndex;
        /// <summary>
        /// stickState and stickTime drive auto-repeat while horizontal input is held.
        /// </summary>
        private UiContentSelectState stickState;
        private float stickTime;
        private bool isStickHighest;

        private bool isOpening;
        private bool isClosing;

        public bool IsShowing
        {
            get { return this.isShowing; }
        }
        
        private bool isDouble = true;


        private void Update()
        {
            if (!this.isShowing || this.isOpening || this.isClosing) { return; }

            // In two-button mode a confirm press counts only on a frame with no left or right
            // input; in one-button mode the stick is not read at all.
            if (this.isDouble)
            {
                var state = this.ChackStick();
                if (state != UiContentSelectState.Wait) { return; }
            }

            if (InputManager.GetButtonDown("Circle"))
            {
                SoundManager.PlaySE(3, AudioPlayerCri.seCategory.seCategoryMain);

                if (this.onSelect != null)
                {
                    // The dialog closes only when the callback returns true. The callback is
                    // dropped before it runs, so a further press closes the dialog without calling
                    // anything, while a callback stored by a follow-up Open is kept.
                    var select = this.onSelect;
                    this.onSelect = null;

                    if (select(this.buttonIndex == 0))
                    {
                        this.Close();
                    }
                }
                else
                {
                    this.Close();
                }
            }
        }


        /// <summary>
        /// A fresh tilt, a held tilt or a d-pad repeat in a direction all count. With none of them,
        /// the repeat state, timer and isStickHighest are reset, so the next tilt moves at once.
        /// </summary>
        private UiContentSelectState ChackStick()
        {
            if (InputManager.GetLeftStick(InputManager.JOYSTICK.INPUT_LEFT, true) || InputManager.GetLeftStick(InputManager.JOYSTICK.NOW_INPUT_LEFT, true) || InputManager.IsDpadLeftRepeat)
            {
                this.UpdateStick(UiChoices.MoveDirection.LEFT);
                return this.stickState;
            }
            else if (InputManager.GetLeftStick(InputManager.JOYSTICK.INPUT_RIGHT, true) || InputManager.GetLeftStick(InputManager.JOYSTICK.NOW_INPUT_RIGHT, true) || InputManager.IsDpadRightRepeat)
            {
                this.UpdateStick(UiChoices.MoveDirection.RIGHT);
                return this.stickState;
            }

            this.isStickHighest = false;
            this.stickTime = 0f;
            this.stickState = UiContentSelectState.Wait;
            return stickState;
        }


        private void UpdateStick(UiChoices.MoveDirection _direction)
        {
            // While isStickHighest is set, held input moves nothing.
            if (this.isStickHighest) { return; }

            // The first frame of a tilt moves at once and advances the repeat state.
            if (this.stickState == UiContentSelectState.Wait)
            {
                this.UpdateButton(_direction, true);
                this.stickState = this.stickState.ToNext();
            }
            else
            {
                // States other than First and Second keep a delay of 0, so in them the cursor
                // moves every frame. Example: with a 0.4 s delay at 0.016 s per frame, the next
                // move comes after about 25 frames.
                float speed = 0f;
                switch (this.stickState)
                {
                    case UiContentSelectState.First:
                        speed = UiCommon.ContentSelectSpeed_First;
                        break;
                    case UiContentSelectState.Second:
                        speed = UiCommon.ContentSelectSpeed_Second;
                        break;
                }

                this.stickTime += Time.deltaTime;
                if (this.stickTime >= speed)
                {
                    this.UpdateButton(_direction, true);
                    this.stickTime = 0f;
                    this.stickState = this.stickState.ToNext();
                }
            }
        }


        private void UpdateButton(UiChoices.MoveDirection _direction, bool _isPlaySe)
        {
            switch (_direction)
            {
                case UiChoices.MoveDirection.LEFT: this.buttonIndex--; break;
                case UiChoices.MoveDirection.RIGHT: this.buttonIndex++; break;
                default: return;
            }

            // Pushing past either end clamps the index and returns before recoloring or sound, so
            // the edge gives no feedback. Example: with two buttons, RIGHT from 1 gives 2, which
            // is set back to 1.
            if(this.buttonIndex < 0) { this.buttonIndex = 0; return; }
            if(this.buttonIndex >= this.buttons.Length) { this.buttonIndex = this.buttons.Length - 1; return; }

            for (int i = 0; i < this.buttons.Length; i++)
            {
                if (i == this.buttonIndex)
                {
                    this.buttons[i].SetCursorActive(true);
                    this.buttons[i].SetTextColor(Color.black);
                }
                else
                {
                    this.buttons[i].SetCursorActive(false);
                    this.buttons[i].SetTextColor(Color.white);
                }
            }

            if (_isPlaySe)
            {
                SoundManager.PlaySE(2, AudioPlayerCri.seCategory.seCategoryMain);
            }
        }


        public void Init()
        {
            // Leaves the dialog hidden with its animator off until Open is called.
            if (this.animator != null)
            {
                this.animator.enabled = false;
            }

            this.isShowing = false;
            this.gameObject.SetActive(false);
        }

        public void Open(string _text, bool _isDouble, UiChoicesDelegate.flags _function, bool _no)
        {
            this.onSelect = _function;

            GameManager.StartIE(this.OpenCoroutine(_text, _isDouble, _no));
        }

        private IEnumerator OpenCoroutine(string _text, bool _isDouble, bool _no)
        {
            // A dialog that is still showing is closed first, and the loop below waits for any
            // close to finish before the buttons are rebuilt.
            if(this.isShowing && !this.isClosing)
            {
                this.Close();
            }

            while (this.isClosing)
            {
                yield return new WaitForEndOfFrame();
            }

            if(this.text)
            {
                this.text.text = _text;
            }

            this.isDouble = _isDouble;
            if (this.isDouble)
            {
                // Needs at least two entries in buttons.
                this.buttons[0].SetActive(true);
                this.buttons[0].SetPosX(-200f);
                this.buttons[1].SetActive(true);
                this.buttons[1].SetPosX(200f);

                // With _no, the cursor starts on the second button, which reports false to the
                // callback: index 0 moved RIGHT becomes 1. Otherwise, 1 moved LEFT becomes 0.
                if (_no)
                {
                    this.buttonIndex = 0;
                    this.UpdateButton(UiChoices.MoveDirection.RIGHT, false);
                }
                else
                {
                    this.buttonIndex = 1;
                    this.UpdateButton(UiChoices.MoveDirection.LEFT, false);
                }
            }
            else
            {
                this.buttons[0].SetActive(true);
                this.buttons[0].SetPosX(0f);
                this.buttons[1].SetActive(false);
                // Moving LEFT from 1 to 0 highlights the only visible button through the same path
                // as a real move, but without sound.
                this.buttonIndex = 1;
                this.UpdateButton(UiChoices.MoveDirection.LEFT, false);
            }

            this.isShowing = true;
            this.gameObject.SetActive(true);
            this.isOpening = true;

            if (this.animator != null)
            {
                this.animator.enabled = true;
                // Playing the close state at normalized time 1 jumps to its last frame, so after
                // one frame the open animation starts from the closed pose.
                this.animator.Play(UiCommon.ANIME_NAME_DIALOG_CLOSE, 0, 1f);

                yield return new WaitForEndOfFrame();

                yield return GameManager.StartIE(this.animator.UiPlay(UiCommon.ANIME_NAME_DIALOG_OPEN));

                this.animator.enabled = false;
            }

            this.isOpening = false;
        }


        public void Close()
        {
            GameManager.StartIE(this.CloseCoroutine());
        }

        private IEnumerator CloseCoroutine()
        {
            // Set first so an OpenCoroutine waiting on isClosing holds until the dialog is hidden.
            // Waiting on isOpening keeps the close animation from cutting into an open one.
            this.isClosing = true;
            while (this.isOpening)
            {
                yield return new WaitForEndOfFrame();
            }

            if (this.animator != null)
            {
                this.animator.enabled = true;
                yield return GameManager.StartIE(this.animator.UiPlay(UiCommon.ANIME_NAME_DIALOG_CLOSE));
                this.animator.enabled = false;
            }

            this.isClosing = false;

            this.isShowing = false;

            this.gameObject.SetActive(false);
        }
    }
}
