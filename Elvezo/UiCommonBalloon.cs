/*
 * Shows a text balloon, either as a question or at a screen position, with optional open and close
 * animations. Init ties the balloon to one of two owner windows and hides it. Each open call sets
 * IsShowing, fills the text, activates the owner window and the balloon, and then starts the open
 * animation through GameManager. Close clears IsShowing and plays the close animation. It then
 * hides the balloon only if it was not reopened in the meantime, and asks each owner window to
 * re-check its state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Elvezo {
	public class UiCommonBalloon : UiBaseMonoBehaviour {
		#region member
		[SerializeField]
		private Text text;
		[SerializeField]
		private Image image;
		[SerializeField]
		private string openAnimeName;
		[SerializeField]
		private string closeAnimeName;
		private UiMessageWindow uiMessageWin;
		private UiMessageFeedWindow uiFeedWin;
		private Transform transSpeaker;
		public bool IsShowing { get; private set; }
		#endregion member

		#region method
		public void Init(UiMessageWindow _mainWin) {
			uiMessageWin = _mainWin;
			gameObject.SetActive(false);
		}

		public void Init(UiMessageFeedWindow _mainWin) {
			uiFeedWin = _mainWin;
			gameObject.SetActive(false);
		}

		public void OpenQuestion(string str) {
			// An open while already showing is ignored, so the first text stays until Close.
			if (IsShowing) { return; }
			IsShowing = true;
			if (text != null) { text.text = str; }
			if (uiMessageWin != null) { uiMessageWin.gameObject.SetActive(true); }
			if (uiFeedWin != null) { uiFeedWin.gameObject.SetActive(true); }

			gameObject.SetActive(true);
			GameManager.StartIE(OpenAnime());
		}

		public void OpenTelop(BalloonPosition position, string str) {
			Vector3 uiPos = Vector3.zero;
			// Each listed position maps to fixed anchored coordinates; any other value leaves the
			// position at zero.
			switch(position) {
				case BalloonPosition.TOP: uiPos = new Vector3(960, 960, 0); break;
				case BalloonPosition.CENTER: uiPos = new Vector3(960, 544, 0); break;
				case BalloonPosition.UNDER: uiPos = new Vector3(960, 128, 0); break;
			}

			OpenTelopUi(uiPos, str);
		}

		public void OpenTelopWorld(Vector3 worldPos, string str) {
			Vector3 uiPos = MainCameraControl.camera.WorldToScreenPoint(worldPos);
			// The screen point is doubled before it is used as an anchored position: screen point
			// (400, 300) becomes (800, 600). Depth is doubled too, but only x and y are applied
			// later.
			uiPos *= 2;

			OpenTelopUi(uiPos, str);
		}

		public void OpenTelopUi(Vector3 uiPos, string str) {
			if (IsShowing) { return; }
			IsShowing = true;
			if (text != null) { text.text = str; }
			if (uiMessageWin != null) { uiMessageWin.gameObject.SetActive(true); }
			if (uiFeedWin != null) { uiFeedWin.gameObject.SetActive(true); }

			rectTransform.SetAnchoredPosition(uiPos.x, uiPos.y);
			gameObject.SetActive(true);
			GameManager.StartIE(OpenAnime());
		}

		IEnumerator OpenAnime() {
			// An empty name skips the animation, so the balloon appears at once.
			if(openAnimeName != string.Empty) {
				yield return GameManager.StartIE(animator.UiPlay(openAnimeName));
			}
		}

		public void Close() {
			if (!IsShowing) { return; }
			IsShowing = false;
			GameManager.StartIE(CloseAnime());
		}

		IEnumerator CloseAnime() {
			if(closeAnimeName != string.Empty) {
				yield return GameManager.StartIE(animator.UiPlay(closeAnimeName));
			}
			// If an open call ran during the close animation, IsShowing is true again, so the
			// balloon stays active.
			if (!IsShowing) {
				gameObject.SetActive(false);
			}
			// The owner windows are notified after every close, even when the balloon was
			// reopened.
			if(uiMessageWin) {
				uiMessageWin.ChackMessegeWindow();
			}
			if(uiFeedWin != null) {
				GameManager.StartIE(uiFeedWin.ChackFeedMessage());
			}
		}
		#endregion method
	}
}
