namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api
{
	/// <summary>
	/// Казино: постройка на глобальной карте города (MapObjectintTypes.Casino).
	/// </summary>
	public interface ICasinoBuilding : IMapBuilding
	{
	}
}
