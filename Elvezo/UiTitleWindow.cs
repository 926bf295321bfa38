/*
 * Runs the title screen's input loop as a small state machine over a UiTitleMain, which it creates
 * from a resource. InitializeCoroutine starts that creation once and waits; Open and Close only
 * wait for it, then show or hide the window and set TitleManager.IsTitle. In Wait any pad button
 * or key counts as press start. In Main, directional input moves the selection with repeat timing
 * and Circle confirms. In None input is ignored until UiTitleMain or its callbacks call
 * ChangeState. All input is skipped while GuiManager reports a fade.
 */
using UnityEngine;
using System.Collections;

namespace Elvezo
{
	public class UiTitleWindow : UiBaseWindow
	{
		public enum UiTitleState
		{
			Wait,
			Main,
			Next,

			None,
		}

		private UiTitleMain mainObject;

		/// <summary>
		/// Repeat stage of a held direction; it goes back to Wait once no direction is held.
		/// </summary>
		private UiContentSelectState	selectState = UiContentSelectState.Wait;
		/// <summary>
		/// Seconds accumulated since the last repeated move.
		/// </summary>
		private float					selectTime = 0.0f;
		private UiTitleState state = UiTitleState.None;


		// ================================================================
		// ================================================================
		public IEnumerator InitializeCoroutine()
		{
			// UI生成
			if (!createdUi) { GameManager.StartIE(CreateUiCoroutine()); }
			while (!createdUi) { yield return 0;}
		}

		public override void Update()
		{
			if(GuiManager.Fading) { return; }

			switch(state)
			{
			case UiTitleState.Wait:
				if(IsPressStart())
				{
					SoundManager.PlaySE(3, AudioPlayerCri.seCategory.seCategoryMain);
					// OnPressStart sets Main itself when its animation ends; None blocks input in
					// the meantime.
					GameManager.StartIE(mainObject.OnPressStart());
					ChangeState(UiTitleState.None);
				}
				break;


			case UiTitleState.Main:
				// Circle is read only on frames with no direction held, so a move and a confirm
				// never happen in the same frame.
				if(!CheckStickAndKey())
				{
					if(InputManager.GetButtonDown("Circle"))
					{
						mainObject.OnCircle();
						ChangeState(UiTitleState.None);
					}
				}
				// The base update runs only in Main; the other states break or return before
				// reaching it.
				base.Update();
				break;


			case UiTitleState.Next:
				break;


			case UiTitleState.None:
				return;
			}
		}
		private bool IsPressStart()
		{
			if (InputManager.GetButtonDown("Start") ||
				InputManager.GetButtonDown("Circle") ||
				InputManager.GetButtonDown("Cross") ||
				InputManager.GetButtonDown("Triangle") ||
				InputManager.GetButtonDown("Square") ||
				InputManager.GetButtonDown("LeftShoulder") ||
				InputManager.GetButtonDown("RightShoulder"))
			{
				return true;
			}


			// キーボードも対応
			if(InputManager.GetKeyCodeDown() != KeyCode.None) { return true; }


			// Checks every KeyCode in enum order from Keypad0 through LeftArrow, then the two
			// extra keys below.
			for(KeyCode i = KeyCode.Keypad0; i <= KeyCode.LeftArrow; i ++)
			{
				if(Input.GetKeyDown(i))
				{
					return true;
				}
			}


			KeyCode[] keys = new KeyCode[]
			{
				KeyCode.Delete,
				KeyCode.LeftControl,
			};
			for(int i = 0; i < keys.Length; i ++)
			{
				if(Input.GetKeyDown(keys[i]))
				{
					return true;
				}
			}


			return false;
		}


