/*
 * Declares StrangeIoC signals for agricultural fields and map touch input. They cover a field's
 * growing state change keyed by map object id, a selected producing item, and a product produced
 * and collected with the object, product id and an int. The rest are parameterless signals for
 * item drug start and end, manual swipe or zoom, and the map moving under a touch.
 */
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
namespace AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers.Agricultural
{
	using global::Assets.LanraRa.Utilities;
	using Models.impl.AgriculturalFields;
	using strange.extensions.signal.impl;

	public class OnChangeGrowingState : Signal<Id<IMapObject>, AgriculturalFieldState> { }
	public class AgriculturalPlantSelectedSignal : Signal<MapObjects.Models.api.Factories.IProducingItemData> { }
	public class OnProductProduceAndCollectSignal : Signal<Api.IMapObject, Id<Products.Models.Api.Product>, int> { }
	public class OnItemDrugStartedSignal : Signal { }
	public class OnItemDrugEndedSignal : Signal { }
	public class SignalOnManualSwipeOrZoom : Signal { }

	public class SignalOnMapMovedUnderTouch : Signal {}
}
