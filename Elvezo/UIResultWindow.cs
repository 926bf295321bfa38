/*
 * Runs the post-battle result screen and the game-over screen as a small state machine that Update
 * advances each frame. Open splits the battle's experience across up to three party slots and
 * shows the experience panel. Update waits until every slot's level-up flag is set, then each
 * Circle press moves on: to the item list (items are added to the inventory), then to the
 * sublimation choices (Cross applies the checked ones), then Close. Coroutines such as CloseExp,
 * OpenItem and CloseItem set the next state only after their animations, and Interval keeps Update
 * idle meanwhile. InitializeCoroutine must finish before Open, because it builds or initializes
 * every panel.
 */
namespace Elvezo
{
    using System.Collections;
    using UnityEngine;

    public class UiResultWindow : UiBaseMonoBehaviour
    {
        private const float EFFECT_TIME = 1f;

        [UnityEngine.SerializeField]
        private UiResultCharacter[] charaObjects = new UiResultCharacter[3];

        [UnityEngine.SerializeField]
        private UiResultCommon expObject;

        [UnityEngine.SerializeField]
        private UiResultCommon itemObject;

        [UnityEngine.SerializeField]
        private UiResultCommon gameOverObject;

        /// <summary>
        /// The sub_ fields are the sublimation-phase widgets. OpenChackSublimation shows or hides
        /// them together, and each use is guarded by a Unity null check.
        /// </summary>
        [UnityEngine.SerializeField]
        private UnityEngine.GameObject sub_messageBar;

        [UnityEngine.SerializeField]
        private UiCampContentController sub_contentController;

        [UnityEngine.SerializeField]
        private UiCampMateriaAbout sub_materiaAbout;

        [UnityEngine.SerializeField]
        private UiButtonGuide sub_crossButtonGuid;

        /// <summary>
        /// リザルト計算中.
        /// </summary>
        private BattleResultData currentResultData;

        /// <summary>
        /// Refresh時に表示する仮計算用.
        /// </summary>
        private float[] totalExp = new float[3];

        /// <summary>
        /// レベルアップ処理完全終了したかどうかのフラグ.
        /// </summary>
        private bool[] LvUpFlags = new bool[3];

        /// <summary>
        /// Starts at Interval, so Update ignores input until a coroutine started from Open sets a
        /// working state.
        /// </summary>
        private ResultState rs = ResultState.Interval;

        /// <summary>
        /// Makes Open return early when it is already showing, and makes Close do nothing when it
        /// is already closed.
        /// </summary>
        private bool isShowing;

        /// <summary>
        /// The base exp plus the bonus, set once in Open. Every party member in Open's loop starts
        /// with this full amount, not with a share of it.
        /// </summary>
        private float getExp;

        /// <summary>
        /// メニュー選択状態.
        /// </summary>
        private UiContentSelectState stickState;

        /// <summary>
        /// スティックの入力時間を測る.
        /// </summary>
        private float stickTime;

        /// <summary>
        /// スティックで一番上に行ったかどうか（trueだとスティックの入力を無視する）.
        /// </summary>
        private bool isStickHighest;

        /// <summary>
        /// This array works with sub_Ids and sub_IsOns at the same index: slot i holds a unique
        /// item id, the sublimation id for that row, and whether the row is checked.
        /// OpenChackSublimation fills them from the start, and OnSublimationSelect reads them.
        /// </summary>
        private int[] sub_itemIds = new int[10];

        private int[] sub_Ids = new int[10];

        private bool[] sub_IsOns = new bool[10];

        /// <summary>
        /// Normal flow is Exp, then ExpUpdate, then ExpEnd, then ShowGetItem and/or
        /// ChackSublimation, then Close. Interval marks a transition coroutine that is still
        /// running.
        /// </summary>
        public enum ResultState
        {
            Exp,
            ExpUpdate,
            ExpEnd,
            ShowGetItem,
            ChackSublimation,
            Interval,
            Close,
        }

        public ResultState state
        {
            get { return rs; }
            set { rs = value; }
        }

        public bool IsPlayingResult { get; set; }

        public bool IsGameOver { get; private set; }

        public bool IsDebug { get; set; }

        /// <summary>
        /// Open sets empty party slots to true, so only real members can hold back the move from
        /// ExpUpdate to ExpEnd.
        /// </summary>
        private bool IsLvUpEnd
        {
            get { return this.LvUpFlags[0] && this.LvUpFlags[1] && this.LvUpFlags[2]; }
        }

