namespace Assets.Scripts.GameLogic.BuildingSystem.ProductCategory.Models.Api
{
    /// <summary>
    /// Категория продуктов из баланса (v1/game/category).
    /// </summary>
    public interface IProductCategory
    {
    }
}
