/*
 * Registry and factory for map objects. It keeps prototypes and level-aware pools for both models
 * and views, stored as lists of pairs keyed by map object type. Callers get an instance for a type
 * and level from GetMapObjectModel or GetMapObjectView and return it with the matching Push
 * method. The Add and Remove methods register or drop prototypes. It also answers upgrade
 * questions for a building: max level, whether it can upgrade and the upgrade price.
 */
using System;
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.Utilities.Pulls;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Api
{
	public interface IMapObjectsGenerator
	{
		bool IsInitialized { get; }
		
		List<KeyValuePair<Id<IMapObjectType>, MapObjectView>> ObjectViewsPrototypes { get; set; }
		List<KeyValuePair<Id<IMapObjectType>, IObjectPullWithLevel>> ObjectViewsPulls { get; set; }
		
		List<KeyValuePair<Id<IMapObjectType>, IMapObject>> ObjectModelsPrototypes { get; set; }
		List<KeyValuePair<Id<IMapObjectType>, IObjectPullWithLevel>> ObjectModelsPulls { get; set; }

		int GetMaxLevel(IMapBuilding building);
		bool IsCanUpgrade(IMapBuilding building);
		Price GetUpgradePrice(IMapBuilding building);
		
		IMapObject GetMapObjectModel(Id<IMapObjectType> ID, int level);
		void PushMapObjectModel(IMapObject mapObject);
		
		void AddObjectModel(IMapObject prototype);
		void RemoveObjectModel(IMapObject prototype);
		
		bool IsObjectLevelExists(Id<IMapObjectType> ID, int currentObjectlevel);
		
		MapObjectView GetMapObjectView(Id<IMapObjectType> ID, int level);
		/// <summary>
		/// Callback overload: the view is handed to callback instead of being returned.
		/// </summary>
		void GetMapObjectView(Id<IMapObjectType> ID, int level, Action<MapObjectView> callback);
		void PushMapObjectView(MapObjectView mapObject);
		
		void AddObjectView(MapObjectView prototype);
		void AddObjectView(MapObjectView prototype, int preinstantieated);
		
		void RemoveObjectView(MapObjectView prototype);
		
		void Clear();
	}
}
