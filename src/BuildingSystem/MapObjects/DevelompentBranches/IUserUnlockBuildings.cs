using System.Collections.Generic;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.DevelompentBranches
{
	public interface IUserUnlockBuildings
	{
		List<IUserUnlockBuilding>  UserUnlockBuildingsList {get;set;}

		bool IsBuildingUnlock(Id_IMapObjectType objectId, int level);
		void Init();
	}
}
