// Stand-in for UnityEngine (Unity is not rebuilt): the player loop, which belongs to the stand-in. Not Unity API: the host
// program and the tests call PlayerLoopHost to run frames (Start, Update, coroutines, Invoke, LateUpdate, end of frame, Destroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class PlayerLoopHost
    {
        /// <summary>Set by Application.Quit(); Run stops on it; Reset clears it.</summary>
        public static bool QuitRequested { get; set; }

        /// <summary>The last URL given to Application.OpenURL.</summary>
        public static string LastOpenedUrl { get; set; }

        /// <summary>
        /// One frame: Time advances (deltaTime × timeScale), then (on the first frame) sceneLoaded of the first scene, pending
        /// Start calls, Update, coroutines (null, WaitForSeconds, custom instructions, async operations), due Invoke calls,
        /// LateUpdate, WaitForEndOfFrame coroutines, and last the objects destroyed during the frame go (OnDisable, OnDestroy).
        /// Exceptions are logged and the frame goes on.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            if (UnityRuntime.InFrame) throw new InvalidOperationException("PlayerLoopHost.Frame called from inside a frame");
            Time.BeginFrame(Math.Max(0f, deltaTime));
            UnityRuntime.InFrame = true;
            try
            {
                SceneManagement.SceneManager.LoadPendingFirstScene();
                SceneManagement.SceneManager.RaiseFirstSceneLoaded();
                UnityRuntime.RunStarts();
                UnityRuntime.RunUpdates(UnityRuntime.Updaters, t => t.Update);
                UnityRuntime.RunCoroutines(false);
                UnityRuntime.RunInvokes();
                UnityRuntime.RunUpdates(UnityRuntime.LateUpdaters, t => t.LateUpdate);
                UnityRuntime.InEndOfFrame = true;
                UnityRuntime.RunCoroutines(true);
                UnityRuntime.RunDestroys();
            }
            finally
            {
                UnityRuntime.InEndOfFrame = false;
                UnityRuntime.InFrame = false;
            }
        }

        /// <summary>The host loads the first scene: <paramref name="build"/> creates its objects now, and again when the game
        /// loads that scene in single mode (SceneManager.LoadScene), once the scene's objects have gone.</summary>
        public static void LoadFirstScene(Action build)
        {
            SceneManagement.SceneManager.s_buildFirstScene = build;
            build();
        }

        /// <summary>Frames paced in real time (sleeping between them) for that many seconds, or until Application.Quit().</summary>
        public static void Run(float seconds, float framesPerSecond = 30f)
        {
            var clock = Stopwatch.StartNew();
            double frameSeconds = 1.0 / Math.Max(1f, framesPerSecond);
            double last = 0, next = 0;
            while (!QuitRequested && clock.Elapsed.TotalSeconds < seconds)
            {
                double now = clock.Elapsed.TotalSeconds;
                Frame((float)(now - last));
                last = now;
                next += frameSeconds;
                double wait = next - clock.Elapsed.TotalSeconds;
                if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
            }
        }

        /// <summary>Frames with the real elapsed deltaTime (about 2 ms apart, so that async I/O progresses) until the condition,
        /// checked after each frame, holds. False on timeout.</summary>
        public static bool RunUntil(Func<bool> condition, float timeoutSeconds = 30f)
        {
            var clock = Stopwatch.StartNew();
            double last = 0;
            while (true)
            {
                double now = clock.Elapsed.TotalSeconds;
                Frame((float)Math.Max(now - last, 0.0001));
                last = now;
                if (condition()) return true;
                if (clock.Elapsed.TotalSeconds >= timeoutSeconds) return false;
                Thread.Sleep(2);
            }
        }

        /// <summary>Frames of at most `step` seconds until `seconds` (unscaled) have passed, without sleeping.</summary>
        public static void Advance(float seconds, float step = 0.1f)
        {
            if (step <= 0f) throw new ArgumentOutOfRangeException(nameof(step));
            double remaining = seconds;
            while (remaining > 1e-6)
            {
                float dt = (float)Math.Min(step, remaining);
                Frame(dt);
                remaining -= dt;
            }
        }

        /// <summary>
        /// Destroys every live object now (OnDisable/OnDestroy run), drops pending starts, coroutines, invokes and pending
        /// destroys, the Resources cache, PlayerPrefs, the files in Application.persistentDataPath and the SceneManager's
        /// listeners and first scene (the next frame raises the first scene's sceneLoaded again), and sets Time and Input back to 0.
        /// </summary>
        public static void Reset()
        {
            for (int pass = 0; pass < 10 && UnityRuntime.Roots.Count > 0; pass++)
                foreach (GameObject root in UnityRuntime.Roots.ToArray())
                {
                    try { Object.DestroyImmediate(root); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            UnityRuntime.Roots.Clear();
            foreach (Coroutine c in UnityRuntime.Coroutines) c.m_Stopped = true;
            UnityRuntime.Coroutines.Clear();
            UnityRuntime.PendingStart.Clear();
            UnityRuntime.Updaters.Clear();
            UnityRuntime.LateUpdaters.Clear();
            UnityRuntime.Invokes.Clear();
            UnityRuntime.DestroyQueue.Clear();
            UnityRuntime.DelayedDestroys.Clear();
            Resources.ClearCache();
            PlayerPrefs.DeleteAll();
            Application.ClearPersistentData();
            Time.Reset();
            Input.Reset();
            SceneManagement.SceneManager.Reset();
            QuitRequested = false;
            LastOpenedUrl = null;
        }

        /// <summary>OnApplicationPause(paused) to every active, enabled MonoBehaviour.</summary>
        public static void SendApplicationPause(bool paused) => UnityRuntime.Broadcast(t => t.OnApplicationPause, paused);

        /// <summary>OnApplicationFocus(focused) to every active, enabled MonoBehaviour.</summary>
        public static void SendApplicationFocus(bool focused) => UnityRuntime.Broadcast(t => t.OnApplicationFocus, focused);

        /// <summary>OnApplicationQuit() to every active, enabled MonoBehaviour.</summary>
        public static void SendApplicationQuit() => UnityRuntime.Broadcast(t => t.OnApplicationQuit, null);
    }

    internal sealed class InvokeCall
    {
        public readonly MonoBehaviour Owner;
        public readonly string Name;
        public readonly MethodInfo Method;
        public readonly float Rate;
        public double Due;
        public bool Cancelled;

        public InvokeCall(MonoBehaviour owner, string name, MethodInfo method, double due, float rate)
        {
            Owner = owner; Name = name; Method = method; Due = due; Rate = rate;
        }
    }

    /// <summary>The message methods of a script type, found once by reflection: any access, declared on the type or a base
    /// (the most derived declaration wins; a virtual one dispatches to its override).</summary>
    internal sealed class MessageTable
    {
        private static readonly ConcurrentDictionary<Type, MessageTable> s_tables = new ConcurrentDictionary<Type, MessageTable>();
        private static readonly Type[] s_bool = { typeof(bool) };

        public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy;
        public MethodInfo OnApplicationPause, OnApplicationFocus, OnApplicationQuit;

        public static MessageTable For(Type type) => s_tables.GetOrAdd(type, t => new MessageTable
        {
            Awake = FindMethod(t, "Awake", Type.EmptyTypes),
            OnEnable = FindMethod(t, "OnEnable", Type.EmptyTypes),
            Start = FindMethod(t, "Start", Type.EmptyTypes),
            Update = FindMethod(t, "Update", Type.EmptyTypes),
            LateUpdate = FindMethod(t, "LateUpdate", Type.EmptyTypes),
            OnDisable = FindMethod(t, "OnDisable", Type.EmptyTypes),
            OnDestroy = FindMethod(t, "OnDestroy", Type.EmptyTypes),
            OnApplicationPause = FindMethod(t, "OnApplicationPause", s_bool),
            OnApplicationFocus = FindMethod(t, "OnApplicationFocus", s_bool),
            OnApplicationQuit = FindMethod(t, "OnApplicationQuit", Type.EmptyTypes),
        });

        public static MethodInfo FindMethod(Type type, string name, Type[] parameters)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition || m.IsAbstract) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length != parameters.Length) continue;
                    bool match = true;
                    for (int i = 0; i < ps.Length && match; i++) match = ps[i].ParameterType == parameters[i];
                    if (match) return m;
                }
            return null;
        }
    }

    /// <summary>The stand-in's state: live roots, scripts to start/update, coroutines, invokes, pending destroys.</summary>
    internal static class UnityRuntime
    {
        internal static readonly List<GameObject> Roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> PendingStart = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> Updaters = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> LateUpdaters = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<InvokeCall> Invokes = new List<InvokeCall>();
        internal static readonly List<Object> DestroyQueue = new List<Object>();
        internal static readonly List<(Object obj, double due)> DelayedDestroys = new List<(Object, double)>();
        internal static bool InFrame;
        internal static bool InEndOfFrame;

        private static readonly object[] s_noArgs = new object[0];

        internal static void Register(MonoBehaviour mb)
        {
            MessageTable table = MessageTable.For(mb.GetType());
            if (table.Update != null) Updaters.Add(mb);
            if (table.LateUpdate != null) LateUpdaters.Add(mb);
        }

        /// <summary>Calls a message; an exception is logged (Debug.LogException) and swallowed, as Unity does.</summary>
        internal static object Send(Object target, MethodInfo method, object arg = null, bool hasArg = false)
        {
            if (method == null) return null;
            try
            {
                return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, hasArg ? new[] { arg } : s_noArgs, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e, target);
                return null;
            }
        }

        internal static void RunStarts()
        {
            int n = PendingStart.Count;
            for (int i = 0; i < n; i++)
            {
                MonoBehaviour mb = PendingStart[i];
                if (mb == null) continue;
                if (mb.m_Destroyed) { PendingStart[i] = null; continue; }
                if (!mb.m_EnabledCalled || mb.m_Started) continue;
                PendingStart[i] = null;
                mb.m_Started = true;
                if (Send(mb, MessageTable.For(mb.GetType()).Start) is IEnumerator routine && !mb.m_Destroyed
                    && mb.gameObject.activeInHierarchy)
                    mb.StartCoroutine(routine);
            }
            PendingStart.RemoveAll(mb => mb == null);
        }

        internal static void RunUpdates(List<MonoBehaviour> list, Func<MessageTable, MethodInfo> message)
        {
            int n = list.Count;
            for (int i = 0; i < n; i++)
            {
                MonoBehaviour mb = list[i];
                if (mb.m_Destroyed || !mb.m_Started || !mb.m_EnabledCalled) continue;
                Send(mb, message(MessageTable.For(mb.GetType())));
            }
            list.RemoveAll(mb => mb.m_Destroyed);
        }

        internal static void RunCoroutines(bool endOfFrame)
        {
            int n = Coroutines.Count;
            for (int i = 0; i < n; i++)
            {
                Coroutine c = Coroutines[i];
                if (c.IsReady(endOfFrame)) c.Step();
            }
            Coroutines.RemoveAll(c => c.Finished);
        }

        internal static void RunInvokes()
        {
            int n = Invokes.Count;
            for (int i = 0; i < n; i++)
            {
                InvokeCall call = Invokes[i];
                if (call.Cancelled) continue;
                if (call.Owner.m_Destroyed) { call.Cancelled = true; continue; }
                if (Time.s_time < call.Due - 1e-6) continue;
                if (call.Rate > 0f) call.Due += call.Rate;
                else call.Cancelled = true;
                Send(call.Owner, call.Method);
            }
            Invokes.RemoveAll(c => c.Cancelled);
        }

        internal static void QueueDestroy(Object obj, float t)
        {
            if (t > 0f)
            {
                DelayedDestroys.Add((obj, Time.s_time + t));
                return;
            }
            if (obj.m_DestroyQueued) return;
            obj.m_DestroyQueued = true;
            DestroyQueue.Add(obj);
        }

        internal static void RunDestroys()
        {
            if (DelayedDestroys.Count > 0)
            {
                foreach (var (obj, due) in DelayedDestroys.ToArray())
                    if (Time.s_time >= due - 1e-6) QueueDestroy(obj, 0f);
                DelayedDestroys.RemoveAll(d => Time.s_time >= d.due - 1e-6);
            }
            for (int i = 0; i < DestroyQueue.Count; i++)
            {
                Object obj = DestroyQueue[i];
                if (obj.m_Destroyed) continue;
                try { obj.DestroyNow(); }
                catch (Exception e) { Debug.LogException(e); }
            }
            DestroyQueue.Clear();
        }

        internal static void Broadcast(Func<MessageTable, MethodInfo> message, object arg)
        {
            foreach (GameObject root in Roots.ToArray())
                foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>())
                    if (!mb.m_Destroyed && mb.m_EnabledCalled)
                        Send(mb, message(MessageTable.For(mb.GetType())), arg, arg != null);
        }
    }
}
