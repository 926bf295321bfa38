/*
 * Shows a slot list for saving, loading, deleting or overwriting game data, lets the player pick a
 * slot, and carries out the mode's action after fading out. Open stores the mode, pauses, fills
 * dataInfoList from the existing saves (with one free slot placed first in the save modes), sets
 * up the content controller and fades in. Update reads input only while fully open, switching
 * between the list and a detail panel. OnSelect either closes at once or opens a confirm dialog
 * whose callback closes with the stored selectNo. Close turns the list index into a slot number
 * before clearing the list. CloseCoroutine then waits out any opening fade, fades out, acts on the
 * slot and deactivates the window.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Elvezo;

namespace Elvezo
{
	/** セーブ ロード ウィンドウ */
	public class UiSaveLoadWindow : UiBaseWindow
	{
		// ステート
		private enum STATE
		{
			LIST,		// リスト
			DETAIL,		// データ詳細

		};

		// ボタンガイド
		private enum BUTTON_GUIDE
		{
			CROSS,	// バツ
			CIRCLE,	// マル
			OPTION,	// オプション

			MAX,
		};

		// セーブ ロード ウィンドウ のモード
		public enum MODE
		{
			SAVE,		// セーブ
			LOAD,		// ロード
			DELETE,		// 削除
			CLEAR_SAVE,	// データを消さずに上書き
		};

		// セーブデータ情報 クラス
		public class DataInfo
		{
			/// <summary>
			/// Zero-based slot number passed to SaveDataManager; only GetNoText adds one for
			/// display.
			/// </summary>
			public int no;											// No.
			/// <summary>
			/// Stays null for a new-data entry, so every getter below returns empty for IsNewData
			/// before reading it.
			/// </summary>
			public SaveDataManager.Header saveHeader = null;		// ヘッダー
			public bool IsNewData;									// 新規データ

			//コンストラクタ
			public DataInfo( int _no, bool _IsNewData = false )
			{
				no = _no;
				IsNewData = _IsNewData;

				// 新規データ?
				if ( IsNewData ) return;

				// セーブ ヘッダー
				saveHeader = SaveDataManager.GetHeader( no );
			}

			// タイトル テキスト
			public string GetTitleText()
			{
				string key = ( IsNewData ) ? "SYS247" : "SYS246";		// データ or	新規データ
				string ret;
				ParameterManager.GetUIMessageData( key, out ret );
				return ret;
			}

			// No. テキスト
			public string GetNoText()
			{
				// Slot 0 shows "01", slot 8 shows "09" and slot 98 shows "99".
				return ( no + 1 ).ToString( "00" );
			}
			
			// タイムスタンプ テキスト
			public string GetTimeStampText()
			{
				if ( IsNewData ) return string.Empty;

				// English shows the month first and other languages show the year first; both use
				// a 24-hour clock.
				if ( GameManager.Language == LANGUAGE.EN )
					return ( saveHeader.time.ToString( "M/d/yyyy H:mm" ) );
				else
					return ( saveHeader.time.ToString( "yyyy/M/d H:mm" ) );
			}

			// サブタイトル テキスト
			public string GetSubtitleText()
			{
				if ( IsNewData ) return string.Empty;
				
				return Common.GetCurrentStoryMessage( saveHeader.eventProgression );
			}

			// サイズテキスト
			public string GetSizeText()
			{
				if ( IsNewData ) return string.Empty;

				// Bytes become rounded kilobytes, e.g. 3000 / 1024 = 2.93, shown as "3KB".
				return Mathf.Round( saveHeader.size / 1024.0f ).ToString () + "KB";
			}

			// キャラクターテキスト
			public string GetCharacterText( int index )
			{
				// An index past the header's characterInfo array gives an empty string, so callers
				// may ask for more party slots than were saved.
				if ( IsNewData ) return string.Empty;

				// キャラクター ID
				if ( index >= saveHeader.characterInfo.Length ) return string.Empty;

				// キャラ情報
				int id = saveHeader.characterInfo[index].id;
				int level = saveHeader.characterInfo[index].level;
				string name = saveHeader.characterInfo[index].name;

				// An id of 0 or below counts as an empty party slot and gives an empty string.
				if ( id > 0 )
				{
					// A blank stored name falls back to the name looked up from the id.
					if ( name == string.Empty ) name = Common.GetCharacterName( id );

					string ret;
					ParameterManager.GetUIMessageData( "SYS251", out ret );	// Lv. <CHARA_LEVEL>

					// <CHARA_LEVEL> <CHARA_NAME>

					if ( !ret.IsNullOrEmpty() )
					{
						// If the message is missing, the unreplaced null or empty text is returned
						// as is.
						ret = ret.Replace( "<CHARA_LEVEL>", level.ToString() );
						ret = ret.Replace( "<CHARA_NAME>", name );					}

					return ret;
				}

				return string.Empty;
			}

		};


		/// <summary>
		/// Its index order is the content number order of the controller; it is rebuilt by Open and
		/// cleared by Close.
		/// </summary>
		List<DataInfo> dataInfoList = new List<DataInfo>();				// セーブデータ情報 リスト

		[SerializeField] private Text caption;							// キャプション
		[SerializeField] private GameObject[] buttonIcon;				// ボタン アイコン
		[SerializeField] private Text[] buttonText;					// ボタン テキスト

		[SerializeField] private GameObject infomation;					// インフォメーション部分
		[SerializeField] private GameObject scroll;						// スクロール部分
		[SerializeField] private GameObject scrollBar;					// スクロールバー

		[SerializeField] private UiCampContentController contentController;		// コンテント コントローラ

		// 詳細情報用
		[SerializeField] private Text detailIndexText;				// No.テキスト
		[SerializeField] private Text detailTimeText;				// タイムスタンプ テキスト
		[SerializeField] private Text detailSizeText;				// サイズ テキスト
		[SerializeField] private Text detailSubtitleText;			// サブタイトル テキスト
		[SerializeField] private Text[] detailCharaText;			// キャラクター テキスト

		private STATE state;											// ステート
		/// <summary>
		/// Mirrors contentController.CurrentContentNo so Update can refresh the button guide only
		/// when the selection moves.
		/// </summary>
		private int currentNo = 0;										// 現在選択中のカテゴリNO
		/// <summary>
		/// Holds the index from OnSelect until the confirm dialog calls OnComfirm.
		/// </summary>
		private int selectNo;											// 選択されたNo.

		private MODE mode = MODE.LOAD;									// モード

		private Color tempColor = new Color ( 0.0f, 0.0f, 0.0f, 0.0f );	// 汎用テンポラリカラー

		/// <summary>
		/// Set only when DETAIL hid an active scroll bar, so LIST shows the bar again only in that
		/// case.
		/// </summary>
		private bool isHideScrollBar;									// スクロールバーを隠す?

		/// <summary>
		/// isOpening covers the fade-in, isOpen follows it, and isClosing runs from Close to the
		/// end of CloseCoroutine.
		/// </summary>
		private bool isOpening = false;									// オープン中?
		private bool isClosing = false;									// クローズ中?
		private bool isOpen = false;									// オープン?


		// オープン?
		public bool IsOpen
		{
			// Stays true through both fades, so Open cannot start a second time while one is still
			// running.
			get { return isOpen || isOpening || isClosing; }
		}

		// セーブデータ情報リスト プロパティ
		public List<DataInfo> DataInfoList
		{
			get { return dataInfoList; }
		}

		/** 初期化 */
		public IEnumerator InitializeCoroutine()
		{
			if ( createdUi ) yield break;

			CheckProcessingTime ( "SaveLoadWindow" );

			// コンテンツ コントローラ
			if ( contentController != null ) contentController.InitializeCoroutine ( this );

			createdUiObj = null;
			createdUi = true;

			// 初期化 待ち
			while ( !createdUi ) yield return new WaitForEndOfFrame();

			CheckProcessingTime ( "SaveLoadWindow" );
		}

		/** アップデート */
		public void Update()
		{
			// 開いていなかったらリターン
			if ( !isOpen || isOpening || isClosing ) return;

			// Reached only after the fade-in and before Close.
			switch ( state )
			{
			// リスト
			case STATE.LIST:
				if ( contentController != null )
				{
					contentController.Update_ContentList();

					if ( currentNo != contentController.CurrentContentNo )
					{
						currentNo = contentController.CurrentContentNo;
						
						SetButtonGuide();		// ボタンガイド
					}
				}

				// キャンセル
				if( InputManager.GetButtonDown("Cross") )
				{
					// Cancel passes index 0; CloseCoroutine then skips saving or deleting, though
					// LOAD and DELETE still load the Title scene.
					Close ( 0, true );
				}
				// オプション
				else if( InputManager.GetButtonDown( "Start" ) && currentNo < dataInfoList.Count && !dataInfoList[currentNo].IsNewData )
				{
					// モード切替
					ChangeState ( STATE.DETAIL );

					// Reached only for an existing save at a valid index, the same rule
					// SetButtonGuide uses to show the option button.
					SoundManager.PlaySE ( 3, AudioPlayerCri.seCategory.seCategoryMain ); 
				}
				break;

			// 詳細情報
			case STATE.DETAIL:
				
				// キャンセル
				if( InputManager.GetButtonDown("Cross") )
				{
					// モード切替
					ChangeState ( STATE.LIST );

					SoundManager.PlaySE ( 4, AudioPlayerCri.seCategory.seCategoryMain ); 
				}
				break;
			}
		}

		/** オープン */
		public void Open ( MODE _mode )
		{
			if ( IsOpen ) return;		// すでにオープン中?

			this.gameObject.SetActive ( true );

			mode = _mode;

			// ポーズ
			Common.Pause();

			// The list must exist before SetSaveLoad, which reads its count and IsSelectSecond.
			InitDataInfoList();		// セーブデータ情報 リスト初期化

			// The list holds at most 100 entries, 99 saves plus one free slot, so the short cast
			// fits.
			if ( contentController != null ) contentController.SetSaveLoad ( (short)dataInfoList.Count, IsSelectSecond() );		// セーブ ロード 用にセット

			// Cleared so that entering LIST leaves the scroll bar as it is unless DETAIL hid it.
			isHideScrollBar = false;
			SetCaption ();			// キャプションテキストをセット

			ChangeState ( STATE.LIST );

			// Input stays ignored until OpenFade sets isOpen.
			GameManager.StartIE ( OpenFade() );
		}

		// オープン フェード
		IEnumerator OpenFade()
		{
			isOpening = true;
			
			yield return StartCoroutine ( fade.ColorAlphaFadeCoroutine ( 0.3f, tempColor, 1 ) );

			isOpening = false;
			isOpen = true;
		}

		// キャプションテキストをセット
		private void SetCaption ()
		{
			// Indexed by the MODE value, so the order must match the enum; CLEAR_SAVE reuses the
			// SAVE caption.
			string[] keys = { "SYS240", "SYS241", "SYS242", "SYS240" };	// セーブ or	ロード or 削除 or セーブ
			string caption_ = string.Empty;
			ParameterManager.GetUIMessageData( keys[(int)mode], out caption_ );
			caption.text = caption_;
		}

		// ボタンガイド
		private void SetButtonGuide()
		{
			// データが 0 ?
			if ( dataInfoList.Count <= 0 )
			{
				// With no entries only cancel is offered, which also keeps the index reads below
				// in range.
				SetButtonGuide ( BUTTON_GUIDE.CROSS, true );
				SetButtonGuide ( BUTTON_GUIDE.CIRCLE, false );
				SetButtonGuide ( BUTTON_GUIDE.OPTION, false );
				return;
			}
			
			// ステート
			switch ( state )
			{
			// リスト
			case STATE.LIST:
				bool isEnabled = false;
				// The option button is shown only for an existing save, because a free slot has no
				// detail to show.
				if ( dataInfoList[contentController.CurrentContentNo].IsNewData == false ) isEnabled = true;
				SetButtonGuide ( BUTTON_GUIDE.CROSS, true );
				SetButtonGuide ( BUTTON_GUIDE.CIRCLE, true );
				SetButtonGuide ( BUTTON_GUIDE.OPTION, isEnabled );
				break;

			// 詳細情報
			case STATE.DETAIL:
				SetButtonGuide ( BUTTON_GUIDE.CROSS, true );
				SetButtonGuide ( BUTTON_GUIDE.CIRCLE, false );
				SetButtonGuide ( BUTTON_GUIDE.OPTION, false );
				break;
			}
		}

		// ボタンガイド セット
		private void SetButtonGuide( BUTTON_GUIDE button, bool isActive )
		{
			int no = (int)button;
			// Indexed by the BUTTON_GUIDE value (CROSS, CIRCLE, OPTION); buttonIcon and buttonText
			// need those three entries in the same order.
			string[] keys = { "SYS244", "SYS243", "SYS245" };
			string text = string.Empty;
			// A hidden button gets an empty label.
			if ( isActive ) ParameterManager.GetUIMessageData( keys[no], out text );
 
			buttonIcon[no].gameObject.SetActive( isActive );
			buttonText[no].text = text;
		}

		// 選択状態の詳細をセット
		private void SetDetail()
		{
			DataInfo data = dataInfoList[contentController.CurrentContentNo];

			// No.
			detailIndexText.text = data.GetNoText();

			// タイムスタンプ
			detailTimeText.text = data.GetTimeStampText();

			// サイズ
			detailSizeText.text = data.GetSizeText();

			// サブタイトル
			detailSubtitleText.text = data.GetSubtitleText();

			// キャラクター テキスト
			for ( int i = 0; i < 3; ++i )
			{
				// Always fills three texts, so detailCharaText needs at least three entries;
				// missing party members show empty.
				detailCharaText[i].text = data.GetCharacterText ( i );
			}
		}

		// STATE 変更
		private void ChangeState( STATE next )
		{
			state = next;
			switch ( state )
			{
			// リスト
			case STATE.LIST:
				scroll.SetActive ( true );
				if ( isHideScrollBar )
				{
					scrollBar.SetActive ( true );
					isHideScrollBar = false;
				}
				infomation.SetActive ( false );
				break;

			// 詳細情報
			case STATE.DETAIL:
				scroll.SetActive ( false );
				// Only a visible bar is hidden and flagged, so returning to LIST does not show a
				// bar the controller had hidden.
				if ( scrollBar.activeSelf )
				{
					scrollBar.SetActive ( false );
					isHideScrollBar = true;
				}
				// Filled before the panel is shown, using the current controller selection.
				SetDetail();
				infomation.SetActive ( true );
				break;
			}

			// Called after the state is set, because the guide depends on it.
			SetButtonGuide ();		// ボタンガイド
		}

		/** セーブデータ情報 リスト初期化 */
		private void InitDataInfoList()
		{
			// Scans slots 0 to 98 in ascending order, adding one entry for each existing save.
			dataInfoList.Clear();

			// 保存済みデータを取得
			for ( int i = 0; i < 99; i++ )
			{
				if ( SaveDataManager.IsExistSaveData(i) )
				{
					// 尾寝データ情報 インスタンス
					DataInfo data = new DataInfo ( i, false );
					dataInfoList.Add( data );
				}
			}

			// セーブ or	データを消さずに上書きの時、新規データを追加
			if ( mode == MODE.SAVE || mode == MODE.CLEAR_SAVE )
			{
				// 0 から値をループ
				for ( int i = 0; i < 99; i++ )
				{
					// セーブデータの存在チェック
					if ( !SaveDataManager.IsExistSaveData(i) )
					{
						// 未保存判定が?
						DataInfo data = new DataInfo ( i, true );
						// The lowest free slot goes to the top, e.g. with slots 0, 1 and 3 used,
						// slot 2 is placed first; if all 99 are used, none is added.
						dataInfoList.Insert( 0, data );
						break;
					}
				}
			}
		}

		/** 二番目が選択可能? */
		private bool IsSelectSecond()
		{
			// セーブ or	データを消さずに上書きの時 以外 or データが2つ未満?
			if ( ( mode != MODE.SAVE && mode != MODE.CLEAR_SAVE ) || dataInfoList.Count < 2 ) return false;

			// 先頭が未保存データ?
			if ( dataInfoList[0].IsNewData == false ) return false;		// データがある ? falseを返す : trueを返す
			// Reached only in a save mode with a free slot at index 0 followed by at least one
			// existing save.
			return true;
		}

		/** 選択された No. は確認ダイアログを出す必要がある? */
		private bool IsNecessaryConfirm( int index )
		{
			// モードがロード?
			if ( mode == MODE.LOAD ) return false;

			// 未保存データ?
			if ( index < dataInfoList.Count && dataInfoList[index].IsNewData ) return false;
			
			// Existing saves in SAVE, DELETE and CLEAR_SAVE need confirmation, while a free slot
			// or LOAD closes at once.
			return true;
		}

		/** No. が選択された */
		public void OnSelect ( int index )
		{
			// オープンしていなかったらリターン
			if ( !isOpen || isOpening || isClosing ) return;

			SoundManager.PlaySE ( 3, AudioPlayerCri.seCategory.seCategoryMain ); 

			// 確認ダイアログ必用?
			if ( IsNecessaryConfirm ( index ) )
			{
				selectNo = index;

				// キャプション
				string caption = string.Empty;
				string key = ( mode == MODE.DELETE ) ? "SYS253" : "SYS252";		// データを削除しますか？ :	上書きしますか
				ParameterManager.GetUIMessageData( key, out caption );

				// <DATA_NAME>
				if ( !caption.IsNullOrEmpty() )
				{
					DataInfo data = dataInfoList[index];
					// Fills the template with a name such as "03" plus the title text.
					string dataName = data.GetNoText() + " " + data.GetTitleText();
					caption = caption.Replace ( "<DATA_NAME>", dataName );
				}
				GuiManager.OpenSaveLoadConfirmWindow ( caption, OnComfirm );
			}
			else
			{
				Close ( index, false );
			}
		}

		/// <summary> 確認ダイアログで選択された </summary>
		bool OnComfirm ( bool isOK )
		{
			// Declining leaves the window open with its list and state unchanged.
			if ( isOK ) Close ( selectNo, false );

			return true;
		}

		/** クローズ */
		public void Close ( int index, bool isCancel )
		{
			// Read before the list is cleared; an out-of-range index falls back to slot 0.
			int no = 0;
			if ( index < dataInfoList.Count )
			{
				no = dataInfoList[index].no;
			}

			dataInfoList.Clear();

			// Set at once so Update and OnSelect ignore input during the close.
			isClosing = true;

			GameManager.StartIE ( CloseCoroutine( no, isCancel ) );
		}

		// クローズ コルーチン
		IEnumerator CloseCoroutine( int no, bool isCancel )
		{
			// オープン処理中?
			while ( isOpening ) yield return new WaitForEndOfFrame ();

			// カンプ?
			if ( UiCampManager.IsShowing )
			{
				UiCampManager.IsCampSe = false;
				UiCampManager.OnCross ();
				UiCampManager.IsCampSe = true;
			}

			// キャンセルされていたら
			if ( isCancel ) SoundManager.PlaySE ( 4, AudioPlayerCri.seCategory.seCategoryMain );

			// The fade-out finishes before any save, load or delete runs.
			yield return StartCoroutine ( fade.ColorAlphaFadeCoroutine ( 0.3f, tempColor, 0 ) );

			switch ( mode )
			{
			// セーブ
			case MODE.SAVE:
				if ( !isCancel )
				{
					// セーブ
					SaveDataManager.Save ( no );
				}
				break;

			// ロード
			case MODE.LOAD:
				// A cancelled load or a missing slot goes to the Title scene instead.
				if ( SaveDataManager.IsExistSaveData(no) && !isCancel )
				{
					// セーブデータが存在する場合ロード
					GameManager.StartIE(GameManager.StartLoadGame(no));
				}
				else
				{
					Application.LoadLevel ( "Title" );
				}
				break;

			// 削除
			case MODE.DELETE:
				if ( SaveDataManager.IsExistSaveData(no) && !isCancel )
				{
					// データ削除
					Common.DeleteSaveData ( no );
				}
				// DELETE always returns to the Title scene, whether or not a save was deleted.
				Application.LoadLevel ( "Title" );
				break;

			// データを消さずに上書きの時
			case MODE.CLEAR_SAVE:
				if ( !isCancel )
				{
					// セーブ
					SaveDataManager.ClearSave ( no );
				}
				break;
			}
			// ポーズの解除
			if ( !UiCampManager.IsShowing )Common.Resume();

			// Cleared only after the action, so IsOpen stays true for the whole close.
			isOpen = false;
			isClosing = false;

			// 表示中フラグをOFF
			isShowing = false;
			this.gameObject.SetActive ( false );
		}

		/** コルーチン */
		IEnumerator CreateUiCoroutine() 
		{
			//UIの名前を決める
			string parentName = "UiSaveLoadWindow";

			//生成情報をクリヤ
			createdUiObj = null;
			// If createdUiObj is still null after the load, createdUi stays false and the method
			// ends.
			yield return GameManager.StartIE(CreateUiObjFromResCoroutine("ui_saveload_0001", parentName, null, true, UI_ROOT_TYPE.FRONT));
			//生成完了待ち★
			if(createdUiObj == null) yield break;

			createdUiObj = null;
			createdUi = true;
		}
	}
}
