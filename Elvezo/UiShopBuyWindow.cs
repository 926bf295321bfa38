/*
 * Builds and drives the shop's buy screen: it creates or wires up a goods list, category tabs, an
 * item description, weapon and accessory comparison panels, an owned-count frame, an "out of
 * stock" panel and a purchase confirmation. On open, the current shop type decides which panels
 * are visible and whether the tabs or a fixed category choose the list. Picking an item calls
 * SetItemAbout, which refreshes the side panels for the current category. PressContent opens the
 * confirmation and suspends main input; PressCross later restores input and reloads or restarts
 * the list. UiShopBuyTypeExt maps the buy category to display text and to ITEM_TYPE.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Elvezo
{
	/// <summary>
	/// ショップ購入
	/// </summary>
	public class UiShopBuyWindow : UiShopWindow
	{
		#region 変数.

		[SerializeField]
		private UiCampTabController tabController;

		[SerializeField]
		private UiCampContentController contentController;
		
		[SerializeField]
		private UiCampWeaponCommon itemAbout;

		[SerializeField]
		private UiCampWeaponCommon selectWeapon;

		[SerializeField]
		private UiShopAccessoriesCommon selectAccessories;

		[SerializeField]
		private UiShopBuyHaveNum haveNumFrame;

		[SerializeField]
		private UiCampCommonChoices blankWindow;

		[SerializeField]
		private UiShopConfirmation confirmationWindow;

		/// <summary>
		/// Category of the list now shown; SetItemAbout uses it to choose the panels to fill, and
		/// Setup_Blank uses it to choose the out-of-stock text.
		/// </summary>
		private UiShopBuyType _currentBuyType;

		/// <summary>
		/// Id of the last item given to SetItemAbout; the confirmation window opens on it and
		/// CrossCoroutine refetches it.
		/// </summary>
		private int _currentItemId;

		/// <summary>
		/// When false, base.Update is skipped, so the tab controller is not driven; OpenFront
		/// clears it for shops with a single fixed category.
		/// </summary>
		private bool isTabControl = true;

		#endregion.

		#region IUiCamp 実装.

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public UiShopBuyWindow()
		{

		}

		/// <summary>
		/// ショップ購入
		/// </summary>
		public override void Update()
		{
			// Shared shop windows receive Update even when another shop screen is active, so
			// nothing here runs outside the buy screen.
			if ( UiShopManager.CurrentUiShopType != UiShopType.Buy )
			{
				return;
			}

			// This check comes before the IsMainOperation test because PressContent clears
			// IsMainOperation while the confirmation is open, and cancel must still work then; no
			// sound is played here.
			if ( confirmationWindow.IsShow && InputManager.GetButtonDown( new string[] { "Cross" } ) )
			{
				PressCross( false , true);
			}

			if ( !this.IsMainOperation )
			{
				return;
			}

			if ( contentController != null )
			{
				contentController.Update_ContentList();
			}

			if ( isTabControl )
			{
				base.Update();
			}
		}

		/// <summary>
		/// Uiを生成.
		/// </summary>
		/// <returns></returns>
		public override IEnumerator InitializeCoroutine()
		{
			// Second and later calls skip creation entirely, so panel registration below happens
			// once.
			if ( this.createdUi )
			{
				yield break;
			}

			this.CheckProcessingTime( MyShopType.ToString() );


			// A null serialized tab controller is taken to mean the panels were not assigned in
			// the scene, so they are all built from resources; that coroutine is started without
			// waiting and completion is detected by the createdUi loop below.
			if ( tabController == null )
			{
				GameManager.StartIE( CreateUiCoroutine() );
			}
			else
			{
				if ( contentController != null )
				{
					contentController.InitializeCoroutine( this );
				}
				if ( tabController != null )
				{
					// 3 is passed through unchanged to the tab controller; its meaning lies in
					// that class.
					yield return GameManager.StartIE( tabController.InitializeCoroutine( this , 3 ) );
				}
				if ( itemAbout != null )
				{
					itemAbout.Init( this );
				}
				if ( selectWeapon != null )
				{
					selectWeapon.Init( this );
				}
				if ( selectAccessories != null )
				{
					selectAccessories.Init( this );
				}
				if ( haveNumFrame != null )
				{
					haveNumFrame.Init( this );
				}
				if ( blankWindow != null )
				{
					blankWindow.Init( this );
				}
				if ( confirmationWindow != null )
				{
					confirmationWindow.Init( this );
				}

				createdUiObj = null;
                createdUi = true;
			}

			// Polls once per frame until either path has set createdUi, so the open and close
			// handlers are never registered before the panels exist.
			while ( !createdUi )
			{
				yield return new WaitForEndOfFrame();
			}

			// 前面表示
			AddOpenFunction( OpenFront , true );
			AddOpenFunction( OpenBehind , false );
			AddCloseFunction( CloseFront , true );
			AddCloseFunction( CloseBehind , false );

			this.CheckProcessingTime( MyShopType.ToString() );

			yield return GameManager.StartIE( base.InitializeCoroutine() );
		}

		/// <summary>
		/// 表示.
		/// </summary>
		public void OpenFront()
		{
			// 表示
			InitShow();

			// Each case first uses InitShow to set panel visibility. Item and cooking shops sell
			// one category, so tabs are disabled and the list is filled directly. The accessory
			// shop enables tabs and resets them, leaving the tab controller to pick the category.
			// Any other shop type changes nothing here.
			switch( UiShopManager.CurrentShopType )
			{
			case SHOP_TYPE.ITEM:
				isTabControl = false;
				this.SetContent( UiShopBuyType.Item );
				break;
			case SHOP_TYPE.COOKING:
				isTabControl = false;
				this.SetContent( UiShopBuyType.Cooking );
				break;
			case SHOP_TYPE.ACCESSORY:
				isTabControl = true;
                tabController.Reset();
				break;
			}
		}

		/// <summary>
		/// 表示.
		/// </summary>
		private void OpenBehind()
		{
		}

		private void CloseFront()
		{

		}

		private void CloseBehind()
		{
		}

		///<summary>
		///表示制御.
		///</summary>
		private void InitShow()
		{
			// Sets visibility by shop type only; SetContent later adjusts it per category. For the
			// accessory shop the list and owned-count frame keep their current state.
			switch( UiShopManager.CurrentShopType )
			{
			case SHOP_TYPE.COOKING:
			case SHOP_TYPE.ITEM:
				if ( this.contentController != null )
				{
					this.contentController.SetActive( true );
				}
				if ( this.haveNumFrame != null )
				{
					this.haveNumFrame.SetActive( true );
				}
				if ( this.tabController != null )
				{
					this.tabController.SetActive( false );
				}
				if ( this.selectWeapon != null )
				{
					this.selectWeapon.SetActive( false );
				}
				if ( this.selectAccessories != null )
				{
					this.selectAccessories.SetActive( false );
				}
				break;
			case SHOP_TYPE.ACCESSORY:
				if ( this.contentController != null )
				{
				}
				if ( this.haveNumFrame != null )
				{
				}
				if ( this.tabController != null )
				{
					this.tabController.SetActive( true );
				}
				if ( this.selectWeapon != null )
				{
					this.selectWeapon.SetActive( true );
				}
				if ( this.selectAccessories != null )
				{
					this.selectAccessories.SetActive( false );
				}
				break;
			}

		}

		/// <summary>
		/// 説明.
		/// </summary>
		public void SetItemAbout( ItemData _item )
		{
			// A null item leaves every panel and the stored id unchanged.
			if ( _item == null )
			{
				return;
			}

			_currentItemId = _item.param.id;
			
			HaveItemInfo _itemInfo = ItemManager.GetItemInfo( _currentItemId );

			// The owned count is set for every category here, and some cases below overwrite it
			// with a richer variant.
			if ( haveNumFrame != null )
			{
				haveNumFrame.SetHaveNum( _currentItemId );
			}

			short _unequId = ( short )0;

			switch( _currentBuyType )
			{
			case UiShopBuyType.Item:
				if ( this.haveNumFrame != null )
				{
					this.haveNumFrame.SetHaveNum( _currentItemId );
				}
				break;
			case UiShopBuyType.Weapon:
				if ( this.haveNumFrame != null )
				{
					this.haveNumFrame.SetHaveNumAndEquipmentCharacter( _currentItemId );
				}
				int _equipInt = 0;
				// Maps the weapon's equipping character to a character parameter index, for
				// example YOMI gives 4, so GetCharacterParameter(4) is read. An unlisted value
				// leaves 0.
				switch( _item.param.equipCharacter )
				{
				case ItemParameter.EQUIP_CHARACTER.PLAYER: // プレイヤー
					_equipInt = 1;
					break;
				case ItemParameter.EQUIP_CHARACTER.ELVEZO: // 刹那
					_equipInt = 2;
					break;
				case ItemParameter.EQUIP_CHARACTER.TSUKUSHI: // 詫助
					_equipInt = 3;
					break;
				case ItemParameter.EQUIP_CHARACTER.YOMI: // 詠
					_equipInt = 4;
					break;
				case ItemParameter.EQUIP_CHARACTER.KISHIL: // キシル
					_equipInt = 5;
					break;
				case ItemParameter.EQUIP_CHARACTER.SION: // シオン
					_equipInt = 6;
					break;
				case ItemParameter.EQUIP_CHARACTER.GRIMREAPER: // 死神
					_equipInt = 7;
					break;
				}

				CharacterParameter _chara = ParameterManager.GetCharacterParameter( _equipInt );

				if ( _itemInfo != null )
				{
					_unequId = _itemInfo.uniqueId;
				}
				// The weapon panel is filled only when a character was found. It receives that
				// character's equipped weapon id and this item's id narrowed to short, for a
				// side-by-side comparison.
				if ( this.selectWeapon != null && _chara != null )
				{
					this.selectWeapon.SetAbout( _item );

					this.selectWeapon.SetSelectWeapon( _chara.EquipWeaponUniqueItemID , ( short )_currentItemId );
				}
				break;
			case UiShopBuyType.Accessories:
				if ( _itemInfo != null )
				{
					_unequId = _itemInfo.uniqueId;
				}

				// _unequId stays 0 when the player holds no copy of the accessory, because
				// ItemManager then returns no info.
				if ( this.haveNumFrame != null )
				{
					this.haveNumFrame.SetHaveNumAndEquipmentNum( _currentItemId , _unequId );
				}
				if ( this.selectAccessories != null )
				{
					this.selectAccessories.SetAccessories( _currentItemId );
				}
				break;
			case UiShopBuyType.Intensify:
				if ( haveNumFrame != null )
				{
					this.haveNumFrame.SetHaveNum( _currentItemId );
				}
				break;
			}

			// The shared description panel is updated for every category, including Cooking, which
			// has no case above.
			if ( itemAbout != null )
			{
				itemAbout.SetAbout( _item );
			}
				
		}

		/// <summary>
		/// ×ボタン
		/// </summary>
		/// <param name="_isBuy">Is buy.</param>
		public void PressCross( bool _isBuy, bool isPlaySe = true )
		{
			if (isPlaySe) {
				UiShopManager.PlayShopSE( SE.SELECT_NORMAL );
			}

			StartCoroutine( CrossCoroutine( _isBuy ) );

		}

		/// <summary>
		/// Waiting until end of frame means this frame's Update has already run with
		/// IsMainOperation false, so the same button press is not also handled by the list.
		/// </summary>
		private IEnumerator CrossCoroutine( bool _isBuy )
		{
			//必ず待たないと
			yield return new WaitForEndOfFrame();

			UiShopManager.IsUpdate = true;
			this.IsMainOperation = true;

			// ItemData再取得
			ItemData _tempItem = null;
			// The item is fetched again by id rather than reused, so the panels show counts and
			// equipment after any purchase.
			ParameterManager.GetItemData ( _currentItemId , out _tempItem );

			// 説明変更
			SetItemAbout ( _tempItem );

			// After a purchase the list is rebuilt with Reload; after a cancel it is only resumed
			// with Restart.
			if ( _isBuy )
			{
				contentController.Reload(); // リロード
			}
			else
			{
				contentController.Restart(); // 復旧
			}

			this.confirmationWindow.Close();
		}

		public void SetContent( UiShopBuyType _type )
		{
			// The category is stored before the empty check so that Setup_Blank picks the
			// out-of-stock message for this category.
			this._currentBuyType = _type;

			var _itemList = UiShopManager.GetSellItemList( _currentBuyType );

			// 売ってない
			if ( _itemList.Count <= 0 )
			{
				Setup_Blank();

				// リスト初期化
				if ( this.contentController != null )
				{
					// Passing None clears the list, so entries from a previous category do not
					// stay behind the blank panel.
					this.contentController.SetBuyItemContent( UiShopBuyType.None , UiCampContentController.ContentState.Up );
				}
				return;
			}

			if ( this.itemAbout != null )
			{
				this.itemAbout.SetActive( true );
			}
			if ( blankWindow != null )
			{
				blankWindow.SetActive( false );
			}

			// リスト表示
			switch ( this._currentBuyType )
			{
			case UiShopBuyType.Weapon:
				if ( this.contentController != null )
				{
					this.contentController.SetActive( true );
				}
				if ( this.haveNumFrame != null )
				{
					this.haveNumFrame.SetActive( true );
				}
				if ( selectWeapon != null )
				{
					this.selectWeapon.SetActive( true );
				}
				if ( this.selectAccessories != null )
				{
					this.selectAccessories.SetActive( false );
				}
				break;
			case UiShopBuyType.Accessories:
				if ( contentController != null )
				{
					this.contentController.SetActive( true );
				}
				if ( haveNumFrame != null )
				{
					this.haveNumFrame.SetActive( true );
				}
				if ( selectWeapon != null )
				{
					this.selectWeapon.SetActive( false );
				}
				if ( selectAccessories != null )
				{
					this.selectAccessories.SetActive( true );
				}
				break;
			case UiShopBuyType.Intensify:
				if ( contentController != null )
				{
					this.contentController.SetActive( true );
				}
				if ( haveNumFrame != null )
				{
					this.haveNumFrame.SetActive( true );
				}
				if ( selectWeapon != null )
				{
					this.selectWeapon.SetActive( false );
				}
				if ( selectAccessories != null )
				{
					this.selectAccessories.SetActive( false );
				}
				break;
			}

			// リスト初期化
			if ( contentController != null )
			{
				this.contentController.SetBuyItemContent( this._currentBuyType , UiCampContentController.ContentState.Up );
			}
		}

		/// <summary>
		/// 売っていない.
		/// </summary>
		public void NotBuyItem()
		{
			Setup_Blank();
		}

		///<summary>
		///販売情報が何もない場合の説明.
		///</summary>
		private void Setup_Blank()
		{
			// Only the list is hidden when the owned-count frame is missing. Every other step,
			// including showing the blank panel, runs inside that frame's null check.
			if ( this.contentController != null )
			{
				this.contentController.SetActive( false );
			}
			if ( haveNumFrame != null )
			{
				this.haveNumFrame.SetActive( false );

				// Tabs are hidden only in single-category shops. In the accessory shop they stay
				// visible so the player can switch to a category that has stock.
				if ( ( UiShopManager.CurrentShopType == SHOP_TYPE.ITEM ) || ( UiShopManager.CurrentShopType == SHOP_TYPE.COOKING ) )
				{
					if ( tabController != null )
					{
						tabController.SetActive( false );
					}
				}
				if ( this.itemAbout != null )
				{
					this.itemAbout.SetActive( false );
				}
				if ( selectWeapon != null )
				{
					this.selectWeapon.SetActive( false );
				}
				if ( this.selectAccessories != null )
				{
					this.selectAccessories.SetActive( false );
				}
				if ( blankWindow != null )
				{
					blankWindow.SetText( _currentBuyType.ToNotMessage() );

					blankWindow.SetActive( true );
				}
			}
		}

		/// <summary>
		/// 購入確認表示
		/// </summary>
		public void PressContent()
		{
			if ( confirmationWindow != null )
			{
				// Turns off shop manager updates and this window's main input while the
				// confirmation is open. CrossCoroutine turns both back on. The 0 is passed through
				// to the confirmation window unchanged.
				UiShopManager.IsUpdate = false;
				this.IsMainOperation = false;
				confirmationWindow.Open( _currentItemId , 0 );
			}
		}

		public void NotPressContent()
		{
			// Uses Unity's object truthiness, so a destroyed frame also counts as absent.
			if ( haveNumFrame )
			{
				haveNumFrame.PlayErrorAnime();
			}
		}


		/// <summary>
		/// 生成コルーチン.
		/// </summary>
		/// <returns></returns>
		private IEnumerator CreateUiCoroutine()
		{
			// Each panel is loaded into createdUiObj by the helper. That field is cleared before
			// most loads, so a null afterwards means the load failed, and creation stops without
			// setting createdUi.
			string parentName = "UiShopBuyWindow";

			// 生成したオブジェクト初期化
			createdUiObj = null;

			//右リスト.
			yield return GameManager.StartIE( CreateUiObjFromResCoroutine( "ui_shop_0005" ,
																			parentName , null , true , UI_ROOT_TYPE.FRONT ) );

			// 生成
			if ( createdUiObj == null )
			{
				yield break;
			}

			contentController = createdUiObj.gameObject.GetComponent<UiCampContentController>();
			if ( contentController != null )
			{
				contentController.InitializeCoroutine( this );
			}

			// 生成したオブジェクト格納
			createdUiObj = null;

			//タブ
			yield return GameManager.StartIE( CreateUiObjFromResCoroutine( "ui_shop_0009" ,
																parentName , null , true , UI_ROOT_TYPE.FRONT ) );

			// 生成
			if ( createdUiObj == null )
			{
				yield break;
			}

			tabController = createdUiObj.gameObject.GetComponent<UiCampTabController>();
			if ( tabController != null )
			{
				yield return GameManager.StartIE( tabController.InitializeCoroutine( this , 3 ) );
			}

			// 生成したオブジェクト格納
			createdUiObj = null;

			//ショップ品説明.
			yield return GameManager.StartIE( CreateUiObjFromResCoroutine( "ui_shop_0010" ,
																		parentName , null , true , UI_ROOT_TYPE.FRONT ) );

			// 生成
			if ( createdUiObj == null )
			{
				yield break;
			}

			itemAbout = createdUiObj.gameObject.GetComponent<UiCampWeaponCommon>();
			if ( itemAbout != null )
			{
				itemAbout.Init( this );
			}

			//キャラステータス.
			yield return GameManager.StartIE( CreateCharacterFrame( "ui_camwep_0006" ,
			                                                       "ui_shop_0012_01" , 
																parentName , UI_ROOT_TYPE.FRONT , 
																string.Empty ) );

			// 生成
			if ( createdUiObj == null )
			{
				yield break;
			}

			// Frame prefabs are placed at their parent's origin.
			createdUiObj.transform.localPosition = Vector3.zero;

			selectWeapon = createdUiObj.gameObject.GetComponent<UiCampWeaponCommon>();
			if ( selectWeapon != null )
			{
				selectWeapon.Init( this );
			}

			//キャラアクセサリー.
			yield return GameManager.StartIE( CreateCharacterFrame( "ui_camacce_0001" ,
																"ui_shop_0013_01" , 
																parentName , UI_ROOT_TYPE.FRONT , 
																string.Empty ) );

			// 生成
			if ( createdUiObj == null )
			{
				yield break;
			}

			createdUiObj.transform.localPosition = Vector3.zero;

			selectAccessories = createdUiObj.gameObject.GetComponent<UiShopAccessoriesCommon>();
			if ( selectAccessories != null )
			{
				selectAccessories.Init( this );
			}

			// 生成したオブジェクト初期化
			createdUiObj = null;

			//所持数.
			yield return GameManager.StartIE( CreateUiObjFromResCoroutine( "ui_shop_0011" ,
			                                                              parentName , null , true , UI_ROOT_TYPE.FRONT ) );

			// 生成
			if ( createdUiObj == null )
			{
				yield break;
			}

			haveNumFrame = createdUiObj.gameObject.GetComponent<UiShopBuyHaveNum>();
			if ( haveNumFrame != null )
			{
				haveNumFrame.Init( this );
			}
			
			// 生成したオブジェクト初期化
			createdUiObj = null;

			//売ってない.
			yield return GameManager.StartIE( CreateUiObjFromResCoroutine( "ui_shop_0015" ,
			                                                              parentName , null , true , UI_ROOT_TYPE.FRONT ) );

			// 生成
			if ( createdUiObj == null )
			{
				yield break;
			}

			blankWindow = createdUiObj.gameObject.GetComponent<UiCampCommonChoices>();
			if ( blankWindow != null )
			{
				blankWindow.Init( this );
			}
			
			// 生成したオブジェクト初期化
			createdUiObj = null;

			//購入確認.
			yield return GameManager.StartIE( CreateUiObjFromResCoroutine( "ui_shop_0014" ,
																		parentName , null , true , UI_ROOT_TYPE.FRONT ) );

			// 生成
			if ( createdUiObj == null )
			{
				yield break;
			}

			confirmationWindow = createdUiObj.gameObject.GetComponent<UiShopConfirmation>();
			if ( confirmationWindow != null )
			{
				confirmationWindow.Init( this );
			}

			// 生成したオブジェクト初期化
			createdUiObj = null;

			// 生成終了
			this.createdUi = true;
		}

		#endregion

	}

	/// <summary>
	/// ショップ内容.
	/// </summary>
	public static class UiShopBuyTypeExt
	{
		/// <summary>
		/// 取扱アイテムかカテゴリを取得.
		/// </summary>
		/// <returns>The japanese.</returns>
		/// <param name="_type">Type.</param>
		public static string ToJapanese( this UiShopBuyType _type )
		{
			string _categoryName = string.Empty;

			switch( _type )
			{
			case UiShopBuyType.Item: // 一般アイテム
				// Only this label is an inline literal; the others come from UI message data, and
				// Cooking and None return an empty string.
				_categoryName = "一般アイテム";
				break;
			case UiShopBuyType.Weapon: // 武器
				ParameterManager.GetUIMessageData( "SHOP24" , out _categoryName );
				break;
			case UiShopBuyType.Accessories: // アクセサリー
				ParameterManager.GetUIMessageData( "SHOP25" , out _categoryName );
				break;
			case UiShopBuyType.Intensify:
				ParameterManager.GetUIMessageData( "SHOP26" , out _categoryName );
				break;
			}

			return _categoryName;
		}

		/// <summary>
		/// アイテム未販売時の説明
		/// </summary>
		/// <param name="_type">Type.</param>
		public static string ToNotMessage( this UiShopBuyType _type )
		{
			string _category = string.Empty;

			switch( _type )
			{
			case UiShopBuyType.Item: // アイテム
				ParameterManager.GetUIMessageData( "SHOP73" , out _category );
				break;
			case UiShopBuyType.Cooking: // 料理
				ParameterManager.GetUIMessageData( "SHOP74" , out _category );
				break;
			case UiShopBuyType.Weapon: // 武器
				ParameterManager.GetUIMessageData( "SHOP50" , out _category );
				break;
			case UiShopBuyType.Accessories: // アクセサリー
				ParameterManager.GetUIMessageData( "SHOP51" , out _category );
				break;
			case UiShopBuyType.Intensify:
				ParameterManager.GetUIMessageData( "SHOP52" , out _category );
				break;
			}

			return _category;
		}

		/// <summary>
		/// ITEM_TYPE変換.
		/// </summary>
		/// <returns>The from UiShopBuyType.</returns>
		public static ITEM_TYPE ToITEM_TYPE( this UiShopBuyType _type )
		{
			ITEM_TYPE _category = ITEM_TYPE.NONE;

			switch( _type )
			{
			case UiShopBuyType.Item: // アイテム
				_category = ITEM_TYPE.CONSUM;
				break;
			case UiShopBuyType.Weapon: // 武器
				_category = ITEM_TYPE.WEAPON;
				break;
			case UiShopBuyType.Accessories: // アクセサリー
				_category = ITEM_TYPE.ACCESSORY;
				break;
			case UiShopBuyType.Intensify:
				_category = ITEM_TYPE.INTENSIFY;
				break;
			case UiShopBuyType.Cooking:
				_category = ITEM_TYPE.COOKING;
				break;
			}

			return _category;
		}
	}
}
