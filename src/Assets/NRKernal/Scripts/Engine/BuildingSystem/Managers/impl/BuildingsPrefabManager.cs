/*
 * Builds the list of map-object prefabs that the city looks up by object type and level. When the
 * start signal fires, LoadPrefabs groups the serialized preloaded prefabs by type and works out
 * which types each business sector needs. It queues asset bundles only for types that have no
 * preloaded prefab. Both the preloaded groups and each bundle's level prefabs go through
 * ProcessPrefabsData, which matches them to map-object levels, fills _buildingsPrefabs and the
 * per-sector lists, and marks sectors complete. _callbackCount counts outstanding bundles; when it
 * reaches zero, the loaded signal is dispatched once and IsLoadedPrefabs becomes true.
 */
using Assets.LanraRa.AssetBundles.Models.impl;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using AllaVex.Engine.Utilities.AssetBundles.api;
using AllaVex.Engine.Utilities.AssetBundles.impl;
using AllaVex.Engine.UI;
using AllaVex.Engine.UI.Extensions.LoaderPanel;
using AllaVex.GameLogic.BuildingSystem;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.City.Models.Api;
using AllaVex.StrangeIoC;
using strange.extensions.injector.api;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;

public class BuildingsPrefabManager : AViewMediator, IBuildingsPrefabManager
{
    [SerializeField]
    private List<MapObjectView> _buildingsPrefabs;

    [SerializeField]
    private List<MapObjectView> _preloadedPrefabs;

    public List<MapObjectView> BuildingsPrefabs { get => _buildingsPrefabs; private set => _buildingsPrefabs = value; }

    /// <summary>
    /// Preloaded prefabs grouped by object type. A type present here is never requested from a
    /// bundle.
    /// </summary>
    private Dictionary<Id<IMapObjectType>, List<MapObjectView>> preloadedViewsGroupById = new Dictionary<Id<IMapObjectType>, List<MapObjectView>>();

    /// <summary>
    /// These three sector-keyed dictionaries stay null until LoadPrefabs runs, so GetPrefabs and
    /// IsSectorLoaded need the start signal to have fired first. An unknown sector id makes the
    /// dictionary indexer throw KeyNotFoundException.
    /// </summary>
    private Dictionary<Id<IBusinessSector>, List<Id<IMapObjectType>>> SectorTypes;
    private Dictionary<Id<IBusinessSector>, bool> isLoadedSectors;
    private Dictionary<Id<IBusinessSector>, List<MapObjectView>> SectorViews;

    public MapObjectView GetPrefab(Id<IMapObjectType> type, int level)
    {
        // Returns the first processed view with a matching type and level, or null if none exists
        // yet. Views come from preloaded groups and from bundles alike.
        return _buildingsPrefabs.Find(curr => curr.ObjectTypeId == type && curr.Level == level);
    }

    public List<MapObjectView> GetPrefabs(Id<IBusinessSector> sectorId)
    {
        return SectorViews[sectorId];
    }

    public bool IsLoadedPrefabs { get; private set; }

    public bool IsSectorLoaded(Id<IBusinessSector> sectorId)
    {
        return isLoadedSectors[sectorId];
    }

    [Inject] public SignalStartLoadMapObjectPrefabs SignalStartLoadMapObjectPrefabs { get; set; }
    [Inject] public IMapObjectsAssetBundlesData jMapObjectsAssetBundlesData { get; set; }
    [Inject] public IDebug Debug { get; set; }
    [Inject] public IMapObjectsData MapObjectsData { get; set; }
    [Inject] public IInjectionBinder Binder { get; set; }
    [Inject] public IBusinessSectorsData jBusinessSectorsData { get; set; }
    [Inject] public SignalOnBuildingsPrefabManagerLoaded jSignalOnBuildingsPrefabManagerLoaded { get; set; }

    protected override void PreRegister()
    {

    }

    protected override void OnRegister()
    {
        // AddOnce means the load runs on the first dispatch only; later dispatches do nothing
        // here.
        SignalStartLoadMapObjectPrefabs.AddOnce(LoadPrefabs);
    }

    protected override void OnRemove()
    {

    }


