// Stand-in for the Unity engine: the frame loop, messages, coroutines, cloning and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Drives the stand-in engine from a host program or a test: Step() runs one frame
    /// (FixedUpdate, Start, Update, coroutines, LateUpdate, end of frame, scene loads, destroys).
    /// </summary>
    public static class EngineLoop
    {
        static readonly List<GameObject> gameObjects = new List<GameObject>();
        static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
        static bool quit;

        internal static int frameCount;

        /// <summary>Runs one frame. Returns false once Application.Quit has ended the loop.</summary>
        public static bool Step()
        {
            if (quit) return false;
            frameCount++;
            Time.Advance();

            // The fixed step reads fixedDeltaTime as deltaTime, as in Unity.
            float frameDeltaTime = Time.m_DeltaTime;
            Time.m_DeltaTime = Time.fixedDeltaTime;
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                foreach (MonoBehaviour mb in Behaviours())
                {
                    if (mb.started && mb.isActiveAndEnabled) Send(mb, "FixedUpdate");
                }
                Physics.UpdateTriggers();
                ResumeCoroutines(Coroutine.Phase.FixedUpdate);
            }
            Time.m_DeltaTime = frameDeltaTime;

            foreach (MonoBehaviour mb in Behaviours())
            {
                if (!mb.started && mb.isActiveAndEnabled && !mb.destroyed)
                {
                    mb.started = true;
                    IEnumerator routine = Send(mb, "Start") as IEnumerator;
                    if (routine != null) mb.StartCoroutine(routine);
                }
            }
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) Send(mb, "Update");
            }
            ResumeCoroutines(Coroutine.Phase.Update);
            foreach (GameObject go in AllGameObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Animator animator in go.GetComponents<Animator>())
                {
                    if (animator.enabled) animator.Advance(Time.deltaTime);
                }
            }
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) Send(mb, "LateUpdate");
            }
            ResumeCoroutines(Coroutine.Phase.EndOfFrame);

            foreach (AsyncOperation op in operations.ToArray()) op.Progress();
            RunDestroyQueue();
            Input.EndFrame();
            return !quit;
        }

        /// <summary>Destroys every object (OnDisable/OnDestroy run) and resets time, input and the loaded level.</summary>
        public static void Reset()
        {
            // An OnDestroy may create objects (a manager made on first use): destroy until none is left.
            GameObject[] live;
            while ((live = gameObjects.FindAll(go => !go.destroyed && (object)go.transform.parent == null).ToArray()).Length > 0)
            {
                foreach (GameObject go in live) DestroyNow(go);
            }
            gameObjects.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            operations.Clear();
            quit = false;
            frameCount = 0;
            Time.Restart();
            Input.Clear();
            Physics.Clear();
            Application.ResetLevels();
        }

        internal static void Quit()
        {
            if (quit) return;
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.owner.activeInHierarchy) Send(mb, "OnApplicationQuit");
            }
            quit = true;
        }

        internal static void Register(GameObject go) { gameObjects.Add(go); }

        internal static IEnumerable<GameObject> AllGameObjects()
        {
            foreach (GameObject go in gameObjects.ToArray())
            {
                if (!go.destroyed) yield return go;
            }
        }

        internal static int RootIndex(GameObject go)
        {
            int i = 0;
            foreach (GameObject g in AllGameObjects())
            {
                if ((object)g.transform.parent != null) continue;
                if ((object)g == go) return i;
                i++;
            }
            return -1;
        }

        internal static void SetRootIndex(GameObject go, int index)
        {
            gameObjects.Remove(go);
            int i = 0, at = gameObjects.Count;
            for (int k = 0; k < gameObjects.Count; k++)
            {
                if ((object)gameObjects[k].transform.parent != null || gameObjects[k].destroyed) continue;
                if (i == index)
                {
                    at = k;
                    break;
                }
                i++;
            }
            gameObjects.Insert(at, go);
        }

        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in AllGameObjects())
            {
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if ((object)mb != null && !mb.destroyed) list.Add(mb);
                }
            }
            return list;
        }

        // Calls a message method by name, as Unity does, on the most derived declaration
        // (private and protected ones included). Exceptions are logged and the loop goes on.
        internal static object Send(MonoBehaviour mb, string message, params object[] args)
        {
            MethodInfo m = MessageCache.Find(mb.GetType(), message, args.Length);
            if (m == null) return null;
            try
            {
                return m.Invoke(mb, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        internal static void SendToAll(string message, params object[] args)
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.isActiveAndEnabled) Send(mb, message, args);
            }
        }

        static void Awaken(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && !mb.onEnableCalled && !mb.destroyed && mb.owner.activeInHierarchy)
            {
                mb.onEnableCalled = true;
                Send(mb, "OnEnable");
            }
        }

        static void Disable(MonoBehaviour mb)
        {
            if (mb.onEnableCalled)
            {
                mb.onEnableCalled = false;
                Send(mb, "OnDisable");
            }
        }

        internal static void ComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb != null && c.owner.activeInHierarchy) Awaken(mb);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if ((object)mb == null || mb.destroyed || !mb.awoken || !mb.owner.activeInHierarchy) return;
            if (mb.enabled) Awaken(mb);
            else Disable(mb);
        }

        internal static void ActivationChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            Propagate(go, now);
        }

        static void Propagate(GameObject go, bool active)
        {
            if (!go.activeSelf || go.destroyed) return;
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb == null || mb.destroyed) continue;
                if (active) Awaken(mb);
                else
                {
                    Disable(mb);
                    mb.StopAllCoroutines();
                }
            }
            foreach (Transform child in go.transform.children.ToArray()) Propagate(child.gameObject, active);
        }

        internal static void Cloned(GameObject root)
        {
            if (root.activeInHierarchy) Propagate(root, true);
        }

        internal static void QueueDestroy(Object obj)
        {
            if (obj.destroyQueued) return;
            obj.destroyQueued = true;
            destroyQueue.Add(obj);
        }

        static void RunDestroyQueue()
        {
            Object[] queued = destroyQueue.ToArray();
            destroyQueue.Clear();
            foreach (Object obj in queued)
            {
                if (!obj.destroyed) DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            GameObject go = obj as GameObject;
            if ((object)go != null)
            {
                DestroyGameObject(go);
                return;
            }
            Component c = obj as Component;
            if ((object)c != null)
            {
                if (c is Transform)
                {
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    return;
                }
                DestroyComponent(c);
                c.owner.components.Remove(c);
                return;
            }
            obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb != null && !mb.destroyed)
            {
                Disable(mb);
                mb.StopAllCoroutines();
                if (mb.awoken) Send(mb, "OnDestroy");
            }
            c.destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is Transform)) DestroyComponent(c);
            }
            foreach (Transform child in go.transform.children.ToArray()) DestroyGameObject(child.gameObject);
            Transform parent = go.transform.parent;
            if ((object)parent != null) parent.children.Remove(go.transform);
            go.transform.parentTransform = null;
            go.transform.destroyed = true;
            go.destroyed = true;
            gameObjects.Remove(go);
        }

        // A single (not additive) level load: every root object not kept by DontDestroyOnLoad goes.
        internal static void UnloadScene()
        {
            foreach (GameObject go in gameObjects.ToArray())
            {
                if (!go.destroyed && (object)go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
            }
        }

        static void ResumeCoroutines(Coroutine.Phase phase)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.IsReady(phase)) co.Resume();
            }
        }
    }

    static class MessageCache
    {
        static readonly Dictionary<string, MethodInfo> cache = new Dictionary<string, MethodInfo>();

        // The method of that name declared nearest to the most derived type, walking up to MonoBehaviour.
        internal static MethodInfo Find(Type type, string name, int argCount)
        {
            string key = type.AssemblyQualifiedName + "|" + name + "|" + argCount;
            lock (cache)
            {
                MethodInfo found;
                if (cache.TryGetValue(key, out found)) return found;
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name != name || m.IsGenericMethodDefinition) continue;
                        int n = m.GetParameters().Length;
                        if (n == argCount || n == 0)
                        {
                            found = m;
                            if (n == argCount) break;
                        }
                    }
                    if (found != null) break;
                }
                cache[key] = found;
                return found;
            }
        }
    }

    public sealed class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame
    {
    }

    public sealed class WaitForFixedUpdate
    {
    }

    /// <summary>A running coroutine: a stack of enumerators, so a yielded IEnumerator runs nested.</summary>
    public sealed class Coroutine
    {
        internal enum Phase { FixedUpdate, Update, EndOfFrame }

        internal MonoBehaviour owner;
        internal IEnumerator Root;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        readonly List<Coroutine> waiters = new List<Coroutine>();
        internal bool done;
        object waitingOn;
        int waitFrame;
        float resumeTime;

        Coroutine() { }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine();
            co.owner = owner;
            co.Root = routine;
            co.stack.Push(routine);
            owner.coroutines.Add(co);
            EngineLoop.coroutines.Add(co);
            co.Resume();
            return co;
        }

        internal void Stop()
        {
            if (done) return;
            done = true;
            owner.coroutines.Remove(this);
            EngineLoop.coroutines.Remove(this);
        }

        internal bool IsReady(Phase phase)
        {
            if (done || waitingOn is Coroutine) return false;
            if (waitingOn is WaitForEndOfFrame) return phase == Phase.EndOfFrame;
            if (waitingOn is WaitForFixedUpdate) return phase == Phase.FixedUpdate;
            if (phase != Phase.Update || waitFrame >= EngineLoop.frameCount) return false;
            if (waitingOn is WaitForSeconds) return Time.time >= resumeTime;
            AsyncOperation op = waitingOn as AsyncOperation;
            if (op != null) return op.isDone;
            return true;
        }

        internal void Resume()
        {
            waitingOn = null;
            while (!done)
            {
                if (owner.destroyed)
                {
                    Stop();
                    return;
                }
                IEnumerator top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (done) return;
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                    {
                        Finish();
                        return;
                    }
                    continue;
                }
                object current = top.Current;
                IEnumerator nested = current as IEnumerator;
                if (nested != null)
                {
                    stack.Push(nested);
                    continue;
                }
                Coroutine other = current as Coroutine;
                if (other != null)
                {
                    if (other.done) continue;
                    other.waiters.Add(this);
                    waitingOn = other;
                    return;
                }
                WaitForSeconds wait = current as WaitForSeconds;
                if (wait != null) resumeTime = Time.time + wait.seconds;
                waitingOn = current;
                waitFrame = EngineLoop.frameCount;
                return;
            }
        }

        void Finish()
        {
            Stop();
            foreach (Coroutine waiter in waiters.ToArray())
            {
                if (!waiter.done) waiter.Resume();
            }
            waiters.Clear();
        }
    }

    /// <summary>Instantiate: copies an object, or a GameObject with its children and components.</summary>
    static class Cloner
    {
        internal static Object Clone(Object original)
        {
            GameObject go = original as GameObject;
            Component comp = original as Component;
            if ((object)go == null && (object)comp == null)
            {
                Object copy = original.CopyAsset();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject source = (object)go != null ? go : comp.gameObject;
            GameObject root = Shell(source, null, map);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map, 0);
            }
            root.transform.localPosition = source.transform.position;
            root.transform.localRotation = source.transform.rotation;
            root.transform.localScale = source.transform.localScale;
            EngineLoop.Cloned(root);
            return (object)go != null ? root : map[comp];
        }

        static GameObject Shell(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name, true);
            go.activeFlag = source.activeSelf;
            go.tag = source.tag;
            go.layer = source.layer;
            go.keepOnLoad = false;
            map[source] = go;
            foreach (Component c in source.components)
            {
                if (c.destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                Transform t = copy as Transform;
                if ((object)t != null)
                {
                    go.transformComponent = t;
                    t.parentTransform = parent;
                    if ((object)parent != null) parent.children.Add(t);
                }
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children) Shell(child.gameObject, go.transform, map);
            return go;
        }

        // The stand-in's own fields are copied whole; the project's fields as Unity serializes them
        // (public or [SerializeField], of a serializable type). References into the copied
        // hierarchy are pointed at the copies.
        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
