/*
 * Fades and scales the object while the component is enabled. OnEnable saves the starting state:
 * the scale, plus either the CanvasGroup alpha on this object or, without one, the alpha of every
 * child Graphic. Update then moves t from 0 to 1 through Apply. OnDisable writes the saved state
 * back.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AllaVex.Engine.UI.UIAnimations
{
    /// <summary>
    /// While enabled, fades the object (its canvas group, else its graphics) from <see cref="FromAlpha"/> to
    /// <see cref="ToAlpha"/> and scales it from <see cref="FromScale"/> to <see cref="ToScale"/> over
    /// <see cref="Duration"/> seconds; disabling it puts the object back as it was (so the owner enables it to play
    /// the fade and disables it before the object shows again).
    /// </summary>
    public class FadeInOutScale : MonoBehaviour
    {
        public float Duration = 0.2f;
        public float FromAlpha = 1f;
        public float ToAlpha = 0f;
        public Vector3 FromScale = Vector3.one;
        public Vector3 ToScale = new Vector3(1.5f, 1.5f, 1f);

        private CanvasGroup _canvasGroup;
        private Graphic[] _graphics;
        private float[] _graphicsAlpha;
        private float _canvasGroupAlpha;
        private Vector3 _initialScale;
        private float _elapsed;
        private bool _isSaved;

        protected virtual void OnEnable()
        {
            Save();
            _elapsed = 0f;
            // Applying t = 0 at once means the first frame already shows FromAlpha and FromScale.
            Apply(0f);
        }

        protected virtual void OnDisable()
        {
            Restore();
        }

        protected virtual void Update()
        {
            if (_elapsed >= Duration)
            {
                return;
            }

            _elapsed += Time.deltaTime;
            // t is clamped, so the last step lands on the end values exactly: with Duration 0.2
            // and elapsed 0.25, Clamp01(1.25) gives 1.
            Apply(Duration > 0f ? Mathf.Clamp01(_elapsed / Duration) : 1f);
        }

        private void Apply(float t)
        {
            transform.localScale = Vector3.Lerp(FromScale, ToScale, t);
            var alpha = Mathf.Lerp(FromAlpha, ToAlpha, t);
            if (_canvasGroup != null)
            {
                _canvasGroup.alpha = alpha;
                return;
            }

            for (var i = 0; i < _graphics.Length; i++)
            {
                var color = _graphics[i].color;
                // The saved alpha is scaled rather than replaced, so graphics keep their relative
                // transparency: a graphic saved at 0.5 shows 0.2 when alpha is 0.4.
                color.a = _graphicsAlpha[i] * alpha;
                _graphics[i].color = color;
            }
        }

        private void Save()
        {
            _canvasGroup = GetComponent<CanvasGroup>();
            // With a canvas group the array is empty, so Apply and Restore loop over nothing.
            // Inactive children are included.
            _graphics = _canvasGroup == null ? GetComponentsInChildren<Graphic>(true) : new Graphic[0];
            _graphicsAlpha = new float[_graphics.Length];
            for (var i = 0; i < _graphics.Length; i++)
            {
                _graphicsAlpha[i] = _graphics[i].color.a;
            }
            _canvasGroupAlpha = _canvasGroup != null ? _canvasGroup.alpha : 1f;
            _initialScale = transform.localScale;
            _isSaved = true;
        }

        private void Restore()
        {
            if (!_isSaved)
            {
                return;
            }

            // Clearing the flag first makes a second OnDisable without a new OnEnable do nothing.
            _isSaved = false;
            transform.localScale = _initialScale;
            if (_canvasGroup != null)
            {
                _canvasGroup.alpha = _canvasGroupAlpha;
                return;
            }

            for (var i = 0; i < _graphics.Length; i++)
            {
                // Graphics destroyed since Save are skipped.
                if (_graphics[i] == null)
                {
                    continue;
                }
                var color = _graphics[i].color;
                color.a = _graphicsAlpha[i];
                _graphics[i].color = color;
            }
        }
    }
}
