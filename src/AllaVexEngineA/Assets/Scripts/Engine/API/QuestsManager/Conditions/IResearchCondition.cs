/*
 * Declares a quest condition holding one settable integer, ReserchesCount.
 */
#region using

using AllaVex.GameLogic.Quests;

#endregion

public interface IResearchCondition : ICondition
{
    /// <summary>
    /// Количество исследованных
    /// </summary>
    int ReserchesCount
    {
        get;
        set;
    }
}