		private bool CheckStickAndKey()
		{
			// Directions are tested in the order up, down, left, right, and only the first one
			// held is acted on.
			if(InputManager.GetLeftStick(InputManager.JOYSTICK.INPUT_UP, true) ||
				InputManager.GetLeftStick(InputManager.JOYSTICK.NOW_INPUT_UP, true) ||
				InputManager.IsDpadUpRepeat)
			{
				Update_Select(UiChoices.MoveDirection.UP);
				return true;
			}
			if (InputManager.GetLeftStick(InputManager.JOYSTICK.INPUT_DOWN, true) ||
				InputManager.GetLeftStick(InputManager.JOYSTICK.NOW_INPUT_DOWN, true) ||
				InputManager.IsDpadDownRepeat)
			{
				Update_Select(UiChoices.MoveDirection.DOWN);
				return true;
			}
			if (InputManager.GetLeftStick(InputManager.JOYSTICK.INPUT_LEFT, true) ||
				InputManager.GetLeftStick(InputManager.JOYSTICK.NOW_INPUT_LEFT, true) ||
				InputManager.IsDpadLeftRepeat)
			{
				Update_Select(UiChoices.MoveDirection.LEFT);
				return true;
			}
			if (InputManager.GetLeftStick(InputManager.JOYSTICK.INPUT_RIGHT, true) ||
				InputManager.GetLeftStick(InputManager.JOYSTICK.NOW_INPUT_RIGHT, true) ||
				InputManager.IsDpadRightRepeat)
			{
				Update_Select(UiChoices.MoveDirection.RIGHT);
				return true;
			}


			// Nothing is held, so the next press moves immediately.
			selectTime = 0.0f;
			selectState = UiContentSelectState.Wait;

			return false;
		}
		private void Update_Select(UiChoices.MoveDirection _direction)
		{
			// Waitならば
			if(selectState == UiContentSelectState.Wait)
			{
				// The first frame of a hold moves at once and advances the stage.
				if(mainObject)
				{
					mainObject.Update_Control(_direction);
				}

				selectState = selectState.ToNext();
			}
			else
			{
				// States other than First and Second keep maxTime at 0, so they move on every
				// frame they are checked.
				float maxTime = 0.0f;
				// 最初なら
				if(selectState == UiContentSelectState.First)
				{
					maxTime = UiCommon.ContentSelectSpeed_First;
				}
				// 最初以外なら
				else if(selectState == UiContentSelectState.Second)
				{
					maxTime = UiCommon.ContentSelectSpeed_Second;
				}
			
				selectTime += Time.deltaTime;
				// Example: with a limit of 0.4 and frames of 0.016 s, the move fires on the frame
				// the sum first reaches 0.4; then the timer restarts and the stage advances.
				if(selectTime >= maxTime)
				{
					if(mainObject)
					{
						mainObject.Update_Control(_direction);
					}

					selectTime = 0.0f;
					selectState = selectState.ToNext();
				}
			}
		}





		// ================================================================
		// ================================================================
		public IEnumerator Open()
		{
			// フラグ設定
			TitleManager.IsTitle = true;

			// Ui生成待ち
			while(createdUi == false)
			{
				yield return 0;
			}

			// 表示処理
			// 最初の１回はロゴを消しておく
			GuiManager.SetLogoActive(false);
			SetActive(true);


			// PressStart待ち状態へ
			ChangeState(UiTitleState.Wait);

			// The fade-in starts after switching to Wait, and Open finishes only when the fade
			// ends.
			yield return GameManager.StartIE(mainObject.FadeIn());
		}


		public IEnumerator Close()
		{
			// フラグ設定
			TitleManager.IsTitle = false;

			// Ui生成待ち
			while(createdUi == false)
			{
				yield return 0;
			}

			// 非表示処理
			SetActive(false);
		}



		// ================================================================
		// ================================================================
		public void ChangeState(UiTitleState _newState)
		{
			// Without the created UiTitleMain the request is dropped and the state stays
			// unchanged.
			if(mainObject == null) { return; }


			switch (_newState)
			{
			case UiTitleState.Wait:
				mainObject.SetCursorLR(false);
				mainObject.SetButtons(false);
				mainObject.SetPressObject(true);
				break;


			case UiTitleState.Main:
				mainObject.SetButtons(true);
				mainObject.SetPressObject(false);
				break;

			case UiTitleState.Next:
				break;
			}

			// Next and None change no visuals; they only replace the stored state.
			state = _newState;
		}






		// ================================================================
		// ================================================================
		private IEnumerator CreateUiCoroutine()
		{
			string parentName = "UiTitleWindow";

			createdUiObj = null;

			// Loads the title prefab under the back UI root; the result is read from createdUiObj
			// once this returns.
			yield return GameManager.StartIE (CreateUiObjFromResCoroutine ("ui_title_0001", parentName, null, true, UI_ROOT_TYPE.BACK));


			mainObject = createdUiObj.gameObject.GetComponent<UiTitleMain>();
			if(mainObject != null)
			{
				mainObject.Init(this);
			}

			createdUiObj = null;

			// This is set even if the component was not found, which releases InitializeCoroutine,
			// Open and Close.
			createdUi = true;
		}
	}
}
