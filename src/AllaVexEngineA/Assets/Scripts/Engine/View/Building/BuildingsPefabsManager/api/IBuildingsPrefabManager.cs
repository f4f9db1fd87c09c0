/*
 * Exposes the loaded MapObjectView prefabs: the full list, one prefab per building type and level,
 * the prefabs of one business sector, and flags for overall and per-sector loading.
 */
#region using

using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;

#endregion

public interface IBuildingsPrefabManager
{
    List<MapObjectView> BuildingsPrefabs
    {
        get;
    }

    MapObjectView GetPrefab(Id<IMapObjectType> type, int level);

    List<MapObjectView> GetPrefabs(Assets.LanraRa.Utilities.Id<IBusinessSector> sectorId);

    bool IsLoadedPrefabs
    {
        get;
    }

    bool IsSectorLoaded(Assets.LanraRa.Utilities.Id<IBusinessSector> sectorId);
}
