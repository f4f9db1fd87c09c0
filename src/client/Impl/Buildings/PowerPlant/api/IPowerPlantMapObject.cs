/*
 * Declares a priced power plant with an int area size, an area layout type, lists of covered and
 * uncovered building ids, and two signals about layout changes.
 */
using Assets.LanraRa.Utilities.Pulls;
using strange.extensions.signal.api;
using System.Collections.Generic;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using strange.extensions.signal.impl;
using Assets.LanraRa.Utilities;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api
{
    public interface IPowerPlantMapObject : IMapBuilding, IObjectWithPrice
    {
        SignalOnPowerPlantAoeLayotChanged EventOnPowerPlantAoeLayotChanged { get; }
        SignalOnPowerPlantAoeLayotChangedVerificated EventOnPowerPlantAoeLayotChangedVerificated { get; }

        int PowerAreaX { get; set; }

        int PowerAreaY { get; set; }

        AoeLayout AoeLayoutType { get; set; }

        List<Id<IMapObject>> CoveredBuildings { get; set; }
        List<Id<IMapObject>> UncoveredBuildings { get; set; }

        /// <summary>
        /// AoeLayoutType also has a setter, so the layout can be changed without this method.
        /// </summary>
        void SwitchAoeLayout(AoeLayout newType);

        /// <summary>
        /// Takes a building object, while both coverage lists store only ids.
        /// </summary>
        void AddCoveredBuilding(IMapBuilding building);

        void RemoveCoveredBuilding(IMapBuilding building);
    }
}
