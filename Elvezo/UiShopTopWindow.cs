/*
 * Builds the shop's top menu of five buttons in two columns: Sell, Chack and Speak at indices 0-2,
 * and Buy and Speak at 3-4. UiShopTopWindow creates or wires the buttons and links each column
 * into a vertical loop. When it opens, it shows one column according to
 * UiShopManager.CurrentShopType and focuses the button that matches the last pressed type. Each
 * UiShopTopButton sets its label through ToJapanes and plays a cursor animation while selected. On
 * press it records its type in UiShopManager, then opens the window given by ToShopType or starts
 * GuiManager.ShopSpeck for Speak.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MoveDirection = Elvezo.UiChoices.MoveDirection;

namespace Elvezo
{
	public static class ShopButtonTypeExt 
	{
		/// <summary> 日本語への変換拡張メソッド </summary>
		public static string ToJapanes( this UiShopTopButton.ShopButtonType _type )
		{
			// Each type has a fixed message key. None has no case and returns temp unchanged.
			string temp = string.Empty;
			switch( _type )
			{
			case UiShopTopButton.ShopButtonType.Chack:
				ParameterManager.GetUIMessageData( "SHOP10", out temp );
				break;
			case UiShopTopButton.ShopButtonType.Buy:
				ParameterManager.GetUIMessageData( "SHOP12", out temp );
				break;
			case UiShopTopButton.ShopButtonType.Sell:
				ParameterManager.GetUIMessageData( "SHOP11", out temp );
				break;
			case UiShopTopButton.ShopButtonType.Speak:
				ParameterManager.GetUIMessageData( "SHOP13", out temp );
				break;
			}
			return temp;
		}

		/// <summary> 各種ウィンドウのタイプが取得できる拡張メソッド </summary>
		public static UiShopType ToShopType( this UiShopTopButton.ShopButtonType _type )
		{
			// Speak and None have no window of their own and map to UiShopType.None. Chack maps to
			// the Special window.
			switch( _type )
			{
			case UiShopTopButton.ShopButtonType.Chack:
				return UiShopType.Special;
			case UiShopTopButton.ShopButtonType.Buy:
				return UiShopType.Buy;
			case UiShopTopButton.ShopButtonType.Sell:
				return UiShopType.Sell;
			}
			return UiShopType.None;
		}
	}

	public class UiShopTopButton : UiShopChoices 
	{
		public enum ShopButtonType
		{
			None = 0,
			Chack,
			Buy,
			Sell,
			Speak,
		}

		[SerializeField]
		private UnityEngine.UI.Text btnText;

		[SerializeField]
		private Animator cursorAnime;

		/// <summary>
		/// Set by Init. It drives the label, the window opened on press and the value stored in
		/// UiShopManager.CurrentShopButtonType.
		/// </summary>
		private ShopButtonType buttonType = ShopButtonType.None;

		/// <summary>
		/// Stores the window as both shopTopWindow and mainUiBase, sets the label and then runs the
		/// private Init.
		/// </summary>
		public void Init( UiShopTopWindow mainWin , ShopButtonType _type)
		{
			shopTopWindow = mainWin;
			mainUiBase  = mainWin;

			buttonType = _type;
			if( null != btnText )
				btnText.text = buttonType.ToJapanes ();

			Init ();
		}

		private void Init()
		{
			// The cursor starts hidden and disabled until the button is selected.
			if (cursorAnime != null) 
			{
				cursorAnime.enabled = false;
				cursorAnime.gameObject.SetActive (false);
			}

			// The select and press handlers are registered before base.Initialize.
			AddOnSelect( SelectLogic );
			AddOnPress( PressLogic );

			base.Initialize();
		}

		/// <summary>
		/// 選択された時のロジック.
		/// </summary>
		/// <param name="flag">If set to <c>true</c> flag.</param>
		private void SelectLogic( bool flag,bool isPlaySe )
		{
			// On select, the cursor object is shown and plays the first cursor animation. On
			// deselect, only the object is hidden and the Animator stays enabled.
			if( flag ) 
			{
				if( isPlaySe )
					UiShopManager.PlayShopSE( 2 );

				if( null != cursorAnime ) {
					cursorAnime.gameObject.SetActive( true );
					cursorAnime.enabled = true;
					cursorAnime.Play (ANIME_NAME_CURSOR01);
				}
			} 
			else 
			{
				if ( null != cursorAnime )
					cursorAnime.gameObject.SetActive( false );
			}
		}

		/// <summary>
		/// 決定されたときの時のロジック.
		/// </summary>
		private void PressLogic( bool isPlaySe )
		{
			// A press is ignored while the shop is not showing or a fade is running, and no type
			// is recorded.
			if( !UiShopManager.IsShowing || UiShopManager.IsFade )
				return ;
			
			// ボタンの状態を保持する.
			UiShopManager.CurrentShopButtonType = buttonType;

			// The type is already recorded, so OpenFront can refocus this button when the top menu
			// reopens. The default case returns before the cursor, effect and sound, so None does
			// nothing visible.
			switch( buttonType ) 
			{
			case ShopButtonType.Chack:
			case ShopButtonType.Buy:
			case ShopButtonType.Sell:
				UiShopManager.OpenWindow( buttonType.ToShopType () );
				break;
			case ShopButtonType.Speak:
				GameManager.StartIE (GuiManager.ShopSpeck ());
				break;
			default:
				return;
			}

			// After a dispatch, the cursor switches to the second animation and a decide effect
			// plays at this button.
			if( null != cursorAnime)
			{
				cursorAnime.gameObject.SetActive(true);
				cursorAnime.enabled = true;
				cursorAnime.Play (ANIME_NAME_CURSOR02);
			}

			GuiManager.PlayEffect (UiEffect.Decide, rectTransform, Vector2.zero);

			// This press sound goes through UiCampManager.PlayCampSE, not PlayShopSE.
			if( isPlaySe )
				UiCampManager.PlayCampSE( 3 );
		}
	}

	public class UiShopTopWindow : UiShopWindow 
	{
		/// <summary>
		/// Indices 0-2 form the upper column and 3-4 the lower one. The setup and OpenFront index
		/// all five, so the array needs at least five entries.
		/// </summary>
		[SerializeField]
		private UiShopTopButton[] buttons = new UiShopTopButton[ 5 ];

		public override IEnumerator InitializeCoroutine() 
		{
			if (createdUi)
				yield break;

			CheckProcessingTime( MyShopType.ToString() );

			// An empty array or a missing first button means the buttons are created from
			// resources. The array is regrown to five first so that CreateUiCoroutine can fill
			// indices 0-4.
			if( buttons.Length <= 0||null == buttons[ 0 ] )
			{
				if( buttons.Length < 5 )
					buttons = new UiShopTopButton[ 5 ];
				GameManager.StartIE(CreateUiCoroutine());
			}
			else
			{
				// Inspector-assigned buttons get the same types and navigation as in
				// CreateUiCoroutine, so all five entries must be set.
				buttons[ 0 ].Init( this,UiShopTopButton.ShopButtonType.Sell );
				buttons[ 1 ].Init( this,UiShopTopButton.ShopButtonType.Chack );
				buttons[ 2 ].Init( this,UiShopTopButton.ShopButtonType.Speak );
				buttons[ 3 ].Init( this,UiShopTopButton.ShopButtonType.Buy );
				buttons[ 4 ].Init( this,UiShopTopButton.ShopButtonType.Speak );

				// Links neighbours in the upper column: i=1 joins buttons 0 and 1, and i=2 joins 1
				// and 2. i=0 is skipped because it has no predecessor.
				for( int i = 0; i < 3; i++ )
				{
					if( i == 0 )
						continue;
					buttons[ i-1 ].SetMoveDirectionChoices( MoveDirection.DOWN, buttons[ i ] );
					buttons[ i ].SetMoveDirectionChoices( MoveDirection.UP, buttons[ i-1 ] );
				}

				// Wraps the column, so UP from index 0 reaches index 2 and DOWN from index 2
				// reaches index 0.
				buttons[ 0 ].SetMoveDirectionChoices( MoveDirection.UP, buttons[ 2 ] );
				buttons[ 2 ].SetMoveDirectionChoices( MoveDirection.DOWN, buttons[ 0 ] );

				buttons[ 0 ].IsHighest = true;
				buttons[ 2 ].IsLowest = true;


				// Same pattern for the lower column, where only i=4 links buttons 3 and 4.
				for( int i = 3; i < 5; i++ )
				{
					if( i == 3 )
						continue;
					buttons[ i-1 ].SetMoveDirectionChoices( MoveDirection.DOWN, buttons[ i ] );
					buttons[ i ].SetMoveDirectionChoices( MoveDirection.UP, buttons[ i-1 ] );
				}

				// With only two buttons, the wrap links mean UP and DOWN from either lower button
				// both reach the other.
				buttons[ 3 ].SetMoveDirectionChoices( MoveDirection.UP, buttons[ 4 ] );
				buttons[ 4 ].SetMoveDirectionChoices( MoveDirection.DOWN, buttons[ 3 ] );

				buttons[ 3 ].IsHighest = true;
				buttons[ 4 ].IsLowest = true;

				createdUiObj = null;

				createdUi = true;
			}

			// Waits one frame at a time until the buttons exist, then registers OpenFront.
			while (!createdUi) 
			{
				yield return new WaitForEndOfFrame();
			}


			AddOpenFunction( OpenFront, true );
			CheckProcessingTime( MyShopType.ToString() );
			yield return GameManager.StartIE (base.InitializeCoroutine());
		}

		public void OpenFront()
		{
			// mainChoicesがあったら抑制を解く.
			if( null != mainChoices ) {
				// The previously focused button is deselected without sound before focus is
				// reassigned.
				mainChoices.IsSelect = false;
				mainChoices.OnSelect( false, false );
			}

			// ITEM, COOKING and ACCESSORY shops show the lower column, and KINGDOM_MAGIC shows the
			// upper one. Focus goes to the button for the last pressed type, or else to the
			// column's first button; for example, returning from Buy in an ITEM shop focuses
			// buttons[3]. Other shop types keep the previous mainChoices.
			switch( UiShopManager.CurrentShopType )
			{
			case SHOP_TYPE.ITEM:
			case SHOP_TYPE.COOKING:
			case SHOP_TYPE.ACCESSORY:
				// 下段を表示.
				for( int i = 0; i < buttons.Length; i++ )
					buttons[ i ].SetActive( i > 2 );

				switch( UiShopManager.CurrentShopButtonType ) 
				{
				case UiShopTopButton.ShopButtonType.Buy:
					mainChoices = buttons[ 3 ];
					break;
				case UiShopTopButton.ShopButtonType.Speak:
					mainChoices = buttons[ 4 ];
					break;
				default:
					mainChoices = buttons[ 3 ];
					break;
				}
				break;
			case SHOP_TYPE.KINGDOM_MAGIC:
				// 上段を表示.
				for( int i = 0; i < buttons.Length; i++ )
					buttons[ i ].SetActive( i <= 2 );

				switch( UiShopManager.CurrentShopButtonType ) 
				{
				case UiShopTopButton.ShopButtonType.Sell:
					mainChoices = buttons[ 0 ];
					break;
				case UiShopTopButton.ShopButtonType.Chack:
					mainChoices = buttons[ 1 ];
					break;
				case UiShopTopButton.ShopButtonType.Speak:
					mainChoices = buttons[ 2 ];
					break;
				default:
					mainChoices = buttons[ 0 ];
					break;
				}
				break;
			}

			// The new focus is selected with isPlaySe false, so no select sound plays.
			mainChoices.IsSelect = true;
			mainChoices.OnSelect( true, false );
		}

		/// <summary> ウィンドウを作成・初期化処理する </summary>
		private IEnumerator CreateUiCoroutine() 
		{
			// Every button uses the same outer frame resource with a different inner one and is
			// initialised right after loading, so indices and types match the inspector path.
			string parentName = "UiShopTopWindow";

			yield return GameManager.StartIE(CreateCharacterFrame ( "ui_shop_0002", "ui_shop_0002_01", parentName, UI_ROOT_TYPE.FRONT, string.Empty));
			buttons[ 0 ] = createdUiObj.gameObject.GetComponent<UiShopTopButton>();
			buttons[ 0 ].Init( this,UiShopTopButton.ShopButtonType.Sell );

			yield return GameManager.StartIE(CreateCharacterFrame ( "ui_shop_0002", "ui_shop_0002_02", parentName, UI_ROOT_TYPE.FRONT, string.Empty));
			buttons[ 1 ] = createdUiObj.gameObject.GetComponent<UiShopTopButton>();
			buttons[ 1 ].Init( this,UiShopTopButton.ShopButtonType.Chack );

			yield return GameManager.StartIE(CreateCharacterFrame ( "ui_shop_0002", "ui_shop_0002_03", parentName, UI_ROOT_TYPE.FRONT, string.Empty));
			buttons[ 2 ] = createdUiObj.gameObject.GetComponent<UiShopTopButton>();
			buttons[ 2 ].Init( this,UiShopTopButton.ShopButtonType.Speak );


			yield return GameManager.StartIE(CreateCharacterFrame ( "ui_shop_0002", "ui_shop_0002_04", parentName, UI_ROOT_TYPE.FRONT, string.Empty));
			buttons[ 3 ] = createdUiObj.gameObject.GetComponent<UiShopTopButton>();
			buttons[ 3 ].Init( this,UiShopTopButton.ShopButtonType.Buy );

			yield return GameManager.StartIE(CreateCharacterFrame ( "ui_shop_0002", "ui_shop_0002_05", parentName, UI_ROOT_TYPE.FRONT, string.Empty));
			buttons[ 4 ] = createdUiObj.gameObject.GetComponent<UiShopTopButton>();
			buttons[ 4 ].Init( this,UiShopTopButton.ShopButtonType.Speak );

			for( int i = 0; i < 3; i++ )
			{
				if( i == 0 )
					continue;
				buttons[ i-1 ].SetMoveDirectionChoices( MoveDirection.DOWN, buttons[ i ] );
				buttons[ i ].SetMoveDirectionChoices( MoveDirection.UP, buttons[ i-1 ] );
			}

			buttons[ 0 ].SetMoveDirectionChoices( MoveDirection.UP, buttons[ 2 ] );
			buttons[ 2 ].SetMoveDirectionChoices( MoveDirection.DOWN, buttons[ 0 ] );

			buttons[ 0 ].IsHighest = true;
			buttons[ 2 ].IsLowest = true;


			for( int i = 3; i < 5; i++ )
			{
				if( i == 3 )
					continue;
				buttons[ i-1 ].SetMoveDirectionChoices( MoveDirection.DOWN, buttons[ i ] );
				buttons[ i ].SetMoveDirectionChoices( MoveDirection.UP, buttons[ i-1 ] );
			}

			buttons[ 3 ].SetMoveDirectionChoices( MoveDirection.UP, buttons[ 4 ] );
			buttons[ 4 ].SetMoveDirectionChoices( MoveDirection.DOWN, buttons[ 3 ] );

			buttons[ 3 ].IsHighest = true;
			buttons[ 4 ].IsLowest = true;

			// createdUi is set last, which releases the wait loop in InitializeCoroutine.
			createdUiObj = null;

			createdUi = true;
		}
	}

}
