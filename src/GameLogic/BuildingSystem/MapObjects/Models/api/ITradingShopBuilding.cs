namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api
{
	/// <summary>
	/// Торговая лавка (MapObjectintTypes.TradingShop).
	/// </summary>
	public interface ITradingShopBuilding : IMapBuilding
	{
	}
}
