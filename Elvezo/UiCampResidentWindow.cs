/*
 * Runs a camp-menu window that holds a message bar, a cooking display and seven character slots,
 * and turns confirm and cancel presses into calls to registered handlers. InitializeCoroutine
 * either sets up slots already assigned in the scene or builds them from resources through
 * CreateUiCoroutine. Either way it links the slots into a wrap-around up/down ring and registers
 * the open and close hooks. The Select* methods set highlight and focus state, then switch
 * _selectType at the end of the frame through ChangeTypeCoroutine. Update reads input by
 * _selectType: in All and Multi mode it passes ids to _onPressCharacter on Circle, and in One mode
 * it defers to the base class.
 */
using System.Collections;
using System;
using UnityEngine;

namespace Elvezo
{
    public class UiCampResidentWindow : UiCampWindow
    {
        [SerializeField] private UiCampCommonChoices messageBarChoices;                 //!< メッセージバー
        [SerializeField] private CanvasGroup characterParent;                           //!< キャラアイコンの親
        /// <summary>
        /// Seven entries are expected, because the ring wiring below addresses index 0 and index 6
        /// directly.
        /// </summary>
        [SerializeField] private UiCampCharaChoices[] characters = new UiCampCharaChoices[7];  //!< キャラアイコン
        [SerializeField] private UiCampCommonChoices cookingChoices;                    //!< 料理表示

        /// <summary>
        /// Handlers here are called with an id array (party list or multiIds) and, in
        /// OnPressCharacter, with a single id. The bool result of that single-id call is returned
        /// to the caller.
        /// </summary>
        private UiCampDelegate.CharacterIds _onPressCharacter = null;
        /// <summary>
        /// Fired on Cross from Update. UiCampManager.NotSelectCharacter is called only when at
        /// least one handler is registered.
        /// </summary>
        private UiCampDelegate.NotFlag _onPressCross = null;


        /// <summary>
        /// Read only by OpenFront. When true, the party members are shown with one appended
        /// out-member slot instead of the whole roster.
        /// </summary>
        private bool _isOrganize = false;     // お気に入りからこっち来た場合
        /// <summary>
        /// Read by OpenFront and CloseFront to decide whether to run the fade and slot animations.
        /// It is also passed to each slot's SetupPosition.
        /// </summary>
        private bool _isINOUT = true;         // イン・アウトする or しない
        /// <summary>
        /// While Not, Update returns at once, so both Circle and Cross are ignored.
        /// </summary>
        private SelectType _selectType = SelectType.Not;
        /// <summary>
        /// Remembers which alignment was last applied, so each Setup*Member call can skip
        /// re-aligning. OpenFront resets it to Not so the next setup always runs.
        /// </summary>
        private MemberType memberType = MemberType.Not;

        /// <summary>
        /// Ids stored by SelectCharacterMulti and read by Update's Multi branch when Circle is
        /// pressed.
        /// </summary>
        int[] multiIds = null;

        public enum SelectType
        {
            Not,
            One,        //!< 一人選択
            Multi,      //!< 複数選択
            All,        //!< 全員選択
        }

        public enum MemberType
        {
            Not,        //!< 未選択
            All,        //!< 全員
            Field,      //!< 外
            Patry,      //!< 中
        }

        /// <summary>
        /// 入出力するか
        /// </summary>
        public bool IsINOUT
        {
            // Takes effect at the next OpenFront or CloseFront, which read the flag.
            set { this._isINOUT = value;}
        }

        public bool IsOrganize
        {
            // Must be set before the window opens, since only OpenFront reads it.
            set { this._isOrganize = value;}
        }

        public SelectType GetSelectType
        {
            get { return _selectType; }
        }

        //! 現在選択中のキャラ番号を取得
        public int CurrentCharacterIndex
        {
            get
            {
                // choicesNumber is assigned the slot's array index during init, so this reports 0
                // to 6. 9999 means no slot is focused, the same sentinel that SelectCharacterOne
                // treats as "no index given".
                if (null != mainChoices)
                    return mainChoices.choicesNumber;
                return 9999;
            }
        }