    private void LoadPrefabs()
    {
        // Process preloaded prefabs
        for (int i = 0; i < _preloadedPrefabs.Count; i++)
        {
            // Grouping by type lets each type be processed later as one list ordered by level.
            if (preloadedViewsGroupById.ContainsKey(_preloadedPrefabs[i].ObjectTypeId))
            {
                preloadedViewsGroupById[_preloadedPrefabs[i].ObjectTypeId].Add(_preloadedPrefabs[i]);
            }
            else
            {
                preloadedViewsGroupById.Add(_preloadedPrefabs[i].ObjectTypeId, new List<MapObjectView>() { _preloadedPrefabs[i] });
            }
        }

        List<Id<IMapObjectType>> bundleObjectIdsToLoad = new List<Id<IMapObjectType>>();

        SectorTypes = new Dictionary<Id<IBusinessSector>, List<Id<IMapObjectType>>>();
        isLoadedSectors = new Dictionary<Id<IBusinessSector>, bool>();
        SectorViews = new Dictionary<Id<IBusinessSector>, List<MapObjectView>>();

        // For each sector, record its distinct object types, mark it as not loaded and give it an
        // empty view list. A type shared by several sectors is queued for download only once.
        foreach (var sector in jBusinessSectorsData.BusinessSectors)
        {
            List<Id<IMapObjectType>> types = GetMapObjectTypes(sector.BusinessSectorType);
            SectorTypes.Add(sector.BusinessSectorType, types);
            isLoadedSectors.Add(sector.BusinessSectorType, false);
            SectorViews.Add(sector.BusinessSectorType, new List<MapObjectView>());

            foreach (var type in types)
            {
                if (!bundleObjectIdsToLoad.Contains(type) && !preloadedViewsGroupById.ContainsKey(type))
                {
                    bundleObjectIdsToLoad.Add(type);
                }
            }
        }

        foreach (var kvp in preloadedViewsGroupById)
        {
            List<UnityEngine.Object> fabs = new List<UnityEngine.Object>();
            // Sorting by Level makes list position follow level order, which ProcessPrefabsData
            // maps map-object levels onto. The sort reorders the stored group lists in place.
            kvp.Value.Sort((a, b) => a.Level.CompareTo(b.Level));
            for (int i = 0; i < kvp.Value.Count; i++)
            {
                fabs.Add(kvp.Value[i].gameObject);
            }

            ProcessPrefabsData(fabs, kvp.Key.Value);
        }

        // With nothing to download, the loaded signal is dispatched at once. The signal fires
        // before IsLoadedPrefabs is set, here and in CheckAllMapObjectsLoaded alike.
        if (bundleObjectIdsToLoad.Count > 0)
        {
            LoadMapObject(bundleObjectIdsToLoad);
        }
        else
        {
            jSignalOnBuildingsPrefabManagerLoaded.Dispatch();
            this.IsLoadedPrefabs = true;
            Debug.Log("Release prefabs manager");
        }
    }

    private Id<IBusinessSector> GetMapObjectSector(Id<IMapObjectType> sector)
    {
        Id<IBusinessSector> id = null;
        foreach (KeyValuePair<Id<IBusinessSector>, List<Id<IMapObjectType>>> kvp in SectorTypes)
        {
            if (kvp.Value.Contains(sector))
            {
                id = kvp.Key;
                break;
            }
        }

        return id;
    }

    #region MapObjects
    [Inject] public SignalPreloaderRegisterDownloadingAssets jSignalPreloaderRegisterDownloadingAssets { get; set; }
    [Inject] public SignalUpdatePreloaderLoadedAsset jSignalUpdatePreloaderLoadedAsset { get; set; }

    private int _callbackCount;
    private void LoadMapObject(List<Id<IMapObjectType>> mapObjectTypes)
    {
        // Starts with one pending callback per type. A skipped entry, a successful load and a
        // failure each decrement it once.
        _callbackCount = mapObjectTypes.Count;

        QueueBundlesLoader loader = new QueueBundlesLoader(10, () => Debug.Log("MapObjects queue loaded"));
        int newAssetsCount = 0;
        foreach (Id<IMapObjectType> id in mapObjectTypes)
        {
            var objectBundle = jMapObjectsAssetBundlesData.GetById(id);
            // Entries whose URL equals "?v0" are not queued and count as already done.
            if (objectBundle.AssetBundleURL == "?v0")
            {
                _callbackCount--;
                continue;
            }
            Debug.Log("Start load obj bundle :" + objectBundle.AssetBundleURL + " " + objectBundle.AssetBundleVersion + " " + id.Value);

            // Only versions missing from Unity's cache are counted toward the preloader's download
            // total; cached versions are still queued.
            if (!Caching.IsVersionCached(objectBundle.AssetBundleURL, objectBundle.AssetBundleVersion))
            {
                newAssetsCount++;
            }

            loader.AddBundleToQueue(objectBundle.AssetBundleURL, objectBundle.AssetBundleVersion, OnLoadBundleCallback, OnLoadBundleFailed);
        }
        jSignalPreloaderRegisterDownloadingAssets.Dispatch(newAssetsCount, false);
        loader.LoadQueue();
        // This call covers the case where every entry was skipped: _callbackCount is then already
        // zero and no bundle callback would arrive to finish loading.
        CheckAllMapObjectsLoaded();
    }

