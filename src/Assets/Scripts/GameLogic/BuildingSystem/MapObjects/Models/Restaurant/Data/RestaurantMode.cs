/*
 * One selectable restaurant mode: the bet charged in FindGame, the reward paid by CollectReward,
 * and the level sent to the server.
 */
using Newtonsoft.Json;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Restaurant.Data
{
    public class RestaurantMode
    {
        [JsonProperty("bet")]
        public int Bet { get; private set; }

        [JsonProperty("reward")]
        public int Reward { get; private set; }

        [JsonProperty("level")]
        public int Level { get; private set; }
    }
}
