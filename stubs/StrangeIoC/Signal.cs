// Stand-in for StrangeIoC (not served by any registry): signals (strange.extensions.signal.*).
// Listeners run in the order they were added; AddOnce listeners run once; adding a delegate twice adds it once;
// a dispatch runs over a copy of the listeners, so listeners may add or remove listeners meanwhile.
using System;
using System.Collections.Generic;
using strange.extensions.signal.api;

namespace strange.extensions.signal.api
{
    /// <summary>What every signal can do without knowing its argument types (used by the command binder).</summary>
    public interface IBaseSignal
    {
        void Dispatch(object[] args);
        void AddListener(Action<IBaseSignal, object[]> callback);
        void AddOnce(Action<IBaseSignal, object[]> callback);
        void RemoveListener(Action<IBaseSignal, object[]> callback);
        List<Type> GetTypes();
    }
}

namespace strange.extensions.signal.impl
{
    public class BaseSignal : IBaseSignal
    {
        private sealed class Entry
        {
            public Delegate Key;
            public bool Once;
            public bool Base;
            public Action<object[]> Invoke;
        }

        private readonly List<Entry> _entries = new List<Entry>();

        protected void Add(Delegate key, bool once, Action<object[]> invoke) => Add(key, once, invoke, false);

        private void Add(Delegate key, bool once, Action<object[]> invoke, bool isBase)
        {
            if (key == null) return;
            foreach (var e in _entries)
                if (e.Once == once && e.Key.Equals(key)) return;
            _entries.Add(new Entry { Key = key, Once = once, Base = isBase, Invoke = invoke });
        }

        /// <summary>Removes the delegate (regular and once).</summary>
        protected void Remove(Delegate key)
        {
            if (key == null) return;
            _entries.RemoveAll(e => e.Key.Equals(key));
        }

        /// <summary>Removes the typed listeners (those of AddListener/AddOnce with the signal's own delegate types);
        /// the IBaseSignal listeners (the command binder's) stay.</summary>
        protected void RemoveTyped(bool onlyOnce)
        {
            _entries.RemoveAll(e => !e.Base && (!onlyOnce || e.Once));
        }

        /// <summary>Calls every listener with the arguments.</summary>
        protected void Fire(object[] args)
        {
            if (_entries.Count == 0) return;
            var copy = _entries.ToArray();
            _entries.RemoveAll(e => e.Once);
            // All listeners run in the order they were added, typed and IBaseSignal ones mixed. In
            // StrangeIoC, a typed Dispatch runs the typed listeners before the IBaseSignal ones.
            foreach (var e in copy) e.Invoke(args);
        }

        protected static T Arg<T>(object[] args, int index) =>
            args != null && index < args.Length && args[index] != null ? (T)args[index] : default(T);

        /// <summary>
        /// In this stub, Dispatch(object[]) also reaches the typed listeners, and missing or null
        /// arguments become default values through Arg. In StrangeIoC, Dispatch(object[]) calls
        /// only the IBaseSignal listeners.
        /// </summary>
        public virtual void Dispatch(object[] args) => Fire(args ?? Array.Empty<object>());

        public void AddListener(Action<IBaseSignal, object[]> callback) => Add(callback, false, a => callback(this, a), true);
        public void AddOnce(Action<IBaseSignal, object[]> callback) => Add(callback, true, a => callback(this, a), true);
        public void RemoveListener(Action<IBaseSignal, object[]> callback) => Remove(callback);

        public virtual List<Type> GetTypes() => new List<Type>();
    }

    public class Signal : BaseSignal
    {
        public void AddListener(Action callback) => Add(callback, false, a => callback());
        public void AddOnce(Action callback) => Add(callback, true, a => callback());
        public void RemoveListener(Action callback) => Remove(callback);
        public void RemoveAllListeners() => RemoveTyped(false);
        public void RemoveAllOnceListeners() => RemoveTyped(true);
        public void Dispatch() => Fire(Array.Empty<object>());
    }

    public class Signal<T> : BaseSignal
    {
        public void AddListener(Action<T> callback) => Add(callback, false, a => callback(Arg<T>(a, 0)));
        public void AddOnce(Action<T> callback) => Add(callback, true, a => callback(Arg<T>(a, 0)));
        public void RemoveListener(Action<T> callback) => Remove(callback);
        public void RemoveAllListeners() => RemoveTyped(false);
        public void RemoveAllOnceListeners() => RemoveTyped(true);
        public void Dispatch(T type1) => Fire(new object[] { type1 });
        public override List<Type> GetTypes() => new List<Type> { typeof(T) };
    }

    public class Signal<T, U> : BaseSignal
    {
        public void AddListener(Action<T, U> callback) => Add(callback, false, a => callback(Arg<T>(a, 0), Arg<U>(a, 1)));
        public void AddOnce(Action<T, U> callback) => Add(callback, true, a => callback(Arg<T>(a, 0), Arg<U>(a, 1)));
        public void RemoveListener(Action<T, U> callback) => Remove(callback);
        public void RemoveAllListeners() => RemoveTyped(false);
        public void RemoveAllOnceListeners() => RemoveTyped(true);
        public void Dispatch(T type1, U type2) => Fire(new object[] { type1, type2 });
        public override List<Type> GetTypes() => new List<Type> { typeof(T), typeof(U) };
    }

    public class Signal<T, U, V> : BaseSignal
    {
        public void AddListener(Action<T, U, V> callback) => Add(callback, false, a => callback(Arg<T>(a, 0), Arg<U>(a, 1), Arg<V>(a, 2)));
        public void AddOnce(Action<T, U, V> callback) => Add(callback, true, a => callback(Arg<T>(a, 0), Arg<U>(a, 1), Arg<V>(a, 2)));
        public void RemoveListener(Action<T, U, V> callback) => Remove(callback);
        public void RemoveAllListeners() => RemoveTyped(false);
        public void RemoveAllOnceListeners() => RemoveTyped(true);
        public void Dispatch(T type1, U type2, V type3) => Fire(new object[] { type1, type2, type3 });
        public override List<Type> GetTypes() => new List<Type> { typeof(T), typeof(U), typeof(V) };
    }

    public class Signal<T, U, V, W> : BaseSignal
    {
        public void AddListener(Action<T, U, V, W> callback) => Add(callback, false, a => callback(Arg<T>(a, 0), Arg<U>(a, 1), Arg<V>(a, 2), Arg<W>(a, 3)));
        public void AddOnce(Action<T, U, V, W> callback) => Add(callback, true, a => callback(Arg<T>(a, 0), Arg<U>(a, 1), Arg<V>(a, 2), Arg<W>(a, 3)));
        public void RemoveListener(Action<T, U, V, W> callback) => Remove(callback);
        public void RemoveAllListeners() => RemoveTyped(false);
        public void RemoveAllOnceListeners() => RemoveTyped(true);
        public void Dispatch(T type1, U type2, V type3, W type4) => Fire(new object[] { type1, type2, type3, type4 });
        public override List<Type> GetTypes() => new List<Type> { typeof(T), typeof(U), typeof(V), typeof(W) };
    }
}
