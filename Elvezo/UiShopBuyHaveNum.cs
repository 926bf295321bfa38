/*
 * Shows in a shop panel how many of an item the player holds, and plays an error animation on
 * request. Init stores the main window, hides and disables the error animator, then runs the base
 * initialisation. SetHaveNum shows the first two texts and writes the count, while the other two
 * setters hide texts 0 to 5. PlayErrorAnime runs a coroutine that shows the animator, waits for
 * its clip and hides it again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace Elvezo
{

	public class UiShopBuyHaveNum : UiShopChoices 
	{
		[SerializeField] private Text[] texts;			// 0 : おもっている数 : 数値
		[SerializeField] private Animator errorAnime;	// エラーアニメ

		// 初期化
		public void Init( UiBaseWindow mainWin )
		{
			mainUiBase = mainWin;

			// エラーアニメ
			if ( errorAnime != null )
			{
				// Kept hidden and disabled until ErrorAnimeCoroutine plays it.
				errorAnime.gameObject.SetActive ( false );
				errorAnime.enabled = false;
			}

			base.Initialize();
		}

		// おもっている数をセットする
		public void SetHaveNum( int itemId )
		{
			// ElementActive
			texts[0].gameObject.SetActive ( true );
			texts[1].gameObject.SetActive ( true );
			// Every text after index 1 is hidden.
			for ( int i = 2; i < texts.Length; ++i ) texts[i].gameObject.SetActive ( false );

			ushort num = ItemManager.GetHaveItemNum ( itemId );
			texts[1].text = num.ToString ();
			// A count of 99 or more is red, e.g. 99 turns red and 98 stays white.
			texts[1].color = ( num >= 99 ) ? UiCommon.color_Red : UiCommon.color_White;
		}

		// おもっている数と装備中キャラクターをセットする
		public void SetHaveNumAndEquipmentCharacter( int itemId )
		{
			// ElementActive
			texts[0].gameObject.SetActive ( false );
			texts[1].gameObject.SetActive ( false );
			texts[2].gameObject.SetActive ( false );
			texts[3].gameObject.SetActive ( false );
			texts[4].gameObject.SetActive ( false );
			texts[5].gameObject.SetActive ( false );
		}

		// おもっている数と装備中キャラクターをセットする
		public void SetHaveNumAndEquipmentNum( int _itemId, int _uniqueId )
		{
			// ElementActive
			texts[0].gameObject.SetActive ( false );
			texts[1].gameObject.SetActive ( false );
			texts[2].gameObject.SetActive ( false );
			texts[3].gameObject.SetActive ( false );
			texts[4].gameObject.SetActive ( false );
			texts[5].gameObject.SetActive ( false );
		}

		/** エラー アニメーション再生 */
		public void PlayErrorAnime()
		{
			GameManager.StartIE ( ErrorAnimeCoroutine() );
		}

		/** エラー アニメーション コルーチン */
		IEnumerator ErrorAnimeCoroutine()
		{
			// エラーアニメ
			if ( errorAnime == null )
			{
				// Without an animator, nothing is played.
				yield break;
			}
			errorAnime.gameObject.SetActive ( true );
			errorAnime.enabled = true;
			
			// Waits for the clip to end before the animator is turned off again.
			yield return GameManager.StartIE ( OtherExtention.UiPlay( errorAnime, "ui_error_limit" ) );
			
			errorAnime.enabled = false;
			errorAnime.gameObject.SetActive ( false );
		}
	}
}
