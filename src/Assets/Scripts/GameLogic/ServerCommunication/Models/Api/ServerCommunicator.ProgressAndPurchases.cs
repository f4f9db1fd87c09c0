using System;
using System.Collections.Generic;
using System.Linq;
using Assets.LanraRa.ServerCommunication.Models;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.Serializers;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using AllaVex.GameLogic.Achievements;
using AllaVex.GameLogic.Achievements.api;
using AllaVex.GameLogic.Achievements.impl;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.DevelompentBranches;
using AllaVex.GameLogic.InGameNotifications;
using AllaVex.GameLogic.Quests;
using AllaVex.GameLogic.SoftCurrencyStore;
using Newtonsoft.Json;
using UnityEngine;

namespace AllaVex.GameLogic.ServerCommunication.Models.Api
{
	public partial class ServerCommunicator : IServerCommunicator
	{
		#region IServerCommunicator

		public void LoadAchievementsData(IAchievementsData achievementsData, Action<IAchievementsData> onSuccess)
		{
			RequestCompleteDelegateHash onRequestComplete = (responce, hash) =>
			{
                responce = "{\"achievements\": " + responce +"}";
				jDebug.Log(responce);
				achievementsData = jStringSerializer.Deserialize(responce, achievementsData.GetType()) as IAchievementsData;
				onSuccess(achievementsData);
			};
			jServerRequest.SendRequestHash(RequestMethod.GET, null, "/v1/game/achieve", onRequestComplete, OnRequestError);
		}

		public void LoadUserAchievementsData(IUserAchievementsData userAchievementsData, Action<IUserAchievementsData> onSuccess)
		{
			RequestCompleteDelegate onRequestComplete = (responce) =>
			{
				jDebug.Log(responce);
				userAchievementsData = jStringSerializer.Deserialize(responce, userAchievementsData.GetType()) as IUserAchievementsData;

				SignalOnUserAchievementsDataLoaded.Dispatch(userAchievementsData);

				onSuccess(userAchievementsData);
			};
			jServerRequest.SendRequest(RequestMethod.GET, null, "/v1/quest/player-achieve", onRequestComplete, OnRequestError);
		}

		public void VerifyAchievementUnlocked(Id<Achievement> id, Action onSuccess)
		{
			onSuccess();
		}

		public void TakeAchievementAward(Id<Achievement> id, Action<List<IAwardAction>> onSuccess)
		{
			RequestCompleteDelegate onRequestComplete = responseText =>
			{
				jDebug.Log("TakeAchievementAward: " + responseText);

				var resultData = jStringSerializer.Deserialize(responseText, typeof(List<IAwardAction>)) as List<IAwardAction>;
				onSuccess(resultData);
			};

			var parametersById = new Dictionary<string, string>
			{
				{"id", id.Value.ToString()},
				{"type", "achieve"}
			};

			jServerRequest.SendRequest(RequestMethod.PUT, parametersById, "/v1/quest/player-award/" + id.Value, onRequestComplete, OnRequestError);
		}

		public void LoadQuestBalanceData(IQuestBalanceData questBalanceData, Action<IQuestBalanceData> onSucsess)
		{
			RequestCompleteDelegateHash onRequestComplete = ((responce, hash) =>
			{
				string responceText = "{ quests: " + responce + " }";
				jDebug.Log(responceText);

				questBalanceData = jStringSerializer.Deserialize(responceText, questBalanceData.GetType()) as IQuestBalanceData;
				if (questBalanceData == null) return;
				questBalanceData.DataHash = hash;

				onSucsess(questBalanceData);
			});
			jServerRequest.SendRequestHash(RequestMethod.GET, null, "/v1/game/quest", onRequestComplete, OnRequestError);
		}

		public void LoadAwardDescriptions(IAwardDescriptionsData data, Action<IAwardDescriptionsData> onSuccess)
		{
			RequestCompleteDelegateHash onRequestComplete = ((responce, hash) =>
			{
				jDebug.Log(responce);
				data = jStringSerializer.Deserialize(responce, data.GetType()) as IAwardDescriptionsData;
				if (onSuccess != null) onSuccess(data);
			});
			jServerRequest.SendRequestHash(RequestMethod.GET, null, "/v1/game/award-action", onRequestComplete, OnRequestError);
		}

		public void LoadUserQuestsData(IUserQuestData userQuestData, Action<IUserQuestData> onSucsess)
		{
			RequestCompleteDelegate onRequestCoplete = (text) =>
			{
				jDebug.Log(text, Color.red);
				userQuestData = jStringSerializer.Deserialize(text, userQuestData.GetType()) as IUserQuestData;
				if (onSucsess != null) onSucsess(userQuestData);
			};

			jServerRequest.SendRequest(RequestMethod.GET, null, "/v1/quest/player-quest", onRequestCoplete, OnRequestError);
		}