    private void OnLoadBundleCallback(string url, AssetBundle bundle)
    {
        Debug.Log("Loaded obj bundle : " + url);
        jSignalUpdatePreloaderLoadedAsset.Dispatch();
        // The bundle is read in a coroutine because each level prefab is loaded asynchronously,
        // one after another.
        StartCoroutine(ProcessJsonBundle(url, bundle, OnLoadAssetFromBundle));
    }

    private IEnumerator ProcessJsonBundle(string url, AssetBundle bundle, Action<LevelsPrefabsFromJsonData, string> callback)
    {
        Debug.Log("Process Data from bundle " + url);
        // The bundle must contain a JSON asset listing its levels in order; each level's file name
        // is then matched against these asset paths.
        List<string> bundlesAssets = bundle.GetAllAssetNames().ToList();

        string jsonName = bundlesAssets.Find(n => n.Contains(".json"));
        Assert.Run(jsonName != null, o => { throw new Exception("Json file was not found in assetBundle " + url); });

        var jsonAsset = (TextAsset)bundle.LoadAsset(jsonName);
        string json = jsonAsset.text;
        LevelsPrefabsFromJsonData dataFromJson = SerializationConverters.DeserializeObject<LevelsPrefabsFromJsonData>(json);

        foreach (LevelPrefabFromJsonData data in dataFromJson.levels)
        {
            // Matching is a case-insensitive substring test on "/" plus the file name, and exactly
            // one path must match. For example, file "house" matches both ".../house.prefab" and
            // ".../house_big.prefab", which fails the second guard.
            var filenames = bundlesAssets.Where(n => n.ToLower().Contains("/" + data.file.ToLower())).ToList();
            Assert.Run(filenames.Count > 0, o => { throw new Exception("There is no file (" + data.file + ") in the bundle " + url + "!"); });
            Assert.Run(filenames.Count == 1, o => { throw new Exception("There are multiple files with the name " + data.file + " in the bundle " + url + ". It is an error!"); });
            var filename = filenames[0];

            var prefabRequest = bundle.LoadAssetAsync(filename);
            yield return (prefabRequest);
            UnityEngine.Object obj = prefabRequest.asset;
            data.prefab = obj;
        }

        // The bundle is released only after every level prefab has been stored in the data and
        // before the callback uses them.
        AssetBundleManager.Instance.UnloadAssetBundle(url, false);
        callback(dataFromJson, url);
    }

    private void OnLoadAssetFromBundle(LevelsPrefabsFromJsonData prefabsData, string url)
    {
        Debug.Log("Add obj to generator: " + url);
        // The URL is mapped back to its object type id, and the JSON level order becomes the order
        // of the level list.
        var bundleObjectId = jMapObjectsAssetBundlesData.GetIdByUrl(url);

        List<UnityEngine.Object> levelsObjects = new List<UnityEngine.Object>();
        for (int i = 0; i < prefabsData.levels.Count; i++)
        {
            levelsObjects.Add(prefabsData.levels[i].prefab);
        }

        ProcessPrefabsData(levelsObjects, bundleObjectId);

        // The decrement comes after processing, so the loaded signal never fires before this
        // bundle's views exist.
        _callbackCount--;
        CheckAllMapObjectsLoaded();
    }

    /// <summary>Every bundle of the map objects loaded, failed or had none ("?v0"): the prefabs are ready.</summary>
    private void CheckAllMapObjectsLoaded()
    {
        // The IsLoadedPrefabs check keeps the signal from firing twice if another callback arrives
        // after the count has already reached zero.
        if (_callbackCount <= 0 && !IsLoadedPrefabs)
        {
            jSignalOnBuildingsPrefabManagerLoaded.Dispatch();
            this.IsLoadedPrefabs = true;
            Debug.Log("Release prefabs manager");
            Resources.UnloadUnusedAssets();
        }
    }

