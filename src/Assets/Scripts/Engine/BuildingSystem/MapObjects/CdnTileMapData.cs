/*
 * Builds a lookup from business sector, resolution level and tile number to a versioned asset
 * bundle URL for map tiles. LoadData gets a pattern from the server communicator and expands it
 * into one TileData per sector, level and tile. It then files each entry into tilesData through
 * AddTile and hands itself to the callback. GetTileMapUrl only reads that lookup, so LoadData's
 * callback must have run first.
 */
using System;
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.DataManager.Models.api;
using AllaVex.Engine.Utilities.AssetBundles.Impl;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Models.api;
using UnityEngine;


public class CdnTileMapData : ITileMapData, IGameBalanceData
    {
        /// <summary>
        /// Device type stamped on every generated tile and used as the filter when tiles are filed
        /// into the lookup.
        /// </summary>
        private const int DeviceTipe = 2;

        public List<TileData> tiles = new List<TileData>();
        
         private Dictionary<Id<IBusinessSector>, Dictionary<int, Dictionary<int, MAssetBundlesObject>>> tilesData =           
            new Dictionary<Id<IBusinessSector>, Dictionary<int, Dictionary<int, MAssetBundlesObject>>>();

        public class TileDataPattern
        {
            public int version;
            public string pattern_url;

        }
        
        public class TileData
        {
            public int number_tile;
            public Id<IBusinessSector> bss_id;
            public int resolution;
            public string filename;
            public int device_type;
            public int updated_at;
        }
        

        /// <summary>
        /// Always reads sector 0: depth 2 with order 9 reads tilesData[0][2][9]. A missing key
        /// throws KeyNotFoundException, for example before LoadData has finished or with a depth
        /// above 5.
        /// </summary>
        public string GetTileMapUrl(int depth, int order, out int version)
        {
            var data = tilesData[(Id<IBusinessSector>) 0][depth][order];

            version = data.AssetBundleVersion;
            
             return data.AssetBundleURL;
        }

        public string DataHash { get; set; }
        public void LoadData(IServerCommunicator serverCommunicator, ILocalDataManager localDataManager,
            Action<IGameBalanceData> callback)
        {
            serverCommunicator.LoadMapTilesAssetBundlesData(
                (TileDataPattern data) =>
            {
                var bundleName = string.Empty;
                bundleName = "android";
                
                var bss_ids = new List<int>() { 0,3, 5 };

                foreach (var bss_id in bss_ids)
                {
                    for (var i = 0; i < 6; i++)
                    {
                        // Level i holds 4^i tiles, so levels 0 to 5 hold 1, 4, 16, 64, 256 and
                        // 1024. That is 1365 entries for each of the sectors 0, 3 and 5, and 4095
                        // in all.
                        var tilesCount = (int) Mathf.Pow(4, i);
                        
                        for (var j = 0; j < tilesCount; j++)
                        {
                            TileData tileData = new TileData();

                            tileData.bss_id = (Id<IBusinessSector>)bss_id;
                            tileData.resolution = i;
                            tileData.device_type = DeviceTipe;
                            tileData.number_tile = j;
                            tileData.updated_at = data.version;
                            // The server pattern receives the bundle name as {0}, the sector as
                            // {1}, the tile number as {2} and the level as {3}.
                            tileData.filename = string.Format(data.pattern_url, bundleName, bss_id, j, i);

                            // tiles is not cleared here, so a second LoadData appends another full
                            // set, which AddTile ignores as duplicates.
                            tiles.Add(tileData);
                        }
                    }
                }

                foreach (var tile in tiles)
                {
                    if (tile.device_type != DeviceTipe)
                    {
                        continue;
                    }

                    AddTile(tile);
                }

                callback(this);
            });
            
        }

        /// <summary>
        /// Keeps the first entry for each sector, level and tile and drops later ones. The stored
        /// URL carries the version as a query suffix, so version 7 turns filename into filename?v7.
        /// </summary>
        private void AddTile(TileData data)
        {
            if (!tilesData.ContainsKey(data.bss_id))
            {
                tilesData.Add(data.bss_id, new Dictionary<int, Dictionary<int, MAssetBundlesObject>>());
            }
            
            var sectors = tilesData[data.bss_id];
            
            if (!sectors.ContainsKey(data.resolution))
            {
                sectors.Add(data.resolution, new Dictionary<int, MAssetBundlesObject>());
            }

            var bundles = sectors[data.resolution];
            
            if (!bundles.ContainsKey(data.number_tile))
            {
                bundles.Add(data.number_tile, 
                    new MAssetBundlesObject
                    {
                        AssetBundleVersion = data.updated_at,
                        AssetBundleURL = data.filename + "?v" + data.updated_at
                    });
            }
            
            
        }
    }
