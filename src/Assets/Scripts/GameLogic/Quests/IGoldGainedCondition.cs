/*
 * Condition holding a settable gold target count.
 */
namespace AllaVex.GameLogic.Quests
{
    using System;

    public interface IGoldGainedCondition : ICondition, ICloneable
    {
        int CountGoldToAchieve { get; set; }
    }
}