        private void Update()
        {
            // Each state reacts only to its own input. A state that waits for a press does nothing
            // until that press comes.
            switch (this.state)
            {
            case ResultState.ExpUpdate:
                if (this.IsLvUpEnd)
                {
                    this.state = ResultState.ExpEnd;
                }
                break;

            case ResultState.ExpEnd:
                if (InputManager.GetButtonDown("Circle"))
                {
                    // Setting Interval at once means the same or a later press does not run this
                    // branch again while CloseExp is animating.
                    this.state = ResultState.Interval;

                    ResultState next = ResultState.Close;
                    // Items take precedence over sublimation. After the item phase, CloseItem
                    // opens sublimation itself if the list is not empty, so it is not skipped.
                    if (BattleManager.GetBattleItemList.Count > 0)
                    {
                        next = ResultState.ShowGetItem;
                    }
                    else if (this.currentResultData.sublimationList.Count > 0)
                    {
                        next = ResultState.ChackSublimation;
                    }

                    // This call is not awaited. CloseExp sets the state itself once the exp panel
                    // has finished closing.
                    GameManager.StartIE(this.CloseExp(next));

                    SoundManager.PlaySE(3, AudioPlayerCri.seCategory.seCategoryMain);
                }
                break;

            case ResultState.ShowGetItem:
                if (InputManager.GetButtonDown("Circle"))
                {
                    // Items go into the inventory the moment Circle is pressed, before the close
                    // animation starts.
                    for (int i = 0; i < BattleManager.GetBattleItemList.Count; i++)
                    {
                        ItemManager.AddHaveItem(
                            BattleManager.GetBattleItemList[i].itemId, BattleManager.GetBattleItemList[i].haveNum);
                    }
                    this.state = ResultState.Interval;
                    GameManager.StartIE(this.CloseItem());

                    SoundManager.PlaySE(3, AudioPlayerCri.seCategory.seCategoryMain);
                }
                break;

            case ResultState.ChackSublimation:
                // The bool cast uses Unity's object check, so a destroyed controller counts as
                // missing. Stick navigation runs only while the controller exists.
                if ((bool)this.sub_contentController)
                {
                    this.sub_contentController.Update_ContentList();

                    this.ChackStick();
                }
                if (InputManager.GetButtonDown("Cross"))
                {
                    if ((bool)this.sub_crossButtonGuid)
                    {
                        this.sub_crossButtonGuid.PlayIconAnime();
                    }
                    // check has one entry for each row, in the order of sublimationList and then
                    // of each inner list, and count walks it. For example, entry A with two ids
                    // and entry B with one id map to check[0], check[1] and check[2].
                    bool[] check = this.sub_contentController.GetContentEnable();
                    this.sub_contentController.ResetSublimationData();
                    int count = 0;
                    for (int i = 0; i < currentResultData.sublimationList.Count; i++)
                    {
                        short uniqueId = this.currentResultData.sublimationList[i].uniqueItemId;
                        HaveItemInfo item = ItemManager.GetItemInfoFromUniqueId(uniqueId);
                        if (item != null)
                        {
                            for (int j = 0; j < this.currentResultData.sublimationList[i].list.Count; j++)
                            {
                                if (!check[count])
                                {
                                    ++count;
                                    continue;
                                }

                                item.Sublimate((short)this.currentResultData.sublimationList[i].list[j]);

                                ItemData sublimItem;
                                if (item.GetItemData(out sublimItem))
                                {
                                    // A command-slot item records its own sublimation id as a new
                                    // sublimation. Any other slot type records the constant 19
                                    // instead.
                                    if (sublimItem.param.slotType == SLOT_TYPE.SLOT_TYPE_COMMAND)
                                    {
                                        SaveDataManager.AddNewSublimation(this.currentResultData.sublimationList[i].list[j]);
                                    }
                                    else
                                    {
                                        SaveDataManager.AddNewSublimation(19);
                                    }
                                }

                                ++count;
                            }
                        }
                    }

                    SoundManager.PlaySE(3, AudioPlayerCri.seCategory.seCategoryMain);
                    // Close state is set before Close(), so Update stays idle from the next frame
                    // on.
                    this.state = ResultState.Close;
                    this.Close();
                }
                break;

            case ResultState.Interval:
            case ResultState.Close:
                break;
            }

            // ゲームオーバー.
            if (this.IsGameOver && !this.IsDebug)
            {
                // This check is separate from the state switch. Any face button ends the game-over
                // screen, and EndGameOver clears IsGameOver right away, so a press on a later
                // frame does not start it again.
                if (InputManager.GetButtonDown("Circle") ||
                    InputManager.GetButtonDown("Cross") ||
                    InputManager.GetButtonDown("Square") ||
                    InputManager.GetButtonDown("Triangle"))
                {
                    GameManager.StartIE(this.EndGameOver());
                }
            }
        }

