/*
 * Describes build-wide settings: which server to reach, debug and tutorial switches, timing
 * values, platform bundle ids, and keys and tokens for third-party analytics, ad and messaging
 * services. Every member except isHdGraphics is a property with a public setter, so any holder of
 * the interface can change these values at run time.
 */
namespace AllaVex.GameLogic.Settings.BuildSettings.Models.Api
{
    #region Usings

	using System.Collections.Generic;

	using Assets.LanraRa.Utilities;

    using AllaVex.Engine.Settings.BuildSettings;
	using AllaVex.GameLogic.BuildingSystem.MapObjects;
	using AllaVex.GameLogic.TutorialAndHintsSystem.Hints;

    using UnityEngine;

	#endregion

	public interface IBuildSettings
    {
        #region Public Properties

        /// <summary>
        /// CurrentServer, ServersList and ServerAddress are separate settable members, and nothing
        /// in this interface keeps them consistent with one another.
        /// </summary>
        ServerAddressEnum CurrentServer { get; set; }

        List<ServerAddressItem> ServersList { get; set; }

        string ServerAddress { get; set; }

        string BuildVersion { get; set; }

        bool Debug { get; set; }

        bool EnableLiveAnalitics { get; set; }

        bool AllBuildingsAreOpened { get; set; }

        string CustomUdid { get; set; }

        float UpdateNotificationsFrequency { get; set; }

        string FacebookApplicationLink { get; set; }

        string AndroidPublicKey { get; set; }

        int LongTouchDuration { get; set; }

        string DeltaDnaDevKey { get; set; }

        string DeltaDnaLiveKey { get; set; }

        string CollectDeltaDnaApiUrl { get; set; }

        string EngageDeltaDnaUrl { get; set; }

        string AppsFlyerDevKey { get; set; }

        string FyberIosSecurityToken { get; set; }

        string FyberIosAppId { get; set; }

        string FyberAndroidSecurityToken { get; set; }

        string FyberAndroidAppId { get; set; }

        string FiberVideoSecretKey { get; set; }

        int UpdateFiberVideoFrequency { get; set; }

        string IosBundleId { get; set; }

        string AndroidBundleId { get; set; }

        AnalyticsType AnalyticsType { get; set; }

        bool EnableAnalyticsDebug { get; set; }

        /// <summary>
        /// Unity LayerMask, a bit mask that can cover several layers, not a single layer index.
        /// </summary>
        LayerMask EnviromentLayerMask { get; set; }

        string GoogleCloudMessageProjectID { get; set; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// This is the only method in the interface; the surrounding region also holds properties.
        /// </summary>
        bool isHdGraphics();

        int RageUsStartLevel { get; set; }

        bool AllowSkipTutorial { get; set; }

        bool ShowLookerTouchZone { get; set; }

        bool SkipStoryline { get; set; }

        bool CheckBuildVersion { get; set; }

        HintsSettings HintsSettings { get; set; }

	    /// <summary>
	    /// No unit is stated for this interval or for the timeout below, so read the implementation
	    /// before changing their values.
	    /// </summary>
	    int ServerTimeSyncInterval { get; set; }

	    int ScreenSleepTimeout { get; set; }

		#endregion
	}
}
