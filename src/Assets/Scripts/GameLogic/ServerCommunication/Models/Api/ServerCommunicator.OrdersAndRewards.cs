using System;
using System.Collections.Generic;
using Assets.LanraRa.ServerCommunication.Models;
using Assets.LanraRa.Utilities;
using Assets.Scripts.GameLogic.DailyBonus.Api;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.CityOrderDesk;
using AllaVex.GameLogic.OrderDesk;
using AllaVex.GameLogic.Quests;
using AllaVex.GameLogic.SocialCommunicator.api;
using AllaVex.GameLogic.TutorialAndHintsSystem.Hints;
using AllaVex.GameLogic.TutorialAndHintsSystem.SoftTutorial;

namespace AllaVex.GameLogic.ServerCommunication.Models.Api
{
	/// <summary>
	/// The requests of IServerCommunicator that no other piece of ServerCommunicator holds: social gifts, the order
	/// desks of the business sectors and the city order desk (trucks), teaching, video rewards, the daily bonus, the
	/// hints balance, the tutorial steps and the food supply infos.
	/// </summary>
	public partial class ServerCommunicator : IServerCommunicator
	{
		#region Social

		public void SendGift(SocialNetworkName socialType, string friendId, string socialUserName, Action<bool> onSuccess)
		{
			// Request errors of the social requests go to the same OnRequestError as all the
			// others.
			_subCommunicatorSocial.SendGift(socialType, friendId, socialUserName, onSuccess, OnRequestError);
		}

		public void AskForHelp(Id<IUserCity> cityId, SocialNetworkName socialType, string friendId, string socialUserName, Id<Product> productId, int count, Action<bool> onSuccess)
		{
			_subCommunicatorSocial.AskForHelp(cityId, socialType, friendId, socialUserName, productId, count, onSuccess, OnRequestError);
		}

		#endregion

		#region Order desks

		/// <summary> Loads the order desks of the business sectors into <paramref name="orderDesks"/>. </summary>
		public void LoadOrderDesks(IOrderDesks orderDesks, Action<IOrderDesks> onSuccess)
		{
			RequestCompleteDelegate onRequestComplete = responseText =>
			{
				jDebug.Log("LoadOrderDesks: " + responseText);
				// Nothing further runs when the answer can't be read.
				if (!TakeOrderDesks(responseText, orderDesks)) return;

				// Only a full load dispatches this signal, and it does so before onSuccess.
				// Completing or rejecting an order updates the same model without it.
				jSignalOrdersLoadedFromServer.Dispatch();
				if (onSuccess != null) onSuccess(orderDesks);
			};

			jServerRequest.SendRequest(RequestMethod.GET, null, "/v1/user/player-order", onRequestComplete, OnRequestError);
		}

		public void CompleteOrder(IOrderSlot orderSlot, IOrderDesks orderDesks, Action<IOrderDesks> onSucces)
		{
			jServerRequest.SendRequest(RequestMethod.PUT, GetOrderSlotParameters(orderSlot), "/v1/user/player-order/" + orderSlot.OrderID.Value,
				OnOrderDesksChanged("CompleteOrder", orderDesks, onSucces), OnRequestError);
		}

		public void CompleteOrderByAd(IOrderSlot orderSlot, IOrderDesks orderDesks, Action<IOrderDesks> onSucces)
		{
			var parameters = GetOrderSlotParameters(orderSlot);
			// An ad-paid completion differs from CompleteOrder only by this extra "type" of "1".
			parameters.Add("type", "1");

			jServerRequest.SendRequest(RequestMethod.PUT, parameters, "/v1/user/player-order/" + orderSlot.OrderID.Value,
				OnOrderDesksChanged("CompleteOrderByAd", orderDesks, onSucces), OnRequestError);
		}

		public void RejectOrder(IOrderSlot orderSlot, IOrderDesks orderDesks, Action<IOrderDesks> onSucces)
		{
			jServerRequest.SendRequest(RequestMethod.DELETE, GetOrderSlotParameters(orderSlot), "/v1/user/player-order/" + orderSlot.OrderID.Value,
				OnOrderDesksChanged("RejectOrder", orderDesks, onSucces), OnRequestError);
		}

