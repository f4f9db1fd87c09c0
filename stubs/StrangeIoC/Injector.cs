// Stand-in for StrangeIoC (not served by any registry): the injection binder (strange.extensions.injector.*):
// Bind/To/ToSingleton/ToValue/ToName, GetInstance, and [Inject]/[PostConstruct] injection by reflection.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using strange.framework.api;

namespace strange.extensions.injector.api
{
    /// <summary>Fills the [Inject] members of an object and calls its [PostConstruct] methods.</summary>
    public interface IInjector
    {
        object Inject(object target);
    }

    /// <summary>One binding: key types (under an optional name) to a type, a singleton or a value.</summary>
    public interface IInjectionBinding : IBinding
    {
        /// <summary>Binds one more key type to the same binding (one singleton for all keys).</summary>
        IInjectionBinding Bind<T>();
        IInjectionBinding Bind(Type key);
        IInjectionBinding To<T>();
        IInjectionBinding To(Type type);
        IInjectionBinding ToValue(object value);
        IInjectionBinding ToSingleton();
        IInjectionBinding ToName(object name);
        /// <summary>Whether a ToValue value gets injected on its first use (default true).</summary>
        IInjectionBinding ToInject(bool value);
        /// <summary>Accepted; there is one context.</summary>
        IInjectionBinding CrossContext();
        Type[] keys { get; }
        bool isSingleton { get; }
    }

    /// <summary>The injection binder of a context.</summary>
    public interface IInjectionBinder : IBinder, IInstanceProvider
    {
        IInjector injector { get; }
        IInjectionBinding Bind<T>();
        IInjectionBinding Bind(Type key);
        IInjectionBinding GetBinding<T>();
        IInjectionBinding GetBinding<T>(object name);
        IInjectionBinding GetBinding(Type key);
        IInjectionBinding GetBinding(Type key, object name);
        T GetInstance<T>(object name);
        object GetInstance(Type key, object name);
        void Unbind<T>();
        void Unbind<T>(object name);
        void Unbind(Type key);
        void Unbind(Type key, object name);
    }

    /// <summary>A binding is missing, or an object can't be made or injected.</summary>
    public class InjectionException : Exception
    {
        public InjectionException(string message) : base(message) { }
        public InjectionException(string message, Exception inner) : base(message, inner) { }
    }
}

namespace strange.extensions.injector.impl
{
    using strange.extensions.injector.api;

    internal readonly struct BindingKey : IEquatable<BindingKey>
    {
        public readonly Type Type;
        public readonly object Name;
        public BindingKey(Type type, object name) { Type = type; Name = name; }
        public bool Equals(BindingKey o) => Type == o.Type && Equals(Name, o.Name);
        public override bool Equals(object obj) => obj is BindingKey k && Equals(k);
        public override int GetHashCode() => HashCode.Combine(Type, Name);
        public override string ToString() => Name == null ? Type.FullName : Type.FullName + " (name " + Name + ")";
    }

    public class InjectionBinding : IInjectionBinding
    {
        private readonly InjectionBinder _binder;
        private readonly List<Type> _keys = new List<Type>();
        private object _name;
        private Type _toType;
        private object _value;
        private bool _hasValue;
        private bool _injectValue = true;
        private bool _valueInjected;
        private bool _singleton;
        private object _instance;
        internal readonly Dictionary<BindingKey, InjectionBinding> displaced = new Dictionary<BindingKey, InjectionBinding>();
        internal bool removed;

        internal InjectionBinding(InjectionBinder binder) { _binder = binder; }

        public Type[] keys => _keys.ToArray();
        public object name => _name;
        public bool isSingleton => _singleton;
        public bool isCrossContext { get; private set; }
        /// <summary>The value (ToValue), else the type that GetInstance creates.</summary>
        public object value => _hasValue ? _value : (object)ImplementationType;

        private Type ImplementationType => _toType ?? (_keys.Count > 0 ? _keys[0] : null);

        public IInjectionBinding Bind<T>() => Bind(typeof(T));
        public IInjectionBinding Bind(Type key)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            if (!_keys.Contains(key))
            {
                _keys.Add(key);
                _binder.Register(new BindingKey(key, _name), this);
            }
            return this;
        }

        public IInjectionBinding To<T>() => To(typeof(T));
        public IInjectionBinding To(Type type)
        {
            _toType = type ?? throw new ArgumentNullException(nameof(type));
            return this;
        }

        public IInjectionBinding ToValue(object value)
        {
            _value = value;
            _hasValue = true;
            _valueInjected = false;
            return this;
        }

        public IInjectionBinding ToSingleton()
        {
            _singleton = true;
            return this;
        }

        public IInjectionBinding ToName(object name)
        {
            if (Equals(name, _name)) return this;
            foreach (var key in _keys) _binder.Deregister(new BindingKey(key, _name), this, true);
            _name = name;
            foreach (var key in _keys) _binder.Register(new BindingKey(key, _name), this);
            return this;
        }

