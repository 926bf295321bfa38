/*
 * Each frame, moves this cursor to the world X/Y of its target Transform, then clamps the cursor's
 * local Y to -64..60. It does nothing when there is no target, the target is inactive in the
 * hierarchy, or the positions already match.
 */
using UnityEngine;

namespace Elvezo
{
    public class UiBattleScrollCursor : UiBaseMonoBehaviour
    {
        private const float CLAMP_LOCAL_POS_Y_MAX = 60;
        private const float CLAMP_LOCAL_POS_Y_MIN = -64;

        private Transform transTarget;

        private void Update()
        {
            if (this.transTarget == null)
            {
                return;
            }
            else if (!this.transTarget.gameObject.activeInHierarchy)
            {
                return;
            }
            else if (this.transform.position.x.SafeEquals(this.transTarget.position.x) && this.transform.position.y.SafeEquals(this.transTarget.position.y))
            {
                return;
            }

            this.transform.SetPosition(this.transTarget.position.x, this.transTarget.position.y);
            this.transform.ClampLocalPositionY(CLAMP_LOCAL_POS_Y_MIN, CLAMP_LOCAL_POS_Y_MAX);
        }

        public void SetTarget(Transform transTarget)
        {
            this.transTarget = transTarget;
        }
    }
}
