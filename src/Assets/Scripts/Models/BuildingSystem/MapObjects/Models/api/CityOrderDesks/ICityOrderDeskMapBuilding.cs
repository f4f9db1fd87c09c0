using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;

namespace Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.api.CityOrderDesks
{
	/// <summary>
	/// Городской стол заказов (MapObjectintTypes.CityOrderDesk).
	/// </summary>
	public interface ICityOrderDeskMapBuilding : IMapBuilding
	{
	}
}
