/*
 * Condition holding both the free spin count needed to complete and the current free spin count.
 */
namespace AllaVex.GameLogic.Quests
{
    using System;

    public interface IUseCasinoFreeSpinCondition : ICondition, ICloneable
    {
        int FreeSpinCountToComplete { get; set; }
        int FreeSpinCount { get; set; }
    }
}
