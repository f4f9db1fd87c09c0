/*
 * Holds five strings about an ad: provider, provider version, SDK version, status and type. The
 * constructor stores them as given, null included, and private setters keep them from changing
 * afterwards.
 */
namespace Assets.Scripts.Engine.Analytics.Model
{
    // Данные для аналитики: показ рекламы начался.
    public class AdShowInfo
    {
        public AdShowInfo(string adProvider, string adProviderVersion, string adSdkVersion, string adStatus, string adType)
        {
            AdProvider = adProvider;
            AdProviderVersion = adProviderVersion;
            AdSdkVersion = adSdkVersion;
            AdStatus = adStatus;
            AdType = adType;
        }

        public string AdProvider { get; private set; }

        public string AdProviderVersion { get; private set; }

        public string AdSdkVersion { get; private set; }

        public string AdStatus { get; private set; }

        public string AdType { get; private set; }
    }
}
