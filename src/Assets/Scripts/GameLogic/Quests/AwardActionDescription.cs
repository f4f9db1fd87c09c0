using Newtonsoft.Json;

namespace AllaVex.GameLogic.Quests
{
    /// <summary>The text of an award kind (v1/game/award-action): "{0} coins" and the like, filled with the amount.</summary>
    public class AwardActionDescription : IAwardActionDescription
    {
        /// <summary>
        /// Bound to the server's JSON keys, so the property names may change freely.
        /// </summary>
        [JsonProperty("action_type")]
        public AwardActionTypes AwardActionType { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }
    }
}
