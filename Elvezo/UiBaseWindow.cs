/*
 * Turns held directional input into cursor moves on mainChoices with an accelerating auto-repeat,
 * checked each frame from Update. Left stick, d-pad and shoulder buttons each run the same pattern
 * with their own state, timer and edge-stop flag: a move on press, then further moves after a lag
 * chosen by the current state. Releasing an input resets its fields. The class also lazily fetches
 * a fade component and can clear the UI objects created under its name.
 */
using UnityEngine;

namespace Elvezo
{
	public class UiBaseWindow : UiBaseMonoBehaviour
	{
		/// <summary>
		/// Hidden in the inspector, so it must be assigned from code; while it is null Update does
		/// nothing.
		/// </summary>
		[HideInInspector]
		public UiChoices mainChoices;

		[SerializeField]
		private bool isMainOperation = true;
		public bool IsMainOperation
		{
			get { return isMainOperation; }
			set { isMainOperation = value; }
		}
		[SerializeField]
		private bool isStickOperation = true;
		public bool IsStickOperation
		{
			get { return isStickOperation; }
			set { isStickOperation = value; }
		}
		[SerializeField]
		private bool isDpadOperation = true;
		public bool IsDpadOperation
		{
			get { return isDpadOperation; }
			set { isDpadOperation = value; }
		}
		[SerializeField]
		private bool isLROperation = true;
		public bool IsLROperation
		{
			get { return isLROperation; }
			set { isLROperation = value; }
		}

		public bool isShowing { get; protected set; }

		private UiFadeInOut _fade;
		public UiFadeInOut fade
		{
			get
			{
				// Initialize runs only on the first access that finds the component; if there is
				// none, null is returned and the lookup repeats on every access.
				if (_fade == null)
				{
					_fade = GetComponent<UiFadeInOut>();
					if (_fade != null)
					{
						_fade.Initialize();
					}
				}

				return _fade;
			}
		}

		// Objectは作成状態。Activeは表示状態。isShowingは描画中か。

        public virtual void Update()
		{
			// The d-pad is read only if the stick returns Wait, and the shoulders only if the
			// d-pad does too, so a disabled device passes control on. Skipped inputs keep their
			// old state and timers.
			if (!IsMainOperation
				|| mainChoices == null)
			{
				return;
			}
			if (ChackStick() == UiContentSelectState.Wait)
			{
				if (ChackDpad() == UiContentSelectState.Wait)
				{
					ChackLR();
				}
			}
		}

		private void RecursiveDelete(Transform _transform)
		{
			foreach (Transform trans in _transform)
			{
				RecursiveDelete(trans);
				Destroy(trans.gameObject);
				trans.DetachChildren();
			}
		}

		/// <summary>
		/// Stick repeat state: current step, seconds since the last move, and whether repeating has
		/// stopped at an edge.
		/// </summary>
		UiContentSelectState stickState;
		float stickTime;
		bool isStickHighest;
		private UiContentSelectState ChackStick()
		{
			if (!IsStickOperation)
			{
				return UiContentSelectState.Wait;
			}
			// Either reading counts; the first direction matched in the order up, down, left,
			// right wins.
			if (InputManager.GetLeftStick(InputManager.JOYSTICK.INPUT_UP, true) ||
				InputManager.GetLeftStick(InputManager.JOYSTICK.NOW_INPUT_UP, true))
			{
				UpdateStick(UiChoices.MoveDirection.UP);
				return stickState;
			}
			else if (InputManager.GetLeftStick(InputManager.JOYSTICK.INPUT_DOWN, true) ||
				InputManager.GetLeftStick(InputManager.JOYSTICK.NOW_INPUT_DOWN, true))
			{
				UpdateStick(UiChoices.MoveDirection.DOWN);
				return stickState;
			}
			else if (InputManager.GetLeftStick(InputManager.JOYSTICK.INPUT_LEFT, true) ||
				InputManager.GetLeftStick(InputManager.JOYSTICK.NOW_INPUT_LEFT, true))
			{
				UpdateStick(UiChoices.MoveDirection.LEFT);
				return stickState;
			}
			else if (InputManager.GetLeftStick(InputManager.JOYSTICK.INPUT_RIGHT, true) ||
				InputManager.GetLeftStick(InputManager.JOYSTICK.NOW_INPUT_RIGHT, true))
			{
				UpdateStick(UiChoices.MoveDirection.RIGHT);
				return stickState;
			}
			// Nothing is held, so the repeat resets and the next press moves at once.
			isStickHighest = false;
			stickTime = 0.0f;
			stickState = UiContentSelectState.Wait;
			return stickState;
		}

