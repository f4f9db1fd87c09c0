namespace AllaVex.GameLogic.Quests
{
    using System;
    using BuildingSystem.MapObjects.Models.api;

    public interface IBuildingBuildCondition : ICondition, ICloneable
    {
        Id_IMapObjectType BuildingTypeId {get; set; }
    }
}
