/*
 * Keeps a local list of in-game notifications in step with the server by polling, and lets callers
 * use or add notifications. When the application-loaded signal first fires, it fetches once, reads
 * the poll interval from build settings and starts a timer. A pause signal cancels and frees that
 * timer, and a resume restarts it if the game is loaded. Each fetch sends the highest notification
 * id seen so far and appends entries whose ids are not already held. It plays a sound for each new
 * entry and dispatches the whole stored list through a signal. Using a notification first tells
 * the server; on success the notification is removed locally and the list is dispatched again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Assets.Scripts.Engine.Analytics;
using Assets.Scripts.Engine.Analytics.Model;

using Assets.LanraRa.SoundManager;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.DataManager.Models.api;
using Assets.LanraRa.Utilities.Pulls;
using Assets.LanraRa.UtilitesEngine;

using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.GameManager;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.Settings.BuildSettings.Models.Api;
using AllaVex.GameLogic.SocialCommunicator.api;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using AllaVex.GameLogic.InGameNotifications.Extensions;

namespace AllaVex.GameLogic.InGameNotifications
{
	public class InGameNotificationsManager : IInGameNotificationsManager
	{
		#region Injects

		[Inject]
		public SignalOnRecivedNewInGameNotifications jSignalOnRecivedNewInGameNotifications { get; set; }

		[Inject]
		public virtual IPlayerProfile jPlayerProfile { get; set;	}

		[Inject(SocialNetworkCommunicatorTypes.Secondary)]
		public ISocialNetworkCommunicator jSocialNetworkCommunicator { get; set; }

		#endregion

		public float UpdateNotificationsFrequency { get; set; }

		#region Getters|Setters

		public List<IInGameNotification> InGameNotifications
		{
			get { return _inGameNotifications; }
			set { _inGameNotifications = value; }
		}

		private List<IInGameNotification> _inGameNotifications = new List<IInGameNotification>();

		#endregion

		#region Private fields

		private ITimer _updateNotificationsTimer;
		[Inject]
		public IBuildSettings BuildSettings { get; set; }
		
		[Inject]
		public ITimerManager jTimerManager { get; set; }
		[Inject]
		public IGameManager jGameManager { get; set; }
		[Inject]
		public IServerCommunicator ServerCommunicator { get; set; }
		[Inject]
		public ISoundManager jSoundManager { get; set; }

		[Inject]
		public SignalOnRequestReceivedAction jSignalOnRequestReceivedAction { get; set; }

		[Inject]
		public FinishApplicationInitSignal SignalOnGameLoaded { get; set; }
		
		[Inject]
		public SignalOnApplicationPause SignalOnApplicationPause { get; set; }

		#endregion

		private Id<IInGameNotification> _lastLoadedId;

		private string receiveNotificationSoundName { get { return "email"; } }
		
		[PostConstruct]
		public void PostConstruct()
		{
			// AddOnce runs this only on the first dispatch. The frequency must be assigned before
			// the timer starts, because StartUpdateNotificationsTimer reads
			// UpdateNotificationsFrequency.
			SignalOnGameLoaded.AddOnce(() =>
			{
				UpdateNotifications();
				UpdateNotificationsFrequency = BuildSettings.UpdateNotificationsFrequency;
				StartUpdateNotificationsTimer();
			});

			SignalOnApplicationPause.AddListener(OnApplicationPause);
		}

		private void OnApplicationPause(bool b)
		{
			if (b)
			{
				if (_updateNotificationsTimer != null)
				{
					_updateNotificationsTimer.CancelTimeout();
					_updateNotificationsTimer.FreeObject();
					_updateNotificationsTimer = null;
				}
			}
			else
			{
				// A resume restarts polling only when no timer exists and the game has loaded. A
				// pause and resume before loading therefore leave the start to the load handler
				// above.
				if (_updateNotificationsTimer == null && jGameManager != null && jGameManager.IsApplicationLoaded)
				{
					StartUpdateNotificationsTimer();
				}
			}
		}

		public void UpdateNotifications(Action<List<IInGameNotification>> callback = null)
		{
			// _lastLoadedId is null on the first call and afterwards holds the highest id
			// received.
			ServerCommunicator.UpdateNotificationList(_lastLoadedId, inGameNotifications =>
			{
				// A null or empty result skips the signal. The callback receives that raw result,
				// which may be null.
				if (inGameNotifications == null || inGameNotifications.Count <= 0)
				{
					if (callback != null)
						callback(inGameNotifications);
					return;
				}

				// This seeds the id so the comparison below has a value. For example, incoming ids
				// 5, 9, 7 leave _lastLoadedId at 9.
				if (_lastLoadedId == null)
					_lastLoadedId = inGameNotifications[0].NotificationId;

				foreach (var inGameNotification in inGameNotifications)
				{
					if (inGameNotification.NotificationId.Value > _lastLoadedId.Value)
						_lastLoadedId = inGameNotification.NotificationId;

					// An id already held is logged and marked -1. These marked entries are then
					// removed from the fetched list, not from InGameNotifications.
					if (InGameNotifications.Exists(n => n.NotificationId == inGameNotification.NotificationId))
					{
						UnityEngine.Debug.LogWarning("ADD NOTIFICATION WITH SAME ID!!!");
						inGameNotification.NotificationId = -1;
						continue;
					}
					
					InGameNotifications.Add(inGameNotification);

					// The sound is loaded and played once per notification actually added.
					AudioClip receiveNotificationSound = jSoundManager.LoadSfx(receiveNotificationSoundName);
					if (receiveNotificationSound != null)
						jSoundManager.PlaySfx(receiveNotificationSound);
					inGameNotification.OnNotificationLoad();
				}

				inGameNotifications.RemoveAll(n => n.NotificationId == -1);
				// Listeners receive the full stored list, not only the entries from this fetch.
				jSignalOnRecivedNewInGameNotifications.Dispatch(InGameNotifications);

				if (callback != null)
					callback(InGameNotifications);
			});
		}

		public void UseNotification(Id<IUserCity> cityId, Id<IInGameNotification> noficationdId, Action OnSuccess = null, Action OnFail = null)
		{
			// An unknown id returns without a server call, and neither callback runs.
			var notification = InGameNotifications.Find(curr => curr.NotificationId == noficationdId);
			if (notification == null)
				return;

			switch (notification.NotificationType)
			{
				// For help notifications the request-received signal is dispatched before the
				// server call, whatever that call's outcome.
				case NotificationTypes.Help:
					var helpNotification = notification as IHelpNotification;
					jSignalOnRequestReceivedAction.Dispatch(new RequestReceivedInfo("Product", helpNotification.HelpProduct.ProductId.ToString()));
					break;
			}

			ServerCommunicator.UseNotification(cityId, noficationdId, () =>
			{
				// Order on success: the notification's own handler runs, then local removal, then
				// OnSuccess, then the list signal.
				notification.UseNotification();
				InGameNotifications.Remove(notification);
			
				if (OnSuccess != null)
					OnSuccess();
			
				jSignalOnRecivedNewInGameNotifications.Dispatch(InGameNotifications);
			}, jSocialNetworkCommunicator.ActiveProfile.userName);
		}

		/// <summary>
		/// Unlike the fetch path, this adds without checking for a duplicate id or playing a sound.
		/// </summary>
		public void AddNotificatopn(IInGameNotification notification)
		{
			InGameNotifications.Add(notification);
			jSignalOnRecivedNewInGameNotifications.Dispatch(InGameNotifications);
		}

		#region privates

		private void StartUpdateNotificationsTimer()
		{
			_updateNotificationsTimer = jTimerManager.SetTimeout(UpdateNotificationsFrequency, OnTimerTick);
		}

		private void OnTimerTick(float time)
		{
			// A tick skips the fetch while unauthorized or while the game manager reports a pause.
			if (ServerCommunicator.IsAuthorized && !jGameManager.IsApplicationPaused)
			{
			    UpdateNotifications();
			}
		}		
		#endregion

		public void SendNotification(IInGameNotification notification)
		{
			notification.Send();
		}
	}
}
