namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api
{
	/// <summary>
	/// Бургерная: постройка на глобальной карте города (MapObjectintTypes.Burger).
	/// </summary>
	public interface IBurgerBuilding : IMapBuilding
	{
	}
}
