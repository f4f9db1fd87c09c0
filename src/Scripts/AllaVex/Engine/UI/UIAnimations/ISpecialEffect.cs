using strange.extensions.signal.impl;

namespace AllaVex.Engine.UI.UIAnimations
{
    /// <summary>
    /// A visual effect of the UI (an animation, a tween, a fade) that plays forward or backward
    /// and tells when it has stopped; the panels play one when they show and hide.
    /// </summary>
    public interface ISpecialEffect
    {
        /// <summary>Dispatched with the effect when it has stopped (played to its end, or stopped).</summary>
        Signal<ISpecialEffect> EffectStopped { get; }

        void Play();

        void PlayReverse();

        void Stop();
    }
}