        /// <summary>
        /// Left is tested before right, so holding both moves left. Releasing the stick resets the
        /// repeat timer and the state to Wait, so the next push moves at once. Update ignores the
        /// return value.
        /// </summary>
        private UiContentSelectState ChackStick()
        {
            // スティックの入力があるかどうか.
            bool input_stick = InputManager.GetLeftStick(InputManager.JOYSTICK.INPUT_LEFT, true) ||
                               InputManager.GetLeftStick(InputManager.JOYSTICK.NOW_INPUT_LEFT, true) ||
                               InputManager.IsDpadLeft;
            // For each direction, either a stick read or the d-pad counts as input.
            bool input_stick2 = InputManager.GetLeftStick(InputManager.JOYSTICK.INPUT_RIGHT, true) ||
                                InputManager.GetLeftStick(InputManager.JOYSTICK.NOW_INPUT_RIGHT, true) ||
                                InputManager.IsDpadRight;

            // 左を押しているかどうか.
            if (input_stick)
            {
                this.UpdateStick(UiChoices.MoveDirection.LEFT);

                return this.stickState;
            }

            // 右を押しているかどうか.
            if (input_stick2)
            {
                this.UpdateStick(UiChoices.MoveDirection.RIGHT);

                return this.stickState;
            }

            // スティックを離した時.
            this.isStickHighest = false;
            this.stickTime = 0;
            this.stickState = UiContentSelectState.Wait;

            return this.stickState;
        }

        /// <summary>
        /// Repeat logic: from Wait, the button moves at once and the state moves on with ToNext.
        /// From First or Second, it moves again only after the matching UiCommon delay has built
        /// up. Nothing happens while isStickHighest is set.
        /// </summary>
        private void UpdateStick(UiChoices.MoveDirection _direction)
        {
            if (this.isStickHighest)
            {
                return;
            }

            if (this.stickState == UiContentSelectState.Wait)
            {
                // 選択中のボタンを移動する.
                this.sub_contentController.CurrentContent.MoveButton(_direction);

                this.stickState = this.stickState.ToNext();

                return;
            }

            // For any state other than First or Second, time stays 0, so a held stick moves the
            // selection every frame.
            float time = 0;
            switch (this.stickState)
            {
            case UiContentSelectState.First:
                time = UiCommon.ContentSelectSpeed_First;
                break;

            case UiContentSelectState.Second:
                time = UiCommon.ContentSelectSpeed_Second;
                break;
            }

            // Frame time builds up in stickTime. For example, a 0.3 s delay at 60 fps (about
            // 0.0167 s per frame) is reached on the 18th frame, and then the count restarts at 0.
            this.stickTime += UnityEngine.Time.deltaTime;
            if (this.stickTime >= time)
            {
                // 選択中のボタンを移動する.
                this.sub_contentController.CurrentContent.MoveButton(_direction);

                this.stickTime = 0;
                this.stickState = this.stickState.ToNext();
            }
        }

