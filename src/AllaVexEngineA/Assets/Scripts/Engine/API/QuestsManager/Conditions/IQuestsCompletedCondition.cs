#region using

using AllaVex.GameLogic.Quests;

#endregion

/// <summary>
/// Holds the target count only; the interface has no progress member.
/// </summary>
public interface IQuestsCompletedCondition : ICondition
{
    /// <summary>
    /// Количество уже выполненых квестов.
    /// </summary>
    int CountOfCompletedQuests
    {
        get;
        set;
    }
}
