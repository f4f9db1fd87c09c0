/*
 * Implements the client side of the game-server API. Most public methods build a string parameter
 * dictionary and send it through jServerRequest with a success delegate that turns the response
 * text into a model for the caller's callback, while failures go to OnRequestError. Requests for
 * products, business sectors and cities are passed on to sub-communicator objects that
 * PostConstruct creates and hands this instance. AccessToken is shared state: Authorize and the
 * social-network binding responses overwrite it. OnRequestError picks a popup by error code, stops
 * the request queue and logs finished requests, then reloads the application when the popup
 * closes.
 */
using System;
using System.Collections.Generic;
using Assets.LanraRa.ServerCommunication.Models;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.api;
using Assets.Scripts.GameLogic.ServerCommunication.Models.SocketClient;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.Localization.Models;
using AllaVex.GameLogic.Localization.Models.api;
using AllaVex.GameLogic.ServerCommunication.Models.Api.Settings;
using AllaVex.GameLogic.StartApplicationSequence.Controllers.Commands;
using AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using UnityEngine;
using Assets.Scripts.Engine.UI.Views.Popups;
using AllaVex.GameLogic.Settings.BuildSettings.Models.Api;
using Assets.Scripts.Engine.UI.Views.Popups.Settings;
using strange.extensions.injector.api;
using AllaVex.GameLogic.Settings.GamePrefs;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Impl;
using Assets.LanraRa.Utilities.Serializers;
using Assets.Scripts.GameLogic.BuildingSystem.ProductCategory.Models.Api;
using AllaVex.GameLogic.Orders;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.ServerCommunication.Controllers;
using AllaVex.GameLogic.GameManager.Models;
using AllaVex.GameLogic.Auction;
using AllaVex.GameLogic.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Impl;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;

namespace AllaVex.GameLogic.ServerCommunication.Models.Api
{
    public partial class ServerCommunicator : IServerCommunicator
    {
        /// <summary>
        /// Helper objects for groups of requests. They stay null until PostConstruct runs, so the
        /// delegating methods below only work on an instance the injector has finished building.
        /// </summary>
        private SubCommunicatorProductData _subCommunicatorProductData;
        private SubCommunicatorBusinessSectorData _subCommunicatorBusinessSectorData;
        private SubCommunicatorUserCityData _subCommunicatorUserCityData;
        private SubCommunicatorBuildingBaseData _subCommunicatorBuildingBaseData;
        private SubCommunicatorFactory _subCommunicatorFactory; 
        private SubCommunicatorLaboratory _subCommunicatorLaboratory;
        private SubCommunicatorAgriculturalData _subCommunicatorAgricultural;
        private SubCommunicatorSocial _subCommunicatorSocial;

        /// <summary>
        /// Strange IoC sets these [Inject] properties before it calls the [PostConstruct] method,
        /// so every method here, and each sub-communicator reaching back through this instance, can
        /// use them.
        /// </summary>
        [Inject] public IFoodSupplyService jSupplyFoodInfoContainer { get; set; }
        [Inject] public IPopupManager jPopupManager { get; set; }
        [Inject] public IGameManager jGameManager { get; set; }
        [Inject] public IBuildSettings BuildSettings { get; set; }
        [Inject] public IGamePrefs jGamePrefs { get; set; }
        [Inject] public IDebug jDebug { get; set; }
        [Inject] public IInjectionBinder jInjectionBinder { get; set; }
        [Inject] public IGameManager GameManager { get; set; }
        [Inject] public ISocketClient SocketClient { get; set; }
        [Inject] public IServerTime ServerTime { get; set; }
        [Inject] public IStringSerializer jStringSerializer { get; set; }
        [Inject] public IServerRequest jServerRequest { get; set; }
        [Inject] public IPlayerProfile PlayerProfile { get; set; }
        [Inject] public IAuctionData AuctionData { get; set; }
        [Inject] public IProductCategoryData ProductCategoryData { get; set; }
        [Inject] public SwitchOffTutorialSignal jSwitchOffTutorialSignal { get; set; }
        [Inject] public SignalOnUserAchievementsDataLoaded SignalOnUserAchievementsDataLoaded { get; set; }
        [Inject] public UpdatePopulationSatisfactionSignal jUpdatePopulationSatisfactionSignal { get; set; }
        [Inject] public SignalOrdersLoadedFromServer jSignalOrdersLoadedFromServer { get; set; }
        [Inject] public SignalOnCityOrdersLoadedSignal jSignalOnCityOrdersLoadedSignal { get; set; }

