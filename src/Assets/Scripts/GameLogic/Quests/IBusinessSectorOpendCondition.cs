/*
 * Condition that adds a single business sector identifier to the base condition.
 */
namespace AllaVex.GameLogic.Quests
{
    using Assets.LanraRa.Utilities;
    using System;
    using BuildingSystem.City.Models.Api;

    public interface IBusinessSectorOpendCondition : ICondition, ICloneable
    {
        Id<IBusinessSector> BusinessSectorId { get; set; }
    }
}
