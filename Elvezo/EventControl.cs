/*
 * Runs scripted game events written in Lua through NLua and gives the scripts the engine calls
 * they need to drive a scene. DoEventCoroutine resolves an event file under the streaming assets
 * folder and stores it in the Lua state as Func. It then runs the shared do_coroutine script and
 * calls that script's DoCoroutine over and over. Each returned number sets the next wait: positive
 * means seconds, zero means wait until WaitStateCheck finds nothing busy, and negative ends the
 * event. Public methods named in METHODS_TO_LUA are registered as Lua globals. Through them a
 * script moves characters, the camera and effects, shows messages, and picks which conditions to
 * wait on by setting bits in coroutineWait with SetCoroutineWait. The characters, effects and
 * pending work those calls record are polled during zero-waits and cleaned up once the script
 * ends, and StartEvent can queue a follow-up event that starts after that cleanup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;

using System.Runtime.InteropServices;
using UnityEngine;

using NLua;

namespace Elvezo
{
    /// <summary>
    /// Unity runs Start and every coroutine this class starts on this component, including the main
    /// event loop. Deactivating or destroying its GameObject stops the running event along with any
    /// helper coroutines it launched.
    /// </summary>
    public class EventControl : PauseMonoBehaviour
    {
        #region Constants
        /// <summary>
        /// Folder appended to Application.streamingAssetsPath by GetLuaFilePath; sub-folders chosen
        /// by file-name prefix are added after it.
        /// </summary>
        private const string LUA_DIRECTORY_NAME = "/data/event/";
        /// <summary>
        /// Suffix added to any event or helper name that lacks it, so scripts and callers may give
        /// names with or without it.
        /// </summary>
        private const string LUA_EXT_NAME = ".lua.out";
        /// <summary>
        /// Helper script run after the event file has been stored as Func; it must define the
        /// global DoCoroutine that DoEventCoroutine calls each step. It matches none of the
        /// prefixes in GetLuaFilePath, so it sits directly in the event folder.
        /// </summary>
        private const string DO_COROUTINE_FILE_NAME = "do_coroutine";
        #endregion

        #region Enum
        /// <summary>
        /// 式森センサー。コルーチンを全員まとめて待つ用の変数
        /// </summary>
        [System.FlagsAttribute]
        public enum CoroutineWait
        {
            /// <summary>
            /// Bit values that scripts pass to SetCoroutineWait as plain integers, such as 2 for
            /// MOVE_CHARA or 256 for MESSAGE. ALL_WAIT is special there: passing exactly 1 sets
            /// every bit. Each bit has a matching Is property and a check in WaitStateCheck.
            /// </summary>
            ALL_WAIT = (1 << 0),    //!< 全てまち
            MOVE_CHARA = (1 << 1),  //!< キャラを動かす
            MOVE_CAMERA = (1 << 2), //!< カメラを動かす
            MOVE_EFFECT = (1 << 3), //!< エフェクトを動かす
            SPIN_CHARA = (1 << 4),  //!< キャラを回転させる
            LOOKAT = (1 << 5),  //!< 見る
            FADING_ALPHA = (1 << 6),    //!< アルファ値のフェード
            FADING_EFFECT = (1 << 7),   //!< エフェクトのフェード
            MESSAGE = (1 << 8),     //!< メッセージ表示
            MESSAGE_SELECT = (1 << 9),  //!< 選択メッセージ表示
            INPUT = (1 << 10),  //!< 入力
            BATTLE_END = (1 << 11), //!< バトル終了
            FADE = (1 << 12),   //!< フェード
            CHANGING_SCENE = (1 << 13), //!< シーン切り替え
            CAMERA_ZOOM = (1 << 14), //!< カメラのズーム
            MESSAGE_CLOSE = (1 << 15),  //!< メッセージウィンドウを閉じる
            SHOP_CLOSE = (1 << 16), //!< ショップを閉じる
            SPIN_CAMERA = (1 << 17), //!< カメラを回転させる
            MOVE_CAMERA_AIMOFFSET = (1 << 18), //!< カメラのAIMオフセットを移動
            LOAD_RESOURCE = (1 << 19), //!< リソースのロード
            OPENING_MAP = (1 << 20), //!< マップを開く
            ENDING_MAP = (1 << 21), //!< マップを閉じる
            CAMP_CLOSE = (1 << 22), //!< キャンプを閉じる
        };

        #endregion

        #region Fields
        /// <summary>
        /// One Lua state lives as long as this component. Functions are registered into it once,
        /// and every event file, helper script and constant file runs in it, so globals such as
        /// Func persist from one event to the next.
        /// </summary>
        private readonly NLua.Lua lua = new NLua.Lua();
        /// <summary>
        /// True only while CoroutineGetInput is waiting for its button; WaitStateCheck holds a
        /// zero-wait on it only when the INPUT bit is set.
        /// </summary>
        private bool isInput = false;
        /// <summary>
        /// Guards LuaRegisterFunction so the reflection registration runs once per component even
        /// though both Start and each DoEventCoroutine call it.
        /// </summary>
        private bool registered = false;

        /// <summary>
        /// When true, EventManager.EndEvent is reported after an event finishes, but not after a
        /// run that hands over to a chained event.
        /// </summary>
        public bool isEventCheck = true;
        /// <summary>
        /// Name of the event to run; DoEventCoroutine writes it back with the suffix added and
        /// swaps it with nextFileName during cleanup, so its value after a run depends on whether
        /// StartEvent was called.
        /// </summary>
        public string eventFileName;
        /// <summary>
        /// Returned to scripts by GetCharacterID, converted there when it holds a nonzero numeric
        /// index.
        /// </summary>
        public string eventCharaId;
        /// <summary>
        /// Makes Start run the event immediately instead of only registering the Lua functions.
        /// </summary>
        public bool runOnAwake = false;

        /// <summary>
        /// Set by StartEvent to queue a follow-up event; during cleanup it trades places with
        /// eventFileName, as traced in DoEventCoroutine.
        /// </summary>
        private string nextFileName = null;
        /// <summary>
        /// Constant file queued by LoadConstFile; WaitStateCheck runs it during the next zero-wait
        /// and clears it.
        /// </summary>
        private string constFileName = null;

        /// <summary>
        /// Objects a script has moved, spun, faded or animated through this class. WaitStateCheck
        /// polls them during zero-waits and drops null entries. The end-of-event cleanup moves
        /// their override clips to the field category, calls EndEventInitialize on each and empties
        /// the list. Each add assigns SafeAdd's returned list back to this field.
        /// </summary>
        private List<BaseObject> eventCharacter = new List<BaseObject>();
        /// <summary>
        /// Characters created by AppearanceCharacterCoroutine for this event.
        /// AddEventCharacterClear later destroys them and unloads their resources, after
        /// ExitingCharacter has faded them out.
        /// </summary>
        private List<BaseCharacter> addEventCharacter = new List<BaseCharacter>();
        /// <summary>
        /// Hash codes returned by the PlayEffect methods and used as effect handles. WaitStateCheck
        /// polls them for movement and fades, and the end-of-event cleanup destroys the finished
        /// ones or hands them to the field category.
        /// </summary>
        private List<int> effectHashList = new List<int>();
        /// <summary>
        /// Number of AppearanceCharacter requests still creating their character; WaitStateCheck
        /// holds every zero-wait while it is above zero, whatever bits are set.
        /// </summary>
        private int doingAppearanceCharaCount = 0;
        private int changeNameCharaID = 0;
        #endregion

        #region Coroutine Fields
        /// <summary>
        /// Bit set of CoroutineWait values chosen by the script; bits accumulate over
        /// SetCoroutineWait calls until WaitStateCheck finds nothing busy or the event ends, and
        /// both reset it to 0.
        /// </summary>
        private EventControl.CoroutineWait coroutineWait = 0;
        /// <summary>
        /// Each of these properties tests a single CoroutineWait bit in coroutineWait;
        /// WaitStateCheck reads them to decide which conditions to check.
        /// </summary>
        public bool IsMoveChara { get { return (coroutineWait & EventControl.CoroutineWait.MOVE_CHARA) != 0; } }
        public bool IsMoveCamera{ get { return (coroutineWait & EventControl.CoroutineWait.MOVE_CAMERA) != 0; } }
        public bool IsSpinCamera { get { return (coroutineWait & EventControl.CoroutineWait.SPIN_CAMERA) != 0; } }
        public bool IsMoveEffect { get { return (coroutineWait & EventControl.CoroutineWait.MOVE_EFFECT) != 0; } }
        public bool IsSpinChara { get { return (coroutineWait & EventControl.CoroutineWait.SPIN_CHARA) != 0; } }
        public bool IsLookAt { get { return (coroutineWait & EventControl.CoroutineWait.LOOKAT) != 0; } }
        public bool IsFadingAlpha{ get { return (coroutineWait & EventControl.CoroutineWait.FADING_ALPHA) != 0; } }
        public bool IsFadingEffect{ get { return (coroutineWait & EventControl.CoroutineWait.FADING_EFFECT) != 0; } }
        public bool IsMessage{ get { return (coroutineWait & EventControl.CoroutineWait.MESSAGE) != 0; } }
        public bool IsMessageSelect { get { return (coroutineWait & EventControl.CoroutineWait.MESSAGE_SELECT) != 0; } }
        public bool IsInput { get { return (coroutineWait & EventControl.CoroutineWait.INPUT) != 0; } }
        public bool IsBattleEnd { get { return (coroutineWait & EventControl.CoroutineWait.BATTLE_END) != 0; } }
        public bool IsFading { get { return (coroutineWait & EventControl.CoroutineWait.FADE) != 0; } }
        public bool IsChangeingScene { get { return (coroutineWait & EventControl.CoroutineWait.CHANGING_SCENE) != 0; } }
        public bool IsCameraZoom { get { return (coroutineWait & EventControl.CoroutineWait.CAMERA_ZOOM) != 0; } }
        public bool IsCloseMessage { get { return (coroutineWait & EventControl.CoroutineWait.MESSAGE_CLOSE) != 0; } }
        public bool IsCloseShop { get { return (coroutineWait & EventControl.CoroutineWait.SHOP_CLOSE) != 0; } }
        public bool IsMoveCameraAimOffset { get { return (coroutineWait & EventControl.CoroutineWait.MOVE_CAMERA_AIMOFFSET) != 0; } }
        public bool IsLoadResource { get { return (coroutineWait & EventControl.CoroutineWait.LOAD_RESOURCE) != 0; } }
        public bool IsOpeningMap { get { return (coroutineWait & EventControl.CoroutineWait.OPENING_MAP) != 0; } }
        public bool IsEndingMap { get { return (coroutineWait & EventControl.CoroutineWait.ENDING_MAP) != 0; } }
        public bool IsCloseCamp { get { return (coroutineWait & EventControl.CoroutineWait.CAMP_CLOSE) != 0; } }
        /// <summary>
        /// True from the moment the event file is found to exist until the script's step loop ends,
        /// so it does not cover the cleanup that follows.
        /// </summary>
        public bool running { get; private set; }
        /// <summary>
        /// Cleared when an event is started and set by StartEvent; cleanup reads it together with
        /// nextFileName to decide whether to chain another event.
        /// </summary>
        public bool eventEnd { get; private set; }
        #endregion

        #region Methods
        /// <summary>
        /// Unity calls this once. With runOnAwake the event starts at once and registers functions
        /// itself; otherwise registration happens here so the Lua state is ready before a later
        /// DoEvent or EventStart.
        /// </summary>
        void Start()
        {
            if (runOnAwake == true)
            {
                DoEvent();
            }
            else
            {
                LuaRegisterFunction();
            }
        }

        /// <summary>
        /// Starts the event without giving the caller a handle; use EventStart from a coroutine
        /// that has to wait for the event to finish.
        /// </summary>
        public void DoEvent()
        {
            eventEnd = false;
            StartCoroutine(DoEventCoroutine());
        }

        /// <summary>
        /// Lets a caller yield on the whole event, cleanup included, because the nested
        /// StartCoroutine completes only when DoEventCoroutine does.
        /// </summary>
        public IEnumerator EventStart()
        {
            eventEnd = false;
            yield return StartCoroutine(DoEventCoroutine());
        }

        /// <summary>
        /// Luaファイルを読み込む直前
        /// </summary>
        void LuaRegisterFunction()
        {
            // Registers every name in METHODS_TO_LUA as a Lua global bound to this instance,
            // looked up by reflection with GetMethod, so each listed name must match exactly one
            // public method of this class. LoadCLRPackage also lets scripts import .NET types.
            if( registered == false )
            {
                for (int i = 0; i < METHODS_TO_LUA.Length; ++i)
                {
                    string name = METHODS_TO_LUA[i];
                    lua.RegisterFunction(name, this, this.GetType().GetMethod(name));
                }
                lua.LoadCLRPackage();
                registered = true;
            }
        }
        /// <summary>
        /// Luaファイルの存在チェック
        /// </summary>
        /// <returns>The exists file.</returns>
        /// <param name="fileName">File name.</param>
        public bool IsExistsFile( string fileName )
        {
            // Works out whether the event file exists without running it; for example, "EVT_010"
            // becomes "EVT_010.lua.out" and resolves to the current chapter's folder through
            // GetLuaFilePath.
            string luaFileName = (fileName.EndsWith(LUA_EXT_NAME)) ? (fileName) : (fileName + LUA_EXT_NAME);
            string doCoroutineFilePath = GetLuaFilePath(DO_COROUTINE_FILE_NAME);
            string eventFilePath = GetLuaFilePath(luaFileName);

            if(!File.Exists(eventFilePath))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Main event loop, one Unity coroutine per event run; the steps below set up the Lua
        /// state, drive the script one yield at a time, then clean up and possibly chain the next
        /// event.
        /// </summary>
        public IEnumerator DoEventCoroutine()
        {
            // A missing name ends the coroutine before running is set, so no cleanup runs and
            // EventManager.EndEvent is not reported.
            if (string.IsNullOrEmpty(eventFileName))
            {
                yield break;
            }
            // The suffixed name is written back into the field, so the file-name swap during
            // cleanup stores the full name.
            eventFileName = (eventFileName.EndsWith(LUA_EXT_NAME)) ? (eventFileName) : (eventFileName + LUA_EXT_NAME);
            string doCoroutineFilePath = GetLuaFilePath(DO_COROUTINE_FILE_NAME);
            string eventFilePath = GetLuaFilePath(eventFileName);

            // A file that does not exist also ends quietly with no cleanup and no end report.
            if(!File.Exists(eventFilePath))
            {
                yield break;
            }
            running = true;

            // Needed here because DoEvent may be called without Start having registered the
            // functions; the registered flag makes repeat calls cheap.
            LuaRegisterFunction();

            // Holds the script until the field party has finished being created, so calls that
            // look up party characters find them.
            while(FieldPartyManager.IsCreatePartyMemberNow() == true)
            {
                yield return 0;
            }

            // LoadFile compiles the event file without running it; it is stored as the global Func
            // before the helper runs, so the helper can refer to it.
            LuaFunction eventFunc = lua.LoadFile(eventFilePath);
            lua["Func"] = eventFunc;
            lua.DoFile(doCoroutineFilePath);

            // The loop below expects DoCoroutine to return a number on every call and routes each
            // one to one of three waits.
            LuaFunction func = lua.GetFunction("DoCoroutine");
            while (true)
            {
                // Each call runs the script up to its next yield. For example, a return of 2 waits
                // two seconds, 0 waits on WaitStateCheck, and -1 ends the loop.
                object[] returns = func.Call();    // lua側でyieldしている。returnsの単位は秒
                float waitTime = Convert.ToSingle(returns[0]);
                // Positive values are seconds counted with Time.deltaTime, and time only advances
                // while the EVENT pause flag is clear. A 1.5 returned at 60 frames per second
                // takes about 90 unpaused frames.
                if (0 < waitTime)
                {
                    float timeCount = 0.0f;
                    while (timeCount < waitTime)    // タイマー制御。waitTimeだけevent側から来ているので秒であることは呼び出し側で制御する
                    {
                        if (!Pauser.CheckPauseFlag(PAUSE_FLAG.EVENT))
                        {
                            timeCount += Time.deltaTime;
                        }
                        yield return 0;
                    }
                }
                else if (OtherExtention.SafeEquals(waitTime, 0.0f))
                {
                    // Zero means wait on conditions: WaitStateCheck runs once per frame until it
                    // returns false, and that check also clears coroutineWait or runs a queued
                    // constant file.
                    while (true)
                    {
                        bool wait = WaitStateCheck(lua);
                        if (wait == true)
                        {
                            yield return 0;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                else
                {
                    // Only a negative value reaches this branch, and it is the only way out of the
                    // step loop.
                    break;  // waitTimeが0未満のときlua側でyieldをさせないように工夫してあるので、コルーチン終了タイプ
                }
            }
            // Cleared before cleanup starts, so running no longer reports true while resources are
            // released.
            running = false;

            // Drops any wait bits the script left set, so the next event starts with none.
            coroutineWait = 0;

            // Effects are looked up by their stored hash; entries EffectManager no longer knows
            // are skipped.
            for (int i=0; i<effectHashList.Count; ++i)
            {
                EffectManager.EffectInfo effectInfo = EffectManager.GetEffectInfo(effectHashList[i]);
                if (effectInfo == null)
                {
                    continue;
                }

                EffectUnit effectUnit = effectInfo.effectUnit;
                // Effects that have stopped or are fully transparent are destroyed now; the rest
                // keep playing after the event and are moved to the field category so the
                // event-category unload below does not release them.
                if (effectUnit.IsPlaying == false || effectUnit.Alpha == 0.0f)
                {
                    EffectManager.DestroyEffect(effectUnit);
                }
                else    // フィールドのリソースで管理
                {
                    // Unity adds "(Clone)" to names of instantiated objects; it is stripped so the
                    // name matches the resource key used by ResourceManager.
                    string effectName = effectUnit.name.Replace("(Clone)", string.Empty);
                    ResourceManager.AddCategory(effectName, ResourceManager.loadCategory.loadCategoryField);
                }
            }
            effectHashList.Clear();
            
            // イベント中でされたキャラのアニメーションクリップをフィールドアニメーションにする
            {
                // Clips in the s_override_01 and s_override_02 slots of each tracked character are
                // moved to the field category, so the event-category unload below does not release
                // animations a character is still using.
                for (int i=0; i<eventCharacter.Count; ++i)
                {
                    Animator animator = eventCharacter[i].animator;
                    AnimOverrideControl animOverrideCtrl = eventCharacter[i].animOverrideCtrl;

                    AnimationClip clip = animOverrideCtrl.overrideController["s_override_01"];
                    if (clip != null)
                    {
                        string animationName = clip.name;
                        string filePath = Common.GetAnimationClipFilePath(animator, animationName);
                        ResourceManager.AddCategory(filePath, ResourceManager.loadCategory.loadCategoryField);
                    }

                    clip = animOverrideCtrl.overrideController["s_override_02"];
                    if (clip != null)
                    {
                        string animationName = clip.name;
                        string filePath = Common.GetAnimationClipFilePath(animator, animationName);
                        ResourceManager.AddCategory(filePath, ResourceManager.loadCategory.loadCategoryField);
                    }
                }
            }

            // Releases whatever the event loaded under the event category, and the SE_EVENT cue
            // sheet filled by LoadResourceSE.
            ResourceManager.UnLoadResource(ResourceManager.loadCategory.loadCategoryEvent, false);
            SoundManager.RemoveCueSheet("SE_EVENT");

            // end呼び出しで再度次のイベントを呼び出すか(先につけないとendが定義されていない時に呼ばれない)
            bool startNext = false;
            // Chaining needs StartEvent to have been called with a non-empty name. For example, if
            // EVT_010.lua.out calls StartEvent("EVT_011"), eventFileName becomes "EVT_011" and
            // nextFileName keeps "EVT_010.lua.out".
            if(eventEnd == true && !OtherExtention.IsNullOrEmpty( nextFileName ))
            {
                string previousFile = eventFileName;
                eventFileName = nextFileName;
                nextFileName = previousFile;
                // DoEvent clears this again, but it is cleared here too so the flag is already
                // false before DoEvent runs.
                eventEnd = false;
                // The chained event is started only after this one has cleaned up eventCharacter,
                // which the two events share.
                startNext = true;
            }
            else
            {
                // もう一度おなじファイルが呼ばれたかキャッシュ
                eventFileName = nextFileName;
                // With no chain, the stored name moves back into eventFileName. After a first
                // event this sets it to null, so a later DoEvent exits early until a name is
                // assigned; after a chained run, the earlier file's name returns.
                nextFileName = null;
            }

            // Null entries are skipped because tracked objects may already be destroyed; the list
            // is emptied before a chained event can start adding to it.
            for (int i = 0; i < eventCharacter.Count; i++) {
                if(eventCharacter[i] == null)
                    continue;
                
                eventCharacter[i].EndEventInitialize();
            }
            eventCharacter.Clear();
            // Restores both message offsets to -5 in case the script changed them with
            // SetMessageYOffsetTop or SetMessageYOffsetBottom.
            GuiManager.SetMessageYOffsetTop(-5f);
            GuiManager.SetMessageYOffsetBottom(-5f);
            if (startNext == true)
            {
                // The chained event runs as a new coroutine; Unity runs it up to its first yield
                // during this call, and this coroutine then continues to load the chapter text.
                DoEvent();
            }
            // Waits for ParameterManager.LoadChapterText, run through GameManager.StartIE, before
            // the end is reported.
            yield return GameManager.StartIE(ParameterManager.LoadChapterText());

            // A run that handed over to a chained event does not report the end; the final run in
            // the chain does, if isEventCheck is set.
            if( isEventCheck == true && startNext == false )
            {
                EventManager.EndEvent();
            }
        }

        /// <summary>
        /// Maps a script name to a full path under the streaming assets event folder, adding the
        /// suffix when it is missing. Null or empty input returns null.
        /// </summary>
        private string GetLuaFilePath( string luaFileName )
        {
            if ( OtherExtention.IsNullOrEmpty(luaFileName) )
            {
                return null;
            }
            if (!luaFileName.EndsWith(LUA_EXT_NAME))
            {
                luaFileName += LUA_EXT_NAME;
            }

            // Files starting with "EVT_" live in a folder for the current chapter, for example "C"
            // + GetChapterNumber() + "/EVT_010.lua.out".
            if (luaFileName.IndexOf("EVT_") == 0) {
                luaFileName = "C" + Common.GetChapterNumber() + "/" + luaFileName;
            }
            else if(luaFileName.IndexOf("SQEVT_") == 0) {
                // The three characters after "SQEVT_" name the sub-quest folder: "SQEVT_012_a"
                // resolves to "SQ/012/SQEVT_012_a.lua.out". Names shorter than the prefix plus
                // three characters make Substring throw ArgumentOutOfRangeException.
                string subQuestNum = luaFileName.Substring("SQEVT_".Length, 3);    // 001
                luaFileName = "SQ/" + subQuestNum + "/" + luaFileName;
            }
            else if(luaFileName.IndexOf("BC_") == 0) {
                // Names with the "BC_" prefix go into the BC folder; any other name, including
                // do_coroutine, stays directly in the event folder.
                luaFileName = "BC/" + luaFileName;
            }
            return Application.streamingAssetsPath + LUA_DIRECTORY_NAME + luaFileName;
        }



        /// <summary>
        /// Returns true to keep a zero-wait going for one more frame. The order of checks matters:
        /// the pause flag comes first, then a queued constant file, then conditions that always
        /// block, then the ones gated by coroutineWait bits.
        /// </summary>
        private bool WaitStateCheck(Lua lua)
        {
            // While the EVENT pause flag is set, the zero-wait holds; the timed wait in
            // DoEventCoroutine instead stops counting time.
            if (Pauser.CheckPauseFlag(PAUSE_FLAG.EVENT) == true)
            {
                return true;
            }

            // A queued constant file runs in the shared Lua state and ends this wait at once. That
            // return skips the remaining checks and leaves coroutineWait as it was, so its bits
            // carry into the next zero-wait.
            if (!OtherExtention.IsNullOrEmpty(constFileName))
            {
                lua.DoFile(GetLuaFilePath(constFileName)); ;
                constFileName = null;
                return false;
            }

            // パーティメニューが開いてたら
            if( GuiManager.IsPartyInOutShowing == true )
            {
                return true;
            }

            // エフェクト値取得
            for( int i=0; i<effectHashList.Count; ++i )
            {
                // Each stored effect is tested for movement and for fading separately, and only
                // for the bits the script set.
                if( IsMoveEffect == true )
                {
                    if( EffectManager.IsMovingEffect( effectHashList[i] ) == true )
                    {
                        return true;
                    }
                }
                if( IsFadingEffect == true )
                {
                    if( EffectManager.IsFadingEffect( effectHashList[i] ) == true )
                    {
                        return true;
                    }
                }
            }

            // イベントキャラ値取得
            // for させながらremove indexがずれるのでここは敢えてforを使ってこのままのコードにしておく
            for (int i=0; i<eventCharacter.Count; ++i)
            {
                BaseObject baseObj = eventCharacter[i];
                // Destroyed entries are removed while the loop runs, and the index is stepped back
                // so the next element is not skipped.
                if (baseObj == null)
                {
                    eventCharacter.Remove(baseObj);
                    --i;
                    continue;
                }
                // Moving, spinning, look-at and alpha fades are each checked only when their bit
                // is set; a character that is playing an animation blocks regardless of bits.
                if (IsMoveChara == true)
                {
                    if (baseObj.movingTransCtrl.moving == true)
                    {
                        return true;
                    }
                }

                if (IsSpinChara == true)
                {
                    if (baseObj.movingTransCtrl.spinning == true)
                    {
                        return true;
                    }
                }

                if (IsLookAt == true)
                {
                    if (baseObj.IsLookAt() == true)
                    {
                        return true;
                    }
                }

                if (IsFadingAlpha == true)
                {
                    if (baseObj.IsAlphaFading() == true)
                    {
                        return true;
                    }
                }
                if (baseObj.isAnimation == true)
                {
                    return true;
                }
            }

            // Characters still being created by AppearanceCharacter, and a running object
            // relocation, block regardless of bits.
            if( doingAppearanceCharaCount > 0)
            {
                return true;
            }
            if (ObjectPlacementManager.IsDuring == true)
            {
                return true;
            }
            // The remaining checks each block only when their coroutineWait bit is set and the
            // related GUI, camera, scene, battle, input or loading state is still active.
            if( IsMessage == true )
            {
                if (GuiManager.IsWaitingMessage == true)
                {
                    return true;
                }
            }
            if( IsMessageSelect == true )
            {
                if( GuiManager.IsShowingSelectMessage == true )
                {
                    return true;
                }
            }
            if (IsCloseMessage == true)
            {
                if (GuiManager.IsShowingMessageWindow == true)
                {
                    return true;
                }
            }
            if( IsCloseShop == true )
            {
                if( UiShopManager.IsShowing == true || GuiManager.IsShopSpeak == true )
                {
                    return true;
                }
            }
            if( IsCloseCamp == true )
            {
                if( UiCampManager.IsShowing == true )
                {
                    return true;
                }
            }
            if( IsChangeingScene == true )
            {
                if( SceneManager.IsChangingScene == true )
                {
                    return true;
                }
            }
            // With BATTLE_END set, the wait lasts for as long as the game state stays BATTLE.
            if( IsBattleEnd == true )
            {
                if( GameManager.NowGameState == GAME_STATE.BATTLE )
                {
                    return true;
                }
            }
            if( IsSpinCamera == true )
            {
                if( MainCameraControl.IsSpinning == true )
                {
                    return true;
                }
            }
            if( IsMoveCamera == true )
            {
                if( MainCameraControl.IsMove == true )
                {
                    return true;
                }
            }
            if( IsMoveCameraAimOffset == true )
            {
                if( MainCameraControl.IsUpdateAim == true )
                {
                    return true;
                }
            }
            if( IsCameraZoom == true )
            {
                if( MainCameraControl.IsZoom == true )
                {
                    return true;
                }
            }
            if( IsFading == true )
            {
                if( GuiManager.Fading == true )
                {
                    return true;
                }
            }
            // isInput belongs to this component and is only true while CoroutineGetInput is
            // waiting.
            if( IsInput == true )
            {
                if( this.isInput == true )
                {
                    return true;
                }
            }
            if(IsLoadResource == true)
            {
                if(ResourceManager.IsResourceLoadingWithoutBackground() == true)
                {
                    return true;
                }
            }
            if(IsOpeningMap == true )
            {
                if(GuiManager.IsOpeningMap == true)
                {
                    return true;
                }
            }
            if(IsEndingMap == true )
            {
                if(GuiManager.IsShowMap == true)
                {
                    return true;
                }
            }
            // 入力した名前決定ウィンドウが開いてたら
            if (GuiManager.IsInputName == true)
            {
                return true;
            }

            // Bits are cleared once nothing blocks, so each zero-wait needs its bits set again by
            // SetCoroutineWait.
            coroutineWait = 0;

            return false;
        }

        /// <summary>
        /// 今回使ったEvent用キャラクターの全般を破棄
        /// </summary>
        private void AddEventCharacterClear()
        {
            // Each added character is first dropped from eventCharacter so later polling and
            // cleanup never touch it, then its cue sheet, materials, GameObject and resource are
            // released.
            for (int i = 0; i < addEventCharacter.Count; i++)
            {
                eventCharacter.Remove(addEventCharacter[i]);

                // The character index comes from the GameObject name; the sound-effect cue sheet
                // is removed only when that index has a CharacterParameter.
                int id = Common.CharacterIdToIndex(addEventCharacter[i].gameObject.name);
                CharacterParameter param = ParameterManager.GetCharacterParameter(id);
                if( param != null )
                {
                    SoundManager.RemoveCueSheet(param.playerParams.se);
                }

                Common.DestroyMaterials(addEventCharacter[i].gameObject);
                // The animator object's name is read before Destroy is requested, because it is
                // the key passed to UnLoadResource after it.
                string objName = addEventCharacter[i].animator.gameObject.name;
                GameObject.Destroy(addEventCharacter[i].gameObject);
                ResourceManager.UnLoadResource(objName, ResourceManager.loadCategory.loadCategoryUnknown);
            }
            addEventCharacter.Clear();
        }

        // キャラクターのコリジョンを切って上に乗ったり当たり判定されないようにする
        private void EnableCollider(GameObject obj, bool enable)
        {
            // Thin wrapper around Common.EnableCollider, used by the fade and visibility methods.
            Common.EnableCollider(obj, enable);
        }

        /// <summary>
        /// オブジェクトの表示切り替え
        /// </summary>
        /// <param name="objName">Object name.</param>
        /// <param name="enable">If set to <c>true</c> enable.</param>
        public void EnableObject( string objName, int enable)
        {
            // Looks the object up by name through BaseObjectManager; an unknown name does nothing.
            BaseObject baseObject = BaseObjectManager.GetBaseObject(objName);
            if( baseObject == null )
            {
                return;
            }

            // Any value above 0 activates the object; 0 or a negative value deactivates it.
            baseObject.gameObject.SetActive(enable>0 ? true: false );
        }

        // ----------------------------------------------------------------
        // Coroutine
        // ----------------------------------------------------------------

        /// <summary>
        /// イベント呼び出しで召喚されたキャラクター退場
        /// </summary>
        /// <returns>The exiting character.</returns>
        /// <param name="fadeTime">Fade time.</param>
        IEnumerator CoroutineExitingCharacter(float fadeTime)
        {
            // Characters are detached from the parent AppearanceCharacterCoroutine gave them, then
            // every added character fades from alpha 1 to 0 over fadeTime.
            for (int i = 0; i < addEventCharacter.Count; i++)
            {
                addEventCharacter[i].transform.parent = null;
                addEventCharacter[i].charaColorChanger.FadeAlpha(1.0f, 0.0f, fadeTime);
            }

            // Polls once per frame until no added character is still fading, then destroys them
            // all together.
            while (true)
            {
                bool fading = false;
                for (int i = 0; i < addEventCharacter.Count; i++)
                {
                    if (addEventCharacter[i].charaColorChanger.alphaFading == true)
                    {
                        fading = true;
                        break;
                    }
                }

                if (fading == true)
                {
                    yield return 0;
                }
                else
                {
                    break;
                }
            }

            AddEventCharacterClear();
        }

        /// <summary>
        /// The placement binary name and current progress are read before anything changes.
        /// Relocation and placement then run with relocationProgression, and the saved progress is
        /// put back.
        /// </summary>
        IEnumerator CoroutineRelocation(int relocationProgression)
        {
            string placementBinary = Common.GetNextPlacementBinaryName();
            int progression = SaveDataManager.GetEventProgress();

            SetEventProgression(relocationProgression);
            // ObjectPlacementManager.IsDuring was set by Relocation before this started, and
            // WaitStateCheck holds every zero-wait while it stays set.
            yield return StartCoroutine(ResourceManager.Relocation());
            yield return StartCoroutine(ObjectPlacementManager.CoroutinePlacement(placementBinary, true));

            SetEventProgression(progression);
        }

        /// <summary>
        /// ゲーム内使用可能ボタンを押している時に処理を通すように制限する
        /// </summary>
        /// <returns>The get input.</returns>
        IEnumerator CoroutineGetInput(string key)
        {
            // No timeout: the flag stays true until the button is pressed, so a script waiting
            // with the INPUT bit stays blocked until then.
            this.isInput = true;

            while (true)
            {
                if (InputManager.GetButtonDown(key) == true)
                {
                    break;
                }
                yield return 0;
            }

            this.isInput = false;
        }


        /// <summary>
        /// キャラの消えたり出たり処理
        /// </summary>
        /// <returns>The character coroutine.</returns>
        /// <param name="chara">Chara.</param>
        /// <param name="fadeTime">Fade time.</param>
        /// <param name="isFade">If set to <c>true</c> is fade.</param>
        public IEnumerator FadeCharacterCoroutine(BaseCharacter chara, float fadeTime, int isFade)
        {
            // isFade above 0 fades in and enables the collider afterwards; 0 or a negative value
            // fades out and disables it.
            bool enable = (isFade>0 ? true: false );
            yield return StartCoroutine(FadeObjectCoroutine(chara.charaColorChanger, fadeTime, isFade));

            chara.EnableColliderFromSystem(enable);
        }

        /// <summary>
        /// オブジェクトの消えたり出たり処理
        /// </summary>
        /// <param name="obj">Color changer.</param>
        /// <param name="fadeTime">Fade time.</param>
        /// <param name="isFade">If set to <c>true</c> is fade.</param>
        public IEnumerator FadeObjectCoroutine(CharacterColorChanger obj, float fadeTime, int isFade)
        {
            // Fades from the renderer's current alpha toward 1 or 0. For example, an alpha of 0.4
            // with isFade 0 and fadeTime 2 fades 0.4 to 0 over two seconds.
            float toFade = (isFade > 0 ? 1.0f : 0.0f);
            float nowAlpha = obj.charaRenderer.Alpha;
            // If a fade is already running, this returns without starting one or changing physics,
            // and the caller continues as if the fade were done.
            if (obj.alphaFading == true)
            {
                yield break;
            }
            obj.FadeAlpha(nowAlpha, toFade, fadeTime);

            while (obj.alphaFading == true)
            {
                yield return 0;
            }

            // Once the fade ends, a hidden object's rigidbody becomes kinematic and its colliders
            // are turned off; a shown object gets both back.
            bool enable = (isFade > 0 ? true : false);
            if (obj.rigidbody != null)
            {
                obj.rigidbody.isKinematic = !enable;
            }
            EnableCollider(obj.gameObject, enable);
        }

        // ----------------------------------------------------------------
        // Coroutine
        // ----------------------------------------------------------------
        /// <summary>
        /// イベントからのバトル開始
        /// </summary>
        /// <param name="groupId">Group identifier.</param>
        private IEnumerator BattleSetUpCoroutine(string groupId, int playerDirection)
        {
            // groupIdがenemyGroupなので、変換させる
            EnemyGroupParameter targetGroup = FieldEnemyManager.GetGroupParameter(groupId);

            // An unknown group id gives no battle and no error for the script.
            if (targetGroup == null)
            {
                yield break;
            }

            // Opens the party organize window when a script asked for the party menu or a party
            // change is pending, then waits below until it closes.
            if(EventManager.IsCallPartyMenu == true || EventManager.IsPartyInOut == true)
            {
                EventManager.PartyOrganizeWindow();
            }

            while(GuiManager.IsPartyInOutShowing == true)
            {
                yield return 0;
            }
            // Marks the battle as started from an event; ResetCamera reads this flag.
            BattleManager.IsEventBattle = true;
            GameManager.BattleSetUp(targetGroup, playerDirection);
        }

        /// <summary>
        /// 雪の降下速度イベントのコルーチン
        /// </summary>
        /// <param name="rate">降下速度</param>
        /// <param name="time">降下にかかる時間</param>
        /// <returns></returns>
        private IEnumerator SnowEmissionRateCoroutine(float rate, float time)
        {
            // Turns the change into a per-second rate. For example, going from 10 to 30 over 2
            // seconds adds 10 per second, scaled by Time.deltaTime each frame. time must be above
            // 0, which SetSnowEmissionRate ensures.
            float add = (rate - SnowManager.EventEmissionRate) / time;
            float t = 0.0f;

            while(t <= time)
            {
                float addSnow = add * Time.deltaTime;
                t += Time.deltaTime;
                SnowManager.EventEmissionRate += addSnow;
                yield return 0;
            }
            // The frame loop can pass the target by one frame's step, so the exact rate is set at
            // the end.
            SnowManager.EventEmissionRate = rate;
        }
        #endregion
        #region FromLua Methods
        // Luaに追加する処理を並べておく
        private static readonly string[] METHODS_TO_LUA = new string[]
        {
            "DbgLog",

            // Flag
            "SetFlag",
            "GetFlag",

            "SetVariable",
            "GetVariable",

            // キャラクター
            "SetCharacterPosition",
            "MoveCharaToXYZ",
            "MoveCharaToXZ",
            "SetCharacterAngle",
            "SpinCharaToXYZ",
            "SpinCharaToXZ",
            "SpinCharaToAngleXYZ",
            "SpinCharaToAngleY",
            "GetCharaPosition",
            "GetCharaAngle",
            "GetMessageId",

            // GUI
            "ShowMessage",
            "ShowSelectMessage",
            "ShowTwoSelectMessage",
            "ShowThreeSelectMessage",
            "ShowTwoSelectMessageToFeed",
            "ShowThreeSelectMessageToFeed",
            "ShowSelectionResultMessage",
            "ShowSystemMessage",
            "SetScreenMessageConfig",
            "ShowScreenMessage",
            "InitializeCredit",
            "ShowCredit",
            "CloseCredit",
            "GetSelectMessageResult",
            "CloseMessage",
            "SetSpeakerCharacterId",
            "StopPlayer",
            "ActionPlayer",
            "AddCountFlag",
            "GetMessageAnimation",

            // アニメーション
            "PlayAnimation",
            "CrossFadeAnimation",
            "PlayQueuedAnimation",
            "CrossFadeQueuedAnimation",
            "IsPlayingAnimation",

            "SetEventProgression",
            "GetEventProgression",
            "StartEvent",
            "GetCharacterID",
            "ChangeScene",    // LUA
            "StartEnding",
            "LoadConstFile",
            "EnableCharacter",
            "EnableObject",
            "BattleStart",
            "HideBattleResult",
            "SetBattlePosition",
            "BattleTargetEnemyId",
            "AdjustEncountDistance",
            "RecoverCharacter",
            "Inn",
            "PlayBGM",
            "StopBGM",
            "PauseBGM",
            "ResumeBGM",
            "PlaySE",
            "PlayLoopSE",
            "StopSE",

            // 関数
            "StringFind",
            "StringSub",
            "MathRad",
            "MathSin",
            "MathCos",

            // カメラ
            "GetCameraAimOffset",
            "UpdateCameraAimOffset",
            "GetCameraFieldView",
            "SetCameraFieldView",
            "GetCameraAngle",
            "SpinCameraAngle",
            "GetCameraPosition",
            "SetCameraPosition",
            "MoveCameraToPosition",
            "MoveCameraToCharacter",
            "FollowCamera",
            "StopFollowCamera",
            "ShakeCamera",
            "StopShakeCamera",
            "ResetCamera",
            "KeepRadiusCamera",
            "ZoomCamera",
            "GetCameraDistance",

            // フェード
            "FadeOut",
            "FadeIn",
            "IsFade",

            "SetFilter",
            "SetFilterMonochorome",
            "SetFilterSepia",
            "StopFilter",

            "AppearanceCharacter",
            "ExitingCharacter",

            // エフェクト
            "PlayEffectToPosition",
            "PlayEffectToCharacter",
            "StopEffect",
            "StopEffectID",
            "PauseEffect",
            "PauseEffectID",
            "ResumeEffect",
            "ResumeEffectID",
            "MoveEffectToXYZ",
            "MoveEffectIDToXYZ",
            "FadeOutEffect",
            "FadeOutEffectID",
            "FadeInEffect",
            "FadeInEffectID",

            // 再マッピング
            "Relocation",
            "IsPartyMember",
            "GetPartyMember",
            "GetFloorID",

            "SetAnimationSpeed",

            // リソースロード
            "LoadResourceEffect",
            "LoadResourceCharacter",
            "LoadResourceSE",
            "LoadResourceAnimation",
            "UnreleaseResource",
            "UnloadResource",
            "LoadCheckResource",

            // 注視
            "LookAt",
            "LookAtH",
            "LookAtDefault",
            "GetCharaNode",

            "AddItem",
            "SubItem",
            "GetItemNumber",
            "SetMoney",
            "GetMoney",
            "AddMoney",
            "SubMoney",
            "CheckEnoughMoney",

            // Actionボタンなどするまで止める
            "GetInput",
            // オブジェクト（複数箇所で使用されているので隠すのはここまで）
            "HideObject",
            // 武器の表示切り替え
            "SetActiveWeapon",
            // 指定した待ち状態を切る
            "SetCoroutineWait",

            // キャラクターレベル
            "SetCharaLevel",
            // パラメータの再生成
            "CreatePlayerParameter",

            // 強制加入
            "JoinCharacter",
            // 強制脱退
            "DefectionCharacter",
            // 強制バイブ
            "SetVibration",
            // 主人公の名前を入力する
            "InputCharacterName",
            // 飛行機の名前を入力する
            "InputAirShipName",
            // バイブを止める
            "StopVibration",
            // メンバーのフェード処理
            "FadeCharacter",
            // キャラクターのパーツを隠す
            "HideCharacterParts",
            // 武器を追加して装備
            "AddItemAndEquipWeapon",
            // アクセサリを追加して装備
            "AddItemAndEquipAccessory",
            // マテリアを追加して装備
            "AddItemAndEquipMateria",
            // 入れ替えを開かせる
            "LoadPartyMenu",
            // 入れ替えを開かせないようにする
            "UnLoadPartyMenu",
            // メニューを表示させないようにする
            "UnLoadPartyInOutMessage",

            // ショップ起動
            "OpenShop",

            // イベント中のキャラクターを見つけたという通知
            "IsCharacterFind",
            // バトルムービーの開始を、押した時に飛ぶようにしておく
            "UnBattleMoveCamera",
            // バトルムービー自体を再生しないようにする
            "DisableBattleMoveCamera",
            // バトルムービーをキャンセルする
            "EnableBattleMoveCamera",
            // キャラクターの当たり判定をOFFにする（触れるとダメージに抵触したりするのをグループにしてある当たり判定を無視する）
            "EnableCharaCollider",
            // スクリプトを変更するイベント
            "SetCharaScript",


            // 飛行機　搭乗
            "RideAirShip",
            // 飛行機の位置を上書きする
            "SetAirShipPosition",

            // 現在再生しているアニメーションを返す
            "GetPlayingAnimation",

            // 瞬きのパターンを変化させる
            "Blink",

            // サブクエストの進行度を取得
            "GetSubQuestProgression",
            // サブクエストの進行度を設定
            "SetSubQuestProgression",
            // 再生しているイベントがどのサブクエストのIDか取得
            "GetSubQuestID",
            // サブクエストに関して終了フラグ(-1)を設定(SetSubQuestProgression のラッパー)
            "SubQuestEnd",

            // ギミックオブジェクトを動作させる(スポットライトなど）
            "GimmickStart",
            // ギミックオブジェクトをフェードさせる(スポットライトなど）
            "FadeGimmick",
            // ギミックオブジェクトの動作ポイントを変化させる
            "SetGimmickTrigger",

            "GetPartyMemberNum",

            // 終点が高すぎてもNGなように、自分の高さの取得をストップするイベント
            "DisableHeight",

            // 雪エミッションレートの演出
            "SetSnowEmissionRate",

            "SetFog",
            "ResetFog",

            // サインを切る
            "DisableWinMotion",
            // サインをONにする
            "EnableWinMotion",
            // カメラをロックを切る
            "DisableCameraLock",
            // カメラをロックをONにする
            "EnableCameraLock",

            // サブクエへの敵レベルのロード時にいる敵のレベルを変更する
            "SetEnemyLevel",
            // サブクエへの敵レベルのロード時にいる敵のレベルを下げる
            "DownEnemyLevel",

            // マップウィンドウを開く
            "ShowMap",
            // マップウィンドウを閉じる
            "CloseMap",
            // キャンプメニューを開く
            "OpenCampMenu",
            // メッセージの画面位置
            "SetMessageYOffsetTop",
            "SetMessageYOffsetBottom",

            // チュートリアルウィンドウを開く
            "ShowTutorial",
            // チュートリアルウィンドウを閉じる
            "CloseTutorial",
            // クリアセーブ画面を開きに飛ぶ
            "OpenClearSaveWindow",

            // 包囲竜イベント中に子供の唄を流す（UT連動）
            "NurseryRhymes",

            "DisablePowerTick",
            "EnablePowerTick",
        };

        /// <summary>
        /// ログ確認用
        /// </summary>
        /// <param name="msg">Message.</param>
        public void DbgLog(string msg)
        {
            if (Debug.isDebugBuild)
            {
            }
        }

        // ----------------------------------------------------------------
        //  キャラクター
        // ----------------------------------------------------------------
        public void SetCharacterPosition(string charaId, float x, float y, float z, int typeId = 0)
        {
            // Moves the object at once without adding it to eventCharacter, so no wait bit covers
            // it. typeId is cast to TypeId to choose how SearchObject finds it.
            BaseObject baseChara = SearchObject(charaId, (TypeId)typeId);
            if (baseChara != null)
            {
                baseChara.transform.position = new Vector3(x, y, z);
            }
        }

        public void MoveCharaToXYZ(string charaId, float speed, float x, float y, float z, int typeId = 0, string endMotion=null)
        {
            BaseObject baseChara = SearchObject(charaId, (TypeId)typeId);
            if (baseChara != null)
            {
                // The character is tracked so MOVE_CHARA waits can poll movingTransCtrl.moving and
                // end-of-event cleanup can reset it.
                eventCharacter = eventCharacter.SafeAdd(baseChara);
                baseChara.movingTransCtrl.MoveToPos(speed, x, y, z, false, true, endMotion, true);
            }
            

        }

        public void MoveCharaToXZ(string charaId, float speed, float x, float z, int typeId = 0, string endMotion = null)
        {
            BaseObject baseChara = SearchObject(charaId, (TypeId) typeId);
            if (baseChara != null)
            {
                eventCharacter = eventCharacter.SafeAdd(baseChara);
                // This overload takes only X and Z; no height is passed.
                baseChara.movingTransCtrl.MoveToPos(speed, x, z, true, true, endMotion, true);
            }
            
        }

        public void SetCharacterAngle(string charaId, float y, int typeId = 0)
        {
            BaseObject baseChara = SearchObject(charaId, (TypeId)typeId);
            if (baseChara != null)
            {
                // Only the Y Euler angle is replaced, at once; X and Z keep their current values.
                baseChara.transform.eulerAngles = new Vector3(baseChara.transform.eulerAngles.x, y, baseChara.transform.eulerAngles.z);
            }
        }

        public void SpinCharaToXYZ(string charaId, float speed, float x, float y, float z, int typeId = 0)
        {
            BaseObject baseChara = SearchObject(charaId, (TypeId)typeId);
            if (baseChara != null)
            {
                // Tracked so SPIN_CHARA waits can poll movingTransCtrl.spinning; the XZ and angle
                // variants below do the same.
                eventCharacter = eventCharacter.SafeAdd(baseChara);
                baseChara.movingTransCtrl.SpinToPos(speed, x, y, z, false, false, true, true);
            }
        }

        public void SpinCharaToXZ(string charaId, float speed, float x, float z, int typeId = 0)
        {
            BaseObject baseChara = SearchObject(charaId, (TypeId)typeId);
            if (baseChara != null)
            {
                eventCharacter = eventCharacter.SafeAdd(baseChara);
                baseChara.movingTransCtrl.SpinToPos(speed, x, z, true, false, true, true);
            }
            
        }

        public void SpinCharaToAngleXYZ(string charaId, float speed, float x, float y, float z, int typeId = 0)
        {
            BaseObject baseChara = SearchObject(charaId, (TypeId)typeId);
            if (baseChara != null)
            {
                eventCharacter = eventCharacter.SafeAdd(baseChara);
                baseChara.movingTransCtrl.SpinToAngle(speed, x, y, z, true);
            }
        }

        public void SpinCharaToAngleY(string charaId, float speed, float y, int typeId = 0)
        {
            BaseObject baseChara = SearchObject(charaId, (TypeId)typeId);
            if (baseChara != null)
            {
                eventCharacter = eventCharacter.SafeAdd(baseChara);
                baseChara.movingTransCtrl.SpinToAngle(speed, y, true);
            }
        }

        public string GetCharaPosition(string charaId, int typeId = 0)
        {
            BaseObject chara = SearchObject(charaId, (TypeId)typeId);
            if (chara != null)
            {
                var x = chara.transform.position.x;
                var y = chara.transform.position.y;
                var z = chara.transform.position.z;
                // Returns the world position as one comma-separated string that the script has to
                // split, for example "1.5,0,-2". float.ToString uses the current culture's number
                // format. Returns null when nothing is found.
                return x.ToString() + "," + y.ToString() + "," + z.ToString();
            }
            return null;
        }

        public string GetCharaAngle(string charaId, int typeId = 0)
        {
            BaseObject chara = SearchObject(charaId, (TypeId)typeId);
            if (chara != null)
            {
                var x = chara.transform.eulerAngles.x;
                var y = chara.transform.eulerAngles.y;
                var z = chara.transform.eulerAngles.z;
                // eulerAngles come back from Unity in the 0 to 360 degree range, so -90 is
                // returned as 270.
                return x.ToString() + "," + y.ToString() + "," + z.ToString();
            }
            return null;
        }

        private BaseObject SearchObject(string charaId, TypeId type)
        {
            BaseObject baseChara = null;

            // Characters of every type except GIMMICK are found by Common.SearchBaseCharacter;
            // gimmicks are looked up under the "Gimmick" object instead.
            if (type != TypeId.GIMMICK)
            {
                baseChara = Common.SearchBaseCharacter(charaId, type);
            }
            else
            {
                GameObject gimmickObject = Common.SearchObject(charaId, "Gimmick");
                if (gimmickObject != null)
                {
                    BaseObject baseObj = gimmickObject.GetComponentInChildren<BaseObject>();
                    // A gimmick with no BaseObject gets one added to its first child, and later
                    // lookups find that same component. The gimmick must have at least one child,
                    // or GetChild(0) throws.
                    baseChara = (baseObj != null) ? (baseObj) : (gimmickObject.transform.GetChild(0).gameObject.AddComponent<BaseObject>());
                }
            }
            return baseChara;
        }

        // 文字列をバグがあるが、受け渡すなら返り値もインデックスにして欲しかった
        public string GetCharacterID()
        {
            string cid = eventCharaId;
            int indexNum = Common.IntTryParse(cid);
            // Only a nonzero result from Common.IntTryParse triggers conversion with
            // IndexIdToCharacterId; other values, including "0", are returned unchanged.
            if (indexNum != 0)
            {
                cid = Common.IndexIdToCharacterId(cid);
            }
            return cid;
        }

        /// <summary>
        /// キャラクターの表示切り替え
        /// </summary>
        /// <param name="id">キャラクターID 文字列</param>
        /// <param name="val"></param>
        /// <param name="typeId">キャラクターを出しているか、キャラクターのIN-OUTで出しているかをキャラクターIDで検索（undefはキャラクターIn-Out）</param>
        public void EnableCharacter(string charaId, int val, int typeId = 0)
        {
            int charaIndex = Common.CharacterIdToIndex(charaId);
            BaseCharacter chara = EventManager.GetEventCharaFromID(charaIndex, charaId, (TypeId)typeId);
            bool enable = (val == 0 ? false : true);

            if (chara != null)
            {
                // Collects all descendants, inactive ones included, and toggles them all except
                // the root, so the character's own components stay active while its visible parts
                // switch.
                Transform[] transforms = chara.GetComponentsInChildren<Transform>(true);
                if (!OtherExtention.IsNullOrEmpty(transforms))
                {
                    for (int i = 0; i < transforms.Length; ++i)
                    {
                        Transform trans = transforms[i];
                        if (trans == chara.transform) continue;

                        trans.gameObject.SetActive(enable);
                    }
                }

                // Physics follows visibility: a hidden character's rigidbody is made kinematic and
                // its colliders are turned off, and both are restored when val is nonzero.
                if (chara.rigidbody != null)
                {
                    chara.rigidbody.isKinematic = !enable;
                }
                EnableCollider(chara.gameObject, enable);
                chara.EnableColliderFromSystem(enable);
            }
        }

        /// <summary>
        /// キャラクターのヒットをONにする
        /// </summary>
        /// <param name="id">キャラクターID 文字列</param>
        /// <param name="val"></param>
        /// <param name="typeId">キャラクターを出しているか、キャラクターのIN-OUTで出しているかをキャラクターIDで検索（undefはキャラクターIn-Out）</param>
        public void EnableCharaCollider(string charaId, int val, int typeId = 0)
        {
            // Same physics switching as EnableCharacter, without changing what is shown.
            int charaIndex = Common.CharacterIdToIndex(charaId);
            BaseCharacter chara = EventManager.GetEventCharaFromID(charaIndex, charaId, (TypeId)typeId);
            bool enable = (val == 0 ? false : true);

            if (chara != null)
            {
                if (chara.rigidbody != null)
                {
                    chara.rigidbody.isKinematic = !enable;
                }
                EnableCollider(chara.gameObject, enable);
                chara.EnableColliderFromSystem(enable);
            }
        }

        public void DisableHeight(string charaId, int val, int typeId = 0)
        {
            int charaIndex = Common.CharacterIdToIndex(charaId);
            BaseCharacter chara = EventManager.GetEventCharaFromID(charaIndex, charaId, (TypeId)typeId);

            if (chara != null)
            {
                // Any nonzero val stores true into DisableUpdateHeight; 0 stores false.
                bool enable = (val == 0 ? false : true);
                chara.DisableUpdateHeight = enable;
            }
        }

        // ----------------------------------------------------------------
        //  Player
        // ----------------------------------------------------------------

        /// <summary>
        /// プレイヤー停止
        /// </summary>
        public void StopPlayer()
        {
            // Ignored during battle; otherwise the field party is set to EMPTY_STATE, and
            // ActionPlayer sets it back to FIELD_STATE.
            if (GameManager.NowGameState == GAME_STATE.BATTLE)
            {
                return;
            }

            FieldPartyManager.PartyStateChange(PartyState.EMPTY_STATE);
        }

        /// <summary>
        /// プレイヤー再稼働
        /// </summary>
        public void ActionPlayer()
        {
            if (GameManager.NowGameState == GAME_STATE.BATTLE)
            {
                return;
            }
            FieldPartyManager.PartyStateChange(PartyState.FIELD_STATE);
        }

        /// <summary>
        /// キャラクターの登場
        /// </summary>
        /// <param name="charaId">キャラクターＩＤ</param>
        /// <param name="fadeTime">フェードイン、アウトの時間</param>
        public void AppearanceCharacter(string charaId, float fadeTime, float posX, float posY, float posZ, float angleY = 0)
        {
            // The counter goes up before the coroutine starts, so a zero-wait in the same frame
            // already sees the pending creation.
            doingAppearanceCharaCount++;
            StartCoroutine(AppearanceCharacterCoroutine(charaId, fadeTime, posX, posY, posZ, angleY));
        }

        IEnumerator AppearanceCharacterCoroutine(string charaId, float fadeTime, float posX, float posY, float posZ, float angleY)
        {
            // A character already in the party is not created again; the coroutine then only
            // lowers the counter.
            int indexId = Common.CharacterIdToIndex(charaId);
            if (!FieldPartyManager.IsPartyExistence(indexId))
            {
                CharacterParameter characterParam = ParameterManager.GetCharacterParameter(indexId);
                GameObject gameObject = null;

                yield return StartCoroutine (
                    CharacterCreator.CreatePlayerCoroutine(
                                    indexId
                                    , characterParam
                                    , delegate(GameObject retGameObject)
                                    {
                                        gameObject = retGameObject;
                                    }
                                )
                            );
                // If creation failed, the counter is still lowered before leaving, so waits are
                // not held for good.
                if (!gameObject)
                {
                    doingAppearanceCharaCount--;
                    yield break;
                }

                BaseCharacter baseChara = gameObject.GetComponent<BaseCharacter>();
                CharacterRenderer renderer = baseChara.GetComponent<CharacterRenderer>();
                if (renderer != null)
                {
                    renderer.Initialize();
                }

                PlayerControl playerControl = baseChara.GetComponent<PlayerControl>();
                if (playerControl != null)
                {
                    // The player's update is swapped for EmptyFunction so the spawned character
                    // does not run its own player logic during the event.
                    playerControl.ChangeState(new BaseObject.pUpdate(playerControl.EmptyFunction), "Player");
                    playerControl.SetBreathEffect();
                }

                CapsuleCollider capsule = baseChara.GetComponent<CapsuleCollider>();
                if (capsule != null)
                {
                    // The capsule becomes a trigger and the rigidbody kinematic, so the newcomer
                    // does not physically push or get pushed by other objects.
                    capsule.isTrigger = true;
                }

                Rigidbody rigidbody = baseChara.GetComponent<Rigidbody>();
                if (rigidbody != null)
                {
                    rigidbody.isKinematic = true;
                }

                // この一文がないと、一瞬キャラクターがポリフォニックになる bug#19099
                baseChara.charaColorChanger.SetAlpha(0.0f);
                // A character without a CharacterRenderer skips this initialization.
                if (renderer != null)
                {
                    renderer.Initialize();
                }

                // Position and Y rotation are applied after setup; the character is parented to
                // this component's parent, and ExitingCharacter detaches it again.
                gameObject.transform.position = new Vector3(posX, posY, posZ);
                gameObject.transform.SetEulerAnglesY(angleY);

                baseChara.transform.parent = this.transform.parent;
                // Added to both lists: addEventCharacter so ExitingCharacter can destroy it, and
                // eventCharacter so waits and cleanup include it.
                this.addEventCharacter.Add(baseChara);
                this.eventCharacter.Add(baseChara);
                baseChara.charaColorChanger.FadeAlpha(0.0f, 1.0f, fadeTime);
            }

            // The counter drops as soon as the fade-in starts, so it covers creation only and not
            // the fade.
            doingAppearanceCharaCount--;
        }

        public void ExitingCharacter(float fadeTime)
        {
            StartCoroutine(CoroutineExitingCharacter(fadeTime));
        }

        /// <summary>
        /// Returns 1 or 0 so a script can test the result as a number.
        /// </summary>
        public int IsPartyMember(string charaId)
        {
            int indexId = Common.CharacterIdToIndex(charaId);
            bool isExistence = FieldPartyManager.IsPartyExistence(indexId);
            if (isExistence == true)
            {
                return 1;
            }

            return 0;
        }

        public string GetPartyMember(int partyNumber)
        {
            // Only slots 0 to 2 are valid; for example, 3 or -1 returns null without asking
            // EventManager.
            if (partyNumber < 0 || 2 < partyNumber)
            {
                return null;
            }

            return EventManager.GetPartyMember(partyNumber);
        }

        public int GetPartyMemberNum()
        {
            return EventManager.GetPartyMemberNum();
        }

        // ----------------------------------------------------------------
        //  キャラクターの向きを変更する
        // ----------------------------------------------------------------

        public void LookAt(string charaId, float posX, float posY, float posZ, float second, int typeId = 0)
        {
            // Tracked so LOOKAT waits can poll IsLookAt and cleanup can reset the character;
            // LookAtH and LookAtDefault do the same.
            int indexId = Common.CharacterIdToIndex(charaId);
            BaseCharacter chara = EventManager.GetEventCharaFromID(indexId, charaId, (TypeId)typeId);
            if (chara != null)
            {
                eventCharacter = eventCharacter.SafeAdd(chara);
                chara.LookAt(posX, posY, posZ, second);
            }
        }

        public void LookAtH(string charaId, float posX, float posZ, float second, int typeId = 0)
        {
            int indexId = Common.CharacterIdToIndex(charaId);
            BaseCharacter chara = EventManager.GetEventCharaFromID(indexId, charaId, (TypeId)typeId);
            if (chara != null)
            {
                eventCharacter = eventCharacter.SafeAdd(chara);
                chara.LookAtH(posX, posZ, second);
            }
        }

        public void LookAtDefault(string charaId, float second, int typeId = 0)
        {
            int indexId = Common.CharacterIdToIndex(charaId);
            BaseCharacter chara = EventManager.GetEventCharaFromID(indexId, charaId, (TypeId)typeId);
            if (chara != null)
            {
                eventCharacter = eventCharacter.SafeAdd(chara);
                chara.LookAtDefault(second);
            }
        }

        public string GetCharaNode(string charaId, string nodeName, int typeId = 0)
        {
            int indexId = Common.CharacterIdToIndex(charaId);
            BaseCharacter chara = EventManager.GetEventCharaFromID(indexId, charaId, (TypeId)typeId);
            if (chara != null)
            {
                // Returns the named child node's world position as a comma-separated "x,y,z"
                // string, or null when the character is not found.
                var pos = chara.gameObject.FindInChildren(nodeName).transform.position;
                var x = pos.x;
                var y = pos.y;
                var z = pos.z;
                return x.ToString() + "," + y.ToString() + "," + z.ToString();
            }
            return null;
        }

        /// <summary>
        /// キャラのレベルを変更する
        /// </summary>
        /// <param name="charaId">Chara identifier.</param>
        /// <param name="level">Level.</param>
        /// <param name="typeId">Type identifier.</param>
        public string SetCharaLevel(string charaId, int level, int typeId = 0)
        {
            int indexId = Common.CharacterIdToIndex(charaId);
            // The explicit cast throws InvalidCastException if the found character is not a
            // FieldCharacter; null passes through. The new level is applied and the character
            // fully recovered. The return value is null in every case.
            FieldCharacter chara = (FieldCharacter)EventManager.GetEventCharaFromID(indexId, charaId, (TypeId)typeId);
            if (chara != null)
            {
                chara.charaParam.UpdateLevel(level);

                CharacterParameter param = chara.charaParam;
                Common.RecoverCharacter(ref param);
            }
            return null;
        }

        /// <summary>
        /// キャラを回復させる(HP,MP,HP精神状態）
        /// </summary>
        /// <param name="id">Identifier.</param>
        /// <param name="typeId">Type identifier.</param>        
        public void RecoverCharacter(string id, int typeId = 0)
        {
            int indexId = Common.CharacterIdToIndex(id);
            // As in SetCharaLevel, the lookup result is cast to FieldCharacter before its
            // parameters are recovered.
            FieldCharacter chara = (FieldCharacter)EventManager.GetEventCharaFromID(indexId, id, (TypeId)typeId);
            if( chara == null )
            {
                return;
            }

            CharacterParameter param = chara.charaParam;
            Common.RecoverCharacter(ref param);
        }

        public void CreatePlayerParameter(string charaId, int level)
        {
            // Changes the stored parameter from ParameterManager rather than a spawned object, so
            // it also works for characters not on the field.
            int indexId = Common.CharacterIdToIndex(charaId);
            CharacterParameter characterParam = ParameterManager.GetCharacterParameter(indexId);
            if (characterParam != null)
            {
                characterParam.UpdateLevel(level);
            }
        }


        /// <summary>
        /// キャラをパーティに加える
        /// </summary>
        /// <param name="val">Value.</param>
        public void JoinCharacter(string charaId)
        {
            int indexId = Common.CharacterIdToIndex(charaId);
            // Joining and leaving both go through PartyInOut with the same extra arguments; only
            // the MemberState differs.
            FieldPartyManager.PartyInOut(indexId, MemberState.POSSIBLE, 1, EventTriger.TRIG_NULL);
        }

        /// <summary>
        /// キャラをパーティから抜けさせる
        /// </summary>
        /// <param name="val">Value.</param>
        public void DefectionCharacter(string charaId)
        {
            int indexId = Common.CharacterIdToIndex(charaId);
            FieldPartyManager.PartyInOut(indexId, MemberState.NOTIN, 1, EventTriger.TRIG_NULL);
        }

        /// <summary>
        /// フェードに変更する
        /// </summary>
        /// <param name="charaId">Chara identifier.</param>
        /// <param name="fadeTime">Seconds.</param>
        /// <param name="isFade">Now.</param>
        /// <param name="typeId">Type identifier.</param>        
        public void FadeCharacter(string charaId, float fadeTime, int isFade, int typeId = 0)
        {
            int indexId = Common.CharacterIdToIndex(charaId);
            BaseCharacter chara = EventManager.GetEventCharaFromID(indexId, charaId, (TypeId)typeId);
            // Only characters whose GameObject is active are faded and tracked; hidden ones are
            // ignored.
            if (chara != null && chara.gameObject.activeSelf == true)
            {
                eventCharacter = eventCharacter.SafeAdd(chara);
                StartCoroutine(FadeCharacterCoroutine(chara, fadeTime, isFade));
            }
        }

        public void HideCharacterParts(string charaId, string partsName, int flag, int typeId = 0)
        {
            int indexId = Common.CharacterIdToIndex(charaId);
            BaseCharacter chara = EventManager.GetEventCharaFromID(indexId, charaId, (TypeId)typeId);
            // A flag of 0 hides the named part and any other value shows it; a missing part is
            // ignored.
            bool enable = (flag == 0) ? false : true;

            if (chara != null)
            {
                GameObject go = chara.gameObject.FindInChildren(partsName);

                if (go != null)
                {
                    go.SetActive(enable);
                }
            }
        }

        public int IsCharacterFind(string charaId)
        {
            // Looks up the name as given, without the index conversion the other character methods
            // use, and returns 1 or 0.
            BaseObject baseObject = BaseObjectManager.GetBaseObject(charaId);
            return (baseObject != null) ? (1) : (0);
        }

        public void SetCharaScript(string charaId, string scriptName, int typeId = 0)
        {
            int indexId = Common.CharacterIdToIndex(charaId);
            BaseCharacter chara = EventManager.GetEventCharaFromID(indexId, charaId, (TypeId)typeId);
            if (chara != null)
            {
                chara.param.script = scriptName;
            }
        }

        /// <summary>
        /// キャラクターのまばたきのやり方を変える
        /// </summary>
        public void Blink(string charaId, int type)
        {
            int indexId = Common.CharacterIdToIndex(charaId);
            // Always searches by TypeId.CHARA_ID; there is no typeId parameter here.
            BaseCharacter chara = EventManager.GetEventCharaFromID(indexId, charaId, TypeId.CHARA_ID);
            if( chara != null )
            {
                chara.Renderer.AnimationDataFacialIndex = type;
            }
        }

        /// <summary>
        /// キャラがもっている武器を表示・非表示にする
        /// </summary>
        /// <param name="charaId">Chara identifier.</param>
        public void SetActiveWeapon(string charaId, int active)
        {
            int indexId = Common.CharacterIdToIndex(charaId);
            // The cast to PlayerControl throws InvalidCastException if the found character is of
            // another type. Each weapon object is toggled only when it exists.
            PlayerControl chara = (PlayerControl)EventManager.GetEventCharaFromID(indexId, charaId, TypeId.CHARA_ID);
            if (chara != null)
            {
                bool flag = (active > 0 ? (true) : (false));
                if (chara.goWeapon1 != null)
                {
                    chara.goWeapon1.SetActive(flag);
                }
                if (chara.goWeapon2 != null)
                {
                    chara.goWeapon2.SetActive(flag);
                }
            }
        }

        /// <summary>
        /// 進行度からトークデータを検索してキャラクター番号を返す
        /// </summary>
        /// <returns>The message identifier.</returns>
        /// <param name="charaId">Chara identifier.</param>
        public int GetMessageId(string charaId, int progress)
        {
            string textId;
            // Returns 0 when no talk data matches; a match whose text id is not numeric makes
            // int.Parse throw FormatException.
            if( GuiManager.SearchTalkData(TalkInfoSearchType.TEXT_ID, charaId, progress, out textId) == false )
            {
                return 0;
            }
            return int.Parse(textId);
        }

        // ----------------------------------------------------------------
        //  CharacterParameter
        // ----------------------------------------------------------------

        /// <summary>
        /// 進行度の設定
        /// </summary>
        /// <param name="progression">Progression.</param>
        public void SetEventProgression(int progression)
        {
            SaveDataManager.SetEventProgress(progression);
        }

        /// <summary>
        /// 進行度の取得
        /// </summary>
        /// <returns>The event progression.</returns>
        public int GetEventProgression()
        {
            return SaveDataManager.GetEventProgress();
        }


        public int GetSubQuestProgression(string subQuestID)
        {
            return EventManager.GetSubQuestProgression(subQuestID);
        }

        public void SetSubQuestProgression(string subQuestID, int progression)
        {
            EventManager.SetSubQuestProgression(subQuestID, progression);
        }

        public string GetSubQuestID()
        {
            return EventManager.subQuestID;
        }

        public void SubQuestEnd()
        {
            // Stores -1 as the progression of the sub-quest the current event belongs to.
            EventManager.SetSubQuestProgression(EventManager.subQuestID, -1);
        }

        // ----------------------------------------------------------------
        //  GUI
        // ----------------------------------------------------------------
        /// <summary>
        /// 一行ひらくメッセージ表示
        /// </summary>
        /// <param name="id">Float1.</param>
        public void ShowMessage(int id)
        {
            GuiManager.ShowMessageWindow(id, 0);
        }

        public void ShowSelectMessage(params int[] ids)
        {
            // Picks the window by argument count: 2 or 3 ids are plain choices, 4 are two choices
            // with their two feed messages, and 6 are three choices with three feeds. Any other
            // count shows nothing. For example, (10, 11, 20, 21) shows choices 10 and 11 with
            // feeds 20 and 21.
            if (ids == null || ids.Length <= 0)
            {
                return;
            }
            switch (ids.Length)
            {
            case 2:
                ShowTwoSelectMessage(0, ids[0], ids[1]);
                break;
            case 3:
                ShowThreeSelectMessage(0, ids[0], ids[1], ids[2]);
                break;
            case 4:
                ShowTwoSelectMessageToFeed(0, ids[0], ids[1], ids[2], ids[3]);
                break;
            case 6:
                ShowThreeSelectMessageToFeed(0, ids[0], ids[1], ids[2], ids[3], ids[4], ids[5]);
                break;
            }
        }


        /// <summary>
        /// 二択選択メッセージ表示
        /// </summary>
        /// <param name="id">フェードメッセージ付き選択メッセージのみ使用</param>
        /// <param name="selectId1">First select identifier.</param>
        /// <param name="selectId2">Second select identifier.</param>
        public void ShowTwoSelectMessage(int id, int selectId1, int selectId2)
        {
            // Ids are narrowed to ushort, so in the default unchecked context values outside 0 to
            // 65535 wrap; for example, -1 becomes 65535.
            GuiManager.ShowSelectMessageWindow(0, false, new ushort[] { (ushort)id, (ushort)selectId1, (ushort)selectId2 });
        }

        /// <summary>
        /// 三択選択メッセージ表示
        /// </summary>
        /// <param name="id">フェードメッセージ付き選択メッセージのみ使用</param>
        /// <param name="selectId1">First select identifier.</param>
        /// <param name="selectId2">Second select identifier.</param>
        /// <param name="selectId3">Select identifier3.</param>
        public void ShowThreeSelectMessage(int id, int selectId1, int selectId2, int selectId3)
        {
            GuiManager.ShowSelectMessageWindow(0, false, new ushort[] { (ushort)id, (ushort)selectId1, (ushort)selectId2, (ushort)selectId3 });
        }

        /// <summary>
        /// 二択選択メッセージ表示（フィードバック有）
        /// ※移行元に即時のフィードバックハンドラは無いので移行先で設定する
        /// </summary>
        /// <param name="id">Identifier.</param>
        /// <param name="selectId1">First select identifier.</param>
        /// <param name="selectId2">Second select identifier.</param>
        /// <param name="feedId1">フェードメッセージ付き選択メッセージのみ使用</param>
        /// <param name="feedId2">Feed identifier2.</param>
        public void ShowTwoSelectMessageToFeed(int id, int selectId1, int selectId2, int feedId1, int feedId2)
        {
            // The second argument true tells the window that feed ids follow the choice ids in the
            // array.
            GuiManager.ShowSelectMessageWindow(0, true, new ushort[] { (ushort)id, (ushort)selectId1, (ushort)selectId2, (ushort)feedId1, (ushort)feedId2 });
        }

        /// <summary>
        /// 三択選択メッセージ表示（フィードバック有）
        /// </summary>
        /// <param name="id">Identifier.</param>
        /// <param name="selectId1">First select identifier.</param>
        /// <param name="selectId2">Second select identifier.</param>
        /// <param name="selectId3">Select identifier3.</param>
        /// <param name="feedId1">Feed identifier1.</param>
        /// <param name="feedId2">Feed identifier2.</param>
        /// <param name="feedId3">Feed identifier3.</param>
        public void ShowThreeSelectMessageToFeed(int id, int selectId1, int selectId2, int selectId3, int feedId1, int feedId2, int feedId3)
        {
            GuiManager.ShowSelectMessageWindow(0, true, new ushort[] { (ushort)id, (ushort)selectId1, (ushort)selectId2, (ushort)selectId3, (ushort)feedId1, (ushort)feedId2, (ushort)feedId3 });
        }

        public void ShowSelectionResultMessage(int id)
        {
            GuiManager.ShowFeedMessage(GuiManager.GetMessage(id));
        }

        /// <copydoc cref="GuiManagerMain.ShowSystemMessageWindow" />
        public void ShowSystemMessage(int type, int id, int position = 1)
        {
            // The integer position is cast straight to BalloonPosition; the default of 1 is used
            // when the script leaves it out.
            BalloonPosition pos = (BalloonPosition)position;
            GuiManager.ShowSystemMessageWindow(type, id, 0, pos);
        }

        /// <summary>
        /// ローカルスクリーンメッセージボードの設定
        /// </summary>
        /// <param name="iConf"> 設定 - MessagePosition.</param>
        /// <param name="iSend"> 送り制御 - MessageSend.</param>
        /// <param name="iPageSend"> ページ送り制御 - MessagePageSend.</param>
        /// <param name="fYPos">ボードの高さ</param>
        public void SetScreenMessageConfig( int pos, int send, int pageSend, float yPos )
        {
            GuiManager.SetScreenMessageConfig( ( MessagePosition ) pos, ( MessageSend ) send, ( MessagePageSend ) pageSend, yPos );
        }

        public void ShowScreenMessage(int id)
        {
            GuiManager.ShowScreenMessageWindow( id );
        }


        public void InitializeCredit()
        {
            GuiManager.CreateOpeningUI();
        }

        public void ShowCredit(int id, float fadeSecond = 0.5f)
        {
            GuiManager.ShowCreditWindow(id, fadeSecond);
        }

        public void CloseCredit(float fadeSecond = 0.5f)
        {
            GuiManager.CloseCreditWindow(fadeSecond);
        }

        /// <summary>
        /// 二択メッセージ表示中の選択結果取得
        /// </summary>
        /// <returns>The select message result.</returns>
        public sbyte GetSelectMessageResult( )
        {
            // Adds one so scripts see a one-based choice; for example, a raw 0 becomes 1 and a raw
            // -1 becomes 0.
            return (sbyte)(GuiManager.SelectTalkResult+1);
        }

        /// <summary>
        /// メッセージを閉じる
        /// </summary>
        public void CloseMessage()
        {
            GuiManager.CloseMessageWindow();
        }

        /// <summary>
        /// 次に表示する会話ウィンドウに持たせるキャラクターＩＤを指定する
        /// </summary>
        /// <returns>The character identifier.</returns>
        public void SetSpeakerCharacterId(string id, int typeId = 0)
        {
            int indexId = Common.CharacterIdToIndex(id);
            BaseCharacter chara = EventManager.GetEventCharaFromID(indexId, id, (TypeId)typeId);
            // The raw id is kept as the unique speaker id only when typeId is 1; both speaker
            // fields are updated only when the character is found, otherwise the earlier speaker
            // stays.
            string uniqueId = (typeId == 1) ? id : null;

            if( chara != null)
            {
                EventManager.MsgBalloonSpeakerCharaId = Common.IntTryParse( chara.param.id );
                EventManager.MsgBalloonSpeakerCharaUniqueId = uniqueId;
            }
        }

        // ----------------------------------------------------------------
        //  その他
        // ----------------------------------------------------------------
        public void AddCountFlag(int flagId, int val)
        {
        }

        public void SetFlag(int flagId, int val)
        {
            EventManager.SetFlag(flagId, val);
        }

        public int GetFlag(int flagId)
        {
            return EventManager.GetFlag(flagId);
        }

        public void SetVariable(uint variableId, float val)
        {
            // The number is cast to GLOBALVARIABLE and its name is used to find the event variable
            // index; a number with no enum member turns into its digits as the name.
            GLOBALVARIABLE id = (GLOBALVARIABLE)variableId;

            int evIndex = EventManager.GetEventVariableIndex(id.ToString());
            EventManager.SetEventVariable((uint)evIndex, val);
        }

        public float GetVariable(uint variableId)
        {
            GLOBALVARIABLE id = (GLOBALVARIABLE)variableId;

            int evIndex = EventManager.GetEventVariableIndex(id.ToString());
            return EventManager.GetEventVariable((uint)evIndex);
        }

        /// <summary>
        /// メニューのロード
        /// </summary>
        public void LoadPartyMenu()
        {
            // BattleSetUpCoroutine reads this flag and opens the party organize window before an
            // event battle.
            EventManager.IsCallPartyMenu = true;
        }

        /// <summary>
        /// メニューのアンロード
        /// </summary>
        public void UnLoadPartyMenu()
        {
            // Clears both the pending party change and the menu request, so neither a battle start
            // nor a scene change opens the organize window.
            EventManager.IsPartyInOut = false;
            EventManager.IsCallPartyMenu = false;
        }

        /// <summary>
        /// メニューのアンロード
        /// </summary>
        public void UnLoadPartyInOutMessage()
        {
            EventManager.IsShowPartyInOutMessage = false;
        }

        // ----------------------------------------------------------------
        //  ショップ起動
        // ----------------------------------------------------------------
        public void OpenShop(int shopId, string eventFileName = null)
        {
            // The eventFileName parameter hides the field of the same name; it is only passed on
            // to the shop and does not change which event this component runs.
            UiShopManager.Open(shopId, eventFileName);
        }

        public void ShowMap(string _textureName)
        {
            // The map and the tutorial share one window, told apart by UiMapType; CloseTutorial
            // closes it with the same CloseMap call.
            GuiManager.ShowMap(UiMapType.Map, _textureName, string.Empty, string.Empty);
        }

        public void CloseMap()
        {
            GuiManager.CloseMap();
        }

        public void OpenCampMenu()
        {
            UiCampManager.OpenCampMenu();
        }

        public void SetMessageYOffsetTop(float _y)
        {
            GuiManager.SetMessageYOffsetTop(_y);
        }

        public void SetMessageYOffsetBottom(float _y)
        {
            GuiManager.SetMessageYOffsetBottom(_y);
        }

        public void ShowTutorial(string _textureName, string _titleId, string _messageId)
        {
            GuiManager.ShowMap(UiMapType.Tutorial, _textureName, _titleId, _messageId);
        }

        public void CloseTutorial()
        {
            GuiManager.CloseMap();
        }

        public void OpenClearSaveWindow()
        {
            GuiManager.EndingSave();
        }

        // ----------------------------------------------------------------
        //  アニメーション
        // ----------------------------------------------------------------

        public string GetMessageAnimation(string charaId, int progress)
        {
            string anim;
            // The success result is ignored; the method returns whatever SearchTalkData wrote to
            // the out parameter.
            if (GuiManager.SearchTalkData(TalkInfoSearchType.MOTION, charaId, progress, out anim) == false){}
            return anim;
        }

        /// <summary>
        /// Not added to eventCharacter, unlike the queued variants below, so a zero-wait does not
        /// poll this character's isAnimation.
        /// </summary>
        public void PlayAnimation(string id, string AnimationName, int typeId = 0)
        {
            int indexId = Common.CharacterIdToIndex(id);
            BaseCharacter chara = EventManager.GetEventCharaFromID(indexId, id, (TypeId)typeId);

            if (chara != null)
            {
                chara.SetPlayAnimation(AnimationName);
            }
        }
        public void CrossFadeAnimation(string id, string AnimationName, float transitionDuration, int typeId = 0)
        {
            int indexId = Common.CharacterIdToIndex(id);
            BaseCharacter chara = EventManager.GetEventCharaFromID(indexId, id, (TypeId)typeId);

            if (chara != null)
            {
                chara.SetCrossFadeAnimation(AnimationName, transitionDuration);
            }
        }
        public void PlayQueuedAnimation(string id, string AnimationName, int typeId = 0)
        {
            int indexId = Common.CharacterIdToIndex(id);
            BaseCharacter chara = EventManager.GetEventCharaFromID(indexId, id, (TypeId)typeId);

            if (chara != null)
            {
                // Queued animations track the character, so any zero-wait holds while its
                // isAnimation is true.
                eventCharacter = eventCharacter.SafeAdd(chara);
                chara.SetPlayQueuedAnimation(AnimationName);
            }
        }

        public void CrossFadeQueuedAnimation(string id, string AnimationName, float transitionDuration, int typeId = 0)
        {
            int indexId = Common.CharacterIdToIndex(id);
            BaseCharacter chara = EventManager.GetEventCharaFromID(indexId, id, (TypeId)typeId);

            if (chara != null)
            {
                eventCharacter = eventCharacter.SafeAdd(chara);
                chara.SetCrossFadeQueuedAnimation(AnimationName, transitionDuration);
            }
        }

        public void IsPlayingAnimation(string id, string motionName, int typeId = 0)
        {
            int indexId = Common.CharacterIdToIndex(id);
            BaseCharacter chara = EventManager.GetEventCharaFromID(indexId, id, (TypeId)typeId);

            if (chara != null)
            {
                // Tracks the character; the result of chara.IsPlayingAnimation is not passed back
                // to the script.
                eventCharacter = eventCharacter.SafeAdd(chara);
                chara.IsPlayingAnimation(motionName);
            }
        }

        public void SetAnimationSpeed(string id, float motionSpeed, int typeId = 0)
        {
            int indexId = Common.CharacterIdToIndex(id);
            BaseCharacter chara = EventManager.GetEventCharaFromID(indexId, id, (TypeId)typeId);
            if(chara != null)
            {
                eventCharacter = eventCharacter.SafeAdd(chara);
                chara.SetAnimationSpeed(motionSpeed);
            }
        }

        public string GetPlayingAnimation(string id, int typeId = 0)
        {
            int indexId = Common.CharacterIdToIndex(id);
            BaseCharacter chara = EventManager.GetEventCharaFromID(indexId, id, (TypeId)typeId);
            if (chara != null)
            {
                return chara.GetPlayingAnimation();
            }
            // An unknown character gives an empty string here, whereas the position getters return
            // null.
            return string.Empty;
        }

        // ----------------------------------------------------------------
        //  サウンド
        // ----------------------------------------------------------------
        /// <summary>
        /// ＢＧＭの再生
        /// </summary>
        public void PlayBGM(string soundName, float fadeInCount = 0, float fadeOutCount = 0, bool isLoop = true)
        {
            // A fade time of 0 turns that fade off; for example, fadeInCount 1.5 turns fade-in on
            // for 1.5 with fade-out off.
            SoundManager.PlayBGM(soundName, isLoop, 0, (fadeInCount != 0), fadeInCount, (fadeOutCount != 0), fadeOutCount);
        }

        /// <summary>
        /// ＢＧＭの停止
        /// </summary>
        public void StopBGM(float fadeCount = 0)
        {
            SoundManager.StopBGM((fadeCount != 0), fadeCount);
        }

        public void PauseBGM()
        {
            SoundManager.PauseBGM( 0 );
        }

        public void ResumeBGM()
        {
            SoundManager.ResumeBGM( 0 );
        }

        /// <summary>
        /// ＳＥの再生
        /// </summary>
        /// <param name="soundName">Sound name.</param>
        public void PlaySE(String seName, bool bLoop = false)
        {
            string cue_Name = null;
            int cue_ID = 0;
            
            // Common.GetSEParameter resolves the script name to a cue sheet and cue id; an unknown
            // name plays nothing and raises no error.
            if(Common.GetSEParameter(seName, ref cue_Name, ref cue_ID) == true)
            {
                SoundManager.PlaySEWithSheet( cue_Name, cue_ID, AudioPlayerCri.seCategory.seCategoryMain );
            }
        }

        /// <summary>
        /// ＳＥの再生
        /// </summary>
        /// <param name="seName">Sound name.</param>
        public void PlayLoopSE(String seName)
        {
            string cue_Name = null;
            int cue_ID = 0;

            if(Common.GetSEParameter(seName, ref cue_Name, ref cue_ID) == true)
            {
                SoundManager.PlaySEWithSheet( cue_Name, cue_ID, AudioPlayerCri.seCategory.seCategoryMain );
            }
        }

        /// <summary>
        /// ＳＥを止める
        /// </summary>
        /// <param name="soundName">Sound name.</param>
        public void StopSE(String seName)
        {
            string cue_Name = null;
            int cue_ID = 0;

            // Stopping uses the same name lookup as playing, so the name must match the one used
            // to start the sound.
            if(Common.GetSEParameter(seName, ref cue_Name, ref cue_ID) == true)
            {
                SoundManager.StopSE( cue_Name, cue_ID );
            }
        }

        // ----------------------------------------------------------------
        //  Scene
        // ----------------------------------------------------------------

#region Standard Library

#region string
        // 第1要素は1～numの範囲で指定する必要
        /// <summary>
        /// view a search result
        /// </summary>
        /// <returns>要素番号（存在しなければ0を返す・先頭要素は1）</returns>
        /// <param name="inputStr">Input string.</param>
        /// <param name="searchStr">Search string.</param>
        /// <param name="startIndex">START index.</param>
        public int StringFind(string inputStr, string searchStr, int startIndex)
        {
            /// 子供のサビに出現「こっどもたっはっきっれい　まっみっどりっいっろ」
            /// inputStr = 検索対象の文字列全体（配列）
            /// searchStr = 検索する文字列
            /// startIndex = 検索対象↑の配列の何文字目から探すか
            /// 文字配列 1文字目から向こう　の　指定の位置から探す
            /// この配列で数えて 「き」の文字が一番最初に出現場所は32番目
            /// 0を足した場合、先頭文字は32
            /// 5 と足した場合                   「　まっみ」　の　「ま」が出現（配列で数えて20）

            var output = inputStr.IndexOf(searchStr, startIndex - 1);
            // startIndex is one-based, like Lua, and converted for IndexOf, so it must be at least
            // 1 or IndexOf throws. For example, ("abcabc", "c", 4) searches from index 3, finds
            // index 5 and returns 6.
            if (output < 0)
            {
                // When the text is not found, IndexOf's -1 is returned unchanged.
                return output;
            }
            return output + 1;
        }

        /// <summary>
        /// view a small piece of text from a search result
        /// </summary>
        /// <returns>出力された小文字</returns>
        /// <param name="inputStr">Input string.</param>
        /// <param name="startIndex">封入対象先頭番目.</param>
        /// <param name="endIndex">封入対象の最後番目.</param>
        public string StringSub(string inputStr, int startIndex, int endIndex)
        {
            // Both ends are one-based and inclusive. For example, ("abcdef", 2, 4) becomes
            // Substring(1, 3), which is "bcd". An endIndex of 0 or less returns the rest, so
            // ("abcdef", 3, 0) gives "cdef".
            if (endIndex > 0)
            {
                var length = endIndex - startIndex + 1; // +1は、最後の文字が入らないと困るから

                return inputStr.Substring(startIndex - 1, length);
            }
            return inputStr.Substring(startIndex - 1);
        }
#endregion

#region 数学
        /// <summary>
        /// 数値を入れてラジアン表記で返す
        /// </summary>
        /// <returns>The rad.</returns>
        /// <param name="rad">Float.</param>
        public float MathRad(float rad)
        {
            // Converts degrees to radians, for example 180 to about 3.14159; MathSin and MathCos
            // expect radians.
            return rad * Mathf.Deg2Rad;
        }

        /// <summary>
        /// 数値を入れてsinの角度を返す
        /// </summary>
        /// <returns>The sin.</returns>
        /// <param name="sin">Float.</param>
        public float MathSin(float sin)
        {
            return Mathf.Sin(sin);
        }

        /// <summary>
        /// 数値を入れてcosの角度を返す
        /// </summary>
        /// <returns>The cos.</returns>
        /// <param name="cos">Float.</param>
        public float MathCos(float cos)
        {
            return Mathf.Cos(cos);
        }
#endregion
#endregion

        // ----------------------------------------------------------------
        //  資源ロードシステム
        // ----------------------------------------------------------------
        /// <summary>
        /// 再マッピング
        /// </summary>
        public void Relocation( int relocationProgression )
        {
            // IsDuring is set before the coroutine starts, so the very next zero-wait already
            // blocks on the relocation.
            ObjectPlacementManager.IsDuring = true;
            StartCoroutine( CoroutineRelocation( relocationProgression ) );
        }

        /// <summary>
        /// isFloorID
        /// 今いるフロアのフロアＩＤを返す
        /// </summary>
        public string GetFloorID()
        {
            // The current scene name is mapped to a floor id through
            // ParameterManager.GetFloorData.
            string sceneName = Application.loadedLevelName;
            string retName = ParameterManager.GetFloorData(sceneName);
            return retName;
        }

        /// <summary>
        /// 指定キーの入力待ち
        /// </summary>
        public void GetInput(string key)
        {
            // Keys that are not listed in INPUT_CODE.names are ignored, so the script is not left
            // waiting for a key that can never be pressed.
            int num = Array.IndexOf(INPUT_CODE.names, key);
            if( num < 0 )
            {
                return;
            }

            // The script waits on the press only if it also sets the INPUT bit with
            // SetCoroutineWait.
            StartCoroutine( CoroutineGetInput(key) );
        }

        /// <summary>
        /// 指定した名前のオブジェクトを非表示にする
        /// </summary>
        /// <param name="name">オブジェクト名.</param>
        public void HideObject(string name)
        {
            // GameObject.Find only finds active objects, so an already hidden object is not found
            // and nothing happens.
            GameObject objGame = GameObject.Find(name);
            if(objGame != null)
            {
                objGame.SetActive(false);
            }
        }


        /// <summary>
        /// 待ち状態を設定する
        /// </summary>
        public void SetCoroutineWait(params int[] state)
        {
            // Values are ORed into coroutineWait. For example, (2, 256) sets MOVE_CHARA and
            // MESSAGE, giving 258, and one argument of 258 does the same. An argument equal to
            // exactly 1 sets every bit and stops, but 3 only adds ALL_WAIT and MOVE_CHARA as two
            // ordinary bits.
            if( state == null || state.Length <= 0 )
            {
                return;
            }

            for (int i = 0; i < state.Length; ++i )
            {
                CoroutineWait func = (CoroutineWait)state[i];

                if( func == CoroutineWait.ALL_WAIT )
                {
                    coroutineWait = 0;
                    // Complementing zero sets every bit, including ones no check reads, so every
                    // gated condition in WaitStateCheck is waited on.
                    coroutineWait = ~coroutineWait;
                    break;
                }
                coroutineWait = ( coroutineWait | (CoroutineWait)state[i] );
            }
        }

        #region Vibration

        /// <summary>
        /// バイブ強制発生
        /// </summary>
        /// <param name="smallMotor">左側のバイブ強度.</param>
        /// <param name="bigMotor">右側のバイブ強度.</param>
        /// <param name="time">継続秒数.</param>
        public void SetVibration(float smallMotor, float bigMotor, float time)
        {
            // The motor strengths and duration pass straight to InputManager.
            InputManager.SetVibration(smallMotor, bigMotor, time);
        }

        public void StopVibration()
        {
            InputManager.StopVibration();
        }
        #endregion
        #region Power

        /// <summary>
        /// システムフラグに関わらず、常時電源ONにする
        /// </summary>
        public void EnablePowerTick()
        {
            // This method stores false into RenderSystem.PowerTick, and DisablePowerTick stores
            // true.
            RenderSystem.PowerTick = false;
        }

        /// <summary>
        /// システムフラグにより、電源OFFにする（アプリの立ち上げでデフォルトパス設定の場合は、何もしない）
        /// </summary>
        public void DisablePowerTick()
        {
            RenderSystem.PowerTick = true;
        }

        #endregion

        /// <summary>
        /// 加えるキャラクターの名前入力画面を開く
        /// </summary>
        /// <param name="charaID">入力する主人公のキャラクターID</param>
        public void InputCharacterName(string charaID)
        {
            // WaitStateCheck holds any zero-wait while the name-entry window is open, whatever
            // bits are set.
            GuiManager.InputCharacterName(charaID);
        }

        public void InputAirShipName()
        {
            GuiManager.InputAirShipName();
        }

        public float GetCameraFieldView()
        {
            return MainCameraControl.camera.fieldOfView;
        }

        public void SetCameraFieldView(float fieldView, float time=0)
        {
            // The field-of-view change runs as a coroutine on this component; the time default of
            // 0 is passed on unchanged.
            StartCoroutine(MainCameraControl.UpdateFieldView(fieldView, time));
        }

        public string GetCameraAimOffset()
        {
            Vector3 pos = MainCameraControl.GetAimOffset();

            // Returned as a comma-separated "x,y,z" string, like the other vector getters.
            return pos.x.ToString() + "," + pos.y.ToString() + "," + pos.z.ToString();
        }

        public void UpdateCameraAimOffset(float x, float y, float z, float time=0)
        {
            Vector3 pos = new Vector3(x, y, z);
            StartCoroutine(MainCameraControl.UpdateAimOffset(pos, time));
        }

        public string GetCameraAngle()
        {
            Vector3 rot = MainCameraControl.GetRotation();
            return rot.x.ToString() + "," + rot.y.ToString() + "," + rot.z.ToString();
        }

        public void SpinCameraAngle(float x, float y, float z, float time=0)
        {

            Vector3 rot = new Vector3(x, y, z);
            StartCoroutine(MainCameraControl.SpinToRotation(rot, time));
        }
        
        public string GetCameraPosition()
        {
            Vector3 pos = MainCameraControl.GetPosition();
            return pos.x.ToString() + "," + pos.y.ToString() + "," + pos.z.ToString();
        }

        public void SetCameraPosition(float x, float y, float z)
        {
            // Works out the offset from the current camera position to the target and moves the
            // look-at point by that offset at once. For example, eye (0,5,-10) to (2,5,-10) shifts
            // a look-at of (0,0,0) to (2,0,0).
            Vector3 eye = MainCameraControl.GetPosition();
            Vector3 nextEye = new Vector3(x, y, z);
            Vector3 toEye = nextEye - eye;


            Vector3 lookAt = MainCameraControl.GetLookAtPosition();
            MainCameraControl.MoveToLookAtPosition(lookAt + toEye, 0, CAMERA_MOVE_TYPE.LINEAR, Common.CAMERA_MOVE_NONE, Common.CAMERA_MOVE_NONE);

        }

        /// <summary>
        /// Same offset method as SetCameraPosition, but over time with the given move type and
        /// tangents; 999 is passed through as the default tangent value.
        /// </summary>
        public void MoveCameraToPosition(float x, float y, float z, float time, int moveType = 1, float inTan=999, float outTan=999)
        {
            Vector3 eye = MainCameraControl.GetPosition();
            Vector3 nextEye = new Vector3(x, y, z);
            Vector3 toEye = nextEye - eye;


            Vector3 lookAt = MainCameraControl.GetLookAtPosition();
            MainCameraControl.MoveToLookAtPosition(lookAt + toEye, time, (CAMERA_MOVE_TYPE)moveType, inTan, outTan);
        }

        public void MoveCameraToCharacter(string charId, float time, int moveType = 1, int typeId = 0, float inTan=999, float outTan=999)
        {
            int indexId = Common.CharacterIdToIndex(charId);
            BaseCharacter chara = EventManager.GetEventCharaFromID(indexId, charId, (TypeId)typeId);
            if (chara != null)
            {
                StartCoroutine(MainCameraControl.MoveToLookAtCharacterPosition(chara, time, (CAMERA_MOVE_TYPE)moveType, inTan, outTan));
            }
        }

        public void FollowCamera(string charId, float time, int moveType=1, int typeId=0, float inTan=999, float outTan=999)
        {
            int indexId = Common.CharacterIdToIndex(charId);
            BaseCharacter chara = EventManager.GetEventCharaFromID(indexId, charId, (TypeId)typeId);
            if(chara != null)
            {
                StartCoroutine(MainCameraControl.ChangeFollowTarget(chara, time, (CAMERA_MOVE_TYPE)moveType, inTan, outTan));
            }
        }

        public void StopFollowCamera()
        {
            MainCameraControl.StopTargetFollorw();
        }

        public void ShakeCamera( float interval, float intervalRatio, float limitInterval, float minHeight, float maxHeight, float minWidth, float maxWidth, float valueRatio, float limitValue, float endTime )
        {
            MainCameraControl.SetShake(interval, intervalRatio, limitInterval, minHeight, maxHeight, minWidth, maxWidth, valueRatio, limitValue, endTime);
        }

        public void StopShakeCamera()
        {
            MainCameraControl.StopShake();
        }

        public void ResetCamera(float time, int moveType = 1, int typeId = 0, float inTan = 999, float outTan = 999)
        {
            // Skipped during an event battle whose encounter camera move was cancelled by
            // UnBattleMoveCamera.
            if (BattleManager.IsEncountMoveCamera == false && BattleManager.IsEventBattle == true)
            {
                return;
            }

            StartCoroutine(MainCameraControl.SetFloorCamera(time, (CAMERA_MOVE_TYPE)moveType, inTan, outTan));
        }

        /// <summary>
        /// カメラのズーム
        /// </summary>
        /// <param name="distance">カメラの距離</param>
        /// <param name="time">移動速度</param>
        public void ZoomCamera(float distance, float time=0.0f)
        {
            StartCoroutine(MainCameraControl.ZoomToLookAt(distance, time));
        }

        public void KeepRadiusCamera(int enable)
        {
            // Any value above 0 turns the radius lock on.
            MainCameraControl.IsKeepRadius = (enable > 0) ? (true) : (false);
        }

        public float GetCameraDistance()
        {
            return MainCameraControl.Distance;
        }

        /// <summary>
        /// ボスバトル前のカメラの移動をキャンセルする
        /// </summary>
        public void UnBattleMoveCamera()
        {
            BattleManager.IsEncountMoveCamera = false;
        }

        /// <summary>
        /// ボスバトルムービーを無効にする
        /// </summary>
        public void DisableBattleMoveCamera()
        {
            BattleManager.IsBattleMoveCamera = false;
        }

        /// <summary>
        /// ボスバトルのカメラの移動を有効にする
        /// </summary>
        public void EnableBattleMoveCamera()
        {
            BattleManager.IsBattleMoveCamera = true;
        }

        public void DisableCameraLock()
        {
            MainCameraControl.CameraLock = false;
        }

        public void EnableCameraLock()
        {
            MainCameraControl.CameraLock = true;
        }

        public void DisableWinMotion()
        {
            BattleManager.DisableWinMotion = true;
        }

        public void EnableWinMotion()
        {
            BattleManager.DisableWinMotion = false;
        }

        public void FadeOut(float time, int type)
        {
            // Clears any pending party change before fading, so a later ChangeSceneCoroutine does
            // not open the organize window.
            EventManager.IsPartyInOut = false;
            StartCoroutine(GuiManager.FadeOutCoroutine(time));
        }

        public void FadeIn(float time, int type)
        {
            StartCoroutine(GuiManager.FadeInCoroutine(time));
        }

        public bool IsFade()
        {
            return GuiManager.Fading;
        }

        public void SetFilter( float r, float g, float b, float a, float time )
        {
            GuiManager.SetFilter( r, g, b, a, time );
        }

        /// <summary>
        /// モノクロフィルター
        /// </summary>
        public void SetFilterMonochorome( float _time )
        {
            GuiManager.SetFilter_Monochorome( _time );
        }

        /// <summary>
        /// セピアフィルター
        /// </summary>
        public void SetFilterSepia( float _time )
        {
            GuiManager.SetFilter_Sepia( _time );
        }

        /// <summary>
        /// フィルターの停止
        /// </summary>
        public void StopFilter( float time )
        {
            GuiManager.StopFilter( time );
        }

        // ----------------------------------------------------------------
        //  エフェクト
        // ----------------------------------------------------------------
        public int PlayEffectToPosition(string effectId, float x, float y, float z)
        {
            // Returns -1 when no effect is created. Otherwise the effect's hash code serves as its
            // handle for the other effect methods and is recorded for waits and cleanup.
            EffectUnit effectUnit = EffectManager.PlayEffectNoLoad(effectId, new Vector3(x, y, z), null);
            if (effectUnit == null)
            {
                return -1;
            }

            int hashCode = effectUnit.GetHashCode();


            effectHashList.Add(hashCode);
            return hashCode;
        }

        public int PlayEffectToCharacter(string effectId, string charaId, string nodeName)
        {
            int charaIndex = Common.CharacterIdToIndex(charaId);
            // The character is looked up by index with an empty id and TypeId.CHARA_ID.
            BaseCharacter baseChara = EventManager.GetEventCharaFromID(charaIndex, String.Empty, TypeId.CHARA_ID);

            if (baseChara == null)
            {
                return 0;
            }
            
            Transform parent = baseChara.transform;
            // With a node name, the effect is attached to that child at local zero. A missing
            // character or node returns 0, while a failed effect returns -1.
            if (!OtherExtention.IsNullOrEmpty(nodeName))
            {
                Transform target = baseChara.transform.FindInChildren(nodeName);
                if (target == null)
                {
                    return 0;
                }
                parent = target;
            }

            EffectUnit effectUnit = EffectManager.PlayEffectNoLoad(effectId, Vector3.zero, parent);
            if (effectUnit == null)
            {
                return -1;
            }

            int effectUnitHash = effectUnit.GetHashCode();
            effectHashList.Add(effectUnitHash);
            return effectUnitHash;
        }

        public void StopEffect(int efUnitHashCode)
        {
            // The int overloads act on one handle from the PlayEffect methods; the ID overloads
            // pass a string effect id to EffectManager.
            EffectManager.StopEffect(efUnitHashCode);
        }

        public void StopEffectID(string effectId)
        {
            EffectManager.StopEffect(effectId);
        }

        public void PauseEffect(int efUnitHashCode)
        {
            // Pausing and resuming set the effect speed to 0 and 1.
            EffectManager.SetSpeedEffect(efUnitHashCode, 0f);
        }

        public void PauseEffectID(string effectId)
        {
            EffectManager.SetSpeedEffect(effectId, 0f);
        }

        public void ResumeEffect(int efUnitHashCode)
        {
            EffectManager.SetSpeedEffect(efUnitHashCode, 1f);
        }

        public void ResumeEffectID(string effectId)
        {
            EffectManager.SetSpeedEffect(effectId, 1f);
        }

        public void MoveEffectToXYZ(int efUnitHashCode, float speed, float x, float y, float z)
        {
            EffectManager.MoveEffectToXYZ(efUnitHashCode, speed, x, y, z);
        }

        public void MoveEffectIDToXYZ(string effectId, float speed, float x, float y, float z)
        {
            EffectManager.MoveEffectToXYZ(effectId, speed, x, y, z);
        }

        public void FadeOutEffect(int efUnitHashCode, float time)
        {
            // Fades go from full to zero alpha or the reverse over time, with PAUSE_FLAG.EVENT
            // passed to EffectManager.
            EffectManager.AlphaFadeEffect(efUnitHashCode, 1.0f, 0.0f, time, PAUSE_FLAG.EVENT);
        }

        public void FadeOutEffectID(string effectId, float time)
        {
            EffectManager.AlphaFadeEffect(effectId, 1.0f, 0.0f, time, PAUSE_FLAG.EVENT);
        }

        public void FadeInEffect(int efUnitHashCode, float time)
        {
            EffectManager.AlphaFadeEffect(efUnitHashCode, 0.0f, 1.0f, time, PAUSE_FLAG.EVENT);
        }

        public void FadeInEffectID(string effectId, float time)
        {
            EffectManager.AlphaFadeEffect(effectId, 0.0f, 1.0f, time, PAUSE_FLAG.EVENT);
        }

        // ----------------------------------------------------------------
        //  リソースロード
        // ----------------------------------------------------------------
        /// <summary>
        /// イベント用エフェクトロード
        /// </summary>
        /// <param name="resourceName">Resource name.</param>
        public void LoadResourceEffect(string resourceName)
        {
            // Loaded under the field category, so the event-category unload at the end of
            // DoEventCoroutine does not release it.
            string path = "Effect/Prefab/" + resourceName;
            ResourceManager.loadCategory category = ResourceManager.loadCategory.loadCategoryField;
            StartCoroutine(ResourceManager.LoadResource(path, null, category));
        }

        /// <summary>
        /// イベント用キャラクターロード
        /// </summary>
        public void LoadResourceCharacter(string resourceName)
        {
            // BodyとHeadだってLoadされるってことを知っておかないと困る
            string path = Common.GetCharacterPath(resourceName);
            ResourceManager.loadCategory category = ResourceManager.loadCategory.loadCategoryField;
            StartCoroutine(ResourceManager.LoadResource(path, null, category));
        }

        /// <summary>
        /// イベント用アニメーションのロード
        /// </summary>
        /// <param name="id">Identifier.</param>
        public void LoadResourceAnimation(string id, string AnimationName, int typeId = 0)
        {
            if (OtherExtention.IsNullOrEmpty(AnimationName))
            {
                return;
            }
            int indexId = Common.CharacterIdToIndex(id);
            BaseCharacter chara = EventManager.GetEventCharaFromID(indexId, id, (TypeId)typeId);

            // Nothing is loaded for an unknown character or for a clip
            // Common.IsResidentStateOrClip reports as already resident.
            if( chara != null && Common.IsResidentStateOrClip(chara, AnimationName) == false )
            {
                string path = Common.GetAnimationClipFilePath(chara.animator, AnimationName);
                ResourceManager.loadCategory category = ResourceManager.loadCategory.loadCategoryField;
                StartCoroutine(ResourceManager.LoadResource<AnimationClip>(path, null, category));
            }
        }

        /// <summary>
        /// SEのロード
        /// 読み込んだSEは明示的に消すまでメモリ上に存在し続ける
        /// </summary>
        /// <param name="resourceName">Resource name.</param>
        public void LoadResourceSE(string resourceName)
        {
            // Cue sheets go into SE_EVENT, which DoEventCoroutine removes once the event ends.
            SoundManager.AddCueSheet("SE_EVENT", resourceName);
        }

        public void UnreleaseResource(string resourceName)
        {
        }

        public void UnloadResource()
        {
            // Releases the event category immediately while the script is still running.
            ResourceManager.UnLoadResource(ResourceManager.loadCategory.loadCategoryEvent);
        }

        /// <summary>
        /// オブジェクトのロードチェック
        /// </summary>
        /// <returns><c>true</c>, if check resource was loaded, <c>false</c> otherwise.</returns>
        /// <param name="resourceName">Resource name.</param>
        public bool LoadCheckResource(string resourceName)
        {
            return ResourceManager.IsResourceLoaded(resourceName);
        }

        // アイテム追加
        public void AddItem(string itemId, short num, int flag = 0)
        {
            // Counts below 1 are ignored, so the ushort cast only sees positive values up to
            // short's maximum of 32767.
            if (num < 1)
            {
                return;
            }
            int id = Common.ItemIdToIndex(itemId);

            ItemManager.AddHaveItem(id, (ushort)num);
        }

        // アイテム除去
        public void SubItem(string itemId, short num)
        {
            if (num < 1)
            {
                return;
            }
            int id = Common.ItemIdToIndex(itemId);

            ItemManager.RemoveHaveItem(id, (ushort)num);
        }

        public UInt16 GetItemNumber(string itemId)
        {
            int id = Common.ItemIdToIndex(itemId);
            return ItemManager.GetHaveItemNum(id);
        }

        // ギル設定
        public void SetMoney(UInt32 money)
        {
            Common.SetMoney(money);
        }

        // ギル取得
        public UInt32 GetMoney()
        {
            return Common.GetMoney();
        }

        // ギル加算
        public void AddMoney(UInt32 addMoney)
        {
            Common.AddMoney(addMoney);
        }

        // ギル減算
        public void SubMoney(UInt32 subMoney)
        {
            Common.SubMoney(subMoney);
        }

        public int CheckEnoughMoney( uint checkMoney )
        {
            // Returns 1 or 0 so a script can test the result as a number.
            var flag = ( SaveDataManager.CheckEnoughMoney( checkMoney ) ) ? ( 1 ) : ( 0 );
            return flag;
        }

        /// <summary>
        /// 武器を追加して装備する
        /// </summary>
        /// <param name="charaId">Chara identifier.</param>
        /// <param name="itemId">Item identifier.</param>
        public static void AddItemAndEquipWeapon(string charaId, string itemId)
        {
            // Static, so reflection ignores the instance passed at registration. The weapon model
            // is rebuilt only for a spawned party member, through GameManager.StartIE because
            // there is no instance to start a coroutine on.
            int cid = Common.CharacterIdToIndex(charaId);
            int iid = Common.ItemIdToIndex(itemId);
            ParameterManager.AddItemAndEquipWeapon(cid, iid);

            // 武器を上書きする

            // 生成している場合だけ処理する
            if (FieldPartyManager.IsPartyExistence(cid))
            {
                PlayerControl player = FieldPartyManager.GetPlayerControl(cid);
                if (player != null)
                {
                    GameManager.StartIE(CharacterCreator.CreateWeaponCoroutine(player));
                }
            }
        }

        /// <summary>
        /// アクセサリを追加して装備する
        /// </summary>
        /// <param name="charaId">Chara identifier.</param>
        /// <param name="itemId">Item identifier.</param>
        public static void AddItemAndEquipAccessory(string charaId, string itemId)
        {
            int cid = Common.CharacterIdToIndex(charaId);
            int iid = Common.ItemIdToIndex(itemId);
            ParameterManager.AddItemAndEquipAccessory(cid, iid);
        }

        /// <summary>
        /// マテリアを追加して装備する
        /// </summary>
        /// <param name="charaId">Chara identifier.</param>
        /// <param name="itemId">Item identifier.</param>
        public static void AddItemAndEquipMateria(string charaId, string itemId)
        {
            int cid = Common.CharacterIdToIndex(charaId);
            int iid = Common.ItemIdToIndex(itemId);
            ParameterManager.AddItemAndEquipMateria(cid, iid);
        }

        /// <summary>
        /// ギミック動作
        /// </summary>
        /// <param name="groupId">Group identifier.</param>
        public void GimmickStart(string groupId)
        {
            // ギミックオブジェクト以下のギミックスクリプトの動作開始
            GameObject objGimmickObject = Common.SearchObject(groupId, "Gimmick");
            // Starts Gimmick on every BaseGimmickObject under the group, each as a coroutine on
            // this component.
            if (objGimmickObject != null)
            {
                BaseGimmickObject[] gimmicks = objGimmickObject.GetComponentsInChildren<BaseGimmickObject>();
                for (int i = 0; i < gimmicks.Length; ++i)
                {
                    StartCoroutine(gimmicks[i].Gimmick());
                }
            }
        }

        /// <summary>
        /// ギミックフェード操作
        /// </summary>
        /// <param name="groupId">Group identifier.</param>
        public void FadeGimmick(string groupId, float fadeTime, int isFade)
        {
            GameObject gimmickObject = Common.SearchObject(groupId, "Gimmick");
            if (gimmickObject != null)
            {
                // A gimmick with its own BaseGimmickObject fades itself, and isFade is not used;
                // otherwise a CharacterColorChanger is added if missing and the generic fade runs
                // with isFade.
                BaseGimmickObject baseGimmick = gimmickObject.GetComponent<BaseGimmickObject>();
                if (baseGimmick != null)
                {
                    StartCoroutine(baseGimmick.FadeGimmick(fadeTime));
                }
                else
                {
                    CharacterColorChanger charaColorChanger = gimmickObject.GetComponent<CharacterColorChanger>();
                    if (charaColorChanger == null)
                    {
                        charaColorChanger = gimmickObject.AddComponent<CharacterColorChanger>();
                    }

                    StartCoroutine(FadeObjectCoroutine(charaColorChanger, fadeTime, isFade));
                }
            }
        }

        /// <summary>
        /// ギミックトリガ設定
        /// </summary>
        /// <param name="groupId">Group identifier.</param>
        /// <param name="trigger">Trigger.</param>
        public void SetGimmickTrigger( string groupId, int trigger )
        {
            GameObject objGimmickObject = Common.SearchObject( groupId, "Gimmick" );
            if( objGimmickObject != null )
            {
                BaseGimmickObject[] gimmicks = objGimmickObject.GetComponentsInChildren<BaseGimmickObject>();
                for( int i = 0 ; i < gimmicks.Length ; ++i )
                {
                    // The integer is cast to GIMMICK_TRIGGER and applied to every gimmick under
                    // the group.
                    gimmicks[i].ChangeGimmickTrigger( (GIMMICK_TRIGGER)trigger );
                }
            }
        }

        /// <summary>
        /// 飛行機に乗り、移動する
        /// </summary>
        public void RideAirShip()
        {
            GameObject obj = GameObject.Find("AirShip");
            if (obj == null)
            {
                return;
            }

            AirShipControl airShipCtrl = obj.GetComponent<AirShipControl>();
            airShipCtrl.EventRide();
        }

        /// <summary>
        /// 飛行機の座標指定
        /// </summary>
        /// <param name="x">飛行機のx座標</param>
        /// <param name="y">">飛行機のy座標</param>
        /// <param name="z">">飛行機のz座標</param>
        public void SetAirShipPosition(float x, float y, float z)
        {
            GameObject obj = GameObject.Find("AirShip");
            if (obj == null)
            {
                return;
            }

            obj.transform.position = new Vector3(x, y, z);
            // The new position is saved together with the current forward direction through
            // Common.SaveAirShipTransform.
            Common.SaveAirShipTransform(obj.transform.position, obj.transform.forward);
        }

        /// <summary>
        /// 雪エミッションレートの演出
        /// </summary>
        /// <param name="rate">降下速度</param>
        /// <param name="time">降下にかかる時間</param>
        public void SetSnowEmissionRate(float rate, float time)
        {
            // An exact match with the current rate does nothing. A time of 0 or less sets the rate
            // at once, which also keeps SnowEmissionRateCoroutine from dividing by zero.
            if (SnowManager.EventEmissionRate == rate)
            {
                return;
            }

            if(time <= 0.0f)
            {
                SnowManager.EventEmissionRate = rate;
            }
            else
            {
                StartCoroutine(SnowEmissionRateCoroutine(rate, time));
            }
        }

        public void SetFog(string name, float time, float startRate = 0, float endRate = 1.0f)
        {
            // SetFog and ResetFog call the same coroutine and differ only in default rates: 0 to 1
            // for SetFog and 1 to 0 for ResetFog.
            StartCoroutine(SceneManager.UpdateFogCoroutine(name, time, startRate, endRate));
        }

        public void ResetFog(string name, float time, float startRate = 1.0f, float endRate = 0)
        {
            StartCoroutine(SceneManager.UpdateFogCoroutine(name, time, startRate, endRate));
        }

        /// <summary>
        /// サブクエへの敵レベルのロード時にいる敵のレベルを変更する
        /// </summary>
        /// <param name="groupId"></param>
        /// <param name="param"></param>
        public void SetEnemyLevel(string charaId, int level, int typeId=0)
        {
            int charaIndexID = Common.CharacterIdToIndex(charaId);
            FieldCharacter chara = (FieldCharacter)EventManager.GetEventCharaFromID(charaIndexID, charaId, (TypeId)typeId);
            if (chara != null)
            {
                // The level table lookup writes baseStatus through its out parameter; when it
                // returns false, the parameters are recalculated instead. Either way the enemy is
                // fully recovered afterwards.
                bool flag = Common.GetCharacterLvParameter(chara.charaParam.charaStatus.baseStatus.id, level, out chara.charaParam.charaStatus.baseStatus);
                if ( flag == false )
                {
                    CalcParameter.RecalcParameter( chara.charaParam );
                }
                chara.charaParam.FullRecovery();
            }
        }

        /// <summary>
        /// サブクエへの敵レベルのロード時にいる敵のレベルを下げる
        /// </summary>
        /// <param name="groupId"></param>
        /// <param name="param"></param>
        public void DownEnemyLevel(string charaId, int downLevel, int typeId=0)
        {
            int charaIndexID = Common.CharacterIdToIndex(charaId);
            FieldCharacter chara = (FieldCharacter)EventManager.GetEventCharaFromID(charaIndexID, charaId, (TypeId)typeId);
            if( chara != null )
            {
                int level = chara.charaParam.charaStatus.baseStatus.lv;
                level -= downLevel;
                // The level never goes below 1; for example, level 5 lowered by 7 gives -2, which
                // is raised to 1.
                if(level < 1)
                {
                    level = 1;
                }

                bool flag = Common.GetCharacterLvParameter(chara.charaParam.charaStatus.baseStatus.id, level, out chara.charaParam.charaStatus.baseStatus);
                if ( flag == false )
                {
                    CalcParameter.RecalcParameter( chara.charaParam );
                }

                chara.charaParam.FullRecovery();
            }
        }

        #region 包囲竜イベント

        public void NurseryRhymes()
        {
            // A voice volume within 0.001 of zero plays bgm_0078 and anything louder plays
            // bgm_0043, both looped with no fades.
            if (OtherExtention.SafeEquals(Common.GetVoiceVolume(), 0.0f, 0.001f))
            {
                PlayBGM("bgm_0078", 0, 0, true);
            }
            else
            {
                PlayBGM("bgm_0043", 0, 0, true);
            }
       }
        #endregion

        #region イベント定数ファイル読み込み
        public void ChangeScene(string sceneName, float posX, float posY, float posZ, float rotY)
        {
            StartCoroutine(ChangeSceneCoroutine(sceneName, posX, posY, posZ, rotY));
        }

        public IEnumerator ChangeSceneCoroutine(string sceneName, float posX, float posY, float posZ, float rotY)
        {
            // A pending party change opens the organize window first, and the scene change waits
            // until that window has closed.
            if(EventManager.IsPartyInOut == true)
            {
                EventManager.PartyOrganizeWindow();
            }

            while (GuiManager.IsPartyInOutShowing == true)
            {
                yield return 0;
            }

            // An empty party runs EventManager.EmptyPartyCheck to completion before the scene
            // changes.
            if(FieldPartyManager.GetPartyMemberNum() == 0)
            {
                yield return StartCoroutine(EventManager.EmptyPartyCheck());
            }

            SceneManager.ChangeScene(sceneName, posX, posY, posZ, rotY, false);
        }

        public void StartEvent(string eventFile)
        {
            // Nothing starts now. The name is only queued, and the chain happens when the current
            // script's loop ends and cleanup finds eventEnd set; a second call before then
            // replaces the queued name.
            eventEnd = true;
            nextFileName = eventFile;
        }

        public void StartEnding()
        {
            SceneManager.ChangeEndingScene();
        }

        public void LoadConstFile(string fileName)
        {
            // Deferred: the file runs during the next zero-wait, in the shared Lua state, and that
            // wait then ends at once.
            constFileName = fileName;
        }
#endregion

        #region バトルシーンへ
        //
        // 指定したIDのグループでバトル開始
        //
        public void BattleStart(string groupId, int playerDirection = 0)
        {
            // The battle setup runs as a coroutine, so this returns before the party window closes
            // or the battle begins.
            StartCoroutine(BattleSetUpCoroutine(groupId, playerDirection));
        }

        public void HideBattleResult()
        {
            // 非表示にしていても押したらResultに飛んでいたため必要
            BattleManager.IsShowResult = false;
        }

        public void SetBattlePosition(int playerDirection)
        {
            // The integer is cast straight to DIRECTION.
            BattleManager.KeepDirection = (DIRECTION)playerDirection;
        }

        public void BattleTargetEnemyId(string charaId)
        {
            // The enemy id is converted to its index before BattleManager stores it.
            BattleManager.TargetEnemyId = Common.CharacterIdToIndex(charaId);
        }

        public void AdjustEncountDistance(float distance)
        {
            FieldPartyManager.AdjustEncountDistance = distance;
        }
        #endregion

        #region キャンプ
        /// <summary>
        /// 全キャラを回復させる（宿屋に泊まる演出）
        /// </summary>
        public void Inn()
        {
            // Recovers the whole field party through FieldPartyManager.PartyRecovery.
            FieldPartyManager.PartyRecovery();
        }
        #endregion 
        #endregion



    }
}