        //! キャラ最大数
        public int EnableCharacterNum
        {
            get
            {
                int _enableNum = 0;
                // Counts the slots whose IsEnable is true at the moment of the call.
                for (int i = 0; i < characters.Length; i++)
                {
                    if (characters[i].IsEnable)
                    {
                        ++_enableNum;
                    }
                }
                return _enableNum;
            }
        }

        public override void Update()
        {
            // Returning here also skips the Cross check at the bottom.
            if (SelectType.Not == _selectType)
            {
                return;
            }

            // 選択 ===================================
            switch (_selectType)
            {
                case SelectType.All:
                    // Every slot gets the press, with the flag true only for index 0. The handler
                    // then receives ParameterManager.PartyMember rather than the slot ids, and the
                    // slots are reset.
                    if (InputManager.GetButtonDown("Circle"))
                    {
                        for (int i = 0; i < characters.Length; i++)
                        {
                            characters[i].OnPress(0 == i);
                        }
                        if (_onPressCharacter != null)
                        {
                            _onPressCharacter(ParameterManager.PartyMember);
                        }
                        ResetParameter();
                    }
                    break;
                case SelectType.Multi:
                    if (InputManager.GetButtonDown("Circle"))
                    {
                        // True only for the first matching slot in array order, so just one slot
                        // gets the true flag, as slot 0 does in the All branch.
                        bool inOnce = true;
                        for (int i = 0; i < characters.Length; i++)
                        {
                            // Each slot is compared against every stored id, for example 7 slots ×
                            // 3 ids = 21 comparisons. The break stops a repeated id from pressing
                            // the same slot twice.
                            for (int j = 0; j < multiIds.Length; j++)
                            {
                                if (characters[i].ID == multiIds[j])
                                {
                                    characters[i].OnPress(inOnce);
                                    inOnce = false;
                                    break;
                                }
                            }
                        }
                        if (_onPressCharacter != null)
                        {
                            _onPressCharacter(multiIds);
                        }
                        ResetParameter();
                    }
                    break;
                case SelectType.One:
                    // In One mode, navigation and confirm on mainChoices are handled by
                    // UiCampWindow.Update.
                    base.Update();
                    break;
            }
            // Checked after the switch for All, Multi and One alike, so a cancel can be read in
            // the same frame as a confirm.
            if (InputManager.GetButtonDown("Cross"))
            {
                if (null != _onPressCross)
                {
                    _onPressCross();
                    UiCampManager.NotSelectCharacter();
                }
            }
        }

