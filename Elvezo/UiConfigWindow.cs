/*
 * Drives a settings window with five rows (language, screen mode, resolution, controller guide and
 * a play-game entry), each selectable by stick or D-pad. Up and down move the cursor with a
 * press-then-repeat delay, left and right step the value of the current row, and every Set method
 * validates its argument, moves that row's cursor and writes the result straight to GameManager.
 * Open runs a coroutine that loads the current GameManager values without sound and then fades in;
 * Close saves the config, closes the help window and fades out. The isOpening, isOpen and
 * isClosing flags keep Update from reading input except while fully open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Elvezo
{
    public class UiConfigWindow : UiBaseWindow
    {
        /// <summary>
        /// Button objects whose positions the row cursors jump to, each array indexed by its
        /// matching enum value (LANGUAGE_BUTTON, SCREEN, RESO, CONTROLLER).
        /// </summary>
        [SerializeField]
        GameObject[]						languageButton;
        [SerializeField]
        GameObject[]						screenButton;
        [SerializeField]
        GameObject[]						resoButton;
        [SerializeField]
        GameObject[]						controllerButton;
        /// <summary>
        /// One cursor per ITEM, indexed by its value; index 4 is the play-game cursor, which
        /// SetCursor also shows or hides.
        /// </summary>
        [SerializeField]
        GameObject[]						cursor;
        /// <summary>
        /// Labels filled by SetText, one per TEXT_ID in enum order.
        /// </summary>
        [SerializeField]
        Text[]								text;
        /// <summary>
        /// Resolution labels in RESO order; InitializeCoroutine greys those taller than the screen
        /// allows.
        /// </summary>
        [SerializeField]
        Text[]								resoText;
        [SerializeField]
        Image								iconDefaultPad;
        [SerializeField]
        Image								iconDefaultKey;

        private 		ITEM				item;
        private			LANGUAGE_BUTTON		language;

        private 		SCREEN				screen				= SCREEN.WINDOW;
        private 		RESO				reso				= RESO.RESO_720;
        private 		CONTROLLER			controller			= CONTROLLER.PAD;

        /// <summary>
        /// Seconds left before a held up or down input steps the cursor again; it counts down only
        /// while a direction is held.
        /// </summary>
        private			float				cursorTime			= 0;
        private			CURSOR_STATE		cursorState			= CURSOR_STATE.WAIT;

        private	bool	isOpening							= false;
        private	bool	isClosing							= false;
        private	bool	isOpen								= false;
        /// <summary>
        /// Also true during the opening and closing fades, so Open refuses to start again until
        /// CloseCoroutine has finished.
        /// </summary>
        public	bool	IsOpen
        {
            get { return isOpen || isOpening || isClosing; }
        }

        // 画面の最大高さ
        private int maxHeight = 540;

        private	Color	tempColor							= new Color( 0, 0, 0, 0 );

        /// <summary>
        /// Runs its body once; later calls end at once because createdUi is already set.
        /// </summary>
        public	IEnumerator InitializeCoroutine()
        {
            if ( createdUi )
            {
                yield break;
            }

            CheckProcessingTime( "ConfigWindow" );

            createdUiObj	= null;
            createdUi		= true;

            // 設定可能な解像度を取得
            maxHeight = Common.GetScreenHeightMax();
            // Heights in RESO order, and resoText needs at least five entries. E.g. with maxHeight
            // 1080 the 2160 and 1440 labels turn grey while the others keep their colour.
            int[] resos = { 2160, 1440, 1080, 720, 540 };
            for ( int i = 0; i < 5; ++i )
            {
                if ( resos[ i ] > maxHeight )
                {
                    resoText[ i ].color = UiCommon.color_Gray02;
                }
            }

            while ( !createdUi )
            {
                yield return new UnityEngine.WaitForEndOfFrame();
            }

            CheckProcessingTime( "ConfigWindow" );
        }

        /// <summary>
        /// Loads two variants of the same icon texture: the call with false gives the sprite for
        /// iconDefaultPad and the call with true the one for iconDefaultKey, so each guide has its
        /// own icon.
        /// </summary>
        public	void Awake()
        {
            string textureName		= "ui_pc_r3";
            string padName			= UiCommon.ChangeTextureName( textureName, false );
            string keyName			= UiCommon.ChangeTextureName( textureName, true );

            Sprite padSprite		= UiCommon.GetSprite( padName );
            Sprite keySprite		= UiCommon.GetSprite( keyName );

            iconDefaultPad.sprite	= padSprite;
            iconDefaultKey.sprite	= keySprite;
        }

        public	void Update()
        {
            // Input is read only when the window is fully open and no help or system selection
            // window is on top.
            if ( !isOpen || isOpening || isClosing )
            {
                return;
            }

            if ( GuiManager.IsShowingConfigHelp )
            {
                return;
            }

            if ( GuiManager.IsShowingSystemSelectWindow )
            {
                return;
            }

            // R3 asks for confirmation before resetting to defaults, with the message id chosen by
            // the current language row, and ConfirmDefault receives the answer. Returning skips
            // cursor and value handling for this frame.
            if ( InputManager.GetButtonDown( "R3" ) )
            {
                // 初期設定の確認
                string		messageStr		= string.Empty;
                string		mID				= language == LANGUAGE_BUTTON.ENGLISH ? "SYS328" : "SYS299";
                ParameterManager.GetUIMessageData( mID, out messageStr );
                GuiManager.OpenConfigDefaultConfirmWindow( messageStr, ConfirmDefault );

                // SEを再生
                SoundManager.PlaySE( 3, AudioPlayerCri.seCategory.seCategoryMain );
                return;
            }

            //---------------------------------------------------------------
            // カーソルの移動
            //---------------------------------------------------------------

            bool		isStickInput			= false;

            ITEM nextItem		= item;
            // A fresh up press wraps from LANGUAGE to PLAY_GAME; the held-repeat branch below
            // steps only when cursorTime has run out, and it stops at LANGUAGE instead of
            // wrapping.
            if ( InputManager.GetLeftStick( InputManager.JOYSTICK.NOW_INPUT_UP )		|| InputManager.IsDpadUp )
            {
                isStickInput	= true;

                nextItem		= ( ITEM )nextItem - 1;
                if ( nextItem < ITEM.LANGUAGE )
                {
                    nextItem	= ITEM.PLAY_GAME;
                }
            }
            else if ( InputManager.GetLeftStick( InputManager.JOYSTICK.INPUT_UP, true )	|| InputManager.IsDpadUpRepeat )
            {
                isStickInput	= true;

                if ( cursorTime <= 0 )
                {
                    nextItem = ( ITEM )nextItem - 1;
                    if ( nextItem < ITEM.LANGUAGE )
                    {
                        nextItem = ITEM.LANGUAGE;
                    }
                }
            }

            // The same holds for down: a fresh press wraps from PLAY_GAME to LANGUAGE, and a held
            // repeat stops at PLAY_GAME. When fresh up and down presses both register in one
            // frame, they cancel and the cursor stays.
            if ( InputManager.GetLeftStick( InputManager.JOYSTICK.NOW_INPUT_DOWN )		|| InputManager.IsDpadDown )
            {
                isStickInput	= true;

                nextItem		= ( ITEM )nextItem + 1;
                if ( nextItem > ITEM.PLAY_GAME )
                {
                    nextItem	= ITEM.LANGUAGE;
                }
            }
            else if ( InputManager.GetLeftStick( InputManager.JOYSTICK.INPUT_DOWN, true )	|| InputManager.IsDpadDownRepeat )
            {
                isStickInput	= true;

                if ( cursorTime <= 0 )
                {
                    nextItem = ( ITEM )nextItem + 1;
                    if ( nextItem > ITEM.PLAY_GAME )
                    {
                        nextItem = ITEM.PLAY_GAME;
                    }
                }
            }

            // After a move, the next repeat waits ContentSelectSpeed_First the first time and
            // ContentSelectSpeed_Second afterwards, so holding a direction gives one step, a first
            // pause, then steps at the second interval. The return keeps left, right and the
            // buttons from acting in the same frame as a move.
            if ( item != nextItem )
            {
                SetItem( nextItem );

                switch ( cursorState )
                {
                    case CURSOR_STATE.WAIT:
                        cursorTime		= UiCommon.ContentSelectSpeed_First;
                        cursorState		= CURSOR_STATE.REPEAT;
                        break;
                    case CURSOR_STATE.REPEAT:
                        cursorTime		= UiCommon.ContentSelectSpeed_Second;
                        break;
                }

                return;
            }

            // Releasing both directions resets the delay, so the next hold starts again from the
            // first pause.
            if ( !isStickInput )
            {
                cursorTime		= UiCommon.ContentSelectSpeed_First;
                cursorState		= CURSOR_STATE.WAIT;
            }
            else
            {
                cursorTime		-= Time.deltaTime;
            }

            //---------------------------------------------------------------
            // 設定変更
            //---------------------------------------------------------------

            // 左
            if ( InputManager.GetLeftStick( InputManager.JOYSTICK.NOW_INPUT_LEFT )		|| InputManager.IsDpadLeft )
            {
                // Unlike up and down, there is no repeat branch here. Stepping past either end is
                // not wrapped, because the Set methods reject the out-of-range value: ENGLISH
                // minus 1 gives -1 and nothing happens. PLAY_GAME has no value, so left and right
                // do nothing on that row.
                switch ( item )
                {
                    case ITEM.LANGUAGE:
                        SetLanguage( ( LANGUAGE_BUTTON )language - 1 );
                        break;
                    case ITEM.SCREEN:
                        SetScreen( ( SCREEN )screen - 1 );
                        break;
                    case ITEM.RESO:
                        SetReso( ( RESO )reso - 1 );
                        break;
                    case ITEM.CONTROLLER:
                        SetController( ( CONTROLLER )controller - 1 );
                        break;
                }
            }
            // 右
            else if ( InputManager.GetLeftStick( InputManager.JOYSTICK.NOW_INPUT_RIGHT )	|| InputManager.IsDpadRight )
            {
                switch ( item )
                {
                    case ITEM.LANGUAGE:
                        SetLanguage( ( LANGUAGE_BUTTON )language + 1 );
                        break;
                    case ITEM.SCREEN:
                        SetScreen( ( SCREEN )screen + 1 );
                        break;
                    case ITEM.RESO:
                        SetReso( ( RESO )reso + 1 );
                        break;
                    case ITEM.CONTROLLER:
                        SetController( ( CONTROLLER )controller + 1 );
                        break;
                }
            }

            //---------------------------------------------------------------
            // 決定
            //---------------------------------------------------------------

            // 決定
            else if ( InputManager.GetButtonDown( "Circle" ) )
            {
                // Left, right, Circle and Cross form one else-if chain, so at most one of them
                // acts per frame. On CONTROLLER, Circle opens the help window; on PLAY_GAME it
                // closes this window; other rows ignore it.
                switch ( item )
                {
                    case ITEM.CONTROLLER:
                        GuiManager.OpenConfigHelpWindow( true );

                        // SEを再生
                        SoundManager.PlaySE( 3, AudioPlayerCri.seCategory.seCategoryMain );
                        break;
                    case ITEM.PLAY_GAME:
                        Close();
                        break;
                }
            }
            // キャンセル
            else if ( InputManager.GetButtonDown( "Cross" ) )
            {
                // Cancel only moves the cursor to the play-game row, with the move sound; Circle
                // is still needed there to close.
                SetItem( ITEM.PLAY_GAME );
            }
        }

        //-----------------------------------------------------------

        public void Open()
        {
            if ( IsOpen )
            {
                return;
            }

            // Run through GameManager rather than this component, because the window's own
            // GameObject may still be inactive; it is activated inside the coroutine.
            GameManager.StartIE( OpenCoroutine() );
        }

        private IEnumerator OpenCoroutine()
        {
            gameObject.SetActive( true );

            // The cursor starts on the play-game row. Every setter below passes false, so loading
            // the stored values plays no sound, though each still writes its value back to
            // GameManager.
            SetItem( ITEM.PLAY_GAME, false );

            // 言語
            if ( GameManager.Language == LANGUAGE.EN )
            {
                SetLanguage( ( LANGUAGE_BUTTON )LANGUAGE_BUTTON.ENGLISH, false );
            }
            else
            {
                SetLanguage( ( LANGUAGE_BUTTON )LANGUAGE_BUTTON.JAPANESE, false );
            }

            // スクリーン
            if ( GameManager.IsFullScreen )
            {
                SetScreen( ( SCREEN )SCREEN.FULL, false );
            }
            else
            {
                SetScreen( ( SCREEN )SCREEN.WINDOW, false );
            }

            // 解像度
            RESO[]		resos = { RESO.RESO_1080, RESO.RESO_720, RESO.RESO_540, RESO.RESO_1440, RESO.RESO_2160 };
            // This table maps the int value of GameManager.DisplaySize, in the order 1080, 720,
            // 540, 1440, 2160, to RESO, and SetReso's displaySizes table maps back, so the two
            // must stay in step. reso is assigned first because SetReso checks the current value
            // when the requested height doesn't fit: stored 2160 with maxHeight 1440 is refused,
            // the current value is too tall as well, and the fallback picks RESO_1440.
            reso											= resos[ ( int )GameManager.DisplaySize ];
            SetReso( reso, false );

            // 操作方法
            if ( GameManager.IsKeyboardGuide )
            {
                SetController( ( CONTROLLER )CONTROLLER.KEYBOARD, false );
            }
            else
            {
                SetController( ( CONTROLLER )CONTROLLER.PAD, false );
            }

            yield return GameManager.StartIE( OpenFade() );
        }

        private IEnumerator OpenFade()
        {
            // isOpening blocks input and a second Open during the fade, and CloseCoroutine waits
            // for it to clear before fading out.
            isOpening				= true;
            {
                yield return StartCoroutine( fade.ColorAlphaFadeCoroutine( 0.3f, tempColor, 1 ) );
            }
            isOpening				= false;

            isOpen					= true;
        }


        //-----------------------------------------------------------

        private void SetItem( ITEM _item, bool isPlaySE = true )
        {
            // Each move re-runs SetCursor, which restarts the cursor animations and plays the move
            // sound unless it is silenced.
            item		= _item;
            SetCursor( isPlaySE );
        }

        private void SetLanguage( LANGUAGE_BUTTON _language, bool isPlaySE = true )
        {
            // Out-of-range values are ignored rather than clamped, which is how left and right
            // stop at the ends.
            if ( _language < LANGUAGE_BUTTON.ENGLISH || LANGUAGE_BUTTON.MAX <= _language )
            {
                return;
            }

            language										= _language;

            // The row's cursor takes the selected button's world position.
            cursor[ ( int )ITEM.LANGUAGE ].transform.position = languageButton[ ( int )language ].transform.position;
            SetCursor( isPlaySE );

            // Maps the button back to the GameManager LANGUAGE value, so the change takes effect
            // at once, and SetText then reloads every label in the new language.
            int			_ = language == LANGUAGE_BUTTON.ENGLISH ? ( int )LANGUAGE.EN : ( int )LANGUAGE.JP;
            GameManager.Language							= ( LANGUAGE )_;

            SetText();
        }

        private void SetScreen( SCREEN _screen, bool isPlaySE = true )
        {
            if ( _screen < SCREEN.FULL || SCREEN.MAX <= _screen )
            {
                return;
            }

            screen											= _screen;

            cursor[ ( int )ITEM.SCREEN ].transform.position	= screenButton[ ( int )screen ].transform.position;
            SetCursor( isPlaySE );

            GameManager.IsFullScreen						= ( screen == SCREEN.FULL ) ? true : false;
        }

        private void SetReso( RESO _reso, bool isPlaySE = true )
        {
            if ( _reso < RESO.RESO_2160 || RESO.MAX <= _reso )
            {
                return;
            }

            // Heights in RESO order. A request taller than maxHeight is refused; if the current
            // value is also too tall, the first height that fits, the tallest allowed, is set
            // silently instead, and if none fits nothing changes. E.g. maxHeight 1080 with a
            // request for RESO_1440 while at RESO_720 leaves RESO_720.
            int[]				resos	= new int[] { 2160, 1440, 1080, 720, 540 };

            if ( resos[ ( int )_reso ] > maxHeight )
            {
                if ( resos[ ( int )reso ] > maxHeight )
                {
                    for ( int i = 0; i < 5; ++i )
                    {
                        if ( resos[ i ] <= maxHeight )
                        {
                            SetReso( ( RESO )i, false );
                            break;
                        }
                    }
                }

                return;
            }

            reso											= _reso;

            cursor[ ( int )ITEM.RESO ].transform.position	= resoButton[ ( int )reso ].transform.position;
            SetCursor( isPlaySE );

            // Same order as RESO, so reso indexes it directly.
            GameManager.GameDisplaySize[]		displaySizes	= new GameManager.GameDisplaySize[] {
                GameManager.GameDisplaySize.DisplaySize_2160p,
                GameManager.GameDisplaySize.DisplaySize_1440p,
                GameManager.GameDisplaySize.DisplaySize_1080p,
                GameManager.GameDisplaySize.DisplaySize_720p,
                GameManager.GameDisplaySize.DisplaySize_540p
            };
            GameManager.DisplaySize							= displaySizes[ ( int )reso ];
        }

        private void SetController( CONTROLLER _controller, bool isPlaySE = true )
        {
            if ( _controller < CONTROLLER.KEYBOARD || CONTROLLER.MAX <= _controller )
            {
                return;
            }

            controller													= _controller;

            cursor[ ( int )ITEM.CONTROLLER ].transform.position			= controllerButton[ ( int )controller ].transform.position;
            SetCursor( isPlaySE );

            GameManager.IsKeyboardGuide									= ( controller == CONTROLLER.KEYBOARD ) ? true : false;

            // Called after IsKeyboardGuide is set, so it sees the new guide.
            GuiManager.UpdateButtonIcon();
        }

        /// <summary>
        /// Restarts the cursor animation from its first frame on every row, then lets only the
        /// cursor of the selected item play and leaves the others frozen at that frame; cursor must
        /// hold at least five entries, each with an Animator.
        /// </summary>
        private void SetCursor(
            bool isPlaySE = true )
        {
            for ( int i = 0; i < cursor.Length; ++i )
            {
                Animator		animator		= cursor[ i ].GetComponent<Animator>();
                animator.Play( "ui_camite_cur_01", 0, 0.0f );

                if ( i == ( int )item )
                {
                    animator.speed				= 1;
                }
                else
                {
                    animator.speed				= 0;
                }
            }

            // The play-game cursor is visible only while its row is selected; the other row
            // cursors stay visible and only stop animating.
            cursor[ 4 ].SetActive( ( item == ITEM.PLAY_GAME ) );

            if ( isPlaySE )
            {
                SoundManager.PlaySE( 2, AudioPlayerCri.seCategory.seCategoryMain );
            }
        }

        /// <summary>
        /// Fills all TEXT_ID.MAX labels, twelve of them, from the message ids for the current
        /// language.
        /// </summary>
        private void SetText()
        {
            string		messageStr		= string.Empty;
            for ( int i = 0; i < ( int )TEXT_ID.MAX; ++i )
            {
                ParameterManager.GetUIMessageData( GetTextID( i ), out messageStr );
                text[ i ].text			= messageStr;
            }
        }

        private enum TEXT_ID
        {
            /// <summary>
            /// Label order for text[] and for the id tables in GetTextID.
            /// </summary>
            CONFIG			= 0,
            LANGUAGE		= 1,
            ENGLISH			= 2,
            JAPANESE		= 3,
            SCREEN			= 4,
            RESO			= 5,
            CONTROLLER		= 6,
            KEYBOARD		= 7,
            PAD				= 8,
            END				= 9,
            DEFAULT			= 10,
            KEY_CONFIG		= 11,
            MAX
        }

        private string GetTextID( TEXT_ID textID )
        {
            return GetTextID( ( int )textID );
        }

        /// <summary>
        /// Both tables hold one id per TEXT_ID in enum order, so a new TEXT_ID needs an entry in
        /// each before SetText can index it.
        /// </summary>
        private string GetTextID( int textID )
        {
            if ( language == LANGUAGE_BUTTON.ENGLISH )
            {
                string[]		m		= { "SYS302", "SYS303", "SYS304", "SYS269", "SYS306", "SYS307", "SYS308", "SYS310", "SYS309", "SYS326", "SYS327", "SYS335" };
                return m[ textID ];
            }
            else
            {
                string[]		m		= { "SYS266", "SYS267", "SYS304", "SYS269", "SYS270", "SYS273", "SYS279", "SYS281", "SYS280", "SYS297", "SYS298", "SYS332" };
                return m[ textID ];
            }
        }

        /// <summary>
        /// Callback for the default-reset confirmation: it resets only when the flag is true and
        /// returns true in either case.
        /// </summary>
        private bool ConfirmDefault( bool _isFlag )
        {
            if ( _isFlag )
            {
                SetDefaultSetting();
            }

            return true;
        }

        // 初期設定にリセット
        private void SetDefaultSetting()
        {
            // The defaults are English, window mode, 720 and pad, set silently and each written to
            // GameManager. If 720 exceeds maxHeight, the request is refused and the current
            // resolution kept, unless that one is too tall too, in which case the tallest fitting
            // one is chosen.
            SetLanguage( LANGUAGE_BUTTON.ENGLISH, false );
            SetScreen( SCREEN.WINDOW, false );
            SetReso( RESO.RESO_720, false );
            SetController( CONTROLLER.PAD, false );
        }

        //-----------------------------------------------------------

        public	void Close()
        {
            // Allowed while opening as well as while open. isClosing stops Update at once, and the
            // config is saved before the fade begins.
            if ( !isOpen && !isOpening )
            {
                return;
            }

            isClosing												= true;

            // SEを再生
            SoundManager.PlaySE( 4, AudioPlayerCri.seCategory.seCategoryMain );

            // セーブ
            GameManager.SaveConfig();

            // ヘルプ画面を閉じる
            GuiManager.CloseConfigHelpWindow();

            GameManager.StartIE( CloseCoroutine() );
        }

        private IEnumerator CloseCoroutine()
        {
            // Lets a running open fade finish before fading out, so the two fades never overlap.
            while ( isOpening )
            {
                yield return new UnityEngine.WaitForEndOfFrame();
            }
            {
                yield return StartCoroutine( fade.ColorAlphaFadeCoroutine( 0.3f, tempColor, 0 ) );
            }
            // The object is deactivated only after the fade, and the flags are cleared last, so
            // IsOpen stays true until the window is gone.
            gameObject.SetActive( false );

            isOpen													= false;
            isClosing												= false;
            isShowing												= false;
        }

        /// <summary>
        /// UIの生成
        /// </summary>
        /// <returns></returns>
        private IEnumerator CreateUiCoroutine()
        {
            // Loads the ui_config_0001 resource under the UiConfigHelpWindow parent on the front
            // root; createdUi is set only when an object came back, and the reference is then
            // dropped.
            string parentName = "UiConfigHelpWindow";

            createdUiObj = null;
            yield return GameManager.StartIE( CreateUiObjFromResCoroutine( "ui_config_0001", parentName, null, true, UI_ROOT_TYPE.FRONT ) );
            if ( createdUiObj == null )
            {
                yield break;
            }
            createdUiObj = null;
            createdUi = true;
        }

        //-----------------------------------------------------------
        private enum ITEM
        {
            /// <summary>
            /// Values double as cursor indices and set the row order; up decreases the value toward
            /// LANGUAGE.
            /// </summary>
            LANGUAGE		= 0,
            SCREEN			= 1,
            RESO			= 2,
            CONTROLLER		= 3,
            PLAY_GAME		= 4,
            MAX
        }

        private enum LANGUAGE_BUTTON
        {
            ENGLISH			= 0,
            JAPANESE		= 1,
            MAX
        }

        private enum SCREEN
        {
            FULL			= 0,
            WINDOW			= 1,
            MAX
        }

        private enum RESO
        {
            /// <summary>
            /// Order matches the height tables, resoButton and resoText, from index 0 at 2160 down
            /// to index 4 at 540.
            /// </summary>
            RESO_2160		= 0,
            RESO_1440		= 1,
            RESO_1080		= 2,
            RESO_720		= 3,
            RESO_540		= 4,
            MAX
        }

        private enum CONTROLLER
        {
            KEYBOARD		= 0,
            PAD				= 1,
            MAX
        }

        private enum CURSOR_STATE
        {
            /// <summary>
            /// WAIT until the first move of a hold and REPEAT afterwards; the state selects which
            /// delay follows a move.
            /// </summary>
            WAIT,
            REPEAT,
            MAX
        }
    }
}
