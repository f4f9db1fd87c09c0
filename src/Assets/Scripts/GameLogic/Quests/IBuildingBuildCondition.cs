/*
 * Condition that adds only a map-object type identifier to the base condition.
 */
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
namespace AllaVex.GameLogic.Quests
{
    using System;
    using BuildingSystem.MapObjects.Models.api;

    public interface IBuildingBuildCondition : ICondition, ICloneable
    {
        Id<IMapObjectType> BuildingTypeId {get; set; }
    }
}
