/*
 * Models one order truck of the city order desk, with its slots, rewards, position, and a
 * server-given status and trip time. A Standby truck sends itself once every slot is loaded,
 * checked on each slot loaded signal and on Init. After the server confirms, a timer counts
 * TripTime down; when it finishes, the truck becomes ReturnedWithReward and dispatches its
 * position. Rewards are taken one product at a time, and once all are gone, signals ask for a new
 * order. Init is needed after loading, since it turns the stored return time into remaining time.
 */
using System;
using System.Collections.Generic;
using Assets.LanraRa.UtilitesEngine;
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.UI.Views.Popups;
using AllaVex.GameLogic.Orders;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.ServerCommunication.Models;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using Newtonsoft.Json;
using Assets.Scripts.GameLogic.BuildingSystem.Products.Models.api;
using Assets.Scripts.Engine.UI.Views.Popups.Settings;
using AllaVex.Engine.UI.Extensions.MapObjects.Warehouse;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.Utilities;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.api;

namespace AllaVex.GameLogic.CityOrderDesk
{
	public class OrderTruck : IOrderTruck
	{
		/// <summary>
		/// Tick period passed to SetTimeout; each tick refreshes TripTime through OnTick.
		/// </summary>
		private const float TIMER_TICK_INTERVAL = 0.5f;

		#region Json Properties
		[JsonProperty("id")]
		public Id<IOrderTruck> ID { get; set; }

		[JsonProperty("products")]
		public List<ITruckSlot> TruckSlots { get; set; }

		[JsonProperty("awards")]
		public Dictionary<Id<Product>, int> Rewards { get; set; }

		[JsonProperty("position")]
		public int Position { get; set; }

		[JsonProperty("time_return")]
		public float TripTime { get; set; }

		[JsonProperty("status")]
		public int Status { get; set; }
		#endregion

		#region Injects
		[Inject]
		public ICityOrderDesk jCityOrderDesk { get; set; }

		[Inject]
		public ITimerManager jTimerManager { get; set; }

		[Inject]
		public IServerCommunicator jServerCommunicator { get; set; }

		[Inject]
		public IServerTime jServerTime { get; set; }

		[Inject]
		public IPlayerProfile jPlayerProfile { get; set; }

		[Inject]
		public IPopupManager jPopupManager { get; set; }

		[Inject]
		public SignalOnOrderTruckTripFinished jSignalOnOrderTruckTripFinished { get; set; }

		[Inject]
		public SignalOnOrderTruckSlotLoaded jSignalOnOrderTruckSlotLoaded { get; set; }

		[Inject]
		public SignalOnTruckUnlocked jSignalOnTruckUnlocked { get; set; }

		[Inject]
		public SignalOnCityOrderSended jSignalOnCityOrderSended { get; set; }

		[Inject]
		public SignalOnNeedToGetNewOrder jSignalOnNeedToGetNewOrder { get; set; }

		[Inject]
		public AllaVex.Engine.UI.Extensions.MapObjects.Warehouse.SignalShowWarehousePanel jSignalShowWarehousePanel { get; set; }
		
		[Inject]
		public SignalOnCityOrderAwardTaken jSignalOnCityOrderAwardTaken { get; set; }
		#endregion

		private ITimer _timer;
		/// <summary>
		/// TripTime at the moment the current timer started; OnTick subtracts elapsed time from it.
		/// </summary>
		public float TotalTripTime { get; private set; }
		/// <summary>
		/// Wraps the raw server integer Status, so setting the enum changes the serialized value.
		/// </summary>
		public TruckStatus CurrentStatus
		{
			get
			{
				return (TruckStatus)Status;
			}
			set
			{
				Status = (int)value;
			}
		}

		[PostConstruct]
		public void PostConstruct()
		{
			// The slot loaded signal carries no slot, so each dispatch makes this truck recheck
			// all of its own slots.
			jSignalOnOrderTruckSlotLoaded.AddListener(SendOrderIfCan);
		}

		private void SendOrderIfCan()
		{
			if (CurrentStatus != TruckStatus.Standby)
			{
				return;
			}

			// Any unloaded slot stops the send; a truck with no slots sends right away.
			foreach (ITruckSlot slot in TruckSlots)
			{
				if (!slot.IsLoaded)
				{
					return;
				}
			}

			SendOrder(OnServerConfirmedSend);
		}

		private void OnServerConfirmedSend()
		{
			CurrentStatus = TruckStatus.InTrip;
			jSignalOnCityOrderSended.Dispatch(this);
		}

