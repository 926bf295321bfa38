/*
 * Runs a field enemy's behaviour on the field and in battle, and places it when a battle starts.
 * Awake makes the base class's param point at this enemy's parameter object, and Start tags the
 * object and passes EnemyUpdate to ChangeState. EnemyUpdate reads GameManager's state. On the
 * field the enemy wanders within its group's range and watches the lead party member, switching to
 * a caution pose once it sees them. In battle it wanders, pauses or stops according to
 * BattleManager. MoveToBattlePosition works out where this enemy stands relative to the front
 * enemy and the encounter direction, then moves it away from party positions.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Elvezo
{
    /// <summary>
    /// 戦闘キャラを管理するクラス
    /// </summary>
    public class EnemyControl : FieldCharacter
    {
        /// <summary>
        /// グループ設定
        /// </summary>
        public EnemyGroupParameter group;
        /// <summary>
        /// 初期Pos
        /// </summary>
        public Vector3 defaultPos;
        /// <summary>
        /// エンカウント
        /// </summary>
        public bool isEncount = false;
        /// <summary>
        /// 警戒中
        /// </summary>
        public bool isCaution = false;
        /// <summary>
        /// 警戒モーション開始
        /// </summary>
        public bool isEnter = false;

        /// <summary>
        /// 敵キャラのパラメータ
        /// </summary>
        private EnemyParameter _enemyParam = null;

        /// <summary>
        /// 敵キャラのパラメータ
        /// </summary>
        public EnemyParameter enemyParam
        {
            get
            {
                // The parameter is created on first read, so the getter never returns null;
                // assigning null only means a fresh default object is made on the next read.
                if (_enemyParam == null)
                {
                    _enemyParam = new EnemyParameter();
                }

                return _enemyParam;
            }
            set
            {
                _enemyParam = value;
            }
        }

        /// <summary>
        /// 戦闘キャラ
        /// </summary>
        private BattleCharacter battleChara = null;

        /// <summary>
        /// Awake
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            // This runs after base.Awake so the base class's param and enemyParam are the same
            // object; if nothing was assigned yet, reading enemyParam creates a default one here.
            param = enemyParam;
        }

        /// <summary>
        /// Start
        /// </summary>
        protected override void Start()
        {
            base.Start();

            this.tag = "Enemy";

            // The idle loop coroutine is started only when an override controller exists.
            if (animOverrideCtrl.overrideController != null)
            {
                StartCoroutine(animator.ChangeStateCoroutine("b_idleLoop", true));
            }

            ChangeState(EnemyUpdate);
        }

        /// <summary>
        /// 更新処理。
        /// </summary>
        void EnemyUpdate()
        {
            // While moving to the battle position, every call returns early so wandering calls
            // cannot interrupt that move.
            if (movingToBattlePos)
            {
                return;
            }

            // Enemies that are not visible stop wandering instead of moving off-screen.
            if (!IsVisible)
            {
                movableChara.WanderingCancel();
                return;
            }
        
            switch (GameManager.NowGameState)
            {
                case GAME_STATE.FIELD:
                    {
                        if (group != null)
                        {
                            // During caution entry, b_enter plays until it finishes
                            // (normalizedTime reaches 1) or its state loops, and then isEnter is
                            // cleared so the next call takes the wandering branch. If b_enter is
                            // not playing and no transition is running, it is cross-faded in over
                            // 0.1. isCaution stays true, so CheckPlayerInsideView will not trigger
                            // again.
                            if (isCaution && isEnter)
                            {
                                AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
                                string playingMotionName = animator.GetPlayingMotionName(animOverrideCtrl);
                                if (playingMotionName == "b_enter")
                                {
                                    if (stateInfo.normalizedTime >= 1.0f || stateInfo.loop)
                                    {
                                        isEnter = false;
                                    }
                                }
                                else if (animator.IsInTransition(0) == false && !stateInfo.IsName("b_enter"))
                                {
                                    animator.CrossFade("b_enter", 0.1f);
                                }
                            }
                            else
                            {
                                // Wandering is configured only when moveFrequencyMin is above
                                // zero. Field wandering uses moveSpeed and moveRange and passes
                                // the overlap callback. WanderingResume is still called either
                                // way.
                                if (group != null && moveFrequencyMin > 0f)
                                {
                                    movableChara.WanderingStart(
                                        moveSpeed, group.moveRange, group.moveCenterPos.x, group.moveCenterPos.y, group.moveCenterPos.z,
                                        moveFrequencyMin, moveFrequencyMax, CallbackWanderingMoveEnd);
                                }

                                movableChara.WanderingResume();
                                CheckPlayerInsideView();
                            }
                        }
                    }
                    break;

                case GAME_STATE.BATTLE:
                    {
                        movableChara.isBattleMode = true;

                        // The BattleCharacter lookup is cached; if the component is missing, the
                        // field stays null and the lookup repeats on every call.
                        if (battleChara == null)
                        {
                            battleChara = GetComponent<BattleCharacter>();
                        }
                        // Wandering is cancelled while an action runs or is stocked, when the
                        // battle state is neither ACTIVE_TIME nor WAIT_TIME, or when the battle
                        // character forbids moving. Because of this, the next branch only sees
                        // WAIT_TIME, where it pauses, and the final branch only sees ACTIVE_TIME.
                        if (BattleManager.IsActioning || BattleManager.IsActionStock || // アクション中
                            ((BattleManager.NowBattleState != BATTLE_STATE.ACTIVE_TIME && BattleManager.NowBattleState != BATTLE_STATE.WAIT_TIME) ||
                            (battleChara != null && battleChara.IsDisableWandering())))  // 移動を禁止する状態
                        {
                            movableChara.WanderingCancel();
                        }
                        else if (BattleManager.NowBattleState == BATTLE_STATE.WAIT_TIME)
                        {
                            movableChara.WanderingPause();
                        }
                        else
                        {
                            // Battle wandering uses battleMoveSpeed and battleMoveRange around the
                            // same group centre, with no end callback.
                            if (group != null && moveFrequencyMin > 0f)
                            {
                                movableChara.WanderingStart(
                                    battleMoveSpeed, group.battleMoveRange, group.moveCenterPos.x, group.moveCenterPos.y, group.moveCenterPos.z,
                                    moveFrequencyMin, moveFrequencyMax);
                            }

                            movableChara.WanderingResume();
                        }
                    }
                    break;

                default:
                    // Any other game state stops wandering.
                    movableChara.WanderingCancel();
                    break;
            }
        }

        /// <summary>
        /// 徘徊移動終了のコールバック
        /// </summary>
        private void CallbackWanderingMoveEnd()
        {
            // After each field wander move ends, the group is asked to resolve overlap involving
            // this enemy.
            group.FixOverlapCharacter(this);
        }

        /// <summary>
        /// プレイヤー方向へ移動
        /// </summary>
        public Vector3 MoveToBattlePosition(DIRECTION encountDirection, Vector3 frontDefaultPos, ref Vector3 battleCenterPos, List<Vector3> playerPosList)
        {
            // 徘徊移動を停止
            movableChara.WanderingCancel();

            // toPos steps encountFrontDistance away from the battle centre, against the encounter
            // direction. NORTH subtracts on z, SOUTH adds on z, EAST subtracts on x and WEST adds
            // on x. For example, a distance of 3 with centre (0,0,0) and NORTH gives (0,0,-3). Any
            // other direction leaves toPos at the centre.
            GlobalParameter globalParam = ParameterManager.GetGlobalData();
            float encountFrontDistance = globalParam.encountFrontDistance;

            Vector3 toPos = battleCenterPos;

            switch (encountDirection)
            {
                // 北
                case DIRECTION.NORTH:
                    {
                        toPos += new Vector3(0f, 0f, -encountFrontDistance);
                    }
                    break;
                // 南
                case DIRECTION.SOUTH:
                    {
                        toPos += new Vector3(0f, 0f, encountFrontDistance);
                    }
                    break;
                // 東
                case DIRECTION.EAST:
                    {
                        toPos += new Vector3(-encountFrontDistance, 0f, 0f);
                    }
                    break;
                // 西
                case DIRECTION.WEST:
                    {
                        toPos += new Vector3(encountFrontDistance, 0f, 0f);
                    }
                    break;
                default:
                    break;
            }

            // 高さを保持する
            toPos.y = this.transform.position.y;

            Vector3 battlePos;

            // 先頭の移動先が同じなら座標を変更しない
            if (frontDefaultPos == this.defaultPos)
            {
                battlePos = toPos;
            }
            else
            {
                // 先頭からのオフセットを計算
                float offsetX = frontDefaultPos.x - this.defaultPos.x;
                float offsetZ = frontDefaultPos.z - this.defaultPos.z;

                // オフセットを考慮した戦闘座標を決定
                battlePos = toPos;
                switch (encountDirection)
                {
                    // 北
                    case DIRECTION.NORTH:
                        {
                            battlePos += new Vector3(offsetX, 0f, offsetZ);
                        }
                        break;
                    // 南
                    case DIRECTION.SOUTH:
                        {
                            battlePos += new Vector3(-offsetX, 0f, -offsetZ);
                        }
                        break;
                    // 東
                    case DIRECTION.EAST:
                        {
                            battlePos += new Vector3(offsetZ, 0f, -offsetX);
                        }
                        break;
                    // 西
                    case DIRECTION.WEST:
                        {
                            battlePos += new Vector3(-offsetZ, 0f, offsetX);
                        }
                        break;
                    default:
                        break;
                }

                // 高さを保持する
                battlePos.y = this.transform.position.y;
            }

            // The position is first clamped to the battle range and then pushed clear of party
            // positions. That adjusted position goes to the overload, and battleCenterPos is
            // passed by ref so the overload can update the caller's value.
            BattleCommon.ClampPosBattleRange(ref battlePos);

            CheckToPosition(ref battlePos, playerPosList);

            MoveToBattlePosition(battlePos, playerPosList, ref battleCenterPos, false);

            return battlePos;
        }

        /// <summary>
        /// ほかのキャラはいないかチェック
        /// </summary>
        /// <param name="toPos"></param>
        /// <param name="playerPosList"></param>
        private void CheckToPosition(ref Vector3 toPos, List<Vector3> playerPosList)
        {
            // Positions are compared on the XZ plane only. If toPos is within charaParam.range of
            // any party position, it moves by range in a random horizontal direction and the whole
            // list is checked again recursively. The loop then breaks, because the recursive call
            // already covered every position. This repeats until no position is within range. An
            // empty list leaves toPos unchanged.
            for (int i = 0; i < playerPosList.Count; i++)
            {
                Vector2 toPosV2 = new Vector2(toPos.x, toPos.z);
                Vector2 playerPosV2 = new Vector2(playerPosList[i].x, playerPosList[i].z);

                if (Vector2.Distance(toPosV2, playerPosV2) < charaParam.range)
                {
                    float x = UnityEngine.Random.Range(-1f, 1f);
                    float y = UnityEngine.Random.Range(-1f, 1f);
                    Vector3 vec = new Vector3(x, 0f, y);
                    toPos = toPos + vec.normalized * charaParam.range;
                    CheckToPosition(ref toPos, playerPosList);
                    break;
                }
            }
        }

        /// <summary>
        /// プレイヤーが視界に入ったかチェック
        /// </summary>
        private void CheckPlayerInsideView()
        {
            // Detection is skipped when there are no parameters, when cautionRange is zero or
            // less, or when the lead party member is missing.
            if (charaParam == null)
            {
                return;
            }
            // 警戒範囲
            if (charaParam.cautionRange <= 0f)
            {
                return;
            }
            // プレイヤー
            if (FieldPartyManager.Member.Count <= 0)
            {
                return;
            }
            if (FieldPartyManager.Member[0] == null)
            {
                return;
            }
            Transform player = FieldPartyManager.Member[0].transform;

            // 範囲内にいるか
            Vector3 to = player.position - transform.position;
            // Height is dropped so vertical difference affects neither distance nor angle; a
            // distance exactly equal to cautionRange still counts as in range.
            to.y = 0f;

            float distance = to.magnitude;
            if (charaParam.cautionRange < distance)
            {
                return;
            }
            to.Normalize();

            // 視野角
            Vector3 front = transform.forward;
            front.y = 0f;
            front.Normalize();

            // The check runs only while not already cautious. The dot product of the two unit
            // vectors is the cosine of the angle between facing and player, and viewAngle is a
            // half-angle in degrees. For example, viewAngle 60 gives a threshold of 0.5, and a
            // player 45° off gives about 0.707, which passes.
            if (!isCaution)
            {
                float cosNow = Vector3.Dot(to, front);
                float cosThreshold = Mathf.Cos(charaParam.viewAngle * Mathf.Deg2Rad);
                if (cosNow < cosThreshold)
                {
                    return;
                }

                // 警戒
                isCaution = true;
                isEnter = true;
                movableChara.isBattleMode = true;
                SoundManager.PlaySE(15, AudioPlayerCri.seCategory.seCategoryMain);
                movableChara.WanderingCancel();
                Quaternion q = Quaternion.LookRotation(to);
                this.transform.rotation = q;
            }
        }
    }
}
