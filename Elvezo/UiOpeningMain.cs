/*
 * Shows one credit panel picked by id and fades it in and out through the animator. Initialize
 * keeps the owning window and calls Reset, which hides this object and every credit object.
 * StartCredit turns on the matching opening or ending object and starts FadeIn. FadeIn and FadeOut
 * stretch the controller's first clip over the requested seconds, play a named state, then switch
 * the animator off again. IsShowing turns true when FadeIn starts and false only at the end of
 * FadeOut, and the owning window polls it to know when the credit is over.
 */
using UnityEngine;
using System.Collections;

namespace Elvezo
{
    public class UiOpeningMain : UiBaseMonoBehaviour
    {

        private bool isShowing;
        /// <summary>
        /// Set true once FadeIn has finished and cleared again as FadeOut begins.
        /// </summary>
        private bool isUpdate;
        private UiOpeningWindow openingWindow;
        [SerializeField]
        private GameObject[] OpeningCreditObjects;
        [SerializeField]
        private GameObject[] EndingCreditObjects;

        public bool IsShowing { get { return this.isShowing; } }

        private void Update()
        {
            if (!this.isUpdate) { return; }
        }


        public void Initialize(UiOpeningWindow _mainWin)
        {
            this.openingWindow = _mainWin;

            this.Reset();
        }

        public void Reset()
        {
            this.isShowing = false;
            this.isUpdate = false;
            this.gameObject.SetActive(false);

            for (int i = 0; i < this.OpeningCreditObjects.Length; i++)
            {
                this.OpeningCreditObjects[i].gameObject.SetActive(false);
            }
            for (int i = 0; i < this.EndingCreditObjects.Length; i++)
            {
                this.EndingCreditObjects[i].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Ids below 100 pick an opening object by index, and ids from 100 up pick an ending object
        /// at id minus 100; every other object in both arrays is turned off. For example, id 1
        /// shows opening object 1 and no ending object, because the ending loop compares against
        /// -99. Id 102 shows ending object 2.
        /// </summary>
        public void StartCredit(int id, float fadeSecond = 0.5f)
        {
            for(int i = 0; i < this.OpeningCreditObjects.Length; i++)
            {
                if(i == id)
                {
                    this.OpeningCreditObjects[i].gameObject.SetActive(true);

                }
                else
                {
                    this.OpeningCreditObjects[i].gameObject.SetActive(false);
                }
            }
            for(int i = 0; i < this.EndingCreditObjects.Length; i++)
            {
                if(i == id - 100)
                {
                    this.EndingCreditObjects[i].gameObject.SetActive(true);
                }
                else
                {
                    this.EndingCreditObjects[i].gameObject.SetActive(false);
                }
            }

            GameManager.StartIE(this.FadeIn(fadeSecond));
        }

        public IEnumerator FadeIn(float fadeSecond = 0.5f)
        {
            this.isShowing = true;
            this.gameObject.SetActive(true);

            this.animator.enabled = true;

            // Speed is scaled so the clip lasts fadeSecond: a 1.0 s clip with the default 0.5 s
            // runs at speed 2. A fadeSecond of zero or less leaves the speed as it was before.
            float animationSecond = this.animator.runtimeAnimatorController.animationClips[0].length;
            if (fadeSecond > 0f)
            {
                this.animator.speed = animationSecond / fadeSecond;
            }

            yield return GameManager.StartIE(this.animator.UiPlay(UiCommon.ANIME_NAME_ENDING_FADE_IN));

            this.animator.enabled = false;

            this.isUpdate = true;
        }

        public IEnumerator FadeOut(float fadeSecond = 0.5f)
        {
            // Returns at once when no fade-in has run or there is no animator, so a second call
            // after the first has finished does nothing.
            if (!this.isShowing || this.animator == null)
            {
                yield break;
            }

            this.isUpdate = false;

            this.animator.enabled = true;

            float animationSecond = this.animator.runtimeAnimatorController.animationClips[0].length;
            if (fadeSecond > 0f)
            {
                this.animator.speed = animationSecond / fadeSecond;
            }

            yield return GameManager.StartIE(this.animator.UiPlay(UiCommon.ANIME_NAME_ENDING_FADE_OUT));

            this.animator.enabled = false;

            for (int i = 0; i < this.OpeningCreditObjects.Length; i++)
            {
                this.OpeningCreditObjects[i].gameObject.SetActive(false);
            }
            for (int i = 0; i < this.EndingCreditObjects.Length; i++)
            {
                this.EndingCreditObjects[i].gameObject.SetActive(false);
            }

            this.isShowing = false;
            this.gameObject.SetActive(false);
        }


    }
}
