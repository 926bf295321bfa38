/*
 * Shows a panel with an image, a title and a message looked up by text ID, over a shared story
 * background, with short fade animations. Open fills the panel and fades it in. Close fades it
 * out, clears the sprites, hides the panel and leaves unloading to DeleteStoryBg. DeleteStoryBg
 * waits a frame and then unloads the background and the sprite that was open, unless the panel was
 * reopened during that frame.
 */
namespace Elvezo
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// UI メモウィンドウ
    /// </summary>
    public class UiMapObject : UiBaseMonoBehaviour
    {
        [SerializeField]
        private Image backgroud;

        [SerializeField]
        private Image image;

        [SerializeField]
        private Text title;

        [SerializeField]
        private Text message;

        [SerializeField]
        private HyphenationJpn hyphenationMessage;

        private bool isShowing = false;

        /// <summary>
        /// Name of the sprite passed to the last Open; DeleteStoryBg uses it to know what to
        /// unload.
        /// </summary>
        private string currentSpriteName = string.Empty;

        #region Get / Set
        /// <summary>
        /// 現在表示中か(取得)
        /// </summary>
        public bool IsShowing
        {
            get
            {
                return isShowing;
            }
        }
        #endregion

        public IEnumerator Open(
            string _spriteName,
            string _titleId,
            string _messageId)
        {
            // Stored even when empty; an empty name means there is no image sprite to unload.
            currentSpriteName = _spriteName;

            if (backgroud)
            {
                backgroud.sprite = UiCommon.GetSprite("ui_bg_story");
            }

            // With an empty name the image keeps the sprite it already has, which is null after a
            // Close.
            if(_spriteName != string.Empty)
            { 
                var _sprite = UiCommon.GetSprite(_spriteName);
                if (_sprite != null && image != null)
                {
                    image.sprite = _sprite;
                }
            }

            if (title != null)
            {
                string _text = string.Empty;
                // A missing ID shows placeholder text that names the ID instead of leaving the old
                // text.
                if (ParameterManager.GetUIMessageData(_titleId, out _text))
                {
                    title.text = _text;
                }
                else
                {
                    title.text = "Title, TextID [ " + _titleId + " ] is not";
                }
            }

            if (message != null)
            {
                string _text = string.Empty;
                if (ParameterManager.GetUIMessageData(_messageId, out _text))
                {
                    if (hyphenationMessage != null)
                    {
                        // The message passes through the hyphenation component when one is
                        // assigned.
                        message.text = hyphenationMessage.GetText(_text);
                    }
                    else
                    {
                        message.text = _text;
                    }
                }
                else
                {
                    message.text = "Message, TextID [ " + _messageId + " ] is not";
                }
            }
            
            // Marked as showing before the fade, so a DeleteStoryBg left pending by an earlier
            // Close sees the reopen.
            isShowing = true;
            gameObject.SetActive(true);
            
            if (animator != null)
            {
                animator.enabled = true;
                // One frame passes after the animator is enabled before the fade plays.
                yield return new WaitForEndOfFrame();
 
                yield return GameManager.StartIE(
                    animator.UiPlay("ui_anime_shortfade_in"));

                animator.enabled = false;
            }
        }
        
        public IEnumerator Close()
        {
            // The sound plays before the fade-out.
            SoundManager.PlaySE(3, AudioPlayerCri.seCategory.seCategoryMain);

            if (animator != null)
            {
                animator.enabled = true;
                yield return new WaitForEndOfFrame();
                yield return GameManager.StartIE(
                    animator.UiPlay("ui_anime_shortfade_out"));

                animator.enabled = false;
            }

            if (image != null)
            {
                image.sprite = null;
            }

            if (backgroud)
            {
                backgroud.sprite = null;
            }

            // Unloading waits one frame, so an Open in between can keep the sprites it uses.
            GameManager.StartIE(DeleteStoryBg());

            isShowing = false;
            gameObject.SetActive(false);
        }

        private IEnumerator DeleteStoryBg()
        {
            // Captured before the wait, because an Open during the wait would overwrite
            // currentSpriteName.
            var _closedSpriteName = currentSpriteName;
            yield return new WaitForEndOfFrame();

            // When the window was opened again meanwhile, only a sprite it no longer uses is unloaded.
            if (isShowing)
            {
                if (_closedSpriteName != string.Empty && _closedSpriteName != currentSpriteName)
                {
                    UiCommon.UnLoadSprite(_closedSpriteName);
                }
                yield break;
            }

            // The panel closed and was not reopened, so the shared background and the last image
            // sprite are both released.
            UiCommon.UnLoadSprite("ui_bg_story");

            if (currentSpriteName != string.Empty)
            {
                UiCommon.UnLoadSprite(currentSpriteName);
                // Cleared so the same name isn't unloaded a second time.
                currentSpriteName = string.Empty;
            }
        }
    }
}
