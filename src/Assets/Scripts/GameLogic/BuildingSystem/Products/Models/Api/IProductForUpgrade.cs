using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using Assets.LanraRa.Utilities;

/// <summary>
/// Продукт, нужный для улучшения постройки: какой, сколько, загружен ли уже.
/// </summary>
public interface IProductForUpgrade
{
    Id<Product> ProductID { get; set; }

    int ProductsCount { get; set; }

    bool IsLoaded { get; set; }
}
