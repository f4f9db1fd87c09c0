/*
 * Condition holding the population count it targets.
 */
namespace AllaVex.GameLogic.Quests
{
    using System;

    public interface IPopulationAchivedCondition : ICondition, ICloneable
    {
        int PopulationCountToAchive { get; set; }
    }
}
