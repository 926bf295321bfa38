/*
 * Common base for field gimmicks. It holds the parameters, the names of the on and off motions,
 * and an on flag that persists in the event flag store under a serial number taken from the unique
 * ID. Start swaps the motions for the AFTER initial state, loads the flag and jumps the animator
 * to the end of the matching motion. Gimmick() is the coroutine that drives each run: it rejects
 * repeats, toggles isOn, calls the subclass hook GimmickStart, waits out the start delay, the
 * player lock and the animation, then saves the flag. Subclasses must set motionOn and motionOff
 * in Awake, before Start reads them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Elvezo
{
    public class BaseGimmickObject : BaseObject
    {
        /** ギミック用のパラメータ */
        public GimmickParameter gimmickParam; 
        /** ギミックオンの時のモーション */
        protected string motionOn;
        /** ギミックオフの時のモーション */
        protected string motionOff;
        /** ギミックが動作中か */
        public bool isGimmickPlaying;
        /** ギミックがオン */
        protected bool isOn;
        /** ギミックのフラグインデックス */
        protected int flagIndex;
        /** 操作不可にするか */
        private bool isUnOperation;

        protected override void Awake()
        {
            base.Awake();

            // Exposes the gimmick parameters through the inherited param field.
            param = gimmickParam;
            if (animator != null) {
                // Keeps the animator frozen until PlayGimmickAnimation sets its speed back to 1.
                animator.speed = 0.0f;
            }
        }

        protected virtual void Start() {

            // オン状態をオフ状態、オフ状態をオン状態に変更
            if (gimmickParam.initState == "AFTER") {
                // With initState "AFTER", a false flag shows the on motion and a true flag shows
                // the off motion, so an object can be placed already in its after pose.
                string tmp = motionOff;
                motionOff = motionOn;
                motionOn = tmp;
            }

            // ユニークIDがある場合はフラグを取得(ない場合は-1)
            if (gimmickParam.uniqueId != string.Empty && gimmickParam.uniqueId != null)
            {
                flagIndex = Common.GetSerialNumber(gimmickParam.uniqueId);
                isOn = EventManager.GetEventFlag(flagIndex, GetEventFlagIndex()); // GIMMICK
            }
            else
            {
                // -1 means no persistence; Gimmick skips the flag save, and the state is lost on
                // reload.
                flagIndex = -1;
            }
            
            // 初期モーション設定
            PlayGimmickAnimation(isOn, 1.0f);
        }

        /// <summary>
        /// ギミックアニメーション再生
        /// </summary>
        /// <param name="flag">アニメーションの切り替え</param>
        protected void PlayGimmickAnimation(bool flag, float frame = 0.0f) {

            if (animator == null)
            {
                Debug.LogWarning("ギミック：" + name + "アニメーターがありません。");
                return;
            }

            // State info is read before the speed changes. Its loop property chooses between a
            // blended and an immediate switch.
            AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
            string motionName = flag ? motionOn : motionOff;
            // CrossFade 時のみ指定可能
            float At = (frame >= 0.0f) ? 0.0f : 0.1f;
            // Animator のspeedを解除
            animator.speed = 1.0f;

            // ループ動作を行っていたか
            if (info.loop) {
                animator.CrossFade(motionName, At, 0, frame);
            }
            else {
                animator.Play(motionName, 0, frame);
            }
        }

        /// <summary>
        /// ギミック各々の起動関数
        /// </summary>
        protected virtual void GimmickStart() {
        }

        /// <summary>
        /// ギミック動作(管理)処理
        /// </summary>
        public IEnumerator Gimmick() {

            // 1回切りのギミックで起動しているもの
            if (isOn && gimmickParam.reactionType == GIMMICK_REACTION_NUM_TYPE.ONCE) {
                // A ONCE gimmick that is already on never runs again. isOn here still holds the
                // state from before the toggle.
                yield break;
            }

            if (isGimmickPlaying) {
                // isGimmickPlaying blocks re-entry until this coroutine ends. Subclasses poll it
                // to wait for the whole run, including the flag save.
                yield break;
            }

            isGimmickPlaying = true;


            // Started without waiting, so the player lock runs alongside the start delay. The loop
            // below waits for it to end.
            StartCoroutine(UnPlayerOperation());

            // ギミックオフからオンに変更
            isOn = !isOn;
            // GimmickStart runs before the enable wait, so that wait delays only the
            // end-of-animation check and the flag save, not the subclass's own start.
            GimmickStart();

            // 指定時間後に起動
            yield return StartCoroutine(WaitGimmick());

            while (isUnOperation) {
                yield return 0;
            }
            // 一フレームを遅らせる
            yield return new WaitForEndOfFrame();

            // ギミックの動作開始
            yield return StartCoroutine(IsAnimatonPlaying());

            if (flagIndex >= 0) {
                // Saves the toggled state, so a reload shows the object in its new pose.
                EventManager.SetEventFlag(flagIndex, isOn, GetEventFlagIndex());
            }
            
            isGimmickPlaying = false;
        }

        /// <summary>
        /// 主に開始前のウエイト
        /// </summary>
        private IEnumerator WaitGimmick() {
            if (gimmickParam.enableWait <= 0.0f) {
                yield break;
            }

            float enableWait = 0.0f;
            Debug.Log("ギミック：" + gimmickParam.enableWait + "秒後に起動します。");

            // Counts real frame time. For example, enableWait 1.5 at 60 fps lasts about 90 frames.
            while (enableWait < gimmickParam.enableWait) {
                enableWait += Time.deltaTime;
                yield return 0;
            }
        }

        /// <summary>
        /// プレイヤーの操作を不可にする
        /// </summary>
        private IEnumerator UnPlayerOperation() {

            if (gimmickParam.noActionTime <= 0.0f) {
                // With no lock time, isUnOperation stays false and Gimmick does not wait on the
                // lock.
                yield break;
            }

            Debug.Log(("ギミック：" + gimmickParam.noActionTime + "秒間プレイヤーの操作不可"));
            isUnOperation = true;

            float wait = 0.0f;
            // Moves the party into EMPTY_STATE for noActionTime seconds and then back to
            // FIELD_STATE. isUnOperation is true the whole time.
            FieldPartyManager.PartyStateChange(PartyState.EMPTY_STATE, null);
            FieldPartyManager.SetPartyIdleMotion(0.1f);
            while (wait < gimmickParam.noActionTime) {
                wait += Time.deltaTime;
                yield return 0;
            }
            FieldPartyManager.PartyStateChange(PartyState.FIELD_STATE, null);
            isUnOperation = false;
        }

        /// <summary>
        /// フィールドギミックで使用するポイント（上が被る場合は、別に使用するフラグを作成する）
        /// </summary>
        protected EVENT_FLAG_INDEX GetEventFlagIndex() {
            EVENT_FLAG_INDEX eventFlagIndex = EVENT_FLAG_INDEX.GIMMICK;

            if (tag == "ItemBox") {
                // Item boxes read their flags from the ITEM_BOX group, so their serial numbers
                // cannot collide with gimmick flags that have the same number.
                eventFlagIndex = EVENT_FLAG_INDEX.ITEM_BOX;
            }

            return eventFlagIndex;
        }
        
        /// <summary>
        /// アニメーション再生中かどうか
        /// </summary>
        public IEnumerator IsAnimatonPlaying() {

            if (animator == null) {
                yield break;
            }

            // Without an animator, or outside a Gimmick run, this returns at once.
            if (!isGimmickPlaying) {
                yield break;
            }

            // ギミックが動作中か?
            yield return StartCoroutine(OtherExtention.WaitForEndOfStateCoroutine(animator, null, null, false));
        }

        /// <summary>
        /// リアクション情報がないもの用にデフォルトデータを格納
        /// </summary>
        public void SetDefaultReactionParam(float reactionAngle, float reactionRange) {

            // Defaults are written only when both angle and range are zero. If either is set, both
            // are left as they are.
            if (!OtherExtention.SafeEquals(gimmickParam.reactionAngle, 0.0f) ||
                !OtherExtention.SafeEquals(gimmickParam.reactionRange, 0.0f) ) {
                return;
            }

            gimmickParam.reactionAngle = reactionAngle;
            gimmickParam.reactionRange = reactionRange;
        }

        /// <summary>
        /// ギミックを開始するトリガーの変更
        /// </summary>
        public virtual void ChangeGimmickTrigger(GIMMICK_TRIGGER trigger) {
            gimmickParam.trigger = trigger;
        }

        /// <summary>
        /// ゆっくりと表示をオフ、表示をオンにすることで見えないギミックを擬似的に作る
        /// </summary>
        public IEnumerator FadeGimmick(float fadeTime) {
            var colorChanger = gameObject.GetComponent<CharacterColorChanger>();
            if (colorChanger == null) {
                // Adds the color changer on first use, so any gimmick can be faded.
                colorChanger = gameObject.AddComponent<CharacterColorChanger>();
            }

            // A call while a fade is still running leaves isOn unchanged; otherwise it toggles.
            if (colorChanger.alphaFading) {
                yield break;
            }
            isOn = !isOn;

            // Fades to alpha 0 when the toggle turns it on and to alpha 1 when it turns it off,
            // starting from the current alpha.
            colorChanger.FadeAlpha(colorChanger.charaRenderer.Alpha, isOn ? 0.0f : 1.0f, fadeTime);
            while (colorChanger.alphaFading) {
                yield return 0;
            }

            // Runs after the fade ends. Colliders stay only while the object is visible (off).
            Common.EnableCollider(gameObject, !isOn);
        }
    }
}
