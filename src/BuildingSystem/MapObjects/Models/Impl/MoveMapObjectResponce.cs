/*
 * Holds the JSON reply to moving a map object, which Newtonsoft.Json fills through the
 * JsonProperty keys. It gives the moved object, whether it reaches the main road, its own energy
 * and happiness state, and the ids of other buildings whose happiness or energy links turned on or
 * off.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;

namespace AllaVex.GameLogic.ServerCommunication.Models.Api
{
    public class MoveMapObjectResponce
    {
        [JsonProperty("model")]
        public BuildingSystem.MapObjects.Api.IMapObject MapObject;
        [JsonProperty("exit_to_main_road")]
        public bool IsConnectedToGeneralRoad { get; set; }
        /// <summary>
        /// Typed as an int rather than a bool, unlike IsConnectedToGeneralRoad, and the code gives
        /// no meaning to particular values.
        /// </summary>
        [JsonProperty("energy")]
        public int IsEnergyEnabled { get; set; }
        [JsonProperty("happiness_connected")]
        public int IsHappinessEnabled { get; set; }
        [JsonProperty("happiness_enabled")]
        public List<Id<IMapObject>> HappinessConnectedBuildings { get; set; }
        [JsonProperty("happiness_disabled")]
        public List<Id<IMapObject>> HappinessDisabledBuildings { get; set; }
        [JsonProperty("happiness")]
        public int HappinessPercent { get; set; }
        [JsonProperty("energy_enabled")]
        public List<Id<IMapObject>> EnergyСonnectedBuildings { get; set; }
        [JsonProperty("energy_disabled")]
        public List<Id<IMapObject>> EnergyDisconnectedBuildings { get; set; }
    }
}
