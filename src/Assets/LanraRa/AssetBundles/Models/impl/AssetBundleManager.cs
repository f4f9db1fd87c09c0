using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.LanraRa.AssetBundles.Models.impl
{
    /// <summary>
    /// Loads the asset bundles of the game by url and version (from Unity's cache when it holds that version,
    /// else from the network), keeps each loaded bundle until it is unloaded, and hands it to every caller that
    /// asks for it meanwhile; a bundle asked for again while it loads is loaded once.
    /// </summary>
    public class AssetBundleManager : Singleton<AssetBundleManager>
    {
        private readonly Dictionary<string, AssetBundle> _loadedBundles = new Dictionary<string, AssetBundle>();
        private readonly Dictionary<string, BundleRequest> _loadingBundles = new Dictionary<string, BundleRequest>();

        /// <summary>
        /// Loads the bundle of <paramref name="url"/>; <paramref name="onSuccess"/> gets (url, bundle),
        /// <paramref name="onFailed"/> gets the url when it can't be loaded.
        /// </summary>
        public void LoadAssetBundle(string url, int version, Action<string, AssetBundle> onSuccess, Action<string> onFailed)
        {
            AssetBundle bundle;
            if (_loadedBundles.TryGetValue(url, out bundle))
            {
                if (onSuccess != null)
                {
                    onSuccess(url, bundle);
                }

                return;
            }

            BundleRequest request;
            if (!_loadingBundles.TryGetValue(url, out request))
            {
                request = new BundleRequest();
                _loadingBundles.Add(url, request);
                request.OnSuccess += onSuccess;
                request.OnFailed += onFailed;
                StartCoroutine(ELoadAssetBundle(url, version, request));
                return;
            }

            request.OnSuccess += onSuccess;
            request.OnFailed += onFailed;
        }

        /// <summary>Unloads the bundle of <paramref name="url"/> (and, if asked, the objects loaded from it).</summary>
        public void UnloadAssetBundle(string url, bool unloadAllLoadedObjects)
        {
            AssetBundle bundle;
            if (!_loadedBundles.TryGetValue(url, out bundle))
            {
                return;
            }

            _loadedBundles.Remove(url);
            if (bundle != null)
            {
                bundle.Unload(unloadAllLoadedObjects);
            }
        }

        /// <summary>Stops every load under way (their callers hear nothing more) and unloads every loaded bundle.</summary>
        public void StopLoadAndUnloadAllBundles(bool unloadAllLoadedObjects)
        {
            StopAllCoroutines();
            _loadingBundles.Clear();

            foreach (var bundle in _loadedBundles.Values)
            {
                if (bundle != null)
                {
                    bundle.Unload(unloadAllLoadedObjects);
                }
            }

            _loadedBundles.Clear();
        }

        private IEnumerator ELoadAssetBundle(string url, int version, BundleRequest request)
        {
            using (var www = WWW.LoadFromCacheOrDownload(url, version))
            {
                yield return www;

                _loadingBundles.Remove(url);

                string error = www.error;
                AssetBundle bundle = string.IsNullOrEmpty(error) ? www.assetBundle : null;
                if (bundle == null)
                {
                    Debug.LogError(string.Format("AssetBundleManager: can't load the bundle {0}: {1}", url,
                        string.IsNullOrEmpty(error) ? "the download is not an asset bundle" : error));

                    if (request.OnFailed != null)
                    {
                        request.OnFailed(url);
                    }

                    yield break;
                }

                _loadedBundles[url] = bundle;

                if (request.OnSuccess != null)
                {
                    request.OnSuccess(url, bundle);
                }
            }
        }

        /// <summary>The callers waiting for one bundle.</summary>
        private class BundleRequest
        {
            public Action<string, AssetBundle> OnSuccess;
            public Action<string> OnFailed;
        }
    }
}
