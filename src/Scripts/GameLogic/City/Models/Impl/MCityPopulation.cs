/*
 * Derives housing totals for the current user's city and keeps tax figures in step with city
 * changes. The two counters walk every map of the game manager's current city and add up
 * MaxPopulation of dwelling houses: one counts all houses and one only the functional ones. After
 * injection, PostConstruct subscribes to building, road, power, map-load and level-up signals.
 * Most of these re-fetch tax info from the server, while changes to a dwelling house's power or
 * road link only raise the population-updated signal.
 */
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.UtilitesEngine;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Controllers;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using UnityEngine;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Impl;
using AllaVex.GameLogic.GameManager.Controllers;
using Debug = UnityEngine.Debug;

namespace AllaVex.GameLogic.City.Models.Impl
{
    public class MCityPopulation : ICityPopulation
    {
        [Inject]
        public IServerCommunicator jServerCommunicator { get; set; }
        [Inject]
        public IGameManager jGameManager { get; set; }

        [Inject]
        public IPlayerProfile jPlayerProfile { get; set; }

        [Inject]
        public SignalOnMovedMapObjectOnServer jSignalMoveMapObject { get; set; }

        [Inject]
        public SignalOnMapObjectBuildFinished jSignalOnMapObjectBuildFinished { get; set; }

        [Inject]
        public SignalOnMountObjects SignalOnMountObjects
        {
            get;
            set;
        }

        [Inject]
        public SignalOnDeleteRoads SignalOnDeleteRoads
        {
            get;
            set;
        }
        
		[Inject]
		public SignalOnPowerPlantEnabled jSignalOnPowerPlantEnabled { get; set; }

		[Inject]
		public SignalOnCityMapLoaded SignalOnCityMapLoaded { get; set; }
        
        [Inject]
	    public SignalOnCityPopulationUpdated SignalOnCityPopulationUpdated { get; set; }

        [Inject]
        public SignalOnBuildingElectricityChanged SignalOnBuildingElectricityChanged{ get; set; }
        
        [Inject]
        public SignalOnBuildingRoadConnectionChanged SignalOnBuildingRoadConnectionChanged { get; set; }
        
        [Inject]
        public UserLevelUpSignal OnUserLevelUpSignal { get; set; }

        /// <summary>
        /// Counts the capacity of every dwelling house whatever its state; for example, houses of
        /// 10 and 20 give 30.
        /// </summary>
        public int GetTotalApartments()
        {
            int result = 0;
            foreach (ICityMap cityMap in jGameManager.CurrentUserCity.CityMaps)
            {
                foreach (IMapObject mapObject in cityMap.MapObjects)
                {
                    IDwellingHouseMapObject house = mapObject as IDwellingHouseMapObject;
                    if (house != null)
                    {
                        result += house.MaxPopulation;
                    }
                }
            }
            return result;
        }

		/// <summary>
		/// Adds a house only when IsFunctional is true, so with the same two houses and only the
		/// first functional, the result is 10. Every dwelling house is cast to IMapBuilding, so a
		/// house that does not implement it throws.
		/// </summary>
		public int GetTotalCityPopulation()
		{
		    int population = 0;
		   for (int i = 0; i < jGameManager.CurrentUserCity.CityMaps.Count; i++)
		    {
			    ICityMap cityMap = jGameManager.CurrentUserCity.CityMaps[i];
			    for (int j = 0; j < cityMap.MapObjects.Count; j++)
			    {
				    IMapObject mapObject = cityMap.MapObjects[j];
				    IDwellingHouseMapObject house = mapObject as IDwellingHouseMapObject;
				    if (house != null && ((IMapBuilding)house).IsFunctional())
				    {
					    population += house.MaxPopulation;
				    }
			    }
		    }
			
			return population;
		}

        /// <summary>
        /// Runs after injection, so the signal properties used below are already set.
        /// </summary>
        [PostConstruct]
        public void PostConstacrt()
        {
            jSignalMoveMapObject.AddListener((mapObject) =>
            {
                UpdatePopulation();
            });

            jSignalOnMapObjectBuildFinished.AddListener((mapObject) =>
            {

                // Finished roads trigger nothing. Dwelling houses raise the population-updated
                // signal before the tax refresh, and other buildings only refresh taxes.
                if (mapObject.MapObjectType == MapObjectintTypes.Road)
                {
                    return;
                }

                if (mapObject.MapObjectType == MapObjectintTypes.DwellingHouse)
                {
                    SignalOnCityPopulationUpdated.Dispatch();
                }

                UpdatePopulation();
                
            });

            SignalOnMountObjects.AddListener((list) =>
            {
                UpdatePopulation();
            });

            SignalOnDeleteRoads.AddListener((list) =>
            {
                UpdatePopulation();
            });

			jSignalOnPowerPlantEnabled.AddListener((o, r) =>
			{
				UpdatePopulation();
			});

			SignalOnCityMapLoaded.AddListener((id, city, cityMap) =>
			{
				UpdatePopulation();
			});

            // Power and road-link changes never refresh taxes; they only notify listeners when the
            // building is a dwelling house.
            SignalOnBuildingElectricityChanged.AddListener((mapObject, isEnabled) =>
            {
                if (mapObject.MapObjectType == MapObjectintTypes.DwellingHouse)
                {
                    SignalOnCityPopulationUpdated.Dispatch();
                }
            });

            SignalOnBuildingRoadConnectionChanged.AddListener((mapObject) =>
            {
                if (mapObject.MapObjectType == MapObjectintTypes.DwellingHouse)
                {
                    SignalOnCityPopulationUpdated.Dispatch();
                }
            });

            OnUserLevelUpSignal.AddListener((levelUp) =>
            {
                UpdatePopulation();
            });
               
        }

        private void UpdatePopulation()
        {
            // While in friend mode, no tax request is sent.
            if (!jGameManager.IsFriendMode)
            {
                UpdateTaxes();
            }

        }

        private void UpdateTaxes()
        {

            // The reply is written into the player profile's city, not the game manager's current
            // city that the counters read. Only the daily rate and current coins change; neither
            // the CityTaxes signals nor its timer are touched.
            jServerCommunicator.GetTaxesInfo((taxes) =>
            {
                jPlayerProfile.UserCity.CityTaxes.CoinsPerDay = taxes.CoinsPerDay;

                jPlayerProfile.UserCity.CityTaxes.CurrentCoins = taxes.CurrentCoins;

            });

        }
    }
}
