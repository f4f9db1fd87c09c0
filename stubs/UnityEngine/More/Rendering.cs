// Stand-in for UnityEngine (Unity is not rebuilt): textures, sprites, materials, shaders, meshes and renderers.
// Nothing is drawn and no image is decoded: they keep what is set on them; a material keeps its properties in
// dictionaries; mesh and renderer bounds are computed for real; Gizmos draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }

    public enum CompareFunction { Disabled = 0, Never = 1, Less = 2, Equal = 3, LessEqual = 4, Greater = 5, NotEqual = 6, GreaterEqual = 7, Always = 8 }

    public enum BlendMode { Zero = 0, One = 1, DstColor = 2, SrcColor = 3, OneMinusDstColor = 4, SrcAlpha = 5, OneMinusSrcColor = 6, DstAlpha = 7, OneMinusDstAlpha = 8, SrcAlphaSaturate = 9, OneMinusSrcAlpha = 10 }
}

namespace UnityEngine
{
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

    public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }

    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, RFloat = 18, RGBAFloat = 20, ETC_RGB4 = 34, ETC2_RGBA8 = 47, ASTC_4x4 = 48 }

    public enum SpriteMeshType { FullRect = 0, Tight = 1 }

    public class Texture : Object
    {
        protected int m_Width;
        protected int m_Height;

        public virtual int width { get => m_Width; set => m_Width = value; }
        public virtual int height { get => m_Height; set => m_Height = value; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
        public int anisoLevel { get; set; } = 1;
        public float mipMapBias { get; set; }
        public Vector2 texelSize => new Vector2(m_Width > 0 ? 1f / m_Width : 0f, m_Height > 0 ? 1f / m_Height : 0f);
    }

    public class Texture2D : Texture
    {
        private Color[] _pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            m_Width = Math.Max(0, width);
            m_Height = Math.Max(0, height);
            format = textureFormat;
            mipmapCount = mipChain ? 1 + (int)Math.Floor(Math.Log(Math.Max(1, Math.Max(width, height)), 2)) : 1;
        }

        public TextureFormat format { get; private set; }
        public int mipmapCount { get; private set; }
        /// <summary>
        /// isReadable is always true and Apply ignores makeNoLongerReadable, so pixel reads and
        /// writes keep working where Unity would throw for a non-readable texture.
        /// </summary>
        public bool isReadable => true;

        private static Texture2D s_white, s_black;
        public static Texture2D whiteTexture => s_white ??= Filled(Color.white, "UnityWhite");
        public static Texture2D blackTexture => s_black ??= Filled(new Color(0f, 0f, 0f, 0f), "UnityBlack");

        private static Texture2D Filled(Color c, string name)
        {
            var t = new Texture2D(4, 4, TextureFormat.RGBA32, false) { name = name };
            var px = new Color[16];
            for (int i = 0; i < px.Length; i++) px[i] = c;
            t.SetPixels(px);
            return t;
        }

        private Color[] Pixels => _pixels ??= new Color[m_Width * m_Height];

        public Color GetPixel(int x, int y)
        {
            if (m_Width == 0 || m_Height == 0) return default;
            // Out-of-range coordinates are always clamped here, whereas Unity clamps or repeats
            // them according to wrapMode.
            x = Mathf.Clamp(x, 0, m_Width - 1);
            y = Mathf.Clamp(y, 0, m_Height - 1);
            return Pixels[y * m_Width + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
            Pixels[y * m_Width + x] = color;
        }

        public Color[] GetPixels() => (Color[])Pixels.Clone();

        public void SetPixels(Color[] colors)
        {
            if (colors == null) throw new ArgumentNullException(nameof(colors));
            Array.Copy(colors, Pixels, Math.Min(colors.Length, Pixels.Length));
        }

        public Color32[] GetPixels32()
        {
            var p = Pixels;
            var r = new Color32[p.Length];
            for (int i = 0; i < p.Length; i++) r[i] = p[i];
            return r;
        }

        public void SetPixels32(Color32[] colors)
        {
            if (colors == null) throw new ArgumentNullException(nameof(colors));
            var p = Pixels;
            for (int i = 0; i < Math.Min(colors.Length, p.Length); i++) p[i] = colors[i];
        }

        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

        public bool Resize(int width, int height)
        {
            m_Width = width;
            m_Height = height;
            _pixels = null;
            return true;
        }

        /// <summary>Decodes nothing: takes the size from a PNG header when there is one, and answers true.</summary>
        public bool LoadImage(byte[] data) => LoadImage(data, false);

        /// <summary>
        /// Unity returns false for data it cannot decode, but here even non-image data answers
        /// true. Only a PNG header whose size lies in 1..16384 changes the texture: Resize sets the
        /// new size and leaves every pixel zero. JPG data and any other input leave size and pixels
        /// as they were.
        /// </summary>
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            if (data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
            {
                int w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                int h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
                if (w > 0 && h > 0 && w <= 16384 && h <= 16384) Resize(w, h);
            }
            return true;
        }

        /// <summary>
        /// LoadRawTextureData ignores its data, and both encoders return an empty array instead of
        /// encoded image bytes.
        /// </summary>
        public bool LoadRawTextureData(byte[] data) => true;
        public byte[] EncodeToPNG() => new byte[0];
        public byte[] EncodeToJPG() => new byte[0];
    }

    public sealed class Sprite : Object
    {
        private Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => Create(texture, rect, pivot, pixelsPerUnit, 0u, SpriteMeshType.Tight, Vector4.zero);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude) => Create(texture, rect, pivot, pixelsPerUnit, extrude, SpriteMeshType.Tight, Vector4.zero);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) => Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, Vector4.zero);

        /// <summary>pivot is relative to the rect (0..1), as Unity takes it.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            if (texture == null) return null;
            if (pixelsPerUnit <= 0f) pixelsPerUnit = 100f;
            return new Sprite
            {
                texture = texture,
                rect = rect,
                textureRect = rect,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                pixelsPerUnit = pixelsPerUnit,
                border = border,
            };
        }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect { get; private set; }
        public Vector2 textureRectOffset => Vector2.zero;
        /// <summary>In pixels, from the rect's bottom-left corner.</summary>
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }
        public Vector4 border { get; private set; }
        public bool packed => false;

        public Bounds bounds
        {
            get
            {
                var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
                var min = new Vector3(-pivot.x / pixelsPerUnit, -pivot.y / pixelsPerUnit, 0f);
                return new Bounds(min + size * 0.5f, size);
            }
        }

        /// <summary>The quad of the sprite in local units: bottom-left, top-left, top-right, bottom-right.</summary>
        public Vector2[] vertices
        {
            // This is always the four corners of the rect, whatever meshType was passed to Create.
            // In Unity, a Tight sprite gets a mesh that follows the outline of its opaque pixels.
            get
            {
                float x0 = -pivot.x / pixelsPerUnit, y0 = -pivot.y / pixelsPerUnit;
                float x1 = x0 + rect.width / pixelsPerUnit, y1 = y0 + rect.height / pixelsPerUnit;
                return new[] { new Vector2(x0, y0), new Vector2(x0, y1), new Vector2(x1, y1), new Vector2(x1, y0) };
            }
        }

        public ushort[] triangles => new ushort[] { 0, 1, 2, 2, 3, 0 };

        public Vector2[] uv
        {
            get
            {
                float tw = texture != null && texture.width > 0 ? texture.width : 1f;
                float th = texture != null && texture.height > 0 ? texture.height : 1f;
                var r = textureRect;
                float u0 = r.xMin / tw, v0 = r.yMin / th, u1 = r.xMax / tw, v1 = r.yMax / th;
                return new[] { new Vector2(u0, v0), new Vector2(u0, v1), new Vector2(u1, v1), new Vector2(u1, v0) };
            }
        }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
        private static readonly Dictionary<string, int> s_propertyIds = new Dictionary<string, int>();
        private static readonly HashSet<string> s_globalKeywords = new HashSet<string>();
        private static readonly Dictionary<int, object> s_globals = new Dictionary<int, object>();

        private Shader() { }

        /// <summary>Any name gives a shader (one object a name): there are no shader sources to miss.</summary>
        public static Shader Find(string name)
        {
            // Unlike Unity, which returns null for a shader it cannot find, here only a null name
            // gives null.
            if (name == null) return null;
            lock (s_shaders)
            {
                if (!s_shaders.TryGetValue(name, out var s))
                    s_shaders[name] = s = new Shader { name = name };
                return s;
            }
        }

        public static int PropertyToID(string name)
        {
            if (name == null) return 0;
            lock (s_propertyIds)
            {
                if (!s_propertyIds.TryGetValue(name, out var id))
                    s_propertyIds[name] = id = s_propertyIds.Count + 1;
                return id;
            }
        }

        public int renderQueue { get; set; } = 2000;
        public bool isSupported => true;
        public int maximumLOD { get; set; } = -1;

        public static void EnableKeyword(string keyword) { lock (s_globalKeywords) s_globalKeywords.Add(keyword); }
        public static void DisableKeyword(string keyword) { lock (s_globalKeywords) s_globalKeywords.Remove(keyword); }
        public static bool IsKeywordEnabled(string keyword) { lock (s_globalKeywords) return s_globalKeywords.Contains(keyword); }

        public static void SetGlobalFloat(string name, float value) => SetGlobal(PropertyToID(name), value);
        public static void SetGlobalFloat(int nameID, float value) => SetGlobal(nameID, value);
        public static void SetGlobalInt(string name, int value) => SetGlobal(PropertyToID(name), (float)value);
        public static void SetGlobalVector(string name, Vector4 value) => SetGlobal(PropertyToID(name), value);
        public static void SetGlobalVector(int nameID, Vector4 value) => SetGlobal(nameID, value);
        public static void SetGlobalColor(string name, Color value) => SetGlobal(PropertyToID(name), value);
        public static void SetGlobalColor(int nameID, Color value) => SetGlobal(nameID, value);
        public static void SetGlobalTexture(string name, Texture value) => SetGlobal(PropertyToID(name), value);
        public static float GetGlobalFloat(string name) => GetGlobal(PropertyToID(name), 0f);
        public static Vector4 GetGlobalVector(string name) => GetGlobal(PropertyToID(name), Vector4.zero);
        public static Color GetGlobalColor(string name) => GetGlobal(PropertyToID(name), default(Color));

        private static void SetGlobal(int id, object value) { lock (s_globals) s_globals[id] = value; }

        private static T GetGlobal<T>(int id, T fallback)
        {
            lock (s_globals) return s_globals.TryGetValue(id, out var v) && v is T t ? t : fallback;
        }
    }

    public class Material : Object
    {
        // Lists (not dictionaries) so that Object.Instantiate copies the values instead of sharing them.
        private struct Property
        {
            public int id;
            public object value;
        }

        private List<Property> _props = new List<Property>();
        private List<string> _keywords = new List<string>();
        private int _renderQueue = -1;

        private static readonly int s_color = Shader.PropertyToID("_Color");
        private static readonly int s_mainTex = Shader.PropertyToID("_MainTex");
        private const int OffsetKey = 1 << 28, ScaleKey = 1 << 29;

        public Material(Shader shader)
        {
            if (shader == null) throw new ArgumentNullException(nameof(shader), "Creating a material requires a shader.");
            this.shader = shader;
            name = string.Empty;
        }

        public Material(Material source)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));
            shader = source.shader;
            name = source.name;
            CopyPropertiesFromMaterial(source);
        }

        public Shader shader { get; set; }

        /// <summary>The material's own queue if set, else the shader's.</summary>
        public int renderQueue
        {
            get => _renderQueue >= 0 ? _renderQueue : (shader != null ? shader.renderQueue : 2000);
            set => _renderQueue = value;
        }

        public Color color { get => GetColor(s_color); set => SetColor(s_color, value); }
        public Texture mainTexture { get => GetTexture(s_mainTex); set => SetTexture(s_mainTex, value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset(s_mainTex); set => SetTextureOffset(s_mainTex, value); }
        public Vector2 mainTextureScale { get => GetTextureScale(s_mainTex); set => SetTextureScale(s_mainTex, value); }

        public string[] shaderKeywords
        {
            get => _keywords.ToArray();
            set { _keywords.Clear(); if (value != null) foreach (var k in value) EnableKeyword(k); }
        }

        public bool enableInstancing { get; set; }
        public int passCount => 1;

        public void CopyPropertiesFromMaterial(Material mat)
        {
            if (mat == null) throw new ArgumentNullException(nameof(mat));
            foreach (var p in mat._props) Set(p.id, p.value);
            foreach (var k in mat._keywords) EnableKeyword(k);
            _renderQueue = mat._renderQueue;
        }

        private int IndexOf(int key)
        {
            for (int i = 0; i < _props.Count; i++) if (_props[i].id == key) return i;
            return -1;
        }

        private void Set(int key, object value)
        {
            int i = IndexOf(key);
            var p = new Property { id = key, value = value };
            if (i >= 0) _props[i] = p; else _props.Add(p);
        }

        private T Get<T>(int key, T fallback)
        {
            int i = IndexOf(key);
            return i >= 0 && _props[i].value is T t ? t : fallback;
        }

        /// <summary>
        /// HasProperty is true only for a property set on this material or copied into it, whereas
        /// Unity answers from the properties its shader declares. Likewise, the getters fall back
        /// to fixed defaults rather than the shader's defaults.
        /// </summary>
        public bool HasProperty(string name) => HasProperty(Shader.PropertyToID(name));
        public bool HasProperty(int nameID) => IndexOf(nameID) >= 0;

        public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);
        public void SetColor(int nameID, Color value) => Set(nameID, value);
        public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));
        /// <summary>An unset color reads white (the usual default of a shader's color property).</summary>
        public Color GetColor(int nameID) => Get(nameID, Color.white);

        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
        public void SetFloat(int nameID, float value) => Set(nameID, value);
        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
        public float GetFloat(int nameID) => Get(nameID, 0f);

        public void SetInt(string name, int value) => SetFloat(name, value);
        public void SetInt(int nameID, int value) => SetFloat(nameID, value);
        public int GetInt(string name) => (int)GetFloat(name);
        public int GetInt(int nameID) => (int)GetFloat(nameID);

        public void SetVector(string name, Vector4 value) => SetVector(Shader.PropertyToID(name), value);
        public void SetVector(int nameID, Vector4 value) => Set(nameID, value);
        public Vector4 GetVector(string name) => GetVector(Shader.PropertyToID(name));
        public Vector4 GetVector(int nameID) => Get(nameID, Vector4.zero);

        public void SetTexture(string name, Texture value) => SetTexture(Shader.PropertyToID(name), value);
        public void SetTexture(int nameID, Texture value) => Set(nameID, value);
        public Texture GetTexture(string name) => GetTexture(Shader.PropertyToID(name));
        public Texture GetTexture(int nameID) => Get<Texture>(nameID, null);

        public void SetTextureOffset(string name, Vector2 value) => SetTextureOffset(Shader.PropertyToID(name), value);
        public void SetTextureOffset(int nameID, Vector2 value) => Set(nameID | OffsetKey, value);
        public Vector2 GetTextureOffset(string name) => GetTextureOffset(Shader.PropertyToID(name));
        public Vector2 GetTextureOffset(int nameID) => Get(nameID | OffsetKey, Vector2.zero);

        public void SetTextureScale(string name, Vector2 value) => SetTextureScale(Shader.PropertyToID(name), value);
        public void SetTextureScale(int nameID, Vector2 value) => Set(nameID | ScaleKey, value);
        public Vector2 GetTextureScale(string name) => GetTextureScale(Shader.PropertyToID(name));
        public Vector2 GetTextureScale(int nameID) => Get(nameID | ScaleKey, Vector2.one);

        public void EnableKeyword(string keyword) { if (keyword != null && !_keywords.Contains(keyword)) _keywords.Add(keyword); }
        public void DisableKeyword(string keyword) => _keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => _keywords.Contains(keyword);
    }

    public sealed class Mesh : Object
    {
        private Vector3[] _vertices = new Vector3[0];
        private Vector3[] _normals = new Vector3[0];
        private Vector4[] _tangents = new Vector4[0];
        private Vector2[] _uv = new Vector2[0];
        private Vector2[] _uv2 = new Vector2[0];
        private Color[] _colors = new Color[0];
        private int[] _triangles = new int[0];

        public Mesh() { name = string.Empty; }

        public Bounds bounds { get; set; }
        public int vertexCount => _vertices.Length;
        public int subMeshCount { get; set; } = 1;
        public bool isReadable => true;

        /// <summary>Like Unity: the getters hand out copies, the setters copy in.</summary>
        public Vector3[] vertices
        {
            get => (Vector3[])_vertices.Clone();
            set { _vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; RecalculateBounds(); }
        }

        public Vector3[] normals { get => (Vector3[])_normals.Clone(); set => _normals = Copy(value); }
        public Vector4[] tangents { get => (Vector4[])_tangents.Clone(); set => _tangents = Copy(value); }
        public Vector2[] uv { get => (Vector2[])_uv.Clone(); set => _uv = Copy(value); }
        public Vector2[] uv2 { get => (Vector2[])_uv2.Clone(); set => _uv2 = Copy(value); }
        public Color[] colors { get => (Color[])_colors.Clone(); set => _colors = Copy(value); }

        public Color32[] colors32
        {
            get { var r = new Color32[_colors.Length]; for (int i = 0; i < r.Length; i++) r[i] = _colors[i]; return r; }
            set { _colors = new Color[value?.Length ?? 0]; for (int i = 0; i < _colors.Length; i++) _colors[i] = value[i]; }
        }

        public int[] triangles
        {
            get => (int[])_triangles.Clone();
            set
            {
                var t = value != null ? (int[])value.Clone() : new int[0];
                foreach (var i in t)
                    if (i < 0 || i >= _vertices.Length)
                    {
                        Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices. IndexCount: " + t.Length + ", VertexCount: " + _vertices.Length);
                        return;
                    }
                _triangles = t;
            }
        }

        private static T[] Copy<T>(T[] value) => value != null ? (T[])value.Clone() : new T[0];

        public void SetVertices(List<Vector3> inVertices) => vertices = inVertices?.ToArray();
        public void SetNormals(List<Vector3> inNormals) => normals = inNormals?.ToArray();
        public void SetColors(List<Color> inColors) => colors = inColors?.ToArray();
        public void SetUVs(int channel, List<Vector2> uvs)
        {
            if (channel == 0) uv = uvs?.ToArray();
            else if (channel == 1) uv2 = uvs?.ToArray();
        }
        /// <summary>
        /// The submesh argument is ignored: every submesh shares one index list, and subMeshCount
        /// has no effect on it.
        /// </summary>
        public void SetTriangles(int[] triangles, int submesh) => this.triangles = triangles;
        public void SetTriangles(List<int> triangles, int submesh) => this.triangles = triangles?.ToArray();
        public int[] GetTriangles(int submesh) => triangles;
        public int[] GetIndices(int submesh) => triangles;

        public void Clear() => Clear(true);

        public void Clear(bool keepVertexLayout)
        {
            _vertices = new Vector3[0];
            _normals = new Vector3[0];
            _tangents = new Vector4[0];
            _uv = new Vector2[0];
            _uv2 = new Vector2[0];
            _colors = new Color[0];
            _triangles = new int[0];
            bounds = default;
        }

        public void RecalculateBounds()
        {
            if (_vertices.Length == 0) { bounds = default; return; }
            Vector3 min = _vertices[0], max = _vertices[0];
            foreach (var v in _vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
            bounds = new Bounds((min + max) * 0.5f, max - min);
        }

        /// <summary>Each vertex's normal is the normalized sum of the normals of the triangles that use it.</summary>
        public void RecalculateNormals()
        {
            var n = new Vector3[_vertices.Length];
            for (int i = 0; i + 2 < _triangles.Length; i += 3)
            {
                int a = _triangles[i], b = _triangles[i + 1], c = _triangles[i + 2];
                var face = Vector3.Cross(_vertices[b] - _vertices[a], _vertices[c] - _vertices[a]);
                n[a] += face; n[b] += face; n[c] += face;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            _normals = n;
        }

        /// <summary>
        /// RecalculateTangents, MarkDynamic, UploadMeshData and Optimize do nothing, so tangents
        /// change only when set directly.
        /// </summary>
        public void RecalculateTangents() { }
        public void MarkDynamic() { }
        public void UploadMeshData(bool markNoLongerReadable) { }
        public void Optimize() { }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }

        /// <summary>As in Unity, reading mesh when none is set creates and assigns an empty one.</summary>
        public Mesh mesh
        {
            // Unlike Unity, which duplicates an assigned mesh the first time mesh is read, this
            // returns sharedMesh itself when one is set. Changes made through mesh therefore reach
            // everything else that shares that Mesh.
            get => sharedMesh ??= new Mesh();
            set => sharedMesh = value;
        }
    }

    public class Renderer : Component
    {
        private Material[] _sharedMaterials = new Material[0];
        // the copies this renderer made itself (a clone of this renderer makes its own again, as in Unity)
        [NonSerialized] private readonly HashSet<Material> _own = new HashSet<Material>();

        public bool enabled { get; set; } = true;
        /// <summary>
        /// In Unity, isVisible means some camera sees the renderer. Here it is only an enabled
        /// renderer on an object active in the hierarchy.
        /// </summary>
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
        public bool receiveShadows { get; set; } = true;

        public Material sharedMaterial
        {
            get => _sharedMaterials.Length > 0 ? _sharedMaterials[0] : null;
            set
            {
                if (_sharedMaterials.Length == 0) _sharedMaterials = new Material[1];
                _sharedMaterials[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get => (Material[])_sharedMaterials.Clone();
            set => _sharedMaterials = value != null ? (Material[])value.Clone() : new Material[0];
        }

        /// <summary>As in Unity, reading it makes this renderer its own copy of a shared material (once).</summary>
        public Material material
        {
            get { var m = materials; return m.Length > 0 ? m[0] : null; }
            set { sharedMaterial = value; if (value != null) _own.Add(value); }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < _sharedMaterials.Length; i++)
                {
                    var m = _sharedMaterials[i];
                    if (m == null || _own.Contains(m)) continue;
                    var copy = new Material(m) { name = m.name + " (Instance)" };
                    _own.Add(copy);
                    _sharedMaterials[i] = copy;
                }
                return (Material[])_sharedMaterials.Clone();
            }
            set
            {
                sharedMaterials = value;
                foreach (var m in _sharedMaterials) if (m != null) _own.Add(m);
            }
        }

        /// <summary>World bounds of what the renderer draws: the local bounds moved into world space.</summary>
        public Bounds bounds => TransformBounds(transform, LocalBounds());

        protected virtual Bounds LocalBounds()
        {
            var mf = GetComponent<MeshFilter>();
            if (mf != null && mf.sharedMesh != null) return mf.sharedMesh.bounds;
            return default;
        }

        internal static Bounds TransformBounds(Transform t, Bounds local)
        {
            var c = local.center;
            var e = local.extents;
            bool first = true;
            Vector3 min = default, max = default;
            for (int i = 0; i < 8; i++)
            {
                var corner = new Vector3(
                    c.x + ((i & 1) == 0 ? -e.x : e.x),
                    c.y + ((i & 2) == 0 ? -e.y : e.y),
                    c.z + ((i & 4) == 0 ? -e.z : e.z));
                var w = t.TransformPoint(corner);
                if (first) { min = max = w; first = false; }
                else { min = Vector3.Min(min, w); max = Vector3.Max(max, w); }
            }
            return new Bounds((min + max) * 0.5f, max - min);
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] _positions = new Vector3[2];

        public int positionCount
        {
            get => _positions.Length;
            set => Array.Resize(ref _positions, Math.Max(0, value));
        }

        public bool useWorldSpace { get; set; } = true;
        public bool loop { get; set; }
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;

        public void SetPosition(int index, Vector3 position)
        {
            if (index >= 0 && index < _positions.Length) _positions[index] = position;
        }

        public Vector3 GetPosition(int index) => index >= 0 && index < _positions.Length ? _positions[index] : Vector3.zero;

        public void SetPositions(Vector3[] positions)
        {
            if (positions == null) return;
            Array.Copy(positions, _positions, Math.Min(positions.Length, _positions.Length));
        }

        public int GetPositions(Vector3[] positions)
        {
            if (positions == null) return 0;
            int n = Math.Min(positions.Length, _positions.Length);
            Array.Copy(_positions, positions, n);
            return n;
        }

        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
        public void SetVertexCount(int count) => positionCount = count;

        protected override Bounds LocalBounds()
        {
            if (_positions.Length == 0) return default;
            Vector3 min = _positions[0], max = _positions[0];
            foreach (var p in _positions) { min = Vector3.Min(min, p); max = Vector3.Max(max, p); }
            return new Bounds((min + max) * 0.5f, max - min);
        }
    }

    /// <summary>Gizmos draw nothing (there is no scene view); color and matrix keep what is set.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawRay(Ray r) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Vector3 scale) { }
        public static void DrawWireMesh(Mesh mesh, Vector3 position, Quaternion rotation, Vector3 scale) { }
        public static void DrawIcon(Vector3 center, string name) { }
        public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
        public static void DrawGUITexture(Rect screenRect, Texture texture) { }
    }
}
