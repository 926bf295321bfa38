/*
 * Latches an animation event into isOnAction, which BridgeControl's Update polls and then clears.
 */
using UnityEngine;

namespace Elvezo {
    /// <summary>
    /// ギミック用、アニメーションイベント
    /// </summary>
    public class GimmickAnimationEvent : BaseMonoBehaviour {
        
        public bool isOnAction;
        
        void Awake() {
            isOnAction = false;
        }

        public void OnAction() {
            isOnAction = true;
        }
    }
}
