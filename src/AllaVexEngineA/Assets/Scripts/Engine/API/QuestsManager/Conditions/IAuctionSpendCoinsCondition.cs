#region using

using AllaVex.GameLogic.Quests;

#endregion


/// <summary>
/// Internal, so it is visible only inside its own assembly, unlike most of the condition
/// interfaces.
/// </summary>
internal interface IAuctionSpendCoinsCondition : ICondition
{
    /// <summary>
    /// Количество монет которые нужно потратить на аукционе.
    /// </summary>
    int SpendCoinsCount
    {
        get;
        set;
    }
}
