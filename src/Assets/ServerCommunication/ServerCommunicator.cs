/*
 * Turns player actions on the city map into HTTP requests to the game server and hands decoded
 * replies back through callbacks. Each nested sub-communicator covers one area: placing, upgrading
 * and moving buildings and roads; loading and choosing business sectors and unlocking sub-sectors;
 * and running factory production and shipping. Every method follows the same flow: it builds a
 * parameter dictionary and sometimes a "city-id" header, then wraps the caller's success action in
 * a completion delegate that logs the raw text, deserializes it and invokes the callback. Failures
 * go straight to the caller's error action, except error 609 when shipping from a factory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.LanraRa.ServerCommunication.Models;
using Assets.LanraRa.Utilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AllaVex.GameLogic.BuildingSystem.City;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Impl;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.City.Models.Api;
using AllaVex.GameLogic.GameManager.Models;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using Object = UnityEngine.Object;

namespace AllaVex.GameLogic.ServerCommunication.Models.Api
{
	public partial class ServerCommunicator : IServerCommunicator
	{
		private partial class SubCommunicatorBuildingBaseData
		{
			/// <summary>
			/// Places one building by POSTing integer grid coordinates, the building type, the
			/// current user city and the business sector to "/v1/user/building". The city comes
			/// from gameManager.CurrentUserCity, so a current city must be set before the call.
			/// </summary>
			public void BuildMapObject(Id<IBusinessSector> businessSectorId, Id<IMapObjectType> type, Vector2F toVector2F, Action<Id<IMapObject>> onSuccess, Action<IErrorData> onRequestError, IGameManager gameManager)
			{
				// Every value is sent as a string, and x and y use intX and intY of the position.
				var buildParamsDictionary = new Dictionary<string, string>
				{
					{ "x", toVector2F.intX.ToString() },
					{ "y", toVector2F.intY.ToString() },
					{ "building_id", type.Value.ToString() },
					{ "city_id", gameManager.CurrentUserCity.Id.Value.ToString() },
					{ "business_sector_id", businessSectorId.Value.ToString() }
				};

				// The completion delegate runs only when the request succeeds; failures go to
				// onRequestError instead.
				RequestCompleteDelegate success = responceText =>
				{
					_serverCommunicator.jDebug.Log(responceText);
					// The reply body is treated as a bare integer id, so a reply of "57" gives Id
					// 57, and any other text makes int.Parse throw inside the callback.
					var resultId = new Id<IMapObject>(int.Parse(responceText));
					onSuccess(resultId);
				};
				
				_serverCommunicator.jServerRequest.SendRequest(RequestMethod.POST, buildParamsDictionary, "/v1/user/building", success, onRequestError);
			}

			/// <summary>
			/// Places a run of road tiles in one POST to "/v1/user/road" and returns the server's
			/// CreateRoadResponse. The city id is sent twice, as a "city-id" header and as a
			/// "city_id" body field.
			/// </summary>
			public void BuildMapObjects(Id<IBusinessSector> businessSectorId, Id<IMapObjectType> type, List<Vector2F> toVector2F, Action<CreateRoadResponse> onSuccess, Action<IErrorData> onRequestError, IGameManager gameManager)
			{
				var headerData = new Dictionary<string, string>
				{
					{ "city-id", gameManager.CurrentUserCity.Id.Value.ToString() }
				};

				// The whole coordinate list is serialized into one string so the server gets every
				// tile in a single "coordinates" field.
				var roadString = _serverCommunicator.jStringSerializer.Serialize(toVector2F);
				
				// Every ".0" substring is removed from the serialized list before sending, so a
				// coordinate written as 3.0 is sent as 3.
				var buildParamsDictionary = new Dictionary<string, string>
				{
					{ "city_id", gameManager.CurrentUserCity.Id.Value.ToString() },
					{ "business_sector_id", businessSectorId.Value.ToString() },
					{ "coordinates", roadString.Replace(".0", string.Empty) },
					{ "building_id", type.Value.ToString() }
				};

				RequestCompleteDelegate success = responceText =>
				{
					_serverCommunicator.jDebug.Log(responceText);
					var resultIds = (CreateRoadResponse)_serverCommunicator.jStringSerializer.Deserialize(responceText, typeof(CreateRoadResponse));
					onSuccess(resultIds);
				};

				// This overload takes a header dictionary after the error callback, which the
				// single-building request leaves out.
				_serverCommunicator.jServerRequest.SendRequest(RequestMethod.POST, buildParamsDictionary, "/v1/user/road", success, onRequestError, headerData);
			}

			/// <summary>
			/// Removes roads by id with a GET request that carries the id list as a parameter and
			/// the city as a "city-id" header.
			/// </summary>
			public void DeleteRoad(List<Id<IMapObject>> ids, Action<DeleteRoadResponse> onSuccess, Action<IErrorData> onRequestError, IGameManager gameManager)
			{
				var headerData = new Dictionary<string, string>
				{
					{ "city-id", gameManager.CurrentUserCity.Id.Value.ToString() }
				};

				// The ids are joined into a JSON-style array string, so ids 5 and 7 become
				// "[5,7]", and an empty list becomes "[]".
				var responcedRoadString = $"[{string.Join(",", ids.Select(id => id.Value.ToString()).ToArray())}]";
				var buildParamsDictionary = new Dictionary<string, string>
				{
					{ "ids", responcedRoadString }
				};
				
				RequestCompleteDelegate success = responceText =>
				{
					_serverCommunicator.jDebug.Log(responceText);
					var result = (DeleteRoadResponse)_serverCommunicator.jStringSerializer.Deserialize(responceText, typeof(DeleteRoadResponse));
					onSuccess(result);
				};

				// The fixed path suffix "extra/4" is part of the endpoint as written and does not
				// come from any argument.
				_serverCommunicator.jServerRequest.SendRequest(RequestMethod.GET, buildParamsDictionary, "/v1/user/road/extra/4", success, onRequestError, headerData);
			}

			/// <summary>
			/// Asks the server for a building's state and returns it as a BuildingBuildResponce.
			/// The map id is passed to the request layer as a delegate and is not read here.
			/// </summary>
			public void VerifyBuildingFinished(Func<string> mapId, Action<BuildingBuildResponce> onSuccess, Action<IErrorData> onRequestError)
			{
				RequestCompleteDelegate success = responceText =>
				{
					_serverCommunicator.jDebug.Log(responceText);
					var mbResponce = _serverCommunicator.jStringSerializer.Deserialize(responceText, typeof(BuildingBuildResponce)) as BuildingBuildResponce;
					onSuccess(mbResponce);
				};

				// This overload puts the path before the parameters; here the parameters and
				// headers are null and only the map id delegate identifies the building.
				_serverCommunicator.jServerRequest.SendRequest(RequestMethod.GET, $"/v1/user/building/", null, success, onRequestError, null, mapId);
			}

			/// <summary>
			/// Sends a "skip" action for a building as a PUT. The reply body is ignored and only
			/// the success signal is passed on.
			/// </summary>
			public void BuildingSkip(Func<string> GetMapId, Action onSuccess, Action<IErrorData> onRequestError)
			{
				// The id is wrapped from the GetMapId delegate itself, and the same delegate is
				// also given as the last argument of SendRequest.
				var buildParamsDictionary = new Dictionary<string, LazyParameter<string>>()
				{
					{ "action", new LazyParameter<string>("skip") },
					{ "id", new LazyParameter<string>(GetMapId) }
				};

				RequestCompleteDelegate success = responceText =>
				{
					onSuccess();
				};

				_serverCommunicator.jServerRequest.SendRequest(RequestMethod.PUT, $"/v1/user/building/", buildParamsDictionary, success, onRequestError, null, GetMapId);
			}

			/// <summary>
			/// Sends a "refresh" action for a building and returns the list of products the server
			/// offers for its upgrade.
			/// </summary>
			public void RefreshUpgradeProducts(Func<string> mapId, Action<List<IProductForUpgrade>> onSuccess, Action<IErrorData> onRequestError)
			{
				var buildParamsDictionary = new Dictionary<string, LazyParameter<string>>()
				{
					{ "action", new LazyParameter<string>("refresh") }
				};
				_serverCommunicator.jDebug.Log(buildParamsDictionary);
				RequestCompleteDelegate success = responceText =>
				{
					// The as-cast gives null rather than throwing when deserialization does not
					// produce a List<IProductForUpgrade>, so onSuccess can receive null.
					var upgradeProductsResponce = _serverCommunicator.jStringSerializer.Deserialize(responceText, typeof(List<IProductForUpgrade>)) as List<IProductForUpgrade>;
					_serverCommunicator.jDebug.Log(responceText);
					onSuccess(upgradeProductsResponce);
				};

				_serverCommunicator.jServerRequest.SendRequest(RequestMethod.PUT, $"/v1/user/building/", buildParamsDictionary, success, onRequestError, null, mapId);
			}

			/// <summary>
			/// Sends one product to a building's upgrade with action "upgrade_products"; the
			/// product id is fixed at call time while the building id stays a delegate.
			/// </summary>
			public void PushUpgradeProduct(Func<string> mapId, Id<Product> productID, Action onSuccess, Action<IErrorData> onRequestError)
			{
				var buildParamsDictionary = new Dictionary<string, LazyParameter<string>>()
				{
					{ "action", new LazyParameter<string>("upgrade_products") },
					{ "product_id", new LazyParameter<string>(productID.Value.ToString()) }
				};
				_serverCommunicator.jDebug.Log(buildParamsDictionary);
				
				_serverCommunicator.jServerRequest.SendRequest(RequestMethod.PUT, $"/v1/user/building/", buildParamsDictionary,
				responceText =>
				{
					_serverCommunicator.jDebug.Log(responceText);
					onSuccess();
				}, onRequestError, null, mapId);
			}

			/// <summary>
			/// Starts an upgrade of a map object by sending action "upgrade" with the object's id,
			/// wrapped from the same mapId delegate that addresses the request.
			/// </summary>
			public void UpgradeMapObject(Func<string> mapId, Action onSuccess, Action<IErrorData> onRequestError)
			{
				var buildParamsDictionary = new Dictionary<string, LazyParameter<string>>
				{
					{ "action", new LazyParameter<string>("upgrade") },
					{ "id", new LazyParameter<string>(mapId) }
				};
				
				_serverCommunicator.jDebug.Log(buildParamsDictionary);
				
				RequestCompleteDelegate success = responceText =>
				{
					_serverCommunicator.jDebug.Log(responceText);
					onSuccess();
				};

				_serverCommunicator.jServerRequest.SendRequest(RequestMethod.PUT, $"/v1/user/building/", buildParamsDictionary, success, onRequestError, null, mapId);
			}

			/// <summary>
			/// Moves a building by PUTting action "moving" with the new integer x and y, and
			/// returns the server's MoveMapObjectResponce.
			/// </summary>
			public void MoveMapObject(Func<string> mapId, Vector2F newPosition, Action<MoveMapObjectResponce> onSuccess, Action<IErrorData> onRequestError)
			{
				var dictionaryParams = new Dictionary<string, LazyParameter<string>>()
				{
					{ "action", new LazyParameter<string>("moving") },
					{ "x", new LazyParameter<string>(newPosition.intX.ToString()) },
					{ "y", new LazyParameter<string>(newPosition.intY.ToString()) }
				};

				RequestCompleteDelegate success = responseText =>
				{
					_serverCommunicator.jDebug.Log(responseText);
					var responce = _serverCommunicator.jStringSerializer.Deserialize(responseText, typeof(MoveMapObjectResponce)) as MoveMapObjectResponce;
					onSuccess(responce);
				};

				_serverCommunicator.jServerRequest.SendRequest(RequestMethod.PUT, $"/v1/user/building/", dictionaryParams, success, onRequestError, null, mapId);
			}

			/// <summary>
			/// Changes a building's area-of-effect layout; the enum is sent as its integer value in
			/// "type", and the reply is read as a MoveMapObjectResponce.
			/// </summary>
			public void SwitchAoeLayout(Func<string> mapId, AoeLayout aoeLayout, bool isEnegry, Action<MoveMapObjectResponce> onSuccsess, Action<IErrorData> onRequestError)
			{
				RequestCompleteDelegate success = responceText =>
				{
					_serverCommunicator.jDebug.Log(responceText);
					var responce = _serverCommunicator.jStringSerializer.Deserialize(responceText, typeof(MoveMapObjectResponce)) as MoveMapObjectResponce;
					onSuccsess(responce);
				};

				var dictionaryParams = new Dictionary<string, LazyParameter<string>>()
				{
					{ "type", new LazyParameter<string>(((int)aoeLayout).ToString()) }
				};

				// The isEnegry flag chooses the HTTP verb: true sends PUT and false sends POST, to
				// the same "/v1/user/player-building/" path.
				_serverCommunicator.jServerRequest.SendRequest(isEnegry ? RequestMethod.PUT : RequestMethod.POST, $"/v1/user/player-building/", dictionaryParams, success, onRequestError, null, mapId);
			}
		}

		/// <summary>
		/// Loads business sector data, sector maps and locked sub-sectors, and handles sector
		/// choice and unlocking, through the shared server communicator given to the constructor.
		/// </summary>
		private class SubCommunicatorBusinessSectorData
		{
			private readonly IServerCommunicator _serverCommunicator;

			private CityLockedSectors _cityLockedSectors;

			
			public SubCommunicatorBusinessSectorData(IServerCommunicator serverCommunicator)
			{
				_serverCommunicator = serverCommunicator;
			}

			/// <summary>
			/// Fetches "/v1/game/business" through the hash-aware request path, so the reply also
			/// carries a hash that is stored on the result.
			/// </summary>
			public void LoadBusinessSectors(IBusinessSectorsData businessData,
				Action<IErrorData> onRequestError, Action<IBusinessSectorsData> callback = null)
			{
				var successCallback = new RequestCompleteDelegateHash((responseText, hash) =>
				{
					_serverCommunicator.jDebug.Log(responseText);
					
					// The concrete type of the businessData passed in decides the type to
					// deserialize into; the local is then replaced by the new object, so the
					// caller's instance is not filled in.
					businessData = _serverCommunicator.jStringSerializer.Deserialize(responseText, businessData.GetType()) as IBusinessSectorsData;

					// When deserialization gives null, nothing is logged as a success and the
					// callback is not invoked.
					if (businessData != null)
					{
						businessData.DataHash = hash;
												
						_serverCommunicator.jDebug.LogSuccessServerCommunicatorRequest("business sectors data");

						callback?.Invoke(businessData);
					}
				});

				_serverCommunicator.jServerRequest.SendRequestHash(RequestMethod.GET, null, "/v1/game/business", successCallback, onRequestError);
			}

			/// <summary>
			/// Loads the map of one business sector for a given player; the sector and player ids
			/// go in the query string and are passed back unchanged with the decoded map.
			/// </summary>
			public void LoadBusinessSectroMap(Id<IUserCity> userCityId, Id<IPlayerProfile> userId, Id<IBusinessSector> businessSectorId, Action<IErrorData> onRequestError, Action<Id<IUserCity>, ICityMap, Id<IPlayerProfile>, Id<IBusinessSector>> successCallback)
			{
				var successor = new RequestCompleteDelegate(responseText =>
				{
					_serverCommunicator.jDebug.Log($"LoadBusinessSectorMap: {responseText}");
					var data = _serverCommunicator.jStringSerializer.Deserialize(responseText, typeof(ICityMap)) as ICityMap;
					successCallback(userCityId, data, userId, businessSectorId);
					
					_serverCommunicator.jDebug.LogSuccessServerCommunicatorRequest($"business sector {businessSectorId} map loaded");
				});

				// The sector's numeric value is sent as "type" and the player's as "player_id".
				_serverCommunicator.jServerRequest.SendRequest(RequestMethod.GET, null, $"/v1/user/map?type={businessSectorId.Value}&player_id={userId.Value}", successor, onRequestError);
			}

			/// <summary>
			/// Chooses a business sector for a city by POSTing the sector's type, with the city in
			/// the "city-id" header, and can return the resulting city map.
			/// </summary>
			public void ChooseBusinessSector(IBusinessSector sector, Id<IUserCity> userCityId, Action<IErrorData> onRequestError, Action<ICityMap> callback = null)
			{
				var success = new RequestCompleteDelegate(responseText =>
				{
					_serverCommunicator.jDebug.Log(responseText);
					
					// With no callback, the reply is only logged and never deserialized.
					if (callback != null)
					{
						// An ICityMap instance is taken from the injection binder only to learn
						// its concrete type for deserialization; the instance itself is then
						// discarded.
						var data = AllaVexGameContext.InjectionBinder.GetInstance<ICityMap>();

						var result = _serverCommunicator.jStringSerializer.Deserialize(responseText, data.GetType()) as ICityMap;
						callback(result);
					}
				});
				
				var headersDictionary = new Dictionary<string, string>
				{
					{ "city-id", userCityId.Value.ToString() }
				};

				var parametersDictionary = new Dictionary<string, string>
				{
					{ "section_type", sector.BusinessSectorType.Value.ToString() }
				};

				_serverCommunicator.jServerRequest.SendRequest(RequestMethod.POST, parametersDictionary, $"/v1/user/player-section", success, onRequestError, headersDictionary);
			}

			/// <summary>
			/// Gets the locked sub-sectors of a city, with the city id carried in the URL path.
			/// </summary>
			public void LoadSubSectors(Id<IUserCity> userCityId, Action<IErrorData> onRequestError, Action<CityLockedSectors> callback)
			{
				var successCallback = new RequestCompleteDelegate(responseText =>
				{
					_serverCommunicator.jDebug.Log($"LoadSubSectors IAsyncResult: {responseText}");

					var data = _serverCommunicator.jStringSerializer.Deserialize(responseText, typeof(CityLockedSectors)) as CityLockedSectors;
					callback(data);
				});

				_serverCommunicator.jServerRequest.SendRequest(RequestMethod.GET, null,	$"/v1/user/locked-sector/{userCityId.Value}", successCallback, onRequestError);
			}

			/// <summary>
			/// Unlocks one sub-sector with a PUT; its id is sent both in the path and as
			/// "sectorID", and the city goes in the "city-id" header.
			/// </summary>
			public void UnlockSubSector(Id<IUserCity> userCityId, Id<ISubSector> subSectorId, Action<IErrorData> onRequestError, Action<bool> callback)
			{
				var successCallback = new RequestCompleteDelegate(responseText =>
				{
					_serverCommunicator.jDebug.Log($"LoadSubSectors IAsyncResult: {responseText}");

					// TryParse leaves the flag false for any reply other than a boolean string, so
					// such a reply reports false instead of throwing.
					bool.TryParse(responseText, out var isSuccessfull);
					callback(isSuccessfull);
				});

				var headersDictionary = new Dictionary<string, string>
				{
					{ "city-id", userCityId.Value.ToString() }
				};

				var parametersDictionary = new Dictionary<string, string>
				{
					{ "sectorID", subSectorId.Value.ToString() }
				};

				_serverCommunicator.jServerRequest.SendRequest(RequestMethod.PUT, parametersDictionary, $"/v1/user/locked-sector/{subSectorId.Value}", successCallback, onRequestError, headersDictionary);
			}
		}

		private partial class SubCommunicatorFactory
		{
			private readonly IServerCommunicator _serverCommunicator;

			public SubCommunicatorFactory(IServerCommunicator serverCommunicator)
			{
				_serverCommunicator = serverCommunicator;
			}

			/// <summary>
			/// Starts production of a product in a factory slot and reports back the production id
			/// and the time left.
			/// </summary>
			public void StartProduceGood(Func<string> mapObjectId, Id<IProduceSlot> produceSlotId, Id<Product> productId, Action<int, int> onSuccess, Action<IErrorData> onRequestError)
			{
				var responceAction = new RequestCompleteDelegate(responseText =>
				{
					_serverCommunicator.jDebug.Log($"StartProduceGood response: {responseText}");
					// The first parse is used only to learn the dictionary's runtime type; the
					// second deserialization, without converters, gives the values that are
					// actually used.
					var resultObj = JsonConvert.DeserializeObject<Dictionary<string, string>>(responseText);
					resultObj = SerializationConverters.DeserializeObjectWithoutConverters(responseText, resultObj.GetType()) as Dictionary<string, string>;

					if (resultObj != null)
					{
						// A reply such as {"id":"12","time_left":"30"} calls onSuccess(12, 30); a
						// missing key or a non-integer value throws inside the callback.
						onSuccess?.Invoke(int.Parse(resultObj["id"]), int.Parse(resultObj["time_left"]));
					}
				});

				var postDictionary = new Dictionary<string, LazyParameter<string>>()
				{{
					"building_id", new LazyParameter<string>(mapObjectId) },
					{ "slot_id",new LazyParameter<string>(produceSlotId.Value.ToString()) },
					{ "product_id", new LazyParameter<string>(productId.Value.ToString()) }
				};

				_serverCommunicator.jServerRequest.SendRequest(RequestMethod.POST, $"/v1/factory/production", postDictionary, responceAction, onRequestError);
			}

			/// <summary>
			/// Polls a production slot for its remaining time, sending the slot id delegate as the
			/// "id" parameter.
			/// </summary>
			public void VerifyProduceGood(Func<string> produceSlotId, Action<int> onSuccess, Action<IErrorData> onRequestError)
			{
				var responceAction = new RequestCompleteDelegate(responseText =>
				{
					_serverCommunicator.jDebug.Log($"VerifyProduceGood response: {responseText}");

					var responce = JsonConvert.DeserializeObject<Dictionary<string, string>>(responseText);
					responce = SerializationConverters.DeserializeObjectWithoutConverters(responseText, responce.GetType()) as Dictionary<string, string>;

					if (onSuccess != null && responce != null)
					{
						// The callback receives only "time_left", parsed as an integer; it is
						// skipped when no callback is given or the parse gives null.
						onSuccess(int.Parse(responce["time_left"]));
					}
				});

				var postDictionary = new Dictionary<string, LazyParameter<string>>()
				{
					{ "id", new LazyParameter<string>(produceSlotId) }
				};

				_serverCommunicator.jServerRequest.SendRequest(RequestMethod.GET, $"/v1/factory/production", postDictionary, responceAction, onRequestError);
			}

			/// <summary>
			/// Ships a finished packet out of the factory warehouse and reports the nano gems in
			/// the reply, or 0 when the reply holds no "nano_gems" value.
			/// </summary>
			public void ShipProductFromFactory(Func<string> packetID, Action<int> onSuccess, Action<IErrorData> onRequestError)
			{
				var responceAction = new RequestCompleteDelegate(responseText =>
				{
					_serverCommunicator.jDebug.Log($"ShipProductFromFactory response: {responseText}");

					// The value is parsed as an int, kept in a double and cast back, so a reply of
					// "nano_gems": "15" gives onSuccess(15).
					double nanoGems = 0;
					var nanoGemsStr = GetResponseValue(responseText, "nano_gems");
					if (nanoGemsStr != null)
					{
						nanoGems = int.Parse(nanoGemsStr);
					}
					onSuccess((int)nanoGems);
				});

				// The error handler is wrapped so that one server error code is filtered out
				// before it reaches the caller.
				_serverCommunicator.jServerRequest.SendRequest(RequestMethod.PUT, $"/v1/factory/warehouse/", null, responceAction, new Action<IErrorData>(data =>
				{
					// On error type 609 neither callback runs, so the caller gets no success and
					// no error signal for that request.
					if (data.ErrorType == 609)
					{
						//Responce with 609 code , accepted as a normal case, no events needed

					}
					else
					{
						onRequestError(data);
					}
				}), null, packetID);
			}

		}
	}
}
