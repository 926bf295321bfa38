/*
 * Drives one character's panel on the battle result screen: face, level text, and an experience
 * gauge that fills over time. UiResultWindow passes itself and a slot number to Init, then the
 * character to SetParameter. Open plays the intro, then SetAcquisitionExp asks the window for this
 * slot's gained experience. While some remains, Update runs Update_LvUp each frame in the
 * ExpUpdate state: the gauge fills over one second, a full gauge raises the level, and the Circle
 * button applies everything at once. When nothing remains, the shown value is written back to the
 * character, with levels capped at 99.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Elvezo
{
	/// <summary>
	/// キャラクターのリザルト情報設定用クラス
	/// </summary>
	public class UiResultCharacter : UiBaseMonoBehaviour
	{
		/// <summary>
		/// Seconds the level-up animator stays visible before ResetAnime hides it.
		/// </summary>
		private const float ANIME_TIME = 1.0f;
		private const float GAUGE_TIME = 1.0f;
		/// <summary>
		/// Fill step between plays of the gauge sound, which gives sounds at 0.3, 0.6 and 0.9.
		/// </summary>
		private const float GAUSE_SE_TIME = 0.3f;

		[SerializeField]
		private Image faceImage;	// 顔画像
		[SerializeField]
		private Image expImage;		// 獲得経験値ゲージ
		[SerializeField]
		private Text lv;			// レベル
		[SerializeField]
		private Animator lvAnime;	// レベルアップ演出
		[SerializeField]
		private Text lvText;
		private bool _isShowing;
		[SerializeField]
		private Animator matAnime;
		[SerializeField]
		private Text matText;

		private float acquisitionExp;	// 獲得経験値
		private short currentLv = 1;
		private float currentTime;					// 経過時間
		private CharacterParameter parameter;
		private bool isLvUpAnime;
		private float animeTime;
		private int charaNo;
		private UiResultWindow mainUiWin;
		private bool isLvup;
		private float testSe = GAUSE_SE_TIME;

		private string tempImageFilePath;
		/// <summary>
		/// Experience the gauge shows now; SetAcquisitionExp writes it to the parameter once the
		/// window has nothing more for this slot.
		/// </summary>
		private float tempExp;

		/// <summary>
		/// 次のレベルアップのための経験値
		/// </summary>
		public float NeedExp { get; private set; }

		/// <summary>
		/// 現在の経験値
		/// </summary>
		public float CurrentExp { get; private set; }

		/// <summary>
		/// キャラクターID
		/// </summary>
		public int CharaID => parameter.CharaId;

		/// <summary>
		/// 表示中か
		/// </summary>
		public bool IsShowing
		{
			get { return _isShowing; }
		}

		/// <summary>
		/// 更新処理
		/// </summary>
		void Update()
		{
			// レベルアップアニメーションが再生されていたら時間を加算する
			if (isLvUpAnime)
			{
				animeTime += Time.deltaTime;
				if (animeTime >= ANIME_TIME)
				{
					ResetAnime();
				}
			}

			// レベルアップ中だったら
			if (isLvup)
			{
				// The gauge advances only in the ExpUpdate state; in other states it pauses and
				// keeps currentTime.
				switch (mainUiWin.state)
				{
				case UiResultWindow.ResultState.ExpUpdate:
					Update_LvUp();
					break;
				}
			}

		}

		/// <summary>
		/// 初期化
		/// </summary>
		public void Init(UiResultWindow main, int no)
		{
			charaNo = no;
			mainUiWin = main;
		}

		/// <summary>
		/// 設定
		/// </summary>
		public void SetParameter(CharacterParameter param)
		{
			parameter = param;
			// 経験値取得前の数字を代入
			SetParameter(UiResultWindow.ResultState.Exp);

			// 顔画像取得
			if (faceImage != null && parameter != null)
			{
				UiCommon.SetSprite(UiImageType.Result , parameter.CharaId , ref faceImage);
			}
		}

		/// <summary>
		/// 開く(UiBase継承)
		/// </summary>
		public IEnumerator Open()
		{
			// Leftover level-up visuals are hidden first, and experience is fetched only after the
			// opening animation ends, so the gauge does not move while the panel animates in.
			ResetAnime();
			gameObject.SetActive(true);
			animator.Play("ui_btlres_0003_01");

			yield return StartCoroutine(OtherExtention.WaitForEndOfStateCoroutine(animator, null, null, false));

			SetAcquisitionExp(UiResultWindow.ResultState.ExpUpdate);
			_isShowing = true;
		}

		/// <summary>
		/// 閉じる(UiBase継承)
		/// </summary>
		public IEnumerator Close()
		{
			// A panel that is already hidden returns at once, without the close animation.
			if (gameObject.activeSelf == false)
			{
				yield break;
			}

			animator.Play("ui_btlres_0003_02");
			yield return StartCoroutine(OtherExtention.WaitForEndOfStateCoroutine(animator, null, null, false));
			gameObject.SetActive(false);
			_isShowing = false;
		}

		/// <summary>
		/// アニメーションリセット
		/// </summary>
		public void ResetAnime()
		{
			if (lvAnime != null)
			{
				lvAnime.gameObject.SetActive(false);
			}
			if (matAnime != null)
			{
				matAnime.gameObject.SetActive(false);
			}

			isLvUpAnime = false;
			animeTime = 0.0f;
		}

		/// <summary>
		/// 経験値ゲージなどの設定
		/// </summary>
		public void SetParameter(UiResultWindow.ResultState _state)
		{
			// Only the Exp state reloads level and experience from the parameter; other states
			// keep the current values and just redraw.
			switch (_state)
			{
			case UiResultWindow.ResultState.Exp:
				if (parameter != null)
				{
					// 現在のレベルを設定
					currentLv = parameter.charaStatus.baseStatus.lv;
					// 経験値取得前の数字を代入
					CurrentExp = parameter.charaStatus.exp;
					// 次のレベルに必要な経験値代入
					NeedExp = parameter.charaStatus.baseStatus.needExp;
				}
				break;
			}

			// 獲得した経験値はいったんリセット
			acquisitionExp = 0;

			// The gauge uses the rounded-up value: CurrentExp 30.2 with NeedExp 100 gives 0.31.
			expImage.fillAmount = Mathf.Ceil(CurrentExp) / NeedExp;
			currentTime = 0.0f;
			testSe = GAUSE_SE_TIME;

			// レベルMAXならゲージを最大に
			if (currentLv >= 99)
			{
				expImage.fillAmount = 1.0f;
			}

			SetLv(currentLv);
		}

		/// <summary>
		/// 獲得経験値の設定
		/// </summary>
		public void SetAcquisitionExp(UiResultWindow.ResultState _state)
		{
			// UiResultWindowから経験値持ってくる
			if (mainUiWin != null)
			{
				// UIResultWindowに格納されている経験値を持ってくる
				mainUiWin.UpdateAcquisitionExp(_state, charaNo, false, ref acquisitionExp);

				// レベルMAXなら獲得経験値0
				if (currentLv >= 99)
				{
					acquisitionExp = 0;
				}

				// With no experience left, the window's level-up flag for this slot is set and
				// per-frame updates stop.
				if (0 >= acquisitionExp)
				{
					//経験値取得しない場合は一気にゲージを増やし、主人公にフラグを立てる

					mainUiWin.UpdateLvUpFlag(charaNo, true);

					if (parameter != null)
					{
						// Each pass subtracts needExp, raises lv and calls UpdateLevel: exp 130
						// with needExp 100 gives exp 30 and one level. At 99, exp is set to 0 and
						// the loop stops.
						parameter.charaStatus.exp = (int)tempExp;
						while (parameter.charaStatus.exp >= parameter.charaStatus.baseStatus.needExp)
						{
							parameter.charaStatus.exp -= parameter.charaStatus.baseStatus.needExp;
							parameter.charaStatus.baseStatus.lv++;
							if (parameter.charaStatus.baseStatus.lv >= 99)
							{
								parameter.charaStatus.baseStatus.lv = 99;
								parameter.charaStatus.exp = 0;
							}
							parameter.UpdateLevel(parameter.charaStatus.baseStatus.lv);
							if (parameter.charaStatus.baseStatus.lv >= 99)
							{
								break;
							}
						}
					}


					isLvup = false;
				}
				else
				{
					isLvup = true;
				}

			}

		}

		/// <summary>
		/// 更新処理:LvUp
		/// </summary>
		private void Update_LvUp()
		{
			// 経過時間加算
			currentTime += Time.deltaTime;

			if (currentTime >= GAUGE_TIME)
			{
				currentTime = GAUGE_TIME;
			}

			// 経験値取得中に○ボタンが押されたかどうか
			bool isPressed = false;
			// 経験値がすでに取得されているかどうか
			bool isAcquisitionExp = (acquisitionExp < NeedExp);


			// ○ボタン押された場合、ゲージを最大に 
			if (InputManager.GetButtonDown(new string[] { "Circle" }))
			{
				// A local flag for whether this skip crossed a level, separate from the isLvup
				// field.
				bool isLvup = false;

				// 先にMaxの値を代入しておく
				float temp = acquisitionExp;

				// The window is asked again with true; if that gives nothing, the amount already
				// held is kept.
				mainUiWin.UpdateAcquisitionExp(mainUiWin.state, charaNo, true, ref acquisitionExp);

				if (0 >= acquisitionExp)
				{
					acquisitionExp = temp;
				}

				// すでに経験値が取得されていたら
				if (isAcquisitionExp)
				{
					// The existing experience is added only when the gain fits within the level.
					// CurrentExp 40 plus a gain of 80 with NeedExp 100 gives one level with 20
					// left.
					acquisitionExp += CurrentExp;
				}

				// Each pass uses up one NeedExp and reads the next NeedExp after UpdateLevel.
				// Reaching 99 sets the rest to 0 and stops the loop.
				while (acquisitionExp >= NeedExp)
				{
					// レベルアップするので、必要経験値の分の経験値は減らす
					acquisitionExp -= NeedExp;

					// レベルも上げる
					currentLv++;
					// 上限値
					if (currentLv >= 99)
					{
						currentLv = 99;
						acquisitionExp = 0;
					}

					parameter.UpdateLevel(currentLv);

					// パラメータから新しく値を取ってくる
					CurrentExp = 0.0f;
					NeedExp = parameter.charaStatus.baseStatus.needExp;

					isLvup = true;
					if (currentLv >= 99)
					{
						break;
					}
				}

				// レベルアップしたら
				if (isLvup)
				{
					switch (mainUiWin.state)
					{
					// レベルアップを再生
					case UiResultWindow.ResultState.ExpUpdate:
						PlayLvUp();
						break;
					}

					parameter.HpRecovery(1f);
					parameter.MpRecovery(1f);
				}

				// The remainder becomes the shown value, and the full time marks the gauge as
				// finished for this frame.
				tempExp = acquisitionExp;

				currentTime = 1.0f;
				// 押された
				isPressed = true;
			}

			// 割合
			float rate = currentTime / GAUGE_TIME;

			if (!isPressed)
			{
				tempExp = 0;

				// A gain of NeedExp or more fills from zero; a smaller gain adds to CurrentExp.
				// CurrentExp 40, gain 30 and rate 0.5 give 55.
				if (!isAcquisitionExp)
				{
					// ゲージの値設定
					CurrentExp = Mathf.Ceil(acquisitionExp * rate);
					tempExp = CurrentExp;
				}
				else
				{
					tempExp = CurrentExp + Mathf.Ceil(acquisitionExp * rate);
				}
			}



			// ゲージの値設定
			//いったん小数点切り上げで表示
			expImage.fillAmount = Mathf.Ceil(tempExp) / NeedExp;

			// testSe rises one step per sound, so at most one sound plays per frame.
			if (expImage.fillAmount > testSe)
			{
				testSe += GAUSE_SE_TIME;
				SoundManager.PlaySE(13, AudioPlayerCri.seCategory.seCategoryMain);
			}

			// 獲得経験値全値取得
			bool isAllGetExp = tempExp / NeedExp == Mathf.Ceil(acquisitionExp) / NeedExp;

			// When the gain fits within the level, CurrentExp is taken off before comparing: 70
			// shown minus 40 equals the gain of 30 at rate 1.
			if (isAcquisitionExp)
			{
				isAllGetExp = (tempExp - CurrentExp) / NeedExp == Mathf.Ceil(acquisitionExp) / NeedExp;

			}

			// ゲージがいっぱいだったら次のレベルへ
			if (isAllGetExp || isPressed)
			{
				// ゲージ最大だったら次のレベルへ
				if (expImage.fillAmount >= 1.0f && !isPressed)
				{
					// Only a gauge filled by animation raises the level here; a skip has already
					// done so in its own loop.
					switch (mainUiWin.state)
					{
					// レベルアップを再生
					case UiResultWindow.ResultState.ExpUpdate:
						currentLv++;
						PlayLvUp();
						break;
					}

					// 上限値
					if (currentLv >= 99)
					{
						currentLv = 99;
						acquisitionExp = 0;
					}

					parameter.UpdateLevel(currentLv);

					// パラメータから新しく値を取ってくる
					CurrentExp = 0.0f;
					NeedExp = parameter.charaStatus.baseStatus.needExp;

					parameter.FullRecovery();

					tempExp = 0.0f;
					currentTime = 0.0f;
					acquisitionExp = 0.0f;
					expImage.fillAmount = 0.0f;
					testSe = GAUSE_SE_TIME;
				}

				// レベルMAXならゲージMAX
				if (currentLv >= 99)
				{
					expImage.fillAmount = 1.0f;
				}

				SetLv(currentLv);
				// Asks the window for the next amount; a positive value keeps the gauge running,
				// otherwise the shown value is written to the parameter.
				SetAcquisitionExp(mainUiWin.state);
			}
		}

		/// <summary>
		/// レベルアップ時演出再生
		/// </summary>
		private void PlayLvUp()
		{
			// Without a level-up animator, no effect, sound or timer starts.
			if (lvAnime == null)
			{
				return;
			}

			lvAnime.gameObject.SetActive(true);
			lvAnime.Play("ui_btlres_0003_levelup_01", -1, 0.0f);
			GuiManager.PlayEffect(UiEffect.Result_LvUp, rectTransform, Vector2.zero);

			SoundManager.PlaySE(12, AudioPlayerCri.seCategory.seCategoryMain);

			isLvUpAnime = true;
			animeTime = 0.0f;
		}

		/// <summary>
		/// レベルの設定
		/// </summary>
		private void SetLv(int _lv)
		{
			// レベル
			string levelText = string.Empty;
			ParameterManager.GetUIMessageData("MENU01", out levelText);

			if (lv != null)
			{
				lv.text = levelText + _lv.ToString();
			}
		}
	}
}
