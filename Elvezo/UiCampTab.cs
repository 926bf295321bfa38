/*
 * Shows one tab in a camp or shop menu. Each Init overload binds the tab to one window type,
 * registers SelectLogic as the selection callback and applies the current selection look. On
 * selection, the tab fills its window with content that matches the tab's CampType. Character tabs
 * get their CharacterParameter later from SetTabData. Item, shop and story tabs keep an item type,
 * buy type, sell type or story category instead.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Elvezo
{
	public class UiCampTab : UiCampChoices
	{
		//　表示してるメニュー
		[SerializeField]
		private CampType type = CampType.Not;
	
		
	    // 見た目
	    [SerializeField]
	    private Image       imgIcon;                // アイコン
	    [SerializeField]
	    private Text        text;                   // 武器のキャラ名
		[SerializeField]
		private GameObject	cursor;					// カーソルオブジェクト
		[SerializeField]
		private Image		cursor_image;			// カーソル画像
		
	    /// <summary>
	    /// Set by SetTabData. Weapon, skill, accessory and materia tabs only fill their window when
	    /// this is non-null.
	    /// </summary>
	    private CharacterParameter  parameter;          // キャラのパラメータ
		private ITEM_TYPE _itemType;					// アイテムのタイプ
		private UiShopBuyType _buyType;					// 買うやつ
		private UiShopSellType _sellType;				// 売るやつ
		private UiStoryCategory storyType;				// 絆のタイプ

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="mainWin">メインウィンドウ</param>
		public void Init(UiCampWeaponWindow mainWin)
		{
			campWeaponWindow = mainWin;
			mainUiBase = mainWin;
			AddOnSelect(new UiChoicesDelegate.NeedFlagDouble(SelectLogic));
			// Applies the look for the current selection state without a sound effect before the
			// base initialisation runs.
			SelectLogic(IsSelect, false);
			Init();
		}
		
		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="mainWin">メインウィンドウ</param>
		public void Init(UiCampAccessoriesWindow mainWin)
		{
			campAccessoriesWindow = mainWin;
			mainUiBase = mainWin;
			type = CampType.Accessories;
			AddOnSelect(new UiChoicesDelegate.NeedFlagDouble(SelectLogic));
			SelectLogic(IsSelect, false);
			Init();
		}
		
		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="mainWin"></param>
		public void Init(UiCampItemWindow mainWin, ITEM_TYPE _type)
		{
			campItemWindow = mainWin;
			mainUiBase = mainWin;
			AddOnSelect(new UiChoicesDelegate.NeedFlagDouble(SelectLogic));
			SelectLogic(IsSelect, false);
			_itemType = _type;
			// The label shows the item type's Japanese name.
			if(text != null)
			{text.text = _itemType.ToJapanese();}
			Init();
		}
		
		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="mainWin">メインウィンドウ</param>
		public void Init(UiCampSkillWindow mainWin)
		{
			campSkillWindow = mainWin;
			mainUiBase = mainWin;
			AddOnSelect(new UiChoicesDelegate.NeedFlagDouble(SelectLogic));
			SelectLogic(IsSelect, false);
			Init();
		}
		
		
		public void Init(UiCampMateriaWindow mainWin)
		{
			campMateriaWindow = mainWin;
			mainUiBase = mainWin;
			type = CampType.Materia;
			AddOnSelect(new UiChoicesDelegate.NeedFlagDouble(SelectLogic));
			SelectLogic(IsSelect, false);
			Init();
		}
		
		public void Init(UiShopBuyWindow mainWin, UiShopBuyType _type)
		{
			shopBuyWindow = mainWin;
			mainUiBase = mainWin;
			AddOnSelect(new UiChoicesDelegate.NeedFlagDouble(SelectLogic));
			SelectLogic(IsSelect, false);
			_buyType = _type;
			if(text != null)
			{text.text = _buyType.ToJapanese();}
			Init();
		}
		
		public void Init(UiShopSellWindow mainWin, UiShopSellType _type)
		{
			shopSellWindow = mainWin;
			mainUiBase = mainWin;
			type = CampType.Shop_Sell;
			AddOnSelect(new UiChoicesDelegate.NeedFlagDouble(SelectLogic));
			SelectLogic(IsSelect, false);
			_sellType = _type;
			if(text != null)
			{text.text = _sellType.ToJapanese();}
			Init();
		}
		
		/// <summary>
		/// Unlike the other overloads, this one does not call SelectLogic here. It only sets the
		/// icon from the story category when that category is not None.
		/// </summary>
		public void Init(UiCampStoryWindow mainWin, UiStoryCategory _type)
		{
			campStoryWindow = mainWin;
			mainUiBase = mainWin;
			AddOnSelect(new UiChoicesDelegate.NeedFlagDouble(SelectLogic));
			storyType = _type;
			if(imgIcon != null && storyType != UiStoryCategory.None)
			{imgIcon.sprite = UiCommon.GetSprite(storyType.ToIconTextureName(null));}
			Init();
		}
		
		/// <summary>
		/// 内部初期化
		/// </summary>
		private void Init()
		{
			Initialize();
		}

		/// <summary>
		/// タブ情報の格納
		/// </summary>
		/// <param name="param">キャラのパラメータ</param>
		public void SetTabData(CharacterParameter param)
		{
			parameter = param;
			if(parameter == null)
			{SetActive(false);	return;}
			
			SetActive(true);
			if(imgIcon != null)
			{UiCommon.SetSprite(UiImageType.Weapon, parameter.CharaId, ref imgIcon);}
		}

		/// <summary>
		/// タブ内の操作
		/// </summary>
		/// <param name="flag">true:選択 false:非選択</param>
		public void SelectLogic(bool flag, bool isPlaySe)
		{
			if(this.CanvasGroup == null)
			{return;}
			
			if(flag == true)
			{
				// 半透明表示を解除
				if(cursor)
				{
					cursor.SetActive(true);
				}
				else if(cursor_image)
				{
					cursor_image.sprite = UiCommon.GetSprite ("ui_tab_active");
				}
				else
				{
					this.CanvasGroup.alpha = 1f;
				}
				// ウィンドウ情報の表示
				switch(type)
				{
				case CampType.Weapon:
					if(campWeaponWindow != null && parameter != null)
					{campWeaponWindow.SetContents(parameter);}
					break;
				case CampType.Item:
					if(campItemWindow != null)
					{campItemWindow.SetContents(_itemType);}
					break;
				case CampType.Skill:
					if(campSkillWindow != null && parameter != null)
					{campSkillWindow.SetContents(parameter);}
					break;
				case CampType.Accessories:
					if(campAccessoriesWindow != null && parameter != null)
					{campAccessoriesWindow.SetContents(parameter);}
					break;
				case CampType.Materia:
					if(campMateriaWindow != null&& parameter != null)
					{campMateriaWindow.SetContents(parameter);}
					break;
				case CampType.Shop_Buy:
					if(shopBuyWindow != null)
					{shopBuyWindow.SetContent(_buyType);}
					break;
				case CampType.Shop_Sell:
					if(shopSellWindow != null)
					{shopSellWindow.SetContent(_sellType, true);}
					break;
				case CampType.Story:
					if(campStoryWindow)
					{
						campStoryWindow.SetContent(storyType);
					}
					break;
				default:
					break;
				}
				if(cursor)
				{
					cursor.SetActive(true);
				}
			}
			else
			{
				// 半透明表示
				if(cursor)
				{
					cursor.SetActive(false);
				}
				else if(cursor_image)
				{
					cursor_image.sprite = UiCommon.GetSprite ("ui_tab");
				}
				else
				{
					this.CanvasGroup.alpha = 0.3f;
				}
			}
			// The sound plays for both selecting and deselecting when isPlaySe is true.
			if(isPlaySe == true)
			{UiCampManager.PlayCampSE(2);}
		}
		
		public void SetIconColor(Color _color)
		{
			if(imgIcon)
			{imgIcon.color = _color;}
		}
		
	}
}
