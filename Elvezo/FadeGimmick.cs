/*
 * Sets a floor's alpha each frame from its distance to the camera along the z axis only, and skips
 * the update during events and event battles. For example, a z gap of 13 gives (13 − 7) / 15 =
 * 0.4, a gap of 25 gives 1.0, and a gap of 7 or less gives 0.
 */
using UnityEngine;

namespace Elvezo
{
    /// <summary>
    /// SAOギミック用の床をフェードさせるアルファ
    /// </summary>
    public class FadeGimmick : BaseObject
    {
        // キャラクターの描画クラス
        CharacterRenderer renderer;

        // フェードを開始するカメラの距離
        float startFadeDistance = 15f;

        // フェードの終了距離
        float endFadeDistance = 7f;

        void Start() {
            renderer = gameObject.GetComponent<CharacterRenderer>();
            if (renderer == null) {
                renderer = gameObject.AddComponent<CharacterRenderer>();
            }
        }

        void LateUpdate() {
            if (EventManager.IsEvent || BattleManager.IsEventBattle) {
                return;
            }

            if (renderer != null) {
                // 判定対象→カメラの距離
                Vector3 cameraPosition = MainCameraControl.GetPosition();
                Vector3 distance = cameraPosition - transform.position;
                // Zeroing x and y leaves only the z offset, so m is the absolute z difference.
                distance.x = distance.y = 0.0f;

                // ベクトルの長さ
                float magnitudeFadeDistance = distance.magnitude;
                // This equals |m − 7|. When m is 0 the normalized vector is zero, so this is 0 as
                // well.
                float magnitudeNormalDistance = (distance.normalized * (magnitudeFadeDistance - endFadeDistance)).magnitude;

                // フェードの距離の範囲内
                if (magnitudeNormalDistance <= startFadeDistance) {

                    // 薄くなる処理
                    renderer.Alpha = ((magnitudeFadeDistance > endFadeDistance) ? (magnitudeNormalDistance / startFadeDistance) : 0.0f);

                }
                else {
                    renderer.Alpha = 1.0f;
                }
            }
        }
    }
}
