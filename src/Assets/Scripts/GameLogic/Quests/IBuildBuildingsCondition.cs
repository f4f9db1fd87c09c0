/*
 * Condition pairing a map-object type identifier with a settable amount.
 */
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
namespace AllaVex.GameLogic.Quests
{
    using System;
    using BuildingSystem.MapObjects.Models.api;

    public interface IBuildBuildingsCondition : ICondition, ICloneable
    {
        Id<IMapObjectType> BuildingId { get; set; }
        int Amout { get; set; }
    }
}
