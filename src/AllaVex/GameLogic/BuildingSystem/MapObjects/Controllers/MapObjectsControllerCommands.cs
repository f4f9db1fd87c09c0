/*
 * Holds building unlock balance data read from JSON: a building type id, a level and a list of
 * unlock conditions. InitData passes server balance data to each condition. GetUserUnlockBuilding
 * then builds a per-user unlock record through the injection binder. It needs Binder to be
 * injected, so it only works on an instance that went through injection. JsonBuildingCountObj maps
 * a building id and a player level range to a count.
 */
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;

namespace AllaVex.GameLogic.BuildingSystem.MapObjects.DevelompentBranches
{
	using AllaVex.GameLogic.Quests;
	using Newtonsoft.Json;
	using strange.extensions.injector.api;
	
	
	public class JsonBuildingCountObj
	{
		[JsonProperty("building_id")]
		public Id<IMapObjectType> buildingId;
		[JsonProperty("player_level_min")]
		public int PlayerLevelMin;
		[JsonProperty("player_level_max")]
		public int PlayerLevelMax;
		[JsonProperty("count")]
		public int Count;
	}
	
	public class BuildingUnlockData : IBuildingUnlockData
	{
		public BuildingUnlockData()
		{
		}
		
		#region  [  JSON DATA  ]

		[JsonProperty("building_id")]
		public Id<IMapObjectType> BuildingId{ get; set; }

		[JsonProperty("building_level")]
		public int Level{ get; set; }

		[JsonProperty("unlock_conditions")]
		public List<ICondition> UnlockConditions { get; set; }

		/// <summary>
		/// Returns at once when the JSON held no conditions. Otherwise it calls
		/// InitServerBalanceData on each condition in list order.
		/// </summary>
		public void InitData()
		{
			if(UnlockConditions == null)
				return;
			
			foreach (var unlockCondition in UnlockConditions)
			{
				unlockCondition.InitServerBalanceData();
			}
		}
		#endregion
		
		#region  [   INJECT   ]

		[Inject]
		public IInjectionBinder Binder { get; set; }
		#endregion

		
		#region  [   BUILDING UNLOCK DATA ]

		public IUserUnlockBuilding GetUserUnlockBuilding()
		{
			// Whether a fresh instance or a shared one comes back depends on how
			// IUserUnlockBuilding is bound.
			var userUnlockData = Binder.GetInstance<IUserUnlockBuilding>();
			userUnlockData.BuildingId = this.BuildingId;
			userUnlockData.Level = this.Level;
			// The record keeps a back reference to this balance object.
			userUnlockData.BuildingUnlockBalanceData = this;
			// This assigns the same list reference, so condition objects changed through the user
			// record are also changed here.
			userUnlockData.UnlockConditionStates = this.UnlockConditions;
			// Every record produced here starts locked, whatever state the conditions are in.
			userUnlockData.IsUnlocked = false;
			return userUnlockData;
		}
		#endregion
	}
	
}