		public void StartQuest(Id<IQuest> questId, Action onSuccess)
		{
			RequestCompleteDelegate onRequestCoplete = (text) =>
			{
				jDebug.Log("Start Quest " + questId + " result: " + text);
				onSuccess();
			};

			var parametersById = new Dictionary<string, string>
			{
				{"quest_id", questId.Value.ToString()},
			};

			jDebug.Log("Start Quest request: " + questId);
			jServerRequest.SendRequest(RequestMethod.POST, parametersById, "/v1/quest/player-quest", onRequestCoplete, OnRequestError);
		}

		public void CollectQuest(Id<IQuest> questId, Id<IUserCity> cityId, Action<List<IAwardAction>> onSuccess)
		{
			RequestCompleteDelegate onRequestCoplete = responseText =>
			{
				jDebug.Log("TakeQuestAward: " + responseText);

				var resultData = jStringSerializer.Deserialize(responseText, typeof(List<IAwardAction>)) as List<IAwardAction>;
				onSuccess(resultData);
			};

			var responceParameters = new Dictionary<string, string>
			{
				{"city-id", cityId.Value.ToString()}
			};

			var parametersById = new Dictionary<string, string>
			{
				{"id", questId.Value.ToString()},
			};

			jServerRequest.SendRequest(RequestMethod.PUT, parametersById, "/v1/quest/player-award/" + questId.Value, onRequestCoplete, OnRequestError, responceParameters);
		}

		public void VerifyQuestUnlocked(Id<IQuest> questId, Action onSuccess)
		{
			RequestCompleteDelegate onRequestCoplete = text =>
			{
				jDebug.Log("Verifay Quest Unlocked result: " + text);
				onSuccess();
			};

			jDebug.Log("Verifay Quest Unlocked request: " + questId);
			jServerRequest.SendRequest(RequestMethod.GET, null, "/v1/quest/player-quest/" + questId.Value, onRequestCoplete, OnRequestError);
		}

		public void VerifyQuestFinished(Id<IQuest> questId, Action onSuccess)
		{
			RequestCompleteDelegate onRequestCoplete = text =>
			{
				jDebug.Log("Verify Quest Finished result: " + text);
				onSuccess();
			};

			var parametersById = new Dictionary<string, string>
			{
				{"id", questId.Value.ToString()},
			};

			jDebug.Log("Verifay Quest Finished request: " + questId);
			jServerRequest.SendRequest(RequestMethod.PUT, parametersById, "/v1/quest/player-quest/" + questId.Value, onRequestCoplete, OnRequestError);
		}

		public void LoadBuildingsUnlockBalanceData(IBuildingsUnlockData data, Action<IBuildingsUnlockData> onLoad)
		{
			RequestCompleteDelegateHash onRequestComplete = (responce, hash) =>
			{
				jDebug.Log(responce);
				data = jStringSerializer.Deserialize(responce, data.GetType()) as IBuildingsUnlockData;
				onLoad(data);
			};
			jServerRequest.SendRequestHash(RequestMethod.GET, null, "/v1/game/building-unlock", onRequestComplete, OnRequestError);
		}

		public void LoadUserBuildingsUnlockData(IUserUnlockBuildings data, Id<IUserCity> cityId, Action<IUserUnlockBuildings> onLoad)
		{
			RequestCompleteDelegate onRequestComplete = responce =>
			{
				jDebug.Log(responce);
				data = jStringSerializer.Deserialize(responce, data.GetType()) as IUserUnlockBuildings;
				onLoad(data);
			};

			var parametersById = new Dictionary<string, string>
			{
				{"city-id", cityId.Value.ToString()}
			};

			jServerRequest.SendRequest(RequestMethod.GET, null, "/v1/quest/player-building-available",
				onRequestComplete, OnRequestError, parametersById);
		}

		public void LoadBuildingCountForPlayerLevel(IBuildingsForPlayerLevelCount data, Action<IBuildingsForPlayerLevelCount> onLoad)
		{
			RequestCompleteDelegateHash onRequestComplete = (responceText, hashValue) =>
			{
				jDebug.Log(responceText);
				data = jStringSerializer.Deserialize(responceText, data.GetType()) as IBuildingsForPlayerLevelCount;
				onLoad(data);
			};

			jServerRequest.SendRequestHash(RequestMethod.GET, null, "/v1/game/building-unlock-level",
				onRequestComplete, OnRequestError);
		}