        /// <summary>
        /// A second call returns at once. Otherwise it starts CreateUiCoroutine without waiting for
        /// it, or initializes the serialized panels in place. Either way it then waits until
        /// createdUi is true before calling each panel's Init.
        /// </summary>
        public IEnumerator InitializeCoroutine()
        {
            if (this.createdUi)
            {
                yield break;
            }

            // Called again at the end, so the two calls bracket the setup work.
            this.CheckProcessingTime("リザルト");

            if (!this.createdUi)
            {
                if (this.expObject == null)
                {
                    // Not awaited here. The wait loop below holds until CreateUiCoroutine sets
                    // createdUi as its last step.
                    GameManager.StartIE(this.CreateUiCoroutine());
                }
                else
                {
                    if ((bool)this.sub_contentController)
                    {
                        this.sub_contentController.tempInitialization(this);
                    }
                    if ((bool)this.sub_materiaAbout)
                    {
                        this.sub_materiaAbout.Init();
                    }
                    if ((bool)this.sub_crossButtonGuid)
                    {
                        this.sub_crossButtonGuid.Initializa();
                    }

                    if (this.gameOverObject != null)
                    {
                        this.gameOverObject.Init_Gameover();
                    }

                    // The serialized path sets createdUi itself here, so the loop below ends at
                    // once.
                    this.createdUiObj = null;

                    this.createdUi = true;
                }
            }

            while (!this.createdUi)
            {
                // Checks again at the end of each frame until the panels exist.
                yield return new WaitForEndOfFrame();
            }

            // The window is switched on only for the Init calls and then hidden again, so nothing
            // shows until Open.
            this.gameObject.SetActive(true);
            this.expObject.Init();
            this.itemObject.Init();

            for (int i = 0; i < this.charaObjects.Length; ++i)
            {
                // Each panel gets this window and its slot index.
                this.charaObjects[i].Init(this, i);
            }

            this.gameObject.SetActive(false);

            IsGameOver = false;

            this.CheckProcessingTime("リザルト");
        }

        /// <summary>
        /// リザルトを開く.
        /// </summary>
        /// <returns> コルーチン.</returns>
        public IEnumerator Open(BattleResultData resultData)
        {
            // Starts the result sequence: hides game-over and sublimation parts, prepares the item
            // panel, gives each slot its exp, waits for the exp panel to open, then starts each
            // member's panel without waiting for it.
            if (this.isShowing)
            {
                yield break;
            }

            this.isShowing = true;
            this.currentResultData = resultData;

            if ((bool)this.gameOverObject)
            {
                this.gameOverObject.gameObject.SetActive(false);
            }

            this.gameObject.SetActive(true);

            this.OpenChackSublimation(false);

            this.IsPlayingResult = true;

            this.getExp = resultData.exp + resultData.expBonus;

            // The flag passed is true when the result has more than 10 items. This waits for the
            // setup, and if the item panel is left showing, it is closed before the exp phase.
            yield return GameManager.StartIE(this.itemObject.SetupItem((resultData.GetBattleItemList.Count > 10)));

            this.state = ResultState.Interval;

            if (this.itemObject.isShowing)
            {
                this.itemObject.Close();
            }

            // 経験値分配処理
            int partyNum = FieldPartyManager.Member.Count;
            // Slots beyond the party count get 0 exp, a level-up flag of true and a hidden panel.
            // With a party of 2, slot 2 is hidden and already counts as finished for IsLvUpEnd.
            for (int i = 0; i < this.charaObjects.Length; ++i)
            {
                if (i < partyNum)
                {
                    this.totalExp[i] = this.getExp;
                    this.LvUpFlags[i] = false;
                    this.charaObjects[i].SetParameter(FieldPartyManager.Member[i].charaParam);
                }
                else
                {
                    this.totalExp[i] = 0;
                    this.LvUpFlags[i] = true;
                    this.charaObjects[i].gameObject.SetActive(false);
                }
            }

            // Shows the exp message text followed by the total gained.
            this.SetExpAndBonus(ResultState.Exp, this.getExp, 0);

            // 経験値獲得.
            yield return GameManager.StartIE(this.OpenExp(ResultState.ExpUpdate));

            // レベルアップ.
            for (int i = 0; i < this.charaObjects.Length; ++i)
            {
                if (i < partyNum)
                {
                    // Started in parallel and not awaited. By now OpenExp has set ExpUpdate, so
                    // Update waits for these panels to set their flags.
                    GameManager.StartIE(this.charaObjects[i].Open());
                }
            }
        }

        public void Close()
        {
            // Without the isShowing guard, Close would run twice. The guard makes a second call do
            // nothing.
            if (!this.isShowing)
            {
                return;
            }
            this.isShowing = false;

            this.gameObject.SetActive(false);

            this.IsPlayingResult = false;
        }

        public void PlayGameOver()
        {
            // Returns if game-over is already playing or there is no game-over panel.
            if (this.IsGameOver || this.gameOverObject == null)
            {
                return;
            }
            // Hides the exp, item, sublimation and character parts, so that only the game-over
            // panel is visible in the window activated below.
            if (this.expObject != null)
            {
                this.expObject.gameObject.SetActive(false);
            }
            if (this.itemObject != null)
            {
                this.itemObject.gameObject.SetActive(false);
            }

            this.OpenChackSublimation(false);

            for (int i = 0; i < this.charaObjects.Length; ++i)
            {
                this.charaObjects[i].gameObject.SetActive(false);
            }

            this.gameOverObject.SetText(UiCommon.GetGameOverText());

            this.gameObject.SetActive(true);

            GameManager.StartIE(this.gameOverObject.PlayGameOver());

            // IsGameOver is set only after the animation starts. From the next frame on, Update
            // accepts any face button to end it.
            IsGameOver = true;
        }

