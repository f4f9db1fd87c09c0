/*
 * Maps product ids to GoToType values from five JSON lists keyed by the strings 1 to 5. Init
 * builds the lookup and must run before GetGoToType can return anything but the default.
 */
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.UI.Views.Tooltips;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace GameLogic.BuildingSystem.Products.Models.impl
{
    public class ProductSourceTable
    {
        private readonly Dictionary<Id<Product>, GoToType> _productsByGoToType = new Dictionary<Id<Product>, GoToType>();

        [JsonProperty("1")]
        private List<Id<Product>> Cinema { get; set; }

        [JsonProperty("2")]
        private List<Id<Product>> FarmOrderDesk { get; set; }

        [JsonProperty("3")]
        private List<Id<Product>> IndustrialOrderDesk { get; set; }

        [JsonProperty("4")]
        private List<Id<Product>> CityOrderDesk { get; set; }

        [JsonProperty("5")]
        private List<Id<Product>> TradingShop { get; set; }

        public void Init()
        {
            // The lists are read in a fixed order and later ones overwrite earlier entries, so a
            // product listed in both Cinema and TradingShop ends as TradingShop. Every list must
            // be present, because reading Count on a null list throws.
            for (var i = 0; i < Cinema.Count; i++)
            {
                _productsByGoToType[Cinema[i]] = GoToType.Cinema;
            }

            for (var i = 0; i < FarmOrderDesk.Count; i++)
            {
                _productsByGoToType[FarmOrderDesk[i]] = GoToType.FarmOrderDesk;
            }

            for (var i = 0; i < IndustrialOrderDesk.Count; i++)
            {
                // The industrial list maps to HeavyIndustryOrderDesk, the only list whose enum
                // name differs from its own.
                _productsByGoToType[IndustrialOrderDesk[i]] = GoToType.HeavyIndustryOrderDesk;
            }

            for (var i = 0; i < CityOrderDesk.Count; i++)
            {
                _productsByGoToType[CityOrderDesk[i]] = GoToType.CityOrderDesk;
            }

            for (var i = 0; i < TradingShop.Count; i++)
            {
                _productsByGoToType[TradingShop[i]] = GoToType.TradingShop;
            }
        }

        public GoToType GetGoToType(Id<Product> productId)
        {
            GoToType value;
            if (_productsByGoToType.TryGetValue(productId, out value))
            {
                return value;
            }
            // Any product not in the five lists falls back to TradingShop.
            return GoToType.TradingShop;
        }
    }
}
