using Assets.LanraRa.Utilities;
using Newtonsoft.Json;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.SupplyFood
{
    public class FoodSupplyBooster
    {
        [JsonProperty("id")]
        public Id<IMapObject> FoodSupplyBuildingId { get; set; }

        [JsonProperty("start")]
        public long StartTime { get; set; }

        [JsonProperty("end")]
        public long EndTime { get; set; }

        [JsonIgnore]
        public long Duration { get { return EndTime - StartTime; } }
    }
}
