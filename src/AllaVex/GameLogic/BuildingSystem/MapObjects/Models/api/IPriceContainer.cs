/*
 * Holds a cost read from JSON: soft and hard currency amounts, per-product quantities keyed by
 * product id, and a PriceType saying which of these parts apply. The three IsNeed properties
 * derive from PriceType alone and never read the amounts. A zero amount therefore still counts as
 * needed when its type includes it.
 */
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using Newtonsoft.Json;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api
{
    [System.Serializable]
    public class Price
    {
        #region properties

        [JsonProperty("cost_soft")]
        public int SoftPrice { get; set; }

        [JsonProperty("cost_hard")]
        public int HardPrice { get; set; }

        /// <summary>
        /// Maps each product id to the quantity required.
        /// </summary>
        [JsonProperty("cost_resources")]
        public Dictionary<Id<Product>, int> ProductsPrice { get; set; }

        [JsonProperty("cost_type")]
        public PriceType PriceType { get; set; }

        public bool IsNeedSoft

        {
            get
            {
                // True for the four types that include soft currency. SoftAndHard, for instance,
                // makes IsNeedSoft and IsNeedHard true and IsNeedProducts false.
                return PriceType == PriceType.OnlySoft
                    || PriceType == PriceType.SoftAndHard
                    || PriceType == PriceType.SoftHardResources
                    || PriceType == PriceType.SoftAndResources;
            }
        }

        public bool IsNeedHard

        {
            get
            {
                return PriceType == PriceType.OnlyHard
                       || PriceType == PriceType.SoftAndHard
                    || PriceType == PriceType.SoftHardResources
                    || PriceType == PriceType.HardAndResources;
            }
        }

        public bool IsNeedProducts

        {
            get
            {
                // OnlyResources is the one type that needs products and nothing else.
                return PriceType == PriceType.OnlyResources
                       || PriceType == PriceType.HardAndResources
                       || PriceType == PriceType.SoftHardResources
                       || PriceType == PriceType.SoftAndResources;
            }
        }

       #endregion
    }
}
