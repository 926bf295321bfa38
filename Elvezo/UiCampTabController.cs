/*
 * Builds and runs a row of camp or shop tabs. Each InitializeCoroutine overload binds one window
 * type, clones the template tab under a parent, numbers and initialises the clones against that
 * window, then limits the window to L/R operation. CreateTabs links the clones left and right in a
 * ring. Reset fills character tabs from the field and party members, then tempReset selects the
 * first active tab. Initialisation must finish before Reset, tempReset, GetTab or SetBraveStoryTab
 * are used, because they all read the tabs array.
 */
using System;
using System.Collections;
using UnityEngine;
namespace Elvezo
{
	public class UiCampTabController : UiCampChoices
	{
        [SerializeField]
        private GameObject  tabParent;          // タブを入れる親
        /// <summary>
        /// Template that is cloned for every tab and then deactivated.
        /// </summary>
        [SerializeField]
        private GameObject  baseTab;            // 複製するタブのベース
		/// <summary>
		/// The L and R key hints are shown only when at least two members can be switched between.
		/// </summary>
		[SerializeField]
		private GameObject	keyL;				// キー表示 L
		[SerializeField]
		private GameObject	keyR;				// キー表示 R
		
		private UiCampTab[] tabs;               // 武器欄
		[SerializeField]
		private CampType type = CampType.Not;			// 表示してるメニュー
		/// <summary>
		/// Set by Reset for character menus. Other menu types keep the default of true.
		/// </summary>
		private bool _isTabControl = true;		// タブ操作可能かどうか
		public bool IsTabControl
		{
			get{return _isTabControl;}
		}

		/// <summary>
		/// 初期化コルーチン
		/// </summary>
		/// <param name="mainWin">どの武器に外すかを指示するウィンドウ</param>
		/// <param name="tabsNum">作るウィンドウの個数</param>
		/// <returns></returns>
		public IEnumerator InitializeCoroutine(UiCampWeaponWindow mainWin, int tabsNum)
		{
            if (tabParent == null || baseTab == null)
            {yield break;}
			
			campWeaponWindow = mainWin;
			mainUiBase = mainWin;
			// Waits until CreateTabs has finished before the tabs are numbered and initialised.
			yield return GameManager.StartIE(CreateTabs(tabsNum));
			for(int i = 0; i < tabs.Length; i++)
			{
				// choicesNumber is the tab's position, matching its index in tabs.
				tabs[i].choicesNumber = i;
				tabs[i].Init(mainWin);
			}
			Initialize();
		}
		
		/// <summary>
		/// 初期化コルーチン
		/// </summary>
		/// <param name="mainWin">どの装飾品に外すかを指示するウィンドウ</param>
		/// <param name="tabsNum">作るウィンドウの個数</param>
		public IEnumerator InitializeCoroutine(UiCampAccessoriesWindow mainWin, int tabsNum)
		{
            if (tabParent == null || baseTab == null)
            {yield break;}
			campAccessoriesWindow = mainWin;
			mainUiBase = mainWin;
			type = CampType.Accessories;
			yield return GameManager.StartIE(CreateTabs(tabsNum));
			for(int i = 0; i < tabs.Length; i++)
			{
				tabs[i].choicesNumber = i;
				tabs[i].Init(mainWin);
			}
			Initialize();
		}
		
		/// <summary>
		/// 初期化コルーチン
		/// </summary>
		/// <param name="mainWin"></param>
		/// <param name="tabsNum"></param>
		public IEnumerator InitializeCoroutine(UiCampItemWindow mainWin, int tabsNum)
		{
            if (tabParent == null || baseTab == null)
            {yield break;}
			campItemWindow = mainWin;
			mainUiBase = mainWin;
			yield return GameManager.StartIE(CreateTabs(tabsNum));
			for(int i = 0; i < tabs.Length; i++)
			{tabs[i].choicesNumber = i;}
			// Uses exactly three tabs in a fixed order of consumable, material and event, so
			// tabsNum must be at least 3.
			tabs[0].Init(mainWin, ITEM_TYPE.CONSUM);
			tabs[1].Init(mainWin, ITEM_TYPE.MATERIAL);
			tabs[2].Init(mainWin, ITEM_TYPE.EVENT);
			Initialize();
		}
		
		/// <summary>
		/// 初期化コルーチン
		/// </summary>
		/// <param name="mainWin">どの防具に外すかを指示するウィンドウ</param>
		/// <param name="tabsNum">作るウィンドウの個数</param>
		/// <returns></returns>
		public IEnumerator InitializeCoroutine(UiCampSkillWindow mainWin, int tabsNum)
		{
            if (tabParent == null || baseTab == null)
            {yield break;}
			
			campSkillWindow = mainWin;
			mainUiBase = mainWin;
			yield return GameManager.StartIE(CreateTabs(tabsNum));
			for(int i = 0; i < tabs.Length; i++)
			{
				tabs[i].choicesNumber = i;
				tabs[i].Init(mainWin);
			}
			Initialize();
		}
		
