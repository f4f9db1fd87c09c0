/*
 * Holds the per-building, per-level unlock balance entries and derives the user level at which
 * each building first opens. LoadData lets the server communicator fill the object, initializes
 * every entry, and scans level-0 entries for a user-level condition to fill UnlockLevels.
 * GetUnlockData then finds entries by building and level.
 */
using System;
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.DataManager.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.Quests;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Models.api;
using Newtonsoft.Json;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.DevelompentBranches
{
    public class BuildingsUnlockData : IBuildingsUnlockData
    {
        public BuildingsUnlockData()
        {
            BuildingUnlockDataList = new List<IBuildingUnlockData>();
        }

        /// <summary>
        /// Building type to required user level. Only LoadData sets it, and it keeps its old value
        /// if the loaded list is null.
        /// </summary>
        public Dictionary<Id<IMapObjectType>, int> UnlockLevels { get; set; }

        [JsonProperty("building_opened_data")] public List<IBuildingUnlockData> BuildingUnlockDataList { get; set; }

        public IBuildingUnlockData GetUnlockData(Id<IMapObjectType> objectType, int level)
        {
            // Linear search that returns null when no entry matches both the building and the
            // level.
            return BuildingUnlockDataList.Find(curr => (Id<IMapObjectType>) curr.BuildingId == objectType && curr.Level == level);
        }

        public string DataHash { get; set; }

        public void LoadData(IServerCommunicator serverCommunicator, ILocalDataManager localDataManager,
            Action<IGameBalanceData> callback)
        {
            serverCommunicator.LoadBuildingsUnlockBalanceData(this, delegate(IBuildingsUnlockData data)
            {
                BuildingUnlockDataList = data.BuildingUnlockDataList;
                if (BuildingUnlockDataList != null)
                {
                    UnlockLevels = new Dictionary<Id<IMapObjectType>, int>();

                    foreach (IBuildingUnlockData elem in BuildingUnlockDataList)
                    {
                        // InitData runs on every entry, including those skipped below, before any
                        // condition is read.
                        elem.InitData();

                        // Only a building's level-0 entry decides its unlock level, and only that
                        // entry's first UserLevelAchived condition is used. A second such level-0
                        // entry for the same building makes Add throw.
                        if (elem.Level != 0) continue;

                        foreach (ICondition cond in elem.UnlockConditions)
                        {
                            if (cond.ConditionType != ConditionTypes.UserLevelAchived) continue;

                            UnlockLevels.Add(elem.BuildingId, ((UserLevelAchivedCondition) cond).UserLevelToAchive);
                            break;
                        }
                    }
                }

                if (callback != null)
                {
                    callback(this);
                }
            });
        }
    }
}
