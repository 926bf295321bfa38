/*
 * Moves the main camera to a fixed aim point, rotation, distance and field of view while the
 * player is inside this trigger, and returns it to the floor camera after the player leaves. The
 * triggers only set isEnter. Update starts TriggerEnter or TriggerExit every frame, and isAction
 * makes each act only on a change of state, so one move runs per entry and one per exit. Both
 * first stop any running camera action and wait until it reports stopped.
 */
using System.Collections;
using UnityEngine;

namespace Elvezo
{
    public class GimmickCamera : BaseMonoBehaviour
    {
        /** カメラのパラメータ */
        GimmickCameraParameter _gimmickCameraParam;
        /** カメラギミックを起動しているか */
        bool isAction = false;
        bool isEnter = false;


        // カメラの動作設定
        public CAMERA_MOVE_TYPE moveType;

        public GimmickCameraParameter gimmickCameraParam {
            get {
                // Created on first access, so SetParameter works before anything is assigned.
                if (_gimmickCameraParam == null) {
                    _gimmickCameraParam = new GimmickCameraParameter();
                }
                return _gimmickCameraParam;
            }
            set { _gimmickCameraParam = value; }
        }

        // Fieldでパラメータの更新が行われている
        public void SetParameter(ref GimmickCameraParams objParam, string _comment3 = null) {
            gimmickCameraParam.SetUp(ref objParam);
            transform.SetPosition(objParam.pos.x, objParam.pos.y, objParam.pos.z);
            transform.SetEulerAngles(objParam.rot.x, objParam.rot.y, objParam.rot.z);
            transform.SetLocalScale(objParam.scale.x, objParam.scale.y, objParam.scale.z);
            moveType = (CAMERA_MOVE_TYPE)gimmickCameraParam.cameraMoveType;
        }
        
        // プレイヤーがObject範囲内にいるかを格納する変数を参照して実行する処理
        // 入った場合と範囲内の場合は、ここで判定を取って処理を行う
        void Update() {
            // 範囲内にいる時
            if (isEnter) {
                // Starts a coroutine every frame. Each one exits at once unless isAction differs
                // from the wanted state.
                StartCoroutine(TriggerEnter());
            }
            // 範囲外の場合
            else {
                StartCoroutine(TriggerExit());
            }
        }

        // カメラの範囲に入って格納する変数に入る
        void OnTriggerEnter(Collider collide) {

            // フィールドオブジェクトに接触している場合は処理を行わない(プレイヤーとの判定のみ)
            if (!FieldPartyManager.IsPlayer(ref collide)) {
                // Other colliders are ignored. Entry is also ignored during a scene change, but
                // exit always clears the flag.
                return;
            }

            // シーン遷移中は行わない
            if (SceneManager.IsChangingScene) {
                return;
            }

            // 範囲内にいる状態に設定
            isEnter = true;
        }

        void OnTriggerExit(Collider collide) {
            if (FieldPartyManager.IsPlayer(ref collide)) {
                isEnter = false;
            }
        }

        private IEnumerator TriggerEnter() {
            // すでにカメラが有効化されている場合何もしない
            if (isAction) {
                yield break;
            }
            // Set before the first yield, so the coroutines started on later frames see it and
            // exit.
            isAction = true;

            // 実行中に他のカメラの動作ができない(排他動作になる)
            yield return StartCoroutine(StopCameraAction());

            // カメラ設定
            MainCameraControl.CameraLock = false;
            MainCameraControl.IsGimmickCamera = true;

            // 注視点、回転、距離、画角を変更
            StartCoroutine(MainCameraControl.MoveToLookAtPositionCoroutine(gimmickCameraParam.aimPos, gimmickCameraParam.cameraMoveTime, moveType, Common.CAMERA_MOVE_NONE, Common.CAMERA_MOVE_NONE));
            StartCoroutine(MainCameraControl.SpinToRotation(gimmickCameraParam.cameraRot, gimmickCameraParam.cameraMoveTime));
            StartCoroutine(MainCameraControl.ZoomToLookAt(gimmickCameraParam.distance, gimmickCameraParam.cameraMoveTime));
            // Only the field-of-view change is awaited. The other three moves run alongside it,
            // all over cameraMoveTime.
            yield return StartCoroutine(MainCameraControl.UpdateFieldView(gimmickCameraParam.fieldView, gimmickCameraParam.cameraMoveTime));
        }
        
        private IEnumerator TriggerExit()
        {
            // カメラが有効化されていない場合何もしない
            if (!isAction) {
                yield break;
            }
            isAction = false;
            
            // 実行中に他のカメラの動作ができない(排他動作になる)
            yield return StartCoroutine(StopCameraAction());

            // The flag stays true while the camera returns, and is cleared only after the floor
            // camera is set and the lock is restored.
            MainCameraControl.IsGimmickCamera = true;

            // 視点を戻すだけの動き
            {
                // 注視対象の位置へ移動
                StartCoroutine(MainCameraControl.MoveToLookAtMovingPosition(MainCameraControl.TargetName, gimmickCameraParam.cameraMoveTime, moveType, Common.CAMERA_MOVE_NONE, Common.CAMERA_MOVE_NONE));

                // 最後は今のフィールドカメラを設定して終わる
                yield return StartCoroutine (MainCameraControl.SetFloorCamera(
                    gimmickCameraParam.cameraMoveTime,
                    moveType,
                    Common.CAMERA_MOVE_NONE,
                    Common.CAMERA_MOVE_NONE));
            }
            // カメラのロック状態にして終わる
            MainCameraControl.CameraLock = true;

            MainCameraControl.IsGimmickCamera = false;
        }

        // カメラの動作を止める
        private IEnumerator StopCameraAction() {

            // このカメラで今移動している状況だったら、ここで動作が
            // 終わるまで待っている
            MainCameraControl.StopAction();
            // stopActionが無効になるまで待つ
            while (!MainCameraControl.IsStopAction()) {
                // Polled once per frame until the main camera reports that its action has stopped.
                yield return 0;
            }
        }
    }
}
