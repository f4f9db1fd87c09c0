/*
 * Tracks city happiness. The percentage itself lives on the player profile's city, and two lists
 * hold the buildings that produce or need happiness. Every change to TotalHappinessPercent records
 * the previous value and, outside friend mode, dispatches UpdatePopulationSatisfactionSignal with
 * this object. Listeners added in PostConstruct route building happiness changes, level ups and
 * power plant activation into that setter or into UpdateData, which also marks listed buildings as
 * connected. When the player reaches exactly the level that opens happiness, it requests happiness
 * info from the server and recomputes the percentage from the share of connected buildings.
 */
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
namespace AllaVex.GameLogic.BuildingSystem.Happiness
{
	using global::Assets.LanraRa.Utilities;
	using City.Models.Api;
	using MapObjects.Api;
	using MapObjects.Models.Happiness;
	using MapObjects.Models.api;
	using PlayerProfile.Models.Api;
	using ServerCommunication.Controllers;
	using ServerCommunication.Models.Api;
	using System.Collections.Generic;
	using UnityEngine;
	
	/// <inheritdoc/>
	public class HappinessData : IHappinessData
	{
		/// <summary>
		/// Both lists start empty, so Add and Remove calls never find them null.
		/// </summary>
		public HappinessData()
		{
			HappinessProducedBuildings = new List<IBuildingProduceHappiness>();
			HappinessNeededBuildings = new List<IBuildingNeedHappiness>();
		}


		#region [  INJECT  ]

		[Inject] 
		public IPlayerProfile jPlayerProfile { get; set; }
		
		
		[Inject]
		public GameLogic.GameManager.Models.api.IGameManager jGameManager { get; set; }

		
		[Inject]
		public IServerCommunicator jServerCommunicator { get; set; }
		
		
		[Inject] 
		public IUserLevelsData jUserLevelsData { get; set; }
		
		
		[Inject] 
		public UpdatePopulationSatisfactionSignal jUpdatePopulationSatisfactionSignal { get; set; }
		
		
		[Inject] 
		public SignalOnBuildingHappinessChanged jSignalOnBuildingHappinessChanged { get; set; }
		
		
		[Inject] 
		public SignalOnPowerPlantEnabled jSignalOnPowerPlantEnabled { get; set; }
		
		
		[Inject] 
		public UserLevelUpSignal jUserLevelUpSignal { get; set; }
		
		
		[Inject] 
		public TutorialAndHintsSystem.SoftTutorial.SignalLaunchSoftTutorial jSignalLaunchSoftTutorial { get; set; }


		#endregion
		
		
		#region [  PROPERTIES  ]
		
		public int TotalHappinessPercent
		{
			get { return jPlayerProfile.UserCity.Happiness;}
			set
			{
				// The old value is saved before it is overwritten, so PreviousHappinessPercent
				// always holds the value from just before the last setter call.
				PreviousHappinessPercent = jPlayerProfile.UserCity.Happiness;
				jPlayerProfile.UserCity.Happiness = value;
				
				// friend mode
				if (!jGameManager.IsFriendMode)
				{
					jUpdatePopulationSatisfactionSignal.Dispatch(this);
				}
			}
		}

		public int PreviousHappinessPercent { get; private set; }
		public List<IBuildingProduceHappiness> HappinessProducedBuildings { get; private set; }
		public List<IBuildingNeedHappiness> HappinessNeededBuildings { get; private set; }

		#endregion


		#region [   UPDATE DATA    ]

		/// <summary>
		/// This runs after injection, so the injected signals exist when the listeners are added.
		/// </summary>
		[PostConstruct]
		public void PostConstruct()
		{
			jSignalOnBuildingHappinessChanged.AddListener(UpdateHappiness);

			jUserLevelUpSignal.AddListener(OnUserLevelUp);
			
			// The plant argument is ignored. The data's connected building ids and percent go to
			// the list-based UpdateData overload.
			jSignalOnPowerPlantEnabled.AddListener((plant, data) => 
				{ 
					UpdateData(data.HappinessConnectedBuildings, data.HappinessPercent, clearSource: false); 
				});
		}


		private void OnUserLevelUp(LevelUpStructure levelUpStructure)
		{
			// The check is for equality, so only the level up that lands exactly on
			// LevelToOpenHappiness triggers the server request.
			if (jUserLevelsData.LevelToOpenHappiness == jPlayerProfile.CurrentLevelData.CurrentLevel)
			{
				jServerCommunicator.GetHappinessInfo(OnHappinessInfoArrived);
			}
		}