        public IInjectionBinding ToInject(bool value)
        {
            _injectValue = value;
            return this;
        }

        public IInjectionBinding CrossContext()
        {
            isCrossContext = true;
            return this;
        }

        /// <summary>The instance this binding gives now: its value, its singleton, or a new object.</summary>
        internal object Resolve()
        {
            if (_hasValue)
            {
                if (_injectValue && !_valueInjected && _value != null && !(_value is Type))
                {
                    _valueInjected = true;
                    _binder.injector.Inject(_value);
                }
                return _value;
            }
            var type = ImplementationType;
            if (!_singleton) return _binder.CreateAndInject(type);
            if (_instance != null) return _instance;
            var created = _binder.Construct(type);
            _instance = created; // registered before injection, so circular singleton dependencies resolve
            try
            {
                _binder.injector.Inject(created);
            }
            catch
            {
                _instance = null;
                throw;
            }
            return created;
        }

        public override string ToString() =>
            "Binding[" + string.Join(",", _keys.Select(k => k.Name)) + (_name != null ? " name " + _name : "") + "]";
    }

    public class InjectionBinder : IInjectionBinder
    {
        private readonly Dictionary<BindingKey, InjectionBinding> _bindings = new Dictionary<BindingKey, InjectionBinding>();

        public InjectionBinder() { injector = new Injector(this); }

        public IInjector injector { get; }

        public IInjectionBinding Bind<T>() => Bind(typeof(T));
        public IInjectionBinding Bind(Type key) => new InjectionBinding(this).Bind(key);

        public IInjectionBinding GetBinding<T>() => GetBinding(typeof(T), null);
        public IInjectionBinding GetBinding<T>(object name) => GetBinding(typeof(T), name);
        public IInjectionBinding GetBinding(Type key) => GetBinding(key, null);
        public IInjectionBinding GetBinding(Type key, object name) =>
            _bindings.TryGetValue(new BindingKey(key, name), out var b) ? b : null;

        public T GetInstance<T>() => (T)GetInstance(typeof(T), null);
        public T GetInstance<T>(object name) => (T)GetInstance(typeof(T), name);
        public object GetInstance(Type key) => GetInstance(key, null);
        public object GetInstance(Type key, object name)
        {
            if (!_bindings.TryGetValue(new BindingKey(key, name), out var binding))
                throw new InjectionException("No binding for " + new BindingKey(key, name) + ".");
            return binding.Resolve();
        }

        public void Unbind<T>() => Unbind(typeof(T), null);
        public void Unbind<T>(object name) => Unbind(typeof(T), name);
        public void Unbind(Type key) => Unbind(key, null);
        public void Unbind(Type key, object name)
        {
            var k = new BindingKey(key, name);
            if (_bindings.TryGetValue(k, out var b))
            {
                Deregister(k, b, false);
                b.removed = true;
            }
        }

        internal bool TryGetBinding(Type key, object name, out InjectionBinding binding) =>
            _bindings.TryGetValue(new BindingKey(key, name), out binding);

        internal void Register(BindingKey key, InjectionBinding binding)
        {
            if (_bindings.TryGetValue(key, out var old) && old != binding) binding.displaced[key] = old;
            _bindings[key] = binding;
        }

        /// <summary>Takes the binding off the key; with restore, the binding it displaced comes back
        /// (used when a binding moves to a name, and for temporary bindings).</summary>
        internal void Deregister(BindingKey key, InjectionBinding binding, bool restore)
        {
            if (_bindings.TryGetValue(key, out var current) && current == binding)
            {
                if (restore && binding.displaced.TryGetValue(key, out var previous) && !previous.removed)
                    _bindings[key] = previous;
                else
                    _bindings.Remove(key);
            }
            binding.displaced.Remove(key);
        }

        /// <summary>Binds a value (not injected) under the type until the returned action is called,
        /// which restores the binding that was there before. Used for signal arguments and views.</summary>
        internal Action BindTemporarily(Type key, object value)
        {
            var binding = new InjectionBinding(this);
            binding.ToValue(value).ToInject(false);
            binding.Bind(key);
            return () => Deregister(new BindingKey(key, null), binding, true);
        }

        /// <summary>Creates an object of the type (parameterless constructor, else the constructor
        /// with most parameters resolved from the binder) without injecting it.</summary>
        internal object Construct(Type type)
        {
            if (type == null) throw new InjectionException("Binding has no type to create.");
            if (type.IsAbstract || type.IsInterface || type.ContainsGenericParameters)
                throw new InjectionException("Cannot create " + type.FullName + ": it is abstract or an interface; bind it To<Implementation>() or ToValue().");
            try
            {
                var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (ctor != null) return ctor.Invoke(null);
                if (type.IsValueType) return Activator.CreateInstance(type);
                // This stub picks the public constructor with the most parameters and reads no
                // [Construct] attribute, unlike StrangeIoC, which takes a constructor marked
                // [Construct], else the one with the fewest parameters.
                var best = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
                if (best == null) throw new InjectionException("Cannot create " + type.FullName + ": no public constructor.");
                var args = best.GetParameters().Select(p => GetInstance(p.ParameterType, null)).ToArray();
                return best.Invoke(args);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        internal object CreateAndInject(Type type)
        {
            var o = Construct(type);
            injector.Inject(o);
            return o;
        }
    }

    public class Injector : IInjector
    {
        private sealed class InjectPoint
        {
            public Type MemberType;
            public object Name;
            public string MemberName;
            public Type DeclaringType;
            public Action<object, object> Set;
        }

        private sealed class TypeInfo
        {
            public readonly List<InjectPoint> Points = new List<InjectPoint>();
            public readonly List<MethodInfo> PostConstructs = new List<MethodInfo>();
        }

        private const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly ConcurrentDictionary<Type, TypeInfo> Cache = new ConcurrentDictionary<Type, TypeInfo>();
        private readonly InjectionBinder _binder;

        public Injector(InjectionBinder binder) { _binder = binder; }

        public object Inject(object target)
        {
            // A null target gives back null in this stub, unlike StrangeIoC's Injector, which
            // throws an InjectionException for a null target.
            if (target == null) return null;
            var targetType = target.GetType();
            var info = Cache.GetOrAdd(targetType, Describe);
            foreach (var point in info.Points)
            {
                if (!_binder.TryGetBinding(point.MemberType, point.Name, out var binding))
                    throw new InjectionException("Cannot inject " + point.DeclaringType.Name + "." + point.MemberName + " of " + targetType.FullName +
                                                 ": no binding for " + point.MemberType.FullName + (point.Name != null ? " named " + point.Name : "") + ".");
                object value;
                try
                {
                    value = binding.Resolve();
                }
                catch (InjectionException e)
                {
                    throw new InjectionException("Cannot inject " + point.DeclaringType.Name + "." + point.MemberName + " of " + targetType.FullName + " -> " + e.Message, e);
                }
                try
                {
                    point.Set(target, value);
                }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
            foreach (var method in info.PostConstructs)
            {
                try
                {
                    method.Invoke(target, null);
                }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
            return target;
        }

        private static TypeInfo Describe(Type type)
        {
            var info = new TypeInfo();
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType) chain.Add(t);

            var seenProperties = new HashSet<MethodInfo>();
            foreach (var t in chain) // most derived first
            {
                foreach (var pi in t.GetProperties(Declared))
                {
                    if (pi.GetIndexParameters().Length > 0) continue;
                    var accessor = pi.GetMethod ?? pi.SetMethod;
                    if (!seenProperties.Add(accessor.GetBaseDefinition())) continue;
                    var attr = (InjectAttribute)Attribute.GetCustomAttribute(pi, typeof(InjectAttribute), true);
                    if (attr == null) continue;
                    var setter = FindSetter(chain, pi);
                    if (setter == null)
                        throw new InjectionException("[Inject] property " + t.Name + "." + pi.Name + " has no setter.");
                    info.Points.Add(new InjectPoint
                    {
                        MemberType = pi.PropertyType, Name = attr.name, MemberName = pi.Name, DeclaringType = t,
                        Set = (o, v) => setter.Invoke(o, new[] { v })
                    });
                }
                foreach (var fi in t.GetFields(Declared))
                {
                    var attr = (InjectAttribute)Attribute.GetCustomAttribute(fi, typeof(InjectAttribute), true);
                    if (attr == null) continue;
                    var field = fi;
                    info.Points.Add(new InjectPoint
                    {
                        MemberType = fi.FieldType, Name = attr.name, MemberName = fi.Name, DeclaringType = t,
                        Set = (o, v) => field.SetValue(o, v)
                    });
                }
            }

            var seenMethods = new HashSet<MethodInfo>();
            for (var i = chain.Count - 1; i >= 0; i--) // base classes first
            {
                foreach (var mi in chain[i].GetMethods(Declared))
                {
                    if (mi.GetParameters().Length != 0) continue;
                    if (!Attribute.IsDefined(mi, typeof(PostConstructAttribute), true)) continue;
                    if (seenMethods.Add(mi.GetBaseDefinition())) info.PostConstructs.Add(mi);
                }
            }
            return info;
        }

        private static MethodInfo FindSetter(List<Type> chain, PropertyInfo pi)
        {
            if (pi.SetMethod != null) return pi.SetMethod;
            var start = chain.IndexOf(pi.DeclaringType);
            for (var i = start + 1; i < chain.Count; i++)
            {
                var basePi = chain[i].GetProperty(pi.Name, Declared);
                if (basePi?.SetMethod != null) return basePi.SetMethod;
            }
            return null;
        }
    }
}
