/*
 * Loads the city maps for a requested city into a shared data object. It either reuses maps the
 * player's profile or an earlier load already holds, or fetches every available sector map plus
 * the city's locked sub-sectors from the server. On the server path the command stays retained
 * until the sub-sector callback and every sector-map callback have arrived, in either order.
 * SetSectors then gives each loaded map its own locked sub-sectors.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.GlobalCityMap.Models;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Impl;
using AllaVex.GameLogic.GameManager.Controllers;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using strange.extensions.command.impl;
using strange.extensions.injector.api;

namespace AllaVex.GameLogic.GameManager.Controllers
{
    public class LoadCityMapCommand : Command
    {
        [Inject] public LoadCityMapCommandData jCommandInData { get; set; }
        [Inject] public IGameManager jGameManager { get; set; }
        [Inject] public IInjectionBinder jInjectionBinder { get; set; }
        [Inject] public IServerCommunicator jServerCommunicator { get; set; }
        [Inject] public IPlayerProfile jPlayerProfile { get; set; }

        /// <summary>
        /// Count of sector maps still awaited. Completion needs this at or below zero and
        /// isLoadedSubSectors set.
        /// </summary>
        private int _mustLoadCities;
        private bool isLoadedSubSectors = false;
        private CityLockedSectors _lockedSectors;

        public override void Execute()
        {
            // Retain keeps the command alive after Execute returns so server callbacks can finish
            // it; each exit path below ends with Release.
            Retain();

            // Existing map views are cleared before any path is chosen, even when nothing is
            // reloaded.
            foreach (var cityMapView in jGameManager.CityMapViews)
            {
                if (cityMapView.Value.CityMapModel != null) {

                    cityMapView.Value.CityMapModel.ClearMapView();
                }
            }
            // Stays false on both early-return paths and becomes true only when the server load is
            // taken.
            jCommandInData.IsShouldUpdatePopulation = false;

            // The player's own city with a map for the requested sector is served from the profile
            // with no server call: its maps are copied in, skipping nulls and sectors already
            // present.
            if (jPlayerProfile.UserCity.Id == jCommandInData.UserCity && 
                jPlayerProfile.UserCity.CityMaps.Any(cityMap =>
                    cityMap.BusinessSectorId == jCommandInData.BusinessSectorId))
            {
                foreach (ICityMap cityMap in jPlayerProfile.UserCity.CityMaps)
                {
                    if (cityMap != null && !jCommandInData.LoadedCityMaps.ContainsKey(cityMap.BusinessSectorId))
                    {
                        jCommandInData.LoadedCityMaps.Add(cityMap.BusinessSectorId, cityMap);
                    }
                }

                Release();
                return;
            }

            // Outside preview, if the current city is the requested one and the requested sector
            // is already loaded, nothing is reloaded.
            if (!jCommandInData.IsPreview && jGameManager.CurrentUserCity != null && jGameManager.CurrentUserCity.Id == jCommandInData.UserCity &&
                jCommandInData.LoadedCityMaps.ContainsKey(jCommandInData.BusinessSectorId))
            {
                Release();
                return;
            }

            jCommandInData.IsShouldUpdatePopulation = true;

            // Cleared so the callbacks' Add calls start from an empty dictionary.
            jCommandInData.LoadedCityMaps.Clear();

            // Example: three available sectors start the counter at 3; if sub-sectors arrive
            // first, nothing completes until the third map callback brings it to 0.
            _mustLoadCities = jCommandInData.AvaliableSectorsIDs.Count;
            isLoadedSubSectors = false;
            // With no available sectors the counter is already 0, so this callback alone completes
            // the command.
            jServerCommunicator.LoadSubSectors(jCommandInData.UserCity, OnLoadSubSectors);

            foreach (Id<IBusinessSector> businessSectorId in jCommandInData.AvaliableSectorsIDs)
            {
                if (jCommandInData.LoadedCityMaps.ContainsKey(businessSectorId))
                {
                    continue;
                }
                jServerCommunicator.LoadBusinessSectroMap(jCommandInData.UserCity, jCommandInData.PlayerProfileId, businessSectorId, OnLoadCitySectorMap);
            }
        }

        private void OnLoadSubSectors(CityLockedSectors cityLockedSectors)
        {
            isLoadedSubSectors = true;
            _lockedSectors = cityLockedSectors;
            if (_mustLoadCities <= 0)
            {
                SetSectors();
                Release();
            }
        }

        private void OnLoadCitySectorMap(Id<IUserCity> cityId, ICityMap cityMap, Id<IPlayerProfile> userId, Id<IBusinessSector> sectorId)
        {
            // Each map callback adds its map and decrements. Whichever callback finds both
            // conditions met calls SetSectors and Release.
            jCommandInData.LoadedCityMaps.Add(sectorId, cityMap);
            _mustLoadCities--;
            if (_mustLoadCities <= 0 && isLoadedSubSectors)
            {
                SetSectors();
                Release();
            }
        }

        private void SetSectors()
        {
            foreach (KeyValuePair<Id<IBusinessSector>, ICityMap> map in jCommandInData.LoadedCityMaps)
            {
                // A map gets only the locked sub-sectors whose BusinessSectorId equals its own
                // key. They are assigned before its sub-sectors are ordered.
                map.Value.SubSectors.LockedSectors =
                    _lockedSectors.LockedSectors.Where(s => s.BusinessSectorId == map.Key).ToList();
                map.Value.SubSectors.OrderSubSectors(map.Value);
            }
        }
    }

    /// <summary>
    /// Request and result object for the load commands. LoadedCityMaps and AvaliableSectorsIDs must
    /// be non-null, because they are cleared, added to and counted without checks.
    /// LoadGlobalCityMapCommand writes GlobalCityMap.
    /// </summary>
    public class LoadCityMapCommandData
    {
        public Id<IPlayerProfile> PlayerProfileId;
        public Id<IUserCity> UserCity;
        public Id<IBusinessSector> BusinessSectorId;
        public Dictionary<Id<IBusinessSector>, ICityMap> LoadedCityMaps;
        public List<Id<IBusinessSector>> AvaliableSectorsIDs;
        public bool IsShouldUpdatePopulation;
        public bool IsCurrentLoadedCity { get; set; }
        public bool IsPreview { get; set; }
        public IGlobalCityMap GlobalCityMap { get; set; }
    }
}
