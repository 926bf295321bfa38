/*
 * Decides which scripted event to run and runs it, reading two binary flow tables (main story and
 * side quests) and keeping one shared set of event state on the singleton. Update polls for a
 * button press and passes it to StartAction, which picks the nearest talkable object that the
 * leader faces and that faces back, then starts that object's action. CheckEvent scans the main
 * table and then the side-quest table. CheckEventTrigger matches the trigger and its terms, stores
 * the record in gameFlow and calls StartEvent, which applies party changes and hands the event
 * file to EventControl. EndEvent writes progress and flags, applies party overrides, refills an
 * empty party, clears state and checks for a follow-up event. Initialize must run before any
 * CheckEvent or StartEvent because it loads the tables and creates the EventControl.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using Steam;

namespace Elvezo
{
    /// <summary>
    /// Every static member reads or writes fields of the singleton Instance, so the whole class
    /// holds one set of event state. Only one flow event can be tracked at a time, and each new
    /// match overwrites the flag arrays and gameFlow.
    /// </summary>
    public class EventManager : SingletonMonoBehaviour<EventManager>
    {
        /// <summary>
        /// When false, MemberStateUpdate does not copy the override states into the character
        /// parameters. Both StartEvent overloads clear it for side-quest events, and EndEvent sets
        /// it back to true after it has applied the states.
        /// </summary>
        private bool isMemberStateUpdate = true;
        /// <summary>
        /// Passed to GuiManager.PartyInOut by PartyOrganizeWindow, which then resets it to true.
        /// Setting it to false therefore affects only the next organize window.
        /// </summary>
        private bool isShowPartyInOutMessage = true;

        /// <summary>
        /// メインイベント判定( メインストーリイベント or サブイベント or 通常会話 )
        /// </summary>
        private bool isEvent;

        /// <summary>
        /// メインストーリイベント判定
        /// </summary>
        private bool isMainEvent;

        /// <summary>
        /// サブイベント（サイドクエスト）判定
        /// </summary>
        private bool isSubEvent;

        /// <summary>
        /// サイドクエスト・クエストID
        /// </summary>
        private string _subQuestID;

        /// <summary>
        /// 通常会話判定
        /// </summary>
        private bool isNormalConversation;

        /// <summary>
        /// パーティインアウトするかどうか判定
        /// </summary>
        private bool isPartyInOut;

        /// <summary>
        /// パーティ編成画面表示判定
        /// Note: 全員退出時
        /// </summary>
        private bool isCallPartyMenu;

        /// <summary>
        /// 話しかけできるオブジェクト
        /// </summary>
        private List<BaseObject> _onTriggerObject;

        /// <summary>
        /// The flow record matched by CheckEventTrigger, or null when no flow event is pending.
        /// EndEvent keeps it only when a TRIG_EVENT_END follow-up matches, because that match can
        /// compare the next record's terms with this record's eventFile.
        /// </summary>
        private GameFlowInfo? gameFlow;

        /// <summary>
        /// Created once by Initialize. Both StartEvent overloads dereference it, so Initialize has
        /// to run before any event starts.
        /// </summary>
        private EventControl eventCtl;

        /// <summary>
        /// チャプター名
        /// </summary>
        private string _chapterName;

        /// <summary>
        /// （直前の）イベント進行状況
        /// </summary>
        [SerializeField]
        private int progression_now;

        /// <summary>
        /// イベント進行状況
        /// </summary>
        [SerializeField]
        private int progression;

        /// <summary>
        /// 会話時のメッセージを表示する際のキャラクタID
        /// </summary>
        private int msgBalloonSpeakerCharaId;

        /// <summary>
        /// 会話時のメッセージを表示する際のキャラクタユニークID
        /// </summary>
        private string msgBalloonSpeakerCharaUniqueId;

        /// <summary>
        /// イベント中に動くキャラクター
        /// </summary>
        private BaseObject _actionEventChara;
        
        /// <summary>
        /// スキップ状態判定
        /// </summary>
        private bool isSkipMsg;

        #region parameter
        /// <summary>
        /// Main-story table: a run of variable-length records. Each is a GameFlowInfo header
        /// followed by the on, off and reference flag-name blocks, and the header's dataSize gives
        /// the whole record length, which is used to step to the next record.
        /// </summary>
        private byte[] gameFlowDataBinary;

        /// <summary>
        /// Side-quest table with the same layout but a SubQuestInfo header, and with a trailing
        /// block of one-byte character IDs that is checkCharaDataSize bytes long.
        /// </summary>
        private byte[] subQuestDataBinary;

        /// <summary>
        /// GLOBALFLAG member names read from the most recently examined record by
        /// CheckEventTrigger. EndEvent sets each of them true; null means there are none.
        /// </summary>
        private string[] flagOn;

        /// <summary>
        /// Names that EndEvent clears, filled the same way as flagOn.
        /// </summary>
        private string[] flagOff;

        /// <summary>
        /// Names that must all be set for IsEventStart to pass, through FlagReference; null places
        /// no requirement.
        /// </summary>
        private string[] flagReference;

        /// <summary>
        /// Snapshot of the party taken by PartyInfoUpdate when an event starts, read through
        /// GetPartyMemberNum and GetPartyMember. It stays null until the first event starts.
        /// </summary>
        private string[] partyMemberInfo;

        /// <summary>
        /// パーティメンバーの状態
        /// Notes: 上書き用
        /// </summary>
        private MemberState[] _memberState;
        #endregion

        /// <summary>
        /// Entries are indexed in parallel with ParameterManager.CharacterParameter by PartyInOut,
        /// PartyOrganizeWindow and MemberStateUpdate, so that list's order has to match the seven
        /// entries built here. EndEvent sets the property to null so that the next event rebuilds
        /// it from its own gameFlow.
        /// </summary>
        private MemberState[] memberState
        {
            get
            {
                // The override states are built lazily from the current gameFlow in
                // character-parameter order: Player, Elvezo, Tsukushi, Yomi, Kishil, Sion,
                // Grimreaper. The property stays null when no gameFlow is set.
                if (SingletonMonoBehaviour<EventManager>.Instance.gameFlow != null && _memberState == null)
                {
                    _memberState = new MemberState[]{
                        (MemberState)SingletonMonoBehaviour<EventManager>.Instance.gameFlow.Value.PartyPlayer
                        ,(MemberState)SingletonMonoBehaviour<EventManager>.Instance.gameFlow.Value.PartyElvezo
                        ,(MemberState)SingletonMonoBehaviour<EventManager>.Instance.gameFlow.Value.PartyTsukushi
                        ,(MemberState)SingletonMonoBehaviour<EventManager>.Instance.gameFlow.Value.PartyYomi
                        ,(MemberState)SingletonMonoBehaviour<EventManager>.Instance.gameFlow.Value.PartyKishil
                        ,(MemberState)SingletonMonoBehaviour<EventManager>.Instance.gameFlow.Value.PartySion
                        ,(MemberState)SingletonMonoBehaviour<EventManager>.Instance.gameFlow.Value.PartyGrimreaper
                    };
                }
                return _memberState;
            }
            set
            {
                // Writes through Instance; every caller reaches this object through the singleton,
                // so it is the same field the getter reads.
                SingletonMonoBehaviour<EventManager>.Instance._memberState = value;
            }
        }

        /// <summary>
        /// Captured by PartyInOut when the party has one member and that member is set to leave.
        /// EmptyPartyCheck passes it to UpdatePartyMember to rebuild the party and then sets it to
        /// null.
        /// </summary>
        private Transform playerTransform;

        /// <summary>
        /// Set by EmptyPartyCheck when it begins a refill and cleared near the end of EndEvent.
        /// While it is set, EmptyPartyCheck returns at once.
        /// </summary>
        private bool isPartyUpdate;

        #region プロパティ
        /// <summary>
        /// イベント中判定( メインストーリイベント or サブイベント or 通常会話 )
        /// </summary>
        public static bool IsEvent { get { return SingletonMonoBehaviour<EventManager>.Instance.isEvent; } }

        /// <summary>
        /// メインイベント判定
        /// </summary>
        public static bool IsMainEvent
        {
            get { return SingletonMonoBehaviour<EventManager>.Instance.isMainEvent; }
            set { SingletonMonoBehaviour<EventManager>.Instance.isMainEvent = value; }
        }

        /// <summary>
        /// サブイベント（サイドクエスト）判定
        /// </summary>
        public static bool IsSubEvent
        {
            get { return SingletonMonoBehaviour<EventManager>.Instance.isSubEvent; }
            set { SingletonMonoBehaviour<EventManager>.Instance.isSubEvent = value; }
        }

        /// <summary>
        /// サイドクエスト・クエストID
        /// </summary>
        public static string subQuestID { get { return SingletonMonoBehaviour<EventManager>.Instance._subQuestID; } }

        /// <summary>
        /// 通常会話判定
        /// </summary>
        public static bool IsNormalConversation
        {
            get { return SingletonMonoBehaviour<EventManager>.Instance.isNormalConversation; }
            set { SingletonMonoBehaviour<EventManager>.Instance.isNormalConversation = value; }
        }

        /// <summary>
        /// パーティインアウトするかどうか判定
        /// </summary>
        public static bool IsPartyInOut
        {
            get { return SingletonMonoBehaviour<EventManager>.Instance.isPartyInOut; }
            set { SingletonMonoBehaviour<EventManager>.Instance.isPartyInOut = value; }
        }

        /// <summary>
        /// パーティ編成画面表示判定
        /// Note: 全員退出時
        /// </summary>
        public static bool IsCallPartyMenu
        {
            get { return SingletonMonoBehaviour<EventManager>.Instance.isCallPartyMenu; }
            set { SingletonMonoBehaviour<EventManager>.Instance.isCallPartyMenu = value; }
        }

        /// <summary>
        /// パーティインアウトメッセージ表示判定
        /// </summary>
        public static bool IsShowPartyInOutMessage
        {
            get { return SingletonMonoBehaviour<EventManager>.Instance.isShowPartyInOutMessage; }
            set { SingletonMonoBehaviour<EventManager>.Instance.isShowPartyInOutMessage = value; }
        }

        /// <summary>
        /// 話しかけできるオブジェクト
        /// </summary>
        public static List<BaseObject> onTriggerObject { get { return SingletonMonoBehaviour<EventManager>.Instance._onTriggerObject; } }

        /// <summary>
        /// チャプター名
        /// </summary>
        public static string chapterName
        {
            get { return SingletonMonoBehaviour<EventManager>.Instance._chapterName; }
            set { SingletonMonoBehaviour<EventManager>.Instance._chapterName = value; }
        }

        /// <summary>
        /// ゲームカウンタ的な
        /// これの値によって、開始するイベントが決まる
        /// </summary>
        public static int EventProgression
        {
            // Stored in save data, unlike the in-memory progression fields. CheckMainPtathEvent
            // compares each record's startProgress with it, and CheckSubQuestEvent tests it
            // against each record's min and max range.
            get { return SaveDataManager.GetEventProgress(); }
            set { SaveDataManager.SetEventProgress(value); }
        }

        /// <summary>
        /// イベント進行状況を設定
        /// </summary>
        public static void SetProgression(int val)
        {
            // Sets only the in-memory field; the saved EventProgression that selects events is not
            // changed here.
            SingletonMonoBehaviour<EventManager>.Instance.progression = val;
        }

        public static void SetEventVariable(uint id, float val)
        {
            // The same variable store holds side-quest progress, at IDs 100 plus the quest's
            // serial number.
            SaveDataManager.SetEventVariable(id, val);
        }
        public static float GetEventVariable(uint id)
        {
            return SaveDataManager.GetEventVariable(id);
        }

        /// <summary>
        /// 会話時のメッセージを表示する際のキャラクタID
        /// </summary>
        public static int MsgBalloonSpeakerCharaId
        {
            get { return SingletonMonoBehaviour<EventManager>.Instance.msgBalloonSpeakerCharaId; }
            set { SingletonMonoBehaviour<EventManager>.Instance.msgBalloonSpeakerCharaId = value; }
        }

        /// <summary>
        /// 会話時のメッセージを表示する際のキャラクタユニークID
        /// </summary>
        public static string MsgBalloonSpeakerCharaUniqueId
        {
            get { return SingletonMonoBehaviour<EventManager>.Instance.msgBalloonSpeakerCharaUniqueId; }
            set { SingletonMonoBehaviour<EventManager>.Instance.msgBalloonSpeakerCharaUniqueId = value; }
        }

        /// <summary>
        /// イベント中に動くキャラクター
        /// </summary>
        public static BaseObject actionEventChara
        {
            get { return SingletonMonoBehaviour<EventManager>.Instance._actionEventChara; }
            set { SingletonMonoBehaviour<EventManager>.Instance._actionEventChara = value; }
        }

        /// <summary>
        /// スキップ状態判定
        /// </summary>
        public static bool IsSkipMsg
        { 
            get { return SingletonMonoBehaviour<EventManager>.Instance.isSkipMsg; }
        }
        #endregion

        protected override void Awake()
        {
            base.Awake();

            // Only the object that is the singleton Instance creates the trigger list; any other
            // copy returns here.
            if (this != SingletonMonoBehaviour<EventManager>.Instance) return;

            _onTriggerObject = new List<BaseObject>();
        }

        void Update()
        {
            // Checked every frame, so a talk starts on the first frame in which the circle input
            // reads true and none of the blocking states is active.
            if (IsStartAction())
            {
                StartAction();
            }
        }

        /// <summary>
        /// Returns true only when a talkable object is registered and the circle input is down,
        /// with no event, side event, scene change, party fade, message, party in/out screen, shop,
        /// result screen or battle active.
        /// </summary>
        private bool IsStartAction()
        {
            if (onTriggerObject.Count <= 0) return false;

            if (IsEvent) return false;

            if (IsSubEvent) return false;

            if (!InputManager.IsCircle) return false;

            if (SceneManager.IsChangingScene) return false;

            if (FieldPartyManager.IsPartyMemberAlphaFadeing) return false;

            if (GuiManager.IsShowingMessageWindow) return false;

            if (GuiManager.IsPartyInOutShowing) return false;

            if (GuiManager.IsShopSpeak) return false;

            if (UiShopManager.IsShowing) return false;

            if (GuiManager.IsPlayingResult) return false;

            if (GameManager.NowGameState == GAME_STATE.BATTLE) return false;

            return true;
        }

        public static void StartAction()
        {
            // Unity's null comparison is true for destroyed objects, so objects destroyed since
            // they were registered are dropped before their transforms are read.
            onTriggerObject.RemoveAll(obj => (obj == null));
            // Member[0] is used as the leader; without a leader or any candidate nothing happens.
            if (onTriggerObject.Count <= 0 || FieldPartyManager.Member == null || FieldPartyManager.Member.Count <= 0) return;
            var p_pos = FieldPartyManager.Member[0].transform.position;
            // Sorted nearest first, so the first object that passes every check below is the
            // closest one that qualifies.
            onTriggerObject.Sort((obj1, obj2) => { return ((p_pos - obj1.transform.position).magnitude - (p_pos - obj2.transform.position).magnitude) < 0 ? -1 : 1; });
            //リーダーの正面方向を算出する
            Vector3 leaderForward = FieldPartyManager.Member[0].transform.forward;
            // Y is zeroed so that only horizontal facing counts; height differences do not narrow
            // the cone.
            leaderForward.y = 0.0f;
            leaderForward.Normalize();

            //リーダーのアクセス範囲を角度に変換
            float access = ParameterManager.GetGlobalData().charaAccessAngle;
            // The angle becomes a cosine threshold for the dot product. For example,
            // charaAccessAngle 45 gives about 0.707, so an object counts as in front when it is at
            // most 45 degrees off the leader's forward direction.
            float accessRange = Mathf.Cos(access * Mathf.Deg2Rad);

            //NPCアクセス範囲を角度に変換
            float npcAccess = ParameterManager.GetGlobalData().npcTalkAngle;
            // The same conversion for the NPC side. For example, npcTalkAngle 90 gives 0, which
            // accepts the leader anywhere in the half-plane in front of the NPC.
            float npcAccessRange = Mathf.Cos(npcAccess * Mathf.Deg2Rad);

            // Collects objects that passed both angle checks but had no qualifying collider; the
            // loop's end removes them from the trigger list.
            List<BaseObject> cantactList = new List<BaseObject>();

            for (int i = 0; i < onTriggerObject.Count; ++i)
            {
                //リーダーから見たＮＰＣの方向を取得する
                Vector3 leaderHitDir = onTriggerObject[i].transform.position - p_pos;
                // Flattened in the same way as leaderForward, so both vectors lie in the
                // horizontal plane before the dot product.
                leaderHitDir.y = 0.0f;
                leaderHitDir.Normalize();

                //リーダーの正面方向とＮＰＣの方向で内積をとり、リーダーの正面にＮＰＣがいるかを判定
                float dotLeaderAndLeaderToNpc = Vector3.Dot(leaderForward, leaderHitDir);
                // An object outside the leader's cone is skipped but stays registered, so a later
                // press after turning can still reach it.
                if (dotLeaderAndLeaderToNpc < accessRange)
                {
                    //リーダーの正面にNpcがいない
                    continue;
                }

                //ＮＰＣから見たリーダーの方向を取得する
                Vector3 npcToLeaderDir = leaderHitDir * -1.0f;
                //ＮＰＣの正面方向を算出する
                Vector3 npcForward = onTriggerObject[i].transform.forward;
                npcForward.y = 0.0f;
                npcForward.Normalize();

                //ＮＰＣの正面方向とＮＰＣからリーダーの方向で内積をとり、ＮＰＣの正面にリーダーがいるかを判定
                float dotNpcForwardAndNpcToleader = Vector3.Dot(npcForward, npcToLeaderDir);
                // An NPC that faces away is also skipped but stays in the trigger list.
                if (dotNpcForwardAndNpcToleader < npcAccessRange)
                {
                    //ＮＰＣの正面にリーダーがいない
                    continue;
                }

                // Becomes true when at least one collider of this object passes the ray test
                // below.
                bool isCantactOk = false;
                Collider[] cols = onTriggerObject[i].GetComponents<Collider>();
                for (int j = 0; j < cols.Length; ++j)
                {
                    // Only enabled trigger colliders on an active object are tested, so an object
                    // with no trigger collider can never be contacted.
                    if (onTriggerObject[i].gameObject.activeSelf && cols[j].enabled && cols[j].isTrigger)
                    {
                        Vector3 rayStart = FieldPartyManager.Member[0].transform.position;
                        // The ray is aimed from the leader's collision height, not from the
                        // transform's own height, toward the collider's transform position.
                        rayStart.y = FieldPartyManager.CollisionPositionY;
                        Vector3 dirLeaderToCol = cols[j].transform.position - rayStart;
                        // The origin starts from p_pos, moved outward by CollisionRadius along the
                        // aiming direction.
                        Ray ray = new Ray(p_pos + dirLeaderToCol.normalized * FieldPartyManager.CollisionRadius, dirLeaderToCol.normalized);
                        RaycastHit hit;

                        // Collider.Raycast tests only this collider. Contact is accepted when the
                        // ray does not hit it within the distance from rayStart to the collider's
                        // position; a hit moves on to the object's next collider.
                        if (!cols[j].Raycast(ray, out hit, dirLeaderToCol.magnitude))
                        {
                            isCantactOk = true;
                            break;
                        }
                    }
                }

                if (isCantactOk)
                {
                    // The first qualifying object, which is the nearest one, starts its action and
                    // the scan ends. At most one object reacts per press, and objects after it are
                    // left untouched.
                    onTriggerObject[i].StartAction();
                    break;
                }

                // Reached only when both angle checks passed but no collider qualified. Such
                // objects leave the list and stay out until something registers them again.
                cantactList.Add(onTriggerObject[i]);
            }

            // Removal waits until after the loop so that the indices used above do not shift
            // during the scan.
            for (int i = 0; i < cantactList.Count; ++i) onTriggerObject.Remove(cantactList[i]);
        }

        public static void Initialize()
        {
            var eventInstance = SingletonMonoBehaviour<EventManager>.Instance;

            // The component is added only when it is missing, so repeated Initialize calls reuse
            // one EventControl.
            if (eventInstance.eventCtl == null) eventInstance.eventCtl = eventInstance.gameObject.AddComponent<EventControl>();

            //ゲームフローの取得
            if (eventInstance.gameFlowDataBinary == null)
            {
                // Each table is loaded once and cached. CheckMainPtathEvent and CheckSubQuestEvent
                // read the arrays' Length, so they depend on this having run.
                ParameterManager.GetParameter("GameFlow", out eventInstance.gameFlowDataBinary);
            }
            //サイドクエストフローの取得
            if (eventInstance.subQuestDataBinary == null)
            {
                ParameterManager.GetParameter("SubQuestFlow", out eventInstance.subQuestDataBinary);
            }
        }

        /// <summary>
        /// Resets the flags that say which kind of event is running. It leaves isEvent, gameFlow
        /// and the flag arrays alone; the callers handle those.
        /// </summary>
        private static void Clear()
        {
            var eventInstance = SingletonMonoBehaviour<EventManager>.Instance;

            eventInstance.isMainEvent = false;
            eventInstance.isSubEvent = false;
            //通常会話判定
            eventInstance.isNormalConversation = false;
            //パーティインアウトするかどうか判定
            eventInstance.isPartyInOut = false;
            //パーティ編成画面表示判定
            eventInstance.isCallPartyMenu = false;
        }

        /// <summary>
        /// イベント発生チェック
        /// </summary>
        /// <param name="trigger"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public static bool CheckEvent(EventTriger trigger,string id,bool bStartEvent = true)
        {
            //メインストーリイベントのチェック
            bool result = CheckMainPtathEvent(trigger, id,bStartEvent);
            // A main-story match returns at once, so side quests are searched only when no main
            // record matched. With bStartEvent false, a match stores gameFlow without starting
            // anything.
            if (result) return true;
            //サブクエストイベントのチェック
            result = CheckSubQuestEvent(trigger, id,bStartEvent);
            return result;
        }

        /// <summary>
        /// フラグ参照
        /// 参照したいフラグとの比較
        /// </summary>
        /// <returns></returns>
        private static bool FlagReference()
        {
            var eventInstance = SingletonMonoBehaviour<EventManager>.Instance;

            // A null array means the record listed no reference flags, which always allows the
            // start.
            if (eventInstance.flagReference == null) return true;

            bool[] flagCntler = new bool[eventInstance.flagReference.Length];
            for (int i = 0; i < eventInstance.flagReference.Length; ++i)
            {
                // Each name is resolved to its enum position and read from the main-event flags.
                flagCntler[i] = EventManager.IsEventFlag(eventInstance.flagReference[i], true);
            }

            // A single unset flag blocks the event; an empty array has no false entry and passes.
            if (Array.IndexOf(flagCntler, false) >= 0) return false;

            return true;
        }

        /// <summary>
        /// イベント開始
        /// </summary>
        /// <returns></returns>
        public static IEnumerator StartEvent()
        {
            // This overload uses the stored gameFlow instead of an argument and does nothing when
            // gameFlow is null.
            var self = SingletonMonoBehaviour<EventManager>.Instance;

            if(self.gameFlow != null)
            {
                if (!IsEventStart(self.gameFlow.Value.eventFile))
                {
                    Clear();
                    yield break;
                }

                // The party is captured before PartyInOut changes it, so GetPartyMember reports
                // the party as it was when the event began.
                self.PartyInfoUpdate();
                if (self.isMainEvent)
                {
                    // Party overrides are applied at start only for main events. Side events turn
                    // off isMemberStateUpdate, so their overrides are never copied at the end
                    // either.
                    EventManager.PartyInOut();
                }
                if (self.isSubEvent)
                {
                    self.isMemberStateUpdate = false;
                }
                // Starts the debuff colour fade on every field character; EndEvent reverses it
                // with false.
                EventDebuffCheck(true);

                self.eventCtl.eventFileName = self.gameFlow.Value.eventFile;
                // The record's terms value becomes the event character ID, not an ID passed by a
                // caller.
                self.eventCtl.eventCharaId = self.gameFlow.Value.terms;
                // Set before waiting, so IsStartAction and IsEventStart refuse new events while
                // this one runs.
                self.isEvent = true;

                // トロフィー発見条件チェック
                TrophyManager.CheckTrophyUnlockScenerio(EventProgression, true);

                // Waits until EventControl.EventStart completes; this coroutine does not call
                // EndEvent itself.
                yield return SingletonMonoBehaviour<EventManager>.Instance.StartCoroutine(self.eventCtl.EventStart());
            }
        }

        /// <summary>
        /// イベント開始
        /// </summary>
        /// <param name="eventFile">event file</param>
        public static void StartEvent(string eventFile,string id,bool isStartCheck = true,EventTriger triger = EventTriger.TRIG_NULL)
        {
            // This is the overload that CheckEventTrigger uses. It passes the caller's id on as
            // the event character ID.
            var eventInstance = SingletonMonoBehaviour<EventManager>.Instance;

            // IsEventStart is evaluated first even when isStartCheck is false, so its reset of
            // isNormalConversation can still happen. Only the early return is skipped.
            if (!IsEventStart(eventFile) && isStartCheck)
            {
                Clear();
                return;
            }

            eventInstance.PartyInfoUpdate();
            if (eventInstance.isMainEvent)
            {
                EventManager.PartyInOut(triger);
            }
            if (eventInstance.isSubEvent)
            {
                eventInstance.isMemberStateUpdate = false;
            }
            EventManager.EventDebuffCheck(true);

            eventInstance.eventCtl.eventFileName = eventFile;
            eventInstance.eventCtl.eventCharaId = id;
            eventInstance.isEvent = true;

            // Hands off to EventControl.DoEvent and returns without waiting, unlike the coroutine
            // overload.
            eventInstance.eventCtl.DoEvent();
        }

        /// <summary>
        /// イベント終了
        /// </summary>
        public static void EndEvent(string conditions = null)
        {
            var eventInstance = SingletonMonoBehaviour<EventManager>.Instance;
            // Cleared first so that a follow-up found by the CheckEvent call at the end can pass
            // IsEventStart.
            eventInstance.isEvent = false;

            // Normal conversations and calls with no gameFlow skip progress, the party window and
            // the flag writes, but still run the member-state, empty-party and cleanup steps
            // below.
            if (eventInstance.gameFlow != null && !eventInstance.isNormalConversation)
            {
                if (!eventInstance.isSubEvent)
                {
                    // An endProgress of 0 or less leaves progression alone. For example, with
                    // endProgress 120 both fields and the saved EventProgression become 120, so
                    // later scans match only records with startProgress 120 or -1.
                    if (eventInstance.gameFlow.Value.endProgress > 0)
                    {
                        eventInstance.progression = eventInstance.gameFlow.Value.endProgress;
                        eventInstance.progression_now = eventInstance.progression;
                        EventProgression = eventInstance.progression_now;
                        // トロフィー発見条件チェック
                        TrophyManager.CheckTrophyUnlockScenerio(EventProgression, false);
                    }
                }

                if (eventInstance.isSubEvent)
                {
                    if (eventInstance.gameFlow.Value.endProgress > 0)
                    {
                        // Side events store their progress in the quest's own variable and leave
                        // the main progression untouched.
                        EventManager.SetSubQuestProgression(EventManager.subQuestID, eventInstance.gameFlow.Value.endProgress);
                    }
                }

                if (eventInstance.isPartyInOut || eventInstance.isCallPartyMenu)
                {
                    // Runs before MemberStateUpdate because it compares the current character
                    // states with the overrides; once these are copied across there is no
                    // difference left to show.
                    PartyOrganizeWindow();
                }

                if (eventInstance.flagOn != null)
                {
                    for (int i = 0; i < eventInstance.flagOn.Length; ++i)
                    {
                        // Names that match no GLOBALFLAG member resolve to the member count and
                        // are written at that index.
                        int index = GetEventFlagIndex(eventInstance.flagOn[i]);
                        SetScenarioEventFlag(index, true);
                    }
                }
                if (eventInstance.flagOff != null)
                {
                    for (int i = 0; i < eventInstance.flagOff.Length; ++i)
                    {
                        int index = GetEventFlagIndex(eventInstance.flagOff[i]);
                        SetScenarioEventFlag(index, false);
                    }
                }
            }

            // Copies the override states into the character parameters, unless this is a side
            // event or the overrides are missing.
            eventInstance.MemberStateUpdate();

            // StartCoroutine runs EmptyPartyCheck up to its first yield right away; the rest
            // continues over later frames after EndEvent has returned.
            eventInstance.StartCoroutine(EmptyPartyCheck());

            //パーティを詰める
            FieldPartyManager.SqueezePartyMember();
            //パーティメンバーの現在値を保存
            int num = FieldPartyManager.GetPartyMemberNum();
            // Each field member's CharaId is recorded through Common.AddFieldMember after the
            // party has been compacted.
            for (int i = 0; i < num; ++i)
            {
                Common.AddFieldMember(FieldPartyManager.Member[i].charaParam.CharaId);
            }

            FieldPartyManager.PartyMemberVariable();

            EventDebuffCheck(false);

            Clear();
            // Dropping the overrides makes the next event rebuild them from its own gameFlow.
            eventInstance.memberState = null;
            eventInstance.flagOn = null;
            eventInstance.flagOff = null;
            eventInstance.flagReference = null;
            eventInstance.isPartyUpdate = false;
            //メンバーステート更新判定
            eventInstance.isMemberStateUpdate = true;
            // Releases the character that was acting in this event so that it is no longer marked
            // as in an event.
            if (eventInstance._actionEventChara != null)
            {
                eventInstance._actionEventChara.isMyEvent = false;
            }
            eventInstance._actionEventChara = null;

            // Looks for a record triggered by this event's end, using conditions as the id. A
            // match sets gameFlow to the new record and starts it; with no match, gameFlow is
            // dropped. Both tables are searched.
            if(!CheckEvent(EventTriger.TRIG_EVENT_END, conditions))
            {
                eventInstance.gameFlow = null;
            }
        }

        /// <summary>
        /// GLOBALFLAG型を要素数に変換し取得
        /// </summary>
        /// <param name="str">列挙型の文字列</param>
        /// <returns>文字列の示すグローバルフラグの数</returns>
        public static int GetEventFlagIndex(string str)
        {
            // Returns the position of the member whose name equals str, in Enum.GetValues order,
            // which is sorted by value. For example, the third member yields 2. A null or
            // unmatched string walks the whole enum and returns the member count.
            var bHit = false;
            var result = 0;

            var values = Enum.GetValues(typeof(GLOBALFLAG));

            foreach(GLOBALFLAG type in values)
            {
                if(type.ToString() == str)
                {
                    bHit = true;
                    break;
                }

                result++;
            }

            return result;
        }

        /// <summary>
        /// Same lookup for GLOBALVARIABLE names, returning the member count when nothing matches.
        /// </summary>
        public static int GetEventVariableIndex(string str)
        {
            var bHit = false;
            var result = 0;

            var values = Enum.GetValues(typeof(GLOBALVARIABLE));

            foreach (GLOBALVARIABLE type in values)
            {
                if (type.ToString() == str)
                {
                    bHit = true;
                    break;
                }

                result++;
            }

            return result;
        }

        /// <summary>
        /// GLOBALFLAGの取得
        /// </summary>
        /// <param name="str">GLOBALFLAGの文字列</param>
        /// <param name="isLog">ログ表示判定</param>
        /// <returns></returns>
        public static bool IsEventFlag(string str, bool isLog = true)
        {
            var result = false;

            // The name becomes a position and is read from the main-event flags; the isLog
            // argument does not change the result.
            int index = GetEventFlagIndex(str);
            result = GetScenarioEventFlag(index);

            return result;
        }

        /// <summary>
        /// フラグ設定
        /// メインストーリーイベントのフラグ設定
        /// </summary>
        /// <param name="index"></param>
        /// <param name="flag"></param>
        public static void SetScenarioEventFlag(int index, bool flag)
        {
            // All flag names from the flow tables are stored under MAIN_EVENT through this method,
            // so setting one to true also triggers the trophy check.
            SetEventFlag(index, flag, EVENT_FLAG_INDEX.MAIN_EVENT);
        }

        /// <summary>
        /// フラグ判定
        /// メインストーリーイベントのフラグ取得
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static bool GetScenarioEventFlag(int id)
        {
            return GetEventFlag(id, EVENT_FLAG_INDEX.MAIN_EVENT);
        }

        /// <summary>
        /// フラグ設定
        /// ギミックのフラグ設定
        /// </summary>
        /// <param name="id"></param>
        /// <param name="flag"></param>
        public static void SetGimmickEventFlag(int id, bool flag)
        {
            SetEventFlag(id, flag, EVENT_FLAG_INDEX.GIMMICK);
        }

        /// <summary>
        /// フラグ判定
        /// ギミックのフラグ取得
        /// </summary>
        /// <param name="id"></param>
        /// <param name="flag"></param>
        public static bool GetGimmickEventFlag(int id ,bool flag)
        {
            // Reads the GIMMICK set, which is kept apart from the main-story flags that the flow
            // tables use.
            return GetEventFlag(id, EVENT_FLAG_INDEX.GIMMICK);
        }

        /// <summary>
        /// フラグ設定
        /// </summary>
        /// <param name="id"></param>
        /// <param name="flag"></param>
        /// <param name="indexType"></param>
        public static void SetEventFlag(int id, bool flag ,EVENT_FLAG_INDEX indexType)
        {
            SaveDataManager.SetEventFlag(id, flag, indexType);
            // Only setting a main-event flag to true runs the trophy check; clearing a flag or
            // writing a gimmick flag does not.
            if (flag && indexType == EVENT_FLAG_INDEX.MAIN_EVENT)
            {
                // トロフィー発見条件チェック( フラグ )
                TrophyManager.CheckTrophyUnlockEvent(id);
            }
        }

        /// <summary>
        /// フラグ判定
        /// </summary>
        /// <param name="id"></param>
        /// <param name="indexType"></param>
        public static bool GetEventFlag(int id, EVENT_FLAG_INDEX indexType)
        {
            return SaveDataManager.GetEventFlag(id, indexType);
        }

        /// <summary>
        /// サイドクエスト進行状況の取得
        /// </summary>
        /// <param name="subQuestID"></param>
        /// <returns></returns>
        public static int GetSubQuestProgression(string subQuestID)
        {
            // The quest's serial number from Common.GetSerialNumber is offset by 100 in the
            // event-variable store. For example, serial 5 uses variable 105. The float value is
            // truncated to an int on the way out.
            int ID = 100 + Common.GetSerialNumber(subQuestID);
            float val = SaveDataManager.GetEventVariable((uint)ID);
            return (int)val;
        }

        /// <summary>
        /// サイドクエスト進行状況を設定
        /// </summary>
        /// <param name="subQuestID"></param>
        /// <param name="progress"></param>
        public static void SetSubQuestProgression(string subQuestID, int progress)
        {
            int ID = 100 + Common.GetSerialNumber(subQuestID);
            // Written as a float through the implicit int conversion, at the same 100-plus-serial
            // ID that GetSubQuestProgression reads.
            SaveDataManager.SetEventVariable((uint)ID, progress);
        }

        /// <summary>
        /// GLOBALFLAG判定
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public static GLOBALFLAG GetGlovalInfo(uint index)
        {
            // This is the reverse of GetEventFlagIndex: it maps a position back to the enum
            // member. An out-of-range index falls back to the first member.
            int Count = 0;
            GLOBALFLAG info = GLOBALFLAG.FLAG_01101_01;
            var values = Enum.GetValues(typeof(GLOBALFLAG));

            foreach (GLOBALFLAG type in values)
            {
                if (index == Count)
                {
                    info = type;
                    break;
                }
                Count++;                
            }
            return info;
        }

        /// <summary>
        /// パーティインアウト
        /// </summary>
        public static void PartyInOut( EventTriger triger = EventTriger.TRIG_NULL )
        {
            // Works only when overrides exist, which needs a gameFlow; otherwise the party is left
            // as it is.
            var eventInstance = SingletonMonoBehaviour<EventManager>.Instance;
            if(eventInstance.memberState != null)
            {
                // Index i addresses both CharacterParameter and the override array, so their
                // orders must match.
                for (int i = 0; i < ParameterManager.CharacterParameter.Count; ++i)
                {
                    int charaId = ParameterManager.CharacterParameter[i].charaStatus.baseStatus.id;
                    int member = FieldPartyManager.GetPartyMemberNum();

                    //キャラ生成前にパーティインさせるとPlayerControlがnullになるのを修正する
                    if (member == 1 && FieldPartyManager.IsPartyExistence(charaId) && eventInstance.memberState[i] == MemberState.NOTIN)
                    {
                        // The transform is kept for EmptyPartyCheck, which rebuilds the party
                        // around it once everyone has left.
                        eventInstance.playerTransform = FieldPartyManager.GetPlayerControl(charaId).transform;
                    }

                    FieldPartyManager.PartyInOut(ParameterManager.CharacterParameter[i].charaStatus.baseStatus.id, eventInstance.memberState[i], 1, triger);
                    // A latch: once true it stays set for the rest of the loop. It turns true when
                    // a character's joined or not-joined status differs between its current state
                    // and its override, or when the override has value 0 and the current state
                    // does not.
                    if(!eventInstance.isPartyInOut)
                    { 
                        if ( (ParameterManager.CharacterParameter[i].charaStatus.memberState == MemberState.NOTIN && eventInstance.memberState[i] != MemberState.NOTIN)
                            || (ParameterManager.CharacterParameter[i].charaStatus.memberState != MemberState.NOTIN && eventInstance.memberState[i] == MemberState.NOTIN)
                            ||((int)ParameterManager.CharacterParameter[i].charaStatus.memberState != 0 && (int)eventInstance.memberState[i] == 0))//#4908防止コード
                        {
                            //パーティインしたかどうか
                            eventInstance.isPartyInOut = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when the party still has members, a refill is already running, or the game
        /// is at the title screen. Otherwise it applies the overrides and adds the first character
        /// not marked NOTIN, then rebuilds the party and moves the camera.
        /// </summary>
        public static IEnumerator EmptyPartyCheck()
        {
            var eventInstance = SingletonMonoBehaviour<EventManager>.Instance;
            if (FieldPartyManager.GetPartyMemberNum() > 0 || eventInstance.isPartyUpdate || GameManager.NowGameState == GAME_STATE.TITLE)
            {
                yield break;
            }

            eventInstance.isPartyUpdate = true;

            //パーティメンバー状態更新
            eventInstance.MemberStateUpdate();

            //全員退出要素の解消
            int partyNum = ParameterManager.PartyMember.Length;
            for (int i = 0; i < partyNum; ++i)
            {
                //条件に該当するメンバーが見つかった
                if (ParameterManager.CharacterParameter[i].charaStatus.memberState != MemberState.NOTIN)
                {
                    Common.AddFieldMember(ParameterManager.CharacterParameter[i].CharaId);
                    yield return eventInstance.StartCoroutine(FieldPartyManager.UpdatePartyMember(eventInstance.playerTransform));
                    yield return eventInstance.StartCoroutine(MainCameraControl.SetFloorCamera(0.5f, CAMERA_MOVE_TYPE.LINEAR, Common.CAMERA_MOVE_NONE, Common.CAMERA_MOVE_NONE));
                    // Only one member is added; the loop stops after the first match.
                    break;
                }
            }

            // Cleared whether or not a member was found, so a later refill cannot reuse a stale
            // transform.
            eventInstance.playerTransform = null;
        }

        /// <summary>
        /// Builds two parallel lists from the difference between current states and overrides: true
        /// with the ID for a character joining, false with the ID for one leaving. Side events
        /// return without showing anything and leave the latches set.
        /// </summary>
        public static void PartyOrganizeWindow()
        {
            var eventInstance = SingletonMonoBehaviour<EventManager>.Instance;
            if (eventInstance.isSubEvent) return;

            List<bool> isVisibled = new List<bool>();
            List<int> partyIdList = new List<int>();

            for (int i = 0; i < ParameterManager.CharacterParameter.Count; ++i)
            {
                // Relies on the overrides being built; EndEvent calls this only when gameFlow is
                // set.
                if (ParameterManager.CharacterParameter[i].charaStatus.memberState == eventInstance.memberState[i])
                {
                    continue;
                }

                if (ParameterManager.CharacterParameter[i].charaStatus.memberState == MemberState.NOTIN && eventInstance.memberState[i] != MemberState.NOTIN)
                {
                    isVisibled.Add(true);
                    partyIdList.Add(ParameterManager.CharacterParameter[i].charaStatus.baseStatus.id);
                }
                else if (ParameterManager.CharacterParameter[i].charaStatus.memberState != MemberState.NOTIN && eventInstance.memberState[i] == MemberState.NOTIN)
                {
                    isVisibled.Add(false);
                    partyIdList.Add(ParameterManager.CharacterParameter[i].charaStatus.baseStatus.id);
                }

                if (!eventInstance.isCallPartyMenu)
                {
                    // An override with value 0 also forces the party menu, even when no one joins
                    // or leaves.
                    if((int)eventInstance.memberState[i] == 0)//#4908防止コード
                    {
                        eventInstance.isCallPartyMenu = true;
                    }
                }
            }

            // The GUI is called only when someone changed or the menu was requested.
            if (isVisibled.Count > 0 || eventInstance.isCallPartyMenu)
            {
                GuiManager.PartyInOut(isVisibled, partyIdList, eventInstance.isCallPartyMenu, eventInstance.isShowPartyInOutMessage);
            }

            // Resets both latches and restores the message flag, so the next event starts from the
            // defaults.
            eventInstance.isPartyInOut = false;
            eventInstance.isCallPartyMenu = false;
            eventInstance.isShowPartyInOutMessage = true;
        }

        private void MemberStateUpdate()
        {
            // Side events, a cleared isMemberStateUpdate and missing overrides all leave the
            // character states as they are.
            if (isSubEvent) return;
            if (!isMemberStateUpdate) return;
            if (memberState == null) return;

            //パーティメンバー状態更新
            for ( int i = 0; i < ParameterManager.CharacterParameter.Count; ++i )
            {
                ParameterManager.CharacterParameter[i].charaStatus.memberState = memberState[i];
            }
        }

        private void PartyInfoUpdate()
        {
            // Replaces the previous snapshot with a new array sized to the current party.
            int num = FieldPartyManager.GetPartyMemberNum();
            partyMemberInfo = new string[num];
            for (int i = 0; i < num; ++i)
            {
                partyMemberInfo[i] = FieldPartyManager.GetPartyMember(i);
            }
        }

        /// <summary>
        /// パーティの人数を求める
        /// </summary>
        /// <returns></returns>
        public static int GetPartyMemberNum()
        {
            // Counts the snapshot taken at event start, not the live party.
            return SingletonMonoBehaviour<EventManager>.Instance.partyMemberInfo.Length;
        }

        /// <summary>
        /// パーティメンバーを取得する
        /// </summary>
        /// <param name="partyNumber"></param>
        /// <returns></returns>
        public static string GetPartyMember(int partyNumber)
        {
            string result = string.Empty;
            // An index at or past the snapshot's length, or a missing snapshot, yields the empty
            // string.
            if (SingletonMonoBehaviour<EventManager>.Instance.partyMemberInfo != null && SingletonMonoBehaviour<EventManager>.Instance.partyMemberInfo.Length <= partyNumber)
                return result;
            if (SingletonMonoBehaviour<EventManager>.Instance.partyMemberInfo != null)
                result = SingletonMonoBehaviour<EventManager>.Instance.partyMemberInfo[partyNumber];
            return result;
        }

        /// <summary>
        /// イベントしているキャラのID取得
        /// </summary>
        /// <returns></returns>
        public static string GetEventCharacterID()
        {
            var eventInstance = SingletonMonoBehaviour<EventManager>.Instance;
            return eventInstance.eventCtl.eventCharaId;
        }

        /// <summary>
        /// キャラIDからキャラ取得
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static BaseCharacter GetEventCharaFromID(int id, string uniqueId = null, TypeId typeId = TypeId.CHARA_ID)
        {
            List<BaseObject> objects = BaseObjectManager.GetList();

            // The parsed ID of the acting character, or -1 when none is set. It lets the acting
            // character win over other objects that share the requested ID.
            int tmp_id = actionEventChara != null ? Common.IntTryParse(actionEventChara.param.id) : -1;

            for (int i = 0; i < objects.Count; ++i)
            {
                if (objects[i] is BaseCharacter)
                {
                    switch (typeId)
                    {
                        case TypeId.CHARA_ID:
                            {
                                int charaId = Common.IntTryParse(objects[i].param.id);
                                if (charaId == id)
                                {
                                    // When the acting character has the same ID, it is returned in
                                    // place of the first match found in the list.
                                    if (tmp_id == id)
                                    {
                                        return (BaseCharacter)actionEventChara;
                                    }
                                    else
                                    {
                                        return (BaseCharacter)objects[i];
                                    }
                                }
                            }
                            break;
                        case TypeId.UNIQUE_ID:
                            {
                                string uniqueID = objects[i].param.uniqueId;
                                if (uniqueID == uniqueId)
                                {
                                    // Same preference as the ID case: the acting character wins
                                    // when its unique ID matches the one requested.
                                    if (actionEventChara != null && actionEventChara.param.uniqueId == uniqueId)
                                    {
                                        return (BaseCharacter)actionEventChara;
                                    }
                                    else
                                    {
                                        return (BaseCharacter)objects[i];
                                    }
                                }
                            }
                            break;
                        // Any other TypeId never matches, so the method ends up returning null.
                        default:
                            break;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// キャラIDからGameObject取得
        /// </summary>
        /// <param name="charaId"></param>
        /// <returns></returns>
        public static GameObject GetGameObjectFromCharaID(int charaId, string uniqueId)
        {
            // The default TypeId.CHARA_ID is used, so the lookup matches on charaId and uniqueId
            // does not affect which character is found.
            BaseCharacter chara = GetEventCharaFromID(charaId, uniqueId);
            if(chara != null)
            {
                return chara.gameObject;
            }
            return null;
        }

        /// <summary>
        /// フラグ設定
        /// </summary>
        /// <param name="flagId"></param>
        /// <param name="val"></param>
        public static void SetFlag(int flagId, int val)
        {
            // The number is turned into the enum name and then back into a position. Any val above
            // 0 sets the flag, and 0 or less clears it. A flagId that is not a defined member
            // gives a numeric name that matches nothing, which yields the member count.
            GLOBALFLAG id = (GLOBALFLAG)flagId;
            int index = GetEventFlagIndex(id.ToString());
            bool flag = false;
            if (val > 0)
                flag = true;
            SetScenarioEventFlag(index, flag);
        }
        /// <summary>
        /// フラグ判定
        /// </summary>
        /// <param name="flagId"></param>
        /// <returns></returns>
        public static int GetFlag(int flagId)
        {
            GLOBALFLAG id = (GLOBALFLAG)flagId;
            int index = GetEventFlagIndex(id.ToString());
            bool flag = GetScenarioEventFlag(index);
            // Converts the stored bool to 1 or 0 for callers that work with ints.
            if (flag)
                return 1;
            return 0;
        }

        /// <summary>
        /// フラグ取得
        /// </summary>
        /// <param name="index"></param>
        /// <param name="count"></param>
        /// <param name="flag"></param>
        private static void GameFlowGetFlag(int index, int count, out string[] flag)
        {
            // Reads count strings, each a one-byte length (0 to 255) followed by that many UTF-8
            // bytes. For example, the bytes 3,'A','B','C',2,'D','E' with count 2 yield "ABC" and
            // "DE".
            if (count > 0)
            {
                var eventInstance = SingletonMonoBehaviour<EventManager>.Instance;

                flag = new string[count];
                // The table is chosen by isSubEvent, so CheckSubQuestEvent sets IsSubEvent before
                // calling CheckEventTrigger, which comes here.
                byte[] data = eventInstance.isSubEvent ? eventInstance.subQuestDataBinary : eventInstance.gameFlowDataBinary;

                for (int i = 0; i < count; ++i)
                {
                    byte size = data[index];
                    ++index;

                    flag[i] = Encoding.UTF8.GetString(data, index, size);
                    index += size; 
                }
            }
            else
            {
                // A count of 0 yields null, which FlagReference and EndEvent both treat as no
                // flags.
                flag = null;
            }
        }

        /// <summary>
        /// サブクエストパーティーメンバーチェック
        /// </summary>
        /// <param name="index"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        private static bool CheckSubQuestParty(int index, int count)
        {
            if (count > 0)
            {
                var eventInstance = SingletonMonoBehaviour<EventManager>.Instance;

                bool flag = true;

                for (int i = 0; i < count; ++i)
                {
                    // One byte per character ID, read from the record's trailing block; every
                    // listed character must be in the field party.
                    byte charaId = eventInstance.subQuestDataBinary[index];
                    //パーティーメンバーにいないのでチェック出来ない
                    if (!FieldPartyManager.IsPartyExistence(charaId))
                    {
                        flag = false;
                        break;
                    }

                    ++index;
                }

                return flag;
            }
            // With no characters listed, the check passes.
            return true;
        }

        /// <summary>
        /// イベントが始められるかどうか確認
        /// </summary>
        /// <param name="eventFile"></param>
        /// <returns></returns>
        private static bool IsEventStart(string eventFile)
        {
            var eventInstance = SingletonMonoBehaviour<EventManager>.Instance;

            // Refuses an empty, "-1" or null file, and any start during a running event, a fade, a
            // battle or an event battle. It also refuses when the reference flags from the last
            // examined record are not all set.
            if (eventInstance.isEvent
                || eventFile == string.Empty
                || eventFile == "-1"
                || eventFile == null
                //フェードアウト中
                || GuiManager.Fading
                //バトル中
                || GameManager.NowGameState == GAME_STATE.BATTLE
                //バトル中に戦闘でフィールド破壊等で戦闘終了した場合
                || BattleManager.IsEventBattle
                // バトル終了後からイベント開始までの間に参照フラグが変わってしまた場合は無しの方向で
                || !FlagReference())
            {
                // Any refusal also drops the normal-conversation mark, so EndEvent's handling for
                // conversations does not carry over.
                eventInstance.isNormalConversation = false;
                return false;
            }
            return true;
        }

        /// <summary>
        /// サブクエスト構造体からゲームフロー構造体に変換
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static GameFlowInfo ConvertGameFlowData(ref SubQuestInfo subQuestData)
        {
            // Copies the fields the two header types share. Fields not listed keep their defaults
            // in the copy; the caller still steps through the table with the side-quest record's
            // own dataSize.
            GameFlowInfo gameFlowData = new GameFlowInfo();
            gameFlowData.eventFile = subQuestData.eventFile;
            gameFlowData.endProgress = subQuestData.endProgress;
            gameFlowData.battleID = subQuestData.battleID;
            gameFlowData.trigger = subQuestData.trigger;
            gameFlowData.terms = subQuestData.terms;
            gameFlowData.onFlagCount = subQuestData.onFlagCount;
            gameFlowData.offFlagCount = subQuestData.offFlagCount;
            gameFlowData.referenceFlagCount = subQuestData.referenceFlagCount;
            gameFlowData.onFlagDataSize = subQuestData.onFlagDataSize;
            gameFlowData.offFlagDataSize = subQuestData.offFlagDataSize;
            gameFlowData.referenceFlagDataSize = subQuestData.referenceFlagDataSize;

            return gameFlowData;
        }

        /// <summary>
        /// メインストーリーイベントのチェック
        /// </summary>
        /// <param name="trigger">トリガー</param>
        /// <param name="id">イベントキャラクターID</param>
        /// <returns>イベントが見つかったかどうか</returns>
        private static bool CheckMainPtathEvent(EventTriger trigger,string id,bool bStartEvent)
        {
            // Walks the main table record by record and marshals each header into a GameFlowInfo.
            // A record applies when its startProgress is -1, meaning any progress, or equals
            // EventProgression. For example, with records at offsets 0 (dataSize 40) and 40, a
            // miss at 0 moves on to 40.
            var eventInstance = SingletonMonoBehaviour<EventManager>.Instance;
            GameFlowInfo gameFlow = new GameFlowInfo();
            int Size = Marshal.SizeOf(gameFlow);
            // One unmanaged buffer sized to the header is reused for every record and freed after
            // the loop.
            IntPtr p = Marshal.AllocHGlobal(Size);
            bool result = false;
            
            //イベントのチェック
            for (int i = 0; i < eventInstance.gameFlowDataBinary.Length; )
            {                
                Marshal.Copy(eventInstance.gameFlowDataBinary, i, p, Size);
                gameFlow = (GameFlowInfo)Marshal.PtrToStructure(p, typeof(GameFlowInfo));

                //プログレスが一致もしくはそもそも判定を行わないデータである
                if (gameFlow.startProgress == -1 || gameFlow.startProgress == EventManager.EventProgression)
                {
                    // Set before CheckEventTrigger because StartEvent, called from inside it,
                    // reads isMainEvent to decide whether to apply party changes.
                    IsMainEvent = true;
                    // Size is passed so that the flag blocks are found right after the header.
                    result = CheckEventTrigger(i, ref gameFlow, trigger, id, Size, bStartEvent);
                }

                if (result) break;

                // Reset after each miss, so the flag stays true only for the record that matched.
                IsMainEvent = false;
                // Each record's dataSize must be positive for the scan to move forward.
                i += gameFlow.dataSize;
            }
            Marshal.FreeHGlobal(p);
            return result;
        }

        /// <summary>
        /// サブクエストイベントのチェック
        /// </summary>
        /// <param name="trigger">トリガー</param>
        /// <param name="id">イベントキャラクターID</param>
        /// <returns>イベントが見つかったかどうか</returns>
        private static bool CheckSubQuestEvent(EventTriger trigger, string id, bool bStartEvent)
        {
            var eventInstance = SingletonMonoBehaviour<EventManager>.Instance;
            SubQuestInfo subQuestData = new SubQuestInfo();
            int Size = Marshal.SizeOf(subQuestData);
            IntPtr p = Marshal.AllocHGlobal(Size);
            bool result = false;
            // Declared outside the loop, so it keeps the last non-empty questID. A record with an
            // empty questID inherits the quest of an earlier record.
            string hitSubQuest = null;

            //サイドクエスト用イベントのチェック
            for (int i = 0; i < eventInstance.subQuestDataBinary.Length;)
            {
                Marshal.Copy(eventInstance.subQuestDataBinary, i, p, Size);
                subQuestData = (SubQuestInfo)Marshal.PtrToStructure(p, typeof(SubQuestInfo));

                // Inclusive range; for example, min 100 and max 200 accept every progression from
                // 100 to 200.
                if (subQuestData.minProgress <= EventManager.EventProgression
                   && subQuestData.maxProgress >= EventManager.EventProgression)
                {
                    if (subQuestData.questID != string.Empty)
                    {
                        hitSubQuest = subQuestData.questID;
                    }

                    // The character block sits at the end of the record. For example, a record at
                    // 200 with dataSize 60 and checkCharaDataSize 3 has its IDs starting at 257.
                    int charaOffset = i + subQuestData.dataSize - subQuestData.checkCharaDataSize;
                    // The quest's saved progress must equal startProgress exactly, and every
                    // listed character must be in the party.
                    if (subQuestData.startProgress == EventManager.GetSubQuestProgression(hitSubQuest)
                        && CheckSubQuestParty(charaOffset, subQuestData.checkCharaCheckCount))
                    {
                        GameFlowInfo gameFlow = ConvertGameFlowData(ref subQuestData);

                        // Set before the trigger check so that GameFlowGetFlag reads the side
                        // table, and so that StartEvent and EndEvent treat this as a side event.
                        IsSubEvent = true;
                        eventInstance._subQuestID = hitSubQuest;                        
                        // Size here is the SubQuestInfo header size, so the flag blocks are
                        // located right after the side-quest header.
                        result = CheckEventTrigger(i, ref gameFlow, trigger, id, Size, bStartEvent);
                    }
                }

                if (result) break;

                // Reset after each miss, so only a matched side record leaves IsSubEvent set.
                IsSubEvent = false;
                i += subQuestData.dataSize;
            }
            Marshal.FreeHGlobal(p);
            return result;
        }

        /// <summary>
        /// フローイベントをチェック
        /// </summary>
        /// <param name="index">イベントファイル内先頭位置</param>
        /// <param name="trigger">トリガー</param>
        /// <param name="id">イベントキャラクターID</param>
        /// <param name="size">フローイベントデータ構造体ブロックサイズ</param>
        /// <returns></returns>
        private static bool CheckEventTrigger(int index, ref GameFlowInfo data, EventTriger trigger, string id, int size, bool bStartEvent = true)
        {
            var eventInstance = SingletonMonoBehaviour<EventManager>.Instance;
            bool bfind = false;

            // The blocks follow one another after the header. For example, index 0, size 48,
            // onFlagDataSize 10 and offFlagDataSize 6 give offsets 48, 58 and 64.
            int onFlagIndex = index + size;
            int offFlagIndex = index + size + data.onFlagDataSize;
            int referenceFlagIndex = index + size + data.onFlagDataSize + data.offFlagDataSize;

            //フラグを取得する
            GameFlowGetFlag(onFlagIndex, data.onFlagCount, out eventInstance.flagOn);
            GameFlowGetFlag(offFlagIndex, data.offFlagCount, out eventInstance.flagOff);
            GameFlowGetFlag(referenceFlagIndex, data.referenceFlagCount, out eventInstance.flagReference);
            switch (trigger)
            {
                case EventTriger.TRIG_TALK:
                    {
                        // A talk needs the record's trigger byte to be TRIG_TALK and its terms to
                        // equal the id of the object spoken to.
                        if (data.trigger == (byte)EventTriger.TRIG_TALK)
                        {
                            //指定idのものがあれば運用する
                            if (data.terms == id)
                            {
                                // Stored so that EndEvent can later apply this record's
                                // endProgress and find a follow-up through its eventFile.
                                SingletonMonoBehaviour<EventManager>.Instance.gameFlow = data;

                                if (bStartEvent)
                                {
                                    EventManager.StartEvent(data.eventFile, id, true, EventTriger.TRIG_NULL);
                                }
                                bfind = true;
                            }
                        }
                    }
                    break;
                case EventTriger.TRIG_ENTER:
                    {
                        if (data.trigger == (byte)EventTriger.TRIG_ENTER)
                        {
                            // An enter trigger with a null id never matches, even when the
                            // record's terms are empty.
                            if (id != null)
                            {
                                if (data.terms == id)
                                {
                                    SingletonMonoBehaviour<EventManager>.Instance.gameFlow = data;

                                    if (bStartEvent)
                                    {
                                        EventManager.StartEvent(data.eventFile, id, true, EventTriger.TRIG_NULL);
                                    }
                                    bfind = true;
                                }
                            }
                        }
                    }
                    break;
                case EventTriger.TRIG_EVENT_END:
                    {
                        if (data.trigger == (byte)EventTriger.TRIG_EVENT_END)
                        {
                            //指定ファイルのものがあれば実行
                            if (id != null && data.terms == id)
                            {
                                eventInstance.gameFlow = data;

                                if (bStartEvent)
                                {
                                    EventManager.StartEvent(data.eventFile, id, true, EventTriger.TRIG_NULL);
                                }
                                bfind = true;
                            }
                            //前のファイル名が一致すればイベント開始
                            else if (SingletonMonoBehaviour<EventManager>.Instance.gameFlow != null && data.terms == SingletonMonoBehaviour<EventManager>.Instance.gameFlow.Value.eventFile)
                            {
                                eventInstance.gameFlow = data;

                                if (bStartEvent)
                                {
                                    EventManager.StartEvent(data.eventFile, id, true, EventTriger.TRIG_NULL);
                                }
                                bfind = true;
                            }
                        }
                    }
                    break;
                case EventTriger.TRIG_BATTLE_END:
                    {
                        // This case does not check the record's trigger byte. A record with an
                        // event file starts it; a record with no event file instead ends the
                        // current event through EndEvent with its battleID and leaves bfind false,
                        // so the scan goes on.
                        if (data.eventFile != string.Empty)
                        {
                            //指定ファイルのものがあれば実行
                            if (data.terms == id)
                            {
                                eventInstance.gameFlow = data;
                                if (bStartEvent)
                                {
                                    StartEvent(data.eventFile, id, true, EventTriger.TRIG_NULL);
                                }
                                bfind = true;
                            }
                        }
                        else
                        {
                            //指定ファイルのものがあれば実行
                            if (data.terms == id)
                            {
                                eventInstance.gameFlow = data;
                                EventManager.EndEvent(data.battleID);
                            }
                            //前のファイル名が一致すればイベント判定
                            else if (data.battleID == id)
                            {
                                eventInstance.gameFlow = data;
                                EventManager.EndEvent(data.battleID);
                            }
                        }
                    }
                    break;
                case EventTriger.TRIG_FLOOR_IN:
                    {
                        if (data.trigger == (byte)EventTriger.TRIG_FLOOR_IN)
                        {
                            // Matches when the record's terms equal the current floor's id.
                            if (SceneManager.CurrentFloorInfo.id == data.terms)
                            {
                                // isEvent is cleared so that IsEventStart does not refuse this
                                // start because of an event still marked as running. TRIG_FLOOR_IN
                                // is passed on to PartyInOut.
                                eventInstance.isEvent = false;
                                eventInstance.gameFlow = data;
                                if (bStartEvent)
                                {
                                    StartEvent(data.eventFile, id, true, EventTriger.TRIG_FLOOR_IN);
                                }
                                bfind = true;
                            }
                        }
                    }
                    break;
                case EventTriger.TRIG_GAMEOVER:
                    {
                        if (data.trigger == (byte)EventTriger.TRIG_GAMEOVER)
                        {
                            //指定ファイルのものがあれば実行
                            if (data.eventFile != string.Empty && data.terms == id)
                            {
                                eventInstance.gameFlow = data;
                                if (bStartEvent)
                                {
                                    StartEvent(data.eventFile, id, true, EventTriger.TRIG_NULL);
                                }
                                bfind = true;
                            }
                        }
                    }
                    break;
            }
            return bfind;
        }

        /// <summary>
        /// イベントのデバフチェック
        /// </summary>
        private static void EventDebuffCheck(bool isStart)
        {
            for (int index = 0; index < ParameterManager.CharacterParameter.Count; index++)
            {
                var charaControl = FieldPartyManager.GetPlayerControl(ParameterManager.CharacterParameter[index].charaStatus.baseStatus.id);
                // Characters without a field control are skipped.
                if (charaControl == null)
                {
                    continue;
                }
                // Called with true when an event starts and false when it ends.
                charaControl.UpdateDebuffColorFade(isStart);
            }
        }

        /// <summary>
        /// Tutorialのためのイベント開始
        /// </summary>
        /// <param name="eventFile">event file</param>
        public static IEnumerator SmallTalkTutorial(string eventFile)
        {
            var self = SingletonMonoBehaviour<EventManager>.Instance;

            // A separate, temporary EventControl that does not touch eventCtl. This path sets
            // neither isEvent nor gameFlow, so the flow checks and EndEvent's progress logic are
            // not involved.
            EventControl eventCtl = self.gameObject.AddComponent<EventControl>();

            eventCtl.eventFileName = eventFile;

            yield return self.StartCoroutine(eventCtl.EventStart());

            // The temporary component is removed once EventStart has completed.
            Destroy(eventCtl);
        }
    }
}
