namespace AllaVex.GameLogic.BuildingSystem.Products.Models.Api
{
    /// <summary>
    /// Где игрок может получить продукт; числа - ключи таблицы "const" баланса продуктов (ProductSourceTable).
    /// </summary>
    public enum GoToType
    {
        Cinema = 1,
        FarmOrderDesk = 2,
        HeavyIndustryOrderDesk = 3,
        CityOrderDesk = 4,
        TradingShop = 5
    }
}
