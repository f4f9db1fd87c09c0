/*
 * Declares a map building that produces goods. It exposes a slot limit, the entries it can
 * produce, its current produce slots and two state flags. Shipping and skipping of slots are
 * callback-based.
 */
using Assets.LanraRa.Utilities.Pulls;
using System;
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl;
using AllaVex.GameLogic.BuildingSystem.Products;


namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Production
{
    public interface IProductionBuilding : IMapBuilding
    {
        int MaximalSlotsCount { get; set; }

        List<IProducingItemData> AvaliableProducingGoods { get; set; }
        List<IProduceSlot> CurrentProduceSlots { get; set; }

        bool IsProductionEmpty { get; }
        bool HasProductsToCollect { get; }

        bool IsProduced();
        /// <summary>
        /// Returns nothing; a slot is handed back through onSuccess instead.
        /// </summary>
        void ShipProduct(int packetId, Action<IProduceSlot> onSuccess);
        
        /// <summary>
        /// Takes a typed slot id rather than the int used by ShipProduct, and reports a slot
        /// through the callback.
        /// </summary>
        void SkipSlot(Id<IProduceSlot> slotId, Action<IProduceSlot> callback);
    }
}
