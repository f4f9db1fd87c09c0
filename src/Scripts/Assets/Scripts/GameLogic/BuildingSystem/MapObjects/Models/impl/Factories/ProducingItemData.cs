/*
 * Describes one producible recipe read from JSON: input products with amounts, the output product,
 * its amount and the producing time. ProducingTime swaps in a fixed short time while the hard
 * tutorial is unfinished, GetNotEnoughProductsList compares the inputs against the player's stock,
 * and Clone copies the recipe.
 */
using System.Collections.Generic;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using Assets.LanraRa.Utilities;
using Newtonsoft.Json;
using System;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl.Factories 
{
    public class ProducingItemData: IProducingItemData, ICloneable
    {
        public ProducingItemData()
        {
            // IncomingProducts is always null at this point, so every instance starts with an
            // empty dictionary that JSON can fill or replace.
            if (IncomingProducts == null)
            {
                IncomingProducts = new Dictionary<global::Assets.LanraRa.Utilities.Id<Product>, int>();
            }
        }

        [Inject] public IHardTutorial jHardTutorial { get; set; }
        
        [JsonProperty("incoming_goods")]
        public Dictionary<Id<Product>, int> IncomingProducts { get; set; }

        [JsonProperty("out_coming_good")]
        public Id<Product> OutcomingProducts { get; set; }

        [JsonProperty("amount")]
        public int Amount { get; set; }

        [JsonProperty("producing_time")]
        public float _producingTime { get; set; }

        public float ProducingTime
        {
            get
            {
                // While the injected tutorial reports incomplete, every recipe takes 5; with no
                // tutorial injected the serialized value is used.
                if (jHardTutorial != null && jHardTutorial.IsTutorialCompleted == false)
                {
                    return 5;
                }
                return _producingTime;
            }
            set { _producingTime = value; }
        }

        [JsonProperty("produce_good_out_type")]
        public int ProduceGoodTime { get; set; }

        public bool IsBoosted { get; set; }
        
        [Inject]
        public IPlayerProfile jPlayerProfile { set; get; }

        public Dictionary<Id<Product>, int> GetNotEnoughProductsList()
        {
            var result = new Dictionary<Id<Product>, int>();
            // For each input, records how many are missing: needing 5 with 2 in stock gives 3,
            // with 0 gives 5, and with 5 or more the input is left out.
            foreach (var inProduct in this.IncomingProducts)
            {
                if (jPlayerProfile.PlayerResources.GetProductCount(inProduct.Key) == 0)
                {
                    result.Add(inProduct.Key, inProduct.Value);
                }
                else if (jPlayerProfile.PlayerResources.GetProductCount(inProduct.Key) < inProduct.Value)
                {
                    result.Add(inProduct.Key, inProduct.Value - jPlayerProfile.PlayerResources.GetProductCount(inProduct.Key));
                }
            }
            return result;
        }

        public object Clone()
        {
            var result = new ProducingItemData();
            // The input dictionary is copied, so the clone's amounts can change independently;
            // jPlayerProfile and ProduceGoodTime are not copied.
            result.IncomingProducts = new Dictionary<Id<Product>, int>(this.IncomingProducts);
            result.OutcomingProducts = this.OutcomingProducts;
            result.Amount = this.Amount;
            result._producingTime = this._producingTime;
            result.jHardTutorial = this.jHardTutorial;
            result.IsBoosted = this.IsBoosted;
            return result;
        }
    }
}