		public void Init()
		{
			// A truck in a trip resumes its countdown, and one whose return time has already
			// passed finishes at once.
			if (CurrentStatus == TruckStatus.InTrip)
			{
				// Cancels a timer from an earlier start so that only one runs.
				if (_timer != null)
				{
					_timer.CancelTimeout();
				}

				// For example, a return time 120 ahead of CurrentUTC leaves TripTime at 120 and
				// starts a 120 timer. A past return time gives zero or less and ends the trip.
				TripTime -= jServerTime.CurrentUTC;
				if (TripTime > 0)
				{
					TotalTripTime = TripTime;
					_timer = jTimerManager.SetTimeout(TripTime, TIMER_TICK_INTERVAL, OnTripFinished, OnTick);
				}
				else
				{
					OnTripFinished();
				}
			}
			else
			{
				SendOrderIfCan();
			}
		}

		/// <summary>
		/// Common end of a trip for the timer, Init and skips. It clears the timer, marks the
		/// reward ready, dispatches Position, then zeroes TripTime.
		/// </summary>
		private void OnTripFinished()
		{
			if (_timer != null)
			{
				_timer.CancelTimeout();
			}
			_timer = null;
			CurrentStatus = TruckStatus.ReturnedWithReward;
			jSignalOnOrderTruckTripFinished.Dispatch(Position);
			TripTime = 0;
		}


		/// <summary>
		/// The timer and the callback start only on server confirmation; the status change is left
		/// to the callback, such as OnServerConfirmedSend.
		/// </summary>
		public void SendOrder(Action onServerConfirmedSend)
		{
			jServerCommunicator.SendCityOrder(this, () =>
			{
				TotalTripTime = TripTime;
				_timer = jTimerManager.SetTimeout(TripTime, TIMER_TICK_INTERVAL, OnTripFinished, OnTick);
				onServerConfirmedSend();
			});
		}

		public void SendOrderbyVideo()
		{
			// Works like SendOrder through the video request, but sets InTrip and dispatches the
			// sent signal itself.
			jServerCommunicator.SendCityOrderByVideo(this, () =>
			{
				TotalTripTime = TripTime;
                _timer = jTimerManager.SetTimeout(TripTime, TIMER_TICK_INTERVAL, OnTripFinished, OnTick);
				CurrentStatus = TruckStatus.InTrip;
				jSignalOnCityOrderSended.Dispatch(this);
			});
		}

		private void OnTick(float totalPassedTime)
		{
			// For example, a TotalTripTime of 60 with 12.5 passed leaves TripTime at 47.5.
			TripTime = TotalTripTime - totalPassedTime;
		}

		#region Skip Waiting Time

		public void SkipOrderWaiting(Action onServerConfirmedSkip)
		{
			// The trip ends locally right away without waiting for the server, whose reply the
			// empty callback ignores.
			jServerCommunicator.SkipOrderWaiting(this, () => { });
			TripTime = 0;
			OnTripFinished();
			onServerConfirmedSkip();
		}

		#endregion

		#region Take Reward
		public void TakeReward(Id<Product> productID)
		{
			// The indexer throws if productID is not among the Rewards.
			var reward = Rewards[productID];
			// With no warehouse room, nothing is granted, and the popup's Ok opens the warehouse
			// panel.
			if (!jPlayerProfile.PlayerResources.IsCanPlaceToWarehouse(reward))
			{
				jPopupManager.Show(new NotEnoughSpacePopupSettings(), (result) =>
				{
					if (result == PopupResult.Ok)
					{
						jSignalShowWarehousePanel.Dispatch(true);
					}
				});
				return;
			}
			// The product is added locally right after the request, but the entry leaves Rewards
			// only on server confirmation. The last removal asks for a new order at this Position.
			jServerCommunicator.TakeTruckAward(productID, ID, () =>
			{
				Rewards.Remove(productID);
				if (Rewards.Count == 0)
				{
					jSignalOnNeedToGetNewOrder.Dispatch(Position);
					jSignalOnCityOrderAwardTaken.Dispatch();
				}
			});
			jPlayerProfile.PlayerResources.AddProduct(productID, reward);
		}
		#endregion

		#region Unlocking
		public void UnlockCar()
		{
			// Without enough hard currency, nothing happens. Otherwise the request, the payment,
			// the status change and the signal follow in that order, without waiting for a reply.
			if (jPlayerProfile.PlayerResources.HardCurrency >= UnlockPremiumPrice)
			{
				jServerCommunicator.UnlockCar(ID);
				jPlayerProfile.PlayerResources.BuyHardCurrency(UnlockPremiumPrice);
				CurrentStatus = TruckStatus.Standby;
				jSignalOnTruckUnlocked.Dispatch(ID);
			}
		}

		public int UnlockPremiumPrice
		{
			get
			{
				// Position counts from 1: position 1 reads index 0 of UnlockPremiumPrices.
				return jCityOrderDesk.UnlockPremiumPrices[Position - 1];
			}
		}
		#endregion
	}
}
