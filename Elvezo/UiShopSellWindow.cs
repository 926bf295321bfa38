/*
 * Builds and runs the shop sell screen. On first initialization a coroutine loads each panel from
 * resources in turn and binds it to this window. SetContent then picks a category, counts the
 * owned entries and lays the panels out through SetupShowObject. SetItemAbout fills the detail
 * panels for the selected entry and records its ids. PressContent hands those ids to the
 * confirmation window and pauses list and tab input, and PressCross later restores input, relays
 * out the panels and reloads or restarts the list.
 */
using UnityEngine;
using System.Collections;

namespace Elvezo
{
	/// <summary>　
	/// Ui ショップ売るウィンドウ.
	/// </summary>　
	public class UiShopSellWindow: UiShopWindow
	{
		[SerializeField]
		private UiCampTabController				tabController;
		[SerializeField]
		private UiCampContentController			contentController;
		[SerializeField]
		private UiCampWeaponCommon				itemAbout;

		[SerializeField]
		private UiShopBuyHaveNum				haveNumFrame;
		[SerializeField]
		private UiShopConfirmation				confirmationWindow;
		[SerializeField]
		private UiCampCommonChoices				leftBlankWindow;
		[SerializeField]
		private UiCampMateriaMaterial		materiaMaterial;
		[SerializeField]
		private UiCampMateriaAbout			materiaAbout01;
		[SerializeField]
		private UiCampMateriaAbout			materiaAbout02;
		[SerializeField]
		private UiCampMateriaCommon			materiaAbout03;
		[SerializeField]
		private UiCampCommonChoices				sellPriceWindow;

		/// <summary>
		/// Set by SetContent; SetupShowObject, SetItemAbout and CrossCoroutine all branch on it to
		/// choose the count source and the panel layout.
		/// </summary>
		private UiShopSellType					currentSellType;

		/// <summary>
		/// Both ids are written by SetItemAbout and read only by PressContent, which passes them to
		/// the confirmation window.
		/// </summary>
		private int								currentItemId;
		private int								currentItemUniqueId;

		/// <summary>
		/// When false, Update still drives the content list but skips base.Update.
		/// </summary>
		private bool							isTabControl	= true;

