/*
 * Holds the bank's coin packages as balance data. LoadData passes this object to the server
 * communicator's LoadSoftCurrencyBundles and, when that calls back, hands the same object to the
 * caller.
 */
using System;
using System.Collections.Generic;
using Assets.LanraRa.Utilities.DataManager.Models.api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Models.api;
using Newtonsoft.Json;

namespace AllaVex.GameLogic.SoftCurrencyStore
{
    /// <summary>The coin packages of the bank (v1/game/coin-package). Balance data: CommandLoadGameBalance loads it.</summary>
    public class SoftCurrencyBundlesData : ISoftCurrencyBundlesData
    {
        /// <summary>
        /// Starts as an empty list, so it is not null before loading.
        /// </summary>
        public List<ISoftCurrencyBundle> SoftCurrencyBundles { get; set; } = new List<ISoftCurrencyBundle>();

        [JsonIgnore]
        public string DataHash { get; set; }

        public void LoadData(IServerCommunicator serverCommunicator, ILocalDataManager localDataManager, Action<IGameBalanceData> callback)
        {
            serverCommunicator.LoadSoftCurrencyBundles(this, data => callback(this));
        }
    }
}
