/*
 * Title screen content driven by UiTitleWindow: first a press-start prompt, then a vertical list
 * of buttons. Button 1 also toggles left and right between continuing and deleting the save. Init
 * links the window and resets the selection according to whether save data exists. OnPressStart
 * swaps the prompt for the buttons and asks the window for its Main state. Update_Control moves
 * the selection, and OnCircle acts on buttonIndex and buttonIndex02, asking for confirmation
 * before a new game overwrites existing data.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;


namespace Elvezo
{
	public class UiTitleMain : UiChoices
	{
		[SerializeField] private Text	 pressText;
		[SerializeField] private Animator pressAnime;
		[SerializeField] private EffectUnit	  pressEffect;

		[SerializeField] private button[] buttons;

		[SerializeField] private GameObject	  cursorL;
		[SerializeField] private GameObject	  cursorR;

		[SerializeField] private EffectUnit	  snowEffect;
		[SerializeField] private Text	 copy;


		private UiTitleWindow uiTitleWin;

		/// <summary>
		/// Vertical selection; it wraps at both ends of buttons.
		/// </summary>
		private int buttonIndex = 0;
		/// <summary>
		/// Sub-choice on button 1: 0 continues, 1 deletes. Only LEFT, RIGHT and Reset change it.
		/// </summary>
		private int buttonIndex02 = 0;

		private bool isExistSaveData = false;

		public UiTitleMain() {}


		public void Update_Control(UiChoices.MoveDirection _direction)
		{
			int tempIndex = buttonIndex;

			switch(_direction)
			{
			// Example with three buttons: UP from 2 gives 3, which the wrap below turns into 0;
			// DOWN from 0 gives -1, which becomes 2.
			case MoveDirection.UP: buttonIndex++; break;
			case MoveDirection.DOWN: buttonIndex--; break;

			case MoveDirection.LEFT:
				// Horizontal input applies only on button 1 and only when it would change
				// buttonIndex02; otherwise it returns without a sound or a cursor change.
				if(buttonIndex != 1 || buttonIndex02 == 0) { return; }

				buttons[buttonIndex].animator.enabled = true;
				buttons[buttonIndex].animator.Play("ui_title_delete_out", 0, 0.0f);
				cursorL.SetActive(false);
				cursorR.SetActive(true);
				buttonIndex02 = 0;

				buttons[buttonIndex].cursor.Play("ui_blink_cursor_blue");
				UiCampManager.PlayCampSE(2);
				return;

			case MoveDirection.RIGHT:
				if(buttonIndex != 1 || buttonIndex02 == 1) { return; }

				buttons[buttonIndex].animator.enabled = true;
				buttons[buttonIndex].animator.Play("ui_title_delete_in", 0, 0.0f);
				cursorL.SetActive(true);
				cursorR.SetActive(false);
				buttonIndex02 = 1;

				buttons[buttonIndex].cursor.Play("ui_blink_cursor_blue");
				UiCampManager.PlayCampSE(2);
				return;
			}

			if(buttonIndex >= buttons.Length) { buttonIndex = 0; }
			if(buttonIndex < 0) { buttonIndex = buttons.Length - 1; }


			// tempIndex still holds the previous selection, so its cursor is hidden before the new
			// one is shown.
			buttons[tempIndex].cursor.gameObject.SetActive(false);
			buttons[buttonIndex].cursor.gameObject.SetActive(true);
			buttons[buttonIndex].cursor.Play("ui_blink_cursor_blue");

			UiCampManager.PlayCampSE(2);
		}




		// ================================================================
		// ================================================================
		public void Init(UiTitleWindow _baseWin)
		{
			this.uiTitleWin = _baseWin;
			mainUiBase = _baseWin;

			Reset();


			// 英語版だったら座標ずらしのレイアウト追加
			if (Common.GetLanguage() != LANGUAGE.JP)
			{
				GameObject logoObj = OtherExtention.FindInChildren(gameObject, "logo");
				if(logoObj != null)
				{
					RectTransform logoRect = logoObj.GetComponent<RectTransform>();
					if(logoRect != null)
					{
						// For languages other than Japanese the logo gets a fixed 1024x512 size;
						// it is found by name and skipped if absent.
						logoRect.sizeDelta = new Vector2(1024f, 512f);
					}
				}
			}


			Initialize();
		}


		public IEnumerator FadeIn()
		{
			// Without an animator the fade is skipped; the animator is enabled only while the clip
			// plays.
			if(animator == null) { yield break; }

			animator.enabled = true;
			yield return GameManager.StartIE(OtherExtention.UiPlay(animator, "ui_title_fade_in"));
			animator.enabled = false;
		}

		public IEnumerator FadeOut()
		{
			if(animator == null) { yield break; }

			animator.enabled = true;
			yield return GameManager.StartIE(OtherExtention.UiPlay(animator, "ui_title_fade_out"));
			animator.enabled = false;
		}



		// ================================================================
		// ================================================================
		private void Reset()
		{
			isExistSaveData = SaveDataManager.IsExistSaveData();
			// セーブデータがあったら
			if(isExistSaveData)
			{
				// With save data the cursor starts on button 1 with the continue side chosen;
				// without it, on button 0.
				buttonIndex = 1;
				buttonIndex02 = 0;
			}
			// セーブデータがなかったら
			else
			{
				buttonIndex = 0;
				buttonIndex02 = 0;
			}


			// ボタンリセット
			for(int i = 0; i < buttons.Length; i ++)
			{
				buttons[i].cursor.gameObject.SetActive(i == buttonIndex);
			}


			// エフェクト停止
			if(pressEffect)
			{
				pressEffect.ReuseFlag = true;
				pressEffect.gameObject.SetActive(false);
			}


			// 通常時の文字列
			if(pressText)
			{
				string text = string.Empty;

				// キーボード操作か
				string messageId = GameManager.IsKeyboardGuide ? "SYS338" : "SYS337";

				ParameterManager.GetUIMessageData(messageId, out text);
				pressText.text = text;
			}

			// 著作権表記
			if(copy)
			{
				string text = string.Empty;
				ParameterManager.GetUIMessageData("SYS125", out text);
				string temp = UiCommon.FONT_COPYRIGHT;
				copy.text = temp + text;
			}


			// カーソルLR表示
			SetCursorLR(false);
		}


		public IEnumerator OnPressStart()
		{
			// press start押したことの反映
			if(pressEffect) { pressEffect.gameObject.SetActive(true); }
			pressAnime.enabled = true;
			// Waits for the prompt's exit clip before the buttons appear.
			yield return GameManager.StartIE(Elvezo.OtherExtention.UiPlay(pressAnime, "ui_title_start_out"));
			pressAnime.enabled = false;
			pressAnime.gameObject.SetActive(false);

			
			// ボタン表示
			SetButtons(true);
			cursorR.SetActive(true);
			buttons[1].animator.enabled = true;
			// Normalized time 1 starts delete_out at its end, so button 1 shows the continue side
			// at once. This matches buttonIndex02 0 and the right cursor made visible just above.
			buttons[1].animator.Play("ui_title_delete_out", 0, 1);


			if(uiTitleWin)
			{
				// The window was set to None when start was pressed, so input stays ignored until
				// this call returns it to Main.
				uiTitleWin.ChangeState(UiTitleWindow.UiTitleState.Main);
			}
		}

		public void OnCircle()
		{
			buttons[buttonIndex].cursor.Play("ui_flash_cursor_select");
			SoundManager.PlaySE(3, AudioPlayerCri.seCategory.seCategoryMain);

			// はじめから
			if(buttonIndex == 0)
			{
				// 続きあるとき
				if(isExistSaveData)
				{
					string text = string.Empty;
					ParameterManager.GetUIMessageData("SYS224", out text);
					// With existing save data a confirmation opens first, and OnCheckNewGame
					// receives the answer.
					GuiManager.OpenSystemSelect(text, true, OnCheckNewGame, true);	
				}
				// 続きないとき
				else
				{
					GameManager.StartIE(TitleManager.OnNewGame());
				}
			}
			// つづきから
			else if(buttonIndex == 1 && buttonIndex02 == 0)
			{
				GameManager.StartIE(TitleManager.OnLoad());
			}
			// そのまま消去
			else if(buttonIndex == 1 && buttonIndex02 == 1)
			{
				GameManager.StartIE(TitleManager.OnDeleteSaveData());
			}
		}
		/// <summary>
		/// Confirmation callback. On a refusal it restores the blinking cursor and puts the window
		/// back in Main, because the window set None when Circle was pressed. It returns true in
		/// both cases.
		/// </summary>
		private bool OnCheckNewGame(bool _flag)
		{
			if (_flag)
			{
				// はじめから
				GameManager.StartIE(TitleManager.OnNewGame());
			}
			// 何もしない
			else
			{
				// 選んでいたボタンの文字元に戻す
				buttons[buttonIndex].cursor.Play("ui_blink_cursor_blue");
				uiTitleWin.ChangeState(UiTitleWindow.UiTitleState.Main);
			}

			return true;
		}


		public void SetButtons(bool _active)
		{
			for(int i = 0; i < buttons.Length; i ++)
			{
				buttons[i].gameObject.SetActive(_active);

				// Button animators are left disabled here; only LEFT/RIGHT in Update_Control and
				// OnPressStart re-enable the one on button 1 to play a clip.
				if(buttons[i].animator)
				{
					buttons[i].animator.enabled = false;
				}
			}
		}
		public void SetSnowEffect(bool _active)
		{
			if(snowEffect)
			{
				snowEffect.gameObject.SetActive(_active);
			}
		}

		public void SetPressObject(bool _active)
		{
			// pressStart
			if(pressAnime)
			{
				pressAnime.gameObject.SetActive(_active);
			}
		}

		public void SetCursorLR(bool _active)
		{
			if(cursorL) { cursorL.SetActive(_active); }
			if(cursorR) { cursorR.SetActive(_active); }
		}



		/// <summary>
		/// Per-button references set in the inspector; the cursor object is active only on the
		/// selected button.
		/// </summary>
		[System.Serializable]
		private struct button
		{
			public Animator animator;
			public GameObject gameObject;
			public Text text;

			public Animator cursor;
		}
	}
}
