/*
 * Shows a full loading animation and a small loading icon that can be placed over a given UI
 * element. InitializeCoroutine either uses the serialized animators or builds both from UI
 * resources, and leaves the window hidden. Open and Close start coroutines that play the open and
 * close animations; isOpening and isEnding make each one wait for the other so they don't overlap.
 * PlayMiniLoad and StopMiniLoad drive the icon on their own, and the window object is deactivated
 * only when both the load animation and the icon are hidden.
 */
namespace Elvezo
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>　
    /// ロードウィンドウ
    /// </summary>
    public class UiLoadWindow : UiBaseMonoBehaviour
    {
        /// <summary>
        /// ロードアニメ
        /// </summary>
        [SerializeField]
        private Animator loadAnime;

        /// <summary>
        /// ミニロードアニメ
        /// </summary>
        [SerializeField]
        private Animator miniLoadAnime;

        /// <summary>
        /// アニメレクトトランスフォーム
        /// </summary>
        [SerializeField]
        private RectTransform miniLoadRect;
        
        /// <summary>
        /// 表示フラグ
        /// </summary>
        private bool isShowing = false;
        
        /// <summary>
        /// オープン動作中フラグ
        /// </summary>
        private bool isOpening = false;
        
        /// <summary>
        /// 終了動作中フラグ
        /// </summary>
        private bool isEnding = false;

        #region Get / Set
        /// <summary>
        /// 表示フラグ(取得)
        /// </summary>
        public bool IsShowing
        {
            get
            {
                return isShowing;
            }
        }
        #endregion

        /// <summary>
        /// ウィンドウを初期化する。
        /// </summary>
        public IEnumerator InitializeCoroutine()
        {
            // UI生成.
            if (createdUi)
            {
                yield break;
            }

            CheckProcessingTime("Load");

            // Without a serialized load animator, both animators are created from resources;
            // otherwise the serialized ones are hidden and used as they are.
            if (loadAnime == null)
            {
                GameManager.StartIE(CreateUiCoroutine());
            }
            else
            {
                if (loadAnime != null)
                {
                    loadAnime.gameObject.SetActive(false);
                }

                if (miniLoadAnime != null)
                {
                    miniLoadAnime.gameObject.SetActive(false);
                }

                createdUiObj = null;
                createdUi = true;
            }

            // If either resource fails to load, CreateUiCoroutine returns before setting createdUi
            // and this loop keeps waiting.
            while (!createdUi)
            {
                yield return new WaitForEndOfFrame();
            }

            // After setup the window starts hidden and not showing.
            gameObject.SetActive(false);
            Resetting();

            CheckProcessingTime("Load");
        }

        private IEnumerator CreateUiCoroutine()
        {
            // Both objects are created with this object's name as their parent.
            string parentName = name;

            // ロード
            createdUiObj = null;
            // The created object comes back through createdUiObj, which is why it is cleared
            // before each call and checked after it.
            yield return GameManager.StartIE(CreateUiObjFromResCoroutine("ui_load_0001", parentName, null, true, UI_ROOT_TYPE.FRONT));
            if (createdUiObj == null)
            {
                yield break;
            }

            loadAnime = createdUiObj.gameObject.GetComponent<Animator>();
            if (loadAnime != null)
            {
                loadAnime.gameObject.SetActive(false);
            }


            // ミニロード
            createdUiObj = null;
            yield return GameManager.StartIE(CreateUiObjFromResCoroutine("ui_load_0002", parentName, null, true, UI_ROOT_TYPE.FRONT));
            if (createdUiObj == null)
            {
                yield break;
            }

            miniLoadAnime = createdUiObj.gameObject.GetComponent<Animator>();
            if (miniLoadAnime != null)
            {
                miniLoadAnime.gameObject.SetActive(false);
            }


            // PlayMiniLoad moves the icon through this RectTransform.
            miniLoadRect = createdUiObj.gameObject.GetComponent<RectTransform>();

            createdUiObj = null;

            // 作成済み
            createdUi = true;
        } 

        /// <summary>　
        /// 再生始
        /// </summary>
        public void Resetting()
        {
            isShowing = false;
        }

        /// <summary>
        /// オープン
        /// </summary>
        public void Open()
        {
            // Calling Open again while showing does nothing.
            if (isShowing)
            {
                return;
            }

            // 表示
            isShowing = true;

            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }

            GameManager.StartIE(OpenAnime());
        }

        /// <summary>
        /// オープン
        /// </summary>
        private IEnumerator OpenAnime()
        {
            // Waits until a close animation that is still playing has finished.
            while (isEnding)
            {
                yield return new WaitForEndOfFrame();
            }

            // A Close that finished during the wait may have deactivated the window; if Open is
            // still wanted, the window is shown again.
            if (isShowing && !gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }

            if (loadAnime != null)
            {
                isOpening = true;
                
                loadAnime.gameObject.SetActive(true);
                loadAnime.enabled = true;

                loadAnime.Play("ui_load_0001_01_02");

                // isOpening covers only the frame in which the animation starts; Close waits that
                // long before playing its own animation.
                yield return new WaitForEndOfFrame();

                isOpening = false;
            }
        }

        /// <summary>
        /// 終了
        /// </summary>
        public void Close()
        {
            // An inactive window counts as already closed.
            if (!gameObject.activeSelf)
            {
                isShowing = false;
            }

            if (!isShowing)
            {
                return;
            }

            // Cleared at once, so a following Open is accepted and its OpenAnime waits for this
            // close to end.
            isShowing = false;

            GameManager.StartIE(CloseAnime());
        }

        /// <summary>
        /// 終了
        /// </summary>
        private IEnumerator CloseAnime()
        {
            if (loadAnime == null)
            {
                yield break;
            }
            
            // Waits for an Open that is still starting.
            while (isOpening)
            {
                yield return new WaitForEndOfFrame();
            }

            if (loadAnime != null)
            {
                loadAnime.enabled = true;
                
                isEnding = true;

                yield return GameManager.StartIE(loadAnime.UiPlay("ui_load_0001_01_03"));

                isEnding = false;
                
                loadAnime.enabled = false;
            }

            loadAnime.gameObject.SetActive(false);

            // Hides the window only when the mini icon isn't also in use.
            if (!loadAnime.gameObject.activeSelf && !miniLoadAnime.gameObject.activeSelf)
            {
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// ミニロード始
        /// </summary>
        public IEnumerator PlayMiniLoad(RectTransform _rectTransform)
        {
            if (_rectTransform == null)
            {
                yield break;
            }

            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }

            // One frame passes after activation before any positions are read.
            yield return new WaitForEndOfFrame();

            var _root = GuiManager.GetUiRoot(UI_ROOT_TYPE.FRONT);
            
            // Turns the target's world position into a screen point using the FRONT root canvas
            // camera, then into a local point in this window's rect, so the icon lands over the
            // target.
            var _screenPos = RectTransformUtility.WorldToScreenPoint(_root.rootCanvas.worldCamera, _rectTransform.position);
            var _localPos = Vector2.zero;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, _screenPos, _root.rootCanvas.worldCamera, out _localPos);
            miniLoadRect.SetAnchoredPosition(_localPos.x, _localPos.y);
            
            miniLoadAnime.gameObject.SetActive(true);
            miniLoadAnime.enabled = true;

            // Finishes when the icon animation finishes; StopMiniLoad is what hides the icon.
            yield return GameManager.StartIE(miniLoadAnime.UiPlay("ui_anime_loading_icon"));
        }

        /// <summary>
        /// ミニロード終了
        /// </summary>
        public void StopMiniLoad()
        {
            // Does nothing until a load animator exists.
            if (loadAnime == null)
            {
                return;
            }

            miniLoadAnime.enabled = false;
            miniLoadAnime.gameObject.SetActive(false);

            // Same rule as CloseAnime: the window is deactivated only when neither animation is
            // visible.
            if (!loadAnime.gameObject.activeSelf && !miniLoadAnime.gameObject.activeSelf)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
