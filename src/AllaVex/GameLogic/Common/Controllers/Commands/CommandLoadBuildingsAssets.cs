/*
 * Loads the building assets and fills the map objects generator, then signals that the generator
 * is ready. If the generator is already initialized, Execute only sends the preloader step and the
 * init signal. Otherwise it retains the command, resets the generator and the dependencies, and
 * adds one model per map object. Coroutines on the context's MonoBehaviour then wait for the
 * prefabs and load the "multisector" common bundle, registering its textures as atlases and its
 * meshes under their atlas page names. Success and failure both end in ELoadMapObjects, which adds
 * the prefab views, releases the command and dispatches the init signal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.LanraRa.AssetBundles.Models.impl;
using Assets.LanraRa.UtilitesEngine;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using AllaVex.Engine.BuildingSystem.MapObjects;
using AllaVex.Engine.UI.Extensions.LoaderPanel;
using AllaVex.Engine.Utilities;
using AllaVex.Engine.Utilities.AssetBundles.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.GameLogic.Settings.BuildSettings.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using AllaVex.GameLogic.TutorialAndHintsSystem.HardTutorial;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using UnityEngine;
using Object = UnityEngine.Object;

namespace AllaVex.GameLogic.Common.Controllers.Commands
{
    public class CommandLoadBuildingsAssets : Command
    {
        [Inject]
        public IDebug Debug { get; set; }

        [Inject(ContextKeys.CONTEXT_VIEW)]
        public GameObject ContextGameObject { get; set; }

        [Inject]
        public IMapObjectsGenerator MapObjectsGenerator { get; set; }

        [Inject]
        public IMapObjectDependencies MapObjectDependencies { get; set; }

        [Inject]
        public IMapObjectsData MapObjectsData { get; set; }

        [Inject]
        public IBuildingsPrefabManager BuildingsPrefabManager { get; set; }

        [Inject]
        public IBuildSettings Settings { get; set; }

        [Inject]
        public StepPreloaderSignal StepPreloaderSignal { get; set; }

        [Inject]
        public SignalOnInitMapObjectsGenerator SignalOnInitMapObjectsGenerator { get; set; }

        [Inject]
        public IMapObjectsAssetBundlesData MapObjectsAssetBundlesData { get; set; }

        [Inject]
        public SignalPreloaderRegisterDownloadingAssets SignalPreloaderRegisterDownloadingAssets { get; set; }

        [Inject]
        public SignalUpdatePreloaderLoadedAsset SignalUpdatePreloaderLoadedAsset { get; set; }

        [Inject]
        public IHardTutorial HardTutorial { get; set; }

        /// <summary>
        /// MonoBehaviour taken from the context view. Every coroutine in this command runs on it,
        /// because StartCoroutine is a MonoBehaviour method.
        /// </summary>
        private MonoBehaviour _monoBeh;

        public override void Execute()
        {
            // When the generator is already initialized, nothing is loaded, but the same step and
            // init signals go out as at the end of a full load, so listeners go on the same way.
            // Execute returns without Retain, so the command ends here.
            if (MapObjectsGenerator.IsInitialized)
            {
                StepPreloaderSignal.Dispatch("On init buildings on map");
                SignalOnInitMapObjectsGenerator.Dispatch();
                return;
            }

            // Retain keeps the command alive after Execute returns while the coroutines and bundle
            // callbacks run. Release in ELoadMapObjects ends it on both the success and the
            // failure path.
            Retain();
            Debug.Log("Init Map objects generator command retrain");

            _monoBeh = ContextGameObject.GetComponent<MonoBehaviour>();

            // Both are cleared before models are added, so entries from an earlier run are not
            // mixed with the new ones.
            MapObjectsGenerator.Clear();
            MapObjectDependencies.ClearDependecies();

            for (int i = 0; i < MapObjectsData.MapObjects.Count; i++)
            {
                MapObjectsGenerator.AddObjectModel(MapObjectsData.MapObjects[i]);
            }

            _monoBeh.StartCoroutine(LoadMapObjectDependecies());
        }

        IEnumerator LoadMapObjectDependecies()
        {
            // Polls once per frame until the prefab manager reports that its prefabs are loaded.
            while (!BuildingsPrefabManager.IsLoadedPrefabs)
                yield return null;

            // Only the first entry of the returned list is used, for the cache check and for the
            // load.
            var lMultiSectorBundle = MapObjectsAssetBundlesData.GetCommonBundles("multisector");
            // Unity's Caching.IsVersionCached checks the URL and version pair. When it is not
            // cached, one downloading asset is registered with the preloader before the download
            // starts.
            if (Caching.IsVersionCached(lMultiSectorBundle[0].AssetBundleURL, lMultiSectorBundle[0].AssetBundleVersion)) {
                Debug.Log("Buildings bundle is cached");
            } else {
                Debug.Log("Buildings bundle is not cached", false);
                SignalPreloaderRegisterDownloadingAssets.Dispatch(1, true);
            }

            // The load continues in OnSuccessLoadBundle, or in OnFailedLoadBundle when the load
            // fails.
            AssetBundleManager.Instance.LoadAssetBundle(lMultiSectorBundle[0].AssetBundleURL, lMultiSectorBundle[0].AssetBundleVersion, OnSuccessLoadBundle, OnFailedLoadBundle);
        }

        void OnSuccessLoadBundle(string url, AssetBundle loadedBundle)
        {
            // The work is moved into a coroutine so that the asset loop can yield between frames.
            _monoBeh.StartCoroutine(LoadDataFromBundle(url, loadedBundle));
        }

        IEnumerator LoadDataFromBundle(string url, AssetBundle loadedBundle)
        {
            Debug.Log("Loaded buildings bundle :", false);
            Debug.Log("Start Load async from common bundle");

            string[] objectNames = loadedBundle.GetAllAssetNames();

            var sprites = new List<Mesh>();
            TextAsset jsonObj = null;
            for (var i = 0; i < objectNames.Length; i++)
            {
                string objectName = objectNames[i];
                Object obj;
                // Names ending in "png" wait one frame before loading, which spreads texture loads
                // over frames. Other assets load in the same frame as the asset before them.
                if (objectName.EndsWith("png"))
                {
                    yield return null;
                    obj = loadedBundle.LoadAsset(objectName);
                }
                else
                {
                    obj = loadedBundle.LoadAsset(objectName);
                }

                // Each loaded object is tested against three types. If the bundle holds several
                // TextAssets, the last one in name order becomes jsonObj.
                var textAss = obj as TextAsset;
                if (textAss != null)
                {
                    jsonObj = textAss;
                }

                var atlas = obj as Texture2D;
                if (atlas != null)
                {
                    MapObjectDependencies.AddAtlas(atlas,false);
                }

                var sprite = obj as Mesh;
                if (sprite != null)
                {
                    sprites.Add(sprite);
                }
            }

            Debug.Log("After yield async from common bundle");

            // The JSON text becomes BundleAtlasData. Its PageSpritesNames maps each page name to
            // the names of the meshes on that page.
            var atlasData = (SerializationConverters.DeserializeObject(jsonObj.text, typeof(BundleAtlasData))) as
                    BundleAtlasData;

            foreach (var sprite in sprites)
            {
                // For each mesh, the first page whose name list contains it gives the page name.
                // For example, a mesh listed under key "page1.png" is added with "page1". A mesh
                // that no page lists is still added, with the empty page name.
                string pageName = string.Empty;
                foreach (var pageSpritesName in atlasData.PageSpritesNames)
                {
                    if (pageSpritesName.Value.Contains(sprite.name))
                    {
                        pageName = pageSpritesName.Key;
                        break;
                    }
                }

                MapObjectDependencies.AddSprite(sprite, pageName.Replace(".png", string.Empty));
            }

            Debug.Log("After add sprites dependencies");

            // The bundle is unloaded only after every asset has been taken out and registered.
            AssetBundleManager.Instance.UnloadAssetBundle(url, false);
            LoadMapObjects();
        }

        void OnFailedLoadBundle(string url)
        {
            Debug.LogError("Failed load bundle: " + url, false, null);
            // without the common bundle the map objects go on without its atlases
            LoadMapObjects();
        }

        void LoadMapObjects()
        {
            // The success path and the failure path both arrive here, so the views are always
            // added and the command is always released.
            _monoBeh.StartCoroutine(ELoadMapObjects());
        }

        IEnumerator ELoadMapObjects()
        {
            // Repeats the prefab wait before BuildingsPrefabs is read.
            while (!BuildingsPrefabManager.IsLoadedPrefabs)
                yield return null;
            
            var objects = BuildingsPrefabManager.BuildingsPrefabs;
            foreach (var view in objects)
            {
                MapObjectsGenerator.AddObjectView(view);
            }

            // Sent in the same order as the early exit in Execute: first the preloader step, then,
            // after the release, the init signal.
            StepPreloaderSignal.Dispatch("On init buildings on map");

            SignalUpdatePreloaderLoadedAsset.Dispatch();

            // Release ends the retain from Execute. Resources.UnloadUnusedAssets then frees assets
            // that nothing references anymore.
            Release();
            Resources.UnloadUnusedAssets();

            SignalOnInitMapObjectsGenerator.Dispatch();
        }
    }
}
