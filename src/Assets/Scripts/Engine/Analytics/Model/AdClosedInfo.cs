/*
 * Holds eight values about an ad: whether it was clicked, AdEcpm as a whole number, and whether
 * the player left the application. It also holds the provider, provider version, SDK version,
 * status and type as strings. The constructor sets each one once behind a private setter and
 * checks nothing, so nulls are kept.
 */
namespace Assets.Scripts.Engine.Analytics.Model
{
    // Данные для аналитики: реклама закрыта (досмотрена или прервана).
    public class AdClosedInfo
    {
        public AdClosedInfo(bool isAdClicked, int adEcpm, bool adLeftApplication, string adProvider,
            string adProviderVersion, string adSdkVersion, string adStatus, string adType)
        {
            IsAdClicked = isAdClicked;
            AdEcpm = adEcpm;
            AdLeftApplication = adLeftApplication;
            AdProvider = adProvider;
            AdProviderVersion = adProviderVersion;
            AdSdkVersion = adSdkVersion;
            AdStatus = adStatus;
            AdType = adType;
        }

        public bool IsAdClicked { get; private set; }

        public int AdEcpm { get; private set; }

        public bool AdLeftApplication { get; private set; }

        public string AdProvider { get; private set; }

        public string AdProviderVersion { get; private set; }

        public string AdSdkVersion { get; private set; }

        public string AdStatus { get; private set; }

        public string AdType { get; private set; }
    }
}
