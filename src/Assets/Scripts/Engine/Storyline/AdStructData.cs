/*
 * JSON shape of an ad count and a generation time, under the keys "count" and "time".
 */
using Newtonsoft.Json;

public class AdStructData
{
    [JsonProperty("count")] public int AvailableAdsCount { get; set; }

    [JsonProperty("time")] public long AdsGenerationTime { get; set; }
}
