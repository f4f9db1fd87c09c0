/*
 * Turns game actions into server requests by two routes. Building, sector, factory, agricultural
 * and laboratory operations are forwarded to helper communicators held in fields, most of them
 * together with OnRequestError as the failure handler. The entertainment, repair, category,
 * terrain and trade methods build their requests directly on jServerRequest, passing an HTTP verb,
 * a path under /v1, a parameter dictionary and a completion delegate. Each such delegate logs the
 * raw response text, converts it by deserializing, parsing a number or comparing it with the
 * literal "false", and passes the result to the caller's callback. Map object ids are taken as
 * Func<string>, so callers supply a delegate that produces the id string rather than the string
 * itself.
 */
using System;
using System.Collections.Generic;
using Assets.LanraRa.ServerCommunication;
using Assets.LanraRa.ServerCommunication.Models;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.Serializers;
using Assets.Scripts.GameLogic.BuildingSystem.ProductCategory.Models.Api;
using Assets.Scripts.Engine.UI.Views.Trade.Items;
using Newtonsoft.Json;
using AllaVex.GameLogic.Auction;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.Crystals.Api;
using AllaVex.GameLogic.Crystals.Impl;

namespace AllaVex.GameLogic.ServerCommunication.Models.Api
{
public partial class ServerCommunicator : IServerCommunicator
{
    /// <summary>
    /// Forwards the three ids unchanged to the business sector helper. OnRequestError goes before
    /// the success callback, which receives the city id, the loaded map, the user id and the sector
    /// id.
    /// </summary>
    public void LoadBusinessSectroMap(Id<IUserCity> userCityId, Id<AllaVex.GameLogic.PlayerProfile.Models.Api.IPlayerProfile> userId, Id<AllaVex.GameLogic.BuildingSystem.City.Models.Api.IBusinessSector> businessSectorId, Action<Id<IUserCity>, AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api.ICityMap, Id<AllaVex.GameLogic.PlayerProfile.Models.Api.IPlayerProfile>, Id<AllaVex.GameLogic.BuildingSystem.City.Models.Api.IBusinessSector>> successCallback)
    {
        this._subCommunicatorBusinessSectorData.LoadBusinessSectroMap(userCityId, userId, businessSectorId, new Action<IErrorData>(this.OnRequestError), successCallback);
    }

    /// <summary>
    /// Forwards to the same helper as the map load. The callback gets a bool from that helper.
    /// </summary>
    public void UnlockSubSector(Id<IUserCity> userCityId, Id<AllaVex.GameLogic.BuildingSystem.MapObjects.Impl.ISubSector> subSectorId, Action<bool> successCallback)
    {
        this._subCommunicatorBusinessSectorData.UnlockSubSector(userCityId, subSectorId, new Action<IErrorData>(this.OnRequestError), successCallback);
    }

    /// <summary>
    /// The optional callback defaults to null and is forwarded as given, after OnRequestError.
    /// </summary>
    public void ChooseBusinessSector(AllaVex.GameLogic.BuildingSystem.City.Models.Api.IBusinessSector sector, Id<IUserCity> cityId, Action<AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api.ICityMap> callback = null)
    {
        this._subCommunicatorBusinessSectorData.ChooseBusinessSector(sector, cityId, new Action<IErrorData>(this.OnRequestError), callback);
    }


    /// <summary>
    /// The building base helper takes the success callback before the error handler, which is the
    /// reverse of the business sector helper's order, so keep that order when adding calls to it.
    /// </summary>
    public void LoadMapObjects(AllaVex.GameLogic.BuildingSystem.MapObjects.Api.IMapObjectsData data, Action<AllaVex.GameLogic.BuildingSystem.MapObjects.Api.IMapObjectsData> callback)
    {
        this._subCommunicatorBuildingBaseData.LoadMapObjects(data, callback, new Action<IErrorData>(this.OnRequestError));
    }