		/// <summary> Skips (for premium currency) the waiting for the next order of the slot. </summary>
		public void SkipOrderWaiting(IOrderSlot orderSlot, Action onSucces)
		{
			RequestCompleteDelegate onRequestComplete = responseText =>
			{
				jDebug.Log("SkipOrderWaiting: " + responseText);
				if (onSucces != null) onSucces();
			};

			// The slot's ServerPosition sits in the path here, not its order id. Its sector and
			// position are also sent as parameters.
			jServerRequest.SendRequest(RequestMethod.GET, GetOrderSlotParameters(orderSlot), "/v1/user/player-order/extra/" + orderSlot.ServerPosition,
				onRequestComplete, OnRequestError);
		}

		private static Dictionary<string, string> GetOrderSlotParameters(IOrderSlot orderSlot)
		{
			// The sector id and position together identify the slot on the server.
			return new Dictionary<string, string>
			{
				{ "sector_id", orderSlot.ParentOrderDeskBusinessSectorID.Value.ToString() },
				{ "position", orderSlot.ServerPosition.ToString() }
			};
		}

		/// <summary> The answer of an order action: the order desks as they are now, taken into <paramref name="orderDesks"/>. </summary>
		private RequestCompleteDelegate OnOrderDesksChanged(string action, IOrderDesks orderDesks, Action<IOrderDesks> onSuccess)
		{
			// The one answer handler for complete, reject and ad-complete. The action name only
			// labels the log line.
			return responseText =>
			{
				jDebug.Log(action + ": " + responseText);
				if (!TakeOrderDesks(responseText, orderDesks)) return;

				if (onSuccess != null) onSuccess(orderDesks);
			};
		}

		/// <summary> Reads the order desks of the answer into the model the game holds. </summary>
		private bool TakeOrderDesks(string responseText, IOrderDesks orderDesks)
		{
			// The answer is read into a new object of the model's own runtime type, and its fields
			// are then copied onto the instance passed in. Anyone holding that instance sees the
			// new desks. If the answer can't be read, false is returned, and neither the signal
			// nor onSuccess runs.
			var loaded = jStringSerializer.Deserialize(responseText, orderDesks.GetType()) as IOrderDesks;
			if (loaded == null)
			{
				jDebug.LogError("Order desks answer can't be read: " + responseText);
				return false;
			}

			orderDesks.OrderDesksDictionary = loaded.OrderDesksDictionary;
			orderDesks.SkipWaitingOrderPrice = loaded.SkipWaitingOrderPrice;
			orderDesks.NanoGems = loaded.NanoGems;
			return true;
		}

		#endregion

		#region City order desk

		/// <summary> Loads the city order desk (the trucks) into <paramref name="cityOrderDesk"/>. </summary>
		public void LoadCityOrderDesk(ICityOrderDesk cityOrderDesk, Action<ICityOrderDesk> onSuccess)
		{
			RequestCompleteDelegate onRequestComplete = responseText =>
			{
				jDebug.Log("LoadCityOrderDesk: " + responseText);
				var loaded = jStringSerializer.Deserialize(responseText, cityOrderDesk.GetType()) as ICityOrderDesk;
				if (loaded == null)
				{
					jDebug.LogError("City order desk answer can't be read: " + responseText);
					return;
				}

				// The same pattern as the order desks: the fields are copied onto the held
				// instance, and the signal and onSuccess follow only when the answer could be
				// read.
				cityOrderDesk.OrderTrucks = loaded.OrderTrucks;
				cityOrderDesk.OrderTruckUnlockLevels = loaded.OrderTruckUnlockLevels;
				cityOrderDesk.UnlockPremiumPrices = loaded.UnlockPremiumPrices;

				jSignalOnCityOrdersLoadedSignal.Dispatch();
				if (onSuccess != null) onSuccess(cityOrderDesk);
			};

			jServerRequest.SendRequest(RequestMethod.GET, null, "/v1/user/city-order", onRequestComplete, OnRequestError);
		}

		/// <summary> Loads the products of a truck slot (the client took them from the warehouse already). </summary>
		public void LoadSlot(ITruckSlot truckSlot, Action onSuccess)
		{
			// Any answer counts as success. Its text is only logged.
			RequestCompleteDelegate onRequestComplete = responseText =>
			{
				jDebug.Log("LoadSlot: " + responseText);
				if (onSuccess != null) onSuccess();
			};

			var parameters = new Dictionary<string, string>
			{
				{ "id", truckSlot.ID.Value.ToString() }
			};

			// The truck slot id goes both in the path and as a parameter.
			jServerRequest.SendRequest(RequestMethod.PUT, parameters, "/v1/user/truck-slot/" + truckSlot.ID.Value, onRequestComplete, OnRequestError);
		}

