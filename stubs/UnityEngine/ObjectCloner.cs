// Stand-in for UnityEngine (Unity is not rebuilt): what Object.Instantiate does — clone a GameObject hierarchy (or a
// ScriptableObject) copying what Unity serializes, then Awake/OnEnable the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Copies fields as Unity's serialization does: for the game's scripts, public or [SerializeField] fields (not static,
    /// readonly, const or [NonSerialized]) of serializable types (primitives, strings, enums, Unity objects, Unity structs,
    /// [Serializable] classes/structs, arrays and List&lt;T&gt; of those); other fields keep their constructor values. For the
    /// stand-in's own component types (this assembly: Image, RectTransform, ...) every instance field but [NonSerialized] ones
    /// is copied, standing for Unity's native state. Lists, arrays and [Serializable] objects are copied deeply; references to
    /// objects inside the cloned hierarchy point to their clones.
    /// </summary>
    internal static class ObjectCloner
    {
        private static readonly Assembly s_standIn = typeof(Object).Assembly;
        private static readonly HashSet<Type> s_coreBases = new HashSet<Type>
        {
            typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform),
            typeof(ScriptableObject), typeof(GameObject),
        };

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");

            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return CloneAsset(original);

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneShell(source, map);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component from && pair.Value is Component to)
                {
                    CopyFields(from, to, map);
                    if (from is Behaviour fb) ((Behaviour)to).m_Enabled = fb.m_Enabled;
                }
            }

            Transform src = source.transform, dst = clone.transform;
            if (position.HasValue)
            {
                dst.m_LocalScale = src.m_LocalScale;
                if (parent != null) dst.SetParent(parent, false);
                dst.position = position.Value;
                dst.rotation = rotation ?? Quaternion.identity;
            }
            else if (parent != null && !worldSpace)
            {
                dst.m_LocalPosition = src.m_LocalPosition;
                dst.m_LocalRotation = src.m_LocalRotation;
                dst.m_LocalScale = src.m_LocalScale;
                dst.SetParent(parent, false);
            }
            else
            {
                dst.m_LocalPosition = src.position;
                dst.m_LocalRotation = src.rotation;
                dst.m_LocalScale = parent != null ? src.lossyScale : src.m_LocalScale;
                if (parent != null) dst.SetParent(parent, true);
            }

            clone.SetActive(source.m_ActiveSelf);
            return map[original];
        }

        /// <summary>The hierarchy with new component instances (constructors run, nothing awake yet); the root is inactive.</summary>
        private static GameObject CloneShell(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform.GetType(), false)
            {
                tag = source.tag,
                layer = source.layer,
            };
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component copy = GameObject.CreateComponentInstance(c.GetType());
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.m_Children)
            {
                if (child.m_GameObject.m_Destroyed) continue;
                GameObject childClone = CloneShell(child.m_GameObject, map);
                Transform ct = childClone.transform;
                ct.m_LocalPosition = child.m_LocalPosition;
                ct.m_LocalRotation = child.m_LocalRotation;
                ct.m_LocalScale = child.m_LocalScale;
                ct.AttachRaw(go.transform);
                childClone.m_ActiveSelf = child.m_GameObject.m_ActiveSelf;
            }
            return go;
        }

        private static Object CloneAsset(Object original)
        {
            Type type = original.GetType();
            var copy = (Object)(type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type));
            CopyFields(original, copy, new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance) { [original] = copy });
            copy.name = original.name + "(Clone)";
            if (copy is ScriptableObject so) so.Init();
            return copy;
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = from.GetType(); t != null && t != typeof(object) && !s_coreBases.Contains(t); t = t.BaseType)
            {
                bool standIn = t.Assembly == s_standIn;
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!standIn && !IsUnitySerialized(f)) continue;
                    if (f.IsInitOnly && !standIn) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
                }
            }
        }

        internal static bool IsUnitySerialized(FieldInfo f)
            => (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
               && IsSerializableType(f.FieldType, 0);

        private static bool IsSerializableType(Type t, int depth)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return depth == 0 && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), 1);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return depth == 0 && IsSerializableType(t.GetGenericArguments()[0], 1);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
            if (t.Assembly == s_standIn) return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
            if (t.Namespace != null && t.Namespace.StartsWith("System", StringComparison.Ordinal)) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                // This stub leaves a null field null in the clone, while Unity's serializer keeps
                // no nulls for serializable classes, arrays or lists, so its clone gets a default
                // instance or an empty collection there.
                case null:
                    return null;
                case Object uo:
                    return map.TryGetValue(uo, out Object mapped) ? mapped : uo;
                case string _:
                    return value;
                case Delegate call when call.Target is Object target && map.TryGetValue(target, out Object copy):
                    return Delegate.CreateDelegate(call.GetType(), copy, call.Method); // a persistent call: to the clone's own component
                case Array array:
                {
                    var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                    return copy;
                }
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum) return value;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) list.Add(CopyValue(item, map, depth + 1));
                return list;
            }
            bool deep = type.Assembly == s_standIn
                ? !type.IsValueType && type.IsDefined(typeof(SerializableAttribute), false)
                : type.IsDefined(typeof(SerializableAttribute), false) && !(type.Namespace ?? "").StartsWith("System", StringComparison.Ordinal);
            if (!deep || depth > 10) return value;
            // This stub builds the copy from the value's runtime type, while Unity's serializer
            // works from the field's declared type, so there a derived instance comes back as the
            // declared type.
            object clone = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(value, clone, map, depth + 1);
            return clone;
        }
    }
}
