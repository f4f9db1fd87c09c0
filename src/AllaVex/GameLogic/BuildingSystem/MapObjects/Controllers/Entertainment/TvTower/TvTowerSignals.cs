/*
 * Declares three StrangeIoC signals for entertainment buildings, each carrying the map object id
 * for production start, production end or money shipping.
 */
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers
{
	using strange.extensions.signal.impl;

	public class StartEntertainmentProductionSignal : Signal<Id<IMapObject>>{ }
	
	public class EndEntertainmentProductionSignal : Signal<Id<IMapObject>>{ }
	
	public class SignalEntertainmentBuildingNeedToShipMoney : Signal<Id<IMapObject>>{ }
}
