// Stand-in for UnityEngine (Unity is not rebuilt): AssetBundle, its requests, and Caching. There is no art to load:
// loading a bundle gives null (no bundle), a bundle made by other code holds no assets, every request is done at once,
// and nothing is ever cached.
using System;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        protected AssetBundle() { }

        public bool isStreamedSceneAssetBundle => false;

        /// <summary>
        /// Every load gives null here, whatever the path, CRC or offset; Unity reads the bundle
        /// from the file and returns null only when loading fails.
        /// </summary>
        public static AssetBundle LoadFromFile(string path) => null;
        public static AssetBundle LoadFromFile(string path, uint crc) => null;
        public static AssetBundle LoadFromFile(string path, uint crc, ulong offset) => null;
        public static AssetBundle LoadFromMemory(byte[] binary) => null;
        public static AssetBundle LoadFromMemory(byte[] binary, uint crc) => null;
        /// <summary>
        /// The request is already done and its assetBundle is null; in Unity the request finishes
        /// later and holds the loaded bundle.
        /// </summary>
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) => new AssetBundleCreateRequest(null);
        public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc) => new AssetBundleCreateRequest(null);
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) => new AssetBundleCreateRequest(null);
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary, uint crc) => new AssetBundleCreateRequest(null);
        public static void UnloadAllAssetBundles(bool unloadAllObjects) { }
        public static AssetBundle[] GetAllLoadedAssetBundles() => new AssetBundle[0];

        public bool Contains(string name) => false;
        public string[] GetAllAssetNames() => new string[0];
        public string[] GetAllScenePaths() => new string[0];

        public Object LoadAsset(string name) => null;
        public Object LoadAsset(string name, Type type) => null;
        public T LoadAsset<T>(string name) where T : Object => null;

        public AssetBundleRequest LoadAssetAsync(string name) => new AssetBundleRequest();
        public AssetBundleRequest LoadAssetAsync(string name, Type type) => new AssetBundleRequest();
        public AssetBundleRequest LoadAssetAsync<T>(string name) => new AssetBundleRequest();

        public Object[] LoadAllAssets() => new Object[0];
        public Object[] LoadAllAssets(Type type) => new Object[0];
        public T[] LoadAllAssets<T>() where T : Object => new T[0];

        public AssetBundleRequest LoadAllAssetsAsync() => new AssetBundleRequest();
        public AssetBundleRequest LoadAllAssetsAsync(Type type) => new AssetBundleRequest();
        public AssetBundleRequest LoadAllAssetsAsync<T>() => new AssetBundleRequest();

        public Object[] LoadAssetWithSubAssets(string name) => new Object[0];

        public void Unload(bool unloadAllLoadedObjects) { }
    }

    /// <summary>Done at once; asset is null and allAssets empty.</summary>
    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset => null;
        public Object[] allAssets => new Object[0];
        internal AssetBundleRequest() : base(true) { }
    }

    /// <summary>Done at once with the bundle it was made with (null: there is none).</summary>
    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundleCreateRequest(AssetBundle bundle) : base(true) { assetBundle = bundle; }

        public AssetBundle assetBundle { get; }
    }

    public static class Caching
    {
        public static bool compressionEnabled { get; set; } = true;
        public static bool ready => true;
        public static long spaceFree => long.MaxValue;
        public static long spaceOccupied => 0;

        public static bool ClearCache() => true;
        public static bool ClearCache(int expiration) => true;
        /// <summary>
        /// Always false here, so nothing counts as cached; Unity answers true for a cached URL and
        /// version.
        /// </summary>
        public static bool IsVersionCached(string url, int version) => false;
        public static bool MarkAsUsed(string url, int version) => false;
        public static bool CleanCache() => true;
    }
}
