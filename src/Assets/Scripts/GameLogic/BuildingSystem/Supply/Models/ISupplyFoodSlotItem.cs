using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using Assets.LanraRa.Utilities;

/// <summary>
/// Слот продовольственного снабжения: какой продукт и сколько нужно загрузить, загружен ли он.
/// </summary>
public interface ISupplyFoodSlotItem
{
    Id<ISupplyFoodSlotItem> SlotID { get; set; }
    Id<Product> ProductID { get; set; }
    int ProductsCount { get; set; }
    bool IsLoaded { get; set; }
}
