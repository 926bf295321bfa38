/*
 * Runs one wander cycle for a character. The cycle picks a random point within moveRange of a
 * center on the XZ plane, turns toward it, crossfades to a walk or run loop, and moves until
 * arrival, an obstacle ahead, or a cancel. It then returns to idle, has a battling enemy face the
 * nearest character, and waits a random time. isWandering is true only while the coroutine
 * reference is held, and the reference is cleared at the end of each cycle, so callers must call
 * WanderingStart again for every cycle. Cancelling is cooperative through isCancel, which the
 * loops check, and pausing toggles the movement controller's selfPause.
 */
using UnityEngine;
using System;
using System.Collections;

namespace Elvezo
{
[DisallowMultipleComponent]
public class MovableCharacter : BaseMonoBehaviour
{
    private BaseCharacter _baseChara = null;

    public bool isBattleMode = false;
    /// <summary>
    /// Derived from the coroutine reference rather than kept as a separate flag.
    /// </summary>
    public bool isWandering { get { return ieWandaringCoroutine != null; } }

    private IEnumerator ieWandaringCoroutine = null;
    private bool isCancel = false;


    private BaseCharacter baseChara
    {
        get
        {
            if(_baseChara == null)
            {
                _baseChara = this.GetComponent<BaseCharacter>();
            }
            return _baseChara;
        }
    }


    void OnDisable()
    {
        // While paused, the state is left as it is. Otherwise the reference and cancel flag are
        // cleared, so WanderingStart can run again after re-enabling.
        if (Pauser.isPause)
            return;

        isCancel = false;
        ieWandaringCoroutine = null;
    }


    /**
     * Wandering
     */
    public void WanderingStart(float speed, float moveRange, float moveCenterPosX, float moveCenterPosY, float moveCenterPosZ,
                               float moveFrequencyMin, float moveFrequencyMax, Action callbackAfrerMove = null)
    {
        // One cycle at a time. It needs a BaseCharacter that is not already moving and a positive
        // speed and range; otherwise the call does nothing.
        if (isWandering || baseChara == null || baseChara.movingTransCtrl.moving || speed <= 0f || moveRange <= 0f)
            return;

        ieWandaringCoroutine = WanderingCoroutine(speed, moveRange, moveCenterPosX, moveCenterPosY, moveCenterPosZ, moveFrequencyMin, moveFrequencyMax, callbackAfrerMove);
        StartCoroutine(ieWandaringCoroutine);
    }



