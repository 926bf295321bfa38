/*
 * Shop window that shows and hides by fading through the inherited fade. It keeps the shop locked
 * and IsShopSe false for the 0.3 s fade. Open activates the object, runs the before-fade
 * callbacks, fades to alpha 1, then unlocks and runs the after-fade callbacks. Close mirrors this
 * and deactivates the object once it has faded out. Subclasses hook callbacks in through the
 * protected add and remove methods.
 */
using UnityEngine;
using System.Collections;

namespace Elvezo
{
	public class UiShopWindow : UiBaseWindow
	{
		[SerializeField]
		private UiShopType    shopType;

		private UiCampDelegate.NotFlag openFront;
		private UiCampDelegate.NotFlag openBehind;
		private UiCampDelegate.NotFlag closeFront;
		private UiCampDelegate.NotFlag closeBehind;

		private Color		  tempColor = new Color(0, 0, 0, 0);

		public UiShopType MyShopType
		{
			get { return shopType; }
		}


		public void Open()
		{
			// isShowing changes at once, before the fade starts, so repeat calls to Open while it
			// is fading in are ignored.
			if (isShowing)	{ return; }

			isShowing = true;

			UiShopManager.IsShopSe = false;
			UiShopManager.SetShopLock(MyShopType, true);

			this.gameObject.SetActive (true);

			// フェード前処理
			if (openFront != null) { openFront(); }

			// フェードイン
			StartCoroutine(OpenFade());
		}

		private IEnumerator OpenFade()
		{
			yield return StartCoroutine(fade.ColorAlphaFadeCoroutine(0.3f, tempColor, 1));

			UiShopManager.IsShopSe = true;
			UiShopManager.SetShopLock(MyShopType, false);

			if (openBehind != null) { openBehind(); }
		}


		public void Close()
		{
			if (!isShowing)	{ return; }

			isShowing = false;

			UiShopManager.IsShopSe = false;
			UiShopManager.SetShopLock(MyShopType, true);

			// フェード前処理
			if (closeFront != null) { closeFront(); }

			// フェードアウト
			StartCoroutine(CloseFade());
		}

		private IEnumerator CloseFade()
		{
			// The unlock and IsShopSe happen only after the fade coroutine has finished.
			yield return StartCoroutine(fade.ColorAlphaFadeCoroutine(0.3f, tempColor, 0));

			UiShopManager.IsShopSe = true;
			UiShopManager.SetShopLock(MyShopType, false);

			// The object is deactivated only after the fade so the fade-out stays visible;
			// closeBehind runs after deactivation.
			this.gameObject.SetActive(false);

			if (closeBehind != null) { closeBehind(); }
		}


		/// <summary>
		/// Does nothing by default; derived windows can override it.
		/// </summary>
		public virtual IEnumerator InitializeCoroutine() { yield break; }

		/// <summary>
		/// isFront picks the list run before the fade; otherwise the function goes to the list run
		/// after the fade completes.
		/// </summary>
		protected void AddOpenFunction(UiCampDelegate.NotFlag function, bool isFront)
		{
			if (isFront) { openFront += function; }
			else { openBehind += function; }
		}

		protected void RemoveOpenFunction(UiCampDelegate.NotFlag function, bool isFront)
		{
			if (isFront) { openFront -= function; }
			else { openBehind -= function; }
		}

		protected void AddCloseFunction(UiCampDelegate.NotFlag function, bool isFront)
		{
			if (isFront) { closeFront += function; }
			else { closeBehind += function; }
		}

		protected void RemoveCloseFunction(UiCampDelegate.NotFlag function, bool isFront)
		{
			if (isFront) { closeFront -= function; }
			else { closeBehind -= function; }
		}
	}
}
