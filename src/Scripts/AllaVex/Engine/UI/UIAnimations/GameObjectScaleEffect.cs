using UnityEngine;

namespace AllaVex.Engine.UI.UIAnimations
{
    /// <summary>
    /// Scales an object (its own unless <see cref="Target"/> is set) from <see cref="FromScale"/> to
    /// <see cref="ToScale"/> over <see cref="Duration"/> seconds; backwards from <see cref="ToScale"/> to
    /// <see cref="FromScale"/>. Stops (and tells it) when the scale is reached.
    /// </summary>
    public class GameObjectScaleEffect : BaseSpecialEffect
    {
        public Transform Target;
        public Vector3 FromScale = Vector3.zero;
        public Vector3 ToScale = Vector3.one;
        public float Duration = 0.3f;

        /// <summary>The course of the scale over the normalized time (linear when empty).</summary>
        public AnimationCurve Curve;

        private float _elapsed;

        private Transform TargetTransform
        {
            get { return Target != null ? Target : transform; }
        }

        public override void Play()
        {
            base.Play();
            StartScaling();
        }

        public override void PlayReverse()
        {
            base.PlayReverse();
            StartScaling();
        }

        private void StartScaling()
        {
            _elapsed = 0f;
            TargetTransform.localScale = IsReverse ? ToScale : FromScale;
            if (Duration <= 0f)
            {
                Finish();
            }
        }

        protected virtual void Update()
        {
            if (!IsPlaying)
            {
                return;
            }

            _elapsed += Time.deltaTime;
            if (_elapsed >= Duration)
            {
                Finish();
                return;
            }

            TargetTransform.localScale = ScaleAt(_elapsed / Duration);
        }

        private Vector3 ScaleAt(float normalizedTime)
        {
            var t = IsReverse ? 1f - normalizedTime : normalizedTime;
            if (Curve != null && Curve.length > 0)
            {
                t = Curve.Evaluate(t);
            }
            return Vector3.LerpUnclamped(FromScale, ToScale, t);
        }

        private void Finish()
        {
            TargetTransform.localScale = ScaleAt(1f);
            Stop();
        }
    }
}
