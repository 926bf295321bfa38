/*
 * Plays effects from numbered callbacks, for use as animation event handlers. Each public
 * OnCallbackNN method forwards a zero-based index into the serialized callbackEffects array.
 * PlayEffectOnCallback checks that entry and picks a parent transform: none, this object, or a
 * named descendant. It then hands the entry's local position, angle and scale to
 * EffectManager.PlayEffect. A descendant that is found is cached back into its array element, so
 * later calls skip the search.
 */
using System;
using UnityEngine;

namespace Elvezo
{
    /// <summary>
    /// アニメーションイベントエフェクトプレイヤー.
    /// </summary>
    public class AnimEventEffectPlayer : BaseMonoBehaviour
    {
        private const int NUM_CALLBACK_EVENT = 10; // フレームイベントに登録できる最大数

        [Serializable]
        public struct CallbackEffect
        {
            public string effectName;
            public bool parentSelf;
            public string nodeName;
            public Vector3 localPosition;
            public Vector3 localAngle;
            public Vector3 localScale;
            /// <summary>
            /// Cached result of the search for nodeName. It is checked against nodeName on each
            /// use, so a changed name forces a new search.
            /// </summary>
            [HideInInspector]
            public Transform nodeTrans; // メモ化用

            public CallbackEffect(string effectName, bool parentSelf, string nodeName, Vector3 localPos, Vector3 localAngle, Vector3 localScale)
            {
                this.effectName = effectName;
                this.parentSelf = parentSelf;
                this.nodeName = nodeName;
                this.localPosition = localPos;
                this.localAngle = localAngle;
                this.localScale = localScale;
                this.nodeTrans = null;
            }

			/// <summary>
			/// Returns true only when every field still holds its default value, such as an entry
			/// that was never filled in. A zero scale on its own is not enough.
			/// </summary>
			public bool IsNull()
			{
                if (effectName.IsNullOrEmpty() && !parentSelf && nodeName.IsNullOrEmpty() && localPosition == Vector3.zero && localAngle == Vector3.zero && localScale == Vector3.zero && nodeTrans == null)
                {
                    return true;
                }
                return false;
			}
        }

        [SerializeField]
        private CallbackEffect[] callbackEffects = null;

		/// <summary>
		/// コールバックエフェクトを再生する.
		/// </summary>
		/// <param name="index">コールバックエフェクトのインデックス.</param>
        private void PlayEffectOnCallback(int index)
        {
            // A null or empty array, an index past the end, or an entry without an effect name
            // logs a warning and plays nothing.
            if (this.callbackEffects.IsNullOrEmpty() || index >= this.callbackEffects.Length || this.callbackEffects[index].effectName.IsNullOrEmpty())
            {
                Debug.LogWarning("コールバックエフェクトが未設定です。");
                return;
            }

            // Stays null when parentSelf is false, so the effect is not parented to this object.
            Transform parent = null;
            if (this.callbackEffects[index].parentSelf)
            {
                string nodeName = this.callbackEffects[index].nodeName;
                if (!nodeName.IsNullOrEmpty())
                {
                    if (this.callbackEffects[index].nodeTrans != null
                        && this.callbackEffects[index].nodeTrans.name == nodeName)
                    {
                        parent = this.callbackEffects[index].nodeTrans;
                    }
                    else
                    {
                        Transform trans = this.transform.FindInChildren(nodeName);
                        if (trans != null)
                        {
                            parent = trans;
                            // Writing through the array index updates the stored struct itself.
                            // Assigning to a local copy would lose the cache.
                            this.callbackEffects[index].nodeTrans = trans; // メモ化
                        }
                        else
                        {
                            Debug.LogWarning("エフェクトの親ノードが見つかりません。 nodeName:" + nodeName);
                            // A missing node falls back to this object as parent, so the effect
                            // still plays.
                            parent = this.transform;
                        }
                    }
                }
                else
                {
                    parent = this.transform;
                }
            }

            EffectManager.PlayEffect(this.callbackEffects[index].effectName
                            , this.callbackEffects[index].localPosition
                            , this.callbackEffects[index].localAngle
                            , this.callbackEffects[index].localScale
                            , parent
                            , false);
        }

        /// <summary>
        /// The name's number is one higher than the index. For example, OnCallback10 plays
        /// callbackEffects[9], so all ten callbacks need an array of at least ten entries.
        /// </summary>
        public void OnCallback01() { this.PlayEffectOnCallback(0); }
        public void OnCallback02() { this.PlayEffectOnCallback(1); }
        public void OnCallback03() { this.PlayEffectOnCallback(2); }
        public void OnCallback04() { this.PlayEffectOnCallback(3); }
        public void OnCallback05() { this.PlayEffectOnCallback(4); }
        public void OnCallback06() { this.PlayEffectOnCallback(5); }
        public void OnCallback07() { this.PlayEffectOnCallback(6); }
        public void OnCallback08() { this.PlayEffectOnCallback(7); }
        public void OnCallback09() { this.PlayEffectOnCallback(8); }
        public void OnCallback10() { this.PlayEffectOnCallback(9); }
    }
}
