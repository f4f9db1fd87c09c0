/*
 * Describes one market lot as deserialized from JSON, binding keys such as count, total_price and
 * city_name to properties through Newtonsoft.Json attributes.
 */
using Assets.LanraRa.Utilities;
using Newtonsoft.Json;
using AllaVex.GameLogic.BuildingSystem.Products;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;

namespace AllaVex.GameLogic.Auction
{
    public class Lot : ILot
    {
        [JsonProperty("id")]
        public Id<ILot> LotId { get; set; }

        [JsonProperty("product_id")]
        public Id<Product> ProductId { get; set; }

        [JsonProperty("count")]
        public int Amount { get; set; }

        [JsonProperty("total_price")]
        public int CurrentPrice { get; set; }

        [JsonProperty("city_name")]
        public string OwnerCityName { get; set; }

        [JsonProperty("slot_number")]
        public int SlotNumber { get; set; }

        [JsonProperty("status")]
        public LotStatus Status { get; set; }

        /// <summary>
        /// Excluded from JSON, so it stays null after deserialization until other code assigns the
        /// matching product.
        /// </summary>
        [JsonIgnore]
        public Product Product { get; set; }
    }
}
