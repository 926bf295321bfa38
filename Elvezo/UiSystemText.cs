/*
 * Shows a system message typed out character by character. When typing ends, the message either
 * closes after a set time or waits for Circle. Show starts the open animation and the typing
 * coroutine side by side, taking the speed from the message setting or BLUK. When typing finishes,
 * isFization chooses timed mode or key mode; key mode places an icon after the text. Update
 * advances the timer or watches for Circle, and both paths call Hide. Hide resets the flags at
 * once; the close animation finishes later unless Show runs again in the meantime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Elvezo {
	public class UiSystemText : UiBaseMonoBehaviour {

		#region member
		/// <summary>
		/// Seconds used when showTime is zero or negative.
		/// </summary>
		private const float FIXATION_TIME = 3f;

		[SerializeField]
		private DisplayOneByOneText oneByOneTxtMsg;
		[SerializeField]
		private GameObject iconObejct;
		[SerializeField]
		private EffectUnit effectUnit;
		[SerializeField]
		private EffectUnit effectUnitOther;
		[SerializeField]
		private string openAnimeName;
		[SerializeField]
		private string openAnimeNameOther;
		[SerializeField]
		private string closeAnimeName;

		private bool isFixationTime;
		private bool isKey;
		private float countTime;
		private float showTime;
		private float speed;
		private CanvasGroup canvasGroup;
		private bool _isShowing = false;

		public bool IsShowing {
			get { return _isShowing; }
		}
		#endregion member

		#region unity method
		void Update() {
			if (isKey) {
				if (InputManager.GetButtonDown(new string[] { "Circle" })) {
					isKey = false;

					if (iconObejct != null) {
						this.iconObejct.SetActive(false);
					}

					this.Hide();
				}
			}

			if (isFixationTime) {
				// While paused the timer freezes, but the Circle check above still runs, so key
				// mode can close during a pause.
				if (Pauser.isPause) {
					return;
				}

				countTime += Time.deltaTime;
				// With showTime 3 and 0.5 seconds per frame, the message hides on the sixth frame.
				if (countTime >= showTime) {
					countTime = 0.0f;
					isFixationTime = false;
					this.Hide();
				}
			}
		}
		/// <summary>
		/// speedType 0･･･設定値 1･･･ブルク
		/// </summary>
		public void Show(string text, bool isFization, int speedType, float showTime = -1f, bool otherType = false) {
			GameManager.StartIE(ShowAnimeCoroutine(otherType));

			if (speedType == 0) {
				speed = UiMessageWindow.messageSpeed.ToSpeed();
			} else {
				speed = MessageSpeed.BLUK.ToSpeed();
			}

			// The default -1 gives 3 seconds, as does 0; a value of 5 gives 5 seconds.
			this.showTime = (showTime > 0) ? showTime : FIXATION_TIME;
			countTime = 0.0f;
			// Both modes stay off until typing finishes, so Update neither counts nor reacts to
			// Circle while text is typing.
			isFixationTime = false;
			isKey = false;

			GameManager.StartIE(ShowCoroutine(text, isFization, otherType));
		}

		IEnumerator ShowCoroutine(string text, bool isFization, bool otherType) {
			PlayEffect(otherType);
			if (this.oneByOneTxtMsg != null) {
				this.oneByOneTxtMsg.betweenTimeOneByOne = speed;
				// Typing runs on this component, so Unity stops it if the object is deactivated.
				yield return StartCoroutine(this.oneByOneTxtMsg.DisplayOneByOneCoroutine(text));
			}

			countTime = 0.0f;
			isFixationTime = isFization;
			isKey = (!isFization);

			if (isKey && iconObejct != null) {
				// The icon's x is set to the text's preferred width so it sits after the text.
				iconObejct.gameObject.GetComponent<RectTransform>().SetAnchoredPositionX(oneByOneTxtMsg.UseText.preferredWidth);
				iconObejct.SetActive(true);
			}
		}

		// バトル用の表示は遅延を無くす
		public void ShowBattle(string text) {
			if (this.oneByOneTxtMsg != null) {
				this.oneByOneTxtMsg.SetText(text);
			}

			GameManager.StartIE(ShowAnimeCoroutine());
			isFixationTime = false;
			isKey = false;
		}

		public IEnumerator ShowAnimeCoroutine(bool otherType = false) {
			_isShowing = true;
			if (iconObejct != null) {
				this.iconObejct.SetActive(false);
			}

			gameObject.SetActive(true);
			// The animator is enabled only for the animation and switched off once the state ends.
			animator.enabled = true;
            animator.Play(otherType ? openAnimeNameOther : openAnimeName, 0, 0f);
			yield return GameManager.StartIE(animator.WaitForEndOfStateCoroutine());
			animator.enabled = false;
		}

		public void Hide(bool playAnim = true) {
			if (playAnim) {
				GameManager.StartIE(HideCoroutine());
			} else {
				gameObject.SetActive(false);
				if (canvasGroup == null) {
					canvasGroup = gameObject.GetComponent<CanvasGroup>();
				}
				if (canvasGroup != null) {
					canvasGroup.alpha = 0f;
				}
			}

			countTime = 0.0f;
			isFixationTime = false;
			isKey = false;
			if (iconObejct != null) {
				iconObejct.SetActive(false);
			}
			_isShowing = false;
		}

		IEnumerator HideCoroutine() {
			if (!closeAnimeName.IsNullOrEmpty()) {
				animator.enabled = true;
				animator.Play(closeAnimeName);
				yield return GameManager.StartIE(animator.WaitForEndOfStateCoroutine(closeAnimeName));
				// If Show ran during the close animation, the object stays visible and the
				// animator stays enabled for the new open.
				if (_isShowing) {
					yield break;
				}
				animator.enabled = false;
			}

			gameObject.SetActive(false);
			if (canvasGroup == null) {
				canvasGroup = gameObject.GetComponent<CanvasGroup>();
			}
			if (canvasGroup != null) {
				canvasGroup.alpha = 0f;
			}

		}

		private void PlayEffect(bool otherType) {
			if (otherType) {
				if (effectUnitOther == null) { return; }

				effectUnitOther.ReuseFlag = true;
				effectUnitOther.gameObject.SetActive(true);
				effectUnitOther.Replay();
			} else {
				if (effectUnit == null) { return; }

				effectUnit.ReuseFlag = true;
				effectUnit.gameObject.SetActive(true);
				effectUnit.Replay();
			}
		}
		#endregion unity method
	}
}
