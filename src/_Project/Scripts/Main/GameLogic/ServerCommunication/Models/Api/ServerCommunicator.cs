/*
 * Sends game actions to the server over HTTP and turns the replies into callbacks. Each nested
 * sub-communicator method builds the same pieces: a completion delegate that logs and parses the
 * response text, an optional header dictionary carrying the city id, and a parameter dictionary.
 * It then hands them all to jServerRequest.SendRequest or SendRequestHash on the shared
 * IServerCommunicator. Replies are parsed either by simple string checks or by jStringSerializer
 * into the concrete type the injection binder holds for an interface. No method returns a value,
 * so results reach callers only through the success or error delegates.
 */
using System;
using System.Collections.Generic;
using Assets.LanraRa.ServerCommunication.Models;
using Assets.LanraRa.Utilities;
using Assets.Scripts.GameLogic.BuildingSystem.Products.Models.api;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.Crystals.Api;
using AllaVex.GameLogic.Crystals.Impl;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.SocialCommunicator.api;
using Newtonsoft.Json;
using strange.extensions.injector.api;
using UnityEngine;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;

namespace AllaVex.GameLogic.ServerCommunication.Models.Api
{
    public partial class ServerCommunicator : IServerCommunicator
    {
        private partial class SubCommunicatorFactory
        {
            /// <summary>
            /// Asks the server to finish a factory slot's production early. The slot and map object
            /// ids are passed as delegates wrapped in LazyParameter rather than as strings, and
            /// mapId is also given as the last argument of SendRequest.
            /// </summary>
            public void SkipFactoryProduction(Id<IUserCity> cityId, Func<string> mapId, Func<string> slotId, Action<bool> onSuccess, Action<IErrorData> onFailed)
            {
                RequestCompleteDelegate onRequestComplete = responceText =>
                {
                    _serverCommunicator.jDebug.Log("SkipFactoryProduction result: " + responceText, true);
                    // Any reply other than the exact text "false" counts as success, so "true", an
                    // empty body or "False" all give true.
                    if (onSuccess != null) onSuccess(responceText != "false");
                };

                Dictionary<string, string> headerParams = new Dictionary<string, string>
                        {
                            {"city-id", cityId.Value.ToString()},
                        };

                Dictionary<string, LazyParameter<string>> parameters = new Dictionary<string, LazyParameter<string>>
                {
                    {"slot", new LazyParameter<string>(slotId)},
                    {"id", new LazyParameter<string>(mapId)},
                };

                _serverCommunicator.jServerRequest.SendRequest(RequestMethod.GET, "/v1/factory/production-skip/extra/", parameters, onRequestComplete, onFailed, headerParams, mapId);
            }

            /// <summary>
            /// Sends a PUT with no parameters and only the map object id delegate as the last
            /// argument, then passes the parsed integer reply to onSuccess.
            /// </summary>
            public void UnlockFactorySlot(Func<string> mapObjectId, Action<int> onSuccess, Action<IErrorData> onRequestError)
            {
                RequestCompleteDelegate onRequestComplete = respoceText =>
                {
                    _serverCommunicator.jDebug.Log("UnlockFactorySlot response: " + respoceText, true);
                    int data;
                    // If the reply is not an integer, TryParse leaves data at 0, so onSuccess(0)
                    // is called rather than an error.
                    int.TryParse(respoceText, out data);
                    onSuccess(data);
                };

                _serverCommunicator.jServerRequest.SendRequest(RequestMethod.PUT, "/v1/user/product/", null, onRequestComplete, data =>
                {
                    // A NoCellsAvailable error is dropped here: neither onRequestError nor
                    // onSuccess runs for it, so callers get no callback in that case.
                    if (data.ErrorType != ErrorCode.NoCellsAvailable)
                    {
                        onRequestError(data);
                    }
                }, null, mapObjectId);

            }

            /// <summary>
            /// Shape of a reply whose JSON object has a single "answer" key holding a list of map
            /// object ids.
            /// </summary>
            public class MapIDsAnswer
            {
                [JsonProperty("answer")]
                public List<Id<IMapObject>> Answer { get; set; }
            }

