/*
 * Inspector-edited asset holding per-build configuration, copied into an IBuildSettings object by
 * InitBuildSettings. Server and log URLs are picked from ServersList by matching each entry's type
 * against CurrentServer. Every other value is copied field by field.
 */
using System.Collections.Generic;
using AllaVex.Engine.Settings.BuildSettings;
using AllaVex.GameLogic.Settings.BuildSettings.Models.Api;
using AllaVex.GameLogic.TutorialAndHintsSystem.Hints;
using UnityEngine;

namespace AllaVex.Engine.Settings.BuildSettings
{
	[System.Serializable]
	public class BuildSettingsObject : ScriptableObject
	{
		/// <summary>
		/// Selects the ServersList entry by ServerType. The first match wins, so later entries with
		/// the same type are ignored.
		/// </summary>
		public ServerAddressEnum CurrentServer;
		public List<ServerAddressItem> ServersList;

		public string ServerAddress {
			get {
				// When no entry matches, this returns an error text instead of null, and that text
				// is what InitBuildSettings copies. For example, CurrentServer X with no X entry
				// gives "Error: server with type X list isn't set in inspector".
				foreach( ServerAddressItem address in ServersList )
					if( address.ServerType == CurrentServer )
						return address.URL;
				return "Error: server with type " + CurrentServer + " list isn't set in inspector";
			}
		}
		/// <summary>
		/// Unlike ServerAddress, this returns null when no entry matches.
		/// </summary>
		public string LogUrl {
			get {
				for( int i = 0; i < ServersList.Count; i++ )
					if( ServersList[i].ServerType == CurrentServer )
						return ServersList[i].LogsUrl;
				
				return null;
			}
		}

		public string BuildVersion;
		public bool Debug;
		public bool EnableLiveAnalitics;
		public bool AllBuildingsAreOpened;
		public string CustomUdid;
		public float UpdateNotificationsFrequency;
		public string FacebookFacebookApplicationLink;
		public string AndroidPublickKey;
		
		[Tooltip("Time out in milliseconds")]
		public int LongTouchDuration;

		public string DeltaDnaDevKeyForAndroid;
		public string DeltaDnaLiveKeyForAndroid;
		public string DeltaDnaDevKeyForIos;
		public string DeltaDnaLiveKeyForIos;
		public string CollectDeltaDnaApiUrlForAndroid;
		public string EngageDeltaDnaUrlForAndroid;
		public string CollectDeltaDnaApiUrlForIos;
		public string EngageDeltaDnaUrlForIos;

		public string AppsFlyerDevKey;

		public string FyberIosSecurityToken;
		public string FyberIosAppId;

		public string FyberAndroidSecurityToken;
		public string FyberAndroidAppId;

		public string FiberVideoSecretKey;
		/// <summary>
		/// Частота обновления доступных для просмотра роликов по рекламе (в минутах)
		/// * должен отделяться от актуальной информации о наличии видео хотя бы минутой, 
		/// * но не должен быть больше, чем полчаса, то есть 30, иначе реклама будет не доступна.
		/// </summary>
		public int UpdateFiberVideoFrequency;


		public string IosBundleId;
		public string AndroidBundleId;
		public AnalyticsType UseAnalytics;
		public bool EnableAnalyticsDebug;
		public bool AllowSkipTutorial;
		public bool ShowLookerTouchZone;
		public bool SkipStoryline;
		public bool CheckBuildVersion;
		public LayerMask EnviromentBlockersMask;
		/// <summary>
		/// Private serialized fields are editable in the inspector but reach the game only through
		/// InitBuildSettings.
		/// </summary>
		[SerializeField]
		private string googleCloudMessageProjectID;
		[SerializeField]
		private HintsSettings _hintsSettings;
		/// <summary>
		/// These defaults, 8, 30 and 600, apply until they are changed on the asset.
		/// </summary>
		[SerializeField]
		private int _rateUsePopupStartLevel = 8;
		[SerializeField]
		private int _serverTimeSyncInterval = 30;
		[SerializeField]
		private int _screenSleepTimeout = 600;
		
		/// <summary>
		/// Инициализируем global settings проекта
		/// </summary>
		/// <param name="settings"></param>
		public IBuildSettings InitBuildSettings(ref IBuildSettings settings)
		{
			settings.BuildVersion = 						BuildVersion;
			// Evaluated once here, so later changes to CurrentServer do not affect the settings
			// already filled in.
			settings.ServerAddress = 						ServerAddress;
			settings.Debug = 								Debug;
			settings.EnableLiveAnalitics = 					EnableLiveAnalitics;
			settings.CustomUdid = 							CustomUdid;
			settings.AllBuildingsAreOpened = 				AllBuildingsAreOpened;
			settings.UpdateNotificationsFrequency = 		UpdateNotificationsFrequency;
			settings.FacebookApplicationLink = 				FacebookFacebookApplicationLink;
			settings.AndroidPublicKey = 					AndroidPublickKey;
			settings.LongTouchDuration = 					LongTouchDuration;
			settings.AnalyticsType = 						UseAnalytics;
			settings.EnableAnalyticsDebug = 				EnableAnalyticsDebug;
			// The generic analytics key and URL fields take the Android values. The ForIos
			// counterparts are not read by this method.
			settings.DeltaDnaDevKey = 						DeltaDnaDevKeyForAndroid;
			settings.DeltaDnaLiveKey = 						DeltaDnaLiveKeyForAndroid;
			settings.EngageDeltaDnaUrl = 					EngageDeltaDnaUrlForAndroid;
			settings.CollectDeltaDnaApiUrl = 				CollectDeltaDnaApiUrlForAndroid;
			settings.AppsFlyerDevKey = 						AppsFlyerDevKey;
			// The Fyber ids and tokens keep separate fields for each platform.
			settings.FyberAndroidAppId = 					FyberAndroidAppId;
			settings.FyberAndroidSecurityToken = 			FyberAndroidSecurityToken;
			settings.FyberIosAppId = 						FyberIosAppId;
			settings.FyberIosSecurityToken = 				FyberIosSecurityToken;
			settings.FiberVideoSecretKey = 					FiberVideoSecretKey;
			settings.UpdateFiberVideoFrequency = 			UpdateFiberVideoFrequency;
			settings.AndroidBundleId = 						AndroidBundleId;
			settings.IosBundleId = 							IosBundleId;
			settings.EnviromentLayerMask = 					EnviromentBlockersMask;
			settings.GoogleCloudMessageProjectID = googleCloudMessageProjectID;
			settings.CurrentServer = 						CurrentServer;
			settings.ServersList = 							ServersList;
			settings.AllowSkipTutorial = 					AllowSkipTutorial;
			settings.ShowLookerTouchZone = 					ShowLookerTouchZone;
			settings.SkipStoryline = 						SkipStoryline;
			settings.CheckBuildVersion = 					CheckBuildVersion;
			settings.RageUsStartLevel = _rateUsePopupStartLevel;
			settings.HintsSettings = _hintsSettings;
			settings.ServerTimeSyncInterval = _serverTimeSyncInterval;
			settings.ScreenSleepTimeout = _screenSleepTimeout;

			return settings;
		}
	}
}
