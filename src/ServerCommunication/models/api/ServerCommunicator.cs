/*
 * Wraps game server endpoints for building data, agricultural fields, the restaurant challenge,
 * food supply, coin collection, the casino, the global city map, server time, asset bundle data,
 * the user profile and user levels. Each method builds a success delegate that logs the raw
 * response text. That delegate usually deserializes the text through jStringSerializer or parses
 * it as a number or bool, then hands the result to a caller callback. The method then passes the
 * delegate, an HTTP verb, a path and optional parameters to jServerRequest. Nested
 * sub-communicators keep an IServerCommunicator and reach jDebug, jStringSerializer and
 * jServerRequest through it, while the outer methods use those members directly. Results arrive
 * only through callbacks, and every method returns void.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.impl;
using Assets.LanraRa.ServerCommunication.Models;
using Assets.LanraRa.UtilitesEngine;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.Serializers;
using AllaVex.Engine.Utilities.AssetBundles.api;
using AllaVex.GameLogic;
using AllaVex.GameLogic.BuildingSystem.City;
using AllaVex.GameLogic.BuildingSystem.City.Models;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.GlobalCityMap;
using AllaVex.GameLogic.BuildingSystem.GlobalCityMap.Models;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Restaurant.Data;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.Casino.Model;
using AllaVex.GameLogic.PlayerProfile;
using AllaVex.GameLogic.PlayerProfile.Models;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.Settings.BuildSettings.Models.Api;
using AllaVex.GameLogic.SocialCommunicator.api;
using UnityEngine;

namespace AllaVex.GameLogic.ServerCommunication.Models.Api {
    public partial class ServerCommunicator : IServerCommunicator {
        private partial class SubCommunicatorBuildingBaseData {
            /// <summary>
            /// Communicator whose logger, serializer and request sender this sub-communicator uses;
            /// it is assigned once in the constructor and cannot be replaced.
            /// </summary>
            private readonly IServerCommunicator _serverCommunicator;

            public SubCommunicatorBuildingBaseData(IServerCommunicator serverCommunicator) {
                _serverCommunicator = serverCommunicator;
            }

            /// <summary>
            /// Requests the building list and delivers it as an object of the same runtime type as
            /// data, which is used only for its type. The hash that arrives with the response is
            /// stored on the result as DataHash before callback runs. Request failures go to the
            /// caller's onRequestError.
            /// </summary>
            public void LoadMapObjects(IMapObjectsData data, Action<IMapObjectsData> callback, Action<IErrorData> onRequestError) {
                RequestCompleteDelegateHash onSuccess = delegate (string responseText, string hash) {
                    // The response is wrapped as the value of a MapObjects property before
                    // deserializing, so a body of [a,b] becomes {"MapObjects":[a,b]}.
                    responseText = "{\"MapObjects\":" + responseText + "}";
                    _serverCommunicator.jDebug.Log(responseText);
                    IMapObjectsData mapObjectsData = _serverCommunicator.jStringSerializer.Deserialize(responseText, data.GetType()) as IMapObjectsData;
                    mapObjectsData.DataHash = hash;
                    _serverCommunicator.jDebug.LogSuccessServerCommunicatorRequest("map objects");
                    callback(mapObjectsData);
                };
                Break.Point();
                _serverCommunicator.jServerRequest.SendRequestHash(RequestMethod.GET, null, "/v1/game/building", onSuccess, onRequestError);
            }
        }

        /// <summary>
        /// Groups the agricultural-field requests. Each method takes the building id as a
        /// Func&lt;string&gt; and passes that function on, either inside a LazyParameter or as the
        /// last SendRequest argument, rather than a resolved string.
        /// </summary>
        private class SubCommunicatorAgriculturalData {
            private readonly IServerCommunicator _serverCommunicator;

            public SubCommunicatorAgriculturalData(IServerCommunicator serverCommunicator) {
                _serverCommunicator = serverCommunicator;
            }

            /// <summary>
            /// Posts the building and product ids to the agricultural-field endpoint. The response
            /// text is only logged and onSuccess is invoked with no arguments, so any successful
            /// body counts as success.
            /// </summary>
            public void StartGrowing(Func<string> mapObjectId, Id<Product> productId, Action onSuccess, Action<IErrorData> onRequestError) {
                RequestCompleteDelegate onRequestCallback = delegate (string responseText) {
                    _serverCommunicator.jDebug.Log($"Start growing answer: {responseText}");
                    onSuccess?.Invoke();
                };

                // The building id stays a function inside its LazyParameter, while the product id
                // is formatted to a string right away.
                Dictionary<string, LazyParameter<string>> postParams = new Dictionary<string, LazyParameter<string>>()
                {
                    { "building_id", new LazyParameter<string>(mapObjectId) },
                    { "product_id", new LazyParameter<string>(productId.Value.ToString()) }
                };

                _serverCommunicator.jDebug.Log($"Send Start growing: {productId.Value}");

                _serverCommunicator.jServerRequest.SendRequest(RequestMethod.POST, "/v1/factory/agricultural-field", postParams, onRequestCallback, onRequestError, null, null);

            }

            /// <summary>
            /// Asks for the remaining growing time of one field. The body must be a plain integer:
            /// "120" gives onSuccess 120. A body that does not parse, such as JSON, invokes neither
            /// onSuccess nor onRequestError, so the caller gets no callback at all.
            /// </summary>
            public void VerifyGrowing(Func<string> mapObjectId, Action<int> onSuccess, Action<IErrorData> onRequestError)
            {
                RequestCompleteDelegate onRequestCallback = delegate (string responseText) {
                    _serverCommunicator.jDebug.Log($"Verify growing answer: {responseText}");
                    int remainingTime;
                    if (int.TryParse(responseText, out remainingTime)) {
                        onSuccess?.Invoke(remainingTime);
                    }
                };

                // No body or query parameters are sent; the path ends with a slash and the
                // building id function is handed over as the last argument.
                _serverCommunicator.jServerRequest.SendRequest(RequestMethod.GET, "/v1/factory/agricultural-field/", null, onRequestCallback, onRequestError, null, mapObjectId);
            }

            /// <summary>
            /// Sends a PUT with the field id in the body and the value of userId under city-id as a
            /// query parameter, plus the same id function as the last argument. The reward is read
            /// from the nano_gems value via GetResponseValue. When that returns null, onSuccess
            /// receives 0; a value that is not an integer makes int.Parse throw inside the
            /// callback.
            /// </summary>
            public void Harvesting(Func<string> mapObjectId, Id<IUserCity> userId, Action<int> onSuccess, Action<IErrorData> onRequestError)
            {
                RequestCompleteDelegate onRequestCallback = (responseText) => {
                    _serverCommunicator.jDebug.Log($"Harvesting server result: {responseText}");
                    string nanoGems = ServerCommunicator.GetResponseValue(responseText, "nano_gems");
                    onSuccess?.Invoke(nanoGems == null ? 0 : int.Parse(nanoGems));
                };

                Dictionary<string, string> getParams = new Dictionary<string, string> { { "city-id", userId.Value.ToString() } };

                Dictionary<string, LazyParameter<string>> putParams = new Dictionary<string, LazyParameter<string>> {
                    { "id", new LazyParameter<string> (mapObjectId) }
                };

                _serverCommunicator.jServerRequest.SendRequest(RequestMethod.PUT, "/v1/factory/agricultural-field/", putParams, onRequestCallback, onRequestError, getParams, mapObjectId);
            }

            /// <summary>
            /// Requests the extra skip of a field's growing timer for the given city. There is no
            /// error callback parameter: request failures are only logged, so the caller hears
            /// nothing when the request fails.
            /// </summary>
            public void SkipAgriculturalGrowing(Id<IUserCity> cityId, Func<string> mapId, Action<bool> onSuccess) {
                RequestCompleteDelegate onRequestCallback = delegate (string responseText) {
                    _serverCommunicator.jDebug.Log($"Skip growing timer server result: {responseText}");
                    if (onSuccess != null) {
                        bool isOk;
                        // TryParse leaves isOk false for anything other than true or false
                        // (case-insensitive), so onSuccess(false) covers both a refusal and an
                        // unreadable answer.
                        bool.TryParse(responseText, out isOk);
                        onSuccess(isOk);
                    }
                };

                Dictionary<string, string> getParams = new Dictionary<string, string> {
                    { "city-id", cityId.Value.ToString() }
                };

                _serverCommunicator.jServerRequest.SendRequest(RequestMethod.GET, "/v1/factory/agricultural-skip/extra/", null, onRequestCallback,
                    delegate (IErrorData errorData) { _serverCommunicator.jDebug.LogError($"Error getting agricultural types data: {errorData.ErrorMessage}"); }, getParams, mapId);
            }

            /// <summary>
            /// PUTs the field id to the agricultural-skip endpoint and reports the response as a
            /// number of seconds, so "45" gives onSuccess 45.
            /// </summary>
            public void FertilizeAgriculturalGrowing(Id<IUserCity> cityId, Func<string> mapId, Action<int> onSuccess, Action<IErrorData> onRequestError) {
                RequestCompleteDelegate onRequestCallback = delegate (string responseText) {
                    _serverCommunicator.jDebug.Log($"Fertilize growing timer server result: {responseText}");
                    if (onSuccess != null) {
                        int seconds;
                        // The TryParse result is ignored, so a non-integer body reaches onSuccess
                        // as 0 rather than as an error.
                        int.TryParse(responseText, out seconds);
                        onSuccess(seconds);
                    }
                };

                var getParams = new Dictionary<string, string> { { "city-id", cityId.Value.ToString() } };

                var putParams = new Dictionary<string, LazyParameter<string>> { { "id", new LazyParameter<string>(mapId) } };

                _serverCommunicator.jServerRequest.SendRequest(RequestMethod.PUT, "/v1/factory/agricultural-skip/", putParams, onRequestCallback,
delegate (IErrorData errorData) {
    // On failure the caller's handler runs first, and the error is logged afterwards.
    onRequestError?.Invoke(errorData);
    _serverCommunicator.jDebug.LogError($"Error getting agricultural types data: {errorData.ErrorMessage}");
}, getParams, mapId);
            }
        }

        /// <summary>
        /// Explicit interface implementation, reachable only through an IServerCommunicator
        /// reference. The response is logged but not interpreted, and failures go to the shared
        /// OnRequestError handler rather than to the caller. callback has no null check, so passing
        /// null throws once the request succeeds.
        /// </summary>
        void IServerCommunicator.SkipRestaurantCooldown(Action callback) {
            RequestCompleteDelegate onSuccess = delegate (string responseText) {
                jDebug.Log(responseText);
                jDebug.LogSuccessServerCommunicatorRequest("restaurant cooldown skipped");
                callback();
            };

            jServerRequest.SendRequest(RequestMethod.GET, null, "/v1/challenge/restaurant/option/1", onSuccess, OnRequestError);
        }

        /// <summary>
        /// Same shape as the cooldown skip, but targets the extra option of the restaurant
        /// challenge; the body is logged and otherwise ignored.
        /// </summary>
        void IServerCommunicator.AddEnergyByVideo(Action callback) {
            RequestCompleteDelegate onSuccess = delegate (string responseText) {
                jDebug.Log(responseText);
                jDebug.LogSuccessServerCommunicatorRequest("restaurant video watched, get energy");
                callback();
            };

            jServerRequest.SendRequest(RequestMethod.GET, null, "/v1/challenge/restaurant/extra/1", onSuccess, OnRequestError);
        }

        /// <summary>
        /// Deserializes the whole response into RestaurantConfig. If the serializer yields another
        /// type, the as cast hands callback null.
        /// </summary>
        void IServerCommunicator.LoadRestaurantConfig(Action<RestaurantConfig> callback) {
            RequestCompleteDelegate onSuccess = delegate (string responseText) {
                jDebug.Log(responseText);
                RestaurantConfig result = jStringSerializer.Deserialize(responseText, typeof(RestaurantConfig)) as RestaurantConfig;
                jDebug.LogSuccessServerCommunicatorRequest("restaurant config");
                callback(result);
            };

            jServerRequest.SendRequest(RequestMethod.GET, null, "/v1/challenge/restaurant", onSuccess, OnRequestError);
        }

        /// <summary>
        /// The level is appended to the path, so level 3 issues a GET to
        /// /v1/challenge/restaurant/3; StartRestaurantGame uses PUT on that same path.
        /// </summary>
        void IServerCommunicator.GetRestaurantGame(int level, Action<RestaurantGame> callback) {
            RequestCompleteDelegate onSuccess = delegate (string responseText) {
                jDebug.Log(responseText);
                RestaurantGame result = jStringSerializer.Deserialize(responseText, typeof(RestaurantGame)) as RestaurantGame;
                jDebug.LogSuccessServerCommunicatorRequest("restaurant game matched");
                callback(result);
            };

            jServerRequest.SendRequest(RequestMethod.GET, null, "/v1/challenge/restaurant/" + level, onSuccess, OnRequestError);
        }

        /// <summary>
        /// Marks the level's game as started with a PUT on the per-level path that
        /// GetRestaurantGame reads; the response is only logged.
        /// </summary>
        void IServerCommunicator.StartRestaurantGame(int level, Action callback) {
            RequestCompleteDelegate onSuccess = delegate (string responseText) {
                jDebug.Log(responseText);
                jDebug.LogSuccessServerCommunicatorRequest("restaurant game started");
                callback();
            };

            jServerRequest.SendRequest(RequestMethod.PUT, null, "/v1/challenge/restaurant/" + level, onSuccess, OnRequestError);
        }

        /// <summary>
        /// Posts the ingredient events and the level to the base restaurant path and reads the
        /// reply as a win flag. A body that is neither true nor false reports a loss, because
        /// TryParse leaves isWin false.
        /// </summary>
        void IServerCommunicator.FinishRestaurantGame(int level, List<IngredientData> ingredientDatas, Action<bool> callback) {
            RequestCompleteDelegate onSuccess = delegate (string responseText) {
                jDebug.Log(responseText);
                jDebug.LogSuccessServerCommunicatorRequest("restaurant game finished");
                bool isWin;
                bool.TryParse(responseText, out isWin);
                callback(isWin);
            };

            // The whole ingredient list travels as one serialized string under events, and the
            // level is sent as text under game-type.
            Dictionary<string, string> postParams = new Dictionary<string, string> {
                { "events", jStringSerializer.Serialize(ingredientDatas) },
                { "game-type", level.ToString() }
            };

            jServerRequest.SendRequest(RequestMethod.POST, postParams, "/v1/challenge/restaurant", onSuccess, OnRequestError);
        }

        /// <summary>
        /// GETs the food-supply entry addressed by the slot id and passes the deserialized building
        /// info to onSuccess. There is no null check on onSuccess.
        /// </summary>
        public void PushSupplyProduct(Id<ISupplyFoodSlotItem> slotID, Id<IMapObject> mapObjectID, Action<FoodSupplyBuildingInfoResponse> onSuccess) {
            RequestCompleteDelegate foodSupplyInfoRequesteDelegate = delegate (string response) {
                jDebug.Log(string.Concat("PushSupplyProduct: ", response));
                FoodSupplyBuildingInfoResponse foodSupplyBuildingInfoResponse = jStringSerializer.Deserialize(response, typeof(FoodSupplyBuildingInfoResponse)) as FoodSupplyBuildingInfoResponse;
                onSuccess(foodSupplyBuildingInfoResponse);
            };
            jServerRequest.SendRequest(RequestMethod.GET, null, string.Concat("/v1/user/player-food-supply/", slotID.Value), foodSupplyInfoRequesteDelegate, OnRequestError);
        }

        /// <summary>
        /// PUTs to the food-supply path keyed by the map object id, whereas PushSupplyProduct keys
        /// by slot id. The response deserializes into the same FoodSupplyBuildingInfoResponse type.
        /// </summary>
        public void ClaimSupplyReward(Id<IMapObject> mapObjectID, Action<FoodSupplyBuildingInfoResponse> onSuccess) {
            var foodSupplyInfoRequesteDelegate = (RequestCompleteDelegate)delegate (string response) {
                jDebug.Log(string.Concat("ClaimSupplyReward: ", response));
                var foodSupplyBuildingInfoResponse = jStringSerializer.Deserialize(response, typeof(FoodSupplyBuildingInfoResponse)) as FoodSupplyBuildingInfoResponse;
                onSuccess(foodSupplyBuildingInfoResponse);
            };
            jServerRequest.SendRequest(RequestMethod.PUT, null, "/v1/user/player-food-supply/" + mapObjectID.Value, foodSupplyInfoRequesteDelegate, OnRequestError);
        }

        /// <summary>
        /// Uses the option sub-path with GET for the video refill; response handling matches the
        /// other food-supply calls.
        /// </summary>
        public void FillSupplyItemsByVideo(Id<IMapObject> mapObjectID, Action<FoodSupplyBuildingInfoResponse> onSuccess) {
            RequestCompleteDelegate foodSupplyInfoRequesteDelegate = delegate (string response) {
                jDebug.Log(string.Concat("FillSupplyItemsByVideo: ", response));
                FoodSupplyBuildingInfoResponse foodSupplyBuildingInfoResponse = jStringSerializer.Deserialize(response, typeof(FoodSupplyBuildingInfoResponse)) as FoodSupplyBuildingInfoResponse;
                onSuccess(foodSupplyBuildingInfoResponse);
            };
            jServerRequest.SendRequest(RequestMethod.GET, null, string.Concat("/v1/user/player-food-supply/option/", mapObjectID.Value), foodSupplyInfoRequesteDelegate, OnRequestError);
        }


        /// <summary>
        /// GETs the second-option path for the building and deserializes the reply into
        /// CollectCoinsResponse, which is passed to onSuccess without a null check.
        /// </summary>
        public void CollectCoins(Id<IMapObject> mapObjectId, Action<CollectCoinsResponse> onSuccess) {
            RequestCompleteDelegate getInfoRequestDelegate = (response) => {
                jDebug.Log($"CollectCoins: {response}");
                CollectCoinsResponse collectCoinsResponse = jStringSerializer.Deserialize(response, typeof(CollectCoinsResponse)) as CollectCoinsResponse;
                onSuccess(collectCoinsResponse);
            };
            jServerRequest.SendRequest(RequestMethod.GET, null, string.Concat("/v1/user/building/second-option/", mapObjectId.Value), getInfoRequestDelegate, OnRequestError);
        }


        /// <summary>
        /// The success log is written before deserializing, so it appears even when deserialization
        /// fails. onSuccess is optional here.
        /// </summary>
        public void LoadUserCasino(Action<CasinoData> onSuccess) {
            RequestCompleteDelegate onRequestCallback = delegate (string responseText) {
                jDebug.LogSuccessServerCommunicatorRequest("user casino");
                jDebug.Log(responseText);

                CasinoData result = jStringSerializer.Deserialize(responseText, typeof(CasinoData)) as CasinoData;

                if (onSuccess != null) {
                    onSuccess(result);
                }
            };

            jServerRequest.SendRequest(RequestMethod.GET, null, "/v1/user/casino", onRequestCallback, OnRequestError);
        }

        /// <summary>
        /// PUTs to casino entry 0 and expects a bare integer: "250" gives 250, while any other
        /// body, such as "{}", makes int.Parse throw inside the callback.
        /// </summary>
        public void SpinCasinoRoulette(Action<int> onSuccess) {
            RequestCompleteDelegate onRequestCallback = delegate (string responseText) {
                jDebug.LogSuccessServerCommunicatorRequest("spin casino roulette");
                jDebug.Log(responseText);

                int spinWheelWinning = int.Parse(responseText);

                if (onSuccess != null) {
                    onSuccess(spinWheelWinning);
                }
            };

            jServerRequest.SendRequest(RequestMethod.PUT, null, "/v1/user/casino/0", onRequestCallback, OnRequestError);
        }

        /// <summary>
        /// Posts an empty parameter dictionary instead of null; the response body is logged but not
        /// interpreted.
        /// </summary>
        public void ClaimCasinoReward(Action onSuccess) {
            RequestCompleteDelegate onRequestCallback = delegate (string responseText) {
                jDebug.LogSuccessServerCommunicatorRequest("claim casino reward");
                jDebug.Log(responseText);

                if (onSuccess != null) {
                    onSuccess();
                }
            };

            jServerRequest.SendRequest(RequestMethod.POST, new Dictionary<string, string>(), "/v1/user/casino", onRequestCallback, OnRequestError);
        }

        /// <summary>
        /// Builds the query string by hand from the sector id as type and the user id as player_id.
        /// For example, sector 2 and user 15 give /v1/user/map?type=2&amp;player_id=15.
        /// </summary>
        public void LoadGlobalCityMap(Id<IUserCity> userCityId, Id<IPlayerProfile> userId, Id<IBusinessSector> businessSectorId, Action<IGlobalCityMap> successCallback) {
            RequestCompleteDelegate onSuccess = delegate (string responseText) {
                jDebug.Log("LoadGlobalCityMap: " + responseText);
                IGlobalCityMap cityMap = jStringSerializer.Deserialize(responseText, typeof(IGlobalCityMap)) as IGlobalCityMap;
                // This line interpolates the Id object itself rather than its Value, so the log
                // text is whatever that type's ToString yields.
                jDebug.LogSuccessServerCommunicatorRequest($"business sector {businessSectorId} map loaded");
                successCallback(cityMap);
            };
            jServerRequest.SendRequest(RequestMethod.GET, null, "/v1/user/map?type=" + businessSectorId.Value + "&player_id=" + userId.Value, onSuccess, OnRequestError);
        }

        /// <summary>
        /// Requests the server time from user entry 0 and expects a bare integer, so "123456" gives
        /// callback 123456. Unparseable text is only logged as an error and callback never runs, so
        /// callers cannot rely on it to signal completion.
        /// </summary>
        public void GetServerTime(Action<long> callback) {
            RequestCompleteDelegate onSuccess = delegate (string responseText) {
                long time;
                if (long.TryParse(responseText, out time)) {
                    jDebug.Log("Received server time: " + time, false);
                    callback(time);
                } else {
                    jDebug.LogError("ServerCommunicator.GetServerTime: Cannot parse server time: " + responseText);
                }
            };

            // Client UTC time is logged before sending; the callback later logs the received
            // server value.
            jDebug.Log("Requesting server time. Client time: " + ServerTime.CurrentUTC, false);
            jServerRequest.SendRequest(RequestMethod.GET, null, "/v1/user/0", onSuccess, OnRequestError);
        }

        /// <summary>
        /// Deserializes into the runtime type of data, which is used only for its type. callback is
        /// optional.
        /// </summary>
        public void LoadMapObjectsAssetBundlesData(IMapObjectsAssetBundlesData data, Action<IMapObjectsAssetBundlesData> callback = null) {
            // Set on success request serializer
            RequestCompleteDelegateHash onSuccess = delegate (string responseText, string hash) {
                jDebug.Log(responseText);
                IMapObjectsAssetBundlesData mapObjectsAssetBundlesData = jStringSerializer.Deserialize(responseText, data.GetType()) as IMapObjectsAssetBundlesData;
                jDebug.LogSuccessServerCommunicatorRequest("bundles data");
                if (callback != null) {
                    callback(mapObjectsAssetBundlesData);
                }
            };
            // Selects the bundle set by graphics quality: suffix 5 when
            // BuildSettings.isHdGraphics() is true, otherwise 1.
            string bundlesNumber = (!BuildSettings.isHdGraphics()) ? "1" : "5";
            jDebug.Log($"Is HD: {BuildSettings.isHdGraphics()}", Color.red, true);
            jServerRequest.SendRequestHash(RequestMethod.GET, null, "/v1/game/building-assets/" + bundlesNumber, onSuccess, OnRequestError);
        }

        /// <summary>
        /// Reassigns the captured profile parameter to a new object deserialized into profile's
        /// runtime type, so the caller's own variable is unchanged and the result is only available
        /// through callback. When the cast yields a profile, its id is saved to PlayerPrefs under
        /// PlayerID. Otherwise callback still runs, but receives null.
        /// </summary>
        public void LoadUserProfile(IPlayerProfile profile, Action<IPlayerProfile> callback = null) {
            RequestCompleteDelegate onSuccess = delegate (string responseText) {
                jDebug.Log(responseText);
                profile = jStringSerializer.Deserialize(responseText, profile.GetType()) as IPlayerProfile;
                jDebug.LogSuccessServerCommunicatorRequest("user profile");
                if (profile != null)
                    PlayerPrefs.SetInt("PlayerID", profile.Id.Value);
                if (callback != null) {
                    callback(profile);
                }
            };
            jServerRequest.SendRequest(RequestMethod.GET, null, "/v1/user", onSuccess, OnRequestError);
        }

        /// <summary>
        /// Reassigns the captured parameter the same way as LoadUserProfile and stores the response
        /// hash as DataHash. If deserialization yields null, neither the success log nor callback
        /// runs and no error is reported.
        /// </summary>
        public void LoadUserLevels(IUserLevelsData userLevelsData, Action<IUserLevelsData> callback = null) {
            RequestCompleteDelegateHash onSuccess = delegate (string responseText, string hash) {
                jDebug.Log(responseText);
                userLevelsData = jStringSerializer.Deserialize(responseText, userLevelsData.GetType()) as IUserLevelsData;
                if (userLevelsData != null) {
                    userLevelsData.DataHash = hash;
                    jDebug.LogSuccessServerCommunicatorRequest("user levels data");
                    if (callback != null) {
                        callback(userLevelsData);
                    }
                }
            };
            jServerRequest.SendRequestHash(RequestMethod.GET, null, "/v1/game/level", onSuccess, OnRequestError);
        }
        /// <summary>
        /// Maps a social network to the field name used for its id; any other value returns an
        /// empty string.
        /// </summary>
        private static string GetSocialName(SocialNetworkName name) {
            switch (name) {
                case SocialNetworkName.Facebook:
                    return "fb_id";
                case SocialNetworkName.GooglePlay:
                    return "google_id";
                case SocialNetworkName.Twitter:
                    return "twitter_id";
                case SocialNetworkName.GameCenter:
                    return "game_center_id";
                default:
                    return string.Empty;
            }
        }
    }
}