            /// <summary>
            /// Spends a crystal of the given colour to boost a production slot. The city id header
            /// comes from the game manager's current city rather than from a parameter, so it
            /// follows whichever city is current when this is called.
            /// </summary>
            public void BoostPlantWithCrystal(Id<IBusinessSector> businessSectorId, Func<string> mapObjectId, Id<IProduceSlot> produceSlotId, ECrystallColor crystalColor, System.Action<ISlotPack> onSuccess, System.Action<IErrorData> onFailed)
            {
                RequestCompleteDelegate onRequestComplete =
                    responseText =>
                    {
                        // The instance resolved here is used only for its runtime type, which
                        // tells the serializer which concrete ISlotPack class to build. It is then
                        // replaced by the deserialized object, and becomes null if that object is
                        // not an ISlotPack.
                        ISlotPack interaction = _serverCommunicator.jInjectionBinder.GetInstance<ISlotPack>();
                        object deserialized = _serverCommunicator.jStringSerializer.Deserialize(responseText, interaction.GetType());
                        interaction = deserialized as ISlotPack;
                        _serverCommunicator.jDebug.Log("BoostPlantWithCrystal response: " + responseText, true);
                        onSuccess?.Invoke(interaction);
                    };

                Dictionary<string, string> header = new Dictionary<string, string>
                    {
                         {"city-id", _serverCommunicator.jGameManager.CurrentUserCity.Id.Value + string.Empty },
                    };

                Dictionary<string, LazyParameter<string>> parameters = new Dictionary<string, LazyParameter<string>>
                {
                    {"building_id",new LazyParameter<string>(mapObjectId)},
                    {"slot_id",new LazyParameter<string>(produceSlotId.Value.ToString())},
                    {"bss_id",new LazyParameter<string>(businessSectorId.Value.ToString())},
                    {"cristal_type",new LazyParameter<string>(((int) crystalColor).ToString())},
                };

                _serverCommunicator.jDebug.Log("BoostPlantWithCrystal: /v1/factory/boost-crystal" + parameters, true);

                _serverCommunicator.jServerRequest.SendRequest(RequestMethod.POST, "/v1/factory/boost-crystal", parameters, onRequestComplete, onFailed, header);

            }

        }

        /// <summary>
        /// Laboratory requests for crystal research. Every call here handles errors by logging them
        /// itself and never tells the caller about a failure.
        /// </summary>
        private class SubCommunicatorLaboratory
        {
            private readonly IServerCommunicator _serverCommunicator;

            public SubCommunicatorLaboratory(IServerCommunicator serverCommunicator)
            {
                _serverCommunicator = serverCommunicator;
            }

            public void StartCrystalResearch(Func<string> laboratoryID, Action<IUserCrystalsResearchResultData> oFinished)
            {
                RequestCompleteDelegate onRequestComplete =
                    responseText =>
                    {
                        _serverCommunicator.jDebug.Log(responseText, true);
                        // The binding's value is read as the concrete Type bound to the result
                        // interface, and the reply is deserialized into that type. If the binding
                        // value is not a Type the cast throws, and if the object does not
                        // implement the interface, result is null but oFinished still runs.
                        IInjectionBinding binding = _serverCommunicator.jInjectionBinder.GetBinding<IUserCrystalsResearchResultData>();
                        Type instanceOf = (Type)binding.value;
                        IUserCrystalsResearchResultData result = _serverCommunicator.jStringSerializer.Deserialize(responseText, instanceOf) as IUserCrystalsResearchResultData;

                        _serverCommunicator.jDebug.LogSuccessServerCommunicatorRequest("StartCrystalResearch");
                        oFinished(result);
                    };

                Dictionary<string, string> header = new Dictionary<string, string>
                {
                    {"city-id", _serverCommunicator.jGameManager.CurrentUserCity.Id.Value + string.Empty },
                };

                Dictionary<string, LazyParameter<string>> parameters = new Dictionary<string, LazyParameter<string>>
                {
                    {"building_id",new LazyParameter<string>(laboratoryID)},

                };

                _serverCommunicator.jServerRequest.SendRequest(RequestMethod.POST, "/v1/factory/laboratory", parameters, onRequestComplete,
                    errorData => { _serverCommunicator.jDebug.LogError("Error getting user crystals data: " + errorData.ErrorMessage); }, header);
            }

