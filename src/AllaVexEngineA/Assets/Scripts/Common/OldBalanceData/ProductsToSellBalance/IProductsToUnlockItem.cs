/*
 * Pairs a product identifier, typed as Id<Product>, with a settable integer count.
 */
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;

#region using

#endregion

public interface IProductsToUnlockItem
{
    Id<Product> ProductID
    {
        get;
        set;
    }

    int Count
    {
        get;
        set;
    }
}
