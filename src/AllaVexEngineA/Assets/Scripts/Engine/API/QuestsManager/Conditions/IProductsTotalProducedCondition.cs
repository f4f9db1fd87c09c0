#region using

using AllaVex.GameLogic.Quests;

#endregion

/// <summary>
/// There is no product type member here, unlike IProductsProducedCondition.
/// </summary>
public interface IProductsTotalProducedCondition : ICondition
{
    /// <summary>
    /// Требуемое количество продуктов.
    /// </summary>
    int CountProducedProducts
    {
        get;
        set;
    }
}
