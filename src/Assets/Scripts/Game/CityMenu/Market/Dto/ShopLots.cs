/*
 * Holds a deserialized market shop response: an int-to-int map of filter levels, the level at
 * which the auction opens, and the list of lots.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace AllaVex.GameLogic.Auction
{
    public class ShopLots : IShopLots
    {
        [JsonProperty("levels")]
        public Dictionary<int, int> LevelsForFilters { get; set; }

        [JsonProperty("min-level-market")]
        public int OpenAuctionLevel { get; set; }

        [JsonProperty("shops")]
        public List<ILot> Lots { get; set; }
    }
}
