/*
 * Keeps the food supply buildings on the town map in step with the server. Load and reload
 * requests return a dictionary of supply infos, which is applied building by building. Push, claim
 * and video-fill requests each return the state of one building. That state is applied, then
 * announced through the action's own signal carrying the building, or null if none matched.
 * Repairing a map object of one particular type id triggers a full reload. Only pushing a product
 * is blocked while an earlier request is pending.
 */
using Newtonsoft.Json;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using strange.extensions.signal.impl;
using System;
using System.Linq.Expressions;
using UnityEngine;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.SupplyFood;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;

public class FoodSupplyService : IFoodSupplyService
{
    /// <summary>
    /// Ожидает выполнения последнего запроса на сервер
    /// </summary>
    private bool _waitForServerAnswer;

    [Inject] public SignalOnSupplyProductPushed jSignalOnSupplyProductPushed { get; set; }
    [Inject] public SignalOnSupplyRewardClaimed jSignalOnSupplyRewardClaimed { get; set; }
    [Inject] public SignalOnSupplyVideoFilled jSignalOnSupplyVideoFilled { get; set; }
    [Inject] public SignalOnBuildingRepaired jSignalOnBuildingRepaired { get; set; }
    [Inject] public IServerCommunicator  jServerCommunicator { get; set; }
    [Inject] public IGameManager jGameManager { get; set; }

    [PostConstruct]
    public void PostConstruct()
    {
        jSignalOnBuildingRepaired.AddListener(OnBuildingRepaired);
    }

    private void OnBuildingRepaired(Id<IMapObjectType> typeID, Id<IMapObject> arg2)
    {
        // Only this type id triggers a reload; other types and the second argument are ignored.
        if (typeID.Value == 139)
        {
            jServerCommunicator.ReLoadSupplyInfo(OnSupplyInfosLoaded);
        }
    }

    private void OnSupplyInfosLoaded(FoodSupplyInfosResponse response)
    {
        // A null response or a missing dictionary leaves every building unchanged; ids with no
        // supply building on the town map are skipped.
        if (response != null && response.SupplyInfos != null)
        {
            var cityMap = jGameManager.GetMap(BusinessSectorsTypes.Town.GetBusinessSectorId());
            foreach (var supplyInfo in response.SupplyInfos)
            {
                var mapBuilding = cityMap.GetMapObjectById(supplyInfo.Key) as ISupplyFoodMapBuilding;
                if (mapBuilding != null)
                {
                    mapBuilding.UpdateFoodSupplyInfo(supplyInfo.Value);
                }
            }
        }
    }

    /// <summary>
    /// Shared by the single-building actions; returns the building so the caller can put it in its
    /// signal, or null when the id is not a supply building on the town map.
    /// </summary>
    private ISupplyFoodMapBuilding OnSupplyInfoUpdated(Id<IMapObject> mapObjectID, FoodSupplyBuildingInfoResponse supplyFoodInfo)
    {
        var cityMap = jGameManager.GetMap(BusinessSectorsTypes.Town.GetBusinessSectorId());
        var mapBuilding = cityMap.GetMapObjectById(mapObjectID) as ISupplyFoodMapBuilding;
        if (mapBuilding != null)
        {
            mapBuilding.UpdateCoveredBuildings(supplyFoodInfo.CoveredBuildings);
            mapBuilding.UpdateFoodSupplyInfo(supplyFoodInfo.FoodSupplyInfo);

            return mapBuilding;
        }

        return null;
    }

    /// <summary>
    /// Applies the loaded infos before calling onFinish, so callers see updated buildings. onFinish
    /// has no null check, so an action must be passed; ReloadSupplyInfos works the same way through
    /// the reload request.
    /// </summary>
    public void LoadSupplyInfos(Action onFinish)
    {
        jServerCommunicator.LoadSupplyInfo(response => 
        {
            OnSupplyInfosLoaded(response);
            onFinish();
        });
    }

    public void ReloadSupplyInfos(Action onFinish)
    {
        jServerCommunicator.ReLoadSupplyInfo(response =>
        {
            OnSupplyInfosLoaded(response);
            onFinish();
        });
    }

    public void PushProduct(Id<ISupplyFoodSlotItem> currentSlotID, Id<IMapObject> mapObjectID)
    {
        // Drops the call while an earlier push is unanswered, so two quick taps send one request;
        // the flag is cleared only inside the server callback.
        if (_waitForServerAnswer)
        {
            return;
        }

        _waitForServerAnswer = true;
        jServerCommunicator.PushSupplyProduct(currentSlotID, mapObjectID, (newSupplyInfo) =>
        {
            var mapBuilding = OnSupplyInfoUpdated(mapObjectID, newSupplyInfo);
            jSignalOnSupplyProductPushed.Dispatch(mapBuilding);
            _waitForServerAnswer = false;
        }); 
    }
    
    public void ClaimSupplyReward(Id<IMapObject> mapObjectID)
    {
        jServerCommunicator.ClaimSupplyReward(mapObjectID, (newSupplyInfo) =>
        {
            var mapBuilding = OnSupplyInfoUpdated(mapObjectID, newSupplyInfo);
            jSignalOnSupplyRewardClaimed.Dispatch(mapBuilding);
        });
    }

    public void FillItemsByVideo(Id<IMapObject> mapObjectID)
    {
        jServerCommunicator.FillSupplyItemsByVideo(mapObjectID, (newSupplyInfo) => 
        {
            var mapBuilding = OnSupplyInfoUpdated(mapObjectID, newSupplyInfo);
            jSignalOnSupplyVideoFilled.Dispatch(mapBuilding);
        });
    }
}
