// Stand-in for StrangeIoC (not served by any registry): views and mediators (strange.extensions.mediation.*).
// A View that awakes finds its context (a ContextView up its parents, else the first context), which injects it (and,
// once, the views under it not registered yet) and adds, injects and registers the mediators bound to its type;
// when the view is destroyed its mediators get OnRemove.
using System;
using System.Collections.Generic;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;
using strange.extensions.mediation.api;
using UnityEngine;

namespace strange.extensions.mediation.api
{
    public interface IView
    {
        bool requiresContext { get; set; }
        bool registeredWithContext { get; set; }
        bool autoRegisterWithContext { get; }
    }

    public enum MediationEvent
    {
        AWAKE,
        DESTROYED
    }

    public interface IMediationBinding
    {
        IMediationBinding To<T>();
        IMediationBinding To(Type mediatorType);
        Type viewType { get; }
        Type[] mediators { get; }
    }

    /// <summary>Binds view types to mediator types.</summary>
    public interface IMediationBinder
    {
        IMediationBinding Bind<T>();
        IMediationBinding Bind(Type viewType);
        IMediationBinding GetBinding<T>();
        IMediationBinding GetBinding(Type viewType);
        void Unbind<T>();
        void Unbind(Type viewType);
        /// <summary>AWAKE: inject the view and create its mediators; DESTROYED: OnRemove its mediators.</summary>
        void Trigger(MediationEvent evt, IView view);
    }
}

namespace strange.extensions.mediation.impl
{
    public class View : MonoBehaviour, IView
    {
        private bool _requiresContext = true;
        private bool _autoRegister = true;
        [NonSerialized] internal IContext registeredContext;

        public virtual bool requiresContext { get => _requiresContext; set => _requiresContext = value; }
        [field: NonSerialized] public bool registeredWithContext { get; set; } // not copied by Instantiate
        public virtual bool autoRegisterWithContext { get => _autoRegister; set => _autoRegister = value; }

        protected virtual void Awake()
        {
            if (autoRegisterWithContext && !registeredWithContext) bubbleToContext(this, true, false);
        }

        protected virtual void Start()
        {
            if (autoRegisterWithContext && !registeredWithContext) bubbleToContext(this, true, true);
        }

        protected virtual void OnDestroy()
        {
            bubbleToContext(this, false, false);
        }

        /// <summary>Registers (toAdd) or unregisters the view with its context: the context of the first ContextView
        /// up the transform parents, else the first context created. Without any context nothing happens
        /// (Start tries again).</summary>
        protected virtual void bubbleToContext(MonoBehaviour view, bool toAdd, bool finalTry)
        {
            var iview = view as IView;
            var asView = view as View;
            if (!toAdd)
            {
                if (iview != null && !iview.registeredWithContext) return;
                var context = asView?.registeredContext ?? FindContext(view);
                if (iview != null) iview.registeredWithContext = false;
                if (asView != null) asView.registeredContext = null;
                context?.RemoveView(view);
                return;
            }
            if (iview != null && iview.registeredWithContext) return;
            var found = FindContext(view);
            if (found == null) return;
            if (iview != null) iview.registeredWithContext = true;
            if (asView != null) asView.registeredContext = found;
            found.AddView(view);
        }

        internal static IContext FindContext(MonoBehaviour view)
        {
            var t = view.transform;
            while (t != null)
            {
                var contextView = t.GetComponent<ContextView>();
                if (contextView != null && contextView.context != null) return contextView.context;
                t = t.parent;
            }
            return Context.firstContext;
        }
    }

    public class Mediator : MonoBehaviour
    {
        /// <summary>The context's root GameObject.</summary>
        [Inject(ContextKeys.CONTEXT_VIEW)]
        public GameObject contextView { get; set; }

        /// <summary>Called after injection, before OnRegister.</summary>
        public virtual void PreRegister() { }

        /// <summary>Called once the mediator is injected (its view is set).</summary>
        public virtual void OnRegister() { }

        /// <summary>Called when the view is destroyed.</summary>
        public virtual void OnRemove() { }
    }

    public class EventMediator : Mediator
    {
        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher dispatcher { get; set; }
    }

    public class MediationBinding : IMediationBinding
    {
        private readonly List<Type> _mediators = new List<Type>();

        internal MediationBinding(Type viewType) { this.viewType = viewType; }

