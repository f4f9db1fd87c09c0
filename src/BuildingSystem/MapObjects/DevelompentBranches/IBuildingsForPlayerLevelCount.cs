using AllaVex.GameLogic.StartApplicationSequence.Models.api;
using System.Collections.Generic;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.DevelompentBranches
{
	public interface IBuildingsForPlayerLevelCount : IGameBalanceData
	{
		Dictionary<Id_IMapObjectType, Dictionary<int, int>> BuildingsMinLevel { get;}
		List<JsonBuildingCountObj> JsonBuildingCountObjs {get;set;}

		int GetBuildingCountForPlayerLevel(int playerLevel, Id_IMapObjectType buildingObjectType);
		int GetNextAvailableBuildingPlayerLevel(int currentCount, Id_IMapObjectType buildingObjectType);
	}
}
