using System;
using System.Collections.Generic;
using System.Linq;
using Assets.LanraRa.Utilities.DataManager.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Models.api;
using UnityEngine;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl
{
    public class MapBuildingsSkipData : IMapBuildingsSkipData
    {
        public Dictionary<int, int> SkipData { get; set; }
        public int GetNearesSkipPrice(float time)
        {
            if (SkipData == null)
                return 0;
            foreach (var pair in SkipData)
            {
                if (time <= pair.Key)
                {
                    return pair.Value;
                }
            }
            return SkipData.Last().Value;
        }

        public string DataHash { get; set; }
        public void LoadData(IServerCommunicator serverCommunicator, ILocalDataManager localDataManager, Action<IGameBalanceData> callback)
        {
            serverCommunicator.LoadMapBuildingsPremiumSkipData(this, data =>
            {
                SkipData = data.SkipData;
                DataHash = data.DataHash;

                callback.Invoke(this);
            });
        }
    }
}
