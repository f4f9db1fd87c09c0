using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api
{
	/// <summary>
	/// A block of ground (one map cell) that the map holds as a map object: nothing can be built on it.
	/// </summary>
	public interface IGroundBlock : IMapObject
	{
	}
}
