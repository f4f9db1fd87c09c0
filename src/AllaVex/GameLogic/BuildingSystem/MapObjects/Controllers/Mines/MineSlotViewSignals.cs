namespace Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Controllers
{
	using global::Assets.LanraRa.Utilities;
	using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
	using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
	using strange.extensions.signal.impl;

	public class SignalMineShipSlot : Signal<Id_IMapObject, Id<IProduceSlot>>{ }
	public class SignalMineSlotUnlocked : Signal { }
	public class SignalOnMineProduceSlotStarted : Signal<Id_IMapObject>{}
	public class SignalOnMineProduceSlotFinished : Signal<Id_IMapObject> { }
}