		/// <summary>　
		/// 始めに.
		/// </summary>　
		private IEnumerator CreateUiCoroutine()
		{
			string parentName	= "UiShopSellWindow";

			// Cleared before a resource load so that the null check after the yield sees a failed
			// load instead of the previous panel.
			createdUiObj	= null;
		#region UIを生成.
			// リストウィンドウ.
			yield return GameManager.StartIE(CreateUiObjFromResCoroutine("ui_shop_0005", parentName));
			// A failed load stops the coroutine here, and createdUi stays false;
			// InitializeCoroutine polls that flag every frame.
			if(createdUiObj == null)	{	yield break;	}
			contentController	= createdUiObj.gameObject.GetComponent<UiCampContentController>();
			if(contentController != null)							{	contentController.InitializeCoroutine(this);	}

			// キャラウィンドウ.
			yield return GameManager.StartIE(CreateCharacterFrame("ui_shop_0009", "ui_shopsell_0001", parentName, UI_ROOT_TYPE.FRONT, string.Empty));
			if(createdUiObj == null)	{	yield break;	}
			// Frames made by CreateCharacterFrame are moved to the local origin of their parent.
			createdUiObj.transform.localPosition	= Vector3.zero;
			tabController		= createdUiObj.gameObject.GetComponent<UiCampTabController>();
			if(tabController != null)
			{	yield return GameManager.StartIE(tabController.InitializeCoroutine(this, 3));	}


			// 中央ウィンドウ.
			createdUiObj	= null;
			yield return GameManager.StartIE(CreateUiObjFromResCoroutine("ui_shop_0010", parentName));
			if(createdUiObj == null)	{	yield break;	}
			itemAbout			= createdUiObj.gameObject.GetComponent<UiCampWeaponCommon>();
			if(itemAbout != null)									{	itemAbout.Init(this);	}

			//　金額背景.
			createdUiObj	= null;
			yield return GameManager.StartIE(CreateUiObjFromResCoroutine("ui_shop_0011", parentName));
			if(createdUiObj == null)	{	yield break;	}
			haveNumFrame		= createdUiObj.gameObject.GetComponent<UiShopBuyHaveNum>();
			if(haveNumFrame != null)								{	haveNumFrame.Init(this);	}

			// 空ウィンドウ.
			yield return GameManager.StartIE(CreateCharacterFrame("ui_shop_0015", "ui_shopsell_0017", parentName, UI_ROOT_TYPE.FRONT, string.Empty));
			if(createdUiObj == null)	{	yield break;	}
			createdUiObj.transform.localPosition	= Vector3.zero;
			leftBlankWindow		= createdUiObj.gameObject.GetComponent<UiCampCommonChoices>();
			if(leftBlankWindow != null)								{	leftBlankWindow.Init((UiShopWindow)this);	}

			// アビリティウィンドウ.
			yield return GameManager.StartIE(CreateCharacterFrame("ui_cammat_0003", "ui_shopsell_0006", parentName, UI_ROOT_TYPE.FRONT, string.Empty));
			if(createdUiObj == null)	{	yield break;	}
			createdUiObj.transform.localPosition	= Vector3.zero;
			materiaAbout01		= createdUiObj.gameObject.GetComponent<UiCampMateriaAbout>();
			if(materiaAbout01 != null)								{	materiaAbout01.Init((UiBaseWindow)this);	}

			// 所持数ウィンドウ.
			yield return GameManager.StartIE(CreateCharacterFrame("ui_shopspec_0003", "ui_shopsell_0008", parentName, UI_ROOT_TYPE.FRONT, string.Empty));
			if(createdUiObj == null)	{	yield break;	}
			createdUiObj.transform.localPosition	= Vector3.zero;
			materiaAbout03		= createdUiObj.gameObject.GetComponent<UiCampMateriaCommon>();
			if(materiaAbout03 != null)								{	materiaAbout03.Init(this);	}

			
			// 左上ウィンドウ.
			createdUiObj	= null;
			yield return GameManager.StartIE(CreateUiObjFromResCoroutine("ui_shopsell_0009", parentName));
			if(createdUiObj == null)	{	yield break;	}
			materiaMaterial		= createdUiObj.gameObject.GetComponent<UiCampMateriaMaterial>();
			if(materiaMaterial != null)								{	materiaMaterial.Init(this);	}

			// アビリティ2ウィンドウ.
			yield return GameManager.StartIE(CreateCharacterFrame("ui_cammat_0008", "ui_shopsell_0018_01", parentName, UI_ROOT_TYPE.FRONT, string.Empty));
			if(createdUiObj == null)	{	yield break;	}
			materiaAbout02		= createdUiObj.gameObject.GetComponent<UiCampMateriaAbout>();
			if(materiaAbout02 != null)								{	materiaAbout02.Init((UiBaseWindow)this);	}

			createdUiObj	= null;
			yield return GameManager.StartIE(CreateUiObjFromResCoroutine("ui_shopsell_0019", parentName));
			if(createdUiObj == null)	{	yield break;	}
			sellPriceWindow		= createdUiObj.gameObject.GetComponent<UiCampCommonChoices>();
			// This uses Unity's object-to-bool conversion, which is false for a null or destroyed
			// component.
			if(sellPriceWindow)										{	sellPriceWindow.Init((UiShopWindow)this);	}

			// 確認ウィンドウ.
			createdUiObj	= null;
			yield return GameManager.StartIE(CreateUiObjFromResCoroutine("ui_shop_0014", parentName));
			if(createdUiObj == null)	{	yield break;	}
			confirmationWindow	= createdUiObj.gameObject.GetComponent<UiShopConfirmation>();
			if(confirmationWindow != null)							{	confirmationWindow.Init(this);	}
			createdUiObj	= null;
		#endregion

			// Setting this flag ends the wait loop in InitializeCoroutine.
			createdUi	= true;
		}

		/// <summary>
		/// Registered as the front open function, so the tabs are reset each time the window opens
		/// in front.
		/// </summary>
		public void OpenFront()
		{
			tabController.Reset();
		}
		private void OpenBehind(){}
		private void CloseFront(){}
		private void CloseBehind(){}

