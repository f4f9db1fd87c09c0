/*
 * Server answer for a single supply building after an action on it; FoodSupplyService hands its
 * covered buildings and new supply info to the matching map building.
 */
using Newtonsoft.Json;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.SupplyFood;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using strange.extensions.signal.impl;
using System.Collections.Generic;

public class FoodSupplyBuildingInfoResponse
{
    [JsonProperty("cover_buildings")]
    public List<CoveredBuildingInfo> CoveredBuildings { get; set; }

    [JsonProperty("food_supply_info")]
    public ISupplyFoodInfo FoodSupplyInfo { get; set; }
}