		public void UpdateNotificationList(Id<IInGameNotification> lastNotificationId,
			Action<List<IInGameNotification>> onSuccess)
		{
			RequestCompleteDelegate onRequestComplete = responseText =>
			{
				jDebug.Log("NOTIFICATIONS: " + responseText);

				var resultData = jStringSerializer.Deserialize(responseText, typeof(List<IInGameNotification>)) as List<IInGameNotification>;
				onSuccess(resultData);
			};

			var lastNotificationIdValue = (lastNotificationId == null) ? "0" : lastNotificationId.Value.ToString();

			jServerRequest.SendRequest(RequestMethod.GET, null, "/v1/user/player-notification/" + lastNotificationIdValue, onRequestComplete, OnRequestError);
		}

		public void UseNotification(Id<IUserCity> cityId, Id<IInGameNotification> notificationId, Action onSuccess = null, string socialUserName = "")
		{
			RequestCompleteDelegate onRequestComplete = responseText =>
			{
				jDebug.Log("UseNotification: " + responseText);
				if (onSuccess != null)
				{
					onSuccess();
				}
			};

			var notificationIdValue = notificationId.Value;
			var responceParameters = new Dictionary<string, string>
			{
				{"city-id", cityId.Value.ToString()}
			};

			var parametersById = new Dictionary<string, string>
			{
				{"name", !string.IsNullOrEmpty(socialUserName) ? socialUserName : "TestName"}
			};

			jDebug.Log("UseNotification request: /v1/user/player-notification/" + notificationIdValue + parametersById);
			jServerRequest.SendRequest(RequestMethod.PUT, parametersById, "/v1/user/player-notification/" + notificationIdValue, onRequestComplete, OnRequestError, responceParameters);
		}

		public void CreateNotification(NotificationTypes type, string title, string message, object rules, Action<IInGameNotification> onSuccess = null)
		{
			RequestCompleteDelegate onRequestComplete = (string responseText) =>
			{
				jDebug.Log("Create Notification: " + responseText);

				IInGameNotification resultData = jStringSerializer.Deserialize(responseText, typeof(IInGameNotification)) as IInGameNotification;
				if (onSuccess != null)
				{
					onSuccess(resultData);
				}
			};

			var rulesText = jStringSerializer.Serialize(rules);
			var parametersById = new Dictionary<string, string>
			{
				{"type", ((int)type).ToString()},
				{"title", title},
			    {"message", message },
                {"rules", rulesText }
			};

			jDebug.Log("Create Notification request: " + parametersById);
			jServerRequest.SendRequest(RequestMethod.POST, parametersById, "/v1/user/player-notification", onRequestComplete, OnRequestError);
		}

		public void LoadBillingsItemsData(IBillingsItemsData billingsItemsData, Action<IBillingsItemsData> onSuccess)
		{
			RequestCompleteDelegateHash onRequestComplete = (responseText, hash) =>
			{
				jDebug.Log(responseText);
				billingsItemsData = (IBillingsItemsData)jStringSerializer.Deserialize(responseText, billingsItemsData.GetType());
				if (onSuccess != null)
				{
					onSuccess(billingsItemsData);
				}
			};

			jServerRequest.SendRequestHash(RequestMethod.GET, null, "/v1/game/purchase", onRequestComplete,
				OnRequestError);
		}

		public void PurchaseBillingItem(Id<IBillingsItem> billingItemId, string jsonReceipt, KeyValuePair<string, string> signaturePurchaseJsonPair, Action<bool, bool, int> onSuccess, Action onFailed)
		{
			var onRequestComplete = new RequestCompleteDelegate(responseText =>
			{
				jDebug.Log($"[BILLING] >> PurchaseBillingItem: {responseText}", false);

				var result = responseText.Contains("true");
				int nanoGems = 0;
				var dic = JsonConvert.DeserializeObject<Dictionary<string, string>>(responseText);

				dic = SerializationConverters.DeserializeObjectWithoutConverters(responseText, dic.GetType()) as Dictionary<string, string>;
				if (dic != null)
					nanoGems = int.Parse(dic["nano_gems"]);

				onSuccess(result, true, nanoGems);
			});

			var parameters =new Dictionary<string, string>();
			parameters.Add("id", billingItemId.Value.ToString());

			if (!string.IsNullOrEmpty(jsonReceipt))
				parameters.Add("receipt", jsonReceipt);

			if (!string.IsNullOrEmpty(signaturePurchaseJsonPair.Key))
				parameters.Add("signature", signaturePurchaseJsonPair.Key);

			if (!string.IsNullOrEmpty(signaturePurchaseJsonPair.Value))
				parameters.Add("originalJson", signaturePurchaseJsonPair.Value);

			Action<IErrorData> onErrorRaised = (errorData) =>
			{
				if(errorData.ErrorType == ErrorType.PURCHASE_ERROR)
				{
					onSuccess(false, false, 0);
				}else
				{
					OnRequestError(errorData);
				}
			};

			var requestPath = 
#if UNITY_IOS
                "/v1/purchase";
#else
                "/v1/purchase/android";
#endif

            jServerRequest.SendRequest(RequestMethod.POST, parameters, requestPath, onRequestComplete, onErrorRaised);
		}