		/// <summary>　
		/// Updates the specified.
		/// </summary>　
		public override void Update()
		{
			// The window is idle unless the shop manager's current type is Sell.
			if(UiShopManager.CurrentUiShopType != UiShopType.Sell)
			{	return;	}

			// This check comes before the IsMainOperation test because PressContent clears that
			// flag while the confirmation window is open. Cross then closes the window without
			// selling.
			if(confirmationWindow.IsShow && InputManager.GetButtonDown(new string[]{ "Cross" }))
			{	PressCross(false); }

			if(!IsMainOperation)
			{	return;	}

			if(contentController != null)
			{	contentController.Update_ContentList();	}
			if(isTabControl)
			{	base.Update();	}
		}

		/// <summary>　
		/// 初期処理
		/// </summary>　
		public override IEnumerator InitializeCoroutine()
		{
			// A second call returns at once, so the open and close functions are registered only
			// once.
			if(createdUi)
			{	yield break;	}

			CheckProcessingTime(MyShopType.ToString());
			// A null tab controller means the panels were never built, so they are loaded from
			// resources. Otherwise the serialized references are re-initialized in the same order
			// as the creation coroutine.
			if(tabController == null)
			{
				// The creation coroutine is not awaited here; the loop below waits for its
				// createdUi flag instead.
				GameManager.StartIE(CreateUiCoroutine());
			}
			else
			{
				// コントローラ初期化.
				if(contentController != null)										{	contentController.InitializeCoroutine(this);	}
				if(tabController != null)
				{	yield return GameManager.StartIE(tabController.InitializeCoroutine(this, 3));	}
				if(itemAbout != null)												{	itemAbout.Init(this);	}
				if(haveNumFrame != null)											{	haveNumFrame.Init(this);	}
				if(leftBlankWindow != null)											{	leftBlankWindow.Init((UiShopWindow)this);	}
				if(materiaAbout01 != null)											{	materiaAbout01.Init((UiBaseWindow)this);	}
				if(materiaAbout03 != null)											{	materiaAbout03.Init(this);	}
				if(materiaMaterial != null)											{	materiaMaterial.Init(this);	}
				if(materiaAbout02 != null)											{	materiaAbout02.Init((UiBaseWindow)this);	}
				if(sellPriceWindow)													{	sellPriceWindow.Init((UiShopWindow)this);	}
				if(confirmationWindow != null)										{	confirmationWindow.Init(this);	}

				createdUiObj	= null;
				createdUi		= true;
			}

			while(!createdUi)
			{	yield return new WaitForEndOfFrame();	}

			// セットアップ完了.
			AddOpenFunction(OpenFront, true);
			AddOpenFunction(OpenBehind, false);
			AddCloseFunction(CloseFront, true);
			AddCloseFunction(CloseBehind, false);

			// 設定.
			if(leftBlankWindow != null)												{	leftBlankWindow.SetActive(false);	}
			if(contentController != null)
			{	RectTransformExtention.SetAnchoredPositionX(contentController.rectTransform, -450f);	}

			CheckProcessingTime(MyShopType.ToString());
			// Base initialization runs last, after every panel exists and is bound.
			yield return GameManager.StartIE(base.InitializeCoroutine());
		}

		/// <summary>　
		/// Sets the content.
		/// </summary>　
		public void SetContent(UiShopSellType _type, bool _isReload)
		{
			currentSellType = _type;
			// NONE is still stored, but the panels are left unchanged.
			if(currentSellType == UiShopSellType.NONE)
			{	return;	}

			int contentNum	= 0;
			// Item counts field items, Material counts owned materials and Houseki counts materia
			// that is not equipped. CrossCoroutine uses the same sources, so the two switches must
			// change together.
			switch(currentSellType)
			{
			case UiShopSellType.Item:			contentNum	= ItemManager.HaveFieldItemList.Count;break;
			case UiShopSellType.Material:		contentNum	= ItemManager.HaveMaterial().Count;break;
			case UiShopSellType.Houseki:
			{
				contentNum	= ItemManager.NotEquipmentMateria().Count;
			}break;
			}
		
			SetupShowObject(contentNum);
			// Without _isReload, only panel visibility is updated and the list content is left as
			// it is.
			if(contentController != null && _isReload)
			{	contentController.SetSellItemContent(_type, UiCampContentController.ContentState.Up);	}
		}

