/*
 * JSON payload for the casino: the award list, plus the premium spin cost read from "cost".
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace AllaVex.GameLogic.Casino.Model
{
    public class CasinoData
    {
        [JsonProperty("awards")]
        public List<CasinoAward> Awards { get; set; }

        [JsonProperty("cost")]
        public int PremiumSpinCost{ get; set; }
    }
}