		public void LoadSoftCurrencyBundles(ISoftCurrencyBundlesData bundlesData, Action<ISoftCurrencyBundlesData> onSuccess)
		{
			RequestCompleteDelegateHash onRequestComplete = (responceText, hashValue) =>
			{
				jDebug.Log(responceText);

				responceText = "{SoftCurrencyBundles:" + responceText + "}";
				bundlesData = (ISoftCurrencyBundlesData)jStringSerializer.Deserialize(responceText, bundlesData.GetType());

				if (onSuccess != null)
				{
					onSuccess(bundlesData);
				}
			};

            jServerRequest.SendRequestHash(RequestMethod.GET, null, "/v1/game/coin-package", onRequestComplete, OnRequestError);
		}

		public void PurchaseSoftCurrencyBundle(Id<ISoftCurrencyBundle> bundleId, Action callback)
		{
			var onRequestComplete = new RequestCompleteDelegate(responseText =>
			{
				jDebug.Log(responseText);

				if (callback != null)
				{
					callback();
				}
			});

			var parametersById = new Dictionary<string, string>
			{
				{ "id", bundleId.Value.ToString() },
				{ "type", "1" }
			};

			jServerRequest.SendRequest(RequestMethod.PUT, parametersById, "/v1/user/coin-package/" + bundleId.Value, onRequestComplete, OnRequestError);
		}

		public void LoadGiftCardItemsData(Action<List<IGiftCardItem>> onSuccess)
        {
			RequestCompleteDelegateHash onRequestComplete = (responseText, hash) =>
			{
				jDebug.Log("Load Gift card items response: " + responseText);

				var giftCardItemsData = (IGiftCardItemList)jStringSerializer.Deserialize(responseText, typeof(IGiftCardItemList));
                Break.Point();

                if (onSuccess != null)
				{
					onSuccess(giftCardItemsData.ConvertServerDataToGiftCardItems());
				}
			};

            jDebug.Log("Load Gift card items request: /v1/gift/amazon");
            jServerRequest.SendRequestHash(RequestMethod.GET, null, "/v1/gift/amazon", onRequestComplete, OnRequestError);
        }

		public void PurchaseGiftCard(int value, string username, string email, string countryCode, CardType cardType, Action onSuccess)
        {
			RequestCompleteDelegate onRequestComplete = (responseText) =>
			{
				jDebug.Log("Purchase Gift Card item response: " + responseText);
                if (onSuccess != null)
                {
                    onSuccess();
                }
			};

			var parametersById = new Dictionary<string, string>
			{
				{"amount", value.ToString()},
				{"email", email},
				{"name", username },
                {"country", countryCode },
                {"type",  ((int)cardType).ToString()},
			};

            jDebug.Log("Purchase Gift Card item: /v1/gift/amazon");
            jServerRequest.SendRequest(RequestMethod.POST, parametersById, "/v1/gift/amazon", onRequestComplete, OnRequestError);
        }

		public void LoadSkipIntervalsBalanceData(ISkipIntervalsData skipIntervalsData, Action callback = null)
		{
			RequestCompleteDelegateHash onRequestComplete = (responseText, hash) =>
			{
				skipIntervalsData = jStringSerializer.Deserialize(responseText, skipIntervalsData.GetType()) as ISkipIntervalsData;

				if (callback != null)
					callback.Invoke();
			};

			jServerRequest.SendRequestHash(RequestMethod.GET, null, "/v1/game/skip", onRequestComplete, OnRequestError);
		}

		public void StartTeaching(Func<string> mapObject, int studentsCount, Action<int> onSuccess)
		{
			RequestCompleteDelegate onRequestComplete = (string responceText) =>
			{
				jDebug.Log(responceText);
				int startDate;
				int.TryParse(responceText, out startDate);
				onSuccess(startDate);
			};

			var parametersById = new Dictionary<string, LazyParameter<string>>
			{
				{"id", new LazyParameter<string>(mapObject)},
				{"amount", new LazyParameter<string>(studentsCount.ToString())}
			};

			jServerRequest.SendRequest(RequestMethod.POST, "/v1/user/education", parametersById, onRequestComplete, OnRequestError);
		}

		public void VerifyTeaching(Func<string> mapObject, Action<float> onSuccess)
		{
			RequestCompleteDelegate onRequestComplete = (string responceText) =>
			{
				jDebug.Log(responceText);
				float leftTime;
				if (float.TryParse(responceText, out leftTime))
				{
					onSuccess(leftTime);
				}
			};

			jServerRequest.SendRequest(RequestMethod.GET, "/v1/user/education/", null, onRequestComplete, OnRequestError, null, mapObject);
		}

		#endregion
	}
}
