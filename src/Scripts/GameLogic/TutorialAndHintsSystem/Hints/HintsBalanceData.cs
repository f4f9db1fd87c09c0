/*
 * Holds the hint balance list read from the "hints" JSON key and takes part in balance loading.
 * LoadData stores the caller's callback and asks the injected server communicator to load into the
 * injected IHintsBalanceData. OnDataLoaded swaps in the returned instance and then reports this
 * object through the stored callback.
 */
using System;
using System.Collections.Generic;
using Assets.LanraRa.Utilities.DataManager.Models.api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Models.api;
using Newtonsoft.Json;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Hints
{
    public class HintsBalanceData : IHintsBalanceData, IGameBalanceData
    {
        [JsonProperty("hints")]
        public List<IHintBalanceItem> HintsBalaceItems { get; set; }
        public string DataHash { get; set; }
        [Inject]
        public IServerCommunicator jServerCommunicator { get; set; }
        [Inject]
        public IHintsBalanceData jHintsBalanceData { get; set; }

        [JsonIgnore]
        private Action<IGameBalanceData> _gameBalanceUpdateCallback;

        public void LoadData(IServerCommunicator serverCommunicator, ILocalDataManager localDataManager, Action<IGameBalanceData> callback)
        {
            // Stored before the request so OnDataLoaded can reach it; a second LoadData before the
            // reply replaces it.
            _gameBalanceUpdateCallback = callback;

            jServerCommunicator.LoadHintsBalanceData(jHintsBalanceData, OnDataLoaded);
        }

        /// <summary>
        /// Only the injected field is replaced; this object's own HintsBalaceItems is not changed
        /// here, and a null callback is skipped.
        /// </summary>
        void OnDataLoaded(IHintsBalanceData hintsBalanceData)
        {
            jHintsBalanceData = hintsBalanceData;

            if (_gameBalanceUpdateCallback != null)
            {
                _gameBalanceUpdateCallback(this);
            }
        }
    }
}