        public override IEnumerator InitializeCoroutine()
        {
            // A second call ends here, without registering the hooks again or running the base
            // initialization.
            if (createdUi == true)
            {
                yield break;
            }

            CheckProcessingTime(MyCampType.ToJapanese());

            // With no message bar assigned in the scene, the UI is built from resources. That
            // coroutine is started, not awaited, so the loop below waits frame by frame for
            // createdUi. If CreateUiCoroutine stops early because a resource did not load,
            // createdUi stays false and the loop keeps waiting.
            if (messageBarChoices == null)
            {
                GameManager.StartIE(CreateUiCoroutine());
            }
            else
            {
                if (messageBarChoices != null)
                {
                    messageBarChoices.Init(this);
                }
                if (cookingChoices != null)
                {
                    cookingChoices.Init(this);
                }

                // Each slot's choicesNumber is its index. For i = 1..6, slot i-1 moves DOWN to
                // slot i and slot i moves UP to slot i-1. The two lines after the loop close the
                // ring, so UP from slot 0 reaches slot 6 and DOWN from slot 6 reaches slot 0.
                for (int i = 0; i < characters.Length; i++)
                {
                    characters[i].choicesNumber = i;
                    characters[i].Init(this);
                    if (i != 0)
                    {
                        characters[i - 1].SetMoveDirectionChoices(UiChoices.MoveDirection.DOWN, characters[i]);
                        characters[i].SetMoveDirectionChoices(UiChoices.MoveDirection.UP, characters[i - 1]);
                    }
                }
                characters[0].SetMoveDirectionChoices(UiChoices.MoveDirection.UP, characters[6]);
                characters[6].SetMoveDirectionChoices(UiChoices.MoveDirection.DOWN, characters[0]);

                // The first and last slots are flagged as the ends of the list for the slots' own
                // use.
                characters[0].IsHighest = true;
                characters[6].IsLowest = true;

                createdUiObj = null;
                // Setting this releases the wait loop below and the guard at the top of the
                // method.
                createdUi = true;
            }
            while (createdUi == false)
            {
                yield return new WaitForEndOfFrame();
            }

            if (characterParent == null)
            {
                // If no parent was assigned, the child named "ui_characterParent" is looked up.
                // This is the same name CreateUiCoroutine passes as the parent for the character
                // frames.
                characterParent = this.transform.FindChild("ui_characterParent").GetComponent<CanvasGroup>();
            }

            // Front hooks are registered with true and Behind hooks with false, matching their
            // summaries as the first call and later calls.
            AddOpenFunction(OpenFront, true);
            AddOpenFunction(OpenBehind, false);

            AddCloseFunction(CloseFront, true);
            AddCloseFunction(CloseBehind, false);

            CheckProcessingTime(MyCampType.ToJapanese());

            // The base initialization runs last, after the hooks are registered, and is awaited
            // before this coroutine ends.
            yield return GameManager.StartIE(base.InitializeCoroutine());
        }

        /// <summary>
        /// Open１回目
        /// </summary>
        private void OpenFront()
        {
            // Clearing the cache forces the Setup call below to re-align, even when the same
            // member type was used at the last open.
            memberType = MemberType.Not;
            if (_isOrganize == false)
            {
                SetupAllMember();
            }
            else
            {
                SetupPartyMember();
                SetupOutMember();
            }

            // Set directly rather than through ChangeTypeCoroutine, so input is ignored from now
            // until a Select* method runs.
            _selectType = SelectType.Not;
            for (int i = 0; i < characters.Length; i++)
            {
                characters[i].OnSelect(false);
            }
            // 位置調整
            for (int i = 0; i < characters.Length; i++)
            {
                // Every slot is positioned before either animation starts.
                characters[i].SetupPosition(_isINOUT);
            }

            if (_isINOUT)
            {
                // The two run side by side: the character parent fades to full alpha over 0.3 s
                // while the enabled slots start their own IN animations one frame apart.
                GameManager.StartIE(INCharacter());
                GameManager.StartIE(InAnime());
            }
        }

        /// <summary>
        /// Open２回目以降
        /// </summary>
        private void OpenBehind()
        {
        }

        /// <summary>
        /// Close１回目
        /// </summary>
        private void CloseFront()
        {
            if (_isINOUT)
            {
                // Only the per-slot OUT animations run here. The character parent's alpha is left
                // as it is.
                GameManager.StartIE(OutAnime());
            }
        }

        /// <summary>
        /// Close２回目以降
        /// </summary>
        private void CloseBehind()
        {
        }

        /// <summary>
        /// パラメータリセット
        /// </summary>
        public void ResetParameter()
        {
            for (int i = 0; i < characters.Length; i++)
            {
                // Called after a confirm in All or Multi mode to clear each slot's state.
                characters[i].ResetParameter();
            }
        }

        /// <summary>
        /// キャンプのタイプに合わせたメッセージリソースを設定
        /// </summary>
        public void SetMessageBar(string str, CampType _type)
        {
            // The icon comes from the camp type's texture name and the text is set separately.
            messageBarChoices.SetIcon(_type.ToTextureName());
            messageBarChoices.SetText(str);
        }

