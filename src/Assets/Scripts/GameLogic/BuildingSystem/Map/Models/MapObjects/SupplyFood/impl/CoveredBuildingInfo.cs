using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using Newtonsoft.Json;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.SupplyFood
{
    public class CoveredBuildingInfo
    {
        [JsonProperty("building_map_id")]
        public Id<IMapObject> BuildingId { get; set; }

        [JsonProperty("bank")]
        public int Bank { get; set; }

        [JsonProperty("bank_per_second")]
        public float BankPerSecond { get; set; }

        [JsonProperty("food_building")]
        public List<FoodSupplyBooster> Boosters { get; set; }

        [JsonProperty("food_supply_cover")]
        public List<Id<IMapObject>> FoodSupplyBuildings { get; set; }
    }
}
