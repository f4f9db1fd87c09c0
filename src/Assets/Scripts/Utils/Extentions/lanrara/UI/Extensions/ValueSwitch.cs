/*
 * A previous/next selector over an ordered list of key–label pairs. It shows the selected label
 * upper-cased in a Text and publishes each click-driven change through SignalOnSwitchValueChanged.
 * Button interactability and arrow sprites follow the current index at both ends of the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.lanrara.UI.Extensions {
    public class ValueSwitch : MonoBehaviour {
        public Button PrevButton;
        public Button NextButton;

        public Image PrevArrow;
        public Image NextArrow;

        public Sprite EnabledArrowImage;
        public Sprite DisabledArrowImage;

        [SerializeField] private Text _value;

        private int _currentValueIndex;

        private List<KeyValuePair<object, string>> _valuesList = new List<KeyValuePair<object, string>>();
        private SignalOnSwitchValueChanged _signalOnSwitchValueChanged = new SignalOnSwitchValueChanged();

        public object SelectedKey { get; protected set; }
        public string SelectedValue { get { return _value.text; } }
        public bool ContainValues { get { return _valuesList.Count > 0; } }
        public SignalOnSwitchValueChanged SignalOnSwitchValueChanged { 
            get { return _signalOnSwitchValueChanged; } 
            set { _signalOnSwitchValueChanged = value; }
        }

        private void Awake() {
            // This runs before any values exist: with an empty list, Next stays interactable (0 !=
            // -1) and Prev is disabled.
            UpdateButtonStatus();
            PrevButton.onClick.AddListener(OnPrevButtonClick);
            NextButton.onClick.AddListener(OnNextButtonClick);
        }

        public void AddValue(KeyValuePair<object, string> item) {
            _valuesList.Add(item);
            // Only the first added value becomes the selection; later ones are appended silently.
            // Neither case refreshes the buttons or dispatches the signal.
            if(_valuesList.Count != 1) return;

            SelectedKey = _valuesList[0].Key;
            _value.text = _valuesList[0].Value.ToUpper();
        }

        public void ClearValues() {
            _valuesList.Clear();
            // The index is reset, but SelectedKey and the shown text keep their last values until
            // AddValue or a click replaces them.
            _currentValueIndex = 0;
            UpdateButtonStatus();
        }

        public void OnPrevButtonClick() {
            if(_currentValueIndex == 0) return;
            if(_valuesList.Count <= _currentValueIndex - 1) return;

            _currentValueIndex--;
            SelectedKey = _valuesList[_currentValueIndex].Key;
            _value.text = _valuesList[_currentValueIndex].Value.ToUpper();
            _signalOnSwitchValueChanged.Dispatch(this);
            UpdateButtonStatus();
        }

        public void OnNextButtonClick() {
            // Stops at the last item: with three values and index 2, 3 <= 3 returns before
            // anything changes.
            if(_valuesList.Count <= _currentValueIndex + 1) return;

            _currentValueIndex++;
            SelectedKey = _valuesList[_currentValueIndex].Key;
            _value.text = _valuesList[_currentValueIndex].Value.ToUpper();
            _signalOnSwitchValueChanged.Dispatch(this);
            UpdateButtonStatus();
        }

        private void UpdateButtonStatus() {
            NextButton.interactable = _currentValueIndex != _valuesList.Count - 1;
            PrevButton.interactable = _currentValueIndex != 0;

            // Sprite updates are skipped when PrevArrow is unassigned; when PrevArrow is set,
            // NextArrow is used as well.
            if (PrevArrow == null) { return; }

            if (!PrevButton.interactable)
                PrevArrow.sprite = DisabledArrowImage;
            else
                PrevArrow.sprite = EnabledArrowImage;

            if (!NextButton.interactable)
                NextArrow.sprite = DisabledArrowImage;
            else
                NextArrow.sprite = EnabledArrowImage;
        }
    }
}
