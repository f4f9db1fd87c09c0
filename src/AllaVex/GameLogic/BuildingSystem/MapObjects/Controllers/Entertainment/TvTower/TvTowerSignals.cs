namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers
{
	using strange.extensions.signal.impl;

	public class StartEntertainmentProductionSignal : Signal<Id_IMapObject>{ }
	
	public class EndEntertainmentProductionSignal : Signal<Id_IMapObject>{ }
	
	public class SignalEntertainmentBuildingNeedToShipMoney : Signal<Id_IMapObject>{ }
}