    private IEnumerator WanderingCoroutine(float speed, float moveRange, float moveCenterPosX, float moveCenterPosY, float moveCenterPosZ,
                                           float moveFrequencyMin, float moveFrequencyMax, Action callbackAfrerMove)
    {
        /**
         * 開始
         */
        Vector2 moveDirectionV2 = new Vector2(moveCenterPosX, moveCenterPosZ) + (UnityEngine.Random.insideUnitCircle * moveRange);
        // The height comes from the center. Example: center (10, 0, 5), range 2 and a unit-circle
        // sample of (0.5, -0.5) give the target (11, 0, 4).
        Vector3 moveDirection = new Vector3(moveDirectionV2.x, moveCenterPosY, moveDirectionV2.y);

        // move方向に回転
        baseChara.movingTransCtrl.SpinToPos(640, transform.position, moveDirection.x, moveDirection.y, moveDirection.z);

        // Checked once per frame until the turn finishes.
        while (baseChara.movingTransCtrl.spinning == true)
            yield return 0;


        /**
         * 移動
         */
        string moveMotion = null;
        // Battle mode uses the run loop instead of the walk loop.
        if (isBattleMode)
            moveMotion = "b_runLoop";
        else
            moveMotion = "f_walkLoop";

        yield return StartCoroutine(baseChara.CoroutineCrossFadeAnimation(moveMotion, 0.1f));

        // 移動(停止orキャンセルまで)
        baseChara.movingTransCtrl.MoveToPos(speed, moveDirection.x, moveDirection.z);

        // Checked after each frame. The obstacle mask depends on the game state, and in battle the
        // character's own battle collider is ignored. MoveCancel ends moving, so the loop exits.
        while(baseChara.movingTransCtrl.moving == true)
        {
            yield return 0;

            int layerMask = GameManager.NowGameState == GAME_STATE.BATTLE ? Common.STOP_LAYER_MASK_BATTLE : Common.STOP_LAYER_MASK_FIELD;
            CapsuleCollider ignoreCol = GameManager.NowGameState == GAME_STATE.BATTLE ? baseChara.battleCollider : null;
            if (baseChara.FrontHitCheck(layerMask, ignoreCol) || isCancel)
            {
                baseChara.movingTransCtrl.MoveCancel();
            }
        }

        // コールバック
        OtherExtention.Call(callbackAfrerMove, false);

        /**
         * 終了
         */
        string idleMotion = isBattleMode ? "b_idleLoop" : "f_idleLoop";
        yield return StartCoroutine(baseChara.CoroutineCrossFadeAnimation(idleMotion, 0.1f));


        /**
         * 敵で戦闘中なら、次の動作の前に一度だけ近くのキャラのほうを向く。
         */
        if (!isCancel && GameManager.NowGameState == GAME_STATE.BATTLE && this.CompareTag("Enemy"))
        {
            // Only runs when the cycle was not cancelled; the turn is skipped if no nearby
            // character is found.
            Transform nearTransform = BattleManager.GetNearCharaTransform((this.transform), true, true);
            if (nearTransform != null)
            {
                baseChara.movingTransCtrl.SpinToPos(640, transform.position, nearTransform.position.x, nearTransform.position.y, nearTransform.position.z);

                while (baseChara.movingTransCtrl.spinning == true)
                    yield return 0;
            }
        }


        /**
         * 移動頻度
         */
        if (!isCancel)
        {
            // The wait happens only when max is positive and not below min; min 0 and max 3 wait
            // between 0 and 3 seconds. Battle waits go through BattleManager, other waits through
            // the local loop.
            if (moveFrequencyMax > 0f && moveFrequencyMax >= moveFrequencyMin)
            {
                float waitTime = UnityEngine.Random.Range(moveFrequencyMin, moveFrequencyMax);

                if (GameManager.NowGameState == GAME_STATE.BATTLE)
                    yield return StartCoroutine(BattleManager.WaitTimeCoroutine(waitTime));
                else
                    yield return StartCoroutine(WaitTimeCoroutine(waitTime));
            }
        }


        // Clearing the reference ends isWandering, so the next WanderingStart call is accepted.
        isCancel = false;
        ieWandaringCoroutine = null;
    }


    public void WanderingCancel()
    {
        // Has no effect outside a cycle; the flag is consumed and reset when the cycle ends.
        if (isWandering && !isCancel)
            isCancel = true;
    }


    public void WanderingPause()
    {
        if (baseChara == null || !isWandering) return;

        // Pausing requires a running cycle, but resuming does not, so selfPause can be cleared at
        // any time.
        baseChara.movingTransCtrl.selfPause = true;
    }

    public void WanderingResume()
    {
        if (baseChara == null) return;

        baseChara.movingTransCtrl.selfPause = false;
    }

    private IEnumerator WaitTimeCoroutine(float waitTime)
    {
        // Time only advances on frames without the battle pause flag, so a battle pause extends
        // the wait, and isCancel ends it early.
        float time = 0f;
        while (time < waitTime)
        {
            if (isCancel)
                yield break;

            // ポーズ中はそれ用の待機
            if (Pauser.CheckPauseFlag(PAUSE_FLAG.BATTLE))
            {
                yield return 0;
            }
            else
            {
                yield return 0;

                time += Time.deltaTime;
            }
        }
    }

}
}
