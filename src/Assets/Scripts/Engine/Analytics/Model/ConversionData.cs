/*
 * Receives AppsFlyer install attribution through Newtonsoft.Json. Each property is bound to the
 * response key in its JsonProperty attribute, so renaming a property leaves the JSON mapping
 * intact, while editing an attribute string breaks it. A key missing from the response leaves its
 * string null and IsFb false.
 */
namespace Assets.Scripts.Engine.Analytics.Model
{
    using Newtonsoft.Json;

    // Данные атрибуции установки от AppsFlyer (conversion data): откуда пришёл игрок (органика или реклама,
    // канал, кампания, группа объявлений и т.д.). Поля - ключи ответа AppsFlyer.
    public class ConversionData
    {
        [JsonProperty("af_status")]
        public string AfStatus { get; set; }

        [JsonProperty("af_message")]
        public string AfMessage { get; set; }

        /// <summary>
        /// The property name differs from its key: media_source fills AcquisitionChannel.
        /// </summary>
        [JsonProperty("media_source")]
        public string AcquisitionChannel { get; set; }

        [JsonProperty("campaign")]
        public string Campaign { get; set; }

        [JsonProperty("clickid")]
        public string ClickId { get; set; }

        [JsonProperty("af_siteid")]
        public string AfSiteid { get; set; }

        [JsonProperty("af_sub1")]
        public string AfSub1 { get; set; }

        [JsonProperty("agency")]
        public string Agency { get; set; }

        /// <summary>
        /// is_fb is the only non-string field, so it has to deserialize as a JSON boolean.
        /// </summary>
        [JsonProperty("is_fb")]
        public bool IsFb { get; set; }

        [JsonProperty("adgroup")]
        public string AdGroup { get; set; }

        [JsonProperty("adgroup_id")]
        public string AdGroupId { get; set; }

        [JsonProperty("campaign_id")]
        public string CampaignId { get; set; }

        [JsonProperty("adset")]
        public string AdSet { get; set; }

        [JsonProperty("adset_id")]
        public string AdsetId { get; set; }

        [JsonProperty("ad_id")]
        public string AdId { get; set; }
    }
}
