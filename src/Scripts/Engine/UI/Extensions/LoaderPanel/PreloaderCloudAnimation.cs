using AllaVex.Engine.UI.UIAnimations;
using UnityEngine;

namespace AllaVex.UI.Widgets.SpecialObject
{
    /// <summary>
    /// The clouds of the preloader: Play brings them in until they cover the screen, PlayReverse takes them away;
    /// each fades the clouds' CanvasGroup over <see cref="Duration"/> seconds, then stops (EffectStopped).
    /// </summary>
    public class PreloaderCloudAnimation : BaseSpecialEffect
    {
        public CanvasGroup Clouds;
        public float Duration = 1f;

        private float _elapsed;

        public override void Play()
        {
            base.Play();
            StartFade();
        }

        public override void PlayReverse()
        {
            base.PlayReverse();
            StartFade();
        }

        private void StartFade()
        {
            _elapsed = 0f;
            SetCover(IsReverse ? 1f : 0f);
            if (Duration <= 0f)
                Finish();
        }

        private void Update()
        {
            if (!IsPlaying)
                return;

            _elapsed += Time.deltaTime;
            if (_elapsed >= Duration)
            {
                Finish();
                return;
            }

            float t = _elapsed / Duration;
            SetCover(IsReverse ? 1f - t : t);
        }

        private void Finish()
        {
            SetCover(IsReverse ? 0f : 1f);
            Stop();
        }

        private void SetCover(float cover)
        {
            if (Clouds != null)
                Clouds.alpha = cover;
        }
    }
}
