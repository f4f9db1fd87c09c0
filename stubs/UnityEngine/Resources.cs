// Stand-in for UnityEngine (Unity is not rebuilt): ScriptableObject, TextAsset and Resources. Resources.Load reads
// AppContext.BaseDirectory/Resources/<path>.json into a ScriptableObject's serialized fields, or <path>.json|.txt|.bytes into
// a TextAsset; an AudioClip has no art: it is a blank clip (ten seconds of silence) named by its path; a component (a
// prefab's script) has no art either: a blank prefab carrying it and the parts it reads; anything else it can't load is null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine.Serialization;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        internal bool m_EnabledCalled;

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        /// <summary>Awake and OnEnable run before it is returned.</summary>
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = Construct(type);
            if (so == null) return null;
            so.Init();
            return so;
        }

        internal static ScriptableObject Construct(Type type)
        {
            if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("Instance of " + type + " couldn't be created because it is not a ScriptableObject type.");
                return null;
            }
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            return so;
        }

        internal void Init()
        {
            MessageTable table = MessageTable.For(GetType());
            UnityRuntime.Send(this, table.Awake);
            if (m_Destroyed) return;
            m_EnabledCalled = true;
            UnityRuntime.Send(this, table.OnEnable);
        }

        internal override void DestroyNow()
        {
            if (m_Destroyed) return;
            MessageTable table = MessageTable.For(GetType());
            if (m_EnabledCalled)
            {
                m_EnabledCalled = false;
                UnityRuntime.Send(this, table.OnDisable);
            }
            UnityRuntime.Send(this, table.OnDestroy);
            m_Destroyed = true;
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] m_Bytes;

        public TextAsset() : this("") { }

        public TextAsset(string text)
        {
            this.text = text ?? "";
            m_Bytes = Encoding.UTF8.GetBytes(this.text);
        }

        internal TextAsset(byte[] bytes)
        {
            m_Bytes = bytes;
            text = Encoding.UTF8.GetString(bytes);
        }

        public string text { get; }
        public byte[] bytes => m_Bytes;
        public override string ToString() => text;
    }

    public static class Resources
    {
        private static readonly Dictionary<(string, Type), Object> s_cache = new Dictionary<(string, Type), Object>();
        private static JsonSerializerSettings s_settings;

        internal static string Folder => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path) => Load(path, typeof(Object));

        /// <summary>The same instance each time, as Unity (until UnloadAsset or PlayerLoopHost.Reset).</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null || systemTypeInstance == null) return null;
            var key = (path, systemTypeInstance);
            if (s_cache.TryGetValue(key, out Object cached) && cached) return cached;

            Object asset = null;
            string file = Path.Combine(Folder, path.Replace('\\', '/'));
            if (typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance) && !systemTypeInstance.IsAbstract)
            {
                if (File.Exists(file + ".json")) asset = LoadScriptableObject(file + ".json", systemTypeInstance);
            }
            else if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                if (File.Exists(file + ".json")) asset = new TextAsset(File.ReadAllBytes(file + ".json"));
                else if (File.Exists(file + ".txt")) asset = new TextAsset(File.ReadAllBytes(file + ".txt"));
                else if (File.Exists(file + ".bytes")) asset = new TextAsset(File.ReadAllBytes(file + ".bytes"));
            }
            else if (systemTypeInstance == typeof(AudioClip))
                asset = AudioClip.Create(Path.GetFileName(path), 10 * 44100, 1, 44100, false);
            else if (typeof(Component).IsAssignableFrom(systemTypeInstance) && !systemTypeInstance.IsAbstract)
                asset = BlankPrefab(systemTypeInstance);
            if (asset == null) return null;
            asset.name = Path.GetFileName(path);
            s_cache[key] = asset;
            return asset;
        }

        /// <summary>Loaded at once: the request is already done.</summary>
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => new ResourceRequest(Load(path, typeof(T)));

        /// <summary>
        /// This only drops every cache entry that holds this instance, so the next Load builds a
        /// fresh one and the object itself stays usable. Unity instead frees the asset's loaded
        /// data, and it refuses GameObjects and components.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
            if (assetToUnload is null) return;
            var keys = new List<(string, Type)>();
            foreach (var pair in s_cache)
                if (ReferenceEquals(pair.Value, assetToUnload)) keys.Add(pair.Key);
            foreach (var k in keys) s_cache.Remove(k);
        }

        /// <summary>
        /// Nothing is freed here and the cache keeps every loaded asset, unlike Unity, which
        /// unloads the assets nothing references any more.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation(true);

        internal static void ClearCache() => s_cache.Clear();

        /// <summary>A blank prefab (an asset: under an inactive holder, it never awakes; its clones do) carrying the component;
        /// its serialized fields of a component type hold blank components on children, its serialized lists of entries (not
        /// Unity objects) one blank entry whose own lists are empty, as Unity deserializes them.</summary>
        private static Component BlankPrefab(Type type)
        {
            var holder = new GameObject("Resources");
            holder.SetActive(false);
            var prefab = new GameObject();
            prefab.transform.SetParent(holder.transform, false);
            Component component = prefab.AddComponent(type);
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (!ObjectCloner.IsUnitySerialized(f)) continue;
                    if (typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract)
                    {
                        var part = new GameObject(f.Name);
                        part.transform.SetParent(prefab.transform, false);
                        f.SetValue(component, part.AddComponent(f.FieldType));
                    }
                    else if (IsList(f.FieldType) && !typeof(Object).IsAssignableFrom(f.FieldType.GetGenericArguments()[0]))
                    {
                        var list = (IList)Activator.CreateInstance(f.FieldType);
                        list.Add(BlankEntry(f.FieldType.GetGenericArguments()[0]));
                        f.SetValue(component, list);
                    }
                }
            }
            return component;
        }

        private static bool IsList(Type type) => type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);

        private static object BlankEntry(Type type)
        {
            if (type == typeof(string)) return "";
            object entry = Activator.CreateInstance(type, true);
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (IsList(f.FieldType)) f.SetValue(entry, Activator.CreateInstance(f.FieldType));
            }
            return entry;
        }

        /// <summary>CreateInstance, fill the serialized fields from the JSON (before Awake/OnEnable, as Unity deserializes first).</summary>
        private static ScriptableObject LoadScriptableObject(string file, Type type)
        {
            ScriptableObject so = ScriptableObject.Construct(type);
            if (so == null) return null;
            try
            {
                s_settings ??= new JsonSerializerSettings
                {
                    ContractResolver = new UnitySerializationContractResolver(),
                    ObjectCreationHandling = ObjectCreationHandling.Replace,
                    ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
                };
                JsonConvert.PopulateObject(File.ReadAllText(file), so, s_settings);
            }
            catch (Exception e)
            {
                Debug.LogError("Resources.Load: can't read " + file + " into " + type.Name + ": " + e.Message);
                return null;
            }
            so.Init();
            return so;
        }
    }

    /// <summary>
    /// JSON by Unity's serialization rules: the fields, by field name — public ones and non-public [SerializeField] ones,
    /// inherited ones too — (also accepted under a [FormerlySerializedAs] name); not properties, not [NonSerialized] or static
    /// fields, not fields that hold Unity objects (assets can't be written in JSON). Rect and Bounds read as
    /// {x, y, width, height} and {center, size}.
    /// </summary>
    internal sealed class UnitySerializationContractResolver : DefaultContractResolver
    {
        private static readonly Assembly s_standIn = typeof(Object).Assembly;

        protected override JsonObjectContract CreateObjectContract(Type objectType)
        {
            JsonObjectContract contract = base.CreateObjectContract(objectType);
            if (contract.DefaultCreator == null && !objectType.IsAbstract && !objectType.IsInterface)
                contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
            return contract;
        }

        protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
        {
            var result = new List<JsonProperty>();
            if (type == typeof(Rect) || type == typeof(Bounds))
            {
                string[] names = type == typeof(Rect) ? new[] { "x", "y", "width", "height" } : new[] { "center", "size" };
                foreach (string n in names) result.Add(Writable(base.CreateProperty(type.GetProperty(n), memberSerialization), n));
                return result;
            }
            var seen = new HashSet<string>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) continue;
                    bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), false)
                                      || (t.Assembly == s_standIn && t.IsValueType);
                    if (!serialized || HoldsUnityObjects(f.FieldType) || !seen.Add(f.Name)) continue;
                    result.Add(Writable(base.CreateProperty(f, memberSerialization), f.Name));
                    foreach (FormerlySerializedAsAttribute old in f.GetCustomAttributes<FormerlySerializedAsAttribute>())
                    {
                        if (!seen.Add(old.oldName)) continue;
                        JsonProperty alias = Writable(base.CreateProperty(f, memberSerialization), old.oldName);
                        alias.Readable = false;
                        result.Add(alias);
                    }
                }
            }
            return result;
        }

        private static JsonProperty Writable(JsonProperty p, string name)
        {
            p.PropertyName = name;
            p.Readable = true;
            p.Writable = true;
            p.Ignored = false;
            return p;
        }

        private static bool HoldsUnityObjects(Type t)
        {
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return HoldsUnityObjects(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return HoldsUnityObjects(t.GetGenericArguments()[0]);
            return false;
        }
    }
}