		private void UpdateStick(UiChoices.MoveDirection _direction)
		{
			// Once set, holding does nothing until release, so auto-repeat stops at the end of the
			// list.
			if (isStickHighest)
			{
				return;
			}
			if (stickState == UiContentSelectState.Wait)
			{
				mainChoices.OnMove(_direction);
				stickState = stickState.ToNext();
			}
			else
			{
				// First and Second use their UiCommon speeds; any other state leaves the lag at
				// zero, moving every frame. With a lag of 0.3 s at about 0.0167 s per frame, the
				// next move fires on the 18th frame.
				float lag = 0.0f;
				switch (stickState)
				{
					case UiContentSelectState.First: { lag = UiCommon.ContentSelectSpeed_First; break; }
					case UiContentSelectState.Second: { lag = UiCommon.ContentSelectSpeed_Second; break; }
				}
				stickTime += Time.deltaTime;
				if (stickTime >= lag)
				{
					mainChoices.OnMove(_direction);
					stickTime = 0.0f;
					stickState = stickState.ToNext();
					// Set only when a timed move leaves the selection at the top or bottom and the
					// state has just become Second.
					if (mainChoices.IsHighest ||
						mainChoices.IsLowest)
					{
						if (stickState == UiContentSelectState.Second)
						{
							isStickHighest = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// The same repeat state, kept separately for the d-pad.
		/// </summary>
		UiContentSelectState dpadState;
		float dpadTime;
		bool isDpadHighest;
		private UiContentSelectState ChackDpad()
		{
			if (!IsDpadOperation)
			{
				return UiContentSelectState.Wait;
			}
			if (InputManager.IsDpadUpRepeat)
			{
				UpdateDpad(UiChoices.MoveDirection.UP);
				return dpadState;
			}
			else if (InputManager.IsDpadDownRepeat)
			{
				UpdateDpad(UiChoices.MoveDirection.DOWN);
				return dpadState;
			}
			else if (InputManager.IsDpadLeftRepeat)
			{
				UpdateDpad(UiChoices.MoveDirection.LEFT);
				return dpadState;
			}
			else if (InputManager.IsDpadRightRepeat)
			{
				UpdateDpad(UiChoices.MoveDirection.RIGHT);
				return dpadState;
			}
			isDpadHighest = false;
			dpadTime = 0.0f;
			dpadState = UiContentSelectState.Wait;
			return dpadState;
		}

		private void UpdateDpad(UiChoices.MoveDirection _direction)
		{
			if (isDpadHighest)
			{
				return;
			}
			if (dpadState == UiContentSelectState.Wait)
			{
				mainChoices.OnMove(_direction);
				dpadState = dpadState.ToNext();
			}
			else
			{
				float lag = 0.0f;
				switch (dpadState)
				{
					case UiContentSelectState.First: { lag = UiCommon.ContentSelectSpeed_First; break; }
					case UiContentSelectState.Second: { lag = UiCommon.ContentSelectSpeed_Second; break; }
				}
				dpadTime += Time.deltaTime;
				if (dpadTime >= lag)
				{
					mainChoices.OnMove(_direction);
					dpadTime = 0.0f;
					dpadState = dpadState.ToNext();
					if (mainChoices.IsHighest ||
						mainChoices.IsLowest)
					{
						if (dpadState == UiContentSelectState.Second)
						{
							isDpadHighest = true;
						}
					}
				}
			}
		}

		UiContentSelectState lrState;
		float lrTime;
		bool isLRHighest;
		private UiContentSelectState ChackLR()
		{
			if (!IsLROperation)
			{
				return UiContentSelectState.Wait;
			}
			// If both shoulders are held, left wins.
			if (InputManager.GetButton("LeftShoulder"))
			{
				UpdateLR(UiChoices.MoveDirection.LEFT);
				return lrState;
			}
			else if (InputManager.GetButton("RightShoulder"))
			{
				UpdateLR(UiChoices.MoveDirection.RIGHT);
				return lrState;
			}
			isLRHighest = false;
			lrTime = 0.0f;
			lrState = UiContentSelectState.Wait;
			return lrState;
		}

		/// <summary>
		/// Mirrors UpdateStick with the shoulder fields, including the edge stop.
		/// </summary>
		private void UpdateLR(UiChoices.MoveDirection _direction)
		{
			if (isLRHighest)
			{
				return;
			}
			if (lrState == UiContentSelectState.Wait)
			{
				mainChoices.OnMove(_direction);
				lrState = lrState.ToNext();
			}
			else
			{
				float lag = 0.0f;
				switch (lrState)
				{
					case UiContentSelectState.First: { lag = UiCommon.ContentSelectSpeed_First; break; }
					case UiContentSelectState.Second: { lag = UiCommon.ContentSelectSpeed_Second; break; }
				}
				lrTime += Time.deltaTime;
				if (lrTime >= lag)
				{
					mainChoices.OnMove(_direction);
					lrTime = 0.0f;
					lrState = lrState.ToNext();
					if (mainChoices.IsHighest ||
						mainChoices.IsLowest)
					{
						if (lrState == UiContentSelectState.Second)
						{
							isLRHighest = true;
						}
					}
				}
			}
		}

		protected bool isInitialize;

        /// <summary>
        /// An inactive GameObject gets no Update calls, so no input is handled.
        /// </summary>
        public void SetActive(bool active)
		{
			gameObject.SetActive(active);
		}

		/// <summary>
		/// Removes every FRONT-root UI object registered under this GameObject's name, then clears
		/// createdUi and createdUiObj so they no longer refer to removed objects.
		/// </summary>
		public void DeleteChild()
		{
			GuiManager.RemoveAllUiObjectFromUiObject(gameObject.name, UI_ROOT_TYPE.FRONT);
			createdUi = false;
			createdUiObj = null;
		}
	}
}