    /// <summary>
    /// Uses the hash variant of the request, whose completion delegate also receives a hash string;
    /// that hash is ignored here.
    /// </summary>
    public void LoadMapTilesAssetBundlesData(Action<CdnTileMapData.TileDataPattern> callback = null)
    {
        RequestCompleteDelegateHash action = (string responceText, string hashValue) =>
        {
            jDebug.Log(responceText, true);
            // The as-cast yields null when the deserialized object is not a TileDataPattern, and
            // that null is then passed to the callback.
            CdnTileMapData.TileDataPattern tileDataModel = jStringSerializer.Deserialize(responceText, typeof(CdnTileMapData.TileDataPattern)) as CdnTileMapData.TileDataPattern;
            if (callback != null)
            {
                callback(tileDataModel);
            }
        };
        // GET without parameters.
        jServerRequest.SendRequestHash(RequestMethod.GET, null, "/v1/game/terrain-bundle", action, new Action<IErrorData>(this.OnRequestError));
    }

    /// <summary>
    /// Unlike most forwarders, the build calls also hand the helper GameManager as their last
    /// argument.
    /// </summary>
    public void BuildMapObject(Id<AllaVex.GameLogic.BuildingSystem.City.Models.Api.IBusinessSector> businessSectorId, Id<IMapObjectType> type, Vector2F toVector2F, Action<Id<IMapObject>> onSuccess)
    {
        this._subCommunicatorBuildingBaseData.BuildMapObject(businessSectorId, type, toVector2F, onSuccess, new Action<IErrorData>(this.OnRequestError), this.GameManager);
    }

    /// <summary>
    /// Sends a whole list of positions in one call and reports a single CreateRoadResponse for all
    /// of them.
    /// </summary>
    public void BuildMapObjects(Id<AllaVex.GameLogic.BuildingSystem.City.Models.Api.IBusinessSector> businessSectorId, Id<IMapObjectType> type, List<Vector2F> toVector2F, Action<CreateRoadResponse> onSuccess)
    {
        this._subCommunicatorBuildingBaseData.BuildMapObjects(businessSectorId, type, toVector2F, onSuccess, new Action<IErrorData>(this.OnRequestError), this.GameManager);
    }

    /// <summary>
    /// This and the following building calls pass the map id delegate, any extra arguments, the
    /// success callback and then OnRequestError to the building base helper, in that order.
    /// </summary>
    public void VerifyBuildingFinished(Func<string> mapId, Action<BuildingBuildResponce> onSuccess)
    {
        this._subCommunicatorBuildingBaseData.VerifyBuildingFinished(mapId, onSuccess, new Action<IErrorData>(this.OnRequestError));
    }
    public void BuildingSkip(Func<string> GetMapId, Action onSuccess)
    {
        this._subCommunicatorBuildingBaseData.BuildingSkip(GetMapId, onSuccess, new Action<IErrorData>(this.OnRequestError));
    }

    public void UpgradeMapObject(Func<string> mapId, Action onSuccess)
    {
        this._subCommunicatorBuildingBaseData.UpgradeMapObject(mapId, onSuccess, new Action<IErrorData>(this.OnRequestError));
    }

    public void RefreshUpgradeProducts(Func<string> mapId, Action<List<IProductForUpgrade>> onSuccess)
    {
        this._subCommunicatorBuildingBaseData.RefreshUpgradeProducts(mapId, onSuccess, new Action<IErrorData>(this.OnRequestError));
    }

    public void PushUpgradeProduct(Func<string> mapId, Id<Product> productID, Action onSuccess)
    {
        this._subCommunicatorBuildingBaseData.PushUpgradeProduct(mapId, productID, onSuccess, new Action<IErrorData>(this.OnRequestError));
    }

    public void MoveMapObject(Func<string> mapId, Vector2F newPosition, Action<MoveMapObjectResponce> onSuccess)
    {
        this._subCommunicatorBuildingBaseData.MoveMapObject(mapId, newPosition, onSuccess, new Action<IErrorData>(this.OnRequestError));
    }

    /// <summary>
    /// The AoeLayout value and the isEnegry flag are passed through as they are; the helper method
    /// is named SwitchAoeLayout.
    /// </summary>
    public void SwitchAoeLayoutType(Func<string> mapId, AoeLayout aoeLayout, bool isEnegry, Action<MoveMapObjectResponce> onSuccsess)
    {
        this._subCommunicatorBuildingBaseData.SwitchAoeLayout(mapId, aoeLayout, isEnegry, onSuccsess, new Action<IErrorData>(this.OnRequestError));
    }

