#region using

using AllaVex.GameLogic.Quests;

#endregion

/// <summary>
/// Counts distinct products, unlike the single overall total in IProductsTotalProducedCondition.
/// </summary>
public interface IUniqueProductsAmountProducedCondition : ICondition
{
    /// <summary>
    /// Требуемое количество уникальных продуктов
    /// </summary>
    int UniqueProductsCountToAchieve
    {
        get;
        set;
    }
}
