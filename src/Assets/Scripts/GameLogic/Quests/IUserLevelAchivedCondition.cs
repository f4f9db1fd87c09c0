/*
 * Condition holding the user level it targets.
 */
namespace AllaVex.GameLogic.Quests
{
    using System;

    public interface IUserLevelAchivedCondition : ICondition, ICloneable
    {
        int UserLevelToAchive { get; set; }
    }
}
