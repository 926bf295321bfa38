/*
 * Drives a bridge gimmick in several variants, chosen in Awake from the animator object's name.
 * Plain bridges play the shared on or off motion, while named variants add sound and particle
 * effects at child transforms. When a clip carries animation events, a GimmickAnimationEvent
 * component relays them, and Update turns each event into a scripted Y rotation along the curve.
 * The final angle, relative to the Start angle, is saved as an event variable and reapplied at the
 * next Start. Effect transforms are gathered in Awake for the effect coroutines that PlayGimmick
 * later runs.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Elvezo
{
    /// <summary>
    /// フィールドギミック
    /// ブリッジ制御
    /// </summary>
    public class BridgeControl : BaseGimmickObject
    {
        /** アニメイベントクラス */
        private GimmickAnimationEvent animeEvent;

        /** 回転の時間 */
        public float time = 1.0f;
        /** 回転で回転を加える角度 */
        public float addAngle = 90.0f;
        /** アニメーションではく回転を行う場合は補完のベースになる関数 */
        public AnimationCurve curve;

        /// <summary>
        /// Base Y angle of this bridge, written in Start.
        /// </summary>
        private float baseAngleY;
        /** アニメイベントを利用しているか */
        private bool isAnimationEvent = false;
        /** 回転中か? */
        private bool isRotation = false;

        /// <summary>
        /// Values are cast from name serial numbers. Any number outside these members leaves a
        /// value that neither switch handles, so nothing extra plays.
        /// </summary>
        private enum BridgeType {
            NORMAL   = 1,
            REMAINS  = 3,
            ROLL_I   = 4,
            ROLL_L   = 5,
            RISE_SHORT = 6,
            RISE_LONG = 7,
        }

        private BridgeType bridgeType; 

        protected override void Awake()
        {
            base.Awake();

            // モーションの以降
            motionOn = "mg_brge_common_on";
            motionOff = "mg_brge_common_off";

            if (animator != null) {
                string[] clipName = OtherExtention.GetClipNames(animator);
                // ちょっと特殊な処理
                for (int i = 0; i < clipName.Length; i++) {
                    // At most one GimmickAnimationEvent is added, for the first clip found with
                    // events.
                    AnimationClip clip = animator.runtimeAnimatorController.animationClips[i];
                    AnimationEvent[] events = clip.events;

                    // アニメイベントがあるものかを見る
                    if (!isAnimationEvent && events.Length > 0) {
                        animeEvent = animator.gameObject.AddComponent<GimmickAnimationEvent>();
                        isAnimationEvent = true;
                    }
                }
                if (clipName.Length < 2) {
                    // With fewer than two clips, both states use the on motion.
                    motionOff = motionOn;
                }
            }

            if (animator != null) {
                // 大きな回転橋用
                if (animator.name.IndexOf("arct") >= 0) {
                    // Names containing "arct" use the serial number directly. Names containing
                    // "col" add 3, so serial 3 gives 6 (RISE_SHORT) and serial 4 gives 7
                    // (RISE_LONG).
                    bridgeType = (BridgeType)Common.GetSerialNumber(animator.name);
                }
                else if (animator.name.IndexOf("col") >= 0) {
                    bridgeType = (BridgeType)Common.GetSerialNumber(animator.name) + 3;
                }
                else {
                    bridgeType = BridgeType.NORMAL;
                }
            }

            SetEffectPos();
        }
        
        void SetEffectPos() {
            // Only names containing "arct" collect effect transforms. For any other name
            // effectTrans stays null, and the null checks in the Roll and Rise coroutines skip
            // their effects.
            if (animator == null || animator.name.IndexOf("arct") < 0) {
                return;
            }

            switch (bridgeType) {
            case BridgeType.REMAINS:
                EffectRemains();
            break;
            case BridgeType.ROLL_I:
                EffectRoll_I();
            break;
            case BridgeType.ROLL_L:
                EffectRoll_L();
            break;
            case BridgeType.RISE_SHORT:
                EffectRiseShort();
            break;
            case BridgeType.RISE_LONG:
                EffectRiseLong();
            break;
            }
        }
        
        protected override void Start() {
            base.Start();

            // アニメイベントを利用している場合
            if (isAnimationEvent && flagIndex >= 0) {
                // The base angle is captured before the saved offset is applied, so stored angles
                // are offsets from the placed rotation. For example, a base of 30 with a saved 90
                // gives 120.
                baseAngleY = transform.eulerAngles.y;
                float angle = Common.GetEventVariable((uint)flagIndex, EVENT_FLAG_INDEX.GIMMICK);
                transform.SetEulerAnglesY(baseAngleY + angle);
            }
        }

        private void Update() {
            if (animeEvent != null && animeEvent.isOnAction) {
                // Clears the latch before rotating, so one animation event causes one rotation.
                animeEvent.isOnAction = false;
                OnAction();
            }
        }

        public void OnAction() {

            if (OtherExtention.SafeEquals(addAngle, 0.0f)) {
                return;
            }

            // The animator is paused so the clip does not fight the scripted rotation.
            // AnimatedRotate sets the speed back to 1 when it finishes.
            animator.speed = 0.0f;
            StartCoroutine(AnimatedRotate());
        }

        private IEnumerator AnimatedRotate() {

            isRotation = true;

            // 現在の状態
            float beforeAngle = transform.localEulerAngles.y;
            // Steps are counted per rendered frame, not by deltaTime. For example, time 1.0 gives
            // 60 steps, the last at curve(1.0), so the real duration depends on frame rate.
            float frame = time * 60.0f;

            SoundManager.PlaySEWithSheet("se_eve_gimmick_05", 600011, AudioPlayerCri.seCategory.seCategoryMain); // 「se_eve_gimmick_05」 キュー番号：600011 再生
            for (int i = 0; i < frame;) {
                // ポーズ時は回さない
                if (Pauser.isPause) {
                    // While paused, i does not advance, so the rotation resumes where it stopped.
                    yield return 0;
                }
                else {
                    float newAngleY = beforeAngle + curve.Evaluate(((float)i + 1) / frame) * addAngle;
                    transform.SetEulerAnglesY(newAngleY);
                    ++i;
                    
                    // 処理
                    yield return null;
                }
            }

            // MAX値を回した場合はdeltaTimeの計算方法によっては違う角度になっていることがあるので、
            // ここで代入しておく
            animator.speed = 1.0f;
            // Snaps to the exact target so curve rounding leaves no drift.
            transform.SetEulerAnglesY(beforeAngle + addAngle);

            // ブリッジ回転角度を保存
            float offsetAngle = (beforeAngle + addAngle) - baseAngleY;
            Common.SetEventVariable((uint)flagIndex, offsetAngle, EVENT_FLAG_INDEX.GIMMICK);

            isRotation = false;
            SoundManager.StopSE("se_eve_gimmick_05", 600011); // キュー番号：600011 停止
            SoundManager.PlaySEWithSheet("se_eve_gimmick_05", 600012, AudioPlayerCri.seCategory.seCategoryMain); // 「se_eve_gimmick_05」 キュー番号：600012 再生
        }

        /// <summary>
        /// ボタンが押されたときにブリッジの動作開始
        /// </summary>
        protected override void GimmickStart() {
            // A second trigger during a rotation is ignored.
            if (isRotation) {
                return;
            }

            StartCoroutine(PlayGimmick());
        }

        private IEnumerator PlayGimmick() {
            switch (bridgeType) {
            case BridgeType.NORMAL:
                // NORMAL starts its sound and motion and returns without waiting.
                SoundManager.PlaySEWithSheet("se_eve_gimmick_03", 239, AudioPlayerCri.seCategory.seCategoryMain);
                    PlayGimmickAnimation(isOn);
            break;
            case BridgeType.REMAINS:
                yield return StartCoroutine(GimmickRemains());
                break;
            case BridgeType.ROLL_I:
                yield return StartCoroutine(GimmickRoll_I());
                break;
            case BridgeType.ROLL_L:
                yield return StartCoroutine(GimmickRoll_L());
                break;
            case BridgeType.RISE_SHORT:
                yield return StartCoroutine(GimmickRiseShort());
                break;
            case BridgeType.RISE_LONG:
                yield return StartCoroutine(GimmickRiseLong());
                break;
            }
        }

        List<Transform> effectTrans;

        void EffectRemains() {
            effectTrans = new List<Transform>();
            // Every direct child of "Bridge_Set" becomes an effect point.
            var root = transform.FindInChildren("Bridge_Set");
            for (int i = 0; i < root.childCount; i++) {
                effectTrans.Add(root.GetChild(i));
            }
        }

        private IEnumerator GimmickRemains() {

            SoundManager.PlaySEWithSheet("se_eve_gimmick_04", 240, AudioPlayerCri.seCategory.seCategoryMain);

            for (int i = 0; i < effectTrans.Count; i++) {
                Vector3 effectPos = effectTrans[i].position;
                effectPos.y -= 0.15f;
                // Effects play 0.15 below each child point.
                EffectManager.PlayEffectNoLoad("eff_magim_0012_01", effectPos, effectTrans[i].eulerAngles);
            }

            PlayGimmickAnimation(isOn);
            // isGimmickPlaying is cleared only at the end of the base Gimmick run, after the flag
            // save, so the closing effect waits for the whole run.
            while (isGimmickPlaying) {
                yield return 0;
            }

            Vector3 pos = transform.position;
            pos.y -= 0.15f;
            EffectManager.PlayEffectNoLoad("eff_magim_0012_02", pos, transform.eulerAngles + new Vector3(0.0f, 90.0f , 0.0f));
        }

        void EffectRoll_I() {
            effectTrans = new List<Transform>();
            var root = transform.FindInChildren("Bridge_Set");
            // The separate end piece is added first, ahead of the Bridge_Set children.
            effectTrans.Add(transform.FindInChildren("BridgeB"));
            for (int i = 0; i < root.childCount; i++) {
                effectTrans.Add(root.GetChild(i));
            }
        }
        private IEnumerator GimmickRoll_I() {

            SoundManager.PlaySEWithSheet("se_eve_gimmick_05", 600010, AudioPlayerCri.seCategory.seCategoryMain);

            PlayGimmickAnimation(isOn);
            // As in GimmickRemains, the effects wait until the base run finishes.
            while (isGimmickPlaying) {
                yield return 0;
            }

            if (effectTrans != null) {
                for (int i = 0; i < effectTrans.Count; i++) {
                    EffectManager.PlayEffectNoLoad("eff_magim_0013_01", effectTrans[i].position, effectTrans[i].eulerAngles);
                }
            }
        }
        
        void EffectRoll_L() {
            effectTrans = new List<Transform>();
            var root = transform.FindInChildren("Bridge_Set");
            // Adds the end piece named "Bridge_B" ahead of the Bridge_Set children.
            effectTrans.Add(transform.FindInChildren("Bridge_B"));
            for (int i = 0; i < root.childCount; i++) {
                effectTrans.Add(root.GetChild(i));
            }
        }
        private IEnumerator GimmickRoll_L() {
            SoundManager.PlaySEWithSheet("se_eve_gimmick_05", 600010, AudioPlayerCri.seCategory.seCategoryMain);
            PlayGimmickAnimation(isOn);
            while (isGimmickPlaying) {
                yield return 0;
            }

            if (effectTrans != null) {
                for (int i = 0; i < effectTrans.Count; i++) {
                    EffectManager.PlayEffectNoLoad("eff_magim_0014_01", effectTrans[i].position, effectTrans[i].eulerAngles);
                }
            }
        }

        void EffectRiseShort() {
            effectTrans = new List<Transform>();
            // Rise bridges use every child of "mesh" as an effect point.
            var root = transform.FindInChildren("mesh");
            for (int i = 0; i < root.childCount; i++) {
                effectTrans.Add(root.GetChild(i));
            }
        }

        private IEnumerator GimmickRiseShort() {

            // Unlike the Roll variants, no sound is started here.
            PlayGimmickAnimation(isOn);
            while (isGimmickPlaying) {
                yield return 0;
            }

            if (effectTrans != null) {
                for (int i = 0; i < effectTrans.Count; i++) {
                    EffectManager.PlayEffectNoLoad("eff_magim_0023_01", effectTrans[i].position, effectTrans[i].eulerAngles);
                }
            }
        }

        void EffectRiseLong() {
            effectTrans = new List<Transform>();
            var root = transform.FindInChildren("mesh");
            for (int i = 0; i < root.childCount; i++) {
                effectTrans.Add(root.GetChild(i));
            }
        }

        private IEnumerator GimmickRiseLong() {
            // Same flow as GimmickRiseShort, with a different effect.
            PlayGimmickAnimation(isOn);
            while (isGimmickPlaying) {
                yield return 0;
            }

            if (effectTrans != null) {
                for (int i = 0; i < effectTrans.Count; i++) {
                    EffectManager.PlayEffectNoLoad("eff_magim_0024_01", effectTrans[i].position, effectTrans[i].eulerAngles);
                }
            }
        } 
    }
}
