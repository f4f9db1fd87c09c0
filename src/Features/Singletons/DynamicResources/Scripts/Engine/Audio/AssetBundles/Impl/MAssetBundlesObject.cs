/*
 * JSON model holding an asset bundle version and URL under android-keyed properties;
 * CommonAssetBundleObject builds on it.
 */
using Newtonsoft.Json;

namespace AllaVex.Engine.Utilities.AssetBundles.Impl
{
    public class MAssetBundlesObject
    {
        [JsonProperty("android_asset_bundle_version")] public int AssetBundleVersion { get; set; }
        [JsonProperty("android_asset_bundle_url")] public string AssetBundleURL { get; set; }
    }
}
