namespace AllaVex.GameLogic.PlayerProfile.Models.Api
{
    /// <summary>
    /// Где игрок смотрит рекламное видео за награду; ключ словаря "watch_video" профиля игрока
    /// (сколько видео доступно для каждой панели).
    /// </summary>
    public enum AdTypePanel
    {
        FillOneOrder = 1,
        FillFoodSupply = 2,
        RefreshOrdersInMarket = 3,
        RemoveOrderInMarket = 4,
        RestaurantPlay = 5
    }
}
