/*
 * One business-sector map of a city, with its objects, energy, size, locked sub-sectors and the
 * ICityGrid that places them by position. Objects are found by type, Id or position and placed
 * with MountObject or MountObjects. They are moved by Id, upgraded, and removed by Id, position or
 * reference. PreInitMap and InitMap are separate setup steps, and InitMap takes an optional
 * completion callback. ClearMap and ClearMapView are separate clear operations.
 */
using System;
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Impl;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;

namespace AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api
{
	public interface ICityMap
	{
		List<IMapObject> MapObjects { get; set; }
		IEnergyData EnergyData { get; set; }
		MapSize MapSize { get; set; }
		Id<IUserCity> UserCityId { get; set; }
		Id<IBusinessSector> BusinessSectorId { get; set; }
		CityLockedSectors SubSectors { get; set; }
		ICityGrid CityGrid { get; set; }
		Vector2F GetAverageBuildingsPosition();
		IMapObject FindMapObject(MapObjectintTypes type);
		List<IMapObject> FindAllMapObjects(MapObjectintTypes type);
		IMapObject GetMapObject(Vector2F position);
		IMapObject GetMapObject(Id<IMapObject> id);
		void InitMap(Action onInitCallback = null);
		void PreInitMap();
		/// <summary>
		/// Moves by Id and returns bool, while ICityGrid moves an object reference and IMapObject
		/// moves itself.
		/// </summary>
		bool MoveMapObject(Vector2F oldPosition, Vector2F newPosition, Id<IMapObject> mapObjectId);
		void MountObject(IMapObject mapObject, Vector2F toVector2F);
		void MountObjects(List<IMapObject> mapObject);
		void UpgradeObject(Id<IMapObject> mapId, bool withProducts = false);
		IMapObject GetMapObjectById(Id<IMapObject> mapId);
		IMapObject GetMapObjectByPosition(Vector2F position);
		int GetMapObjectsCountByType(MapObjectintTypes mapObjectType);
		void RemoveMapObjectById(Id<IMapObject> mapObject);
		void RemoveMapObjectOnCell(Vector2F position);
		void RemoveMapObject(IMapObject mapObject);
		/// <summary>
		/// Road deletion takes complete and cancel callbacks, unlike the other removal methods
		/// here.
		/// </summary>
		void DeleteRoad(List<Id<IMapObject>> road, Action complete, Action cancel);
		void ClearMap();
		void ClearMapView();
	}
}
