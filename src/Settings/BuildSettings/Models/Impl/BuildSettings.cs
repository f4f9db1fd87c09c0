/*
 * Stores build-time configuration behind IBuildSettings as settable properties: server choice and
 * address, version and debug switches, analytics, ad and store keys, bundle ids, timing values and
 * tutorial options. Apart from isHdGraphics, which reads the screen width on each call, no member
 * computes or checks anything, so every value is used exactly as assigned.
 */
using System.Collections.Generic;
using AllaVex.Engine.Settings.BuildSettings;
using AllaVex.GameLogic.Settings.BuildSettings.Models.Api;
using AllaVex.GameLogic.TutorialAndHintsSystem.Hints;
using UnityEngine;

namespace AllaVex.GameLogic.Settings.BuildSettings.Models.Impl
{
    public class BuildSettings : IBuildSettings
    {
        public ServerAddressEnum  CurrentServer { get; set; }
        
        public List<ServerAddressItem> ServersList { get; set; }
        
        /// <summary>
        /// SocketClient splits the IBuildSettings ServerAddress on '://', so there the string needs
        /// a scheme prefix. Nothing here keeps it in step with CurrentServer or ServersList.
        /// </summary>
        public string             ServerAddress { get;                  set; }
        public string             BuildVersion                   { get; set; }
        public bool               Debug               { get; set; }
        
 
        public bool               EnableLiveAnalitics               { get; set; }
        
        public bool               AllBuildingsAreOpened               { get; set; }
        
        public string             CustomUdid     { get; set; }
        
        public float              UpdateNotificationsFrequency  { get; set; }
        public string             FacebookApplicationLink       { get; set; }

        public string             AndroidPublicKey                     { get; set; }

        public int                LongTouchDuration          { get; set; }

        public string             DeltaDnaDevKey             { get; set; }
        public string             DeltaDnaLiveKey            { get; set; }
        public string             CollectDeltaDnaApiUrl      { get; set; }
        public string             EngageDeltaDnaUrl          { get; set; }

        public string             AppsFlyerDevKey            { get; set; }

        /// <summary>
        /// Each platform's token and app id are separate properties, and nothing checks that both
        /// are set.
        /// </summary>
        public string FyberIosSecurityToken { get;        set; }
        public string FyberIosAppId         { get;        set; }
    
        public string FyberAndroidSecurityToken { get;           set; }
        public string FyberAndroidAppId         { get;           set; }
        public string FiberVideoSecretKey       { get;           set; }
        public int    UpdateFiberVideoFrequency { get;           set; }
        
        public string             IosBundleId     { get; set; }
        public string             AndroidBundleId { get; set; }
        
        public AnalyticsType      AnalyticsType                  { get; set; }
        public bool               EnableAnalyticsDebug           { get; set; }
        /// <summary>
        /// A Unity LayerMask, a bitmask of layer indices.
        /// </summary>
        public LayerMask          EnviromentLayerMask            { get; set; }
        public string GoogleCloudMessageProjectID { get; set; }

        /// <summary>
        /// The test is strictly greater than 1280, so a screen exactly 1280 pixels wide is not HD.
        /// The result can change between calls if the screen size changes.
        /// </summary>
        public bool isHdGraphics()
        {
            return Screen.width > 1280;
        }

        public int                RageUsStartLevel             { get; set; }
        public bool AllowSkipTutorial { get; set; }
        public bool ShowLookerTouchZone { get; set; }
        public bool SkipStoryline     { get; set; }
        public bool CheckBuildVersion { get; set; }
        public HintsSettings HintsSettings   { get; set; }
        public int  ServerTimeSyncInterval   { get; set; }
        public int ScreenSleepTimeout { get; set; }
        
        
    }
}
