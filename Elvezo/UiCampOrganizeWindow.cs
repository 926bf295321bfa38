/*
 * Drives a camp menu screen for swapping characters between a three-slot field lineup and a party
 * list shown in UiCampManager.ResidentWindow. Update moves focus between the two sides: holding
 * right on the field slots jumps into the party list, holding left there returns to a field slot,
 * and selectState with selectTime time a held direction. A first press on a slot or party entry
 * stores selectCharaId and where it started, disables targets that may not be used, and moves
 * focus to the other side. A second press on a different character calls Common.SwitchMember, then
 * CrossCoroutine rebuilds the view and OnPressCross clears the pending pick. OpenFront snapshots
 * the field lineup, and CloseBehindCoroutine pushes an update only when that lineup changed.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

namespace Elvezo
{
    public class UiCampOrganizeWindow : UiCampWindow
    {
        /// <summary>
        /// Which side has focus; Not is the default and is the cleared value of tempSelectType once
        /// a pick is finished.
        /// </summary>
        public enum SelectType
        {
            Not,
            Field,
            Party,
        }

        /// <summary>
        /// The three field slots, either serialized or filled by CreateUiCoroutine; the ring wiring
        /// below indexes 0 and 2 directly, so exactly three entries are expected.
        /// </summary>
        [SerializeField]
        private UiCampCharaChoices[] characters = new UiCampCharaChoices[3];
        /// <summary>
        /// Four skill icons: SetupSkills gives indices 0 to 2 pairs of field members and index 3
        /// all three.
        /// </summary>
        [SerializeField]
        private UiCampOrganizeSkill[] skills = new UiCampOrganizeSkill[4];

        /// <summary>
        /// Repeat state for a held direction: Wait means the next move fires at once, and each move
        /// advances it with ToNext.
        /// </summary>
        private UiContentSelectState selectState;
        /// <summary>
        /// Seconds since the last repeated move; reset to zero whenever the held direction does not
        /// match the focused side.
        /// </summary>
        private float selectTime;

        private SelectType selectType;
        /// <summary>
        /// Side and index where the pending pick began, so OnPressCross can send focus back there
        /// after a swap or a cancel.
        /// </summary>
        private SelectType tempSelectType = SelectType.Not;
        private int tempIndex = 0;

        /// <summary>
        /// Field lineup as it was when the window opened; ChackFieldMamber compares against it on
        /// close.
        /// </summary>
        private int[] tempFieldMamber = new int[3];
        /// <summary>
        /// ID picked by the first press; 9999 means no pick is pending, and every press handler
        /// branches on that value.
        /// </summary>
        private int selectCharaId = 9999;

        /// <summary>
        /// True when no field slot has memberState POSSIBLE; combined with an empty party it
        /// decides whether ResidentWindow.SetupNotOutMember(true) is applied.
        /// </summary>
        private bool IsFixed
        {
            get
            {
                int num = 0;
                for (int i = 0; i < characters.Length; i++)
                {
                    if (characters[i].memberState == MemberState.POSSIBLE)
                        num++;
                }

                return (num == 0);
            }
        }

        /// <summary>
        /// Direction handling runs before base.Update, and Cross is read after it; Cross goes
        /// through OnPressCross with its default flag true, so a pending pick is cancelled, focus
        /// returns to its origin and sound 4 plays.
        /// </summary>
        public override void Update()
        {
            ChackStickAndKey();

            base.Update();

            if (InputManager.GetButtonDown(INPUT_CODE.Cross))
            {
                OnPressCross();
            }
        }

        /// <summary>
        /// Only one direction counts per side: right on the field side, left on the party side. Any
        /// other case resets the repeat state, so the next matching press acts at once.
        /// </summary>
        private void ChackStickAndKey()
        {

            switch (selectType)
            {
                case SelectType.Party:
                    // Any of the two stick checks or the d-pad counts as holding left.
                    if (InputManager.GetLeftStick(InputManager.JOYSTICK.INPUT_LEFT)
                        || InputManager.GetLeftStick(InputManager.JOYSTICK.NOW_INPUT_LEFT)
                        || InputManager.IsDpadLeft)
                    {
                        Update_Select(UiChoices.MoveDirection.LEFT);
                        return;
                    }
                    break;

                case SelectType.Field:
                    if (InputManager.GetLeftStick(InputManager.JOYSTICK.INPUT_RIGHT)
                        || InputManager.GetLeftStick(InputManager.JOYSTICK.NOW_INPUT_RIGHT)
                        || InputManager.IsDpadRight)
                    {
                        Update_Select(UiChoices.MoveDirection.RIGHT);
                        return;
                    }
                    break;
            }

            selectTime = 0.0f;
            selectState = UiContentSelectState.Wait;
        }

        /// <summary>
        /// In Wait the move fires immediately and the state advances; later calls accumulate time
        /// until the delay for First or Second is reached. Because each move flips selectType, the
        /// same held direction no longer matches on the next frame and ChackStickAndKey resets the
        /// state.
        /// </summary>
        private void Update_Select(UiChoices.MoveDirection _direction)
        {
            if (selectState == UiContentSelectState.Wait)
            {
                switch (_direction)
                {
                    case UiChoices.MoveDirection.LEFT:
                        Update_Content(true);
                        break;
                    case UiChoices.MoveDirection.RIGHT:
                        Update_Content(false);
                        break;
                }
                selectState = selectState.ToNext();
            }
            else
            {
                // States other than First and Second keep a delay of 0, so the move fires the next
                // time this is checked.
                float waitTime = 0.0f;
                switch (selectState)
                {
                    case UiContentSelectState.First:
                        waitTime = UiCommon.ContentSelectSpeed_First;
                        break;
                    case UiContentSelectState.Second:
                        waitTime = UiCommon.ContentSelectSpeed_Second;
                        break;
                }

                selectTime += Time.deltaTime;
                if (selectTime >= waitTime)
                {
                    switch (_direction)
                    {
                        case UiChoices.MoveDirection.LEFT:
                            Update_Content(true);
                            break;
                        case UiChoices.MoveDirection.RIGHT:
                            Update_Content(false);
                            break;
                    }
                    selectTime = 0.0f;
                    selectState = selectState.ToNext();
                }
            }
        }

        /// <summary>
        /// Left takes the resident window's current index minus one and steps it down below the
        /// slot count: index 4 gives 3, stepped to 2; index 0 gives -1, which SelectCharacters
        /// turns into slot 0. Right takes the focused slot number plus one and steps it below
        /// EnableCharacterNum: slot 2 with 3 enabled entries gives 3, stepped to 2, and that party
        /// entry is highlighted.
        /// </summary>
        private void Update_Content(bool _isLeft)
        {
            if (_isLeft)
            {
                var count = UiCampManager.ResidentWindow.CurrentCharacterIndex - 1;
                for (; count >= characters.Length; --count) ;
                SelectCharacters(count, true);
                UiCampManager.NotSelectCharacter();
                selectType = SelectType.Field;
            }
            else
            {
                var count = mainChoices.choicesNumber + 1;
                for (; count >= UiCampManager.ResidentWindow.EnableCharacterNum; --count) ;

                SelectCharacters(0, false);
                UiCampManager.SelectCharacterOne(count);
                selectType = SelectType.Party;
            }

            UiCampManager.PlayCampSE(2);
        }

        /// <summary>
        /// Returns at once when already built. With no serialized slots the build coroutine is
        /// started without waiting and the loop below polls each frame end until createdUi is set;
        /// otherwise the serialized objects are wired here.
        /// </summary>
        public override IEnumerator InitializeCoroutine()
        {
            if (createdUi)
            {
                yield break;
            }

            CheckProcessingTime(MyCampType.ToJapanese());

            if (characters.Length <= 0 || characters[0] == null)
            {
                GameManager.StartIE(CreateUiCoroutine());
            }
            else
            {
                // Links the slots into a vertical ring: DOWN goes to the next slot and UP to the
                // previous one, and the two calls after the loop join slot 0 and slot 2 at the
                // ends.
                for (int i = 0; i < characters.Length; i++)
                {
                    characters[i].IsPtIcon = false;

                    characters[i].choicesNumber = i;
                    characters[i].Init(this);
                    if (i != 0)
                    {
                        characters[i - 1].SetMoveDirectionChoices(UiChoices.MoveDirection.DOWN, characters[i]);
                        characters[i].SetMoveDirectionChoices(UiChoices.MoveDirection.UP, characters[i - 1]);
                    }
                }

                characters[0].SetMoveDirectionChoices(UiChoices.MoveDirection.UP, characters[2]);
                characters[2].SetMoveDirectionChoices(UiChoices.MoveDirection.DOWN, characters[0]);

                characters[0].IsHighest = true;
                characters[2].IsLowest = true;

                for (int i = 0; i < skills.Length; i++)
                {
                    skills[i].Init(this);
                }

                createdUiObj = null;
                createdUi = true;
            }

            while (!createdUi)
            {
                yield return new WaitForEndOfFrame();
            }

            // Press handlers are attached after either build path, so every slot forwards presses
            // to FieldPressLogic.
            for (int i = 0; i < characters.Length; ++i)
            {
                characters[i].AddOnPress(FieldPressLogic);
            }

            AddOpenFunction(OpenFront, true);
            AddOpenFunction(OpenBehind, false);
            AddCloseFunction(CloseFront, true);
            AddCloseFunction(CloseBehind, false);
            // CloseBehindCoroutine is where a changed lineup gets committed when the window
            // closes.
            SetCloseBehideCoroutine(CloseBehindCoroutine, true);

            CheckProcessingTime(MyCampType.ToJapanese());

            // Base initialization runs last, after all callbacks are registered.
            yield return GameManager.StartIE(base.InitializeCoroutine());
        }

        /// <summary>
        /// Members are set up and aligned before the slots are shown and slot 0 is focused. The
        /// snapshot is taken after setup, so ChackFieldMamber compares against the lineup as
        /// opened. The resident window's handlers are reset so that only PartyPressLogic answers
        /// presses there.
        /// </summary>
        private void OpenFront()
        {
            string helpMessage;
            ParameterManager.GetUIMessageData("HELP24", out helpMessage);
            UiCampManager.SetMessageBar(helpMessage, CampType.Not);

            // セットアップ
            Common.SetupFieldMember();
            Common.SetupPartyMember();
            UiCampManager.AlignmentFieldMember(ref characters);
            for (int i = 0; i < characters.Length; i++)
                characters[i].SetActive(true);
            SelectCharacters(0, true);
            SetupAddMember();
            SetupSkills();

            // 状態記憶
            for (int i = 0; i < tempFieldMamber.Length; ++i)
            {
                tempFieldMamber[i] = ParameterManager.FieldMember[i];
            }
            UiCampManager.ResidentWindow.ResetOnPress();
            UiCampManager.ResidentWindow.AddOnPressCharacter(PartyPressLogic);

            // Lock rule shared with CrossCoroutine and OnPressCross: at most one field member, or
            // an empty party with no POSSIBLE slot, applies SetupNotOutMember(true).
            if (ParameterManager.FieldMemberNum <= 1
                || ParameterManager.PartyMemberNum <= 0 && IsFixed)
            {
                UiCampManager.ResidentWindow.SetupNotOutMember(true);
            }

            // Opening always starts with no pending pick and with focus on the field side.
            selectCharaId = 9999;
            selectType = SelectType.Field;
        }

        private void OpenBehind()
        {
        }

        /// <summary>
        /// Calls the same NotSelectCharacter used when focus moves back to the field side.
        /// </summary>
        private void CloseFront()
        {
            UiCampManager.NotSelectCharacter();
        }

        private void CloseBehind()
        {
        }

        /// <summary>
        /// Shows the mini loader and waits for FieldPartyManager.UpdatePartyMember only when some
        /// field position differs from the snapshot; otherwise it ends at once.
        /// </summary>
        private IEnumerator CloseBehindCoroutine()
        {
            if (ChackFieldMamber())
            {
                GuiManager.PlayMiniLoad(rectTransform);
                yield return GameManager.StartIE(FieldPartyManager.UpdatePartyMember(null));
                GuiManager.StopMiniLoad();
            }
        }

        /// <summary>
        /// Clears the select state on every slot and on the previous mainChoices, then focuses the
        /// given slot if isSelect is true. An out-of-range index, including -1, falls back to slot
        /// 0. IsMainOperation follows isSelect, so passing false leaves control with the party
        /// side.
        /// </summary>
        private void SelectCharacters(int index, bool isSelect)
        {
            if (index <= -1 || index >= characters.Length) index = 0;

            for (int i = 0; i < characters.Length; i++)
            {
                characters[i].OnSelect(false);
                characters[i].IsSelect = false;
            }

            if (mainChoices != null)
            {
                mainChoices.OnSelect(false);
                mainChoices.IsSelect = false;
                mainChoices = null;
            }

            if (isSelect)
            {
                mainChoices = characters[index];
                mainChoices.OnSelect(true);
                mainChoices.IsSelect = true;
            }

            IsMainOperation = isSelect;
        }

        /// <summary>
        /// Each slot that is not IsEnable is shown with the FORM02 message. When the party is
        /// empty, slots 1 and 2 instead get an empty message and become unselectable. Slot 2 also
        /// gets that treatment when it is an out-member slot, slot 1 is not one, and the party is
        /// empty.
        /// </summary>
        private void SetupAddMember()
        {
            string message;
            ParameterManager.GetUIMessageData("FORM02", out message);

            for (int i = 0; i < characters.Length; i++)
            {
                if (!characters[i].IsEnable)
                {
                    characters[i].SetActive(true);
                    characters[i].SetupOutMember(message);
                    if (i == 1 && ParameterManager.PartyMemberNum <= 0)
                    {
                        characters[i].SetupOutMember(string.Empty);
                        characters[i].SetupNotSelect(true);
                    }
                    if (i == 2 && ParameterManager.PartyMemberNum <= 0)
                    {
                        characters[i].SetupOutMember(string.Empty);
                        characters[i].SetupNotSelect(true);
                    }
                }
                if (i == 2)
                {
                    if (characters[i].IsOutMember
                        && !characters[1].IsOutMember
                        && ParameterManager.PartyMemberNum <= 0)
                    {
                        characters[i].SetActive(true);
                        characters[i].SetupOutMember(string.Empty);
                        characters[i].SetupNotSelect(true);
                    }
                }


            }
        }

        /// <summary>
        /// Touches only slots holding a member, that is, enabled and not an out-member slot.
        /// </summary>
        private void SetupNotMember(bool _isNotSelect)
        {
            for (int i = 0; i < characters.Length; ++i)
            {
                if (characters[i].IsEnable && !characters[i].IsOutMember)
                {
                    characters[i].SetupNotSelect(_isNotSelect);
                }
            }
        }

        /// <summary>
        /// Touches only out-member slots.
        /// </summary>
        private void SetupNotAddMember(bool _isNotSelect)
        {
            for (int i = 0; i < characters.Length; ++i)
            {
                if (characters[i].IsOutMember)
                {
                    characters[i].SetupNotSelect(_isNotSelect);
                }
            }
        }

        /// <summary>
        /// Fills the icons from the field member count. With 1, all four get zeros. With 2, icon 0
        /// gets members 0 and 1 and the others get zeros. With 3, icons 0 to 2 get pairs (0,1),
        /// (1,2) and (0,2), and icon 3 gets all three. Any other count leaves the icons as they
        /// were, and null icons are skipped.
        /// </summary>
        private void SetupSkills()
        {
            int count = ParameterManager.FieldMemberNum;

            if (count == 1)
            {
                for (int i = 0; i < skills.Length; i++)
                {
                    if (skills[i] != null)
                    {
                        skills[i].Setup(0, 0, 0);
                    }
                }
            }
            else if (count == 2)
            {
                if (skills[0] != null)
                {
                    skills[0].Setup(ParameterManager.FieldMember[0], ParameterManager.FieldMember[1], 9999);
                }

                for (int i = 1; i < skills.Length; i++)
                {
                    if (skills[i] != null)
                    {
                        skills[i].Setup(0, 0, 0);
                    }
                }
            }
            else if (count == 3)
            {
                if (skills[0] != null)
                {
                    skills[0].Setup(ParameterManager.FieldMember[0], ParameterManager.FieldMember[1], 9999);
                }
                if (skills[1] != null)
                {
                    skills[1].Setup(ParameterManager.FieldMember[1], ParameterManager.FieldMember[2], 9999);
                }
                if (skills[2] != null)
                {
                    skills[2].Setup(ParameterManager.FieldMember[0], ParameterManager.FieldMember[2], 9999);
                }
                if (skills[3] != null)
                {
                    skills[3].Setup(ParameterManager.FieldMember[0], ParameterManager.FieldMember[1], ParameterManager.FieldMember[2]);
                }
            }
        }

        /// <summary>
        /// True when any position differs from the snapshot, so a plain reordering of the same
        /// members also counts as a change.
        /// </summary>
        private bool ChackFieldMamber()
        {
            for (int i = 0; i < tempFieldMamber.Length; ++i)
            {
                if (tempFieldMamber[i] != ParameterManager.FieldMember[i])
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Ignored during either manager's fade or when the focused slot is unselectable. The slot
        /// is marked selected before the pick checks, so it stays marked even when the same
        /// character is pressed again.
        /// </summary>
        private void FieldPressLogic(bool isPlaySe)
        {
            if (UiCampManager.IsFade || UiShopManager.IsFade)
            {
                return;
            }

            if (characters[mainChoices.choicesNumber].IsNotSelect)
            {
                return;
            }

            characters[mainChoices.choicesNumber].SetupSelect(true);

            // First press: records the origin, sets UiCampManager.IsUpdate to false, and moves
            // focus to party entry 0. A nonzero ID disables only out-member slots. ID 0 also
            // disables filled slots and the resident window's out-members.
            if (selectCharaId == 9999)
            {
                tempSelectType = SelectType.Field;
                tempIndex = mainChoices.choicesNumber;

                selectCharaId = characters[mainChoices.choicesNumber].ID;
                UiCampManager.IsUpdate = false;

                if (selectCharaId != 0)
                {
                    SetupNotAddMember(true);
                }
                else
                {
                    SetupNotMember(true);
                    SetupNotAddMember(true);
                    UiCampManager.ResidentWindow.SetupNotOutMember(true);
                }

                StartCoroutine(MoveCoroutine(SelectType.Party));
            }
            else
            {
                // Second press: the same ID does nothing, and a different ID is swapped with the
                // pending one, after which the view is rebuilt.
                if (selectCharaId == characters[mainChoices.choicesNumber].ID)
                {
                    return;
                }
                Common.SwitchMember(selectCharaId, characters[mainChoices.choicesNumber].ID);

                StartCoroutine(CrossCoroutine());
            }
        }

        /// <summary>
        /// Party-list counterpart of FieldPressLogic, with ids[0] as the pressed character and
        /// focus moving to field slot 0 after a first pick. Returns false only when the pending
        /// character is pressed again, otherwise true.
        /// </summary>
        private bool PartyPressLogic(params int[] ids)
        {
            UiCampManager.ResidentWindow.SetupSelect(ids[0], true);

            if (selectCharaId == 9999)
            {
                tempSelectType = SelectType.Party;
                tempIndex = UiCampManager.ResidentWindow.CurrentCharacterIndex;

                selectCharaId = ids[0];
                UiCampManager.IsUpdate = false;

                if (selectCharaId != 0)
                {
                    UiCampManager.ResidentWindow.SetupNotOutMember(true);
                }
                else
                {
                    UiCampManager.ResidentWindow.SetupNotMember(true);
                    SetupNotAddMember(true);
                }

                StartCoroutine(MoveCoroutine(SelectType.Field));
            }
            else
            {
                if (selectCharaId == ids[0])
                {
                    return false;
                }

                Common.SwitchMember(selectCharaId, ids[0]);
                StartCoroutine(CrossCoroutine());
            }

            return true;
        }

        /// <summary>
        /// Waits for the end of the current frame before moving focus. Field focuses slot _index
        /// and clears the party highlight; Party unfocuses the slots and highlights party entry
        /// _index.
        /// </summary>
        private IEnumerator MoveCoroutine(SelectType _type, int _index = 0)
        {
            yield return new WaitForEndOfFrame();

            switch (_type)
            {
                case SelectType.Field:
                    SelectCharacters(_index, true);
                    UiCampManager.NotSelectCharacter();
                    selectType = SelectType.Field;
                    break;
                case SelectType.Party:
                    SelectCharacters(_index, false);
                    UiCampManager.SelectCharacterOne(_index);
                    selectType = SelectType.Party;
                    break;
                case SelectType.Not:
                    break;
            }
        }

        /// <summary>
        /// After a swap the order is: realign slots, rebuild the party list, reset its scroll,
        /// refresh skills, then clear the pick through OnPressCross(true), which also returns focus
        /// and plays sound 4. The lock rule and the empty-slot setup run again afterwards on the
        /// updated counts.
        /// </summary>
        private IEnumerator CrossCoroutine()
        {
            yield return new WaitForEndOfFrame();

            UiCampManager.AlignmentFieldMember(ref characters);
            UiCampManager.ResidentWindow.SetupPartyMember();
            BattleUiSaveCursor.ResetFieldPartyScroolPosition();
            SetupSkills();

            UiCampManager.ResidentWindow.SetupOutMember();
            SetupAddMember();

            OnPressCross(true);

            if (ParameterManager.FieldMemberNum <= 1
                || ParameterManager.PartyMemberNum <= 0 && IsFixed)
            {
                UiCampManager.ResidentWindow.SetupNotOutMember(true);
            }

            UiCampManager.ResidentWindow.SetupOutMember();
            SetupAddMember();
        }

        /// <summary>
        /// Does nothing unless a pick is pending. Clears select marks and disabled states on both
        /// sides, reapplies the empty-slot setup and the lock rule, and ends the pick.
        /// UiCampManager.IsUpdate is restored in every case, while the focus move and sound 4
        /// happen only when flag is true.
        /// </summary>
        private void OnPressCross(bool flag = true)
        {
            if (selectCharaId != 9999)
            {
                // 3人編成のやつ
                for (int i = 0; i < characters.Length; i++)
                {
                    characters[i].SetupSelect(false);
                }
                SetupNotMember(false);
                SetupNotAddMember(false);

                SetupAddMember();

                // 登録可能ステイタス
                UiCampManager.ResidentWindow.SetupSelectAll(false);
                UiCampManager.ResidentWindow.SetupNotMember(false);
                UiCampManager.ResidentWindow.SetupNotOutMember(false);

                if (ParameterManager.FieldMemberNum <= 1
                    || ParameterManager.PartyMemberNum <= 0 && IsFixed)
                {
                    UiCampManager.ResidentWindow.SetupNotOutMember(true);
                }

                selectCharaId = 9999;

                // tempSelectType stays Not only when no origin was recorded; otherwise focus goes
                // back to the field slot or party index where the pick began.
                if (flag && tempSelectType != SelectType.Not)
                {
                    StartCoroutine(MoveCoroutine(tempSelectType, tempIndex));
                }

                tempSelectType = SelectType.Not;
                tempIndex = 0;

                UiCampManager.IsUpdate = true;

                if (flag)
                {
                    UiCampManager.PlayCampSE(4);
                }
            }
        }

        #region 作成コルーチン
        /// <summary>
        /// Builds the window from resources: first the container, then three slots wired into the
        /// same ring as the serialized path, three pair skill icons, and a separate trio icon last.
        /// Each step reads createdUiObj right after its creation call. If the container or the trio
        /// icon fails to load, the coroutine stops without setting createdUi.
        /// </summary>
        private IEnumerator CreateUiCoroutine()
        {
            string parentName = "UiCampOrganizeWindow";

            // 3枠+αのUI
            createdUiObj = null;
            yield return GameManager.StartIE(CreateUiObjFromResCoroutine("ui_campt_0002", parentName));
            if (createdUiObj == null)
            {
                yield break;
            }

            // キャラクター1枠
            yield return GameManager.StartIE(CreateCharacterFrame("ui_cam_0006", "ui_campt_0002_01", parentName));
            characters[0] = createdUiObj.gameObject.GetComponent<UiCampCharaChoices>();

            // キャラクター2枠
            yield return GameManager.StartIE(CreateCharacterFrame("ui_cam_0006", "ui_campt_0002_02", parentName));
            characters[1] = createdUiObj.gameObject.GetComponent<UiCampCharaChoices>();

            // キャラクター3枠
            yield return GameManager.StartIE(CreateCharacterFrame("ui_cam_0006", "ui_campt_0002_03", parentName));
            characters[2] = createdUiObj.gameObject.GetComponent<UiCampCharaChoices>();

            // 初期化
            for (int i = 0; i < characters.Length; i++)
            {
                characters[i].IsPtIcon = false;

                characters[i].choicesNumber = i;
                characters[i].Init(this);
                if (i != 0)
                {
                    characters[i - 1].SetMoveDirectionChoices(UiChoices.MoveDirection.DOWN, characters[i]);
                    characters[i].SetMoveDirectionChoices(UiChoices.MoveDirection.UP, characters[i - 1]);
                }
            }
            characters[0].SetMoveDirectionChoices(UiChoices.MoveDirection.UP, characters[2]);
            characters[2].SetMoveDirectionChoices(UiChoices.MoveDirection.DOWN, characters[0]);
            characters[0].IsHighest = true;
            characters[2].IsLowest = true;

            // スキルアイコン1
            yield return GameManager.StartIE(CreateCharacterFrame("ui_campt_0003", "ui_campt_0003_01", parentName));
            skills[0] = createdUiObj.gameObject.GetComponent<UiCampOrganizeSkill>();

            // スキルアイコン2
            yield return GameManager.StartIE(CreateCharacterFrame("ui_campt_0003", "ui_campt_0003_02", parentName));
            skills[1] = createdUiObj.gameObject.GetComponent<UiCampOrganizeSkill>();

            // スキルアイコン3
            yield return GameManager.StartIE(CreateCharacterFrame("ui_campt_0003", "ui_campt_0003_03", parentName));
            skills[2] = createdUiObj.gameObject.GetComponent<UiCampOrganizeSkill>();

            // スキルアイコン4
            createdUiObj = null;
            yield return GameManager.StartIE(CreateUiObjFromResCoroutine("ui_campt_0004", parentName));
            if (createdUiObj == null)
            {
                yield break;
            }
            skills[3] = createdUiObj.gameObject.GetComponent<UiCampOrganizeSkill>();

            // 初期化
            for (int i = 0; i < skills.Length; i++)
            {
                skills[i].Init(this);
            }

            createdUiObj = null;
            createdUi = true;
        }
        #endregion
    }
}
