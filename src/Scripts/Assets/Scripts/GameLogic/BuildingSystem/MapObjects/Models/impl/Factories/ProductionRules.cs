/*
 * Holds production rules as read from JSON: the items that can be produced, the premium price of a
 * slot and the names of available modules. Both lists start empty, so a missing JSON field leaves
 * an empty list.
 */
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace AllaVex.GameLogic.Production
{
    public class ProductionRules
    {
        public ProductionRules()
        {
            AvaliableProducingGoods = new List<IProducingItemData>();
            AvailableModule = new List<string>();
        }

        [JsonProperty("available_producing_goods")]
        public List<IProducingItemData> AvaliableProducingGoods { get; set; }

        [JsonProperty("slot_hard_cost")]
        public int SlotPremiumPrice { get; set; }

        [JsonProperty("available_module")]
        public List<String> AvailableModule { get; set; }
    }
}
