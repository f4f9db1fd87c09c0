using System.Collections.Generic;
using AllaVex.Engine.Utilities.AssetBundles.Impl;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using Assets.LanraRa.Utilities;

namespace AllaVex.Engine.Utilities.AssetBundles.api
{
    /// <summary>
    /// Where the asset bundles of the map objects are (from the server): one bundle for each building type,
    /// the bundles common to a sector, and the bundles of the icons.
    /// </summary>
    public interface IMapObjectsAssetBundlesData
    {
        /// <summary>The bundle of each building type, by its type id.</summary>
        Dictionary<int, MAssetBundlesObject> AssetBundleObjects { get; set; }

        /// <summary>
        /// The bundles shared by the buildings of a sector.
        /// </summary>
        List<CommonAssetBundleObject> CommonSectorAssetBundles { get; set; }

        /// <summary>
        /// The bundles that hold the icons.
        /// </summary>
        List<CommonAssetBundleObject> IconsBundles { get; set; }

        /// <summary>
        /// The bundle of the building type with this id.
        /// </summary>
        MAssetBundlesObject GetById(Id<IMapObjectType> id);

        /// <summary>The building type id whose bundle has this url; -1 when none has.</summary>
        int GetIdByUrl(string url);

        /// <summary>
        /// The common bundles of the sector with this name.
        /// </summary>
        List<CommonAssetBundleObject> GetCommonBundles(string sectorName);
    }
}