        public IEnumerator EndGameOver()
        {
            // Does nothing unless the game-over screen is active.
            if (!this.IsGameOver || this.gameOverObject == null)
            {
                yield break;
            }

            // Cleared before the animation, so Update's button check cannot start this coroutine
            // twice. The window is deactivated only after the closing animation finishes.
            this.IsGameOver = false;

            yield return GameManager.StartIE(this.gameOverObject.EndGameOver());

            this.gameObject.SetActive(false);

            this.IsGameOver = false;
        }

        public void UpdateAcquisitionExp(ResultState _state, int no, bool isAll, ref float acquExp)
        {
            // Gives out exp for slot no, one level step at a time. The amount needed to reach
            // NeedExp is taken from totalExp[no], capped at what remains, and added to acquExp.
            float acquPer = 0;
            float nowExp = 0;
            if (!isAll && this.charaObjects[no].CurrentExp != 0)
            {
                nowExp = this.charaObjects[no].CurrentExp;
            }
            // For example, NeedExp 100, acquExp 0, CurrentExp 30 and totalExp 150 give updateExp
            // 70. acquPer is 70, totalExp drops to 80, and acquExp becomes 70.
            float updateExp = this.charaObjects[no].NeedExp - (acquExp + nowExp);
            // With isAll during ExpUpdate, all the remaining exp moves into acquExp in one call,
            // and the slot's total becomes 0.
            if (isAll && _state == ResultState.ExpUpdate)
            {
                acquExp += totalExp[no];
                totalExp[no] = 0;
                return;
            }

            switch (_state)
            {
            case ResultState.Exp:
            case ResultState.ExpUpdate:
                acquPer += updateExp;
                // If less remains than is needed, only the remainder is given. For example,
                // totalExp 40 with updateExp 70 gives acquPer 40 and leaves totalExp at 0.
                if (acquPer >= this.totalExp[no])
                {
                    acquPer = this.totalExp[no];
                }

                this.totalExp[no] -= updateExp;
                if (0 >= this.totalExp[no])
                {
                    this.totalExp[no] = 0;
                }
                break;
            }

            acquExp += acquPer;

            // When nothing was given, including any state other than Exp or ExpUpdate, acquExp is
            // reset to 0 instead of keeping its old value.
            if (acquPer <= 0)
            {
                acquExp = 0;
            }
        }

        public void UpdateLvUpFlag(int no, bool flag)
        {
            // Only a negative index and an empty array are checked. Once all three flags are true,
            // Update moves from ExpUpdate to ExpEnd.
            if (no >= 0 && this.charaObjects.Length > 0)
            {
                this.LvUpFlags[no] = flag;
            }
        }

        private IEnumerator OpenExp(ResultState rs)
        {
            // The state changes only after the open animation, so Update does not test the
            // level-up flags while the panel is still appearing.
            yield return GameManager.StartIE(this.expObject.OpenAndAnime("ui_btlres_0001_01"));
            this.state = rs;
        }

        private IEnumerator CloseExp(ResultState rs)
        {
            // The character panels start closing without a wait, and the wait is on the exp
            // panel's close.
            GameManager.StartIE(this.CloseCharacters(false));

            yield return GameManager.StartIE(this.expObject.CloseAndAnime("ui_btlres_0001_03"));

            switch (rs)
            {
            case ResultState.ExpUpdate:
                {
                    // Replays the exp phase: resets the text, the character parameters and every
                    // level-up flag, then opens the exp panel again.
                    this.SetExpAndBonus(ResultState.Exp, this.getExp, 0);
                    this.SetupCharacters(ResultState.Exp);

                    ResetCharacters(rs);

                    yield return GameManager.StartIE(this.OpenExp(rs));
                    break;
                }
            case ResultState.ShowGetItem:
                {
                    // Not awaited. OpenItem sets ShowGetItem itself when its animation finishes.
                    GameManager.StartIE(this.OpenItem(rs));
                    break;
                }
            case ResultState.ChackSublimation:
                {
                    this.state = ResultState.ChackSublimation;
                    OpenChackSublimation(true);
                    break;
                }
            case ResultState.Close:
                {
                    // Waits for every character panel to close, and then the window closes.
                    yield return GameManager.StartIE(CloseCharacters(true));
                    break;
                }
            case ResultState.Interval:
                break;
            }
        }

