using strange.extensions.signal.impl;
using UnityEngine;

namespace AllaVex.Engine.UI.UIAnimations
{
    /// <summary>
    /// Base of the effects placed on the UI objects: <see cref="Play"/> and <see cref="PlayReverse"/> start the effect
    /// (the subclass runs its animation and calls <see cref="Stop"/> when it ends); <see cref="Stop"/> ends it and
    /// dispatches <see cref="EffectStopped"/>.
    /// </summary>
    public class BaseSpecialEffect : MonoBehaviour, ISpecialEffect
    {
        private readonly Signal<ISpecialEffect> _effectStopped = new Signal<ISpecialEffect>();

        public Signal<ISpecialEffect> EffectStopped
        {
            get { return _effectStopped; }
        }

        /// <summary>The effect plays now (from Play or PlayReverse until Stop).</summary>
        public bool IsPlaying { get; protected set; }

        /// <summary>The effect plays (or last played) backwards.</summary>
        public bool IsReverse { get; protected set; }

        public virtual void Play()
        {
            IsReverse = false;
            IsPlaying = true;
        }

        public virtual void PlayReverse()
        {
            IsReverse = true;
            IsPlaying = true;
        }

        public virtual void Stop()
        {
            IsPlaying = false;
            _effectStopped.Dispatch(this);
        }
    }
}
