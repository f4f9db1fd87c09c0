/*
 * Declares a cloneable production entry: input products mapped to counts, one output product id,
 * an amount, timing values and a boost flag.
 */
using System;
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories
{
    public interface IProducingItemData : ICloneable
    {
        Dictionary<Id<Product>, int> IncomingProducts { get; set; }
        Id<Product> OutcomingProducts { get; set; }

        int Amount { get; set; }

        float ProducingTime { get; set; }

        bool IsBoosted { get; set; }

        int ProduceGoodTime { get; set; }

        /// <summary>
        /// Returns a product-to-count map, the same shape as IncomingProducts.
        /// </summary>
        Dictionary<Id<Product>, int> GetNotEnoughProductsList();
    }
}