        public void UpdateCooking()
        {
            // With no cooking display built, nothing is updated.
            if (cookingChoices == null)
                return;

            // The text is blanked both when no meal is active and when its item data cannot be
            // fetched.
            if (Common.IsEatCooking())
            {
                ItemData item;
                if (Common.GetCookingItemData(out item))
                {
                    string itemName = string.Empty;
                    if (Common.GetLanguage() == LANGUAGE.EN)
                    {
                        // The English name key is built from the item id minus 7000, floored at 1
                        // and zero-padded to at least two digits. For example, id 7003 gives
                        // "DSH03", id 7000 or lower gives "DSH01", and id 7123 gives "DSH123".
                        int itemBaseID = 7000;
                        int cookingNumber = item.param.id - itemBaseID;
                        if (cookingNumber < 1)
                            cookingNumber = 1;
                        string dataName = "DSH" + cookingNumber.ToString("d2");
                        ParameterManager.GetUIMessageData(dataName, out itemName);
                    }
                    else
                    {
                        // For other languages the name is the first line of the description, up to
                        // the first CRLF. Without a CRLF the whole description is used, so
                        // "Stew\r\nHot" becomes "Stew".
                        int pos = item.param.description.IndexOf("\r\n");
                        if (pos < 0)
                            pos = item.param.description.Length;
                        itemName = item.param.description.Substring(0, pos);
                    }
                    cookingChoices.SetText(itemName);
                }
                else
                {
                    cookingChoices.SetText(string.Empty);
                }
            }
            else
            {
                cookingChoices.SetText(string.Empty);
            }
        }

        #region メンバー調整

        public void SetupAllMember()
        {
            // The alignment is skipped when it is already applied. The array is passed by ref, so
            // the manager can reorder or replace the slots.
            if (memberType == MemberType.All)
            {
                return;
            }
            memberType = MemberType.All;
            UiCampManager.AlignmentAllMember(ref characters);
        }

        public void SetupFieldMember()
        {
            if (memberType == MemberType.Field)
            {
                return;
            }
            memberType = MemberType.Field;
            UiCampManager.AlignmentFieldMember(ref characters);
        }

        public void SetupPartyMember(bool isSetup = false)
        {
            // Passing true re-aligns even when the party alignment is already active.
            if (isSetup == false)
            {
                if (memberType == MemberType.Patry)
                {
                    return;
                }
            }
            memberType = MemberType.Patry;

            UiCampManager.AlignmentPartyMember(ref characters);
        }

        public void SetupOutMember()
        {
            // The label shown on the out-member slot comes from the "FORM01" message entry.
            string member;
            ParameterManager.GetUIMessageData("FORM01", out member);

            // The scan runs in slot order. If an out-member slot appears before the first disabled
            // slot, nothing changes. Otherwise the first disabled slot is activated and labelled.
            // For example, with slots 0–3 enabled, slot 4 becomes the out-member slot. With no
            // disabled slot, nothing happens.
            for (int i = 0; i < characters.Length; i++)
            {
                if (characters[i].IsOutMember == true)
                {
                    return;
                }
                if (characters[i].IsEnable == false)
                {
                    characters[i].SetActive(true);
                    characters[i].SetupOutMember(member);
                    break;
                }
            }
        }

        #endregion

        #region キャラ調整

        public void SetupNotMember(bool _isNotSelect)
        {
            for (int i = 0; i < characters.Length; i++)
            {
                // Slots that are both disabled and out members, that is an inactive out-member
                // placeholder, are left untouched. Every other slot gets the not-select state.
                if ((characters[i].IsEnable == false) && (characters[i].IsOutMember == true))
                {
                }
                else
                {
                    characters[i].SetupNotSelect(_isNotSelect);
                }
            }
        }

