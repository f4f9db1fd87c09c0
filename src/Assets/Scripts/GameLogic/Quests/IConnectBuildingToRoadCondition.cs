namespace AllaVex.GameLogic.Quests
{
    using System;
    using BuildingSystem.MapObjects.Models.api;

    public interface IConnectBuildingToRoadCondition : ICondition, ICloneable
    {
        Id_IMapObjectType BuildingTypeId {get; set; }
    }
}
