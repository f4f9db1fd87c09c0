using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace AllaVex.Engine.UI.Extensions.MapObjects.CityHallTaxes
{
    /// <summary>
    /// One column of the city's happiness scale (the city hall panel and the HUD's satisfaction tooltip): the range of
    /// happiness percent it stands for, with its bounds written under it. <see cref="SetColumn"/> fills the column as
    /// far as the city's happiness reaches into its range and marks it when the happiness lies in it.
    /// </summary>
    public class HappyColumn : MonoBehaviour
    {
        [SerializeField] private int _minBound;
        [SerializeField] private int _maxBound = 100;

        [SerializeField] private TextMeshProUGUI _minBoundText;
        [SerializeField] private TextMeshProUGUI _maxBoundText;

        /// <summary>Filled as far as the happiness reaches into the column.</summary>
        [SerializeField] private Image _fillImage;

        /// <summary>Shown when the happiness lies in the column, else <see cref="_inactiveState"/>.</summary>
        [SerializeField] private GameObject _activeState;
        [SerializeField] private GameObject _inactiveState;

        public int MinBound
        {
            get { return _minBound; }
        }

        public int MaxBound
        {
            get { return _maxBound; }
        }

        public bool IsCurrent { get; private set; }

        public void SetMinBound(int value)
        {
            _minBound = value;
            WriteBound(_minBoundText, value);
        }

        public void SetMaxBound(int value)
        {
            _maxBound = value;
            WriteBound(_maxBoundText, value);
        }

        /// <summary>Shows the city's happiness (percent) on the column.</summary>
        public void SetColumn(int happinessPercent)
        {
            WriteBound(_minBoundText, _minBound);
            WriteBound(_maxBoundText, _maxBound);

            IsCurrent = happinessPercent >= _minBound
                        && (happinessPercent < _maxBound || (happinessPercent == _maxBound && _maxBound >= 100));

            if (_fillImage != null)
            {
                var range = _maxBound - _minBound;
                _fillImage.fillAmount = range > 0 ? Mathf.Clamp01((float) (happinessPercent - _minBound) / range) : 0f;
            }
            if (_activeState != null)
            {
                _activeState.SetActive(IsCurrent);
            }
            if (_inactiveState != null)
            {
                _inactiveState.SetActive(!IsCurrent);
            }
        }

        private static void WriteBound(TextMeshProUGUI label, int value)
        {
            if (label != null)
            {
                label.text = value + "%";
            }
        }
    }
}
