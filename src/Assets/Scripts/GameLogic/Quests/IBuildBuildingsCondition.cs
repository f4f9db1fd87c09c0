namespace AllaVex.GameLogic.Quests
{
    using System;
    using BuildingSystem.MapObjects.Models.api;

    public interface IBuildBuildingsCondition : ICondition, ICloneable
    {
        Id_IMapObjectType BuildingId { get; set; }
        int Amout { get; set; }
    }
}
