/*
 * Routes every request to show or close a message, choice list, question, system prompt or name
 * box to one of several child balloon components, and looks up the text for those requests in
 * packed binary tables. SearchMessage and SearchTalkData pick one of three byte arrays from the
 * current event state and walk it record by record, each record starting with a marshalled
 * ConversationInfo header. InitializeCoroutine must complete before any show call: it either
 * initializes the serialized balloons or starts CreateUiCoroutine to build them, loads the
 * conversation and sub-quest tables, and waits for createdUi. The face and no-face balloons exist
 * in a JP and an English pair, and the language chosen at each call decides which pair is used and
 * which text block SearchMessage reads.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Runtime.InteropServices;

namespace Elvezo
{
    /// <summary>
    /// The show methods activate this GameObject before showing a child. ChackMessegeWindow
    /// deactivates it again once no direct child is active, so the window's own visibility follows
    /// its balloons.
    /// </summary>
    public class UiMessageWindow : UiBaseMonoBehaviour
    {
        /// <summary>
        /// Choice-list state passed by ref to a select balloon. IdList holds the ids as given,
        /// nowNum starts at 0 in every caller here, and numMax holds the choice count as each
        /// caller computes it. toFeed carries the extra ids used when the list is a feed list.
        /// </summary>
        public struct SelectTalkInfo
        {
            public ToFeed toFeed;
            public ushort[] IdList;
            /// <summary>
            /// A byte, so it holds 0..255. The callers fill it with (byte) casts of int lengths, so
            /// larger counts wrap.
            /// </summary>
            public byte numMax;
            public sbyte nowNum;

            /// <summary>
            /// Filled only by ShowSelectMessage when isFeed is true. It then holds the trailing
            /// half of the id array, which is not turned into choice text.
            /// </summary>
            public struct ToFeed
            {
                /// <summary>
                /// Copied from the isFeed argument. The common-select overloads always set it to
                /// false.
                /// </summary>
                public bool isFlg;
                public ushort[] IdList;
            }
        }

        // 設定メニュのメッセージ速度を保存しておくために
        public static MessageSpeed systemMessageSpeed;
        /// <summary>
        /// Both fields are static, so one value is shared by every instance. This one starts at
        /// NORMAL, while systemMessageSpeed starts at the enum's default value.
        /// </summary>
        public static MessageSpeed messageSpeed = MessageSpeed.NORMAL;

        // テキストバイナリデータ
        string lastchapterName;

        // メイン章のテキストバイナリデータ
        byte[] _mainPathTextData;

        // 章によって内容が変わるテキスト用
        private byte[] mainPathTextData
        {
            // The chapter name is re-read on every access. The cached array is reused only when it
            // is non-null and the name matches the one it was loaded for. Example: access under
            // chapter A loads A; a second access under A returns the same array; an access under
            // chapter B loads B and replaces the cache.
            get
            {
                // 現在のチャプターを取得(XMLのボタンを押したタイミングのチャプター)
                string nowChapterName = Common.GetChapterTextName();
                // 前回取得してきたチャプターと一緒ならキャッシュしているものを返す
                if (_mainPathTextData != null && nowChapterName == lastchapterName)
                {
                    return _mainPathTextData;
                }
                // 章が違ったら新しく取得してキャッシュ
                else
                {
                    // The out argument writes straight into the cache field. lastchapterName is
                    // then updated, so the next access under the same chapter hits the cache.
                    ParameterManager.GetParameter(nowChapterName, out _mainPathTextData);
                    lastchapterName = nowChapterName;
                    return _mainPathTextData;
                }
            }
        }
        /// <summary>
        /// Loaded once in InitializeCoroutine. The lookups use it whenever a normal conversation or
        /// a shop conversation is active and no sub-quest event is.
        /// </summary>
        byte[] conversationTextData;      // 通常会話用
        /// <summary>
        /// Loaded once in InitializeCoroutine. The lookups use it whenever EventManager.IsSubEvent
        /// is true, which takes priority over the other two tables.
        /// </summary>
        byte[] subEventTextData;          // サブクエスト用

        // UiMessageBalloon
        [SerializeField] private UiMessageBalloon uiMsgBalloon = null;
        [SerializeField] private UiMessageBalloon uiMsgBalloonNoFace = null;
        [SerializeField] private UiMessageBalloon uiSystemBalloon = null;
        [SerializeField] private UiMessageBalloon uiScreenMsgBolloon = null;
        /// <summary>
        /// The _en fields are returned by GetMsgBalloon and GetMsgBalloonNoFace for any language
        /// other than JP. The system, screen and select balloons have no language variant.
        /// </summary>
        [SerializeField] private UiMessageBalloon uiMsgBalloon_en = null;
        [SerializeField] private UiMessageBalloon uiMsgBalloonNoFace_en = null;

        /// <summary>
        /// Evaluated on every call rather than cached, so a language change takes effect at the
        /// next call. CloseMessage and the show methods only see the balloon of the language
        /// current at that moment.
        /// </summary>
        UiMessageBalloon GetMsgBalloon()
        {
            if (Common.GetLanguage() == LANGUAGE.JP)
                return uiMsgBalloon;
            else
                return uiMsgBalloon_en;
        }
        UiMessageBalloon GetMsgBalloonNoFace()
        {
            if (Common.GetLanguage() == LANGUAGE.JP)
                return uiMsgBalloonNoFace;
            else
                return uiMsgBalloonNoFace_en;
        }

        // UiSelectBalloon
        [SerializeField] private UiSelectBalloon uiSelectBalloon = null;

        // UiCommonSelectBalloon
        [SerializeField] private UiSelectBalloon uiCommonSelectBalloon = null;

        //UiSystemSelectBallon
        [SerializeField] private UiSystemSelectBallon uiSystemSelectBalloon = null;

        //UiCommonQuestionWindow
        [SerializeField] private UiCommonBalloon uiQuestionBalloon = null;

        // UiNameBox
        [SerializeField] private UiNameBox uiNameBox = null;

        /// <summary>
        /// True if any of the four message balloons is showing. A null balloon counts as not
        /// showing. Only the current-language face and no-face balloons are checked.
        /// </summary>
        public bool IsShowingMessage
        {
            get
            {
                return ((null != GetMsgBalloon() && GetMsgBalloon().IsShowing) ||
                        (null != GetMsgBalloonNoFace() && GetMsgBalloonNoFace().IsShowing) ||
                        (null != uiSystemBalloon && uiSystemBalloon.IsShowing) ||
                        (null != uiScreenMsgBolloon && uiScreenMsgBolloon.IsShowing));
            }
        }

        /// <summary>
        /// Same four balloons and null handling as IsShowingMessage, but it asks each one for
        /// IsWaitingMessage instead.
        /// </summary>
        public bool IsWaitingMessage
        {
            get
            {
                return ((null != GetMsgBalloon() && GetMsgBalloon().IsWaitingMessage) ||
                        (null != GetMsgBalloonNoFace() && GetMsgBalloonNoFace().IsWaitingMessage) ||
                        (null != uiSystemBalloon && uiSystemBalloon.IsWaitingMessage) ||
                        (null != uiScreenMsgBolloon && uiScreenMsgBolloon.IsWaitingMessage));
            }
        }

        /// <summary>
        /// Covers the three choice balloons only. The question balloon and the name box are
        /// reported elsewhere or not at all.
        /// </summary>
        public bool IsShowingSelectMessage
        {
            get
            {
                return ((null != uiSelectBalloon && uiSelectBalloon.IsShowing) ||
                         (null != uiCommonSelectBalloon && uiCommonSelectBalloon.IsShowing) ||
                         (null != uiSystemSelectBalloon && uiSystemSelectBalloon.IsShowing));
            }
        }

        /// <summary>
        /// Reads the balloon filled by ShowSelectMessage. Unlike the properties above, it does not
        /// null-check the balloon.
        /// </summary>
        public sbyte SelectTalkResult
        {
            get
            {
                return uiSelectBalloon.SelectTalkResult;
            }
        }

        /// <summary>
        /// Returns the result of the balloon filled by the ShowCommonSelectMessage overloads,
        /// whereas SelectTalkResult reads the balloon used by ShowSelectMessage.
        /// </summary>
        public sbyte test
        {
            get
            {
                return uiCommonSelectBalloon.SelectTalkResult;
            }
        }

        /// <summary>
        /// True only while the name box exists and reports IsShowing. OpenInputName is what opens
        /// it.
        /// </summary>
        public bool ShowInputName
        {
            get
            {
                return (null != uiNameBox && uiNameBox.IsShowing);
            }
        }

        // アニメーションの向きを取得するために使う
        float screenMsgYPos = 0f;

        // フェード用クラスフィールド
        private MessageSend screenMsgSend;
        /// <summary>
        /// screenMsgSend, screenMsgPageSend, screenMsgPos and screenMsgYPos are written only by
        /// SetScreenMessageConfig. ShowScreenMessage passes them on unchanged, so a configuration
        /// stays in effect for every later screen message until it is set again.
        /// </summary>
        private MessagePageSend screenMsgPageSend;

        // 表示用クラスフィールド
        private MessagePosition screenMsgPos = MessagePosition.Center;

        /// <summary>
        /// If createdUi is already true, the coroutine returns at once. Otherwise, when the
        /// current-language face balloon is missing, CreateUiCoroutine is started without being
        /// awaited. When that balloon is present, all serialized balloons are initialized in place.
        /// Either way the two text tables are loaded, and the loop at the end waits until createdUi
        /// is true. If CreateUiCoroutine stops early on a failed creation, createdUi stays false
        /// and the wait keeps going every frame.
        /// </summary>
        public IEnumerator InitializeCoroutine()
        {
            // 初期化中のUIは取得しに行かない
            // ちゃんということ聞かない時は、呼ばれる時用
            if (createdUi)
            {
                // A second call after setup skips both the balloon setup and the table reload.
                yield break;
            }

            // 処理時間計測開始
            CheckProcessingTime("Message");

            // すでにUIが出来上がっているかどうか
            if (GetMsgBalloon() == null)
            {
                // もしなかったらもう一度UIを作る
                GameManager.StartIE(CreateUiCoroutine());
            }
            else
            {
                // This branch is chosen only from the current-language face balloon being present,
                // yet it calls Init on every serialized balloon. All of them, including the other
                // language's pair, must therefore be assigned.
                uiMsgBalloon_en.Init(this);

                uiMsgBalloonNoFace_en.Init(this);

                // 名前つきメッセージバルーンの初期化
                uiMsgBalloon.Init(this);

                // 名前なしメッセージバルーンの初期化
                uiMsgBalloonNoFace.Init(this);

                // 選択肢の初期化
                uiSelectBalloon.Initialize(this);

                uiSystemBalloon.Init(this);

                uiCommonSelectBalloon.Initialize(this);

                uiQuestionBalloon.Init(this);

                uiScreenMsgBolloon.Init(this);

                // Unlike the others, the system select balloon is initialized without a reference
                // back to this window.
                uiSystemSelectBalloon.Init();

                // 名前入力ボックス
                uiNameBox.Initialize(this);

                // 再生成可能にする
                createdUiObj = null;
                // Setting the flag here lets the wait loop below pass on its first check and makes
                // any later call return at the top.
                createdUi = true;
            }

            // テキストバイナリデータを読み込み
            if (!ParameterManager.GetParameter("ScenarioMessageData_NormalConversation", out conversationTextData))
            {
                // A failed load is only logged, and initialization carries on.
                Debug.LogError("通常会話テキストバイナリデータ読み込み失敗");
            }

            // テキストバイナリデータを読み込み
            if (!ParameterManager.GetParameter("SubQuestMessageData", out subEventTextData))
            {
                // The sub-quest table's failure is likewise only logged.
                Debug.LogError("通常会話テキストバイナリデータ読み込み失敗");
            }

            // 再生成可能になるまで待つ
            while (!createdUi)
            {
                // Polls once per frame until CreateUiCoroutine, or the branch above, sets
                // createdUi.
                yield return new WaitForEndOfFrame();
            }

            // 処理時間計測終了
            CheckProcessingTime("Message");
        }

        /// <summary>
        /// 通常のメッセージを表示する
        /// </summary>
        /// <param name="talkInfo"></param>
        public TalkMotionInfo ShowMessage(int id, int _seId)
        {
            // The text is looked up before any balloon check, so the table used depends on the
            // event state at the moment of the call. An unknown id yields SearchMessage's default
            // TalkInfo.
            TalkInfo talkInfo = SearchMessage(id);

            // If either current-language balloon is missing, nothing is shown, but the looked-up
            // motion info is still returned.
            if (GetMsgBalloon() != null && GetMsgBalloonNoFace() != null)
            {
                // 表示
                gameObject.SetActive(true);

                // A nonzero EventManager.MsgBalloonSpeakerCharaId overrides the speaker taken from
                // the record. Example: override 0 and record id 5 gives 5; override 7 gives 7. The
                // value is used only to decide whether an open balloon belongs to a different
                // speaker and must be closed. The NPC test below still uses the record's id.
                int SpeakerCharaId = (int)EventManager.MsgBalloonSpeakerCharaId == 0 ? talkInfo.motionInfo.eventCharaID : EventManager.MsgBalloonSpeakerCharaId;

                // NPC
                if ((int)talkInfo.motionInfo.eventCharaID == 0 || Common.IsNPCId(talkInfo.motionInfo.eventCharaID))
                {
                    // Records with character id 0 or an NPC id go to the no-face balloon. The face
                    // and system balloons are closed first so that only one message style is
                    // visible.
                    if (GetMsgBalloon().IsShowing)
                    {
                        GetMsgBalloon().Close();
                    }
                    if (uiSystemBalloon.IsShowing)
                    {
                        uiSystemBalloon.Close();
                    }

                    // NPC なので顔アイコンなし用ボタン
                    if (GetMsgBalloonNoFace().IsShowing && GetMsgBalloonNoFace().NowSpeakerCharaId != SpeakerCharaId)
                    {
                        // A no-face balloon already open for the same speaker is left open and
                        // receives the new message. Only a change of speaker closes it.
                        GetMsgBalloonNoFace().Close();
                    }
                    // 表示
                    gameObject.SetActive(true);
                    // talkInfo is passed by ref and its motionInfo is returned afterwards, so any
                    // change the balloon makes to it reaches the caller.
                    GetMsgBalloonNoFace().ShowMessage(ref talkInfo, _seId);
                }
                // キャラ
                else
                {
                    //　フキ違うので強制閉じて開き直す
                    if (GetMsgBalloonNoFace().IsShowing)
                    {
                        // The no-face balloon is always closed here, whatever speaker it was
                        // showing, because characters use the face balloon.
                        GetMsgBalloonNoFace().Close();
                    }

                    if (uiSystemBalloon.IsShowing)
                    {
                        uiSystemBalloon.Close();
                    }

                    // As in the NPC branch, an open face balloon is kept when the speaker is
                    // unchanged and closed when it differs.
                    if (GetMsgBalloon().IsShowing && GetMsgBalloon().NowSpeakerCharaId != SpeakerCharaId)
                    {
                        GetMsgBalloon().Close();
                    }

                    // 表示
                    gameObject.SetActive(true);
                    GetMsgBalloon().ShowMessage(ref talkInfo, _seId);
                }
            }

            // Returns the motion info even when no balloon was shown.
            return talkInfo.motionInfo;
        }

        /// <summary>
        /// システムメッセージの表示
        /// </summary>
        /// <param name="id"></param>
        public TalkMotionInfo ShowSystemMessage(int id, BalloonPosition position, int _seId)
        {
            // Looks up the text before checking the system balloon, so the motion info is
            // available either way.
            TalkInfo talkInfo = SearchMessage(id);

            if (null != uiSystemBalloon)
            {
                // 閉じる
                if (GetMsgBalloon().IsShowing)
                {
                    // Closes the current-language face and no-face balloons. The screen balloon is
                    // left as it is.
                    GetMsgBalloon().Close();
                }
                if (GetMsgBalloonNoFace().IsShowing)
                {
                    GetMsgBalloonNoFace().Close();
                }

                // 表示
                gameObject.SetActive(true);
                // Position and sound id are passed through unchanged to the balloon.
                uiSystemBalloon.ShowSystemMessage(ref talkInfo, position, _seId);
            }

            return talkInfo.motionInfo;
        }

        /// <summary>
        /// システムメッセージの表示(テキスト直接指定で)
        /// </summary>
        /// <param name="str"></param>
        public void ShowSystemMessage(string str, BalloonPosition position, int _seId)
        {
            // Same closing rules as the id overload, but the text is given directly. No table
            // lookup happens and no motion info is returned.
            if (null != uiSystemBalloon)
            {
                // 閉じる
                if (GetMsgBalloon().IsShowing)
                {
                    GetMsgBalloon().Close();
                }
                if (GetMsgBalloonNoFace().IsShowing)
                {
                    GetMsgBalloonNoFace().Close();
                }

                // 表示
                gameObject.SetActive(true);
                uiSystemBalloon.ShowSystemOneMessage(str, position, _seId);
            }
        }

        /// <summary>
        /// システムメッセージの背景を変更
        /// </summary>
        /// <param name="textureName"></param>
        public void SetSystemMessageBG(string textureName)
        {
            // Does nothing when there is no system balloon.
            if (null != uiSystemBalloon)
            {
                uiSystemBalloon.SetBGImage(textureName);
            }
        }

        /// <summary>
        /// ワンメッセージの表示
        /// </summary>
        public void ShowOneMessage(string str, int _seId)
        {
            // Only the no-face balloon is null-checked. The face and system balloons are then used
            // directly.
            if (GetMsgBalloonNoFace() == null)
            {
                return;
            }

            // 表示
            gameObject.SetActive(true);

            if (GetMsgBalloon().IsShowing)
            {
                GetMsgBalloon().Close();
            }
            if (uiSystemBalloon.IsShowing)
            {
                uiSystemBalloon.Close();
            }

            // Unlike ShowMessage, an open no-face balloon is not closed first, whatever speaker it
            // shows.
            GetMsgBalloonNoFace().ShowOneMessage(str, _seId);
        }

        /// <summary>
        /// yPos is stored only for MessagePosition.Manual. Any other position keeps the previous
        /// screenMsgYPos. Example: (Manual, 120) then (Center, 0) leaves 120 stored with position
        /// Center.
        /// </summary>
        public void SetScreenMessageConfig(MessagePosition mp, MessageSend ms, MessagePageSend mps, float yPos)
        {
            screenMsgPos = mp;
            screenMsgSend = ms;
            screenMsgPageSend = mps;
            if (screenMsgPos == MessagePosition.Manual)
            {
                screenMsgYPos = yPos;
            }
        }

        /// <summary>
        /// 画面内に表示するメッセージの発生(それ単体だけで表示しているようなやつ)
        /// </summary>
        /// <param name="id"></param>
        public void ShowScreenMessage(int id)
        {
            // Does nothing when the screen balloon is missing.
            if (null == uiScreenMsgBolloon)
            {
                return;
            }

            // 現在表示してるかもしれないメッセージを閉じる
            CloseMessage();

            // 表示
            gameObject.SetActive(true);

            // CloseMessage runs before the lookup, so any open face, no-face, system or screen
            // message is gone before the new one appears.
            TalkInfo talkInfo = SearchMessage(id);

            uiScreenMsgBolloon.ShowScreenMessage(ref talkInfo, screenMsgPos, screenMsgSend, screenMsgPageSend, screenMsgYPos);
        }

        /// <summary>
        /// 選択肢メッセージの発生
        /// </summary>
        /// <param name="id"></param>
        public void ShowSelectMessage(ushort[] idArr, bool isFeed, int _seId)
        {
            // idArr[0] is the question id and is never turned into a choice. Without isFeed, all
            // later entries are choices. With isFeed, the array must have odd length 1 + 2n:
            // entries 1..n are choices and the last n go to toFeed. With an even length, the copy
            // loop reads past the end.
            if (null == uiSelectBalloon)
            {
                return;
            }

            // 現在表示してるかもしれないメッセージを閉じる
            CloseMessage();

            int idx = 0;
            int idArrLen = idArr.Length;
            SelectTalkInfo selectTalkInfo = new SelectTalkInfo();
            selectTalkInfo.IdList = idArr;
            selectTalkInfo.nowNum = 0;
            // Counts the entries after the question. Example: four ids give numMax 3.
            selectTalkInfo.numMax = (byte)(idArr.Length - 1);
            selectTalkInfo.toFeed.isFlg = isFeed;    // フードで使われているかどうか

            // フードで使われていたら余計な情報は送らない
            if (isFeed)
            {
                // Worked example with isFeed and seven ids: idArrLen becomes 4, so entries 1..3
                // become choices. numMax goes from 6 to 3, and toFeed.IdList gets 3 slots.
                idArrLen = idArr.Length / 2 + 1;
                selectTalkInfo.numMax /= 2;
                selectTalkInfo.toFeed.IdList = new ushort[idArr.Length / 2];
                for (int i = 0; i < selectTalkInfo.toFeed.IdList.Length; i++)
                {
                    // Slot i takes idArr[i + n + 1]. With seven ids this copies entries 4, 5 and
                    // 6.
                    selectTalkInfo.toFeed.IdList[i] = idArr[i + (idArr.Length / 2 + 1)];
                }
            }

            List<TalkInfo> talkInfoArr = new List<TalkInfo>();

            for (idx = 0; idx < idArrLen; idx++)
            {
                // 質問は送らない
                if (idx == 0)
                {
                    // Index 0 is the question, so talkInfoArr holds only the choices, in array
                    // order.
                    continue;
                }
                var talkInfo = SearchMessage(idArr[idx]);

                talkInfoArr.Add(talkInfo);
            }

            // 表示
            gameObject.SetActive(true);

            // selectTalkInfo is passed by ref, so the balloon can update nowNum and the other
            // fields in place.
            uiSelectBalloon.ShowSelectMessage(talkInfoArr, ref selectTalkInfo, _seId);
        }

        /// <summary>
        /// Unlike ShowSelectMessage, there is no question entry. Every id is a choice and numMax
        /// equals the full length. Example: three ids give three TalkInfos and numMax 3.
        /// </summary>
        public void ShowCommonSelectMessage(ushort[] idArr, int _seId)
        {
            if (uiCommonSelectBalloon == null)
            {
                return;
            }
            CloseMessage();
            int idArrLen = idArr.Length;
            SelectTalkInfo selectTalkInfo = new SelectTalkInfo();
            selectTalkInfo.IdList = idArr;
            selectTalkInfo.nowNum = 0;
            selectTalkInfo.numMax = (byte)(idArr.Length);
            selectTalkInfo.toFeed.isFlg = false;
            List<TalkInfo> talkInfoArr = new List<TalkInfo>();
            for (int idx = 0; idx < idArrLen; idx++)
            {
                var talkInfo = SearchMessage(idArr[idx]);
                talkInfoArr.Add(talkInfo);
            }
            // 表示
            gameObject.SetActive(true);
            uiCommonSelectBalloon.ShowSelectMessage(talkInfoArr, ref selectTalkInfo, _seId);
        }

        /// <summary>
        /// Builds the choices from plain strings rather than table ids. IdList is left empty
        /// because no ids exist.
        /// </summary>
        public void ShowCommonSelectMessage(string[] _messages, int _seId)
        {
            if (uiCommonSelectBalloon == null)
            {
                return;
            }
            CloseMessage();
            int idArrLen = _messages.Length;
            SelectTalkInfo selectTalkInfo = new SelectTalkInfo();
            // An empty array rather than null, so code reading IdList gets a length of 0.
            selectTalkInfo.IdList = new ushort[0];
            selectTalkInfo.nowNum = 0;
            selectTalkInfo.numMax = (byte)(_messages.Length);
            selectTalkInfo.toFeed.isFlg = false;
            List<TalkInfo> talkInfoArr = new List<TalkInfo>();
            for (int idx = 0; idx < idArrLen; idx++)
            {
                // Only message is filled, with a single page. Name, page count and motion keep the
                // TalkInfo defaults, unlike entries built by SearchMessage.
                TalkInfo messageInfo;
                messageInfo = new TalkInfo();

                messageInfo.message = new string[1];
                messageInfo.message[0] = _messages[idx];
                talkInfoArr.Add(messageInfo);
            }
            // 表示
            gameObject.SetActive(true);
            uiCommonSelectBalloon.ShowSelectMessage(talkInfoArr, ref selectTalkInfo, _seId);
        }

        /// <summary>
        /// Registers the handler for choice number no on the common select balloon only. That
        /// balloon is not null-checked.
        /// </summary>
        public void SetSelectDelegate(int no, UiChoicesDelegate.NotFlag function)
        {
            uiCommonSelectBalloon.SetDelegate(no, function);
        }

        /// <summary>
        /// Shows only the first page of the message. An id that is not found gives the default
        /// empty string.
        /// </summary>
        public void OpenQuestionWindow(int id)
        {
            var talkInfo = SearchMessage(id);
            OpenQuestionWindow(talkInfo.message[0]);
        }

        /// <summary>
        /// Does nothing when the question balloon is missing.
        /// </summary>
        public void OpenQuestionWindow(string _message)
        {
            if (uiQuestionBalloon != null)
            {
                uiQuestionBalloon.OpenQuestion(_message);
            }
        }

        /// <summary>
        /// Closes the question balloon only if it is present and showing. This window itself stays
        /// active.
        /// </summary>
        public void CloseCommonWindow()
        {
            if (uiQuestionBalloon != null)
            {
                if (uiQuestionBalloon.IsShowing)
                {
                    uiQuestionBalloon.Close();
                }
            }
        }

        /// <summary>
        /// 今出しているメッセージをすべて閉じる
        /// </summary>
        public void CloseMessage()
        {
            // Closes the current-language face and no-face balloons, the system balloon and the
            // screen balloon. Choice balloons, the question balloon and the name box are
            // untouched, and this GameObject stays active. None of the four balloons is
            // null-checked.
            if (GetMsgBalloon().IsShowing)
            {
                GetMsgBalloon().Close();
            }
            if (GetMsgBalloonNoFace().IsShowing)
            {
                GetMsgBalloonNoFace().Close();
            }
            if (uiSystemBalloon.IsShowing)
            {
                uiSystemBalloon.Close();
            }
            if (uiScreenMsgBolloon.IsShowing)
            {
                uiScreenMsgBolloon.Close();
            }
        }

        /// <summary>
        /// The window is activated even when the balloon is missing. The if relies on Unity's
        /// object-to-bool test, which is false for a null or destroyed component.
        /// </summary>
        public void OpenSystemSelect(string _text, bool _isDouble, UiChoicesDelegate.flags _function, bool _no)
        {
            // 表示
            gameObject.SetActive(true);

            if (uiSystemSelectBalloon)
            {
                uiSystemSelectBalloon.Open(_text, _isDouble, _function, _no);
            }
        }

        /// <summary>
        /// Deactivating the whole window first also hides every other child, not only the system
        /// select balloon.
        /// </summary>
        public void CloseSystemSelect()
        {
            // 非表示
            gameObject.SetActive(false);

            if (uiSystemSelectBalloon)
            {
                uiSystemSelectBalloon.Close();
            }
        }


        /// <summary>
        /// 子のウィンドウを全部見て閉まっているかどうか探しに行って自分もたたむかどうかをここで判定してます
        /// </summary>
        public void ChackMessegeWindow()
        {
            // Looks only at direct children and their own activeSelf flag. An active child keeps
            // the window open.
            foreach (Transform child in transform)
            {
                // 子が開いている
                if (child.gameObject.activeSelf)
                {
                    // Returns at the first open child found, so the window stays active.
                    return;
                }
            }

            // ここまで来たらすべての子が閉じている
            gameObject.SetActive(false);
        }

        /// <summary>
        /// メッセージウィンドウの下の方のマージンを区とる
        /// </summary>
        /// <param name="y"></param>
        public void SetMessageYOffsetTop(float _y)
        {
            // Applies the offset to the current-language pair only. The other language's balloons
            // keep their previous offset.
            if (GetMsgBalloon() == null || GetMsgBalloonNoFace() == null)
            {
                return;
            }

            // 下からの距離を設定
            GetMsgBalloon().SetAnchorYOffsetTop(_y);
            GetMsgBalloonNoFace().SetAnchorYOffsetTop(_y);
        }
        /// <summary>
        /// メッセージウィンドウの上の方のマージンを区とる
        /// </summary>
        /// <param name="y"></param>
        public void SetMessageYOffsetBottom(float _y)
        {
            // Like SetMessageYOffsetTop, this does nothing unless both current-language balloons
            // exist.
            if (GetMsgBalloon() == null || GetMsgBalloonNoFace() == null)
            {
                return;
            }

            // 上からの距離を設定
            GetMsgBalloon().SetAnchorYOffsetBottom(_y);
            GetMsgBalloonNoFace().SetAnchorYOffsetBottom(_y);
        }

        /// <summary>
        /// Activates the window before opening the name box. If the name box is missing, the window
        /// is still left active.
        /// </summary>
        public void OpenInputName(string _baseText, uint _textLimit, string _defaultText,
             UiNameBox.TYPE type)
        {
            // 非アクティブのものは回復させる
            if (gameObject.activeSelf == false)
            {
                // The check is only against this object's activeSelf.
                gameObject.SetActive(true);
            }

            if (uiNameBox != null)
            {
                uiNameBox.Open(_baseText, _textLimit, _defaultText, type);
            }
        }

        /// <summary>
        /// Returns only the first page. The default TalkInfo makes an unknown id return an empty
        /// string.
        /// </summary>
        public string GetMessage(ushort id)
        {
            return SearchMessage(id).message[0];
        }


        /// <summary>
        /// 優先度の高いものからtalk用のデータを検索して返す
        /// ・コンバセ
        /// </summary>
        /// <param name="target"></param>
        /// <param name="progress"></param>
        /// <returns></returns>
        public bool SearchTalkData(TalkInfoSearchType _type, string _charId, int _progress, out string _talkData)
        {
            // Returns whether any match was found. On a miss in the sub-quest path, _talkData can
            // still hold the last event code read rather than an empty string.
            _talkData = string.Empty;

            // データ有り
            bool isFind = false;
            // 最初の1つをみつけたどうか
            bool isBreak = false;

            ///////////////////////////////////////////
            int idx = 0;
            // A single unmanaged buffer of header size is allocated once, reused for every record,
            // and freed after the walk.
            int size = Marshal.SizeOf(typeof(ConversationInfo));
            IntPtr ptr = Marshal.AllocHGlobal(size);
            ConversationInfo pInfo = new ConversationInfo();
            ///////////////////////////////////////////

            byte[] data = null;
            // サブクエ中だったら
            if (EventManager.IsSubEvent)
            {
                data = subEventTextData;
            }
            // 通常会話中,又はショップ会話中だったら
            else if (EventManager.IsNormalConversation || GuiManager.IsShopSpeak)
            {
                data = conversationTextData;
            }
            // 他の時(進行イベント)
            else
            {
                data = mainPathTextData;
            }
            // idx always points at the start of a record. Each header's dataSize must be positive
            // and equal the full record length, or the walk stalls or drifts out of step.
            while (idx < data.Length)
            {
                // The header bytes are copied into the buffer and marshalled into a
                // ConversationInfo. The variable-length fields are then read from data directly.
                Marshal.Copy(data, idx, ptr, size);
                pInfo = (ConversationInfo)Marshal.PtrToStructure(ptr, typeof(ConversationInfo));

                // dataNum starts just past the header, where the name field begins.
                int dataNum = idx + size;

                // キャラ名
                Byte name_len = data[dataNum];
                dataNum += sizeof(Byte);
                // The length byte counts bytes, not characters, of UTF-16 little-endian text. For
                // example, 10 means a 5-character name, and a name is at most 255 bytes.
                string name = Encoding.Unicode.GetString(data, dataNum, name_len);
                dataNum += name_len;

                // 名前が一致した && progressの参照が入っている場合のみ
                if (name == _charId && pInfo.progress != -1)
                {
                    // Marks that the character's run of records has started. From then on, the
                    // first record that does not match ends the loop.
                    if (isBreak == false)
                    {
                        // 出てきた感知(出てきた後に出てきてないというデータがあった場合は調査する必要あり)
                        isBreak = true;
                    }

                    // サブクエ
                    if (EventManager.IsSubEvent)
                    {
                        // イベントコードを取得
                        Byte event_code_len = data[dataNum];
                        dataNum += sizeof(Byte);
                        // The string after the name is read as the record's event code and kept in
                        // _talkData for the comparison.
                        _talkData = Encoding.Unicode.GetString(data, dataNum, event_code_len);

                        // 一致確認
                        if (_talkData == EventManager.subQuestID && pInfo.progress == EventManager.GetSubQuestProgression(_talkData))
                        {
                            // Both conditions must hold: the code equals the current sub-quest,
                            // and the record's progress equals that sub-quest's current
                            // progression. The first such record wins, and its text id is returned
                            // as a string.
                            _talkData = pInfo.textID.ToString();
                            isFind = true;
                            break;
                        }
                    }
                    // 通常会話
                    else
                    {
                        // 進行適合を確認(else入ってる間はif文が通っていた時なのでここはあえてelse ifにはしない)
                        if (_progress >= pInfo.progress)
                        {
                            // Each qualifying record overwrites _talkData, so the last qualifying
                            // record in file order wins. Example: the character's records have
                            // progress 0, 3 and 5, and _progress is 4. The first two qualify in
                            // turn, and the result comes from the record with progress 3.
                            switch (_type)
                            {
                                // ID出力
                                case TalkInfoSearchType.TEXT_ID:
                                    {
                                        // The text id is returned as its decimal string.
                                        _talkData = pInfo.textID.ToString();
                                        break;
                                    }
                                // モーション出力
                                case TalkInfoSearchType.MOTION:
                                    {
                                        // The motion string stored right after the name is
                                        // returned instead of the id.
                                        Byte motion_len = data[dataNum];
                                        dataNum += sizeof(Byte);
                                        string motion_info = Encoding.Unicode.GetString(data, dataNum, motion_len);
                                        _talkData = motion_info;
                                        break;
                                    }
                            }
                            // 出力データを取れた感知
                            if (!isFind)
                            {
                                // Set even for a search type not handled by the switch, in which
                                // case _talkData keeps its previous value.
                                isFind = true;
                            }
                        }
                    }
                }
                // 該当事象分だけ見終わった場合は抜ける
                else if (isBreak)
                {
                    // Relies on all records of a character being stored next to each other.
                    // Records after the run are never read.
                    break;
                }

                // 次のデータを見に行く
                idx += pInfo.dataSize;
            }

            // Frees the header buffer on every normal exit path.
            Marshal.FreeHGlobal(ptr);

            // For normal conversations, true means at least one record with progress at or below
            // _progress was found.
            return isFind;
        }

        /// <summary>
        /// メッセージを検索
        /// </summary>
        /// <param name="id">メッセージID</param>
        /// <returns>取得したメッセージ</returns>
        private TalkInfo SearchMessage(int id)
        {
            // Scans the active table for the first record whose textID equals id. The defaults set
            // below are returned unchanged when no record matches.
            int idx = 0;
            int size = Marshal.SizeOf(typeof(ConversationInfo));
            IntPtr ptr = Marshal.AllocHGlobal(size);
            ConversationInfo pInfo = new ConversationInfo();
            TalkInfo talkInfo = new TalkInfo();
            talkInfo.charaName = string.Empty;
            // A one-element empty message with pageNum 1 lets callers read message[0] even when
            // the id is unknown.
            talkInfo.message = new[] { string.Empty };
            talkInfo.pageNum = 1;
            // Any language other than JP is treated as the English text block.
            bool isJapanese = Common.GetLanguage() == LANGUAGE.JP ? true : false;

            // Table priority: sub-quest first, then normal or shop conversation, then the
            // chapter-dependent main table.
            byte[] data = null;
            // サブクエ中だったら
            if (EventManager.IsSubEvent)
            {
                data = subEventTextData;
            }
            // 通常会話中,又はショップ会話中だったら
            else if (EventManager.IsNormalConversation || GuiManager.IsShopSpeak)
            {
                data = conversationTextData;
            }
            // 他の時(進行イベント)
            else
            {
                data = mainPathTextData;
            }
            // Walks records by their header dataSize until a match or the end of the array.
            while (idx < data.Length)
            {
                // The header is marshalled from every record, matched or not, to get both textID
                // and dataSize.
                Marshal.Copy(data, idx, ptr, size);
                pInfo = (ConversationInfo)Marshal.PtrToStructure(ptr, typeof(ConversationInfo));

                // ID取得
                if ((int)pInfo.textID == id)
                {
                    // Copies the fixed header fields before the variable-length strings are
                    // parsed.
                    talkInfo.id = pInfo.textID;
                    talkInfo.progress = pInfo.progress;
                    talkInfo.faceImageType = pInfo.faceImage;

                    // Record body layout after the header: a name, a motion, a Japanese text
                    // block, then an English text block. Each string is a length byte followed by
                    // that many UTF-16 bytes.
                    int dataNum = idx + size;

                    // キャラ名
                    Byte name_len = data[dataNum];
                    dataNum += sizeof(Byte);
                    string name = Encoding.Unicode.GetString(data, dataNum, name_len);
                    // The raw name is converted to a character index, and that index becomes
                    // eventCharaID. ShowMessage tests it against 0 and the NPC ids.
                    int charId = Common.CharacterIdToIndex(name);
                    CharacterParameter parameter = ParameterManager.GetCharacterParameter(charId);
                    // 表示名が指定されているなら、そちらを優先
                    if (parameter != null)
                    {
                        // The display name from the character parameter takes precedence.
                        // Otherwise the name from Common is used.
                        talkInfo.charaName = parameter.Name;
                    }
                    else
                    {
                        talkInfo.charaName = Common.GetCharacterName(charId);
                    }

                    talkInfo.motionInfo.eventCharaID = charId;
                    dataNum += name_len;

                    // モーション情報
                    Byte motion_len = data[dataNum];
                    dataNum += sizeof(Byte);
                    // The motion string is stored as is in motionInfo and returned to callers of
                    // ShowMessage.
                    talkInfo.motionInfo.motion = Encoding.Unicode.GetString(data, dataNum, motion_len);
                    dataNum += motion_len;

                    if (!isJapanese)
                    {
                        // Skips the whole Japanese block, which assumes conversationDataSize_j is
                        // its exact byte length. Example: two pages of 4 and 6 bytes make 1 +
                        // (1+4) + (1+6) = 13 bytes.
                        dataNum += pInfo.conversationDataSize_j;
                    }

                    // 会話分割数取得
                    byte max_data_num = 0;
                    // The block's first byte is its page count and sets the message array size. A
                    // count of 0 leaves an empty array, so callers that read message[0] need at
                    // least one page.
                    max_data_num = data[dataNum];
                    talkInfo.pageNum = max_data_num;

                    talkInfo.message = new string[max_data_num];

                    dataNum += sizeof(byte);

                    // Each page is a length byte followed by that many UTF-16 bytes, read in
                    // order.
                    for (int i = 0; i < max_data_num; i++)
                    {
                        Byte conversation_data_len = data[dataNum];
                        dataNum += sizeof(Byte);
                        string conversation_data = Encoding.Unicode.GetString(data, dataNum, conversation_data_len);
                        talkInfo.message[i] = conversation_data;
                        dataNum += conversation_data_len;
                    }

                    // Only the first record with the id is used.
                    break;
                }
                else
                {
                    // Only non-matching records advance idx, since a match leaves the loop.
                    idx += pInfo.dataSize;
                }
            }

            // Frees the header buffer whether or not the id was found.
            Marshal.FreeHGlobal(ptr);

            // For an unknown id, the defaults set above are returned.
            return talkInfo;
        }

        /// <summary>
        /// Creates each balloon from its resource in a fixed order, collecting each one through
        /// createdUiObj. The field is cleared before every creation so that a null after the yield
        /// means that creation failed. On any failure the coroutine stops with createdUi still
        /// false.
        /// </summary>
        private IEnumerator CreateUiCoroutine()
        {
            // 暫定処置(これがいつか今のそのエディタ上の状態になることを阻止してくれる)
            string parentName = "UiMessageWindow";

            // オブジェクト作成(ノーフィオブジェクト)
            createdUiObj = null;
            // Creation order: JP face and no-face, English face and no-face, select, system,
            // common select, question, screen, system select, then name box. Both language pairs
            // are built whatever the current language is.
            yield return GameManager.StartIE(CreateUiObjFromResCoroutine(
                                                                    "ui_bal_0001",
                                                                    parentName,
                                                                    null,
                                                                    true,
                                                                    UI_ROOT_TYPE.FRONT));

            if (createdUiObj == null)
            {
                yield break;
            }

            // Each balloon is assigned and initialized as soon as it is created. If a later
            // creation fails, the balloons before it stay assigned and initialized.
            uiMsgBalloon = createdUiObj.gameObject.GetComponent<UiMessageBalloon>();

            // 名前つきメッセージバルーンの初期化
            uiMsgBalloon.Init(this);

            // 作成済みにする
            createdUiObj = null;

            // オブジェクト作成(ノーフィオブジェクト)

            yield return GameManager.StartIE(CreateUiObjFromResCoroutine(
                                                                    "ui_bal_0002",
                                                                    parentName,
                                                                    null,
                                                                    true,
                                                                    UI_ROOT_TYPE.FRONT));

            if (createdUiObj == null)
            {
                yield break;
            }

            uiMsgBalloonNoFace = createdUiObj.gameObject.GetComponent<UiMessageBalloon>();

            // 名前なしメッセージバルーンの初期化
            uiMsgBalloonNoFace.Init(this);

            // 作成済みにする
            createdUiObj = null;

            // English balloons, so that either language finds its balloons
            yield return GameManager.StartIE(CreateUiObjFromResCoroutine(
                                                                    "ui_bal_0001_en",
                                                                    parentName,
                                                                    null,
                                                                    true,
                                                                    UI_ROOT_TYPE.FRONT));

            if (createdUiObj == null)
            {
                yield break;
            }

            // Unlike InitializeCoroutine's in-place branch, the English pair is created after the
            // JP pair here.
            uiMsgBalloon_en = createdUiObj.gameObject.GetComponent<UiMessageBalloon>();
            uiMsgBalloon_en.Init(this);
            createdUiObj = null;

            yield return GameManager.StartIE(CreateUiObjFromResCoroutine(
                                                                    "ui_bal_0002_en",
                                                                    parentName,
                                                                    null,
                                                                    true,
                                                                    UI_ROOT_TYPE.FRONT));

            if (createdUiObj == null)
            {
                yield break;
            }

            uiMsgBalloonNoFace_en = createdUiObj.gameObject.GetComponent<UiMessageBalloon>();
            uiMsgBalloonNoFace_en.Init(this);
            createdUiObj = null;


            // オブジェクト作成(ノーフィオブジェクト)
            yield return GameManager.StartIE(CreateUiObjFromResCoroutine(
                                                                    "ui_bal_0003",
                                                                    parentName,
                                                                    null,
                                                                    true,
                                                                    UI_ROOT_TYPE.FRONT));

            if (createdUiObj == null)
            {
                yield break;
            }

            // createdUiObj is cleared before Initialize here, which does not matter because
            // Initialize takes the balloon, not the field.
            uiSelectBalloon = createdUiObj.gameObject.GetComponent<UiSelectBalloon>();

            // 作成済みにする
            createdUiObj = null;

            // 選択肢の初期化
            uiSelectBalloon.Initialize(this);


            // オブジェクト作成(ノーフィオブジェクト)
            createdUiObj = null;
            yield return GameManager.StartIE(CreateUiObjFromResCoroutine(
                                                                    "ui_sys_0002",
                                                                    parentName,
                                                                    null,
                                                                    true,
                                                                    UI_ROOT_TYPE.FRONT));

            if (createdUiObj == null)
            {
                yield break;
            }

            uiSystemBalloon = createdUiObj.gameObject.GetComponent<UiMessageBalloon>();

            // 作成済みにする
            createdUiObj = null;

            // The extra clear below this Init is repeated before the next creation as well. Both
            // leave the field null, as the failure test after the next yield requires.
            uiSystemBalloon.Init(this);

            // 作成済みにする
            createdUiObj = null;
            yield return GameManager.StartIE(CreateUiObjFromResCoroutine(
                                                                    "ui_sys_0005",
                                                                    parentName,
                                                                    null,
                                                                    true,
                                                                    UI_ROOT_TYPE.FRONT));

            if (createdUiObj == null)
            {
                yield break;
            }

            uiCommonSelectBalloon = createdUiObj.gameObject.GetComponent<UiSelectBalloon>();
            createdUiObj = null;
            // Initialized with this window like the other select balloon, so it can report back to
            // it.
            uiCommonSelectBalloon.Initialize(this);

            // 作成済みにする
            createdUiObj = null;
            yield return GameManager.StartIE(CreateUiObjFromResCoroutine(
                                                                    "ui_sys_0007",
                                                                    parentName,
                                                                    null,
                                                                    true,
                                                                    UI_ROOT_TYPE.FRONT));

            if (createdUiObj == null)
            {
                yield break;
            }

            uiQuestionBalloon = createdUiObj.gameObject.GetComponent<UiCommonBalloon>();

            // Only the question balloon is null-checked before Init. A prefab without
            // UiCommonBalloon is kept as a null field rather than stopping the sequence.
            if (uiQuestionBalloon != null)
            {
                uiQuestionBalloon.Init(this);
            }

            createdUiObj = null;

            // 作成済みにする
            createdUiObj = null;
            yield return GameManager.StartIE(CreateUiObjFromResCoroutine(
                                                                    "ui_sys_0008",
                                                                    parentName,
                                                                    null,
                                                                    true,
                                                                    UI_ROOT_TYPE.FRONT));

            if (createdUiObj == null)
            {
                yield break;
            }

            uiScreenMsgBolloon = createdUiObj.gameObject.GetComponent<UiMessageBalloon>();

            createdUiObj = null;

            // Initialized after the field is cleared, and then cleared again before the next
            // creation.
            uiScreenMsgBolloon.Init(this);

            // 作成済みにする
            createdUiObj = null;
            yield return GameManager.StartIE(CreateUiObjFromResCoroutine(
                                                                    "ui_sys_0009",
                                                                    parentName,
                                                                    null,
                                                                    true,
                                                                    UI_ROOT_TYPE.FRONT));

            if (createdUiObj == null)
            {
                yield break;
            }

            uiSystemSelectBalloon = createdUiObj.gameObject.GetComponent<UiSystemSelectBallon>();

            createdUiObj = null;

            // Initialized without an owner, matching InitializeCoroutine.
            uiSystemSelectBalloon.Init();

            // 作成済みにする
            createdUiObj = null;

            // オブジェクト作成(ノーフィオブジェクト)
            yield return GameManager.StartIE(CreateUiObjFromResCoroutine(
                                                                    "ui_namebox_0001",
                                                                    parentName,
                                                                    null,
                                                                    true,
                                                                    UI_ROOT_TYPE.FRONT));

            if (createdUiObj == null)
            {
                yield break;
            }

            uiNameBox = createdUiObj.gameObject.GetComponent<UiNameBox>();

            // 名前入力ボックス
            uiNameBox.Initialize(this);

            // 作成済みにする
            createdUiObj = null;

            // Set only after every creation has succeeded, which releases the wait loop in
            // InitializeCoroutine.
            createdUi = true;
        }
    }
}
