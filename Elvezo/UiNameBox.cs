/*
 * A name-entry dialog with two phases. Open resets state and fills the input field with the base
 * name, the character limit and a placeholder default. It also builds a prompt from a message
 * chosen by TYPE plus a limit line. In EDIT, Start clears the selection; EndEdit stores the name
 * and moves to a YES/NO choice on a later frame. In YES_NO, left and right move the cursor and
 * Circle closes the dialog. The close reports the chosen name to GuiManager, animates out, hides
 * the dialog and asks the message window to re-check.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Elvezo
{
	public class UiNameBox : UiBaseMonoBehaviour {

		#region member
		[SerializeField]
		private string openAnimeName = "ui_bal_0001_01";
		[SerializeField]
		private string closeAnimeName = "ui_bal_0001_02";
		[SerializeField]
		GameObject[] buttonCursor;
		[SerializeField]
		Text messageText;
        [SerializeField]
        Text[] buttonText;
        [SerializeField]
		InputField inputField;
		string inputName = string.Empty;
		string baseName = string.Empty;
		string defaultName = string.Empty;
		bool isShowing = false;
		bool isClosing = false;
		UiMessageWindow messageWindow = null;
		CanvasGroup canvasGroup;

		STATE state;
        BUTTON button;

		public bool IsShowing { get { return isShowing; } }
		public enum TYPE {
			CHARACTER,
			SHIP,
			MATERIA,
		}
		private enum STATE {
			EDIT,
			YES_NO,
		}
		private enum BUTTON {
			YES,
			NO,
			MAX
		}

		#endregion

		#region unity method

		void Update () {
			// isClosing blocks input for the whole close animation, so Circle cannot start a
			// second close.
			if (isShowing == false || isClosing) { return; }

			switch(state) {
				case STATE.EDIT:
					{
						if(InputManager.GetButtonDown(new string[] { "Start" })) {
							EventSystem.current.SetSelectedGameObject(null);
                        }

						break;
					}

				case STATE.YES_NO:
					{
						if(InputManager.GetLeftStick(InputManager.JOYSTICK.NOW_INPUT_LEFT) || InputManager.IsDpadLeft) {
							// The cursor stays between YES and NO; MAX is only the button count.
							if((int)button > 0) {
								--button;
								ButtonUpdate();
								SoundManager.PlaySE(2, AudioPlayerCri.seCategory.seCategoryMain);
							}
						} else if (InputManager.GetLeftStick(InputManager.JOYSTICK.NOW_INPUT_RIGHT) || InputManager.IsDpadRight) {
							if((int)button < (int)BUTTON.NO) {
								++button;
								ButtonUpdate();
								SoundManager.PlaySE(2, AudioPlayerCri.seCategory.seCategoryMain);
							}
						} else if(InputManager.GetButtonDown(new string[] { "Circle" })) {
							Close();
						}

						break;
					}
			}
		}
		#endregion unity method

        #region method
        public void Initialize(UiMessageWindow _messageWindow) {
			messageWindow = _messageWindow;
			isShowing = false;
			gameObject.SetActive(false);
			canvasGroup = gameObject.GetComponent<CanvasGroup>();
			if(canvasGroup != null) {
				canvasGroup.alpha = 0f;
			}
		}

		public void Open(string _baseText, uint _textLimit, string _defaultText, TYPE type) {
			if (isShowing) { return; }

			isClosing = false;
			inputName = string.Empty;
			baseName = _baseText;
			defaultName = _defaultText;
			state = STATE.EDIT;
            button = BUTTON.YES;

			gameObject.SetActive(true);

            // buttonCursor and buttonText need at least two entries each. While editing, both
            // buttons show gray with no cursor.
            for (int i = 0; i < (int)BUTTON.MAX; i++) {
                buttonCursor[i].gameObject.SetActive(false);
                buttonText[i].color = UiCommon.color_Gray02;
			} 

			if(inputField != null) {
				var defalutField = inputField.GetComponent<Selectable>();
				defalutField.Select();
				inputField.text = baseName;
				inputField.characterLimit = (int)_textLimit;
				var defalutPlaceholder = inputField.placeholder as Text;
				defalutPlaceholder.text = defaultName;
			}

			if(messageText != null) {
				// The array is indexed by TYPE order: CHARACTER takes the first id, SHIP the
				// second and MATERIA the third, so a new TYPE needs another id here.
				string[] mainSend = { "SYS233", "SYS234", "SYS235" };

				string message1 = string.Empty;
				ParameterManager.GetUIMessageData(mainSend[(int)type], out message1);
				string message2 = string.Empty;
				ParameterManager.GetUIMessageData("SYS236", out message2);
				if (!message2.IsNullOrEmpty()) {
					// With a limit of 8, every "<MAX_NUM>" in the line becomes "8".
					message2 = message2.Replace("<MAX_NUM>", _textLimit.ToString());
				}

				messageText.text = message1 + "\n" + message2;
			}

			isShowing = true;
			GameManager.StartIE(OpenCoroutine());
		}

		IEnumerator OpenCoroutine() {
			if(animator != null) {
				yield return GameManager.StartIE(animator.UiPlay(openAnimeName));
			}
		}

		IEnumerator CloseCoroutine() {
			// 通知メソッド
			string selectName = (button == BUTTON.YES) ? inputName : baseName;
			GuiManager.OnClose(selectName);

			if(!isShowing) {
				yield break;
			}
			if (animator != null) {
				yield return GameManager.StartIE(animator.UiPlay(closeAnimeName));
			}
			isShowing = false;
			if(canvasGroup != null) {
				canvasGroup.alpha = 0f;
			}
			gameObject.SetActive(false);
			if(messageWindow != null) {
				messageWindow.ChackMessegeWindow();
			}
		}

		void ButtonUpdate() {
            for (int i = 0; i < (int)BUTTON.MAX; i++) {
                buttonCursor[i].gameObject.SetActive(i == (int)button);
                // The selected button gets its cursor and black text; the other button gets white
                // text.
                buttonText[i].color = (i == (int)button) ? UiCommon.color_Black : UiCommon.color_White;
			}
		}
		#endregion method

		#region event Listener
		public void OnValueChange(string _str) {
		}

		public void EndEdit() {
			if(inputField != null) {
				// A field left empty takes the default name, so a YES choice never returns an
				// empty string from here.
				if (inputField.text == string.Empty) {
					inputField.text = defaultName;
				}
				inputName = inputField.text;
			}

			SoundManager.PlaySE(3, AudioPlayerCri.seCategory.seCategoryMain);
			GameManager.StartIE(EndEditCoroutine());
		}
        #endregion event Listener
        #region coroutine
		IEnumerator EndEditCoroutine() {
			// Unity resumes this after the frame's Update calls, so the press that ended editing
			// is not also handled in the YES_NO state on the same frame.
			yield return new WaitForEndOfFrame();

			state = STATE.YES_NO;
			button = BUTTON.YES;
			ButtonUpdate();

			if(inputField != null) {
				EventSystem.current.SetSelectedGameObject(null);
			}
		}
		#endregion coroutine
		#region method
		void Close() {
			isClosing = true;
			SoundManager.PlaySE(3, AudioPlayerCri.seCategory.seCategoryMain);
			GameManager.StartIE(CloseCoroutine());
		}
		#endregion method
	}
}
