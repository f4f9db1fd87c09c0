/*
 * Declares StrangeIoC signals for mine produce slots. The ship signal carries the mine's map
 * object id and the slot id. The unlock signal has no payload. The start and finish signals carry
 * only the map object id.
 */
using Assets.LanraRa.Utilities;
namespace Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Controllers
{
	using global::Assets.LanraRa.Utilities;
	using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
	using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Factories;
	using strange.extensions.signal.impl;

	public class SignalMineShipSlot : Signal<Id<IMapObject>, Id<IProduceSlot>>{ }
	public class SignalMineSlotUnlocked : Signal { }
	public class SignalOnMineProduceSlotStarted : Signal<Id<IMapObject>>{}
	public class SignalOnMineProduceSlotFinished : Signal<Id<IMapObject>> { }
}
