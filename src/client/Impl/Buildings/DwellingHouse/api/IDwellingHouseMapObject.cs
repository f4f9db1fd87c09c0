/*
 * Declares a priced dwelling house that needs happiness. It holds population and bank values, food
 * supply boosters and ids of food supply buildings, and signals when its bank properties change.
 */
using Assets.LanraRa.Utilities.Pulls;
using strange.extensions.signal.api;
using System.Collections.Generic;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Happiness;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.SupplyFood;
using strange.extensions.signal.impl;
using Assets.LanraRa.Utilities;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api
{
    public interface IDwellingHouseMapObject : IMapBuilding, IBuildingNeedHappiness, IObjectWithPrice
    {
        int MaxPopulation { get; set; }
        int Bank { get; set; }

        float BankPerSecond { get; set; }

        List<FoodSupplyBooster> Boosters { get; set; }

        List<Id<IMapObject>> FoodSupplyBuildings { get; set; }

        Signal<IDwellingHouseMapObject> EventOnBankPropertiesUpdated { get; }

        /// <summary>
        /// Takes a CoveredBuildingInfo; EventOnBankPropertiesUpdated hands the house itself to
        /// listeners.
        /// </summary>
        void UpdateBankProperties(CoveredBuildingInfo info);
    }
}
