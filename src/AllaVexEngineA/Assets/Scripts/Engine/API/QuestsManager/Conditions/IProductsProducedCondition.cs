#region using

using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.Quests;

#endregion

/// <summary>
/// Targets one product type; IProductsTotalProducedCondition has no product type and counts a
/// single total.
/// </summary>
public interface IProductsProducedCondition : ICondition
{
    /// <summary>
    /// Тип продукта.
    /// </summary>
    Assets.LanraRa.Utilities.Id<Product> ProductType
    {
        get;
        set;
    }

    /// <summary>
    /// Требуемое количество продуктов.
    /// </summary>
    int Amount
    {
        get;
        set;
    }
}