        /// <summary>
        /// 外の人だけ非選択する
        /// </summary>
        /// <param name="_isNotSelect"></param>
        public void SetupNotOutMember(bool _isNotSelect)
        {
            for (int i = 0; i < characters.Length; i++)
            {
                // Only slots flagged as out members are changed.
                if (characters[i].IsOutMember == true)
                {
                    characters[i].SetupNotSelect(_isNotSelect);
                }
            }
        }

        public void SetupSelect(int charaId, bool _isSelect)
        {
            for (int i = 0; i < characters.Length; i++)
            {
                // Only the first slot carrying this ID is changed.
                if (charaId == characters[i].ID)
                {
                    characters[i].SetupSelect(_isSelect);
                    break;
                }
            }
        }
        public void SetupSelectAll(bool _isSelect)
        {
            for (int i = 0; i < characters.Length; i++)
            {
                // Each slot is reached by looking up its own ID through SetupSelect, so each call
                // lands on the first slot carrying that ID.
                SetupSelect(characters[i].ID, _isSelect);
            }
        }

        public void SetupNotSelect(int charaId, bool _isSelect)
        {
            for (int i = 0; i < characters.Length; i++)
            {
                // Same first-match lookup as SetupSelect, applied to the not-select state.
                if (charaId == characters[i].ID)
                {
                    characters[i].SetupNotSelect(_isSelect);
                    break;
                }
            }
        }

        #endregion

        #region 演出

        /// <summary>
        /// IN演出
        /// </summary>
        IEnumerator InAnime()
        {
            // The selection state of every slot is cleared, disabled ones included. Only enabled
            // slots animate. Waiting one frame per slot staggers the starts, so slot 6 starts
            // about six frames after slot 0.
            for (int i = 0; i < characters.Length; i++)
            {
                // 最初にリセットしておく
                characters[i].SetupSelect(false);
                if (characters[i].IsEnable)
                {
                    GameManager.StartIE(characters[i].InAnime());
                }
                yield return new WaitForEndOfFrame();
            }
        }

        /// <summary>
        /// OUT演出
        /// </summary>
        IEnumerator OutAnime()
        {
            // The same staggered pattern as InAnime, starting each enabled slot's OUT animation.
            for (int i = 0; i < characters.Length; i++)
            {
                // 最初にリセットしておく
                characters[i].SetupSelect(false);
                if (characters[i].IsEnable)
                {
                    GameManager.StartIE(characters[i].OutAnime());
                }
                yield return new WaitForEndOfFrame();
            }
        }

        /// <summary>
        /// キャラIN演出
        /// </summary>
        public IEnumerator INCharacter()
        {
            // The fade goes from the current alpha to 1 over 0.3 s of frame time. Alpha is written
            // before each wait and time is added after, so the first frame uses t = 0. Starting at
            // 0.4, the alpha at 0.15 s is 0.7. The final line sets exactly 1, because the loop
            // exits before t reaches 1.
            if (characterParent)
            {
                float orgAlpha = characterParent.alpha;
                float timeCount = 0.0f;
                while (timeCount < 0.3f)
                {
                    characterParent.alpha = Mathf.Lerp(orgAlpha, 1.0f, (timeCount / 0.3f));
                    yield return new WaitForEndOfFrame();

                    timeCount += Time.deltaTime;
                }
                characterParent.alpha = 1.0f;
            }
        }

        /// <summary>
        /// キャラOUT演出
        /// </summary>
        public IEnumerator OUTCharacter()
        {
            // The same 0.3 s fade as INCharacter, from the current alpha down to 0.
            if (characterParent)
            {
                float orgAlpha = characterParent.alpha;
                float timeCount = 0.0f;
                while (timeCount < 0.3f)
                {
                    characterParent.alpha = Mathf.Lerp(orgAlpha, 0.0f, (timeCount / 0.3f));
                    yield return new WaitForEndOfFrame();

                    timeCount += Time.deltaTime;
                }
                characterParent.alpha = 0.0f;
            }
        }

