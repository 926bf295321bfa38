/*
 * Plays background music and sound effects through CRI Atom sources owned by one singleton object.
 * Awake builds two BGM sources that take turns so one can fade out while the next starts, three 2D
 * effect sources, and a pool of eight child objects with 3D sources; the static methods reach
 * these through the singleton Instance. BGM changes run as coroutines that record the source they
 * ramp in fadeInBgmIndex or fadeOutBgmIndex, which SetVolumeBGM, GetTimeBGM and cue sheet release
 * consult, and each fade loop waits while pauseBGM is set. Effect playbacks are logged in playList
 * so they can be stopped by cue, and Update returns finished 3D sources to the pool and drops
 * removed playbacks. A cue sheet must be added with AddCueSheet before any Play call can find it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Elvezo
{
    public sealed class AudioPlayerCri : SingletonMonoBehaviour<AudioPlayerCri>
    {
        /// <summary>
        /// Pool entry for one 3D effect: a child GameObject whose position places the sound, its
        /// source, and used, which ScoopAtomSource3D sets and SinkAtomSource3D or Update clears.
        /// </summary>
        private class CriAtomSource3D
        {
            public GameObject gameObject;
            public CriAtomSource atomSource;

            public bool used;
        }

        /// <summary>
        /// Two BGM sources on this object; PlayBGM starts the new track on the source after the
        /// playing one, so the old track can fade out at the same time.
        /// </summary>
        CriAtomSource[] atomSourceBGM = null;
        /// <summary>
        /// Indexed by seCategory: entries 0 to 2 are 2D sources on this object and 3 to 10 are the
        /// same sources held by the 3D pool, so volume, stop and pause calls by category reach
        /// pooled sources too.
        /// </summary>
        CriAtomSource[] atomSourceSE = null;

        /// <summary>
        /// Eight entries, one per 3D category, in category order.
        /// </summary>
        CriAtomSource3D[] atomSource3DSE = null;

        /// <summary>
        /// Set once BGM is paused, either at once or at the end of a pausing fade-out, and cleared
        /// by ResumeBGM; while it is set, every delay or fade loop in the BGM coroutines stops
        /// advancing, so a pause in the middle of a cross-fade freezes both ramps.
        /// </summary>
        private bool pauseBGM;

        /// <summary>
        /// Index of the BGM source that a fade-in coroutine is waiting to start or ramping, or -1.
        /// SetVolumeBGM skips this source so it does not override the ramp.
        /// </summary>
        private int fadeInBgmIndex = -1;
        /// <summary>
        /// Index of the BGM source a fade-out coroutine is ramping, or -1; SetVolumeBGM, ResumeBGM
        /// and GetTimeBGM leave that source alone.
        /// </summary>
        private int fadeOutBgmIndex = -1;

        /// <summary>
        /// Values double as indices into atomSourceSE: System 0, Main 1, Voice 2, and 3D_01 to
        /// 3D_08 are 3 to 10. seCategoryMax and seCategory3D_End both equal 11, the array length,
        /// and seCategory2DMax is 3, the number of 2D sources; StopSE, PauseSE and ResumeSE take
        /// seCategory3D_End to mean every category.
        /// </summary>
        public enum seCategory
        {
            seCategorySystem = 0,
            seCategoryMain,
            seCategoryVoice,
            seCategory3D_Start,
            seCategory3D_01 = seCategory3D_Start,
            seCategory3D_02,
            seCategory3D_03,
            seCategory3D_04,
            seCategory3D_05,
            seCategory3D_06,
            seCategory3D_07,
            seCategory3D_08,
            seCategory3D_End, // ここまで

            seCategoryMax = seCategory3D_End,

            // 2D最大数
            seCategory2DMax = seCategoryVoice + 1,
        };

        /// <summary>
        /// Last clamped volumes, static and readable from anywhere; Awake resets them to 1, and the
        /// Set methods store them after applying them to the sources, so fades and immediate starts
        /// read the current level from here.
        /// </summary>
        public static float volumeBGM { get; private set; }
        public static float volumeSE { get; private set; }
        public static float volumeVoice { get; private set; }

        /// <summary>
        /// Every playback started by PlaySE or Play3DSE, kept so StopSE can stop sounds by cue
        /// sheet and cue; Update drops entries the library reports as Removed.
        /// </summary>
        List<SEController> playList;

        /// <summary>
        /// Each record holds either cueId with cueName null or cueName with cueId -1, so a name
        /// never matches a record added by id and an id other than -1 never matches one added by
        /// name.
        /// </summary>
        struct SEController
        {
            public CriAtomExPlayback playBack;
            public string cueSheetName;
            public string cueName;
            public int cueId;
        }

        /// <summary>
        /// Only the object that is Instance after base.Awake builds the sources; any other copy
        /// returns with its arrays and playList left null.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            if(this != SingletonMonoBehaviour<AudioPlayerCri>.Instance)
            {
                return;
            }

            volumeBGM = 1.0f;
            volumeSE = 1.0f;
            volumeVoice = 1.0f;

            // Two BGM sources are enough to hold one track fading out while the next starts.
            int cnt = 2;
            atomSourceBGM = new CriAtomSource[cnt];
            for(int i = 0; i < cnt; i++)
            {
                atomSourceBGM[i] = gameObject.AddComponent<CriAtomSource>();
                atomSourceBGM[i].playOnStart = false;
                atomSourceBGM[i].use3dPositioning = false;
                atomSourceBGM[i].volume = volumeBGM;
            }

            // The array is sized 11, but this loop fills only the three 2D entries; the 3D loop
            // below fills indices 3 to 10.
            cnt = (int)seCategory.seCategory2DMax;
            atomSourceSE = new CriAtomSource[(int)seCategory.seCategoryMax];
            for(int i = 0; i < cnt; i++)
            {
                atomSourceSE[i] = gameObject.AddComponent<CriAtomSource>();
                atomSourceSE[i].playOnStart = false;
                atomSourceSE[i].use3dPositioning = false;
                // The Voice source takes the voice volume and the other two take the effect
                // volume; SetVolumeSE and SetVolumeVoice keep this split.
                if(i == (int)seCategory.seCategoryVoice)
                {
                    atomSourceSE[i].volume = volumeVoice;
                }
                else
                {
                    atomSourceSE[i].volume = volumeSE;
                }
                atomSourceSE[i].loop = false;
            }

            // 11 - 3 = 8 pooled 3D sources, one per 3D category.
            cnt = (int)seCategory.seCategory3D_End - (int)seCategory.seCategory3D_Start;
            atomSource3DSE = new CriAtomSource3D[cnt];
            for(int i = 0; i < cnt; i++)
            {
                atomSource3DSE[i] = new CriAtomSource3D();

                CriAtomSource3D src3D = atomSource3DSE[i];

                    // Each 3D source lives on its own child object, so its transform can be moved
                    // to a sound's position without moving the others; parenting also destroys the
                    // children with this object.
                    src3D.gameObject = new GameObject();
                    src3D.gameObject.name = "CriAtomSource3D_" + i;
                    src3D.gameObject.transform.parent = this.gameObject.transform;

                src3D.atomSource = src3D.gameObject.AddComponent<CriAtomSource>();
                src3D.atomSource.playOnStart = false;
                src3D.atomSource.use3dPositioning = true;
                src3D.atomSource.volume = volumeSE;
                src3D.atomSource.loop = false;

                src3D.used = false;

                // Pool slot i and category 3 + i share one source object; for example, slot 0 is
                // seCategory3D_01 (3).
                atomSourceSE[i + (int)seCategory.seCategory3D_Start] = src3D.atomSource;
            }

            // Starting capacity of 64; the list grows past that when needed.
            playList = new List<SEController>(64);
        }

        void Update()
        {
            if(atomSource3DSE != null)
            {
                for(int i = 0; i < atomSource3DSE.Length; i++)
                {
                    // Returns a 3D source to the pool once its playback finishes, stops or fails.
                    if(atomSource3DSE[i].used &&
                            (atomSource3DSE[i].atomSource.status == CriAtomSource.Status.PlayEnd ||
                             atomSource3DSE[i].atomSource.status == CriAtomSource.Status.Stop ||
                             atomSource3DSE[i].atomSource.status == CriAtomSource.Status.Error))
                    {
                        // A used source whose status reads Stop is also returned, so a source
                        // borrowed with ScoopAtomSource3D needs to be started before the next
                        // Update, as Play3DSE does in the same call.
                        SinkAtomSource3D(i);
                    }
                }
            }

            // Removed means the library has discarded the playback, so its record can no longer
            // stop anything; pruning each frame keeps playList to recent playbacks.
            playList.RemoveAll(x => x.playBack.GetStatus() == CriAtomExPlayback.Status.Removed);
        }

        /// <summary>
        /// Record for a playback started by cue id; its null cueName keeps the name-based StopSE
        /// from matching it.
        /// </summary>
        void AddSEControl(CriAtomExPlayback playBack, string cueSheetName, int cueId)
        {
            SEController con = new SEController();
            con.playBack = playBack;
            con.cueSheetName = cueSheetName;
            con.cueId = cueId;
            con.cueName = null;

            playList.Add(con);
        }

        void AddSEControl(CriAtomExPlayback playBack, string cueSheetName, string cueName)
        {
            SEController con = new SEController();
            con.playBack = playBack;
            con.cueSheetName = cueSheetName;
            con.cueId = -1;
            con.cueName = cueName;

            playList.Add(con);
        }

        /***
         * AddCueSheetは非同期でファイルを読み込み、キューシートの作成を行う。 
         */
        static public void AddCueSheet(string name, string acbFilePath, string awbFilePath = null, string cpkFilePath = null)
        {
            // Returns at once if a sheet of that name is already registered, so a second call with
            // other paths keeps the first sheet's files.
            if(CriAtom.GetCueSheet(name) != null)
            {
                return;
            }

            // Leading slashes are stripped; for example, "/bgm/a.acb" becomes "bgm/a.acb".
            acbFilePath = acbFilePath.TrimStart('/');

            if(!string.IsNullOrEmpty(awbFilePath))
            {
                awbFilePath = awbFilePath.TrimStart('/');
            }

            if(!string.IsNullOrEmpty(cpkFilePath))
            {
                // With a CPK path the files are read through the binder that ResourceLoader
                // returns for it; if there is none, the sheet is not added, and later Play calls
                // for that name find no sheet and return a default playback.
                CriFsBinder binder = ResourceLoader.GetCpkBinder(cpkFilePath);
                if(binder == null)
                {
                    return;
                }

                CriAtom.AddCueSheet(name, acbFilePath, awbFilePath, binder);
            }
            else
            {
                CriAtom.AddCueSheet(name, acbFilePath, awbFilePath, null);
            }
        }

        /***
         * RemoveCueSheetを即時にキューシートの解放を行う。
         */
        static public void RemoveCueSheet(string name)
        {
            // Releases by name even if a BGM source still uses the sheet; the int overload below
            // checks the other BGM source first.
            CriAtom.RemoveCueSheet(name);
        }

        /***
         * ScoopAtomSource3DでCriAtomSourceを借りて、
         * SinkAtomSource3Dで返却。
         */
        static public CriAtomSource ScoopAtomSource3D()
        {
            // Slots are taken in index order; this returns null when all eight are used, which
            // Play3DSE treats as no free source.
            AudioPlayerCri ins = SingletonMonoBehaviour<AudioPlayerCri>.Instance;
            for(int i = 0; i < ins.atomSource3DSE.Length; i++)
            {
                CriAtomSource3D src3D = ins.atomSource3DSE[i];
                if(src3D.used)
                {
                    continue;
                }

                src3D.used = true;
                return src3D.atomSource;
            }

            return null;
        }

        static public void SinkAtomSource3D(CriAtomSource sinkAtomSource)
        {
            // A source that is not in the pool, or is already free, is ignored; the loop stops at
            // the first used match.
            AudioPlayerCri ins = SingletonMonoBehaviour<AudioPlayerCri>.Instance;
            for(int i = 0; i < ins.atomSource3DSE.Length; i++)
            {
                CriAtomSource3D src3D = ins.atomSource3DSE[i];

                if(!src3D.used)
                {
                    continue;
                }

                if(src3D.atomSource == sinkAtomSource)
                {
                    SinkAtomSource3D(i);
                    break;
                }
            }
        }

        /// <summary>
        /// Clears only the used flag and does not stop playback, so a slot freed while it is still
        /// sounding can be handed out and moved by the next Play3DSE. i must be 0 to 7 or the array
        /// access throws.
        /// </summary>
        static public void SinkAtomSource3D(int i)
        {
            AudioPlayerCri ins = SingletonMonoBehaviour<AudioPlayerCri>.Instance;

            ins.atomSource3DSE[i].used = false;
        }

        static public void SetVolumeBGM(float volume)
        {
            AudioPlayerCri ins = SingletonMonoBehaviour<AudioPlayerCri>.Instance;

            volume = Mathf.Clamp(volume, 0.0f, 1.0f);
            // The volume is clamped first (1.3 becomes 1.0, -0.2 becomes 0), then applied to each
            // BGM source not under a fade; a fade-in picks up the stored value when it finishes,
            // and a fade-out ramps down from the value it captured at its start.
            for(int i = 0; i < ins.atomSourceBGM.Length; i++)
            {
                if(i != ins.fadeInBgmIndex && i != ins.fadeOutBgmIndex)
                {
                    ins.atomSourceBGM[i].volume = volume;
                }
            }

            volumeBGM = volume;
        }

        static public CriAtomExPlayback PlayBGM(string cueSheetName, string cueName, bool loop = true, float delay = 0.0f, bool fadeIn = true, float fadeInTime = 0.5f, bool fadeOut = true, float fadeOutTime = 0.5f)
        {
            // When the sheet is not loaded, this returns a default playback and leaves the current
            // BGM untouched.
            if(CriAtom.GetCueSheet(cueSheetName) == null)
            {
                return default(CriAtomExPlayback);
            }

            AudioPlayerCri ins = SingletonMonoBehaviour<AudioPlayerCri>.Instance;

            // フェード停止
            ins.StopAllCoroutines();
            // Cancelling every coroutine halts any running fade where it stands, and a cancelled
            // coroutine never reaches its own index reset, so both indices are reset here.
            ins.fadeInBgmIndex = -1;
            ins.fadeOutBgmIndex = -1;

            // target is the source that receives the new track: 0, unless a playing source is kept
            // to fade out, in which case it is the other source; source 0 fading gives 1, and
            // source 1 fading wraps to 0.
            int target = 0;
            for(int i = 0; i < ins.atomSourceBGM.Length; i++)
            {
                // A source that is still preparing is cut at once; its sheet is released only if
                // it differs from the new one, since the new track needs that sheet.
                if(ins.atomSourceBGM[i].status == CriAtomSource.Status.PrePlaying)
                {
                    ins.atomSourceBGM[i].Stop();
                    if(ins.atomSourceBGM[i].cueSheet != cueSheetName)
                    {
                        RemoveCueSheet(i);
                    }
                    continue;
                }

                if(ins.atomSourceBGM[i].status == CriAtomSource.Status.Playing)
                {
                    if(fadeOut && fadeOutTime > 0.0f)
                    {
                        ins.StartCoroutine(ins.FadeOutBgmCoroutine(i, fadeOutTime));
                        target = (i >= ins.atomSourceBGM.Length - 1) ? 0 : i + 1;
                        // With two sources, the one not examined after the break is the target,
                        // which is stopped below before it is reused.
                        break;
                    }
                    ins.atomSourceBGM[i].Stop();
                    if(ins.atomSourceBGM[i].cueSheet != cueSheetName)
                    {
                        RemoveCueSheet(i);
                    }
                }
            }

            ins.atomSourceBGM[target].cueSheet = cueSheetName;
            ins.atomSourceBGM[target].loop = loop;
            // Stopping clears anything left on the target, such as the old track of a cancelled
            // cross-fade, before the new cue plays.
            ins.atomSourceBGM[target].Stop();

            // Any delay or fade-in hands Play to FadeInBgmCoroutine, so the caller gets a default
            // playback instead of a handle; the cue name is set now because the coroutine calls
            // Play without one.
            if((fadeIn && fadeInTime > 0.0f) || delay > 0.0f)
            {
                ins.atomSourceBGM[target].cueName = cueName;
                ins.StartCoroutine(ins.FadeInBgmCoroutine(target, fadeIn, fadeInTime, delay));

                return default(CriAtomExPlayback);
            }
            else
            {
                ins.atomSourceBGM[target].cueName = cueName;
                // An immediate start uses the stored BGM volume, since the target may have been
                // left at a faded level.
                ins.atomSourceBGM[target].volume = volumeBGM;
                return ins.atomSourceBGM[target].Play(cueName);
            }
        }

        static public void StopBGM(bool fadeOut = true, float fadeOutTime = 0.5f)
        {
            AudioPlayerCri ins = SingletonMonoBehaviour<AudioPlayerCri>.Instance;

            // フェード停止
            ins.StopAllCoroutines();
            ins.fadeInBgmIndex = -1;
            ins.fadeOutBgmIndex = -1;

            for(int i = 0; i < ins.atomSourceBGM.Length; i++)
            {
                // Sources not audibly playing are stopped at once, and their cue sheet is released
                // unless the other source still plays from the same cue sheet.
                if(fadeOut && fadeOutTime > 0.0f && ins.atomSourceBGM[i].status == CriAtomSource.Status.Playing)
                {
                    // The fade-out coroutine stops the source and releases its sheet when the ramp
                    // ends.
                    ins.StartCoroutine(ins.FadeOutBgmCoroutine(i, fadeOutTime));
                }
                else
                {
                    ins.atomSourceBGM[i].Stop();
                    RemoveCueSheet(i);
                }
            }
        }

        static public void PauseBGM(float fadeOutTime = 0.0f)
        {
            AudioPlayerCri ins = SingletonMonoBehaviour<AudioPlayerCri>.Instance;

            for(int i = 0; i < ins.atomSourceBGM.Length; i++)
            {
                CriAtomSource atomSource = ins.atomSourceBGM[i];
                // Only sources that are audibly playing and not yet paused are affected. With no
                // fade time the source pauses now; otherwise FadeOutBgmCoroutine ramps it to
                // silence, then pauses it and sets pauseBGM. No coroutines are cancelled here, so
                // a running cross-fade keeps going until the flag is set.
                if(atomSource.status == CriAtomSource.Status.Playing && !atomSource.IsPaused())
                {
                    if(fadeOutTime <= 0.0f)
                    {
                        atomSource.Pause(true);
                        // Setting pauseBGM freezes any running fade, such as the incoming track of
                        // a cross-fade, until ResumeBGM.
                        ins.pauseBGM = true;
                    }
                    else
                    {
                        ins.StartCoroutine(ins.FadeOutBgmCoroutine(i, fadeOutTime, true));
                    }
                }
            }
        }

        static public void ResumeBGM(float fadeInTime = 0.0f)
        {
            AudioPlayerCri ins = SingletonMonoBehaviour<AudioPlayerCri>.Instance;

            for(int i = 0; i < ins.atomSourceBGM.Length; i++)
            {
                CriAtomSource atomSource = ins.atomSourceBGM[i];
                // Every paused BGM source is unpaused, whichever call paused it.
                if(atomSource.IsPaused())
                {
                    atomSource.Pause(false);
                    if(fadeInTime > 0.0f)
                    {
                        // The fade-in gets bPause true so it does not call Play again; it sets the
                        // volume to 0 first, and its ramp waits on pauseBGM, which is cleared only
                        // after this loop.
                        ins.StartCoroutine(ins.FadeInBgmCoroutine(i, true, fadeInTime, 0.0f, true));
                    }
                    else if(i != ins.fadeInBgmIndex && i != ins.fadeOutBgmIndex)
                    {
                        // Without a fade, the volume goes back to the stored BGM volume (for
                        // example after a pausing fade-out left it at 0), unless a running fade
                        // owns this source.
                        atomSource.volume = volumeBGM;
                    }
                }
            }

            // Clearing the flag lets every waiting fade coroutine continue from where it froze.
            ins.pauseBGM = false;
        }

        static public float GetTimeBGM()
        {
            AudioPlayerCri ins = SingletonMonoBehaviour<AudioPlayerCri>.Instance;

            for(int i = 0; i < ins.atomSourceBGM.Length; i++)
            {
                // The first playing source that is not fading out wins, so during a cross-fade
                // this reads the incoming track; -1 means nothing qualifies, for example while a
                // delayed start is still waiting and the old track is fading out.
                if(ins.atomSourceBGM[i].status == CriAtomSource.Status.Playing && i != ins.fadeOutBgmIndex)
                {
                    return ins.atomSourceBGM[i].time;
                }
            }

            return -1.0f;
        }

        private IEnumerator FadeInBgmCoroutine(int sourceIndex, bool fadeIn, float fadeInTime, float delay, bool bPause = false)
        {
            // Marking the index first keeps SetVolumeBGM off this source and keeps
            // RemoveCueSheet(int) from releasing this sheet while the delay runs.
            fadeInBgmIndex = sourceIndex;

            // ディレイ
            if(delay > 0.0f)
            {
                float timeCount = 0.0f;
                while(timeCount < delay)
                {
                    while(pauseBGM)
                    {
                        yield return 0;
                    }

                    // Only unpaused frames count toward the delay; a 2 s delay with 1 s spent
                    // paused ends about 3 s after the call.
                    timeCount += Time.deltaTime;

                    yield return 0;
                }
            }

            // For a fade-in the source starts silent; with only a delay it starts straight at the
            // stored volume.
            atomSourceBGM[sourceIndex].volume = fadeIn ? 0.0f : volumeBGM;

            // When resuming, the source is already playing after being unpaused, so Play is
            // skipped.
            if(!bPause)
            {
                atomSourceBGM[sourceIndex].Play();
            }

            // フェードイン
            if(fadeIn && fadeInTime > 0.0f && volumeBGM > 0.0f)
            {

                // The ramp runs only when there is a level to reach; with volumeBGM at 0 the
                // source simply stays at 0.
                float orgVolume = volumeBGM;
                float timeCount = 0.0f;
                while(timeCount < fadeInTime)
                {
                    while(pauseBGM)
                    {
                        yield return 0;
                    }

                    // Example: a target of 0.8 over 0.5 s gives 0.4 once 0.25 s have passed; the
                    // first step is 0, since timeCount starts at 0.
                    atomSourceBGM[sourceIndex].volume = Mathf.Lerp(0.0f, orgVolume, Mathf.Min(timeCount / fadeInTime, 1.0f)); ;

                    timeCount += Time.deltaTime;

                    yield return 0;
                }

                // The ramp ends at the current stored volume rather than orgVolume, so a
                // SetVolumeBGM call made mid-ramp, which skipped this source, takes effect here.
                atomSourceBGM[sourceIndex].volume = volumeBGM;
            }

            // Clearing the index hands this source's volume back to SetVolumeBGM.
            fadeInBgmIndex = -1;
        }

        private IEnumerator FadeOutBgmCoroutine(int sourceIndex, float fadeOutTime, bool bPause = false)
        {
            // フェードアウト
            if(fadeOutTime > 0.0f && volumeBGM > 0.0f)
            {
                // The index is set only when a ramp runs; with zero time or zero volume, the
                // source is stopped or paused in the first step.
                fadeOutBgmIndex = sourceIndex;

                float orgVolume = volumeBGM;
                // The ramp always starts from the full stored volume, so a source that was
                // quieter, such as one cut off mid fade-in, first jumps to that level.
                atomSourceBGM[sourceIndex].volume = orgVolume;
                float timeCount = 0.0f;
                while(timeCount < fadeOutTime)
                {
                    while(pauseBGM)
                    {
                        yield return 0;
                    }

                    // Example: orgVolume 1.0 over 1 s gives 0.75 after 0.25 s; frames spent paused
                    // add no time.
                    atomSourceBGM[sourceIndex].volume = Mathf.Lerp(orgVolume, 0.0f, Mathf.Min(timeCount / fadeOutTime, 1.0f)); ;

                    timeCount += Time.deltaTime;

                    yield return 0;
                }

                atomSourceBGM[sourceIndex].volume = 0.0f;
            }

            // Cleared before stopping, so SetVolumeBGM covers this source again.
            fadeOutBgmIndex = -1;

            if(!bPause)
            {
                atomSourceBGM[sourceIndex].Stop();
                // The sheet is released through the int overload, which keeps it if the incoming
                // track uses the same sheet.
                RemoveCueSheet(sourceIndex);
            }
            else
            {
                // A pausing fade leaves the source paused at volume 0; ResumeBGM later restores
                // the level or ramps it back up.
                atomSourceBGM[sourceIndex].Pause(true);
                SingletonMonoBehaviour<AudioPlayerCri>.Instance.pauseBGM = true;
            }
        }

        /// <summary>
        /// The name passed to RemoveCueSheet here is the source's cueSheet, so cue sheets are
        /// released by that name. Release is skipped while the other BGM source is waiting to start,
        /// preparing or playing from the same cue sheet.
        /// </summary>
        static public void RemoveCueSheet(int sourceIndex)
        {
            AudioPlayerCri ins = SingletonMonoBehaviour<AudioPlayerCri>.Instance;

            // Example: when switching between two cues of one sheet, the old source's fade-out
            // ends while the new source is waiting as fadeInBgmIndex or already playing with the
            // same cueSheet, so the sheet stays loaded.
            string removeCueName = ins.atomSourceBGM[sourceIndex].cueSheet;
            bool isRemove = false;
            for(int i = 0; i < ins.atomSourceBGM.Length; i++)
            {
                if(i != sourceIndex)
                {
                    if(removeCueName == ins.atomSourceBGM[i].cueSheet &&
                        (i == ins.fadeInBgmIndex ||
                         ins.atomSourceBGM[i].status == CriAtomSource.Status.PrePlaying ||
                         ins.atomSourceBGM[i].status == CriAtomSource.Status.Playing))
                    {
                        isRemove = true;
                        break;
                    }
                }
            }

            if(!isRemove)
            {
                RemoveCueSheet(removeCueName);
            }
        }

        static public void SetVolumeSE(float volume)
        {
            volume = Mathf.Clamp(volume, 0.0f, 1.0f);

            // Loops over all 11 category sources, pooled 3D ones included, and skips only Voice,
            // which keeps its own level from SetVolumeVoice.
            int cnt = (int)seCategory.seCategoryMax;
            for(int i = 0; i < cnt; i++)
            {
                if(i != (int)seCategory.seCategoryVoice)
                {
                    SingletonMonoBehaviour<AudioPlayerCri>.Instance.atomSourceSE[i].volume = volume;
                }
            }

            volumeSE = volume;
        }

        static public void SetVolumeVoice(float volume)
        {
            volume = Mathf.Clamp(volume, 0.0f, 1.0f);
            SingletonMonoBehaviour<AudioPlayerCri>.Instance.atomSourceSE[(int)seCategory.seCategoryVoice].volume = volume;

            volumeVoice = volume;
        }

        static public void SetReverb(float reverb)
        {
            // Values outside 0 to 1 are clamped first; for example, 1.4 becomes 1.0.
            reverb = Mathf.Clamp(reverb, 0.0f, 1.0f);
            CriAtomExCategory.SetAisac(0, 0, reverb);
        }

        static public CriAtomExPlayback PlaySE(string cueSheetName, string cueName, seCategory category = seCategory.seCategoryMain)
        {
            // A missing sheet is logged and a default playback returned; nothing is recorded, so
            // StopSE never sees it.
            if(CriAtom.GetCueSheet(cueSheetName) == null)
            {
                Debug.LogError("CueSheet is not loaded...");
                return default(CriAtomExPlayback);
            }

            // Each call points the category's source at this sheet before playing. A 3D category
            // here plays on its pooled source without marking it used, so Play3DSE can still take
            // that source.
            SingletonMonoBehaviour<AudioPlayerCri>.Instance.atomSourceSE[(int)category].cueSheet = cueSheetName;
            CriAtomExPlayback pb = SingletonMonoBehaviour<AudioPlayerCri>.Instance.atomSourceSE[(int)category].Play(cueName);
            // Recording the playback lets StopSE by sheet and cue stop this one sound without
            // stopping others on the same source.
            SingletonMonoBehaviour<AudioPlayerCri>.Instance.AddSEControl(pb, cueSheetName, cueName);

            return pb;
        }

        static public CriAtomExPlayback PlaySE(string cueSheetName, int cueId, seCategory category = seCategory.seCategoryMain)
        {
            if(CriAtom.GetCueSheet(cueSheetName) == null)
            {
                Debug.LogError("CueSheet is not loaded...");
                return default(CriAtomExPlayback);
            }

            // Same flow as the name overload, but the record keeps cueId, so only the id overload
            // of StopSE matches it.
            SingletonMonoBehaviour<AudioPlayerCri>.Instance.atomSourceSE[(int)category].cueSheet = cueSheetName;
            CriAtomExPlayback pb = SingletonMonoBehaviour<AudioPlayerCri>.Instance.atomSourceSE[(int)category].Play(cueId);
            SingletonMonoBehaviour<AudioPlayerCri>.Instance.AddSEControl(pb, cueSheetName, cueId);

            return pb;
        }

        static public CriAtomExPlayback Play3DSE(string cueSheetName, string cueName, ref Vector3 position)
        {
            if(CriAtom.GetCueSheet(cueSheetName) == null)
            {
                Debug.LogError("CueSheet is not loaded...");
                return default(CriAtomExPlayback);
            }

            // Borrows a free pooled source; with all eight busy, the sound is dropped and a
            // default playback returned, with no log.
            CriAtomSource src3D = ScoopAtomSource3D();

            if(src3D == null)
            {
                return default(CriAtomExPlayback);
            }

            src3D.cueSheet = cueSheetName;
            // position is only read; the copy is placed on the pooled child object, which is where
            // the 3D sound plays from.
            src3D.transform.position = new Vector3(position.x, position.y, position.z);
            // Each play sets the player's 3D listener to the one held by the SoundManager
            // singleton.
            src3D.player.Set3dListener(SingletonMonoBehaviour<SoundManager>.Instance.listener);
            CriAtomExPlayback pb = src3D.Play(cueName);
            SingletonMonoBehaviour<AudioPlayerCri>.Instance.AddSEControl(pb, cueSheetName, cueName);

            return pb;
        }

        static public CriAtomExPlayback Play3DSE(string cueSheetName, int cueId, ref Vector3 position)
        {
            if(CriAtom.GetCueSheet(cueSheetName) == null)
            {
                Debug.LogError("CueSheet is not loaded...");
                return default(CriAtomExPlayback);
            }

            // Same flow as the name overload, but it plays and records by cue id.
            CriAtomSource src3D = ScoopAtomSource3D();

            if(src3D == null)
            {
                return default(CriAtomExPlayback);
            }

            src3D.cueSheet = cueSheetName;
            src3D.transform.position = new Vector3(position.x, position.y, position.z);
            src3D.player.Set3dListener(SingletonMonoBehaviour<SoundManager>.Instance.listener);
            CriAtomExPlayback pb = src3D.Play(cueId);
            SingletonMonoBehaviour<AudioPlayerCri>.Instance.AddSEControl(pb, cueSheetName, cueId);

            return pb;
        }

        static public void StopSE(seCategory category = seCategory.seCategory3D_End)
        {
            // The default seCategory3D_End means every category: all 11 sources are stopped, then
            // all eight pool slots are freed at once instead of waiting for Update.
            if(category == seCategory.seCategory3D_End)
            {
                int cnt = (int)seCategory.seCategoryMax;
                for(int i = 0; i < cnt; i++)
                {
                    SingletonMonoBehaviour<AudioPlayerCri>.Instance.atomSourceSE[i].Stop();
                }

                for(int i = 0; i < SingletonMonoBehaviour<AudioPlayerCri>.Instance.atomSource3DSE.Length; i++)
                {
                    AudioPlayerCri.SinkAtomSource3D(i);
                }
            }
            else
            {
                SingletonMonoBehaviour<AudioPlayerCri>.Instance.atomSourceSE[(int)category].Stop();

                // A 3D category also hands its source back to the pool through the source
                // overload, which finds the matching used slot.
                if((int)seCategory.seCategory3D_Start <= (int)category && (int)category <= (int)seCategory.seCategory3D_End)
                {
                    AudioPlayerCri.SinkAtomSource3D(SingletonMonoBehaviour<AudioPlayerCri>.Instance.atomSourceSE[(int)category]);
                }
            }
        }

        static public void StopSE(string cueSheetName, string cueName)
        {
            // Stops every recorded playback whose sheet and cue name both match, so three
            // overlapping plays of one cue all stop, while other cues on the same source keep
            // playing.
            for(int i = 0; i < SingletonMonoBehaviour<AudioPlayerCri>.Instance.playList.Count; i++)
            {
                if(SingletonMonoBehaviour<AudioPlayerCri>.Instance.playList[i].cueSheetName == cueSheetName)
                {
                    if(SingletonMonoBehaviour<AudioPlayerCri>.Instance.playList[i].cueName == cueName)
                    {
                        SingletonMonoBehaviour<AudioPlayerCri>.Instance.playList[i].playBack.Stop(false);
                    }
                }
            }

            // Matching records are dropped at once rather than waiting for Update to see them
            // Removed.
            SingletonMonoBehaviour<AudioPlayerCri>.Instance.playList.RemoveAll(x => x.cueSheetName == cueSheetName && x.cueName == cueName);
        }

        static public void StopSE(string cueSheetName, int cueId)
        {
            // Id counterpart of the name overload; records added by name carry cueId -1 and are
            // skipped for any other id.
            for(int i = 0; i < SingletonMonoBehaviour<AudioPlayerCri>.Instance.playList.Count; i++)
            {
                if(SingletonMonoBehaviour<AudioPlayerCri>.Instance.playList[i].cueSheetName == cueSheetName)
                {
                    if(SingletonMonoBehaviour<AudioPlayerCri>.Instance.playList[i].cueId == cueId)
                    {
                        SingletonMonoBehaviour<AudioPlayerCri>.Instance.playList[i].playBack.Stop(false);
                    }
                }
            }

            SingletonMonoBehaviour<AudioPlayerCri>.Instance.playList.RemoveAll(x => x.cueSheetName == cueSheetName && x.cueId == cueId);
        }

        static public void PauseSE(seCategory category = seCategory.seCategory3D_End)
        {
            // The default pauses all 11 category sources, 3D ones included; the IsPaused check
            // means a source that is already paused is not paused again.
            if(category == seCategory.seCategory3D_End)
            {
                int cnt = (int)seCategory.seCategoryMax;
                for(int i = 0; i < cnt; i++)
                {
                    if(!SingletonMonoBehaviour<AudioPlayerCri>.Instance.atomSourceSE[i].IsPaused())
                    {
                        SingletonMonoBehaviour<AudioPlayerCri>.Instance.atomSourceSE[i].Pause(true);
                    }
                }
            }
            else
            {
                if(!SingletonMonoBehaviour<AudioPlayerCri>.Instance.atomSourceSE[(int)category].IsPaused())
                {
                    SingletonMonoBehaviour<AudioPlayerCri>.Instance.atomSourceSE[(int)category].Pause(true);
                }
            }
        }

        static public void ResumeSE(seCategory category = seCategory.seCategory3D_End)
        {
            // Resumes only sources that report being paused; the default covers all 11, so it also
            // resumes sources that were paused one category at a time.
            if(category == seCategory.seCategory3D_End)
            {
                int cnt = (int)seCategory.seCategoryMax;
                for(int i = 0; i < cnt; i++)
                {
                    if(SingletonMonoBehaviour<AudioPlayerCri>.Instance.atomSourceSE[i].IsPaused())
                    {
                        SingletonMonoBehaviour<AudioPlayerCri>.Instance.atomSourceSE[i].Pause(false);
                    }
                }
            }
            else
            {
                if(SingletonMonoBehaviour<AudioPlayerCri>.Instance.atomSourceSE[(int)category].IsPaused())
                {
                    SingletonMonoBehaviour<AudioPlayerCri>.Instance.atomSourceSE[(int)category].Pause(false);
                }
            }
        }
    }

}
