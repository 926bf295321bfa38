/*
 * Holds three children, a system text, a feed balloon and a telop balloon, taken from the
 * inspector or loaded from resources. This GameObject stays active only while a child is showing.
 * The text and feed methods activate the window, forward the call to a child, and start
 * ChackFeedMessage, which polls all three children and deactivates the window once none is
 * showing. InitializeCoroutine waits until createdUi is set before returning.
 */
using UnityEngine;
using System.Collections;

namespace Elvezo
{
	public class UiMessageFeedWindow : UiBaseMonoBehaviour
	{
		[SerializeField] private UiSystemText sysText;
		[SerializeField] private UiMessageFeed uiFeedBalloon;
		[SerializeField] private UiCommonBalloon uiTelopBalloon;

		/// <summary>
		/// Reflects only the system text, not the feed or telop balloons.
		/// </summary>
		public bool IsOneMessageShow
		{
			get{ return sysText.IsShowing;}
		}


		public IEnumerator InitializeCoroutine()
		{
			if( this.createdUi )
			{
				yield break;
			}

			CheckProcessingTime("MessageFeed");

			// A null sysText means the children were not assigned, so all three are loaded in
			// order.
			if( this.sysText == null )
			{
				GameManager.StartIE( CreateUiCoroutine() );
			}
			else
			{
				if( this.sysText != null ) { this.sysText.gameObject.SetActive( false ); }
				if( this.uiFeedBalloon != null ) { this.uiFeedBalloon.gameObject.SetActive( false ); }

				if( this.uiTelopBalloon != null )
				{
					this.uiTelopBalloon.Init( this );
				}

				this.createdUiObj = null;
				this.createdUi = true;
			}

			while( !this.createdUi )
			{
				yield return new WaitForEndOfFrame();
			}

			CheckProcessingTime("MessageFeed");

			yield break;
		}

		IEnumerator CreateUiCoroutine()
		{
			this.createdUiObj = null;

			yield return GameManager.StartIE( CreateUiObjFromResCoroutine( "ui_sys_0001", "UiMessageFeedWindow", null, true, UI_ROOT_TYPE.BACK ) );
			// A failed load stops here, so the remaining children are not loaded and createdUi is
			// not set.
			if( this.createdUiObj == null ) { yield break; }
			this.sysText = this.createdUiObj.gameObject.GetComponent<UiSystemText>();
			if( this.sysText != null ) { this.sysText.gameObject.SetActive( false ); }

			this.createdUiObj = null;

			yield return GameManager.StartIE( CreateUiObjFromResCoroutine( "ui_sys_0003", "UiMessageFeedWindow", null, true, UI_ROOT_TYPE.BACK ) );
			if( this.createdUiObj == null ) { yield break; }
			this.uiFeedBalloon = this.createdUiObj.gameObject.GetComponent<UiMessageFeed>();
			if( this.uiFeedBalloon != null ) { this.uiFeedBalloon.gameObject.SetActive( false ); }

			this.createdUiObj = null;

			yield return GameManager.StartIE( CreateUiObjFromResCoroutine( "ui_sys_0004", "UiMessageFeedWindow", null, true, UI_ROOT_TYPE.BACK ) );
			if( this.createdUiObj == null ) { yield break; }
			this.uiTelopBalloon = this.createdUiObj.gameObject.GetComponent<UiCommonBalloon>();
			if( this.uiTelopBalloon != null )
			{
				this.uiTelopBalloon.Init( this );
			}

			this.createdUiObj = null;
			this.createdUi = true;

			yield break;
		}

		/// <summary>
		/// 画面中央の下に一定時間で消える演出を行う
		/// </summary>
		public void ShowFeedMessage( string str )
		{
			if( !gameObject.activeSelf ) { gameObject.SetActive( true ); }
			if( this.uiFeedBalloon != null )
			{
				uiFeedBalloon.Show( str );
			}
			GameManager.StartIE( ChackFeedMessage() );
		}

		/// <summary>
		/// 画面の指定位置に指定秒数メッセージ表示を行う
		/// </summary>
		/// <param name="text">表示テキスト</param>
		/// <param name="showTime">表示秒数</param>
		/// <param name="isFization">演出しない場合：True</param>
		public void ShowSystemText( string text, bool isFization, int speedType, float showTime = -1 )
		{
			if( !gameObject.activeSelf ) { gameObject.SetActive( true ); }

			sysText.Show( text, isFization, speedType, showTime, false );
			GameManager.StartIE( ChackFeedMessage() );
		}

		public void ShowSystemTextBattle( string text )
		{
			if( !gameObject.activeSelf ) { gameObject.SetActive( true ); }

			sysText.ShowBattle( text );
			GameManager.StartIE( ChackFeedMessage() );
		}

		public void HideSystemText()
		{
			if( !gameObject.activeSelf ) { gameObject.SetActive( true ); }

			// The window is activated first, then ChackFeedMessage deactivates it again once
			// nothing is showing.
			sysText.Hide( true );
			GameManager.StartIE( ChackFeedMessage() );
		}

		/// <summary>
		/// テロップを出す
		/// </summary>
		public void OpenTelop( BalloonPosition position, string str )
		{
			// Unlike the text and feed methods, the telop methods start no ChackFeedMessage, so
			// the window stays active until a later check finds all three children hidden.
			if( !gameObject.activeSelf ) { gameObject.SetActive( true ); }
			if( this.uiTelopBalloon )
			{
				uiTelopBalloon.OpenTelop( position, str );
			}
		}

		/// <summary>
		/// 指定ワールドポジションにテロップを出す
		/// </summary>
		public void OpenTelopWorld( Vector3 worldPos, string str )
		{
			if( !gameObject.activeSelf ) { gameObject.SetActive( true ); }
			if( this.uiTelopBalloon )
			{
				uiTelopBalloon.OpenTelopWorld( worldPos, str );
			}
		}


		public void CloseTelop()
		{
			if( this.uiTelopBalloon )
			{
				uiTelopBalloon.Close();
			}
		}

		public IEnumerator ChackFeedMessage()
		{
			// If any child is null, the check ends without deactivating the window.
			if( this.uiFeedBalloon == null || this.sysText == null || this.uiTelopBalloon == null ) { yield break; }

			// Several checks can run at once, one per show call, and each deactivates the window
			// once all three children are hidden.
			while( this.uiFeedBalloon.IsShowing || this.sysText.IsShowing || this.uiTelopBalloon.IsShowing )
			{
				yield return new WaitForEndOfFrame();
			}

			gameObject.SetActive( false );
		}
	}
}
