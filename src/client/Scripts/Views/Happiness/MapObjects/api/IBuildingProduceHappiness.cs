/*
 * Declares a map object, also an IPullableObject, with float happiness area sizes, a layout type,
 * lists of covered and uncovered building ids and a layout change signal.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine.UI.Views.AttentionData;
using Assets.LanraRa.Utilities.Pulls;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using strange.extensions.signal.api;
using strange.extensions.signal.impl;
using Assets.LanraRa.Utilities;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Happiness
{
    public interface IBuildingProduceHappiness : IMapObject, IPullableObject
    {
        SignalOnHappinessAoeLayotChanged EventOnHappinessAoeLayotChanged { get; }

        float HappinessAreaX { get; set; }

        float HappinessAreaY { get; set; }

        AoeLayout AoeLayoutType { get; set; }

        List<Id<IMapObject>> CoveredBuildings { get; set; }
        List<Id<IMapObject>> UncoveredBuildings { get; set; }

        void SwitchAoeLayout(AoeLayout newType);
        /// <summary>
        /// Add and remove take IBuildingNeedHappiness objects, while the lists hold plain map
        /// object ids.
        /// </summary>
        void AddCoveredBuilding(IBuildingNeedHappiness building);
        void RemoveCoveredBuilding(IBuildingNeedHappiness building);
    }
}
