using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.Happiness;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api
{
	/// <summary>
	/// Развлекательная постройка: производит счастье для покрытых ею построек (MapObjectintTypes.EntertainmentBuilding).
	/// </summary>
	public interface IEntertainmentBuilding : IMapBuilding, IBuildingProduceHappiness
	{
	}
}