        public Type viewType { get; }
        public Type[] mediators => _mediators.ToArray();

        public IMediationBinding To<T>() => To(typeof(T));
        public IMediationBinding To(Type mediatorType)
        {
            if (mediatorType == null) throw new ArgumentNullException(nameof(mediatorType));
            if (!typeof(Component).IsAssignableFrom(mediatorType))
                throw new InjectionException(mediatorType.FullName + " is bound as the mediator of " + viewType.FullName + " but is not a MonoBehaviour.");
            if (!_mediators.Contains(mediatorType)) _mediators.Add(mediatorType);
            return this;
        }
    }

    public class MediationBinder : IMediationBinder
    {
        private readonly InjectionBinder _injectionBinder;
        private readonly Dictionary<Type, MediationBinding> _bindings = new Dictionary<Type, MediationBinding>();
        private readonly Dictionary<object, List<Component>> _mediated = new Dictionary<object, List<Component>>(ReferenceEqualityComparer.Instance);
        private readonly HashSet<object> _injectedAhead = new HashSet<object>(ReferenceEqualityComparer.Instance);

        public MediationBinder(IInjectionBinder injectionBinder)
        {
            _injectionBinder = injectionBinder as InjectionBinder
                               ?? throw new ArgumentException("MediationBinder needs the stand-in's InjectionBinder.");
        }

        /// <summary>Binding a view type again adds to the same binding.</summary>
        public IMediationBinding Bind<T>() => Bind(typeof(T));
        public IMediationBinding Bind(Type viewType)
        {
            if (!_bindings.TryGetValue(viewType, out var binding)) _bindings[viewType] = binding = new MediationBinding(viewType);
            return binding;
        }

        public IMediationBinding GetBinding<T>() => GetBinding(typeof(T));
        public IMediationBinding GetBinding(Type viewType) => _bindings.TryGetValue(viewType, out var b) ? b : null;

        public void Unbind<T>() => Unbind(typeof(T));
        public void Unbind(Type viewType) => _bindings.Remove(viewType);

        public void Trigger(MediationEvent evt, IView view)
        {
            if (evt == MediationEvent.AWAKE) Add((MonoBehaviour)view);
            else Remove((MonoBehaviour)view);
        }

        private void Add(MonoBehaviour view)
        {
            if (_mediated.ContainsKey(view)) return;
            var mediators = new List<Component>();
            _mediated[view] = mediators;
            // the views under it that have not registered yet (inactive, not yet awoken) are injected first, once: each
            // gets its mediators when it awakes itself
            var children = view.GetComponentsInChildren<View>(true);
            for (var i = children.Length - 1; i >= 0; i--)
                if (children[i] != view && !children[i].registeredWithContext && !_mediated.ContainsKey(children[i]) && _injectedAhead.Add(children[i]))
                    _injectionBinder.injector.Inject(children[i]);
            if (!_injectedAhead.Remove(view)) _injectionBinder.injector.Inject(view);

            // the view's own type first, then its base types
            var mediatorTypes = new List<Type>();
            for (var t = view.GetType(); t != null && t != typeof(View) && t != typeof(MonoBehaviour); t = t.BaseType)
                if (_bindings.TryGetValue(t, out var binding))
                    foreach (var m in binding.mediators)
                        if (!mediatorTypes.Contains(m)) mediatorTypes.Add(m);

            foreach (var mediatorType in mediatorTypes)
            {
                Component mediator;
                var restore = new List<Action>();
                try
                {
                    // the view is injectable into its mediator as its concrete type and each base type up to View
                    for (var t = view.GetType(); t != null && t != typeof(View) && t != typeof(MonoBehaviour); t = t.BaseType)
                        restore.Add(_injectionBinder.BindTemporarily(t, view));
                    mediator = view.gameObject.AddComponent(mediatorType);
                    _injectionBinder.injector.Inject(mediator);
                }
                finally
                {
                    for (var i = restore.Count - 1; i >= 0; i--) restore[i]();
                }
                mediators.Add(mediator);
                if (mediator is Mediator m)
                {
                    m.PreRegister();
                    m.OnRegister();
                }
            }
        }

        private void Remove(MonoBehaviour view)
        {
            if (!_mediated.TryGetValue(view, out var mediators)) return;
            _mediated.Remove(view);
            foreach (var mediator in mediators)
                if (mediator is Mediator m) m.OnRemove();
        }
    }
}
