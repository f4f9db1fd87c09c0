// Stand-in for UnityEngine (Unity is not rebuilt): GameObject, keeping its components and (through its Transform)
// its children; activation runs Awake/OnEnable/OnDisable as Unity does.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_Destroying;
        /// <summary>Kept when a scene is loaded in single mode (Object.DontDestroyOnLoad).</summary>
        internal bool m_KeptOnLoad;
        private string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, null, true) { }

        /// <summary>A Transform subclass among the types becomes the transform (as RectTransform does in Unity).</summary>
        public GameObject(string name, params Type[] components) : this(name, FindTransformType(components), true)
        {
            if (components == null) return;
            foreach (Type t in components)
                if (t != null && !typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        internal GameObject(string name, Type transformType, bool activeSelf)
        {
            this.name = name;
            m_ActiveSelf = activeSelf;
            m_Transform = (Transform)CreateComponentInstance(transformType ?? typeof(Transform));
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            UnityRuntime.Roots.Add(this);
        }

        private static Type FindTransformType(Type[] components)
        {
            if (components == null) return null;
            foreach (Type t in components)
                if (t != null && typeof(Transform).IsAssignableFrom(t)) return t;
            return null;
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is kept as the layer here, unlike Unity, which accepts only layers 0 to 31 and
        /// logs an error otherwise.
        /// </summary>
        public int layer { get; set; }

        public string tag
        {
            get => m_Tag;
            // Any non-empty string is stored as the tag here, unlike Unity, which throws when the
            // tag is not defined in the project's tag list; null or empty falls back to
            // "Untagged".
            set => m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value;
        }

        public bool CompareTag(string tag) => m_Tag == tag;

        public bool activeSelf => m_ActiveSelf;

        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed) return false;
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf || t.m_GameObject.m_Destroying) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_Destroyed || m_ActiveSelf == value) return;
            bool before = activeInHierarchy;
            m_ActiveSelf = value;
            bool after = activeInHierarchy;
            if (before != after) OnActiveInHierarchyChanged(after);
        }

        internal void OnActiveInHierarchyChanged(bool active)
        {
            if (active) ActivateHierarchy(this);
            else DeactivateHierarchy(this);
        }

        /// <summary>Parent first; each MonoBehaviour gets Awake (once) then OnEnable.</summary>
        private static void ActivateHierarchy(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (c.m_Destroyed || c.m_GameObject != go) continue;
                if (c is MonoBehaviour mb) mb.AwakeAndEnable();
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (child.m_Parent == go.m_Transform && child.m_GameObject.m_ActiveSelf) ActivateHierarchy(child.m_GameObject);
            }
        }

        /// <summary>Parent first; OnDisable on enabled MonoBehaviours, and their coroutines stop.</summary>
        private static void DeactivateHierarchy(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_Destroyed || c.m_GameObject != go || !(c is MonoBehaviour mb)) continue;
                mb.UpdateEnabledState();
                mb.StopAllCoroutines();
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                if (child.m_Parent == go.m_Transform && child.m_GameObject.m_ActiveSelf) DeactivateHierarchy(child.m_GameObject);
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component => AddComponent(typeof(T)) as T;

        /// <summary>Required components first; on an active GameObject Awake and OnEnable run now, Start before the next Update.</summary>
        public Component AddComponent(Type componentType)
        {
            if (m_Destroyed) return null;
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type " + componentType);
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(componentType)) return ReplaceTransform(componentType);

            foreach (RequireComponent req in componentType.GetCustomAttributes<RequireComponent>(true))
                foreach (Type r in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (r != null && GetComponent(r) == null)
                    {
                        if (typeof(Transform).IsAssignableFrom(r)) ReplaceTransform(r);
                        else if (!r.IsAbstract) AddComponent(r);
                    }

            Component c = CreateComponentInstance(componentType);
            Attach(c);
            if (c is MonoBehaviour mb && activeInHierarchy) mb.AwakeAndEnable();
            return c;
        }

        internal static Component CreateComponentInstance(Type type) => (Component)Activator.CreateInstance(type, true);

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
            if (c is MonoBehaviour mb) UnityRuntime.Register(mb);
        }

        /// <summary>Adding a Transform subclass (e.g. RectTransform) replaces a plain Transform, keeping place, parent and children.</summary>
        private Component ReplaceTransform(Type type)
        {
            Transform old = m_Transform;
            if (type.IsInstanceOfType(old)) return old;
            if (old.GetType() != typeof(Transform))
            {
                Debug.LogError("Can't add component '" + type.Name + "' to " + name + " because it already has a " + old.GetType().Name);
                return null;
            }
            var nt = (Transform)CreateComponentInstance(type);
            nt.m_GameObject = this;
            nt.m_LocalPosition = old.m_LocalPosition;
            nt.m_LocalRotation = old.m_LocalRotation;
            nt.m_LocalScale = old.m_LocalScale;
            nt.m_Parent = old.m_Parent;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = nt;
            nt.m_Children = old.m_Children;
            foreach (Transform child in nt.m_Children) child.m_Parent = nt;
            old.m_Children = new List<Transform>();
            old.m_Parent = null;
            old.m_Destroyed = true;
            m_Components[m_Components.IndexOf(old)] = nt;
            m_Transform = nt;
            return nt;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
                if (c is T t && !c.m_Destroyed) return t;
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
            return null;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>()
        {
            var result = new List<T>();
            foreach (Component c in m_Components)
                if (c is T t && !c.m_Destroyed) result.Add(t);
            return result.ToArray();
        }

        /// <summary>Depth first, self included; only active GameObjects unless includeInactive.</summary>
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (m_Destroyed) return default;
            if (includeInactive || activeInHierarchy)
            {
                T own = GetComponent<T>();
                if (own != null) return own;
            }
            foreach (Transform child in m_Transform.m_Children)
            {
                T found = child.m_GameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            CollectInChildren(this, includeInactive, result);
            return result.ToArray();
        }

        private static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> result)
        {
            if (go.m_Destroyed) return;
            if (includeInactive || go.activeInHierarchy)
                foreach (Component c in go.m_Components)
                    if (c is T t && !c.m_Destroyed) result.Add(t);
            foreach (Transform child in go.m_Transform.m_Children)
                CollectInChildren(child.m_GameObject, includeInactive, result);
        }

        /// <summary>Self first, then up the parents; only active GameObjects unless includeInactive.</summary>
        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                GameObject go = t.m_GameObject;
                if (!includeInactive && !go.activeInHierarchy) continue;
                T found = go.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
                if (includeInactive || t.m_GameObject.activeInHierarchy) result.AddRange(t.m_GameObject.GetComponents<T>());
            return result.ToArray();
        }

        // ---- finding ----

        /// <summary>An active GameObject by name (or by "a/b" path from a root).</summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (GameObject root in UnityRuntime.Roots)
                {
                    if (root.m_Destroyed || root.name != parts[0]) continue;
                    Transform t = parts.Length > 1 ? root.m_Transform.Find(parts[1]) : root.m_Transform;
                    if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
                }
                return null;
            }
            foreach (GameObject root in UnityRuntime.Roots.ToArray())
            {
                GameObject found = FindActive(root, name);
                if (found != null) return found;
            }
            return null;
        }

        private static GameObject FindActive(GameObject go, string name)
        {
            if (go.m_Destroyed || !go.m_ActiveSelf) return null;
            if (go.name == name) return go;
            foreach (Transform child in go.m_Transform.m_Children)
            {
                GameObject found = FindActive(child.m_GameObject, name);
                if (found != null) return found;
            }
            return null;
        }

        // ---- destruction ----

        /// <summary>OnDisable over the hierarchy (if active), then OnDestroy parent first, then children.</summary>
        internal override void DestroyNow()
        {
            if (m_Destroyed || m_Destroying) return;
            bool wasActive = activeInHierarchy;
            m_Destroying = true;
            if (wasActive) DeactivateHierarchy(this);
            DestroyHierarchy(this);
            Transform parent = m_Transform.m_Parent;
            if (parent != null) parent.m_Children.Remove(m_Transform);
            else UnityRuntime.Roots.Remove(this);
        }

        private static void DestroyHierarchy(GameObject go)
        {
            go.m_Destroying = true;
            foreach (Component c in go.m_Components.ToArray())
                if (!c.m_Destroyed) c.BeforeDestroy();
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                if (!child.m_GameObject.m_Destroyed) DestroyHierarchy(child.m_GameObject);
            foreach (Component c in go.m_Components) c.m_Destroyed = true;
            go.m_Destroyed = true;
        }
    }
}
