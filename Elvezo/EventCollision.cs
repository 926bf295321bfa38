/*
 * A trigger volume, placed from level data, that starts an event when the player walks into it.
 * SetParameter copies the id and script, sets the transform and tags the object Event.
 * OnTriggerEnter does nothing during a scene change, during battle or while an event is running.
 * For the player, it runs an enter-triggered event registered for the id, or otherwise starts a
 * normal conversation with the object's own script.
 */
using UnityEngine;

namespace Elvezo{
    /// <summary>
    /// 踏むとイベントを発動する当たり判定
    /// </summary>
    public class EventCollision : BaseObject
    {
        private bool isEventStart = false;

        /// <summary> 
        /// パラメータを設定する。
        /// </summary>
        /// <param name="objParam"></param>
        /// <param name="_comment3"></param>
        public void SetParameter(ref EventColliderObjectParams objParam, string _comment3 = null)
        {
            param.id = objParam.id;
            param.script = objParam.script;

            transform.position = objParam.pos;
            transform.eulerAngles = objParam.rot;

            // A scale component of zero or less leaves that axis at its current scale.
            if(objParam.scale.x > 0f) transform.SetLocalScaleX(objParam.scale.x);
            if(objParam.scale.y > 0f) transform.SetLocalScaleY(objParam.scale.y);
            if(objParam.scale.z > 0f) transform.SetLocalScaleZ(objParam.scale.z);

            this.gameObject.tag = "Event";
        }

        /// <summary>
        /// キャラクターと当たり判定が重なったら動く。
        /// </summary>
        /// <param name="collide"></param>
        private void OnTriggerEnter(Collider collide)
        {
            // Entering the trigger while a scene change, a battle or another event is in progress
            // has no effect, and nothing is queued for later.
            if (SceneManager.IsChangingScene)
            {
                return;
            }

            // 戦闘中は踏んだイベントが発動しない
            if (GameManager.NowGameState == GAME_STATE.BATTLE)
            {
                return;
            }

            if (EventManager.IsEvent)
            {
                return;
            }

            // プレイヤーのとき
            if (FieldPartyManager.IsPlayer(ref collide))
            {
                //イベント開始しているかどうか
                isEventStart = EventManager.CheckEvent(EventTriger.TRIG_ENTER, param.id);
                // When an enter-triggered event is registered for this id, the party switches to
                // idle with a 0.1 blend and the event runs as a coroutine.
                if (isEventStart)
                {
                    FieldPartyManager.SetPartyIdleMotion(0.1f);
                    StartCoroutine(EventManager.StartEvent());
                    return;
                }
                // 何も登録がない場合
                else
                {
                    // With no registered event, the normal-conversation flag is set before the
                    // object's own script is started under its id.
                    EventManager.IsNormalConversation = true;
                    EventManager.StartEvent(param.script, param.id);
                    return;
                }
            }
        }
    }
}
