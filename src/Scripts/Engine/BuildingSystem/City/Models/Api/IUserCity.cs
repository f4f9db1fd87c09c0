/*
 * A player's city: name, statistics, taxes, happiness, population, energy, a list of city maps and
 * a GlobalCityMap. Lookup helpers work across them, counting or finding map objects by type enum,
 * type Id or map Id, and optionally within one business sector.
 */
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Impl;
using AllaVex.GameLogic.BuildingSystem.GlobalCityMap.Models;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;

namespace AllaVex.GameLogic.BuildingSystem.City.Models.Api
{
	public interface IUserCity
	{
		string CityName { get; set; }
		CityStatistics CityStatistics { get; set; }
		CityTaxes CityTaxes { get; set; }
		int Happiness { get; set; }
		ICityPopulation CityPopulation { get; set; }
		IEnergyData CityEnergy { get; set; }
		List<ICityMap> CityMaps { get; set; }
		IGlobalCityMap GlobalCityMap { get; set; }
		Id<IUserCity> Id { get; set; }
		/// <summary>
		/// Despite its name, this returns the ICityMap for the given sector, not an
		/// IBusinessSector.
		/// </summary>
		ICityMap GetBusinessSectorById(Id<IBusinessSector> id);
		int GetMapObjectsCountInCity(Id<IMapObjectType> objectType);
		IMapObject GetMapObjectInCityByID(Id<IMapObject> mapObjectID);
		/// <summary>
		/// These overloads search either by the MapObjectintTypes enum or by the object type Id.
		/// The last one limits the search to one business sector.
		/// </summary>
		IMapObject GetMapObjectInCityByType(MapObjectintTypes mapObjectType);
		IMapObject GetMapObjectInCityByType(Id<IMapObjectType> objectTypeID);
		List<IMapObject> GetMapObjectsInCityByType(MapObjectintTypes mapObjectType);
		IMapObject GetMapObjectInCityByType(MapObjectintTypes mapObjectType, Id<IBusinessSector> businessSectorID);
	}
}
