/*
 * JSON model for one level: its experience value and a typed id.
 */
using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.DataManager;
using Newtonsoft.Json;

public class MLevel  {
    [JsonProperty("experience")]
    public int Experience { get; set; }

    [JsonProperty("id")]
    public Id<MLevel> ID { get; set; }
}
