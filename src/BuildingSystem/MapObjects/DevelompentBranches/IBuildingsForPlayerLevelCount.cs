/*
 * Balance contract that ties building counts to player level. BuildingsMinLevel is a read-only map
 * from building type to an int-to-int map, held next to the serialized JsonBuildingCountObjs
 * entries.
 */
using AllaVex.GameLogic.StartApplicationSequence.Models.api;
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.DevelompentBranches
{
	public interface IBuildingsForPlayerLevelCount : IGameBalanceData
	{
		Dictionary<Id<IMapObjectType>, Dictionary<int, int>> BuildingsMinLevel { get;}
		List<JsonBuildingCountObj> JsonBuildingCountObjs {get;set;}

		int GetBuildingCountForPlayerLevel(int playerLevel, Id<IMapObjectType> buildingObjectType);
		/// <summary>
		/// Takes the count the player already has and a building type, and returns an int player
		/// level for that type.
		/// </summary>
		int GetNextAvailableBuildingPlayerLevel(int currentCount, Id<IMapObjectType> buildingObjectType);
	}
}
