/*
 * Fills one city summary card with a name, a localized level label, the population and an image.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace AllaVex.Engine.UI.Extensions.Authorize
{
    public class CityShortDataView : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _cityName;
        [SerializeField]
        private TextMeshProUGUI _cityLevel;
        [SerializeField]
        private TextMeshProUGUI _cityPopulation;
        [SerializeField]
        private Image _cityImage;

        public void UpdateCity(string cityName, int level, int population, Sprite citySprite)
        {
            _cityName.text = cityName;
            // The level is shown one-based, so a level of 0 displays as the label followed by "
            // 1".
            _cityLevel.text = Singleton<LocalizationMLS>.Instance.GetText("CHANGEACCOUNT_CITY_LEVEL") +" " + (level + 1).ToString();
            _cityPopulation.text = population.ToString();
            _cityImage.sprite = citySprite;
        }
    }
}
