using System;

namespace Assets.LanraRa.ServerCommunication.Models
{
    /// <summary>
    /// A request parameter whose value is taken when the request is sent, not when it is queued: a request may wait
    /// in the queue behind the one that gives the value (e.g. the id of a building the server has not built yet).
    /// </summary>
    public class LazyParameter<T>
    {
        private readonly Func<T> _getValue;
        private readonly T _value;

        public LazyParameter(T value)
        {
            _value = value;
        }

        public LazyParameter(Func<T> getValue)
        {
            _getValue = getValue;
        }

        /// <summary>The value now (a getter is asked each time).</summary>
        public T Value
        {
            get { return _getValue != null ? _getValue() : _value; }
        }

        public override string ToString()
        {
            var value = Value;
            return value == null ? string.Empty : value.ToString();
        }
    }
}
