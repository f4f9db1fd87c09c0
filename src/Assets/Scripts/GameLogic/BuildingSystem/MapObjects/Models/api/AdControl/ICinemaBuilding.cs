using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;

namespace Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Models.api.AdControl
{
	/// <summary>
	/// Кинотеатр: постройка, в которой игрок смотрит рекламное видео за награду (MapObjectintTypes.Cinema).
	/// </summary>
	public interface ICinemaBuilding : IMapBuilding
	{
	}
}
