/*
 * Deserialized description of one casino award. The constructor sets the defaults that stay when
 * JSON omits a field, with ProductId -1 meaning no product. AwardType casts the raw Type to
 * CasinoAwardType.
 */
using System;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using Newtonsoft.Json;

namespace AllaVex.GameLogic.Casino.Model
{
    public class CasinoAward
    {
        public CasinoAward()
        {
            Count = 0;
            Type = 0;
            ProductId = -1;
        }

        [JsonProperty("count")] 
        public int Count { get; set; }

        [JsonProperty("type")] 
        public int Type { get; set; }

        [JsonProperty("product_id")] 
        public Id<Product> ProductId { get; set; }

        public CasinoAwardType AwardType => (CasinoAwardType)Type;
    }
}
