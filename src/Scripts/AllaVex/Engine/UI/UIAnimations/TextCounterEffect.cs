using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace AllaVex.Engine.UI.UIAnimations
{
    /// <summary>
    /// A counter label (coins, crystals, population...): setting <see cref="text"/> makes the label count from the
    /// number it shows to the new one over <see cref="CountDuration"/> seconds. The label is the text component of
    /// the same object (TextMeshPro or UI Text) unless one is assigned. While the object is inactive the label takes
    /// the new number at once.
    /// </summary>
    public class TextCounterEffect : MonoBehaviour
    {
        [SerializeField] private TMP_Text _label;
        [SerializeField] private Text _legacyLabel;

        /// <summary>Seconds the label takes to count to a new number.</summary>
        public float CountDuration = 0.5f;

        private int _value;
        private int _startValue;
        private float _shownValue;
        private float _elapsed;
        private bool _isCounting;
        private bool _hasValue;

        /// <summary>The number the label counts to (the one it shows once counted).</summary>
        public int text
        {
            get { return _value; }
            set
            {
                if (_hasValue && value == _value)
                {
                    return;
                }

                var isFirstValue = !_hasValue;
                _hasValue = true;
                _value = value;

                if (isFirstValue || CountDuration <= 0f || !isActiveAndEnabled)
                {
                    SetShownValue(value);
                    return;
                }

                _startValue = Mathf.RoundToInt(_shownValue);
                _elapsed = 0f;
                _isCounting = true;
            }
        }

        protected virtual void Awake()
        {
            if (_label == null)
            {
                _label = GetComponent<TMP_Text>();
            }
            if (_legacyLabel == null && _label == null)
            {
                _legacyLabel = GetComponent<Text>();
            }
        }

        protected virtual void OnDisable()
        {
            if (_isCounting)
            {
                SetShownValue(_value);
            }
        }

        protected virtual void Update()
        {
            if (!_isCounting)
            {
                return;
            }

            _elapsed += Time.deltaTime;
            if (_elapsed >= CountDuration)
            {
                SetShownValue(_value);
                return;
            }

            var shown = Mathf.Lerp(_startValue, _value, _elapsed / CountDuration);
            _shownValue = shown;
            WriteLabel(Mathf.RoundToInt(shown));
        }

        private void SetShownValue(int value)
        {
            _isCounting = false;
            _shownValue = value;
            WriteLabel(value);
        }

        private void WriteLabel(int value)
        {
            var label = value.ToString();
            if (_label != null)
            {
                _label.text = label;
            }
            if (_legacyLabel != null)
            {
                _legacyLabel.text = label;
            }
        }
    }
}
