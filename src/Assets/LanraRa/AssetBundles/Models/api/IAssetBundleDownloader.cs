/*
 * Declares an asset bundle loader with a settable done flag, local URL and progress. It also
 * offers Init, a cache check and a load from cache or download, both keyed by url and an integer
 * version.
 */
using System;
using UnityEngine;

namespace Assets.LanraRa.AssetBundles.Models.api
{
    public interface IAssetBundleDownloader
    {
        bool isDone
        {
            get;
            set;
        }

        String LocalUrl
        {
            get;
            set;
        }

        float Progress
        {
            get;
            set;
        }

        void LoadFromCacheOrDownolad(string url, int version);
        void Init();
        bool IsCaching(string url, int version);
    }
}
