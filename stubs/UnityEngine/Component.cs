// Stand-in for UnityEngine (Unity is not rebuilt): Component, Behaviour and MonoBehaviour (messages called by reflection,
// coroutines, Invoke), run by PlayerLoopHost's frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.m_Transform;

        internal override string GetName() => m_GameObject?.name;
        internal override void SetName(string value) { if (m_GameObject != null) m_GameObject.name = value; }

        public string tag
        {
            get => m_GameObject?.tag;
            set => m_GameObject.tag = value;
        }

        public bool CompareTag(string tag) => m_GameObject != null && m_GameObject.CompareTag(tag);

        public T GetComponent<T>() => m_GameObject != null ? m_GameObject.GetComponent<T>() : default;
        public Component GetComponent(Type type) => m_GameObject?.GetComponent(type);
        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }
        public T[] GetComponents<T>() => m_GameObject != null ? m_GameObject.GetComponents<T>() : new T[0];
        public T GetComponentInChildren<T>(bool includeInactive = false)
            => m_GameObject != null ? m_GameObject.GetComponentInChildren<T>(includeInactive) : default;
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
            => m_GameObject != null ? m_GameObject.GetComponentsInChildren<T>(includeInactive) : new T[0];
        public T GetComponentInParent<T>(bool includeInactive = false)
            => m_GameObject != null ? m_GameObject.GetComponentInParent<T>(includeInactive) : default;
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
            => m_GameObject != null ? m_GameObject.GetComponentsInParent<T>(includeInactive) : new T[0];

        /// <summary>Called once when the component (or its GameObject) is destroyed, before it reads as null.</summary>
        internal virtual void BeforeDestroy() { }

        internal override void DestroyNow()
        {
            if (m_Destroyed) return;
            if (this is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            if (this is MonoBehaviour mb && mb.m_EnabledCalled)
            {
                mb.m_EnabledCalled = false;
                UnityRuntime.Send(mb, MessageTable.For(mb.GetType()).OnDisable);
            }
            BeforeDestroy();
            m_GameObject?.m_Components.Remove(this);
            m_Destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb) mb.UpdateEnabledState();
            }
        }

        public bool isActiveAndEnabled => m_Enabled && !m_Destroyed && m_GameObject != null && m_GameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_EnabledCalled;
        internal bool m_StartQueued;
        internal bool m_Started;
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

        internal void AwakeAndEnable()
        {
            if (!m_Awoken)
            {
                m_Awoken = true;
                UnityRuntime.Send(this, MessageTable.For(GetType()).Awake);
            }
            if (!m_Destroyed) UpdateEnabledState();
        }

        /// <summary>OnEnable when enabled on an active GameObject (queuing Start the first time), OnDisable when that stops.</summary>
        internal void UpdateEnabledState()
        {
            bool should = m_Enabled && m_Awoken && !m_Destroyed && m_GameObject != null && m_GameObject.activeInHierarchy;
            if (should == m_EnabledCalled) return;
            m_EnabledCalled = should;
            MessageTable table = MessageTable.For(GetType());
            if (should)
            {
                if (!m_StartQueued)
                {
                    m_StartQueued = true;
                    UnityRuntime.PendingStart.Add(this);
                }
                UnityRuntime.Send(this, table.OnEnable);
            }
            else
            {
                UnityRuntime.Send(this, table.OnDisable);
            }
        }

        internal override void BeforeDestroy()
        {
            if (m_Awoken) UnityRuntime.Send(this, MessageTable.For(GetType()).OnDestroy);
            StopAllCoroutines();
            CancelInvoke();
        }

        // ---- coroutines ----

        /// <summary>Runs the routine now up to its first yield; it then resumes with the frames.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (m_Destroyed || m_GameObject == null || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            m_Coroutines.Add(c);
            UnityRuntime.Coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.m_Owner == this) routine.Stop();
        }

        public void StopCoroutine(IEnumerator routine)
        {
            if (routine == null) return;
            foreach (Coroutine c in m_Coroutines.ToArray())
                if (ReferenceEquals(c.m_Root, routine)) c.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in m_Coroutines.ToArray()) c.Stop();
            m_Coroutines.Clear();
        }

        // ---- Invoke ----

        /// <summary>Calls the method (any access, no parameters) after time seconds of game time.</summary>
        public void Invoke(string methodName, float time) => AddInvoke(methodName, time, -1f);

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            if (repeatRate <= 0.00001f && repeatRate != 0f)
                throw new UnityException("Invoke repeat rate has to be larger than 0.00001F");
            AddInvoke(methodName, time, repeatRate);
        }

        private void AddInvoke(string methodName, float time, float repeatRate)
        {
            MethodInfo m = MessageTable.FindMethod(GetType(), methodName, Type.EmptyTypes);
            if (m == null)
            {
                Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            UnityRuntime.Invokes.Add(new InvokeCall(this, methodName, m, Time.s_time + Math.Max(0f, time), repeatRate));
        }

        public void CancelInvoke()
        {
            foreach (InvokeCall call in UnityRuntime.Invokes)
                if (call.Owner == (object)this) call.Cancelled = true;
        }

        public void CancelInvoke(string methodName)
        {
            foreach (InvokeCall call in UnityRuntime.Invokes)
                if (call.Owner == (object)this && call.Name == methodName) call.Cancelled = true;
        }

        public bool IsInvoking()
        {
            foreach (InvokeCall call in UnityRuntime.Invokes)
                if (call.Owner == (object)this && !call.Cancelled) return true;
            return false;
        }

        public bool IsInvoking(string methodName)
        {
            foreach (InvokeCall call in UnityRuntime.Invokes)
                if (call.Owner == (object)this && !call.Cancelled && call.Name == methodName) return true;
            return false;
        }
    }

    public class UnityException : SystemException
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
        public UnityException(string message, Exception innerException) : base(message, innerException) { }
    }
}
