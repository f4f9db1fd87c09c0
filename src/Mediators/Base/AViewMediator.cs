/*
 * Base for Strange IoC views that adds three hooks to the Unity lifecycle. PreRegister runs before
 * the base Awake. OnRegister runs once, as soon as registration with the context is seen after
 * Awake or after Start. OnRemove runs before the base OnDestroy.
 */
using strange.extensions.mediation.impl;

namespace AllaVex.StrangeIoC
{
    public abstract class AViewMediator : View
    {
        private bool _isRegistered;
        
        protected abstract void PreRegister();
        protected abstract void OnRegister();
        protected abstract void OnRemove();

        protected sealed override void Awake()
        {
            PreRegister();
            base.Awake();
            TryRegister();
        }
        
        protected sealed override void Start()
        {
            base.Start();
            TryRegister();
        }

        protected sealed override void OnDestroy()
        {
            OnRemove();
            base.OnDestroy();
        }

        private void TryRegister()
        {
            if (registeredWithContext && !_isRegistered)
            {
                OnRegister();
                // This flag keeps OnRegister to a single call when both Awake and Start see the
                // view as registered.
                _isRegistered = true;
            }
        }
    }
}