    /// <summary>
    /// Deletes several road objects in one call; this one passes jGameManager where the build calls
    /// pass GameManager.
    /// </summary>
    public void DeleteRoad(List<Id<IMapObject>> ids, Action<DeleteRoadResponse> onSuccess)
    {
        this._subCommunicatorBuildingBaseData.DeleteRoad(ids, onSuccess, new Action<IErrorData>(this.OnRequestError), jGameManager);
    }

    /// <summary>
    /// Builds its own POST with the map object id converted to a string. The response is only
    /// logged, and onServerConfirmedRepair runs for any response that reaches the completion
    /// delegate, whatever its content.
    /// </summary>
    public void RepairBuilding(Id<IMapObject> mapID, Action onServerConfirmedRepair)
    {
        RequestCompleteDelegate action = delegate (string responseText)
        {
            jDebug.Log(responseText, true);
            onServerConfirmedRepair();
        };

        jServerRequest.SendRequest(Assets.LanraRa.ServerCommunication.Models.RequestMethod.POST, new Dictionary<string, string>
        {
            {
                "id",
                mapID.Value.ToString()
            }
        }, "/v1/user/building-repair", action, new Action<IErrorData>(this.OnRequestError), null);
    }

    /// <summary>
    /// Factory calls go through the factory helper with OnRequestError last. StartProduceGood
    /// reports two ints to its callback.
    /// </summary>
    public void StartProduceGood(Func<string> mapObjectId, Id<IProduceSlot> produceSlotId, Id<Product> productId, Action<int, int> onSuccess)
    {
        this._subCommunicatorFactory.StartProduceGood(mapObjectId, produceSlotId, productId, onSuccess, new Action<IErrorData>(this.OnRequestError));
    }

    public void VerifyProduceGood(Func<string> produceSlotId, Action<int> onSuccess)
    {
        this._subCommunicatorFactory.VerifyProduceGood(produceSlotId, onSuccess, new Action<IErrorData>(this.OnRequestError));
    }

    public void ShipProductFromFactory(Func<string> id, Action<int> onSuccess)
    {
        this._subCommunicatorFactory.ShipProductFromFactory(id, onSuccess, new Action<IErrorData>(this.OnRequestError));
    }

    public void UnlockFactorySlot(Func<string> mapObjectId, Action <int> onSuccess)
    {
        this._subCommunicatorFactory.UnlockFactorySlot(mapObjectId, onSuccess, new Action<IErrorData>(this.OnRequestError));
    }

    /// <summary>
    /// Forwards to the helper's BoostPlantWithCrystal, passing the sector id, the map object id
    /// delegate, the slot id and the crystal color.
    /// </summary>
    public void BoostSlotWithCrystal(Id<AllaVex.GameLogic.BuildingSystem.City.Models.Api.IBusinessSector> businessSectorId, Func<string> mapObjectId, Id<IProduceSlot> produceSlotId, ECrystallColor crystaType, Action<ISlotPack> onSuccess)
    {
        this._subCommunicatorFactory.BoostPlantWithCrystal(businessSectorId, mapObjectId, produceSlotId, crystaType, onSuccess, new Action<IErrorData>(this.OnRequestError));
    }

    /// <summary>
    /// Both the map object id and the slot id arrive as delegates here, unlike StartProduceGood,
    /// which takes a typed slot id.
    /// </summary>
    public void SkipFactoryProduction(Id<IUserCity> cityId, Func<string> mapId, Func<string> slotId, Action<bool> onSuccess)
    {
        this._subCommunicatorFactory.SkipFactoryProduction(cityId, mapId, slotId, onSuccess, new Action<IErrorData>(this.OnRequestError));
    }

    /// <summary>
    /// Agricultural calls go through the agricultural helper, which receives the map object id
    /// delegate and the product or city id.
    /// </summary>
    public void StartGrowing(Func<string> mapObjectId, Id<AllaVex.GameLogic.BuildingSystem.Products.Models.Api.Product> productId, Action onSuccess)
    {
        this._subCommunicatorAgricultural.StartGrowing(mapObjectId, productId, onSuccess, new Action<IErrorData>(this.OnRequestError));
    }

    public void VerifyGrowing(Func<string> mapObjectId, Action<int> onSuccess)
    {
        this._subCommunicatorAgricultural.VerifyGrowing(mapObjectId, onSuccess, new Action<IErrorData>(this.OnRequestError));
    }