            /// <summary>
            /// Collects finished crystals with a PUT that has no body parameters. The lab id
            /// delegate goes as the last SendRequest argument, the same way mapId is passed in the
            /// factory requests.
            /// </summary>
            public void CollectCrystalsInLab(Func<string> laboratoryID, Action<IUserCrystalsCollectResultData> oFinished)
            {
                RequestCompleteDelegate onRequestComplete =
                    responseText =>
                    {
                        _serverCommunicator.jDebug.Log("CollectCrystalsInLab: " + responseText, true);
                        IInjectionBinding binding = _serverCommunicator.jInjectionBinder.GetBinding<IUserCrystalsCollectResultData>();
                        Type instanceOf = (Type)binding.value;
                        IUserCrystalsCollectResultData result = _serverCommunicator.jStringSerializer.Deserialize(responseText, instanceOf) as IUserCrystalsCollectResultData;

                        _serverCommunicator.jDebug.LogSuccessServerCommunicatorRequest("EndCrystalResearch");
                        oFinished(result);
                    };

                _serverCommunicator.jDebug.LogSuccessServerCommunicatorRequest("StartCrystalResearch");

                Dictionary<string, string> header = new Dictionary<string, string>
                {
                    {"city-id", _serverCommunicator.jGameManager.CurrentUserCity.Id.Value + string.Empty },
                };



                _serverCommunicator.jServerRequest.SendRequest(RequestMethod.PUT, "/v1/factory/laboratory/", null, onRequestComplete,
                    errorData => { _serverCommunicator.jDebug.LogError("Error getting user crystals data: " + errorData.ErrorMessage); }, header, laboratoryID);
            }

            /// <summary>
            /// Unlike the other lab calls, the id delegate is invoked right away to build the path,
            /// so id "42" gives "/v1/factory/laboratory/extra/42", and no city header is sent. The
            /// reply text is only logged, and onSkipConfirmed runs on any successful response.
            /// </summary>
            public void SkipResearchWaiting(Func<string> laboratoryID, Action onSkipConfirmed)
            {
                RequestCompleteDelegate onRequestComplete =
                    responceText =>
                    {
                        _serverCommunicator.jDebug.Log("SkipResearchWaiting: " + responceText, true);

                        onSkipConfirmed();
                    };

                _serverCommunicator.jServerRequest.SendRequest(RequestMethod.GET, null, "/v1/factory/laboratory/extra/" + laboratoryID(), onRequestComplete,
                    errorData => { _serverCommunicator.jDebug.LogError("Error skip waiting crystals: " + errorData.ErrorMessage); });
            }
        }

        private class SubCommunicatorProductData
        {
            private IServerCommunicator _serverCommunicator;

            public SubCommunicatorProductData(IServerCommunicator serverCommunicator)
            {
                _serverCommunicator = serverCommunicator;
            }

            /// <summary>
            /// Fetches the product catalogue through SendRequestHash, whose completion receives a
            /// hash along with the response text.
            /// </summary>
            public void LoadProducts(IProductsData productsData, Action<IErrorData> onRequestError, Action<IProductsData> callback = null)
            {
                RequestCompleteDelegateHash onRequestComplete =
                    (responseText, hash) =>
                    {
                        _serverCommunicator.jDebug.Log(responseText, true);
                        // The passed productsData is used only for its runtime type, and the
                        // captured variable then points at the deserialized object that the
                        // callback receives. If the result is not an IProductsData, neither the
                        // callback nor onRequestError is called.
                        productsData = _serverCommunicator.jStringSerializer.Deserialize(responseText, productsData.GetType()) as IProductsData;
                        if (productsData != null)
                        {
                            // The hash from the request is stored on the data before the callback
                            // sees it.
                            productsData.DataHash = hash;
                            callback?.Invoke(productsData);
                        }
                    };

                _serverCommunicator.jServerRequest.SendRequestHash(RequestMethod.GET, null, "/v1/game/product", onRequestComplete, onRequestError);
            }

