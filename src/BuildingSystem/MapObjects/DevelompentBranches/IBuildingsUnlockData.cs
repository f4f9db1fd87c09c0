/*
 * Balance data that lists building unlock entries under the building_opened_data JSON key. It
 * looks up one entry by building type and level, and also keeps a map from building type to an
 * unlock level.
 */
using AllaVex.GameLogic.StartApplicationSequence.Models.api;
using Newtonsoft.Json;
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;


namespace AllaVex.GameLogic.BuildingSystem.MapObjects.DevelompentBranches
{
	public interface IBuildingsUnlockData : IGameBalanceData
	{
		 [JsonProperty("building_opened_data")]
		List<IBuildingUnlockData> BuildingUnlockDataList {get;set;}


		IBuildingUnlockData GetUnlockData(Id<IMapObjectType> objectType, int level);
		Dictionary<Id<IMapObjectType>, int> UnlockLevels {get;set;}

	}
}