		/// <summary>
		/// 初期化コルーチン
		/// </summary>
		/// <param name="mainWin">どのマテリアに外すかを指示するウィンドウ</param>
		/// <param name="tabsNum">作るウィンドウの個数</param>
		public IEnumerator InitializeCoroutine(UiCampMateriaWindow mainWin, int tabsNum)
		{
            if (tabParent == null || baseTab == null)
            {yield break;}
			campMateriaWindow = mainWin;
			mainUiBase = mainWin;
			type = CampType.Materia;
			yield return GameManager.StartIE(CreateTabs(tabsNum));
			for(int i = 0; i < tabs.Length; i++)
			{
				tabs[i].choicesNumber = i;
				tabs[i].Init(mainWin);
			}
			Initialize();
		}
		
		public IEnumerator InitializeCoroutine(UiShopBuyWindow mainWin, int tabsNum)
		{
			if (tabParent == null || baseTab == null)
			{yield break;}
			shopBuyWindow = mainWin;
			mainUiBase = mainWin;
			yield return GameManager.StartIE(CreateTabs(tabsNum));
			for(int i = 0; i < tabs.Length; i++)
			{
				tabs[i].choicesNumber = i;
				// Tab i receives UiShopBuyType value i+2. For example, tab 0 gets 2 and tab 1 gets
				// 3.
				tabs[i].Init(mainWin, (UiShopBuyType)(i+2));
			}
			Initialize();
		}
		
		public IEnumerator InitializeCoroutine(UiShopSellWindow mainWin, int tabsNum)
		{
			if (tabParent == null || baseTab == null)
			{yield break;}
			type = CampType.Shop_Sell;
			shopSellWindow = mainWin;
			mainUiBase = mainWin;
			yield return GameManager.StartIE(CreateTabs(tabsNum));
			for(int i = 0; i < tabs.Length; i++)
			{
				tabs[i].choicesNumber = i;
				// Tab i receives UiShopSellType value i+1, so tab 0 gets 1.
				tabs[i].Init(mainWin, (UiShopSellType)(i+1));
			}
			Initialize();
		}
		
		public IEnumerator InitializeCoroutine(UiCampStoryWindow mainWin, int tabsNum)
		{
			if (tabParent == null || baseTab == null)
			{yield break;}
			campStoryWindow = mainWin;
			mainUiBase = mainWin;
			yield return GameManager.StartIE(CreateTabs(tabsNum));
			for(int i = 0; i < tabs.Length; i++)
			{
				tabs[i].choicesNumber = i;
				// Tab i receives UiStoryCategory value i+1, so category 0 never has a tab.
				tabs[i].Init(mainWin, (UiStoryCategory)(i+1));
			}
			Initialize();
		}

        /// <summary>
        /// タブを作るコルーチン
        /// </summary>
        /// <returns>The tabs.</returns>
        /// <param name="tabsNum">作るタブの個数</param>
        private IEnumerator CreateTabs(int tabsNum)
        {
            // 武器窓の設定
            tabs = new UiCampTab[tabsNum];
            for (int i = 0; i < tabs.Length; i++)
            {
                // Each clone is a copy of the template, made before the template is deactivated at
                // the end.
                GameObject tempTab = Instantiate(baseTab) as GameObject;
                if (tempTab != null)
                {
                    tempTab.name = "Tab" + i;
                    // Passing false to SetParent keeps local rather than world placement under
                    // tabParent. The scale is then reset to one.
                    tempTab.transform.SetParent(tabParent.transform, false);
                    tempTab.transform.localScale = Vector3.one;
					tabs[i] = tempTab.GetComponent<UiCampTab>();
                    // Each new tab is linked both ways with the previous one. Moving right walks
                    // forward through the tabs and moving left walks back.
                    if(tabs[i] != null && i != 0)
					{
						tabs[i-1].SetMoveDirectionChoices(MoveDirection.RIGHT, tabs[i]);
						tabs[i].SetMoveDirectionChoices(MoveDirection.LEFT, tabs[i-1]);
					}
                }
            }
			// Waits one frame, then closes the ring so that left from the first tab reaches the
			// last and right from the last reaches the first. With a single tab, that tab links to
			// itself.
			yield return 0;
			if(tabs.Length > 0)
			{
				tabs[0].SetMoveDirectionChoices(MoveDirection.LEFT, tabs[tabs.Length-1]);
				tabs[tabs.Length-1].SetMoveDirectionChoices(MoveDirection.RIGHT, tabs[0]);
			}
			baseTab.SetActive(false);
        }
		
