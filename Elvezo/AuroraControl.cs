/*
 * Plays this gimmick's motion once when triggered and then hides the object, or hides it at Start
 * when its saved event flag is already on. Start reads the flag itself instead of calling
 * base.Start, so the base motion swap and initial pose are skipped.
 */
using UnityEngine;
using System.Collections;

namespace Elvezo
{
    public class AuroraControl : BaseGimmickObject
    {
        protected override void Awake()
        {
            base.Awake();
            // Only the off motion is named here, and without base.Start the two motions are never
            // swapped for the AFTER initial state.
            motionOff = "mg_wall_01_off";
        }

        protected override void Start()
        {
            if (gimmickParam.uniqueId != string.Empty && gimmickParam.uniqueId != null)
            {
                flagIndex = Common.GetSerialNumber(gimmickParam.uniqueId);
                isOn = EventManager.GetEventFlag(flagIndex, GetEventFlagIndex()); // GIMMICK
            }
            else
            {
                flagIndex = -1;
            }

            if (isOn)
            {
                // 既にオンになっている場合は表示を消す
                gameObject.SetActive(false);
                return;
            }
        }

        protected override void GimmickStart()
        {
            StartCoroutine(PlayAnimation());
        }

        private IEnumerator PlayAnimation()
        {
            PlayGimmickAnimation(isOn, 0.0f);

            // Waits until layer 0 has run one full pass of its current state (normalized time
            // above 1.0), then freezes the animator so the last pose holds before visibility is
            // set from isOn.
            while (animator.GetCurrentAnimatorStateInfo(0).normalizedTime <= 1.0f)
            {
                yield return 0;
            }

            animator.speed = 0.0f;
            gameObject.SetActive(!isOn);
        }
    }
}
