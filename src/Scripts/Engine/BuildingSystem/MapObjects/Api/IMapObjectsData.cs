/*
 * Balance catalog of map object definitions. It looks them up by type Id and level, by
 * MapObjectintTypes or by business sector, and has presence and availability checks for a type and
 * level.
 */
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.StartApplicationSequence.Models.api;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Api
{
	public interface IMapObjectsData : IGameBalanceData
	{
		List<IMapObject> MapObjects { get; set; }

		bool IsPresentBuildingIdAndLevel(Id<IMapObjectType> buildingId, int levelId);
		IMapObject GetByBuildingIdAndLevel(Id<IMapObjectType> buildingId, int levelId);

		IMapObject GetByBuildingType(MapObjectintTypes buildingType);

		bool IsAvailableForBuildingIdAndLevel(Id<IMapObjectType> idIMapObjectType, int level);

		List<IMapObject> GetAllMapObjectsForSector(Id<IBusinessSector> sectorId);
	}
}
