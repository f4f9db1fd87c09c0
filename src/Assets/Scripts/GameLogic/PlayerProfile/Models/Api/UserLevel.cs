namespace AllaVex.GameLogic.PlayerProfile.Models.Api
{
    using System.Collections.Generic;
    using AllaVex.GameLogic.Quests;
    using Newtonsoft.Json;

    /// <summary>
    /// A player level of the balance (/v1/game/level, IUserLevelsData.Levels): the experience that completes it and
    /// the awards given on reaching the next level.
    /// </summary>
    public class UserLevel
    {
        [JsonProperty("experience")]
        public int Experience { get; set; }

        [JsonProperty("awards")]
        public List<IAwardAction> awards = new List<IAwardAction>();
    }
}