		private void SetupShowObject(int contentNum)
		{
			// With a count of 0, the list, the count frame and the detail panel are hidden. The
			// blank panel is shown with the category's not-owned text, and every materia panel and
			// the price panel are hidden before the early return.
			if(contentController != null)
			{	contentController.SetActive(contentNum > 0);	}
			if(haveNumFrame != null)
			{	haveNumFrame.SetActive(contentNum > 0);	}
			if(itemAbout != null)
			{	itemAbout.SetActive(contentNum > 0);	}
			if(leftBlankWindow != null)
			{	leftBlankWindow.SetActive(contentNum <= 0);	leftBlankWindow.SetText(currentSellType.ToNotMessage());	}
			if(contentNum <= 0)
			{
				if(materiaAbout01 != null)	{	materiaAbout01.SetActive(false);	}
				if(materiaMaterial != null)	{	materiaMaterial.SetActive(false);	}
				if(materiaAbout02 != null)	{	materiaAbout02.SetActive(false);	}
				if(materiaAbout03 != null)	{	materiaAbout03.SetActive(false);	}
				if(sellPriceWindow)			{	sellPriceWindow.SetActive(false);	}
				return;
			}
			// With entries, Item shows the list, detail and count frame. Material replaces the
			// detail and count frame with materiaAbout01, materiaMaterial and materiaAbout03.
			// Houseki shows materiaAbout01, materiaAbout02 and the price panel.
			switch(currentSellType)
			{
			case UiShopSellType.Item:
			{
				if(haveNumFrame != null)	{	haveNumFrame.SetActive(true);	}
				if(materiaAbout01 != null)	{	materiaAbout01.SetActive(false);	}
				if(materiaMaterial != null)	{	materiaMaterial.SetActive(false);	}
				if(materiaAbout02 != null)	{	materiaAbout02.SetActive(false);	}
				if(materiaAbout03 != null)	{	materiaAbout03.SetActive(false);	}
				if(sellPriceWindow)			{	sellPriceWindow.SetActive(false);	}
			}break;
			case UiShopSellType.Material:
			{
				if(itemAbout != null)		{	itemAbout.SetActive(false);	}
				if(haveNumFrame != null)	{	haveNumFrame.SetActive(false);	}
				if(materiaAbout01 != null)	{	materiaAbout01.SetActive(true);	}
				if(materiaMaterial != null)	{	materiaMaterial.SetActive(true);	}
				if(materiaAbout02 != null)	{	materiaAbout02.SetActive(false);	}
				if(materiaAbout03 != null)	{	materiaAbout03.SetActive(true);	}
				if(sellPriceWindow)			{	sellPriceWindow.SetActive(false);	}
			}break;
			case UiShopSellType.Houseki:
			{
				if(haveNumFrame != null)	{	haveNumFrame.SetActive(false);	}
				if(materiaAbout01 != null)	{	materiaAbout01.SetActive(true);	}
				if(materiaMaterial != null)	{	materiaMaterial.SetActive(false);	}
				if(materiaAbout02 != null)	{	materiaAbout02.SetActive(true);	}
				if(itemAbout != null)	{	itemAbout.SetActive(false);	}
				if(haveNumFrame != null)	{	haveNumFrame.SetActive(false);	}
				if(materiaAbout03 != null)	{	materiaAbout03.SetActive(false);	}
				if(sellPriceWindow)			{	sellPriceWindow.SetActive(true);	}
			}break;
			}
		}

