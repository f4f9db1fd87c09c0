/*
 * Reward granted for an order: coins, experience and a product, mapped from the JSON keys shown.
 */
using Newtonsoft.Json;

public class AwardItem : IAwardItem
{
    [JsonProperty("coins")]
    public int Coins
    {
        get;
        set;
    }
    [JsonProperty("exp")]
    public int Experience
    {
        get;
        set;
    }
    [JsonProperty("product")]
    public AwardProduct Product
    {
        get;
        set;
    }
}