    public void Harvesting(Func<string> mapObjectId, Id<IUserCity> userId, Action<int> onSuccess)
    {
        this._subCommunicatorAgricultural.Harvesting(mapObjectId, userId, onSuccess, new Action<IErrorData>(this.OnRequestError));
    }

    public void SkipAgriculturalGrowing(Id<IUserCity> cityId, Func<string> mapId, Action<bool> onSuccess)
    {
        this._subCommunicatorAgricultural.SkipAgriculturalGrowing(cityId, mapId, onSuccess);
    }

    /// <summary>
    /// Reports an int from the helper to its callback after the fertilize request.
    /// </summary>
    public void FertilizeAgriculturalGrowing(Id<IUserCity> cityId, Func<string> mapId, Action<int> onSuccess)
    {
        this._subCommunicatorAgricultural.FertilizeAgriculturalGrowing(cityId, mapId, onSuccess, new Action<IErrorData>(this.OnRequestError));
    }

    /// <summary>
    /// The laboratory calls forward only the laboratory id delegate and the result callback to the
    /// laboratory helper.
    /// </summary>
    public void StartCrystalResearch(Func<string> laboratoryID, Action<IUserCrystalsResearchResultData> oFinished)
    {
        this._subCommunicatorLaboratory.StartCrystalResearch(laboratoryID, oFinished);
    }

    public void CollectCrystalsInLab(Func<string> laboratoryID, Action<IUserCrystalsCollectResultData> oFinished)
    {
        this._subCommunicatorLaboratory.CollectCrystalsInLab(laboratoryID, oFinished);
    }

    public void SkipResearchWaiting(Func<string> laboratoryID, Action onSkipConfirmed)
    {
        this._subCommunicatorLaboratory.SkipResearchWaiting(laboratoryID, onSkipConfirmed);
    }

    /// <summary>
    /// The response is read as a float. A positive value is passed to onFailed; zero, a negative
    /// number or text that float.TryParse can't read (leaving result at 0) calls onSucces. For
    /// example, "12.5" gives onFailed(12.5), while "0" or "ok" gives onSucces(). TryParse here uses
    /// the current culture's number format.
    /// </summary>
    public void CheckEntertainmentStatus(Func<string> mapObjectId, Action onSucces, Action<float> onFailed)
    {
        RequestCompleteDelegate action = delegate (string respoceText)
        {
            jDebug.Log(respoceText, true);
            float result;
            float.TryParse(respoceText, out result);
            if (result > 0f)
            {
                onFailed(result);
                return;
            }
            onSucces();
        };

        // This overload takes the path second and the parameter dictionary third, and receives the
        // map object id delegate as its last argument.
        jServerRequest.SendRequest(RequestMethod.GET, "/v1/user/entertainment/", null, action, new Action<IErrorData>(OnRequestError), null, mapObjectId);
    }

    /// <summary>
    /// Unlike CheckEntertainmentStatus, the id is placed in the parameter dictionary under "id",
    /// wrapped in a LazyParameter&lt;string&gt; around the delegate rather than as a ready string.
    /// </summary>
    public void StartEntertainmentCycle(Func<string> mapObjectId, Action onSuccess)
    {
        RequestCompleteDelegate action = delegate (string respoceText)
        {
            jDebug.Log(respoceText, true);
            onSuccess();
        };

        // The response text is not inspected: onSuccess runs for any response that reaches the
        // delegate.
        jServerRequest.SendRequest(RequestMethod.POST, "/v1/user/entertainment", new Dictionary<string, LazyParameter<string>>
        {
            {
                "id",
                new LazyParameter<string>(mapObjectId)
            }
        }, action, new Action<IErrorData>(OnRequestError), null, null);
    }