        /// <summary>
        /// メッセージバーのIN演出
        /// </summary>
        public IEnumerator INMessageBar()
        {
            // The same 0.3 s fade, applied to the message bar's CanvasGroup. It does nothing when
            // the bar does not exist.
            if (messageBarChoices)
            {
                float orgAlpha = messageBarChoices.CanvasGroup.alpha;
                float timeCount = 0.0f;
                while (timeCount < 0.3f)
                {
                    messageBarChoices.CanvasGroup.alpha = Mathf.Lerp(orgAlpha, 1.0f, (timeCount / 0.3f));
                    yield return new WaitForEndOfFrame();

                    timeCount += Time.deltaTime;
                }
                messageBarChoices.CanvasGroup.alpha = 1.0f;
            }
        }

        /// <summary>
        /// メッセージバーのOUT演出
        /// </summary>
        public IEnumerator OUTMessageBar()
        {
            if (messageBarChoices)
            {
                float orgAlpha = messageBarChoices.CanvasGroup.alpha;
                float timeCount = 0.0f;
                while (timeCount < 0.3f)
                {
                    messageBarChoices.CanvasGroup.alpha = Mathf.Lerp(orgAlpha, 0.0f, (timeCount / 0.3f));
                    yield return new WaitForEndOfFrame();

                    timeCount += Time.deltaTime;
                }
                messageBarChoices.CanvasGroup.alpha = 0.0f;
            }
        }

        public IEnumerator INCookingBar()
        {
            // The cooking text is refreshed before fading in, so the bar shows the current meal.
            UpdateCooking();
            if (cookingChoices)
            {
                float orgAlpha = cookingChoices.CanvasGroup.alpha;
                float timeCount = 0.0f;
                while (timeCount < 0.3f)
                {
                    cookingChoices.CanvasGroup.alpha = Mathf.Lerp(orgAlpha, 1.0f, (timeCount / 0.3f));
                    yield return new WaitForEndOfFrame();

                    timeCount += Time.deltaTime;
                }
                cookingChoices.CanvasGroup.alpha = 1.0f;
            }
        }

        /// <summary>
        /// 料理表示のOUT演出
        /// </summary>
        public IEnumerator OUTCookingBar()
        {
            // The same 0.3 s fade down to 0 for the cooking display.
            if (cookingChoices)
            {
                float orgAlpha = cookingChoices.CanvasGroup.alpha;
                float timeCount = 0.0f;
                while (timeCount < 0.3f)
                {
                    cookingChoices.CanvasGroup.alpha = Mathf.Lerp(orgAlpha, 0.0f, (timeCount / 0.3f));
                    yield return new WaitForEndOfFrame();

                    timeCount += Time.deltaTime;
                }
                cookingChoices.CanvasGroup.alpha = 0.0f;
            }
        }

        #endregion

        #region 選択

        /// <summary>
        /// 全員選択状態にする
        /// </summary>
        public void SelectCharacterAll()
        {
            // Focus is dropped so the base one-choice handling has no target. Every slot is then
            // highlighted while its IsSelect stays false. The mode becomes All at the end of the
            // frame.
            if (mainChoices != null)
            {
                mainChoices.OnSelect(false);
                mainChoices.IsSelect = false;
                mainChoices = null;
            }

            for (int i = 0; i < characters.Length; i++)
            {
                characters[i].OnSelect(true, false);
                characters[i].IsSelect = false;
            }

            GameManager.StartIE(ChangeTypeCoroutine(SelectType.All));
        }

        /// <summary>
        /// 複数キャラ選択状態にする
        /// </summary>
        public void SelectCharacterMulti(params int[] charaIds)
        {
            if (mainChoices != null)
            {
                mainChoices.OnSelect(false);
                mainChoices.IsSelect = false;
                mainChoices = null;
            }

            // The ids are kept for the Circle confirm in Update. Only enabled slots that match an
            // id are highlighted.
            multiIds = charaIds;
            for (int i = 0; i < characters.Length; i++)
            {
                if (!characters[i].IsEnable)
                    continue;

                for (int j = 0; j < charaIds.Length; j++)
                {
                    if (characters[i].ChackCharacter(charaIds[j]))
                    {
                        characters[i].OnSelect(true, false);
                        characters[i].IsSelect = false;
                    }
                }
            }

            GameManager.StartIE(ChangeTypeCoroutine(SelectType.Multi));
        }

