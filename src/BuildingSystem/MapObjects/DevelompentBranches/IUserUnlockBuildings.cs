/*
 * Holds a user's unlock records, answers whether a building type at a given level is unlocked, and
 * has an Init setup step.
 */
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.DevelompentBranches
{
	public interface IUserUnlockBuildings
	{
		List<IUserUnlockBuilding>  UserUnlockBuildingsList {get;set;}

		bool IsBuildingUnlock(Id<IMapObjectType> objectId, int level);
		void Init();
	}
}
