/*
 * Condition holding a target amount and a current count, both settable.
 */
namespace AllaVex.GameLogic.Quests
{
    using BuildingSystem.MapObjects.Models.api;
    using System;

    public interface IBuildBuildingByTypeCondition : ICondition, ICloneable
    {
        int Amout { get; set; }
        int CurrentCount { get; set; }
    }
}
