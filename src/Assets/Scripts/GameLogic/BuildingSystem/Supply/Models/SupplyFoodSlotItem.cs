/*
 * One slot of a food supply as read from JSON: the product it takes, how many, and whether it is
 * loaded, which comes from the "status" key.
 */
using Newtonsoft.Json;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using Assets.LanraRa.Utilities;

public class SupplyFoodSlotItem : ISupplyFoodSlotItem
{
    [JsonProperty("id")]
    public Id<ISupplyFoodSlotItem> SlotID { get; set; }
    [JsonProperty("product_id")]
    public Id<Product> ProductID { get; set; }
    [JsonProperty("count")]
    public int ProductsCount { get; set; }
    [JsonProperty("status")]
    public bool IsLoaded { get; set; }
}
