/*
 * Declares the StrangeIoC signals for factory produce slots. Some are keyed by ids (the map
 * object, or the map object plus a slot), others carry the IProduceSlot object itself.
 * SignalFactorySlotUnlocked has no payload.
 */
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers.Factories
{
	using global::Assets.LanraRa.Utilities;
	using MapObjects.Models.api.Factories;
	using strange.extensions.signal.impl;
	using MapObjects.Api;
	

	/// <summary>
	/// The payload is two ids: the factory's map object id, then the id of the slot being shipped.
	/// </summary>
	public class FactoryShipSlotSignal : Signal<Id<IMapObject> ,Id<IProduceSlot>>{ }
	public class SignalFactorySlotUnlocked : Signal { }
	public class SignalFactoryProduceSlotStarted : Signal<Id<IMapObject>>{}
	public class SignalFactoryProduceSlotFinished : Signal<Id<IMapObject>> { }
	/// <summary>
	/// Unlike the start and finish signals, this one carries the slot object itself along with the
	/// owning map object's id.
	/// </summary>
	public class ProductReadySignal : Signal<IProduceSlot, Id<IMapObject>>{}
	public class CollectProductFromSlotSignal : Signal<IProduceSlot> { }
	public class RemoveProductSlotSignal : Signal<IProduceSlot> { }
	public class CollectProductAboveBuildingStartSignal : Signal<IProduceSlot> { }

	public class CollectProductAboveBuildingCompleteSignal : Signal<IProduceSlot> { } 
}