		public void SendCityOrder(IOrderTruck orderTruck, Action onSuccess)
		{
			// Both sending methods share SendTruck and differ only in the video flag.
			SendTruck(orderTruck, false, onSuccess);
		}

		public void SendCityOrderByVideo(IOrderTruck orderTruck, Action onSuccess)
		{
			SendTruck(orderTruck, true, onSuccess);
		}

		/// <summary> Sends the loaded truck on its trip; the answer gives the moment it returns ("time_return"). </summary>
		private void SendTruck(IOrderTruck orderTruck, bool byVideo, Action onSuccess)
		{
			RequestCompleteDelegate onRequestComplete = responseText =>
			{
				jDebug.Log("SendCityOrder: " + responseText);
				string timeReturn = GetResponseValue(responseText, "time_return");
				long returnTime;
				if (timeReturn != null && long.TryParse(timeReturn, out returnTime))
				{
					// TripTime is the rest of the trip: the return moment minus the current server
					// time, never below zero. For example, time_return 1000 at server time 940
					// gives 60, and 900 at 940 gives 0. If the key is missing or not a number,
					// TripTime keeps its old value, but onSuccess still runs.
					orderTruck.TripTime = Math.Max(0, returnTime - ServerTime.CurrentUTC);
				}

				if (onSuccess != null) onSuccess();
			};

			var parameters = new Dictionary<string, string>
			{
				{ "action", "send" }
			};
			if (byVideo)
			{
				// A video-paid trip differs from a normal one only by "type" "1".
				parameters.Add("type", "1");
			}

			jServerRequest.SendRequest(RequestMethod.PUT, parameters, "/v1/user/city-order/" + orderTruck.ID.Value, onRequestComplete, OnRequestError);
		}

		/// <summary> Skips (for premium currency) the trip of the truck. </summary>
		public void SkipOrderWaiting(IOrderTruck truckSlot, Action onSuccess)
		{
			// This overload is picked by the IOrderTruck argument and targets the truck's trip,
			// not an order slot.
			RequestCompleteDelegate onRequestComplete = responseText =>
			{
				jDebug.Log("SkipTruckTrip: " + responseText);
				if (onSuccess != null) onSuccess();
			};

			jServerRequest.SendRequest(RequestMethod.GET, null, "/v1/user/city-order/extra/" + truckSlot.ID.Value, onRequestComplete, OnRequestError);
		}

		/// <summary> Takes one product of the award of a returned truck. </summary>
		public void TakeTruckAward(Id<Product> productID, Id<IOrderTruck> orderTruckID, Action onSuccess)
		{
			RequestCompleteDelegate onRequestComplete = responseText =>
			{
				jDebug.Log("TakeTruckAward: " + responseText);
				if (onSuccess != null) onSuccess();
			};

			var parameters = new Dictionary<string, string>
			{
				{ "action", "award" },
				{ "product_id", productID.Value.ToString() }
			};

			jServerRequest.SendRequest(RequestMethod.PUT, parameters, "/v1/user/city-order/" + orderTruckID.Value, onRequestComplete, OnRequestError);
		}

		/// <summary> Unlocks the truck for premium currency (the client took the price already). </summary>
		public void UnlockCar(Id<IOrderTruck> carToUnlock)
		{
			// Nothing follows the answer but logging, and no callback is taken.
			RequestCompleteDelegate onRequestComplete = responseText =>
			{
				jDebug.Log("UnlockCar: " + responseText);
			};

			var parameters = new Dictionary<string, string>
			{
				{ "action", "unlock" }
			};

			jServerRequest.SendRequest(RequestMethod.PUT, parameters, "/v1/user/city-order/" + carToUnlock.Value, onRequestComplete, OnRequestError);
		}

		#endregion

		#region Teaching