    private void ProcessPrefabsData(List<UnityEngine.Object> levelsObjects, int bundleObjectId)
    {
        // Holds the prefab index used by the previous map object, so that neighbours mapping to
        // the same prefab get separate objects.
        int prevIndex = -1;

        // Only map objects of this type are matched, and their count sets how levels spread across
        // the prefab list.
        List<IMapObject> objects = MapObjectsData.MapObjects.Where(o => o.ObjectTypeID.Value == bundleObjectId).ToList();
        foreach (var mapObject in objects)
        {
            // At the first road object the loop ends, so that object and any later objects of this
            // type get no view.
            if (mapObject is IRoad)
            {
                break;
            }

            float currentLevel = mapObject.Level;
            // Example: with levelsObjects.Count = 2 and objects.Count = 4 the proportion is 0.5.
            // Level 4 gives 2.0, which rounds to 2 and is clamped to index 1, the last prefab.
            // Mathf.RoundToInt rounds .5 to the even number, so level 1 (0.5) maps to index 0.
            float levelProportions = (float)levelsObjects.Count / (float)objects.Count;
            float binsLect = levelProportions * currentLevel;
            int levelsObjectsIndex = Mathf.Clamp(Mathf.RoundToInt(binsLect), 0, levelsObjects.Count - 1);

            UnityEngine.Object obj = levelsObjects[levelsObjectsIndex];

            GameObject fab = obj as GameObject;
            // Only a repeat of the immediately previous index is copied. The copy is inactive and
            // parented under this manager; an index reused after a different one still shares the
            // same asset.
            if (prevIndex == levelsObjectsIndex)
            {
                fab = Instantiate(obj, Vector3.zero, Quaternion.identity) as GameObject;
                fab.SetActive(false);
                fab.transform.SetParent(transform);
            }
            prevIndex = levelsObjectsIndex;

            MapObjectView mapObjectView = fab.GetComponent<MapObjectView>();

            // A prefab without a MapObjectView is logged and skipped, so it appears in no sector
            // list, although prevIndex has already been updated.
            if (mapObjectView == null)
            {
                Debug.LogError("Map object " + bundleObjectId + " doesn't have MapObjectView");
                continue;
            }

            var collider = mapObjectView.gameObject.GetComponent<Collider>();
            // A BoxCollider is added to the prefab or its copy when it has no collider of any
            // kind.
            if (collider == null)
            {
                mapObjectView.gameObject.AddComponent<BoxCollider>();
            }

            // Dependencies are injected first, and then dimensions, type and level are overwritten
            // from the map-object data.
            Binder.injector.Inject(mapObjectView);

            mapObjectView.Dimentions = mapObject.Dimensions.ToVector2();
            mapObjectView.ObjectTypeId = bundleObjectId;
            mapObjectView.Level = mapObject.Level;

            _buildingsPrefabs.Add(mapObjectView);

            List<Id<IBusinessSector>> ids = mapObject.SectorIds;
            foreach (var id in ids)
            {
                SectorViews[id].Add(mapObjectView);
                // A sector counts as loaded once each of its types has at least one view or
                // belongs to a road map object, since road types get no views here. The flag is
                // recomputed on every add.
                isLoadedSectors[id] = SectorTypes[id].All(t => SectorViews[id].Any(v => v.ObjectTypeId == t) || MapObjectsData.MapObjects.Any(o => o.ObjectTypeID == t && o is IRoad));
            }
        }
    }

    private void OnLoadBundleFailed(string obj)
    {
        jSignalUpdatePreloaderLoadedAsset.Dispatch();
        Debug.LogError("Bundle load Failed " + obj);
        // A failure counts as done, so one bad bundle cannot hold back the loaded signal; its type
        // simply gets no views. The preloader is updated just as on success.
        _callbackCount--;
        CheckAllMapObjectsLoaded();
    }

    /// <summary>
    /// Returns the distinct object types of the sector's map objects, in first-seen order.
    /// </summary>
    private List<Id<IMapObjectType>> GetMapObjectTypes(Id<IBusinessSector> sector)
    {
        List<IMapObject> objects = GetSectorMapObjects(sector);
        List<Id<IMapObjectType>> types = new List<Id<IMapObjectType>>();

        foreach (IMapObject obj in objects)
        {
            if (!types.Contains(obj.ObjectTypeID))
            {
                types.Add(obj.ObjectTypeID);
            }
        }

        return types;
    }

    private List<IMapObject> GetSectorMapObjects(Id<IBusinessSector> sector)
    {
        List<IMapObject> objects = new List<IMapObject>();

        foreach (IMapObject obj in MapObjectsData.MapObjects)
        {
            if (obj.SectorIds.Contains(sector))
            {
                objects.Add(obj);
            }
        }

        return objects;
    }
    #endregion
}
