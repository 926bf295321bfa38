// Stand-in for the Unity engine: Application, scene loading, Screen, Input, Debug, PlayerPrefs, Resources, asset bundles, WWW and system queries.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Application
    {
        static readonly Dictionary<string, int> levelIndices = new Dictionary<string, int>();
        static string m_LoadedLevelName = "";

        public static string dataPath { get { return Path.Combine(Directory.GetCurrentDirectory(), "Assets").Replace('\\', '/'); } }
        public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }
        internal static string persistentDataPath { get { return Path.Combine(Directory.GetCurrentDirectory(), "PersistentData").Replace('\\', '/'); } }
        /// <summary>
        /// Always true, unlike Unity, which gives false when the editor is not in play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>The last level loaded by LoadLevel or LoadLevelAsync (additive loads leave it).</summary>
        public static string loadedLevelName { get { return m_LoadedLevelName; } }

        public static bool isLoadingLevel
        {
            get
            {
                foreach (AsyncOperation op in EngineLoop.operations)
                {
                    if (op.sceneName != null && !op.isDone) return true;
                }
                return false;
            }
        }

        public static void Quit() { EngineLoop.Quit(); }

        // Scene files are not part of the stand-in: a load records the level name, a single load
        // unloads every object not kept by DontDestroyOnLoad, then OnLevelWasLoaded is sent.
        public static void LoadLevel(string name) { LoadLevelAsync(name); }

        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            AsyncOperation op = new AsyncOperation(levelName, false);
            EngineLoop.operations.Add(op);
            return op;
        }

        public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
        {
            AsyncOperation op = new AsyncOperation(levelName, true);
            EngineLoop.operations.Add(op);
            return op;
        }

        internal static void SceneLoaded(string name, bool additive)
        {
            int index;
            // The index sent with OnLevelWasLoaded counts distinct names in the order they are
            // first loaded, so the first level gets 0; Unity instead sends the level's index in
            // the build settings.
            if (!levelIndices.TryGetValue(name, out index))
            {
                index = levelIndices.Count;
                levelIndices[name] = index;
            }
            if (additive) return;
            EngineLoop.UnloadScene();
            m_LoadedLevelName = name;
            EngineLoop.SendToAll("OnLevelWasLoaded", index);
        }

        internal static void ResetLevels()
        {
            m_LoadedLevelName = "";
            targetFrameRate = -1;
        }
    }

    public class AsyncOperation
    {
        internal readonly string sceneName;
        readonly bool additive;
        bool m_IsDone;
        float m_Progress;

        internal AsyncOperation() { }

        internal AsyncOperation(string sceneName, bool additive)
        {
            this.sceneName = sceneName;
            this.additive = additive;
            allowSceneActivation = true;
        }

        public bool isDone { get { return m_IsDone; } }
        public float progress { get { return m_Progress; } }
        public bool allowSceneActivation { get; set; }

        internal void Complete()
        {
            m_Progress = 1f;
            m_IsDone = true;
        }

        // Called at the end of each frame: a scene load is ready after one frame (progress 0.9)
        // and takes place once activation is allowed.
        internal void Progress()
        {
            if (m_IsDone || sceneName == null) return;
            m_Progress = 0.9f;
            if (!allowSceneActivation) return;
            EngineLoop.operations.Remove(this);
            Application.SceneLoaded(sceneName, additive);
            Complete();
        }
    }

    public struct Resolution
    {
        public int height { get; internal set; }
    }

    /// <summary>
    /// The stand-in has no window: the screen starts at 1280x720 windowed on a 1920x1080
    /// display, and SetResolution changes what it reports.
    /// </summary>
    public static class Screen
    {
        static int m_Width = 1280;
        static int m_Height = 720;

        public static int width { get { return m_Width; } }
        public static int height { get { return m_Height; } }
        public static bool fullScreen { get; private set; }
        public static Resolution currentResolution { get { return new Resolution { height = 1080 }; } }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            m_Width = width;
            m_Height = height;
            fullScreen = fullscreen;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha9 = 57,
        A = 97,
        D = 100,
        H = 104,
        I = 105,
        J = 106,
        K = 107,
        M = 109,
        N = 110,
        S = 115,
        U = 117,
        W = 119,
        Z = 122,
        Delete = 127,
        Keypad0 = 256,
        LeftArrow = 276,
        LeftControl = 306,
    }

    /// <summary>
    /// The input device: nothing is pressed unless a host program or a test sets it with
    /// SetKey, SetButton or SetAxis. Down/Up report a change since the previous frame.
    /// </summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keysLastFrame = new HashSet<KeyCode>();
        static readonly HashSet<string> buttons = new HashSet<string>();
        static readonly HashSet<string> buttonsLastFrame = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed) keys.Add(key);
            else keys.Remove(key);
        }

        public static void SetButton(string buttonName, bool pressed)
        {
            if (pressed) buttons.Add(buttonName);
            else buttons.Remove(buttonName);
        }

        public static void SetAxis(string axisName, float value) { axes[axisName] = Mathf.Clamp(value, -1f, 1f); }

        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !keysLastFrame.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !keys.Contains(key) && keysLastFrame.Contains(key); }
        public static bool GetButton(string buttonName) { return buttons.Contains(buttonName); }
        public static bool GetButtonDown(string buttonName) { return buttons.Contains(buttonName) && !buttonsLastFrame.Contains(buttonName); }
        public static bool GetButtonUp(string buttonName) { return !buttons.Contains(buttonName) && buttonsLastFrame.Contains(buttonName); }

        // No pointer device is attached, so the pointer rests at the screen's origin.
        public static Vector3 mousePosition { get { return Vector3.zero; } }

        public static float GetAxis(string axisName)
        {
            float value;
            return axes.TryGetValue(axisName, out value) ? value : 0f;
        }

        internal static void EndFrame()
        {
            keysLastFrame.Clear();
            keysLastFrame.UnionWith(keys);
            buttonsLastFrame.Clear();
            buttonsLastFrame.UnionWith(buttons);
        }

        internal static void Clear()
        {
            keys.Clear();
            keysLastFrame.Clear();
            buttons.Clear();
            buttonsLastFrame.Clear();
            axes.Clear();
        }
    }

    public static class Debug
    {
        // A release player: debug-only paths stay off.
        public static bool isDebugBuild { get { return false; } }

        public static void Log(object message) { Console.Out.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        internal static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
    }

    /// <summary>Preferences kept as key=value lines in PlayerPrefs.txt under persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> Read()
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            if (!File.Exists(FilePath)) return values;
            foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
            {
                int eq = line.IndexOf('=');
                if (eq > 0) values[Uri.UnescapeDataString(line.Substring(0, eq))] = Uri.UnescapeDataString(line.Substring(eq + 1));
            }
            return values;
        }

        static void Write(Dictionary<string, string> values)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in values) lines.Add(Uri.EscapeDataString(pair.Key) + "=" + Uri.EscapeDataString(pair.Value));
            File.WriteAllLines(FilePath, lines, Encoding.UTF8);
        }

        /// <summary>
        /// Each call reads and rewrites the whole file at once, unlike Unity, which keeps a set
        /// value in memory until PlayerPrefs.Save or quitting writes it.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Dictionary<string, string> values = Read();
            values[key] = value.ToString(CultureInfo.InvariantCulture);
            Write(values);
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;

        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

        public byte[] bytes { get { return m_Bytes; } }
    }

    public sealed class ResourceRequest : AsyncOperation
    {
        readonly Object m_Asset;

        internal ResourceRequest(Object asset)
        {
            m_Asset = asset;
            // The request is already done when created, unlike Unity, where a ResourceRequest
            // loads over later frames and isDone starts false.
            Complete();
        }

        public Object asset { get { return m_Asset; } }
    }

    /// <summary>
    /// Assets under a Resources folder (Assets/Resources). Text assets are read from their files;
    /// every other kind of asset (prefabs, materials, textures) needs the editor's import, so for
    /// those, as for a missing path, Load returns null.
    /// </summary>
    public static class Resources
    {
        static readonly string[] textExtensions = { ".txt", ".bytes", ".json", ".xml", ".csv", ".html", ".htm", ".yaml", ".fnt" };

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        static Object Load(string path, Type systemTypeInstance)
        {
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
            string file = FindText(path);
            return file == null ? null : ReadText(file);
        }

        static TextAsset ReadText(string file)
        {
            TextAsset asset = new TextAsset(File.ReadAllBytes(file));
            asset.name = Path.GetFileNameWithoutExtension(file);
            return asset;
        }

        // Every text asset in that folder of Resources.
        public static Object[] LoadAll(string path)
        {
            List<Object> found = new List<Object>();
            string dir = Path.Combine(Application.dataPath, "Resources", path);
            if (!Directory.Exists(dir)) return found.ToArray();
            foreach (string file in Directory.GetFiles(dir))
            {
                if (Array.IndexOf(textExtensions, Path.GetExtension(file).ToLowerInvariant()) < 0) continue;
                found.Add(ReadText(file));
            }
            return found.ToArray();
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return new ResourceRequest(Load(path, typeof(T))); }

        static string FindText(string path)
        {
            string basePath = Path.Combine(Application.dataPath, "Resources", path);
            foreach (string ext in textExtensions)
            {
                if (File.Exists(basePath + ext)) return basePath + ext;
            }
            return null;
        }

        /// <summary>
        /// Empty body: nothing is freed, whereas Unity unloads the asset from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Done as soon as it is returned, unlike Unity, where the unload finishes on a later
            // frame.
            AsyncOperation op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }

    /// <summary>
    /// An asset bundle. The stand-in reads no bundle format: creating one from bytes gives a
    /// request whose assetBundle is null, as Unity gives for data it cannot read.
    /// </summary>
    public sealed class AssetBundle : Object
    {
        AssetBundle() { }

        public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
        {
            Debug.LogError("AssetBundle.CreateFromMemory: the data is not an asset bundle this host can read.");
            return new AssetBundleCreateRequest(null);
        }

        public string[] GetAllAssetNames() { return new string[0]; }
        public Object LoadAsset(string name, Type type) { return null; }
        /// <summary>
        /// unloadAllLoadedObjects is ignored, so assets loaded from the bundle are left alone;
        /// Unity destroys them when it is true.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }
    }

    public sealed class AssetBundleCreateRequest : AsyncOperation
    {
        readonly AssetBundle m_Bundle;

        internal AssetBundleCreateRequest(AssetBundle bundle)
        {
            m_Bundle = bundle;
            Complete();
        }

        public AssetBundle assetBundle { get { return m_Bundle; } }
    }

    /// <summary>Reads file:// URLs (and plain paths) at once; other schemes fail with an error.</summary>
    public sealed class WWW : IDisposable
    {
        readonly byte[] m_Bytes;
        readonly string m_Error;

        public WWW(string url)
        {
            string path = url;
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                path = Uri.UnescapeDataString(url.Substring("file://".Length));
                if (path.Length > 2 && path[0] == '/' && path[2] == ':') path = path.Substring(1);
                else if (path.StartsWith("/")) path = "/" + path.TrimStart('/');
            }
            else if (url.Contains("://"))
            {
                m_Error = "Unsupported URL";
                return;
            }
            try
            {
                m_Bytes = File.ReadAllBytes(path);
            }
            catch (Exception e)
            {
                m_Error = e is FileNotFoundException || e is DirectoryNotFoundException ? "Couldn't open file " + path : e.Message;
            }
        }

        public string error { get { return m_Error; } }
        public byte[] bytes { get { return m_Bytes ?? new byte[0]; } }
        /// <summary>
        /// Always null, unlike Unity's WWW, which gives the bundle held in the downloaded data.
        /// </summary>
        public AssetBundle assetBundle { get { return null; } }

        public void Dispose() { }
    }

    public static class SystemInfo
    {
        public static bool supportsVibration { get { return false; } }
        /// <summary>
        /// Taken from the memory the .NET garbage collector may use, in megabytes, rather than the
        /// device's physical memory that Unity reports.
        /// </summary>
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }

        // No graphics device stands behind the stand-in.
        public static int graphicsMemorySize { get { return 0; } }
        /// <summary>
        /// Every format is reported as supported, unlike Unity, which answers false for formats the
        /// graphics device lacks.
        /// </summary>
        public static bool SupportsRenderTextureFormat(RenderTextureFormat format) { return true; }
        public static bool SupportsTextureFormat(TextureFormat format) { return true; }
    }

    /// <summary>Memory figures from the .NET runtime.</summary>
    public static class Profiler
    {
        public static uint usedHeapSize { get { return (uint)Math.Min(GC.GetTotalMemory(false), uint.MaxValue); } }
        public static uint GetMonoUsedSize() { return usedHeapSize; }
        public static uint GetMonoHeapSize() { return (uint)Math.Min(GC.GetGCMemoryInfo().HeapSizeBytes, uint.MaxValue); }
        public static uint GetTotalAllocatedMemory() { return usedHeapSize; }
        public static uint GetTotalReservedMemory() { return (uint)Math.Min(Environment.WorkingSet, uint.MaxValue); }
        public static uint GetTotalUnusedReservedMemory() { return GetTotalReservedMemory() - Math.Min(GetTotalReservedMemory(), usedHeapSize); }
    }
}

namespace UnityEngine.Profiling
{
    // The game's files name this namespace; it holds Unity's memory sampler, which the game does not call.
    internal sealed class Recorder
    {
        Recorder() { }
    }
}

namespace UnityEngine.SceneManagement
{
    // The game's files name this namespace; its scene calls go through Application.LoadLevel*.
    internal enum LoadSceneMode
    {
        Single = 0,
        Additive = 1,
    }
}
