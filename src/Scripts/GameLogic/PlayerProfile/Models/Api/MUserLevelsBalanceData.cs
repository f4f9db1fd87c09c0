/*
 * Holds user level balance data: the list of levels with their awards, plus the level that opens
 * happiness. LoadData stores the callback and asks the server to load the levels. The server
 * handler copies the loaded fields and calls InitServerData on every award of every level. Only
 * then does it invoke the stored callback.
 */
using System;
using System.Collections.Generic;

using Assets.LanraRa.Utilities.DataManager.Models.api;
using Assets.LanraRa.Utilities;

using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.Quests;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Models.api;

using Newtonsoft.Json;


public class MUserLevelsBalanceData : IUserLevelsData, IGameBalanceData
{
    [JsonProperty("config")]
    public int LevelToOpenHappiness { get; set; }
    
    [JsonProperty("levels")]
    public List<UserLevel> Levels { get; set; }

    /// <summary>
    /// Valid indexes run from 0 to Count - 1; anything else gives default(UserLevel). For example,
    /// with 3 levels, GetLevel(3) or GetLevel(-1) returns the default.
    /// </summary>
    public UserLevel GetLevel(int level)
    {
        if (level < Levels.Count && level >= 0)
        {
            return Levels[level];
        }

        return default(UserLevel);
    }
    
    public string DataHash { get; set; }

    private Action<IGameBalanceData> _gameBalanceUpdateCallback;
    public void LoadData(IServerCommunicator serverCommunicator, ILocalDataManager localDataManager, Action<IGameBalanceData> callback)
    {
        // The callback is kept in a field, so a second LoadData before the response replaces the
        // first callback.
        _gameBalanceUpdateCallback = callback;
        
        serverCommunicator.LoadUserLevels(this, OnLevelsLoadedFromServer);
    }

    private void OnLevelsLoadedFromServer(IUserLevelsData data)
    {
        Levels = data.Levels;
        LevelToOpenHappiness = data.LevelToOpenHappiness;

        for (var i = 0; i < Levels.Count; i++)
        {
            var userLevel = Levels[i];

            for (int j = 0, jmax = userLevel.awards.Count; j < jmax; j++)
            {
                IAwardAction awardAction = userLevel.awards[j];
                awardAction.InitServerData();
            }

        }
        
        // A null callback is allowed and simply skipped.
        if(_gameBalanceUpdateCallback != null)
            _gameBalanceUpdateCallback(this);
    }
}