        [Inject] public SignalReloadApplication jSignalReloadApplication { get; set; }

        /// <summary>
        /// Runs once injection is complete. Each sub-communicator gets this instance, so it can
        /// read the injected services and call the shared OnRequestError.
        /// </summary>
        [PostConstruct]
        public void PostConstruct()
        {
            _subCommunicatorProductData = new SubCommunicatorProductData(this);
            _subCommunicatorBusinessSectorData = new SubCommunicatorBusinessSectorData(this);
            _subCommunicatorUserCityData = new SubCommunicatorUserCityData(this);
            _subCommunicatorBuildingBaseData = new SubCommunicatorBuildingBaseData(this);
            _subCommunicatorFactory = new SubCommunicatorFactory(this);
            _subCommunicatorLaboratory = new SubCommunicatorLaboratory(this);
            _subCommunicatorAgricultural = new SubCommunicatorAgriculturalData(this);
            _subCommunicatorSocial = new SubCommunicatorSocial(this);
        }

        /// Индикатор авторизации
        public bool IsAuthorized { get; private set; }
        /// Токен доступа
        public string AccessToken { get; set; }
       

        /// <summary> Обработчик ошибок при работе с сервером </summary>
        /// <param name="errorData"> Информация об ошибке </param>
        public void OnRequestError(IErrorData errorData)
        {
            // The error code and message are logged before any popup is chosen, so every error
            // leaves a trace in the log.
            jDebug.Log("REQUEST ERROR: " + errorData.ErrorType + ", " + errorData.ErrorMessage);
            IPopupSettings popupSettings;

            // Maps ErrorType to popup settings. Several codes can share a branch, and any code not
            // listed falls through to the generic error popup.
            switch (errorData.ErrorType)
            {
                // 408 is the HTTP Request Timeout status. This branch also turns the tutorial off
                // by dispatching false; no other branch does that.
                case 0:
                case 408:

                    jSwitchOffTutorialSignal.Dispatch(false);
                    popupSettings = new InternetFailedPopupSettings();
                    break;
                // 401 is the HTTP Unauthorized status, and here it shows the dual-connection
                // popup.
                case 401:
                    popupSettings = new DualConnectionPopupSettings();
                    break;
                // Shows the technical-maintenance title and message from the localization table.
                case 608:
                    popupSettings = new ErrorMessagePopupSettings(Singleton<LocalizationMLS>.Instance.GetText("BANK_HEAD_TECH_MAINTENANCE"),
                        Singleton<LocalizationMLS>.Instance.GetText("BANK_MSG_TECH_MAINTENANCE"));
                    break;

                // These two codes share one popup, built from the poor-connection error title and
                // the restart-game text.
                case -102:
                case 617:
                    popupSettings = new ErrorMessagePopupSettings(Singleton<LocalizationMLS>.Instance.GetText("POORCONNECTION_LABEL_ERROR"),
                                               Singleton<LocalizationMLS>.Instance.GetText("POORCONNECTION_MSG_RESTART_GAME"));
                    break;
                case 613:
                    popupSettings = new ErrorMessagePopupSettings(Singleton<LocalizationMLS>.Instance.GetText("BILLINGERRORPOPUP_LABEL_BILLING_ERROR"),
                                               Singleton<LocalizationMLS>.Instance.GetText("BILLINGERRORPOPUP_MSG_BILLING_ERROR"));
                    break;
                // The title adds the numeric code to the localized error label. For code 500 it
                // reads "<label> 500", and the body is the generic server-error text.
                default:
                    popupSettings = new ErrorMessagePopupSettings(string.Format("{0} {1}", Singleton<LocalizationMLS>.Instance.GetText("ERRORRESTARTPOPUP_LABEL_ERROR"), errorData.ErrorType),
                                        Singleton<LocalizationMLS>.Instance.GetText("SERVERERROR_TEXT_POPUP"));
                    break;
            }
            // Every branch ends the same way. The queue is stopped and drained before the popup
            // appears, and closing the popup dispatches the reload signal whatever value the popup
            // passes to its callback.
            StopAndClearServerQueue();
            jPopupManager.Show(popupSettings, v => jSignalReloadApplication.Dispatch());
        }

