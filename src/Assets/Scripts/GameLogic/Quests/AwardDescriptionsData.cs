/*
 * Keeps the award-kind texts as an interface list, bound to the JSON "award_descriptions" through
 * a private list of concrete AwardActionDescription. GetAwardDescription finds a text by award
 * type; LoadData passes this object to the server communicator and returns it through the
 * callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.LanraRa.Utilities.DataManager.Models.api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Models.api;
using Newtonsoft.Json;

namespace AllaVex.GameLogic.Quests
{
    /// <summary>
    /// The texts of the award kinds (v1/game/award-action, {"award_descriptions": [{"action_type", "description"}]}),
    /// which the quest panels show beside an award. Balance data: CommandLoadGameBalance loads it.
    /// </summary>
    public class AwardDescriptionsData : IAwardDescriptionsData
    {
        [JsonIgnore]
        public List<IAwardActionDescription> AwardDescriptions { get; set; } = new List<IAwardActionDescription>();

        /// <summary>
        /// Newtonsoft binds private members marked JsonProperty. The getter drops entries that are
        /// not AwardActionDescription; the setter turns null into an empty list.
        /// </summary>
        [JsonProperty("award_descriptions")]
        private List<AwardActionDescription> JsonAwardDescriptions
        {
            get { return AwardDescriptions.OfType<AwardActionDescription>().ToList(); }
            set { AwardDescriptions = value != null ? value.Cast<IAwardActionDescription>().ToList() : new List<IAwardActionDescription>(); }
        }

        [JsonIgnore]
        public string DataHash { get; set; }

        public IAwardActionDescription GetAwardDescription(AwardActionTypes type)
        {
            // On duplicate types the first match wins; no match gives null.
            return AwardDescriptions.FirstOrDefault(d => d.AwardActionType == type);
        }

        public void LoadData(IServerCommunicator serverCommunicator, ILocalDataManager localDataManager, Action<IGameBalanceData> callback)
        {
            serverCommunicator.LoadAwardDescriptions(this, data => callback(this));
        }
    }
}
