/*
 * Shows speech and system messages in a balloon, page by page, through a DisplayOneByOneText.
 * Speaker messages from ShowMessage and ShowOneMessage pick a character, and Update then keeps the
 * balloon anchor and arrow next to that character on screen. System and screen messages clear the
 * speaker, set position, speed and page-send mode, and run ShowSystemMessageCoroutine. Both show
 * coroutines wait for any pending close, activate the object, start OpenCoroutine, then run
 * DisplayTextCoroutine for each page, which waits until Update's Circle press or auto timer sets
 * goNextBtnPressed. Close resets speaker, text and IsShowing, then notifies the owning
 * UiMessageWindow.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;


namespace Elvezo
{
	public class UiMessageBalloon : UiBaseMonoBehaviour
	{
		/// <summary>
		/// Signs applied to the arrow's local scale to mirror it; UpdateBalloonPosition uses the -1
		/// values when the speaker's viewport y, or x, is above 0.5.
		/// </summary>
		private const float ARROW_Y_SCALE_U = -1f;
		private const float ARROW_Y_SCALE_D = +1f;

		private const float ARROW_X_SCALE_L = +1f;
		private const float ARROW_X_SCALE_R = -1f;

		/// <summary>
		/// Accumulated Time.deltaTime, in seconds, after which Update advances a page while IsAuto
		/// is set.
		/// </summary>
		const float AUTO_PAGE_SEND_TIME = 1f;

		[SerializeField] private Image imgFace;
		[SerializeField] private Text txtName;
		[SerializeField] private DisplayOneByOneText oneByOneTxtMsg;

		[SerializeField] private RectTransform transArrow;
		[SerializeField] private GameObject goNextIcon;

		[SerializeField] private string openAnimName;
		[SerializeField] private string closeAnimName;

		private Transform transSpeaker = null;

		/// <summary>
		/// Anchor used when there is no speaker; the balloonAnchor fields below are viewport
		/// fractions, while the arrow positions are anchored-position units.
		/// </summary>
		[SerializeField] private Vector2 defaultBalloonAnchor = new Vector2( 0.5f, 0.2f );
		[SerializeField] private float ArrowYposTop = 128f;
		[SerializeField] private float ArrowYposBottom = -128f;
		[SerializeField] private float arrowXposMin = -400;
		[SerializeField] private float arrowXposMax = +400;
		[SerializeField] private float arrowXposOffset = 0;

		/// <summary>
		/// Clamp bounds for the balloon anchor. The Y offsets move the anchor up by 0.35 for a
		/// speaker in the lower half, or down by 0.2 for one in the upper half.
		/// </summary>
		[SerializeField] private float balloonAnchorMinX = 0.255f;
		[SerializeField] private float balloonAnchorMaxX = 0.745f;
		[SerializeField] private float balloonAnchorMinY = 0.125f;
		[SerializeField] private float balloonAnchorMaxY = 0.875f;
		[SerializeField] private float balloonAnchorYOffsetTop = 0.35f;
		[SerializeField] private float balloonAnchorYOffsetBottom = -0.2f;

		/// <summary>
		/// When true, a balloon with no speaker keeps its current anchors and arrow state.
		/// </summary>
		[SerializeField] private bool isNotDefateDefaultPosition = false;

		MessageSpeed systemMsgSpeed = MessageSpeed.LINE;

		[SerializeField] private Image bgImage = null;

		/// <summary>
		/// A value of -5 or less marks that no offset has been recorded yet; the SetAnchorYOffset
		/// methods store the current offset here on their first call.
		/// </summary>
		float tempYOffsetTop = -5f;
		float tempYOffsetBottom = -5f;

		/// <summary>
		/// Set by OnGoNextBtnPressed and cleared before and after each page's text;
		/// DisplayTextCoroutine waits on it.
		/// </summary>
		bool goNextBtnPressed = false;

		/// <summary>
		/// opening runs from the start of a show until OpenCoroutine's animation ends; closing runs
		/// from Close until CloseCoroutine has reset everything, and both show coroutines wait for
		/// it to clear.
		/// </summary>
		bool opening = false;
		bool closing = false;

		/// <summary>
		/// バルーンを表示中かどうか
		/// </summary>
		public bool IsShowing { get; private set; }

		public bool IsWaitingMessage { get; private set; }

		/// <summary>
		/// 0 when there is no speaker; CloseCoroutine resets it.
		/// </summary>
		public int NowSpeakerCharaId { get; private set; }

		public bool IsAuto { get; private set; }

		/// <summary>
		/// Auto-advance timer, added to by Update only while IsAuto is set and reset after each
		/// advance.
		/// </summary>
		float sendTime = 0;

		MessagePageSend pageSend = MessagePageSend.Button;

		private UiMessageWindow uiMessageWin = null;

		public void Init(UiMessageWindow _mainWin)
		{
			uiMessageWin = _mainWin;
			gameObject.SetActive(false);
		}

		private void Update()
		{
			if( !IsShowing || this.closing ) { return; }
			// ポーズ中は更新を抑制する
			if( Pauser.CheckPauseFlag(PAUSE_FLAG.EVENT) ) { return; }

			// The position is updated even while opening, so the balloon follows the speaker
			// during the open animation.
			UpdateBalloonPosition();

			if( this.opening ) { return; }

			if( IsAuto )
			{
				sendTime += Time.deltaTime;
			}

			// Without IsAuto, sendTime stays 0 and only Circle advances. With IsAuto and frames of
			// about 0.016 seconds, around 63 frames reach 1 second. A press while text is still
			// typing calls GoNext, and DisplayTextCoroutine clears goNextBtnPressed again once the
			// text finishes, so that press does not also end the page.
			if( InputManager.IsCircle ||
			   sendTime >= AUTO_PAGE_SEND_TIME )
			{
				OnGoNextBtnPressed();
				sendTime = 0f;
			}
		}

		IEnumerator OpenCoroutine( int _seId )
		{
			// The sound is skipped for auto-advancing messages and when _seId is 0.
			if( !this.IsAuto && _seId != 0 )
			{
				SoundManager.PlaySE( _seId, AudioPlayerCri.seCategory.seCategoryMain );
			}

			//キャンプ表示中でなければすぐ表示
			if( !UiCampManager.IsShowing )
			{
				this.animator.Play( openAnimName );
				yield return GameManager.StartIE( OtherExtention.WaitForEndOfStateCoroutine( this.animator, null, null, false ) );
			}
			else
			{
				yield return GameManager.StartIE( OtherExtention.UiPlay( this.animator, openAnimName ) );
			}

			// Clearing opening releases DisplayTextCoroutine's wait for the next icon and
			// re-enables input handling in Update.
			this.opening = false;

			yield break;
		}

		public void Close()
		{
			// closing is set before the coroutine runs, so Update stops at once and a new show
			// waits until the reset below is done.
			this.closing = true;
			GameManager.StartIE( CloseCoroutine() );
		}

		IEnumerator CloseCoroutine()
		{
			// An inactive balloon skips the close animation but still goes through the full reset.
			if( this.gameObject.activeSelf )
			{
				//キャンプ表示中でなければすぐ閉じる
				if( !UiCampManager.IsShowing )
				{
					this.animator.Play( closeAnimName );
					yield return new WaitForEndOfFrame();
					yield return GameManager.StartIE( OtherExtention.WaitForEndOfStateCoroutine( this.animator, null, null, false ) );
				}
				else
				{
					yield return GameManager.StartIE( OtherExtention.UiPlay( this.animator, closeAnimName ) );
				}
			}

			this.gameObject.SetActive( false );
			if( this.txtName != null ) { this.txtName.text = null; }
			this.oneByOneTxtMsg.SetText( null );
			this.transSpeaker = null;
			this.IsShowing = false;
			this.NowSpeakerCharaId = 0;
			this.closing = false;
			if(uiMessageWin)
				uiMessageWin.ChackMessegeWindow();
			yield break;
		}

		void SetSpeaker( int charaId, string charaUniqueId = null )
		{
			// charaId 0 clears the speaker, so UpdateBalloonPosition falls back to the default
			// anchor.
			if( charaId == 0 )
			{
				this.transSpeaker = null;
				return;
			}

			// A unique ID, when one is given, selects lookup by unique ID; otherwise the plain
			// character ID is used.
			TypeId id = (charaUniqueId != null) ? (TypeId.UNIQUE_ID) : (TypeId.CHARA_ID);
			BaseCharacter chara = EventManager.GetEventCharaFromID( charaId, charaUniqueId, id );
			if( chara == null )
			{
				this.transSpeaker = null;
			}
			else
			{
				this.transSpeaker = chara.transform;
			}
		}

		private void SetBalloonDefaultPosition()
		{
			if( this.isNotDefateDefaultPosition ) { return; }

			rectTransform.anchorMin = defaultBalloonAnchor;
			rectTransform.anchorMax = defaultBalloonAnchor;

			if( this.transArrow != null ) { this.transArrow.gameObject.SetActive( false ); }
		}

		private void UpdateBalloonPosition()
		{
			if( this.transSpeaker == null )
			{
				SetBalloonDefaultPosition();
				return;
			}

			// While the camera shakes, a showing balloon keeps its last position.
			if( MainCameraControl.IsShake && this.IsShowing ) { return; }

			// Example with the default fields: a speaker at viewport (0.8, 0.3) gives left true
			// and up false, so y becomes 0.3 + 0.35 = 0.65. The x value 0.8 clamps to 0.745,
			// giving anchor (0.745, 0.65).
			Vector3 posScreenSpace = MainCameraControl.camera.WorldToViewportPoint( this.transSpeaker.position );
			bool left = posScreenSpace.x > 0.5f;
			bool up = posScreenSpace.y > 0.5f;

			posScreenSpace.y += up ? balloonAnchorYOffsetBottom : balloonAnchorYOffsetTop;

			posScreenSpace.x = Mathf.Clamp( posScreenSpace.x, this.balloonAnchorMinX, this.balloonAnchorMaxX );
			posScreenSpace.y = Mathf.Clamp( posScreenSpace.y, this.balloonAnchorMinY, this.balloonAnchorMaxY );

			rectTransform.anchorMin = posScreenSpace;
			rectTransform.anchorMax = posScreenSpace;


			// The arrow's x comes from the speaker's UI position relative to this balloon, shifted
			// by arrowXposOffset and clamped to [arrowXposMin, arrowXposMax]. Its y is fixed at
			// the top or bottom value.
			var sp = GuiManager.GetUiPosFromWorldPos( this.transSpeaker.position, rectTransform, UI_ROOT_TYPE.BACK );

			sp.x += ( left ? -this.arrowXposOffset : this.arrowXposOffset );
			sp.x = Mathf.Clamp( sp.x, this.arrowXposMin, this.arrowXposMax );
			sp.y = ( up ? this.ArrowYposTop : this.ArrowYposBottom );

			if( this.transArrow != null )
			{
				this.transArrow.SetAnchoredPosition( sp.x, sp.y );
				this.transArrow.SetLocalScaleX( left ? ARROW_X_SCALE_R : ARROW_X_SCALE_L );
				this.transArrow.SetLocalScaleY( up ? ARROW_Y_SCALE_U : ARROW_Y_SCALE_D );
				this.transArrow.gameObject.SetActive( true );
			}
		}

		//発話者表情付きの場合
		public void ShowMessage( ref TalkInfo talkInfo, int _seId )
		{
			IsWaitingMessage = true;
			GameManager.StartIE( ShowMessageCoroutine( talkInfo, _seId ) );
		}

		//システムメッセージのまとめて表示
		public void ShowSystemMessage( ref TalkInfo talkInfo, BalloonPosition position, int _seId )
		{
			this.IsWaitingMessage = true;
			this.IsShowing = true;
			this.oneByOneTxtMsg.IsLine = false;
			this.pageSend = MessagePageSend.Button;
			this.systemMsgSpeed = UiMessageWindow.systemMessageSpeed;
			this.IsAuto = false;

			// Example: TOP with Screen.height 1080 and a balloon 200 high sets anchored y to 1080
			// - 100 = 980. A position matching no case leaves y unchanged.
			switch( position )
			{
			case BalloonPosition.TOP:
				this.rectTransform.SetAnchoredPositionY( Screen.height - ( this.rectTransform.sizeDelta.y / 2 ) );
				break;
			case BalloonPosition.CENTER:
				this.rectTransform.SetAnchoredPositionY( 0 );
				break;
			case BalloonPosition.UNDER:
				this.rectTransform.SetAnchoredPositionY( -Screen.height + ( this.rectTransform.sizeDelta.y / 2 ) );
				break;
			}

			GameManager.StartIE( ShowSystemMessageCoroutine( talkInfo, _seId ) );
		}

		//システムメッセージの1行表示。
		public void ShowSystemOneMessage( string str, BalloonPosition position, int _seId )
		{
			// Wraps the string in a one-page TalkInfo, then follows the same setup as
			// ShowSystemMessage.
			TalkInfo talkInfo = new TalkInfo();
			talkInfo.pageNum = 1;
			talkInfo.message = new string[1];
			talkInfo.message[0] = str;
			this.IsWaitingMessage = true;
			this.IsShowing = true;
			this.oneByOneTxtMsg.IsLine = false;
			this.pageSend = MessagePageSend.Button;
			this.systemMsgSpeed = UiMessageWindow.systemMessageSpeed;
			this.IsAuto = false;

			switch( position )
			{
			case BalloonPosition.TOP:
				this.rectTransform.SetAnchoredPositionY( Screen.height - ( this.rectTransform.sizeDelta.y / 2 ) );
				break;
			case BalloonPosition.CENTER:
				this.rectTransform.SetAnchoredPositionY( 0 );
				break;
			case BalloonPosition.UNDER:
				this.rectTransform.SetAnchoredPositionY( -Screen.height + ( this.rectTransform.sizeDelta.y / 2 ) );
				break;
			}

			GameManager.StartIE( ShowSystemMessageCoroutine( talkInfo, _seId ) );
		}

		public void ShowScreenMessage( ref TalkInfo _talkInfo, MessagePosition _pos, MessageSend _send, MessagePageSend _pageSend, float _yPos )
		{
			// Fixed positions keep x at 0; Manual takes its y from _yPos. A position matching no
			// case leaves the balloon where it is.
			switch( _pos )
			{
			case MessagePosition.Top:
				rectTransform.SetAnchoredPosition( 0, +272f );
				break;
			case MessagePosition.Center:
				rectTransform.SetAnchoredPosition( 0, 0f );
				break;
			case MessagePosition.Under:
				rectTransform.SetAnchoredPosition( 0, -272f );
				break;
			case MessagePosition.Manual:
				rectTransform.SetAnchoredPosition( 0f, _yPos );
				break;
			}


			// The send mode picks the typing speed: Char uses NORMAL, Page uses BLUK, and Line
			// uses LINE with line-wise display.
			switch( _send )
			{
			case MessageSend.Char:
				systemMsgSpeed = MessageSpeed.NORMAL;
				oneByOneTxtMsg.IsLine = false;
				break;
			case MessageSend.Line:
				systemMsgSpeed = MessageSpeed.LINE;
				oneByOneTxtMsg.IsLine = true;
				break;
			case MessageSend.Page:
				systemMsgSpeed = MessageSpeed.BLUK;
				oneByOneTxtMsg.IsLine = false;
				break;
			}

			sendTime = 0f;
			pageSend = _pageSend;
			// Setting IsAuto here lets Update time the first page; DisplayTextCoroutine sets it
			// again from pageSend after each page's text.
			IsAuto = pageSend == MessagePageSend.Auto;

			IsWaitingMessage = true;
			IsShowing = true;

			GameManager.StartIE( ShowSystemMessageCoroutine( _talkInfo, 0 ) );
		}

		//発話者付きの1行表示。
		public void ShowOneMessage( string str, int _seId )
		{
			TalkInfo talkInfo = new TalkInfo();
			talkInfo.pageNum = 1;
			talkInfo.message = new string[1];
			talkInfo.message[0] = str;
			IsWaitingMessage = true;
			GameManager.StartIE( ShowMessageCoroutine( talkInfo, _seId ) );
		}

		private IEnumerator ShowMessageCoroutine( TalkInfo talkInfo, int _seId )
		{
			// Waiting out a pending close matters, since the close's reset would otherwise wipe
			// the new text and IsShowing.
			while( this.closing ) { yield return 0; }
			//表示位置設定
			if( EventManager.MsgBalloonSpeakerCharaId == 0 )
			{//そのセリフを喋らせるキャラID指定が設定されていなかった場合
				SetSpeaker(talkInfo.motionInfo.eventCharaID);
				this.NowSpeakerCharaId = talkInfo.motionInfo.eventCharaID;
			}
			else
			{//セリフを喋らせるキャラ指定があった場合
				SetSpeaker( EventManager.MsgBalloonSpeakerCharaId, EventManager.MsgBalloonSpeakerCharaUniqueId );
				this.NowSpeakerCharaId = EventManager.MsgBalloonSpeakerCharaId;
				EventManager.MsgBalloonSpeakerCharaId = 0;
				EventManager.MsgBalloonSpeakerCharaUniqueId = null;
			}



			// The position is set before activation so the balloon appears next to the speaker
			// from its first frame.
			UpdateBalloonPosition();

			if( uiMessageWin )
				uiMessageWin.gameObject.SetActive( true );
			gameObject.SetActive(true);
			this.opening = true;
			// OpenCoroutine runs alongside this one, so the first page starts typing during the
			// open animation.
			GameManager.StartIE( OpenCoroutine( _seId ) );

			this.IsShowing = true;
			this.oneByOneTxtMsg.IsLine = false;

			for (int page = 0; page < talkInfo.pageNum; page++)
			{
				// Speaker messages take their speed from UiMessageWindow.messageSpeed, while
				// system messages use systemMsgSpeed.
				this.oneByOneTxtMsg.betweenTimeOneByOne = UiMessageWindow.messageSpeed.ToSpeed();
				yield return GameManager.StartIE(this.DisplayTextCoroutine(talkInfo, page));

				if (!IsAuto)
				{
					SoundManager.PlaySE(2, AudioPlayerCri.seCategory.seCategoryMain);
				}
			}

			IsWaitingMessage = false;

			if( GuiManager.IsShopSpeak || GuiManager.IsInputName )
			{
				GuiManager.CloseMessageWindow();
				yield break;
			}

			// In these states the balloon stays open after the last page and this coroutine leaves
			// the close to other code.
			if( EventManager.IsEvent || GameManager.NowGameState == GAME_STATE.BATTLE ||
				GuiManager.Fading || GuiManager.BlackOut || UiShopManager.IsShowing )
			{
				yield break;
			}

			GuiManager.CloseMessageWindow();

			yield break;
		}

		private IEnumerator ShowSystemMessageCoroutine( TalkInfo talkInfo, int _seId )
		{
			while( this.closing ) { yield return 0; }

			SetSpeaker( 0 );

			if( uiMessageWin )
				uiMessageWin.gameObject.SetActive( true );

			gameObject.SetActive( true );

			// The text is cleared before opening so the previous message does not show during the
			// open animation.
			this.oneByOneTxtMsg.SetText(string.Empty);

			this.opening = true;
			GameManager.StartIE( OpenCoroutine( _seId ) );
			// The wait for the open animation happens only for non-auto messages whose speed is
			// not the enum's zero value; otherwise typing starts at once.
			while( this.opening && !IsAuto && systemMsgSpeed != 0 ) { yield return 0; }

			this.IsShowing = true;

			for (int page = 0; page < talkInfo.pageNum; page++)
			{
				this.oneByOneTxtMsg.betweenTimeOneByOne = systemMsgSpeed.ToSpeed();
				yield return GameManager.StartIE(this.DisplayTextCoroutine(talkInfo, page));

				if (!IsAuto)
				{
					SoundManager.PlaySE(2, AudioPlayerCri.seCategory.seCategoryMain);
				}
			}

			IsWaitingMessage = false;

			if( GuiManager.IsShopSpeak || GuiManager.IsInputName )
			{
				GuiManager.CloseMessageWindow();
				yield break;
			}

			if( EventManager.IsEvent || GameManager.NowGameState == GAME_STATE.BATTLE ||
				GuiManager.Fading || GuiManager.BlackOut || UiShopManager.IsShowing )
			{
				yield break;
			}


			GuiManager.CloseMessageWindow();

			yield break;
		}

		private IEnumerator DisplayTextCoroutine( TalkInfo talkInfo, int page = 0 )
		{
			this.goNextIcon.SetActive( false );

			// While skipping, face ID 0 is passed in place of the character's face.
			if( EventManager.IsSkipMsg )
			{
				//顔画像の表示
				SetFaceImage(0);
			}
			else
			{
				//顔画像の表示
				SetFaceImage( talkInfo.motionInfo.eventCharaID );
			}

			//キャラの名前を表示
			if( txtName != null )
			{
				// An empty name disables the name Text rather than showing a blank label.
				if( talkInfo.charaName.IsNullOrEmpty() )
				{
					this.txtName.enabled = false;
				}
				else
				{
					this.txtName.enabled = true;
					this.txtName.text = talkInfo.charaName;
				}
			}


			// メッセージタグがあれば変換する
			string message = talkInfo.message[page];
			List<UiTagData> tagDataList = new List<UiTagData>();
			// Tags are converted before typing, so the one-by-one display works on the converted
			// string.
			if( UiCommon.CheckTag( message, ref tagDataList ) )
			{
				message = UiCommon.ConversionTag( message, ref tagDataList );
			}

			goNextBtnPressed = false;

			//メッセージを1文字ずつ表示。
			yield return GameManager.StartIE( this.oneByOneTxtMsg.DisplayOneByOneCoroutine( message ) );

			//開くアニメーションが終わるまで待ち
			while( this.opening ) { yield return new WaitForEndOfFrame(); }

			this.goNextIcon.SetActive( true );

			goNextBtnPressed = false;

			// Scroll leaves IsAuto and sendTime as they were.
			switch( pageSend )
			{
			case MessagePageSend.Button:
				IsAuto = false;
				sendTime = 0f;
				break;
			case MessagePageSend.Auto:
				IsAuto = true;
				sendTime = 0f;
				goNextIcon.SetActive( false );
				break;
			case MessagePageSend.Scroll:
				break;
			}

			//スキップ中でなければ押されるまで待つ
			while( !EventManager.IsSkipMsg && !goNextBtnPressed )
			{
				yield return 0;
			}

			yield break;
		}

		//顔画像の差し替え。
		private void SetFaceImage( int charaId )
		{
			if( imgFace == null ) { return; }

			UiCommon.SetSprite( UiImageType.Message, charaId, ref imgFace );
		}

		//「次へ」ボタンが押された場合のコールバック処理。
		private void OnGoNextBtnPressed()
		{
			// Only the first call per page has effect until DisplayTextCoroutine clears the flag.
			if( goNextBtnPressed ) { return; }

			goNextIcon.SetActive( false );
			this.oneByOneTxtMsg.GoNext();

			goNextBtnPressed = true;
		}

		public void SetBGImage( string textureName )
		{
			if( this.bgImage != null )
			{
				this.bgImage.sprite = UiCommon.GetSprite( textureName );
				if( this.bgImage.sprite == null )
				{
					// A texture name that yields no sprite falls back to this fixed sprite.
					this.bgImage.sprite = UiCommon.GetSprite( "ui_bal_0001_01" );
				}
			}
		}

		public void SetAnchorYOffsetTop( float _y )
		{
			//初回はデフォルト値を記録
			if( tempYOffsetTop <= -5f )
			{
				tempYOffsetTop = this.balloonAnchorYOffsetTop;
			}
			//-5以下の数値の場合はイベント前の値に戻す
			if( _y <= -5f )
			{
				this.balloonAnchorYOffsetTop = tempYOffsetTop;
			}
			else
			{
				this.balloonAnchorYOffsetTop = _y;
			}
		}

		public void SetAnchorYOffsetBottom( float _y )
		{
			//初回はデフォルト値を記録
			if( tempYOffsetBottom <= -5f )
			{
				tempYOffsetBottom = this.balloonAnchorYOffsetBottom;
			}

			//-5以下の数値の場合はイベント前の値に戻す
			if( _y <= -5f )
			{
				this.balloonAnchorYOffsetBottom = tempYOffsetBottom;
			}
			else
			{
				this.balloonAnchorYOffsetBottom = _y;
			}
		}
	}
}
