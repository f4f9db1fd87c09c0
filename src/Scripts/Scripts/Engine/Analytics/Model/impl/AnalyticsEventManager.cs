/*
 * Turns gameplay signals into analytics events. After injection, PostConstruct subscribes a
 * handler to each signal. Each handler packs the signal's arguments and player state, such as the
 * current level, into a CustomEventData with a fixed event name. It then passes that to
 * jNanoAnalytics.SendEvent with the analytics type from the build settings. Monetization and
 * profile-data signals carry ready-made event data and are forwarded unchanged, and currency
 * actions let the CurrencyInfo object send its own event. The only state used by the handlers is
 * the construction time, which measures session length on quit.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Engine.Analytics.Extensions.AuctionLotAnalytics;
using Assets.Scripts.Engine.Analytics.Extensions.CurrencyInfo;
using Assets.Scripts.Engine.Analytics.Model.api;
using Assets.Scripts.GameLogic.BuildingSystem.Products.Models.api;
using AllaVex;
using AllaVex.GameLogic.Auction;
using AllaVex.GameLogic.BuildingSystem.CityMap.Controllers;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.Quests;
using AllaVex.GameLogic.Settings.BuildSettings.Models.Api;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Signals;
using UnityEngine;
using strange.extensions.signal.api;

namespace Assets.Scripts.Engine.Analytics.Model.impl
{
	/// <summary>
	/// Every handler reads the injected models at the moment its signal fires, so reported values
	/// such as the player level reflect state at dispatch time, not at subscription.
	/// </summary>
	public class AnalyticsEventManager : IAnalyticsEventManager
	{
		[Inject]
		public SignalOnCreateCityEvent jOnCreateCityEventSignal { get; set; }

		[Inject]
		public SignalOnLotSell jOnLotSell { get; set; }

		[Inject]
		public SignalOnCreateNewLot jOnCreateNewLot { get; set; }

		[Inject]
		public SignalOnHardPackTransaction jSignalOnHardPackTransaction { get; set; }

		[Inject]
		public SignalOnMapObjectUpgradedOnMap jSignalOnMapObjectUpgradedOnMap { get; set; }

		[Inject]
		public SignalOnHardCurrencyConsumed jSignalOnHardCurrencyConsumed { get; set; }

		[Inject]
		public SignalOnQuestAchive jSignalOnQuestAchive { get; set; }

		[Inject]
		public SignalOnQuestComplete jSignalOnQuestComplete { get; set; }

		[Inject]
		public SignalOnActionWithCurrency jSignalOnActionWithCurrency { get; set; }

		[Inject]
		public SignalOnCinenaVideoWatched jOnCinenaVideoWatched { get; set; }

		[Inject]
		public SignalOnFirstPay jSignalOnFirstPay { get; set; }

		[Inject]
		public SignalOnAskForHelp jSignalOnAskForHelp { get; set; }

		[Inject]
		public SignalOnGiftSended jSignalOnGiftSended { get; set; }

		[Inject]
		public AllaVex.SignalOnApplicationQuit jSignalOnApplicationQuit { get; set; }

		[Inject]
		public SignalOnMonetizationEvent jSignalOnMonetizationEvent { get; set; }

		[Inject]
		public SignalOnProfileDataRecieved jSignalOnProfileDataRecieved { get; set; }

		[Inject]
		public ShowPreloaderSignal jShowPreloaderSignal { get; set; }

		[Inject]
		public HidePreloaderSignal jHidePreloaderSignal { get; set; }

		[Inject]
		public INanoAnalytics jNanoAnalytics { get; set; }

		[Inject]
		public IBuildSettings jBuildSettings { get; set; }

		[Inject]
		public IProductsData jProductsData { get; set; }

		[Inject]
		public IPlayerProfile jPlayerProfile { get; set; }

		[Inject]
		public IGameManager jGameManager { get; set; }

		/// <summary>
		/// Set once in PostConstruct; it is the reference point for the session length reported
		/// when the application quits.
		/// </summary>
		private DateTime _startTime;
		private int _storeActionNumer;

		/// <summary>
		/// Runs after all [Inject] properties are filled, which is why subscriptions happen here:
		/// before injection the signal properties would still be null.
		/// </summary>
		[PostConstruct]
		public void PostConstruct()
		{
			_startTime = DateTime.Now;
			jShowPreloaderSignal.AddListener((IBaseSignal i, object[] o) => 
			{
			});
			jHidePreloaderSignal.AddListener(() => 
			{
			});
			jOnCreateCityEventSignal.AddListener(ResolveOnCityCreateEventData);
			// Both auction signals share one handler, and the flag tells them apart: a sale passes
			// true and is reported as "sold", a newly created lot passes false and is reported as
			// "inProgress".
			jOnLotSell.AddListener((info) =>
			{
				ResolveOnLotSellData(info, true);
			});
			jOnCreateNewLot.AddListener((info) =>
			{
				ResolveOnLotSellData(info, false);
			});
			jSignalOnHardCurrencyConsumed.AddListener(ResolveOnHardCurrencyConsumed);
			jSignalOnHardPackTransaction.AddListener(ResolveHardPackTransaction);
			// Quest achievement and quest completion produce the same questStateChange event; the
			// completion signal's second argument is dropped, and the quest's own QuestState
			// distinguishes the two in the data.
			jSignalOnQuestAchive.AddListener(ResolveOnQuestComplete);
			jSignalOnQuestComplete.AddListener((quest, i) =>
			{	
				ResolveOnQuestComplete(quest);
			});
			jSignalOnActionWithCurrency.AddListener(ResolveOnActionWithCurrency);
			jOnCinenaVideoWatched.AddListener(ResolveOnCinemaVideoWatched);
			jSignalOnFirstPay.AddListener(ResolveOnFirsPay);
			jSignalOnGiftSended.AddListener(ResolveOnGiftSended);
			jSignalOnAskForHelp.AddListener(ResolveOnAskHelp);
			jSignalOnApplicationQuit.AddListener(ResolveOnApplicationQuit);
			// Monetization and profile signals already carry complete event data, so they are
			// forwarded with no extra parameters added.
			jSignalOnMonetizationEvent.AddListener((data) =>
			{
				jNanoAnalytics.SendEvent(data, jBuildSettings.AnalyticsType);
			});
			jSignalOnProfileDataRecieved.AddListener((data) => 
			{
				jNanoAnalytics.SendEvent(data, jBuildSettings.AnalyticsType);	
			});
		}

		/// <summary>
		/// Session length is whole seconds since PostConstruct, truncated by the int cast: a
		/// session of 95.7 s is reported as 95.
		/// </summary>
		private void ResolveOnApplicationQuit()
		{
			var eventData = new CustomEventData ()
			{
				EventName = "sessionLength",
				Params = new Dictionary<string, object> ()
				{
					{ "sessionLengthSeconds", (int)(DateTime.Now-_startTime).TotalSeconds }
				}
			};
			jNanoAnalytics.SendEvent(eventData, jBuildSettings.AnalyticsType);
		}

		/// <summary>
		/// Reports the product by display name, looked up from its id in jProductsData, together
		/// with the requested amount and the player's level.
		/// </summary>
		private void ResolveOnAskHelp(int productId, int amount)
		{
			var eventData = new CustomEventData ()
			{
				EventName = "askForHelp",
				Params = new Dictionary<string, object> ()
				{
					{ "userLevel", jPlayerProfile.CurrentLevelData.CurrentLevel },
					{ "productName",  jProductsData.GetProductNameById(productId) },
					{ "productAmount", amount },
				}
			};
			jNanoAnalytics.SendEvent(eventData, jBuildSettings.AnalyticsType);
		}

		private void ResolveOnGiftSended(int productId, int amount)
		{
			var eventData = new CustomEventData ()
			{
				EventName = "sendGift",
				Params = new Dictionary<string, object> ()
				{
					{ "userLevel", jPlayerProfile.CurrentLevelData.CurrentLevel },
					{ "productName", productId.ToString() },
					{ "productAmount", amount },
				}
			};
			jNanoAnalytics.SendEvent(eventData, jBuildSettings.AnalyticsType);
		}

		/// <summary>
		/// playDay counts whole days since registration: 200000 seconds is about 2.31 days and is
		/// reported as 2.
		/// </summary>
		private void ResolveOnFirsPay(int secondsSinceRegistration, string packName)
		{
			var eventData = new CustomEventData ()
			{
				EventName = "firstPay",
				Params = new Dictionary<string, object> ()
				{
					{ "userLevel", jPlayerProfile.CurrentLevelData.CurrentLevel },
					{ "playDay", (int)TimeSpan.FromSeconds(secondsSinceRegistration).TotalDays },
					{ "itemName", packName},
				}
			};
			jNanoAnalytics.SendEvent(eventData, jBuildSettings.AnalyticsType);
		}
			

		private void ResolveOnCinemaVideoWatched()
		{
			var eventData = new CustomEventData ()
			{
				EventName = "cinemaVideoWatched",
				Params = new Dictionary<string, object> ()
				{
					{ "userLevel", jPlayerProfile.CurrentLevelData.CurrentLevel },
				}
			};
			jNanoAnalytics.SendEvent(eventData, jBuildSettings.AnalyticsType);
		}

		/// <summary>
		/// Unlike the other handlers, building the event is delegated to the CurrencyInfo object,
		/// which receives the analytics sender, the player level and the analytics type.
		/// </summary>
		private void ResolveOnActionWithCurrency(CurrencyInfo currencyInfo)
		{
			currencyInfo.SendEvent(jNanoAnalytics, jPlayerProfile.CurrentLevelData.CurrentLevel, jBuildSettings.AnalyticsType);
		}

		private void ResolveOnQuestComplete(IQuest quest)
		{
			var eventData = new CustomEventData ()
			{
				EventName = "questStateChange",
				Params = new Dictionary<string, object> ()
				{
					{ "userLevel", jPlayerProfile.CurrentLevelData.CurrentLevel },
					{ "questTitle", quest.Title },
					{ "questId", quest.QuestId.Value },
					{ "questState", quest.QuestState.ToString() },
				}
			};
			jNanoAnalytics.SendEvent(eventData, jBuildSettings.AnalyticsType);
		}

		/// <summary>
		/// Reads the business sector of jGameManager.CurrentCityMap, so this handler needs a
		/// current city map at the moment hard currency is spent.
		/// </summary>
		private void ResolveOnHardCurrencyConsumed(int delta)
		{
			var eventData = new CustomEventData ()
			{
				EventName = "hardCurrencyConsumed",
				Params = new Dictionary<string, object> ()
				{
					{ "businessSectorId", jGameManager.CurrentCityMap.BusinessSectorId.Value },
					{ "userLevel", jPlayerProfile.CurrentLevelData.CurrentLevel },
					{ "hardConsumed", delta },
				}
			};
			jNanoAnalytics.SendEvent(eventData, jBuildSettings.AnalyticsType);
		}

		/// <summary>
		/// Sent for both successful and failed purchases, with result stored in
		/// isTransactionSuccessed; currency code, product id and title come from the store product
		/// attached to the billing item, while price and coin amount come from the item itself.
		/// </summary>
		private void ResolveHardPackTransaction(IBillingsItem billingsItem, bool result)
		{
			var eventData = new CustomEventData ()
			{
				EventName = "hardPackTransaction",
				Params = new Dictionary<string, object> ()
				{
					{ "currencyCode", billingsItem.IapProduct.currencyCode },
					{ "realCurrencyAmount", billingsItem.Price },
					{ "productID", billingsItem.IapProduct.productId },
					{ "virtualCurrencyAmount", billingsItem.PremiumCoins },
					{ "productName", billingsItem.IapProduct.title },
					{"isTransactionSuccessed", result}
				}
			};
			jNanoAnalytics.SendEvent(eventData, jBuildSettings.AnalyticsType);
		}

		private void ResolveOnCityCreateEventData(string s)
		{
			var eventData = new CustomEventData
			{
				EventName = "City created",
				Params = new Dictionary<string, object>
				{
					{ "CityName", s }
				}
			};
			jNanoAnalytics.SendEvent(eventData, jBuildSettings.AnalyticsType);
		}

		/// <summary>
		/// The lot's product id is resolved to a display name through jProductsData before the
		/// event is built.
		/// </summary>
		private void ResolveOnLotSellData(ILot lotSellInfo, bool isSold)
		{
			var name = jProductsData.GetProductNameById(lotSellInfo.ProductId);
			var eventData = new CustomEventData ()
			{
				EventName = "auction",
				Params = new Dictionary<string, object>
				{
					{ "lotId", lotSellInfo.LotId},
					{ "lotStatus", isSold ? "sold" : "inProgress"},
					{ "itemName", name},
					{ "buyoutPrice", lotSellInfo.CurrentPrice},
					{ "startPrice", lotSellInfo.CurrentPrice},
					{ "actualBuyoutPrice", lotSellInfo.CurrentPrice},
				}
			};
			jNanoAnalytics.SendEvent(eventData, jBuildSettings.AnalyticsType);
		}
	}
}
