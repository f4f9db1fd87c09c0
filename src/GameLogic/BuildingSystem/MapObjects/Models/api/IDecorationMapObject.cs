namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api
{
	/// <summary>
	/// Декорация (MapObjectintTypes.Decoration).
	/// </summary>
	public interface IDecorationMapObject : IMapBuilding
	{
	}
}
