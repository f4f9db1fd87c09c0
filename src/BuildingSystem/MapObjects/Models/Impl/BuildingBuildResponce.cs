/*
 * Describes the JSON reply to a build request: Newtonsoft.Json maps each snake_case key onto a
 * member. The result is the placed map object, a happiness percentage, and the ids of buildings
 * whose happiness link or energy supply is now on or off.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;

namespace AllaVex.GameLogic.ServerCommunication.Models.Api
{
    public class BuildingBuildResponce
    {
        [JsonProperty("model")]
        public BuildingSystem.MapObjects.Api.IMapObject Building;
        [JsonProperty("happiness")]
        public int HappinessPercent { get; set; }
        [JsonProperty("happiness_enabled")]
        public List<Id<IMapObject>> HappinessConnectedBuildings { get; set; }
        [JsonProperty("energy_enabled")]
        public List<Id<IMapObject>> EnergyEnabledBuildings { get; set; }
        [JsonProperty("energy_disabled")]
        public List<Id<IMapObject>> EnergyDisabledBuildings { get; set; }
    }
}