            /// <summary>
            /// Buys count units of one product for the given city. The product id appears both in
            /// the path and in the "id" parameter, and the reply body is ignored.
            /// </summary>
            public void PurchaseProduct(Id<IUserCity> userCityId, Id<Product> productId, int count, Action<IErrorData> onRequestError, Action onSuccess = null)
            {
                RequestCompleteDelegate onRequestComplete = responseText =>
                {
                    onSuccess?.Invoke();
                };

                Dictionary<string, string> header = new Dictionary<string, string>
                {
                    {"city-id", userCityId.Value.ToString()},
                };

                Dictionary<string, string> parameters = new Dictionary<string, string>
                {
                    {"id", productId.Value.ToString()},
                    {"amount", count.ToString()},
                };

                _serverCommunicator.jServerRequest.SendRequest(RequestMethod.PUT, parameters, $"/v1/purchase/product/{productId.Value}", onRequestComplete, onRequestError, header);
            }

            public void PurchaseProducts(Id<IUserCity> userCityId, Dictionary<Id<Product>, int> products, Action<IErrorData> onRequestError, Action onSuccess = null)
            {
                RequestCompleteDelegate onRequestComplete = responseText =>
                {
                    onSuccess?.Invoke();
                };

                // Builds the JSON object by hand, one "id":amount pair per entry. For {5→2, 7→1}
                // the loop gives {"5":2,"7":1, and the trailing comma is cut below. For an empty
                // dictionary the length check leaves "{", so the result is "{}".
                string json = "{";
                foreach (KeyValuePair<Id<Product>, int> pair in products)
                {
                    json += $"\"{pair.Key.Value}\":{pair.Value},";
                }

                if (json.Length > 1)
                {
                    json = json.Remove(json.Length - 1);
                }
                json += "}";

                Dictionary<string, string> header = new Dictionary<string, string>
                {
                    {"city-id", userCityId.Value.ToString()},
                };

                // The whole JSON text is sent as the value of one "products" parameter.
                Dictionary<string, string> parameters = new Dictionary<string, string>
                {
                    {"products", json},
                };

                _serverCommunicator.jServerRequest.SendRequest(RequestMethod.POST, parameters, "/v1/purchase/product", onRequestComplete, onRequestError, header);
            }
        }

        /// <summary>
        /// Both social calls post to the same player-gift endpoint and differ by the "type" value:
        /// 4 for a gift and 5 for a help request. Success means the reply text does not contain
        /// "Error", and that check is case-sensitive.
        /// </summary>
        private class SubCommunicatorSocial
        {
            private readonly IServerCommunicator _serverCommunicator;

            public SubCommunicatorSocial(IServerCommunicator serverCommunicator)
            {
                _serverCommunicator = serverCommunicator;
            }

            /// <summary>
            /// Sends no city-id header, unlike AskForHelp.
            /// </summary>
            public void SendGift(SocialNetworkName socialType, string friendId, string socialUserName, Action<bool> onSuccess, Action<IErrorData> onRequestError)
            {
                RequestCompleteDelegate onRequestComplete = responseText =>
                {
                    _serverCommunicator.jDebug.Log("Send Gift result: " + responseText, true);
                    onSuccess?.Invoke(!responseText.Contains("Error"));
                };


                var parameters = new Dictionary<string, string>
                {
                    { "type_social", GetSocialName(socialType)},
                    { "type", 4.ToString()},
                    { "friend_social_id", friendId },
                    { "name", socialUserName },
                };

                _serverCommunicator.jDebug.Log("Send Gift: " + parameters, false);
                _serverCommunicator.jServerRequest.SendRequest(RequestMethod.POST, parameters, "/v1/user/player-gift", onRequestComplete, onRequestError);
            }

            /// <summary>
            /// Asks a friend for count units of a product for the given city. The city id goes in
            /// the header, and the product and amount go as parameters.
            /// </summary>
            public void AskForHelp(Id<IUserCity> cityId, SocialNetworkName socialType, string friendId, string socialUserName, Id<Product> productId, int count, Action<bool> onSuccess, Action<IErrorData> onRequestError)
            {
                RequestCompleteDelegate onRequestComplete = responseText =>
                {
                    _serverCommunicator.jDebug.Log("Ask for help result: " + responseText, true);
                    onSuccess?.Invoke(!responseText.Contains("Error"));
                };

                Dictionary<string, string> header = new Dictionary<string, string>
                {
                    {"city-id", cityId.Value + string.Empty},
                };

                var parameters = new Dictionary<string, string>
                {
                    { "type_social", GetSocialName(socialType)},
                    { "type", 5.ToString()},
                    { "product_id", productId.Value.ToString() },
                    { "amount", count.ToString()},
                    { "friend_social_id", friendId },
                    { "name", socialUserName },
                };

                _serverCommunicator.jDebug.Log("Ask for help : " + parameters, false);
                _serverCommunicator.jServerRequest.SendRequest(RequestMethod.POST, parameters, "/v1/user/player-gift", onRequestComplete, onRequestError, header);
            }
        }

