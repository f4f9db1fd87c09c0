// Stand-in for UnityEngine (Unity is not rebuilt): coroutines and the yield instructions, resumed by PlayerLoopHost's frames.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    /// <summary>A running coroutine. Nested IEnumerators run inside it; yielding a Coroutine waits until that one ends.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        private enum Wait { None, NextFrame, GameTime, EndOfFrame, AsyncOperation, Coroutine }

        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Root;
        private readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        private Wait m_Wait;
        private int m_WaitFrame;
        private double m_WaitTime;
        private AsyncOperation m_WaitOperation;
        private List<Coroutine> m_Waiters;
        private bool m_Stepping;
        internal bool m_Done;
        internal bool m_Stopped;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Root = routine;
            m_Stack.Push(routine);
        }

        internal bool Finished => m_Done || m_Stopped;

        internal void Stop()
        {
            if (Finished) return;
            m_Stopped = true;
            m_Owner.m_Coroutines.Remove(this);
        }

        internal bool IsReady(bool endOfFrame)
        {
            if (Finished) return false;
            switch (m_Wait)
            {
                case Wait.NextFrame: return !endOfFrame && Time.frameCount >= m_WaitFrame;
                case Wait.GameTime: return !endOfFrame && Time.frameCount > m_WaitFrame && Time.s_time >= m_WaitTime - 1e-6;
                case Wait.AsyncOperation: return !endOfFrame && Time.frameCount > m_WaitFrame && m_WaitOperation.isDone;
                case Wait.EndOfFrame: return endOfFrame && Time.frameCount >= m_WaitFrame;
                default: return false;
            }
        }

        /// <summary>Advances to the next yield (continuing parents whose nested routine ended) and records what it waits for.</summary>
        internal void Step()
        {
            if (m_Stepping || Finished) return;
            m_Stepping = true;
            m_Wait = Wait.None;
            try
            {
                while (!m_Stopped)
                {
                    if (m_Stack.Count == 0)
                    {
                        Complete();
                        return;
                    }
                    IEnumerator top = m_Stack.Peek();
                    bool moved;
                    try
                    {
                        moved = top.MoveNext();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                        Stop();
                        return;
                    }
                    if (m_Stopped) return;
                    if (!moved)
                    {
                        m_Stack.Pop();
                        continue;
                    }
                    switch (top.Current)
                    {
                        case null:
                            WaitFrames(Wait.NextFrame, Time.frameCount + 1);
                            return;
                        case IEnumerator nested: // CustomYieldInstruction too: MoveNext is keepWaiting
                            m_Stack.Push(nested);
                            continue;
                        case Coroutine other:
                            if (other.m_Done) continue;
                            m_Wait = Wait.Coroutine; // a stopped coroutine never resumes its waiters, as in Unity
                            (other.m_Waiters ??= new List<Coroutine>()).Add(this);
                            return;
                        case WaitForSeconds seconds:
                            WaitFrames(Wait.GameTime, Time.frameCount);
                            m_WaitTime = Time.s_time + seconds.m_Seconds;
                            return;
                        case WaitForEndOfFrame _:
                            WaitFrames(Wait.EndOfFrame,
                                UnityRuntime.InFrame && !UnityRuntime.InEndOfFrame ? Time.frameCount : Time.frameCount + 1);
                            return;
                        case AsyncOperation operation:
                            WaitFrames(Wait.AsyncOperation, Time.frameCount);
                            m_WaitOperation = operation;
                            return;
                        default: // WaitForFixedUpdate and anything else: the next frame
                            WaitFrames(Wait.NextFrame, Time.frameCount + 1);
                            return;
                    }
                }
            }
            finally
            {
                m_Stepping = false;
            }
        }

        private void WaitFrames(Wait wait, int frame)
        {
            m_Wait = wait;
            m_WaitFrame = frame;
        }

        private void Complete()
        {
            m_Done = true;
            m_Owner.m_Coroutines.Remove(this);
            if (m_Waiters == null) return;
            foreach (Coroutine waiter in m_Waiters)
                if (!waiter.Finished && waiter.m_Wait == Wait.Coroutine) waiter.Step();
        }
    }

    /// <summary>Waits that many seconds of game time (Time.time, scaled).</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    /// <summary>Resumes after LateUpdate of the same frame (of the next frame when yielded between frames).</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>No physics here: resumes the next frame.</summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    /// <summary>Keeps the coroutine waiting (checked now, then once a frame) while keepWaiting is true.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => !m_Predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => m_Predicate();
    }

    /// <summary>Waits that many real seconds (Time.realtimeSinceStartup, wall clock).</summary>
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private float m_WaitUntilTime = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }

        public override bool keepWaiting
        {
            get
            {
                if (m_WaitUntilTime < 0f) m_WaitUntilTime = Time.realtimeSinceStartup + waitTime;
                bool wait = Time.realtimeSinceStartup < m_WaitUntilTime;
                if (!wait) m_WaitUntilTime = -1f;
                return wait;
            }
        }

        public override void Reset() => m_WaitUntilTime = -1f;
    }

    /// <summary>
    /// An operation that a coroutine can yield: it resumes once isDone. Subclasses that finish later override isDone
    /// (and progress) and call InvokeCompletionEvent() once when they finish.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        private Action<AsyncOperation> m_Completed;
        private bool m_CompletedRaised;
        private readonly bool m_DoneAtOnce;

        public AsyncOperation() { }

        internal AsyncOperation(bool done)
        {
            m_DoneAtOnce = done;
            m_CompletedRaised = done;
        }

        public virtual bool isDone => m_DoneAtOnce;
        public virtual float progress => isDone ? 1f : 0f;

        /// <summary>A handler added after completion is called at once, as in Unity.</summary>
        public event Action<AsyncOperation> completed
        {
            add
            {
                if (m_CompletedRaised) value?.Invoke(this);
                else m_Completed += value;
            }
            remove => m_Completed -= value;
        }

        protected void InvokeCompletionEvent()
        {
            if (m_CompletedRaised) return;
            m_CompletedRaised = true;
            Action<AsyncOperation> handler = m_Completed;
            m_Completed = null;
            handler?.Invoke(this);
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        /// <summary>
        /// The request is done from the start here, with its asset already set, whereas a request
        /// from Unity's Resources.LoadAsync finishes loading over later frames.
        /// </summary>
        internal ResourceRequest(Object asset) : base(true) { this.asset = asset; }
        public Object asset { get; }
    }
}
