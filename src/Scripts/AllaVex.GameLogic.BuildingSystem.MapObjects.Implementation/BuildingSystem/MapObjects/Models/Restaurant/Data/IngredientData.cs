/*
 * Burger recipes and logged ingredient events for the restaurant. A burger is built strictly in
 * recipe order: CanIncrementReadyBy checks the next expected ingredient type, and
 * IncrementReadyIngredients advances the count that IsBurgerReady and IsPartReady read.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Restaurant.Data
{
    public class BurgerData
    {
        [JsonProperty("id")]
        public int Id { get; private set; }

        [JsonProperty("i")]
        public List<int> IngredientTypes { get; private set; }

        private int _numReadyIngredients;
        public bool IsBurgerReady
        {
            get
            {
                return _numReadyIngredients == IngredientTypes.Count;
            }
        }

        public void IncrementReadyIngredients()
        {
            _numReadyIngredients++;
        }

        public bool CanIncrementReadyBy(IngredientType ingredientType)
        {
            // Example: recipe [3,5,2] with two ingredients ready checks index 2 against type 2.
            // Once the burger is ready, the index equals Count and the lookup throws.
            return IngredientTypes[_numReadyIngredients] == (int)ingredientType;
        }

        public bool IsPartReady(int index)
        {
            return index < _numReadyIngredients;
        }

        public BurgerData Clone()
        {
            // Shares the recipe list instance with the original and starts with no ingredients
            // ready.
            return new BurgerData() {Id = Id, IngredientTypes = IngredientTypes, _numReadyIngredients = 0};
        }
    }

    public class IngredientData
    {
        public IngredientData(int ingredientId, int burgerId, long time)
        {
            IngredientId = ingredientId;
            BurgerId = burgerId;
            TimeSinceGameStart = time;
        }
        [JsonProperty("id_i")]
        public int IngredientId { get; private set; }

        [JsonProperty("id_b")]
        public int BurgerId { get; private set; }

        [JsonProperty("time")]
        public long TimeSinceGameStart { get; private set; }
    }
}
