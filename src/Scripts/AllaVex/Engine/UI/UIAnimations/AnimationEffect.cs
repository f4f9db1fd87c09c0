/*
 * Plays a single clip on a legacy Animation component forwards, backwards or to a stop, and then
 * runs the base effect's matching method.
 */
using UnityEngine;

namespace AllaVex.Engine.UI.UIAnimations
{
    /// <summary>
    /// Класс, отвечающий за воспроизведение анимаций через компонент Animation
    /// </summary>
    public class AnimationEffect : BaseSpecialEffect
    {
        public Animation TargetAnimation;
        public AnimationClip TargetClip;

        public override void Play()
        {
            TargetAnimation.clip = TargetClip;
            // Speed is set back to 1 because PlayReverse leaves the clip state at -1.
            TargetAnimation[TargetClip.name].speed = 1f;
            TargetAnimation.Play();
            base.Play();
        }

        public override void PlayReverse()
        {
            TargetAnimation.clip = TargetClip;
            // Starting at the clip's length with speed -1 makes the clip run from its end back to
            // its start.
            TargetAnimation[TargetClip.name].time = TargetClip.length;
            TargetAnimation[TargetClip.name].speed = -1f;
            TargetAnimation.Play();
            base.PlayReverse();
        }

        public override void Stop()
        {
            // The clip state is moved to its end and then stopped, before the base Stop runs.
            TargetAnimation[TargetClip.name].time = TargetClip.length;
            TargetAnimation.Play(PlayMode.StopAll);
            TargetAnimation.Stop();
            base.Stop();
        }
        /// <summary>
        /// Вызывается, когда закончится анимация у Animation
        /// </summary>
        public void OnAnimationEnd()
        {
            // Routes the end of the animation through Stop, so the base effect's stop logic runs
            // as well.
            Stop();
        }
    }
}
