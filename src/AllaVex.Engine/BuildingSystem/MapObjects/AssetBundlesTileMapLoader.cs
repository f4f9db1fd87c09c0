/*
 * Queues tile-map texture requests, downloads each bundle through Unity's WWW cache by path and
 * version, and hands the first asset to the caller's callback as a Texture2D. LoadTileMap reserves
 * a path in loadedBundles and enqueues it, while LoadQueueBundle starts a coroutine on the
 * caller's MonoBehaviour while fewer than MAX_BUNDLES_IN_QUEUE loads are running. Each finished
 * coroutine lowers the running count and pulls the next queued request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using UnityEngine;

public class AssetBundlesTileMapLoader : IAsyncTileMapLoader
{
    struct QueueBundle
    {
        public string path;
        public int version;
        public Action<string, Texture2D> callback;
        public MonoBehaviour courutineStarter;
        public Id<IBusinessSector> SectorId;
    }

    private const int MAX_BUNDLES_IN_QUEUE = 5;
    /// <summary>
    /// Path to bundle; a null value means the path is queued or still in flight, and a present key
    /// makes LoadTileMap ignore new requests for that path.
    /// </summary>
    private Dictionary<string, AssetBundle> loadedBundles = new Dictionary<string, AssetBundle>();
    private List<QueueBundle> bundlesQueue = new List<QueueBundle>();
    /// <summary>
    /// Count of coroutines in flight, not a flag; it ranges from 0 to MAX_BUNDLES_IN_QUEUE.
    /// </summary>
    private int _isCurrentlyLoading;


    public AssetBundlesTileMapLoader()
    {
    }

    public void LoadTileMap(string path, int version, Action<string, Texture2D> callback, MonoBehaviour courutineStarter)
    {
        if (!loadedBundles.ContainsKey(path))
        {
            loadedBundles.Add(path, null);
            QueueBundle queue = new QueueBundle();
            queue.path = path;
            queue.version = version;
            queue.callback = callback;
            queue.courutineStarter = courutineStarter;
            queue.SectorId = 0L;
            this.bundlesQueue.Add(queue);
            LoadQueueBundle();
        }
    }

    public void CancelLoading(string path, int version)
    {
        // Only queued requests can be cancelled; one already started keeps running and still
        // invokes its callback. Removing the key lets the path be requested again.
        if (this.bundlesQueue.RemoveAll((curr) => curr.path == path && curr.version == version) > 0)
        {
            this.loadedBundles.Remove(path);
        }
    }

    private void LoadQueueBundle()
    {
        // Starts at most one request per call, so the queue drains through the call made at the
        // end of each coroutine.
        if (this.bundlesQueue.Count > 0 && _isCurrentlyLoading < MAX_BUNDLES_IN_QUEUE)
        {
            QueueBundle bundle = this.bundlesQueue[0];
            this.bundlesQueue.RemoveAt(0);
            _isCurrentlyLoading++;

            bundle.courutineStarter.StartCoroutine(ELoadQueueBundle(bundle));
        }
    }

    private IEnumerator ELoadQueueBundle(QueueBundle bundleData)
    {
        WWW www = WWW.LoadFromCacheOrDownload(bundleData.path, bundleData.version);
        yield return www;
        AssetBundle bundle = www.assetBundle;

        this.loadedBundles[bundleData.path] = bundle;

        if (bundle == null)
        {
            // the tile's bundle failed to download: the quad stays without its texture (kept as loaded, not retried)
            bundleData.callback(bundleData.path, null);
            _isCurrentlyLoading--;
            LoadQueueBundle();
            yield break;
        }

        var names = bundle.GetAllAssetNames();
        AssetBundleRequest asycnRequest = bundle.LoadAssetAsync(names[0]);
        bundle.LoadAllAssetsAsync();
        yield return asycnRequest;
        bundleData.callback(bundleData.path, (Texture2D)asycnRequest.asset);
        // Unload(false) frees the bundle but keeps the loaded texture the callback received;
        // removing the key afterwards lets a later request for this path download it again.
        bundle.Unload(false);
        _isCurrentlyLoading--;
        this.loadedBundles.Remove(bundleData.path);

        LoadQueueBundle();
    }
}
