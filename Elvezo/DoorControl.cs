/*
 * Opens and closes doors, choosing what a player contact does from the gimmick trigger type. A
 * contact can run the base Gimmick at once, wait for a button press, show a message, or check for
 * a key item. isMessage records that a message was shown during the current contact so it is not
 * repeated every physics step; OnTriggerExit clears it. For key doors, Update starts the gimmick
 * after the key message closes. DOOR_CL doors close themselves once they are open and the player
 * is not touching. The door type, taken from the gimmick id, picks the sounds and whether
 * collision stays after opening.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace Elvezo
{
    /// <summary>
    /// DoorControl
    /// 扉の開け閉めを行う
    /// </summary>
    public class DoorControl : BaseGimmickObject
    {
        /// <summary>
        /// Door種別
        /// </summary>
        public enum DOOR_TYPE
        {
            DOOR_A = 0,
            DOOR_B,
            DOOR_D,
            DOOR_G,
            DOOR_H,
        }

        /// <summary>
        /// 各扉の処理：メッセージを表示したかどうか
        /// </summary>
        bool isMessage = false;
        /// <summary>
        /// 各扉の処理：扉の種類
        /// </summary>
        DOOR_TYPE doorType;
        /// <summary>
        /// 鍵が必要な扉の処理：必要な鍵
        /// </summary>
        int keyItemId = 0;
        /// <summary>
        /// 鍵が必要な扉の処理：必要な鍵を持っているかどうか
        /// </summary>
        bool isHaveKey = false;

        // Colliderを有効化するかどうか
        private bool isEnableCollider = false;

        // タッチされたかどうか（ドア_CL用)
        private bool isTouch = false;

        protected override void Awake()
        {
            base.Awake();

            // ドアは楕円距離でリアクションする
            SetDefaultReactionParam(90.0f, 1.0f);
            // Set after base.Awake and before base.Start, which may swap them for the AFTER state.
            motionOn = "mg_door_common_open";
            motionOff = "mg_door_common_close";
        }

        // Use this for initialization
        protected override void Start () {
            base.Start();

            if (gimmickParam.argument1 != "-1" && gimmickParam.argument1 != null) {
                // An argument of "-1" or null means no key item, so keyItemId stays 0.
                keyItemId = Common.IntTryParse(gimmickParam.argument1);
            }

            // ドアーの種類決め
            SetUpDoorType();

            // ドアのColliderを有効化するか
            if (animator != null) {
                // Every type except DOOR_H keeps its collider. Without an animator the flag stays
                // false, so colliders also go off.
                isEnableCollider = (doorType != DOOR_TYPE.DOOR_H) ? true : false;
            }

            // オンの状態でColliderを無効フラグになっていたら
            if (isOn && !isEnableCollider) {
                // A DOOR_H door that was saved open starts without collision.
                Common.EnableCollider(gameObject, isEnableCollider);
            }
        }

        /// <summary>
        /// その場で更新
        /// </summary>
        void Update(){
            // 鍵が必要な扉の処理用
            if (isMessage && !GuiManager.IsWaitingMessage
                && !isGimmickPlaying
                && gimmickParam.trigger == GIMMICK_TRIGGER.WITH_KEY
                && isHaveKey) {
                // Runs only once the key message has closed and isHaveKey was set by WithKeyDoor,
                // so the door opens after the player reads it.
                StartCoroutine(Gimmick());
                
                // メッセージを出した状況を元に戻す(次回メッセージ)
                isMessage = false;
            }
            
            // DOOR_CLの場合オンオフによって扉の開閉
            if (gimmickParam.trigger == GIMMICK_TRIGGER.DOOR_CL && !isTouch) {
                // An open DOOR_CL door the player is not touching, and not already in the close
                // motion, runs Gimmick, which toggles isOn to false and closes it. Extra calls
                // during a run exit at once on isGimmickPlaying.
                if(!animator.GetCurrentAnimatorStateInfo(0).IsName("mg_door_common_close") && isOn) {
                    StartCoroutine(Gimmick());
                }
            }
        }
        
        /// <summary>
        /// ギミックの範囲外に出た時
        /// </summary>
        protected override void OnTriggerExit(Collider other) {
            base.OnTriggerExit(other);
            isTouch = false;
            isMessage = false;
        }

        /// <summary>
        /// 当たり判定に対して判定を行う用
        /// </summary>
        void OnTriggerStay(Collider other) {
            // Called each physics step while a collider stays inside, so isMessage is what stops a
            // message from repeating.
            if (FieldPartyManager.IsPlayer(ref other) && !isMessage) {
                isTouch = true;
                StartAction();
            }
        }
        
        /// <summary>
        /// アクション開始用
        /// </summary>
        public override void StartAction()
        {

            // メッセージを表示する必要がないか、鍵の開いているドアは起動しない
            if (isOn ||
                isMessage ||
                isGimmickPlaying) {
                // Open doors ignore contact, so closing happens only through the DOOR_CL path in
                // Update.
                return;
            }

            if (!IsActionCheck()) {
                return;
            }
            
            switch (gimmickParam.trigger)
            {
				// なし
                case GIMMICK_TRIGGER.NONE:
                    StartCoroutine(Gimmick()); 
                    break;
				
				// 到達(キーレス)
                case GIMMICK_TRIGGER.TOUCH: 
                    StartCoroutine(Gimmick()); 
                    break;
				
				// ドア制御
                case GIMMICK_TRIGGER.DOOR_CL:
			 		 StartCoroutine(Gimmick()); 
                    break;
				
				// 鍵ありギミック
                case GIMMICK_TRIGGER.WITH_KEY: 
			   		WithKeyDoor(); 
                    break;
				
				// ギミックスイッチ
                case GIMMICK_TRIGGER.SWITCH: 
                    SwitchDoor(); 
                    break;
				
				// 開始ボタン
                case GIMMICK_TRIGGER.BUTTON:
                    // Needs the Circle press in the same step and the player within the reaction
                    // area.
                    if (InputManager.GetButtonDown(new string[] { "Circle" }) && gimmickParam.IsReaction(transform)) {
                       StartCoroutine(Gimmick());
                    }
                    break;
            }
        }

        /// <summary>
        /// スイッチを持ち判定有りの場合(扉が開かないメッセージ)
        /// </summary>
        void SwitchDoor() { 

            // Shows a message and never starts the gimmick itself.
            if (isMessage) {
                return;
            }
            
            // アイドルモーションを立てるだけ
            FieldPartyManager.SetPartyIdleMotion(0.1f);

            string message = string.Empty;
            ParameterManager.GetUIMessageData("SYS231", out message);

            // メッセージを表示したことを格納
            isMessage = true;

            GuiManager.ShowSystemMessageWindow(1, message, 0, BalloonPosition.CENTER);
        }

        /// <summary>
        /// 鍵を持っている場合は扉を開ける
        /// 鍵を持っていない場合は扉が開かないメッセージ
        /// </summary>
        void WithKeyDoor() {
            if (isMessage) {
                return;
            }

            if (ItemManager.GetHaveItemNum(keyItemId) > 0) {
                // 鍵持ち用のスクリプトがある場合
                if (gimmickParam.script != "-1") {
                    // With a key and an event script, the event takes over. isMessage and
                    // isHaveKey are left unchanged here.
                    EventManager.StartEvent(gimmickParam.script , gimmickParam.id, true);
                }
                // 鍵系の扉でEvent作ってないけど、ギミックは共通用になっているので…
                else if (!GuiManager.IsShowingMessageWindow) {
                   
                    // アイドルモーションを再生する
                    FieldPartyManager.SetPartyIdleMotion(0.1f);

                    string message = string.Empty;
                    ParameterManager.GetUIMessageData("SYS21", out message);

                    // Without a script, and only while no message window is open, this sets
                    // isHaveKey so Update opens the door once the message closes.
                    GuiManager.ShowSystemMessageWindow(1, message, 10, BalloonPosition.CENTER);
                    isMessage = true;
                    isHaveKey = true;
                }
            }
            else {

                // アイドルモーションを再生する
                FieldPartyManager.SetPartyIdleMotion(0.1f);

                string message2 = string.Empty;
                ParameterManager.GetUIMessageData("SYS20", out message2);

                GuiManager.ShowSystemMessageWindow(1, message2, 0, BalloonPosition.CENTER);

                // Without the key the message is shown but isHaveKey is false, so Update does not
                // open the door.
                isHaveKey = false;
                isMessage = true;
            }
        }

        /// <summary>
        /// リアクション可能かどうか
        /// true:可能
        /// false:不可能
        /// </summary>
        bool IsActionCheck() {

            // 向き判定による起動の有無
            if (!gimmickParam.IsReactionAngle(transform)) {
                // Both the angle check and the facing check must pass.
                return false;
            }

            // 向きの角度によって起動があるのか
            if (!gimmickParam.IsFacing(transform)) {
                return false;
            }

            
            return true;
        }

        protected override void GimmickStart() {
            StartCoroutine(GimmickStartCoroutine());
        }

        private IEnumerator GimmickStartCoroutine() {

            PlaySE();

            PlayGimmickAnimation(isOn);

            // mg_door_03の場合は開いた時にエフェクトを表示
            if (isOn && gimmickParam.id == "mg_door_03") {
                EffectManager.PlayEffectNoLoad("eff_magim_0022_01", transform.position);
            }

            // コリジョンは残したい場所に置いておく想定をしている
            if (!isEnableCollider) {
                // Waits for the whole base run, after the flag save, then turns the colliders off
                // in whichever direction the door moved.
                while (isGimmickPlaying) {
                    yield return 0;
                }
                Common.EnableCollider(gameObject, isEnableCollider);
            }
        }

        /// <summary>
        /// ドアーの種類
        /// </summary>
        void SetUpDoorType() {
            switch (gimmickParam.id) {
                case "mg_door_09":
                // Ids 12 and 14 both map to DOOR_G. Any unlisted id gets DOOR_A.
                doorType = DOOR_TYPE.DOOR_B;
                break;
                case "mg_door_08":
                doorType = DOOR_TYPE.DOOR_D;
                break;
                case "mg_door_12":
                doorType = DOOR_TYPE.DOOR_G;
                break;
                case "mg_door_14":
                doorType = DOOR_TYPE.DOOR_G;
                break;
                case "mg_door_16":
                doorType = DOOR_TYPE.DOOR_H;
                break;
                default:
                doorType = DOOR_TYPE.DOOR_A;
                break; 
            }
        }

        void PlaySE() {

            switch (doorType) {
            case DOOR_TYPE.DOOR_A:
                if (isOn) {
                    SoundManager.PlaySEWithSheet("SE_SYSTEM", 232, AudioPlayerCri.seCategory.seCategoryMain);
                }
                else {
                    SoundManager.PlaySEWithSheet("SE_SYSTEM", 244, AudioPlayerCri.seCategory.seCategoryMain);
                }
                break;
            case DOOR_TYPE.DOOR_B:
                if (isOn) {
                    SoundManager.PlaySEWithSheet("se_eve_gimmick_06", 233, AudioPlayerCri.seCategory.seCategoryMain);
                }
                else {
                
                    SoundManager.PlaySEWithSheet("se_eve_gimmick_06", 245, AudioPlayerCri.seCategory.seCategoryMain);
                }
                break;
            case DOOR_TYPE.DOOR_D:
                if (isOn) {
                    SoundManager.PlaySEWithSheet("SE_SYSTEM", 234, AudioPlayerCri.seCategory.seCategoryMain);
                }
                else {
                    SoundManager.PlaySEWithSheet("SE_SYSTEM", 246, AudioPlayerCri.seCategory.seCategoryMain);
                }
                break;
            case DOOR_TYPE.DOOR_G:
                // DOOR_G and DOOR_H play a sound only when opening; closing is silent.
                if (isOn) {
                    SoundManager.PlaySEWithSheet("se_eve_gimmick_08", 236, AudioPlayerCri.seCategory.seCategoryMain);
                }
                break;
            case DOOR_TYPE.DOOR_H:
                if (isOn) {
                    SoundManager.PlaySEWithSheet("se_eve_gimmick_09", 237, AudioPlayerCri.seCategory.seCategoryMain);
                }
                break;
            }
        }
    }
}
