/*
 * JSON response models for road creation and deletion, read with Newtonsoft.Json through the
 * JsonProperty names, where each list holds map object ids. CreateRoadResponse nests the split of
 * buildings with and without a main-road exit inside a Buildings object and adds happiness and
 * energy lists. DeleteRoadResponse carries the same two lists flat at its top level.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;

namespace AllaVex.GameLogic.ServerCommunication.Models.Api
{
    public class Buildings
    {
        [JsonProperty("exit_main_road")]
        public List<Id<IMapObject>> ExitToMainRoadBuildings { get; set; }
        [JsonProperty("not_exit_main_road")]
        public List<Id<IMapObject>> NotExitToMainRoadBuildings { get; set; }
    }

    public class CreateRoadResponse
    {
        [JsonProperty("roads")]
        public List<Id<IMapObject>> Roads { get; set; }
        [JsonProperty("buildings")]
        public Buildings Buildings { get; set; }
        /// <summary>
        /// Happiness arrives as a plain integer, and the property name treats it as a percentage.
        /// </summary>
        [JsonProperty("happiness")]
        public int HappinessPercent { get; set; }
        [JsonProperty("happiness_enabled")]
        public List<Id<IMapObject>> HappinessConnectedBuildings { get; set; }
        [JsonProperty("energy_enabled")]
        public List<Id<IMapObject>> EnergyEnabledBuildings { get; set; }       
        [JsonProperty("energy_disabled")]
        public List<Id<IMapObject>> EnergyDisabledBuildings { get; set; }
    }

    public class DeleteRoadResponse
    {
        [JsonProperty("exit_main_road")]
        public List<Id<IMapObject>> ExitToMainRoadBuildings { get; set; }
        [JsonProperty("not_exit_main_road")]
        public List<Id<IMapObject>> NotExitToMainRoadBuildings { get; set; }
        [JsonProperty("happiness")]
        public int HappinessPercent { get; set; }
        [JsonProperty("happiness_disabled")]
        public List<Id<IMapObject>> HappinessDisabledBuildings { get; set; }
    }
}