        /// <summary>
        /// 一人キャラ選択状態にする
        /// </summary>
        public void SelectCharacterOne(int index = 9999)
        {
            // The previous focus loses its highlight but stays in mainChoices until it is
            // replaced. If no slot is enabled, it is never replaced.
            if (mainChoices != null)
            {
                mainChoices.OnSelect(false);
                mainChoices.IsSelect = false;
            }

            // A given index is used when that slot is enabled, and otherwise the first enabled
            // slot is used. For example, if index 2 is disabled and slot 0 is enabled, slot 0 is
            // focused. An index outside 0–6, other than 9999, throws from the array access.
            if (index != 9999)
            {
                if (characters[index].IsEnable)
                {
                    mainChoices = characters[index];
                    mainChoices.OnSelect(true, false);
                    mainChoices.IsSelect = true;
                }
                else
                {
                    for (int i = 0; i < characters.Length; i++)
                    {
                        if (!characters[i].IsEnable)
                            continue;

                        mainChoices = characters[i];
                        mainChoices.OnSelect(true, false);
                        mainChoices.IsSelect = true;
                        break;
                    }
                }
            }
            else
            {
                for (int i = 0; i < characters.Length; i++)
                {
                    if (!characters[i].IsEnable)
                        continue;

                    mainChoices = characters[i];
                    mainChoices.OnSelect(true, false);
                    mainChoices.IsSelect = true;
                    break;
                }
            }

            GameManager.StartIE(ChangeTypeCoroutine(SelectType.One));
        }

        /// <summary>
        /// 誰も選択しない
        /// </summary>
        public void NotSelectCharacter()
        {
            // Clears focus, highlight and selection on every slot, then switches to Not so Update
            // ignores input.
            if (mainChoices != null)
            {
                mainChoices.OnSelect(false);
                mainChoices.IsSelect = false;
                mainChoices = null;
            }
            for (int i = 0; i < characters.Length; i++)
            {
                characters[i].OnSelect(false);
                characters[i].IsSelect = false;
            }

            GameManager.StartIE(ChangeTypeCoroutine(SelectType.Not));
        }

        IEnumerator ChangeTypeCoroutine(SelectType _type)
        {
            // The new mode takes effect only at the end of the current frame, so Update in this
            // frame still runs under the old mode.
            yield return new WaitForEndOfFrame();
            _selectType = _type;
        }

        #endregion


        /// <summary>
        /// プレスデリゲートに追加
        /// </summary>
        public void AddOnPressCharacter(UiCampDelegate.CharacterIds function)
        {
            // Handlers accumulate with +=, so adding the same one twice calls it twice.
            // ResetOnPress clears both lists.
            _onPressCharacter += function;
        }
        public void AddOnPressCross(UiCampDelegate.NotFlag function)
        {
            _onPressCross += function;
        }

        /// <summary>
        /// オンプレスをリセットする
        /// </summary>
        public void ResetOnPress()
        {
            _onPressCharacter = null;
            _onPressCross = null;
        }

        /// <summary>
        /// オンプレスを呼び出す
        /// </summary>
        public bool OnPressCharacter(int charaId)
        {
            if (_onPressCharacter != null)
            {
                // With several handlers registered, the value returned is the last handler's
                // result. With none, the result is false.
                return _onPressCharacter(charaId);
            }
            return false;
        }

