/*
 * Keeps a pool of instantiated effect prefabs on a singleton component and plays, reuses, controls
 * and destroys them. Each entry point first turns the effect name into a path under
 * EFFECT_PREFAB_PATH and prunes entries whose EffectUnit was destroyed elsewhere. It then reuses
 * the first idle pooled instance of that name, or builds a new one from a prefab. That prefab is
 * loaded synchronously, taken only from resources already available, or fetched inside a
 * coroutine, depending on the method. New instances get a MovingTransformControl and become
 * EffectInfo entries, which the stop, speed, move, fade and query methods later find by name or by
 * the EffectUnit's hash code. Resources are loaded and unloaded through ResourceManager under the
 * same prefixed path.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

namespace Elvezo
{
    /// <summary>
    /// The static methods reach the pool through
    /// SingletonMonoBehaviour&lt;EffectManager&gt;.Instance, so a manager instance has to exist
    /// before any of them is called.
    /// </summary>
    public class EffectManager : SingletonMonoBehaviour<EffectManager>
    {
        /// <summary>
        /// Callers may pass names with or without this prefix. Every method prepends it unless the
        /// name already starts with it, so pool entries and resource keys hold the full path.
        /// Because of the trailing slash, Path.Combine adds no separator: "Hit01" becomes
        /// "Effect/Prefab/Hit01", and "Effect/Prefab/Hit01" is left unchanged.
        /// </summary>
        public const string EFFECT_PREFAB_PATH = "Effect/Prefab/";

        /// <summary>Effectオブジェクトプール</summary>
        public class EffectInfo
        {
            /// <summary>
            /// Full prefab path, compared exactly by every name lookup in the manager.
            /// </summary>
            public string effectName;
            /// <summary>
            /// The pooled instance. Unity's overloaded comparison makes it equal to null once its
            /// GameObject is destroyed, which is what RemoveDestroyedEffect relies on.
            /// </summary>
            public EffectUnit effectUnit;
            /// <summary>
            /// Component added when the instance is created; MoveEffectToXYZ and IsMovingEffect
            /// work through it.
            /// </summary>
            public MovingTransformControl movingTransCtrl;
            /// <summary>
            /// AlphaFadeEffect sets this to true, and AlphaFadeEffectCoroutine sets it back to
            /// false when the fade finishes; IsFadingEffect reports it.
            /// </summary>
            public bool fading;
            /// <summary>
            /// AllDestroyPool skips entries with this flag unless deleteUserControl is passed. The
            /// flag is fixed when the entry is created: reusing the instance through a PlayEffect
            /// call does not change it.
            /// </summary>
            public bool userControl;

            public EffectInfo(string effectName, EffectUnit effectUnit, MovingTransformControl movingTransCtrl, bool userControl = false)
            {
                this.effectName = effectName;
                this.effectUnit = effectUnit;
                this.movingTransCtrl = movingTransCtrl;
                fading = false;
                this.userControl = userControl;
            }
        }

        /// <summary>
        /// Holds every created instance, playing or idle. An entry leaves only through
        /// DestroyEffect(EffectUnit), or through RemoveDestroyedEffect once its object has been
        /// destroyed. Stopping an effect keeps its entry so the instance can be reused.
        /// </summary>
        private List<EffectInfo> effectPoolList = new List<EffectInfo>();//エフェクトインスタンスのプール

        //===================================================================================
        #region// 初期化
        //===================================================================================

        /// <summary>初期化処理</summary>
        protected override void Awake()
        {
            // Only the singleton setup of the base class runs here; the pool list already exists
            // from its field initializer.
            base.Awake();
        }


        #endregion

        //===================================================================================
        #region// Effect情報リストの検索
        //===================================================================================

        /// <summary>
        /// effectNameから、effectの情報を検索して返す
        /// </summary>
        private List<EffectInfo> GetEffectInfoList(string effectName, bool ignorePlaying = true, bool isPlaying = false, bool enableNotFoundLog = true)
        {
            // Returns a new list built by FindAll, so callers can filter it (as IsPlayingEffect
            // does) without touching the pool. With ignorePlaying true, every entry of the name is
            // returned; otherwise only entries whose IsPlaying equals isPlaying.
            if (!effectName.StartsWith(EFFECT_PREFAB_PATH))
            {
                effectName = Path.Combine(EFFECT_PREFAB_PATH, effectName);
            }

            // Pruning first keeps destroyed instances out of the result and leaves only live
            // EffectUnits for the IsPlaying check in the second predicate.
            RemoveDestroyedEffect();

            List<EffectInfo> effectInfoList = ignorePlaying ?
                effectPoolList.FindAll(efInfo => efInfo.effectName == effectName) :
                effectPoolList.FindAll(efInfo => efInfo.effectName == effectName && efInfo.effectUnit.IsPlaying == isPlaying);

            return effectInfoList;
        }


        #endregion

        //===================================================================================
        #region// Effect破棄
        //===================================================================================

        //			-----------------------------------------------------------

        /// <summary>
        /// Effectを事前読込する
        /// </summary>
        public static IEnumerator PreLoadEffectCoroutine(List<string> effectNameList)
        {
            // Loads each listed prefab and then creates one instance of it so that later plays can
            // reuse it. Names are handled one at a time: the load and the play of one name both
            // finish before the next name starts.
            var self = SingletonMonoBehaviour<EffectManager>.Instance;

            int loadedCount = 0;
            for (int i = 0; i < effectNameList.Count; ++i)
            {
                string effectName = effectNameList[i];
                string filePath = effectName;

                // Same prefixing rule as everywhere else, so the loaded resource key matches the
                // name used by the play and unload methods.
                if (!filePath.StartsWith(EFFECT_PREFAB_PATH))
                {
                    filePath = Path.Combine(EFFECT_PREFAB_PATH, filePath);
                }

                // Yielding on the load coroutine means the instancing step below starts only after
                // the load has completed.
                yield return self.StartCoroutine(ResourceManager.LoadResource(filePath, callback =>
                {
                    ++loadedCount;
                },
                ResourceManager.loadCategory.loadCategoryDynamic));

                EffectUnit effect = null;
                // Plays the effect far out of view at y = -1000 with userControl true, which keeps
                // the warmed instance out of AllDestroyPool's default sweep. The callback captures
                // the result because a coroutine cannot return one. If an idle instance of the
                // name is already pooled, that instance is replayed and no new one is created.
                yield return self.StartCoroutine(PlayEffectCoroutine(filePath, new Vector3(0, -1000, 0), ret => effect = ret, null, true));

                if (effect != null)
                {
                    // Stops the instance at once; its entry stays in the pool for later PlayEffect
                    // calls.
                    effect.Stop();
                }
            }
        }

        /// <summary>
        /// 事前読込でロードしたEffectをリストから削除
        /// </summary>
        public static void UnLoadEffect(List<string> effectNameList)
        {
            // A null or empty list does nothing.
            if (OtherExtention.IsNullOrEmpty(effectNameList))
            {
                return;
            }
            for (int i = 0; i < effectNameList.Count; i++)
            {
                // Each name is prefixed and released by the string overload.
                UnLoadEffect(effectNameList[i]);
            }
        }

        /// <summary>
        /// 事前読込でロードしたEffectをリストから削除
        /// </summary>
        public static void UnLoadEffect(string effectName)
        {
            // Releases only the resource; pooled instances of this name and their entries stay in
            // place.
            string filePath = effectName;
            if (!filePath.StartsWith(EFFECT_PREFAB_PATH))
            {
                filePath = Path.Combine(EFFECT_PREFAB_PATH, filePath);
            }
            ResourceManager.UnLoadResource(filePath);
        }

        /// <summary>
        /// 事前読込でロードしたEffectをリストから削除
        /// </summary>
        public static void UnLoadEffect(EffectUnit efUnit)
        {
            // Finds the pool entry of this instance and unloads the resource stored under its
            // name. The instance is not destroyed and its entry is kept. An instance that is not
            // pooled, or was destroyed and pruned, is ignored.
            var self = SingletonMonoBehaviour<EffectManager>.Instance;
            self.RemoveDestroyedEffect();
            EffectInfo efInfo = self.effectPoolList.Find(x => x.effectUnit == efUnit);
            if (efInfo == null)
            {
                return;
            }

            UnLoadEffect(efInfo.effectName);
        }

        private void RemoveDestroyedEffect()
        {
            // Unity overrides == for components, so this removes entries whose object has been
            // destroyed as well as entries holding a plain null.
            effectPoolList.RemoveAll(efInfo => efInfo.effectUnit == null);
        }

        //			-----------------------------------------------------------

        /// <summary>
        /// 全てのEffectオブジェクトを破棄してプールをクリア
        /// deleteUserControlがOFF (デフォルト値)の場合は、userControlがONのものは削除対象外
        /// </summary>
        public static void AllDestroyPool(bool deleteUserControl = false)
        {
            // Works in two passes: entries are collected first and destroyed afterwards.
            // DestroyEffect removes entries from effectPoolList, which would shift the indices of
            // a loop running over that list.
            var self = SingletonMonoBehaviour<EffectManager>.Instance;

            self.RemoveDestroyedEffect();

            // Distinct names of the collected entries, so each resource is considered for
            // unloading at most once.
            List<string> deleteResourceList = new List<string>(32);
            List<EffectInfo> deleteEffectInfoList = new List<EffectInfo>(32);
            for (int i = 0; i < self.effectPoolList.Count; ++i)
            {
                // Entries flagged userControl are kept unless deleteUserControl is set.
                if (!deleteUserControl && self.effectPoolList[i].userControl)
                {
                    continue;
                }
                if (!deleteResourceList.Contains(self.effectPoolList[i].effectName))
                {
                    deleteResourceList.Add(self.effectPoolList[i].effectName);
                }
                deleteEffectInfoList.Add(self.effectPoolList[i]);
            }
            for (int i = 0; i < deleteEffectInfoList.Count; ++i)
            {
                // Removes each entry from the pool and destroys its GameObject.
                DestroyEffect(deleteEffectInfoList[i].effectUnit);
            }
            for (int i = 0; i < deleteResourceList.Count; i++)
            {
                //リソースが他に参照されていなければ開放
                if (self.effectPoolList.Find(x => x.effectName == deleteResourceList[i]) == null)
                {
                    // Example: the pool holds A (userControl), another A, and B. With the default
                    // flag, the second A and B are destroyed, but only B is unloaded, because the
                    // kept userControl entry still names A.
                    ResourceManager.UnLoadResource(deleteResourceList[i]);
                }
            }
        }

        //			-----------------------------------------------------------

        /// <summary>
        /// effectNameのエフェクトをまとめて破棄
        /// </summary>
        public static void DestroyEffect(List<string> effectNameList)
        {
            for (int i = 0; i < effectNameList.Count; i++)
            {
                // Every pooled instance of each listed name is destroyed in turn.
                DestroyEffect(effectNameList[i]);
            }
        }

        /// <summary>
        /// effectNameのエフェクトを全て破棄
        /// </summary>
        public static void DestroyEffect(string effectName)
        {
            var self = SingletonMonoBehaviour<EffectManager>.Instance;

            // The default ignorePlaying returns every entry of the name, playing or idle. The
            // result is a separate list, so the loop below is not disturbed when DestroyEffect
            // removes those entries from the pool.
            List<EffectInfo> efInfoList = self.GetEffectInfoList(effectName, enableNotFoundLog: false);
            if (OtherExtention.IsNullOrEmpty(efInfoList))
            {
                return;
            }
            for (int i = 0; i < efInfoList.Count; i++)
            {
                EffectUnit efUnit = efInfoList[i].effectUnit;
                DestroyEffect(efUnit);
            }
        }

        /// <summary>
        /// 指定したEffectUnitを破棄
        /// </summary>
        public static void DestroyEffect(EffectUnit efUnit)
        {
            // The pool entry is removed before Destroy is called. GameObject.Destroy takes effect
            // only at the end of the frame, so without the explicit RemoveAt a lookup later in the
            // same frame could still find this instance and reuse it.
            var self = SingletonMonoBehaviour<EffectManager>.Instance;
            self.RemoveDestroyedEffect();

            int idx = self.effectPoolList.FindIndex(x => x.effectUnit == efUnit);
            // An instance that is not pooled is still destroyed; a null argument just returns.
            if (idx < 0)
            {
                // 見つからないのでとりあえず指定されたEffectUnitを削除し、poolリストの更新は行わない
                if (efUnit != null)
                {
                    GameObject.Destroy(efUnit.gameObject);
                }
                return;
            }
            self.effectPoolList.RemoveAt(idx);
            if (efUnit != null)
            {
                GameObject.Destroy(efUnit.gameObject);
            }
            efUnit = null;	//外部から強制削除すると外部からNULLチェックされても、
        }   //nullと比較できれば判別できるが、されないことがままあるため、明示的にnullを入れておく  #2897

        #endregion

        //===================================================================================
        #region// オブジェクトプール管理
        //===================================================================================

        //			-----------------------------------------------------------

        private void AddPool(EffectInfo newEffect)
        {
            // Appends without checking for duplicates; each creating method registers its new
            // instance exactly once.
            effectPoolList.Add(newEffect);
        }

        private EffectUnit GetPool(string effectName)
        {
            // Picks the first entry with the exact name whose IsPlaying is false. Callers prune
            // destroyed entries beforehand, because this predicate reads effectUnit on every entry
            // of the name. Returns null when every instance of the name is playing or none exists,
            // which makes the caller create a new one.
            int idx = effectPoolList.FindIndex(efInfo => efInfo.effectName == effectName && !efInfo.effectUnit.IsPlaying);
            if (idx >= 0)
            {
                return effectPoolList[idx].effectUnit;
            }
            else
            {
                return null;
            }
        }

        #endregion

        //===================================================================================
        #region// Effectインスタンスの生成 (同期読込)
        //===================================================================================

        //			-----------------------------------------------------------

        /// <summary>
        /// effectNameのエフェクトインスタンスを新規に作成し、プールに追加
        /// </summary>
        private EffectUnit CreateEffectInstance(string effectName, bool stop, Vector3 pos, Vector3 angle, Vector3 scale, Transform parent = null, GameObject goPrefab = null, bool userControl = false)
        {
            //--------------------------------------------------------------------------------

            // プレハブ取得

            if (!effectName.StartsWith(EFFECT_PREFAB_PATH))
            {
                // The prefixed name is what gets stored in the pool entry, so later lookups by
                // either form of the name match it.
                effectName = Path.Combine(EFFECT_PREFAB_PATH, effectName);
            }

            // Without a supplied prefab, the prefab is loaded synchronously through
            // ResourceLoader. If that fails, nothing is instantiated or pooled, and null goes back
            // to the caller.
            if (goPrefab == null)
            {
                // 念のため未読込を検索する
                bool result = ResourceLoader.LoadFromResource(effectName, out goPrefab);
                if (!result)
                {
                    return null;
                }
            }

            //--------------------------------------------------------------------------------

            // Gameobjectを取得／生成

            GameObject go = (GameObject)GameObject.Instantiate(goPrefab);
            // The prefab is expected to carry an EffectUnit on its root object.
            EffectUnit efUnit = go.GetComponent<EffectUnit>();
            // The PlayEffect path passes stop as false, so a new instance keeps playing as
            // instantiated.
            if (stop)
            {
                efUnit.Stop();
            }

            // Parent and placement are applied before the instance is registered.
            SetEffectParentAndTransform(efUnit, parent, pos, angle, scale);

            //エフェクトオブジェクトにMovingTransformControlを付与する
            MovingTransformControl movingTransCtrl = go.AddComponent<MovingTransformControl>();

            efUnit.ReuseFlag = true;
            // Registers the new instance under its prefixed name, so GetPool can hand it out again
            // once it is no longer playing.
            AddPool(new EffectInfo(effectName, efUnit, movingTransCtrl, userControl));

            return efUnit;
        }

        // 正規エフェクト生成関数
        public static EffectUnit PlayEffect(string effectName, Vector3 pos, Transform parent = null, bool userControl = false)
        {
            // Defaults to zero rotation and unit scale.
            return PlayEffect(effectName, pos, Vector3.zero, Vector3.one, parent, userControl);
        }

        public static EffectUnit PlayEffect(string effectName, Vector3 pos, Vector3 angle, Transform parent = null, bool userControl = false)
        {
            // Defaults to unit scale.
            return PlayEffect(effectName, pos, angle, Vector3.one, parent, userControl);
        }

        public static EffectUnit PlayEffect(string effectName, Vector3 pos, Vector3 angle, Vector3 scale, Transform parent = null, bool userControl = false)
        {
            // Synchronous path: an idle pooled instance is reused when there is one, otherwise a
            // new one is created with a synchronous load.
            var self = SingletonMonoBehaviour<EffectManager>.Instance;

            //--------------------------------------------------------------------------------

            // プール（再利用可能なEffectUnit）を検索する。

            if (!effectName.StartsWith(EFFECT_PREFAB_PATH))
            {
                effectName = Path.Combine(EFFECT_PREFAB_PATH, effectName);
            }

            EffectUnit efUnit = null;

            bool replay = false;

            // Destroyed entries are pruned before GetPool runs, because its predicate reads
            // IsPlaying on each entry of the name.
            self.RemoveDestroyedEffect();

            // 再利用可能なＥｆｆｅｃｔを検索する。
            efUnit = self.GetPool(effectName);

            // 検索したもので再利用可能な場合は、再利用する。
            if (efUnit != null)
            {
                // 再利用する場合は、この時点でプールに登録されているので、プールに追加する必要がない。
                SetEffectParentAndTransform(efUnit, parent, pos, angle, scale);

                // A reused instance keeps the userControl flag it was created with; the
                // userControl argument only affects newly created instances.
                replay = true;	// プールに登録して再利用する場合のみ、Replayしよう。
            }
            else
            {
                // 見つけ出したのでGameObjectを取得した。
                efUnit = self.CreateEffectInstance(effectName, false, pos, angle, scale, parent, null, userControl);

                // Null when the prefab could not be loaded; the pool is left unchanged in that
                // case.
                if (efUnit == null)		// 空振り回避
                {
                    return null;
                }
            }

            if (replay)
            {
                efUnit.Replay();	// プール登録時は、Replay()は呼ばないようにしないと、破棄時にReplay()で再描画されてしまうため、ここでReplay();
                // Alpha and Speed are reset because an earlier use may have faded the instance or
                // changed its speed through AlphaFadeEffect or SetSpeedEffect.
                efUnit.Alpha = 1.0f;
                efUnit.Speed = 1.0f;
            }

            // The returned instance can later be addressed by its hash code through the int
            // overloads below.
            return efUnit;
        }

        #endregion

        //===================================================================================
        #region// Effectインスタンスの生成 (非同期)
        //===================================================================================

        //			-----------------------------------------------------------

        /// <summary>
        /// effectNameのエフェクトインスタンスを新規に作成し、プールに追加(読込済みのEffectのみ対応)
        /// </summary>
        private EffectUnit CreateEffectInstanceNoLoad(string effectName, bool stop, Vector3 pos, Vector3 angle, Vector3 scale, Transform parent = null, GameObject goPrefab = null, bool userControl = false)
        {
            //--------------------------------------------------------------------------------

            // プレハブ取得

            if (!effectName.StartsWith(EFFECT_PREFAB_PATH))
            {
                effectName = Path.Combine(EFFECT_PREFAB_PATH, effectName);
            }

            if (goPrefab == null)
            {
                // 念のため未読込を検索する
                bool result = ResourceManager.GetResource<GameObject>(effectName, (flag, prefab) => goPrefab = prefab, ResourceManager.loadCategory.loadCategoryDynamic);
                // Only the already-available resource is tried. When GetResource returns false,
                // the method returns null without loading anything, unlike CreateEffectInstance
                // and CreateEffectCoroutine.
                if (!result)
                {
                    return null;
                }
            }

            //--------------------------------------------------------------------------------

            // Gameobjectを取得／生成

            GameObject go = (GameObject)GameObject.Instantiate(goPrefab);
            // From here on the steps match CreateEffectInstance: instantiate, place, attach a
            // MovingTransformControl and register in the pool.
            EffectUnit efUnit = go.GetComponent<EffectUnit>();
            if (stop)
            {
                efUnit.Stop();
            }

            SetEffectParentAndTransform(efUnit, parent, pos, angle, scale);

            //エフェクトオブジェクトにMovingTransformControlを付与する
            MovingTransformControl movingTransCtrl = go.AddComponent<MovingTransformControl>();

            efUnit.ReuseFlag = true;
            AddPool(new EffectInfo(effectName, efUnit, movingTransCtrl, userControl));

            return efUnit;
        }

        //////	正規エフェクト生成関数(非同期)

        // 正規エフェクト生成関数
        public static EffectUnit PlayEffectNoLoad(string effectName, Vector3 pos, Transform parent = null, bool userControl = false)
        {
            // Defaults to zero rotation and unit scale.
            return PlayEffectNoLoad(effectName, pos, Vector3.zero, Vector3.one, parent, userControl);
        }

        public static EffectUnit PlayEffectNoLoad(string effectName, Vector3 pos, Vector3 angle, Transform parent = null, bool userControl = false)
        {
            return PlayEffectNoLoad(effectName, pos, angle, Vector3.one, parent, userControl);
        }

        public static EffectUnit PlayEffectNoLoad(string effectName, Vector3 pos, Vector3 angle, Vector3 scale, Transform parent = null, bool userControl = false)
        {
            // Same flow as PlayEffect, except that new instances come from
            // CreateEffectInstanceNoLoad. A name whose prefab is not available yet therefore
            // returns null unless an idle pooled instance of it exists.
            var self = SingletonMonoBehaviour<EffectManager>.Instance;

            //--------------------------------------------------------------------------------

            // プール（再利用可能なEffectUnit）を検索する。

            if (!effectName.StartsWith(EFFECT_PREFAB_PATH))
            {
                effectName = Path.Combine(EFFECT_PREFAB_PATH, effectName);
            }

            EffectUnit efUnit = null;

            bool replay = false;

            self.RemoveDestroyedEffect();

            // 再利用可能なＥｆｆｅｃｔを検索する。
            efUnit = self.GetPool(effectName);

            // 検索したもので再利用可能な場合は、再利用する。
            if (efUnit != null)
            {
                // 再利用する場合は、この時点でプールに登録されているので、プールに追加する必要がない。
                SetEffectParentAndTransform(efUnit, parent, pos, angle, scale);

                replay = true;	// プールに登録して再利用する場合のみ、Replayしよう。
            }
            else
            {
                // 見つけ出したのでGameObjectを取得した。
                efUnit = self.CreateEffectInstanceNoLoad(effectName, false, pos, angle, scale, parent, null, userControl);

                // Null means the prefab was not available and no idle instance existed; nothing
                // was pooled.
                if (efUnit == null)		// 空振り回避
                {
                    return null;
                }
            }

            if (replay)
            {
                efUnit.Replay();	// プール登録時は、Replay()は呼ばないようにしないと、破棄時にReplay()で再描画されてしまうため、ここでReplay();
                efUnit.Alpha = 1.0f;
                efUnit.Speed = 1.0f;
            }

            return efUnit;
        }

        #endregion

        //===================================================================================
        #region// Effectインスタンスの生成 (Luaスクリプト向け、非同期)
        //===================================================================================

        private IEnumerator CreateEffectCoroutine(string effectName, bool stop, Action<EffectUnit> callback, Vector3 pos, Vector3 angle, Vector3 scale, Transform parent = null, GameObject goPrefab = null, bool userControl = false)
        {
            if (!effectName.StartsWith(EFFECT_PREFAB_PATH))
            {
                effectName = Path.Combine(EFFECT_PREFAB_PATH, effectName);
            }

            // Tries the already-available resource first, and only yields on LoadResource when
            // GetResource reports false.
            if (goPrefab == null)
            {
                // .abを確認する

                bool result = ResourceManager.GetResource<GameObject>(effectName, (isResourceLoad, prebab) => goPrefab = prebab, category: ResourceManager.loadCategory.loadCategoryDynamic);
                if (!result)
                {
                    // .resを確認する

                    yield return StartCoroutine(ResourceManager.LoadResource<GameObject>(effectName, (isResourceLoad, prebab) => goPrefab = prebab, category: ResourceManager.loadCategory.loadCategoryDynamic));
                }
                // Either step can leave goPrefab null. The callback then receives null and nothing
                // is added to the pool.
                if (goPrefab == null)
                {
                    OtherExtention.Call<EffectUnit>(callback, null, false);
                    yield break;
                }
            }

            //--------------------------------------------------------------------------------

            // Gameobjectを取得／生成

            GameObject go = (GameObject)GameObject.Instantiate(goPrefab);
            // Instancing, placement and pool registration follow the same order as the synchronous
            // creator.
            EffectUnit efUnit = go.GetComponent<EffectUnit>();
            if (stop)
            {
                efUnit.Stop();
            }

            SetEffectParentAndTransform(efUnit, parent, pos, angle, scale);

            //エフェクトオブジェクトにMovingTransformControlを付与する
            MovingTransformControl movingTransCtrl = go.AddComponent<MovingTransformControl>();

            efUnit.ReuseFlag = true;
            AddPool(new EffectInfo(effectName, efUnit, movingTransCtrl, userControl));

            // The new instance reaches the caller only through the callback.
            OtherExtention.Call<EffectUnit>(callback, efUnit, false);
        }

        // 正規エフェクト生成関数
        public static IEnumerator PlayEffectCoroutine(string effectName, Vector3 pos, Action<EffectUnit> callback = null, Transform parent = null, bool userControl = false)
        {
            // The nested StartCoroutine runs the full overload on the manager, and yielding on it
            // makes this wrapper finish only when that work has finished.
            yield return SingletonMonoBehaviour<EffectManager>.Instance.StartCoroutine(PlayEffectCoroutine(effectName, pos, Vector3.zero, Vector3.one, callback, parent, userControl));
        }

        // 正規エフェクト生成関数
        public static IEnumerator PlayEffectCoroutine(string effectName, Vector3 pos, Vector3 angle, Action<EffectUnit> callback = null, Transform parent = null, bool userControl = false)
        {
            yield return SingletonMonoBehaviour<EffectManager>.Instance.StartCoroutine(PlayEffectCoroutine(effectName, pos, angle, Vector3.one, callback, parent, userControl));
        }

        // 正規エフェクト生成関数
        public static IEnumerator PlayEffectCoroutine(string effectName, Vector3 pos, Vector3 angle, Vector3 scale, Action<EffectUnit> callback = null, Transform parent = null, bool userControl = false)
        {
            // Coroutine counterpart of PlayEffect: reuse of an idle instance happens within the
            // same frame, while creating a new instance can wait across frames for the load.
            var self = SingletonMonoBehaviour<EffectManager>.Instance;

            //--------------------------------------------------------------------------------

            // プール（再利用可能なEffectUnit）を検索する。

            if (!effectName.StartsWith(EFFECT_PREFAB_PATH))
            {
                effectName = Path.Combine(EFFECT_PREFAB_PATH, effectName);
            }

            EffectUnit efUnit = null;

            bool replay = false;

            // Pruning comes before GetPool for the same reason as in PlayEffect.
            self.RemoveDestroyedEffect();

            // 再利用可能なＥｆｆｅｃｔを検索する。
            efUnit = self.GetPool(effectName);

            // 検索したもので再利用可能な場合は、再利用する。
            if (efUnit != null)
            {
                // 再利用する場合は、この時点でプールに登録されているので、プールに追加する必要がない。
                SetEffectParentAndTransform(efUnit, parent, pos, angle, scale);

                // A reused instance keeps its original userControl flag.
                replay = true;	// プールに登録して再利用する場合のみ、Replayしよう。
            }
            else
            {
                // 見つけ出したのでGameObjectを取得した。

                yield return self.StartCoroutine(self.CreateEffectCoroutine(effectName, false, (ret) => efUnit = ret, pos, angle, scale, parent, null, userControl));

                // 空振り回避
                if (efUnit == null)
                {
                    // Creation failed: the callback gets null and the coroutine ends without
                    // changing the pool.
                    OtherExtention.Call<EffectUnit>(callback, null, false);
                    yield break;
                }
            }

            if (replay)
            {
                efUnit.Replay();	// プール登録時は、Replay()は呼ばないようにしないと、破棄時にReplay()で再描画されてしまうため、ここでReplay();
                efUnit.Alpha = 1.0f;
                efUnit.Speed = 1.0f;
            }

            // Both the reused instance and the newly created one are handed to the caller here.
            OtherExtention.Call<EffectUnit>(callback, efUnit, false);
        }

        #endregion

        //===================================================================================
        #region// Effect操作
        //===================================================================================

        /// <summary>Effect共通情報の設定</summary>
        private static void SetEffectParentAndTransform(EffectUnit efUnit, Transform parent, Vector3 pos, Vector3 angle, Vector3 scale)
        {
            // The singleton supplies the default parent for effects that are not on a UI layer.
            var self = SingletonMonoBehaviour<EffectManager>.Instance;
            bool worldCoordinate = false;   // ローカル座標かワールド座標か

            //-------------------------------------------------
            // 座標計算
            //-------------------------------------------------

            Transform efTransform = efUnit.transform;
            // With no parent given, effects on a UI draw layer go under the matching UI root
            // panel, and all others go under the manager's own transform.
            if (parent == null)
            {
                if (efUnit.drawLayer == EffectUnit.DrawLayer.UI_front)
                {
                    // 親オブジェクトを設定
                    efTransform.SetParent(GuiManager.GetUiRoot(UI_ROOT_TYPE.FRONT).panelTransform, false);
                    // UI-layer effects without an explicit parent take pos and angle as world
                    // values.
                    worldCoordinate = true;
                }
                else if (efUnit.drawLayer == EffectUnit.DrawLayer.UI_back)
                {
                    // 親オブジェクトを設定
                    efTransform.SetParent(GuiManager.GetUiRoot(UI_ROOT_TYPE.BACK).panelTransform, false);
                    worldCoordinate = true;
                }
                else
                {
                    // 親オブジェクトを設定
                    efTransform.SetParent(self.transform, false);
                }
            }
            else
            {
                // 親オブジェクトを設定
                efTransform.SetParent(parent, false);
            }
            // worldCoordinate is only set in the two UI branches. With an explicit parent, or
            // under the manager, pos and angle are local. SetParent is called with false
            // everywhere, so local values are kept during reparenting and then overwritten below.
            if (worldCoordinate)
            {
                // 位置回転設定
                efTransform.position = pos;
                efTransform.eulerAngles = angle;
            }
            else
            {
                // 位置回転設定
                efTransform.localPosition = pos;
                efTransform.localEulerAngles = angle;
            }
            // Scale is always applied as local scale, in both branches.
            efTransform.localScale = scale;
        }

        //			-----------------------------------------------------------

        /// <summary>ハッシュでStopEffect</summary>
        public static void StopEffect(int efUnitHashCode)
        {
            var self = SingletonMonoBehaviour<EffectManager>.Instance;
            self.RemoveDestroyedEffect();
            // Only the first entry whose EffectUnit hash equals the argument is used; an unknown
            // hash is ignored.
            int efIdx = self.effectPoolList.FindIndex(efInfo => efInfo.effectUnit.GetHashCode() == efUnitHashCode);
            if (efIdx < 0)
            {
                return;
            }
            EffectUnit efUnit = self.effectPoolList[efIdx].effectUnit;
            // The entry stays in the pool after stopping, ready for reuse.
            efUnit.Stop();
        }


        public static void StopEffect(List<string> effectNameList)
        {
            // Stops the playing instances of each listed name in turn.
            for (int i = 0; i < effectNameList.Count; i++)
            {
                StopEffect(effectNameList[i]);
            }
        }

        /// <summary>
        /// effectNameのエフェクトを全て停止
        /// </summary>
        public static void StopEffect(string effectName)
        {
            var self = SingletonMonoBehaviour<EffectManager>.Instance;

            // Only entries that are currently playing are returned, so idle instances are not
            // stopped again.
            List<EffectInfo> efInfoList = self.GetEffectInfoList(effectName, ignorePlaying: false, isPlaying: true, enableNotFoundLog: false);
            if (OtherExtention.IsNullOrEmpty(efInfoList))
            {
                return;
            }
            for (int i = 0; i < efInfoList.Count; i++)
            {
                EffectUnit efUnit = efInfoList[i].effectUnit;
                efUnit.Stop();
            }
        }

        public static bool IsPlayingEffect(string effectName, bool ignoreLoop = true, bool ignoreNonActive = true)
        {
            var self = SingletonMonoBehaviour<EffectManager>.Instance;

            // The result is true only if some playing instance survives the filters. Example: with
            // one instance looping and active, and another not looping and inactive, the defaults
            // give false, and ignoreLoop false gives true.
            List<EffectInfo> efInfoList = self.GetEffectInfoList(effectName, ignorePlaying: false, isPlaying: true, enableNotFoundLog: false);
            if (OtherExtention.IsNullOrEmpty(efInfoList))
            {
                return false;
            }
            if (ignoreLoop)
            {
                // RemoveAll acts on the copy returned by GetEffectInfoList, not on the pool.
                efInfoList.RemoveAll(x => x.effectUnit.IsLoop);
            }
            if (ignoreNonActive)
            {
                efInfoList.RemoveAll(x => !x.effectUnit.gameObject.activeInHierarchy);
            }
            return !OtherExtention.IsNullOrEmpty(efInfoList);
        }

        public static bool IsPlayingEffectAny(List<string> effectNameList, bool ignoreLoop = true, bool ignoreNonActive = true)
        {
            // Returns at the first name found playing; an empty list gives false.
            for (int i = 0; i < effectNameList.Count; i++)
            {
                if (IsPlayingEffect(effectNameList[i], ignoreLoop, ignoreNonActive))
                {
                    return true;
                }
            }

            return false;
        }

        //			-----------------------------------------------------------

        /// <summary>ハッシュでSetSpeedEffect</summary>
        public static void SetSpeedEffect(int efUnitHashCode, float speed)
        {
            var self = SingletonMonoBehaviour<EffectManager>.Instance;
            self.RemoveDestroyedEffect();
            // First entry with a matching hash; an unknown hash changes nothing.
            int efIdx = self.effectPoolList.FindIndex(efInfo => efInfo.effectUnit.GetHashCode() == efUnitHashCode);
            if (efIdx < 0)
            {
                return;
            }
            EffectUnit efUnit = self.effectPoolList[efIdx].effectUnit;
            efUnit.Speed = speed;
        }

        /// <summary>
        /// effectNameのエフェクトを全ての速度を変更
        /// </summary>
        public static void SetSpeedEffect(string effectName, float speed)
        {
            var self = SingletonMonoBehaviour<EffectManager>.Instance;

            // Only playing instances are changed. Idle pooled instances keep their speed until a
            // PlayEffect call reuses them and resets Speed to 1.
            List<EffectInfo> efInfoList = self.GetEffectInfoList(effectName, ignorePlaying: false, isPlaying: true, enableNotFoundLog: false);
            if (OtherExtention.IsNullOrEmpty(efInfoList))
            {
                return;
            }
            for (int i = 0; i < efInfoList.Count; i++)
            {
                EffectUnit efUnit = efInfoList[i].effectUnit;
                efUnit.Speed = speed;
            }
        }

        //			-----------------------------------------------------------

        /// <summary>ハッシュでMoveEffect</summary>
        public static void MoveEffectToXYZ(int efUnitHashCode, float speed, float x, float y, float z)
        {
            var self = SingletonMonoBehaviour<EffectManager>.Instance;
            self.RemoveDestroyedEffect();
            int efIdx = self.effectPoolList.FindIndex(efInfo => efInfo.effectUnit.GetHashCode() == efUnitHashCode);
            if (efIdx < 0)
            {
                return;
            }
            // Delegates to the MovingTransformControl attached when the instance was created.
            self.effectPoolList[efIdx].movingTransCtrl.MoveToPos(speed, x, y, z);
        }

        /// <summary>
        /// effectNameのエフェクトを指定座標まで移動させる
        /// </summary>
        public static void MoveEffectToXYZ(string effectName, float speed, float x, float y, float z)
        {
            var self = SingletonMonoBehaviour<EffectManager>.Instance;

            // Only instances that are currently playing are sent moving.
            List<EffectInfo> efInfoList = self.GetEffectInfoList(effectName, ignorePlaying:false, isPlaying:true, enableNotFoundLog: false);
            if (OtherExtention.IsNullOrEmpty(efInfoList))
            {
                return;
            }
            for (int i = 0; i < efInfoList.Count; i++)
            {
                EffectInfo efInfo = efInfoList[i];
                efInfo.movingTransCtrl.MoveToPos(speed, x, y, z);
            }
        }

        //			-----------------------------------------------------------

        /// <summary>ハッシュでIsMovingEffect</summary>
        public static bool IsMovingEffect(int efUnitHashCode)
        {
            var self = SingletonMonoBehaviour<EffectManager>.Instance;
            self.RemoveDestroyedEffect();
            // An unknown hash gives false.
            int efIdx = self.effectPoolList.FindIndex(efInfo => efInfo.effectUnit.GetHashCode() == efUnitHashCode);
            if (efIdx < 0)
            {
                return false;
            }
            MovingTransformControl movingTransCtrl = self.effectPoolList[efIdx].movingTransCtrl;
            // True while the control reports either moving or spinning; a missing control gives
            // false.
            if (movingTransCtrl != null)
            {
                if (movingTransCtrl.moving || movingTransCtrl.spinning)
                {
                    return true;
                }
            }
            return false;
        }

        //			-----------------------------------------------------------

        /// <summary>
        /// ハッシュでAlphaFadeEffect
        /// </summary>
        /// <param name="efUnitHashCode"></param>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <param name="time"></param>
        public static void AlphaFadeEffect(int efUnitHashCode, float from, float to, float time, params PAUSE_FLAG[] pauseFlags)
        {
            var self = SingletonMonoBehaviour<EffectManager>.Instance;
            self.RemoveDestroyedEffect();
            int efIdx = self.effectPoolList.FindIndex(efInfo => efInfo.effectUnit.GetHashCode() == efUnitHashCode);
            if (efIdx < 0)
            {
                return;
            }
            EffectInfo efInfo = self.effectPoolList[efIdx];
            // fading is set before the coroutine starts. For time <= 0, the coroutine clears it
            // again before StartCoroutine returns, since it runs up to its first yield at once.
            efInfo.fading = true;

            // The fade runs on the EffectUnit's own component, so it stops together with that
            // object when the object is destroyed.
            efInfo.effectUnit.StartCoroutine(self.AlphaFadeEffectCoroutine(efInfo, from, to, time, pauseFlags));
        }

        /// <summary>
        /// effectNameのエフェクトを全て徐々に透明にする
        /// </summary>
        public static void AlphaFadeEffect(string effectName, float from, float to, float time, params PAUSE_FLAG[] pauseFlags)
        {
            var self = SingletonMonoBehaviour<EffectManager>.Instance;

            // Only playing instances are faded; each one gets its own coroutine and fading flag.
            List<EffectInfo> efInfoList = self.GetEffectInfoList(effectName, ignorePlaying: false, isPlaying: true, enableNotFoundLog: false);
            if (OtherExtention.IsNullOrEmpty(efInfoList))
            {
                return;
            }
            for (int i = 0; i < efInfoList.Count; i++)
            {
                EffectInfo efInfo = efInfoList[i];
                efInfo.fading = true;

                efInfo.effectUnit.StartCoroutine(self.AlphaFadeEffectCoroutine(efInfo, from, to, time, pauseFlags));
            }
        }

        private IEnumerator AlphaFadeEffectCoroutine(EffectInfo efInfo, float from, float to, float time, params PAUSE_FLAG[] pauseFlags)
        {
            // A non-positive duration jumps straight to the target alpha without yielding.
            if (time <= 0)
            {
                efInfo.effectUnit.Alpha = to;
                efInfo.fading = false;
                yield break;
            }

            efInfo.effectUnit.Alpha = from;
            float timeCount = 0.0f;
            while (true)
            {
                // While Pauser.CheckPauseFlag reports true for the given flags, timeCount does not
                // advance, so the fade continues where it stopped once the pause ends.
                if (Pauser.CheckPauseFlag(pauseFlags))
                {
                    yield return 0;
                    continue;
                }

                // Example: from 1, to 0, time 0.5. On the first frame t = 0 gives alpha 1; when
                // timeCount reaches 0.25, t = 0.5 gives 0.5; once timeCount reaches or passes 0.5,
                // t is at least 1, Lerp clamps to the end value and the loop breaks.
                float t = timeCount / time;
                efInfo.effectUnit.Alpha = Mathf.Lerp(from, to, t);
                if (t >= 1.0f)
                {
                    break;
                }
                yield return 0;
                // Time is added after the yield, so each frame's alpha reflects the time elapsed
                // before that frame.
                timeCount += Time.deltaTime;
            }

            // Setting `to` explicitly leaves the exact target value even though the loop exits on
            // a clamped t.
            efInfo.effectUnit.Alpha = to;
            efInfo.fading = false;
        }

        //			-----------------------------------------------------------

        /// <summary>ハッシュでAlphaFadeEffect</summary>
        public static bool IsFadingEffect(int efUnitHashCode)
        {
            var self = SingletonMonoBehaviour<EffectManager>.Instance;
            self.RemoveDestroyedEffect();
            // An unknown hash gives false.
            int efIdx = self.effectPoolList.FindIndex(efInfo => efInfo.effectUnit.GetHashCode() == efUnitHashCode);
            if (efIdx < 0)
            {
                return false;
            }
            // Reports the flag handled by AlphaFadeEffect and AlphaFadeEffectCoroutine for the
            // first entry with a matching hash.
            return self.effectPoolList[efIdx].fading;
        }

        #endregion

        //===================================================================================
        #region// Effect情報取得
        //===================================================================================

        /// <summary>ハッシュでEffectUnitを取得</summary>
        public static EffectUnit GetEffectUnit(int efUnitHashCode)
        {
            var self = SingletonMonoBehaviour<EffectManager>.Instance;
            self.RemoveDestroyedEffect();
            // First entry with a matching hash; an unknown hash yields null.
            int efIdx = self.effectPoolList.FindIndex(efInfo => efInfo.effectUnit.GetHashCode() == efUnitHashCode);
            if (efIdx < 0)
            {
                return null;
            }
            return self.effectPoolList[efIdx].effectUnit;
        }

        /// <summary>ハッシュでEffectInfoを取得</summary>
        public static EffectInfo GetEffectInfo(int efUnitHashCode)
        {
            var self = SingletonMonoBehaviour<EffectManager>.Instance;
            self.RemoveDestroyedEffect();
            // First entry with a matching hash; an unknown hash yields null.
            int efIdx = self.effectPoolList.FindIndex(efInfo => efInfo.effectUnit.GetHashCode() == efUnitHashCode);
            if (efIdx < 0)
            {
                return null;
            }
            // This is the live pool entry, so changing its fields changes what the manager sees.
            return self.effectPoolList[efIdx];
        }

        #endregion
    }
}