        private IEnumerator OpenItem(ResultState rs)
        {
            // Character panels must have closed before the item panel opens.
            yield return GameManager.StartIE(this.CloseCharacters(false));

            // itemObjectのopen演出が終わる前にuiを消すと一部消えるuiが残ってしまうのでyield return.
            yield return GameManager.StartIE(this.itemObject.OpenAndAnime("ui_btlres_0004_01"));

            //ドロップ項目の達成条件をチェックする
            TrophyManager.CheckTrophyUnlockBattle(TrophyManager.TROPHY_COUNT_TYPE.DROP, BattleManager.GetBattlePartyCounter(BattlePartyCounterParam.COUNT_TYPE.DROP));

            // ShowGetItem is set last, so a Circle press during the open animation or the trophy
            // check is ignored.
            this.state = rs;
        }

        private IEnumerator CloseItem()
        {
            // itemObjectのclose演出が終わる前にuiを消すと一部消えるuiが残ってしまうのでyield return.
            yield return GameManager.StartIE(this.itemObject.CloseAndAnime("ui_btlres_0004_02"));

            // 昇華項目が無い場合は閉じる.
            if (this.currentResultData != null && this.currentResultData.sublimationList.Count > 0)
            {
                this.state = ResultState.ChackSublimation;
                OpenChackSublimation(true);
            }
            else
            {
                this.state = ResultState.Close;
                this.Close();
            }
        }

        private void OpenChackSublimation(bool _isOpen = true)
        {
            // With false, every sublimation widget is hidden. With true, the row tables are
            // rebuilt before the controller gets the result.
            if ((bool)this.sub_messageBar)
            {
                this.sub_messageBar.SetActive(_isOpen);
            }
            if ((bool)this.sub_contentController)
            {
                this.sub_contentController.SetActive(_isOpen);

                if (_isOpen)
                {
                    // 表示アイテムリストを作成.
                    for (int i = 0; i < this.sub_itemIds.Length; ++i)
                    {
                        this.sub_itemIds[i] = 0;
                        this.sub_Ids[i] = 0;
                        this.sub_IsOns[i] = true;
                    }
                    int count = 0;
                    for (int i = 0; i < this.currentResultData.sublimationList.Count; i++)
                    {
                        // Entries with a unique item id of 0 or less, and sublimation ids of 0,
                        // are skipped. For example, {uid 5, list [3, 0, 7]} fills slot 0 with (5,
                        // 3) and slot 1 with (5, 7).
                        if (this.currentResultData.sublimationList[i].uniqueItemId <= 0)
                        {
                            continue;
                        }

                        for (int j = 0; j < this.currentResultData.sublimationList[i].list.Count; j++)
                        {
                            if (this.currentResultData.sublimationList[i].list[j] == 0)
                            {
                                continue;
                            }

                            this.sub_itemIds[count] = this.currentResultData.sublimationList[i].uniqueItemId;
                            this.sub_Ids[count] = this.currentResultData.sublimationList[i].list[j];
                            ++count;
                        }
                    }

                    this.sub_contentController.SetResult(currentResultData, UiCampContentController.ContentState.Up);
                }
            }
            if ((bool)this.sub_materiaAbout)
            {
                this.sub_materiaAbout.SetActive(_isOpen);
            }
            if ((bool)this.sub_crossButtonGuid)
            {
                this.sub_crossButtonGuid.gameObject.SetActive(_isOpen);
            }
        }

        /// <summary>
        /// レベルアップ開始時にキャラパラメータセット.
        /// </summary>
        public void SetupCharacters(ResultState _state)
        {
            // Runs on all three panels, including slots that Open hid for a smaller party.
            for (int i = 0; i < this.charaObjects.Length; ++i)
            {
                this.charaObjects[i].ResetAnime();
                this.charaObjects[i].SetParameter(_state);
            }
        }

        /// <summary>
        /// レベルアップ中に経験値取得チェック.
        /// </summary>
        private void ResetCharacters(ResultState _state)
        {
            for (int i = 0; i < this.charaObjects.Length; ++i)
            {
                // Clears every flag, including those Open had set true for empty slots. After
                // this, each of the three panels must set its flag again before ExpEnd.
                this.LvUpFlags[i] = false;

                this.charaObjects[i].SetAcquisitionExp(_state);
            }
        }

