/*
 * Rotates the object about its local axes, with one AnimationCurvePlayer per axis built from
 * curveX, curveY and curveZ in Awake. Each frame every player advances by deltaTime scaled by
 * TimeRate. Its value is taken modulo 1 and turned into degrees, then applied on top of the
 * rotation captured in Awake.
 */
using UnityEngine;

namespace Elvezo
{
    public class TransformRotateAnimation : PauseMonoBehaviour
	{
        AnimationCurvePlayer[] curvePlayer;
        Transform targetTransform;
        /// <summary>
        /// Captured once in Awake, so rotations set by other code later are overwritten every
        /// Update.
        /// </summary>
        Quaternion defaultRotation;

        public AnimationCurve curveX;
        public AnimationCurve curveY;
        public AnimationCurve curveZ;

        public bool randomStart = true;

        void Awake()
        {
            targetTransform = transform;

            // Slot 0 drives X, slot 1 drives Y and slot 2 drives Z.
            curvePlayer = new AnimationCurvePlayer[3];
            if (curvePlayer != null)
            {
                if ( curveX != null )
                {
                    curvePlayer[0] = new AnimationCurvePlayer();
                    
                    if (curvePlayer[0] != null)
                    {
                        curvePlayer[0].Init(curveX, randomStart);
                    }
                }

                if (curveY != null)
                {
                    curvePlayer[1] = new AnimationCurvePlayer();
			
                    if (curvePlayer[1] != null)
                    {
                        curvePlayer[1].Init(curveY, randomStart);
                    }
                }

                if (curveZ != null)
                {
                    curvePlayer[2] = new AnimationCurvePlayer();
			
                    if (curvePlayer[2] != null)
                    {
                        curvePlayer[2].Init(curveZ, randomStart);
                    }
                }
            }
            else
            {
                Object.Destroy(this);
                return;
            }

            defaultRotation = transform.localRotation;
        }

        void Update()
        {
            for (int i = 0; i < curvePlayer.Length; i++)
            {
                curvePlayer[i].Play(Time.deltaTime * TimeRate);
            }

            float[] rot = new float[curvePlayer.Length];

            for (int i = 0; i < curvePlayer.Length; i++)
            {
                // One curve unit is one full turn: 1.25 gives 0.25 × 360 = 90 degrees. C# % keeps
                // the sign, so -0.25 gives -90.
                rot[i] = curvePlayer[i].Evaluate() % 1f * 360f;
            }

            // Quaternion.Euler applies Z, then X, then Y, and the result is composed after the
            // default rotation, so it acts in the object's local frame.
            transform.localRotation = defaultRotation * Quaternion.Euler(rot[0],rot[1],rot[2]);
        }
    }
}
