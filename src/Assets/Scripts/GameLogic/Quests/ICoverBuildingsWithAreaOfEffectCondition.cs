namespace AllaVex.GameLogic.Quests
{
    using BuildingSystem.MapObjects.Models.api;
    using System;

    public interface ICoverBuildingsWithAreaOfEffectCondition : ICondition, ICloneable
    {
        Id_IMapObjectType BuildingTypeId { get; set; }
        MapObjectintTypes CoveredBuildingType { get; set; }
        int CoveredBuildingAmount { get; set; }
    }
}
