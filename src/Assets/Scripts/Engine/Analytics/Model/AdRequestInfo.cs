/*
 * Holds seven values about an ad: provider, provider version, SDK version, status and type as
 * strings, and the time in milliseconds and the waterfall index as integers. The constructor fixes
 * them, storing strings as given, null included.
 */
namespace Assets.Scripts.Engine.Analytics.Model
{
    // Данные для аналитики: ответ рекламной сети на запрос рекламы (есть реклама или нет).
    public class AdRequestInfo
    {
        public AdRequestInfo(string adProvider, int adRequestTimeMs, string adProviderVersion, string adSdkVersion,
            string adStatus, string adType, int adWaterfallIndex)
        {
            AdProvider = adProvider;
            AdRequestTimeMs = adRequestTimeMs;
            AdProviderVersion = adProviderVersion;
            AdSdkVersion = adSdkVersion;
            AdStatus = adStatus;
            AdType = adType;
            AdWaterfallIndex = adWaterfallIndex;
        }

        public string AdProvider { get; private set; }

        public int AdRequestTimeMs { get; private set; }

        public string AdProviderVersion { get; private set; }

        public string AdSdkVersion { get; private set; }

        public string AdStatus { get; private set; }

        public string AdType { get; private set; }

        public int AdWaterfallIndex { get; private set; }
    }
}
