using System.Collections.Generic;
using Newtonsoft.Json;

namespace AllaVex.GameLogic.ServerCommunication.Models.Api
{
    public class Buildings
    {
        [JsonProperty("exit_main_road")]
        public List<Id_IMapObject> ExitToMainRoadBuildings { get; set; }
        [JsonProperty("not_exit_main_road")]
        public List<Id_IMapObject> NotExitToMainRoadBuildings { get; set; }
    }

    public class CreateRoadResponse
    {
        [JsonProperty("roads")]
        public List<Id_IMapObject> Roads { get; set; }
        [JsonProperty("buildings")]
        public Buildings Buildings { get; set; }
        [JsonProperty("happiness")]
        public int HappinessPercent { get; set; }
        [JsonProperty("happiness_enabled")]
        public List<Id_IMapObject> HappinessConnectedBuildings { get; set; }
        [JsonProperty("energy_enabled")]
        public List<Id_IMapObject> EnergyEnabledBuildings { get; set; }       
        [JsonProperty("energy_disabled")]
        public List<Id_IMapObject> EnergyDisabledBuildings { get; set; }
    }

    public class DeleteRoadResponse
    {
        [JsonProperty("exit_main_road")]
        public List<Id_IMapObject> ExitToMainRoadBuildings { get; set; }
        [JsonProperty("not_exit_main_road")]
        public List<Id_IMapObject> NotExitToMainRoadBuildings { get; set; }
        [JsonProperty("happiness")]
        public int HappinessPercent { get; set; }
        [JsonProperty("happiness_disabled")]
        public List<Id_IMapObject> HappinessDisabledBuildings { get; set; }
    }
}
