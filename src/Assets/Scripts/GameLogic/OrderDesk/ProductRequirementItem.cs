/*
 * One product requirement of an order: which product and how many, read from JSON.
 */
using Newtonsoft.Json;

public class ProductRequirementItem : IProductRequirementItem
{
    [JsonProperty("product_id")]
    public int ProductID
    {
        get;
        set;
    }
    [JsonProperty("count")]
    public int Count
    {
        get;
        set;
    }
}
