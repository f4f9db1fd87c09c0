/*
 * Balance entry for unlocking one building type at one level. It holds the conditions to meet and
 * an InitData step, and GetUserUnlockBuilding returns the matching per-user unlock record.
 */
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.Quests;
using System.Collections.Generic;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.DevelompentBranches
{
	public interface IBuildingUnlockData
	{
		 Id<IMapObjectType> BuildingId { get; set; }
		 int Level { get; set;}

		 List<ICondition> UnlockConditions {get;set;}


		  void InitData();
		  IUserUnlockBuilding GetUserUnlockBuilding();
	}
}
