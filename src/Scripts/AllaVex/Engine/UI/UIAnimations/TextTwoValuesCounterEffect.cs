using Assets.LanraRa.UI.Core.Components;
using UnityEngine;

namespace AllaVex.Engine.UI.UIAnimations
{
    /// <summary>
    /// A "value/second value" label (e.g. the warehouse's "products/capacity") whose numbers count to a new value
    /// over <see cref="CountDuration"/> seconds instead of jumping, like <see cref="TextCounterEffect"/>. A value that
    /// is not a number, the first value given, and any value while the object is inactive show at once.
    /// </summary>
    public class TextTwoValuesCounterEffect : TextTwoValueObject
    {
        /// <summary>Seconds a label takes to count to a new number.</summary>
        public float CountDuration = 0.5f;

        private readonly Counter _first = new Counter();
        private readonly Counter _second = new Counter();

        public override string Value
        {
            get { return _first.Target ?? base.Value; }
            set { _first.Set(value, CountDuration, isActiveAndEnabled, text => base.Value = text); }
        }

        public override string SecondValue
        {
            get { return _second.Target ?? base.SecondValue; }
            set { _second.Set(value, CountDuration, isActiveAndEnabled, text => base.SecondValue = text); }
        }

        protected virtual void Update()
        {
            _first.Step(Time.deltaTime, CountDuration);
            _second.Step(Time.deltaTime, CountDuration);
        }

        protected virtual void OnDisable()
        {
            _first.Finish();
            _second.Finish();
        }

        /// <summary>One counting number: where it counts from, to, and how it writes its label.</summary>
        private sealed class Counter
        {
            private System.Action<string> _write;
            private int _from;
            private int _to;
            private float _shown;
            private float _elapsed;
            private bool _isCounting;
            private bool _hasNumber;

            /// <summary>The value last given (the one the label shows once counted).</summary>
            public string Target { get; private set; }

            public void Set(string value, float duration, bool isActive, System.Action<string> write)
            {
                _write = write;
                Target = value;

                int number;
                if (!int.TryParse(value, out number))
                {
                    _isCounting = false;
                    _hasNumber = false;
                    write(value);
                    return;
                }

                if (!_hasNumber || duration <= 0f || !isActive || number == _to && !_isCounting)
                {
                    _hasNumber = true;
                    _to = number;
                    _shown = number;
                    _isCounting = false;
                    write(value);
                    return;
                }

                _from = Mathf.RoundToInt(_shown);
                _to = number;
                _elapsed = 0f;
                _isCounting = true;
            }

            public void Step(float deltaTime, float duration)
            {
                if (!_isCounting)
                {
                    return;
                }

                _elapsed += deltaTime;
                if (_elapsed >= duration)
                {
                    Finish();
                    return;
                }

                _shown = Mathf.Lerp(_from, _to, _elapsed / duration);
                _write(Mathf.RoundToInt(_shown).ToString());
            }

            public void Finish()
            {
                if (!_isCounting)
                {
                    return;
                }

                _isCounting = false;
                _shown = _to;
                _write(Target);
            }
        }
    }
}
