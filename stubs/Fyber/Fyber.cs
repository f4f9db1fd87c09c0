// Stand-in for the Fyber Unity SDK, FyberPlugin (not served by any registry): only what src/ calls.
// No ad is ever available: Fyber.With(...).Start() returns Settings at once, and every ad request answers at once
// through FyberCallback.AdNotAvailable with the requested format (a "no fill"). AdAvailable, AdStarted and
// AdFinished are never raised. Nothing goes over the network.
using System;

namespace FyberPlugin
{
    public enum AdFormat
    {
        OFFER_WALL,
        REWARDED_VIDEO,
        INTERSTITIAL,
        BANNER,
    }

    public enum AdStatus
    {
        OK,
        Error,
    }

    public sealed class Fyber
    {
        private readonly string _appId;
        private string _userId;
        private string _securityToken;

        private Fyber(string appId)
        {
            _appId = appId;
        }

        public static Fyber With(string appId) => new Fyber(appId);

        public Fyber WithUserId(string userId)
        {
            _userId = userId;
            return this;
        }

        public Fyber WithSecurityToken(string securityToken)
        {
            _securityToken = securityToken;
            return this;
        }

        public Settings Start() => new Settings();
    }

    /// <summary>What Fyber.Start returns; the game only keeps it.</summary>
    public sealed class Settings
    {
        internal Settings() { }
    }

    public static class FyberCallback
    {
        public static event Action<string> NativeError;
        public static event Action<RequestError> RequestFail;
        public static event Action<Ad> AdAvailable;
        public static event Action<AdFormat> AdNotAvailable;
        public static event Action<Ad> AdStarted;
        public static event Action<AdResult> AdFinished;

        internal static void RaiseAdNotAvailable(AdFormat format) => AdNotAvailable?.Invoke(format);
    }

    /// <summary>An ad that could be shown. The stand-in never makes one (no ad is available).</summary>
    public class Ad
    {
        internal Ad(AdFormat format)
        {
            AdFormat = format;
        }

        public AdFormat AdFormat { get; }

        public void Start()
        {
        }
    }

    public class AdResult
    {
        public AdStatus Status { get; internal set; }
        public string Message { get; internal set; }
        public AdFormat AdFormat { get; internal set; }
    }

    public class RequestError
    {
        public string Description { get; internal set; }
    }

    public sealed class RewardedVideoRequester
    {
        private bool _notifyUserOnCompletion;

        private RewardedVideoRequester() { }

        public static RewardedVideoRequester Create() => new RewardedVideoRequester();

        public RewardedVideoRequester NotifyUserOnCompletion(bool notifyUserOnCompletion)
        {
            _notifyUserOnCompletion = notifyUserOnCompletion;
            return this;
        }

        /// <summary>No fill: answers at once through FyberCallback.AdNotAvailable(REWARDED_VIDEO).</summary>
        public void Request() => FyberCallback.RaiseAdNotAvailable(AdFormat.REWARDED_VIDEO);
    }

    public static class FyberLogger
    {
        public static void EnableLogging(bool shouldLog)
        {
        }
    }
}
