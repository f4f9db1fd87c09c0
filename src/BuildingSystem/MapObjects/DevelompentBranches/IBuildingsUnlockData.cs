using AllaVex.GameLogic.StartApplicationSequence.Models.api;
using Newtonsoft.Json;
using System.Collections.Generic;


namespace AllaVex.GameLogic.BuildingSystem.MapObjects.DevelompentBranches
{
	public interface IBuildingsUnlockData : IGameBalanceData
	{
		 [JsonProperty("building_opened_data")]
		List<IBuildingUnlockData> BuildingUnlockDataList {get;set;}


		IBuildingUnlockData GetUnlockData(Id_IMapObjectType objectType, int level);
		Dictionary<Id_IMapObjectType, int> UnlockLevels {get;set;}

	}
}
