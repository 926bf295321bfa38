/*
 * Runs a controller-configuration window that shows the current pad and keyboard button
 * assignments and lets the player reassign them. Open fades the window in and starts in one of two
 * states: a read-only info state, where Select switches to editing, or the edit state directly.
 * Update sends input to the current state, but only once the fade has finished. In the edit state,
 * each frame tries these in turn: KeyAssign, the R3 reset prompt, cursor movement, the
 * pad/keyboard column toggle, then confirming on OK. The CURSOR order links the cursors,
 * padAssign, keyAssign, icon-name and input-key arrays by index; confirming saves the config and
 * either closes the window or returns to info.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace Elvezo
{
    /// <summary>
    /// ヘルプウィンドウ.
    /// </summary>
    public class UiConfigHelpWindow : UiBaseWindow
    {
        [SerializeField]
        private GameObject helpWindow;
        [SerializeField]
        private GameObject guideWindow;
        [SerializeField]
        private Text[] text;
        [SerializeField]
        private GameObject[] padAssign;
        [SerializeField]
        private GameObject[] keyAssign;
        [SerializeField]
        private GameObject[] cursors;
        [SerializeField]
        private Image iconDefaultPad;
        [SerializeField]
        private Image iconDefaultKey;
        [SerializeField]
        private Image iconQuitKey;
        [SerializeField]
        private Image iconQuitPadStart;
        [SerializeField]
        private Image iconQuitPadBack;
        [SerializeField]
        private GameObject buttonOK;
        [SerializeField]
        private Image iconGuidePad;
        [SerializeField]
        private Image iconGuideKey;

		/// <summary>
		/// Remembers whether Open was asked for edit mode directly; EndEdit reads it to decide
		/// between closing the window and dropping back to the info state.
		/// </summary>
		private bool		isEnableEdit_				= false;

		/// <summary>
		/// Chooses which per-frame handler Update runs; it is only changed through ChangeState,
		/// which also shows or hides the help panel.
		/// </summary>
		private STATE		state_						= STATE.INFO;
        /// <summary>
        /// Selects which column the cursor sits in and which assign function KeyAssign calls;
        /// MoveCursor uses it to pick padAssign or keyAssign positions.
        /// </summary>
        private CONTROLLER	controller_					= CONTROLLER.PAD;
        /// <summary>
        /// Index into cursors, padAssign, keyAssign and the KeyAssign input table; OK is the row
        /// without an assignable key.
        /// </summary>
        private CURSOR		cursor_						= CURSOR.UP;
        /// <summary>
        /// Seconds left before a held direction moves the cursor again; it is counted down only
        /// while a direction is held without a move.
        /// </summary>
        private float		cursorTime_					= 0.0f;
		/// <summary>
		/// WAIT means the next move uses the longer first delay, REPEAT means moves come at the
		/// second delay.
		/// </summary>
		private CURSOR_STATE cursorState_				= CURSOR_STATE.WAIT;

		/// <summary>
		/// Set after a successful assignment so that the following edit frame handles no input at
		/// all.
		/// </summary>
		private bool		isWaitUpdate_				= false;

		/// <summary>
		/// Opening and closing are true only while their fade coroutines run; Update ignores input
		/// during both, and Open refuses to start while any of the three flags is set.
		/// </summary>
		private bool		isOpening_					= false;
		private bool		isClosing_					= false;
		private bool		isOpen_						= false;
		/// <summary>
		/// Tracks the help panel separately from helpWindow.activeSelf so SetActiveHelpWindow can
		/// skip only when both already agree.
		/// </summary>
		private bool		isOpenHelp_					= false;

		/// <summary>
		/// True while the editable help panel is shown, which follows the EDIT state.
		/// </summary>
		public bool IsOpenHelp
		{
			get
			{
				return isOpenHelp_;
			}
		}

        /// <summary>
        /// Colour handed to both the opening and closing fades along with their target alpha.
        /// </summary>
        Color tempColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);

		/// <summary>
		/// 生成.
		/// </summary>
		public IEnumerator InitializeCoroutine()
		{
			// Once createdUi is set, later calls return at once, so initialisation runs a single
			// time.
			if( createdUi == true )
			{
				yield break;
			}
			
			// The two identically labelled CheckProcessingTime calls bracket the setup work.
			CheckProcessingTime("ConfigHelpWindow");
			
			createdUiObj = null;
			
			createdUi	= true;
			while( createdUi == false )
			{
				yield return new WaitForEndOfFrame();
			}
			
			CheckProcessingTime("ConfigHelpWindow");
		}


        /// <summary>
        /// 起動.
        /// </summary>
        public void Awake()
        {
            // PADデフォルト
            string sourceName = "ui_pc_r3";
            // The bool argument picks the keyboard variant of an icon name when true and the pad
            // variant when false; the same convention is used in SetImage.
            string padName	= UiCommon.ChangeTextureName( sourceName, false );
            string keyName = UiCommon.ChangeTextureName( sourceName, true );
            iconDefaultPad.sprite	= UiCommon.GetSprite( padName );
            iconDefaultKey.sprite	= UiCommon.GetSprite( keyName );

            // 終了
            {
                string exitKeyName = "ui_pc_keyboard_escape";
                // The size is looked up from the target image and the icon name before the sprite
                // is assigned, so the rect fits that particular icon.
                Vector2 size = UiCommon.GetButtonIconSize( iconQuitKey, exitKeyName );
                iconQuitKey.rectTransform.sizeDelta	= size;
                iconQuitKey.sprite						= UiCommon.GetSprite( exitKeyName );

                // Pad back-button quit icon uses the single-argument name conversion, unlike the
                // default and guide icons, which pass an explicit pad/keyboard flag.
                string exitPadName = UiCommon.ChangeTextureName( "ui_pc_back" );
                size = UiCommon.GetButtonIconSize( iconQuitPadBack, exitPadName );
                iconQuitPadBack.rectTransform.sizeDelta	= size;
                iconQuitPadBack.sprite						= UiCommon.GetSprite( exitPadName );
            }
            
            // あそび方
            sourceName = "ui_pc_back";
            padName	= UiCommon.ChangeTextureName( sourceName, false );
            keyName = UiCommon.ChangeTextureName( sourceName, true );
            iconGuidePad.sprite	= UiCommon.GetSprite( padName );
            iconGuideKey.sprite	= UiCommon.GetSprite( keyName );
        }

        /// <summary>
        /// 更新.
        /// </summary>
        public void Update()
        {
            // Input is ignored until OpenFade sets isOpen_ and while either fade runs, so a press
            // during the 0.3 second fade does nothing.
            if( isOpen_ == false || isOpening_ == true || isClosing_ == true )
            {
                return;
			}

			// A system selection window on top takes the input, so this window skips the whole
			// frame.
			if( GuiManager.IsShowingSystemSelectWindow == true ){
				return;
			}

            switch( state_ )
            {
            case STATE.INFO:
                UpdateInfo();
                break;
            case STATE.EDIT:
                UpdateEdit();
                break;
			}
        }

        /// <summary>
        /// 情報表示更新.
        /// </summary>
        public void UpdateInfo()
        {
            // In the info state only Select is read; it opens the editable help panel through
            // ChangeState.
            if( InputManager.GetButtonDown( "Select" ) == true )
            {
				// 決定音
                SoundManager.PlaySE( 3, AudioPlayerCri.seCategory.seCategoryMain );
                
                ChangeState( STATE.EDIT );
            }
		}

        /// <summary>
        /// 編集更新.
        /// </summary>
        public void UpdateEdit()
        {
			//ウィンドウが開いた時はキーアサインの更新は行わないようにする
			if (isWaitUpdate_ == true) {
				// Consumes the frame after a successful assignment and clears the flag, so the
				// next frame resumes normal handling.
				isWaitUpdate_ = false;
				return;
			}

			// アサイン変更.
			if( KeyAssign () == true )
			{
				// After an assignment the repeat delay is reset to the first delay, so a direction
				// held afterwards waits the full first delay before moving.
				isWaitUpdate_ = true;
				// 入力スピード初期化
				cursorTime_ = UiCommon.ContentSelectSpeed_First;
				return;
			}

			// デフォルト設定.
			if( InputManager.GetButtonDown( "R3" ) == true )
			{
                // デフォルトに戻す
	            string str = string.Empty;
                // The confirmation text comes from a different message table for English;
                // ConfirmDefault receives the player's answer.
                string msgId = (GameManager.Language == LANGUAGE.EN) ? "SYS328" : "SYS299";
                ParameterManager.GetUIMessageData( msgId, out str );

	            GuiManager.OpenConfigDefaultConfirmWindow(str, ConfirmDefault);

				// 決定音.
				SoundManager.PlaySE( 3, AudioPlayerCri.seCategory.seCategoryMain );
				return;
			}

			// カーソル更新.
			{
				// isKeyDown records that any up or down input is present, so the timer below
				// counts down even on frames where the cursor does not move yet.
				bool isKeyDown	= false;
				CURSOR cursor	= cursor_;

				if( InputManager.GetLeftStick( InputManager.JOYSTICK.NOW_INPUT_UP, true )
					|| InputManager.IsDpadUp == true		)
				{
					isKeyDown = true;
					// A fresh up press wraps: from UP it goes to OK, the last row.
					cursor--;
					if( cursor < CURSOR.UP )
					{
						cursor = CURSOR.OK;
					}
				}
				else if( (InputManager.GetLeftStick( InputManager.JOYSTICK.INPUT_UP, true )
						|| InputManager.IsDpadUpRepeat == true ) )
				{
					isKeyDown = true;
					
					// A held up only steps once the repeat timer has run out, and it stops at UP
					// instead of wrapping, so holding up never jumps to OK.
					if( cursorTime_ <= 0.0f )
					{
						cursor--;
						if( cursor < CURSOR.UP )
						{
							cursor = CURSOR.UP;
						}
					}
				}

				if( InputManager.GetLeftStick( InputManager.JOYSTICK.NOW_INPUT_DOWN, true )
					|| InputManager.IsDpadDown == true	)
				{
					isKeyDown = true;
					// A fresh down press wraps from OK back to UP; if up and down arrive in the
					// same frame, this runs after the up step.
					cursor++;
					if( (int)cursor > (int)CURSOR.OK )
					{
						cursor = CURSOR.UP;
					}
				}
				else if( (InputManager.GetLeftStick( InputManager.JOYSTICK.INPUT_DOWN, true )
						|| InputManager.IsDpadDownRepeat == true ) )
				{
					isKeyDown = true;
					
					if( cursorTime_ <= 0.0f )
					{
						cursor++;
						// A held down stops at OK rather than wrapping; the >= test and the
						// assignment to OK give the same result as clamping.
						if( (int)cursor >= (int)CURSOR.OK )
						{
							cursor = CURSOR.OK;
						}
					}
				}

				// Example: pressing and holding down moves once on the press, sets the first delay
				// and switches to REPEAT; the held frames then subtract deltaTime until the timer
				// reaches zero, move again and reload with the second delay.
				if( cursor != cursor_ )
				{
					// カーソル移動
					SetCursor( cursor );
					// 入力スピード更新
					switch( cursorState_ )
					{
					case CURSOR_STATE.WAIT:
						cursorTime_		= UiCommon.ContentSelectSpeed_First;
						cursorState_	= CURSOR_STATE.REPEAT;
						break;
					case CURSOR_STATE.REPEAT:
						cursorTime_		= UiCommon.ContentSelectSpeed_Second;
						break;
					}
					return;
				}
				else if( isKeyDown == false )
				{
					// 入力スピード
					cursorTime_ = UiCommon.ContentSelectSpeed_First;
					cursorState_ = CURSOR_STATE.WAIT;
				}
				else
				{
					// Only reached while a direction is held but the cursor stayed put, so the
					// timer does not drop on the frame a move happens.
					cursorTime_ -= Time.deltaTime;
				}
			}

			// コントローラ更新.
			if( cursor_ != CURSOR.OK )
			{
				// Column switching is blocked on the OK row, which belongs to neither column.
				CONTROLLER controller = controller_;				

				if( InputManager.GetLeftStick( InputManager.JOYSTICK.NOW_INPUT_LEFT, true )
					|| InputManager.IsDpadLeft == true	)
				{
					// With only PAD and KEYBOARD, stepping left and stepping right both toggle
					// between them; pressing both in one frame toggles twice and leaves the column
					// unchanged.
					if( controller == CONTROLLER.PAD )
                    {
                        controller = CONTROLLER.KEYBOARD;
                    }
                    else
                    {
                        controller--;
                    }
				}
				
				if( InputManager.GetLeftStick( InputManager.JOYSTICK.NOW_INPUT_RIGHT, true )
					|| InputManager.IsDpadRight == true	)
				{
					if( controller == CONTROLLER.KEYBOARD )
                    {
                        controller = CONTROLLER.PAD;
                    }
                    else
                    {
                        controller++;
                    }
				}

				// SetController moves the cursor to the same row in the other column and plays the
				// move sound.
				if( controller != controller_ )
				{
                    // コントローラ更新
                    SetController( controller );
					return;
				}
			}

			// 終了.
			if( InputManager.GetButtonDown( "Circle" ) == true )
            {
				// Circle finishes editing only when the cursor is on OK; on other rows it does
				// nothing here.
				if( cursor_ == CURSOR.OK )
				{
					EndEdit();
					return;
				}
			}
		}

        /// <summary>
        /// 開く.
        /// </summary>
        /// <param name="isEdit">編集可能にするか.</param>
        public void Open( bool isEdit = false )
        {
            // Any open, opening or closing state makes the call a no-op, so Open cannot restart a
            // running fade.
            if( isOpen_ == true
			|| isOpening_ == true
			|| isClosing_ == true)
            {
                return;
            }

			gameObject.SetActive(true);
            // Edit mode hides the guide window and goes straight to the editable panel; info mode
            // shows the guide and keeps the panel hidden.
            isEnableEdit_ = isEdit;
			if( isEnableEdit_ == true )
			{
				guideWindow.SetActive( false );
				ChangeState( STATE.EDIT );
			}
			else
			{
				guideWindow.SetActive( true );
				ChangeState( STATE.INFO );
			}

		    // The fade coroutine is started through GameManager; isOpen_ becomes true only when it
		    // ends.
		    GameManager.StartIE( OpenFade() );
        }

		/// <summary>
		/// 開く.
		/// </summary>
		private IEnumerator OpenFade()
		{
            isOpening_	= true;

            // Fades to alpha 1 over 0.3 seconds; Update stays blocked until this finishes.
            yield return StartCoroutine( fade.ColorAlphaFadeCoroutine( 0.3f, tempColor, 1 ) );

            isOpening_			= false;
            isOpen_				= true;
		}

		/// <summary>
		/// ステート変更.
		/// </summary>
		/// <param name="_state">ステート.</param>
		private void ChangeState( STATE _state )
		{
			// The state is set before the panel is toggled, so code run by SetActiveHelpWindow
			// already sees the new state.
			state_ = _state;
			switch( state_ )
			{
			case STATE.INFO:
				SetActiveHelpWindow( false );
				break;
			case STATE.EDIT:
				SetActiveHelpWindow( true );
				break;
			default:
				break;
			}
		}

        /// <summary>
        /// 終了.
        /// </summary>
        private void EndEdit()
        {
			// 決定音.
			SoundManager.PlaySE( 4, AudioPlayerCri.seCategory.seCategoryMain );

            // ボタンアイコン更新
            GuiManager.UpdateButtonIcon();
            // Button icons are refreshed and the config saved on every confirm, whether the window
            // then closes or returns to info.
            GameManager.SaveConfig();

			// A window opened for editing closes on confirm; one opened in info mode returns to
			// the info state with the panel hidden.
			if( isEnableEdit_ == true )
			{
				Close ();
			}
			else
			{
				ChangeState( STATE.INFO );
			}
		}

        /// <summary>
        /// ヘルプウィンドウ開閉.
        /// </summary>
        /// <param name="isActive">開くか.</param>
        private void SetActiveHelpWindow( bool isActive )
        {
            // Skips only when both the GameObject and the flag already match the request, so a
            // panel whose flag and active state disagree is still refreshed.
            if( helpWindow.activeSelf == isActive && isOpenHelp_ == isActive)
            {
                return;
            }

            // Each time the panel opens, the cursor is placed on OK and the column is chosen from
            // GameManager.IsKeyboardGuide, both without sound; texts and icons are then reloaded.
            if( isActive == true )
            {	
                //アクティブ処理
                SetActiveCursor( true );
                // 初期コントローラ表示
                SetController( GameManager.IsKeyboardGuide ? CONTROLLER.KEYBOARD : CONTROLLER.PAD, false );
                // テキスト更新
                SetText();
                //画像更新
                SetImage();
            }
            helpWindow.SetActive( isActive );
            isOpenHelp_ = isActive;
        }

        /// <summary>
        /// テキスト設定.
        /// </summary>
        private void SetText()
        {
            // Fills text[i] for every TEXT_ID entry below MAX (19 of them), so text needs at least
            // that many elements in TEXT_ID order.
            for( int i = 0; i < (int)TEXT_ID.MAX; ++i )
            {
                string str = string.Empty;
                ParameterManager.GetUIMessageData( GetTextID( i ), out str );

                text[i].text = str;
            }
        }

        //画像のアサイン
        private void SetImage()
        {
            // Indices 0 to 12 follow the CURSOR order from UP to LEFT_ROTATE, so padAssign and
            // keyAssign must not hold more than these 13 entries.
            string[] sourceNames = new string[] {
                "ui_pc_dir_up", "ui_pc_dir_right", "ui_pc_dir_left", "ui_pc_dir_down", "ui_pc_circle", "ui_pc_ｘ", "ui_pc_triangle", "ui_pc_square", "ui_pc_r", "ui_pc_l", "ui_pc_start",
                "ui_pc_r3_r", "ui_pc_r3_l"
            };

			//padAssign画像の設定
			for( int i = 0; i < padAssign.Length; ++i )
			{
                Image icon = padAssign[i].GetComponent<Image>();
                // Entries without an Image component are skipped, leaving that slot unchanged.
                if( icon == null )
                {
                    continue;
                }

                string iconName		= UiCommon.ChangeTextureName( sourceNames[i], false );
                Vector2 size		= UiCommon.GetButtonIconSize( icon, iconName );

                icon.rectTransform.sizeDelta	= size;
				icon.sprite						= UiCommon.GetSprite( iconName );
			}

            // keyAssign画像の設定
			for( int i = 0; i < keyAssign.Length; ++i )
			{
                Image icon = keyAssign[i].GetComponent<Image>();
                if( icon == null )
                {
                    continue;
                }
                
                // Same base names as the pad column, converted with the keyboard flag.
                string iconName		= UiCommon.ChangeTextureName( sourceNames[i], true );
                Vector2 size		= UiCommon.GetButtonIconSize( icon, iconName );

                icon.rectTransform.sizeDelta	= size;
				icon.sprite						= UiCommon.GetSprite( iconName );
			}

            // 終了
            {
                // The pad start quit icon is refreshed here rather than in Awake, so it follows
                // the current assignment after each change or reset.
                string exitPadName	= UiCommon.ChangeTextureName( "ui_pc_start" );
                Vector2 size		= UiCommon.GetButtonIconSize( iconQuitPadStart, exitPadName );

                iconQuitPadStart.rectTransform.sizeDelta	= size;
                iconQuitPadStart.sprite					= UiCommon.GetSprite( exitPadName );
            }
        }

        /// <summary>
        /// テキストID取得.
        /// </summary>
        /// <returns>テキストID</returns>
        private string GetTextID( TEXT_ID textID )
        {
            // Forwards to the int overload using the enum's position, so TEXT_ID order must match
            // the id tables.
            return GetTextID( (int)textID );
        }

        /// <summary>
        /// テキストID取得.
        /// </summary>
        /// <returns>テキストID</returns>
        private string GetTextID( int textID )
        {
            // Each call builds the table for the current language; both tables have 19 entries in
            // TEXT_ID order, and an index outside 0 to 18 throws IndexOutOfRangeException.
            if( GameManager.Language == LANGUAGE.EN )
            {
                string[] idArray = new string[]
                {
                    "SYS309",	    // PAD
                    "SYS310",	    // KEYBOARD
                    "SYS313",	    // DECIDE
                    "SYS314",	    // CANCEL
                    "SYS315",	    // MENU
                    "SYS316",	    // ELVEZO
                    "SYS317",	    // TAB_RIGHT
                    "SYS318",	    // TAB_LEFT
                    "SYS319",	    // PAUSE
                    "SYS320",	    // UP
                    "SYS321",	    // RIGHT
                    "SYS322",	    // LEFT
                    "SYS323",		// DOWN
                    "SYS324",		// RIGHT_ROTATE
                    "SYS325",	    // LEFT_ROTATE
                    "SYS327",	    // DEFAULT
                    "SYS329",		// INFO

					"SYS331",		// QUIT
					
					"SYS300"		// END
 
               };

			    return idArray[textID];
            }
            else
            {
                string[] idArray = new string[]
                {
                    "SYS280",	    // PAD
                    "SYS281",	    // KEYBOARD
                    "SYS284",	    // DECIDE
                    "SYS285",	    // CANCEL
                    "SYS286",	    // MENU
                    "SYS287",	    // ELVEZO
                    "SYS288",	    // TAB_RIGHT
                    "SYS289",	    // TAB_LEFT
                    "SYS290",	    // PAUSE
                    "SYS291",	    // UP
                    "SYS292",	    // RIGHT
                    "SYS293",	    // LEFT
                    "SYS294",		// DOWN
                    "SYS295",		// RIGHT_ROTATE
                    "SYS296",	    // LEFT_ROTATE
                    "SYS298",	    // DEFAULT
                    "SYS301",		// INFO

					"SYS330",		// QUIT
					
					"SYS300"		// END
                };

			    return idArray[textID];
            }
        }

		/// <summary>
		/// カーソル設定.
		/// </summary>
		/// <param name="_cursor">カーソル.</param>
		private void SetCursor( CURSOR _cursor, bool isPlaySE = true )
		{
			// The field is updated before MoveCursor, which reads cursor_ to decide which cursor
			// object to show and where.
			cursor_ = _cursor;
			MoveCursor();

			// 選択移動レバー音
			// 選択移動ナンバリング音
			if( isPlaySE == true )
			{
				SoundManager.PlaySE( 2, AudioPlayerCri.seCategory.seCategoryMain );
			}
		}

        /// <summary>
        /// カーソル移動.
        /// </summary>
        private void MoveCursor()
        {
            // Only the cursor object at index cursor_ stays visible, so cursors needs an entry for
            // every row including OK.
            for( int i = 0; i < cursors.Length; ++i )
            {
                if( i == (int)cursor_ )
                {
					cursors[i].SetActive( true );

                    // The OK cursor keeps its own position; the others are moved onto the assign
                    // icon of the same index in the active column.
                    if( cursor_ != CURSOR.OK )
                    {
                        Vector3 pos;

                        // カーソルの移動
                        if( controller_ == CONTROLLER.PAD )
                        {
                            pos = padAssign[i].transform.position;
                        }
                        else
                        {
                            pos = keyAssign[i].transform.position;
                        }

                        cursors[i].transform.position = pos;
                    }

					SetCursorColor();
				}
                else
                {
                    cursors[i].SetActive( false );
                }
			}
        }

		/// <summary>
		/// カーソル開閉.
		/// </summary>
		/// <param name="isActive">開くか.</param>
		private void SetActiveCursor( bool isActive )
		{
			if( isActive == true )
			{
				// カーソルはOKの位置に置いておく
				SetCursor( CURSOR.OK, false );
			}
			else
			{
				for( int i = 0; i < cursors.Length; ++i )
				{
					cursors[i].SetActive( false );
				}
			}
		}

		/// <summary>
		/// カーソルの色の設定.
		/// </summary>
		private void SetCursorColor()
		{
			// Only the direction and rotate rows are tinted, the same six that KeyAssign refuses
			// to change for the pad.
			if( cursor_ == CURSOR.UP ||
				cursor_ == CURSOR.RIGHT ||
				cursor_ == CURSOR.LEFT ||
				cursor_ == CURSOR.DOWN ||
				cursor_ == CURSOR.RIGHT_ROTATE ||
				cursor_ == CURSOR.LEFT_ROTATE
			){
				Image icon = cursors[(int)cursor_].GetComponent<Image>();
				if( icon == null )
				{
					return;
				}
				
				// Pad rows get a grey tint and keyboard rows a blue tint, so the colour changes
				// with the column.
				if( controller_ == CONTROLLER.PAD )
				{
					icon.color = new Color (0.2509804f, 0.2509804f, 0.2509804f, 1.0f);
				}
				else
				{
					icon.color = new Color (0f, 0.7490196f, 1.0f, 1f);
				}
			}
		}

        /// <summary>
        /// コントローラ設定.
        /// </summary>
        /// <param name="_controller">コントローラタイプ.</param>
        private void SetController( CONTROLLER _controller, bool isPlaySE = true )
        {
            // Set before MoveCursor so the cursor jumps to the same row in the newly chosen
            // column.
            controller_ = _controller;
			MoveCursor();

            // 選択移動レバー音
			// 選択移動ナンバリング音
			if( isPlaySE == true )
			{
                SoundManager.PlaySE( 2, AudioPlayerCri.seCategory.seCategoryMain );
            }
        }

        /// <summary>
        /// キーアサイン.
        /// </summary>
        private bool KeyAssign()
        {
            // The OK row has no key to assign, matching InputKey_Invalid in the table below.
            if( cursor_ == CURSOR.OK )
            {
                return false;
            }

			bool retflg = false;

			// Indexed by cursor_; its order must match the CURSOR enum up to OK.
			InputManager.InputKey[] inputKey_ = new InputManager.InputKey[]
			{
				InputManager.InputKey.InputKey_Up,				//CURSOR.UP
				InputManager.InputKey.InputKey_Right,			//CURSOR.RIGHT
				InputManager.InputKey.InputKey_Left,			//CURSOR.LEFT
				InputManager.InputKey.InputKey_Down,			//CURSOR.DOWN
				InputManager.InputKey.InputKey_Circle,			//CURSOR.DECIDE
				InputManager.InputKey.InputKey_Cross,			//CURSOR.CANCEL
				InputManager.InputKey.InputKey_Triangle,		//CURSOR.MENU
				InputManager.InputKey.InputKey_Square,			//CURSOR.ELVEZO
				InputManager.InputKey.InputKey_R1,				//CURSOR.TAB_RIGHT
				InputManager.InputKey.InputKey_L1,				//CURSOR.TAB_LEFT
				InputManager.InputKey.InputKey_Start,			//CURSOR.PAUSE
				InputManager.InputKey.InputKey_RightStickR,		//CURSOR.RIGHT_ROTATE
				InputManager.InputKey.InputKey_RightStickL,		//CURSOR.LEFT_ROTATE
				InputManager.InputKey.InputKey_Invalid			//CURSOR.OK
			};
			
			// On the pad, direction and rotate bindings are fixed and return false before any
			// assign call; the keyboard accepts every row except OK.
			if( controller_ == CONTROLLER.PAD )
			{
				//Up,Right,Left,Down,RightRotate,LeftRotateの変更を受け付けない
				if( cursor_ == CURSOR.UP			||
					cursor_ == CURSOR.DOWN			||
					cursor_ == CURSOR.RIGHT			||
					cursor_ == CURSOR.LEFT			||
					cursor_ == CURSOR.RIGHT_ROTATE	||
					cursor_ == CURSOR.LEFT_ROTATE
				){
				    return false;
				}
				retflg = InputManager.SetPadSetting( inputKey_[(int)cursor_] );
			}
			else
			{
				retflg = InputManager.SetKeyBoardSetting( inputKey_[(int)cursor_] );
			}
			
			// A true result counts as a new binding: icons for both columns are reloaded and
			// UpdateEdit then skips a frame.
			if( retflg == true )
			{
				SetImage ();

				// キーアサイン設定音
				SoundManager.PlaySE( 3, AudioPlayerCri.seCategory.seCategoryMain );
			}

			return retflg;
        }

		/// <summary>
		/// デフォルト設定.
		/// </summary>
		private bool ConfirmDefault( bool _isFlag )
		{
			// Runs as the callback of the confirm dialog opened on R3; only an affirmative answer
			// resets, and the method returns true either way.
			if( _isFlag == true )
			{
				SetDefaultSetting();
			}

			return true;
		}

		/// <summary>
		/// デフォルトセット.
		/// </summary>
		private void SetDefaultSetting()
		{
            // キーコンフィグ情報をデフォルトに戻す
            InputManager.ResetPadSetting();
            // Both the pad and keyboard bindings are reset together, then the icons are reloaded;
            // texts need no refresh.
            InputManager.ResetKeyBoardSetting();

            // ヘルプウィンドウ更新
            SetImage();
		}

        /// <summary>
        /// 閉じる.
        /// </summary>
        public void Close()
        {
            // Close is accepted during opening as well as when open; CloseCoroutine then waits for
            // the opening fade to finish.
            if( isOpen_ == false && isOpening_ == false )
            {
                return;
            }
			            
			// Setting this blocks Update input and any Open call until CloseCoroutine clears it.
			isClosing_ = true;
			
			GameManager.StartIE( CloseCoroutine() );
        }
		
        /// <summary>
        /// 閉じる.
        /// </summary>
        private IEnumerator CloseCoroutine()
        {
			// Waiting here stops the closing fade from overlapping an opening fade that is still
			// running.
			while( isOpening_ == true )
			{
				yield return new WaitForEndOfFrame();
			}

            // Fades to alpha 0 over 0.3 seconds before anything is hidden.
            yield return StartCoroutine( fade.ColorAlphaFadeCoroutine( 0.3f, tempColor, 0 ) );
            
            // ウィンドウ非アクティブへ
            SetActiveHelpWindow( false );
            // The panel is hidden first, which also clears isOpenHelp_, then the whole object is
            // deactivated and the open, closing and showing flags are reset.
            gameObject.SetActive( false );
            isOpen_				= false;
            isClosing_			= false;
            isShowing			= false;
        }

        /// <summary>
        /// 入力コントローラ.
        /// </summary>
        private enum CONTROLLER
        {
            /// <summary>
            /// With only these two values, the left/right handling in UpdateEdit toggles between
            /// them.
            /// </summary>
            PAD,            // PAD
            KEYBOARD,       // KEYBOARD

            MAX,
        }
		/// <summary>
		/// カーソル.
		/// </summary>
		private enum CURSOR
		{
			/// <summary>
			/// The order is shared by index with cursors, padAssign, keyAssign, the icon-name list
			/// and the KeyAssign input table.
			/// </summary>
			UP,				// 上
			RIGHT,			// 右
			LEFT,			// 左
			DOWN,			// 下
			DECIDE,			// 決定
			CANCEL,			// キャンセル
			MENU,			// メニューを開く
			ELVEZO,		// Elvezoを起動する
			TAB_RIGHT,		// 時継の図鑑を開く
			TAB_LEFT,		// 絆の図鑑を開く
			PAUSE,			// ポーズ
			RIGHT_ROTATE,	// 右回転
			LEFT_ROTATE,	// 左回転
			/// <summary>
			/// OK is the last row and the wrap target for pressing up from UP; it has no key
			/// binding.
			/// </summary>
			OK,				// OK
			
			MAX,
		}
		
		private enum CURSOR_STATE
		{
			/// <summary>
			/// WAIT applies the first repeat delay on the next move; REPEAT applies the second.
			/// </summary>
			WAIT,
			REPEAT,
			MAX
		}
        /// <summary>
        /// 状態.
        /// </summary>
        private enum STATE
        {
            /// <summary>
            /// INFO waits for Select, while EDIT shows the help panel and takes assignment input.
            /// </summary>
            INFO,		// 情報確認
            EDIT,		// 編集

            MAX,
        }

        /// <summary>
        /// The order must match both language tables in GetTextID and the text array.
        /// </summary>
        private enum TEXT_ID
        {
            PAD,            // PAD
            KEYBOARD,       // KEYBOARD
            DECIDE,         // DECIDE
            CANCEL,         // CANCEL
            MENU,           // MENU
            ELVEZO,        // ELVEZO
            TAB_RIGHT,      // TAB_RIGHT
            TAB_LEFT,       // TAB_LEFT
            PAUSE,          // PAUSE
            UP,             // UP
            RIGHT,          // RIGHT
            LEFT,           // LEFT
            DOWN,           // DOWN
            RIGHT_ROTATE,   // RIGHT_ROTATE
            LEFT_ROTATE,    // LEFT_ROTATE
            DEFAULT,        // DEFAULT
            INFO,			// INFO
            QUIT,			// QUIT

            END,            // 以下余白を空けるため

            MAX,
        }
    }
}
