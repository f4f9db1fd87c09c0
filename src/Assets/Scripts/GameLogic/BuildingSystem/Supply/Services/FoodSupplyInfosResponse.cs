/*
 * Server answer with supply info for many buildings, keyed by map object id; FoodSupplyService
 * looks up each key on the town map and updates the building it finds.
 */
using Newtonsoft.Json;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.SupplyFood;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using strange.extensions.signal.impl;
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;

public class FoodSupplyInfosResponse
{
    [JsonProperty("supply_infos")]
    public Dictionary<Id<IMapObject>, ISupplyFoodInfo> SupplyInfos { get; set; }
}
