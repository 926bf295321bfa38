/*
 * Shows a one- or two-button confirm dialog over a paused game, moves a highlight with stick and
 * d-pad auto-repeat, and passes the decision to a flags callback as true when the left button
 * (index 0) is chosen. Open sets the pause flag, stores the callback and starts OpenCoroutine,
 * which waits out any running close, lays out and labels the buttons, then plays the open
 * animation. isOpening and isClosing keep Update from reading input while either animation runs.
 * CloseCoroutine waits for any open to finish, plays the close animation, lifts the pause, hides
 * the object and, on a cancel, opens the quit window.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Elvezo
{
    /// <summary>
    /// Yes/no dialog that pauses the game while open. It reads input that ignores pause, and Escape
    /// can cancel it into the quit window.
    /// </summary>
    public class UiSystemSelectOnFrontWindow : UiBaseMonoBehaviour
    {
        /// <summary>
        /// Each entry holds the objects of one button. Index 0 is the left button, and choosing it
        /// sends true to the callback.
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

            public void SetText(string _text)
            {
                this.text.text = _text;
            }
        }

        [SerializeField]
        private Text text;
        [SerializeField]
        private SelectButton[] buttons;

        /// <summary>
        /// True from the end of layout in OpenCoroutine until CloseCoroutine finishes. Update reads
        /// no input while it is false.
        /// </summary>
        private bool isShowing;
        /// <summary>
        /// A false return from this callback keeps the dialog showing. It is cleared before it
        /// runs, so one stored callback is called at most once.
        /// </summary>
        private UiChoicesDelegate.flags onSelect;

        private int buttonIndex;
        /// <summary>
        /// Auto-repeat state. stickTime adds up deltaTime between steps and goes back to 0 on each
        /// step or when the direction is released.
        /// </summary>
        private UiContentSelectState stickState;
        private float stickTime;
        private bool isStickHighest;

        private bool isOpening;
        private bool isClosing;

        /// <summary>
        /// Set again on every Open. When true, Escape does nothing.
        /// </summary>
        private bool isQuitWindow;

        public bool IsShowing
        {
            get { return this.isShowing; }
        }

        /// <summary>
        /// When false, a single centered button is shown, the stick is ignored and Circle decides
        /// with index 0.
        /// </summary>
        private bool isDouble = true;


        private void Update()
        {
            if (!this.isShowing || this.isOpening || this.isClosing) { return; }

            if (this.isDouble)
            {
                var state = this.ChackStick();
                // Nothing is decided while a direction is held, so a move and a decision never
                // happen in the same frame.
                if (state != UiContentSelectState.Wait) { return; }
            }

            if(UnityEngine.Input.GetKeyDown(KeyCode.Escape))
            {
                // Escape cancels the dialog, except when the dialog is the quit window itself, so
                // cancelling cannot reopen it in a loop.
                if(!this.isQuitWindow)
                {
                    this.Close(true);
                    return;
                }
            }

            // The game is paused by Open, so the decide button must be read with the pause check
            // bypassed.
            if (InputManager.GetButtonDownNotCheckPause("Circle"))
            {
                SoundManager.PlaySE(3, AudioPlayerCri.seCategory.seCategoryMain);

                if (this.onSelect != null)
                {
                    var select = this.onSelect;
                    // If the callback returns false, the next press finds onSelect null and closes
                    // the dialog without calling anything. A callback that calls Open stores its
                    // new callback here, and that one is kept.
                    this.onSelect = null;

                    if (select(this.buttonIndex == 0))
                    {
                        this.Close(false);
                    }
                }
                else
                {
                    this.Close(false);
                }
            }
        }


        /// <summary>
        /// Uses the NotCheckPause d-pad repeat, like the decide button in Update, because Open
        /// pauses the game while this dialog shows.
        /// </summary>
        private UiContentSelectState ChackStick()
        {
            if (InputManager.GetLeftStick(InputManager.JOYSTICK.INPUT_LEFT, false) || InputManager.GetLeftStick(InputManager.JOYSTICK.NOW_INPUT_LEFT, false) || InputManager.IsDpadLeftRepeatNotCheckPause)
            {
                this.UpdateStick(UiChoices.MoveDirection.LEFT);
                return this.stickState;
            }
            else if (InputManager.GetLeftStick(InputManager.JOYSTICK.INPUT_RIGHT, false) || InputManager.GetLeftStick(InputManager.JOYSTICK.NOW_INPUT_RIGHT, false) || InputManager.IsDpadRightRepeatNotCheckPause)
            {
                this.UpdateStick(UiChoices.MoveDirection.RIGHT);
                return this.stickState;
            }

            // Releasing the direction resets the auto-repeat to its first step.
            this.isStickHighest = false;
            this.stickTime = 0f;
            this.stickState = UiContentSelectState.Wait;
            return stickState;
        }


        private void UpdateStick(UiChoices.MoveDirection _direction)
        {
            if (this.isStickHighest) { return; }

            if (this.stickState == UiContentSelectState.Wait)
            {
                // The first frame of a press moves the cursor at once. Later steps wait for the
                // delay of the current state.
                this.UpdateButton(_direction, true);
                this.stickState = this.stickState.ToNext();
            }
            else
            {
                // Any state other than First or Second keeps speed at 0, so the cursor moves every
                // frame while the direction is held.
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

            // Clamping returns before the redraw. For example, with two buttons and buttonIndex 1,
            // RIGHT gives 2, which is set back to 1, so the cursor does not change and no sound
            // plays.
            if (this.buttonIndex < 0) { this.buttonIndex = 0; return; }
            if (this.buttonIndex >= this.buttons.Length) { this.buttonIndex = this.buttons.Length - 1; return; }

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
            if (this.animator != null)
            {
                this.animator.enabled = false;
            }

            this.isShowing = false;
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// If _no is true, the cursor starts on the right button. _isQuitWindow marks this dialog
        /// as the quit window, which turns off the Escape cancel.
        /// </summary>
        public void Open(string _text, bool _isDouble, UiChoicesDelegate.flags _function, bool _no, bool _isQuitWindow = false)
        {
            // Pause is set before the open coroutine starts. It is cleared only when a close
            // finishes.
            GameManager.IsPauseGame = true;

            this.isQuitWindow = _isQuitWindow;
            this.onSelect = _function;

            GameManager.StartIE(this.OpenCoroutine(_text, _isDouble, _no));
        }

        private IEnumerator OpenCoroutine(string _text, bool _isDouble, bool _no)
        {
            if (this.isShowing && !this.isClosing)
            {
                // Closing an earlier dialog ends its pause as well, so the pause is set again
                // below once that close finishes.
                this.Close(false);
            }

            while (this.isClosing)
            {
                yield return new WaitForEndOfFrame();
            }

            // This set is needed because the close awaited above sets the pause flag to false when
            // it finishes.
            GameManager.IsPauseGame = true;

            if (this.text)
            {
                this.text.text = _text;
            }


            this.isDouble = _isDouble;
            if (this.isDouble)
            {
                this.buttons[0].SetActive(true);
                this.buttons[0].SetPosX(-200f);
                this.buttons[1].SetActive(true);
                this.buttons[1].SetPosX(200f);

                if (_no)
                {
                    // Starting at 0 and stepping RIGHT lands on 1 through the normal redraw. The
                    // false argument keeps the move sound off.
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
                // Stepping LEFT from 1 selects the centered button at 0. The hidden button is
                // still redrawn, because the loop covers every entry of buttons.
                this.buttonIndex = 1;
                this.UpdateButton(UiChoices.MoveDirection.LEFT, false);
            }

            //言語に合わせたテキストをいれる
            string[] idsEn = new string[]{ "SYS264", "SYS265" };
            // The labels depend on the language. The loop reads ids[i] for every button, so it
            // assumes no more than two buttons.
            string[] idsJp = new string[]{ "SYS261", "SYS262" };
            for (int i = 0; i < this.buttons.Length; i++)
            {
                // English uses idsEn. Every other language falls back to idsJp.
                var ids = GameManager.Language == LANGUAGE.EN ? idsEn : idsJp;
                string met = string.Empty;
                // met starts as an empty string and is filled through the out parameter.
                ParameterManager.GetUIMessageData(ids[i], out met);
                this.buttons[i].SetText(met);
            }


            this.isShowing = true;
            this.gameObject.SetActive(true);
            // isOpening stays true until the open animation ends, so a Close called in the
            // meantime waits for it.
            this.isOpening = true;

            if (this.animator != null)
            {
                this.animator.enabled = true;
                // The animator is jumped to the end of the close clip so the open animation begins
                // from the hidden pose.
                this.animator.Play(UiCommon.ANIME_NAME_DIALOG_CLOSE, 0, 1f);

                yield return new WaitForEndOfFrame();

                yield return GameManager.StartIE(this.animator.UiPlay(UiCommon.ANIME_NAME_DIALOG_OPEN));

                this.animator.enabled = false;
            }

            this.isOpening = false;
        }


        /// <summary>
        /// isCancel is true only for the Escape cancel. It makes the close go on to the quit
        /// window.
        /// </summary>
        public void Close(bool isCancel = false)
        {
            GameManager.StartIE(this.CloseCoroutine(isCancel));
        }

        private IEnumerator CloseCoroutine(bool isCancel)
        {
            // isClosing is set before the wait. Update then ignores input, and an OpenCoroutine
            // that has already started waits until this close is done.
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

            // isClosing is cleared before isShowing, so a waiting OpenCoroutine can go ahead in a
            // later frame and show the dialog again.
            this.isClosing = false;

            this.isShowing = false;

            // Pause is lifted only after the close animation ends, so the game does not run while
            // the dialog is still visible.
            GameManager.IsPauseGame = false;

            this.gameObject.SetActive(false);

            if (isCancel)
            {
                // A cancel from Escape goes on to the quit window after this dialog has closed and
                // unpaused.
                GuiManager.OpenQuitWindow();
            }
        }
    }
}