    /// <summary>
    /// Reads the "nano_gems" value from the response. A missing value gives 0; otherwise int.Parse
    /// is used, so "15" gives onSuccess(15), and a non-integer value throws FormatException inside
    /// the delegate.
    /// </summary>
    public void ShipEntertainmentAward(Id<IUserCity> userCityId, Func<string> mapObjectId, Action<int> onSuccess)
    {
        RequestCompleteDelegate action = (string responseText) =>
        {
            this.jDebug.Log(responseText, true);
            string responseValue = GetResponseValue(responseText, "nano_gems");
            onSuccess(responseValue == null ? 0 : int.Parse(responseValue));
        };

        // The city id goes in the dictionary after the error handler under "city-id", and the map
        // object id delegate goes last, as in CheckEntertainmentStatus.
        this.jServerRequest.SendRequest(RequestMethod.PUT, "/v1/user/entertainment/", null, action, new Action<IErrorData>(this.OnRequestError), new Dictionary<string, string>
        {
            {
                "city-id",
                userCityId.Value.ToString()
            }
        }, mapObjectId);
    }

    /// <summary>
    /// The response is deserialized into the runtime type of the passed instance, so
    /// productCategoryData must not be null: GetType is called on it when the response arrives. The
    /// lambda overwrites the captured parameter, and the callback receives the new object, not the
    /// one passed in.
    /// </summary>
    public void LoadProductCategoryData(IProductCategoryData productCategoryData, Action<IProductCategoryData> callback = null)
    {
        RequestCompleteDelegateHash action = (string responceText, string hashValue) =>
        {
            jDebug.Log(responceText, true);
            productCategoryData = (jStringSerializer.Deserialize(responceText, productCategoryData.GetType()) as IProductCategoryData);
            if (callback != null)
            {
                callback(productCategoryData);
            }
        };
        // Hash variant with GET and no parameters; the hash value is ignored in the delegate.
        jServerRequest.SendRequestHash(Assets.LanraRa.ServerCommunication.Models.RequestMethod.GET, null, "/v1/game/category", action, new Action<IErrorData>(this.OnRequestError));
    }

    /// <summary>
    /// The filter is sent as its underlying integer, so an enum member whose value is 2 is sent as
    /// "type"="2".
    /// </summary>
    public void LoadShopLots(ProductsFilterType filterType, Action<IShopLots> callback = null)
    {
        RequestCompleteDelegate action = delegate (string responceText)
        {
            jDebug.Log("LoadShopLots: response: " + responceText, true);
            // The injected IShopLots instance is used only to find its concrete type for
            // deserialization; the deserialized object then replaces it.
            IShopLots tradeLots = jInjectionBinder.GetInstance<IShopLots>();
            tradeLots = (jStringSerializer.Deserialize(responceText, tradeLots.GetType()) as IShopLots);
            if (callback != null)
            {
                callback(tradeLots);
            }
        };
        jDebug.Log("LoadShopLots request: /v1/trade/player-shop", true);
        jServerRequest.SendRequest(Assets.LanraRa.ServerCommunication.Models.RequestMethod.GET, new Dictionary<string, string>
        {
            {
                "type",
                ((int)filterType).ToString()
            }
        }, "/v1/trade/player-shop", action, new Action<IErrorData>(this.OnRequestError), null);
    }

    /// <summary>
    /// Success is true for any response except the exact text "false", so "False" or a quoted
    /// "\"false\"" would still report true.
    /// </summary>
    public void BuyoutLot(ILot lot, Action<bool> onSuccess = null)
    {
        RequestCompleteDelegate action = delegate (string responseText)
        {
            jDebug.Log("BuyoutLot: " + responseText, false);
            if (onSuccess != null)
            {
                onSuccess(responseText != "false");
            }
        };
        jDebug.Log("BuyoutLot: /v1/trade/player-shop/", false);
        // The lot id is sent twice, as the "lotID" parameter and as the last path segment; for lot
        // id 42 the path is "/v1/trade/player-shop/42".
        jServerRequest.SendRequest(Assets.LanraRa.ServerCommunication.Models.RequestMethod.PUT, new Dictionary<string, string>
        {
            {
                "lotID",
                lot.LotId.Value.ToString()
            }
        }, "/v1/trade/player-shop/" + lot.LotId.Value, action, new Action<IErrorData>(this.OnRequestError), null);
    }

