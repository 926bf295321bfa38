/*
 * Keeps a pool of 64 shining-point objects created once and reused instead of being made per use.
 * Initialize starts all 64 loads at once and waits until every callback has reported, success or
 * not. ScoopShiningPoint activates the first loaded, unused entry and registers it with
 * ShiningPointManager; SinkShiningPoint deactivates it, resets it and puts it back under the
 * manager. An entry is matched by its GameObject, and isUsed marks whether it is out of the pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Elvezo
{
    public class GameObjectCacheManager : SingletonMonoBehaviour<GameObjectCacheManager>
    {
        public class CacheData
        {
            public GameObject      gameObject;
            public EffectUnit      effectUnit;
            public ShiningPoint    shiningPoint;
            /// <summary>
            /// True while the object has been handed out by ScoopShiningPoint.
            /// </summary>
            public bool            isUsed;
        }
        
        private List<CacheData> shiningPointCacheList;

        public static IEnumerator Initialize()
        {
            var instance = SingletonMonoBehaviour<GameObjectCacheManager>.Instance;
            instance.shiningPointCacheList = new List<CacheData>(64);
            
            var createCount = 64;
            var finishCount = 0;
            
            for (var i = 0; i < createCount; i++)
            {
                var cache = new CacheData();
                instance.shiningPointCacheList = instance.shiningPointCacheList.SafeAdd(cache);
                // The callback counts failures too, so the wait below ends even if some models
                // fail to load.
                instance.StartCoroutine(CreateShiningPoint(cache, (result) =>
                {
                    ++finishCount;
                }));
            }

            while (createCount != finishCount)
            {
                yield return 0;
            }
        }

        public static IEnumerator CreateShiningPoint(CacheData cache, Action<bool> result)
        {
            var filePath = Common.GetGimmickPath("mg_shpt_01");
            
            var instance = SingletonMonoBehaviour<GameObjectCacheManager>.Instance;
            yield return instance.StartCoroutine(CharacterCreator.CreateModelCoroutine
            (
                filePath,
                (retModel) =>
                {
                    cache.gameObject = retModel;
                }
            ));
            
            // A failed load leaves gameObject null, so ScoopShiningPoint never picks this entry.
            if (cache.gameObject == null)
            {
                result(false);
                yield break;
            }
            
            cache.gameObject.transform.parent = instance.gameObject.transform;
            // Pooled objects persist across scene loads together with the manager.
            GameObject.DontDestroyOnLoad(cache.gameObject);
            cache.effectUnit = cache.gameObject.GetComponentInChildren<EffectUnit>();
            if (cache.effectUnit != null)
            {
                // Marks the effect as reusable so Replay can run it again on each scoop.
                cache.effectUnit.ReuseFlag = true;
            }
            cache.shiningPoint = cache.gameObject.GetComponent<ShiningPoint>();
            // Pooled objects stay inactive until scooped.
            cache.gameObject.SetActive(false);
            result(true);
        }
        
        public static GameObject ScoopShiningPoint()
        {
            var instance = SingletonMonoBehaviour<GameObjectCacheManager>.Instance;
            
            GameObject retObject = null;
            // Takes the first entry that loaded and is free; returns null and logs an error when
            // all are in use or failed.
            var index   = instance.shiningPointCacheList.FindIndex(x => x.gameObject != null && !x.isUsed);
            if (0 <= index)
            {
                var cache  = instance.shiningPointCacheList[index];
                cache.isUsed = true;
                retObject  = cache.gameObject;
                retObject.SetActive(true);
                cache.effectUnit.Replay();
                if (cache.shiningPoint != null)
                {
                    SingletonBehaviorManager<ShiningPointManager>.Add(cache.shiningPoint);
                }
            }
            else
            {
                Debug.LogError("GameObjectCacheManager cant scoop shiningpoint");
            }
            return retObject;
        }

        public static void SinkShiningPoint(GameObject gameObject)
        {
            // The Unity object check also returns early for an already destroyed object.
            if (!gameObject)
            {
                return;
            }
            var instance = SingletonMonoBehaviour<GameObjectCacheManager>.Instance;
            // An object that did not come from this pool is ignored.
            var index = instance.shiningPointCacheList.FindIndex(x => x.gameObject == gameObject);
            if (0 <= index)
            {
                // The object is detached, reset and deactivated, then parented back under the
                // manager's transform.
                gameObject.transform.parent = null;
                instance.shiningPointCacheList[index].isUsed = false;
                instance.shiningPointCacheList[index].shiningPoint.Reset();
                gameObject.SetActive(false);
                gameObject.transform.parent = instance.gameObject.transform;
            }
        }
    }
}
