/*
 * Loads hint balance settings as part of the game balance data. LoadData stores the caller's
 * callback and asks the injected server communicator to load hints data. The result replaces
 * jHintsBalanceData, and then the stored callback receives this object. The hint list is
 * deserialized from the JSON "hints" key.
 */
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using System;
using Assets.LanraRa.Utilities.DataManager.Models.api;
using AllaVex.GameLogic.StartApplicationSequence.Models.api;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Assets.Scripts.GameLogic.HintsSystem
{
    public class HintsBalanceData : IHintsBalanceData, IGameBalanceData
    {
        [Inject] public IServerCommunicator jServerCommunicator { get; set; }
        [Inject] public IHintsBalanceData jHintsBalanceData { get; set; }

        [JsonProperty("hints")]
        public List<IHintBalanceItem> HintsBalaceItems { get; set; }

        public string DataHash { get; set; }

        /// <summary>
        /// JsonIgnore keeps the stored callback out of JSON serialization.
        /// </summary>
        [JsonIgnore]
        private Action<IGameBalanceData> _gameBalanceUpdateCallback;

        /// <summary>
        /// The serverCommunicator and localDataManager arguments go unread; the load goes through
        /// the injected jServerCommunicator, with the injected jHintsBalanceData as its target.
        /// </summary>
        public void LoadData(IServerCommunicator serverCommunicator, ILocalDataManager localDataManager, System.Action<IGameBalanceData> callback)
        {
            _gameBalanceUpdateCallback = callback;
            jServerCommunicator.LoadHintsBalanceData(jHintsBalanceData, OnDataLoaded);
        }

        /// <summary>
        /// The callback gets this object, not hintsBalanceData, and a null callback is skipped by
        /// the null-conditional call.
        /// </summary>
        private void OnDataLoaded(IHintsBalanceData hintsBalanceData)
        {
            jHintsBalanceData = hintsBalanceData;
            _gameBalanceUpdateCallback?.Invoke(this);
        }
    }
}
