/*
 * Runs a camp window that browses ten collection categories as a large list of groups, a small
 * list of entries and a history view. Each open loads message texts and builds tables from master
 * lists and save flags, keyed by group id and master row, with new flags, converted texts and
 * completion rates; each close clears them. SetContent and the selection handlers switch views and
 * store the selection in shared category data through UiCommon. Controllers and the detail panel
 * read the tables through getters that turn list positions into group ids and row keys.
 */
namespace Elvezo
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class UiCampStoryWindow : UiCampWindow
    {
        /// <summary>
        /// Background image of the window. A null value at initialization selects the
        /// resource-building path in InitializeCoroutine instead of the serialized parts. OpenFront
        /// loads its sprite by name and CloseBehind detaches it before the deferred unload.
        /// </summary>
        [SerializeField]
        private Image bg;
        /// <summary>
        /// Header bar of the window. SetContent writes the current category's name and icon into
        /// it, and both build paths call its Init with this window before anything else uses it.
        /// </summary>
        [SerializeField]
        private UiCampCommonChoices messageBar;
        /// <summary>
        /// Category tabs. Both build paths start its setup with this window and a tab count.
        /// InitializeCoroutine resets it after setup, and OpenFront passes it one flag per rate
        /// slot before resetting it again.
        /// </summary>
        [SerializeField]
        private UiCampTabController tabController;
        /// <summary>
        /// List of groups for the current category. Update polls it only in the LargeContent state,
        /// SetStoryState shows it only in that state, and OnSelectLargeContent and
        /// OnPressLargeContent read its current data.
        /// </summary>
        [SerializeField]
        private UiCampContentController largeContentController;
        /// <summary>
        /// List of entries in the chosen group. Its starting position and size are captured once
        /// after initialization in basePos and baseSize, and SetContent resets it to them before
        /// any per-category offset is added.
        /// </summary>
        [SerializeField]
        private UiCampContentController smallContentController;
        /// <summary>
        /// Header entry of the chosen group, shown above the small list. In the resource path it is
        /// found as a child of the small list. SetContent shows it for every category and hides it
        /// again for Accessories and Memo.
        /// </summary>
        [SerializeField]
        private UiCampContent mainLargeContent;
        /// <summary>
        /// Detail panel for the selected entry. Besides display, its ConversionMessage methods
        /// convert every message text during SetupBraveStoryData with no null check, so it must be
        /// assigned before that build runs. Its IsModelCreate flag pauses Update.
        /// </summary>
        [SerializeField]
        private UiCampStoryAbout storyAbout;
        /// <summary>
        /// History view. It is visible only in the History state, OpenFront refreshes it on every
        /// open, and CloseFront removes its effect.
        /// </summary>
        [SerializeField]
        private UiCampStoryHistory storyHistory;
        /// <summary>
        /// Starts at the enum default until SetContent is called.
        /// </summary>
        private UiStoryCategory currentStoryCategory;
        /// <summary>
        /// Sort order of the materia coop list. SeitonMateria advances it one step per call, and
        /// SetContent puts it back to Id whenever a large-list category is entered.
        /// </summary>
        private UiSortType currentSortType;
        /// <summary>
        /// Which of the three views is shown. Only SetStoryState changes it, while Update,
        /// OnPressCross and the State property read it.
        /// </summary>
        private UiStoryState currentStoryState = UiStoryState.LargeContent;
        /// <summary>
        /// Position of the small list as captured after initialization. SetContent uses only its y
        /// value to undo the Accessories and Memo offset.
        /// </summary>
        private Vector2 basePos = new Vector2();
        /// <summary>
        /// Size of the small list as captured after initialization. SetContent uses only its y
        /// value, in the same reset as the position.
        /// </summary>
        private Vector2 baseSize = new Vector2();
        /// <summary>
        /// Counts category switches since the last forced collection. SetContent collects on every
        /// fifth switch.
        /// </summary>
        private int countGC;
        /// <summary>
        /// Header texts of the current category's groups, replaced by UpdateMessageData and read by
        /// GetCategoryMessageData. It starts empty, so a header lookup needs UpdateMessageData to
        /// have loaded a table first.
        /// </summary>
        private List<BraveStoryMessageData> storyCategoryMessageList = new List<BraveStoryMessageData>();
        /// <summary>
        /// Per-entry texts that GetMessageData falls back to for categories without a converted
        /// table. UpdateMessageData fills it for Item and replaces it with an empty list for each
        /// of the other categories.
        /// </summary>
        private List<BraveStoryMessageData> storyMessageList = new List<BraveStoryMessageData>();
        /// <summary>
        /// Person group ids in the order the data dictionary enumerates its keys. A position in
        /// this list is the large index the UI works with.
        /// </summary>
        private List<int> personLargeList = new List<int>();
        /// <summary>
        /// For each person group, the master row keys of its opened entries in key enumeration
        /// order. A position in one of these lists is a small index.
        /// </summary>
        private Dictionary<int, List<int>> personSmallList = new Dictionary<int, List<int>>();
        /// <summary>
        /// Person records by group id, then by master row index. Only persons the save marks as
        /// opened are added.
        /// </summary>
        private Dictionary<int, Dictionary<int, BraveStoryPersonData>> personDataDic = new Dictionary<int, Dictionary<int, BraveStoryPersonData>>();
        /// <summary>
        /// One new flag per opened person in each group, in the order the rows were added during
        /// the build.
        /// </summary>
        private Dictionary<int, List<bool>> personIsNewDic = new Dictionary<int, List<bool>>();
        /// <summary>
        /// Converted person texts keyed by the row index of the person message list, with one entry
        /// per message row whether the person is opened or not.
        /// </summary>
        private Dictionary<int, List<string>> personMessageData = new Dictionary<int, List<string>>();
        /// <summary>
        /// Monster tables follow the person layout of group ids, row keys per group, records, new
        /// flags and converted texts. Only monsters the save marks as encountered are added.
        /// </summary>
        private List<int> monsterLargeList = new List<int>();
        private Dictionary<int, List<int>> monsterSmallList = new Dictionary<int, List<int>>();
        private Dictionary<int, Dictionary<int, BraveStoryMonsterData>> monsterDataDic = new Dictionary<int, Dictionary<int, BraveStoryMonsterData>>();
        private Dictionary<int, List<bool>> monsterIsNewDic = new Dictionary<int, List<bool>>();
        private Dictionary<int, List<string>> monsterMessageData = new Dictionary<int, List<string>>();
        /// <summary>
        /// Weapon tables are keyed by the id of the character that can equip the weapon, and they
        /// hold item data rather than story records.
        /// </summary>
        private List<int> weaponLargeList = new List<int>();
        private Dictionary<int, List<int>> weaponSmallList = new Dictionary<int, List<int>>();
        private Dictionary<int, Dictionary<int, ItemData>> weaponDataDic = new Dictionary<int, Dictionary<int, ItemData>>();
        private Dictionary<int, List<bool>> weaponIsNewDic = new Dictionary<int, List<bool>>();
        private Dictionary<int, List<string>> weaponMessageData = new Dictionary<int, List<string>>();
        /// <summary>
        /// Accessory tables hold at most the single group 1 and have no converted text table of
        /// their own.
        /// </summary>
        private List<int> accessoryLargeList = new List<int>();
        private Dictionary<int, List<int>> accessorySmallList = new Dictionary<int, List<int>>();
        private Dictionary<int, Dictionary<int, ItemData>> accessoryDataDic = new Dictionary<int, Dictionary<int, ItemData>>();
        private Dictionary<int, List<bool>> accessoryIsNewDic = new Dictionary<int, List<bool>>();
        /// <summary>
        /// Materia tables mix item groups, keyed by character id or 8 for passive slots, with
        /// groups 9 to 12, whose dictionary values are null placeholders.
        /// </summary>
        private List<int> materiaLargeList = new List<int>();
        private Dictionary<int, List<int>> materiaSmallList = new Dictionary<int, List<int>>();
        private Dictionary<int, Dictionary<int, ItemData>> materiaDataDic = new Dictionary<int, Dictionary<int, ItemData>>();
        private Dictionary<int, List<bool>> materiaIsNewDic = new Dictionary<int, List<bool>>();
        /// <summary>
        /// Opened coop skills that have skill data. Its order is the current sort order, not the
        /// master order.
        /// </summary>
        private List<SkillData> materiaCoopList = new List<SkillData>();
        /// <summary>
        /// Opened sublimations that have data, in master order. Group 10 takes its count and
        /// records from here.
        /// </summary>
        private List<SublimationData> materiaSublimationList = new List<SublimationData>();
        /// <summary>
        /// Opened non-auto elvezo entries that have data, in master order. Group 11 takes its count
        /// and records from here.
        /// </summary>
        private List<ElvezoSystemData> materiaElvezoList = new List<ElvezoSystemData>();
        /// <summary>
        /// Opened auto elvezo entries that have data, in master order. Group 12 takes its count and
        /// records from here.
        /// </summary>
        private List<AutoElvezoSystemData> materiaAutoElvezoList = new List<AutoElvezoSystemData>();
        /// <summary>
        /// Converted materia texts keyed by row of the materia message list, read for the item
        /// groups of the materia category.
        /// </summary>
        private Dictionary<int, List<string>> materiaMessageData = new Dictionary<int, List<string>>();
        /// <summary>
        /// Converted coop texts keyed by row of the coop message list. GetMessageData can also find
        /// a row by skill id.
        /// </summary>
        private Dictionary<int, List<string>> materiaCoopMessageData = new Dictionary<int, List<string>>();
        /// <summary>
        /// Converted sublimation texts keyed by row of the sublimation message list.
        /// </summary>
        private Dictionary<int, List<string>> materiaSublimationMessageData = new Dictionary<int, List<string>>();
        /// <summary>
        /// Converted elvezo texts keyed by row of the elvezo message list and shared by groups 11
        /// and 12.
        /// </summary>
        private Dictionary<int, List<string>> materiaElvezoMessageData = new Dictionary<int, List<string>>();
        /// <summary>
        /// Item tables, grouped by item type through ToLargeId and built only from items the save
        /// marks as obtained.
        /// </summary>
        private List<int> itemLargeList = new List<int>();
        private Dictionary<int, List<int>> itemSmallList = new Dictionary<int, List<int>>();
        private Dictionary<int, Dictionary<int, ItemData>> itemDataDic = new Dictionary<int, Dictionary<int, ItemData>>();
        private Dictionary<int, List<bool>> itemIsNewDic = new Dictionary<int, List<bool>>();
        /// <summary>
        /// Shop tables hold one group per told shop, numbered from 1 in master order, each with its
        /// shop record under key 0.
        /// </summary>
        private List<int> shopLargeList = new List<int>();
        private Dictionary<int, List<int>> shopSmallList = new Dictionary<int, List<int>>();
        private Dictionary<int, Dictionary<int, BraveStoryShopData>> shopDataDic = new Dictionary<int, Dictionary<int, BraveStoryShopData>>();
        private Dictionary<int, List<bool>> shopIsNewDic = new Dictionary<int, List<bool>>();
        /// <summary>
        /// Exchange items of the shop last opened through OnPressLargeContent.
        /// GetSmallContent_Shop_Item reads it by small position.
        /// </summary>
        private List<ExchangeItemData> shopItemList = new List<ExchangeItemData>();
        /// <summary>
        /// Location group ids of the locations with at least one reached floor. Location has no
        /// small-key list, because its small entries are the floors kept inside each record.
        /// </summary>
        private List<int> locationLargeList = new List<int>();
        /// <summary>
        /// One location record per group id, holding only the floors the save marks as reached.
        /// </summary>
        private Dictionary<int, BraveStoryLocationData> locationDataDic = new Dictionary<int, BraveStoryLocationData>();
        /// <summary>
        /// One new flag per reached floor in each group, in the order the floors were checked.
        /// </summary>
        private Dictionary<int, List<bool>> locationIsNewDic = new Dictionary<int, List<bool>>();
        /// <summary>
        /// Converted geography texts keyed by row of the geography message list.
        /// </summary>
        private Dictionary<int, List<string>> locationMessageData = new Dictionary<int, List<string>>();
        /// <summary>
        /// Keyword tables follow the person layout and are built from the memo master list.
        /// </summary>
        private List<int> keywordLargeList = new List<int>();
        private Dictionary<int, List<int>> keywordSmallList = new Dictionary<int, List<int>>();
        private Dictionary<int, Dictionary<int, BraveStoryMemoData>> keywordDataDic = new Dictionary<int, Dictionary<int, BraveStoryMemoData>>();
        private Dictionary<int, List<bool>> keywordIsNewDic = new Dictionary<int, List<bool>>();
        private Dictionary<int, List<string>> keywordMessageData = new Dictionary<int, List<string>>();
        /// <summary>
        /// Memo tables hold at most the single group 1 and are built from the note master list.
        /// </summary>
        private List<int> memoLargeList = new List<int>();
        private Dictionary<int, List<int>> memoSmallList = new Dictionary<int, List<int>>();
        private Dictionary<int, Dictionary<int, BraveStoryNoteData>> memoDataDic = new Dictionary<int, Dictionary<int, BraveStoryNoteData>>();
        private Dictionary<int, List<bool>> memoIsNewDic = new Dictionary<int, List<bool>>();
        private Dictionary<int, List<string>> memoMessageData = new Dictionary<int, List<string>>();
        /// <summary>
        /// Number of non-auto elvezo master rows, whether opened or not.
        /// </summary>
        private int elvezoNum;
        /// <summary>
        /// One slot per real category, indices 0 to 9 in the order Person, Monster, Weapon,
        /// Accessories, Materia, Item, Shop, Location, Keyword, Memo. The enum holds two further
        /// names, None and History, which have no rate.
        /// </summary>
        private float[] storyAchievementRates = new float[Enum.GetNames(typeof(UiStoryCategory)).Length - 2];

        /// <summary>
        /// Read-only view of the current state for the other camp parts.
        /// </summary>
        public UiStoryState State
        {
            get
            {
                return this.currentStoryState;
            }
        }

        /// <summary>
        /// Gates Update. In this class it is only ever set to true, at the end of OpenFront, so
        /// Update does nothing until the first open has run.
        /// </summary>
        public bool IsUpdate {get; set; }

        /// <summary>
        /// SetContent, SetStoryState and the selection handlers use this as the slot when they read
        /// and write UiCommon's shared category data.
        /// </summary>
        public int categoryIndex
        {
            get
            {
                // The enum value minus one, so the first category after None maps to slot 0 of the
                // shared category data.
                return (((int) this.currentStoryCategory) - 1);
            }
        }

        /// <summary>
        /// Per-frame driver. It polls the list of the current view, lets Cross leave the small
        /// list, then updates the detail panel's model and controls before the base update.
        /// </summary>
        public override void Update()
        {
            // Input and list updates pause while a 3D model is being created, so no selection
            // change can happen mid-creation.
            if (!this.IsUpdate || this.storyAbout.IsModelCreate)
            {
                return;
            }
            // The History state matches neither case, so no list is polled there, while the detail
            // panel and base update below still run.
            switch (this.currentStoryState)
            {
                case UiStoryState.LargeContent:
                {
                    // Each list polls its content only while its own view is the current one.
                    if (this.largeContentController != null)
                    {
                        this.largeContentController.Update_ContentList();
                    }
                    break;
                }
                case UiStoryState.SmallContent:
                {
                    if (this.smallContentController != null)
                    {
                        this.smallContentController.Update_ContentList();
                    }
                    // Accessories and Memo open straight into the small list and have no large
                    // list to return to, so Cross is ignored for them.
                    if ((this.currentStoryCategory != UiStoryCategory.Accessories) && (this.currentStoryCategory != UiStoryCategory.Memo) && InputManager.GetButtonDown(new string[] { "Cross" }))
                    {
                        this.OnPressCross();
                    }
                    break;
                }
            }
            // The model update comes before the control update on every frame.
            if (this.storyAbout != null)
            {
                this.storyAbout.Update_Model();
            }
            if (this.storyAbout != null)
            {
                this.storyAbout.Update_Controll();
            }
            // The base update is skipped together with everything above whenever the early return
            // is taken.
            base.Update();
            return;
        }

        /// <summary>
        /// Runs once per window. If no background was serialized, the whole UI is built from
        /// resources in a separate coroutine, and this method waits for its createdUi flag.
        /// Otherwise the serialized parts are initialized in place.
        /// </summary>
        public override IEnumerator InitializeCoroutine()
        {
            // A call after a completed build ends here at once, so neither the parts nor the base
            // initialization run a second time.
            if (base.createdUi)
            {
                yield break;
            }
            base.CheckProcessingTime(MyCampType.ToJapanese());
            if (this.bg == null)
            {
                // Started without waiting. The loop further down waits until that coroutine sets
                // createdUi.
                GameManager.StartIE(this.CreateUiCoroutine());
            }
            else
            {
                // Serialized path. Each part is optional and is initialized only when it was
                // assigned.
                if (this.messageBar != null)
                {
                    this.messageBar.Init(this);
                }
                if (this.tabController != null)
                {
                    // The tab count is the enum length minus one, which leaves out None.
                    yield return GameManager.StartIE(this.tabController.InitializeCoroutine(this, Enum.GetNames(typeof(UiStoryCategory)).Length - 1));
                }
                if (this.largeContentController != null)
                {
                    // The list controllers' setup is not waited for, unlike the tab setup above.
                    this.largeContentController.InitializeCoroutine(this);
                }
                if (this.smallContentController != null)
                {
                    this.smallContentController.InitializeCoroutine(this);
                }
                if (this.mainLargeContent != null)
                {
                    this.mainLargeContent.Init(this);
                }
                if (this.storyAbout != null)
                {
                    this.storyAbout.Init(this);
                }
                if (this.storyHistory != null)
                {
                    this.storyHistory.Init(this);
                }
                // Marks the build as done, so the wait loop below exits without waiting a frame.
                base.createdUiObj = null;
                base.createdUi = true;
            }
            // Only loops when the UI is built from resources. That build sets createdUi at its
            // very end.
            while (!base.createdUi)
            {
                yield return new WaitForEndOfFrame();
            }
            if (this.smallContentController != null)
            {
                // The small list's layout is captured here, after it exists. SetContent restores
                // it before Accessories and Memo apply their 80-unit offset, so repeated switches
                // do not stack the offset.
                this.basePos = this.smallContentController.rectTransform.anchoredPosition;
                this.baseSize = this.smallContentController.rectTransform.sizeDelta;
            }
            if (this.tabController != null)
            {
                // The tabs are reset on every initialization, after the small list layout has been
                // captured.
                this.tabController.Reset();
            }
            // Open and close handlers are registered only on the first initialization, so they are
            // not added twice.
            if (!base.isInitialize)
            {
                // The front handlers are added with true and the behind handlers with false. The
                // front open also gets OpenFrontCoroutine, which loads the texts and builds the
                // tables.
                base.AddOpenFunction(new UiCampDelegate.NotFlag(this.OpenFront), true);
                base.AddOpenFunction(new UiCampDelegate.NotFlag(this.OpenBehind), false);
                base.AddCloseFunction(new UiCampDelegate.NotFlag(this.CloseFront), true);
                base.AddCloseFunction(new UiCampDelegate.NotFlag(this.CloseBehind), false);
                base.SetOpenFrontCoroutine(new UiCampDelegate.CoroutineDelegate(this.OpenFrontCoroutine), true);
                // Shared category data is initialized here, inside the first-initialization guard,
                // together with the handler registration.
                UiCommon.InitCategoryData();
            }
            base.CheckProcessingTime(MyCampType.ToJapanese());
            // The base initialization runs last, after all parts exist and the handlers are in
            // place.
            yield return GameManager.StartIE(base.InitializeCoroutine());
        }

        /// <summary>
        /// The background sprite is loaded here and released in CloseBehind. The tab flags mark
        /// each category whose rate is 0 or below, meaning nothing has been unlocked.
        /// </summary>
        private void OpenFront()
        {
            // Paired with ResetLightProbes in CloseBehind.
            RenderSystem.SetSubLightProbes(0);
            if (this.bg != null)
            {
                // The background is loaded by name here. CloseBehind detaches it and DeleteStoryBg
                // unloads it by the same name a frame later.
                this.bg.sprite = UiCommon.GetSprite("ui_bg_story");
            }
            // Reapplies the last shown category, which stays as it was across close and reopen.
            this.SetContent(this.currentStoryCategory);
            if (this.largeContentController != null)
            {
                // The large list restarts after SetContent has set it up for the category.
                this.largeContentController.Restart();
            }
            if ((this.currentStoryCategory == UiStoryCategory.Accessories) || (this.currentStoryCategory == UiStoryCategory.Memo))
            {
                if (this.smallContentController != null)
                {
                    // Accessories and Memo have only group 1, so their small list is filled from
                    // large index 0.
                    this.smallContentController.SetSmallStory(this.currentStoryCategory, 0);
                }
            }
            bool[] tabFlags = new bool[this.storyAchievementRates.Length];
            for (int i = 0; i < tabFlags.Length; i++)
            {
                // Example: a Person rate of 0 gives true in slot 0, and a rate of 30 gives false.
                tabFlags[i] = this.storyAchievementRates[i] <= 0f;
            }
            if (this.tabController != null)
            {
                // The flags go to the tabs first, and the tabs are reset afterwards.
                this.tabController.SetBraveStoryTab(tabFlags);
            }
            if (this.tabController != null)
            {
                this.tabController.Reset();
            }
            if (this.storyHistory != null)
            {
                // History is refreshed on every open, whichever category is shown.
                this.storyHistory.UpdateHistory();
            }
            // Update is enabled only after the category, the lists and the tabs are set up.
            this.IsUpdate = true;
            // A window open starts the every-fifth-switch collection count over.
            this.countGC = 0;
            GC.Collect();
            return;
        }

        /// <summary>
        /// Registered as the behind open handler. It has nothing to do.
        /// </summary>
        private void OpenBehind()
        {
        }

        /// <summary>
        /// Removes the detail panel's model and the history effect when the window closes at the
        /// front. The tables and the background sprite are released in CloseBehind.
        /// </summary>
        private void CloseFront()
        {
            if (this.storyAbout != null)
            {
                this.storyAbout.DeleteModel();
            }
            if (this.storyHistory != null)
            {
                this.storyHistory.DeleteEffect();
            }
            return;
        }

        /// <summary>
        /// Clears the loaded texts and all built tables. SetupBraveStoryData only adds entries, so
        /// without this clearing a reopen would hit duplicate keys.
        /// </summary>
        private void CloseBehind()
        {
            // Releases the message texts that OpenFrontCoroutine loaded.
            ParameterManager.DeleteBraveStoryMessageData();
            if (this.bg != null)
            {
                this.bg.sprite = null;
            }
            // Every built table is emptied here, so the next open rebuilds all of them from the
            // current save state.
            this.DeleteBraveStoryData();
            // The sprite was detached from the Image above. The unload itself waits a frame inside
            // DeleteStoryBg.
            GameManager.StartIE(this.DeleteStoryBg());
            // Stops the loading indicator in case the close came while it was still shown.
            GuiManager.StopMiniLoad();
            RenderSystem.ResetLightProbes();
            GC.Collect();
            return;
        }

        /// <summary>
        /// Waits one frame before unloading, so the sprite is no longer used by the Image cleared
        /// this frame.
        /// </summary>
        private IEnumerator DeleteStoryBg()
        {
            yield return new WaitForEndOfFrame();
            UiCommon.UnLoadSprite("ui_bg_story");
            yield break;
        }

        /// <summary>
        /// The messages are loaded before the data tables are built, because the build converts
        /// those messages. The loading indicator covers both steps.
        /// </summary>
        private IEnumerator OpenFrontCoroutine()
        {
            // The indicator covers this window's rectTransform for the length of both steps.
            GuiManager.PlayMiniLoad(base.rectTransform);
            yield return GameManager.StartIE(ParameterManager.LoadBraveStoryMessage());
            yield return GameManager.StartIE(this.SetupBraveStoryData());
            GuiManager.StopMiniLoad();
            yield break;
        }

        /// <summary>
        /// Shows only the parts that belong to the new state and stores the state in the shared
        /// category data, so a later open can resume it. Camp-level updates are allowed only for
        /// the large list and history views, and always for Accessories and Memo.
        /// </summary>
        private void SetStoryState(UiStoryState _state)
        {
            // Stored first, since every check below reads the field rather than the argument.
            this.currentStoryState = _state;
            if (this.largeContentController != null)
            {
                this.largeContentController.SetActive(this.currentStoryState == UiStoryState.LargeContent);
                // The large list is restarted even when it is being hidden.
                this.largeContentController.Restart();
            }
            if (this.smallContentController != null)
            {
                // Visible only in SmallContent. The background and scroll bar choice below is
                // applied whether or not it is visible.
                this.smallContentController.SetActive(this.currentStoryState == UiStoryState.SmallContent);
                switch (this.currentStoryCategory)
                {
                    case UiStoryCategory.Person:
                    case UiStoryCategory.Monster:
                    case UiStoryCategory.Weapon:
                    case UiStoryCategory.Location:
                    {
                        this.smallContentController.SetBGTexture(true);
                        // Categories with a background texture use a different scroll bar position
                        // than the rest. The numbers are layout positions.
                        this.smallContentController.SetScrollBarPos(196.5f, -27.7f);
                        break;
                    }
                    default:
                    {
                        this.smallContentController.SetBGTexture(false);
                        this.smallContentController.SetScrollBarPos(413.4f, -30.3f);
                        break;
                    }
                }
            }
            if (this.storyAbout != null)
            {
                // The about panel shows in every state except the large list. Location is the
                // exception, since its large list has its own detail view.
                this.storyAbout.SetActive((this.currentStoryState != UiStoryState.LargeContent) || (this.currentStoryCategory == UiStoryCategory.Location));
                if (this.currentStoryState == UiStoryState.LargeContent)
                {
                    // In the large-list state the detail panel is prepared for the large list,
                    // even when it stays hidden.
                    this.storyAbout.SetupLargeContent();
                }
            }
            if (this.storyHistory != null)
            {
                this.storyHistory.SetActive(this.currentStoryState == UiStoryState.History);
            }
            // The shared data is a copy that is read, changed and written back. Skipping the
            // write-back would lose the state.
            UiStoryCategoryData categoryData = UiCommon.GetCategoryData(this.categoryIndex);
            categoryData.state = this.currentStoryState;
            UiCommon.SetCategoryData(categoryData, this.categoryIndex);
            // While the camp is fading, the camp-level update flag is left as it was.
            if (!UiCampManager.IsFade)
            {
                UiCampManager.IsUpdate = (this.currentStoryState == UiStoryState.LargeContent) || (this.currentStoryState == UiStoryState.History);
                if ((this.currentStoryCategory == UiStoryCategory.Accessories) || (this.currentStoryCategory == UiStoryCategory.Memo))
                {
                    UiCampManager.IsUpdate = true;
                }
            }
            return;
        }

        /// <summary>
        /// Leaves the small list or detail view and returns to the large list. Does nothing in the
        /// large list or history views.
        /// </summary>
        private void OnPressCross()
        {
            // Together the two guards leave only SmallContent to act on.
            if (this.currentStoryState != UiStoryState.LargeContent)
            {
                if (this.currentStoryState != UiStoryState.History)
                {
                    // Returning to the Location large list shows the items of the selected
                    // location again. For other categories that item display is hidden.
                    if (this.currentStoryCategory == UiStoryCategory.Location)
                    {
                        // The selected location comes from the large index stored in the shared
                        // data, not from the small list.
                        int largeId = this.GetLargeId(UiStoryCategory.Location, UiCommon.GetCategoryData(this.categoryIndex).largeIndex);
                        this.storyAbout.SetLocationItemObject(true);
                        this.storyAbout.UpdateLoactionItemObject(largeId, 1);
                    }
                    else
                    {
                        this.storyAbout.SetLocationItemObject(false);
                    }
                    if (this.largeContentController != null)
                    {
                        // The large list reloads before the state switch shows it again.
                        this.largeContentController.Reload();
                    }
                    // A model shown for the small entry is removed on the way back.
                    this.storyAbout.DeleteModel();
                    GuiManager.StopMiniLoad();
                    this.SetStoryState(UiStoryState.LargeContent);
                    UiCampManager.PlayCampSE(4);
                }
            }
            return;
        }

        /// <summary>
        /// Switches the shown category. None only records the switch and returns before any layout
        /// change.
        /// </summary>
        public void SetContent(UiStoryCategory _category)
        {
            // Example: the fifth call since the last reset collects and sets the count back to 0.
            // OpenFront also calls this method and then resets the count itself.
            this.countGC++;
            if (this.countGC >= 5)
            {
                GC.Collect();
                this.countGC = 0;
            }
            // Any loading indicator left from the previous category stops first.
            GuiManager.StopMiniLoad();
            // Stored before the None check, so a later OpenFront reapplies None and its call to
            // this method returns early too.
            this.currentStoryCategory = _category;
            if (this.currentStoryCategory == UiStoryCategory.None)
            {
                return;
            }
            if (this.messageBar != null)
            {
                // The header bar takes the category's name and icon texture name.
                this.messageBar.SetText(this.currentStoryCategory.ToJapanese());
                this.messageBar.SetIcon(this.currentStoryCategory.ToIconTextureName(null));
            }
            if (this.mainLargeContent != null)
            {
                // Shown for every category here. The Accessories and Memo branch hides it again.
                this.mainLargeContent.SetActive(true);
            }
            // Resets the small list to its captured layout before each category. Accessories and
            // Memo then add their offset on top.
            this.smallContentController.SetPosY(this.basePos.y);
            this.smallContentController.SetSizeDeltaY(this.baseSize.y);
            this.smallContentController.SetSmallBGSize(0f);
            this.smallContentController.SetSBSize(0f);
            // Local copy of the shared data for this category. Every branch ends in the write-back
            // after the branches.
            UiStoryCategoryData categoryData = UiCommon.GetCategoryData(this.categoryIndex);
            // The shared data is written back before SetStoryState, which reads and writes it
            // itself, and read again afterwards to pick up the state it stored.
            if (this.currentStoryCategory == UiStoryCategory.History)
            {
                if (this.storyAbout != null)
                {
                    // History sets up the detail panel as for the large list before switching to
                    // the History state.
                    this.storyAbout.Setup_Object(this.currentStoryCategory, UiStoryState.LargeContent, true);
                }
                UiCommon.SetCategoryData(categoryData, this.categoryIndex);
                this.SetStoryState(UiStoryState.History);
                categoryData = UiCommon.GetCategoryData(this.categoryIndex);
            }
            else if ((this.currentStoryCategory == UiStoryCategory.Accessories) || (this.currentStoryCategory == UiStoryCategory.Memo))
            {
                UiCommon.SetCategoryData(categoryData, this.categoryIndex);
                // Accessories and Memo go straight to SmallContent, since their single group has
                // no large list.
                this.SetStoryState(UiStoryState.SmallContent);
                if (this.storyAbout != null)
                {
                    this.storyAbout.Setup_Object(this.currentStoryCategory, UiStoryState.SmallContent, true);
                }
                if (this.smallContentController != null)
                {
                    // isEnable is false only inside the local copy around SetSmallStory. It is not
                    // written back in between.
                    categoryData.isEnable = false;
                    this.smallContentController.SetSmallStory(this.currentStoryCategory, 0);
                    categoryData.isEnable = true;
                    // A small data number of -1 or below means nothing was selected yet, so the
                    // first entry is taken.
                    if (categoryData.smallData.no <= -1)
                    {
                        categoryData.smallIndex = 0;
                        categoryData.smallData = this.smallContentController.GetData();
                    }
                    Vector2 anchoredPosition = this.smallContentController.rectTransform.anchoredPosition;
                    // Accessories and Memo have no large list, so the small list is moved and
                    // grown by 80 units into the freed space.
                    anchoredPosition.y += 80f;
                    this.smallContentController.SetPosY(anchoredPosition.y);
                    Vector2 sizeDelta = this.smallContentController.rectTransform.sizeDelta;
                    sizeDelta.y += 80f;
                    this.smallContentController.SetSizeDeltaY(sizeDelta.y);
                    this.smallContentController.SetSmallBGSize(80f);
                    this.smallContentController.SetSBSize(60f);
                    // Restores the stored selection, or the first entry chosen just above.
                    this.smallContentController.SetupFromData(categoryData.smallData);
                    this.smallContentController.Restart();
                    // With no unlocked entries, the detail panel is set up as for the large list
                    // and the empty small list is hidden.
                    if (this.smallContentController.ActiveContentNum <= 0)
                    {
                        this.storyAbout.Setup_Object(this.currentStoryCategory, UiStoryState.LargeContent, true);
                    }
                    // Hidden when the group has no active entries and shown otherwise.
                    this.smallContentController.SetActive(this.smallContentController.ActiveContentNum > 0);
                }
                if (this.mainLargeContent != null)
                {
                    this.mainLargeContent.SetActive(false);
                }
            }
            else
            {
                UiCommon.SetCategoryData(categoryData, this.categoryIndex);
                // Any other category starts in the large list.
                this.SetStoryState(UiStoryState.LargeContent);
                categoryData = UiCommon.GetCategoryData(this.categoryIndex);
                if (this.largeContentController != null)
                {
                    // Fills the large list with this category's groups.
                    this.largeContentController.SetLargeStory(this.currentStoryCategory, true);
                }
                // Entering any large-list category resets the materia sort to id order. The coop
                // list itself is only re-sorted by SeitonMateria.
                this.currentSortType = UiSortType.Id;
                if (this.storyAbout != null)
                {
                    this.storyAbout.Setup_Object(this.currentStoryCategory, UiStoryState.LargeContent, true);
                }
                // Reads the state that SetStoryState stored above, as fetched again after that
                // call.
                if (categoryData.state == UiStoryState.LargeContent)
                {
                    if (this.currentStoryCategory == UiStoryCategory.Location)
                    {
                        // The item display follows the stored large index of the location.
                        int num2 = this.GetLargeId(UiStoryCategory.Location, categoryData.largeIndex);
                        this.storyAbout.SetLocationItemObject(true);
                        this.storyAbout.UpdateLoactionItemObject(num2, 1);
                    }
                }
            }
            // Writes back the local copy with every change made in the branch taken.
            UiCommon.SetCategoryData(categoryData, this.categoryIndex);
            if (this.storyAbout != null)
            {
                // The detail panel's open logic runs last, after the shared data is stored.
                this.storyAbout.OpenLogic();
            }
            return;
        }

        /// <summary>
        /// Only records the highlighted large entry. For Location it also refreshes the item
        /// display of that location.
        /// </summary>
        public void OnSelectLargeContent(int _largeIndex)
        {
            // None ignores the call.
            if (this.currentStoryCategory != UiStoryCategory.None)
            {
                UiStoryCategoryData categoryData = UiCommon.GetCategoryData(this.categoryIndex);
                categoryData.largeIndex = _largeIndex;
                // The controller's current data is stored with the index, so both describe the
                // same entry.
                categoryData.largeData = this.largeContentController.GetData();
                if (categoryData.state == UiStoryState.LargeContent)
                {
                    if (this.currentStoryCategory == UiStoryCategory.Location)
                    {
                        int largeId = this.GetLargeId(UiStoryCategory.Location, categoryData.largeIndex);
                        this.storyAbout.SetLocationItemObject(true);
                        this.storyAbout.UpdateLoactionItemObject(largeId, 1);
                    }
                }
                // Written back whether or not the location display changed.
                UiCommon.SetCategoryData(categoryData, this.categoryIndex);
            }
            return;
        }

        /// <summary>
        /// Opens the small list of the chosen large entry and selects its first item.
        /// </summary>
        public void OnPressLargeContent(int _largeIndex)
        {
            if (this.currentStoryCategory != UiStoryCategory.None)
            {
                // Shop exchange lists are fetched only here, when a shop is opened.
                if (this.currentStoryCategory == UiStoryCategory.Shop)
                {
                    // Shop groups are numbered from 1, so large index n maps to group n + 1. The
                    // shop's exchange list is fetched here and read later by
                    // GetSmallContent_Shop_Item.
                    BraveStoryShopData _data = this.shopDataDic[_largeIndex + 1][0];
                    this.shopItemList = new List<ExchangeItemData>();
                    this.shopItemList = UiShopManager.GetExchangeItemList(_data.id);
                }
                UiStoryCategoryData categoryData = UiCommon.GetCategoryData(this.categoryIndex);
                categoryData.largeIndex = _largeIndex;
                // The chosen group is stored before the state switch.
                categoryData.largeData = this.largeContentController.GetData();
                UiCommon.SetCategoryData(categoryData, this.categoryIndex);
                this.SetStoryState(UiStoryState.SmallContent);
                // Read again to pick up the state SetStoryState stored.
                categoryData = UiCommon.GetCategoryData(this.categoryIndex);
                if (this.storyAbout != null)
                {
                    // The detail panel is set up for the stored state.
                    this.storyAbout.Setup_Object(this.currentStoryCategory, categoryData.state, true);
                }
                if (this.mainLargeContent != null)
                {
                    // The header above the small list shows the chosen group.
                    this.mainLargeContent.SetStoryLargeContent(this.currentStoryCategory, _largeIndex, false);
                }
                if (this.smallContentController != null)
                {
                    // Fills the small list for the chosen group, then stores its first entry as
                    // the selection.
                    this.smallContentController.SetSmallStory(this.currentStoryCategory, _largeIndex);
                    categoryData.isEnable = true;
                    categoryData.smallIndex = 0;
                    categoryData.smallData = this.smallContentController.GetData();
                }
                UiCommon.SetCategoryData(categoryData, this.categoryIndex);
            }
            return;
        }

        /// <summary>
        /// Records the newly highlighted small entry by ids and passes it on to the detail panel.
        /// The small index itself is not stored in the shared data here. Example: Person group ids
        /// [5, 2] and large index 0 give group 5, and with small keys [3, 4, 7], small index 2
        /// gives small id 7.
        /// </summary>
        public void OnSelectSmallContent(int _smallIndex)
        {
            if (this.currentStoryCategory != UiStoryCategory.None)
            {
                UiStoryCategoryData categoryData = UiCommon.GetCategoryData(this.categoryIndex);
                // Stores both ids, resolved from the current large index and the new small index,
                // so the selection can be found again by id.
                categoryData.largeId = this.GetLargeId(this.currentStoryCategory, categoryData.largeIndex);
                categoryData.smallId = this.GetSmallId(this.currentStoryCategory, categoryData.largeId, _smallIndex);
                if (this.storyAbout != null)
                {
                    this.storyAbout.OnSelectSmallContent(this.currentStoryCategory, categoryData.largeIndex, _smallIndex);
                }
                UiCommon.SetCategoryData(categoryData, this.categoryIndex);
            }
            return;
        }

        /// <summary>
        /// Empties every built table except the shop exchange list and the two message lists that
        /// UpdateMessageData replaces. The rates and elvezoNum are left alone, since the next build
        /// assigns each of them again.
        /// </summary>
        private void DeleteBraveStoryData()
        {
            this.personLargeList.Clear();
            this.personSmallList.Clear();
            this.personDataDic.Clear();
            this.personIsNewDic.Clear();
            this.personMessageData.Clear();
            this.monsterLargeList.Clear();
            this.monsterSmallList.Clear();
            this.monsterDataDic.Clear();
            this.monsterIsNewDic.Clear();
            this.monsterMessageData.Clear();
            this.weaponLargeList.Clear();
            this.weaponSmallList.Clear();
            this.weaponDataDic.Clear();
            this.weaponIsNewDic.Clear();
            this.weaponMessageData.Clear();
            this.accessoryLargeList.Clear();
            this.accessorySmallList.Clear();
            this.accessoryDataDic.Clear();
            this.accessoryIsNewDic.Clear();
            this.materiaLargeList.Clear();
            this.materiaSmallList.Clear();
            this.materiaDataDic.Clear();
            this.materiaIsNewDic.Clear();
            this.materiaCoopList.Clear();
            this.materiaSublimationList.Clear();
            this.materiaElvezoList.Clear();
            this.materiaAutoElvezoList.Clear();
            this.materiaMessageData.Clear();
            this.materiaCoopMessageData.Clear();
            this.materiaSublimationMessageData.Clear();
            this.materiaElvezoMessageData.Clear();
            this.itemLargeList.Clear();
            this.itemSmallList.Clear();
            this.itemDataDic.Clear();
            this.itemIsNewDic.Clear();
            this.shopLargeList.Clear();
            this.shopSmallList.Clear();
            this.shopDataDic.Clear();
            this.shopIsNewDic.Clear();
            this.locationLargeList.Clear();
            this.locationDataDic.Clear();
            this.locationIsNewDic.Clear();
            this.locationMessageData.Clear();
            this.keywordLargeList.Clear();
            this.keywordSmallList.Clear();
            this.keywordDataDic.Clear();
            this.keywordIsNewDic.Clear();
            this.keywordMessageData.Clear();
            this.memoLargeList.Clear();
            this.memoSmallList.Clear();
            this.memoDataDic.Clear();
            this.memoIsNewDic.Clear();
            this.memoMessageData.Clear();
            Debug.Log("DeleteBraveStoryData");
            return;
        }

        /// <summary>
        /// Builds every category's groups, per-entry isNew flags, converted texts and completion
        /// rate from the master lists and save state. It only adds to the tables, so
        /// DeleteBraveStoryData must run first.
        /// </summary>
        private IEnumerator SetupBraveStoryData()
        {
            // Both counters are reset again at the start of every category section below.
            int openNum = 0;
            int largeId = 0;
            // The save state is refreshed before any IsOpen or IsNew query below. The per-frame
            // yields spread the ten category builds across frames.
            SaveDataManager.UpdateBraveStory();
            yield return new WaitForEndOfFrame();

            openNum = 0;
            largeId = 0;
            // Each person row is checked by its character id, while a row with a non-zero id also
            // starts a new group.
            List<BraveStoryPersonData> personList = ParameterManager.GetBraveStoryPersonList();
            for (int i = 0; i < personList.Count; i++)
            {
                // Rows whose id is 0 belong to the group opened by the last non-zero id. Changing
                // the master data order regroups entries.
                if (personList[i].id != 0)
                {
                    largeId = personList[i].id;
                }
                if (SaveDataManager.IsOpenPerson(personList[i].characterId))
                {
                    // A group's record dictionary and flag list are created together, so both
                    // tables hold the same group ids.
                    if (!this.personDataDic.ContainsKey(largeId))
                    {
                        this.personDataDic.Add(largeId, new Dictionary<int, BraveStoryPersonData>());
                        this.personIsNewDic.Add(largeId, new List<bool>());
                    }
                    // The small key is the row's position in the master list, not an id.
                    // GetMessageData later uses that same key to index personMessageData, so both
                    // master lists must stay in the same row order.
                    if (!this.personDataDic[largeId].ContainsKey(i))
                    {
                        this.personDataDic[largeId].Add(i, personList[i]);
                    }
                    // Flags are appended in master-list order, so flag n matches the n-th small
                    // key of this group only while the small keys also enumerate in insertion
                    // order.
                    this.personIsNewDic[largeId].Add(SaveDataManager.IsNewPerson(personList[i].characterId));
                    openNum++;
                }
            }
            // The large index seen by the UI is the position in this key list. GetLargeId and
            // GetLargeIndex translate between that position and the group id.
            this.personLargeList = new List<int>(this.personDataDic.Keys);
            // Each group's row keys are copied into a list, which fixes the small index order that
            // GetSmallId uses.
            foreach (int key in this.personDataDic.Keys)
            {
                this.personSmallList.Add(key, new List<int>(this.personDataDic[key].Keys));
            }
            if (openNum <= 0)
            {
                this.storyAchievementRates[0] = 0f;
            }
            else
            {
                // Example: 12 opened of 40 rows gives 12 / 40 * 100 = 30. The float casts keep the
                // division from truncating to 0. The openNum guard also avoids 0 / 0 when the
                // master list is empty.
                this.storyAchievementRates[0] = ((float) openNum) / ((float) personList.Count) * 100f;
            }
            // Every message row gets an entry, opened or not, so GetMessageData can key it by
            // master row.
            List<BraveStoryMessageData> personMessageList = ParameterManager.GetBraveStoryPersonMessageList();
            for (int i = 0; i < personMessageList.Count; i++)
            {
                BraveStoryMessageData messageData = personMessageList[i];
                this.personMessageData.Add(i, new List<string>());
                for (int j = 0; j < messageData.message.Count; j++)
                {
                    this.personMessageData[i].Add(this.storyAbout.ConversionMessage_Person(messageData.message[j]));
                }
            }
            yield return new WaitForEndOfFrame();

            openNum = 0;
            largeId = 0;
            // Monster rows form groups the same way as person rows. A non-zero id starts a new
            // group, and id 0 rows join it.
            List<BraveStoryMonsterData> monsterList = ParameterManager.GetBraveStoryMonsterList();
            for (int i = 0; i < monsterList.Count; i++)
            {
                if (monsterList[i].id != 0)
                {
                    largeId = monsterList[i].id;
                }
                SaveDataManager.BraveStoryEncountMonster encountMonster = new SaveDataManager.BraveStoryEncountMonster();
                // Monsters count as opened once encountered. The filled encounter record is not
                // used further here.
                if (SaveDataManager.IsEnoucntMonster(monsterList[i].characterId, ref encountMonster))
                {
                    if (!this.monsterDataDic.ContainsKey(largeId))
                    {
                        this.monsterDataDic.Add(largeId, new Dictionary<int, BraveStoryMonsterData>());
                        this.monsterIsNewDic.Add(largeId, new List<bool>());
                    }
                    if (!this.monsterDataDic[largeId].ContainsKey(i))
                    {
                        this.monsterDataDic[largeId].Add(i, monsterList[i]);
                    }
                    // The record and its new flag are added as in the person section.
                    this.monsterIsNewDic[largeId].Add(SaveDataManager.IsNewEnoucntMonster(monsterList[i].characterId));
                    openNum++;
                }
            }
            this.monsterLargeList = new List<int>(this.monsterDataDic.Keys);
            foreach (int key in this.monsterDataDic.Keys)
            {
                this.monsterSmallList.Add(key, new List<int>(this.monsterDataDic[key].Keys));
            }
            if (openNum <= 0)
            {
                this.storyAchievementRates[1] = 0f;
            }
            else
            {
                this.storyAchievementRates[1] = ((float) openNum) / ((float) monsterList.Count) * 100f;
            }
            List<BraveStoryMessageData> monsterMessageList = ParameterManager.GetBraveStoryMonsterMessageList();
            for (int i = 0; i < monsterMessageList.Count; i++)
            {
                BraveStoryMessageData messageData = monsterMessageList[i];
                this.monsterMessageData.Add(i, new List<string>());
                for (int j = 0; j < messageData.message.Count; j++)
                {
                    // Monster texts use the person conversion.
                    this.monsterMessageData[i].Add(this.storyAbout.ConversionMessage_Person(messageData.message[j]));
                }
            }
            yield return new WaitForEndOfFrame();

            openNum = 0;
            largeId = 0;
            // Weapon rows are checked by item id. A row counts as opened only when it is obtained
            // and has item data.
            List<BraveStoryWeaponData> weaponList = ParameterManager.GetBraveStoryWeaponList();
            for (int i = 0; i < weaponList.Count; i++)
            {
                if (SaveDataManager.IsGotItem(weaponList[i].id))
                {
                    ItemData weaponItem = null;
                    if (!ParameterManager.GetItemData(weaponList[i].id, out weaponItem))
                    {
                        // A skipped row stays in the divisor. Example: 10 rows, 4 obtained with
                        // data and 1 obtained without give 4 / 10 * 100 = 40.
                        continue;
                    }
                    // Weapons are grouped by the character that can equip them, so the large id
                    // here is a character id. GetCategoryMessageData uses that id to look up the
                    // character's name.
                    largeId = UiStoryExt.ToCharaId(weaponItem.param.equipCharacter);
                    if (!this.weaponDataDic.ContainsKey(largeId))
                    {
                        this.weaponDataDic.Add(largeId, new Dictionary<int, ItemData>());
                        this.weaponIsNewDic.Add(largeId, new List<bool>());
                    }
                    if (!this.weaponDataDic[largeId].ContainsKey(i))
                    {
                        this.weaponDataDic[largeId].Add(i, weaponItem);
                    }
                    this.weaponIsNewDic[largeId].Add(SaveDataManager.IsNewItem(weaponList[i].id));
                    openNum++;
                }
            }
            this.weaponLargeList = new List<int>(this.weaponDataDic.Keys);
            foreach (int key in this.weaponDataDic.Keys)
            {
                this.weaponSmallList.Add(key, new List<int>(this.weaponDataDic[key].Keys));
            }
            if (openNum <= 0)
            {
                this.storyAchievementRates[2] = 0f;
            }
            else
            {
                // The divisor is every weapon master row.
                this.storyAchievementRates[2] = ((float) openNum) / ((float) weaponList.Count) * 100f;
            }
            List<BraveStoryMessageData> weaponMessageList = ParameterManager.GetBraveStoryWeaponMessageList();
            for (int i = 0; i < weaponMessageList.Count; i++)
            {
                BraveStoryMessageData messageData = weaponMessageList[i];
                this.weaponMessageData.Add(i, new List<string>());
                for (int j = 0; j < messageData.message.Count; j++)
                {
                    // Weapon texts also use the person conversion.
                    this.weaponMessageData[i].Add(this.storyAbout.ConversionMessage_Person(messageData.message[j]));
                }
            }
            yield return new WaitForEndOfFrame();

            openNum = 0;
            largeId = 0;
            // Accessory rows follow the weapon rules for obtained items and missing item data.
            List<BraveStoryAccessoryData> accessoryList = ParameterManager.GetBraveStoryAccessoryList();
            for (int i = 0; i < accessoryList.Count; i++)
            {
                if (SaveDataManager.IsGotItem(accessoryList[i].id))
                {
                    ItemData accessoryItem = null;
                    if (!ParameterManager.GetItemData(accessoryList[i].id, out accessoryItem))
                    {
                        continue;
                    }
                    // Accessories always go into the single group 1. GetLargeId returns 1 for this
                    // category whatever index is passed.
                    largeId = 1;
                    if (!this.accessoryDataDic.ContainsKey(largeId))
                    {
                        this.accessoryDataDic.Add(largeId, new Dictionary<int, ItemData>());
                        this.accessoryIsNewDic.Add(largeId, new List<bool>());
                    }
                    if (!this.accessoryDataDic[largeId].ContainsKey(i))
                    {
                        this.accessoryDataDic[largeId].Add(i, accessoryItem);
                    }
                    this.accessoryIsNewDic[largeId].Add(SaveDataManager.IsNewItem(accessoryList[i].id));
                    openNum++;
                }
            }
            this.accessoryLargeList = new List<int>(this.accessoryDataDic.Keys);
            foreach (int key in this.accessoryDataDic.Keys)
            {
                this.accessorySmallList.Add(key, new List<int>(this.accessoryDataDic[key].Keys));
            }
            if (openNum <= 0)
            {
                this.storyAchievementRates[3] = 0f;
            }
            else
            {
                // Example: 3 of 12 accessory rows obtained give 3 / 12 * 100 = 25.
                this.storyAchievementRates[3] = ((float) openNum) / ((float) accessoryList.Count) * 100f;
            }
            yield return new WaitForEndOfFrame();

            openNum = 0;
            largeId = 0;
            // Unlike the other sections, the materia rate divides by this sum of the five master
            // lists.
            int materiaTotalNum = 0;
            List<BraveStoryMateriaData> materiaList = ParameterManager.GetBraveStoryMateriaList();
            for (int i = 0; i < materiaList.Count; i++)
            {
                if (SaveDataManager.IsGotItem(materiaList[i].id))
                {
                    ItemData materiaItem = null;
                    if (!ParameterManager.GetItemData(materiaList[i].id, out materiaItem))
                    {
                        continue;
                    }
                    // Command materia are grouped by character, and passive materia go to group 8.
                    // Ids 9 to 12 are taken by the sections below, so character ids must stay
                    // below 8 to avoid mixing groups.
                    switch (materiaItem.param.slotType)
                    {
                        case SLOT_TYPE.SLOT_TYPE_COMMAND:
                        {
                            // Command materia are grouped by the id of the equipping character, as
                            // weapons are.
                            largeId = UiStoryExt.ToCharaId(materiaItem.param.equipCharacter);
                            break;
                        }
                        case SLOT_TYPE.SLOT_TYPE_PASSIVE:
                        {
                            largeId = 8;
                            break;
                        }
                        case SLOT_TYPE.SLOT_TYPE_NONE:
                        case SLOT_TYPE.SLOT_TYPE_MULTI:
                        {
                            // Here continue applies to the for loop, so NONE and MULTI slots are
                            // skipped. They are neither listed nor counted as opened, but they
                            // remain in materiaTotalNum.
                            continue;
                        }
                    }
                    if (!this.materiaDataDic.ContainsKey(largeId))
                    {
                        this.materiaDataDic.Add(largeId, new Dictionary<int, ItemData>());
                        this.materiaIsNewDic.Add(largeId, new List<bool>());
                    }
                    if (!this.materiaDataDic[largeId].ContainsKey(i))
                    {
                        this.materiaDataDic[largeId].Add(i, materiaItem);
                    }
                    this.materiaIsNewDic[largeId].Add(SaveDataManager.IsNewItem(materiaList[i].id));
                    openNum++;
                }
            }
            // Materia texts use conversion mode 0.
            List<BraveStoryMessageData> materiaMessageList = ParameterManager.GetBraveStoryMateriaMessageList();
            for (int i = 0; i < materiaMessageList.Count; i++)
            {
                BraveStoryMessageData messageData = materiaMessageList[i];
                this.materiaMessageData.Add(i, new List<string>());
                for (int j = 0; j < messageData.message.Count; j++)
                {
                    this.materiaMessageData[i].Add(this.storyAbout.ConversionMessage_Materia(messageData.message[j], 0));
                }
            }
            // The materia rate divisor sums every master row of all five sections, including
            // skipped slot types and rows with no data.
            materiaTotalNum += materiaList.Count;

            // Coop rows count only when opened and when skill data exists. All of them go to group
            // 9.
            List<BraveStoryCoopData> coopList = ParameterManager.GetBraveStoryCoopList();
            for (int i = 0; i < coopList.Count; i++)
            {
                if (!SaveDataManager.IsOpenCoop(coopList[i].id))
                {
                    continue;
                }
                largeId = 9;
                SkillData skillData;
                if (ParameterManager.GetSkillData(coopList[i].id, out skillData))
                {
                    if (!this.materiaDataDic.ContainsKey(largeId))
                    {
                        this.materiaDataDic.Add(largeId, new Dictionary<int, ItemData>());
                        this.materiaIsNewDic.Add(largeId, new List<bool>());
                    }
                    // Groups 9 to 12 store null placeholders keyed by master row. The real records
                    // live in the separate lists, which GetSmallContentsNum and GetSmallIndex read
                    // for these ids. These Add calls throw if a row index repeats within a group.
                    this.materiaDataDic[largeId].Add(i, null);
                    this.materiaCoopList.Add(skillData);
                    this.materiaIsNewDic[largeId].Add(SaveDataManager.IsNewCoop(coopList[i].id));
                    openNum++;
                }
            }
            List<BraveStoryMessageData> coopMessageList = ParameterManager.GetBraveStoryCoopMessageList();
            for (int i = 0; i < coopMessageList.Count; i++)
            {
                BraveStoryMessageData messageData = coopMessageList[i];
                this.materiaCoopMessageData.Add(i, new List<string>());
                for (int j = 0; j < messageData.message.Count; j++)
                {
                    // Coop texts use conversion mode 1.
                    this.materiaCoopMessageData[i].Add(this.storyAbout.ConversionMessage_Materia(messageData.message[j], 1));
                }
            }
            // The coop list starts sorted by id to match currentSortType Id, which SetContent
            // sets. SeitonMateria re-sorts it in place.
            this.materiaCoopList.Sort(new Comparison<SkillData>(UiCampContentController.CompareById));
            materiaTotalNum += coopList.Count;

            // Sublimation rows follow the coop rules and go to group 10.
            List<BraveStorySublimationData> sublimationList = ParameterManager.GetBraveStorySublimationList();
            for (int i = 0; i < sublimationList.Count; i++)
            {
                if (!SaveDataManager.IsOpenSublimation(sublimationList[i].id))
                {
                    continue;
                }
                largeId = 10;
                SublimationData sublimationData = null;
                if (ParameterManager.GetSublimationData(sublimationList[i].id, out sublimationData))
                {
                    if (!this.materiaDataDic.ContainsKey(largeId))
                    {
                        this.materiaDataDic.Add(largeId, new Dictionary<int, ItemData>());
                        this.materiaIsNewDic.Add(largeId, new List<bool>());
                    }
                    this.materiaDataDic[largeId].Add(i, null);
                    this.materiaSublimationList.Add(sublimationData);
                    this.materiaIsNewDic[largeId].Add(SaveDataManager.IsNewSublimation(sublimationList[i].id));
                    openNum++;
                }
            }
            List<BraveStoryMessageData> sublimationMessageList = ParameterManager.GetBraveStorySublimationMessageList();
            for (int i = 0; i < sublimationMessageList.Count; i++)
            {
                BraveStoryMessageData messageData = sublimationMessageList[i];
                this.materiaSublimationMessageData.Add(i, new List<string>());
                for (int j = 0; j < messageData.message.Count; j++)
                {
                    this.materiaSublimationMessageData[i].Add(this.storyAbout.ConversionMessage_Materia(messageData.message[j], 2));
                }
            }
            materiaTotalNum += sublimationList.Count;

            // Elvezo rows are split by BattleCommon.IsAutoElvezoSystem into groups 11 and 12.
            List<BraveStoryElvezoSystemData> elvezoSystemList = ParameterManager.GetBraveStoryElvezoSystemList();
            this.elvezoNum = 0;
            // elvezoNum counts every non-auto row, opened or not.
            for (int i = 0; i < elvezoSystemList.Count; i++)
            {
                // Auto rows go to group 12 and all others to group 11. Both read their opened and
                // new state from the same save flags.
                if (!BattleCommon.IsAutoElvezoSystem(elvezoSystemList[i].id))
                {
                    this.elvezoNum++;
                    largeId = 11;
                    if (!SaveDataManager.IsOpenElvezoSystem(elvezoSystemList[i].id))
                    {
                        continue;
                    }
                    ElvezoSystemData elvezoData = null;
                    if (ParameterManager.GetElvezoSystemData(elvezoSystemList[i].id, out elvezoData))
                    {
                        if (!this.materiaDataDic.ContainsKey(largeId))
                        {
                            this.materiaDataDic.Add(largeId, new Dictionary<int, ItemData>());
                            this.materiaIsNewDic.Add(largeId, new List<bool>());
                        }
                        // Each opened entry with data is added to both the record list and the
                        // placeholder dictionary, so the counts from either source match.
                        this.materiaElvezoList.Add(elvezoData);
                        this.materiaDataDic[largeId].Add(i, null);
                        this.materiaIsNewDic[largeId].Add(SaveDataManager.IsNewElvezoSystem(elvezoSystemList[i].id));
                        openNum++;
                    }
                }
                else
                {
                    largeId = 12;
                    if (!SaveDataManager.IsOpenElvezoSystem(elvezoSystemList[i].id))
                    {
                        continue;
                    }
                    AutoElvezoSystemData autoElvezoData = null;
                    if (ParameterManager.GetAutoElvezoSystemData(elvezoSystemList[i].id, out autoElvezoData))
                    {
                        if (!this.materiaDataDic.ContainsKey(largeId))
                        {
                            this.materiaDataDic.Add(largeId, new Dictionary<int, ItemData>());
                            this.materiaIsNewDic.Add(largeId, new List<bool>());
                        }
                        this.materiaAutoElvezoList.Add(autoElvezoData);
                        this.materiaDataDic[largeId].Add(i, null);
                        this.materiaIsNewDic[largeId].Add(SaveDataManager.IsNewElvezoSystem(elvezoSystemList[i].id));
                        openNum++;
                    }
                }
            }
            List<BraveStoryMessageData> elvezoMessageList = ParameterManager.GetBraveStoryElvezoMessageList();
            for (int i = 0; i < elvezoMessageList.Count; i++)
            {
                BraveStoryMessageData messageData = elvezoMessageList[i];
                this.materiaElvezoMessageData.Add(i, new List<string>());
                for (int j = 0; j < messageData.message.Count; j++)
                {
                    // Elvezo texts are converted with mode 2, the same mode used for sublimation
                    // texts. Group 12 reuses this same table in GetMessageData.
                    this.materiaElvezoMessageData[i].Add(this.storyAbout.ConversionMessage_Materia(messageData.message[j], 2));
                }
            }
            materiaTotalNum += elvezoSystemList.Count;
            // Materia groups appear in the large list in key enumeration order, not by group
            // number.
            this.materiaLargeList = new List<int>(this.materiaDataDic.Keys);
            foreach (int key in this.materiaDataDic.Keys)
            {
                this.materiaSmallList.Add(key, new List<int>(this.materiaDataDic[key].Keys));
            }
            if (openNum <= 0)
            {
                this.storyAchievementRates[4] = 0f;
            }
            else
            {
                // Example: 50 materia, 20 coop, 10 sublimation and 15 elvezo rows give 95. With 19
                // opened entries the rate is 19 / 95 * 100 = 20.
                this.storyAchievementRates[4] = ((float) openNum) / ((float) materiaTotalNum) * 100f;
            }
            yield return new WaitForEndOfFrame();

            openNum = 0;
            largeId = 0;
            // Item rows follow the weapon rules for obtained items and missing item data.
            List<BraveStoryItemData> itemList = ParameterManager.GetBraveStoryItemList();
            for (int i = 0; i < itemList.Count; i++)
            {
                if (SaveDataManager.IsGotItem(itemList[i].id))
                {
                    ItemData itemData = null;
                    if (!ParameterManager.GetItemData(itemList[i].id, out itemData))
                    {
                        continue;
                    }
                    // Items are grouped by their item type through ToLargeId.
                    largeId = UiStoryExt.ToLargeId(itemData.type);
                    if (!this.itemDataDic.ContainsKey(largeId))
                    {
                        this.itemDataDic.Add(largeId, new Dictionary<int, ItemData>());
                        this.itemIsNewDic.Add(largeId, new List<bool>());
                    }
                    if (!this.itemDataDic[largeId].ContainsKey(i))
                    {
                        this.itemDataDic[largeId].Add(i, itemData);
                    }
                    this.itemIsNewDic[largeId].Add(SaveDataManager.IsNewItem(itemList[i].id));
                    openNum++;
                }
            }
            this.itemLargeList = new List<int>(this.itemDataDic.Keys);
            foreach (int key in this.itemDataDic.Keys)
            {
                this.itemSmallList.Add(key, new List<int>(this.itemDataDic[key].Keys));
            }
            if (openNum <= 0)
            {
                this.storyAchievementRates[5] = 0f;
            }
            else
            {
                // The divisor is every item master row.
                this.storyAchievementRates[5] = ((float) openNum) / ((float) itemList.Count) * 100f;
            }
            yield return new WaitForEndOfFrame();

            openNum = 0;
            largeId = 0;
            List<BraveStoryShopData> shopList = ParameterManager.GetBraveStoryShopList();
            for (int i = 0; i < shopList.Count; i++)
            {
                // A shop counts once it is told. No separate data lookup is made.
                if (SaveDataManager.IsToldShop(shopList[i].id))
                {
                    // Each told shop gets its own group, numbered 1, 2, 3… in master order, and
                    // holds a single entry under key 0. OnPressLargeContent relies on this
                    // numbering with _largeIndex + 1.
                    largeId++;
                    if (!this.shopDataDic.ContainsKey(largeId))
                    {
                        this.shopDataDic.Add(largeId, new Dictionary<int, BraveStoryShopData>());
                        this.shopIsNewDic.Add(largeId, new List<bool>());
                    }
                    // The check uses i but the entry goes under key 0. Since each group is new, it
                    // always adds exactly one entry.
                    if (!this.shopDataDic[largeId].ContainsKey(i))
                    {
                        this.shopDataDic[largeId].Add(0, shopList[i]);
                    }
                    this.shopIsNewDic[largeId].Add(SaveDataManager.IsNewShop(shopList[i].id));
                    openNum++;
                }
            }
            this.shopLargeList = new List<int>(this.shopDataDic.Keys);
            foreach (int key in this.shopDataDic.Keys)
            {
                this.shopSmallList.Add(key, new List<int>(this.shopDataDic[key].Keys));
            }
            if (openNum <= 0)
            {
                this.storyAchievementRates[6] = 0f;
            }
            else
            {
                // Example: 3 told of 6 shop rows give 3 / 6 * 100 = 50.
                this.storyAchievementRates[6] = ((float) openNum) / ((float) shopList.Count) * 100f;
            }
            yield return new WaitForEndOfFrame();

            openNum = 0;
            largeId = 0;
            // Location groups are numbered like person groups, but their opened state comes from
            // the reached floors.
            List<BraveStoryLocationData> locationList = ParameterManager.GetBraveStoryLocationList();
            for (int i = 0; i < locationList.Count; i++)
            {
                // A row with id 0 continues the group of the last non-zero id. A leading row with
                // id 0 falls into group 0.
                if (locationList[i].id != 0)
                {
                    largeId = locationList[i].id;
                }
                // The isNew list is keyed by largeId before any floor is checked. Rows sharing a
                // largeId append their floor flags to the same list, in floor order.
                if (!this.locationIsNewDic.ContainsKey(largeId))
                {
                    this.locationIsNewDic.Add(largeId, new List<bool>());
                }
                // A fresh record per master row holds only the reached floors, with its item list
                // taken from the master row.
                BraveStoryLocationData locationData = new BraveStoryLocationData();
                locationData.floorList = new List<BraveStoryGeographyData>();
                locationData.itemList = locationList[i].itemList;
                bool isFirstFloor = true;
                for (int j = 0; j < locationList[i].floorList.Count; j++)
                {
                    // Floors are checked in master order, so the floor list and the flags keep
                    // that order.
                    if (SaveDataManager.IsArrivedGeography(locationList[i].floorList[j].floorId))
                    {
                        locationData.floorList.Add(locationList[i].floorList[j]);
                        this.locationIsNewDic[largeId].Add(SaveDataManager.IsNewArrivedGeography(locationList[i].floorList[j].floorId));
                        // The first reached floor of a location adds one extra count for the
                        // location itself, so the numerator matches the locations-plus-floors
                        // divisor used for the rate.
                        if (isFirstFloor)
                        {
                            openNum++;
                            isFirstFloor = false;
                        }
                        openNum++;
                    }
                }
                // A location with no reached floor gets no entry, so it never appears in the large
                // list. Its isNew list was still created above, and it stays empty.
                if ((locationData.floorList.Count > 0) && !this.locationDataDic.ContainsKey(largeId))
                {
                    // When several rows share a group id, only the first row with a reached floor
                    // is stored. Floors of later rows still add flags and counts.
                    this.locationDataDic.Add(largeId, locationData);
                }
            }
            // The location groups form the large list directly. Small positions index each
            // record's floor list.
            this.locationLargeList = new List<int>(this.locationDataDic.Keys);
            if (openNum <= 0)
            {
                this.storyAchievementRates[7] = 0f;
            }
            else
            {
                // The divisor counts every floor of every master row, reached or not.
                int floorNum = 0;
                for (int i = 0; i < locationList.Count; i++)
                {
                    floorNum += locationList[i].floorList.Count;
                }
                // Each location with at least one reached floor counts once, and each reached
                // floor counts once more. The divisor is all locations plus all floors. Example: 3
                // locations with 10 floors in total, and 2 locations reached with 4 floors between
                // them, give openNum 2 + 4 = 6 and a rate of 6 / 13 * 100 ≈ 46.2.
                this.storyAchievementRates[7] = openNum / (((float) locationList.Count) + ((float) floorNum)) * 100f;
            }
            List<BraveStoryMessageData> locationMessageList = ParameterManager.GetBraveStoryGeographyMessageList();
            for (int i = 0; i < locationMessageList.Count; i++)
            {
                BraveStoryMessageData messageData = locationMessageList[i];
                this.locationMessageData.Add(i, new List<string>());
                for (int j = 0; j < messageData.message.Count; j++)
                {
                    // Geography texts use the location conversion.
                    this.locationMessageData[i].Add(this.storyAbout.ConversionMessage_Location(messageData.message[j]));
                }
            }
            yield return new WaitForEndOfFrame();

            openNum = 0;
            largeId = 0;
            // Keyword groups form like person groups, from the memo master list.
            List<BraveStoryMemoData> keywordList = ParameterManager.GetBraveStoryMemoList();
            for (int i = 0; i < keywordList.Count; i++)
            {
                if (keywordList[i].id != 0)
                {
                    largeId = keywordList[i].id;
                }
                // Keyword opened and new flags are queried by row position i, not by the row's id.
                if (SaveDataManager.IsOpenMemo(i))
                {
                    if (!this.keywordDataDic.ContainsKey(largeId))
                    {
                        this.keywordDataDic.Add(largeId, new Dictionary<int, BraveStoryMemoData>());
                        this.keywordIsNewDic.Add(largeId, new List<bool>());
                    }
                    if (!this.keywordDataDic[largeId].ContainsKey(i))
                    {
                        this.keywordDataDic[largeId].Add(i, keywordList[i]);
                    }
                    this.keywordIsNewDic[largeId].Add(SaveDataManager.IsNewMemo(i));
                    openNum++;
                }
            }
            this.keywordLargeList = new List<int>(this.keywordDataDic.Keys);
            foreach (int key in this.keywordDataDic.Keys)
            {
                this.keywordSmallList.Add(key, new List<int>(this.keywordDataDic[key].Keys));
            }
            if (openNum <= 0)
            {
                this.storyAchievementRates[8] = 0f;
            }
            else
            {
                // The divisor is every memo master row.
                this.storyAchievementRates[8] = ((float) openNum) / ((float) keywordList.Count) * 100f;
            }
            List<BraveStoryMessageData> keywordMessageList = ParameterManager.GetBraveStoryMemoMessageList();
            for (int i = 0; i < keywordMessageList.Count; i++)
            {
                BraveStoryMessageData messageData = keywordMessageList[i];
                this.keywordMessageData.Add(i, new List<string>());
                for (int j = 0; j < messageData.message.Count; j++)
                {
                    // Keyword texts use the basic conversion.
                    this.keywordMessageData[i].Add(this.storyAbout.ConversionMessage_Basic(messageData.message[j]));
                }
            }
            yield return new WaitForEndOfFrame();

            openNum = 0;
            largeId = 0;
            // Each note row is checked by its own id.
            List<BraveStoryNoteData> noteList = ParameterManager.GetBraveStoryNoteList();
            for (int i = 0; i < noteList.Count; i++)
            {
                if (SaveDataManager.IsOpenNote(noteList[i].id))
                {
                    // Notes share the single group 1, as GetLargeId assumes for Memo.
                    largeId = 1;
                    if (!this.memoDataDic.ContainsKey(largeId))
                    {
                        this.memoDataDic.Add(largeId, new Dictionary<int, BraveStoryNoteData>());
                        this.memoIsNewDic.Add(largeId, new List<bool>());
                    }
                    if (!this.memoDataDic[largeId].ContainsKey(i))
                    {
                        this.memoDataDic[largeId].Add(i, noteList[i]);
                    }
                    this.memoIsNewDic[largeId].Add(SaveDataManager.IsNewNote(noteList[i].id));
                    openNum++;
                }
            }
            this.memoLargeList = new List<int>(this.memoDataDic.Keys);
            foreach (int key in this.memoDataDic.Keys)
            {
                this.memoSmallList.Add(key, new List<int>(this.memoDataDic[key].Keys));
            }
            if (openNum <= 0)
            {
                this.storyAchievementRates[9] = 0f;
            }
            else
            {
                // The divisor is every note master row.
                this.storyAchievementRates[9] = ((float) openNum) / ((float) noteList.Count) * 100f;
            }
            List<BraveStoryMessageData> noteMessageList = ParameterManager.GetBraveStoryNoteMessageList();
            for (int i = 0; i < noteMessageList.Count; i++)
            {
                BraveStoryMessageData messageData = noteMessageList[i];
                this.memoMessageData.Add(i, new List<string>());
                for (int j = 0; j < messageData.message.Count; j++)
                {
                    // Note texts also use the basic conversion.
                    this.memoMessageData[i].Add(this.storyAbout.ConversionMessage_Basic(messageData.message[j]));
                }
            }
            // One more frame passes after the last section before the coroutine ends.
            yield return new WaitForEndOfFrame();
        }

        /// <summary>
        /// Number of groups in a category, which is the length of the large list the UI shows.
        /// </summary>
        public int GetLarguContentsNum(UiStoryCategory _category)
        {
            // Accessories and Memo give 0 or 1, and Location counts only locations with a reached
            // floor.
            switch (_category)
            {
                case UiStoryCategory.Person:
                {
                    return this.personDataDic.Count;
                }
                case UiStoryCategory.Monster:
                {
                    return this.monsterDataDic.Count;
                }
                case UiStoryCategory.Weapon:
                {
                    return this.weaponDataDic.Count;
                }
                case UiStoryCategory.Accessories:
                {
                    return this.accessoryDataDic.Count;
                }
                case UiStoryCategory.Materia:
                {
                    return this.materiaDataDic.Count;
                }
                case UiStoryCategory.Item:
                {
                    return this.itemDataDic.Count;
                }
                case UiStoryCategory.Shop:
                {
                    return this.shopDataDic.Count;
                }
                case UiStoryCategory.Location:
                {
                    return this.locationDataDic.Count;
                }
                case UiStoryCategory.Keyword:
                {
                    return this.keywordDataDic.Count;
                }
                case UiStoryCategory.Memo:
                {
                    return this.memoDataDic.Count;
                }
            }
            return 0;
        }

        /// <summary>
        /// Maps a large-list position to its group id. Out-of-range and negative positions give 0.
        /// Accessories and Memo always give 1.
        /// </summary>
        public int GetLargeId(UiStoryCategory _category, int _largeIndex)
        {
            if (_largeIndex >= 0)
            {
                int num = 0;
                switch (_category)
                {
                    case UiStoryCategory.Person:
                    {
                        // Example: Person group ids [3, 1, 7]. Position 2 gives 7, and position 3
                        // gives 0.
                        if (this.personLargeList.Count > _largeIndex)
                        {
                            num = this.personLargeList[_largeIndex];
                        }
                        break;
                    }
                    case UiStoryCategory.Monster:
                    {
                        if (this.monsterLargeList.Count > _largeIndex)
                        {
                            num = this.monsterLargeList[_largeIndex];
                        }
                        break;
                    }
                    case UiStoryCategory.Weapon:
                    {
                        if (this.weaponLargeList.Count > _largeIndex)
                        {
                            num = this.weaponLargeList[_largeIndex];
                        }
                        break;
                    }
                    case UiStoryCategory.Accessories:
                    {
                        num = 1;
                        break;
                    }
                    case UiStoryCategory.Materia:
                    {
                        if (this.materiaLargeList.Count > _largeIndex)
                        {
                            num = this.materiaLargeList[_largeIndex];
                        }
                        break;
                    }
                    case UiStoryCategory.Item:
                    {
                        if (this.itemLargeList.Count > _largeIndex)
                        {
                            num = this.itemLargeList[_largeIndex];
                        }
                        break;
                    }
                    case UiStoryCategory.Shop:
                    {
                        if (this.shopLargeList.Count > _largeIndex)
                        {
                            // Shop groups are numbered 1, 2, 3 in order, so position n gives n +
                            // 1.
                            num = this.shopLargeList[_largeIndex];
                        }
                        break;
                    }
                    case UiStoryCategory.Location:
                    {
                        if (this.locationLargeList.Count > _largeIndex)
                        {
                            num = this.locationLargeList[_largeIndex];
                        }
                        break;
                    }
                    case UiStoryCategory.Keyword:
                    {
                        if (this.keywordLargeList.Count > _largeIndex)
                        {
                            num = this.keywordLargeList[_largeIndex];
                        }
                        break;
                    }
                    case UiStoryCategory.Memo:
                    {
                        num = 1;
                        break;
                    }
                    default:
                    {
                        break;
                    }
                }
                return num;
            }
            return 0;
        }

        /// <summary>
        /// Inverse of GetLargeId. Ids of 0 or below and ids not found return 0, the same as the
        /// first position. Accessories and Memo are not handled and also return 0.
        /// </summary>
        public int GetLargeIndex(UiStoryCategory _category, int _largeId)
        {
            if (_largeId > 0)
            {
                switch (_category)
                {
                    case UiStoryCategory.Person:
                    {
                        // Example: group ids [3, 1, 7]. Id 7 gives position 2, and id 9 gives 0.
                        for (int i = 0; i < this.personLargeList.Count; i++)
                        {
                            if (this.personLargeList[i] == _largeId)
                            {
                                return i;
                            }
                        }
                        break;
                    }
                    case UiStoryCategory.Monster:
                    {
                        for (int i = 0; i < this.monsterLargeList.Count; i++)
                        {
                            if (this.monsterLargeList[i] == _largeId)
                            {
                                return i;
                            }
                        }
                        break;
                    }
                    case UiStoryCategory.Weapon:
                    {
                        for (int i = 0; i < this.weaponLargeList.Count; i++)
                        {
                            if (this.weaponLargeList[i] == _largeId)
                            {
                                return i;
                            }
                        }
                        break;
                    }
                    case UiStoryCategory.Materia:
                    {
                        for (int i = 0; i < this.materiaLargeList.Count; i++)
                        {
                            if (this.materiaLargeList[i] == _largeId)
                            {
                                return i;
                            }
                        }
                        break;
                    }
                    case UiStoryCategory.Item:
                    {
                        for (int i = 0; i < this.itemLargeList.Count; i++)
                        {
                            if (this.itemLargeList[i] == _largeId)
                            {
                                return i;
                            }
                        }
                        break;
                    }
                    case UiStoryCategory.Shop:
                    {
                        for (int i = 0; i < this.shopLargeList.Count; i++)
                        {
                            if (this.shopLargeList[i] == _largeId)
                            {
                                return i;
                            }
                        }
                        break;
                    }
                    case UiStoryCategory.Location:
                    {
                        for (int i = 0; i < this.locationLargeList.Count; i++)
                        {
                            if (this.locationLargeList[i] == _largeId)
                            {
                                return i;
                            }
                        }
                        break;
                    }
                    case UiStoryCategory.Keyword:
                    {
                        for (int i = 0; i < this.keywordLargeList.Count; i++)
                        {
                            if (this.keywordLargeList[i] == _largeId)
                            {
                                return i;
                            }
                        }
                        break;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Gives the header text of a large entry. Weapon groups use the character name, and all
        /// shops share one UI text. Keyword reads the category message table by large index, and
        /// the other categories by group id minus one. UpdateMessageData must have loaded the
        /// matching table first.
        /// </summary>
        public string GetCategoryMessageData(UiStoryCategory _category, int _largeIndex)
        {
            int largeId = this.GetLargeId(_category, _largeIndex);
            // Only a negative id takes this placeholder. Id 0 goes on to the switch.
            if (0 > largeId)
            {
                return "This sentence is wrong.";
            }
            switch (_category)
            {
                case UiStoryCategory.Weapon:
                {
                    // Weapon group ids are character ids, so the character parameter supplies the
                    // name.
                    CharacterParameter character = ParameterManager.GetCharacterParameter(largeId);
                    if (character != null)
                    {
                        return character.Name;
                    }
                    return "This sentence is wrong.";
                }
                case UiStoryCategory.Shop:
                {
                    string str1 = string.Empty;
                    ParameterManager.GetUIMessageData("SHOP00", out str1);
                    return str1;
                }
                case UiStoryCategory.Keyword:
                {
                    // Keyword reads the header table by large position rather than by group id.
                    return this.storyCategoryMessageList[_largeIndex].message[0];
                }
                default:
                {
                    // Example: group 3 reads entry 2 of the category message table. A group id of
                    // 0 becomes -1.
                    largeId--;
                    // Ids past the end of the loaded header table give the placeholder text.
                    if (largeId >= this.storyCategoryMessageList.Count)
                    {
                        return "This sentence is wrong.";
                    }
                    // A header row with no lines also gives the placeholder.
                    if (this.storyCategoryMessageList[largeId].message.Count <= 0)
                    {
                        return "This sentence is wrong.";
                    }
                    return this.storyCategoryMessageList[largeId].message[0];
                }
            }
        }

        /// <summary>
        /// A large entry shows as new when any of its entries has the flag set. Accessories and
        /// Memo never show it.
        /// </summary>
        public bool GetLargeContentIsNew(UiStoryCategory _category, int _largeIndex)
        {
            // The position is turned into a group id, which must name a group in the flag table
            // read below.
            int largeId = this.GetLargeId(_category, _largeIndex);
            switch (_category)
            {
                case UiStoryCategory.Person:
                {
                    for (int i = 0; i < this.personIsNewDic[largeId].Count; i++)
                    {
                        if (this.personIsNewDic[largeId][i])
                        {
                            return true;
                        }
                    }
                    return false;
                }
                case UiStoryCategory.Monster:
                {
                    for (int i = 0; i < this.monsterIsNewDic[largeId].Count; i++)
                    {
                        if (this.monsterIsNewDic[largeId][i])
                        {
                            return true;
                        }
                    }
                    return false;
                }
                case UiStoryCategory.Weapon:
                {
                    for (int i = 0; i < this.weaponIsNewDic[largeId].Count; i++)
                    {
                        if (this.weaponIsNewDic[largeId][i])
                        {
                            return true;
                        }
                    }
                    return false;
                }
                case UiStoryCategory.Accessories:
                {
                    return false;
                }
                case UiStoryCategory.Materia:
                {
                    for (int i = 0; i < this.materiaIsNewDic[largeId].Count; i++)
                    {
                        if (this.materiaIsNewDic[largeId][i])
                        {
                            return true;
                        }
                    }
                    return false;
                }
                case UiStoryCategory.Item:
                {
                    for (int i = 0; i < this.itemIsNewDic[largeId].Count; i++)
                    {
                        if (this.itemIsNewDic[largeId][i])
                        {
                            return true;
                        }
                    }
                    return false;
                }
                case UiStoryCategory.Shop:
                {
                    for (int i = 0; i < this.shopIsNewDic[largeId].Count; i++)
                    {
                        if (this.shopIsNewDic[largeId][i])
                        {
                            return true;
                        }
                    }
                    return false;
                }
                case UiStoryCategory.Location:
                {
                    // Location flags cover every reached floor filed under the group id.
                    for (int i = 0; i < this.locationIsNewDic[largeId].Count; i++)
                    {
                        if (this.locationIsNewDic[largeId][i])
                        {
                            return true;
                        }
                    }
                    return false;
                }
                case UiStoryCategory.Keyword:
                {
                    for (int i = 0; i < this.keywordIsNewDic[largeId].Count; i++)
                    {
                        if (this.keywordIsNewDic[largeId][i])
                        {
                            return true;
                        }
                    }
                    return false;
                }
                case UiStoryCategory.Memo:
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Materia groups 9 to 12 are counted from their own lists, because their data dictionaries
        /// hold only placeholders. For shops, the count is the exchange list length, fetched again
        /// on each call.
        /// </summary>
        public int GetSmallContentsNum(UiStoryCategory _category, int _largeId)
        {
            switch (_category)
            {
                case UiStoryCategory.Person:
                {
                    // The group id must exist in the person table. No fallback is given for an
                    // unknown id.
                    return this.personDataDic[_largeId].Count;
                }
                case UiStoryCategory.Monster:
                {
                    return this.monsterDataDic[_largeId].Count;
                }
                case UiStoryCategory.Weapon:
                {
                    return this.weaponDataDic[_largeId].Count;
                }
                case UiStoryCategory.Accessories:
                {
                    if (this.accessoryDataDic.ContainsKey(_largeId))
                    {
                        return this.accessoryDataDic[_largeId].Count;
                    }
                    return 0;
                }
                case UiStoryCategory.Materia:
                {
                    switch (_largeId)
                    {
                        case 9:
                        {
                            return this.materiaCoopList.Count;
                        }
                        case 10:
                        {
                            return this.materiaSublimationList.Count;
                        }
                        case 11:
                        {
                            return this.materiaElvezoList.Count;
                        }
                        case 12:
                        {
                            return this.materiaAutoElvezoList.Count;
                        }
                        default:
                        {
                            // Item groups of the materia category count their dictionary entries.
                            return this.materiaDataDic[_largeId].Count;
                        }
                    }
                }
                case UiStoryCategory.Item:
                {
                    return this.itemDataDic[_largeId].Count;
                }
                case UiStoryCategory.Shop:
                {
                    // The group's single shop record gives the shop id for the exchange list.
                    BraveStoryShopData _data = this.shopDataDic[_largeId][0];
                    return UiShopManager.GetExchangeItemList(_data.id).Count;
                }
                case UiStoryCategory.Location:
                {
                    // A location's entries are its reached floors.
                    return this.locationDataDic[_largeId].floorList.Count;
                }
                case UiStoryCategory.Keyword:
                {
                    return this.keywordDataDic[_largeId].Count;
                }
                case UiStoryCategory.Memo:
                {
                    if (this.memoDataDic.ContainsKey(_largeId))
                    {
                        return this.memoDataDic[_largeId].Count;
                    }
                    return 0;
                }
            }
            return 0;
        }

        /// <summary>
        /// Converts a position in a group's small list to its key, which is the master row index,
        /// or the floor index for Location. Shop always gives 0, matching its single key.
        /// </summary>
        public int GetSmallId(UiStoryCategory _category, int _largeId, int _smallIndex)
        {
            switch (_category)
            {
                case UiStoryCategory.Person:
                {
                    if (this.personSmallList.ContainsKey(_largeId))
                    {
                        // Example: group 5 keys [3, 4, 7]. Small position 1 gives key 4.
                        return this.personSmallList[_largeId][_smallIndex];
                    }
                    break;
                }
                case UiStoryCategory.Monster:
                {
                    if (this.monsterSmallList.ContainsKey(_largeId))
                    {
                        return this.monsterSmallList[_largeId][_smallIndex];
                    }
                    break;
                }
                case UiStoryCategory.Weapon:
                {
                    if (this.weaponSmallList.ContainsKey(_largeId))
                    {
                        return this.weaponSmallList[_largeId][_smallIndex];
                    }
                    break;
                }
                case UiStoryCategory.Accessories:
                {
                    if (this.accessoryDataDic.ContainsKey(_largeId))
                    {
                        // Accessories check the data dictionary but read the key list. Both hold
                        // the same group ids.
                        return this.accessorySmallList[_largeId][_smallIndex];
                    }
                    break;
                }
                case UiStoryCategory.Materia:
                {
                    if (this.materiaSmallList.ContainsKey(_largeId))
                    {
                        return this.materiaSmallList[_largeId][_smallIndex];
                    }
                    break;
                }
                case UiStoryCategory.Item:
                {
                    if (this.itemSmallList.ContainsKey(_largeId))
                    {
                        return this.itemSmallList[_largeId][_smallIndex];
                    }
                    break;
                }
                case UiStoryCategory.Shop:
                {
                    return 0;
                }
                case UiStoryCategory.Location:
                {
                    if (this.locationDataDic.ContainsKey(_largeId))
                    {
                        // Location returns the floor's own index value rather than a list
                        // position.
                        return this.locationDataDic[_largeId].floorList[_smallIndex].index;
                    }
                    break;
                }
                case UiStoryCategory.Keyword:
                {
                    if (this.keywordSmallList.ContainsKey(_largeId))
                    {
                        return this.keywordSmallList[_largeId][_smallIndex];
                    }
                    break;
                }
                case UiStoryCategory.Memo:
                {
                    if (this.memoSmallList.ContainsKey(_largeId))
                    {
                        return this.memoSmallList[_largeId][_smallIndex];
                    }
                    break;
                }
            }
            // A group that is not found gives 0.
            return 0;
        }

        /// <summary>
        /// Inverse of GetSmallId. A large id or small id of 0 returns 0 without searching, as does
        /// a key not found. For materia groups 9 to 12, the search compares record ids rather than
        /// row keys.
        /// </summary>
        public int GetSmallIndex(UiStoryCategory _category, int _largeId, int _smallId)
        {
            if ((_largeId != 0) && (_smallId != 0))
            {
                switch (_category)
                {
                    case UiStoryCategory.Person:
                    {
                        for (int i = 0; i < this.personSmallList[_largeId].Count; i++)
                        {
                            // Example: group 5 keys [3, 4, 7]. Small id 7 gives position 2.
                            if (this.personSmallList[_largeId][i] == _smallId)
                            {
                                return i;
                            }
                        }
                        break;
                    }
                    case UiStoryCategory.Monster:
                    {
                        for (int i = 0; i < this.monsterSmallList[_largeId].Count; i++)
                        {
                            if (this.monsterSmallList[_largeId][i] == _smallId)
                            {
                                return i;
                            }
                        }
                        break;
                    }
                    case UiStoryCategory.Weapon:
                    {
                        for (int i = 0; i < this.weaponSmallList[_largeId].Count; i++)
                        {
                            if (this.weaponSmallList[_largeId][i] == _smallId)
                            {
                                return i;
                            }
                        }
                        break;
                    }
                    case UiStoryCategory.Accessories:
                    {
                        if (this.accessoryDataDic.ContainsKey(_largeId))
                        {
                            for (int i = 0; i < this.accessorySmallList[_largeId].Count; i++)
                            {
                                if (this.accessorySmallList[_largeId][i] == _smallId)
                                {
                                    return i;
                                }
                            }
                        }
                        break;
                    }
                    case UiStoryCategory.Materia:
                    {
                        switch (_largeId)
                        {
                            case 9:
                            {
                                for (int i = 0; i < this.materiaCoopList.Count; i++)
                                {
                                    // Group 9 compares skill ids in the coop list as it is
                                    // currently sorted, so the position follows the current sort
                                    // order.
                                    if (this.materiaCoopList[i].id == _smallId)
                                    {
                                        return i;
                                    }
                                }
                                break;
                            }
                            case 10:
                            {
                                for (int i = 0; i < this.materiaSublimationList.Count; i++)
                                {
                                    if (this.materiaSublimationList[i].id == _smallId)
                                    {
                                        return i;
                                    }
                                }
                                break;
                            }
                            case 11:
                            {
                                for (int i = 0; i < this.materiaElvezoList.Count; i++)
                                {
                                    if (this.materiaElvezoList[i].id == _smallId)
                                    {
                                        return i;
                                    }
                                }
                                break;
                            }
                            case 12:
                            {
                                for (int i = 0; i < this.materiaAutoElvezoList.Count; i++)
                                {
                                    if (this.materiaAutoElvezoList[i].id == _smallId)
                                    {
                                        return i;
                                    }
                                }
                                break;
                            }
                            default:
                            {
                                for (int i = 0; i < this.materiaSmallList[_largeId].Count; i++)
                                {
                                    if (this.materiaSmallList[_largeId][i] == _smallId)
                                    {
                                        return i;
                                    }
                                }
                                break;
                            }
                        }
                        break;
                    }
                    case UiStoryCategory.Item:
                    {
                        for (int i = 0; i < this.itemSmallList[_largeId].Count; i++)
                        {
                            if (this.itemSmallList[_largeId][i] == _smallId)
                            {
                                return i;
                            }
                        }
                        break;
                    }
                    case UiStoryCategory.Shop:
                    {
                        for (int i = 0; i < this.shopSmallList[_largeId].Count; i++)
                        {
                            if (this.shopSmallList[_largeId][i] == _smallId)
                            {
                                return i;
                            }
                        }
                        break;
                    }
                    case UiStoryCategory.Location:
                    {
                        for (int i = 0; i < this.locationDataDic[_largeId].floorList.Count; i++)
                        {
                            // Location compares floor index values, the same values GetSmallId
                            // returns.
                            if (this.locationDataDic[_largeId].floorList[i].index == _smallId)
                            {
                                return i;
                            }
                        }
                        break;
                    }
                    case UiStoryCategory.Keyword:
                    {
                        if (this.keywordSmallList.ContainsKey(_largeId))
                        {
                            for (int i = 0; i < this.keywordSmallList[_largeId].Count; i++)
                            {
                                if (this.keywordSmallList[_largeId][i] == _smallId)
                                {
                                    return i;
                                }
                            }
                        }
                        break;
                    }
                    case UiStoryCategory.Memo:
                    {
                        for (int i = 0; i < this.memoSmallList[_largeId].Count; i++)
                        {
                            if (this.memoSmallList[_largeId][i] == _smallId)
                            {
                                return i;
                            }
                        }
                        break;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns the person record at a small position of a group, going through GetSmallId to
        /// the master row key. Example: group 5 keys [3, 4, 7] and position 1 give the record of
        /// master row 4.
        /// </summary>
        public BraveStoryPersonData GetSmallContent_Person(int _largeId, int _smallIndex)
        {
            int smallId = this.GetSmallId(UiStoryCategory.Person, _largeId, _smallIndex);
            // Returns an empty record instead of failing when the key is missing.
            if ((smallId < 0) || !this.personDataDic[_largeId].ContainsKey(smallId))
            {
                return new BraveStoryPersonData();
            }
            return this.personDataDic[_largeId][smallId];
        }

        /// <summary>
        /// The isNew flags are indexed by position in the group, in the order they were appended
        /// during the build.
        /// </summary>
        public bool GetIsNewPerson(int _largeId, int _smallIndex)
        {
            if ((_smallIndex < 0) || (_smallIndex >= this.personIsNewDic[_largeId].Count))
            {
                return false;
            }
            return this.personIsNewDic[_largeId][_smallIndex];
        }

        /// <summary>
        /// Out-of-range positions are ignored. Only this table changes, and the next build takes
        /// the flags from the save state again.
        /// </summary>
        public void SetIsNewPerson(int _largeId, int _smallIndex, bool _isNew)
        {
            if ((_smallIndex >= 0) && (_smallIndex < this.personIsNewDic[_largeId].Count))
            {
                this.personIsNewDic[_largeId][_smallIndex] = _isNew;
            }
            return;
        }

        /// <summary>
        /// Same lookup as GetSmallContent_Person for monsters. An unknown key gives an empty
        /// record.
        /// </summary>
        public BraveStoryMonsterData GetSmallContent_Monster(int _largeContent, int _contentIndex)
        {
            int smallId = this.GetSmallId(UiStoryCategory.Monster, _largeContent, _contentIndex);
            if ((smallId < 0) || !this.monsterDataDic[_largeContent].ContainsKey(smallId))
            {
                return new BraveStoryMonsterData();
            }
            return this.monsterDataDic[_largeContent][smallId];
        }

        /// <summary>
        /// Out-of-range positions give false.
        /// </summary>
        public bool GetIsNewMonster(int _largeContent, int _contentIndex)
        {
            if ((_contentIndex < 0) || (_contentIndex >= this.monsterIsNewDic[_largeContent].Count))
            {
                return false;
            }
            return this.monsterIsNewDic[_largeContent][_contentIndex];
        }

        /// <summary>
        /// Out-of-range positions are ignored, and only this table changes.
        /// </summary>
        public void SetIsNewMonster(int _largeContent, int _contentIndex, bool _isNew)
        {
            if ((_contentIndex >= 0) && (_contentIndex < this.monsterIsNewDic[_largeContent].Count))
            {
                this.monsterIsNewDic[_largeContent][_contentIndex] = _isNew;
            }
            return;
        }

        /// <summary>
        /// Weapon item at a small position of a character group. An unknown key gives an empty
        /// item.
        /// </summary>
        public ItemData GetSmallContent_Weapon(int _largeContent, int _contentIndex)
        {
            int smallId = this.GetSmallId(UiStoryCategory.Weapon, _largeContent, _contentIndex);
            if ((smallId < 0) || !this.weaponDataDic[_largeContent].ContainsKey(smallId))
            {
                return new ItemData();
            }
            return this.weaponDataDic[_largeContent][smallId];
        }

        /// <summary>
        /// Out-of-range positions give false.
        /// </summary>
        public bool GetIsNewWeapon(int _largeContent, int _contentIndex)
        {
            if ((_contentIndex < 0) || (_contentIndex >= this.weaponIsNewDic[_largeContent].Count))
            {
                return false;
            }
            return this.weaponIsNewDic[_largeContent][_contentIndex];
        }

        /// <summary>
        /// Out-of-range positions are ignored, and only this table changes.
        /// </summary>
        public void SetIsNewWeapon(int _largeContent, int _contentIndex, bool _isNew)
        {
            if ((_contentIndex >= 0) && (_contentIndex < this.weaponIsNewDic[_largeContent].Count))
            {
                this.weaponIsNewDic[_largeContent][_contentIndex] = _isNew;
            }
            return;
        }

        /// <summary>
        /// Looks up the accessory at a small position of group 1, the only accessory group.
        /// </summary>
        public ItemData GetSmallContent_Accessory(int _largeContent, int _contentIndex)
        {
            int smallId = this.GetSmallId(UiStoryCategory.Accessories, _largeContent, _contentIndex);
            // Accessory lookups check both levels first, because the group dictionary is empty
            // until one accessory is obtained.
            if ((smallId < 0) || !this.accessoryDataDic.ContainsKey(_largeContent) || !this.accessoryDataDic[_largeContent].ContainsKey(smallId))
            {
                return new ItemData();
            }
            return this.accessoryDataDic[_largeContent][smallId];
        }

        /// <summary>
        /// The group check comes first, since no group exists until an accessory is obtained.
        /// </summary>
        public bool GetIsNewAccessory(int _largeContent, int _contentIndex)
        {
            if ((this.accessoryIsNewDic.ContainsKey(_largeContent) && (_contentIndex >= 0)) && (_contentIndex < this.accessoryIsNewDic[_largeContent].Count))
            {
                return this.accessoryIsNewDic[_largeContent][_contentIndex];
            }
            return false;
        }

        /// <summary>
        /// Ignores the call when the group is missing or the position is out of range.
        /// </summary>
        public void SetIsNewAccessory(int _largeContent, int _contentIndex, bool _isNew)
        {
            if (!this.accessoryIsNewDic.ContainsKey(_largeContent) || (_contentIndex < 0) || (_contentIndex >= this.accessoryIsNewDic[_largeContent].Count))
            {
                return;
            }
            this.accessoryIsNewDic[_largeContent][_contentIndex] = _isNew;
            return;
        }

        /// <summary>
        /// For groups 9 to 12 a found key returns the null placeholder stored during the build, not
        /// an empty item. Their records come from the separate list getters.
        /// </summary>
        public ItemData GetSmallContent_Materia(int _largeContent, int _contentIndex)
        {
            int smallId = this.GetSmallId(UiStoryCategory.Materia, _largeContent, _contentIndex);
            if ((smallId < 0) || !this.materiaDataDic[_largeContent].ContainsKey(smallId))
            {
                return new ItemData();
            }
            return this.materiaDataDic[_largeContent][smallId];
        }

        /// <summary>
        /// Indexes the sorted coop list, so the position follows the current sort order, not the
        /// master order.
        /// </summary>
        public SkillData GetSmallContent_Materia_Coop(int _contentIndex)
        {
            return this.materiaCoopList[_contentIndex];
        }

        /// <summary>
        /// The position must be below the count GetSmallContentsNum gives for group 10, since the
        /// list is indexed directly.
        /// </summary>
        public SublimationData GetSmallContent_Materia_Sublimation(int _contentIndex)
        {
            return this.materiaSublimationList[_contentIndex];
        }

        /// <summary>
        /// The position must be below the count GetSmallContentsNum gives for group 11.
        /// </summary>
        public ElvezoSystemData GetSmallContent_Materia_Elvezo(int _contentIndex)
        {
            return this.materiaElvezoList[_contentIndex];
        }

        /// <summary>
        /// The position must be below the count GetSmallContentsNum gives for group 12.
        /// </summary>
        public AutoElvezoSystemData GetSmallContent_Materia_ElvezoSingularity(int _contentIndex)
        {
            return this.materiaAutoElvezoList[_contentIndex];
        }

        /// <summary>
        /// Flags for groups 9 to 12 are in build order, which is master order.
        /// </summary>
        public bool GetIsNewMateria(int _largeContent, int _contentIndex)
        {
            if ((_contentIndex < 0) || (_contentIndex >= this.materiaIsNewDic[_largeContent].Count))
            {
                return false;
            }
            return this.materiaIsNewDic[_largeContent][_contentIndex];
        }

        /// <summary>
        /// Out-of-range positions are ignored, and only this table changes.
        /// </summary>
        public void SetIsNewMateria(int _largeContent, int _contentIndex, bool _isNew)
        {
            if ((_contentIndex >= 0) && (_contentIndex < this.materiaIsNewDic[_largeContent].Count))
            {
                this.materiaIsNewDic[_largeContent][_contentIndex] = _isNew;
            }
            return;
        }

        /// <summary>
        /// Item at a small position of an item-type group. An unknown key gives an empty item.
        /// </summary>
        public ItemData GetSmallContent_Item(int _largeContent, int _contentIndex)
        {
            int smallId = this.GetSmallId(UiStoryCategory.Item, _largeContent, _contentIndex);
            if ((smallId < 0) || !this.itemDataDic[_largeContent].ContainsKey(smallId))
            {
                return new ItemData();
            }
            return this.itemDataDic[_largeContent][smallId];
        }

        /// <summary>
        /// Out-of-range positions give false.
        /// </summary>
        public bool GetIsNewItem(int _largeContent, int _contentIndex)
        {
            if ((_contentIndex < 0) || (_contentIndex >= this.itemIsNewDic[_largeContent].Count))
            {
                return false;
            }
            return this.itemIsNewDic[_largeContent][_contentIndex];
        }

        /// <summary>
        /// Out-of-range positions are ignored, and only this table changes.
        /// </summary>
        public void SetIsNewItem(int _largeContent, int _contentIndex, bool _isNew)
        {
            if ((_contentIndex >= 0) && (_contentIndex < this.itemIsNewDic[_largeContent].Count))
            {
                this.itemIsNewDic[_largeContent][_contentIndex] = _isNew;
            }
            return;
        }

        /// <summary>
        /// Each shop group has exactly one entry, under key 0, so the content index is not used.
        /// </summary>
        public BraveStoryShopData GetSmallContent_Shop_Data(int _largeContent, int _contentIndex)
        {
            return this.shopDataDic[_largeContent][0];
        }

        /// <summary>
        /// Reads the list fetched by the last OnPressLargeContent. An empty list gives an empty
        /// item.
        /// </summary>
        public ItemData GetSmallContent_Shop_Item(int _largeContent, int _contentIndex)
        {
            ItemData data = null;
            if (this.shopItemList.Count > 0)
            {
                // The position must be within the list fetched for the opened shop.
                if (ParameterManager.GetItemData(this.shopItemList[_contentIndex].sellItemId, out data))
                {
                    return data;
                }
            }
            return new ItemData();
        }

        /// <summary>
        /// Each shop group has one flag, so only position 0 gives a stored value.
        /// </summary>
        public bool GetIsNewShop(int _largeContent, int _contentIndex)
        {
            if ((_contentIndex < 0) || (_contentIndex >= this.shopIsNewDic[_largeContent].Count))
            {
                return false;
            }
            return this.shopIsNewDic[_largeContent][_contentIndex];
        }

        /// <summary>
        /// Out-of-range positions are ignored, and only this table changes.
        /// </summary>
        public void SetIsNewShop(int _largeContent, int _contentIndex, bool _isNew)
        {
            if ((_contentIndex >= 0) && (_contentIndex < this.shopIsNewDic[_largeContent].Count))
            {
                this.shopIsNewDic[_largeContent][_contentIndex] = _isNew;
            }
            return;
        }

        /// <summary>
        /// Takes a group id, not a position. An unknown id gives an empty record.
        /// </summary>
        public BraveStoryLocationData GetLargeContent_Location(int _largeContent)
        {
            if (!this.locationDataDic.ContainsKey(_largeContent))
            {
                return new BraveStoryLocationData();
            }
            return this.locationDataDic[_largeContent];
        }

        /// <summary>
        /// Position into the reached floors of the group, which must exist.
        /// </summary>
        public BraveStoryGeographyData GetSmallContent_Location(int _largeContent, int _contentIndex)
        {
            if ((_contentIndex < 0) || (_contentIndex >= this.locationDataDic[_largeContent].floorList.Count))
            {
                return new BraveStoryGeographyData();
            }
            return this.locationDataDic[_largeContent].floorList[_contentIndex];
        }

        /// <summary>
        /// Position into the group's floor flags. Out-of-range positions give false.
        /// </summary>
        public bool GetIsNewLocation(int _largeContent, int _contentIndex)
        {
            if ((_contentIndex < 0) || (_contentIndex >= this.locationIsNewDic[_largeContent].Count))
            {
                return false;
            }
            return this.locationIsNewDic[_largeContent][_contentIndex];
        }

        /// <summary>
        /// Out-of-range positions are ignored, and only this table changes.
        /// </summary>
        public void SetIsNewLocation(int _largeContent, int _contentIndex, bool _isNew)
        {
            if ((_contentIndex >= 0) && (_contentIndex < this.locationIsNewDic[_largeContent].Count))
            {
                this.locationIsNewDic[_largeContent][_contentIndex] = _isNew;
            }
            return;
        }

        /// <summary>
        /// Keyword record at a small position, reached through GetSmallId. An unknown key gives an
        /// empty record.
        /// </summary>
        public BraveStoryMemoData GetSmallContent_Keyword(int _largeContent, int _contentIndex)
        {
            int smallId = this.GetSmallId(UiStoryCategory.Keyword, _largeContent, _contentIndex);
            if ((smallId < 0) || !this.keywordDataDic[_largeContent].ContainsKey(smallId))
            {
                return new BraveStoryMemoData();
            }
            return this.keywordDataDic[_largeContent][smallId];
        }

        /// <summary>
        /// Out-of-range positions give false.
        /// </summary>
        public bool GetIsNewKeyword(int _largeContent, int _contentIndex)
        {
            if ((_contentIndex < 0) || (_contentIndex >= this.keywordIsNewDic[_largeContent].Count))
            {
                return false;
            }
            return this.keywordIsNewDic[_largeContent][_contentIndex];
        }

        /// <summary>
        /// Out-of-range positions are ignored, and only this table changes.
        /// </summary>
        public void SetIsNewKeyword(int _largeContent, int _contentIndex, bool _isNew)
        {
            if ((_contentIndex >= 0) && (_contentIndex < this.keywordIsNewDic[_largeContent].Count))
            {
                this.keywordIsNewDic[_largeContent][_contentIndex] = _isNew;
            }
            return;
        }

        public BraveStoryNoteData GetSmallContent_Memo(int _largeContent, int _contentIndex)
        {
            int smallId = this.GetSmallId(UiStoryCategory.Memo, _largeContent, _contentIndex);
            // Checks that at least one note exists before reading group 1.
            if ((this.memoDataDic.Count > 0) && this.memoDataDic[_largeContent].ContainsKey(smallId))
            {
                return this.memoDataDic[_largeContent][smallId];
            }
            return new BraveStoryNoteData();
        }

        /// <summary>
        /// Reads the flag only when some note exists and the position is below the flag count.
        /// </summary>
        public bool GetIsNewMemo(int _largeContent, int _contentIndex)
        {
            if ((this.memoDataDic.Count > 0) && (_contentIndex < this.memoIsNewDic[_largeContent].Count))
            {
                return this.memoIsNewDic[_largeContent][_contentIndex];
            }
            return false;
        }

        /// <summary>
        /// Writes the flag under the same conditions as GetIsNewMemo.
        /// </summary>
        public void SetIsNewMemo(int _largeContent, int _contentIndex, bool _isNew)
        {
            if ((this.memoDataDic.Count > 0) && (_contentIndex < this.memoIsNewDic[_largeContent].Count))
            {
                this.memoIsNewDic[_largeContent][_contentIndex] = _isNew;
            }
            return;
        }

        /// <summary>
        /// Loads the category header table that GetCategoryMessageData reads. Weapon, Accessories
        /// and Shop keep the previous table, since their headers come from other sources. Only Item
        /// uses a per-entry message list. The others read the texts converted during the build.
        /// </summary>
        public void UpdateMessageData(UiStoryCategory _category, int _largeIndex = 0)
        {
            switch (_category)
            {
                case UiStoryCategory.Person:
                {
                    // Person and Monster replace the header table and empty the per-entry list.
                    this.storyCategoryMessageList = ParameterManager.GetBraveStoryCategoryPersonMessageList();
                    this.storyMessageList = new List<BraveStoryMessageData>();
                    break;
                }
                case UiStoryCategory.Monster:
                {
                    this.storyCategoryMessageList = ParameterManager.GetBraveStoryCategoryMonsterMessageList();
                    this.storyMessageList = new List<BraveStoryMessageData>();
                    break;
                }
                case UiStoryCategory.Weapon:
                {
                    // Weapon keeps the header table loaded before, since its headers are character
                    // names.
                    this.storyMessageList = new List<BraveStoryMessageData>();
                    break;
                }
                case UiStoryCategory.Accessories:
                {
                    this.storyMessageList = new List<BraveStoryMessageData>();
                    break;
                }
                case UiStoryCategory.Materia:
                {
                    this.storyCategoryMessageList = ParameterManager.GetBraveStoryCategoryMateriaMessageList();
                    this.storyMessageList = new List<BraveStoryMessageData>();
                    break;
                }
                case UiStoryCategory.Item:
                {
                    this.storyCategoryMessageList = ParameterManager.GetBraveStoryCategoryItemMessageList();
                    // Item is the only category that also loads per-entry texts, which
                    // GetMessageData reads by master row.
                    this.storyMessageList = ParameterManager.GetBraveStoryItemMessageList();
                    break;
                }
                case UiStoryCategory.Shop:
                {
                    this.storyMessageList = new List<BraveStoryMessageData>();
                    break;
                }
                case UiStoryCategory.Location:
                {
                    this.storyCategoryMessageList = ParameterManager.GetBraveStoryCategoryGeographyMessageList();
                    this.storyMessageList = new List<BraveStoryMessageData>();
                    break;
                }
                case UiStoryCategory.Keyword:
                {
                    this.storyCategoryMessageList = ParameterManager.GetBraveStoryCategoryMemoMessageList();
                    this.storyMessageList = new List<BraveStoryMessageData>();
                    break;
                }
                case UiStoryCategory.Memo:
                {
                    this.storyCategoryMessageList = ParameterManager.GetBraveStoryCategoryNoteMessageList();
                    this.storyMessageList = new List<BraveStoryMessageData>();
                    break;
                }
            }
            return;
        }

        /// <summary>
        /// Returns the converted text lines of a small entry, keyed by its master row index.
        /// Categories without a converted table fall back to storyMessageList, or to a single
        /// placeholder line.
        /// </summary>
        public List<string> GetMessageData(UiStoryCategory _category, int _largeId, int _largeIndex, int _smallIndex, int _skillId = 0)
        {
            // The small position is turned into a master row key first, and the converted tables
            // are read with that key.
            int smallId = this.GetSmallId(_category, _largeId, _smallIndex);
            switch (_category)
            {
                case UiStoryCategory.Person:
                {
                    // Example: person group 5 keys [3, 4, 7] and small position 1 give row 4 of
                    // the converted person texts.
                    return this.personMessageData[smallId];
                }
                case UiStoryCategory.Monster:
                {
                    return this.monsterMessageData[smallId];
                }
                case UiStoryCategory.Weapon:
                {
                    return this.weaponMessageData[smallId];
                }
                case UiStoryCategory.Materia:
                {
                    switch (_largeId)
                    {
                        case 9:
                        {
                            // A given skill id is searched for in the coop master list, and its
                            // row position keys the converted text. This finds the text even when
                            // the sorted coop list differs from the master order.
                            if (_skillId != 0)
                            {
                                for (int i = 0; i < ParameterManager.GetBraveStoryCoopList().Count; i++)
                                {
                                    // The master list is fetched again on each step of the search.
                                    if (ParameterManager.GetBraveStoryCoopList()[i].id == _skillId)
                                    {
                                        return this.materiaCoopMessageData[i];
                                    }
                                }
                            }
                            // Without a skill id, the row key of the small position is used.
                            return this.materiaCoopMessageData[smallId];
                        }
                        case 10:
                        {
                            return this.materiaSublimationMessageData[smallId];
                        }
                        case 11:
                        // Auto elvezo entries share the elvezo text table and are keyed by their
                        // row in the same master list.
                        case 12:
                        {
                            return this.materiaElvezoMessageData[smallId];
                        }
                        default:
                        {
                            // Item groups of the materia category read the converted materia
                            // texts.
                            return this.materiaMessageData[smallId];
                        }
                    }
                }
                case UiStoryCategory.Location:
                {
                    return this.locationMessageData[smallId];
                }
                case UiStoryCategory.Keyword:
                {
                    return this.keywordMessageData[smallId];
                }
                case UiStoryCategory.Memo:
                {
                    return this.memoMessageData[smallId];
                }
            }
            // Accessories, Item and Shop reach this point. After UpdateMessageData, only Item has
            // a filled per-entry list.
            if ((smallId >= 0) && (smallId < this.storyMessageList.Count))
            {
                return this.storyMessageList[smallId].message;
            }
            // Any other case gets a single placeholder line.
            List<string> list = new List<string>();
            list.Add("This sentence is wrong.");
            return list;
        }

        /// <summary>
        /// Returns the percentage stored by the last build, from 0 to 100. None and History give 0.
        /// </summary>
        public float GetAchievementRate(UiStoryCategory _category)
        {
            switch (_category)
            {
                case UiStoryCategory.Person:
                {
                    return this.storyAchievementRates[0];
                }
                case UiStoryCategory.Monster:
                {
                    return this.storyAchievementRates[1];
                }
                case UiStoryCategory.Weapon:
                {
                    return this.storyAchievementRates[2];
                }
                case UiStoryCategory.Accessories:
                {
                    return this.storyAchievementRates[3];
                }
                case UiStoryCategory.Materia:
                {
                    return this.storyAchievementRates[4];
                }
                case UiStoryCategory.Item:
                {
                    return this.storyAchievementRates[5];
                }
                case UiStoryCategory.Shop:
                {
                    return this.storyAchievementRates[6];
                }
                case UiStoryCategory.Location:
                {
                    return this.storyAchievementRates[7];
                }
                case UiStoryCategory.Keyword:
                {
                    return this.storyAchievementRates[8];
                }
                case UiStoryCategory.Memo:
                {
                    return this.storyAchievementRates[9];
                }
            }
            return 0f;
        }

        /// <summary>
        /// Each call moves to the next sort order: Id, then BattleMember, then SubMember, then back
        /// to Id. Only the coop list is re-sorted, and the small list is scrolled back to the top.
        /// </summary>
        public void SeitonMateria()
        {
            // Example: Id becomes BattleMember and the list is sorted by the battle-member
            // comparer, and the third call returns to Id.
            switch (this.currentSortType)
            {
                case UiSortType.Id:
                {
                    this.currentSortType = UiSortType.BattleMember;
                    break;
                }
                case UiSortType.BattleMember:
                {
                    this.currentSortType = UiSortType.SubMember;
                    break;
                }
                case UiSortType.SubMember:
                {
                    this.currentSortType = UiSortType.Id;
                    break;
                }
            }
            switch (this.currentSortType)
            {
                case UiSortType.Id:
                {
                    this.materiaCoopList.Sort(new Comparison<SkillData>(UiCampContentController.CompareById));
                    break;
                }
                case UiSortType.BattleMember:
                {
                    this.materiaCoopList.Sort(new Comparison<SkillData>(UiCampContentController.CompareByBattleMember));
                    break;
                }
                case UiSortType.SubMember:
                {
                    this.materiaCoopList.Sort(new Comparison<SkillData>(UiCampContentController.CompareBySubMember));
                    break;
                }
            }
            // The small list goes back to the top, since its positions now point at other records.
            this.smallContentController.Reset_Top(false);
            return;
        }

        /// <summary>
        /// Builds each part from its resource in a fixed order. A missing required part stops the
        /// build, and createdUi is set only after the last one. The loaded parts under the detail
        /// panel are attached to anchors found in that panel.
        /// </summary>
        private IEnumerator CreateUiCoroutine()
        {
            // Every load uses this window name as its parent name.
            string _parentName = "UiCampStoryWindow";
            base.createdUiObj = null;
            // createdUiObj is cleared before each load, so a null afterwards means that load
            // failed rather than showing the previous object.
            yield return GameManager.StartIE(this.CreateUiObjFromResCoroutine("ui_story_0006", _parentName, null, true, UI_ROOT_TYPE.FRONT));
            if (base.createdUiObj == null)
            {
                yield break;
            }
            // The first loaded object serves as the background Image.
            this.bg = base.createdUiObj.gameObject.GetComponent<Image>();
            base.createdUiObj = null;
            yield return GameManager.StartIE(this.CreateUiObjFromResCoroutine("ui_story_0001", _parentName, null, true, UI_ROOT_TYPE.FRONT));
            if (base.createdUiObj == null)
            {
                yield break;
            }
            // The header bar is taken from the second object and initialized at once.
            this.messageBar = base.createdUiObj.gameObject.GetComponent<UiCampCommonChoices>();
            if (this.messageBar != null)
            {
                this.messageBar.Init(this);
            }
            base.createdUiObj = null;
            yield return GameManager.StartIE(this.CreateUiObjFromResCoroutine("ui_story_0002", _parentName, null, true, UI_ROOT_TYPE.FRONT));
            if (base.createdUiObj == null)
            {
                yield break;
            }
            this.tabController = base.createdUiObj.gameObject.GetComponent<UiCampTabController>();
            if (this.tabController != null)
            {
                // Here the tab setup is started without waiting for it, unlike the serialized
                // path.
                GameManager.StartIE(this.tabController.InitializeCoroutine(this, Enum.GetNames(typeof(UiStoryCategory)).Length - 1));
            }
            base.createdUiObj = null;
            yield return GameManager.StartIE(this.CreateUiObjFromResCoroutine("ui_story_0003", _parentName, null, true, UI_ROOT_TYPE.FRONT));
            if (base.createdUiObj == null)
            {
                yield break;
            }
            // The large and small lists, and the main large entry, are found by child name inside
            // the same loaded object.
            Transform listButton = base.createdUiObj.transform.FindChild("list_button");
            if (listButton != null)
            {
                this.largeContentController = listButton.GetComponent<UiCampContentController>();
                if (this.largeContentController != null)
                {
                    this.largeContentController.InitializeCoroutine(this);
                }
            }
            Transform smallList = base.createdUiObj.transform.FindChild("list_text");
            if (smallList != null)
            {
                // The small list and the main large entry under it are initialized right after
                // they are found.
                this.smallContentController = smallList.GetComponent<UiCampContentController>();
                if (this.smallContentController != null)
                {
                    this.smallContentController.InitializeCoroutine(this);
                }
                Transform temp03 = smallList.FindChild("largeContent");
                if (temp03 != null)
                {
                    this.mainLargeContent = temp03.GetComponent<UiCampContent>();
                    if (this.mainLargeContent != null)
                    {
                        this.mainLargeContent.Init(this);
                    }
                }
            }
            base.createdUiObj = null;
            yield return GameManager.StartIE(this.CreateUiObjFromResCoroutine("ui_story_0004", _parentName, null, true, UI_ROOT_TYPE.FRONT));
            if (base.createdUiObj == null)
            {
                yield break;
            }
            // The detail panel is initialized before its anchors are read.
            this.storyAbout = base.createdUiObj.gameObject.GetComponent<UiCampStoryAbout>();
            if (this.storyAbout != null)
            {
                this.storyAbout.Init(this);
            }
            // The anchor transforms are looked up now, because createdUiObj is replaced by each of
            // the following loads.
            Transform materia_01 = base.createdUiObj.transform.FindChild("Materia/cammat_0003_frame_02");
            Transform materia_02 = base.createdUiObj.transform.FindChild("Materia/cammat_0010_frame_02");
            Transform item_01 = base.createdUiObj.transform.FindChild("Item/ui_camite_0003_frame_01");
            Transform shop_01 = base.createdUiObj.transform.FindChild("Shop/ui_cammat_0003_frame_01");
            Transform shop_02 = base.createdUiObj.transform.FindChild("Shop/ui_shopspec_0003_frame_01");
            Transform shop_03 = base.createdUiObj.transform.FindChild("Shop/ui_shopsell_0009_frame_01");
            Transform acce_01 = base.createdUiObj.transform.FindChild("Accessories/ui_camwep_0003_frame_01");
            Transform acce_02 = base.createdUiObj.transform.FindChild("Accessories/ui_camacce_0001_frame_01");
            base.createdUiObj = null;
            // These anchored parts are optional. A failed load skips that part and the build goes
            // on, unlike with the required parts.
            yield return GameManager.StartIE(this.CreateUiObjFromResCoroutine("ui_cammat_0003", _parentName, null, true, UI_ROOT_TYPE.FRONT));
            if (base.createdUiObj != null)
            {
                // With worldPositionStays false, the loaded object keeps its local layout under
                // the anchor.
                base.createdUiObj.transform.SetParent(materia_01, false);
                if (this.storyAbout != null)
                {
                    this.storyAbout.tempMateriaObject01(base.createdUiObj.gameObject.GetComponent<UiCampMateriaAbout>());
                }
            }
            base.createdUiObj = null;
            yield return GameManager.StartIE(this.CreateUiObjFromResCoroutine("ui_cammat_0010", _parentName, null, true, UI_ROOT_TYPE.FRONT));
            if (base.createdUiObj != null)
            {
                base.createdUiObj.transform.SetParent(materia_02, false);
                if (this.storyAbout != null)
                {
                    this.storyAbout.tempMateriaObject02(base.createdUiObj.gameObject.GetComponent<UiCampMateriaAbout>());
                }
            }
            base.createdUiObj = null;
            yield return GameManager.StartIE(this.CreateUiObjFromResCoroutine("ui_camite_0003", _parentName, null, true, UI_ROOT_TYPE.FRONT));
            if (base.createdUiObj != null)
            {
                base.createdUiObj.transform.SetParent(item_01, false);
                if (this.storyAbout != null)
                {
                    this.storyAbout.tempItemObject01(base.createdUiObj.gameObject.GetComponent<UiCampWeaponCommon>());
                }
            }
            base.createdUiObj = null;
            // The same resource is loaded a second time, so the shop view gets its own copy.
            yield return GameManager.StartIE(this.CreateUiObjFromResCoroutine("ui_cammat_0003", _parentName, null, true, UI_ROOT_TYPE.FRONT));
            if (base.createdUiObj != null)
            {
                base.createdUiObj.transform.SetParent(shop_01, false);
                if (this.storyAbout != null)
                {
                    this.storyAbout.tempShopObject01(base.createdUiObj.gameObject.GetComponent<UiCampMateriaAbout>());
                }
            }
            base.createdUiObj = null;
            yield return GameManager.StartIE(this.CreateUiObjFromResCoroutine("ui_shopspec_0003", _parentName, null, true, UI_ROOT_TYPE.FRONT));
            if (base.createdUiObj != null)
            {
                base.createdUiObj.transform.SetParent(shop_02, false);
                // The position is zeroed after reparenting, which places the object at its anchor.
                base.createdUiObj.transform.localPosition = Vector3.zero;
                if (this.storyAbout != null)
                {
                    this.storyAbout.tempShopObject02(base.createdUiObj.gameObject.GetComponent<UiCampMateriaCommon>());
                }
            }
            base.createdUiObj = null;
            yield return GameManager.StartIE(this.CreateUiObjFromResCoroutine("ui_shopsell_0009", _parentName, null, true, UI_ROOT_TYPE.FRONT));
            if (base.createdUiObj != null)
            {
                base.createdUiObj.transform.SetParent(shop_03, false);
                if (this.storyAbout != null)
                {
                    this.storyAbout.tempShopObject03(base.createdUiObj.gameObject.GetComponent<UiCampMateriaMaterial>());
                }
            }
            base.createdUiObj = null;
            // This item resource was already loaded for the item view. This second copy goes under
            // the accessory anchor.
            yield return GameManager.StartIE(this.CreateUiObjFromResCoroutine("ui_camite_0003", _parentName, null, true, UI_ROOT_TYPE.FRONT));
            if (base.createdUiObj != null)
            {
                // Here the position is zeroed before reparenting. SetParent with
                // worldPositionStays false keeps that local zero under the new parent.
                base.createdUiObj.transform.localPosition = Vector3.zero;
                base.createdUiObj.transform.SetParent(acce_01, false);
                if (this.storyAbout != null)
                {
                    this.storyAbout.tempAcceObject01(base.createdUiObj.gameObject.GetComponent<UiCampWeaponCommon>());
                }
            }
            base.createdUiObj = null;
            yield return GameManager.StartIE(this.CreateUiObjFromResCoroutine("ui_camacce_0001", _parentName, null, true, UI_ROOT_TYPE.FRONT));
            if (base.createdUiObj != null)
            {
                base.createdUiObj.transform.localPosition = Vector3.zero;
                base.createdUiObj.transform.SetParent(acce_02, false);
                if (this.storyAbout != null)
                {
                    this.storyAbout.tempAcceObject02(base.createdUiObj.gameObject.GetComponent<UiShopAccessoriesCommon>());
                }
            }
            base.createdUiObj = null;
            // The history view is required again, so a failed load ends the build before createdUi
            // is set.
            yield return GameManager.StartIE(this.CreateUiObjFromResCoroutine("ui_story_0005", _parentName, null, true, UI_ROOT_TYPE.FRONT));
            if (base.createdUiObj == null)
            {
                yield break;
            }
            this.storyHistory = base.createdUiObj.gameObject.GetComponent<UiCampStoryHistory>();
            if (this.storyHistory != null)
            {
                this.storyHistory.Init(this);
            }
            base.createdUiObj = null;
            // Setting createdUi last ends the wait loop in InitializeCoroutine.
            base.createdUi = true;
        }
    }
}
