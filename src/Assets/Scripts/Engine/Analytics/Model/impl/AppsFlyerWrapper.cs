using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using AllaVex.GameLogic.Settings.BuildSettings.Models.Api;
using Assets.Scripts.Engine.Analytics.Model.api;

namespace Assets.Scripts.Engine.Analytics.Model.impl
{
    /// <summary>
    /// The install attribution (AppsFlyer). No AppsFlyer SDK is in this build (nothing names it): starting the tracking
    /// with the build's dev key is logged, and no conversion data (SignalOnSendAcquisitionChannelAction) arrives.
    /// </summary>
    public class AppsFlyerWrapper : IAppsFlyerWrapper
    {
        [Inject]
        public IBuildSettings jBuildSettings { get; set; }

        [Inject]
        public IDebug jDebug { get; set; }

        public bool IsInitialized { get; private set; }

        public void InitAnalitics()
        {
            if (IsInitialized)
            {
                return;
            }

            IsInitialized = true;
            jDebug.Log("AppsFlyer: tracking starts (dev key " + (jBuildSettings.AppsFlyerDevKey ?? string.Empty) + "), no SDK in this build");
        }
    }
}