		/// <summary> Finishes the teaching of the school (its time is over) and takes the taught citizens. </summary>
		public void FinishTeaching(Func<string> mapObject, Action onSuccess)
		{
			RequestCompleteDelegate onRequestComplete = responceText =>
			{
				jDebug.Log("FinishTeaching: " + responceText);
				if (onSuccess != null) onSuccess();
			};

			var parameters = new Dictionary<string, LazyParameter<string>>
			{
				{ "id", new LazyParameter<string>(mapObject) }
			};

			// This overload takes the path before the parameters. The id is given as a function
			// rather than a string, and mapObject is handed on once more as the last argument.
			jServerRequest.SendRequest(RequestMethod.PUT, "/v1/user/education/", parameters, onRequestComplete, OnRequestError, null, mapObject);
		}

		/// <summary> Skips (for premium currency) the rest of the teaching. </summary>
		public void SkipTeaching(Func<string> mapObject, Action onSuccess)
		{
			RequestCompleteDelegate onRequestComplete = responceText =>
			{
				jDebug.Log("SkipTeaching: " + responceText);
				if (onSuccess != null) onSuccess();
			};

			// Only mapObject names the school here. No id parameter is built.
			jServerRequest.SendRequest(RequestMethod.GET, "/v1/user/education/extra/", null, onRequestComplete, OnRequestError, null, mapObject);
		}

		#endregion

		#region Video rewards

		/// <summary> The rewards a watched video may give. </summary>
		public void GetRewardInfoForVideo(Action<List<IAwardAction>> onSuccess = null)
		{
			// GET reads the possible rewards, while the POST below draws one. Both use the same
			// path.
			jServerRequest.SendRequest(RequestMethod.GET, null, "/v1/user/video-reward", OnAwardsAnswer("GetRewardInfoForVideo", onSuccess), OnRequestError);
		}

		/// <summary> Draws the reward of the video about to be watched. </summary>
		public void GetRewardItemForVideo(Action<List<IAwardAction>> onSuccess = null)
		{
			jServerRequest.SendRequest(RequestMethod.POST, new Dictionary<string, string>(), "/v1/user/video-reward", OnAwardsAnswer("GetRewardItemForVideo", onSuccess), OnRequestError);
		}

		/// <summary> Claims the drawn reward once the video was watched (signed with the video service's secret key). </summary>
		public void ClimeRewardForVideo(string sekretKey, Action<List<IAwardAction>> onSuccess = null)
		{
			// A missing key is sent as an empty string rather than left out.
			var parameters = new Dictionary<string, string>
			{
				{ "key", sekretKey ?? string.Empty }
			};

			// The claim is a PUT to ".../1", and it carries only the key.
			jServerRequest.SendRequest(RequestMethod.PUT, parameters, "/v1/user/video-reward/1", OnAwardsAnswer("ClimeRewardForVideo", onSuccess), OnRequestError);
		}

		private RequestCompleteDelegate OnAwardsAnswer(string action, Action<List<IAwardAction>> onSuccess)
		{
			return responseText =>
			{
				jDebug.Log(action + ": " + responseText);
				// If the answer can't be read as awards, onSuccess still runs, with null, so every
				// caller must handle a null list.
				var awards = jStringSerializer.Deserialize(responseText, typeof(List<IAwardAction>)) as List<IAwardAction>;
				if (onSuccess != null) onSuccess(awards);
			};
		}

		#endregion

		#region Daily bonus

		public void LoadDailyBonusBalanceData(IDailyBonusBalanceData dailyBalanceData, Action<IDailyBonusBalanceData> onSucsess)
		{
			RequestCompleteDelegateHash onRequestComplete = (responseText, hash) =>
			{
				jDebug.Log(responseText);
				// Only the type of dailyBalanceData is used here: onSuccess gets the newly read
				// object, and the instance passed in is left as it was. An unreadable answer calls
				// nothing.
				var data = jStringSerializer.Deserialize(responseText, dailyBalanceData.GetType()) as IDailyBonusBalanceData;
				if (data == null) return;

				if (onSucsess != null) onSucsess(data);
			};

			jServerRequest.SendRequestHash(RequestMethod.GET, null, "/v1/game/daily-bonus", onRequestComplete, OnRequestError);
		}

		/// <summary> Collects the daily bonus of the day; the answer is its awards. </summary>
		public void CollectDailyBonus(int day, Action<List<IAwardAction>> onSucsess)
		{
			var parameters = new Dictionary<string, string>
			{
				{ "day", day.ToString() }
			};

			// The day goes both in the path and as a parameter.
			jServerRequest.SendRequest(RequestMethod.PUT, parameters, "/v1/user/daily-bonus/" + day, OnAwardsAnswer("CollectDailyBonus", onSucsess), OnRequestError);
		}

