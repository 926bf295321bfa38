/*
 * Builds and drives the camp options screen: a selection panel whose rows in slots 0 to 6 edit
 * saved settings, a description panel that shows the name and help text of the focused row, and a
 * square-button guide that offers a reset of the options. UiCampConfigWindow creates or
 * initialises both UiCampConfigCommon panels, and each panel initialises its UiCampConfigChoice
 * rows with a back-reference to the window. Stick or d-pad input flows from the window's Update
 * through UiCampConfigCommon.ChoiceLogic to the focused row. Each left or right step writes every
 * slot back through SaveDataManager and refreshes sound volume. Reset goes the other way, loading
 * saved values into the rows.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Elvezo
{
    public static class UiConfigExt
    {
        /// <summary>
        /// Looks up a category's display name by message key. A category outside the switch returns
        /// an empty string, because the out argument replaces result only in the cases that call
        /// the lookup.
        /// </summary>
        public static string ToName(this UiConfigCategory _category)
        {
            string result = string.Empty;
            switch (_category)
            {
                case UiConfigCategory.Atb:
                    ParameterManager.GetUIMessageData("CFG01", out result);
                    break;

                case UiConfigCategory.BattleCursor:
                    ParameterManager.GetUIMessageData("CFG04", out result);
                    break;

                case UiConfigCategory.BattleHelp:
                    ParameterManager.GetUIMessageData("CFG09", out result);
                    break;

                case UiConfigCategory.Bgm:
                    ParameterManager.GetUIMessageData("CFG12", out result);
                    break;

                case UiConfigCategory.Se:
                    ParameterManager.GetUIMessageData("CFG13", out result);
                    break;

                case UiConfigCategory.Voice:
                    ParameterManager.GetUIMessageData("CFG14", out result);
                    break;

                case UiConfigCategory.PlayerVoice:
                    ParameterManager.GetUIMessageData("CFG15", out result);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Works like ToName but uses the help-text keys, which the description panel shows under
        /// the title.
        /// </summary>
        public static string ToAbout(this UiConfigCategory _category)
        {
            string result = string.Empty;
            switch (_category)
            {
                case UiConfigCategory.Atb:
                    ParameterManager.GetUIMessageData("CFG20", out result);
                    break;

                case UiConfigCategory.BattleCursor:
                    ParameterManager.GetUIMessageData("CFG21", out result);
                    break;

                case UiConfigCategory.BattleHelp:
                    ParameterManager.GetUIMessageData("CFG22", out result);
                    break;

                case UiConfigCategory.Bgm:
                    ParameterManager.GetUIMessageData("CFG23", out result);
                    break;

                case UiConfigCategory.Se:
                    ParameterManager.GetUIMessageData("CFG24", out result);
                    break;

                case UiConfigCategory.Voice:
                    ParameterManager.GetUIMessageData("CFG25", out result);
                    break;

                case UiConfigCategory.PlayerVoice:
                    ParameterManager.GetUIMessageData("CFG26", out result);
                    break;
            }

            return result;
        }
    }

    /// <summary>
    /// One row of the options panel. It is either a row of toggle buttons whose lit sprite marks
    /// buttonIndex, or a slider stepped in fifths; the serialized type decides which input path
    /// SelectLogic takes.
    /// </summary>
    public class UiCampConfigChoice : UiCampChoices
    {
        public UiConfigCategory Category { get { return category; } }

        /// <summary>
        /// Index of the lit button. For button rows this is the stored setting, which
        /// UiCampConfigCommon.Reset and UpdateConfig translate to and from save data. OpenLogic and
        /// MoveButton index button_cursor with it, so it has to stay within that array.
        /// </summary>
        public int buttonIndex { get; set; }

        /// <summary>
        /// Returns the slider position, or 0 when the row has no slider. Setting it also recolours
        /// the handle: at 0 or below the handle turns dark grey (60/255 per channel), and any
        /// positive value turns it white.
        /// </summary>
        public float value
        {
            get
            {
                if (slider == false)
                {
                    return 0.0f;
                }

                return slider.value;
            }

            set
            {
                if (slider == false)
                {
                    return;
                }

                slider.value = value;
                if (slider.value <= 0.0f)
                {
                    if (slider_handle)
                    {
                        slider_handle.color = new Color(60.0f / 255.0f, 60.0f / 255.0f, 60.0f / 255.0f);
                    }
                }
                else
                {
                    if (slider_handle)
                    {
                        slider_handle.color = UiCommon.color_White;
                    }
                }
            }
        }

        /// <summary>
        /// Decides which name and help text the description panel shows when this row gains focus.
        /// </summary>
        [SerializeField] private UiConfigCategory category;

        /// <summary>
        /// None ignores directional input, Button sends it to MoveButton, and Slider sends it to
        /// MoveSlider.
        /// </summary>
        [SerializeField] private UiConfigType type;

        [SerializeField] private Animator cursor;

        [SerializeField] private UnityEngine.UI.Slider slider;

        [SerializeField] private UnityEngine.UI.Image slider_handle;

        [SerializeField] private UnityEngine.UI.Image[] button_cursor;

        /// <summary>
        /// Wires the row to the window and records its slot number so the window can map focus back
        /// to this row. It then registers the select and press handlers and lights the first button
        /// before the base Initialize runs.
        /// </summary>
        public void Init(UiCampConfigWindow _mainWin, int _no)
        {
            campConfingWindow = _mainWin;
            mainUiBase = _mainWin;
            choicesNumber = _no;

            AddOnSelect(select);
            AddOnPress(press);

            buttonIndex = 0;

            Initialize();
        }

        /// <summary>
        /// Repaints a button row so that only the button at buttonIndex uses the on sprite. Slider
        /// rows need nothing here, because the value setter already colours their handle.
        /// </summary>
        public void OpenLogic()
        {
            switch (type)
            {
                case UiConfigType.Button:
                    for (int i = 0; i < button_cursor.Length; i += 1)
                    {
                        button_cursor[i].sprite = UiCommon.GetSprite("ui_win_off");
                    }

                    button_cursor[buttonIndex].sprite = UiCommon.GetSprite("ui_win_on");
                    break;
            }
        }

        /// <summary>
        /// UP and DOWN also reach MoveButton or MoveSlider, but they hit the default cases there,
        /// so only LEFT and RIGHT change a row.
        /// </summary>
        public void SelectLogic(UiChoices.MoveDirection _direction)
        {
            if (type == UiConfigType.None)
            {
                return;
            }

            switch (type)
            {
                case UiConfigType.Button:
                    MoveButton(_direction);
                    break;

                case UiConfigType.Slider:
                    MoveSlider(_direction);
                    break;
            }
        }

        /// <summary>
        /// Steps the lit button and wraps at both ends. With four buttons, RIGHT from 3 gives 4,
        /// which wraps to 0; LEFT from 0 gives -1, which wraps to 3. The old index is kept so its
        /// sprite can be switched off before the new one is switched on.
        /// </summary>
        private void MoveButton(UiChoices.MoveDirection _direction)
        {
            var beforeIndex = buttonIndex;
            switch (_direction)
            {
                case UiChoices.MoveDirection.RIGHT:
                    buttonIndex += 1;
                    break;

                case UiChoices.MoveDirection.LEFT:
                    buttonIndex -= 1;
                    break;

                default:
                    return;
            }

            if (buttonIndex >= button_cursor.Length)
            {
                buttonIndex = 0;
            }

            if (buttonIndex < 0)
            {
                buttonIndex = button_cursor.Length - 1;
            }

            button_cursor[beforeIndex].sprite = UiCommon.GetSprite("ui_win_off");
            button_cursor[buttonIndex].sprite = UiCommon.GetSprite("ui_win_on");

            UiCampManager.PlayCampSE(2);
        }

        /// <summary>
        /// Moves the slider by 0.2 per step, giving positions 0, 0.2, 0.4, 0.6, 0.8 and 1. A step
        /// pushed against either end returns before any sound plays.
        /// </summary>
        private void MoveSlider(UiChoices.MoveDirection _direction)
        {
            if (slider == null)
            {
                return;
            }

            switch (_direction)
            {
                case UiChoices.MoveDirection.RIGHT:
                    if (value >= 1.0f)
                    {
                        return;
                    }

                    value += 0.2f;
                    break;

                case UiChoices.MoveDirection.LEFT:
                    if (value <= 0.0f)
                    {
                        return;
                    }

                    value -= 0.2f;
                    break;

                default:
                    return;
            }

            // Snaps float drift from repeated 0.2 steps back to the exact ends. If 0.8 plus 0.2
            // comes out a hair off 1, it becomes exactly 1; a downward step that lands just above
            // zero becomes exactly 0, which also gives the handle its dark colour.
            if (value > 0.9)
            {
                value = 1.0f;
            }

            if (value < 0.1)
            {
                value = 0.0f;
            }

            UiCampManager.PlayCampSE(2);
        }

        /// <summary>
        /// Focus handler registered in Init. It shows the cursor only while the row is focused. On
        /// gaining focus it asks the window to refresh the description panel for this row's
        /// category, then restarts the cursor animation.
        /// </summary>
        private void select(bool _flag, bool _isPlaySe)
        {
            IsSelect = _flag;

            if (cursor)
            {
                cursor.gameObject.SetActive(IsSelect);
            }

            if (IsSelect)
            {
                if (campConfingWindow)
                {
                    campConfingWindow.OnSelect();
                }

                if (cursor)
                {
                    cursor.Play("ui_camite_cur_01");
                }
            }

            if (_isPlaySe)
            {
                UiCampManager.PlayCampSE(2);
            }
        }

        /// <summary>
        /// Confirming a row switches the window into state Two, which also stops the camp manager's
        /// update. Pressing again while already in Two does nothing, not even a sound.
        /// </summary>
        private void press(bool _isPlaySe)
        {
            if (campConfingWindow)
            {
                if (campConfingWindow.State == UiCampConfigWindow.UiConfigState.Two)
                {
                    return;
                }
            }

            if (campConfingWindow)
            {
                campConfingWindow.ChangeState(UiCampConfigWindow.UiConfigState.Two);
            }

            if (_isPlaySe)
            {
                UiCampManager.PlayCampSE(3);
            }
        }
    }

    /// <summary>
    /// Panel that owns a set of option rows. On the selection panel, Reset and UpdateConfig
    /// translate the fixed slots 0 to 6 to and from SaveDataManager. SetTitle and SetAbout fill the
    /// panel's two text fields.
    /// </summary>
    public class UiCampConfigCommon : UiCampChoices
    {
        [SerializeField] private UnityEngine.UI.Text text_title;

        [SerializeField] private UnityEngine.UI.Text text_about;

        [SerializeField] private UiCampConfigChoice[] choices;

        /// <summary>
        /// Runs the panel's own Initialize first. It then gives each non-null row the window and
        /// its array index, and that index becomes the row's choicesNumber.
        /// </summary>
        public void Init(UiCampConfigWindow _mainWin)
        {
            campConfingWindow = _mainWin;
            mainUiBase = _mainWin;

            Initialize();

            for (int i = 0; i < choices.Length; i += 1)
            {
                if (choices[i])
                {
                    choices[i].Init(campConfingWindow, i);
                }
            }
        }

        /// <summary>
        /// Returns null for an index outside the array instead of throwing.
        /// </summary>
        public UiCampConfigChoice GetChoice(int _index)
        {
            if (_index < 0 || _index >= choices.Length)
            {
                return null;
            }

            return choices[_index];
        }

        /// <summary>
        /// Loads saved settings into the rows and clears focus on every row. It then makes row 0
        /// the window's mainChoices and focuses it without a sound, which also refreshes the
        /// description panel through that row's select handler.
        /// </summary>
        public void OpenLogic()
        {
            Reset();

            for (int i = 0; i < choices.Length; i += 1)
            {
                if (choices[i])
                {
                    choices[i].OnSelect(false, false);
                    choices[i].OpenLogic();
                }
            }

            if (choices.Length > 0)
            {
                if (campConfingWindow)
                {
                    campConfingWindow.mainChoices = choices[0];
                    campConfingWindow.mainChoices.OnSelect(true, false);
                }
            }
        }

        /// <summary>
        /// Copies saved settings into the rows by slot. Slot 0 lights button 0 when active time
        /// wait is on and button 1 when it is off. Slot 1 lights 0 to 3 for cursor memory None,
        /// Action, Command and All. Slots 2 and 6 light button 1 when their flag is on, and slots 3
        /// to 5 take the BGM, SE and voice volumes. Slots 0 to 6 are indexed directly, so at least
        /// seven rows are expected.
        /// </summary>
        public void Reset()
        {
            choices[0].buttonIndex = SaveDataManager.IsActiveTimeWait() ? 0 : 1;

            switch (SaveDataManager.GetCursorMemoryType())
            {
                case UiCursorMemoryType.None:
                    choices[1].buttonIndex = 0;
                    break;

                case UiCursorMemoryType.Action:
                    choices[1].buttonIndex = 1;
                    break;

                case UiCursorMemoryType.Command:
                    choices[1].buttonIndex = 2;
                    break;

                case UiCursorMemoryType.All:
                    choices[1].buttonIndex = 3;
                    break;
            }

            choices[2].buttonIndex = SaveDataManager.IsBattleHelp() ? 1 : 0;

            choices[3].value = SaveDataManager.GetBGMVolume();
            choices[4].value = SaveDataManager.GetSEVolume();
            choices[5].value = SaveDataManager.GetVoiceVolume();

            choices[6].buttonIndex = SaveDataManager.IsPlayerVoice() ? 1 : 0;

            // Applies the loaded volumes to playback, then repaints each row's button sprites to
            // match the new indexes.
            SoundManager.UpdateVolume();

            for (int i = 0; i < choices.Length; i += 1)
            {
                if (choices[i])
                {
                    choices[i].OpenLogic();
                }
            }
        }

        /// <summary>
        /// Passes the direction to row _no. For LEFT or RIGHT only, it writes the whole panel back
        /// to save data, even when the row was already at its end and nothing moved.
        /// </summary>
        public void ChoiceLogic(int _no, UiChoices.MoveDirection _direction)
        {
            choices[_no].SelectLogic(_direction);

            switch (_direction)
            {
                case UiChoices.MoveDirection.LEFT:
                case UiChoices.MoveDirection.RIGHT:
                    UpdateConfig();
                    break;
            }
        }

        /// <summary>
        /// Works as the inverse of Reset. Button 1 in slot 0 turns active time wait off, and any
        /// other index turns it on. In slot 1, index 0 to 3 picks the cursor memory type, and any
        /// other index leaves it unchanged. Slots 2 and 6 count as on for any nonzero index, and
        /// slots 3 to 5 write their slider values as volumes.
        /// </summary>
        public void UpdateConfig()
        {
            if (choices.Length <= 0)
            {
                return;
            }

            SaveDataManager.SetActiveTimeWait(choices[0].buttonIndex == 1 ? false : true);

            switch (choices[1].buttonIndex)
            {
                case 0:
                    SaveDataManager.SetCursorMemoryType(UiCursorMemoryType.None);
                    break;

                case 1:
                    SaveDataManager.SetCursorMemoryType(UiCursorMemoryType.Action);
                    break;

                case 2:
                    SaveDataManager.SetCursorMemoryType(UiCursorMemoryType.Command);
                    break;

                case 3:
                    SaveDataManager.SetCursorMemoryType(UiCursorMemoryType.All);
                    break;
            }

            SaveDataManager.SetBattleHelp(choices[2].buttonIndex == 0 ? false : true);

            SaveDataManager.SetBGMVolume(choices[3].value);
            SaveDataManager.SetSEVolume(choices[4].value);
            SaveDataManager.SetVoiceVolume(choices[5].value);

            SaveDataManager.SetPlayerVoice(choices[6].buttonIndex == 0 ? false : true);

            // Refreshes playback volume so the new settings are heard at once.
            SoundManager.UpdateVolume();
        }

        public void SetTitle(string _str)
        {
            if (text_title)
            {
                text_title.text = _str;
            }
        }

        public void SetAbout(string _str)
        {
            if (text_about)
            {
                text_about.text = _str;
            }
        }
    }

    /// <summary>
    /// Top-level options window. State One leaves the camp manager updating and lets rows take
    /// input. State Two is entered by confirming a row and keeps camp update off until
    /// ChangeState(One) is called.
    /// </summary>
    public class UiCampConfigWindow : UiCampWindow
    {
        public enum UiConfigState
        {
            One,
            Two,
        }

        public UiConfigState State { get { return state; } }

        [SerializeField] private UiCampConfigCommon aboutWindow;

        [SerializeField] private UiCampConfigCommon selectWindow;

        [SerializeField] private UiButtonGuide squareButtonGuide;

        private UiConfigState state;

        /// <summary>
        /// Key-repeat state for directional input. Wait means the next press acts at once; the
        /// other states act only after selectTime reaches that state's delay.
        /// </summary>
        private UiContentSelectState selectState;

        private float selectTime;

        /// <summary>
        /// Runs only once. If the panels were not assigned in the scene, it starts
        /// CreateUiCoroutine without waiting on it and polls each frame until that coroutine sets
        /// createdUi. Otherwise it initialises the assigned panels and sets createdUi itself. Open
        /// and close callbacks are registered only after the UI exists, and the base initialisation
        /// runs last.
        /// </summary>
        public override IEnumerator InitializeCoroutine()
        {
            if (createdUi)
            {
                yield break;
            }

            CheckProcessingTime(MyCampType.ToJapanese());

            if (aboutWindow == null)
            {
                GameManager.StartIE(CreateUiCoroutine());
            }
            else
            {
                if (aboutWindow)
                {
                    aboutWindow.Init(this);
                }

                if (selectWindow)
                {
                    selectWindow.Init(this);
                }

                if (squareButtonGuide)
                {
                    squareButtonGuide.Initializa();
                }

                createdUiObj = null;
                createdUi = true;
            }

            while (!createdUi)
            {
                yield return new WaitForEndOfFrame();
            }

            AddOpenFunction(OpenFront, true);
            AddOpenFunction(OpenBehind, false);

            AddCloseFunction(CloseFront, true);
            AddCloseFunction(CloseBehind, false);

            CheckProcessingTime(MyCampType.ToJapanese());

            yield return GameManager.StartIE(base.InitializeCoroutine());
        }

        /// <summary>
        /// Shows the square-button guide and reopens the selection panel, which reloads saved
        /// settings and focuses the first row.
        /// </summary>
        private void OpenFront()
        {
            if (squareButtonGuide)
            {
                squareButtonGuide.OpenLogic();
            }

            if (selectWindow)
            {
                selectWindow.OpenLogic();
            }
        }

        private void OpenBehind()
        {
        }

        private void CloseFront()
        {
        }

        private void CloseBehind()
        {
        }

        /// <summary>
        /// Ignores all input while a system select dialog is shown or the camp is fading, so the
        /// reset prompt opened below blocks this window until it is answered.
        /// </summary>
        public override void Update()
        {
            if (GuiManager.IsShowingSelectMessage)
            {
                return;
            }

            if (UiCampManager.IsFade)
            {
                return;
            }

            base.Update();

            ChackStickAndKey();

            // The square button turns camp update off and opens a system select prompt with
            // message CFG27. The answer arrives in OnSelectSystemBallon.
            if (InputManager.GetButtonDown("Square"))
            {
                if (squareButtonGuide)
                {
                    squareButtonGuide.PlayIconAnime();
                }

                UiCampManager.IsUpdate = false;

                string text = string.Empty;
                ParameterManager.GetUIMessageData("CFG27", out text);
                GuiManager.OpenSystemSelect(text,
                                            true,
                                            OnSelectSystemBallon,
                                            true);
                UiCampManager.PlayCampSE(3);
            }
        }

        //! ステックとキーの入力判定。
        private void ChackStickAndKey()
        {
            // Checks up, down, left and right in that order and acts only on the first one held,
            // so a diagonal hold counts as vertical.
            if (InputManager.GetLeftStick(InputManager.JOYSTICK.INPUT_UP, true) ||
                InputManager.GetLeftStick(InputManager.JOYSTICK.NOW_INPUT_UP, true) ||
                InputManager.IsDpadUpRepeat)
            {
                Update_Select(UiChoices.MoveDirection.UP);
                return;
            }

            if (InputManager.GetLeftStick(InputManager.JOYSTICK.INPUT_DOWN, true) ||
                InputManager.GetLeftStick(InputManager.JOYSTICK.NOW_INPUT_DOWN, true) ||
                InputManager.IsDpadDownRepeat)
            {
                Update_Select(UiChoices.MoveDirection.DOWN);
                return;
            }

            if (InputManager.GetLeftStick(InputManager.JOYSTICK.INPUT_LEFT, true) ||
                InputManager.GetLeftStick(InputManager.JOYSTICK.NOW_INPUT_LEFT, true) ||
                InputManager.IsDpadLeftRepeat)
            {
                Update_Select(UiChoices.MoveDirection.LEFT);
                return;
            }

            if (InputManager.GetLeftStick(InputManager.JOYSTICK.INPUT_RIGHT, true) ||
                InputManager.GetLeftStick(InputManager.JOYSTICK.NOW_INPUT_RIGHT, true) ||
                InputManager.IsDpadRightRepeat)
            {
                Update_Select(UiChoices.MoveDirection.RIGHT);
                return;
            }

            // No direction is held, so the repeat timer and state are cleared and the next press
            // acts immediately.
            selectTime = 0.0f;
            selectState = UiContentSelectState.Wait;
        }

        //! 主力棒による選択の更新。
        private void Update_Select(UiChoices.MoveDirection _direction)
        {
            // The first frame of a hold acts at once and advances the repeat state. Later frames
            // add deltaTime and act again once it reaches the delay for the current state, First
            // or Second. Any other state leaves the delay at 0, so it acts on every call. For
            // example, if ContentSelectSpeed_First were 0.4 at 60 frames per second, the second
            // step would come about 24 frames after the first.
            if (selectState == UiContentSelectState.Wait)
            {
                if (selectWindow)
                {
                    selectWindow.ChoiceLogic(mainChoices.choicesNumber, _direction);
                }

                selectState = selectState.ToNext();
                return;
            }

            float spd = 0.0f;
            switch (selectState)
            {
                case UiContentSelectState.First:
                    spd = UiCommon.ContentSelectSpeed_First;
                    break;

                case UiContentSelectState.Second:
                    spd = UiCommon.ContentSelectSpeed_Second;
                    break;
            }

            selectTime += Time.deltaTime;

            if (selectTime >= spd)
            {
                if (selectWindow)
                {
                    selectWindow.ChoiceLogic(mainChoices.choicesNumber, _direction);
                }

                selectTime = 0.0f;
                selectState = selectState.ToNext();
            }
        }

        /// <summary>
        /// Called by a row when it gains focus. It reads the focused row's category from the
        /// selection panel using mainChoices.choicesNumber and writes that category's name and help
        /// text into the description panel.
        /// </summary>
        public void OnSelect()
        {
            if (selectWindow == null || mainChoices == null)
            {
                return;
            }

            var type = selectWindow.GetChoice(mainChoices.choicesNumber).Category;

            if (aboutWindow)
            {
                aboutWindow.SetTitle(type.ToName());
                aboutWindow.SetAbout(type.ToAbout());
            }
        }

        public void SetAbout(string _str)
        {
            if (aboutWindow)
            {
                aboutWindow.SetAbout(_str);
            }
        }

        /// <summary>
        /// Camp update is on exactly when the state is One. Returning to One also refocuses
        /// mainChoices without a sound, which refreshes the description panel.
        /// </summary>
        public void ChangeState(UiConfigState _state)
        {
            state = _state;

            UiCampManager.IsUpdate = (state == UiConfigState.One);

            switch (state)
            {
                case UiConfigState.One:
                    mainChoices.OnSelect(true, false);
                    break;

                case UiConfigState.Two:
                    break;
            }
        }

        /// <summary>
        /// Callback for the reset prompt. A true answer restores the default options in save data
        /// and reloads the selection panel from them. Either answer turns camp update back on, and
        /// the method returns true in both cases.
        /// </summary>
        private bool OnSelectSystemBallon(bool _flag)
        {
            if (_flag == true)
            {
                SaveDataManager.ResetOption();

                if (selectWindow)
                {
                    selectWindow.Reset();
                }
            }

            UiCampManager.IsUpdate = true;

            return true;
        }

        /// <summary>
        /// Loads the description panel, the selection panel and the square-button guide from
        /// resources, in that order. createdUiObj is cleared before each load, so the null check
        /// afterwards shows whether that load produced an object. On the first failed load the
        /// coroutine stops and createdUi stays false.
        /// </summary>
        private IEnumerator CreateUiCoroutine()
        {
            string _parentName = "UiCampConfigWindow";

            createdUiObj = null;
            yield return GameManager.StartIE(CreateUiObjFromResCoroutine("ui_camconf_0001",
                                                                         _parentName,
                                                                         null,
                                                                         true,
                                                                         UI_ROOT_TYPE.FRONT));
            if (createdUiObj == null)
            {
                yield break;
            }
            aboutWindow = createdUiObj.gameObject.GetComponent<UiCampConfigCommon>();
            if (aboutWindow)
            {
                aboutWindow.Init(this);
            }

            createdUiObj = null;
            yield return GameManager.StartIE(CreateUiObjFromResCoroutine("ui_camconf_0002",
                                                                         _parentName,
                                                                         null,
                                                                         true,
                                                                         UI_ROOT_TYPE.FRONT));
            if (createdUiObj == null)
            {
                yield break;
            }
            selectWindow = createdUiObj.gameObject.GetComponent<UiCampConfigCommon>();
            if (selectWindow)
            {
                selectWindow.Init(this);
            }

            createdUiObj = null;
            yield return GameManager.StartIE(CreateUiObjFromResCoroutine("ui_camconf_0003",
                                                                         _parentName,
                                                                         null,
                                                                         true,
                                                                         UI_ROOT_TYPE.FRONT));
            if (createdUiObj == null)
            {
                yield break;
            }
            squareButtonGuide = createdUiObj.gameObject.GetComponent<UiButtonGuide>();
            if (squareButtonGuide)
            {
                squareButtonGuide.Initializa();
            }

            createdUiObj = null;

            createdUi = true;
        }
    }
}
