/*
 * Shows the selected character's name with a left and a right cursor arrow. Activating the arrows
 * plays a start state on both and then a loop state. A push plays a select state on one arrow,
 * after which that arrow returns to the loop. Push animations are ignored while the arrows are
 * hidden.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Elvezo
{
    public class UiBattlePauseCharaName : UiBattlePauseBaseMonoBehaviour
    {
        /// <summary>
        /// The three state names are shared by both arrow animators. ANIM_LR_CSR_ACTIVE_LOOP is the
        /// resting state after either the start or the select animation.
        /// </summary>
        private const string ANIM_LR_CSR_ACTIVE_START = "ui_btl_0002_csrLR_01";
        private const string ANIM_LR_CSR_ACTIVE_LOOP = "ui_btl_0002_csrLR_04";
        private const string ANIM_LR_CSR_SELECT_START = "ui_btl_0002_csrLR_03";

        [SerializeField]
        private Text textName;

        [SerializeField]
        private GameObject goNameLeftCursor;
        [SerializeField]
        private Animator animNameLeftCursor;
        [SerializeField]
        private GameObject goNameRightCursor;
        [SerializeField]
        private Animator animNameRightCursor;

        public void SetCharacterName(string name)
        {
            textName.text = name;
        }

        public void SetLrCursorActive(bool active)
        {
            // Unlike Show and Hide, this coroutine runs on this component itself, so the object
            // must be active when the method is called.
            StartCoroutine(SetLrCursorActiveCoroutine(active));
        }

        private IEnumerator SetLrCursorActiveCoroutine(bool active)
        {
            if (active)
            {
                goNameLeftCursor.SetActive(true);
                goNameRightCursor.SetActive(true);

                animNameLeftCursor.Play(ANIM_LR_CSR_ACTIVE_START);
                animNameRightCursor.Play(ANIM_LR_CSR_ACTIVE_START);

                // The two waits run one after the other, so the loop state starts on both arrows
                // only after each has finished its start state.
                yield return StartCoroutine(animNameLeftCursor.WaitForEndOfStateCoroutine(ANIM_LR_CSR_ACTIVE_START));
                yield return StartCoroutine(animNameRightCursor.WaitForEndOfStateCoroutine(ANIM_LR_CSR_ACTIVE_START));

                animNameLeftCursor.Play(ANIM_LR_CSR_ACTIVE_LOOP);
                animNameRightCursor.Play(ANIM_LR_CSR_ACTIVE_LOOP);
            }
            else
            {
                // Hiding the arrows is immediate and plays no animation.
                goNameLeftCursor.SetActive(false);
                goNameRightCursor.SetActive(false);
            }
        }

        public void PlayPushAnimLrCursor(bool isRight)
        {
            // A push is ignored while either arrow is inactive, for example when
            // SetLrCursorActive(false) was used because only one character is listed.
            if (goNameLeftCursor.activeSelf == false || goNameRightCursor.activeSelf == false)
            {
                return;
            }

            StartCoroutine(PlayPushAnimLrCursorCoroutine(isRight));
        }

        private IEnumerator PlayPushAnimLrCursorCoroutine(bool isRight)
        {
            // Only the arrow on the pushed side plays the select state, and the other arrow keeps
            // looping.
            if (isRight == true)
            {
                animNameRightCursor.Play(ANIM_LR_CSR_SELECT_START);
                yield return StartCoroutine(animNameRightCursor.WaitForEndOfStateCoroutine(ANIM_LR_CSR_SELECT_START));
                animNameRightCursor.Play(ANIM_LR_CSR_ACTIVE_LOOP);
            }
            else
            {
                animNameLeftCursor.Play(ANIM_LR_CSR_SELECT_START);
                yield return StartCoroutine(animNameLeftCursor.WaitForEndOfStateCoroutine(ANIM_LR_CSR_SELECT_START));
                animNameLeftCursor.Play(ANIM_LR_CSR_ACTIVE_LOOP);
            }
        }
    }
}
