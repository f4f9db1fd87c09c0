/*
 * Assembles the player's full building unlock list from saved progress and balance data. Init
 * merges three sources keyed by building id and level. Saved partial entries come first, then
 * saved available entries not already present (flagged unlocked), then a fresh entry from
 * GetUserUnlockBuilding for each balance entry still absent. Init is then called on every entry,
 * and IsBuildingUnlock answers from the merged list.
 */
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using Newtonsoft.Json;
using strange.extensions.injector.api;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.DevelompentBranches
{
    public class UserUnlockBuilings : IUserUnlockBuildings
    {
        public UserUnlockBuilings()
        {
            UserUnlockBuildingsList = new List<IUserUnlockBuilding>();
        }

        /// <summary>
        /// Buildings saved as fully available; Init flags each one it adds as unlocked.
        /// </summary>
        [JsonProperty("available")] private List<IUserUnlockBuilding> _userAvaliableBuildings = new List<IUserUnlockBuilding>();

        /// <summary>
        /// Buildings saved with partial progress; these take precedence over both other sources.
        /// </summary>
        [JsonProperty("part_available")] private List<IUserUnlockBuilding> _userPartAvaliableBuildings = new List<IUserUnlockBuilding>();

        public List<IUserUnlockBuilding> UserUnlockBuildingsList { get; set; }

        public bool IsBuildingUnlock(Id<IMapObjectType> objectId, int level)
        {
            IUserUnlockBuilding building = UserUnlockBuildingsList.Find(curr => (Id<IMapObjectType>)curr.BuildingId == (Id<IMapObjectType>)objectId && curr.Level == level);
            // A building and level with no entry counts as locked.
            return building != null && building.IsUnlocked;
        }

        [Inject]
        public IBuildingsUnlockData BuildingsUnlockData { get; set; }

        [Inject]
        public IDebug Debug { get; set; }

        public void Init()
        {
            // The list is rebuilt from scratch, so a repeated Init does not duplicate entries from
            // the JSON lists.
            UserUnlockBuildingsList = new List<IUserUnlockBuilding>();
            UserUnlockBuildingsList.AddRange(_userPartAvaliableBuildings);

            foreach (IUserUnlockBuilding userAvaliableBuilding in _userAvaliableBuildings)
            {
                IUserUnlockBuilding tmpBuilding = UserUnlockBuildingsList.Find(
                    curr => (Id<IMapObjectType>)curr.BuildingId == (Id<IMapObjectType>)userAvaliableBuilding.BuildingId && curr.Level == userAvaliableBuilding.Level);
                if (tmpBuilding == null)
                {
                    userAvaliableBuilding.IsUnlocked = true;
                    UserUnlockBuildingsList.Add(userAvaliableBuilding);
                }
            }
            // Example: balance entries A/0 and A/1 plus a saved partial A/0 keep the saved A/0 and
            // add a new A/1. The injected balance list must be non-null here, or the foreach
            // throws.
            foreach (IBuildingUnlockData buildingUnlockData in BuildingsUnlockData.BuildingUnlockDataList)
            {
                IUserUnlockBuilding tmpBuilding = UserUnlockBuildingsList.Find(
                    curr => (Id<IMapObjectType>)curr.BuildingId == (Id<IMapObjectType>)buildingUnlockData.BuildingId && curr.Level == buildingUnlockData.Level);
                if (tmpBuilding == null)
                {
                    UserUnlockBuildingsList.Add(buildingUnlockData.GetUserUnlockBuilding());
                }
            }

            // Entries that are already unlocked return at once inside their own Init.
            foreach (IUserUnlockBuilding userUnlockBuilding in UserUnlockBuildingsList)
            {
                userUnlockBuilding.Init();
            }
        }
    }
}
