/*
 * Reads Unity's legacy Input axes and buttons plus keyboard keys once per frame and caches the
 * results on a singleton component, which static getters expose, most of them gated by
 * GameManager.IsPauseGame. Update clamps and deadzones the stick, pad and trigger axes, derives
 * press and hold flags, and builds a per-direction flag set for each stick with one-frame pulse
 * bits. Logical button names resolve through keyBind to an InputKey slot: the padSetting entry for
 * that slot names the Unity input button, and the keyBoardSetting entry names the key. The
 * GetButton family treats its argument list as an exact set of buttons that must act together.
 * Rebinding swaps slots so that each key or button name stays unique, and vibration runs as
 * coroutines controlled by one shared flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Elvezo {
    /// <summary>
    /// 入力管理クラス
    /// </summary>
    public class InputManager : SingletonMonoBehaviour<InputManager> {
        /// <summary>
        /// [JoyStick]ボタン入力判定
        /// </summary>
        [System.FlagsAttribute]
        public enum JOYSTICK {
            /// <summary>
            /// Bits 0 to 3 are level flags, set on every frame the direction is held at the full
            /// clamp value. They are cleared on the first frame it is not.
            /// </summary>
            INPUT_RIGHT     = 1 << 0,
            INPUT_LEFT      = 1 << 1,
            INPUT_UP        = 1 << 2,
            INPUT_DOWN      = 1 << 3,
            /// <summary>
            /// Bits 4 to 7 are one-frame pulses. Each is set on the first held frame of its
            /// direction and cleared on the next Update, once the hold timer has passed
            /// STICK_NOW_INPUT_TIME.
            /// </summary>
            NOW_INPUT_RIGHT = 1 << 4,
            NOW_INPUT_LEFT  = 1 << 5,
            NOW_INPUT_UP    = 1 << 6,
            NOW_INPUT_DOWN  = 1 << 7
        };

        [System.FlagsAttribute]
        public enum KEY {
            INPUT_START = 1 << 0,
        };

        /// <summary>
        /// Flag set for the left stick, built from JOYSTICK bits and updated bit by bit in Update.
        /// Both level and pulse bits for one direction can be set together on the first held frame.
        /// </summary>
        private JOYSTICK	leftJoyStick      = 0;
        /// <summary>
        /// The left-stick axes after clamping to ±UiCommon.StickInputValue and zeroing the
        /// deadzone. Keyboard direction keys override them. horizontal2/vertical2 below hold the
        /// right stick with the same clamp and deadzone but no keyboard override.
        /// </summary>
        private float		horizontal        = 0.0f;
        private float		vertical          = 0.0f;
        private JOYSTICK	rightJoyStick     = 0;
        private float		horizontal2       = 0.0f;
        private float		vertical2         = 0.0f;

        /// <summary>
        /// Shared by every running vibration coroutine. CoroutineVibration sets it true and
        /// StopVibration clears it, which makes each coroutine exit on its next check.
        /// </summary>
        private bool m_isVibration = false;

		/// <summary>
		/// D-pad axes with the same clamp and deadzone as the sticks. The D-pad press and hold
		/// flags are derived from their sign.
		/// </summary>
		private float padHorizontal;
		private float padVertical;

		/*--ボタン判定--*/
		private bool		isInputCircle;
		private bool		isInputCross;
		private bool		isInputSquare;
		private bool		isInputTriangle;
		private bool		isInputL1;
		private bool		isInputR1;
        private bool       isInputL2;
        private bool       isInputR2;
        private bool       isInputL3;
        private bool       isInputR3;
        private bool		isInputStart;
		private bool		isInputSelect;
		private bool		isInputDpadUp;
		private bool		isInputDpadRight;
		private bool		isInputDpadDown;
		private bool		isInputDpadLeft;
		/// <summary>
		/// These D-pad hold flags also serve as the previous-frame state for edge detection in
		/// Update, so they are read before they are overwritten each frame.
		/// </summary>
		private bool		isInputDpadUpRepeat;
		private bool		isInputDpadRightRepeat;
		private bool		isInputDpadDownRepeat;
		private bool		isInputDpadLeftRepeat;
        /// <summary>
        /// Hold flags for the face and shoulder buttons. They come only from the pad buttons named
        /// in padSetting, not from the keyboard, so the Is*Repeat getters ignore keyboard keys.
        /// </summary>
        private bool       isCrossRepeat;
        private bool       isSquareRepeat;
        private bool       isTriangleRepeat;
        private bool       isCircleRepeat;
        private bool       isL1Repeat;
        private bool       isR1Repeat;
        private bool       isL2Repeat;
        private bool       isR2Repeat;
        private bool       isL3Repeat;
        private bool       isR3Repeat;

        /// <summary>
        /// Starts true and is read only in SetVibration. When it is false, SetVibration logs
        /// instead of starting a coroutine.
        /// </summary>
        private bool isVibrationOption = true;

        // 任意のキー
        public enum InputKey {
            /// <summary>
            /// Value 0 marks no key, so slot 0 of keyBoardSetting and padSetting belongs to no
            /// named key. The named keys take values 1 to 15.
            /// </summary>
            InputKey_Invalid = 0,
            InputKey_Circle,
            InputKey_Cross,
            InputKey_Square,
            InputKey_Triangle,
            InputKey_R1,
            InputKey_L1,
            InputKey_Start,
            InputKey_Select,
            InputKey_Up,
            InputKey_Down,
            InputKey_Right,
            InputKey_Left,
            InputKey_RightStickR,
            InputKey_RightStickL,
            InputKey_R3,
            /// <summary>
            /// Used only as the size of the binding arrays. Slots 16 to 31 keep their defaults:
            /// KeyCode.None for keys and null for pad names.
            /// </summary>
            InputKey_Max = 32
        }

        /// <summary>
        /// Maps a logical button name to its InputKey slot; the constructor argument is only a
        /// capacity hint. A name missing from this table, for example "L3" or "Up", passes
        /// unchanged through GetInputName and gets no key from CheckKeyBoard.
        /// </summary>
        private Dictionary<string, InputKey> keyBind = new Dictionary<string, InputKey>((int)InputKey.InputKey_Max);
        /// <summary>
        /// Indexed by (int)InputKey. Filled by ResetKeyBoardSetting and changed by
        /// SetKeyBoardSetting, which keeps each key in at most one slot.
        /// </summary>
        private KeyCode[] keyBoardSetting = new KeyCode[(int)InputKey.InputKey_Max];
        /// <summary>
        /// Unity input button names, indexed by (int)InputKey. Slots for Up, Down, Left, Right,
        /// RightStickL/R alias entries past R3 and slot 0 stay null after ResetPadSetting.
        /// </summary>
        private string[] padSetting = new string[(int)InputKey.InputKey_Max];

        /// <summary>
        /// Hold-time threshold for clearing a NOW_ pulse. At 60 fps the first held frame adds about
        /// 0.0167 s to the timer, which already passes 0.001, so the pulse is cleared on the second
        /// held frame.
        /// </summary>
        public const float STICK_NOW_INPUT_TIME = 0.001f;
        private const int INDEX_RIGHT = 0;
        private const int INDEX_LEFT  = 1;
        private const int INDEX_UP    = 2;
        private const int INDEX_DOWN  = 3;
        /// <summary>
        /// Per-direction hold timers indexed by INDEX_RIGHT, INDEX_LEFT, INDEX_UP and INDEX_DOWN. A
        /// value of 0 means the direction was not held last frame.
        /// </summary>
        private float[] leftJoyStickInputTime = new float[4];
        private float[] rightJoyStickInputTime = new float[4];
        /// <summary>
        /// Deadzone applied after clamping. An absolute value at or below 0.25 becomes 0, so 0.25
        /// itself reads as centred and 0.26 is kept.
        /// </summary>
        private const float STICK_THREATHOLD = 0.25f;

        /// <summary>
		/// 左アナログ入力取得
		/// </summary>
		public static float Horizontal{
			// Reports 0 during a pause, not the cached value. The cached value keeps updating, so
			// the true reading returns as soon as the pause ends.
			get{return (GameManager.IsPauseGame == true) ? 0.0f : SingletonMonoBehaviour<InputManager>.Instance.horizontal;}
		}
		public static float Vertical{
			get{return (GameManager.IsPauseGame == true) ? 0.0f : SingletonMonoBehaviour<InputManager>.Instance.vertical;}
		}
		/// <summary>
		/// 右アナログ入力取得
		/// </summary>
		public static float Horizontal2{
			// Right-stick values have no keyboard override. Keyboard input for the right stick
			// reaches callers only through GetRightStick.
			get{return (GameManager.IsPauseGame == true) ? 0.0f : SingletonMonoBehaviour<InputManager>.Instance.horizontal2;}
		}
		public static float Vertical2{
			get{return (GameManager.IsPauseGame == true) ? 0.0f : SingletonMonoBehaviour<InputManager>.Instance.vertical2;}
		}
		/// <summary>
		/// 十字キー入力取得
		/// </summary>
		public static float PadHorizontal{
			// Pause-gated like the sticks. Update reads PadVertical through this getter but reads
			// padHorizontal directly, so the two D-pad axes behave differently during a pause.
			get{return (GameManager.IsPauseGame == true) ? 0.0f : SingletonMonoBehaviour<InputManager>.Instance.padHorizontal;}
		}
		public static float PadVertical{
			get{return (GameManager.IsPauseGame == true) ? 0.0f : SingletonMonoBehaviour<InputManager>.Instance.padVertical;}
		}
        /// <summary>
        /// ボタン入力取得
        /// </summary>
        public static bool IsCircle {
            // One-frame press for the slot bound to Circle in padSetting, OR-ed with the Return
            // key and the rebindable Circle key. Under the EN pad layout the Unity button read
            // here is "Cross".
            get { return (SingletonMonoBehaviour<InputManager>.Instance.isInputCircle == true && GameManager.IsPauseGame == false); }
        }
		public static bool IsCross{
			get{return (SingletonMonoBehaviour<InputManager>.Instance.isInputCross == true && GameManager.IsPauseGame == false);}
		}
		public static bool IsSquare{
			get{return (SingletonMonoBehaviour<InputManager>.Instance.isInputSquare == true && GameManager.IsPauseGame == false);}
		}
		public static bool IsTriangle{
			get{return (SingletonMonoBehaviour<InputManager>.Instance.isInputTriangle == true && GameManager.IsPauseGame == false);}
		}
		public static bool IsL1{
			get{return (SingletonMonoBehaviour<InputManager>.Instance.isInputL1 == true && GameManager.IsPauseGame == false);}
		}
		public static bool IsR1{
			get{return (SingletonMonoBehaviour<InputManager>.Instance.isInputR1 == true && GameManager.IsPauseGame == false);}
		}
        public static bool IsL2 {
            get { return (SingletonMonoBehaviour<InputManager>.Instance.isInputL2 == true && GameManager.IsPauseGame == false); }
        }
        public static bool IsR2 {
            get { return (SingletonMonoBehaviour<InputManager>.Instance.isInputR2 == true && GameManager.IsPauseGame == false); }
        }
        public static bool IsL3 {
            get { return (SingletonMonoBehaviour<InputManager>.Instance.isInputL3 == true && GameManager.IsPauseGame == false); }
        }
        public static bool IsR3 {
            get { return (SingletonMonoBehaviour<InputManager>.Instance.isInputR3 == true && GameManager.IsPauseGame == false); }
        }
		/// <summary>
		/// Start has a press flag but no hold flag. Select's press flag below gets no keyboard
		/// contribution in Update.
		/// </summary>
		public static bool IsStart{
			get{return (SingletonMonoBehaviour<InputManager>.Instance.isInputStart == true && GameManager.IsPauseGame == false);}
		}
		public static bool IsSelect{
			get{return (SingletonMonoBehaviour<InputManager>.Instance.isInputSelect == true && GameManager.IsPauseGame == false);}
		}
		/// <summary>
		/// Up comes from a negative PadVertical and Down from a positive one. This is the reverse
		/// of the left stick, where positive vertical means up.
		/// </summary>
		public static bool IsDpadUp{
			get{return (SingletonMonoBehaviour<InputManager>.Instance.isInputDpadUp == true && GameManager.IsPauseGame == false);}
		}
		/// <summary>
		/// True on every frame the D-pad direction is past the deadzone, not an auto-repeat pulse.
		/// </summary>
		public static bool IsDpadUpRepeat{
			get{return (SingletonMonoBehaviour<InputManager>.Instance.isInputDpadUpRepeat == true && GameManager.IsPauseGame == false);}
		}
		public static bool IsDpadRight{
			get{return (SingletonMonoBehaviour<InputManager>.Instance.isInputDpadRight == true && GameManager.IsPauseGame == false);}
		}
		public static bool IsDpadRightRepeat{
			get{return (SingletonMonoBehaviour<InputManager>.Instance.isInputDpadRightRepeat == true && GameManager.IsPauseGame == false);}
		}
		public static bool IsDpadDown{
			get{return (SingletonMonoBehaviour<InputManager>.Instance.isInputDpadDown == true && GameManager.IsPauseGame == false);}
		}
		public static bool IsDpadDownRepeat{
			get{return (SingletonMonoBehaviour<InputManager>.Instance.isInputDpadDownRepeat == true && GameManager.IsPauseGame == false);}
		}
		public static bool IsDpadLeft{
			get{return (SingletonMonoBehaviour<InputManager>.Instance.isInputDpadLeft == true && GameManager.IsPauseGame == false);}
		}
		public static bool IsDpadLeftRepeat{
			get{return (SingletonMonoBehaviour<InputManager>.Instance.isInputDpadLeftRepeat == true && GameManager.IsPauseGame == false);}
		}
        public static bool IsCrossRepeat {
            get { return (SingletonMonoBehaviour<InputManager>.Instance.isCrossRepeat == true && GameManager.IsPauseGame == false); }
        }
        public static bool IsCircleRepeat {
            get { return (SingletonMonoBehaviour<InputManager>.Instance.isCircleRepeat == true && GameManager.IsPauseGame == false); }
        }
        public static bool IsTriangleRepeat {
            get { return (SingletonMonoBehaviour<InputManager>.Instance.isTriangleRepeat == true && GameManager.IsPauseGame == false); }
        }
        public static bool IsSquareRepeat {
            get { return (SingletonMonoBehaviour<InputManager>.Instance.isSquareRepeat == true && GameManager.IsPauseGame == false); }
        }
        public static bool IsR1Repeat {
            get { return (SingletonMonoBehaviour<InputManager>.Instance.isR1Repeat == true && GameManager.IsPauseGame == false); }
        }
        public static bool IsL1Repeat {
            get { return (SingletonMonoBehaviour<InputManager>.Instance.isL1Repeat == true && GameManager.IsPauseGame == false); }
        }
        /// <summary>
        /// The L2/R2 hold flags come from the trigger axes, not from button reads, and need the
        /// value to pass the clamp limit described in Update.
        /// </summary>
        public static bool IsR2Repeat {
            get { return (SingletonMonoBehaviour<InputManager>.Instance.isR2Repeat == true && GameManager.IsPauseGame == false); }
        }
        public static bool IsL2Repeat {
            get { return (SingletonMonoBehaviour<InputManager>.Instance.isL2Repeat == true && GameManager.IsPauseGame == false); }
        }
        public static bool IsR3Repeat {
            get { return (SingletonMonoBehaviour<InputManager>.Instance.isR3Repeat == true && GameManager.IsPauseGame == false); }
        }
        public static bool IsL3Repeat {
            get { return (SingletonMonoBehaviour<InputManager>.Instance.isL3Repeat == true && GameManager.IsPauseGame == false); }
        }


		/// <summary>
		/// These read the raw hold flags, which Update refreshes from padHorizontal without a pause
		/// check, so menus can still read left/right holds while the game is paused.
		/// </summary>
		public static bool IsDpadRightRepeatNotCheckPause {
			get{return SingletonMonoBehaviour<InputManager>.Instance.isInputDpadRightRepeat;}
		}
		public static bool IsDpadLeftRepeatNotCheckPause {
			get{return SingletonMonoBehaviour<InputManager>.Instance.isInputDpadLeftRepeat;}
		}




        /// <summary>
        /// base.Awake runs first. Then the Reset calls write through the static Instance, not
        /// through this, so they depend on the singleton already resolving to this object.
        /// </summary>
        protected override void Awake() {
            base.Awake();

            // The table is filled only while it is empty. Dictionary.Add throws on a duplicate
            // key, so a second pass on the same object would fail without this guard.
            if (keyBind.Count == 0) {
                // キーバインドの作成
                keyBind.Add("Circle", InputKey.InputKey_Circle);
                keyBind.Add("Cross", InputKey.InputKey_Cross);
                keyBind.Add("Square", InputKey.InputKey_Square);
                keyBind.Add("Triangle", InputKey.InputKey_Triangle);
                keyBind.Add("RightShoulder", InputKey.InputKey_R1);
                keyBind.Add("LeftShoulder", InputKey.InputKey_L1);
                keyBind.Add("Start", InputKey.InputKey_Start);
                keyBind.Add("Select", InputKey.InputKey_Select);
                keyBind.Add("RightStickR", InputKey.InputKey_RightStickR);
                keyBind.Add("RightStickL", InputKey.InputKey_RightStickL);
                // R3 is bound but L3 is not. L3 reads therefore bypass padSetting and keyboard
                // bindings, and the "L3" button name is used as given.
                keyBind.Add("R3", InputKey.InputKey_R3);

                // The keyboard defaults are installed only together with the first keyBind fill,
                // so a later Awake does not overwrite user rebinds.
                ResetKeyBoardSetting();
                // ResetPadSetting reads GameManager.Language at call time. A later language change
                // does not alter padSetting until ResetPadSetting runs again.
                ResetPadSetting();
            }
        }

        /// <summary>
        /// Runs once per frame and refreshes every cached value in a fixed order. The sticks and
        /// pad axes come first, the D-pad edges read padVertical/padHorizontal, and the stick flag
        /// blocks read the clamped axes. Moving a block ahead of the value it reads leaves it with
        /// last frame's data.
        /// </summary>
        void Update() {
            // キーボード入力フォームを表示中なら入力を見ない
            if (KeyboardManager.IsOpen()) {
                // Returning here skips every refresh below, so all cached axes, flags and stick
                // timers keep what the last full Update left in them.
                return;
            }

//メインキー
			horizontal = Input.GetAxis("Horizontal");
            // The clamp comes before the deadzone, so both compare against the bounded value. For
            // a limit L, a raw reading above L becomes exactly L, which is also the value the
            // stick flag blocks require.
            if (horizontal > UiCommon.StickInputValue) {
                horizontal = UiCommon.StickInputValue;
            }
            if (horizontal < -UiCommon.StickInputValue) {
                horizontal = -UiCommon.StickInputValue;
            }
            // Deadzone: any magnitude up to 0.25 counts as centred, so a stick resting at 0.2
            // reads 0.
            if (Mathf.Abs(horizontal) <= STICK_THREATHOLD) {
                horizontal = 0.0f;
            }
            // The keyboard overrides the stick, and Right wins when Right and Left are held
            // together. The value is set to the clamp limit so the stick flag tests below, which
            // need the full limit, fire for keys.
            if (Input.GetKey(keyBoardSetting[(int)InputKey.InputKey_Right])) {
                horizontal = UiCommon.StickInputValue;
            }
            else if (Input.GetKey(keyBoardSetting[(int)InputKey.InputKey_Left])) {
                horizontal = -UiCommon.StickInputValue;
            }

			// Vertical follows the same clamp, deadzone and keyboard-override steps as horizontal,
			// using the Up and Down slots of keyBoardSetting.
			vertical = Input.GetAxis("Vertical");
            if (vertical > UiCommon.StickInputValue) {
                vertical = UiCommon.StickInputValue;
            }
            if (vertical < -UiCommon.StickInputValue) {
                vertical = -UiCommon.StickInputValue;
            }
            if (Mathf.Abs(vertical) <= STICK_THREATHOLD) {
                vertical = 0.0f;
            }
            // Up wins over Down when both keys are held. There are no keyboard keys for the right
            // stick or pad axes here.
            if (Input.GetKey(keyBoardSetting[(int)InputKey.InputKey_Up])) {
                vertical = UiCommon.StickInputValue;
            }
            else if (Input.GetKey(keyBoardSetting[(int)InputKey.InputKey_Down])) {
                vertical = -UiCommon.StickInputValue;
            }

			// The right stick uses the same clamp and deadzone but has no keyboard override in
			// this method.
			horizontal2 = Input.GetAxis("Horizontal2");
            if (horizontal2 > UiCommon.StickInputValue) {
                horizontal2 = UiCommon.StickInputValue;
            }
            if (horizontal2 < -UiCommon.StickInputValue) {
                horizontal2 = -UiCommon.StickInputValue;
            }
            if (Mathf.Abs(horizontal2) <= STICK_THREATHOLD) {
                horizontal2 = 0.0f;
            }

			vertical2 = Input.GetAxis("Vertical2");
            if (vertical2 > UiCommon.StickInputValue) {
                vertical2 = UiCommon.StickInputValue;
            }
            if (vertical2 < -UiCommon.StickInputValue) {
                vertical2 = -UiCommon.StickInputValue;
            }
            if (Mathf.Abs(vertical2) <= STICK_THREATHOLD) {
                vertical2 = 0.0f;
            }

			// The D-pad axes are clamped and deadzoned like the sticks. Only their sign is used
			// afterwards, to derive the D-pad press and hold flags.
			padHorizontal = Input.GetAxis("PadHorizontal");
            if (padHorizontal > UiCommon.StickInputValue) {
                padHorizontal = UiCommon.StickInputValue;
            }
            if (padHorizontal < -UiCommon.StickInputValue) {
                padHorizontal = -UiCommon.StickInputValue;
            }
            if (Mathf.Abs(padHorizontal) <= STICK_THREATHOLD) {
                padHorizontal = 0.0f;
            }

			padVertical = Input.GetAxis("PadVertical");
            if (padVertical > UiCommon.StickInputValue) {
                padVertical = UiCommon.StickInputValue;
            }
            if (padVertical < -UiCommon.StickInputValue) {
                padVertical = -UiCommon.StickInputValue;
            }
            if (Mathf.Abs(padVertical) <= STICK_THREATHOLD) {
                padVertical = 0.0f;
            }
            
			// The trigger axes are read raw, without clamp or deadzone. The fold and comparisons
			// below use these unprocessed values.
			float leftShoulder2 = Input.GetAxis("LeftShoulder2");
			float rightShoulder2 = Input.GetAxis("RightShoulder2");
            // Both trigger axes are folded onto one pair. A non-negative right value replaces the
            // left value, and right becomes 0. After this only a negative right value is left to
            // drive R2.
            if (rightShoulder2 >= 0.0f) {
                leftShoulder2 = rightShoulder2;
                rightShoulder2 = 0.0f;
            }
			// GetButtonDown is true only on the press frame and GetButton on every held frame. The
			// *Repeat fields therefore mean "held", not auto-repeat.
			isInputCircle=		        Input.GetButtonDown(GetInputName("Circle"));
            isCircleRepeat =            Input.GetButton(GetInputName("Circle"));
            isInputCross=				Input.GetButtonDown(GetInputName("Cross"));
            isCrossRepeat =             Input.GetButton(GetInputName("Cross"));
			isInputSquare=				Input.GetButtonDown(GetInputName("Square"));
            isSquareRepeat =            Input.GetButton(GetInputName("Square"));
			isInputTriangle=	        Input.GetButtonDown(GetInputName("Triangle"));
            isTriangleRepeat =          Input.GetButton(GetInputName("Triangle"));
            isInputL1=			        Input.GetButtonDown(GetInputName("LeftShoulder"));
            isL1Repeat =                Input.GetButton(GetInputName("LeftShoulder"));
			isInputR1=			        Input.GetButtonDown(GetInputName("RightShoulder"));
            isR1Repeat =                Input.GetButton(GetInputName("RightShoulder"));
            // Hold flags for L2/R2 come from the axes above and need the value to pass the limit.
            // Left must be above +StickInputValue, and right must be below -StickInputValue.
            bool l2Held = UiCommon.StickInputValue < leftShoulder2;
            bool r2Held = -UiCommon.StickInputValue > rightShoulder2;
            // isL2Repeat still holds last frame's value at this point. For example, on a frame
            // where the trigger first passes the limit, l2Held is true and isL2Repeat is false, so
            // the press is true; on the next frame both are true and the press is false.
            isInputL2 = l2Held && (l2Held ^ isL2Repeat);
            isInputR2 = r2Held && (r2Held ^ isR2Repeat);
            isL2Repeat = l2Held;
            isR2Repeat = r2Held;
            // L3 and R3 are read by logical name through GetInputName. "L3" is not in keyBind, so
            // it reaches Unity unchanged, while "R3" goes through its padSetting slot.
            isInputL3 =				    Input.GetButtonDown(GetInputName("L3"));
            isL3Repeat =                Input.GetButton(GetInputName("L3"));
            isInputR3 =				    Input.GetButtonDown(GetInputName("R3"));
            isR3Repeat =                Input.GetButton(GetInputName("R3"));
            isInputSelect=		        Input.GetButtonDown(GetInputName("Select"));
			// Select and Start get only press flags here. Select's hold state is not cached.
			isInputStart=		        Input.GetButtonDown(GetInputName("Start"));
//キーボード用
            isInputCircle |= CheckKeyBoard(0, "Circle");
			isInputCross |=		CheckKeyBoard(0, "Cross");
            isInputSquare |= CheckKeyBoard(0, "Square");
            isInputTriangle |= CheckKeyBoard(0, "Triangle");
            isInputStart |= CheckKeyBoard(0, "Start");
            isInputL1 |= CheckKeyBoard(0, "LeftShoulder");
            isInputR1 |= CheckKeyBoard(0, "RightShoulder");
            //十字キー
			bool input = (PadVertical < 0f);
			// Edge detect: true only when input is on this frame and the hold flag from last frame
			// was off. The press flag must be computed before the hold flag is overwritten,
			// otherwise it is never true.
			isInputDpadUp = input && (input ^ isInputDpadUpRepeat);
			isInputDpadUpRepeat = input;
			// The same input variable is reused for each direction. Each press flag is computed
			// from its own hold flag before that hold flag is overwritten.
			input = (PadVertical > 0f);
            isInputDpadDown = input && (input ^ isInputDpadDownRepeat);
            isInputDpadDownRepeat = input;
			// Horizontal uses the raw field, not the pause-checked property, so left/right holds
			// still update during a pause. The NotCheckPause getters rely on this.
			input = (padHorizontal<0f);
			isInputDpadLeft = input && (input ^ isInputDpadLeftRepeat);
			isInputDpadLeftRepeat = input;
			input = (padHorizontal>0f);
			isInputDpadRight = input && (input ^ isInputDpadRightRepeat);
			isInputDpadRightRepeat = input;

            #region アナログクラス
            ///***********************************************************///
            ///*** 左アナログスティック
            ///***********************************************************///
            //右方向
            if ((leftJoyStick & JOYSTICK.INPUT_RIGHT) != 0 && leftJoyStickInputTime[INDEX_RIGHT] >= STICK_NOW_INPUT_TIME) {
                leftJoyStick &= ~JOYSTICK.NOW_INPUT_RIGHT;
            }
            // The direction counts only at the full clamp value, so partial tilts past the
            // deadzone move the axis value but set no flag.
            if (horizontal >= UiCommon.StickInputValue) {
                leftJoyStick |= JOYSTICK.INPUT_RIGHT;
                // The timer is 0 only on the first held frame after a release or at startup, so
                // only that frame raises the pulse.
                if (leftJoyStickInputTime[INDEX_RIGHT] <= 0.0f) {
                    leftJoyStick |= JOYSTICK.NOW_INPUT_RIGHT;
                }
                // Time accumulates while held and is read only for the pulse-clearing test above.
                // Its size beyond the threshold has no other effect.
                leftJoyStickInputTime[INDEX_RIGHT] += Time.deltaTime;
            } else {
                // Releasing resets the timer to 0, which re-arms the NOW_ pulse for the next push.
                leftJoyStickInputTime[INDEX_RIGHT] = 0.0f;
                leftJoyStick &= ~JOYSTICK.INPUT_RIGHT;
                leftJoyStick &= ~JOYSTICK.NOW_INPUT_RIGHT;
            }
            //左方向
            if ((leftJoyStick & JOYSTICK.INPUT_LEFT) != 0 && leftJoyStickInputTime[INDEX_LEFT] >= STICK_NOW_INPUT_TIME) {
                leftJoyStick &= ~JOYSTICK.NOW_INPUT_LEFT;
            }
            // Left, up and down repeat the right-direction pattern with their own timer slot.
            // Opposite directions cannot both be set, because the clamped axis cannot sit at +L
            // and -L at once.
            if (horizontal <= -UiCommon.StickInputValue) {
                leftJoyStick |= JOYSTICK.INPUT_LEFT;
                if (leftJoyStickInputTime[INDEX_LEFT] <= 0.0f) {
                    leftJoyStick |= JOYSTICK.NOW_INPUT_LEFT;
                }
                leftJoyStickInputTime[INDEX_LEFT] += Time.deltaTime;
            } else {
                leftJoyStickInputTime[INDEX_LEFT] = 0.0f;
                leftJoyStick &= ~JOYSTICK.INPUT_LEFT;
                leftJoyStick &= ~JOYSTICK.NOW_INPUT_LEFT;
            }
            //上方向
            if ((leftJoyStick & JOYSTICK.INPUT_UP) != 0 && leftJoyStickInputTime[INDEX_UP] >= STICK_NOW_INPUT_TIME) {
                leftJoyStick &= ~JOYSTICK.NOW_INPUT_UP;
            }
            if (vertical >= UiCommon.StickInputValue) {
                leftJoyStick |= JOYSTICK.INPUT_UP;
                if (leftJoyStickInputTime[INDEX_UP] <= 0.0f) {
                    leftJoyStick |= JOYSTICK.NOW_INPUT_UP;
                }
                leftJoyStickInputTime[INDEX_UP] += Time.deltaTime;
            } else {
                leftJoyStickInputTime[INDEX_UP] = 0.0f;
                leftJoyStick &= ~JOYSTICK.INPUT_UP;
                leftJoyStick &= ~JOYSTICK.NOW_INPUT_UP;
            }
            //下方向
            if ((leftJoyStick & JOYSTICK.INPUT_DOWN) != 0 && leftJoyStickInputTime[INDEX_DOWN] >= STICK_NOW_INPUT_TIME) {
                leftJoyStick &= ~JOYSTICK.NOW_INPUT_DOWN;
            }
            if (vertical <= -UiCommon.StickInputValue) {
                leftJoyStick |= JOYSTICK.INPUT_DOWN;
                if (leftJoyStickInputTime[INDEX_DOWN] <= 0.0f) {
                    leftJoyStick |= JOYSTICK.NOW_INPUT_DOWN;
                }
                leftJoyStickInputTime[INDEX_DOWN] += Time.deltaTime;
            } else {
                leftJoyStickInputTime[INDEX_DOWN] = 0.0f;
                leftJoyStick &= ~JOYSTICK.INPUT_DOWN;
                leftJoyStick &= ~JOYSTICK.NOW_INPUT_DOWN;
            }
            ///***********************************************************///
            ///*** 右アナログスティック
            ///***********************************************************///
            //右方向
            if ((rightJoyStick & JOYSTICK.INPUT_RIGHT) != 0 && rightJoyStickInputTime[INDEX_RIGHT] >= STICK_NOW_INPUT_TIME) {
                rightJoyStick &= ~JOYSTICK.NOW_INPUT_RIGHT;
            }
            if (horizontal2 >= UiCommon.StickInputValue) {
                rightJoyStick |= JOYSTICK.INPUT_RIGHT;
                if (rightJoyStickInputTime[INDEX_RIGHT] <= 0.0f) {
                    rightJoyStick |= JOYSTICK.NOW_INPUT_RIGHT;
                }
                rightJoyStickInputTime[INDEX_RIGHT] += Time.deltaTime;
            } else {
                rightJoyStickInputTime[INDEX_RIGHT] = 0.0f;
                rightJoyStick &= ~JOYSTICK.INPUT_RIGHT;
                rightJoyStick &= ~JOYSTICK.NOW_INPUT_RIGHT;
            }
            //左方向
            if ((rightJoyStick & JOYSTICK.INPUT_LEFT) != 0 && rightJoyStickInputTime[INDEX_LEFT] >= STICK_NOW_INPUT_TIME) {
                rightJoyStick &= ~JOYSTICK.NOW_INPUT_LEFT;
            }
            if (horizontal2 <= -UiCommon.StickInputValue) {
                rightJoyStick |= JOYSTICK.INPUT_LEFT;
                if (rightJoyStickInputTime[INDEX_LEFT] <= 0.0f) {
                    rightJoyStick |= JOYSTICK.NOW_INPUT_LEFT;
                }
                rightJoyStickInputTime[INDEX_LEFT] += Time.deltaTime;
            } else {
                rightJoyStickInputTime[INDEX_LEFT] = 0.0f;
                rightJoyStick &= ~JOYSTICK.INPUT_LEFT;
                rightJoyStick &= ~JOYSTICK.NOW_INPUT_LEFT;
            }
            //上方向
            if ((rightJoyStick & JOYSTICK.INPUT_UP) != 0 && rightJoyStickInputTime[INDEX_UP] >= STICK_NOW_INPUT_TIME) {
                rightJoyStick &= ~JOYSTICK.NOW_INPUT_UP;
            }
            if (vertical2 >= UiCommon.StickInputValue) {
                rightJoyStick |= JOYSTICK.INPUT_UP;
                if (rightJoyStickInputTime[INDEX_UP] <= 0.0f) {
                    rightJoyStick |= JOYSTICK.NOW_INPUT_UP;
                }
                rightJoyStickInputTime[INDEX_UP] += Time.deltaTime;
            } else {
                rightJoyStickInputTime[INDEX_UP] = 0.0f;
                rightJoyStick &= ~JOYSTICK.INPUT_UP;
                rightJoyStick &= ~JOYSTICK.NOW_INPUT_UP;
            }
            //下方向
            if ((rightJoyStick & JOYSTICK.INPUT_DOWN) != 0 && rightJoyStickInputTime[INDEX_DOWN] >= STICK_NOW_INPUT_TIME) {
                rightJoyStick &= ~JOYSTICK.NOW_INPUT_DOWN;
            }
            if (vertical2 <= -UiCommon.StickInputValue) {
                rightJoyStick |= JOYSTICK.INPUT_DOWN;
                if (rightJoyStickInputTime[INDEX_DOWN] <= 0.0f) {
                    rightJoyStick |= JOYSTICK.NOW_INPUT_DOWN;
                }
                rightJoyStickInputTime[INDEX_DOWN] += Time.deltaTime;
            } else {
                rightJoyStickInputTime[INDEX_DOWN] = 0.0f;
                rightJoyStick &= ~JOYSTICK.INPUT_DOWN;
                rightJoyStick &= ~JOYSTICK.NOW_INPUT_DOWN;
            }
            // Holding L1, R1, L2 or R2, L3 and R3 together returns to title. Each check goes
            // through the pause-aware getters, so it never fires while paused, nor during a scene
            // change, event, camp menu or airship.
            if (IsL1Repeat && IsR1Repeat && (IsL2Repeat || IsR2Repeat) && IsL3Repeat && IsR3Repeat &&
                !SceneManager.IsChangingScene && !EventManager.IsEvent && !UiCampManager.IsShowing &&
                !FieldPartyManager.isAirShip) {
                // Only the field and world states allow the reset, even when the combo is held
                // elsewhere.
                if (GameManager.NowGameState == GAME_STATE.FIELD || GameManager.NowGameState == GAME_STATE.WORLD) {

                    SceneManager.ChangeTitleScene();
                }
            }
            #endregion


        }

        /// <summary>
        /// 戻り値で指定したTrue/False
        /// </summary>
        public static bool GetLeftStick(JOYSTICK stick, bool checkPauseGame = true) {
            // stick may combine several bits. The result is true if any of them is set, for
            // example INPUT_LEFT | INPUT_RIGHT is true while either is held. Pass checkPauseGame
            // false to read the flags during a pause.
            if (checkPauseGame == true && GameManager.IsPauseGame == true) {
                return false;
            }
            InputManager inputManager = SingletonMonoBehaviour<InputManager>.Instance;
            return ((inputManager.leftJoyStick & stick) != 0);
        }

        /// <summary>
        /// The keyboard keys bound to RightStickR/L also count, but only for the horizontal flags.
        /// A held key makes NOW_ report true on every frame, not just one.
        /// </summary>
        public static bool GetRightStick(JOYSTICK stick, bool checkPauseGame = true) {
            if (checkPauseGame == true && GameManager.IsPauseGame == true) {
                return false;
            }
            InputManager inputManager = SingletonMonoBehaviour<InputManager>.Instance;
            bool keyInput = false;

			// Exact equality is used, so a combined flag value gets no keyboard contribution.
			if(stick == JOYSTICK.INPUT_RIGHT || stick == JOYSTICK.NOW_INPUT_RIGHT){
				// keyInput comes from GetButton, which returns false during a pause whatever
				// checkPauseGame says. Its exact-set match also sees RightStickR/L only through
				// the keyboard, so the key counts only when no other button in that match set is
				// held.
				keyInput = GetButton("RightStickR");
			}else if(stick == JOYSTICK.INPUT_LEFT || stick == JOYSTICK.NOW_INPUT_LEFT){
				keyInput = GetButton("RightStickL");
			}
			return ((inputManager.rightJoyStick & stick) != 0) || (keyInput);
        }

        // 戻り値を取得
		private static string GetInputName(string name)
		{
			// Resolves a logical name to the Unity button name. Names in keyBind return their
			// padSetting entry, which can be null if that slot was never set.
			InputManager inputManager = SingletonMonoBehaviour<InputManager>.Instance;
			if (inputManager.keyBind.ContainsKey(name)) {
				InputKey keyName = inputManager.keyBind[name];
				// Under the EN layout, "Circle" resolves to slot InputKey_Circle, which holds
				// "Cross", so Unity's Cross button drives the logical Circle.
				return inputManager.padSetting[(int)keyName];
			}
            // The decision-button swap applies only to names missing from keyBind. Circle and
            // Cross are always in keyBind after Awake, so this branch does not change them.
            if (GameManager.IsReverseDecisionButton) {
                if(name == "Circle") {
                    return "Cross";
                }
                if (name == "Cross") {
                    return "Circle";
                }
            }
			// Names absent from keyBind, such as "L3", come back unchanged and are used as Unity
			// button names.
			return name;
		}

		// 引数で指定したボタンが押下されたときのみ
		public static bool GetButtonDown(params string[] commands)
		{
			// Pause-gated press test. Each command is first checked on its own, and only if at
			// least one fired is the exact-set match run.
			if (GameManager.IsPauseGame) {
				return false;
			}
			// An empty argument list leaves trigger false and returns false.
			bool[] flg = new bool[commands.Length];
			// Each command is checked three ways: the mapped pad button, its keyboard binding
			// (Circle also accepts Return), and the mouse check.
			for(int i=0; i<commands.Length; i++) {
				string inputName = GetInputName (commands[i]);
				flg[i] = Input.GetButtonDown (inputName)
					|| CheckKeyBoard (0, commands [i]) || CheckMouse (0, commands [i]);
			}
			bool trigger = false;
			for(int i=0; i<flg.Length; i++) {
				if(flg[i] == true) {
					trigger = true;
					break;
				}
			}
			// The first loop is only a cheap early exit. The result comes from
			// CheckTargetCommands, so GetButtonDown("Circle") is false on a frame where Square
			// also went down, and GetButtonDown("Circle", "Cross") is true only when both went
			// down in the same frame.
			if (trigger) {
				return CheckTargetCommands (0, commands);
			}
			return false;
		}

		// 引数で指定したボタンが押下されたときのみ
		public static bool GetButtonDownNotCheckPause(params string[] commands)
		{
			// Same steps as GetButtonDown without the pause guard, for callers that must react
			// while the game is paused.
			bool[] flg = new bool[commands.Length];
			for(int i=0; i<commands.Length; i++) {
				string inputName = GetInputName (commands[i]);
				flg[i] = Input.GetButtonDown (inputName)
					|| CheckKeyBoard (0, commands [i]) || CheckMouse (0, commands [i]);
			}
			bool trigger = false;
			for(int i=0; i<flg.Length; i++) {
				if(flg[i] == true) {
					trigger = true;
					break;
				}
			}
			if (trigger) {
				return CheckTargetCommands (0, commands);
			}
			return false;
		}

		// 引数で指定したボタンが押下中にずっと（押されている間ずっとTRUE）
		public static bool GetButton(params string[] commands)
		{
			// Held version using mode 1 throughout. Because of the exact-set match,
			// GetButton("LeftShoulder") is false on frames where Circle is also held.
			if (GameManager.IsPauseGame) {
				return false;
			}
			bool[] flg = new bool[commands.Length];
			for(int i=0; i<commands.Length; i++) {
				string inputName = GetInputName (commands[i]);
				flg[i] = Input.GetButton (inputName) || CheckKeyBoard (1, commands[i]) || CheckMouse (1, commands[i]);
			}
			bool trigger = false;
			for(int i=0; i<flg.Length; i++) {
				if(flg[i] == true) {
					trigger = true;
					break;
				}
			}
			if (trigger) {
				return CheckTargetCommands (1, commands);
			}
			return false;
		}

		// 引数で指定したボタンが押下を離したとき（ボタンが押されている間UP、離した瞬間TRUE）
		public static bool GetButtonUp(params string[] commands)
		{
			// Release version using mode 2. It is true on the frame the listed buttons are
			// released, provided no other button in the match set is released that same frame.
			if (GameManager.IsPauseGame) {
				return false;
			}
			bool[] flg = new bool[commands.Length];
			for(int i=0; i<commands.Length; i++) {
				string inputName = GetInputName (commands[i]);
				flg[i] = Input.GetButtonUp (inputName) || CheckKeyBoard (2, commands[i]) || CheckMouse (2, commands[i]);
			}
			bool trigger = false;
			for(int i=0; i<flg.Length; i++) {
				if(flg[i] == true) {
					trigger = true;
					break;
				}
			}
			if (trigger) {
				return CheckTargetCommands (2, commands);
			}
			return false;
		}

        // 同時押し一致判定
        private static bool CheckTargetCommands(int _no, params string[] commands) {
            if (commands.Length == 0) {
                return false;
            }
            // Collects every button from a fixed candidate list that acts in the requested mode
            // this frame, regardless of which names were asked for. The asked-for list must then
            // equal this set exactly.
            List<string> inputKeys = new List<string>();
            string inputName = null;
            int keyBorNo = 0;
            // _no selects the test: 0 for pressed this frame, 1 for held, 2 for released this
            // frame. The same code is passed to CheckKeyBoard and CheckMouse.
            switch (_no) {
                case 0 :
                    keyBorNo = 0;
                    // Each name is resolved through GetInputName so remapped pad buttons are
                    // matched under their logical name.
                    inputName = GetInputName("Circle");
                    // Only Circle and Cross consult the mouse check. The other candidates use pad
                    // and keyboard only.
                    if (Input.GetButtonDown(inputName) || CheckKeyBoard(keyBorNo, "Circle") || CheckMouse(keyBorNo, "Circle")) {
                        inputKeys.Add("Circle");
                    }
                    inputName = GetInputName("Cross");
                    if (Input.GetButtonDown(inputName) || CheckKeyBoard(keyBorNo, "Cross") || CheckMouse(keyBorNo, "Cross")) {
                        inputKeys.Add("Cross");
                    }
                    inputName = GetInputName("Square");
                    if (Input.GetButtonDown(inputName) || CheckKeyBoard(keyBorNo, "Square")) {
                        inputKeys.Add("Square");
                    }
                    inputName = GetInputName("Triangle");
                    if (Input.GetButtonDown(inputName) || CheckKeyBoard(keyBorNo, "Triangle")) {
                        inputKeys.Add("Triangle");
                    }
                    inputName = GetInputName("LeftShoulder");
                    if (Input.GetButtonDown(inputName) || CheckKeyBoard(keyBorNo, "LeftShoulder")) {
                        inputKeys.Add("LeftShoulder");
                    }
                    inputName = GetInputName("RightShoulder");
                    if (Input.GetButtonDown(inputName) || CheckKeyBoard(keyBorNo, "RightShoulder")) {
                        inputKeys.Add("RightShoulder");
                    }
                    inputName = GetInputName("Start");
                    if (Input.GetButtonDown(inputName) || CheckKeyBoard(keyBorNo, "Start")) {
                        inputKeys.Add("Start");
                    }
                    inputName = GetInputName("Select");
                    if (Input.GetButtonDown(inputName) || CheckKeyBoard(keyBorNo, "Select")) {
                        inputKeys.Add("Select");
                    }
                    // RightStickL/R have no pad button read here, only keyboard. Their inputName
                    // result is not used.
                    inputName = GetInputName("RightStickL");
                    if (CheckKeyBoard(keyBorNo, "RightStickL")) {
                        inputKeys.Add("RightStickL");
                    }
                    inputName = GetInputName("RightStickR");
                    if (CheckKeyBoard(keyBorNo, "RightStickR")) {
                        inputKeys.Add("RightStickR");
                    }
                    inputName = GetInputName("R3");
                    // The candidates are these eleven names. A command list that includes any
                    // other name, such as "L3" or "Up", can never match, so the call returns
                    // false.
                    if (Input.GetButtonDown(inputName) || CheckKeyBoard(keyBorNo, "R3")) {
                        inputKeys.Add("R3");
                    }
                    break;
                case 1 :
                    // The held-mode branch repeats the press branch with Input.GetButton and mode
                    // 1 for each candidate.
                    keyBorNo = 1;
                    inputName = GetInputName("Circle");
                    if (Input.GetButton(inputName) || CheckKeyBoard(keyBorNo, "Circle") || CheckMouse(keyBorNo, "Circle")) {
                        inputKeys.Add("Circle");
                    }
                    inputName = GetInputName("Cross");
                    if (Input.GetButton(inputName) || CheckKeyBoard(keyBorNo, "Cross") || CheckMouse(keyBorNo, "Cross")) {
                        inputKeys.Add("Cross");
                    }
                    inputName = GetInputName("Square");
                    if (Input.GetButton(inputName) || CheckKeyBoard(keyBorNo, "Square")) {
                        inputKeys.Add("Square");
                    }
                    inputName = GetInputName("Triangle");
                    if (Input.GetButton(inputName) || CheckKeyBoard(keyBorNo, "Triangle")) {
                        inputKeys.Add("Triangle");
                    }
                    inputName = GetInputName("LeftShoulder");
                    if (Input.GetButton(inputName) || CheckKeyBoard(keyBorNo, "LeftShoulder")) {
                        inputKeys.Add("LeftShoulder");
                    }
                    inputName = GetInputName("RightShoulder");
                    if (Input.GetButton(inputName) || CheckKeyBoard(keyBorNo, "RightShoulder")) {
                        inputKeys.Add("RightShoulder");
                    }
                    inputName = GetInputName("Start");
                    if (Input.GetButton(inputName) || CheckKeyBoard(keyBorNo, "Start")) {
                        inputKeys.Add("Start");
                    }
                    inputName = GetInputName("Select");
                    if (Input.GetButton(inputName) || CheckKeyBoard(keyBorNo, "Select")) {
                        inputKeys.Add("Select");
                    }
                    inputName = GetInputName("RightStickL");
                    if (CheckKeyBoard(keyBorNo, "RightStickL")) {
                        inputKeys.Add("RightStickL");
                    }
                    inputName = GetInputName("RightStickR");
                    if (CheckKeyBoard(keyBorNo, "RightStickR")) {
                        inputKeys.Add("RightStickR");
                    }
                    inputName = GetInputName("R3");
                    if (Input.GetButton(inputName) || CheckKeyBoard(keyBorNo, "R3")) {
                        inputKeys.Add("R3");
                    }
                    break;
                case 2 :
                    // The release-mode branch repeats the press branch with Input.GetButtonUp and
                    // mode 2 for each candidate.
                    keyBorNo = 2;
                    inputName = GetInputName("Circle");
                    if (Input.GetButtonUp(inputName) || CheckKeyBoard(keyBorNo, "Circle") || CheckMouse(keyBorNo, "Circle")) {
                        inputKeys.Add("Circle");
                    }
                    inputName = GetInputName("Cross");
                    if (Input.GetButtonUp(inputName) || CheckKeyBoard(keyBorNo, "Cross") || CheckMouse(keyBorNo, "Cross")) {
                        inputKeys.Add("Cross");
                    }
                    inputName = GetInputName("Square");
                    if (Input.GetButtonUp(inputName) || CheckKeyBoard(keyBorNo, "Square")) {
                        inputKeys.Add("Square");
                    }
                    inputName = GetInputName("Triangle");
                    if (Input.GetButtonUp(inputName) || CheckKeyBoard(keyBorNo, "Triangle")) {
                        inputKeys.Add("Triangle");
                    }
                    inputName = GetInputName("LeftShoulder");
                    if (Input.GetButtonUp(inputName) || CheckKeyBoard(keyBorNo, "LeftShoulder")) {
                        inputKeys.Add("LeftShoulder");
                    }
                    inputName = GetInputName("RightShoulder");
                    if (Input.GetButtonUp(inputName) || CheckKeyBoard(keyBorNo, "RightShoulder")) {
                        inputKeys.Add("RightShoulder");
                    }
                    inputName = GetInputName("Start");
                    if (Input.GetButtonUp(inputName) || CheckKeyBoard(keyBorNo, "Start")) {
                        inputKeys.Add("Start");
                    }
                    inputName = GetInputName("Select");
                    if (Input.GetButtonUp(inputName) || CheckKeyBoard(keyBorNo, "Select")) {
                        inputKeys.Add("Select");
                    }
                    inputName = GetInputName("RightStickL");
                    if (CheckKeyBoard(keyBorNo, "RightStickL")) {
                        inputKeys.Add("RightStickL");
                    }
                    inputName = GetInputName("RightStickR");
                    if (CheckKeyBoard(keyBorNo, "RightStickR")) {
                        inputKeys.Add("RightStickR");
                    }
                    inputName = GetInputName("R3");
                    if (Input.GetButtonUp(inputName) || CheckKeyBoard(keyBorNo, "R3")) {
                        inputKeys.Add("R3");
                    }
                    break;
                // An unknown mode returns false before any comparison.
                default :
                    return false;
            }
            // Count first, then membership. Together they demand the same set. A duplicated name
            // in commands makes the counts differ and fails.
            if (commands.Length != inputKeys.Count) {
                return false;
            }
            // Membership is checked for every command against the collected set. With equal counts
            // and no duplicates this gives set equality, for example ["Cross", "Circle"] matches
            // collected ["Circle", "Cross"].
            for (int i = 0; i < commands.Length; ++i) {
                bool isMatch = false;
                for (int j = 0; j < inputKeys.Count; ++j) {
                    if (commands[i] == inputKeys[j]) {
                        isMatch = true;
                        break;
                    }
                }
                if (!isMatch) {
                    return false;
                }
            }
            return true;
        }

        // キーボードによる入力チェック
        private static bool CheckKeyBoard(int _no, string _command) {
            // Maps a logical name to its key through keyBind and keyBoardSetting, then applies the
            // down/held/up test selected by _no. Any other _no returns false.
            InputManager inputManager = SingletonMonoBehaviour<InputManager>.Instance;
            if (_command == "Circle") {
                // Circle always also accepts Return in addition to its rebindable key, so
                // rebinding cannot remove Return.
                KeyCode enter = KeyCode.Return;
                // Despite its name, space holds the current rebindable Circle key, which defaults
                // to Space.
                KeyCode space = inputManager.keyBoardSetting[(int)InputKey.InputKey_Circle];
                if (_no == 0) {
                    return Input.GetKeyDown(enter) || Input.GetKeyDown(space);
                } else if (_no == 1) {
                    return Input.GetKey(enter) || Input.GetKey(space);
                } else if (_no == 2) {
                    return Input.GetKeyUp(enter) || Input.GetKeyUp(space);
                }
                return false;
            }
            // Names absent from keyBind, and slots whose key is None, both return false without
            // polling the keyboard.
            KeyCode key = KeyCode.None;
            if (inputManager.keyBind.ContainsKey(_command)) {
                key = inputManager.keyBoardSetting[(int)inputManager.keyBind[_command]];
            }
            if (key == KeyCode.None) {
                return false;
            }
            if (_no == 0) {
                return Input.GetKeyDown(key);
            } else if (_no == 1) {
                return Input.GetKey(key);
            } else if (_no == 2) {
                return Input.GetKeyUp(key);
            }
            return false;
        }

        // メウスによるの入力チェック
        private static bool CheckMouse(int _no, string _command) {
            return false;
        }

        // キーボードのキーコードをリセット
        public static void ResetKeyBoardSetting() {
            // Installs the default key layout through the singleton. Slot 0 and slots 16 to 31 are
            // not touched and keep KeyCode.None.
            SingletonMonoBehaviour<InputManager>.Instance.keyBoardSetting[(int)InputKey.InputKey_Circle] = KeyCode.Space;
            SingletonMonoBehaviour<InputManager>.Instance.keyBoardSetting[(int)InputKey.InputKey_Cross] = KeyCode.K;
            SingletonMonoBehaviour<InputManager>.Instance.keyBoardSetting[(int)InputKey.InputKey_Square] = KeyCode.H;
            SingletonMonoBehaviour<InputManager>.Instance.keyBoardSetting[(int)InputKey.InputKey_Triangle] = KeyCode.J;
            SingletonMonoBehaviour<InputManager>.Instance.keyBoardSetting[(int)InputKey.InputKey_R1] = KeyCode.I;
            SingletonMonoBehaviour<InputManager>.Instance.keyBoardSetting[(int)InputKey.InputKey_L1] = KeyCode.U;
            SingletonMonoBehaviour<InputManager>.Instance.keyBoardSetting[(int)InputKey.InputKey_Start] = KeyCode.Alpha1;
            SingletonMonoBehaviour<InputManager>.Instance.keyBoardSetting[(int)InputKey.InputKey_Select] = KeyCode.LeftControl;
            SingletonMonoBehaviour<InputManager>.Instance.keyBoardSetting[(int)InputKey.InputKey_RightStickR] = KeyCode.M;
            SingletonMonoBehaviour<InputManager>.Instance.keyBoardSetting[(int)InputKey.InputKey_RightStickL] = KeyCode.N;
            SingletonMonoBehaviour<InputManager>.Instance.keyBoardSetting[(int)InputKey.InputKey_Up] = KeyCode.W;
            SingletonMonoBehaviour<InputManager>.Instance.keyBoardSetting[(int)InputKey.InputKey_Down] = KeyCode.S;
            SingletonMonoBehaviour<InputManager>.Instance.keyBoardSetting[(int)InputKey.InputKey_Right] = KeyCode.D;
            SingletonMonoBehaviour<InputManager>.Instance.keyBoardSetting[(int)InputKey.InputKey_Left] = KeyCode.A;
            // R3's default key, like Select's LeftControl, lies outside the keys GetKeyCodeDown
            // scans, so it cannot be chosen again once rebound.
            SingletonMonoBehaviour<InputManager>.Instance.keyBoardSetting[(int)InputKey.InputKey_R3] = KeyCode.Delete;
        }

        // キーボードの入力をチェック
        public static KeyCode GetKeyCodeDown() {
            // アルファベット
            for (KeyCode i = KeyCode.A; i <= KeyCode.Z; ++i) {
                // Scan order decides the winner when several keys go down on one frame: letters A
                // to Z first, then digits 0 to 9, then Space.
                if (Input.GetKeyDown(i)) {
                    return i;
                }
            }
            // 数字
            for (KeyCode i = KeyCode.Alpha0; i <= KeyCode.Alpha9; ++i) {
                if (Input.GetKeyDown(i)) {
                    return i;
                }
            }
            // スペース
            if (Input.GetKeyDown(KeyCode.Space)) {
                return KeyCode.Space;
            }
            // Any other key, including Return, LeftControl or Delete, gives None, so
            // SetKeyBoardSetting(InputKey) ignores it.
            return KeyCode.None;
        }

        public static KeyCode GetKeyBoardSetting(InputKey inputKey) {
            // Casts to the int overload, which applies the range check.
            return GetKeyBoardSetting((int)inputKey);
        }

        public static KeyCode GetKeyBoardSetting(int inputKey) {
            // Only the upper bound is checked. An index at or past 32 gives None.
            if (inputKey >= SingletonMonoBehaviour<InputManager>.Instance.keyBoardSetting.Length) {
                return KeyCode.None;
            }
            return SingletonMonoBehaviour<InputManager>.Instance.keyBoardSetting[inputKey];
        }

        /// <summary>
        /// Call every frame while waiting for a key. It returns false until a scannable key goes
        /// down, then stores it.
        /// </summary>
        public static bool SetKeyBoardSetting(InputKey inputKey) {
            // Returning false on None lets a caller poll this every frame until a key goes down.
            KeyCode keyCode = GetKeyCodeDown();
            if (keyCode == KeyCode.None) {
                return false;
            }
            // Delegates to the two-argument overload, which swaps any other slot holding the same
            // key.
            SetKeyBoardSetting(inputKey, keyCode);
            return true;
        }

        /// <summary>
        /// Keeps keys unique: a slot already holding keyCode receives this slot's old key, so the
        /// two swap. For example, binding Cross to H when Square has H gives Square K. Only the
        /// first match is swapped.
        /// </summary>
        public static void SetKeyBoardSetting(InputKey inputKey, KeyCode keyCode) {
            // A None key is ignored, so a slot cannot be cleared through this method.
            if (keyCode == KeyCode.None) {
                return;
            }
            for (int i = 0; i < (int)InputKey.InputKey_Max; ++i) {
                if (i == (int)inputKey) {
                    continue;
                }
                // Slot i gets this slot's old key. If this slot held None, slot i becomes None and
                // loses its key.
                if (SingletonMonoBehaviour<InputManager>.Instance.keyBoardSetting[i] == keyCode) {
                    SingletonMonoBehaviour<InputManager>.Instance.keyBoardSetting[i] =
                        SingletonMonoBehaviour<InputManager>.Instance.keyBoardSetting[(int)inputKey];
                    break;
                }
            }
            // Written last, after the swap has read the old value of this slot.
            SingletonMonoBehaviour<InputManager>.Instance.keyBoardSetting[(int)inputKey] = keyCode;
        }

        // パッドのキーコードをリセット
        public static void ResetPadSetting() {
            //PSボタンの配置が違うので、ENだけ別処理
            if (GameManager.Language == LANGUAGE.EN) {
                // Under EN the logical Circle and Cross slots point at the opposite Unity buttons.
                // GetInputName("Circle") then returns "Cross" and the reverse.
                SingletonMonoBehaviour<InputManager>.Instance.padSetting[(int)InputKey.InputKey_Circle] = "Cross";
                SingletonMonoBehaviour<InputManager>.Instance.padSetting[(int)InputKey.InputKey_Cross] = "Circle";
            } else {
                SingletonMonoBehaviour<InputManager>.Instance.padSetting[(int)InputKey.InputKey_Circle] = "Circle";
                SingletonMonoBehaviour<InputManager>.Instance.padSetting[(int)InputKey.InputKey_Cross] = "Cross";
            }
            // Directional slots are left unset here, so GetPadSetting returns empty for them and
            // GetButtonNameDown skips them.
            SingletonMonoBehaviour<InputManager>.Instance.padSetting[(int)InputKey.InputKey_Square] = "Square";
            SingletonMonoBehaviour<InputManager>.Instance.padSetting[(int)InputKey.InputKey_Triangle] = "Triangle";
            SingletonMonoBehaviour<InputManager>.Instance.padSetting[(int)InputKey.InputKey_R1] = "RightShoulder";
            SingletonMonoBehaviour<InputManager>.Instance.padSetting[(int)InputKey.InputKey_L1] = "LeftShoulder";
            SingletonMonoBehaviour<InputManager>.Instance.padSetting[(int)InputKey.InputKey_Start] = "Start";
            SingletonMonoBehaviour<InputManager>.Instance.padSetting[(int)InputKey.InputKey_Select] = "Select";
            SingletonMonoBehaviour<InputManager>.Instance.padSetting[(int)InputKey.InputKey_RightStickR] = "RightStickR";
            SingletonMonoBehaviour<InputManager>.Instance.padSetting[(int)InputKey.InputKey_RightStickL] = "RightStickL";
            // L3 has no slot and is read by its raw name.
            SingletonMonoBehaviour<InputManager>.Instance.padSetting[(int)InputKey.InputKey_R3] = "R3";
        }

        // パッドのキーコード取得
        private static string GetButtonNameDown() {
            // Polls only the Unity buttons currently named in padSetting, in slot order. A rebind
            // can therefore choose among existing names only, and the first slot whose button went
            // down wins.
            string name = string.Empty;
            for (int i = 0; i < (int)InputKey.InputKey_Max; ++i) {
                // Null and empty slots are skipped, so Input.GetButtonDown is never called with an
                // empty name.
                if (OtherExtention.IsNullOrEmpty(SingletonMonoBehaviour<InputManager>.Instance.padSetting[i])) {
                    continue;
                }
                if (Input.GetButtonDown(SingletonMonoBehaviour<InputManager>.Instance.padSetting[i])) {
                    name = SingletonMonoBehaviour<InputManager>.Instance.padSetting[i];
                    break;
                }
            }
            return name;
        }

        public static string GetPadSetting(InputKey inputKey) {
            return GetPadSetting((int)inputKey);
        }

        /// <summary>
        /// Out-of-range and unset slots both return empty, so callers need only one test.
        /// </summary>
        public static string GetPadSetting(int inputKey) {
            // A negative index is not handled here; only indexes at or past the array length are
            // caught.
            if (inputKey >= SingletonMonoBehaviour<InputManager>.Instance.padSetting.Length) {
                return string.Empty;
            }
            if (OtherExtention.IsNullOrEmpty(SingletonMonoBehaviour<InputManager>.Instance.padSetting[inputKey])) {
                return string.Empty;
            }
            return SingletonMonoBehaviour<InputManager>.Instance.padSetting[inputKey];
        }

        /// <summary>
        /// Poll each frame like SetKeyBoardSetting. The names listed below are refused, so they
        /// keep their current slots.
        /// </summary>
        public static bool SetPadSetting(InputKey inputKey) {
            // Returns false while nothing bound is pressed, so a caller can keep polling until a
            // usable button arrives.
            string buttonName = GetButtonNameDown();
            if (OtherExtention.IsNullOrEmpty(buttonName)) {
                return false;
            }
            //"Select"は動かないので除く処理追加
            if (buttonName == "Select" ||buttonName =="R3" ||buttonName == "RightStickR" || buttonName == "RightStickL") {
                return false;
            }


            SetPadSetting(inputKey, buttonName);
            return true;
        }

        /// <summary>
        /// Same swap rule as the keyboard version. Unset slots are skipped so a null cannot match.
        /// </summary>
        public static void SetPadSetting(InputKey inputKey, string inputName) {
            if (OtherExtention.IsNullOrEmpty(inputName)) {
                return;
            }
            for (int i = 0; i < (int)InputKey.InputKey_Max; ++i) {
                if (i == (int)inputKey) {
                    continue;
                }
                if (OtherExtention.IsNullOrEmpty(SingletonMonoBehaviour<InputManager>.Instance.padSetting[i])) {
                    continue;
                }
                // Example with the non-EN defaults: SetPadSetting(InputKey_Circle, "Cross") finds
                // "Cross" in the Cross slot and gives that slot "Circle", then stores "Cross" in
                // the Circle slot.
                if (SingletonMonoBehaviour<InputManager>.Instance.padSetting[i] == inputName) {
                    SingletonMonoBehaviour<InputManager>.Instance.padSetting[i] =
                        SingletonMonoBehaviour<InputManager>.Instance.padSetting[(int)inputKey];
                    break;
                }
            }
            // Written after the swap loop, which has already copied this slot's old name into the
            // slot it displaced.
            SingletonMonoBehaviour<InputManager>.Instance.padSetting[(int)inputKey] = inputName;
        }

        /// <summary>
        /// <para>バイブレーションセット</para>
        /// 第1引数 : モーターの強さ。範囲は0.0fから1.0f
        /// 第2引数 : モーターの強さ。範囲は0.0fから1.0f
        /// 第3引数 : バイブレーションが止まる秒数。範囲は0.0f～Common.VIBRATION_TIME_MAX
        /// </summary>
        public static void SetVibration(float smallMotor, float bigMotor, float time) {
            // Vibration needs SystemInfo.supportsVibration. The time is capped at
            // Common.VIBRATION_TIME_MAX with a warning, and values below the cap pass through
            // unchanged.
            float vibrationTime = 0.0f;
            // 携帯機にvibrationがないため
            // エディタテストでも移植のためのチェック
            if (!SystemInfo.supportsVibration) {
                Debug.Log("バイブレーションに対応していません。");
                return;
            }
            if (time > Common.VIBRATION_TIME_MAX) {
                Debug.LogWarning(Common.VIBRATION_TIME_MAX + "秒以上は振動できません。" + Common.VIBRATION_TIME_MAX + "秒にセットします。");
                vibrationTime = Common.VIBRATION_TIME_MAX;
            }
            else {
                vibrationTime = time;
            }
            InputManager inputManager = SingletonMonoBehaviour<InputManager>.Instance;
            // バイブオプションがONならバイブ開始
            if (inputManager.isVibrationOption) {
                // Each call starts a new coroutine. All running coroutines share m_isVibration, so
                // one StopVibration ends every one of them.
                inputManager.StartCoroutine(CoroutineVibration(smallMotor, bigMotor, vibrationTime));
            }
            else {
                Debug.Log("バイブ機能はOFFになっています。");
            }
        }

        /// <summary>
        /// バイブレーションを実行
        /// </summary>
        /// <param name="smallMotor">高音モーターの振動</param>
        /// <param name="bigMotor">低音モーターの振動</param>
        /// <param name="time">バイブの継続秒数</param>
        /// <returns></returns>
        public static IEnumerator CoroutineVibration(float smallMotor, float bigMotor, float time) {
            InputManager inputManager = SingletonMonoBehaviour<InputManager>.Instance;
            float nowTime = 0.0f;
            // The flag is shared, so setting it here also keeps alive any older coroutine that has
            // not yet seen a false value.
            inputManager.m_isVibration = true;
            while (true) {
                // While paused the motors are stopped each frame and the elapsed time does not
                // advance.
                if (Pauser.isPause) {
                    // StopVibration clears m_isVibration, so after the pause ends the flag check
                    // below breaks the loop. The vibration ends rather than resuming.
                    StopVibration();
                    yield return 0;
                    continue;
                }
                // Another StopVibration call clears this flag, which ends the loop early.
                if (!inputManager.m_isVibration) {
                    break;
                }
                // The motors are driven again on every unpaused frame with the same strengths
                // until time runs out or the flag is cleared.
                Vibration(smallMotor, bigMotor);
                // Elapsed time is counted after driving the motor, so at least one frame of
                // vibration runs even when time is 0.
                nowTime += Time.deltaTime;
                if (nowTime >= time) {
                    StopVibration();
                    break;
                }
                yield return 0;
            }
        }

        private static void Vibration(float smallMotor, float bigMotor) {
            Debug.Log("PS3・PS4以外には対応していません。");
        }

        /// <summary>
        /// バイブ解除
        /// </summary>
        public static void StopVibration() {
            // Only clears the shared flag. Running coroutines stop at their next flag check, and
            // nothing here drives the motors to zero.
            InputManager inputManager = SingletonMonoBehaviour<InputManager>.Instance;
            // 携帯機にvibrationがないため
            // エディタテストでも移植のためのチェック
            if (!SystemInfo.supportsVibration) {
                Debug.Log("バイブレーションに対応していません。");
                return;
            }
            inputManager.m_isVibration = false;
        }
    }
}
