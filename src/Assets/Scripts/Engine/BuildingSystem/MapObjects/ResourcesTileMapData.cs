/*
 * Serves tile paths from Resources rather than from the server. Depths 0 to 5 map to folder
 * prefixes and the order is appended, so depth 2 with order 7 gives TileMap/2/tiles_7. The version
 * is always 0, and LoadData calls back at once.
 */
using System;
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.DataManager.Models.api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Models.api;


public class ResourcesTileMapData : ITileMapData, IGameBalanceData
{
    private readonly Dictionary<int, string> _depthRoots;

    public ResourcesTileMapData()
    {
        _depthRoots = new Dictionary<int, string>();
        for (var i = 0; i < 6; i++)
        {
            _depthRoots.Add(i, "TileMap/" + i + "/tiles_");
        }
    }

    public string GetTileMapUrl(int depth, int order, out int version)
    {
        version = 0;
        return _depthRoots[depth] + order;
    }


    public string DataHash { get; set; }

    public void LoadData(IServerCommunicator serverCommunicator, ILocalDataManager localDataManager, Action<IGameBalanceData> callback)
    {
        callback(this);
    }
}
