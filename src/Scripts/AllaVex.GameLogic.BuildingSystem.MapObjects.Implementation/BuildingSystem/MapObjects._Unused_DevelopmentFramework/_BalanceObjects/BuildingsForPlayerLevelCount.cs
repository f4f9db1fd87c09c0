/*
 * Builds per-player-level building limits from server balance data. LoadData lets the server
 * communicator fill the object, then expands each JSON range entry into three lookups: player
 * level to per-type counts, building type to its min-to-max ranges, and building type to per-level
 * counts. GetBuildingCountForPlayerLevel reads the first lookup, and
 * GetNextAvailableBuildingPlayerLevel reads the last. Only the first dictionary exists after
 * construction, so the other two, and the BuildingsMinLevel getter, stay null until the LoadData
 * callback has run.
 */
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.DataManager.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Models.api;
using Newtonsoft.Json;
using strange.extensions.injector.api;
using UnityEngine;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.DevelompentBranches
{
    public class BuildingsForPlayerLevelCount : IBuildingsForPlayerLevelCount
    {

        /// <summary>
        /// Player level to (building type to allowed count); every level inside an entry's
        /// inclusive range gets its own copy of that entry's count.
        /// </summary>
        private Dictionary<int, Dictionary<Id<IMapObjectType>, int>> _playerlevelBuildingTypeCount;
        private Dictionary<Id<IMapObjectType>, Dictionary<int, int>> _buildingsMinLevel;
        /// <summary>
        /// Inverse of _playerlevelBuildingTypeCount: building type to (player level to count),
        /// rebuilt at the end of each load.
        /// </summary>
        private Dictionary<Id<IMapObjectType>, Dictionary<int, int>> _buildingOpenLevels;

        public BuildingsForPlayerLevelCount()
        {
            _playerlevelBuildingTypeCount = new Dictionary<int, Dictionary<Id<IMapObjectType>, int>>();
        }


        public Dictionary<Id<IMapObjectType>, Dictionary<int, int>> BuildingsMinLevel { get { return _buildingsMinLevel; } }
        public string DataHash { get; set; }

        public void LoadData(IServerCommunicator serverCommunicator, ILocalDataManager localDataManager, System.Action<IGameBalanceData> callback)
        {
            // All work happens in the server callback. The outer callback is raised only after all
            // three lookups are built, and an exception in the loops ends the load before it.
            serverCommunicator.LoadBuildingCountForPlayerLevel(this, data =>
            {
                JsonBuildingCountObjs = data.JsonBuildingCountObjs;

                //player level buildings
                _playerlevelBuildingTypeCount.Clear();
                _buildingsMinLevel = new Dictionary<Id<IMapObjectType>, Dictionary<int, int>>();

                foreach (JsonBuildingCountObj item in JsonBuildingCountObjs)
                {
                    // Inclusive range: an entry with PlayerLevelMin 3, PlayerLevelMax 5 and Count
                    // 2 writes type→2 into levels 3, 4 and 5. If min exceeds max, no level is
                    // written, but the pair is still recorded in _buildingsMinLevel below.
                    for (int i = item.PlayerLevelMin; i <= item.PlayerLevelMax; i++)
                    {
                        if (_playerlevelBuildingTypeCount.ContainsKey(i))
                        {
                            if (!_playerlevelBuildingTypeCount[i].ContainsKey(item.buildingId))
                            {
                                _playerlevelBuildingTypeCount[i].Add(item.buildingId, item.Count);
                            }
                            else
                            {
                                // Two entries that cover the same level for the same building are
                                // rejected rather than merged.
                                throw new System.ArgumentException(string.Format("An element with the same key already exists in the dictionary. level {0}, id {1}", i, item.buildingId.Value));
                            }
                        }
                        else
                        {
                            Dictionary<Id<IMapObjectType>, int> refItemBuildingCountDicc = new Dictionary<Id<IMapObjectType>, int>
                            {
                                {item.buildingId, item.Count}
                            };
                            _playerlevelBuildingTypeCount.Add(i, refItemBuildingCountDicc);
                        }
                    }

                    // fill in our dictionary with the information of  Id<IMapObjectType> and their corresponding min and max values.
                    // this is usefull for choosing which building appears at certain Player level. 
                    if (_buildingsMinLevel.ContainsKey(item.buildingId))
                    {
                        // Dictionary.Add throws ArgumentException if this building already has an
                        // entry with the same minimum level.
                        _buildingsMinLevel[item.buildingId].Add(item.PlayerLevelMin, item.PlayerLevelMax);
                    }
                    else
                    {
                        Dictionary<int, int> refBuildingMinMax = new Dictionary<int, int>
                        {
                            { item.PlayerLevelMin, item.PlayerLevelMax}
                        };
                        _buildingsMinLevel.Add(item.buildingId, refBuildingMinMax);
                    }
                }

                // Inverts the level table; for the example above, this building's entry becomes
                // {3:2, 4:2, 5:2}.
                _buildingOpenLevels = new Dictionary<Id<IMapObjectType>, Dictionary<int, int>>();
                foreach (var first in _playerlevelBuildingTypeCount)
                {
                    var playerLevel = first.Key;
                    foreach (var second in first.Value)
                    {
                        if (_buildingOpenLevels.ContainsKey(second.Key))
                        {
                            _buildingOpenLevels[second.Key].Add(playerLevel, second.Value);
                        }
                        else
                        {
                            var refBuildingOPenLevels = new Dictionary<int, int> {{playerLevel, second.Value}};
                            _buildingOpenLevels.Add(second.Key, refBuildingOPenLevels);
                        }
                    }
                }
                callback(this);
            });
        }

        public Dictionary<int, Dictionary<Id<IMapObjectType>, int>> PlayerlevelBuildingTypeCount
        {
            get { return _playerlevelBuildingTypeCount; }
        }

        [JsonProperty("building_unlock_levels")]
        public List<JsonBuildingCountObj> JsonBuildingCountObjs { get; set; }

        public int GetBuildingCountForPlayerLevel(int playerLevel, Id<IMapObjectType> buildingObjectType)
        {
            if (_playerlevelBuildingTypeCount.ContainsKey(playerLevel))
            {
                if (_playerlevelBuildingTypeCount[playerLevel].ContainsKey(buildingObjectType))
                {
                    return _playerlevelBuildingTypeCount[playerLevel][buildingObjectType];
                }
            }

            // -1 means either the level has no entry or the type has no limit at that level.
            return -1;
        }

        /// <summary>
        /// Returns the first level, in the order the inner dictionary enumerates, whose count
        /// exceeds currentCount. For example, entries {3:1, 6:2} give 6 with currentCount 1 and -1
        /// with currentCount 2. The indexer throws KeyNotFoundException for a type with no entries,
        /// and the null dictionary throws before any load.
        /// </summary>
        public int GetNextAvailableBuildingPlayerLevel(int currentCount, Id<IMapObjectType> buildingObjectType)
        {
            foreach (var playerLevelInfo in _buildingOpenLevels[buildingObjectType])
            {
                if (playerLevelInfo.Value > currentCount)
                {
                    return playerLevelInfo.Key;
                }
            }
            return -1;
        }
    }
}
