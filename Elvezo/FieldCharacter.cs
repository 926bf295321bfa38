/*
 * Gives a field character its movement, effect and sound settings, taken from a CharacterParameter
 * when one is set and from fixed defaults when none is. SetCharacterParameter stores that
 * parameter object. The property getters, the battle-position move, the character sound-sheet
 * lookup and voice playback all read it. MoveToBattlePosition sets movingToBattlePos and starts a
 * coroutine that picks a facing target, chooses jump or run motions, turns, moves and lands, then
 * clears the flag as its last step. The SE methods split names of the form SE_<type>_<number> into
 * a cue sheet and a cue id, and the voice methods pick a random cue id for a voice type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Elvezo
{
    /// <summary>
    /// フィールド上キャラ共通クラス。
    /// </summary>
    public class FieldCharacter : BaseCharacter
    {
        /// <summary>
        /// Only forwards to the base Awake. No parameter is set here, so charaParam stays null and
        /// the getters return their defaults until SetCharacterParameter is called.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
        }

        /// <summary>
        /// 移動速度。
        /// </summary>
        public float moveSpeed
        {
            get
            {
                if (charaParam != null)
                {
                    // Every getter below falls back to a default when no CharacterParameter is
                    // set: speed 6, scale 1, frequency 0, flags false.
                    return charaParam.playerParams.moveSpeed;
                }
                else
                {
                    return 6.0f;
                }
            }
        }

        /// <summary>
        /// 戦闘中の移動速度。
        /// </summary>
        public float battleMoveSpeed
        {
            get
            {
                if (charaParam != null)
                {
                    return charaParam.playerParams.battleMoveSpeed;
                }
                else
                {
                    return 6.0f;
                }
            }
        }

        /// <summary>
        /// エフェクトの拡大率。
        /// </summary>
        public float effectScale
        {
            get
            {
                if (charaParam != null)
                {
                    return charaParam.playerParams.effectScale;
                }
                else
                {
                    return 1.0f;
                }
            }
        }
        
        /// <summary>
        /// 移動頻度。
        /// </summary>
        public float moveFrequencyMin
        {
            get
            {
                if (charaParam != null)
                {
                    // Min and max come from the same configured value. The max is derived from it,
                    // so both are 0 when no parameter is set.
                    return charaParam.playerParams.moveFrequency;
                }
                else
                {
                    return 0.0f;
                }
            }
        }

        /// <summary>
        /// 移動頻度。
        /// </summary>
        public float moveFrequencyMax
        {
            get
            {
                if (charaParam != null)
                {
                    // Wander interval upper bound is 20% above the configured frequency; for
                    // example, 5 becomes 6.
                    return charaParam.playerParams.moveFrequency * 1.2f;
                }
                else
                {
                    return 0.0f;
                }
            }
        }

        /// <summary>
        /// ダメージTurnを無視するか？
        /// </summary>
        public bool ignoreDamageTurn
        {
            get
            {
                if (charaParam != null)
                {
                    return charaParam.playerParams.ignoreDamageTurn;
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// プッシュアウトを無視するか？
        /// </summary>
        public bool ignorePushOut
        {
            get
            {
                if (charaParam != null)
                {
                    return charaParam.playerParams.ignorePushOut;
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// バトル位置への移動中。
        /// </summary>
        public bool movingToBattlePos
        {
            // Written only in this class: set to true in MoveToBattlePosition and set back to
            // false as the last step of its coroutine.
            get;
            private set;
        }
        /// <summary>
        /// キャラのパラメータ。
        /// </summary>
        public CharacterParameter charaParam
        {
            // Assigned only by SetCharacterParameter in this class. The getters, GetCueSheetName
            // and PlayVoice check it for null. The battle-move coroutine reads it without a check,
            // so a parameter must be set before MoveToBattlePosition is called.
            get;
            private set;
        }
        /// <summary>
        /// 判定を付けるユニティのスフィア
        /// </summary>
        SphereCollider mySphereCol;
        /// <summary>
        /// スフィアのキャッシュ
        /// </summary>
        private SphereCollider sphereCol
        {
            get
            {
                // Unity's overloaded null check makes a destroyed collider count as missing, so
                // the lookup runs again. If the object has no SphereCollider, GetComponent runs on
                // every access and the result is null.
                if (mySphereCol == null)
                {
                    mySphereCol = gameObject.GetComponent<SphereCollider>();
                }
                return mySphereCol;
            }
        }
        /// <summary>
        /// パラメータを設定する。
        /// </summary>
        /// <param name="parameter"></param>
        public void SetCharacterParameter(CharacterParameter parameter)
        {
            // A null parameter or null playerParams throws on this line, before any field has
            // changed.
            param.id = parameter.playerParams.id.ToString();
            name = parameter.playerParams.name;
            charaParam = parameter;

            // A range or attack distance of zero or less is forced to 1. CheckToPosition pushes by
            // range, so a zero range would never move the spot.
            if (charaParam.range <= 0)
            {
                // These clamps write into the stored parameter object itself, so anything else
                // holding that object sees the new range and attack distance.
                charaParam.range = 1f;
            }
            if (charaParam.attackDistance <= 0)
            {
                charaParam.attackDistance = 1f;
            }
        }

        /// <summary>
        /// スフィアのON,OFF
        /// </summary>
        /// <param name="isEnable"></param>
        public void SetEnableSphere(bool isEnable)
        {
            // Does nothing when the object has no SphereCollider.
            if (sphereCol != null)
            {
                sphereCol.enabled = isEnable;
            }
        }

        /// <summary>
        /// 指定された位置へ移動（戦闘用）
        /// </summary>
        public void MoveToBattlePosition(Vector3 moveToPos, List<Vector3> targetPosList, ref Vector3 battleCenterPos, bool isPlayer)
        {
            // Set before the coroutine starts, so EnemyUpdate skips wandering at once; it is
            // cleared only at the coroutine's end.
            movingToBattlePos = true;

            // The coroutine receives battleCenterPos as a value copy taken at this moment. Nothing
            // is written back through the ref argument.
            StartCoroutine(MoveToBattlePositionCoroutine(moveToPos, targetPosList, battleCenterPos, isPlayer));
        }
        
        /// <summary>
        /// 指定された位置へ移動（戦闘用）
        /// </summary>
        private IEnumerator MoveToBattlePositionCoroutine(Vector3 moveToPos, List<Vector3> targetPosList, Vector3 battleCenterPos, bool isPlayer)
        {
            // 前後ジャンプでアニメーションを切り替える
            bool enableMotion = transform.position != moveToPos;
            // Nearest-target distances use only x and z, so height is ignored. For example, from a
            // spot at (0,0,0), a target at (0,5,1) is nearer than one at (0,0,3), because 1 is
            // less than 3.
            Vector2 toPosV2 = new Vector2(moveToPos.x, moveToPos.z);
            int nearIndex = -1;
            float nearDistance = 0.0f;
            // With a null or empty list, nearIndex stays -1 and the battle centre becomes the
            // facing point.
            if (!targetPosList.IsNullOrEmpty())
            {
                for (int i = 0; i < targetPosList.Count; i++)
                {
                    Vector2 playerPosV2 = new Vector2(targetPosList[i].x, targetPosList[i].z);
                    float distance = Vector2.Distance(toPosV2, playerPosV2);
                    // The first entry always wins the first comparison. The strict less-than keeps
                    // the earlier index when two distances tie.
                    if (nearIndex < 0 || distance < nearDistance)
                    {
                        nearIndex = i;
                        nearDistance = distance;
                    }
                }
            }
            // The character faces the nearest target after landing; with no targets it faces the
            // battle centre.
            Vector3 targetPos = nearIndex >= 0 ? targetPosList[nearIndex] : battleCenterPos;
            // The result decides whether the front jump motions may be tried. It is passed on to
            // GetJumpMotionName for both the start and the end motion.
            bool toFront = this.transform.FrontCheck(ref moveToPos, 90f);
            // Start and end names are resolved separately. A character with only f_backJumpEnd but
            // a resident f_frontJumpStart would start with a front jump and land with a back jump.
            string motionNameStart = GetJumpMotionName(toFront, true);
            string motionNameEnd = GetJumpMotionName(toFront, false);

            // A character that only has a run motion turns before moving and turns again after;
            // jump motions keep facing the target while moving.
            bool noJumpMotion = (motionNameStart == "b_runLoop");

            // 振り向き
            if (noJumpMotion)
            {
                yield return StartCoroutine(movingTransCtrl.SpinToPosCoroutine(640f, this.transform.position, moveToPos.x, moveToPos.y, moveToPos.z, true, false, true, true));
            }
            else
            {
                movingTransCtrl.SpinToPos(640f, moveToPos, targetPos.x, targetPos.z, true, false, true, true);
            }

            // A zero or negative encounter speed counts as unset.
            float speed = charaParam.playerParams.encountMoveSpeed;
            if (speed <= 0f)
            {
                // With no encounter speed set, three times the move speed is used (6 when unset);
                // for example, move speed 5 gives 15.
                speed = (moveSpeed > 0) ? moveSpeed : 6f;
                speed *= 3f;
            }
            // 移動
            // 目標地が遠すぎて他キャラとぶつかることがあるので、
            // animator.speedを調整して移動時間を変えないようにする
            float moveTime = Common.GetLinearTime(transform.position, moveToPos, speed);
            // When the character is already at the spot, moveTime is 0 and animator speed stays 1.
            // The same holds when the clip length is unknown (0).
            float animClipLength = Common.GetAnimationClipLength(animator, motionNameStart);
            // Example: a 0.5 s clip over a 1 s move sets animator speed 0.5, so the jump lasts as
            // long as the move.
            animator.speed = (moveTime > 0f && animClipLength > 0f) ? (animClipLength / moveTime) : 1.0f;

            if (enableMotion)
            {
                // Plays only when the character actually changes position, and waits for the 0.1 s
                // cross-fade before moving.
                yield return StartCoroutine(CoroutineCrossFadeAnimation(motionNameStart, 0.1f));
            }

            if(isPlayer)
            {
                // プレイヤーの場合、目的地の高さを戦闘中心の高さに合わせる。
                moveToPos.y = battleCenterPos.y;

                // Both ends are raised by 1 and the ray direction is flattened, so the wall test
                // runs horizontally at 1 unit above the battle centre height.
                Vector3 startPos = battleCenterPos, destPos = moveToPos;
                startPos.y += 1.0f;
                destPos.y += 1.0f;
                Vector3 direction = destPos - startPos;
                direction.y = 0.0f;
                // The distance is taken before Normalize, so the ray ends exactly at the
                // destination and walls beyond the spot are ignored.
                float distance = direction.magnitude;
                direction.Normalize();
                RaycastHit rayHit;
                // If a wall lies between the battle centre and the spot, the spot is pulled back
                // from the hit point by the sphere radius.
                if (Physics.Raycast(startPos, direction, out rayHit, distance, wallLayerMask))
                {
                    float tmpY = moveToPos.y;
                    SphereCollider col = Sphere;
                    float radius = 0f;

                    if (col != null)
                    {
                        radius = col.radius;
                    }

                    // Example: moving along +x with radius 0.5 and a wall hit at x=4 gives x=3.5.
                    // Without a collider the radius is 0 and the spot sits on the hit point.
                    direction *= radius;
                    moveToPos = rayHit.point - direction;
                    // Restores the battle centre height, because the hit point lies 1 unit higher.
                    moveToPos.y = tmpY;
                }

                // 目的地の地面の高さを下方向へのRaycastで調べる。
                const float fCheckY = 1f, fStartY = 1.5f;
                Vector3 v = new Vector3(0.0f, fStartY, 0.0f);
                Vector3 rayStartPosition = moveToPos + v;
                // The probe covers from 1.5 above the spot down to 1 below it. With the spot at
                // y=0, ground at -0.4 is found, but ground at -2 is missed and y stays 0.
                float rayDistance = fStartY + fCheckY; // fStartYは上方向、fCheckYは下方向

                float fResultY = moveToPos.y;
                // rayStartPositionから-Vector3.upの方向へ向かうRayを飛ばす。長さはrayDistance。
                RaycastHit hit;
                if (Physics.Raycast(rayStartPosition, -Vector3.up, out hit, rayDistance, hitGroundLayerMask)) {
                    fResultY = hit.point.y;
                }
                // Players move with an explicit height: the ground height found above, or the
                // battle centre height when the probe missed.
                movingTransCtrl.MoveToPos(speed, moveToPos.x, fResultY, moveToPos.z, false, true);
                // Polls once per frame until the transform controller reports it has stopped.
                while (movingTransCtrl.moving)
                {
                    yield return 0;
                }
            }
            else
            {
                // Non-players use the overload without a height argument.
                movingTransCtrl.MoveToPos(speed, moveToPos.x, moveToPos.z, true, true);
                while (movingTransCtrl.moving)
                {
                    // Non-players stop early once a wall lies within range in the direction of
                    // travel.
                    if (DirectionHitCheck(moveToPos.x, moveToPos.z, charaParam.range, wallLayerMask))
                    {
                        // The loop keeps polling until moving reports false, so the wall check may
                        // run again on the frames before the move stops.
                        movingTransCtrl.MoveCancel();
                    }

                    yield return 0;
                }
            }

            // Animator speed must be restored before the landing motion, or later clips would keep
            // the scaled speed.
            animator.speed = 1f;
            // The run fallback has a null end motion, so characters without jump motions skip the
            // landing animation.
            if (enableMotion && !string.IsNullOrEmpty(motionNameEnd))
            {
                yield return StartCoroutine(CoroutineCrossFadeAnimation(motionNameEnd, 0.1f));

                // Waits for the landing state to finish before the final turn.
                yield return StartCoroutine(animator.WaitForEndOfStateCoroutine(null, null, false));
            }

            // 振り向き
            if (noJumpMotion)
            {
                // For run-only characters this starts the turn toward the target without waiting.
                // The spinning loop below then waits for it.
                movingTransCtrl.SpinToPos(640f, this.transform.position, targetPos.x, targetPos.z, true, false, true, true);
            }
            // Waits for any turn still in progress before the final turn toward the target.
            while (movingTransCtrl.spinning)
            {
                yield return 0;
            }
            // This final turn uses the target's height as well, and the coroutine waits for it to
            // complete.
            yield return StartCoroutine(movingTransCtrl.SpinToPosCoroutine(640f, this.transform.position, targetPos.x, targetPos.y, targetPos.z, true, false, true, true));

            if (enableMotion)
            {
                // The return to idle happens only when a jump or run motion was started.
                yield return StartCoroutine(animator.ChangeStateCoroutine("f_idleLoop", true));
            }

            // Cleared only after the turn and idle change finish, so the flag covers the whole
            // sequence.
            movingToBattlePos = false;
        }

        /// <summary>
        /// Fallback order: front jump (only when moving forward), back jump, b_backJump set, then
        /// b_runLoop with no end motion.
        /// </summary>
        private string GetJumpMotionName(bool toFront, bool isStartMotion)
        {
            string motionName = null;
            if (toFront)
            {
                motionName = isStartMotion ?
                    "f_frontJumpStart" : "f_frontJumpEnd";
                // Each candidate name is accepted only if Common.IsResidentClip reports it for
                // this character. Otherwise the next set is tried.
                if (Common.IsResidentClip(this, motionName))
                {
                    return motionName;
                }
            }
            motionName = isStartMotion ?
                "f_backJumpStart" : "f_backJumpEnd";
            if (Common.IsResidentClip(this, motionName))
            {
                return motionName;
            }

            // 後歩きだけあるキャラ向け
            motionName = isStartMotion ?
                "b_backJumpStart_01" : "b_backJumpEnd_01";
            if (Common.IsResidentClip(this, motionName))
            {
                return motionName;
            }

            // ジャンプモーションがないキャラはRunモーションで移動する
            motionName = isStartMotion ?
                "b_runLoop" : null;
            // Always yields a name for the start motion. For the end motion it may return null,
            // which the coroutine uses to skip the landing.
            return motionName;
        }

        /// <summary>
        /// CHR needs charaParam and takes its sheet name from it; SKL leaves the caller's sheet
        /// name as it is; an unknown type returns false.
        /// </summary>
        public bool GetCueSheetName(string type, ref string cueSheetName)
        {
            // Matching is exact and case-sensitive. A null type throws instead of reaching the
            // warning branch.
            if (type.Equals("SYS"))
            {
                cueSheetName = "SE_SYSTEM";
            }
            else if (type.Equals("BTL"))
            {
                cueSheetName = "SE_BATTLE";
            }
            else if (type.Equals("EVE"))
            {
                cueSheetName = "SE_EVENT";
            }
            else if (type.Equals("CHR"))
            {
                if (charaParam == null)
                {
                    return false;
                }
                // Returns true even if the configured sheet name is empty.
                cueSheetName = charaParam.playerParams.se;
            }
            else if (type.Equals("SKL"))
            {
                // 指定されたシート名をそのまま使う
            }
            else
            {
                Debug.LogWarning("SEの指定が正しくありません:" + type);
                return false;
            }
            return true;
        }

        /// <summary>
        /// cueSheetName is a local copy here. GetCueSheetName may replace it, but the caller's
        /// string never changes. The value passed in is used as-is only for SKL.
        /// </summary>
        public bool PlaySE(string seName, string cueSheetName)
        {
            int id = 0;

            // Expected form is SE_<type>_<number>, for example SE_BTL_12; int.Parse throws if the
            // third part is not a number.
            string[] split = seName.Split('_');

            // Fewer than three underscore-separated parts are rejected. For example, SE_BTL alone
            // fails here.
            if (split.Length <= 2)
            {
                Debug.LogWarning("SEの指定が正しくありません。" + seName);
                return false;
            }

            if (!(split[0].Equals("SE")))
            {
                Debug.LogWarning("SEの指定が正しくありません。" + seName);
                return false;
            }

            // The second part selects the sheet. For example, SE_CHR_5 uses the character's own
            // sheet, and this fails when no parameter is set.
            if (!GetCueSheetName(split[1], ref cueSheetName))
            {
                Debug.LogWarning("SEが再生できませんでした。" + seName);
                return false;
            }

            // Only the third part is parsed, so any further parts are ignored: SE_BTL_12_a plays
            // cue 12 on SE_BATTLE.
            id = int.Parse(split[2]);

            PlaySE(cueSheetName, id);

            return true;
        }

        /// <summary>
        /// Does no validation and always returns true. The string overload returns true after
        /// calling it.
        /// </summary>
        public bool PlaySE(string cueSheetName, int cueId)
        {
            SoundManager.PlaySEWithSheet(cueSheetName, cueId, AudioPlayerCri.seCategory.seCategoryMain);
            return true;
        }

        public bool StopSE(string seName, string cueSheetName)
        {
            int id = 0;

            // Uses the same parsing and sheet rules as PlaySE, so a name that plays can also be
            // stopped with the same arguments.
            string[] split = seName.Split('_');

            if (split.Length <= 2)
            {
                Debug.LogWarning("SEの指定が正しくありません。" + seName);
                return false;
            }

            if (!(split[0].Equals("SE")))
            {
                Debug.LogWarning("SEの指定が正しくありません。" + seName);
                return false;
            }

            if (!GetCueSheetName(split[1], ref cueSheetName))
            {
                Debug.LogWarning("SEが停止できませんでした。" + seName);
                return false;
            }

            id = int.Parse(split[2]);

            // Stops by sheet and cue id, as resolved above.
            SoundManager.StopSE(cueSheetName, id);

            return true;
        }

        public bool PlayVoice(int cueId)
        {
            // Without a parameter there is no sheet to play from.
            if (charaParam == null)
            {
                return false;
            }
            // Character id 1 is silent when the player-voice setting is off.
            if ((charaParam.CharaId == 1) &&
                (false == SaveDataManager.IsPlayerVoice()))
            {
                return false;
            }

            // Voices use the same sheet as the character's CHR sound effects.
            string cueSheetName = charaParam.playerParams.se;
            if (cueSheetName.IsNullOrEmpty())
            {
                return false;
            }
            
            // Reached only after all three checks pass.
            SoundManager.PlayVoice(cueSheetName, cueId);

            return true;
        }

        public bool PlayVoice(SoundManager.VoiceType voiceType)
        {
            // Each case below replaces this with a fixed list of cue ids within the character's
            // sheet.
            int[] candidateIds = null;

            switch (voiceType)
            {
                case SoundManager.VoiceType.VOICE_BATTLE_START:
                    {
                        int[] tmp = { 101, 102 };
                        candidateIds = tmp;
                    }
                    break;
                case SoundManager.VoiceType.VOICE_BOSSBATTLE_START:
                    {
                        int[] tmp = { 103 };
                        candidateIds = tmp;
                    }
                    break;
                case SoundManager.VoiceType.VOICE_DAMAGE:
                    {
                        int[] tmp = { 104, 105, 124 };
                        candidateIds = tmp;
                    }
                    break;
                case SoundManager.VoiceType.VOICE_LARGE_DAMAGE:
                    {
                        int[] tmp = { 106, 107, 125 };
                        candidateIds = tmp;
                    }
                    break;
                case SoundManager.VoiceType.VOICE_THANKS:
                    {
                        int[] tmp = { 108, 109 };
                        candidateIds = tmp;
                    }
                    break;
                case SoundManager.VoiceType.VOICE_DEAD:
                    {
                        int[] tmp = { 110 };
                        candidateIds = tmp;
                    }
                    break;
                case SoundManager.VoiceType.VOICE_WIN_EASY:
                    {
                        int[] tmp = { 111 };
                        candidateIds = tmp;
                    }
                    break;
                case SoundManager.VoiceType.VOICE_WIN_NORMAL:
                    {
                        int[] tmp = { 112 };
                        candidateIds = tmp;
                    }
                    break;
                case SoundManager.VoiceType.VOICE_WIN_HARD:
                    {
                        int[] tmp = { 113 };
                        candidateIds = tmp;
                    }
                    break;
                case SoundManager.VoiceType.VOICE_ATTACK:
                    {
                        int[] tmp = { 122, 123 };
                        candidateIds = tmp;
                    }
                    break;
                case SoundManager.VoiceType.VOICE_SKILL:
                    {
                        int[] tmp = { 114, 115 };
                        candidateIds = tmp;
                    }
                    break;
                case SoundManager.VoiceType.VOICE_MIDDLE_SKILL:
                    {
                        int[] tmp = { 129, 130 };
                        candidateIds = tmp;
                    }
                    break;
                case SoundManager.VoiceType.VOICE_STRONG_SKILL:
                    {
                        int[] tmp = { 116, 117 };
                        candidateIds = tmp;
                    }
                    break;
                case SoundManager.VoiceType.VOICE_SUPPORT:
                    {
                        int[] tmp = { 118, 119 };
                        candidateIds = tmp;
                    }
                    break;
                case SoundManager.VoiceType.VOICE_STRONG_SUPPORT:
                    {
                        int[] tmp = { 120, 121 };
                        candidateIds = tmp;
                    }
                    break;
                case SoundManager.VoiceType.VOICE_COOP:
                    {
                        int[] tmp = { 127, 128, 129 };
                        candidateIds = tmp;
                    }
                    break;
                case SoundManager.VoiceType.VOICE_BEGIN_ACT:
                    {
                        int[] tmp = { 131, 132 };
                        candidateIds = tmp;
                    }
                    break;
            }

            // Voice types without a case leave candidateIds null, so this returns false without
            // playing anything.
            if (candidateIds.IsNullOrEmpty())
            {
                return false;
            }

            // One cue is picked at random from the candidates, for variety.
            int cueId = Common.RandomFromArr(candidateIds);
            // Routes through PlayVoice(int), so the player-voice setting and the empty-sheet
            // checks still apply and can return false.
            return PlayVoice(cueId);
        }
    }
}
