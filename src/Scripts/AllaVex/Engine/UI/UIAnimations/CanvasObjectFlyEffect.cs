using strange.extensions.signal.impl;
using UnityEngine;

namespace AllaVex.Engine.UI.UIAnimations
{
    /// <summary>
    /// Flies an object of the canvas (the preloader clouds) from its start position to its end position,
    /// or back with PlayReverse. Speed is the part of the way flown in a second, so a flight lasts 1 / Speed seconds
    /// (the camera and the tutorial wait a share of that before they zoom in).
    /// </summary>
    public class CanvasObjectFlyEffect : MonoBehaviour, ISpecialEffect
    {
        public RectTransform Target;
        public Vector2 StartPosition;
        public Vector2 EndPosition;
        public float Speed = 1f;

        private readonly Signal<ISpecialEffect> _effectStopped = new Signal<ISpecialEffect>();
        private float _progress;
        private bool _isReverse;

        public Signal<ISpecialEffect> EffectStopped
        {
            get { return _effectStopped; }
        }

        public bool IsPlaying { get; private set; }

        private RectTransform FlyingTransform
        {
            get { return Target != null ? Target : GetComponent<RectTransform>(); }
        }

        public void Play()
        {
            Begin(false);
        }

        public void PlayReverse()
        {
            Begin(true);
        }

        public void Stop()
        {
            _progress = 1f;
            ApplyPosition();
            if (!IsPlaying)
            {
                return;
            }

            IsPlaying = false;
            _effectStopped.Dispatch(this);
        }

        private void Begin(bool isReverse)
        {
            _isReverse = isReverse;
            _progress = 0f;
            IsPlaying = true;
            ApplyPosition();
        }

        private void Update()
        {
            if (!IsPlaying)
            {
                return;
            }

            _progress += Speed > 0f ? Speed * Time.deltaTime : 1f;
            if (_progress >= 1f)
            {
                Stop();
                return;
            }

            ApplyPosition();
        }

        private void ApplyPosition()
        {
            RectTransform flyingTransform = FlyingTransform;
            if (flyingTransform == null)
            {
                return;
            }

            Vector2 from = _isReverse ? EndPosition : StartPosition;
            Vector2 to = _isReverse ? StartPosition : EndPosition;
            flyingTransform.anchoredPosition = Vector2.Lerp(from, to, _progress);
        }
    }
}