        /// <summary>
        /// Stops the pending queue, then empties CompleteRequestQueue one entry at a time. Each
        /// request is logged as "METHOD: url? k1=v1&amp;k2=v2 =&gt; answer".
        /// </summary>
        private void StopAndClearServerQueue()
        {
            jServerRequest.StopAndClearRequestQueue();
            while (jServerRequest.CompleteRequestQueue.Count > 0)
            {
                var paramsLog = string.Empty;
                var request = jServerRequest.CompleteRequestQueue.Dequeue();
                // A request without parameters logs an empty parameter string.
                if (request.Parameters != null)
                {
                    foreach (var par in request.Parameters)
                    {
                        // Pairs with a null or empty key, or a null value, are left out of the log
                        // line.
                        if (!String.IsNullOrEmpty(par.Key) && par.Value != null)
                        {
                            paramsLog += par.Key + "=" + par.Value + "&";
                        }
                    }

                    // Strips the trailing separator, so "a=1&b=2&" becomes "a=1&b=2". If no pair
                    // was added the string is empty, LastIndexOf returns -1 and nothing is
                    // removed.
                    var lastAndPos = paramsLog.LastIndexOf('&');
                    if (lastAndPos > 0) paramsLog = paramsLog.Remove(lastAndPos);
                }

                jDebug.Log(string.Format("{0}: {1}? {2} => {3}", request.RequestMethod, request.GetURL(), paramsLog,
                  request.ServerAnswer));
            }
        }

