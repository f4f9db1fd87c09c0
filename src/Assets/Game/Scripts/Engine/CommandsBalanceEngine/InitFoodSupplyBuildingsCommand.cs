/*
 * A StrangeIoC command that finds every SupplyFood map object on the town sector's map and calls
 * Init on each one's FoodSupplyInfo. It never calls Retain, so the command is complete as soon as
 * Execute returns.
 */
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.SupplyFood;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using strange.extensions.command.impl;
using System.Collections.Generic;

public class InitFoodSupplyBuildingsCommand : Command
{
	public InitFoodSupplyBuildingsCommand()
	{
	}
	
	#region [   INJCECT   ]
	
	[Inject]
	public IDebug jDebug { get; set; }
	
	[Inject]
	public IServerCommunicator jServerCommunicator { get; set; }
	
	[Inject]
	public IFoodSupplyService jSupplyFoodInfo { get; set; }
	
	
	[Inject]
	public IGameManager jGameManager { get; set; }
	#endregion
	
	public override void Execute()
	{
		// Only the town sector's map is searched. Buildings in other sectors are not initialized
		// here.
		var cityMap = jGameManager.GetMap(BusinessSectorsTypes.Town.GetBusinessSectorId());
		List<IMapObject> foodSupplyBuildings = cityMap.FindAllMapObjects(MapObjectintTypes.SupplyFood); //cast to foodSupply
		// A null search result is treated as having no food supply buildings.
		if(foodSupplyBuildings != null)
		{
			foreach (var mapObject in foodSupplyBuildings)
			{
				// The cast expects every SupplyFood object to implement ISupplyFoodMapBuilding.
				// Any other type would throw InvalidCastException.
				var building = (ISupplyFoodMapBuilding)mapObject;
				building.FoodSupplyInfo.Init();
			}
		}
	}
}
