/*
 * Declares a restaurant game driven through callbacks. It sets up player and opponent view data,
 * finds and starts a game, adds ingredients, updates the AI side, finishes and collects a reward.
 * It also manages energy and cooldown.
 */
using System;
using System.Collections.Generic;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Restaurant.Data;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Restaurant
{
    public interface IRestaurant
    {
        List<RestaurantMode> RestaurantModes { get; }

        float CooldownTime { get; }

        int MaxEnergy { get; }

        /// <summary>
        /// Write-only; RestaurantConfigInited is the only related getter.
        /// </summary>
        RestaurantConfig RestaurantConfig { set; }

        bool RestaurantConfigInited { get; }

        RestaurantMode RestaurantMode { get; set; }


        /// <summary>
        /// Takes an int energy value and returns the price as a float.
        /// </summary>
        float GetCooldownSkipPrice(int energy);

        void SkipCooldown(Action onSkipped);

        void AddEnergyByVideo();

        void InitPlayerViewData(Action<PlayerViewData> onDataInited);

        void FindGame(Action onGameFinded);

        void InitOpponentViewData(
            Action<PlayerViewData> onDataInited);

        void StartGame(Action<float> onGameStarted);

        void ReturnBet();

        List<BurgerData> GetStartBurgers();

        BurgerData GetStartOpponentBurger();

        /// <summary>
        /// Results arrive through three callbacks: an int, a float and int score pair, and an int
        /// with changed burger data.
        /// </summary>
        void AddIngredient(int burgerId, IngredientType ingredientType, long time, Action<int> onIngredientAdded, Action<float, int> onPlayerScoreChanged, Action<int, BurgerData> onBurgerChanged);

        /// <summary>
        /// Reports through callbacks for readiness, opponent burger changes and opponent score.
        /// </summary>
        void UpdateAI(float gameDuration, Action onReadinessUpdated, Action<BurgerData> onBurgerChanged, Action<float> onOpponentScoreChanged);

        void FinishGame(Action<bool> onServerFinished);

        void CollectReward();
    }
}
