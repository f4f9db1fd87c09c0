/*
 * Extends the asset bundle JSON model with a sector name read from "sector".
 */
using Newtonsoft.Json;

namespace AllaVex.Engine.Utilities.AssetBundles.Impl
{
    public class CommonAssetBundleObject : MAssetBundlesObject
    {
        [JsonProperty("sector")] public string SectorName { get; set; }
    }
}
