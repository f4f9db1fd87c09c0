/*
 * Shows the player's current city and another city from CityShortData side by side, choosing
 * sprites by comparing their levels. The choice is kept in _currentChoose, reset to Current on
 * every Show. Each button sets the choice and calls Hide, and Hide reports the choice through
 * SignalOnUserAnswer. Any other path that hides the panel reports Current unless Another was
 * clicked.
 */
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.PlayerProfile.Impl;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Commands;
using Assets.LanraRa.UI.Core.Views;
using System;
using UnityEngine;

namespace AllaVex.Engine.UI.Extensions.Authorize
{
    public class SelectWorldView : UIPanelView
    {
        [Inject]
        public IPlayerProfile jPlayerProfile { get; set; }

        [SerializeField]
        private CityShortDataView _currentCityShortData;
        [SerializeField]
        private CityShortDataView _anotherCityShortData;
        [SerializeField]
        private Sprite _poorCitySprite;
        [SerializeField]
        private Sprite _greateCitySprite;

        public ShortCityData CityShortData { get; set; }

        /// <summary>
        /// Reset on each Show, changed by the buttons and read only in Hide.
        /// </summary>
        private ChooseWorldResult _currentChoose;

        public Action<ChooseWorldResult, ShortCityData> SignalOnUserAnswer;

        public override void Show()
        {
            base.Show();

            // Defaults to Current, so closing the panel without pressing Another reports Current.
            _currentChoose = ChooseWorldResult.Current;

            Sprite currentCitySprite;
            Sprite anotherCitySprite;

            GetCitiesSprite(out currentCitySprite, out anotherCitySprite);

            _currentCityShortData.UpdateCity(jPlayerProfile.UserCity.CityName, 
                                             jPlayerProfile.CurrentLevelData.CurrentLevel,
                                             jPlayerProfile.UserCity.CityPopulation.GetTotalCityPopulation(),
                                             currentCitySprite);
            // The other city's level comes from CityData.Level and the current one from
            // CurrentLevelData.CurrentLevel; UpdateCity adds 1 to both.
            _anotherCityShortData.UpdateCity(CityShortData.CityData.CityName,
                                             CityShortData.CityData.Level,
                                             CityShortData.CityData.Population,
                                             anotherCitySprite);
        }

        public void OnCurrentWorldButtonClick()
        {
            _currentChoose = ChooseWorldResult.Current;
            Hide();
        }

        public void OnAnotherWorldButtonClick()
        {
            _currentChoose = ChooseWorldResult.Another;
            Hide();
        }

        public override void Hide()
        {
            // The answer is reported before the base hide, on every Hide call. The delegate must
            // be attached, or invoking it throws NullReferenceException.
            SignalOnUserAnswer(_currentChoose, CityShortData);
            base.Hide();
        }

        /// <summary>
        /// The higher level gets the large sprite and the lower the small one. For example, levels
        /// 5 and 3 give current large and other small; equal levels give both the large sprite.
        /// </summary>
        private void GetCitiesSprite(out Sprite currentCitySprite, out Sprite anotherCitySprite)
        {
            if (jPlayerProfile.CurrentLevelData.CurrentLevel > CityShortData.CityData.Level)
            {
                currentCitySprite = _greateCitySprite;
                anotherCitySprite = _poorCitySprite;
            }
            else if (jPlayerProfile.CurrentLevelData.CurrentLevel < CityShortData.CityData.Level)
            {
                currentCitySprite = _poorCitySprite;
                anotherCitySprite = _greateCitySprite;
            }
            else
            {
                currentCitySprite = anotherCitySprite = _greateCitySprite;
            }
        }
    }
}