        /// <summary>
        /// Returns the value for key from a flat JSON object of strings, or null. Any exception is
        /// caught and also gives null. That covers malformed JSON, a missing key, and a literal
        /// "null" response, where the first parse yields null and GetType throws.
        /// </summary>
        protected static string GetResponseValue(string response, string key)
        {
            try
            {
                Dictionary<string, string> dictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(response);
                // The first parse only supplies its runtime type, Dictionary<string,string>. The
                // value returned comes from the second parse, which runs without converters.
                if (SerializationConverters.DeserializeObjectWithoutConverters(response, dictionary.GetType()) is Dictionary<string, string> newDictionary)
                {
                    return newDictionary[key];
                }
                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary> Open socket connection </summary>
        public void OpenSocketConnection()
        {
            SocketClient.OpenConnection();
        }

        /// <summary> Close socket connection </summary>
        public void CloseSocketConnection()
        {
            SocketClient.CloseConnection();
        }

        /// <summary> Авторизоваться в игре </summary>
        /// <param name="callback"> Действие по завершению </param>
        public void Authorize(Action<string> callback = null)
        {
            // A non-empty CustomUdid in the build settings takes precedence over the device ID
            // stored in the game prefs.
            var deviceId = !string.IsNullOrEmpty(BuildSettings.CustomUdid) ? BuildSettings.CustomUdid : jGamePrefs.DeviceId;
            jDebug.Log("Account ID: " + deviceId);
            // On success the response must hold "time", "access_token" and "device_id", and
            // "version" as well if a callback is given. A missing key throws KeyNotFoundException,
            // and a non-numeric time makes long.Parse throw; nothing in this delegate catches
            // either.
            RequestCompleteDelegate requestCompleteDelegate = (responseText) =>
            {

                Dictionary<string, string> dictionaryExchange = JsonConvert.DeserializeObject<Dictionary<string, string>>(responseText);
                Dictionary<string, string> dictionary = SerializationConverters.DeserializeObjectWithoutConverters(responseText, dictionaryExchange.GetType()) as Dictionary<string, string>;
                jDebug.Log(responseText);
                if (dictionary != null)
                {
                    long time = long.Parse(dictionary["time"]);
                    ServerTime.SetTime(time);

                    AccessToken = dictionary["access_token"];
                    // The device ID the server returns replaces the stored one and is saved at
                    // once, so later requests such as BindDeviceIdToSocialNetwork send the
                    // server's value.
                    jGamePrefs.DeviceId = dictionary["device_id"];
                    jGamePrefs.Save();
                }

                jDebug.Log("<color=#63B8FF>Success authorizing!</color>", true);
                // IsAuthorized becomes true even when the response did not parse into a
                // dictionary. In that case the callback is skipped, so the caller never receives a
                // version.
                IsAuthorized = true;

                if (callback != null && dictionary != null)
                {
                    callback(dictionary["version"]);
                }
            };

            // The device type sent to the server is always the fixed string "android".
            string deviceType = "android";
            Dictionary<string, string> parameters = new Dictionary<string, string>()
            {
                {"device_id", deviceId},
                {"type", deviceType},
            };

            jServerRequest.SendRequest(RequestMethod.POST, parameters, "/v1/auth/login", requestCompleteDelegate, OnRequestError);
        }

        #region Настройки

        /// <summary> Получить Hash-значения для игрового баланса </summary>
        /// <param name="callback"> Действие по завершению </param>
        public void LoadGameBalanceHashes(CommandLoadGameBalance.UrlEtags clientEtags, Action<CommandLoadGameBalance.UrlEtags> callback = null)
        {
            // The response is deserialized into UrlEtags. If the serializer returns some other
            // type, the callback gets null.
            RequestCompleteDelegate requestCompleteDelegate = (responseText) =>
            {
                jDebug.Log("etags recived:" + responseText, true);
                CommandLoadGameBalance.UrlEtags urlEtags =
                     jStringSerializer.Deserialize(responseText, typeof(CommandLoadGameBalance.UrlEtags)) as CommandLoadGameBalance.UrlEtags;

                if (callback != null)
                {
                    callback(urlEtags);
                }
            };

            // The whole client etag collection is serialized into one string and sent as the
            // single "etags" parameter of the GET request.
            var etagsArray = jStringSerializer.Serialize(clientEtags.Etags);

            var parameters = new Dictionary<string, string>
            {
                {"etags", etagsArray}
            };

            jServerRequest.SendRequest(RequestMethod.GET, parameters, "/v1/game/cache", requestCompleteDelegate,
                OnRequestError);
        }

        #endregion

        #region Авторизация/регистрация

        /// <summary> Регистрация пользователя через соц. сеть </summary>
        /// <param name="socialNetwrokType"> Тип соц. сети </param>
        /// <param name="socialId"> ID пользователя </param>
        /// <param name="world"> Метод: current - текущий мир, other - другой мира </param>
        /// <param name="callback"> Действие по завершению </param>
        public void BindSocialNetwork(string socialNetwrokType, string socialId, CommandOnAutorizeInSocialNetwork.SelectWorld world, Action<ShortCityData> callback = null)
        {
            // The response can be full city data or only a token object. When no city data comes
            // back, the access token is read from the response. If the response has no
            // access_token key, the current token stays.
            RequestCompleteDelegate requestCompleteDelegate = (responseText) =>
            {
                jDebug.Log("Add Social Network response: " + responseText, true);
                ShortCityData shortCityData = null;

                try
                {
                    shortCityData = jStringSerializer.Deserialize(responseText, typeof(ShortCityData)) as ShortCityData;

                    if (shortCityData == null || shortCityData.CityData == null)
                    {
                        AccessToken = GetAccessTokenFromResponce(responseText);
                    }

                    if (callback != null)
                    {
                        callback(shortCityData);
                    }
                }
                catch (JsonException er)
                {
                    AccessToken = GetAccessTokenFromResponce(responseText);
                    if (callback != null)
                    {
                        callback(shortCityData);
                    }
                    jDebug.LogError(er.Message + "\n" + er.StackTrace);
                }
            };

            string deviceType = "android";
            Dictionary<string, string> parameters = new Dictionary<string, string>
            {
                {"device_type", deviceType},
                {"type", socialNetwrokType},
                {"social_id", socialId},
            };

            // With SelectWorld.None no "method" parameter is sent. Current sends "current" and any
            // other value sends "other".
            if (world != CommandOnAutorizeInSocialNetwork.SelectWorld.None)
            {
                parameters.Add("method", world == CommandOnAutorizeInSocialNetwork.SelectWorld.Current ? "current" : "other");
            }

            jDebug.Log("Add Social Network: POST /v1/user/social-networking/" + deviceType + socialNetwrokType + socialId, true);
            jServerRequest.SendRequest(RequestMethod.POST, parameters, "/v1/user/social-networking", requestCompleteDelegate, OnRequestError);
        }

        /// <summary>
        /// Sends a PUT whose path ends with socialId. It carries the network type and the stored
        /// device ID, which Authorize keeps up to date. On success the access token is replaced
        /// from the response when it holds one.
        /// </summary>
        public void BindDeviceIdToSocialNetwork(string socialNetwrokType, string socialId, Action callbackAction = null)
        {
            RequestCompleteDelegate requestCompleteDelegate = (responseText) =>
            {
                jDebug.Log("BindDeviceIdToSocialNetwork response: " + responseText, true);
                AccessToken = GetAccessTokenFromResponce(responseText);
                if (callbackAction != null)
                {
                    callbackAction();
                }
            };

            Dictionary<string, string> parameters = new Dictionary<string, string>
            {
                {"type", socialNetwrokType},
                {"device_id", jGamePrefs.DeviceId},
            };

            jDebug.Log("BindDeviceIdToSocialNetwork: PUT /v1/user/social-networking/" + parameters, true);

            jServerRequest.SendRequest(RequestMethod.PUT, parameters, "/v1/user/social-networking/" + socialId, requestCompleteDelegate, OnRequestError);
        }

        /// <summary>
        /// Uses the same two-step parse as GetResponseValue but catches nothing, so malformed JSON
        /// throws to the caller. A response that parses but has no "access_token" key returns the
        /// current AccessToken, so callers keep their token in that case.
        /// </summary>
        private string GetAccessTokenFromResponce(string data)
        {
            Dictionary<string, string> dictionaryExchange = JsonConvert.DeserializeObject<Dictionary<string, string>>(data);
            Dictionary<string, string> dictionary = SerializationConverters.DeserializeObjectWithoutConverters(data, dictionaryExchange.GetType()) as Dictionary<string, string>;

            if (dictionary != null && dictionary.ContainsKey("access_token"))
            {
                return dictionary["access_token"];
            }
            else
            {
                return AccessToken;
            }
        }

        #endregion
        /// <summary> Retrieves friend's city data from server via social id </summary>
        /// <param name="friendSocialId"> Friend social id </param>
        /// <param name="socialType"> Selected social </param>
        /// <param name="callback"> Completion callback </param>
        public void GetFriendCity(string friendSocialId, string socialType, Action<FriendCity> callback)
        {
            // Both friend-city requests are handed to the user-city sub-communicator together with
            // the shared error handler.
            _subCommunicatorUserCityData.GetFriendCity(friendSocialId, socialType, callback, OnRequestError);
        }
        public void GetFriendCitiesList(List<string> friendSocialIDsList, string socialType, Action<List<FriendCity>> callback)
        {
            _subCommunicatorUserCityData.GetFriendCitiesList(friendSocialIDsList, socialType, callback, OnRequestError);
        }

        #region Запросы, связанные с Друзьями

        /// <summary>
        /// Пригласить Друга
        /// </summary>
        /// <param name="socialToken"> Токен, который получили с соц.сервера при авторизации</param>
        /// <param name="callback"> Действие по завершению </param>
        public void InviteFriend(string socialToken, Action<bool> callback)
        {
            // Any successful response invokes the callback with true without a null check, so
            // callers must pass a callback. The request is a PUT with the fixed id "0" in both the
            // path and the parameters.
            RequestCompleteDelegate requestCompleteDelegate = (responseText) =>
            {
                jDebug.Log("InviteFriend responce: " + responseText, true);
                callback(true);

            };

            var parameters = new Dictionary<string, string>
            {
                {"id", "0"},
            };

            jDebug.Log("InviteFriend request: " + parameters, true);
            jServerRequest.SendRequest(RequestMethod.PUT, parameters, "/v1/user/social-friends/0", requestCompleteDelegate, OnRequestError);
        }

        /// <summary>
        /// Отправить количество друзей из соц.сети
        /// </summary>
        /// <param name="socialToken"> Токен, который получили с соц.сервера при авторизации</param>
        /// <param name="callback"> Действие по завершению </param>
        public void SendSocialFriendsCount(string socialToken, Action<bool> callback)
        {
            // The social token is sent as "fb_access_token". Any successful response reports true,
            // and a null callback is allowed.
            RequestCompleteDelegate requestCompleteDelegate = (responseText) =>
            {
                jDebug.Log("SendSocialFriendsCount responce: " + responseText, true);
                if (callback != null) {
                    callback (true);
                }
            };
            var parameters = new Dictionary<string, string>
            {
                { "fb_access_token" , socialToken},
            };

            jDebug.Log("SendSocialFriendsCount request: ", true);
            jServerRequest.SendRequest(RequestMethod.POST, parameters, "/v1/user/social-friends", requestCompleteDelegate,
                OnRequestError);
        }
        #endregion

        #region City
        /// <summary>
        /// Переименование существующего города
        /// </summary>
        /// <param name="cityName"> Новое название города </param>
        /// <param name="cityId"> ID города </param>
        /// <param name="callback"> Действие по завершению </param>
        public void RenameCity(string cityName, Id<IUserCity> cityId, Action<bool> callback)
        {
            // Unlike the other delegating methods, this call passes no OnRequestError handler to
            // the sub-communicator.
            _subCommunicatorUserCityData.RenameCity(cityName, cityId, callback);
        }

        #endregion

        /// <summary>
        /// Загрузить информацию о данных нотификаций из сервера
        /// </summary>
        public void LoadPushNotificationsData(Action<NotificationList> onSuccess)
        {
            // The response is read as a list of BalanceNotification and wrapped in a
            // NotificationList. If the serializer returns some other type, Notifications is null
            // but onSuccess is still called.
            RequestCompleteDelegate onRquestComplete = (string responseText) =>
            {
                jDebug.Log(responseText, true);
                var balanceNotification = jStringSerializer.Deserialize(responseText, typeof(List<BalanceNotification>)) as List<BalanceNotification>;
                var notificationList = new NotificationList { Notifications = balanceNotification };
                if (onSuccess != null)
                    onSuccess.Invoke(notificationList);
            };

            jServerRequest.SendRequest(RequestMethod.GET, null, "/v1/game/notification-push", onRquestComplete, OnRequestError);
        }

        /// <summary>
        /// Отправить токен устройству, полученный с сервиса Google Cloud Messaging
        /// </summary>
        /// <param name="token"> Токен устройства </param>
        public void SendPushNotificationsToken(string token)
        {
            // "type" goes in the separate URL-parameter argument and "push_key" goes in the
            // request parameters. The success handler does nothing, so only failures have an
            // effect, through OnRequestError.
            var deviceType = "android";
            var urlParameters = new Dictionary<string, string>
            {
                { "type", deviceType },
            };
            var requestBody = new Dictionary<string, string>
            {
                { "push_key", token },
            };

            jDebug.Log("Send Push Notifications Token: /v1/user/gcm/" + requestBody, true);

            jServerRequest.SendRequest(RequestMethod.POST, requestBody, "/v1/user/gcm",
                (string text) => {}, OnRequestError, urlParameters);
        }

        #region Building

        /// <summary>
        /// Sends no request: the given data goes straight back to the callback, if one is given.
        /// </summary>
        public void LoadMapBuildingsPremiumSkipData(IMapBuildingsSkipData data, Action<IMapBuildingsSkipData> callback)
        {
            if (callback != null)
                callback(data);
        }

        #endregion

        #region Localization
        /// <summary>
        /// onSuccess is called without a null check and may receive null if the response is not a
        /// list of LanguageVersion.
        /// </summary>
        public void LoadLanguages(Action<List<LanguageVersion>> onSuccess)
        {
            RequestCompleteDelegate onRequestComplete = (response) =>
            {
                var languagesVersions = jStringSerializer.Deserialize(response, typeof(List<LanguageVersion>)) as List<LanguageVersion>;
                onSuccess(languagesVersions);
            };

            jServerRequest.SendRequest(RequestMethod.GET, null, "/v1/user/localization", onRequestComplete, OnRequestError);
        }

        /// <summary>
        /// The response is deserialized into the runtime type of the passed object, so the concrete
        /// class decides the shape of the data. The local parameter is reassigned. If the result is
        /// null, onSuccess is never called and the caller gets no notice.
        /// </summary>
        public void LoadLocalizationData(ILocalizationData localizationData, List<string> languages, Action<ILocalizationData> onSuccess)
        {
            RequestCompleteDelegate onRequestComplete = (response) =>
            {
                localizationData = jStringSerializer.Deserialize(response, localizationData.GetType()) as ILocalizationData;

                if (localizationData == null) return;

                onSuccess(localizationData);
            };

            System.Text.StringBuilder builder = new System.Text.StringBuilder();

            // Joins the language codes with commas: ["en", "ru"] gives "en,ru", and an empty list
            // sends an empty "lang" value.
            for (int i = 0; i < languages.Count; i++)
            {
                if (i > 0)
                  builder.Append(",");

                builder.Append(languages[i]);
            }

            var urlParameters = new Dictionary<string, string>
            {
                { "lang", builder.ToString() },
            };

            jServerRequest.SendRequest(RequestMethod.GET, urlParameters, "/v1/user/localization/0", onRequestComplete, OnRequestError);
        }
        #endregion

        #region Happiness

        /// <summary> Загрузить информацию о счастье </summary>
        /// <param name="onSuccess"> Действие по завершению </param>
        public void GetHappinessInfo(Action<Dictionary<int, List<Id<IMapObject>>>> onSuccess)
        {
            // An empty body or "[]" reports null without going to the serializer. Any other body
            // is read as a map from int keys to lists of map-object IDs.
            RequestCompleteDelegate requestCompleteDelegate = (responceText) =>
            {
                jDebug.Log(responceText, true);
                if (string.IsNullOrEmpty(responceText) || responceText == "[]")
                {
                    onSuccess(null);
                    return;
                }

                // The empty dictionary only supplies the target type to Deserialize. It is
                // replaced by the result, which is null if the serializer returns another type.
                Dictionary<int, List<Id<IMapObject>>> structlocIdsDict = new Dictionary<int, List<Id<IMapObject>>>();
                structlocIdsDict = jStringSerializer.Deserialize(responceText, structlocIdsDict.GetType()) as Dictionary<int, List<Id<IMapObject>>>;

                onSuccess(structlocIdsDict);
            };
            jServerRequest.SendRequest(RequestMethod.GET, null, "/v1/user/building/option/0", requestCompleteDelegate, OnRequestError);
        }

        #endregion

        #region Taxes

        /// <summary>
        /// Запросить у сервера информацию о налогах (сколько казне доступно, и сколько таймер показывает)
        /// </summary>
        public void GetTaxesInfo(Action<CityTaxes> callback)
        {
            // The local named missions holds the deserialized CityTaxes object. The callback is
            // not null-checked.
            RequestCompleteDelegate requestCompleteDelegate = (responseText) =>
            {
                jDebug.Log(responseText, true);
                var missions = jStringSerializer.Deserialize(responseText, typeof(CityTaxes)) as CityTaxes;
                callback(missions);
            };
            jServerRequest.SendRequest(RequestMethod.GET, null, "/v1/user/taxes", requestCompleteDelegate, OnRequestError);
        }

        /// <summary>
        /// Забрать у сервера казну
        /// </summary>
        public void CollectTaxes(Action<int, int> callback)
        {
            // A PUT to the fixed path "/v1/user/taxes/1". The callback gets (coins, time) parsed
            // as ints from the response. A missing key or a non-integer value throws, and the
            // callback is skipped when the response is not a dictionary.
            RequestCompleteDelegate onRquestComplete = (string responseText) =>
            {
                jDebug.Log("CollectTaxes: " + responseText, true);
                var dictionaryExchange = JsonConvert.DeserializeObject<Dictionary<string, string>>(responseText);
                Dictionary<string, string> dictionary = SerializationConverters.DeserializeObjectWithoutConverters(responseText, dictionaryExchange.GetType()) as Dictionary<string, string>;

                if (dictionary != null)
                {
                    callback(int.Parse(dictionary["coins"]), int.Parse(dictionary["time"]));
                }
            };

            jServerRequest.SendRequest(RequestMethod.PUT, null, "/v1/user/taxes/1", onRquestComplete, OnRequestError);
        }

        #endregion

        #region Products

        /// <summary> Запросить список товаров, которые можно закупить </summary>
        /// <param name="productsData"> Информация о товарах </param>
        /// <param name="callback"> Действие по завершению </param>
        public void LoadProducts(Assets.Scripts.GameLogic.BuildingSystem.Products.Models.api.IProductsData productsData, Action<Assets.Scripts.GameLogic.BuildingSystem.Products.Models.api.IProductsData> callback = null)
        {
            // Product loading and purchases go to the product sub-communicator, and the shared
            // error handler is passed first, before the success callback.
            _subCommunicatorProductData.LoadProducts(productsData, OnRequestError, callback);
        }

        /// <summary> Закупить товар в бизнес-секторе </summary>
        /// <param name="userCityId"> ID города </param>
        /// <param name="productId"> ID товара </param>
        /// <param name="count"> Кол-во покупаемого товара </param>
        /// <param name="onSuccess"> Действие по завершению </param>
        public void PurchaseProduct(Id<IUserCity> userCityId, Id<AllaVex.GameLogic.BuildingSystem.Products.Models.Api.Product> productId, int count, Action onSuccess = null)
        {
            _subCommunicatorProductData.PurchaseProduct(userCityId, productId, count, OnRequestError, onSuccess);
        }

        /// <summary> Закупить пачку товаров в бизнес-секторах </summary>
        /// <param name="userCityId"> ID города </param>
        /// <param name="products"> Список товаров { ID товара => кол-во } </param>
        /// <param name="onSuccess"> Действие по завершению </param>
        public void PurchaseProducts(Id<IUserCity> userCityId, Dictionary<Id<AllaVex.GameLogic.BuildingSystem.Products.Models.Api.Product>, int> products, Action onSuccess = null)
        {
            _subCommunicatorProductData.PurchaseProducts(userCityId, products, OnRequestError, onSuccess);
        }
        #endregion

        #region Business Sectors

        /// <summary> Загрузить информацию о бизнес-секторе и выгружаемых товарах </summary>
        /// <param name="businessData"> Информация о бизнес-секторе </param>
        /// <param name="callback"> Действие по завершению </param>
        public void LoadBusinessSectors(IBusinessSectorsData businessData, Action<IBusinessSectorsData> callback = null)
        {
            // Both sector requests go to the business-sector sub-communicator with the shared
            // error handler.
            _subCommunicatorBusinessSectorData.LoadBusinessSectors(businessData, OnRequestError, callback);
        }

        public void LoadSubSectors(Id<IUserCity> userCityId, Action<CityLockedSectors> callback)
        {
            _subCommunicatorBusinessSectorData.LoadSubSectors(userCityId, OnRequestError, callback);
        }

        #endregion
    }
}
