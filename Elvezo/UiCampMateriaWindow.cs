/*
 * Runs the camp menu screen where a party character's materia slots are viewed, filled, emptied
 * and renamed. Update sends input to one of three list controllers, chosen by currentSelectType:
 * the equipment slot list, the accessory slot list or the materia list. The two slot lists call
 * back into OnSelectTop and OnSelectUnder to pass the cursor between them. PressContent switches
 * from a slot list to the materia list, and applying a materia returns to the slot list.
 * tempSelectType remembers which slot list to go back to when the materia list is left by Cross,
 * by PressContent or by SetContents. Square and the apply step of PressContent depend on
 * currentParameter, which only SetContents fills and OpenFront clears.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Elvezo
{
	/// <summary>
	/// マテリアウィンドウ
	/// </summary>
	public class UiCampMateriaWindow : UiCampWindow
	{
		//	このウィンドウの操作状態
		public enum SelectType
		{
			/// <summary>
			/// While the state is Wait, Update returns before any input is read.
			/// </summary>
			Wait,		//	待機
			Mine,		//	装備
			Acce,		//	アクセサリ
			Materia,	//	マテリア
		}

		[SerializeField] private UiCampTabController tabController = null;			//	タブコントローラ

		[SerializeField] private UiCampContentController myMateriaList = null;		//	装備リスト
		[SerializeField] private UiCampContentController accessoriesList = null;	//	アクセサリリスト
		[SerializeField] private UiCampContentController contentController = null;	//	マテリアリスト
		
		/// <summary>
		/// Shows the slot pressed in PressContent. OnKeyBoardClose refreshes it again after a
		/// rename.
		/// </summary>
		[SerializeField] private UiCampMateriaCommon selectMateria = null;			//	選択中の装備(外す)

		[SerializeField] private UiCampCharaChoices character = null;				//	キャラクター

		[SerializeField] private UiButtonGuide squareButtonGuide = null;			//	□ボタン
		[SerializeField] private UiButtonGuide triangleButtonGuide = null;			//	△ボタン

		[SerializeField] private UiCampMateriaAbout materiaAbout01 = null;			//	マテリア説明01
		[SerializeField] private UiCampMateriaAbout materiaAbout02 = null;			//	マテリア説明02
		[SerializeField] private UiCampMateriaAbout materiaAbout03 = null;			//	マテリア説明03

		[SerializeField] private UiCampCommonChoices blankWindow = null;			//	未選択用ウィンドウ(装備_左側)
		[SerializeField] private UiCampCommonChoices blankWindow02 = null;			//	未選択用ウィンドウ(装備_右側)

		/// <summary>
		/// Only SetContents sets this and OpenFront clears it. While it is null, the next
		/// SetContents takes the different-character path even for the same character, and Square
		/// does nothing.
		/// </summary>
		private CharacterParameter currentParameter = null;							//	選択中のパーティーキャラクターのパラメータ情報
		private ItemData currentItemData = null;									//	対応アイテムのデータ
		/// <summary>
		/// Unique ID of the item last highlighted in either slot list. Triangle and OnKeyBoardClose
		/// use it outside the Materia state.
		/// </summary>
		private int currentUniqueId = 0;											//	対応アイテムのユニークID
		/// <summary>
		/// Unique ID of the item last highlighted in the materia list. Rename uses it only while
		/// the state is Materia.
		/// </summary>
		private int currentUniqueId02 = 0;											//	対応アイテムのユニークID
		/// <summary>
		/// Slot index passed to CharacterParameter.SetMateria. OnSelectMateria writes it for
		/// slot-list highlights and PressContent writes it when a slot is pressed, but materia-list
		/// highlights never do, so applying a materia still targets the pressed slot.
		/// </summary>
		private int selectIndex = 0;												//	選んだ装備品のインデックス
		/// <summary>
		/// Slot type of the pressed slot. The materia list is filled for this type, and
		/// PressContent rejects a materia of a different type unless this is SLOT_TYPE_MULTI.
		/// </summary>
		private SLOT_TYPE selectSlotType;											//	選んだ装備品のスロットタイプ
		private int selectUniqueId = 0;												//	選んだ装備品のユニークID

		//	現在の状態
		private SelectType currentSelectType = SelectType.Mine;
		/// <summary>
		/// The slot list to return to after the materia list closes. Only PressContent, which saves
		/// currentSelectType here before entering Materia, and the different-character reset in
		/// SetContents write it. OnSelectTop and OnSelectUnder change currentSelectType only.
		/// </summary>
		private SelectType tempSelectType = SelectType.Mine;

		/// <summary>
		/// 現在の選択しているリストのインデックス
		/// </summary>
		public int CurrentSelectIndex { get { return selectIndex; } }

		/// <summary>
		/// 操作関連の処理更新
		/// フロントUIからのみ実行
		/// </summary>
		public override void Update()
		{
			//	操作受付状態でなければ処理を抜ける
			if ( currentSelectType == SelectType.Wait ||
				GuiManager.IsShowingMessageWindow == true ||
				GuiManager.IsShowingSelectMessage == true )
			{
				// The Wait state and any open modal message window block all input, tab switching
				// included.
				return;
			}

			//	メイン操作状態でなければ処理を抜ける
			if ( IsMainOperation == false ||
				UiCampManager.IsFade == true )
			{
				// Both of these flags come from outside this class. While either one blocks, no
				// list receives key input.
				return;
			}

			//	キーボード関連の更新処理
			switch ( currentSelectType )
			{
				case SelectType.Mine:
					//	装備リスト更新
					if ( myMateriaList != null )
					{
						// Only the list that matches the current state is updated, so the other
						// lists keep their cursor but take no input.
						myMateriaList.Update_ContentList();
					}
					break;

				case SelectType.Acce:
					//	アクセサリリスト更新
					if ( accessoriesList != null )
					{
						accessoriesList.Update_ContentList();
					}
					break;

				case SelectType.Materia:
					//	マテリアリスト更新
					if ( contentController != null )
					{
						// This method reacts to Cross only in the Materia state, and not while
						// name input is open.
						contentController.Update_ContentList();
					}

					//	Xボタンを押したら、元の状態に戻す
					if ( GuiManager.IsInputName == false &&
						InputManager.GetButtonDown( "Cross" ) == true )
					{
						//	キャンセル音
						UiCampManager.PlayCampSE( 4 );
						// Called without the update flag, so OnPressCross also resets the blank
						// windows through SetBlankWindow(false).
						OnPressCross();
					}
					break;
			}

			//	□ボタンが押されたかどうか
			if ( InputManager.GetButtonDown( "Square" ) == true )
			{
				// Square and Triangle are read in every active state, after this frame's list
				// update. Each handler uses currentSelectType to decide what the press means.
				OnPressSquare();
			}

			//	△ボタンが押されたかどうか
			if ( InputManager.GetButtonDown( "Triangle" ) == true )
			{
				OnPressTriangle();
			}

			//	タブ操作を受け付ける場合
			if ( tabController != null &&
				tabController.IsTabControl == true )
			{
				// Tab switching goes to the base Update only while the tab controller accepts it.
				// Without a tab controller, tabs never change here.
				base.Update();
			}
		}

		/// <summary>
		/// UI初期化コルーチン
		/// 一度のみの通り道
		/// </summary>
		public override IEnumerator InitializeCoroutine()
		{
			//	すでに初期化が終わっている場合は処理を抜ける
			if ( createdUi == true )
			{
				// Once the UI exists, a second call also skips callback registration, the hiding
				// of the blank windows and materia list, and the base initialization.
				yield break;
			}

			//	処理負荷検証
			CheckProcessingTime( MyCampType.ToJapanese() );

			//	リソースからウィンドウのUIを取得する
			if ( myMateriaList == null )
			{
				//	ここでウィンドウを作成する
				GameManager.StartIE( CreateUiCoroutine() );
			}

			//	UI生成済みである場合
			else
			{
				//	以下生成
				//	装備リスト
				if ( myMateriaList != null )
				{
					// Serialized references take this branch. Each part gets the same setup call
					// that CreateUiCoroutine makes after loading it, and only the tab setup is
					// awaited.
					myMateriaList.InitializeCoroutine( this );
				}

				//	アクセサリリスト
				if ( accessoriesList != null )
				{
					accessoriesList.InitializeCoroutine( this );
				}

				//	タブ
				if ( tabController != null )
				{
					yield return GameManager.StartIE( tabController.InitializeCoroutine( this, 7 ) );
				}

				//	キャラクター画像
				if ( character != null )
				{
					character.Init( this );
				}

				//	□ボタン
				if ( squareButtonGuide != null )
				{
					squareButtonGuide.Initializa();
				}

				//	△ボタン
				if ( triangleButtonGuide != null )
				{
					triangleButtonGuide.Initializa();
				}

				//	マテリア説明01
				if ( materiaAbout01 != null )
				{
					materiaAbout01.Init( this );
				}

				//	マテリア説明02
				if ( materiaAbout02 != null )
				{
					materiaAbout02.Init( this );
				}

				//	マテリア説明03
				if ( materiaAbout03 != null )
				{
					materiaAbout03.Init( this );
				}

				//	選択中の装備(外す)
				if ( selectMateria != null )
				{
					selectMateria.Init( this );
				}

				//	マテリアリスト
				if ( contentController != null )
				{
					contentController.InitializeCoroutine( this );
				}

				//	未選択用ウィンドウ
				if ( blankWindow != null )
				{
					blankWindow.Init( this );
				}

				//	未選択用ウィンドウ(右)
				if ( blankWindow02 != null )
				{
					blankWindow02.Init( this );
				}

				//	UnityEngineのオブジェクトはnull代入しないと駄目
				createdUiObj = null;
				// Setting createdUi here lets the waiting loop below pass at once for this branch.
				createdUi = true;
			}
			//	生成処理が終了するまで待機
			while ( createdUi == false )
			{
				// On the creation branch, CreateUiCoroutine runs on its own and sets createdUi at
				// its end. This loop checks once per frame until then.
				yield return new WaitForEndOfFrame();
			}

			//	初期化済みでない場合
			if ( isInitialize == false )
			{
				//	このウィンドウの開く時の処理を追加
				AddOpenFunction( OpenFront, true );
				// Guarded by isInitialize. Front and behind open and close handlers are paired
				// here with the true and false flags.
				AddOpenFunction( OpenBehind, false );

				//	このウィンドウの閉じる時の処理を追加
				AddCloseFunction( CloseFront, true );
				AddCloseFunction( CloseBehind, false );

				//	コンテンツ初期化
				if ( myMateriaList != null )
				{
					//	装備リスト
					myMateriaList.SetOnSelectTopContent( OnSelectTop );
					// Both slot lists share the same two callbacks. The handlers read
					// currentSelectType to decide which list hands the cursor to which.
					myMateriaList.SetOnSelectUnderContent( OnSelectUnder );
				}
				if ( accessoriesList != null )
				{
					//	アクセサリリスト
					accessoriesList.SetOnSelectTopContent( OnSelectTop );
					accessoriesList.SetOnSelectUnderContent( OnSelectUnder );
				}
			}

			//	未選択用窓表示OFF
			if ( blankWindow != null )
			{
				// Each pass ends with both blank windows and the materia list hidden. SetContents
				// later shows the right blank window through SetBlankWindow(false).
				blankWindow.SetActive( false );
			}

			//	未選択用窓表示OFF
			if ( blankWindow02 != null )
			{
				blankWindow02.SetActive( false );
			}

			//	リストコンテンツ非表示
			if ( contentController != null )
			{
				contentController.SetActive( false );
			}

			//	処理負荷検証
			CheckProcessingTime( MyCampType.ToJapanese() );

			//	基底処理を実行
			yield return GameManager.StartIE( base.InitializeCoroutine() );
		}

		/// <summary>
		/// 開く時の処理
		/// </summary>
		private void OpenFront()
		{
			//	現在のキャラクターのパラメータ情報を未設定
			currentParameter	= null;

			//	タブ初期位置を設定
			if ( tabController != null )
			{
				// Because currentParameter was cleared just above, the next SetContents call
				// rebuilds everything and starts on the equipment slot list, even for the
				// character shown last time.
				tabController.Reset();
			}
		}

		/// <summary>
		/// 開く時の処理
		/// </summary>
		private void OpenBehind()
		{
		}

		/// <summary>
		/// 閉じる時の処理
		/// </summary>
		private void CloseFront()
		{
		}

		/// <summary>
		/// 閉じる時の処理
		/// </summary>
		private void CloseBehind()
		{
		}

		/// <summary>
		/// 未選択用ウィンドウ表示の変更
		/// </summary>
		public void SetBlankWindow( bool active )
		{
			//	未選択用窓(左)
			if ( blankWindow != null )
			{
				// The two blank windows are set opposite to each other. True shows the left one
				// and hides the right one; false hides the left one and shows the right one. The
				// materia list is hidden only on true, and only when the left blank window exists.
				blankWindow.SetActive( active );

				//	表示
				if ( active == true )
				{
					if ( contentController != null )
					{
						contentController.SetActive( !active );
					}
				}
			}

			//	未選択用窓(右)
			if ( blankWindow02 != null )
			{
				blankWindow02.SetActive( !active );
			}
		}

		/// <summary>
		/// ボタン表示変更
		/// </summary>
		/// <param name="_textId"></param>
		/// <param name="_button"></param>
		private void SetButtonText( string _textId, ref UiButtonGuide _button )
		{
			//	ボタンがnullなら、処理を抜ける
			if ( _button == null )
			{
				return;
			}

			//	テキスト取得
			string text;
			// The text is looked up by message ID. The ref parameter lets the serialized field
			// itself be passed, and the method changes only the object it refers to.
			ParameterManager.GetUIMessageData( _textId, out text );

			//	セット
			_button.SetText( text );
		}

		/// <summary>
		/// パーティキャラクターの更新処理
		/// ウィンドウを更新する必要がない場合はこの関数は呼ばれない
		/// </summary>
		/// <param name="param"></param>
		public void SetContents( CharacterParameter param )
		{
			//	nullなら、そのまま処理を抜ける
			if ( param == null )
			{
				// A null parameter changes nothing, the current state included.
				return;
			}

			//	マテリア切り替え中なら、画面を戻す
			if ( currentSelectType == SelectType.Materia )
			{
				// Passing true leaves the blank windows to SetBlankWindow below. Before the
				// character comparison, the call restores currentSelectType from tempSelectType.
				OnPressCross( true );
			}

			//	左側表示
			SetBlankWindow( false );


			//	同じキャラクターならリセット
			if ( currentParameter != null &&
				currentParameter.CharaId == param.CharaId )
			{
				//	装備リスト
				if ( myMateriaList != null )
				{
					// Same character: both lists are refilled with the Center state and restarted.
					// Only the list for tempSelectType gets input, so applying a materia lands
					// back on the slot list the player came from.
					myMateriaList.SetContents( currentParameter, UiCampContentController.ContentState.Center );
					myMateriaList.Restart();
				}
				//	アクセサリリスト
				if ( accessoriesList != null )
				{
					accessoriesList.SetContents( currentParameter, UiCampContentController.ContentState.Center );
					accessoriesList.Restart();
				}

				//	前回の状態に合わせて
				switch ( tempSelectType )
				{
					case SelectType.Mine:
						//	装備リスト
						if ( myMateriaList != null )
						{
							myMateriaList.IsEnable = true;
						}
						//	アクセサリリスト
						if ( accessoriesList != null )
						{
							accessoriesList.IsEnable = false;
						}
						break;

					case SelectType.Acce:
						//	装備リスト
						if ( myMateriaList != null )
						{
							myMateriaList.IsEnable = false;
						}
						//	アクセサリリスト
						if ( accessoriesList != null )
						{
							accessoriesList.IsEnable = true;
						}
						break;
				}

				//	マテリアリスト
				if ( contentController != null )
				{
					contentController.IsEnable = false;
				}

				//	状態を戻す
				currentSelectType = tempSelectType;
			}

			//	違うキャラクターなら再初期化
			else
			{
				//	このウィンドウ自体は再利用される可能性がある
				//	最初の状態は
				//	装備品操作の状態にしておく
				currentSelectType = SelectType.Mine;

				//	前回の処理状態を装備品操作に戻す
				tempSelectType = currentSelectType;


				//	パラメータ保存
				currentParameter = param;

				//	キャラクター変更
				if ( character != null )
				{
					character.SetParameter( currentParameter );
				}


				//	リストの内容を設定
				switch ( currentSelectType )
				{
					case SelectType.Mine:
					case SelectType.Acce:
						//	装備リスト
						if ( myMateriaList != null )
						{
							myMateriaList.SetContents( currentParameter, UiCampContentController.ContentState.Up );
						}
						//	アクセサリリスト
						if ( accessoriesList != null )
						{
							// Different character: the state resets to the equipment slot list and
							// contents are laid out with the Up state. The accessory list is then
							// placed from the equipment list's anchored y position so the two line
							// up.
							accessoriesList.SetContents( currentParameter, UiCampContentController.ContentState.Up );

							//	装備リストに合わせて位置を調整
							accessoriesList.SetPosition_Material_Acce( myMateriaList.rectTransform.anchoredPosition.y );
						}
						break;

					case SelectType.Materia:
						//	ここには来ない
						break;
				}

				//	装備リスト
				if ( myMateriaList != null )
				{
					myMateriaList.IsEnable = true;
				}
				//	アクセサリリスト
				if ( accessoriesList != null )
				{
					accessoriesList.IsEnable = false;
				}
				//	マテリアリスト
				if ( contentController != null )
				{
					contentController.IsEnable = false;
				}

				//	ボタンの変更
				SetButtonText( "EQUIP41", ref squareButtonGuide );
				// EQUIP41 and EQUIP40 are the texts used in the slot-list states. PressContent
				// switches Square to EQUIP42 while the materia list is open.
				SetButtonText( "EQUIP40", ref triangleButtonGuide );
			}
		}

		/// <summary>
		/// コンテンツを選択時に
		/// </summary>
		public void OnSelectMateria( CampType _campType, ItemData _item, int _uniqueId, int _index )
		{
			// A highlight is ignored unless it comes from the list that matches the current state.
			// For example, a Materia_acce highlight that arrives while the state is Mine returns
			// here without touching any field. CampType values not listed here fall through and
			// are processed.
			switch ( _campType )
			{
				case CampType.Materia_mine:
					//	装備品操作ではない場合
					if ( currentSelectType != SelectType.Mine )
					{
						return;
					}
					break;

				case CampType.Materia_acce:
					//	アクセサリ操作ではない場合
					if ( currentSelectType != SelectType.Acce )
					{
						return;
					}
					break;

				case CampType.Materia:
					//	マテリア操作ではない場合
					if ( currentSelectType != SelectType.Materia )
					{
						return;
					}
					break;
			}

			//	マテリアは状態を覚えない
			if ( _campType != CampType.Materia )
			{
				//	選んだ時のインデックスを保存
				selectIndex = _index;
			}
			// Both branches share currentItemData, which Triangle uses for the name prompt. The
			// unique ID is kept in separate fields so that rename finds the right owned item in
			// each state.
			if ( currentSelectType != SelectType.Materia )
			{
				//	対応アイテム保存
				currentItemData = _item;

				//	対応アイテムのユニークID
				currentUniqueId = _uniqueId;
			}
			else
			{
				//	対応アイテム保存
				currentItemData = _item;

				//	対応アイテムのユニークID
				currentUniqueId02 = _uniqueId;
			}


			//	nullの場合
			if ( _item == null )
			{
				//	未選択窓
				if ( blankWindow02 != null )
				{
					// For an empty highlight, the right blank window replaces the three
					// description windows. In the Materia state it is turned off again just below,
					// which leaves the right side empty.
					blankWindow02.SetActive( true );
				}

				//	マテリア説明窓
				if ( materiaAbout01 != null )
				{
					materiaAbout01.SetActive( false );
				}

				//	マテリア説明窓
				if ( materiaAbout02 != null )
				{
					materiaAbout02.SetActive( false );
				}

				//	マテリア説明窓
				if ( materiaAbout03 != null )
				{
					materiaAbout03.SetActive( false );
				}

				//	未選択窓
				if ( currentSelectType == SelectType.Materia )
				{
					//	未選択窓
					if ( blankWindow02 != null )
					{
						blankWindow02.SetActive( false );
					}
				}
			}

			//	設定されている場合
			else
			{
				//	未選択窓
				if ( blankWindow02 != null )
				{
					blankWindow02.SetActive( false );
				}

				//	マテリア説明窓
				if ( materiaAbout01 != null )
				{
					materiaAbout01.SetActive( true );
					// All three description windows are shown and given the same item and unique
					// ID.
					materiaAbout01.Setup( _item, _uniqueId );
				}

				//	マテリア説明窓
				if ( materiaAbout02 != null )
				{
					materiaAbout02.SetActive( true );
					materiaAbout02.Setup( _item, _uniqueId );
				}

				//	マテリア説明窓
				if ( materiaAbout03 != null )
				{
					materiaAbout03.SetActive( true );
					materiaAbout03.Setup( _item, _uniqueId );
				}
			}
		}

		/// <summary>
		/// アイテムが選択された時の処理
		/// </summary>
		/// <param name="_index"></param>
		public bool PressContent( int _index, int _uniqueId, SLOT_TYPE _type )
		{
			//	現在の操作状態に応じて処理
			switch ( currentSelectType )
			{
				// Pressing a slot stops input through UiCampManager.IsUpdate until OnPressCross or
				// OnPressTriangleDelegate turns it back on. It keeps the slot's index, type and
				// ID, and hides the slot lists in favour of the materia list filtered by that slot
				// type.
				case SelectType.Mine:
				case SelectType.Acce:
					//	アイテム選択中は操作を受け付けない
					UiCampManager.IsUpdate = false;

					//	アイテム選択に切り替え
					tempSelectType = currentSelectType;
					currentSelectType = SelectType.Materia;


					//	ボタンの変更
					SetButtonText( "EQUIP42", ref squareButtonGuide );
					SetButtonText( "EQUIP40", ref triangleButtonGuide );


					//	選んだ時のインデックス保存
					selectIndex = _index;

					//	選んだ装備品のスロットタイプ
					selectSlotType = _type;

					//	選んだ装備品のユニークID
					selectUniqueId = _uniqueId;

					//	選択中の装備(外す)
					if ( selectMateria != null )
					{
						selectMateria.SetMateria( selectUniqueId, selectSlotType, false );
					}

					//	元のコンテンツ表示OFF
					if ( myMateriaList != null )
					{
						myMateriaList.SetActive( false );
					}
					//	元のコンテンツ表示OFF
					if ( accessoriesList != null )
					{
						accessoriesList.SetActive( false );
					}

					//	マテリアリスト表示ON
					if ( contentController != null )
					{
						contentController.IsEnable = true;
						contentController.SetActive( true );
						contentController.SetContents( currentParameter, selectSlotType, UiCampContentController.ContentState.Up );
					}
					break;


				// Applying: when selectSlotType is SLOT_TYPE_MULTI, any materia type is accepted;
				// otherwise a different type returns false and nothing changes. On success the ID
				// is narrowed to short and stored at selectIndex, and stats are recalculated.
				// SetContents then sees the Materia state and the same character, so it calls
				// OnPressCross(true) and refreshes both slot lists.
				case SelectType.Materia:
					//	スロットのタイプが異なる場合
					if ( selectSlotType != SLOT_TYPE.SLOT_TYPE_MULTI &&
						_type != selectSlotType )
					{
						return false;
					}

					//	マテリア適応
					currentParameter.SetMateria( selectIndex, (short)_uniqueId );

					//	ステータスの再計算
					CalcParameter.RecalcParameter( currentParameter );

					//	表示情報再セット処理
					SetContents( currentParameter );

					//	ステータス表示の更新
					UiCampManager.ResidentWindow.ResetParameter();
					break;
			}
			// Every path returns true except the type mismatch above.
			return true;
		}

		/// <summary>
		/// Xボタンが押されたときの処理
		/// アイテム決定画面から戻る
		/// </summary>
		private void OnPressCross( bool _update = false )
		{
			// Restores the slot-list state that PressContent saved. SetContents calls this with
			// _update true and then sets the blank windows itself.
			currentSelectType = tempSelectType;


			//	操作受付を再開
			UiCampManager.IsUpdate = true;

			//	再設定処理からの呼び出しでない場合
			if ( _update == false )
			{
				//	装飾品左側窓表示OFF
				SetBlankWindow( false );
			}


			//	コンテンツを表示する	アイテムは選択されている
			//	装飾品
			if ( myMateriaList != null )
			{
				// Both slot lists become visible again, but only the one named by tempSelectType
				// is restarted and given input.
				myMateriaList.SetActive( true );
				myMateriaList.IsEnable = false;

				//	位置を戻す
				if ( tempSelectType == SelectType.Mine )
				{
					myMateriaList.Restart();
					myMateriaList.IsEnable = true;
				}
			}
			//	アクセサリ
			if ( accessoriesList != null )
			{
				accessoriesList.SetActive( true );
				accessoriesList.IsEnable = false;

				//	位置を戻す
				if ( tempSelectType == SelectType.Acce )
				{
					accessoriesList.Restart();
					accessoriesList.IsEnable = true;
				}
			}

			if ( contentController != null )
			{
				//	コンテンツを表示しない	アイテムは選択されていない
				contentController.IsEnable = false;
				contentController.SetActive( false );
			}


			//	ボタンの変更
			SetButtonText( "EQUIP41", ref squareButtonGuide );
			SetButtonText( "EQUIP40", ref triangleButtonGuide );
		}

		/// <summary>
		/// □ボタンが押されたときの処理
		/// </summary>
		private void OnPressSquare( bool isPlaySe = true )
		{
			//	パラメータが存在しない場合
			if ( currentParameter == null )
			{
				return;
			}


			switch ( currentSelectType )
			{
				// In a slot list, Square writes 0 into the highlighted slot, the same value
				// OnPressTriangleDelegate writes to empty every slot. It then reloads that list
				// and shows the right blank window in place of the description windows.
				case SelectType.Mine:
					//	装備品
					currentParameter.SetMateria( selectIndex, 0 );
					//	装備リストコンテンツ更新
					if ( myMateriaList != null )
					{
						myMateriaList.Reload();
					}


					//	右側説明窓表示OFF
					if ( blankWindow02 != null )
					{
						blankWindow02.SetActive( true );
					}

					//	マテリア説明窓
					if ( materiaAbout01 != null )
					{
						materiaAbout01.SetActive( false );
					}

					//	マテリア説明窓
					if ( materiaAbout02 != null )
					{
						materiaAbout02.SetActive( false );
					}

					//	マテリア説明窓
					if ( materiaAbout03 != null )
					{
						materiaAbout03.SetActive( false );
					}
					break;

				case SelectType.Acce:
					//	アクセサリ
					currentParameter.SetMateria( selectIndex, 0 );
					//	アクセサリリストコンテンツ更新
					if ( accessoriesList != null )
					{
						accessoriesList.Reload();
					}


					//	右側説明窓表示OFF
					if ( blankWindow02 != null )
					{
						blankWindow02.SetActive( true );
					}

					//	マテリア説明窓
					if ( materiaAbout01 != null )
					{
						materiaAbout01.SetActive( false );
					}

					//	マテリア説明窓
					if ( materiaAbout02 != null )
					{
						materiaAbout02.SetActive( false );
					}

					//	マテリア説明窓
					if ( materiaAbout03 != null )
					{
						materiaAbout03.SetActive( false );
					}
					break;

				// In the Materia state, Square only calls SeitonItem on the materia list; no slot
				// changes.
				case SelectType.Materia:
					//	マテリア整頓
					if ( contentController )
					{
						contentController.SeitonItem();
					}
					break;
			}

			//	Squareボタンの点滅
			if ( squareButtonGuide )
			{
				squareButtonGuide.PlayIconAnime();
			}

			// The sound flag defaults to true. The icon animation plays either way.
			if ( isPlaySe == true )
			{
				//	ポップ音
				UiCampManager.PlayCampSE( 3 );
			}
		}

		/// <summary>
		/// △ボタンが押されたときの処理
		/// </summary>
		private void OnPressTriangle( bool isPlaySe = true )
		{
			//	選択中のアイテムが無ければ処理スルー
			bool enable = true;
			// Triangle needs a highlighted item in the list that matches the state. For example,
			// an empty slot whose CurrentItemData is null stops it before any lookup.
			switch ( currentSelectType )
			{
				case SelectType.Mine:
					if ( myMateriaList.CurrentItemData == null )
					{
						enable = false;
					}
					break;

				case SelectType.Acce:
					if ( accessoriesList.CurrentItemData == null )
					{
						enable = false;
					}
					break;

				case SelectType.Materia:
					if ( contentController.CurrentItemData == null )
					{
						enable = false;
					}
					break;
			}

			if ( enable == false ||
				GuiManager.IsInputName == true )
			{
				return;
			}

			//	既に入力画面ならば処理スルー
			if ( GuiManager.IsInputName == true )
			{
				return;
			}

			//	ユニークIDからアイテム情報取得
			HaveItemInfo _haveItemInfo = null;
			switch ( currentSelectType )
			{
				case SelectType.Mine:
				case SelectType.Acce:
				default:
					// The owned item is found by the stored unique ID narrowed to short. The name
					// prompt receives the item's base name from currentItemData and its current
					// name, and OnKeyBoardClose runs when the prompt closes.
					_haveItemInfo = ItemManager.GetItemInfoFromUniqueId( (short)currentUniqueId );
					break;

				case SelectType.Materia:
					_haveItemInfo = ItemManager.GetItemInfoFromUniqueId( (short)currentUniqueId02 );
					break;
			}

			//	入力画面起動
			GuiManager.InputMateriaName( currentItemData.param.name, _haveItemInfo.GetItemName(), OnKeyBoardClose );


			//	Triangleボタンの点滅
			if ( triangleButtonGuide )
			{
				triangleButtonGuide.PlayIconAnime();
			}

			if ( isPlaySe )
			{
				//	ポップ音
				UiCampManager.PlayCampSE( 3 );
			}
		}

		/// <summary>
		/// 名前入力画面を閉じたときに名前を反映して表示を更新する処理
		/// </summary>
		/// <param name="_text"></param>
		private void OnKeyBoardClose( string _text )
		{
			//	ユニークIDからアイテム情報取得
			HaveItemInfo _haveItemInfo = null;
			// At close time the item is looked up again from the current state and the stored IDs,
			// rather than being carried over from OnPressTriangle.
			switch ( currentSelectType )
			{
				case SelectType.Mine:
				case SelectType.Acce:
				default:
					_haveItemInfo = ItemManager.GetItemInfoFromUniqueId( (short)currentUniqueId );
					break;

				case SelectType.Materia:
					_haveItemInfo = ItemManager.GetItemInfoFromUniqueId( (short)currentUniqueId02 );
					break;
			}

			//	アイテムの名前変更
			_haveItemInfo.itemName = _text;


			//	対応コンテンツを更新
			ContentControllerReload();


			//	選択中の装備
			if ( selectMateria != null )
			{
				selectMateria.SetMateria( selectUniqueId, selectSlotType, false );
			}
		}

		/// <summary>
		/// 対応コンテンツをリロードする
		/// </summary>
		private void ContentControllerReload()
		{
			// After a rename, the lists that can show the item are reloaded. In Materia these are
			// the materia list and both slot lists, so a renamed materia that is already in a slot
			// shows its new name there too. Otherwise only the current slot list is reloaded.
			switch ( currentSelectType )
			{
				case SelectType.Materia:
					contentController.Reload();
					myMateriaList.Reload();
					accessoriesList.Reload();
					contentController.Restart();
					break;

				case SelectType.Mine:
					myMateriaList.Reload();
					myMateriaList.Restart();
					break;

				case SelectType.Acce:
					accessoriesList.Reload();
					accessoriesList.Restart();
					break;
			}
		}

		/// <summary>
		/// コンテンツが一番上の場合の関数
		/// </summary>
		/// <returns></returns>
		private bool OnSelectTop()
		{
			// Reaching the top of one slot list moves the cursor to the bottom of the other. For
			// example, Up on the first equipment slot goes to the last accessory slot. It returns
			// false, with the state unchanged, when the other list has no active contents.
			switch ( currentSelectType )
			{
				case SelectType.Mine:
					if ( accessoriesList != null &&
						accessoriesList.ActiveContentNum <= 0 )
					{
						return false;
					}
					//	アクセサリに切り替える
					currentSelectType = SelectType.Acce;

					//	装備リスト操作OFF
					if ( myMateriaList != null )
					{
						myMateriaList.IsEnable = false;
					}
					accessoriesList.IsEnable = true;

					//	アクセサリの末尾へ
					accessoriesList.Reset_Bottom( true );
					break;

				case SelectType.Acce:
					if ( myMateriaList != null &&
						myMateriaList.ActiveContentNum <= 0 )
					{
						return false;
					}
					//	装備リストに切り替える
					currentSelectType = SelectType.Mine;

					//	アクセサリリスト操作OFF
					if ( accessoriesList != null )
					{
						accessoriesList.IsEnable = false;
					}
					myMateriaList.IsEnable = true;

					//	装備リストの末尾へ
					myMateriaList.Reset_Bottom( true );
					break;
			}

			return true;
		}

		/// <summary>
		/// コンテンツが一番下の場合の関数
		/// </summary>
		/// <returns></returns>
		private bool OnSelectUnder()
		{
			// Mirrors OnSelectTop: passing the bottom of one slot list moves the cursor to the top
			// of the other. An empty target list returns false.
			switch ( currentSelectType )
			{
				case SelectType.Mine:
					if ( accessoriesList != null &&
						accessoriesList.ActiveContentNum <= 0 )
					{
						return false;
					}
					//	アクセサリに切り替える
					currentSelectType = SelectType.Acce;

					//	装備リスト操作OFF
					if ( myMateriaList != null )
					{
						myMateriaList.IsEnable = false;
					}
					accessoriesList.IsEnable = true;

					//	アクセサリの先頭へ
					accessoriesList.Reset_Top( true );
					break;

				case SelectType.Acce:
					if ( myMateriaList != null &&
						myMateriaList.ActiveContentNum <= 0 )
					{
						return false;
					}
					//	装備リストに切り替える
					currentSelectType = SelectType.Mine;

					//	アクセサリリスト操作OFF
					if ( accessoriesList != null )
					{
						accessoriesList.IsEnable = false;
					}
					myMateriaList.IsEnable = true;

					//	装備リストの先頭へ
					myMateriaList.Reset_Top( true );
					break;
			}

			return true;
		}

		/// <summary>
		/// △ボタンが押されたかどうか
		/// </summary>
		/// <param name="_isFlag"></param>
		/// <returns></returns>
		private bool OnPressTriangleDelegate( bool _isFlag )
		{
			//	押されている場合
			if ( _isFlag == true )
			{
				//	装備リストへ戻す
				currentSelectType = SelectType.Mine;

				//	マテリアを全て外す
				for ( int i = 0; i < currentParameter.Materia.materiaSlot.Length; ++i )
				{
					// Writing 0 to every slot's uniqueItemID empties all slots directly on the
					// parameter, without SetMateria and without a stat recalculation in this
					// method.
					currentParameter.Materia.materiaSlot[i].uniqueItemID = 0;
				}

				//	装備リスト
				if ( myMateriaList != null )
				{
					myMateriaList.SetContents( currentParameter, UiCampContentController.ContentState.Up );
					myMateriaList.IsEnable = true;
				}
				//	アクセサリリスト
				if ( accessoriesList != null )
				{
					accessoriesList.SetContents( currentParameter, UiCampContentController.ContentState.Up );
					accessoriesList.IsEnable = false;
				}
			}

			//	操作受付を再開
			UiCampManager.IsUpdate = true;
			// Input is turned back on and true is returned whether or not the flag was set.
			return true;
		}

		/// <summary>
		/// UIオブジェクト生成コルーチン
		/// </summary>
		/// <returns></returns>
		private IEnumerator CreateUiCoroutine()
		{
			// Parent name under which each created part is placed.
			const string parentName = "UiCampMateriaWindow";


			//	装備リスト
			createdUiObj = null;
			yield return GameManager.StartIE( CreateUiObjFromResCoroutine( "ui_cammat_0002", parentName, null, true, UI_ROOT_TYPE.FRONT ) );
			// createdUiObj is cleared before each load, so null here means that load produced
			// nothing. The coroutine then stops, later parts stay null and createdUi stays false.
			if ( createdUiObj == null )
			{
				yield break;
			}

			myMateriaList = createdUiObj.gameObject.GetComponent<UiCampContentController>();
			if ( myMateriaList != null )
			{
				myMateriaList.InitializeCoroutine( this );
			}


			//	アクセサリリスト
			createdUiObj = null;
			yield return GameManager.StartIE( CreateUiObjFromResCoroutine( "ui_cammat_0009", parentName, null, true, UI_ROOT_TYPE.FRONT ) );
			if ( createdUiObj == null )
			{
				yield break;
			}

			accessoriesList = createdUiObj.gameObject.GetComponent<UiCampContentController>();
			if ( accessoriesList != null )
			{
				accessoriesList.InitializeCoroutine( this );
			}


			//	タブ
			createdUiObj = null;
			yield return GameManager.StartIE( CreateUiObjFromResCoroutine( "ui_camwep_0002", parentName, null, true, UI_ROOT_TYPE.FRONT ) );
			if ( createdUiObj == null )
			{
				yield break;
			}

			tabController = createdUiObj.gameObject.GetComponent<UiCampTabController>();
			if ( tabController != null )
			{
				// As in InitializeCoroutine, the tab setup is awaited before the next part loads.
				yield return GameManager.StartIE( tabController.InitializeCoroutine( this, 7 ) );
			}


			//	キャラクター画像
			createdUiObj = null;
			yield return GameManager.StartIE( CreateUiObjFromResCoroutine( "ui_cammat_0001", parentName, null, true, UI_ROOT_TYPE.FRONT ) );
			if ( createdUiObj == null )
			{
				yield break;
			}

			character = createdUiObj.gameObject.GetComponent<UiCampCharaChoices>();
			if ( character != null )
			{
				character.Init( this );
			}

			//	□ボタン
			yield return GameManager.StartIE( CreateCharacterFrame( "ui_cammat_0007", "ui_cammat_0007_01", parentName, UI_ROOT_TYPE.FRONT, string.Empty ) );
			if ( createdUiObj == null )
			{
				yield break;
			}

			squareButtonGuide = createdUiObj.gameObject.GetComponent<UiButtonGuide>();
			if ( squareButtonGuide != null )
			{
				squareButtonGuide.Initializa();
			}

			//	△ボタン
			yield return GameManager.StartIE( CreateCharacterFrame( "ui_cammat_0007", "ui_cammat_0007_02", parentName, UI_ROOT_TYPE.FRONT, string.Empty ) );
			if ( createdUiObj == null )
			{
				yield break;
			}

			triangleButtonGuide = createdUiObj.gameObject.GetComponent<UiButtonGuide>();
			if ( triangleButtonGuide != null )
			{
				triangleButtonGuide.Initializa();
			}


			//	マテリア説明窓01
			yield return GameManager.StartIE( CreateCharacterFrame( "ui_cammat_0003", "ui_cammat_0003_frame_01", parentName, UI_ROOT_TYPE.FRONT, string.Empty ) );
			if ( createdUiObj == null )
			{
				yield break;
			}

			materiaAbout01 = createdUiObj.gameObject.GetComponent<UiCampMateriaAbout>();
			if ( materiaAbout01 != null )
			{
				materiaAbout01.Init( this );
			}

			//	マテリア説明窓02
			yield return GameManager.StartIE( CreateCharacterFrame( "ui_cammat_0008", "ui_cammat_0008_frame_01", parentName, UI_ROOT_TYPE.FRONT, string.Empty ) );
			if ( createdUiObj == null )
			{
				yield break;
			}

			materiaAbout02 = createdUiObj.gameObject.GetComponent<UiCampMateriaAbout>();
			if ( materiaAbout02 != null )
			{
				materiaAbout02.Init( this );
			}

			//	マテリア説明窓03
			yield return GameManager.StartIE( CreateCharacterFrame( "ui_cammat_0010", "ui_cammat_0010_frame_01", parentName, UI_ROOT_TYPE.FRONT, string.Empty ) );
			if ( createdUiObj == null )
			{
				yield break;
			}

			materiaAbout03 = createdUiObj.gameObject.GetComponent<UiCampMateriaAbout>();
			if ( materiaAbout03 != null )
			{
				materiaAbout03.Init( this );
			}


			//	選択中の装備(外す)
			createdUiObj = null;
			yield return GameManager.StartIE( CreateUiObjFromResCoroutine( "ui_cammat_0004", parentName, null, true, UI_ROOT_TYPE.FRONT ) );
			if ( createdUiObj == null )
			{
				yield break;
			}

			selectMateria = createdUiObj.gameObject.GetComponent<UiCampMateriaCommon>();
			if ( selectMateria != null )
			{
				selectMateria.Init( this );
			}

			//	マテリアリスト
			contentController = createdUiObj.gameObject.GetComponent<UiCampContentController>();
			if ( contentController != null )
			{
				contentController.InitializeCoroutine( this );
			}


			//	未選択用ウィンドウ
			createdUiObj = null;
			yield return GameManager.StartIE( CreateUiObjFromResCoroutine( "ui_cammat_0005", parentName, null, true, UI_ROOT_TYPE.FRONT ) );
			if ( createdUiObj == null )
			{
				yield break;
			}

			blankWindow = createdUiObj.gameObject.GetComponent<UiCampCommonChoices>();
			if ( blankWindow != null )
			{
				blankWindow.Init( this );
			}


			//	未選択用ウィンドウ(右)
			createdUiObj = null;
			yield return GameManager.StartIE( CreateUiObjFromResCoroutine( "ui_cammat_0006", parentName, null, true, UI_ROOT_TYPE.FRONT ) );
			if ( createdUiObj == null )
			{
				yield break;
			}

			blankWindow02 = createdUiObj.gameObject.GetComponent<UiCampCommonChoices>();
			if ( blankWindow02 != null )
			{
				blankWindow02.Init( this );
			}

			//	UnityEngineのオブジェクトはnull代入しないと駄目
			createdUiObj = null;
			// Reached only when every part has loaded, and it releases the waiting loop in
			// InitializeCoroutine.
			createdUi = true;
		}
	}
}