        private class SubCommunicatorUserCityData
        {
            private readonly IServerCommunicator _serverCommunicator;

            public SubCommunicatorUserCityData(IServerCommunicator serverCommunicator)
            {
                _serverCommunicator = serverCommunicator;
            }



            /// <summary>
            /// Looks up the cities of several friends in one GET. The ids are joined with commas,
            /// so ["11","22"] becomes "11,22".
            /// </summary>
            public void GetFriendCitiesList(List<string> friendSocialIDsList, string socialType, Action<List<FriendCity>> callback, Action<IErrorData> onRequestError = null)
            {
                RequestCompleteDelegate onRequestComplete = responseText =>
                {
                    _serverCommunicator.jDebug.Log("Friend city answer: " + responseText, Color.cyan);
                    List<FriendCity> result =
                        _serverCommunicator.jStringSerializer.Deserialize(responseText, typeof(List<FriendCity>)) as List<FriendCity>;
                    // The callback gets whatever the serializer returns, which is null if the
                    // reply is not a List<FriendCity>.
                    callback?.Invoke(result);
                };

                string friendCityIDsDistilledList = string.Join(",", friendSocialIDsList.ToArray());
                var parameters = new Dictionary<string, string> { { "social_ids", friendCityIDsDistilledList }, { "type", socialType } };

                _serverCommunicator.jDebug.Log("GetFriendCity: /v1/user/social-friends" + parameters, true);
                _serverCommunicator.jServerRequest.SendRequest(RequestMethod.GET, parameters, "/v1/user/social-friends", onRequestComplete, onRequestError);
            }

            /// <summary>
            /// Uses the same endpoint as the list version with a single id, and hands back the
            /// first city of the reply, or null when the list is empty.
            /// </summary>
            public void GetFriendCity(string friendSocialId, string socialType, Action<FriendCity> callback, Action<IErrorData> onRequestError = null)
            {
                RequestCompleteDelegate onRequestComplete = responseText =>
                {
                    _serverCommunicator.jDebug.Log("Friend city answer: " + responseText, Color.cyan);
                    List<FriendCity> result = _serverCommunicator.jStringSerializer.Deserialize(responseText, typeof(List<FriendCity>)) as List<FriendCity>;
                    callback?.Invoke(result.Count > 0 ? result[0] : null);
                };

                var parameters = new Dictionary<string, string> { { "social_ids", friendSocialId }, { "type", socialType } };

                _serverCommunicator.jDebug.Log("GetFriendCity: /v1/user/social-friends" + parameters, true);
                _serverCommunicator.jServerRequest.SendRequest(RequestMethod.GET, parameters, "/v1/user/social-friends", onRequestComplete, onRequestError);
            }

            /// <summary>
            /// Renames a city and reports only a bool: true for any completed response whatever its
            /// text, and false for any error, whose details are dropped.
            /// </summary>
            public void RenameCity(string cityName, Id<IUserCity> cityId, Action<bool> callback)
            {
                RequestCompleteDelegate onRequestComplete = responseText =>
                {
                    _serverCommunicator.jDebug.Log("Rename city answer: " + responseText, true);
                    callback?.Invoke(true);
                };

                var parameters = new Dictionary<string, string> { { "name", cityName } };

                _serverCommunicator.jDebug.Log("RenameCity: /v1/user/city/" + cityId.Value, true);
                _serverCommunicator.jServerRequest.SendRequest(
                    RequestMethod.PUT, parameters, $"/v1/user/city/{cityId.Value}", onRequestComplete, data =>
                    {
                        callback?.Invoke(false);
                    });
            }
        }

        /// <summary>
        /// The values are numbered explicitly from 1, so their integers stay fixed even if the
        /// members are reordered.
        /// </summary>
        public enum DrillRewardType
        {
            RewardSoft = 1,
            RewardHard = 2,
            RewardCrystal = 3,
            RewardCrystalsNano = 4
        }
    }
}
