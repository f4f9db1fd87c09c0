/*
 * Declares a priced food supply building with float area sizes, a layout type, a maximum supply
 * timer, covered and uncovered building info lists, supply info, a coverage check by map id and a
 * layout change signal.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.SupplyFood;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.SupplyFood
{
    public interface ISupplyFoodMapBuilding : IMapBuilding, IObjectWithPrice
    {
        SignalOnSupplyFoodAoeLayotChanged SignalOnSupplyFoodAoeLayotChanged { get; }

        float SupplyAreaX { get; set; }

        float SupplyAreaY { get; set; }

        AoeLayout AoeLayoutType { get; set; }
        int MaxSupplyTimerValue { get; set; }


        /// <summary>
        /// Stores CoveredBuildingInfo entries rather than plain ids, unlike the power plant and
        /// happiness variants.
        /// </summary>
        List<CoveredBuildingInfo> CoveredBuildings { get; set; }

        List<CoveredBuildingInfo> UncoveredBuildings { get; set; }

        ISupplyFoodInfo FoodSupplyInfo { get; set; }

        void SwitchAoeLayout(AoeLayout newType);

        void UpdateCoveredBuildings(List<CoveredBuildingInfo> buildings);

        void UpdateFoodSupplyInfo(ISupplyFoodInfo info);

        bool Covers(Id<IMapObject> mapId);

        /// <summary>
        /// Accepts only dwelling house buildings.
        /// </summary>
        void AddCoveredBuilding(IDwellingHouseMapObject building);

        void RemoveCoveredBuilding(IDwellingHouseMapObject building);
    }
}
