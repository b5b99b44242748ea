// Stand-in for the Unity engine: assets (Resources, TextAsset, textures, sprites, materials, audio clips, asset bundles).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        static string s_RootPath;
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        static Dictionary<string, string> s_Index;
        static string s_IndexRoot;

        /// <summary>Extensions that make a file a TextAsset, tried in this order after the bare path.</summary>
        public static readonly string[] TextExtensions = { ".xml", ".txt", ".bytes", ".json", ".csv", ".html", ".htm", ".yaml", ".fnt" };

        /// <summary>Folder of the game's resources. Default: "Resources" beside the running assembly. Setting it drops the cache.</summary>
        public static string RootPath
        {
            get { return s_RootPath ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
            set { s_RootPath = value; ClearCache(); }
        }

        internal static void ClearCache()
        {
            lock (s_Cache) { s_Cache.Clear(); s_Index = null; }
        }

        /// <summary>Full path of the text file for resource <paramref name="path"/> under <paramref name="root"/>, or null.
        /// Exact name first, then with each text extension; case-insensitive as Unity's resource names are.</summary>
        internal static string FindTextFile(string root, string path)
        {
            if (string.IsNullOrEmpty(path) || !Directory.Exists(root)) return null;
            string rel = path.Replace('\\', '/').TrimStart('/');
            string baseFile = Path.Combine(root, rel);
            if (File.Exists(baseFile) && IsText(baseFile)) return baseFile;
            foreach (string ext in TextExtensions)
                if (File.Exists(baseFile + ext)) return baseFile + ext;
            // case-insensitive lookup
            Dictionary<string, string> index = Index(root);
            string hit;
            if (index.TryGetValue(rel.ToLowerInvariant(), out hit)) return hit;
            return null;
        }

        static bool IsText(string file)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            return ext.Length == 0 || Array.IndexOf(TextExtensions, ext) >= 0;
        }

        static Dictionary<string, string> Index(string root)
        {
            lock (s_Cache)
            {
                if (s_Index != null && s_IndexRoot == root) return s_Index;
                Dictionary<string, string> d = new Dictionary<string, string>();
                foreach (string f in Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories))
                {
                    if (!IsText(f)) continue;
                    string rel = Path.GetRelativePath(root, f).Replace('\\', '/');
                    string noExt = Path.ChangeExtension(rel, null);
                    string k = noExt.ToLowerInvariant();
                    if (!d.ContainsKey(k)) d[k] = f;
                    k = rel.ToLowerInvariant();
                    if (!d.ContainsKey(k)) d[k] = f;
                }
                s_Index = d;
                s_IndexRoot = root;
                return d;
            }
        }

        internal static TextAsset ReadTextAsset(string file, string assetName)
        {
            TextAsset ta = new TextAsset(File.ReadAllBytes(file));
            ta.name = assetName;
            return ta;
        }

        static string LastSegment(string path)
        {
            string p = path.Replace('\\', '/').TrimEnd('/');
            int i = p.LastIndexOf('/');
            return i >= 0 ? p.Substring(i + 1) : p;
        }

        /// <summary>A resource's text file as a TextAsset, or null when there is no such file.</summary>
        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        /// <summary>A file path(+extension) is a TextAsset. Without a file: null for TextAsset/Object; a placeholder prefab
        /// for GameObject (a component of it for a Component type); a blank asset with that name for Sprite, Texture, AudioClip, Material, ...</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            Type type = systemTypeInstance ?? typeof(Object);
            string key = path.Replace('\\', '/').ToLowerInvariant() + "|" + type.FullName;
            lock (s_Cache)
            {
                Object cached;
                if (s_Cache.TryGetValue(key, out cached) && Object.IsAlive(cached)) return cached;
            }
            Object r = LoadUncached(RootPath, path, type);
            if (!ReferenceEquals(r, null))
                lock (s_Cache) s_Cache[key] = r;
            return r;
        }

        internal static Object LoadUncached(string root, string path, Type type)
        {
            string name = LastSegment(path);
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                string file = FindTextFile(root, path);
                return file != null ? ReadTextAsset(file, name) : null;
            }
            return Blank(type, name);
        }

        /// <summary>A blank asset of <paramref name="type"/>: a placeholder prefab for GameObject or a Component type, else an empty object.</summary>
        internal static Object Blank(Type type, string name)
        {
            if (type == typeof(GameObject)) return GameObject.CreatePlaceholder(name);
            if (typeof(Component).IsAssignableFrom(type)) return GameObject.CreatePlaceholder(name).GetComponent(type);
            if (type == typeof(Texture)) type = typeof(Texture2D);
            if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type)) return null;
            Object o;
            try { o = (Object)Activator.CreateInstance(type, true); }
            catch (MissingMethodException) { return null; }
            o.name = name;
            return o;
        }

        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        public static ResourceRequest LoadAsync(string path, Type type) { return new ResourceRequest(Load(path, type)); }

        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(TextAsset)); }
        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> r = new List<T>();
            foreach (Object o in LoadAll(path, typeof(T))) if (o is T) r.Add((T)o);
            return r.ToArray();
        }

        public static Object[] LoadAll(string path, Type type)
        {
            List<Object> r = new List<Object>();
            string dir = Path.Combine(RootPath, (path ?? "").Replace('\\', '/').TrimStart('/'));
            if (type.IsAssignableFrom(typeof(TextAsset)) && Directory.Exists(dir))
                foreach (string f in Directory.EnumerateFiles(dir, "*", SearchOption.AllDirectories))
                    if (IsText(f)) r.Add(ReadTextAsset(f, Path.GetFileNameWithoutExtension(f)));
            return r.ToArray();
        }

        /// <summary>
        /// This stub unloads nothing and returns an operation that is already done, unlike Unity,
        /// which looks for assets no longer referenced and unloads them over later frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(true); }
        /// <summary>
        /// The body is empty in this stub, so the asset stays as it was, unlike Unity, which frees
        /// the asset's loaded data from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
    }

    public class ResourceRequest : AsyncOperation
    {
        readonly Object m_Asset;
        internal ResourceRequest(Object asset) : base(true) { m_Asset = asset; }
        public Object asset { get { return m_Asset; } }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        string m_Text;

        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Text = text ?? ""; m_Bytes = Encoding.UTF8.GetBytes(m_Text); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

        public byte[] bytes { get { return (byte[])m_Bytes.Clone(); } }

        /// <summary>The bytes as UTF-8 text (a byte order mark is dropped).</summary>
        public string text
        {
            get
            {
                if (m_Text == null)
                {
                    using (StreamReader r = new StreamReader(new MemoryStream(m_Bytes), Encoding.UTF8, true))
                        m_Text = r.ReadToEnd();
                }
                return m_Text;
            }
        }

        public override string ToString() { return text; }
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1,
        Mirror = 2,
        MirrorOnce = 3
    }

    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }

    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 1;
        public virtual int height { get; set; } = 1;
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public int anisoLevel { get; set; } = 1;
    }

    public sealed class Texture2D : Texture
    {
        Color[] m_Pixels;

        internal Texture2D() : this(1, 1) { }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = Math.Max(1, width);
            this.height = Math.Max(1, height);
            this.format = format;
            m_Pixels = new Color[this.width * this.height];
        }

        public TextureFormat format { get; private set; }
        public static Texture2D whiteTexture { get { Texture2D t = new Texture2D(4, 4); for (int i = 0; i < t.m_Pixels.Length; i++) t.m_Pixels[i] = Color.white; return t; } }
        public static Texture2D blackTexture { get { Texture2D t = new Texture2D(4, 4); for (int i = 0; i < t.m_Pixels.Length; i++) t.m_Pixels[i] = Color.black; return t; } }

        /// <summary>
        /// Out-of-range coordinates are always clamped here, whatever wrapMode is, unlike Unity,
        /// which repeats them when the wrap mode is Repeat.
        /// </summary>
        public Color GetPixel(int x, int y) { return m_Pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) m_Pixels[y * width + x] = c; }
        public Color[] GetPixels() { return (Color[])m_Pixels.Clone(); }
        public void SetPixels(Color[] colors) { if (colors != null && colors.Length == m_Pixels.Length) m_Pixels = (Color[])colors.Clone(); }
        /// <summary>
        /// Empty in this stub, as nothing is drawn; Unity uploads the changed pixels to the
        /// graphics card here.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public bool Resize(int w, int h) { width = Math.Max(1, w); height = Math.Max(1, h); m_Pixels = new Color[width * height]; return true; }
        /// <summary>
        /// The bytes are not decoded: pixels, width and height stay as they were and any non-empty
        /// array counts as success, unlike Unity, which decodes PNG or JPG data and resizes the
        /// texture to it.
        /// </summary>
        public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
        /// <summary>
        /// Always gives an empty array here, unlike Unity, which returns the texture's pixels
        /// encoded as PNG.
        /// </summary>
        public byte[] EncodeToPNG() { return new byte[0]; }
    }

    public sealed class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public static RenderTexture active { get; set; }
        public bool Create() { return true; }
        public void Release() { }
    }

    public sealed class Sprite : Object
    {
        internal Sprite() { }
        public Texture2D texture { get; set; }
        public Rect rect { get; set; }
        public Vector2 pivot { get; set; }
        public float pixelsPerUnit { get; set; } = 100f;
        public Bounds bounds { get; set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            Sprite s = new Sprite();
            s.texture = texture;
            s.rect = rect;
            s.pivot = pivot;
            s.pixelsPerUnit = pixelsPerUnit;
            s.name = texture != null ? texture.name : "";
            return s;
        }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();

        internal Shader() { }

        /// <summary>A shader of that name (every name is known to the stand-in).</summary>
        public static Shader Find(string name)
        {
            // Unity returns null for a shader name it does not know; this stub makes and keeps a
            // shader for any non-empty name.
            if (string.IsNullOrEmpty(name)) return null;
            lock (s_Shaders)
            {
                Shader s;
                if (!s_Shaders.TryGetValue(name, out s) || !IsAlive(s)) { s = new Shader(); s.name = name; s_Shaders[name] = s; }
                return s;
            }
        }

        public static int PropertyToID(string name)
        {
            lock (s_Ids)
            {
                int id;
                if (!s_Ids.TryGetValue(name, out id)) { id = s_Ids.Count + 1; s_Ids[name] = id; }
                return id;
            }
        }

        internal static string IdToName(int id)
        {
            lock (s_Ids) foreach (var kv in s_Ids) if (kv.Value == id) return kv.Key;
            return "";
        }

        public bool isSupported { get { return true; } }
        /// <summary>
        /// Fixed at 2000 for every shader in this stub; in Unity it is the queue the shader
        /// declares.
        /// </summary>
        public int renderQueue { get { return 2000; } }
        public static int globalMaximumLOD { get; set; } = int.MaxValue;
        /// <summary>
        /// The value is dropped in this stub, so no material sees it, unlike Unity, which sets the
        /// global shader property.
        /// </summary>
        public static void SetGlobalFloat(string name, float value) { }
        public static void SetGlobalColor(string name, Color value) { }
    }

    /// <summary>A material holds its shader and the values set on it. HasProperty answers for the usual colour/texture
    /// properties and any property that was set.</summary>
    public class Material : Object
    {
        readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();
        int m_RenderQueue = -1;

        internal Material() { shader = Shader.Find("Standard"); }

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_RenderQueue = source.m_RenderQueue;
            foreach (var kv in source.m_Values) m_Values[kv.Key] = kv.Value;
        }

        static readonly string[] s_Known = { "_Color", "_MainTex", "_TintColor" };

        public Shader shader { get; set; }
        public string[] shaderKeywords { get; set; } = new string[0];
        public int renderQueue { get { return m_RenderQueue >= 0 ? m_RenderQueue : shader != null ? shader.renderQueue : 2000; } set { m_RenderQueue = value; } }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;

        public bool HasProperty(string name) { return m_Values.ContainsKey(name) || Array.IndexOf(s_Known, name) >= 0; }
        public bool HasProperty(int nameID) { return HasProperty(Shader.IdToName(nameID)); }

        T Get<T>(string name, T def) { object v; return m_Values.TryGetValue(name, out v) && v is T ? (T)v : def; }

        public void SetColor(string name, Color value) { m_Values[name] = value; }
        public void SetColor(int nameID, Color value) { SetColor(Shader.IdToName(nameID), value); }
        public Color GetColor(string name) { return Get(name, Color.white); }
        public Color GetColor(int nameID) { return GetColor(Shader.IdToName(nameID)); }
        public void SetFloat(string name, float value) { m_Values[name] = value; }
        public void SetFloat(int nameID, float value) { SetFloat(Shader.IdToName(nameID), value); }
        public float GetFloat(string name) { return Get(name, 0f); }
        public void SetInt(string name, int value) { m_Values[name] = (float)value; }
        public int GetInt(string name) { return (int)Get(name, 0f); }
        public void SetVector(string name, Vector4 value) { m_Values[name] = value; }
        public Vector4 GetVector(string name) { return Get(name, Vector4.zero); }
        public void SetTexture(string name, Texture value) { m_Values[name] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }
        /// <summary>
        /// Empty here, so shaderKeywords never changes, unlike Unity, where enabling or disabling a
        /// keyword shows in that list.
        /// </summary>
        public void EnableKeyword(string keyword) { }
        public void DisableKeyword(string keyword) { }
        public void CopyPropertiesFromMaterial(Material mat) { foreach (var kv in mat.m_Values) m_Values[kv.Key] = kv.Value; }
    }

    public sealed class AudioClip : Object
    {
        internal AudioClip() { }

        /// <summary>Length in seconds (a blank clip is 1 s long).</summary>
        public float length { get; set; } = 1f;
        public int samples { get { return (int)(length * frequency); } }
        public int frequency { get; set; } = 44100;
        public int channels { get; set; } = 2;
        public bool LoadAudioData() { return true; }
        public bool UnloadAudioData() { return true; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip c = new AudioClip();
            c.name = name;
            c.channels = channels;
            c.frequency = frequency;
            c.length = frequency > 0 ? (float)lengthSamples / frequency : 0f;
            return c;
        }
    }

    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
        public Material material { get; set; }
        public bool dynamic { get { return true; } }
        public int fontSize { get { return 16; } }
        public void RequestCharactersInTexture(string characters) { }
        public void RequestCharactersInTexture(string characters, int size) { }
        public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }
    }

    public enum FontStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldAndItalic = 3
    }

    public class ScriptableObject : Object
    {
        protected ScriptableObject() { }
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type) { ScriptableObject o = (ScriptableObject)Activator.CreateInstance(type, true); o.name = ""; return o; }
    }

    // ---- asset bundles

    [Serializable]
    public struct Hash128 : IEquatable<Hash128>
    {
        readonly string m_Hex;

        public Hash128(uint u0, uint u1, uint u2, uint u3) { m_Hex = u0.ToString("x8") + u1.ToString("x8") + u2.ToString("x8") + u3.ToString("x8"); }
        Hash128(string hex) { m_Hex = hex; }

        public bool isValid { get { return !string.IsNullOrEmpty(m_Hex) && m_Hex.Trim('0').Length > 0; } }

        public static Hash128 Parse(string hashString)
        {
            string h = (hashString ?? "").ToLowerInvariant();
            if (h.Length > 32) h = h.Substring(0, 32);
            return new Hash128(h.PadRight(32, '0'));
        }

        public bool Equals(Hash128 o) { return string.Equals(m_Hex ?? "", o.m_Hex ?? ""); }
        public override bool Equals(object o) { return o is Hash128 && Equals((Hash128)o); }
        public override int GetHashCode() { return (m_Hex ?? "").GetHashCode(); }
        public static bool operator ==(Hash128 a, Hash128 b) { return a.Equals(b); }
        public static bool operator !=(Hash128 a, Hash128 b) { return !a.Equals(b); }
        public override string ToString() { return m_Hex ?? new string('0', 32); }
    }

    public static class Caching
    {
        /// <summary>Versions recorded as cached (url|hash) by MarkAsCached; nothing is cached by itself.</summary>
        static readonly HashSet<string> s_Cached = new HashSet<string>();

        public static bool IsVersionCached(string url, Hash128 hash) { lock (s_Cached) return s_Cached.Contains(url + "|" + hash); }
        public static bool IsVersionCached(string url, int version) { lock (s_Cached) return s_Cached.Contains(url + "|" + version); }
        internal static void MarkAsCached(string url, string version) { lock (s_Cached) s_Cached.Add(url + "|" + version); }
        public static bool ClearCache() { lock (s_Cached) s_Cached.Clear(); return true; }
        public static bool ready { get { return true; } }
    }

    /// <summary>An asset bundle over a folder (its assets are the text files in it) or over downloaded bytes.</summary>
    public class AssetBundle : Object
    {
        string m_Folder;
        byte[] m_Data;
        static readonly List<AssetBundle> s_Loaded = new List<AssetBundle>();

        internal AssetBundle() { }

        internal static AssetBundle FromBytes(byte[] data, string bundleName)
        {
            AssetBundle b = new AssetBundle();
            b.m_Data = data;
            b.name = bundleName;
            lock (s_Loaded) s_Loaded.Add(b);
            return b;
        }

        /// <summary>A bundle over a folder: an absolute path, or a path relative to Resources.RootPath (e.g. "setting").
        /// Null when the folder does not exist.</summary>
        public static AssetBundle LoadFromFile(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            string dir = Path.IsPathRooted(path) ? path : Path.Combine(Resources.RootPath, path);
            if (!Directory.Exists(dir)) return null;
            AssetBundle b = new AssetBundle();
            b.m_Folder = dir;
            b.name = Path.GetFileName(dir.TrimEnd('/', '\\'));
            lock (s_Loaded) s_Loaded.Add(b);
            return b;
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path) { return new AssetBundleCreateRequest(LoadFromFile(path)); }

        /// <summary>
        /// The bytes are not checked, so any non-null array gives a bundle, unlike Unity, which
        /// returns null for data that is not a valid bundle.
        /// </summary>
        public static AssetBundle LoadFromMemory(byte[] binary) { return binary == null ? null : FromBytes(binary, ""); }

        public static AssetBundle[] GetAllLoadedAssetBundles() { lock (s_Loaded) return s_Loaded.ToArray(); }

        public bool isStreamedSceneAssetBundle { get { return false; } }

        public bool Contains(string assetName) { return m_Folder != null && Resources.FindTextFile(m_Folder, assetName) != null; }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
        public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }

        public Object LoadAsset(string name, Type type)
        {
            if (name == null) return null;
            if (name == "AssetBundleManifest" && (type == typeof(Object) || type == typeof(AssetBundleManifest)))
                return m_Data != null ? AssetBundleManifest.Parse(m_Data) : null;
            if (m_Folder == null) return null;
            string assetName = Path.GetFileNameWithoutExtension(name);
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                string file = Resources.FindTextFile(m_Folder, name);
                if (file == null)
                {
                    // bundles are flat: look the name up anywhere in the folder
                    foreach (string f in Directory.EnumerateFiles(m_Folder, Path.GetFileName(name) + ".*", SearchOption.AllDirectories)) { file = f; break; }
                }
                return file != null ? Resources.ReadTextAsset(file, assetName) : null;
            }
            return Resources.Blank(type, assetName);
        }

        public AssetBundleRequest LoadAssetAsync(string name) { return new AssetBundleRequest(LoadAsset(name)); }
        public AssetBundleRequest LoadAssetAsync(string name, Type type) { return new AssetBundleRequest(LoadAsset(name, type)); }
        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object { return new AssetBundleRequest(LoadAsset(name, typeof(T))); }

        public string[] GetAllAssetNames()
        {
            if (m_Folder == null) return new string[0];
            List<string> r = new List<string>();
            foreach (string f in Directory.EnumerateFiles(m_Folder, "*", SearchOption.AllDirectories))
                r.Add(Path.GetRelativePath(m_Folder, f).Replace('\\', '/').ToLowerInvariant());
            return r.ToArray();
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            lock (s_Loaded) s_Loaded.Remove(this);
            // The argument is ignored: assets already loaded from the bundle stay usable, unlike
            // Unity, where true also destroys them.
            m_Destroyed = true;
        }

        public static void UnloadAllAssetBundles(bool unloadAllObjects)
        {
            lock (s_Loaded) { foreach (AssetBundle b in s_Loaded) b.m_Destroyed = true; s_Loaded.Clear(); }
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        readonly AssetBundle m_Bundle;
        internal AssetBundleCreateRequest(AssetBundle bundle) : base(true) { m_Bundle = bundle; }
        public AssetBundle assetBundle { get { return m_Bundle; } }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        readonly Object m_Asset;
        internal AssetBundleRequest(Object asset) : base(true) { m_Asset = asset; }
        public Object asset { get { return m_Asset; } }
        public Object[] allAssets { get { return ReferenceEquals(m_Asset, null) ? new Object[0] : new[] { m_Asset }; } }
    }

    /// <summary>The list of bundles with their hashes. A manifest downloaded as a bundle is read as text lines "name hash".</summary>
    public class AssetBundleManifest : Object
    {
        readonly List<KeyValuePair<string, Hash128>> m_Bundles = new List<KeyValuePair<string, Hash128>>();

        internal AssetBundleManifest() { name = "AssetBundleManifest"; }

        internal static AssetBundleManifest Parse(byte[] data)
        {
            AssetBundleManifest m = new AssetBundleManifest();
            string text;
            try { text = new UTF8Encoding(false, true).GetString(data); }
            catch (ArgumentException) { return m; }
            foreach (string line in text.Split('\n'))
            {
                string[] p = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (p.Length == 2) m.m_Bundles.Add(new KeyValuePair<string, Hash128>(p[0], Hash128.Parse(p[1])));
            }
            return m;
        }

        public string[] GetAllAssetBundles()
        {
            string[] r = new string[m_Bundles.Count];
            for (int i = 0; i < r.Length; i++) r[i] = m_Bundles[i].Key;
            return r;
        }

        public Hash128 GetAssetBundleHash(string assetBundleName)
        {
            foreach (var kv in m_Bundles) if (kv.Key == assetBundleName) return kv.Value;
            return default(Hash128);
        }

        /// <summary>
        /// Both dependency queries always give an empty array here, unlike Unity, which returns the
        /// bundles the named one depends on.
        /// </summary>
        public string[] GetAllDependencies(string assetBundleName) { return new string[0]; }
        public string[] GetDirectDependencies(string assetBundleName) { return new string[0]; }
    }
}
