/*
 * Holds the map-object asset-bundle catalogue, deserialized from the JSON keys buildings,
 * common_bundles and icon_bundles. LoadData asks the server communicator to fill it, copies the
 * three collections from the returned data, appends "?v" plus the version to every bundle URL, and
 * then passes itself to the callback. Lookups read the loaded data: by id through the dictionary,
 * by URL through a linear scan, and common bundles filtered by sector name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using AllaVex.Engine.Utilities.AssetBundles.api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;

namespace  AllaVex.Engine.Utilities.AssetBundles.Impl
{
    public class MapObjectsAssetBundlesData : IMapObjectsAssetBundlesData, GameLogic.StartApplicationSequence.Models.api.IGameBalanceData
    {
        public MapObjectsAssetBundlesData()
        {
            // Only the dictionary is created here; the two lists stay null until deserialization
            // or LoadData sets them, and GetCommonBundles then throws on a null source.
            AssetBundleObjects = new Dictionary<int, MAssetBundlesObject>();
        }

        /// <summary>
        /// Словарь загруженных объектов, ключ Id объекта, значение модель.
        /// </summary>
        [JsonProperty("buildings")]
        public Dictionary<int, MAssetBundlesObject> AssetBundleObjects { get; set; }
        [JsonProperty("common_bundles")]
        public List<CommonAssetBundleObject> CommonSectorAssetBundles { get; set; }
        [JsonProperty("icon_bundles")]
        public List<CommonAssetBundleObject> IconsBundles { get; set; }

        /// <summary>
        /// Возвращает объект по Id.
        /// </summary>
        /// <param name="id">Id объекта.</param>
        public MAssetBundlesObject GetById(Id<IMapObjectType> id)
        {
            // The dictionary indexer throws KeyNotFoundException for an id that has not been
            // loaded.
            return AssetBundleObjects[id.Value];
        }

        /// <summary>
        /// Возвращает Id объекта по Url.
        /// </summary>
        /// <param name="url">Url объекта.</param>
        public int GetIdByUrl(string url)
        {
            // Returns -1 when nothing matches. The loop never breaks, so with duplicate URLs the
            // last match in enumeration order wins. After LoadData the stored URLs carry the
            // version suffix, so callers must pass that form.
            var key = -1;
            foreach (var assetObject in AssetBundleObjects)
            {
                if (assetObject.Value.AssetBundleURL == url)
                {
                    key = assetObject.Key;
                }
            }

            return key;
        }
        public List<CommonAssetBundleObject> GetCommonBundles(string sectorName)
        {
            return (from bundle in CommonSectorAssetBundles
                    where bundle.SectorName == sectorName
                    select bundle).ToList();
        }

        public string DataHash { get; set; }
        public void LoadData(IServerCommunicator serverCommunicator, Assets.LanraRa.Utilities.DataManager.Models.api.ILocalDataManager localDataManager, 
            Action<GameLogic.StartApplicationSequence.Models.api.IGameBalanceData> callback)
        {
            serverCommunicator.LoadMapObjectsAssetBundlesData(this, data =>
            {
                AssetBundleObjects = data.AssetBundleObjects;
                CommonSectorAssetBundles = data.CommonSectorAssetBundles;
                IconsBundles = data.IconsBundles;

                foreach (var obj in AssetBundleObjects)
                {
                    // For example, URL "a.bundle" with version 3 becomes "a.bundle?v3".
                    obj.Value.AssetBundleURL = obj.Value.AssetBundleURL + "?v" + obj.Value.AssetBundleVersion;

                }

                foreach (var commonBundle in CommonSectorAssetBundles)
                {
                    commonBundle.AssetBundleURL = commonBundle.AssetBundleURL + "?v" + commonBundle.AssetBundleVersion;
                }
                foreach (var commonBundle in IconsBundles)
                {
                    commonBundle.AssetBundleURL = commonBundle.AssetBundleURL + "?v" + commonBundle.AssetBundleVersion;
                }

                // The callback is optional and receives this instance, now holding the server's
                // data.
                if (callback != null)
                {
                    callback(this);
                }
            });
        }
    }
}
