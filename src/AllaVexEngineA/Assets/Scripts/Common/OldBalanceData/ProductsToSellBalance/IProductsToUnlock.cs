/*
 * Holds three settable lists of product unlock items, one each for heavy, farm and both.
 */
using System.Collections.Generic;

#region using

#endregion

public interface IProductsToUnlock
{
    List<IProductsToUnlockItem> ProductsForHeavy
    {
        get;
        set;
    }

    List<IProductsToUnlockItem> ProductsForFarm
    {
        get;
        set;
    }

    List<IProductsToUnlockItem> ProductsForBoth
    {
        get;
        set;
    }
}