    /// <summary>
    /// Posts the lot's city name, product id, amount, total price and slot number, each converted
    /// with ToString.
    /// </summary>
    public void CreateLot(ILot newLot, Action<ILot> onSuccess = null)
    {
        RequestCompleteDelegate action = delegate (string responseText)
        {
            jDebug.Log("CreateLot: " + responseText, true);
            // Deserializes the response into newLot's runtime type, but only LotId is copied back,
            // and the callback receives the caller's own newLot object, not the deserialized one.
            ILot createdLot = (ILot)this.jStringSerializer.Deserialize(responseText, newLot.GetType());
            newLot.LotId = createdLot.LotId;
            bool hasCallback = onSuccess != null;
            if (hasCallback)
            {
                onSuccess(newLot);
            }
        };
        jServerRequest.SendRequest(Assets.LanraRa.ServerCommunication.Models.RequestMethod.POST, new Dictionary<string, string>
        {
            {
                "city_name",
                newLot.OwnerCityName
            },
            {
                "product_id",
                newLot.ProductId.Value.ToString()
            },
            {
                "count",
                newLot.Amount.ToString()
            },
            {
                "total_price",
                newLot.CurrentPrice.ToString()
            },
            {
                "slot_number",
                newLot.SlotNumber.ToString()
            }
        }, "/v1/trade/player-market", action, new Action<IErrorData>(this.OnRequestError), null);
    }

    /// <summary>
    /// Quotes and backslashes are removed before parsing, so a JSON-quoted body "\"7\"" becomes 7.
    /// If parsing fails, tmp stays 0 and 0 is reported.
    /// </summary>
    public void CheckSelledProducts(Action<int> onSuccess = null)
    {
        RequestCompleteDelegate action = delegate (string responceText)
        {
            jDebug.Log("CheckSelledProducts: response: " + responceText, true);
            int tmp;
            int.TryParse(responceText.Replace("\"", string.Empty).Replace("\\", string.Empty), out tmp);
            if (onSuccess != null)
            {
                onSuccess(tmp);
            }
        };
        jDebug.Log("CheckSelledProducts request: /v1/trade/player-market/0", true);
        // The count is requested from the fixed path ending in "/0", without parameters.
        jServerRequest.SendRequest(Assets.LanraRa.ServerCommunication.Models.RequestMethod.GET, null, "/v1/trade/player-market/0", action, new Action<IErrorData>(this.OnRequestError), null);
    }

    /// <summary>
    /// Sends a GET with the lot id both as the "id" parameter and in the path, which ends with "?";
    /// lot id 42 gives "/v1/trade/player-shop/extra/42?". Any response other than the exact text
    /// "false" reports true.
    /// </summary>
    public void CloseLot(ILot lot, Action<bool> onSuccess = null)
    {
        jDebug.Log("Close Lot: " + lot.LotId, true);
        RequestCompleteDelegate action = delegate (string responseText)
        {
            jDebug.Log("Close Lot Result: " + responseText, true);
            if (onSuccess != null)
            {
                onSuccess(responseText != "false");
            }
        };
        jServerRequest.SendRequest(Assets.LanraRa.ServerCommunication.Models.RequestMethod.GET, new Dictionary<string, string>
        {
            {
                "id",
                lot.LotId.Value.ToString()
            }
        }, "/v1/trade/player-shop/extra/" + lot.LotId.Value + "?", action, new Action<IErrorData>(this.OnRequestError), null);
    }

    /// <summary>
    /// Same request as CloseLot plus the parameter "type"="1"; that parameter is the only
    /// difference between the two requests.
    /// </summary>
    public void CloseLotByAd(ILot lot, Action<bool> onSuccess = null)
    {
        jDebug.Log("Close Lot by ad: " + lot.LotId, true);
        RequestCompleteDelegate action = delegate (string responseText)
        {
            jDebug.Log("Close Lot by ad Result: " + responseText, true);
            if (onSuccess != null)
            {
                onSuccess(responseText != "false");
            }
        };
        jServerRequest.SendRequest(Assets.LanraRa.ServerCommunication.Models.RequestMethod.GET, new Dictionary<string, string>
        {
            {
                "id",
                lot.LotId.Value.ToString()
            },
            {
                "type",
                "1"
            }
        }, "/v1/trade/player-shop/extra/" + lot.LotId.Value + "?", action, new Action<IErrorData>(this.OnRequestError), null);
    }

