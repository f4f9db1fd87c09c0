using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.Quests;
using System.Collections.Generic;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.DevelompentBranches
{
	public interface IBuildingUnlockData
	{
		 Id_IMapObjectType BuildingId { get; set; }
		 int Level { get; set;}

		 List<ICondition> UnlockConditions {get;set;}


		  void InitData();
		  IUserUnlockBuilding GetUserUnlockBuilding();
	}
}
