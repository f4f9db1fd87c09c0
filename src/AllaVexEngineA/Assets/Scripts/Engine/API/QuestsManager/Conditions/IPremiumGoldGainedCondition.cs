#region using

using AllaVex.GameLogic.Quests;

#endregion

/// <summary>
/// This is a total to reach, per the summary, not an amount to earn on top of the current one.
/// </summary>
public interface IPremiumGoldGainedCondition : ICondition
{
    /// <summary>
    /// Требуемое количество приемиум монет которое надо достигнуть.
    /// </summary>
    int CountPremiumGoldToAchieve
    {
        get;
        set;
    }
}
