/*
 * JSON model for one product's balance values; name and description are not stored but looked up
 * in localization under keys built from the id.
 */
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using Newtonsoft.Json;
using System.Collections.Generic;
using Assets.Scripts.GameLogic.BuildingSystem.ProductCategory.Models.Api;

namespace AllaVex.GameLogic.BuildingSystem.Products.Models.Api
{
    public class Product 
    {
        [JsonProperty("id")]
        public Id<Product> ProductTypeID { get; set; }

        public string ProductName
        {
            // For an id whose value formats as 12, the key is OBJECT_PRODUCT_12; the description
            // uses OBJECT_PRODUCT_DSCR_12.
            get { return Singleton<LocalizationMLS>.Instance.GetText(string.Format("OBJECT_PRODUCT_{0}", ProductTypeID.Value), false); }
        }

        public string ProductDescription
        {
            get { return Singleton<LocalizationMLS>.Instance.GetText(string.Format("OBJECT_PRODUCT_DSCR_{0}", ProductTypeID.Value), false); }
        }

        /// <summary>
        /// Read from the player_level field.
        /// </summary>
        [JsonProperty("player_level")]
        public int UnlockLevel { get; set; }

        [JsonProperty("hard_price")]
        public int HardPrice { get; set; }

        [JsonProperty("bss_id")]
        public Id<IBusinessSector> SectorID { get; set; }

        [JsonProperty("exp_up")]
        public int ExperienceUp { get; set; }

        [JsonProperty("auction_min_price")]
        public int AuctionMinimumPrice { get; set; }

        [JsonProperty("auction_max_price")]
        public int AuctionMaximumPrice { get; set; }

        [JsonProperty("product_categories")]
        public List<Id<IProductCategory>> ProductCategories { get; set; }

        [JsonProperty("level")]
        public int Level { get; set; }
    }
}
