/*
 * Reads one product requirement for an upgrade from JSON: the product id, the quantity asked for,
 * and the JSON "done" flag exposed as IsLoaded.
 */
using AllaVex.GameLogic.BuildingSystem.Products;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using Newtonsoft.Json;

using Assets.LanraRa.Utilities;

public class ProductForUpgrade : IProductForUpgrade
{
    [JsonProperty("id")]
    public Id<Product> ProductID { get; set; }

    [JsonProperty("count")]
    public int ProductsCount { get; set; }

    [JsonProperty("done")]
    public bool IsLoaded { get; set; }
}
