/*
 * Condition naming a map-object type identifier together with a covered building type and a
 * covered building amount, all settable.
 */
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
namespace AllaVex.GameLogic.Quests
{
    using BuildingSystem.MapObjects.Models.api;
    using System;

    public interface ICoverBuildingsWithAreaOfEffectCondition : ICondition, ICloneable
    {
        Id<IMapObjectType> BuildingTypeId { get; set; }
        MapObjectintTypes CoveredBuildingType { get; set; }
        int CoveredBuildingAmount { get; set; }
    }
}
