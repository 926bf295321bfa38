/*
 * Drives the battle's grid-shaped selection list for skills, consumable items, elements and
 * obtained items. Item views are cloned from a hidden template into a pool of rows, each row as
 * wide as the grid's constraint count, and more rows are added as the fill loops need them. Each
 * fill coroutine assigns pooled views in reading order and records the shown ones in
 * activeItemList. WorkAfterListCreatedCoroutine then toggles the scrollbar and places the cursor.
 * Cursor moves wrap around and go through SetCursorPosOnScrollList, which also saves skill and
 * item positions. In active-time-wait mode, opening a skill, item or element list pauses the
 * battle and ClearScrollList resumes it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Elvezo
{
    public class UiBattleScrollList : MonoBehaviour
    {
        /// <summary>
        /// Rows built by the first Initialize; with a constraint count of 3 this is 45 clones.
        /// </summary>
        private const int CREATE_ITEM_ROW_NUM_ON_AWAKE = 15;
        /// <summary>
        /// Compared against the number of filled items, not rows, to decide whether the scrollbar
        /// shows: 7 for battle lists, 11 for the obtained-item list.
        /// </summary>
        private const int ENABLE_SCROLL_BAR_COUNT_BATTLE = 7;
        private const int ENABLE_SCROLL_BAR_COUNT_GET_ITEM = 11;

        public enum LIST_TYPE
        {
            NONE,

            SKILL,
            ITEM,
            ELEMENT,
            GET_ITEM,
        }

        [SerializeField]
        private GameObject goScrollBar = null;

        [SerializeField]
        private ScrollRect scrollRect = null;
        [SerializeField]
        private GridLayoutGroup grid = null;
        [SerializeField]
        private RectTransform rectTransGrid = null;

        [SerializeField]
        private GameObject goScrollItemBase = null;
        [SerializeField]
        private ScrollToSelected scrollToSelect = null;
        [SerializeField]
        private UiBattleScrollCursor scrollCursor = null;

        LIST_TYPE listType = LIST_TYPE.NONE;

        /// <summary>
        /// -1 means nothing is selected; SetCursorPosOnScrollList rejects it, so restoring a
        /// cleared position does nothing.
        /// </summary>
        int nowScrollX = -1;
        int nowScrollY = -1;

        /// <summary>
        /// Index into BattleManager.BattleCharaList whose character receives the saved skill cursor
        /// position.
        /// </summary>
        int nowPlayerIndex = 0;

        /// <summary>
        /// scrollItemList is the pool of every clone and only grows. activeItemList holds just the
        /// views filled for the current list, and its last row may be shorter than the grid width.
        /// </summary>
        List<List<UiBattleScrollItem>> scrollItemList = new List<List<UiBattleScrollItem>>();
        List<List<UiBattleScrollItem>> activeItemList = new List<List<UiBattleScrollItem>>();

        /// <summary>
        /// Initialize also runs from every ClearScrollList, so this flag keeps the pool from being
        /// built twice.
        /// </summary>
        bool createdScrollItem = false;

        public void Initialize()
        {
            this.listType = LIST_TYPE.NONE;
            this.goScrollItemBase.SetActive(false);

            this.goScrollBar.SetActive(false);

            // The list stays hidden until a fill coroutine finishes and reactivates it.
            this.gameObject.SetActive(false);

            this.nowScrollX = -1;
            this.nowScrollY = -1;

            if (!createdScrollItem)
            {
                for (int index = 0; index < CREATE_ITEM_ROW_NUM_ON_AWAKE; ++index)
                {
                    CheckAndCreateItemRow(index);
                }

                createdScrollItem = true;
            }
        }

        /// <summary>
        /// 行動QTE対応で行動スクロールするために追加
        /// 記憶位置が配列外ならリセットする。
        /// </summary>
        private void ResetSkillScrollIfOutOfRange(BattleCharacter chara) {
            int x = chara.charaParam.NowActionScroolX;
            int y = chara.charaParam.NowActionScroolY;
            // The row bounds check runs before activeItemList[y] is indexed, and short-circuiting
            // keeps that indexer safe. For example, a saved (1,3) with only two filled rows is
            // reset.
            if (y < 0 || y >= activeItemList.Count || x < 0 || x >= activeItemList[y].Count) {
                chara.charaParam.ResetActionScroolPosition();
            }
        }
        private void ResetItemScrollIfOutOfRange() {
            int x = BattleUiSaveCursor.nowItemScroolX;
            int y = BattleUiSaveCursor.nowItemScroolY;
            if (y < 0 || y >= activeItemList.Count || x < 0 || x >= activeItemList[y].Count) {
                BattleUiSaveCursor.ResetItemScroolPosition();
            }
        }

        /// <summary>
        /// 行の数だけ動的に生成するように仕様変更
        /// </summary>
        private void CheckAndCreateItemRow(int row) {
            // Callers ask for rows in ascending order, one past the current count, so the appended
            // list lands at index row.
            if (scrollItemList.Count <= row) {
                scrollItemList.Add(new List<UiBattleScrollItem>());
                while (scrollItemList[row].Count < grid.constraintCount)
                {
                    // 指定行数に到達していなければ、1行生成
                    GameObject go = UnityEngine.Object.Instantiate(goScrollItemBase);
                    // Passing false keeps the clone's local values so the GridLayoutGroup places
                    // it, not its world position.
                    go.transform.SetParent(rectTransGrid, false);

                    UiBattleScrollItem scrollItem = go.GetComponent<UiBattleScrollItem>();

                    // Pooled views stay hidden until a fill coroutine assigns content and
                    // activates them.
                    go.SetActive(false);

                    scrollItemList[row].Add(scrollItem);
                }
            }
        }

        /// <summary>
        /// アイテム・エレメントスクロールリストを消す。
        /// </summary>
        public void ClearScrollList()
        {
            // 非アクティブにしていく
            for (int i = 0; i < scrollItemList.Count; ++i)
            {
                var itemRows = scrollItemList[i];
                for (int j = 0; j < itemRows.Count; ++j)
                {
                    var item = itemRows[j];
                    item.gameObject.SetActive(false);
                }
            }

            // Activeリストをクリア
            activeItemList.Clear();

            // Captured before Initialize resets listType to NONE, because the cleanup below
            // depends on the list that was open.
            LIST_TYPE clearedListType = this.listType;

            Initialize();

            // 取得アイテムでなければ
            // システムテキスト非表示とリソース非表示
            if (clearedListType != LIST_TYPE.GET_ITEM)
            {
                GuiManager.HideSystemText();
                GuiManager.BattleWindow.HideNeedRes();

                // Undoes the SetBattleStateWait(true) made when a skill, item or element list was
                // opened.
                if (SaveDataManager.IsActiveTimeWait())
                {
                    BattleManager.SetBattleStateWait(false);
                }
            }
        }

        public void ChangeActiveState(bool active)
        {
            this.gameObject.SetActive(active);

            if (active)
            {
                // Restores the last cursor position; after Initialize this is (-1,-1), so nothing
                // is selected.
                SetCursorPosOnScrollList(this.nowScrollX, this.nowScrollY);
            }
            else
            {
                GuiManager.HideSystemText();
                GuiManager.BattleWindow.HideNeedRes();
            }
        }

        private void SetCursorPosOnScrollList(int x, int y)
        {
            // indexが範囲外なら終了
            if (y < 0 || y >= this.activeItemList.Count || x < 0 || x >= this.activeItemList[y].Count)
            {
                return;
            }

            // 選択アイテム参照
            UiBattleScrollItem sel = this.activeItemList[y][x];

            // 全アイテム選択フラグ更新
            for (int i = 0; i < this.activeItemList.Count; ++i)
            {
                for (int j = 0; j < this.activeItemList[i].Count; ++j)
                {
                    // Exactly one view, the one at (x,y), ends up selected, because views are
                    // compared by reference.
                    this.activeItemList[i][j].SetSelect(sel == this.activeItemList[i][j]);
                    this.scrollCursor.SetTarget(sel.rectTransform);
                }
            }

            this.nowScrollX = x;
            this.nowScrollY = y;

            // スキル用なら、記憶
            if (listType == LIST_TYPE.SKILL)
            {
                // Skill and item positions are saved only under the Action or All memory types and
                // are narrowed to short.
                if (SaveDataManager.GetCursorMemoryType() == UiCursorMemoryType.Action || SaveDataManager.GetCursorMemoryType() == UiCursorMemoryType.All)
                {
                    BattleCharacter chara = BattleManager.BattleCharaList[this.nowPlayerIndex];
                    chara.charaParam.NowActionScroolX = (short)x;
                    chara.charaParam.NowActionScroolY = (short)y;
                }
            }
            // アイテム用なら、記憶
            if (listType == LIST_TYPE.ITEM)
            {
                if (SaveDataManager.GetCursorMemoryType() == UiCursorMemoryType.Action || SaveDataManager.GetCursorMemoryType() == UiCursorMemoryType.All)
                {
                    BattleUiSaveCursor.nowItemScroolX = (short)x;
                    BattleUiSaveCursor.nowItemScroolY = (short)y;
                }
            }

            // With battle help on, the selected entry's description replaces the system text, or
            // hides it when the description is empty.
            if (SaveDataManager.IsBattleHelp())
            {
                string desc = sel.GetDescription();
                if (!OtherExtention.IsNullOrEmpty(desc))
                {
                    GuiManager.ShowSystemTextBattle(desc);
                }
                else
                {
                    GuiManager.HideSystemText();
                }
            }

            SkillData skillData;
            // The resource requirement is shown only for skill lists and only when the view yields
            // skill data.
            if (listType == LIST_TYPE.SKILL && sel.GetSkillData(out skillData))
            {
                GuiManager.BattleWindow.ShowNeedRes(ref skillData);
            }
        }

        public void OnUpScrollList()
        {
            if (OtherExtention.IsNullOrEmpty(this.activeItemList))
            {
                return;
            }

            int y = this.nowScrollY - 1;
            if (y < 0)
            {
                // Moving up from the top row wraps to the last row, which may be shorter. With 3
                // per row and 7 items (rows 3,3,1), moving up from (2,0) lands on (0,2).
                y = this.activeItemList.Count - 1;

                if (this.nowScrollX > this.activeItemList[y].Count - 1)
                {
                    // 選択位置が上の行の配置を超えたら、配置最大のスクロールに合わせる
                    SetCursorPosOnScrollList(this.activeItemList[y].Count - 1, y);
                }
                else
                {
                    SetCursorPosOnScrollList(this.nowScrollX, y);
                }
            }
            else
            {
                SetCursorPosOnScrollList(this.nowScrollX, y);
            }

            SoundManager.PlaySE(2, AudioPlayerCri.seCategory.seCategoryMain);
        }

        public void OnDownScrollList()
        {
            if (OtherExtention.IsNullOrEmpty(this.activeItemList))
            {
                return;
            }

            int y = this.nowScrollY + 1;
            if (y >= this.activeItemList.Count)
            {
                // Moving down from the last row wraps to row 0 and keeps X. Row 0 is filled first,
                // so it is at least as wide as any other row.
                SetCursorPosOnScrollList(this.nowScrollX, 0);
            }
            else if (this.nowScrollX > this.activeItemList[y].Count - 1)
            {
                // 選択位置が下の行の配置を超えたら、配置最大のスクロールに合わせる
                SetCursorPosOnScrollList(this.activeItemList[y].Count - 1, y);
            }
            else
            {
                SetCursorPosOnScrollList(this.nowScrollX, y);
            }

            SoundManager.PlaySE(2, AudioPlayerCri.seCategory.seCategoryMain);
        }

        public void OnLeftScrollList()
        {
            if (OtherExtention.IsNullOrEmpty(this.activeItemList))
            {
                return;
            }

            int x = this.nowScrollX - 1;
            if (x < 0)
            {
                // Moving left from column 0 wraps to the last filled column of the same row.
                SetCursorPosOnScrollList(this.activeItemList[this.nowScrollY].Count - 1, this.nowScrollY);
            }
            else
            {
                SetCursorPosOnScrollList(x, this.nowScrollY);
            }

            SoundManager.PlaySE(2, AudioPlayerCri.seCategory.seCategoryMain);
        }

        public void OnRightScrollList()
        {
            if (OtherExtention.IsNullOrEmpty(activeItemList))
            {
                return;
            }

            int x = this.nowScrollX + 1;
            if (x >= this.activeItemList[this.nowScrollY].Count)
            {
                SetCursorPosOnScrollList(0, this.nowScrollY);
            }
            else
            {
                SetCursorPosOnScrollList(x, this.nowScrollY);
            }

            SoundManager.PlaySE(2, AudioPlayerCri.seCategory.seCategoryMain);
        }

        public void OnUpScrollBar()
        {
            // A vertical scrollbar value of 1 is the top, so adding moves the view up and
            // subtracting moves it down.
            this.scrollRect.verticalScrollbar.value += 0.03f;   // valueは0-1の間でおさまるようだ
        }

        public void OnDownScrollBar()
        {
            this.scrollRect.verticalScrollbar.value -= 0.03f;   // valueは0-1の間でおさまるようだ
        }

        private IEnumerator WorkAfterListCreatedCoroutine(int listItemCount, int enableScrollBarCount, int playerIndex = 0)
        {
            // 行数が指定以上ならスクロールバーを有効にする
            if (listItemCount >= enableScrollBarCount)
            {
                this.goScrollBar.SetActive(true);
            }
            else
            {
                this.goScrollBar.SetActive(false);
            }

            // Defers the scroll reset and cursor placement to the end of the frame in which the
            // items and scrollbar were activated.
            yield return new WaitForEndOfFrame();

            this.scrollRect.verticalScrollbar.value = 1.0f;   // スクロール位置を最上部へ

            // 取得アイテム以外なら選択位置をセット
            if (this.listType != LIST_TYPE.GET_ITEM)
            {
                // 記憶がオフの場合
                if ((SaveDataManager.GetCursorMemoryType() == UiCursorMemoryType.None) || 
                    (SaveDataManager.GetCursorMemoryType() == UiCursorMemoryType.Command))
                {
                    SetCursorPosOnScrollList(0, 0);
                }
                else if (listType == LIST_TYPE.SKILL) { 
                    // スキル用
                    BattleCharacter battleChara = BattleManager.BattleCharaList[playerIndex];
                    ResetSkillScrollIfOutOfRange(battleChara);
                    this.nowScrollX = battleChara.charaParam.NowActionScroolX;
                    this.nowScrollY = battleChara.charaParam.NowActionScroolY;
                    SetCursorPosOnScrollList(this.nowScrollX, this.nowScrollY);
                }
                else if (listType == LIST_TYPE.ITEM) {
                    // アイテム用
                    ResetItemScrollIfOutOfRange();
                    this.nowScrollX = BattleUiSaveCursor.nowItemScroolX;
                    this.nowScrollY = BattleUiSaveCursor.nowItemScroolY;
                    SetCursorPosOnScrollList(this.nowScrollX, this.nowScrollY);
                }
                else
                {
                    // それ以外にも、インデックス上部のヘッドリセットで対応しておく
                    SetCursorPosOnScrollList(0, 0);
                }

                // Brings the restored selection into view; obtained-item lists skip selection and
                // this scroll entirely.
                scrollToSelect.ForceSetScrollToSelected();
            }
        }

        public void InitSkillList(int playerIndex)
        {
            this.listType = LIST_TYPE.SKILL;
            this.nowPlayerIndex = playerIndex;

            if (SaveDataManager.IsActiveTimeWait())
            {
                BattleManager.SetBattleStateWait(true);
            }

            // Started through GameManager because Initialize left this object inactive.
            GameManager.StartIE(InitSkillListCoroutine(playerIndex));
        }

        private IEnumerator InitSkillListCoroutine(int playerIndex)
        {
            List<CharacterParameter.CommandSkill> haveSkillIdList = BattleManager.BattleCharaList[playerIndex].charaParam.commandSkillList;
            int row = 0;
            int col = 0;
            int listItemCount = 0;
            for (int i = 0; i < haveSkillIdList.Count; ++i)
            {
                // Only battle-usable entries with readable skill data that are neither the normal
                // attack nor weapon skills take a slot.
                if (!haveSkillIdList[i].isBattle)
                {
                    continue;
                }

                int haveSkillId = haveSkillIdList[i].skillId;
                SkillData skillData;

                // スキルデータが取れなければスキップ
                if (!ParameterManager.GetSkillData(haveSkillId, out skillData))
                {
                    continue;
                }

                // 通常攻撃または武器スキルならスキップ
                if (skillData.IsNormalAttack || skillData.usedPlace == (int)SkillData.PLACE.WEAPON)
                {
                    continue;
                }

                // row and col advance only for accepted entries, so the list has no gaps, and
                // activeItemList gains each row when its first view is added.
                UiBattleScrollItem scrollItem = this.scrollItemList[row][col];

                scrollItem.SetSkill(haveSkillId, BattleManager.BattleCharaList[playerIndex].charaParam.CharaId);

                scrollItem.gameObject.SetActive(true);

                if (this.activeItemList.Count <= row)
                {
                    this.activeItemList.Add(new List<UiBattleScrollItem>());
                }
                this.activeItemList[row].Add(scrollItem);

                ++col;
                // When a row fills, the cursor moves to the next row and that row is ensured in
                // the pool. With 3 per row, the 4th accepted skill goes to (0,1).
                if (col >= this.grid.constraintCount)
                {
                    ++row;
                    col = 0;

                    CheckAndCreateItemRow(row);
                }
                ++listItemCount;
            }

            // Waits for the scrollbar and cursor setup to finish before showing the list.
            yield return GameManager.StartIE(WorkAfterListCreatedCoroutine(listItemCount, ENABLE_SCROLL_BAR_COUNT_BATTLE, playerIndex));

            this.gameObject.SetActive(true);
        }

        public bool GetNowSelectedSkill(out SkillData skilldata)
        {
            // Valid only while a selection exists; with either index at -1 the indexer has no
            // entry to return.
            return this.activeItemList[this.nowScrollY][this.nowScrollX].GetSkillData(out skilldata);
        }

        public void InitItemList()
        {
            this.listType = LIST_TYPE.ITEM;

            if (SaveDataManager.IsActiveTimeWait())
            {
                BattleManager.SetBattleStateWait(true);
            }

            GameManager.StartIE(InitItemListCoroutine());
        }

        private IEnumerator InitItemListCoroutine()
        {
            List<HaveItemInfo> haveItemList = ItemManager.HaveBattleItemList;
            int row = 0;
            int col = 0;
            int listItemCount = 0;
            for (int i = 0; i < haveItemList.Count; ++i)
            {
                int haveItemId = haveItemList[i].itemId;
                ItemData itemData;

                // アイテムデータが取れなければ、全体に影響しないのでスルー
                if (!ParameterManager.GetItemData(haveItemId, out itemData) || itemData.type != ITEM_TYPE.CONSUM)
                {
                    continue;
                }

                UiBattleScrollItem scrollItem = this.scrollItemList[row][col];

                scrollItem.SetItem(haveItemId, true, false);

                scrollItem.gameObject.SetActive(true);

                if (this.activeItemList.Count <= row)
                {
                    this.activeItemList.Add(new List<UiBattleScrollItem>());
                }
                this.activeItemList[row].Add(scrollItem);

                ++col;
                if (col >= this.grid.constraintCount)
                {
                    ++row;
                    col = 0;
                    
                    CheckAndCreateItemRow(row);
                }
                ++listItemCount;
            }

            yield return GameManager.StartIE(WorkAfterListCreatedCoroutine(listItemCount, ENABLE_SCROLL_BAR_COUNT_BATTLE));

            this.gameObject.SetActive(true);
        }

        public bool GetNowSelectedItem(out ItemData itemData)
        {
            // Reads from the pool, not activeItemList. Fill order makes the filled views sit at
            // the same (row, column) in both.
            return this.scrollItemList[this.nowScrollY][this.nowScrollX].GetItemData(out itemData);
        }

        public void InitElementList()
        {
            this.listType = LIST_TYPE.ELEMENT;

            if (SaveDataManager.IsActiveTimeWait())
            {
                BattleManager.SetBattleStateWait(true);
            }

            GameManager.StartIE(InitElementListCoroutine());
        }

        private IEnumerator InitElementListCoroutine()
        {
            int row = 0;
            int col = 0;
            int listItemCount = 0;
            // Enum.GetValues yields the values in ascending order, so elements appear in that
            // order, minus NONE and NORMAL.
            foreach (ELEMENT element in Enum.GetValues(typeof(ELEMENT)))
            {
                if (element == ELEMENT.NONE || element == ELEMENT.NORMAL)
                {
                    continue;
                }

                UiBattleScrollItem scrollItem = this.scrollItemList[row][col];

                scrollItem.SetElement(element);

                scrollItem.gameObject.SetActive(true);

                if (this.activeItemList.Count <= row)
                {
                    this.activeItemList.Add(new List<UiBattleScrollItem>());
                }
                this.activeItemList[row].Add(scrollItem);

                ++col;
                if (col >= this.grid.constraintCount)
                {
                    ++row;
                    col = 0;

                    CheckAndCreateItemRow(row);
                }
                ++listItemCount;
            }

            yield return GameManager.StartIE(WorkAfterListCreatedCoroutine(listItemCount, ENABLE_SCROLL_BAR_COUNT_BATTLE));

            this.gameObject.SetActive(true);
        }

        public ELEMENT GetNowSelectedElement()
        {
            return this.scrollItemList[this.nowScrollY][this.nowScrollX].GetElement();
        }

        public IEnumerator InitGetItemListCoroutine()
        {
            this.listType = LIST_TYPE.GET_ITEM;
            List<HaveItemInfo> getItemList = BattleManager.GetBattleItemList;
            int row = 0;
            for (int i = 0; i < getItemList.Count; ++i)
            {
                int getItemId = getItemList[i].itemId;

                // Obtained items use a single column: each one takes column 0 of its own row.
                UiBattleScrollItem scrollItem = this.scrollItemList[row][0];

                scrollItem.SetItem(getItemId, false, true);

                scrollItem.gameObject.SetActive(true);

                if (this.activeItemList.Count <= row)
                {
                    this.activeItemList.Add(new List<UiBattleScrollItem>());
                }
                this.activeItemList[row].Add(scrollItem);

                ++row;
                // A row is ensured after every entry, so the pool always has one row beyond the
                // last one used.
                CheckAndCreateItemRow(row);
            }

            // The scrollbar threshold uses the entry count, which equals the row count here.
            // Unlike the other fill coroutines, this one neither pauses the battle nor activates
            // the list object.
            yield return GameManager.StartIE(WorkAfterListCreatedCoroutine(getItemList.Count, ENABLE_SCROLL_BAR_COUNT_GET_ITEM));
        }
    }
}
