#region using

using AllaVex.GameLogic.Quests;

#endregion

public interface IAuctionGetCoinsCondition : ICondition
{
    /// <summary>
    /// Количество монет которые нужно заработать на аукционе.
    /// </summary>
    int GetCoinsCount
    {
        get;
        set;
    }
}