    /// <summary>
    /// Takes a plain int id and uses the player-market extra path, for example
    /// "/v1/trade/player-market/extra/42?" for id 42.
    /// </summary>
    public void CollectLotCoins(int lotId, Action<ILot> onSuccess)
    {
        jDebug.Log("Coollect Lot: " + lotId, true);
        RequestCompleteDelegate action = delegate (string responseText)
        {
            jDebug.Log("Coollect Lot Result: " + responseText, true);
            // Deserializes against the ILot interface type instead of an instance's runtime type;
            // when the as-cast fails, null is passed to the callback.
            ILot closedShopLot = jStringSerializer.Deserialize(responseText, typeof(ILot)) as ILot;
            if (onSuccess != null)
            {
                onSuccess(closedShopLot);
            }
        };
        jServerRequest.SendRequest(Assets.LanraRa.ServerCommunication.Models.RequestMethod.GET, new Dictionary<string, string>
        {
            {
                "id",
                lotId.ToString()
            }
        }, "/v1/trade/player-market/extra/" + lotId + "?", action, new Action<IErrorData>(this.OnRequestError), null);
    }

    /// <summary>
    /// The result is deserialized against the IAuctionConfigData interface type, and the callback
    /// receives that new object.
    /// </summary>
    public void LoadAuctionConfigs(IAuctionConfigData auctionConfigData, Action<IAuctionConfigData> callback = null)
    {
        RequestCompleteDelegate action = delegate (string responceText)
        {
            jDebug.Log("LoadAuctionConfigs: " + responceText, true);
            IAuctionConfigData tradeConfigData = jStringSerializer.Deserialize(responceText, typeof(IAuctionConfigData)) as IAuctionConfigData;
            if (callback != null)
            {
                callback(tradeConfigData);
            }
        };
        jServerRequest.SendRequest(Assets.LanraRa.ServerCommunication.Models.RequestMethod.GET, null, "/v1/trade/trade-config", action, new Action<IErrorData>(this.OnRequestError), null);
    }

    /// <summary>
    /// Loads the player's market lots as a List&lt;ILot&gt;; a failed as-cast passes null to the
    /// callback.
    /// </summary>
    public void LoadUserTradeData(Action<List<ILot>> callback = null)
    {
        RequestCompleteDelegate action = delegate (string responseText)
        {
            jDebug.Log("Load User Trade Data: " + responseText, true);
            List<ILot> list = jStringSerializer.Deserialize(responseText, typeof(List<ILot>)) as List<ILot>;
            if (callback != null)
            {
                callback(list);
            }
        };
        jDebug.Log("Load User Trade Data: /v1/trade/player-market", true);
        jServerRequest.SendRequest(Assets.LanraRa.ServerCommunication.Models.RequestMethod.GET, null, "/v1/trade/player-market", action, new Action<IErrorData>(this.OnRequestError), null);
    }

    /// <summary>
    /// Sends a PUT whose path ends with the slot number, so slot 3 gives
    /// "/v1/trade/player-market/3"; the number is also sent as "slotNumber".
    /// </summary>
    public void AddNewTradeSlot(int slotNumber, Action<int, int, int> callback)
    {
        RequestCompleteDelegate action = delegate (string responseText)
        {
            this.jDebug.Log("Add New Trade Slot: " + responseText, true);
            // The body is parsed first by JsonConvert, and that result supplies the type for a
            // second parse that SerializationConverters does without converters. The second result
            // replaces the first.
            Dictionary<string, string> dictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(responseText);
            dictionary = (SerializationConverters.DeserializeObjectWithoutConverters(responseText, dictionary.GetType()) as Dictionary<string, string>);
            bool canReport = callback != null && dictionary != null;
            if (canReport)
            {
                // The values are read from the three keys in this order. For
                // {"spend_premium_coins":"5","current_premium_coins":"95","max_trade_slots":"4"}
                // the callback gets (5, 95, 4). A missing key throws KeyNotFoundException, and a
                // non-integer value throws FormatException.
                callback(int.Parse(dictionary["spend_premium_coins"]), int.Parse(dictionary["current_premium_coins"]), int.Parse(dictionary["max_trade_slots"]));
            }
        };
        jServerRequest.SendRequest(Assets.LanraRa.ServerCommunication.Models.RequestMethod.PUT, new Dictionary<string, string>
        {
            {
                "slotNumber",
                slotNumber.ToString()
            }
        }, "/v1/trade/player-market/" + slotNumber, action, new Action<IErrorData>(this.OnRequestError), null);
    }


}
}
