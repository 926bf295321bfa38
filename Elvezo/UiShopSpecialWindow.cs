/*
 * Drives the special-exchange shop window as a four-state machine kept in state. The states are
 * the exchange list (selectMaterial), the item panel (selectItem) and two confirmation dialogs.
 * While IsMainOperation is true, Update reads Circle and Cross each frame and routes them to the
 * OnPress handlers, which change state through SetState. SetState also dims the button guides and
 * toggles materiaMaterial's updating. InitializeCoroutine either wires inspector-assigned parts or
 * builds them in CreateUiCoroutine, waits for createdUi, and then registers the open and close
 * callbacks before the base initialisation. OnSelectContent and OnPressContent are called by the
 * content list and keep currentExchageItem in step with the selection.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

namespace Elvezo
{
	public class UiShopSpecialWindow : UiShopWindow 
	{
		#region 定数・列挙

		// 画面遷移の種類.
		public enum ShopSpecialState
		{
			selectMaterial,        // マテリア選択状態.
			selectItem,            // アイテム選択状態.
			confirmationMaterial,  // 交換相談のウィンドウ表示状態.
			confirmationItem,      // アイテム売却確認のウィンドウ表示状態.
		}

		#endregion

		#region プロパティ

		/// <summary> 現在の状態の取得 </summary>
		public ShopSpecialState SpecialState	{ get{ return state; } }

		#endregion // プロパティ

		#region インスペクタ・フィールド

		/// <summary>
		/// Lists the exchange entries. If it is null at initialisation, every part is built from
		/// resources instead of taken from the inspector.
		/// </summary>
		[SerializeField]
		private UiCampContentController contentController;

		[SerializeField]
		private UiCampMateriaAbout materiaAbout;

		[SerializeField]
		private UiCampMateriaMaterial materiaMaterial;

        /// <summary>
        /// SetState shows this guide at half alpha only during confirmationMaterial. Its icon
        /// animates when Circle leaves the exchange list.
        /// </summary>
        [SerializeField]
		private UiButtonGuide circleButton;

		/// <summary>
		/// This guide is at full alpha only in selectMaterial. Its icon animates when
		/// OnPressContent is reached with a non-empty free item list.
		/// </summary>
		[SerializeField]
		private UiButtonGuide triangleButton;

		/// <summary>
		/// Shows a count for the selected exchange's sellItemId. It is refreshed on each selection
		/// and after a confirmation closes through OnPressCross.
		/// </summary>
		[SerializeField]
		private UiCampMateriaCommon materiaNum;

		[SerializeField]
		private UiShopConfirmation confirmationWindow;

		// 交換アイテムデータ.
		private ExchangeItemData currentExchageItem;

		// UI 表示.
		private bool temp;

		// 現在の状態.
		private ShopSpecialState state;

		// 売却アイテム.
		private ItemData currentItemData;

		#endregion // インスペクタ・フィールド

		#region パブリック関数

		/// <summary>
		/// アップデート処理.
		/// </summary>
		public override void Update() 
		{
			// While this is false nothing below runs, not even base.Update at the end.
			if( !IsMainOperation )
				return;

			switch( state )
			{
			// Only the exchange list scrolls in this state. Circle moves focus to the item panel.
			case ShopSpecialState.selectMaterial:
				if( null != contentController )
					contentController.Update_ContentList();

				if( InputManager.GetButtonDown( "Circle" ) )
				{
					if( circleButton )
						circleButton.PlayIconAnime();

					OnPressCircle( true );
				}
				break;
			// The item panel's list updates here. Circle starts a sale check through
			// OnPressSquare, and Cross returns to the exchange list.
			case ShopSpecialState.selectItem:
				if( null != materiaMaterial )
					materiaMaterial.Update_ContentList();

				if( InputManager.GetButtonDown( "Circle" ) )
					OnPressSquare();

				if( InputManager.GetButtonDown( "Cross" ) )
					OnPressCross( true, true );
				break;
			// Cross closes the sell confirmation and goes straight back to selectItem. Unlike
			// OnPressCross, it does not reload the list or the panels.
			case ShopSpecialState.confirmationItem:
				if( InputManager.GetButtonDown( "Cross" ) ) 
				{
					if (confirmationWindow)
					{
						confirmationWindow.Close();
					}
					SetState( ShopSpecialState.selectItem );
					UiShopManager.PlayShopSE(4);
				}
				break;
			// Cross cancels the exchange dialog, and OnPressCross reloads the panels and returns
			// to selectMaterial.
			case ShopSpecialState.confirmationMaterial:
				if( InputManager.GetButtonDown( "Cross" ) )
					OnPressCross( true, true );
				break;
			}

			if( temp )
				base.Update();
		}

		/// <summary> 初期化コルーチン </summary>
		public override IEnumerator InitializeCoroutine() 
		{
			// createdUi stops a second run from building or wiring the parts again.
			if (createdUi)
				yield break;

			CheckProcessingTime( MyShopType.ToString() );

			// With no contentController assigned, every part is created asynchronously. The wait
			// loop below then holds until CreateUiCoroutine sets createdUi.
			if( null == contentController ) 
			{
				GameManager.StartIE (CreateUiCoroutine ());
			} 
			else 
			{
				if( null != contentController )
					contentController.InitializeCoroutine(this);

				if( null != materiaAbout )
					materiaAbout.Init( this );

				if( null != materiaNum )
					materiaNum.Init( this );

				if( null != circleButton )
					circleButton.Initializa();

				if( null != triangleButton )
					triangleButton.Initializa();

				if( null != materiaMaterial )
					materiaMaterial.Init_ShopSpecial( this );

				if( null != confirmationWindow )
					confirmationWindow.Init( this );

				createdUiObj = null;

				createdUi = true;
			}

			// CreateUiCoroutine sets createdUi only after every part has loaded. If it stops
			// early, this loop keeps waiting.
			while (!createdUi) 
			{
				yield return new WaitForEndOfFrame();
			}

			// The callbacks are registered only after the parts exist, because OpenFront uses
			// contentController and the guides.
			AddOpenFunction( OpenFront, true );
			AddOpenFunction( OpenBehind, false );
			AddCloseFunction( CloseFront, true );
			AddCloseFunction( CloseBehind, false );

			CheckProcessingTime( MyShopType.ToString() );
			// The base initialisation runs last, after the callbacks are in place.
			yield return GameManager.StartIE (base.InitializeCoroutine());
		}

		/// <summary> オープン前処理 </summary>
		public void OpenFront() 
		{
			// Each opening starts at the exchange list, with its content set up through
			// SetExchangeItemContent.
			SetState( ShopSpecialState.selectMaterial );
			if( null != contentController )
				contentController.SetExchangeItemContent (UiCampContentController.ContentState.Up);
		}

		/// <summary> オープン後処理 </summary>
		private void OpenBehind() 
		{}

		/// <summary> クローズ前処理 </summary>
		private void CloseFront() 
		{}

		/// <summary> クローズ後処理 </summary>
		private void CloseBehind() 
		{}

		#endregion // パブリック関数

		#region プライベート関数

		/// <summary>
		/// アイテム売却時の処理.
		/// </summary>
		private void OnPressSquare()
		{
			// No sale can start until SetItemData has loaded an item.
			if( null == currentItemData ) return;

			// アイテムを持っいていないとはじく.
			if( ItemManager.GetHaveItemNum( currentItemData.param.id ) <= 0 )
			{
				UiShopManager.PlayShopSE( 4 );
				return ;
			}

			if( confirmationWindow )
			{
				confirmationWindow.Open( UiShopType.Sell, currentItemData.param.id, 0 );
			}

			// The state changes even when there is no confirmationWindow. Cross in Update is then
			// the way back to selectItem.
			SetState( ShopSpecialState.confirmationItem );

			UiShopManager.PlayShopSE( 3 );
		}

		/// <summary>
		/// マテリア交換画面でBackAction押された時.
		/// </summary>
		private void OnPressCircle( bool isPlaySe )
		{
			// Hands focus from the exchange list to the item panel. It calls temp(false) on the
			// current entry and turns shop-wide updating off until OnPressCross turns it back on.
			contentController.CurrentContent.temp (false);

			UiShopManager.IsUpdate = false;

			SetState( ShopSpecialState.selectItem );

			if( isPlaySe )
				UiShopManager.PlayShopSE( 3 );
		}

		/// <summary>
		/// ConfirmationActionに入ったとき.
		/// </summary>
		/// <param name="_isPlaySE">Is p se.</param>
		public void OnPressCross( bool _isPlaySE, bool _isContentType )
		{
			// The switch uses the state from before the press. Update handles Cross in
			// confirmationItem itself, so only other callers reach that case here.
			switch( state )
			{
			// From the item panel, focus goes back to the exchange list and shop updating resumes.
			case ShopSpecialState.selectItem:
				if( contentController )
					contentController.CurrentContent.temp( _isContentType );

				UiShopManager.IsUpdate = true;

				SetState( ShopSpecialState.selectMaterial );
				break;
			// Both confirmations close the dialog, reload the list and refresh the item panel and
			// the count, so these show current data before the state changes.
			case ShopSpecialState.confirmationMaterial:
			case ShopSpecialState.confirmationItem:
				if( confirmationWindow )
					confirmationWindow.Close();

				if( contentController )
				{
					contentController.Reload();
					contentController.CurrentContent.temp( _isContentType );
				}


				if( materiaMaterial )
					materiaMaterial.Setup();

				// This uses the exchange last stored by OnSelectContent or by OnPressContent's
				// IsExchange call.
				if( null != materiaNum )
					materiaNum.SetMateriaNum( currentExchageItem.sellItemId );

                // A sell confirmation reloads currentItemData by its id and returns to the item
                // panel. An exchange confirmation resumes updating and returns to the exchange
                // list.
                if (state == ShopSpecialState.confirmationItem) {
                    SetItemData (currentItemData.param.id);
                    SetState (ShopSpecialState.selectItem);
                } else {
                    UiShopManager.IsUpdate = true;
                    SetState (ShopSpecialState.selectMaterial);
                }
                break;
			}

			if( _isPlaySE )
				UiShopManager.PlayShopSE( 4 );
		}

		/// <summary>
		/// 現在の状態を設定.
		/// </summary>
		/// <param name="_state">State.</param>
		private void SetState( ShopSpecialState _state )
		{
			// Every state change goes through here, so the guide alphas and materiaMaterial's
			// update flag follow state. For example, entering selectItem sets the triangle guide
			// to 0.5 and the circle guide to 1, and turns materiaMaterial updating on.
			state = _state;

			// リソースソート用ボタン.
			if( triangleButton )
				triangleButton.canvasGroup.alpha = ( state == ShopSpecialState.selectMaterial ) ? 1f : 0.5f;

			// 戻る用ボタン.
			if( circleButton )
				circleButton.canvasGroup.alpha = ( state == ShopSpecialState.confirmationMaterial ) ? 0.5f : 1f;


			// The two confirmation states leave materiaMaterial's update flag as it was.
			switch( state )
			{
			case ShopSpecialState.selectMaterial:
				if( null != materiaMaterial )
					materiaMaterial.SetIsUpdate( false );
				break;
			case ShopSpecialState.selectItem:
				if( null != materiaMaterial )
					materiaMaterial.SetIsUpdate( true );
				break;
			}
		}

		/// <summary>
		/// アイテムデータセット.
		/// アイテムを売るときだけ.
		/// </summary>
		/// <param name="_itemId">Item identifier.</param>
		public void SetItemData( int _itemId )
		{
			// An id of zero or below is ignored, and the previous currentItemData stays in place.
			if( _itemId <= 0 )
				return;

			ParameterManager.GetItemData( _itemId, out currentItemData );
		}

		/// <summary>
		/// コンテンツの選択時に各UIに反映.
		/// </summary>
		/// <param name="_exchange">Exchange.</param>
		public void OnSelectContent( ExchangeItemData _exchange )
		{
			// Stores the selection for OnPressContent and OnPressCross. It then gives the entry's
			// sellItemId, and for materiaMaterial also the current shop id, to the three panels.
			currentExchageItem = _exchange;

			// マテリア説明UIに反映.
			if( null != materiaAbout ) 
				materiaAbout.Setup( _exchange.sellItemId );

			// 交換に必要なアイテムUIに反映.
			if( null != materiaMaterial ) 
				materiaMaterial.Setup( _exchange, UiShopManager.currentShopId );

			// マテリア所持数UIに反映.
			if( null != materiaNum ) 
				materiaNum.SetMateriaNum( _exchange.sellItemId );
		}

		/// <summary>
		/// コンテンツからのオペレーションで決定が押された時.
		/// </summary>
		/// <returns><c>true</c>, if press content was oned, <c>false</c> otherwise.</returns>
		public bool OnPressContent()
		{
			// The request is refused with PlayShopSE(4) while an exchange dialog is already open
			// or while GetFreeItemList is empty.
			if( state == ShopSpecialState.confirmationMaterial || SaveDataManager.GetFreeItemList().Count <= 0 )
			{	
				UiShopManager.PlayShopSE( 4 );
				return false;
			}

			if( triangleButton )
				triangleButton.PlayIconAnime();
            
			// Common.IsExchange takes currentExchageItem by ref and can reassign it. The dialog
			// and later refreshes use the value it leaves.
			if( Common.IsExchange( UiShopManager.currentShopId, ref currentExchageItem ) ) 
			{
				// On success, shop updating stops, the state moves to confirmationMaterial and the
				// dialog opens for the entry.
				UiShopManager.IsUpdate = false;

				SetState( ShopSpecialState.confirmationMaterial );

				if( confirmationWindow ) 
				{
					confirmationWindow.SetExchangerItemData( currentExchageItem );
					confirmationWindow.Open( UiShopType.Special, currentExchageItem.sellItemId, 0 );
				}

				contentController.CurrentContent.temp( false );

                return true;
			} 
			else 
			{
                UiShopManager.PlayShopSE( 4 );
				return false;
			}
		}

		#endregion // プライベート関数

		#region コルーチン・個人メソッド

		/// <summary> ウィンドウの生成を依願する </summary>
		/// <returns>The window coroutine.</returns>
		private IEnumerator CreateUiCoroutine() 
		{	
			// Loads each part from resources under parentName in a fixed order, takes the created
			// object's component and initialises it with this window. If a checked load leaves
			// createdUiObj null, the coroutine stops without setting createdUi.
			string parentName = "UiShopSpecialWindow";

			// Cleared so that the null check after the first load passes only if that load set the
			// object.
			createdUiObj = null;

			yield return GameManager.StartIE(CreateUiObjFromResCoroutine ( "ui_shopspec_0001", parentName, null, true, Elvezo.UI_ROOT_TYPE.FRONT));
			if( null == createdUiObj )
				yield break;
			contentController = createdUiObj.gameObject.GetComponent<UiCampContentController>();
			if( null != contentController )
				contentController.InitializeCoroutine(this);

			yield return GameManager.StartIE(CreateCharacterFrame ( "ui_cammat_0003", "ui_shopspec_0002", parentName, UI_ROOT_TYPE.FRONT, string.Empty));
			if( null == createdUiObj )
				yield break;
			// The character frame is placed at its parent's origin.
			createdUiObj.transform.localPosition = Vector3.zero;
			materiaAbout = createdUiObj.gameObject.GetComponent<UiCampMateriaAbout> ();
			if( null != materiaAbout )
				materiaAbout.Init( this );
			
			createdUiObj = null;

			yield return GameManager.StartIE(CreateUiObjFromResCoroutine ( "ui_shopspec_0003", parentName, null, true, Elvezo.UI_ROOT_TYPE.FRONT));
			if( null == createdUiObj )
				yield break;
			materiaNum = createdUiObj.gameObject.GetComponent<UiCampMateriaCommon>();
			if( null != materiaNum )
				materiaNum.Init( this );

			createdUiObj = null;

			yield return GameManager.StartIE(CreateUiObjFromResCoroutine ( "ui_shopspec_0009", parentName, null, true, Elvezo.UI_ROOT_TYPE.FRONT));
			if( null == createdUiObj )
				yield break;
			circleButton = createdUiObj.gameObject.GetComponent<UiButtonGuide>();
			if( null != circleButton )
				circleButton.Initializa();

			createdUiObj = null;

			yield return GameManager.StartIE(CreateUiObjFromResCoroutine ( "ui_shopspec_0007", parentName, null, true, Elvezo.UI_ROOT_TYPE.FRONT));
			if( null == createdUiObj )
				yield break;
			triangleButton = createdUiObj.gameObject.GetComponent<UiButtonGuide>();
			if( null != triangleButton )
				triangleButton.Initializa();
			
			yield return GameManager.StartIE(CreateCharacterFrame ( "ui_shopsell_0009", "ui_shopspec_0004", parentName, UI_ROOT_TYPE.FRONT, string.Empty));
			if( null == createdUiObj )
				yield break;
			materiaMaterial = createdUiObj.gameObject.GetComponent<UiCampMateriaMaterial>();
			if( null != materiaMaterial )
				materiaMaterial.Init_ShopSpecial( this );

			createdUiObj = null;

			yield return GameManager.StartIE(CreateUiObjFromResCoroutine ( "ui_shop_0014", parentName, null, true, Elvezo.UI_ROOT_TYPE.FRONT));
			if( null == createdUiObj )
				yield break;
			confirmationWindow = createdUiObj.gameObject.GetComponent<UiShopConfirmation>();
			if( null != confirmationWindow )
				confirmationWindow.Init( this );
			
			createdUiObj = null;

			// Set last, which releases the wait loop in InitializeCoroutine.
			createdUi = true;
		}

		#endregion // コルーチン・個人メソッド
	}
}
