using System;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using Newtonsoft.Json;

namespace AllaVex.GameLogic.SoftCurrencyStore
{
    /// <summary>
    /// A coin package of the bank (an element of v1/game/coin-package): so many coins for so many premium coins.
    /// Buying it tells the server (PUT v1/user/coin-package/{id}), then takes the premium coins and gives the coins.
    /// </summary>
    public class SoftCurrencyBundle : ISoftCurrencyBundle
    {
        [JsonProperty("id")]
        public Id<ISoftCurrencyBundle> Id { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("cost_hard")]
        public int HardCurrencyPrice { get; set; }

        [JsonProperty("coins")]
        public int SoftCurrenctyAmount { get; set; }

        [Inject]
        public IServerCommunicator jServerCommunicator { get; set; }

        [Inject]
        public IPlayerProfile jPlayerProfile { get; set; }

        [Inject]
        public Assets.Scripts.Engine.Analytics.SignalOnBuySoftCurrencyBundle jSignalOnBuySoftCurrencyBundle { get; set; }

        public void BuyBundle(Action<bool> callback)
        {
            if (jPlayerProfile.PlayerResources.HardCurrency < HardCurrencyPrice)
            {
                callback?.Invoke(false);
                return;
            }

            jServerCommunicator.PurchaseSoftCurrencyBundle(Id, () =>
            {
                jPlayerProfile.PlayerResources.BuyHardCurrency(HardCurrencyPrice);
                jPlayerProfile.PlayerResources.AddSoftCurrency(SoftCurrenctyAmount);
                jSignalOnBuySoftCurrencyBundle.Dispatch(this);
                callback?.Invoke(true);
            });
        }
    }
}
