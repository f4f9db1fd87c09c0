/*
 * Declares one truck slot needing a product type and amount, with load state, a coin reward and a
 * server-confirmed Load, plus the truck status values.
 */
using System;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;

namespace AllaVex.GameLogic.CityOrderDesk
{
    public interface ITruckSlot
    {
        bool IsProductsEnoughToLoad { get; }

        int CurrentRequiredProductsCount { get; }

        int CoinsReward { get; set; }

        int Position { get; set; }

        Id<Product> ProductTypeID { get; set; }

        Id<ITruckSlot> ID { get; set; }

        int ProductsNeed { get; set; }

        bool IsLoaded { get; set; }

        void Load(Action onServerConfirmedLoad);
    }
    
    /// <summary>
    /// Values are explicit and Locked is 5, so code reading an int status must not assume
    /// consecutive numbers.
    /// </summary>
    public enum TruckStatus
    {
        Standby = 0,
        InTrip = 1,
        ReturnedWithReward = 2,
        Locked = 5,
    }
}
