namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api
{
	/// <summary>
	/// Межгородская дорога на глобальной карте (MapObjectintTypes.IntercityRoad): locked until repaired
	/// with its ProductsToUnlock, which opens the way to the heavy sector.
	/// </summary>
	public interface IIntercityRoad : IMapBuilding
	{
	}
}
