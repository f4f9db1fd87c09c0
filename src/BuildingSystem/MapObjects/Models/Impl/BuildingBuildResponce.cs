using Newtonsoft.Json;
using System.Collections.Generic;

namespace AllaVex.GameLogic.ServerCommunication.Models.Api
{
    public class BuildingBuildResponce
    {
        [JsonProperty("model")]
        public BuildingSystem.MapObjects.Api.IMapObject Building;
        [JsonProperty("happiness")]
        public int HappinessPercent { get; set; }
        [JsonProperty("happiness_enabled")]
        public List<Id_IMapObject> HappinessConnectedBuildings { get; set; }
        [JsonProperty("energy_enabled")]
        public List<Id_IMapObject> EnergyEnabledBuildings { get; set; }
        [JsonProperty("energy_disabled")]
        public List<Id_IMapObject> EnergyDisabledBuildings { get; set; }
    }
}
