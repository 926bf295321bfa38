// Stand-in for the Unity engine: cameras, renderers, materials, shaders, textures and meshes as plain holders (no renderer behind them); also the base class of Unity's standard-asset image effects.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        SolidColor = 2,
        Depth = 3,
        Nothing = 4,
    }

    [Flags]
    public enum DepthTextureMode
    {
        None = 0,
    }

    public enum RenderingPath
    {
        Forward = 1,
    }

    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
    }

    public enum TextureWrapMode
    {
        Clamp = 1,
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        ARGBHalf = 2,
        Default = 7,
        ARGBFloat = 11,
    }

    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        RGBA4444 = 13,
    }

    /// <summary>
    /// A camera: its settings are held, and its projection is computed from them for the
    /// point conversions; nothing is drawn.
    /// </summary>
    public sealed class Camera : Behaviour
    {
        readonly List<KeyValuePair<CameraEvent, CommandBuffer>> commandBuffers = new List<KeyValuePair<CameraEvent, CommandBuffer>>();
        Matrix4x4? customProjection;
        Matrix4x4? customWorldToCamera;
        Shader replacementShader;
        string replacementTag;

        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float depth;
        public int cullingMask = -1;
        public Color backgroundColor = new Color(0.192156866f, 0.3019608f, 0.4745098f, 0f);
        public CameraClearFlags clearFlags = CameraClearFlags.SolidColor;
        public DepthTextureMode depthTextureMode = DepthTextureMode.None;
        public RenderingPath renderingPath = RenderingPath.Forward;
        public bool hdr;
        public bool useOcclusionCulling = true;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public RenderTexture targetTexture;

        public int pixelWidth { get { return (int)((targetTexture != null ? targetTexture.width : Screen.width) * rect.width); } }
        public int pixelHeight { get { return (int)((targetTexture != null ? targetTexture.height : Screen.height) * rect.height); } }
        float? customAspect;

        public float aspect
        {
            get
            {
                if (customAspect.HasValue) return customAspect.Value;
                return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight;
            }
            set { customAspect = value; }
        }
        public int commandBufferCount { get { return commandBuffers.Count; } }

        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (customProjection.HasValue) return customProjection.Value;
                Matrix4x4 m = new Matrix4x4();
                float n = nearClipPlane, f = farClipPlane;
                if (orthographic)
                {
                    float h = orthographicSize, w = h * aspect;
                    m.m00 = 1f / w;
                    m.m11 = 1f / h;
                    m.m22 = -2f / (f - n);
                    m.m23 = -(f + n) / (f - n);
                    m.m33 = 1f;
                }
                else
                {
                    float c = 1f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
                    m.m00 = c / aspect;
                    m.m11 = c;
                    m.m22 = -(f + n) / (f - n);
                    m.m23 = -2f * f * n / (f - n);
                    m.m32 = -1f;
                }
                return m;
            }
            set { customProjection = value; }
        }

        // View space looks down -z, as in Unity.
        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                if (customWorldToCamera.HasValue) return customWorldToCamera.Value;
                Matrix4x4 lookAt = Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
                return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * lookAt;
            }
            set { customWorldToCamera = value; }
        }

        public void ResetProjectionMatrix() { customProjection = null; }
        public void ResetWorldToCameraMatrix() { customWorldToCamera = null; }

        public void SetReplacementShader(Shader shader, string replacementTag)
        {
            replacementShader = shader;
            this.replacementTag = replacementTag;
        }

        public void ResetReplacementShader()
        {
            replacementShader = null;
            replacementTag = null;
        }

        /// <summary>
        /// Buffers are only stored and counted here, and nothing ever runs them; Unity executes
        /// each buffer when the camera reaches the given event.
        /// </summary>
        public void AddCommandBuffer(CameraEvent evt, CommandBuffer buffer) { commandBuffers.Add(new KeyValuePair<CameraEvent, CommandBuffer>(evt, buffer)); }
        public void RemoveAllCommandBuffers() { commandBuffers.Clear(); }

        public void CopyFrom(Camera other)
        {
            fieldOfView = other.fieldOfView;
            nearClipPlane = other.nearClipPlane;
            farClipPlane = other.farClipPlane;
            orthographic = other.orthographic;
            orthographicSize = other.orthographicSize;
            depth = other.depth;
            cullingMask = other.cullingMask;
            backgroundColor = other.backgroundColor;
            clearFlags = other.clearFlags;
            depthTextureMode = other.depthTextureMode;
            renderingPath = other.renderingPath;
            hdr = other.hdr;
            useOcclusionCulling = other.useOcclusionCulling;
            rect = other.rect;
            targetTexture = other.targetTexture;
            customProjection = other.customProjection;
            customAspect = other.customAspect;
            customWorldToCamera = other.customWorldToCamera;
            transform.position = other.transform.position;
            transform.rotation = other.transform.rotation;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 view = worldToCameraMatrix.MultiplyPoint3x4(position);
            Vector4 clip = Matrix4x4.Multiply(projectionMatrix, new Vector4(view.x, view.y, view.z, 1f));
            float w = clip.w == 0f ? 1f : clip.w;
            return new Vector3((clip.x / w + 1f) * 0.5f, (clip.y / w + 1f) * 0.5f, -view.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth + PixelX, v.y * pixelHeight + PixelY, v.z);
        }

        // The first enabled camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineLoop.AllGameObjects())
                {
                    Camera cam = go.activeInHierarchy && go.tag == "MainCamera" ? go.GetComponent<Camera>() : null;
                    if (cam != null && cam.enabled) return cam;
                }
                return null;
            }
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(origin, ScreenToWorldPoint(new Vector3(position.x, position.y, farClipPlane)) - origin);
        }

        // Screen x and y with the distance from the camera in z.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float vx = ((position.x - PixelX) / pixelWidth) * 2f - 1f;
            float vy = ((position.y - PixelY) / pixelHeight) * 2f - 1f;
            Matrix4x4 inverseProjection = projectionMatrix.inverse;
            Vector4 clip = new Vector4(vx, vy, 1f, 1f);
            Vector4 ray = Matrix4x4.Multiply(inverseProjection, clip);
            Vector3 view;
            if (orthographic)
            {
                Vector4 near = Matrix4x4.Multiply(inverseProjection, new Vector4(vx, vy, -1f, 1f));
                view = new Vector3(near.x, near.y, -position.z);
            }
            else
            {
                Vector3 dir = new Vector3(ray.x / ray.w, ray.y / ray.w, ray.z / ray.w);
                view = dir * (position.z / -dir.z);
            }
            return worldToCameraMatrix.inverse.MultiplyPoint3x4(view);
        }

        float PixelX { get { return rect.x * (targetTexture != null ? targetTexture.width : Screen.width); } }
        float PixelY { get { return rect.y * (targetTexture != null ? targetTexture.height : Screen.height); } }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> propertyIds = new Dictionary<string, int>();
        static readonly HashSet<string> globalKeywords = new HashSet<string>();
        static readonly Dictionary<int, object> globals = new Dictionary<int, object>();

        Shader() { }

        public static int PropertyToID(string name)
        {
            lock (propertyIds)
            {
                int id;
                if (!propertyIds.TryGetValue(name, out id))
                {
                    id = propertyIds.Count + 1;
                    propertyIds[name] = id;
                }
                return id;
            }
        }

        public static void EnableKeyword(string keyword) { globalKeywords.Add(keyword); }
        public static void DisableKeyword(string keyword) { globalKeywords.Remove(keyword); }
        public static bool IsKeywordEnabled(string keyword) { return globalKeywords.Contains(keyword); }
        public static void SetGlobalColor(int nameID, Color value) { globals[nameID] = value; }
        public static void SetGlobalFloat(int nameID, float value) { globals[nameID] = value; }
        public static void SetGlobalInt(int nameID, int value) { globals[nameID] = (float)value; }
        public static void SetGlobalVector(int nameID, Vector4 value) { globals[nameID] = value; }
        public static void SetGlobalMatrix(int nameID, Matrix4x4 value) { globals[nameID] = value; }
        public static void SetGlobalTexture(int nameID, Texture value) { globals[nameID] = value; }
    }

    /// <summary>A material holds its shader, keywords and property values by property id.</summary>
    public class Material : Object
    {
        Dictionary<int, object> properties = new Dictionary<int, object>();
        HashSet<string> keywords = new HashSet<string>();

        public Material(Shader shader)
        {
            this.shader = shader;
            // The queue is fixed at 2000 here. Unity takes a material's queue from its shader's
            // Queue tag until a value is set on the material.
            renderQueue = 2000;
        }

        public Material(Material source)
        {
            shader = source.shader;
            renderQueue = source.renderQueue;
            properties = new Dictionary<int, object>(source.properties);
            keywords = new HashSet<string>(source.keywords);
            name = source.name;
        }

        internal override Object CopyAsset()
        {
            Material copy = (Material)base.CopyAsset();
            copy.properties = new Dictionary<int, object>(properties);
            copy.keywords = new HashSet<string>(keywords);
            return copy;
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; }

        static readonly int colorId = Shader.PropertyToID("_Color");

        public Color color
        {
            get
            {
                object v;
                return properties.TryGetValue(colorId, out v) && v is Color ? (Color)v : Color.white;
            }
            set { properties[colorId] = value; }
        }

        /// <summary>
        /// True here only once a value has been set under that id. Unity answers from the
        /// properties the shader declares, whether or not the material has set them.
        /// </summary>
        public bool HasProperty(int nameID) { return properties.ContainsKey(nameID); }
        public void SetColor(string name, Color value) { properties[Shader.PropertyToID(name)] = value; }
        public void SetColor(int nameID, Color value) { properties[nameID] = value; }
        public void SetFloat(string name, float value) { properties[Shader.PropertyToID(name)] = value; }
        public void SetFloat(int nameID, float value) { properties[nameID] = value; }
        public void SetInt(string name, int value) { properties[Shader.PropertyToID(name)] = (float)value; }
        public void SetVector(string name, Vector4 value) { properties[Shader.PropertyToID(name)] = value; }
        public void SetVector(int nameID, Vector4 value) { properties[nameID] = value; }
        public void SetTexture(string name, Texture value) { properties[Shader.PropertyToID(name)] = value; }
        public void SetTexture(int nameID, Texture value) { properties[nameID] = value; }

        public Color GetColor(int nameID)
        {
            object v;
            return properties.TryGetValue(nameID, out v) && v is Color ? (Color)v : Color.clear;
        }

        // Shader tags live in the shader source, which the stand-in does not read: the default comes back.
        public string GetTag(string tag, bool searchFallbacks, string defaultValue) { return defaultValue; }

        public Texture GetTexture(string name)
        {
            object v;
            return properties.TryGetValue(Shader.PropertyToID(name), out v) ? v as Texture : null;
        }

        public void EnableKeyword(string keyword) { keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { keywords.Remove(keyword); }

        // No graphics device: a pass cannot be activated.
        public bool SetPass(int pass) { return false; }
    }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    /// <summary>A texture whose pixels are kept in memory.</summary>
    public sealed class Texture2D : Texture
    {
        Color[] pixels;
        readonly bool mipChain;

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            this.format = format;
            mipChain = mipmap;
            pixels = new Color[width * height];
            filterMode = FilterMode.Bilinear;
        }

        readonly TextureFormat format;

        public int mipmapCount
        {
            get
            {
                if (!mipChain) return 1;
                int n = 1, size = Math.Max(width, height);
                while (size > 1)
                {
                    size /= 2;
                    n++;
                }
                return n;
            }
        }

        static Texture2D black;

        public static Texture2D blackTexture
        {
            get
            {
                if (black == null)
                {
                    black = new Texture2D(4, 4, TextureFormat.RGBA32, false);
                    for (int i = 0; i < black.pixels.Length; i++) black.pixels[i] = Color.clear;
                }
                return black;
            }
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= width || y >= height) return;
            pixels[y * width + x] = color;
        }

        /// <summary>
        /// Any length is accepted here and simply replaces the pixel store. Unity expects width
        /// times height colours for the mip level and reports an error otherwise.
        /// </summary>
        public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }

        public Color[] GetPixels() { return (Color[])pixels.Clone(); }

        // Reads from the active render target, which the stand-in never draws into: the area reads black.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, Color.black);
            }
        }

        /// <summary>
        /// Nothing happens here. Unity uploads the changed pixels to the graphics device at this
        /// point, and the stub has no device.
        /// </summary>
        public void Apply() { }

        // A buffer of the texture's byte size (the top level only), as nothing reads its contents.
        public byte[] GetRawTextureData()
        {
            int bytesPerPixel = format == TextureFormat.Alpha8 ? 1 : format == TextureFormat.RGBA4444 ? 2 : format == TextureFormat.RGB24 ? 3 : 4;
            return new byte[width * height * bytesPerPixel];
        }

        // No image encoder: only the debug capture calls this, and the stand-in never makes a capture.
        public byte[] EncodeToPNG() { return new byte[0]; }
    }

    public sealed class RenderTexture : Texture
    {
        static readonly List<RenderTexture> temporaries = new List<RenderTexture>();
        bool created;

        /// <summary>
        /// The depth argument is dropped here. Unity keeps it as the texture's depth buffer size.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            this.format = format;
        }

        public static RenderTexture active { get; internal set; }

        public RenderTextureFormat format { get; }

        public bool Create()
        {
            created = true;
            return true;
        }

        public bool IsCreated() { return created; }
        public void Release() { created = false; }

        /// <summary>
        /// A new texture is made on every call. Unity can hand back a released temporary of
        /// matching size and format from its pool.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
        {
            RenderTexture rt = new RenderTexture(width, height, depthBuffer, format);
            rt.Create();
            temporaries.Add(rt);
            return rt;
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp == null) return;
            temporaries.Remove(temp);
            temp.Release();
        }
    }

    public sealed class Mesh : Object
    {
        List<int[]> subMeshes = new List<int[]> { new int[0] };

        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; private set; } = new Vector3[0];
        public Vector4[] tangents { get; } = new Vector4[0];
        public Color[] colors { get; private set; } = new Color[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector2[] uv2 { get; set; } = new Vector2[0];
        public Vector2[] uv3 { get; private set; } = new Vector2[0];
        public Vector2[] uv4 { get; set; } = new Vector2[0];
        public Bounds bounds { get; private set; }
        public int vertexCount { get { return vertices.Length; } }

        public int subMeshCount
        {
            get { return subMeshes.Count; }
            private set
            {
                while (subMeshes.Count < value) subMeshes.Add(new int[0]);
                if (subMeshes.Count > value) subMeshes.RemoveRange(value, subMeshes.Count - value);
            }
        }

        public int[] triangles
        {
            get
            {
                List<int> all = new List<int>();
                foreach (int[] s in subMeshes) all.AddRange(s);
                return all.ToArray();
            }
            set
            {
                subMeshes = new List<int[]> { (int[])value.Clone() };
                RecalculateBounds();
            }
        }

        /// <summary>
        /// An index past the last submesh grows the submesh count here to fit, with empty submeshes
        /// in between. Unity reports an error when the index is not below subMeshCount.
        /// </summary>
        public void SetTriangles(int[] triangles, int submesh)
        {
            subMeshCount = Math.Max(subMeshCount, submesh + 1);
            subMeshes[submesh] = (int[])triangles.Clone();
        }

        internal int[] GetTriangles(int submesh) { return subMeshes[submesh]; }

        public void Clear()
        {
            vertices = new Vector3[0];
            normals = new Vector3[0];
            colors = new Color[0];
            uv = uv2 = uv3 = uv4 = new Vector2[0];
            subMeshes = new List<int[]> { new int[0] };
            bounds = new Bounds();
        }

        /// <summary>
        /// Nothing is changed here. Unity reorders the mesh data for faster drawing.
        /// </summary>
        public void Optimize() { }

        void RecalculateBounds()
        {
            if (vertices.Length == 0)
            {
                bounds = new Bounds();
                return;
            }
            Bounds b = new Bounds(vertices[0], Vector3.zero);
            foreach (Vector3 v in vertices) b.Encapsulate(v);
            bounds = b;
        }

        // Appends the meshes' vertices (moved by each transform when useMatrices) and triangles,
        // into one submesh or one submesh each.
        public void CombineMeshes(CombineInstance[] combine) { CombineMeshes(combine, true, true); }

        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            List<Vector3> verts = new List<Vector3>();
            List<Vector3> norms = new List<Vector3>();
            List<Color> cols = new List<Color>();
            List<Vector2> uvs = new List<Vector2>();
            List<Vector2> uvs2 = new List<Vector2>();
            List<int[]> subs = new List<int[]>();
            List<int> merged = new List<int>();
            foreach (CombineInstance ci in combine)
            {
                if (ci.mesh == null) continue;
                int offset = verts.Count;
                foreach (Vector3 v in ci.mesh.vertices) verts.Add(useMatrices ? ci.transform.MultiplyPoint3x4(v) : v);
                foreach (Vector3 n in ci.mesh.normals) norms.Add(useMatrices ? ci.transform.MultiplyVector(n).normalized : n);
                cols.AddRange(ci.mesh.colors);
                uvs.AddRange(ci.mesh.uv);
                uvs2.AddRange(ci.mesh.uv2);
                int[] tris = ci.mesh.GetTriangles(Math.Min(ci.subMeshIndex, ci.mesh.subMeshCount - 1));
                int[] moved = new int[tris.Length];
                for (int i = 0; i < tris.Length; i++) moved[i] = tris[i] + offset;
                if (mergeSubMeshes) merged.AddRange(moved);
                else subs.Add(moved);
            }
            vertices = verts.ToArray();
            normals = norms.Count == verts.Count ? norms.ToArray() : new Vector3[0];
            colors = cols.Count == verts.Count ? cols.ToArray() : new Color[0];
            uv = uvs.Count == verts.Count ? uvs.ToArray() : new Vector2[0];
            uv2 = uvs2.Count == verts.Count ? uvs2.ToArray() : new Vector2[0];
            subMeshes = mergeSubMeshes ? new List<int[]> { merged.ToArray() } : (subs.Count > 0 ? subs : new List<int[]> { new int[0] });
            RecalculateBounds();
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public int subMeshIndex { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public sealed class MeshFilter : Component
    {
        Mesh m_Mesh;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }

        // Unity hands out an instance of the shared mesh on first access.
        public Mesh mesh
        {
            get
            {
                if (m_Mesh != null && !m_MeshIsInstance)
                {
                    m_Mesh = Instantiate(m_Mesh);
                    m_MeshIsInstance = true;
                }
                return m_Mesh;
            }
        }

        bool m_MeshIsInstance;
    }

    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];
        bool m_MaterialsAreInstances;

        public bool enabled { get; set; } = true;
        public int lightmapIndex { get; set; } = -1;
        public Vector4 lightmapScaleOffset { get; set; } = new Vector4(1f, 1f, 0f, 0f);
        public int realtimeLightmapIndex { get; } = -1;
        public Vector4 realtimeLightmapScaleOffset { get; set; } = new Vector4(1f, 1f, 0f, 0f);
        public bool receiveShadows { get; set; } = true;
        public ReflectionProbeUsage reflectionProbeUsage { get; set; } = ReflectionProbeUsage.BlendProbes;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
        public bool useLightProbes { get; set; } = true;

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                if (m_Materials.Length == 0) m_Materials = new Material[1];
                else m_Materials = (Material[])m_Materials.Clone();
                m_Materials[0] = value;
                m_MaterialsAreInstances = false;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set
            {
                m_Materials = (Material[])value.Clone();
                m_MaterialsAreInstances = false;
            }
        }

        // Unity copies the shared materials for this renderer on first access.
        public Material[] materials
        {
            get
            {
                if (!m_MaterialsAreInstances)
                {
                    for (int i = 0; i < m_Materials.Length; i++)
                    {
                        if (m_Materials[i] != null) m_Materials[i] = new Material(m_Materials[i]);
                    }
                    m_MaterialsAreInstances = true;
                }
                return (Material[])m_Materials.Clone();
            }
        }

        public Material material
        {
            get
            {
                Material[] all = materials;
                return all.Length > 0 ? all[0] : null;
            }
        }

        // World box of the object's mesh, or an empty box at its position.
        public Bounds bounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                Mesh mesh = filter != null ? filter.sharedMesh : null;
                if (mesh == null) return new Bounds(transform.position, Vector3.zero);
                return Physics.TransformBounds(mesh.bounds, transform.localToWorldMatrix);
            }
        }
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public bool autodestruct { get; set; }
    }

    public sealed class ParticleSystem : Component
    {
        bool playing;

        public float emissionRate { get; set; } = 10f;
        public bool loop { get; set; } = true;
        public bool playOnAwake { get; } = true;
        public float playbackSpeed { get; set; } = 1f;
        public float startSize { get; set; } = 1f;
        public float startSpeed { get; set; } = 5f;

        // Play, Stop and IsAlive take the child systems along, as Unity does by default.
        public void Play()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true)) ps.playing = true;
        }

        public void Stop()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true)) ps.playing = false;
        }

        public bool IsAlive()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
            {
                if (ps.playing) return true;
            }
            return false;
        }

        // No particles are simulated.
        public void Simulate(float t) { }
    }

    public static class Graphics
    {
        // No graphics device: drawing calls have nothing to draw into.
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
        public static void DrawMeshNow(Mesh mesh, Vector3 position, Quaternion rotation) { }
        public static void SetRenderTarget(RenderTexture rt) { RenderTexture.active = rt; }
    }

    public sealed class LightProbes : Object
    {
        internal List<SphericalHarmonicsL2> probes = new List<SphericalHarmonicsL2>();

        public int count { get { return probes.Count; } }

        // Without baked probe data the interpolated probe is black.
        public static void GetInterpolatedProbe(Vector3 position, Renderer renderer, out SphericalHarmonicsL2 probe)
        {
            probe = new SphericalHarmonicsL2();
        }
    }

    public sealed class LightmapData
    {
        public Texture2D lightmapFar { get; }
        public Texture2D lightmapNear { get; }
    }

    public static class LightmapSettings
    {
        public static LightProbes lightProbes { get; set; }
        public static LightmapData[] lightmaps { get; } = new LightmapData[0];
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
    }

    public static class QualitySettings
    {
        // Unity's default quality levels, with the standalone default selected.
        public static string[] names { get { return new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }
        public static int GetQualityLevel() { return 5; }
        public static int vSyncCount { get; set; } = 1;
    }

    public static class Gizmos
    {
        // Gizmos are drawn only in the editor's scene view.
        public static Color color { get; set; } = Color.white;
        public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public static class GeometryUtility
    {
        // Left, right, bottom, top, near, far planes of the camera's view, facing inwards.
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            Matrix4x4 m = camera.projectionMatrix * camera.worldToCameraMatrix;
            Plane[] planes = new Plane[6];
            planes[0] = FromRow(m, 3, 0, 1f);
            planes[1] = FromRow(m, 3, 0, -1f);
            planes[2] = FromRow(m, 3, 1, 1f);
            planes[3] = FromRow(m, 3, 1, -1f);
            planes[4] = FromRow(m, 3, 2, 1f);
            planes[5] = FromRow(m, 3, 2, -1f);
            return planes;
        }

        static Plane FromRow(Matrix4x4 m, int w, int r, float sign)
        {
            Vector3 n = new Vector3(m[w, 0] + sign * m[r, 0], m[w, 1] + sign * m[r, 1], m[w, 2] + sign * m[r, 2]);
            float d = m[w, 3] + sign * m[r, 3];
            float len = n.magnitude;
            Plane p = new Plane();
            p.normal = n / len;
            p.distance = d / len;
            return p;
        }

        // True unless the box lies wholly behind one of the planes.
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            foreach (Plane p in planes)
            {
                Vector3 n = p.normal, e = bounds.extents;
                float r = e.x * Math.Abs(n.x) + e.y * Math.Abs(n.y) + e.z * Math.Abs(n.z);
                if (p.GetDistanceToPoint(bounds.center) < -r) return false;
            }
            return true;
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum CameraEvent
    {
        BeforeForwardOpaque = 2,
    }

    public enum BuiltinRenderTextureType
    {
        CameraTarget = 2,
    }

    public enum CompareFunction
    {
        Equal = 3,
    }

    public enum StencilOp
    {
        Keep = 0,
    }

    public enum ShadowCastingMode
    {
        On = 1,
        ShadowsOnly = 3,
    }

    public enum ReflectionProbeUsage
    {
        BlendProbes = 1,
    }

    /// <summary>Nine coefficients for each of red, green and blue; only ever made without baked data, so all are zero.</summary>
    public struct SphericalHarmonicsL2
    {
        public float this[int rgb, int coefficient] { get { return 0f; } }
    }

    /// <summary>Drawing commands for a camera event; with no renderer there is nothing to record them for.</summary>
    public sealed class CommandBuffer
    {
        public void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int submeshIndex, int shaderPass) { }
        public void Blit(BuiltinRenderTextureType source, BuiltinRenderTextureType dest, Material mat) { }
        public void Blit(BuiltinRenderTextureType source, BuiltinRenderTextureType dest, Material mat, int pass) { }
    }
}

namespace UnityStandardAssets.ImageEffects
{
    using UnityEngine;

    /// <summary>Base of the image effects: checks support and creates the effect's material.</summary>
    public class PostEffectsBase : MonoBehaviour
    {
        protected bool isSupported = true;

        public virtual bool CheckResources() { return isSupported; }

        /// <summary>
        /// needDepth is ignored, and support is always reported. The standard asset checks the
        /// platform's support for image effects and depth textures, and can turn the effect off.
        /// </summary>
        protected void CheckSupport(bool needDepth) { isSupported = true; }

        /// <summary>
        /// Unlike the standard asset, this does not check whether the shader is supported before
        /// making the material. It also does not set the material's hide flags.
        /// </summary>
        protected Material CheckShaderAndCreateMaterial(Shader s, Material m2Create)
        {
            if (s == null)
            {
                Debug.Log("Missing shader in " + ToString());
                enabled = false;
                return null;
            }
            if (m2Create != null && m2Create.shader == s) return m2Create;
            return new Material(s);
        }

        protected void ReportAutoDisable()
        {
            Debug.LogWarning("The image effect " + ToString() + " has been disabled as it's not supported on the current platform.");
        }
    }
}
