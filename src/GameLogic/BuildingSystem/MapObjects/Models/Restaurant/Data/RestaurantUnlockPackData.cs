/// <summary>
/// A product id and quantity pair, marked Serializable and read from the JSON keys product_id and
/// count.
/// </summary>
[System.Serializable]
public class AwardProduct
{
	[Newtonsoft.Json.JsonProperty(PropertyName = "product_id")]
	public Assets.LanraRa.Utilities.Id<AllaVex.GameLogic.BuildingSystem.Products.Models.Api.Product> ProductId { get; set; }

	[Newtonsoft.Json.JsonProperty(PropertyName = "count")]
	public int Count { get; set; }
}