		private void OnHappinessInfoArrived(Dictionary<int, List<Id<IMapObject>>> hapinessInfo)
		{
			// The work uses the business sector with id 1.
			var town = jGameManager.CurrentUserCity.GetBusinessSectorById((Id<IBusinessSector>)1);

			//reset city and buildings happiness level for open mode
			jPlayerProfile.UserCity.Happiness = PreviousHappinessPercent = 0;
			int allBuildings = 0;
			foreach (var building in town.MapObjects)
			{
				if (building is IBuildingNeedHappiness)
				{
					(building as IBuildingNeedHappiness).IsHappinessConnected = false;
					// This goes through the setter, so a satisfaction signal is dispatched once
					// for each needing building (outside friend mode).
					TotalHappinessPercent = 0;
					allBuildings++;
				}
			}
			
			// With no server info, every needing building stays disconnected and the total stays
			// 0.
			if(hapinessInfo == null) 
				return;
			
			int bulidingNeedingHappines = 0;
			// Each listed id counts once toward the connected total, whichever producer it appears
			// under.
			foreach (var producerBuilding in hapinessInfo)
			{
				foreach (var buildingNeedingHappinessId in producerBuilding.Value)
				{
					// The cast expects each listed id to resolve to a building in the town that
					// implements IBuildingNeedHappiness.
					IBuildingNeedHappiness building = (IBuildingNeedHappiness)
						town.GetMapObjectById(buildingNeedingHappinessId);
					building.IsHappinessConnected = true;
					bulidingNeedingHappines++;
				}
			}
			
			// Example: 4 needing buildings with 3 connected gives 100/4f*3 = 75. With 3 needing
			// and 2 connected, 66.67 rounds to 67. With no needing buildings the result is 0,
			// which avoids dividing by zero.
			TotalHappinessPercent = allBuildings > 0
				? Mathf.RoundToInt(100 / (float)allBuildings * bulidingNeedingHappines)
				: 0;
		}
		

		/// <summary>
		/// Each object goes through AddBuildingWithHappiness, so objects that are neither kind are
		/// skipped.
		/// </summary>
		public void InitializeBuildingsWithHappiness(List<IMapObject> buildings)
		{
			foreach (var building in buildings)
			{
				AddBuildingWithHappiness(building);
			}
		}

		
		public void RemoveBuildingWithHappiness(IMapObject mapObject)
		{
			// A producer is removed only from the producer list. The early return stops it from
			// also being checked as a needing building.
			if(mapObject is IBuildingProduceHappiness)
			{
				HappinessProducedBuildings.Remove((IBuildingProduceHappiness)mapObject);
				return;
			}
			if (mapObject is IBuildingNeedHappiness)
			{
				HappinessNeededBuildings.Remove((IBuildingNeedHappiness)mapObject);
			}
		}

		public void AddBuildingWithHappiness(IMapObject mapObject)
		{
			// An object implementing both interfaces lands only in the producer list. List.Add
			// does not check for duplicates, so adding an object twice lists it twice.
			if (mapObject is IBuildingProduceHappiness)
			{
				HappinessProducedBuildings.Add((IBuildingProduceHappiness)mapObject);
			}
			else if (mapObject is IBuildingNeedHappiness)
			{
				HappinessNeededBuildings.Add((IBuildingNeedHappiness)mapObject);
			}
		}

		/// <summary>
		/// The object argument is ignored. Only the new percent is applied.
		/// </summary>
		private void UpdateHappiness(IMapObject obj, int happiness)
		{
			TotalHappinessPercent = happiness;
		}

		/// <summary>
		/// Sets the total first, which dispatches the signal, and only then marks the listed ids as
		/// connected. This overload never disconnects a building.
		/// </summary>
		public void UpdateData(List<Id<IMapObject>> connectedBuildings, int happiness, bool clearSource = true)
		{
			//connected buildings update
			TotalHappinessPercent = happiness;
			if(connectedBuildings != null)
			{
				for (int i = 0; i < connectedBuildings.Count; i++)
				{
					IBuildingNeedHappiness building = (IBuildingNeedHappiness)
						jGameManager.CurrentUserCity.GetMapObjectInCityByID(connectedBuildings[i]);
					building.IsHappinessConnected = true;
				}
			}
		}
		
		
		/// <summary>
		/// Connections are applied before disconnections, so an id present in both happiness lists
		/// ends up disconnected.
		/// </summary>
		public void UpdateData(IMapObject movedBuilding, bool isHappinessEnabled, List<Id<IMapObject>> connectedToHappinessBuildings, List<Id<IMapObject>> disconnectedFromHappinessBuildings,
			List<Id<IMapObject>> connectedToEnergyBuildings, List<Id<IMapObject>> disconnectedFromEnergyBuildingss, int happiness)
		{
			//connected buildings update
			TotalHappinessPercent = happiness;
			if(connectedToHappinessBuildings != null)
			{
				for (int i = 0; i < connectedToHappinessBuildings.Count; i++)
				{
					IBuildingNeedHappiness building = (IBuildingNeedHappiness)
						jGameManager.CurrentUserCity.GetMapObjectInCityByID(connectedToHappinessBuildings[i]);
					building.IsHappinessConnected = true;
				}
			}
			//disconnected buildings update
			if(disconnectedFromHappinessBuildings != null)
			{
				for (int i = 0; i < disconnectedFromHappinessBuildings.Count; i++)
				{
					IBuildingNeedHappiness building = (IBuildingNeedHappiness)
						jGameManager.CurrentUserCity.GetMapObjectInCityByID(disconnectedFromHappinessBuildings[i]);
					building.IsHappinessConnected = false;
				}
			}
		}
		
		#endregion
	}
}