#pragma warning disable SYSLIB0050 // [NonSerialized] marks the fields Unity does not copy
                    if (f.IsNotSerialized) continue;
#pragma warning restore SYSLIB0050
                    if (!engineType && !IsSerialized(f)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
                }
            }
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsLiteral) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
            return IsSerializableType(f.FieldType);
        }

        static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (t.Assembly == typeof(Object).Assembly) return true;
            if (t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t) || t.IsGenericType) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null) return null;
            Object uo = value as Object;
            if ((object)uo != null)
            {
                Object mapped;
                return map.TryGetValue(uo, out mapped) ? mapped : uo;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string) return value;
            if (depth > 7) return value;
            Array array = value as Array;
            if (array != null)
            {
                if (array.Rank != 1) return array.Clone();
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value) list.Add(CopyValue(item, map, depth + 1));
                return list;
            }
            if (t.IsValueType || typeof(Delegate).IsAssignableFrom(t)) return value;
            // The stand-in's own holders (curves, gradients, layers) and the project's [Serializable]
            // classes are copied member by member; anything else is shared.
            bool engineType = t.Assembly == typeof(Object).Assembly;
            bool projectType = t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && !t.IsGenericType;
            if (!engineType && !projectType) return value;
            object result = RuntimeHelpers.GetUninitializedObject(t);
            ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor != null) ctor.Invoke(result, null);
            CopyFields(value, result, map, depth + 1);
            return result;
        }
    }

    public static class Time
    {
        static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        static float m_Time;
        internal static float m_DeltaTime;
        internal static float fixedTime;
        /// <summary>
        /// Unity's Time.fixedDeltaTime defaults to 0.02 seconds but can be set; here it is a
        /// constant, so the fixed step cannot be changed.
        /// </summary>
        internal const float fixedDeltaTime = 0.02f;

        // Each frame lasts one frame at the target frame rate (60 when none is set).
        public static float deltaTime { get { return m_DeltaTime; } }
        public static float time { get { return m_Time; } }
        /// <summary>
        /// The stopwatch starts when Time is first used and starts again at zero in
        /// EngineLoop.Reset, whereas Unity counts realtimeSinceStartup from the start of the
        /// application.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }

        /// <summary>
        /// Unlike Unity, which measures the real time each frame took, the step here is fixed, so a
        /// slow or fast Step moves Time.time by the same amount; at a target of 30, each Step adds
        /// about 0.0333 seconds whatever the wall clock did.
        /// </summary>
        internal static void Advance()
        {
            int rate = Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;
            m_DeltaTime = 1f / rate;
            m_Time += m_DeltaTime;
        }

        internal static void Restart()
        {
            m_Time = 0f;
            m_DeltaTime = 0f;
            fixedTime = 0f;
            clock.Restart();
        }
    }
}
