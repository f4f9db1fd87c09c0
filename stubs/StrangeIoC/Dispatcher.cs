// Stand-in for StrangeIoC (not served by any registry): the event dispatcher (strange.extensions.dispatcher.eventdispatcher.*)
// and the listener namespace (strange.extensions.listener.api), which src/ imports but barely calls.
using System;
using System.Collections.Generic;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace strange.extensions.dispatcher.eventdispatcher.api
{
    public interface IEvent
    {
        object type { get; set; }
        object target { get; set; }
        object data { get; set; }
    }

    public interface IEventDispatcher
    {
        void Dispatch(object eventType);
        void Dispatch(object eventType, object data);
        void AddListener(object evt, Action callback);
        void AddListener(object evt, Action<IEvent> callback);
        void RemoveListener(object evt, Action callback);
        void RemoveListener(object evt, Action<IEvent> callback);
        bool HasListener(object evt);
    }
}

namespace strange.extensions.dispatcher.eventdispatcher.impl
{
    public class TmEvent : IEvent
    {
        public object type { get; set; }
        public object target { get; set; }
        public object data { get; set; }
    }

    /// <summary>Calls the listeners of an event type in the order they were added.</summary>
    public class EventDispatcher : IEventDispatcher
    {
        private readonly Dictionary<object, List<Delegate>> _listeners = new Dictionary<object, List<Delegate>>();

        public void Dispatch(object eventType) => Dispatch(eventType, null);

        public void Dispatch(object eventType, object data)
        {
            var evt = eventType as IEvent ?? new TmEvent { type = eventType, target = this, data = data };
            if (!_listeners.TryGetValue(evt.type, out var list)) return;
            foreach (var d in list.ToArray())
            {
                if (d is Action a) a();
                else ((Action<IEvent>)d)(evt);
            }
        }

        public void AddListener(object evt, Action callback) => Add(evt, callback);
        public void AddListener(object evt, Action<IEvent> callback) => Add(evt, callback);
        public void RemoveListener(object evt, Action callback) => Remove(evt, callback);
        public void RemoveListener(object evt, Action<IEvent> callback) => Remove(evt, callback);
        public bool HasListener(object evt) => _listeners.TryGetValue(evt, out var list) && list.Count > 0;

        private void Add(object evt, Delegate callback)
        {
            if (!_listeners.TryGetValue(evt, out var list)) _listeners[evt] = list = new List<Delegate>();
            if (!list.Contains(callback)) list.Add(callback);
        }

        private void Remove(object evt, Delegate callback)
        {
            if (_listeners.TryGetValue(evt, out var list)) list.Remove(callback);
        }
    }
}

namespace strange.extensions.listener.api
{
    /// <summary>Marker of the listener extension (src/ imports the namespace only).</summary>
    public interface IListener
    {
    }
}
