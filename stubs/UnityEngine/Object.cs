// Stand-in for UnityEngine (Unity is not rebuilt): Object, with Unity's null semantics (a destroyed object == null),
// deferred Destroy, DestroyImmediate, Instantiate (clones a GameObject hierarchy) and FindObject(s)OfType.
using System;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
    public class Object
    {
        private static int s_lastInstanceId;

        private readonly int m_InstanceID = Interlocked.Decrement(ref s_lastInstanceId);
        private string m_Name;
        internal bool m_Destroyed;
        internal bool m_DestroyQueued;

        public string name
        {
            get => GetName();
            set => SetName(value);
        }

        internal virtual string GetName() => m_Name;
        internal virtual void SetName(string value) => m_Name = value;

        public int GetInstanceID() => m_InstanceID;

        public override int GetHashCode() => m_InstanceID;

        public override bool Equals(object other)
        {
            Object rhs = other as Object;
            if (rhs is null && other != null) return false;
            return CompareBaseObjects(this, rhs);
        }

        public override string ToString() => (name ?? "") + " (" + GetType().FullName + ")";

        private static bool IsAlive(Object o) => !(o is null) && !o.m_Destroyed;

        private static bool CompareBaseObjects(Object lhs, Object rhs)
        {
            bool lhsNull = !IsAlive(lhs), rhsNull = !IsAlive(rhs);
            if (lhsNull || rhsNull) return lhsNull && rhsNull;
            return ReferenceEquals(lhs, rhs);
        }

        public static implicit operator bool(Object exists) => IsAlive(exists);
        public static bool operator ==(Object x, Object y) => CompareBaseObjects(x, y);
        public static bool operator !=(Object x, Object y) => !CompareBaseObjects(x, y);

        // ---- destruction ----

        /// <summary>Destroyed at the end of the current frame (or of the next frame, when called between frames), or after t seconds of game time.</summary>
        public static void Destroy(Object obj, float t)
        {
            if (!IsAlive(obj)) return;
            UnityRuntime.QueueDestroy(obj, t);
        }

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        /// <summary>Unity's old name for Destroy.</summary>
        public static void DestroyObject(Object obj, float t = 0f) => Destroy(obj, t);

        /// <summary>
        /// This stub ignores allowDestroyingAssets and destroys any live object, while Unity
        /// refuses to destroy an asset unless it is true and logs an error instead.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (!IsAlive(obj)) return;
            obj.DestroyNow();
        }

        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);

        /// <summary>A root object (or a component of one) is kept when a scene is loaded in single mode; any other, not.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // This stub silently ignores a target that has a parent, while Unity logs a warning
            // that DontDestroyOnLoad only works for root GameObjects.
            if (go != null && go.transform.parent == null) go.m_KeptOnLoad = true;
        }

        internal virtual void DestroyNow() => m_Destroyed = true;

        // ---- finding ----

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = FindObjectsOfType(typeof(T));
            var result = new T[found.Length];
            for (int i = 0; i < found.Length; i++) result[i] = (T)found[i];
            return result;
        }

        public static Object FindObjectOfType(Type type)
        {
            var all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>Active GameObjects and their components (of active GameObjects), as Unity.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            var result = new List<Object>();
            foreach (GameObject root in UnityRuntime.Roots.ToArray())
                Collect(root, type, result);
            return result.ToArray();
        }

        private static void Collect(GameObject go, Type type, List<Object> result)
        {
            if (go.m_Destroyed || !go.activeInHierarchy) return;
            if (type.IsInstanceOfType(go)) result.Add(go);
            foreach (Component c in go.m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) result.Add(c);
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                Collect(child.m_GameObject, type, result);
        }

        // ---- instantiation ----

        public static Object Instantiate(Object original) => ObjectCloner.Clone(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent) => ObjectCloner.Clone(original, parent, false, null, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
            => ObjectCloner.Clone(original, parent, instantiateInWorldSpace, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
            => ObjectCloner.Clone(original, null, true, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
            => ObjectCloner.Clone(original, parent, true, position, rotation);

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
            => (T)Instantiate((Object)original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)Instantiate((Object)original, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => (T)Instantiate((Object)original, position, rotation, parent);
    }
}
