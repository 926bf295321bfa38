/*
 * Hosts two UiMapObject panels, one opened for UiMapType.Map and one for UiMapType.Tutorial, and
 * orders their opening and closing. InitializeCoroutine either loads both panels from resources
 * through CreateUiCoroutine or hides the inspector-assigned ones, then waits until createdUi is
 * set. Open runs OpenCoroutine, which closes anything already showing, waits for that close, then
 * opens one panel. Update closes the window on Circle or Cross. The isOpening and isEnding flags
 * make Open, Close and Update wait on or skip each other.
 */
using UnityEngine;
using System.Collections;

namespace Elvezo
{
	public class UiMapWindow : UiBaseMonoBehaviour
	{
		[SerializeField] private UiMapObject mapObject;
		[SerializeField] private UiMapObject tutorialObject;

		/// <summary>
		/// Set only while OpenCoroutine is opening a panel; Close waits on it and Update ignores
		/// input while it is set.
		/// </summary>
		bool isOpening = false;
		public bool IsOpening
		{
			get { return this.isOpening; }
		}

		bool isEnding = false;
		public bool IsEnding
		{
			get { return this.isEnding; }
		}

		/// <summary>
		/// True while either panel shows; Close deactivates this GameObject only once this turns
		/// false.
		/// </summary>
		public bool IsShowing
		{
			get
			{
				return (this.mapObject != null && this.mapObject.IsShowing) ||
					   (this.tutorialObject != null && this.tutorialObject.IsShowing);
			}
		}

		public void Update()
		{
			// Input is ignored while the window is hidden or mid-transition, so a press cannot
			// start a second Close during an open or a close.
			if( !IsShowing ) { return; }
			if( IsOpening ) { return; }
			if( IsEnding ) { return; }

			if( InputManager.GetButtonDown( "Circle" ) ||
				InputManager.GetButtonDown( "Cross" ) )
			{
				//閉じる。
				GameManager.StartIE( Close() );
			}
		}

		public IEnumerator InitializeCoroutine()
		{
			if( this.createdUi )
			{
				yield break;
			}

			CheckProcessingTime("Map");

			// A null mapObject means the panels were not assigned, so both are loaded; that load
			// finishes over later frames, which is why the loop below waits for createdUi.
			if( this.mapObject == null )
			{
				GameManager.StartIE( CreateUiCoroutine() );
			}
			else
			{
				if( this.mapObject != null ) { this.mapObject.gameObject.SetActive( false ); }
				if( this.tutorialObject != null ) { this.tutorialObject.gameObject.SetActive( false ); }

				this.createdUiObj = null;
				this.createdUi = true;
			}

			while( !this.createdUi )
			{
				yield return new WaitForEndOfFrame();
			}

			this.isOpening = false;
			this.isEnding = false;

			CheckProcessingTime("Map");

			yield break;
		}

		IEnumerator CreateUiCoroutine()
		{
			string parentName = "UiMapWindow";

			this.createdUiObj = null;

			// CreateUiObjFromResCoroutine leaves its result in createdUiObj, which is cleared
			// before each load so a failed load leaves the panel null instead of reusing the
			// previous object.
			yield return GameManager.StartIE( CreateUiObjFromResCoroutine( "ui_image_0001", parentName, null, true, UI_ROOT_TYPE.FRONT ) );

			if( this.createdUiObj != null )
			{
				this.mapObject = this.createdUiObj.gameObject.GetComponent<UiMapObject>();
				this.mapObject.gameObject.SetActive( false );
			}

			this.createdUiObj = null;

			yield return GameManager.StartIE( CreateUiObjFromResCoroutine( "ui_tutorial_0001", parentName, null, true, UI_ROOT_TYPE.FRONT ) );

			if( this.createdUiObj != null )
			{
				this.tutorialObject = this.createdUiObj.gameObject.GetComponent<UiMapObject>();
				this.tutorialObject.gameObject.SetActive( false );
			}

			this.createdUiObj = null;

			this.createdUi = true;

			yield break;
		}

		//表示。
		public void Open( UiMapType _type, string _spriteName, string _titleId, string _messageId )
		{
			GameManager.StartIE( OpenCoroutine( _type, _spriteName, _titleId, _messageId ) );
		}

		IEnumerator OpenCoroutine( UiMapType _type, string _spriteName, string _titleId, string _messageId )
		{
			// A second open requested while one is in progress is dropped, not queued.
			if( this.isOpening ) { yield break; }

			//もし表示中だったら強制的に閉じる
			if( this.IsShowing )
			{
				// Close is started rather than awaited; the loop below waits while isEnding is
				// set.
				GameManager.StartIE( Close() );
			}

			while( this.isEnding )
			{
				yield return new WaitForEndOfFrame();
			}

			if( !this.IsShowing )
			{
				this.gameObject.SetActive( true );
			}

			// Pc用リソースを使う
			_spriteName += "_pc";

			this.isOpening = true;

			// For example, a sprite name "map_01" arrives here as "map_01_pc".
			switch( _type )
			{
			case UiMapType.Map:
				if( this.mapObject != null )
				{
					yield return GameManager.StartIE( this.mapObject.Open( _spriteName, _titleId, _messageId ) );
				}
				break;
			case UiMapType.Tutorial:
				if( this.tutorialObject != null )
				{
					yield return GameManager.StartIE( this.tutorialObject.Open( _spriteName, _titleId, _messageId ) );
				}
				break;
			// Any other type opens no panel and only sets and clears isOpening.
			default:
				break;
			}

			this.isOpening = false;

			yield break;
		}

		//閉じる。
		public IEnumerator Close()
		{
			// A second Close while one is already running returns at once.
			if( this.isEnding ) { yield break; }

			//開き終わっていない場合は開き終わるまで待つ
			while( this.isOpening ) { yield return new WaitForEndOfFrame(); }

			//表示中じゃないならreturn。
			if( !this.IsShowing ) { yield break; }

			this.isEnding = true;

			// The panels close one after the other, map first, each waited on in turn.
			if( this.mapObject != null && this.mapObject.IsShowing )
			{
				yield return GameManager.StartIE( this.mapObject.Close() );
			}

			if( this.tutorialObject != null && this.tutorialObject.IsShowing )
			{
				yield return GameManager.StartIE( this.tutorialObject.Close() );
			}

			this.isEnding = false;

			// The GameObject is deactivated only when neither panel still shows.
			if( !this.IsShowing )
			{
				this.gameObject.SetActive( false );
			}

			yield break;
		}
	}
}
