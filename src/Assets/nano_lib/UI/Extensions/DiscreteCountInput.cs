/*
 * Keeps a whole number within the limits, shows it in the input field, and lets the player change
 * it by typing or with the plus and minus buttons. Awake hooks the two buttons and the field's end
 * of edit. Every change, from code or from the player, goes through SetValue, which clamps the
 * value and refreshes the text and the buttons. Only player changes dispatch a signal. Without
 * Init the limits are 0 and int.MaxValue and the step is 1.
 */
using System;
using strange.extensions.signal.impl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.nano_lib.UI.Extensions
{
    /// <summary>
    /// A whole number between <see cref="MinValue"/> and <see cref="MaxValue"/> that the player changes by
    /// <see cref="Step"/> with the plus and minus buttons (<see cref="SignalOnDiscreteIncremented"/>, with the change)
    /// or types in (<see cref="SignalOnDiscreteInputCahnged"/>). Setting the value or the limits from code keeps the
    /// value within the limits and dispatches nothing.
    /// </summary>
    public class DiscreteCountInput : MonoBehaviour
    {
        [SerializeField] private Button _incrementButton;
        [SerializeField] private Button _decrementButton;
        [SerializeField] private TMP_InputField _inputField;

        /// <summary>The player typed a value.</summary>
        public Signal<DiscreteCountInput> SignalOnDiscreteInputCahnged = new Signal<DiscreteCountInput>();

        /// <summary>The player pressed plus or minus: by how much the value changed.</summary>
        public Signal<int> SignalOnDiscreteIncremented = new Signal<int>();

        private int _minValue;
        private int _maxValue = int.MaxValue;
        /// <summary>
        /// Step has no setter, so Init is the only place that changes the step.
        /// </summary>
        private int _step = 1;
        private int _value;

        public int MinValue
        {
            get { return _minValue; }
            set
            {
                _minValue = value;
                // The current value is clamped again to the new limit, e.g. value 10 and MinValue
                // set to 12 gives 12.
                SetValue(_value);
            }
        }

        public int MaxValue
        {
            get { return _maxValue; }
            set
            {
                _maxValue = value;
                SetValue(_value);
            }
        }

        public int Step
        {
            get { return _step; }
        }

        public int Value
        {
            get { return _value; }
            set { SetValue(value); }
        }

        public void Init(int minValue, int maxValue, int step, int value)
        {
            _minValue = minValue;
            _maxValue = maxValue;
            // A step of zero or less becomes 1, so plus always raises the value and minus always
            // lowers it.
            _step = Math.Max(1, step);
            SetValue(value);
        }

        protected virtual void Awake()
        {
            if (_incrementButton != null)
            {
                _incrementButton.onClick.AddListener(Increment);
            }

            if (_decrementButton != null)
            {
                _decrementButton.onClick.AddListener(Decrement);
            }

            if (_inputField != null)
            {
                _inputField.onEndEdit.AddListener(OnInputEnded);
            }

            UpdateView();
        }

        protected virtual void OnDestroy()
        {
            if (_incrementButton != null)
            {
                _incrementButton.onClick.RemoveListener(Increment);
            }

            if (_decrementButton != null)
            {
                _decrementButton.onClick.RemoveListener(Decrement);
            }

            if (_inputField != null)
            {
                _inputField.onEndEdit.RemoveListener(OnInputEnded);
            }
        }

        public void Increment()
        {
            ChangeBy(_step);
        }

        public void Decrement()
        {
            ChangeBy(-_step);
        }

        private void ChangeBy(int delta)
        {
            var oldValue = _value;
            // The sum is taken in long and clamped to the int range so it cannot wrap, e.g.
            // int.MaxValue - 2 plus 5 gives int.MaxValue before SetValue clamps it to the limits.
            SetValue((int) Math.Max(int.MinValue, Math.Min(int.MaxValue, (long) _value + delta)));

            // The signal carries the real change, which clamping can make smaller than the step:
            // value 8, max 10, step 5 gives 10 and dispatches 2; at a limit nothing is dispatched.
            if (_value != oldValue)
            {
                SignalOnDiscreteIncremented.Dispatch(_value - oldValue);
            }
        }

        private void OnInputEnded(string text)
        {
            int typed;
            // Empty, non-numeric or out-of-range text puts the current value back into the field
            // and dispatches nothing.
            if (!int.TryParse(text, out typed))
            {
                UpdateView();
                return;
            }

            SetValue(typed);
            // The signal is dispatched even when clamping left the value unchanged.
            SignalOnDiscreteInputCahnged.Dispatch(this);
        }

        private void SetValue(int value)
        {
            // If the max is below the min, the min wins: min 5 and max 3 keep the value at 5.
            var max = Math.Max(_minValue, _maxValue);
            _value = Math.Max(_minValue, Math.Min(max, value));
            UpdateView();
        }

        private void UpdateView()
        {
            if (_inputField != null)
            {
                // The text is written without notifying, so refreshing the field does not raise
                // its value-changed event.
                _inputField.SetTextWithoutNotify(_value.ToString());
            }

            if (_incrementButton != null)
            {
                // Each button is disabled when its limit is reached.
                _incrementButton.interactable = _value < _maxValue;
            }

            if (_decrementButton != null)
            {
                _decrementButton.interactable = _value > _minValue;
            }
        }
    }
}
