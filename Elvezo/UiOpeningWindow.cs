/*
 * Drives the opening window around its credit panel child. InitializeCoroutine looks up the child
 * named "ui_opening_0001" once, initializes it and sets isInit. StartOpening waits for isInit and
 * plays the window's own fade-in only while isStart is clear. StartCredit chains that fade-in, the
 * panel's StartCredit and a wait for the panel to stop showing. EndCredit fades the panel out,
 * hides the window and clears isStart, so the next credit replays the window fade-in.
 */
using UnityEngine;
using System.Collections;

namespace Elvezo
{
	public class UiOpeningWindow : UiBaseMonoBehaviour
	{
		UiOpeningMain mainObject;

        bool isInit = false;
        bool isStart = false;

        public bool IsShowing
        {
            get
            {
                return this.mainObject != null && this.mainObject.IsShowing;
            }
        }


        public IEnumerator InitializeCoroutine()
        {
            if (!createdUi)
            {
                // GetComponent gives null when the child has no UiOpeningMain, and the check below
                // covers that case.
                this.mainObject = transform.FindChild("ui_opening_0001").gameObject.GetComponent<UiOpeningMain>();
                if(this.mainObject != null)
                {
                    this.mainObject.Initialize(this);
                }

                createdUi = true;
            }

            while (!createdUi)
            {
                yield return new WaitForEndOfFrame();
            }


            this.isStart = false;
            this.isInit = true;
        }


        public IEnumerator StartCredit(int id, float fadeSecond = 0.5f)
        {
            yield return GameManager.StartIE(this.StartOpening());

            if(this.mainObject != null)
            {
                this.mainObject.StartCredit(id, fadeSecond);
            }

            // Ends only when the panel stops showing, which happens at the end of its FadeOut. A
            // caller yielding on StartCredit therefore waits until EndCredit has run elsewhere;
            // with no panel the loop ends at once.
            while (this.IsShowing)
            {
                yield return new WaitForEndOfFrame();
            }
        }


        public IEnumerator EndCredit( float fadeSecond = 0.5f)
        {
            yield return GameManager.StartIE(this.mainObject.FadeOut(fadeSecond));

            // ゲームオブジェクトをオフにしておく
            this.gameObject.SetActive(false);
            this.isStart = false;
        }



		private IEnumerator StartOpening()
		{
            while(!this.isInit)
            {
                yield return new WaitForEndOfFrame();
            }

            if (!this.isStart)
            {
                this.gameObject.SetActive(true);


                if (this.animator != null)
                {
                    this.animator.enabled = true;

                    yield return GameManager.StartIE(this.animator.UiPlay(UiCommon.ANIME_NAME_ENDING_FADE_IN));

                    this.animator.enabled = false;
                }

                this.isStart = true;
            }

        }

        /// <summary>
        /// Mirror of StartOpening: it waits for initialization and plays the window fade-out one
        /// frame after enabling the animator, then hides the window and clears isStart.
        /// </summary>
        private IEnumerator EndOpening()
        {
            while (!this.isInit)
            {
                yield return new WaitForEndOfFrame();
            }

            // Nothing to fade out if StartOpening never played the fade-in.
            if (!this.isStart) { yield break; }


            if (this.animator != null)
            {
                this.animator.enabled = true;
                yield return new WaitForEndOfFrame();
                yield return GameManager.StartIE(this.animator.UiPlay(UiCommon.ANIME_NAME_ENDING_FADE_OUT));

                this.animator.enabled = false;
            }

            // ゲームオブジェクトをオフにしておく
            this.gameObject.SetActive(false);
            this.isStart = false;
        }
    }

}
