/*
 * Rebuilds the current user city's map list from the loaded data and waits for every map to
 * initialise before finishing. Execute stamps each map with its dictionary key as its sector id,
 * stores the profile id, and then starts each map's init with a shared countdown callback. The
 * last callback sets the city energy from the active sector's map and releases the command.
 */
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.GameLogic.GameManager.Models.api;
using strange.extensions.command.impl;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;

namespace AllaVex.GameLogic.GameManager.Controllers
{
    public class InitCityMapCommand : Command
    {
        //---------------------------------------------------------------
        // Public Properties
        //---------------------------------------------------------------
        [Inject]
        public LoadCityMapCommandData CommandInData { get; set; }

        [Inject]
        public SignalOnInitMapObjectsGenerator jSignalOnInitMapObjectsGenerator { get; set; }

        [Inject]
        public SignalInitMapObjectsGenerator jInitMapObjectsGenerator { get; set; }

        [Inject]
        public IGameManager jGameManager { get; set; }

        [Inject]
        public IDebug Debug { get; set; }

        private int _cityMapsToLoad;

        public override void Execute()
        {
            // Stays retained until the countdown reaches zero; with no loaded maps, no callback
            // arrives to release it.
            Retain();
            jGameManager.CurrentUserCity.CityMaps.Clear();
            foreach (var cityMapPair in CommandInData.LoadedCityMaps)
            {
                // The dictionary key is the sector id, copied onto the map before it joins the
                // city.
                cityMapPair.Value.BusinessSectorId = cityMapPair.Key;
                jGameManager.CurrentUserCity.CityMaps.Add(cityMapPair.Value);
            }

            jGameManager.CurrentProfileId = CommandInData.PlayerProfileId;

            // Set before any InitMap call, so a map that calls back synchronously cannot drive the
            // count to zero early.
            _cityMapsToLoad = CommandInData.LoadedCityMaps.Count;
            foreach (var cityMapPair in CommandInData.LoadedCityMaps)
            {
                cityMapPair.Value.InitMap(OnCityMapInitFinished);
            }
        }

        private void OnCityMapInitFinished()
        {
            // With three maps, the count goes 2, 1, 0, and only the third callback continues.
            _cityMapsToLoad--;
            if (_cityMapsToLoad > 0)
            {
                return;
            }

            // CommandInData.BusinessSectorId must be one of the LoadedCityMaps keys.
            jGameManager.CurrentUserCity.CityEnergy = CommandInData.LoadedCityMaps[CommandInData.BusinessSectorId].EnergyData;

            Release();
        }
    }

}
