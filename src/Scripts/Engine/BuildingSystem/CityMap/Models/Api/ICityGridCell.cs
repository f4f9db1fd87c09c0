/*
 * One grid cell, holding a map object reference and its global position.
 */
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;

namespace AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api
{
	public interface ICityGridCell
    {
        IMapObject Value { get; set; }

        Assets.LanraRa.Utilities.Vector2F GlobalPosition { get; set; }
    }
}