        /// <summary>
        /// クリエイトコルーチン
        /// </summary>
        IEnumerator CreateUiCoroutine()
        {
            string parentName = "UiCampResidentWindow";

            // メッセージバー
            createdUiObj = null;
            // createdUiObj is cleared before each load so a failed load can be detected. If the
            // message bar or the cooking display fails to load, the coroutine stops and createdUi
            // stays false.
            yield return GameManager.StartIE(CreateUiObjFromResCoroutine("ui_cam_0001", parentName));
            if (createdUiObj == null)
            {
                yield break;
            }
            messageBarChoices = createdUiObj.gameObject.GetComponent<UiCampCommonChoices>();
            if (messageBarChoices != null)
            {
                messageBarChoices.Init(this);
            }

            // 料理
            createdUiObj = null;
            yield return GameManager.StartIE(CreateUiObjFromResCoroutine("ui_cam_0007", parentName));
            if (createdUiObj == null)
            {
                yield break;
            }
            cookingChoices = createdUiObj.gameObject.GetComponent<UiCampCommonChoices>();
            if (cookingChoices != null)
            {
                cookingChoices.Init(this);
            }

            // キャラ
            yield return GameManager.StartIE(CreateCharacterFrame("ui_cam_0006", "ui_cam_0006_01", parentName, UI_ROOT_TYPE.FRONT, "ui_characterParent"));
            characters[0]= createdUiObj.gameObject.GetComponent<UiCampCharaChoices>();

            yield return GameManager.StartIE(CreateCharacterFrame("ui_cam_0006", "ui_cam_0006_02", parentName, UI_ROOT_TYPE.FRONT, "ui_characterParent"));
            characters[1] = createdUiObj.gameObject.GetComponent<UiCampCharaChoices>();

            yield return GameManager.StartIE(CreateCharacterFrame("ui_cam_0006", "ui_cam_0006_03", parentName, UI_ROOT_TYPE.FRONT, "ui_characterParent"));
            characters[2] = createdUiObj.gameObject.GetComponent<UiCampCharaChoices>();

            yield return GameManager.StartIE(CreateCharacterFrame("ui_cam_0006", "ui_cam_0006_04", parentName, UI_ROOT_TYPE.FRONT, "ui_characterParent"));
            characters[3] = createdUiObj.gameObject.GetComponent<UiCampCharaChoices>();

            yield return GameManager.StartIE(CreateCharacterFrame("ui_cam_0006", "ui_cam_0006_05", parentName, UI_ROOT_TYPE.FRONT, "ui_characterParent"));
            characters[4] = createdUiObj.gameObject.GetComponent<UiCampCharaChoices>();

            yield return GameManager.StartIE(CreateCharacterFrame("ui_cam_0006", "ui_cam_0006_06", parentName, UI_ROOT_TYPE.FRONT, "ui_characterParent"));
            characters[5] = createdUiObj.gameObject.GetComponent<UiCampCharaChoices>();

            yield return GameManager.StartIE(CreateCharacterFrame("ui_cam_0006", "ui_cam_0006_07", parentName, UI_ROOT_TYPE.FRONT, "ui_characterParent"));
            characters[6] = createdUiObj.gameObject.GetComponent<UiCampCharaChoices>();

            // The same index assignment and wrap-around ring wiring as the scene-assigned path in
            // InitializeCoroutine.
            for (int i = 0; i < characters.Length; i++)
            {
                characters[i].choicesNumber = i;
                characters[i].Init(this);
                if (i != 0)
                {
                    characters[i - 1].SetMoveDirectionChoices(UiChoices.MoveDirection.DOWN, characters[i]);
                    characters[i].SetMoveDirectionChoices(UiChoices.MoveDirection.UP, characters[i - 1]);
                }
            }
            characters[0].SetMoveDirectionChoices(UiChoices.MoveDirection.UP, characters[6]);
            characters[6].SetMoveDirectionChoices(UiChoices.MoveDirection.DOWN, characters[0]);

            characters[0].IsHighest = true;
            characters[6].IsLowest = true;

            createdUiObj = null;
            // Setting this releases the wait loop in InitializeCoroutine.
            createdUi = true;
        }
    }
}