		#endregion

		#region Hints and tutorial

		/// <summary> Loads the hints balance into <paramref name="hintsBalanceData"/>. </summary>
		public void LoadHintsBalanceData(IHintsBalanceData hintsBalanceData, Action<IHintsBalanceData> onSuccess)
		{
			RequestCompleteDelegateHash onRequestComplete = (responseText, hash) =>
			{
				jDebug.Log(responseText);
				var data = jStringSerializer.Deserialize(responseText, hintsBalanceData.GetType()) as IHintsBalanceData;
				if (data == null) return;

				// Only the hint items are copied onto the held instance, and it is that instance
				// that goes to onSuccess.
				hintsBalanceData.HintsBalaceItems = data.HintsBalaceItems;
				if (onSuccess != null) onSuccess(hintsBalanceData);
			};

			jServerRequest.SendRequestHash(RequestMethod.GET, null, "/v1/game/hint", onRequestComplete, OnRequestError);
		}

		/// <summary> The hard tutorial's step is done: the server's step moves on by one. </summary>
		public void StepCompleted(Action onSucces)
		{
			RequestCompleteDelegate onRequestComplete = responseText =>
			{
				jDebug.Log("StepCompleted: " + responseText);
				if (onSucces != null) onSucces();
			};

			jServerRequest.SendRequest(RequestMethod.POST, new Dictionary<string, string>(), "/v1/user/tutorial", onRequestComplete, OnRequestError);
		}

		/// <summary> Sets the hard tutorial's step. </summary>
		public void JumpStep(int step, Action onSucces)
		{
			RequestCompleteDelegate onRequestComplete = responseText =>
			{
				jDebug.Log("JumpStep: " + responseText);
				if (onSucces != null) onSucces();
			};

			var parameters = new Dictionary<string, string>
			{
				{ "step", step.ToString() }
			};

			// The step goes both in the path and as a parameter.
			jServerRequest.SendRequest(RequestMethod.PUT, parameters, "/v1/user/tutorial/" + step, onRequestComplete, OnRequestError);
		}

		/// <summary> Marks the soft tutorial as done. </summary>
		public void SoftTutorialCompleted(SoftTutorialType softTutorialType)
		{
			// As with UnlockCar, the answer is only logged.
			RequestCompleteDelegate onRequestComplete = responseText =>
			{
				jDebug.Log("SoftTutorialCompleted " + softTutorialType + ": " + responseText);
			};

			var parameters = new Dictionary<string, string>
			{
				{ "type", ((int)softTutorialType).ToString() }
			};

			// The enum goes to the server as its integer, in both the body and the path, so
			// renumbering SoftTutorialType changes which tutorial the server marks.
			jServerRequest.SendRequest(RequestMethod.PUT, parameters, "/v1/user/soft-tutorial/" + (int)softTutorialType, onRequestComplete, OnRequestError);
		}

		#endregion

		#region Food supply

		public void LoadSupplyInfo(Action<FoodSupplyInfosResponse> onSuccess)
		{
			// Load and reload hit the same path and differ only in the log label.
			jServerRequest.SendRequest(RequestMethod.GET, null, "/v1/user/player-food-supply", OnSupplyInfos("LoadSupplyInfo", onSuccess), OnRequestError);
		}

		/// <summary> Loads the supply infos again (e.g. after a building was repaired: the server counts them anew). </summary>
		public void ReLoadSupplyInfo(Action<FoodSupplyInfosResponse> onSuccess)
		{
			jServerRequest.SendRequest(RequestMethod.GET, null, "/v1/user/player-food-supply", OnSupplyInfos("ReLoadSupplyInfo", onSuccess), OnRequestError);
		}

		private RequestCompleteDelegate OnSupplyInfos(string action, Action<FoodSupplyInfosResponse> onSuccess)
		{
			return responseText =>
			{
				jDebug.Log(action + ": " + responseText);
				// As with the awards, an unreadable answer reaches onSuccess as null.
				var response = jStringSerializer.Deserialize(responseText, typeof(FoodSupplyInfosResponse)) as FoodSupplyInfosResponse;
				if (onSuccess != null) onSuccess(response);
			};
		}

		#endregion
	}
}
