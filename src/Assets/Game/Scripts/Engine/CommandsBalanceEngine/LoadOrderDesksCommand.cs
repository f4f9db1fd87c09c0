/*
 * Two StrangeIoC commands that load order desk data from the server asynchronously. Each calls
 * Retain before the request so the command stays alive until its callback runs, and the callback
 * ends with Release. Each callback stores the loaded object in the command's own property. The
 * city variant also runs Init on every order truck.
 */
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using strange.extensions.command.impl;
using AllaVex.GameLogic.CityOrderDesk;
using AllaVex.GameLogic.OrderDesk;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;

public class LoadCityOrderDeskCommand : Command
{
	public LoadCityOrderDeskCommand()
	{
	}
	
	#region  [  INJECT  ]

	[Inject]
	public IDebug jDebug { get; set; }
	
	
	[Inject]
	public IServerCommunicator jServerCommunicator  { get; set; }
	
	
	[Inject]
	public ICityOrderDesk jCityOrderDesk  { get; set; }
	
	
	[Inject]
	public IPlayerProfile jPlayerProfile { get; set; }
	
	#endregion
	
	
	public override void Execute()
	{
		// The retain log entry is written even when the level check below skips the request.
		jDebug.LogCommandRetrainRelease(nameof(LoadCityOrderDeskCommand), true);
		
		// At level 0 or below, no request is made and no Retain is called, so the command
		// completes at once.
		if (jPlayerProfile.CurrentLevelData.CurrentLevel > 0)
		{
			// Retain must come before the request, or the command could be released before
			// OnCityOrderDeskLoaded runs.
			Retain();
			jServerCommunicator.LoadCityOrderDesk( jCityOrderDesk, OnCityOrderDeskLoaded);
		}
	}


	void OnCityOrderDeskLoaded(ICityOrderDesk cityOrderDesk)
	{
		// This replaces only this command's auto-property value.
		jCityOrderDesk = cityOrderDesk;
		
		// A null desk or null truck collection skips initialization, but the command is still
		// released below.
		if (jCityOrderDesk != null && jCityOrderDesk.OrderTrucks != null)
		{
			foreach (var orderTruckKeyValuePair in jCityOrderDesk.OrderTrucks)
			{
				orderTruckKeyValuePair.Value.Init();
			}
		}

		jDebug.LogCommandRetrainRelease(nameof(LoadCityOrderDeskCommand),false);
		// Pairs with the Retain in Execute. Leaving it out would keep the command and any sequence
		// waiting on it from ever finishing.
		Release();
	}
}

public class LoadOrderDesksCommand : Command
{
	public LoadOrderDesksCommand()
	{
	}
	
	#region  [  INJECT  ]

	[Inject]
	public IDebug jDebug { get; set; }
	
	
	[Inject]
	public IServerCommunicator jServerCommunicator  { get; set; }
	
	
	[Inject]
	public IOrderDesks jOrderDesks  { get; set; }
	
	#endregion
	
	
	public override void Execute()
	{
		jDebug.LogCommandRetrainRelease(nameof(LoadOrderDesksCommand), true);
		// This command retains on every run, with no level check, unlike the city desk command.
		Retain();
		
		jServerCommunicator.LoadOrderDesks(jOrderDesks, OnOrderDesksLoaded);
	}


	void OnOrderDesksLoaded(IOrderDesks orderDesks)
	{
		// Only the command's own property is updated; no further setup is done on the loaded
		// desks.
		jOrderDesks = orderDesks;

		jDebug.LogCommandRetrainRelease(nameof(LoadOrderDesksCommand), false);
		// Release pairs with the Retain in Execute, so the command finishes only once the server
		// callback has arrived.
		Release();
	}
}
