/*
 * Shows the player's current city with the large-city sprite and reports the choice between
 * keeping it and creating a new world. Each button invokes SignalOnUserAnswer with a
 * ChooseWorldResult and the CityShortData set before Show. The mediator then hides the panel.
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
    public class CreateWorldView : UIPanelView
    {
        [Inject]
        public IPlayerProfile jPlayerProfile { get; set; }

        [SerializeField]
        private CityShortDataView _currentCity;
        [SerializeField]
        private Sprite _greateCitySprite;

        /// <summary>
        /// Assigned by the mediator before Show and passed back unchanged with either answer.
        /// </summary>
        public ShortCityData CityShortData { get; set; }

        public Action<ChooseWorldResult, ShortCityData> SignalOnUserAnswer;

        public override void Show()
        {
            base.Show();

            // The card shows the current player's city from the profile, not CityShortData; the
            // sprite is always _greateCitySprite.
            _currentCity.UpdateCity(jPlayerProfile.UserCity.CityName, 
                                    jPlayerProfile.CurrentLevelData.CurrentLevel,
                                    jPlayerProfile.UserCity.CityPopulation.GetTotalCityPopulation(),
                                    _greateCitySprite);
        }

        public void KeepCurrentButtonClick()
        {
            // The delegate is invoked directly, so a handler must be attached before a button is
            // clicked; invoking it while null throws NullReferenceException.
            SignalOnUserAnswer(ChooseWorldResult.Current, CityShortData);
        }

        public void OnNewWorldButtonClick()
        {
            SignalOnUserAnswer(ChooseWorldResult.CreateNew, CityShortData);
        }
    }
}
