/*
 * A camp menu window that opens and closes with a fade. During each transition, it locks its camp
 * type in UiCampManager and clears IsCampSe, then restores both when the fade ends. Subclasses add
 * callbacks that run before and after each transition through the protected Add/Remove methods.
 * They can also register coroutine factories that run only when a caller yields OpenFrontCroutine
 * or CloseBehindCroutine. The isShowing flag ignores repeated opens or closes. The object is
 * activated before opening and deactivated only after the close fade and its callbacks.
 */
using System.Collections;
using UnityEngine;
namespace Elvezo
{
	public class UiCampWindow : UiBaseWindow
	{
		// タイプ
		[SerializeField]
		private CampType campType = CampType.Not;				// どのキャンプメニューか(武器、所持アイテム・・・)

        // キャンプメニュー独自の動作
        private UiCampDelegate.NotFlag openFront;
        private UiCampDelegate.NotFlag openBehind;
        private UiCampDelegate.NotFlag closeFront;
        private UiCampDelegate.NotFlag closeBehind;
		
		private UiCampDelegate.CoroutineDelegate    ofCoroutine;    // OpenFrontを拡張
		private UiCampDelegate.CoroutineDelegate    cbCoroutine;    // CloseBehindを拡張
		
		private Color tempColor = new Color(0, 0, 0, 0);

		public CampType MyCampType
		{
			get{return campType;}
		}
		
		public override void Update()
		{
			// Skips the base update while a message window or a selection message is open.
			if(GuiManager.IsShowingMessageWindow || GuiManager.IsShowingSelectMessage)
			{return;}
			base.Update();
		}
		
		/// <summary>
		/// ウィンドウを開く
		/// </summary>
		public void Open()
		{
			if(isShowing == true)
			{return;}
			isShowing = true;
			UiCampManager.IsCampSe = false;
			UiCampManager.SetCampLock(MyCampType, true);
			// The object is activated before the open callbacks and before the fade coroutine
			// starts, since a coroutine cannot start on an inactive object.
			gameObject.SetActive(true);
			// 最初に呼びたい関数がある場合
			if(openFront != null)
			{
				openFront();
			}
			StartCoroutine(OpenFade());
		}
		
		/// <summary>
		/// ウィンドウを開く前に呼び出すコルーチン
		/// </summary>
		/// <returns>The front croutine.</returns>
		public IEnumerator OpenFrontCroutine()
		{
			// Invoking a multicast delegate that returns a value gives only the last subscriber's
			// result. All factories are called, but only the iterator from the last one registered
			// is run.
			if(ofCoroutine != null)
			{yield return GameManager.StartIE(ofCoroutine());}
		}
		
		/// <summary>
		/// ウィンドウを開くときのフェード
		/// </summary>
		private IEnumerator OpenFade()
		{
			// This fade is given 1 as its last argument and the close fade is given 0. The lock
			// and IsCampSe are restored only after it completes.
			yield return StartCoroutine(fade.ColorAlphaFadeCoroutine(0.3f, tempColor, 1));
			UiCampManager.IsCampSe = true;
			UiCampManager.SetCampLock(MyCampType, false);
			// 最後に呼びたい関数がある場合
			if(openBehind != null)
			{
				openBehind();
			}
		}
		
		/// <summary>
		/// ウィンドウを閉じる
		/// </summary>
		public void Close()
		{
			if(isShowing == false)
			{return;}
			isShowing = false;
			UiCampManager.IsCampSe = false;
			UiCampManager.SetCampLock(MyCampType, true);
			// 最初に呼びたい関数がある場合
			if(closeFront != null)
			{
				closeFront();
			}
			StartCoroutine(CloseFade());
			
		}
		
		/// <summary>
		/// ウィンドウを閉じた後に呼び出すコルーチン
		/// </summary>
		/// <returns>The behind croutine.</returns>
		public IEnumerator CloseBehindCroutine()
		{
			if(cbCoroutine != null)
			{yield return GameManager.StartIE(cbCoroutine());}
		}
		
		/// <summary>
		/// ウィンドウを閉じるときのフェード
		/// </summary>
		private IEnumerator CloseFade()
		{
			yield return StartCoroutine(fade.ColorAlphaFadeCoroutine(0.3f, tempColor, 0));
			UiCampManager.IsCampSe = true;
			UiCampManager.SetCampLock(MyCampType, false);
			// 最後に呼びたい関数がある場合
			if(closeBehind != null)
			{
				closeBehind();
			}
			
			// Deactivation comes last so that closeBehind callbacks still run while the object is
			// active.
			gameObject.SetActive(false);
		}
        
        public virtual IEnumerator InitializeCoroutine()
		{
			// Only marks the window as initialised. Subclasses can override this to do real setup.
			isInitialize = true;
			yield break;
		}
		
		/// <summary>
		/// ウィンドウを開く前 or 後に呼び出す関数を追加
		/// </summary>
		/// <param name="function"></param>
		/// <param name="isFront">前に呼ぶならばTrue</param>
		protected void AddOpenFunction(UiCampDelegate.NotFlag function, bool isFront)
		{
			if(isFront == true)
			{openFront += function;}
			else
			{openBehind += function;}
		}
		
		/// <summary>
        /// ウィンドウを開く前 or 後に呼び出す関数を削除
        /// </summary>
        /// <param name="function"></param>
        /// <param name="isFront">前に呼ぶならばTrue</param>
		protected void RemoveOpenFunction(UiCampDelegate.NotFlag function, bool isFront)
		{
			if(isFront == true)
			{openFront -= function;}
			else
			{openBehind -= function;}
		}
		
		/// <summary>
        /// ウィンドウを閉じる前 or 後に呼び出す関数を拡張
        /// </summary>
        /// <param name="function"></param>
        /// <param name="isFront">前に呼ぶならばTrue</param>
		protected void AddCloseFunction(UiCampDelegate.NotFlag function, bool isFront)
		{
			if(isFront == true)
			{closeFront += function;}
			else
			{closeBehind += function;}
		}
		
		/// <summary>
        /// ウィンドウを閉じる前 or 後に呼び出す関数を削除
        /// </summary>
        /// <param name="function"></param>
        /// <param name="isFront">前に呼ぶならばTrue</param>
		protected void RemoveCloseFunction(UiCampDelegate.NotFlag function, bool isFront)
		{
			if(isFront == true)
			{closeFront -= function;}
			else
			{closeBehind -= function;}
		}
		
		/// <summary>
		/// ウィンドウを開いた直後に実行する関数を拡張
		/// </summary>
		/// <param name="_function"></param>
		/// <param name="_isAdd"></param>
		protected void SetOpenFrontCoroutine(UiCampDelegate.CoroutineDelegate _function, bool _isAdd)
		{
			if(_isAdd == true)
			{ofCoroutine += _function;}
			else
			{ofCoroutine -= _function;}
		}
		
		/// <summary>
		/// ウィンドウを閉じた直後に実行する関数を拡張
		/// </summary>
		/// <param name="_function"></param>
		/// <param name="_isAdd"></param>
		protected void SetCloseBehideCoroutine(UiCampDelegate.CoroutineDelegate _function, bool _isAdd)
		{
			if(_isAdd == true)
			{cbCoroutine += _function;}
			else
			{cbCoroutine -= _function;}
		}
	}
}