		/// <summary>　
		/// Sets the item about.
		/// </summary>　
		public void SetItemAbout(ItemData _item, HaveItemInfo _itemInfo)
		{
			// A null item leaves every panel and both stored ids unchanged.
			if(_item == null)
			{	return;	}
			if(_item != null)
			{	currentItemId	= _item.param.id;	}
			// The unique id is kept only for DUMMYSTONE items that come with owned-item info. For
			// any other item it is reset to 0, so the confirmation window gets 0.
			if(_item != null && _itemInfo != null && _item.type == ITEM_TYPE.DUMMYSTONE)
			{	currentItemUniqueId	= _itemInfo.uniqueId;	}
			else
			{	currentItemUniqueId	= 0;	}

			// The count frame and detail panel are filled for every category, even when the
			// current layout hides them.
			if(haveNumFrame != null)
			{	haveNumFrame.SetHaveNum(currentItemId);	}
			if(itemAbout != null)
			{	itemAbout.SetAbout(_item);	}
			switch(currentSellType)
			{
			case UiShopSellType.Item:
				break;
			case UiShopSellType.Material:
			{
				int materiaId	= 0;
				if(materiaMaterial != null)
				{
					// Setup returns -1 or less when no materia is found. In that case the three
					// materia panels are hidden and the method returns before filling them.
					materiaId	= materiaMaterial.Setup(UiShopManager.currentShopId, _item.param.id);
					materiaMaterial.gameObject.SetActive(materiaId > -1);
					materiaAbout01.gameObject.SetActive(materiaId > -1);
					materiaAbout03.gameObject.SetActive(materiaId > -1);
					if(materiaId <= -1)
					{	return;	}

					ItemData itemData;
					// The ability panel is filled only when item data exists for the returned
					// materia id.
					if(ParameterManager.GetItemData(materiaId, out itemData))
					{
						if(materiaAbout01 != null)										{	materiaAbout01.Setup(itemData, 0);	}
					}
				}
				// If materiaMaterial is null, materiaId is still 0 when it reaches this call.
				if(materiaAbout03 != null)												{	materiaAbout03.SetMateriaNum(materiaId);	}
			}break;
			case UiShopSellType.Houseki:
			{
				if(materiaAbout01 != null)												{	materiaAbout01.Setup(_item, currentItemUniqueId);	}
				if(materiaAbout02 != null)												{	materiaAbout02.Setup(_item, currentItemUniqueId);	}
				if(sellPriceWindow)
				{	sellPriceWindow.SetText(_item.param.sellPrice.ToString());	}

			}break;
			}
		}

		/// <summary>　
		/// Presses the cross.
		/// </summary>　
		public void PressCross(bool _isSell, bool isPlaySe = true)
		{
			if(isPlaySe)
			{	UiShopManager.PlayShopSE(SystemSoundContainer.SoundEffectType.Cancel);	}
			// The return to normal operation runs in a coroutine so that it can first wait for the
			// end of the frame.
			StartCoroutine(CrossCoroutine(_isSell));
		}
		private IEnumerator CrossCoroutine(bool _isSell)
		{
			yield return new WaitForEndOfFrame();
			// Entries are recounted from the same sources as SetContent. For example, selling the
			// last material gives a count of 0, which brings up the blank panel.
			int contentNum	= 0;
			switch(currentSellType)
			{
			case UiShopSellType.Item:						contentNum	= ItemManager.HaveFieldItemList.Count;break;
			case UiShopSellType.Material:					contentNum	= ItemManager.HaveMaterial().Count;break;
			case UiShopSellType.Houseki:
			{
				contentNum	= ItemManager.NotEquipmentMateria().Count;
			}break;
			}
		
			SetupShowObject(contentNum);
			// This restores the two flags that PressContent cleared, so Update resumes list and
			// tab handling.
			UiShopManager.IsUpdate	= true;
			IsMainOperation			= true;
			// After a sale the list is reloaded; after a cancel it is restarted.
			if(_isSell)
			{	contentController.Reload();	}
			else
			{	contentController.Restart();	}

			confirmationWindow.Close();
		}

		/// <summary>　
		/// Presses the content.
		/// </summary>　
		public void PressContent()
		{
			// Without a confirmation window nothing happens. With one, both flags are cleared so
			// that Update handles only Cross until PressCross runs.
			if(confirmationWindow != null)
			{
				UiShopManager.IsUpdate	= false;
				IsMainOperation			= false;

				// Passes the ids from the most recent SetItemAbout call.
				confirmationWindow.Open(currentItemId, currentItemUniqueId);
			}
		}
	}
}
