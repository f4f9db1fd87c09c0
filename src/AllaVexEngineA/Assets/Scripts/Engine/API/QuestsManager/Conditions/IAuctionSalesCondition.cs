#region using

using AllaVex.GameLogic.Quests;

#endregion

public interface IAuctionSalesCondition : ICondition
{
    /// <summary>
    /// Количество товаров которые нужно продать на аукционе.
    /// </summary>
    int SalesCount
    {
        get;
        set;
    }
}
