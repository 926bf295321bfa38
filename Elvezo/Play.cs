/*
 * Plays background music through two AudioSource slots on one GameObject, so a new track can fade
 * in while the previous one fades out. BGMPlayer is a singleton behind static calls: Play looks up
 * the clip by name in the AudioDB singleton, picks a slot, starts it and hands volume ramps to
 * that slot's AudioPlay value. BGMPlayer.Update must run each frame to advance those ramps, stop
 * faded-out slots and report finished tracks to SoundManager.UnusedBGMResource. AudioDB.Create and
 * BGMPlayer.Create must both run before the static calls, which use Instance without a null check.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Profiling;

namespace Elvezo {
    /// @addtogroup Sound
    /// @{

    /**
     *  @brief サウンド再生構造体.
     *
     *  サウンドを再生する機能を持つ構造体.<br>
     *  AudioPlayerで管理されている配列として呼び出され、外部からは直接呼び出されない.
     */
    public struct AudioPlay {
        private AudioSource mPlaySource;                    /**<  再生に使用するオーディオソースコンポーネント. */
        private string mName;                               /**<  再生に使用しているサウンドのキー. */
        /// <summary>
        /// PlayCore sets this together with Name, but CheckPlayEnd never clears it, so it still
        /// holds the last track's key after playback ends; the BGMFilename properties read this
        /// field.
        /// </summary>
        private string mNameUser;                           /**<  ユーザが自由に持たせておくサウンドのキー. */
        private AudioVolumeInterporate mInter;              /**<  ボリューム変更を補間する構造体.  */
        private bool mIsPause;                              /**<  再生が一時停止状態ならtrue.  */
        /// <summary>
        /// SetVolume sets this when the ramp is a fade-out; Update then stops the source once the
        /// ramp is no longer running.
        /// </summary>
        private bool mIsStopReserve;                        /**<  再生が終わったら強制的にストップ状態にするならtrue.  */

        // 外部読み込み用プロパティ
        public AudioSource PlaySource {
            get { return mPlaySource; }
            set { mPlaySource = value; }
        }

        public string Name {
            get { return mName; }
            set { mName = value; }
        }

        public string NameUser {
            get { return mNameUser; }
            set { mNameUser = value; }
        }

        public bool IsPause {
            get { return mIsPause; }
            set { mIsPause = value; }
        }

        // 構造体の状態初期化
        public void Init() {
            // Only the flags are reset; the volume ramp and both names stay as they are, so
            // PlayCore sets the names and calls SetVolume right after this.
            mIsPause        = false;
            mIsStopReserve  = false;
        }

        // ボリューム変更
        public void SetVolume(float start, float end, float interSpeed, bool isStopReserve = false) {
            // Replaces any ramp in progress; interSpeed is passed on as given, and BGMPlayer
            // passes 1/fadeCount, or 1 for an immediate change.
            mInter.SetParam(start, end, interSpeed);
            mIsStopReserve = isStopReserve;
        }

        // 再生更新
        public void Update() {
            // The source volume is written only on updates where the interpolator's Update returns
            // true, so a finished or unset ramp leaves the volume alone.
            if (mInter.Update()) {
                if (mPlaySource != null) {
                    mPlaySource.volume = mInter.Current;

                    // ボリューム変更が完了し、強制ストップ予約が入っていたらストップさせる
                    if (mInter.IsStart() == false && mIsStopReserve) {
                        mPlaySource.Stop();
                    }
                }
            }
        }

        /**
         *  @brief 再生が終了しているか取得.
         *
         *  再生が終了しているか取得し、終了している場合には使用しているキーを無効化する.<br>
         *  この関数でこのクラスが持つキーを無効化することは、このサウンド再生が使用しているサウンドリソースの使用終了とも言える.
         *
         *  @return 再生終了:true 再生中、またはstopされるのを待っている:false
         */
        public bool CheckPlayEnd() {
            // A paused AudioSource also reports isPlaying false, so callers must skip paused
            // slots, as BGMPlayer.Update does. Clearing mName makes this return true only once per
            // track, so the resource is released only once.
            if (mPlaySource != null && mPlaySource.isPlaying == false) {
                if (mName != null) {
                    mName = null;
                    return true;
                }
            }

            return false;
        }
    }

    /**
     *  @brief BGM再生用クラス.
     *
     *  BGM再生用のクラス.<br>
     *  クロスフェード処理実装のため、再生機能が二つ用意されている.
     */
    public sealed class BGMPlayer {
        static private BGMPlayer sInstance;                 /**<  唯一のインスタンス. */

        /// <summary>
        /// Slot mUseIndex holds the current track; the other slot holds the track being faded out,
        /// if there is one.
        /// </summary>
        private AudioPlay[] mAudios;                        /**<  再生機能配列、二つ用意されている(論理上のサイズはmAudios.Length). */
        private string[] mFilenames;                        /**<  現在再生しているファイル名、一要素で一つ再生している状態を表す. */
        private GameObject mGameObj;                        /**<  BGM用のゲームオブジェクト. */
        /// <summary>
        /// Always 0 or 1; only PlayCore changes it, when a new track starts.
        /// </summary>
        private int mUseIndex;                              /**<  使用しているAudios配列のインデックス. */

        // コンストラクタ
        public BGMPlayer(GameObject parent) {
            mGameObj = new GameObject("BGMPlayer");
            if (mGameObj == null) {
                return;
            }
            if (parent != null) {
                mGameObj.transform.parent = parent.transform;
            }

            mAudios = new AudioPlay[2];
            if (mAudios != null) {
                for (int i = 0; i < mAudios.Length; i++) {
                    // Both slots share one GameObject but each gets its own AudioSource component,
                    // so two clips can sound at once. Assigning through mAudios[i] writes into the
                    // array element; assigning to a copy of the struct would be lost.
                    mAudios[i].PlaySource = mGameObj.AddComponent<AudioSource>();
                }
            }
            mFilenames = new string[mAudios.Length];
        }

        // 唯一のインスタンスにアクセス
        static public BGMPlayer Instance {
            get { return sInstance; }
        }

        // 現在再生しているBGMのファイル名にアクセス
        static public string BGMFilenameCurrent {
            get {
                if (sInstance != null && sInstance.mAudios != null) {
                    // Still returns the user key after the track has ended, because NameUser is
                    // not cleared.
                    return sInstance.mAudios[sInstance.mUseIndex].NameUser;
                }
                return null;
            }
        }

        // 現在再生しているBGM(古い方)のファイル名にアクセス
        static public string BGMFilenameOld {
            get {
                if (sInstance != null && sInstance.mAudios != null) {
                    // Picks the other slot: 0 gives 1 and 1 gives 0.
                    int index = (sInstance.mUseIndex == 0)? 1: 0;
                    return sInstance.mAudios[index].NameUser;
                }
                return null;
            }
        }

        /**
         *  @brief BGM再生機能生成.
         *
         *  BGM再生機能の生成を行う.<br>
         *  一度生成すれば削除されるまでは、再度生成が行われることはない.
         *
         *  @param[in] parent 親ゲームオブジェクト
         *
         *  @return false:生成失敗
         */
        static public bool Create(GameObject parent) {
            // Later calls keep the first instance and ignore the new parent.
            if (sInstance == null) {
                sInstance = new BGMPlayer(parent);
            }

            return (sInstance != null) ? true : false;
        }

        /**
         *  @brief BGM再生機能削除.
         *
         *  BGM再生機能の削除を行う.<br>
         *  削除後は、生成処理を行うまでは処理は行われない.
         */
        static public void Delete() {
            if (sInstance != null && sInstance.mGameObj != null) {
                // Destroying the GameObject also removes both AudioSource components; static calls
                // after this fail on the null Instance until Create runs again.
                GameObject.Destroy(Instance.mGameObj);
            }
            sInstance = null;
        }

        /**
         *  @brief 再生.
         *
         *  再生を行う.
         *
         *  @param[in] name 再生音楽のファイル名
         *  @param[in] fadeCount 再生前の曲をフェードアウトさせる時間
         *  @param[in] isLoop 再生音楽が終わった際に再度再生を行うならtrue
         *  @param[in] volume ボリューム
         */
        static public void Play(string name, int fadeCount = 0, bool isLoop = true, float volume = 1.0f) {
            Instance.PlayCore(name, fadeCount, isLoop, volume);
        }

        /**
         *  @brief 再生実体.
         *
         *  再生処理の実体.<br>
         *  コード見て分かる通り、フェードアウトを行うための裏で行う処理も含んでいる.
         *
         *  @param[in] name 再生音楽のファイル名
         *  @param[in] fadeCount 再生前の曲をフェードアウトさせる時間
         *  @param[in] isLoop 再生音楽が終わった際に再度再生を行うならtrue
         *  @param[in] volume ボリューム
         */
        private void PlayCore(string name, int fadeCount, bool isLoop, float volume) {
            // Only clips already registered in AudioDB can play; an unknown or null name returns
            // early and leaves the current track as it is.
            var clip = AudioDB.Instance.Search(name);
            if (clip == null) {
                return;
            }

            if (mAudios != null) {
                volume = Mathf.Clamp(volume, 0.0f, 1.0f);           // ボリューム補正

                int index = mUseIndex;
                var source = mAudios[index].PlaySource;
                if (source == null) {
                    return;
                }

                // A crossfade happens only when the current slot is playing and a fade time is
                // given; otherwise the new clip replaces the clip in the current slot.
                if (source.isPlaying && fadeCount > 0) {
                    // Flips the slot bit by bit: ~0 & 1 is 1 and ~1 & 1 is 0. Stop runs while
                    // mUseIndex still points at the old slot, so the old track gets the fade-out
                    // and the stop reservation.
                    index = ~mUseIndex & 0x1;

                    Stop(fadeCount);
                }

                source = mAudios[index].PlaySource;
                source.spatialBlend = 0.0f;                 // 完全2D
                source.clip = clip;
                source.loop = isLoop;
                // With a fade, the new clip starts at volume/fadeCount and SetVolume below ramps
                // it up; for example, volume 0.8 and fadeCount 20 start at 0.04.
                source.volume = (fadeCount > 0) ? volume * (1.0f / fadeCount) : volume;
                source.Play();

                // If the reused slot still holds a different track, that track's resource is
                // handed back before the key is overwritten; replaying the same name keeps the
                // resource.
                if (mAudios[index].Name != null && mAudios[index].Name != name) {
                    SoundManager.UnusedBGMResource(mAudios[index].Name);
                }
                // Clears the pause and stop-reservation flags left by an earlier track in this
                // slot, so an old fade-out cannot stop the new clip. Indexing mAudios directly
                // changes the stored struct, not a copy.
                mAudios[index].Init();
                mAudios[index].Name = name;
                mAudios[index].NameUser = name;
                mUseIndex = index;
                // mUseIndex already points at the new slot, so the ramp applies to the new track,
                // running from its starting volume up to the clamped target.
                SetVolume(volume, fadeCount);

                mFilenames[mUseIndex] = name;
            }
        }

        /**
         *  @brief 再生停止.
         *
         *  現在再生している音楽を停止する.
         *
         *  @param[in] fadeCount フェードアウトにかける時間
         */
        static public void Stop(int fadeCount = 0) {
            Instance.StopCore(fadeCount);
        }

        /**
         *  @brief 再生停止実体.
         *
         *  再生停止の実体.
         *
         *  @param[in] fadeCount フェードアウトにかける時間
         */
        private void StopCore(int fadeCount) {
            // A null Name means the slot holds no track or its end has already been reported, so
            // there is nothing to stop.
            if (mAudios[mUseIndex].Name == null) {
                return;
            }

            if (mAudios[mUseIndex].PlaySource != null) {
                if (fadeCount <= 0) {
                    mAudios[mUseIndex].PlaySource.Stop();
                } else {
                    // Ramps from the present volume to 0 at 1/fadeCount with a stop reservation;
                    // AudioPlay.Update stops the source when the ramp ends, and BGMPlayer.Update
                    // then releases the resource.
                    mAudios[mUseIndex].SetVolume(mAudios[mUseIndex].PlaySource.volume, 0, 1.0f / fadeCount, true);
                }
            }
        }

        /**
         *  @brief 再生一時停止.
         *
         *  再生の一時停止を行う.<br>
         *  Pause中の場合は一切再生処理は行われない.
         */
        static public void Pause() {
            Instance.PauseCore();
        }

        /**
        *  @brief 再生一時停止実体.
        *
        *  再生一時停止の実体.
        */
         private void PauseCore() {
            // Only the current slot is paused; a track fading out in the other slot keeps fading.
            if (mAudios[mUseIndex].PlaySource != null) {
                mAudios[mUseIndex].PlaySource.Pause();
                mAudios[mUseIndex].IsPause = true;
            }
        }

        /**
         *  @brief 再生一時停止解除.
         *
         *  Pauseを解除し、再生を再開する.
         */
        static public void UnPause() {
            Instance.UnPauseCore();
        }

        /**
        *  @brief 再生一時停止解除実体.
        *
        *  再生一時停止解除の実体.
        */
        private void UnPauseCore() {
            // Resumes only a slot paused through PauseCore, so a track that was stopped or has
            // ended is not restarted.
            if (mAudios[mUseIndex].PlaySource != null && mAudios[mUseIndex].IsPause) {
                mAudios[mUseIndex].PlaySource.Play();
                mAudios[mUseIndex].IsPause = false;
            }
        }

        /**
         *  @brief ボリューム変更.
         *
         *  ボリュームを変更する.
         *
         *  @param[in] volume ボリューム
         *  @param[in] fadeCount ボリューム変更にかける時間
         */
        static public void SetVolume(float volume, int fadeCount) {
            Instance.SetVolumeCore(volume, fadeCount);
        }

        /**
        *  @brief ボリューム変更実体.
        *
        *  ボリューム変更の実体.
        *
        *  @param[in] volume ボリューム
        *  @param[in] fadeCount ボリューム変更にかける時間
        */
        private void SetVolumeCore(float volume, int fadeCount) {
            if (mAudios[mUseIndex].PlaySource != null) {
                if (fadeCount <= 0) {
                    // A fadeCount of zero or less uses speed 1 instead of dividing by fadeCount;
                    // otherwise the speed is 1/fadeCount, e.g. 0.1 for a fade of 10.
                    mAudios[mUseIndex].SetVolume(mAudios[mUseIndex].PlaySource.volume, volume, 1.0f, false);
                } else {
                    mAudios[mUseIndex].SetVolume(mAudios[mUseIndex].PlaySource.volume, volume, 1.0f / fadeCount, false);
                }
            }
        }

        /**
         *  @brief 更新処理.
         *
         *  更新処理.
         */
        public void Update() {
            for (int i = 0; i < mAudios.Length; i++) {
                // Paused slots are skipped completely: their ramp does not advance, and a paused
                // source reports not playing, so CheckPlayEnd would otherwise release its
                // resource.
                if (mAudios[i].IsPause) {
                    continue;
                }

                // Read before CheckPlayEnd clears Name, so the key of the finished track can still
                // be reported.
                string filename = mAudios[i].Name;
                mAudios[i].Update();

                // 終了しているかチェック
                // 使用しているファイル名は、終了したぞ通知受取用変数にセットする
                if (mAudios[i].CheckPlayEnd()) {
                    // Runs once per finished track, because CheckPlayEnd returns true only while
                    // Name is still set.
                    SoundManager.UnusedBGMResource(filename);
                }
            }
        }
    }

    /**
     *  @brief AudioClip登録用クラス.
     *
     *  ファイル名をキー、AudioClipを実体として管理するDB.
     */
    public sealed class AudioDB {
        static private AudioDB sInstance;           /**<  唯一のインスタンス. */
        Dictionary<string, AudioClip> mDic;         /**<  登録用Dictionary. */

        // コンストラクタ
        public AudioDB() {
            // Keys are file names compared with the default string comparer, which is
            // case-sensitive.
            mDic = new Dictionary<string, AudioClip>();             // いっぱい読み込むことはもうないと思うので、サイズ指定はしない
        }

        // 唯一のインスタンスにアクセス
        static public AudioDB Instance {
            get { return sInstance; }
        }

        /**
         *  @brief 生成.
         *
         *  生成処理.
         *
         *  @return false:生成失敗
         */
        static public bool Create() {
            if (sInstance == null) {
                sInstance = new AudioDB();
            }

            return (sInstance != null) ? true : false;
        }

        /**
         *  @brief 削除.
         *
         *  削除処理.
         */
        static public void Delete() {
            // Only the reference is dropped; clips are not unloaded here, and BGMPlayer.PlayCore
            // fails on the null Instance until Create runs again.
            sInstance = null;
        }

        /**
         *  @brief 登録.
         *
         *  ファイル名とAudioClip実体の登録を行う.
         *
         *  @param[in] filename 登録キー
         *  @param[in] audioClip 登録実体
         */
        public void Entry(string filename, AudioClip audioClip) {
            // Duplicate keys are ignored, so the first clip registered under a name stays in
            // place; a null filename throws from the Dictionary.
            if (mDic.ContainsKey(filename)) {
                return;
            }
            mDic.Add(filename, audioClip);
        }

        /**
         *  @brief 削除
         *
         *  ファイル名とAudioClip実体の削除を行う.
         *
         *  @param[in] filename キー
         */
        public void Release(string filename) {
            AudioClip filedata = null;
            // A key that is not present leaves the dictionary unchanged.
            if (mDic.TryGetValue(filename, out filedata)) {
                mDic.Remove(filename);
            }
        }

        /**
         *  @brief 取得.
         *
         *  ファイル名に関連する登録AudioClip実体を取得する.
         *
         *  @param[in] filename 取得を行う際に使用するキー
         */
        public AudioClip Search(string filename) {
            // Guards the lookup, because Dictionary.TryGetValue throws on a null key; a null or
            // unregistered name returns null, which PlayCore treats as nothing to play.
            if (filename == null) {
                return null;
            }

            AudioClip filedata = null;
            if (mDic.TryGetValue(filename, out filedata)) {
                return filedata;
            }
            return null;
        }
    }

    /// @}
}
