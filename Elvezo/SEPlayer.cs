/*
 * Plays Unity AudioClips, looked up by name in AudioDB, on a fixed set of AudioSources attached to
 * one GameObject, behind a static instance built by Create and torn down by Delete. Each slot in
 * mAudios pairs a source with the name it plays and a pause flag. Play takes the first slot that
 * is neither paused nor playing; Stop, Pause and UnPause act on every slot whose name matches, or
 * on every named slot when the name is null. SEPlayer is not a MonoBehaviour, so its Update runs
 * only when other code calls it.
 */
using UnityEngine;

namespace Elvezo
{
    public sealed class SEPlayer
    {
        /// <summary>
        /// Null until Create and again after Delete; the static methods dereference it without a
        /// check, so calling them before Create throws NullReferenceException.
        /// </summary>
        private static SEPlayer  sInstance  = null;

        private AudioPlay[]  mAudios;
        private GameObject   mGameObj;

        public SEPlayer(GameObject parent,int sourceNum)
        {
            mGameObj = new GameObject("SEPlayer");
            if(mGameObj == null) return;

            if(parent != null) mGameObj.transform.parent = parent.transform;

            // With sourceNum zero or less, the object is made but mAudios stays null and no
            // sources are added.
            if(sourceNum <= 0) return;

            mAudios = new AudioPlay[sourceNum];
            if(mAudios != null) {
                for(int i = 0; i < sourceNum; ++i) {
                    // All sources sit on the one SEPlayer object (a child of parent when one is
                    // given), so destroying it in Delete removes them together.
                    mAudios[i].PlaySource = mGameObj.AddComponent<AudioSource>();
                }
            }
        }

        public static SEPlayer  Instance
        {
            get
            {
                return( sInstance );
            }
        }

        public static bool  Create(GameObject parent,int sourceNum)
        {
            // Only the first call builds a player; later calls ignore their arguments and return
            // true.
            if(sInstance == null ) {
                sInstance = new SEPlayer(parent,sourceNum);
            }

            return (sInstance != null);
        }

        public static void  Delete()
        {
            // Clearing sInstance lets a later Create build a new player.
            if(sInstance != null && Instance.mGameObj != null) GameObject.Destroy(Instance.mGameObj);
            sInstance = null;
        }

        public static void Play(string name,bool isLoop = false,float volume = 1.0f)
        {
            Instance.PlayCore(name,isLoop,volume);
        }

        private void PlayCore(string name,bool isLoop,float volume)
        {
            AudioClip clip = AudioDB.Instance.Search(name);
            // A name that AudioDB does not find plays nothing and takes no slot.
            if(clip == null) return;

            if(mAudios != null) {
                for(int i = 0; i < mAudios.Length; ++i) {
                    // Paused slots are skipped so they keep their clip for UnPause; if every slot
                    // is paused or playing, the sound is dropped.
                    if(mAudios[i].IsPause) continue;

                    AudioSource source = mAudios[i].PlaySource;
                    if(source.isPlaying == true) continue;

                    // Volume is clamped (1.5 becomes 1.0), and spatialBlend 0 plays the clip fully
                    // 2D.
                    volume = Mathf.Clamp(volume,0.0f,1.0f);

                    source.spatialBlend = 0.0f;
                    source.clip = clip;
                    source.loop = isLoop;
                    source.volume = volume;
                    source.Play();

                    // The name is recorded so that Stop, Pause and UnPause by name can find this
                    // slot.
                    mAudios[i].Name = name;
                    mAudios[i].IsPause = false;
                    break;
                }
            }
        }

        public static void Stop(string name)
        {
            Instance.StopCore(name);
        }

        public static void StopAll()
        {
            Instance.StopCore(null);
        }

        private void StopCore(string name)
        {
            for(int i = 0; i < mAudios.Length; ++i) {
                // Slots that were never played or were already stopped have no name and are
                // skipped; a null name argument selects every named slot.
                if(mAudios[i].Name == null) continue;

                bool isStop = (name != null ? mAudios[i].Name.Equals(name) : true);
                if(isStop == true && mAudios[i].PlaySource != null) {
                    mAudios[i].PlaySource.Stop();
                    // Clearing the name keeps later name matches from reaching this slot.
                    mAudios[i].Name = null;
                    mAudios[i].IsPause = false;
                }
            }
        }

        public static void Pause(string name)
        {
            Instance.PauseCore(name);
        }

        public static void PauseAll()
        {
            Instance.PauseCore(null);
        }

        private void PauseCore(string name)
        {
            for(int i = 0; i < mAudios.Length; ++i) {
                if(mAudios[i].Name == null) continue;

                bool isPause = (name != null ? mAudios[i].Name.Equals(name) : true);
                if(isPause == true && mAudios[i].PlaySource != null) {
                    mAudios[i].PlaySource.Pause();
                    // IsPause also makes PlayCore and Update skip the slot until it is unpaused or
                    // stopped.
                    mAudios[i].IsPause = true;
                }
            }
        }

        public static void UnPause(string name)
        {
            Instance.UnPauseCore(name);
        }

        public static void UnPauseAll()
        {
            Instance.UnPauseCore(null);
        }

        private void UnPauseCore(string name)
        {
            for(int i = 0; i < mAudios.Length; ++i) {
                if(mAudios[i].Name == null) continue;

                bool isUnPause = (name != null ? mAudios[i].Name.Equals(name) : true);
                // Only slots marked paused here are resumed, matched by name, or all of them when
                // the name is null.
                if(isUnPause == true && mAudios[i].PlaySource != null && mAudios[i].IsPause == true) {
                    mAudios[i].PlaySource.Play();
                    mAudios[i].IsPause = false;
                }
            }
        }

        public void Update()
        {
            for(int i = 0; i < mAudios.Length; ++i) {
                // Paused slots are skipped, so CheckPlayEnd runs only on slots that are not
                // paused.
                if(mAudios[i].IsPause) continue;

                mAudios[i].CheckPlayEnd();
            }
        }
    }

}
