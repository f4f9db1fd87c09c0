/*
 * Declares the base contract for priced map buildings. It covers lock and upgrade state, the next
 * level building, products needed to unlock and upgrade, skip and refresh prices, energy cover ids
 * and a trouble report. A signal fires when upgrade products change.
 */
using Assets.LanraRa.Utilities.Pulls;
using System.Collections.Generic;
using Assets.Scripts.Engine.UI.Views.AttentionData;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using strange.extensions.signal.impl;
using Assets.LanraRa.Utilities;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api
{
    public interface IMapBuilding : IMapObject, IObjectWithPrice
    {
        bool IsLocked { get; set; }
        bool IsUpgradable { get; }
        bool CanBeUpgraded { get; }
        /// <summary>
        /// Returns another IMapBuilding, so the same contract describes each level.
        /// </summary>
        IMapBuilding NextLevelBuilding { get; }
        IProductsToUnlock ProductsToUnlock { get; set; }
        List<IProductForUpgrade> ProductsForUpgrade { get; set; }
        int PriceForRefresh { get; set; }
        int UserExpForConstract { get;  set; }
        int BuildingUnlockLevel { get; }
        List<Id<IMapObject>> EnergyCoverBuildings { get; set; }
        int CurrentSkipPrice { get; }

        /// <summary>
        /// Hands the building itself to listeners.
        /// </summary>
        Signal<IMapBuilding> EventOnProductsForUpgradeChanged { get; }

        void SkipBuilding();
        bool IsFunctional();

        bool IsObjectInLockedSubSector();
        AttentionData GetTroubles();

        void RefreshProductsForUpgrade();
    }
}
