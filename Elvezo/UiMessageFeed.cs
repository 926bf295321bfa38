/*
 * Shows one feed message: converts tags, sets the text, activates the object, replays the enable
 * effect, plays the feed animation and then hides. Each Show takes a new serial number, so when an
 * older coroutine ends its animation after a newer Show has begun, it leaves the object and
 * IsShowing to the newer one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;


namespace Elvezo
{
	public class UiMessageFeed : UiBaseMonoBehaviour
	{
		[SerializeField] private Text txtMessage;

		[SerializeField] private EffectUnit effectOnEnable;

		public bool IsShowing { get; private set; }

		private int showSerial;


		private void Awake()
		{
			effectOnEnable.ReuseFlag = true;
		}


		public void Show( string msg )
		{
			GameManager.StartIE( ShowCoroutine( msg ) );
		}


		private IEnumerator ShowCoroutine( string msg )
		{
			int serial = ++showSerial;
			IsShowing = true;

			// メッセージタグがあれば変換する
			List<UiTagData> tagDataList = new List<UiTagData>();
			if( UiCommon.CheckTag( msg, ref tagDataList ) )
			{
				msg = UiCommon.ConversionTag( msg, ref tagDataList );
			}

			txtMessage.text = msg;

			base.gameObject.SetActive( true );
			effectOnEnable.Replay();

			yield return GameManager.StartIE( OtherExtention.UiPlay( this.animator, "ui_sys_0003_01" ) );

			// A newer Show started during the animation; hiding here would cut that message short.
			if( serial != showSerial )
			{
				yield break;
			}

			base.gameObject.SetActive( false );

			IsShowing = false;
			yield break;
		}

	}
}
