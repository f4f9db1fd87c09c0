/*
 * Tracks the city's power balance. Supply is the number of constructed power plants across all
 * city maps, and demand is the number of electricity-using buildings. Both are recomputed by full
 * scans each time a property is read rather than being cached. After injection, PostConstruct
 * subscribes to the build-started, build-finished and sector-update signals. Each relevant event
 * re-broadcasts this object on the energy-changed signal, so listeners read fresh totals.
 */
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.GameLogic.GameManager.Controllers;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;

namespace Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl
{
    public class MEnergyData : IEnergyData
    {
        public int EnergyUse => GetRequiredPower();
        public int EnergyLimit => GetAvailablePower();
        /// <summary>
        /// Can go negative when more consuming buildings exist than constructed plants. Reading it
        /// scans all maps twice, once for each operand.
        /// </summary>
        public int EnergyLeft => EnergyLimit - EnergyUse;
        
        /// <summary>
        /// Succeeds when one more consumer would still fit. With 3 in use and a limit of 4, 3 + 1
        /// &lt;= 4 is true; with 4 in use it is false. Only the current totals decide the result.
        /// </summary>
        public bool IsEnoughtEnergy(IBuildingWithElectricity electricityBuilding)
        {
            return EnergyUse + 1 <= EnergyLimit;
        }

        [Inject] public SignalOnEnergyDataChanged OnEnergyDataChanged { get; set; }
        [Inject] public SignalOnMapObjectBuildFinished OnMapObjectBuildingFinishedSignal { get; set; }
        [Inject] public SignalOnMapObjectBuildStarted OnMapObjectBuildStarted { get; set; }
        [Inject] public SignalOnCityMapLoaded OnCityMapLoaded { get; set; }
        [Inject] public IGameManager jGameManager { get; set; }
        [Inject] public IHardTutorial jHardTutorial { get; set; }
        [Inject] public SignalOnSectorUpdate jSignalOnSectorUpdate { get; set; }

        /// <summary>
        /// Runs once injection has filled the signal properties; subscribing before that would
        /// dereference null signals.
        /// </summary>
        [PostConstruct]
        public void PostConstruct()
        {
            OnMapObjectBuildingFinishedSignal.AddListener((o) =>
            {
                // Only consumers and power plants change the totals, so other map objects trigger
                // no dispatch.
                if (o is IBuildingWithElectricity || o is IPowerPlantMapObject)
                {
                    RefreshPowerData();
                }
            });        
            OnMapObjectBuildStarted.AddListener((o) =>
            {
                if (o is IBuildingWithElectricity || o is IPowerPlantMapObject)
                {
                    RefreshPowerData();
                }
            });

            // Sector updates refresh unconditionally, with no type filter.
            jSignalOnSectorUpdate.AddListener(RefreshPowerData);
        }

        private void RefreshPowerData()
        {
            // Sends no numbers, only this object. Receivers read EnergyUse, EnergyLimit and
            // EnergyLeft, which are computed at the moment they are read.
            OnEnergyDataChanged.Dispatch(this);
        }

        private int GetAvailablePower()
        {
            // Without a game manager, a current city or a map list there is nothing to count, so
            // supply is reported as zero.
            if (jGameManager == null || 
                jGameManager.CurrentUserCity == null ||
                jGameManager.CurrentUserCity.CityMaps == null)
            {
                return 0;
            }

            int power = 0;

            for (var i = 0; i < jGameManager.CurrentUserCity.CityMaps.Count; i++)
            {
                ICityMap cityMap = jGameManager.CurrentUserCity.CityMaps[i];

                for (var j = 0; j < cityMap.MapObjects.Count; j++)
                {
                    IMapObject mapObject = cityMap.MapObjects[j];

                    // Each constructed plant adds exactly one unit, whatever its type; plants
                    // still being built add nothing.
                    if (mapObject is IPowerPlantMapObject powerPlantMapObject && mapObject.IsConstructed)
                    {
                        power++;
                    }
                }
            }

            return power;
        }

        private int GetRequiredPower()
        {
            if (jGameManager == null || 
                jGameManager.CurrentUserCity == null ||
                jGameManager.CurrentUserCity.CityMaps == null)
            {
                return 0;
            }

            int power = 0;

            for (var i = 0; i < jGameManager.CurrentUserCity.CityMaps.Count; i++)
            {
                ICityMap cityMap = jGameManager.CurrentUserCity.CityMaps[i];

                for (var j = 0; j < cityMap.MapObjects.Count; j++)
                {
                    IMapObject mapObject = cityMap.MapObjects[j];

                    // Every consumer counts one unit whether or not it is constructed, so a
                    // building that has just started construction already raises demand.
                    if (mapObject is IBuildingWithElectricity buildingWithElectricity)
                    {
                        power++;
                    }
                }
            }

            return power;
        }


    }
}
