/*
 * Base class for pause-window panels that fade in or out through the inherited animator. Each
 * animation runs as a coroutine started through GameManager.StartIE. animShowHidePlaying stays
 * raised until the named state ends, and UiBattlePauseWindow polls that flag to block input and to
 * delay its own deactivation.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Elvezo
{
    public class UiBattlePauseBaseMonoBehaviour :UiBaseMonoBehaviour
    {
        /// <summary>
        /// Set to true synchronously in Show and Hide, so a caller that polls it in the same frame
        /// already sees the animation as running.
        /// </summary>
        public bool animShowHidePlaying { get; private set; }

        public void Show(string animName)
        {
            animShowHidePlaying = true;
            GameManager.StartIE(ShowCoroutine(animName));
        }

        private IEnumerator ShowCoroutine(string animName)
        {
            // Activation comes first because the nested StartCoroutine below runs on this
            // component, and Unity cannot start a coroutine on an inactive object.
            gameObject.SetActive(true);
            animator.enabled = true;
            animator.Play(animName);
            yield return StartCoroutine(animator.WaitForEndOfStateCoroutine(animName));
            animShowHidePlaying = false;
        }

        public void Hide(string animName)
        {
            animShowHidePlaying = true;
            GameManager.StartIE(HideCoroutine(animName));
        }

        private IEnumerator HideCoroutine(string animName)
        {
            animator.enabled = true;
            animator.Play(animName);
            yield return StartCoroutine(animator.WaitForEndOfStateCoroutine(animName));
            // The panel is deactivated only after the hide state ends, so the fade-out stays
            // visible to the end.
            gameObject.SetActive(false);
            animShowHidePlaying = false;
        }
    }
}
