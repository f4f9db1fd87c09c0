/*
 * Per-user unlock state for one building type and level: an unlocked flag, the condition states
 * tracked for it and a link back to the IBuildingUnlockData balance entry, with Init as its setup
 * step.
 */
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.Quests;
using System.Collections.Generic;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.DevelompentBranches
{
	public interface IUserUnlockBuilding
	{
		 Id<IMapObjectType> BuildingId { get; set; }
		 int Level { get; set;}
         bool IsUnlocked { get; set;}
        
        List< ICondition> UnlockConditionStates{get;set;}

		IBuildingUnlockData BuildingUnlockBalanceData {get;set;}

		void Init();
	}
}