        private IEnumerator CloseCharacters(bool isClose)
        {
            // All three closes start together, and the wait is on the last one. The loop below
            // then waits one frame at a time until none of them reports IsShowing.
            GameManager.StartIE(this.charaObjects[0].Close());
            GameManager.StartIE(this.charaObjects[1].Close());
            yield return GameManager.StartIE(this.charaObjects[2].Close());

            while (charaObjects[0].IsShowing || charaObjects[1].IsShowing || charaObjects[2].IsShowing)
            {
                yield return 0;
            }

            // リザルト表示終了.
            if (isClose)
            {
                // Closes the whole window only when asked, which is the path with no items and no
                // sublimation.
                this.Close();
            }
        }

        /// <summary>
        /// 経験値ボーナスセット.
        /// </summary>
        /// <param name="_state"> 実行中ステート.</param>
        /// <param name="_exp">    経験値.</param>
        /// <param name="_bonus"> 獲得ボーナス.</param>
        private void SetExpAndBonus(ResultState _state, float _exp, float _bonus)
        {
            // Only the Exp state loads the "BTL10" message. For other states the text is just a
            // space and the number. ToString("0") rounds, so 123.6 shows as 124.
            string text = string.Empty;
            switch (_state)
            {
            case ResultState.Exp:
                ParameterManager.GetUIMessageData("BTL10", out text);
                break;
            }

            this.expObject.SetText(text + " " + _exp.ToString("0"));
        }

        public void OnSublimationSelect(ItemData _itemData, BattleResultData.SublimationData _sublimationData, int _index, bool _isOn)
        {
            // Updates the detail panel for the row that was toggled, then builds a preview of the
            // item's slots.
            if ((bool)this.sub_materiaAbout)
            {
                this.sub_materiaAbout.Setup(_itemData, _sublimationData.uniqueItemId);
            }

            // 下にある所持数を取得する.
            HaveItemInfo item = ItemManager.GetItemInfoFromUniqueId(_sublimationData.uniqueItemId);
            if (item == null)
            {
                return;
            }
            // A copy of item.values, so the preview does not change the item itself.
            int[] values = new int[item.values.Length];
            for (int i = 0; i < values.Length; ++i)
            {
                values[i] = item.values[i];
            }
            // Records the row's new check state before counting, so the preview includes this
            // toggle.
            this.sub_IsOns[_index] = _isOn;
            int placeCount = 0;
            // Each checked row for the same unique item fills the first empty (0) slot of the
            // copy, and placeCount counts the slots filled. For example, values [4, 0, 0] and two
            // checked rows with ids 9 and 11 give [4, 9, 11] and a placeCount of 2. A row that
            // finds no empty slot is not counted.
            for (int i = 0; i < this.sub_itemIds.Length; ++i)
            {
                if (!this.sub_IsOns[i])
                {
                    continue;
                }
                if (this.sub_itemIds[i] == 0)
                {
                    continue;
                }
                if (this.sub_itemIds[i] != _sublimationData.uniqueItemId)
                {
                    continue;
                }

                for (int j = 0; j < values.Length; ++j)
                {
                    if (values[j] == 0)
                    {
                        ++placeCount;
                        values[j] = this.sub_Ids[i];
                        break;
                    }
                }
            }
            // The first sublimation id of the selected entry is passed along with the filled
            // preview.
            this.sub_materiaAbout.Setup_Sublimation(_itemData.param.slotType, values, _sublimationData.list[0], placeCount);
        }

