/*
 * Maps JSON data for products to unlock, split by the keys products_heavy, products_farm and
 * products_both, where each entry pairs a product id with a count.
 */
using System;
using System.Collections.Generic;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using Newtonsoft.Json;

[Serializable]
public class ProductsToUnlock: IProductsToUnlock
{
    [JsonProperty("products_heavy")]
    public List<IProductsToUnlockItem> ProductsForHeavy { get; set; }

    [JsonProperty("products_farm")]
    public List<IProductsToUnlockItem> ProductsForFarm { get; set; }

    [JsonProperty("products_both")]
    public List<IProductsToUnlockItem> ProductsForBoth { get; set; }
}

[Serializable]
public class ProductsToUnlockItem : IProductsToUnlockItem
{
    [JsonProperty("product_id")]
    public Assets.LanraRa.Utilities.Id<Product> ProductID { get; set; }

    /// <summary>
    /// Number of that product, read from the "count" key.
    /// </summary>
    [JsonProperty("count")]
    public int Count { get; set; }
}
