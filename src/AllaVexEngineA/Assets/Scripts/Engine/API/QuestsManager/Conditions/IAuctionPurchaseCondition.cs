#region using

using AllaVex.GameLogic.Quests;

#endregion

public interface IAuctionPurchaseCondition : ICondition
{
    /// <summary>
    /// Количество товаров которые нужно купить на аукционе.
    /// </summary>
    int PurchasesCount
    {
        get;
        set;
    }
}