        /// <summary>
        /// リザルトで使うオブジェクトをまとめて作成する.
        /// </summary>
        private IEnumerator CreateUiCoroutine()
        {
            // Each step loads one resource under this parent, and the base class places the result
            // in createdUiObj. The field is set to null before each later load, so a load that
            // leaves it null stops the whole build with createdUi still false.
            string _parentName = "UiResultWindow";

            this.createdUiObj = null;

            // ui_btlres_0001.
            yield return GameManager.StartIE(this.CreateUiObjFromResCoroutine(
                "ui_btlres_0001",
                _parentName,
                null,
                true,
                UI_ROOT_TYPE.BACK));
            if (this.createdUiObj == null)
            {
                yield break;
            }
            this.expObject = this.createdUiObj.gameObject.GetComponent<UiResultCommon>();

            // キャラパネル.
            yield return GameManager.StartIE(this.CreateCharacterFrame("ui_btlres_0003", "ui_btlres_0003_p1", _parentName, UI_ROOT_TYPE.BACK, string.Empty));
            // The three slot panels come from the same resource under the names p1 to p3, and each
            // is read from createdUiObj straight after its own load.
            this.charaObjects[0] = this.createdUiObj.gameObject.GetComponent<UiResultCharacter>();
            yield return GameManager.StartIE(this.CreateCharacterFrame("ui_btlres_0003", "ui_btlres_0003_p2", _parentName, UI_ROOT_TYPE.BACK, string.Empty));
            this.charaObjects[1] = this.createdUiObj.gameObject.GetComponent<UiResultCharacter>();
            yield return GameManager.StartIE(this.CreateCharacterFrame("ui_btlres_0003", "ui_btlres_0003_p3", _parentName, UI_ROOT_TYPE.BACK, string.Empty));
            this.charaObjects[2] = this.createdUiObj.gameObject.GetComponent<UiResultCharacter>();

            this.createdUiObj = null;

            // ui_btlres_0004.
            yield return GameManager.StartIE(this.CreateUiObjFromResCoroutine(
                "ui_btlres_0004",
                _parentName,
                null,
                true,
                UI_ROOT_TYPE.BACK));
            if (this.createdUiObj == null)
            {
                yield break;
            }
            this.itemObject = this.createdUiObj.gameObject.GetComponent<UiResultCommon>();

            this.createdUiObj = null;

            // ui_btlres_0005.
            yield return GameManager.StartIE(this.CreateUiObjFromResCoroutine(
                "ui_btlres_0005",
                _parentName,
                null,
                true,
                UI_ROOT_TYPE.BACK));
            if (this.createdUiObj == null)
            {
                yield break;
            }
            this.sub_messageBar = this.createdUiObj.gameObject;

            this.createdUiObj = null;

            // ui_btlres_0006.
            yield return GameManager.StartIE(this.CreateUiObjFromResCoroutine(
                "ui_btlres_0006",
                _parentName,
                null,
                true,
                UI_ROOT_TYPE.BACK));
            if (this.createdUiObj == null)
            {
                yield break;
            }
            this.sub_contentController = this.createdUiObj.gameObject.GetComponent<UiCampContentController>();
            if ((bool)this.sub_contentController)
            {
                // The controller gets this window, as in the serialized path of
                // InitializeCoroutine.
                this.sub_contentController.tempInitialization(this);
            }

            this.createdUiObj = null;

            // ui_btlres_0007.
            yield return GameManager.StartIE(this.CreateUiObjFromResCoroutine(
                "ui_btlres_0007",
                _parentName,
                null,
                true,
                UI_ROOT_TYPE.BACK));
            if (this.createdUiObj == null)
            {
                yield break;
            }
            this.sub_materiaAbout = this.createdUiObj.gameObject.GetComponent<UiCampMateriaAbout>();
            if ((bool)this.sub_materiaAbout)
            {
                this.sub_materiaAbout.Init();
            }

            this.createdUiObj = null;

            // ui_btlres_0008.
            yield return GameManager.StartIE(this.CreateUiObjFromResCoroutine(
                "ui_btlres_0008",
                _parentName,
                null,
                true,
                UI_ROOT_TYPE.BACK));
            if (this.createdUiObj == null)
            {
                yield break;
            }
            this.sub_crossButtonGuid = this.createdUiObj.gameObject.GetComponent<UiButtonGuide>();
            if ((bool)this.sub_crossButtonGuid)
            {
                this.sub_crossButtonGuid.Initializa();
            }

            this.createdUiObj = null;

            // ui_gameover_0001.
            yield return GameManager.StartIE(this.CreateUiObjFromResCoroutine(
                    "ui_gameover_0001",
                    _parentName,
                    null,
                    true,
                    UI_ROOT_TYPE.BACK));
            if (this.createdUiObj == null)
            {
                yield break;
            }
            this.gameOverObject = this.createdUiObj.gameObject.GetComponent<UiResultCommon>();
            if (this.gameOverObject != null)
            {
                this.gameOverObject.Init_Gameover();
            }

            this.createdUiObj = null;

            // Set last, which ends InitializeCoroutine's wait loop only after every panel has been
            // assigned.
            this.createdUi = true;
        }
    }
}