		protected override void Initialize()
		{
			if(mainUiBase != null)
			{
				// Tabs are switched only with L/R, not with the stick or D-pad.
				mainUiBase.IsStickOperation = false;
				mainUiBase.IsDpadOperation = false;
				mainUiBase.IsLROperation = true;
			}
			
			// Needs at least one tab. The first tab is marked highest and the last lowest.
			tabs[0].IsHighest = true;
			tabs[tabs.Length-1].IsLowest = true;
			base.Initialize();
		}
		

		/// <summary>
		/// カーソル以外の初期化
		/// </summary>
		public void Reset()
		{
			// tabs初期化
			switch(type)
			{
			case CampType.Skill:
			case CampType.Materia:
			case CampType.Weapon:
			case CampType.Accessories:
				int tempCnt = 0;
				// Fills tabs in CharacterParameter order with characters found in FieldMember or
				// PartyMember. For example, three matching characters and five tabs fill tabs 0 to
				// 2 and hide tabs 3 and 4. There must be at least as many tabs as matching
				// characters.
				for(int i = 0; i < ParameterManager.CharacterParameter.Count; i++)
				{
					CharacterParameter cParam = ParameterManager.CharacterParameter[i];
					bool isExists = false;
					for(int j = 0; j < ParameterManager.FieldMember.Length; j++)
					{
						if(cParam.CharaId == ParameterManager.FieldMember[j])
						{
							isExists = true;
							break;	
						}
					}
					if(isExists == false)
					{
						for(int j = 0; j < ParameterManager.PartyMember.Length; j++)
						{
							if(cParam.CharaId == ParameterManager.PartyMember[j])
							{
								isExists = true;
								break;	
							}
						}
					}
					if(isExists == false)
					{continue;}
					
					tabs[tempCnt].SetTabData(ParameterManager.GetCharacterParameter(cParam.CharaId));
					tempCnt++;
				}
				for(int i = tempCnt; i < tabs.Length; i++)
				{tabs[i].SetTabData(null);}
				// With fewer than two members, the key hints are hidden, tab control turns off and
				// the controller is set inactive.
				int memberNum = ParameterManager.FieldMemberNum + ParameterManager.PartyMemberNum;
				if(keyL != null) {keyL.SetActive(memberNum >= 2);}
				if(keyR != null) {keyR.SetActive(memberNum >= 2);}
				_isTabControl = (memberNum >= 2);
				SetActive(_isTabControl);
				break;
			}
			
			tempReset();
		}
		
		/// <summary>
		/// カーソル以外の初期化
		/// </summary>
		public void tempReset()
		{
			// 位置カーソルを消す
			for(int i = 0; i < tabs.Length; i++)
			{tabs[i].OnSelect(false, false);}
			
			// 表示しているビューをフォーカス
			for(int i = 0; i < tabs.Length; i++)
			{
				// The first active tab becomes the window's main choice, and any previous main
				// choice is deselected. If no tab is active, nothing is selected.
				if(tabs[i].IsActive)
				{
					if(mainUiBase.mainChoices != null)
					{
						mainUiBase.mainChoices.IsSelect = false;
						mainUiBase.mainChoices.OnSelect(false, false);
					}
					mainUiBase.mainChoices = tabs[i];
					tabs[i].IsSelect = true;
					tabs[i].OnSelect(true, false);
					break;
				}
			}
		}
		
		/// <summary>
		/// タブコントローラーの中のタブを返す
		/// </summary>
		/// <returns>The tab.</returns>
		/// <param name="index">Index.</param>
		public UiCampTab GetTab(int index)
		{
			// Returns null for an index outside the tab array.
			if(index < 0 || index >= tabs.Length)
			{return null;}
			return tabs[index];
		}
		
		
		/// <summary>
		/// 起伏ストーリーのタブのスキップを設定する
		/// </summary>
		public void SetBraveStoryTab(bool[] _Skips)
		{
			tabs[0].IsSkip = false;
			tabs[0].SetIconColor(UiCommon.color_White);
			for(int i = 1; i < tabs.Length; i++)
			{
				if(_Skips[i-1] == true)
				{
					tabs[i].IsSkip = true;
					tabs[i].SetIconColor(UiCommon.color_Translucent);
				}
				else
				{
					tabs[i].IsSkip = false;
					tabs[i].SetIconColor(UiCommon.color_White);
				}
			}
				
		}
		
	}
}
