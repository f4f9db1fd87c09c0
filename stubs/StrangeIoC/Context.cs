// Stand-in for StrangeIoC (not served by any registry): the context (strange.extensions.context.*):
// ContextView (the root MonoBehaviour), Context and MVCSContext (injection, command and mediation binders).
using System;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace strange.extensions.context.api
{
    /// <summary>Names of the context's own bindings, for [Inject(ContextKeys.…)].</summary>
    public enum ContextKeys
    {
        /// <summary>The context itself (IContext, Context, MVCSContext and its own type).</summary>
        CONTEXT,
        /// <summary>The GameObject of the ContextView.</summary>
        CONTEXT_VIEW,
        /// <summary>The context's IEventDispatcher.</summary>
        CONTEXT_DISPATCHER,
        CROSS_CONTEXT_DISPATCHER
    }

    public interface IContext
    {
        IContext Start();
        void Launch();
        object GetContextView();
        void AddView(object view);
        void RemoveView(object view);
    }

    /// <summary>MANUAL_LAUNCH: Start() maps the bindings but leaves Launch() to the caller.</summary>
    [Flags]
    public enum ContextStartupFlags
    {
        AUTOMATIC = 0,
        MANUAL_MAPPING = 1,
        MANUAL_LAUNCH = 2
    }

    public interface IContextView
    {
        IContext context { get; set; }
    }
}

namespace strange.extensions.context.impl
{
    /// <summary>The root MonoBehaviour: a subclass creates its context in Awake (protected override void Awake()).</summary>
    public class ContextView : MonoBehaviour, IContextView
    {
        public IContext context { get; set; }

        protected virtual void Awake() { }

        protected virtual void Start() { }

        /// <summary>Tells the context that its view is gone (it stops being the first context).</summary>
        protected virtual void OnDestroy()
        {
            (context as Context)?.OnRemove();
        }
    }

    public class Context : IContext
    {
        /// <summary>The first context created (views that find no ContextView up their parents register with it);
        /// cleared when its ContextView is destroyed.</summary>
        public static Context firstContext;

        public Context()
        {
            if (firstContext == null) firstContext = this;
        }

        /// <summary>The GameObject of the ContextView.</summary>
        public object contextView { get; set; }

        public virtual IContext SetContextView(object view)
        {
            contextView = view is Component component ? component.gameObject : view;
            if (view is IContextView iview) iview.context = this;
            return this;
        }

        public object GetContextView() => contextView;

        /// <summary>addCoreComponents(); mapBindings(); postBindings(); Launch().</summary>
        public virtual IContext Start()
        {
            addCoreComponents();
            mapBindings();
            postBindings();
            if ((startupFlags & ContextStartupFlags.MANUAL_LAUNCH) == 0) Launch();
            return this;
        }

        protected ContextStartupFlags startupFlags;

        protected virtual void addCoreComponents() { }
        protected virtual void mapBindings() { }
        protected virtual void postBindings() { }
        public virtual void Launch() { }

        public virtual void AddView(object view) { }
        public virtual void RemoveView(object view) { }

        public virtual void OnRemove()
        {
            if (firstContext == this) firstContext = null;
        }
    }

    public class MVCSContext : Context
    {
        public IInjectionBinder injectionBinder { get; set; }
        public ICommandBinder commandBinder { get; set; }
        public IMediationBinder mediationBinder { get; set; }

        /// <summary>A context without a view: call SetContextView and Start yourself.</summary>
        public MVCSContext()
        {
            CreateCore();
        }

        public MVCSContext(MonoBehaviour view) : this(view, true) { }

        /// <summary>Sets up the binders and the core bindings, takes the view; with autoStartup, Start()s:
        /// addCoreComponents(), mapBindings(), postBindings(), Launch(). (A subclass's constructor body runs after that.)</summary>
        public MVCSContext(MonoBehaviour view, bool autoStartup)
            : this(view, autoStartup ? ContextStartupFlags.AUTOMATIC : ContextStartupFlags.MANUAL_MAPPING) { }

        /// <summary>As above; MANUAL_MAPPING: don't Start(); MANUAL_LAUNCH: Start() without Launch().</summary>
        public MVCSContext(MonoBehaviour view, ContextStartupFlags flags)
        {
            startupFlags = flags;
            CreateCore();
            SetContextView(view);
            if ((flags & ContextStartupFlags.MANUAL_MAPPING) == 0) Start();
        }

        /// <summary>The GameObject of the ContextView.</summary>
        public new GameObject contextView
        {
            get => base.contextView as GameObject;
            set => SetContextView(value);
        }

        public override IContext SetContextView(object view)
        {
            base.SetContextView(view);
            var gameObject = base.contextView as GameObject;
            if (gameObject != null)
                injectionBinder.Bind<GameObject>().ToValue(gameObject).ToName(ContextKeys.CONTEXT_VIEW).ToInject(false);
            return this;
        }

        private void CreateCore()
        {
            var injection = new InjectionBinder();
            injectionBinder = injection;
            commandBinder = new SignalCommandBinder(injection);
            mediationBinder = new MediationBinder(injection);

            injection.Bind<IInjectionBinder>().Bind<InjectionBinder>().ToValue(injection).ToInject(false);
            injection.Bind<ICommandBinder>().ToValue(commandBinder).ToInject(false);
            injection.Bind<IMediationBinder>().ToValue(mediationBinder).ToInject(false);
            BindContext(injection).ToInject(false);
            BindContext(injection).ToInject(false).ToName(ContextKeys.CONTEXT);
            injection.Bind<IEventDispatcher>().To<EventDispatcher>().ToSingleton().ToName(ContextKeys.CONTEXT_DISPATCHER);
        }

        private IInjectionBinding BindContext(IInjectionBinder injection)
        {
            var binding = injection.Bind<IContext>().Bind<Context>().Bind<MVCSContext>().ToValue(this);
            return GetType() != typeof(MVCSContext) ? binding.Bind(GetType()) : binding;
        }

        public override void AddView(object view)
        {
            if (view is IView iview) mediationBinder.Trigger(MediationEvent.AWAKE, iview);
        }

        public override void RemoveView(object view)
        {
            if (view is IView iview) mediationBinder.Trigger(MediationEvent.DESTROYED, iview);
        }
    }
}
