/*
 * Holds auction balance settings that the server fills through the JSON keys below, loaded as one
 * game-balance step. LoadData passes this object to the server communicator to be filled. It then
 * hands the same instance to the callback. The data argument of the inner callback is not read, so
 * the caller always receives this object.
 */
using Assets.LanraRa.Utilities.DataManager.Models.api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Models;
using System;
using Newtonsoft.Json;
using AllaVex.GameLogic.StartApplicationSequence.Models.api;

namespace AllaVex.GameLogic.Auction
{
    public class AuctionConfigData : IAuctionConfigData, IGameBalanceData
    {
        /// <summary>
        /// Compile-time constant, so it is never filled from JSON and is the same for every
        /// instance.
        /// </summary>
        public const int MaxProductsInSaleAmount = 5;
        public string DataHash { get; set; }
        [JsonProperty("slots.default")]
        public int DefaultSlotsForSaleCount { get; set; }
        [JsonProperty("pagination.page_size")]
        public int LotsOnPageCount { get; set; }
        [JsonProperty("price.slot.start")]
        public int AdditionalSlotStartPrice { get; set; }
        /// <summary>
        /// Added to the start price once for each slot the player has beyond
        /// DefaultSlotsForSaleCount; AuctionData.AdditionalSlotPrice does this sum.
        /// </summary>
        [JsonProperty("price.slot.difference_progression")]
        public int AdditionalSlotIncrementValue { get; set; }
        [JsonProperty("refresh_timer_duration")]
        public int RefreshTimerDuration { get; set; }
        [JsonProperty("price.delete.lot")]
        public int RemoveLotPrice { get; set; }
        [JsonProperty("min.level")]
        public int OpenAuctionLevel { get; set; }

        public void LoadData(IServerCommunicator serverCommunicator, ILocalDataManager localDataManager, Action<IGameBalanceData> callback)
        {
            serverCommunicator.LoadAuctionConfigs(this, data =>
            {
                callback?.Invoke(this);
            });
        }
    }
}
