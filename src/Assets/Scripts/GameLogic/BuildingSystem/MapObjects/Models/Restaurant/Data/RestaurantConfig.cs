/*
 * Holds the restaurant minigame settings that Newtonsoft fills from JSON through the JsonProperty
 * attributes on private setters. Restaurant reads them for game length, cooldown, energy cap, skip
 * prices, scoring and modes.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Restaurant.Data
{
    public class RestaurantConfig
    {
        // --------------- public data ---------------

        [JsonProperty("game_time")]
        public float GameTime { get; private set; }

        [JsonProperty("cooldown")]
        public float CooldownTime { get; private set; }

        [JsonProperty("max_energy")]
        public int MaxEnergy { get; private set; }

        /// <summary>
        /// Indexed by energy minus one in GetCooldownSkipPrice, so entry 0 is the price at energy
        /// 1.
        /// </summary>
        [JsonProperty("configPrices")]
        public List<float> CooldownSkipPrices { get; private set; }

        [JsonProperty("ingredient_value")]
        public int IngredientValue { get; private set; }

        /// <summary>
        /// Keys are ingredient counts written as strings, where a burger's count is its
        /// IngredientTypes.Count plus one.
        /// </summary>
        [JsonProperty("burger_size_multiplier")]
        public Dictionary<string, float> MultiplierByBurgerTypeId { get; private set; }

        [JsonProperty("types")]
        public List<RestaurantMode> RestaurantModes { get; private set; }

        [JsonProperty("count_ingredient")]
        public int IngredientCount { get; private set; }

        [JsonProperty("cooldown_ingredient")]
        public int IngredientCooldown { get; private set; }
    }
}
