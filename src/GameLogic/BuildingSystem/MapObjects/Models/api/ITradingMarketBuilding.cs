namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api
{
	/// <summary>
	/// Торговый рынок (MapObjectintTypes.TradingMarket).
	/// </summary>
	public interface ITradingMarketBuilding : IMapBuilding
	{
	}
}
