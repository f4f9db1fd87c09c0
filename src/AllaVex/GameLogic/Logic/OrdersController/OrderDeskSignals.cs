/*
 * Declares the StrangeIoC signals that link the order desk, the city order desk, their trucks and
 * conveyor animation to the views and controllers. Most signals carry no payload or a single id.
 * Some carry the order slot or truck object, and a few carry a plain int or bool.
 */
namespace AllaVex.GameLogic.Orders
{
	using global::Assets.LanraRa.Utilities;
	using BuildingSystem.City.Models.Api;
	using strange.extensions.signal.impl;
	using AllaVex.GameLogic.OrderDesk;
	using AllaVex.GameLogic.CityOrderDesk;
	using Assets.Scripts.Engine.UI.Views.CityOrderDeskPanel;

	/// <summary>
	/// Both the sent and rejected signals carry the slot object together with the id of the
	/// business sector it belongs to.
	/// </summary>
	public class SignalOnSectorsOrderSended : Signal<IOrderSlot, Id<IBusinessSector>>{ }
	
	public class SignalOnOrderRejected : Signal<IOrderSlot, Id<IBusinessSector>>{ }
	
	/// <summary>
	/// These two carry only the slot id, so listeners must look the slot up themselves.
	/// </summary>
	public class SignalOnSkipOrderWaiting : Signal<Id<IOrderSlot>>{ }
	
	public class SignalOnOrderReady : Signal<Id<IOrderSlot>>{ }
	
	public class SignalUpdateOrder : Signal{}
	
	public class SignalOrderReadyStateUpdated : Signal<IOrderSlot>{}
	
	public class SignalOrdersLoadedFromServer  : Signal{ }
	
	/// <summary>
	/// The conveyor start signal carries a bool flag. The stop request and the end notification
	/// carry nothing.
	/// </summary>
	public class SignalOnConveerStartedMove : Signal<bool> { }
	public class SignalOnNeedToStopConveer : Signal { }
	public class SignalOnConveerEndedMove : Signal { }
	
	/// <summary>
	/// The int payload is passed on to listeners as is.
	/// </summary>
	public class SignalStartMoveConveer : Signal<int> { }
	
	public class SignalOnSectorsOrderDeskAttentionTap : Signal<Id<IBusinessSector>> { }
	
	public class SignalOnCityOrderDeskAttentionTap : Signal { }

	public class SignalShowCityOrderDeskView : Signal { }
	
	public class SignalOnOrderChoosed : Signal<Id<IOrderSlot>> { }
	
	public class SignalOnNeedToLaunchSendOrderAnimation : Signal<int> { }
	public class SignalOnSendOrderAnimationFinished : Signal { }

	public class OnOrdersBlockerLongTapStart : Signal { }
	public class OnOrdersBlockerLongTapEnd : Signal { }

	public class SignalOnCityOrdersLoadedSignal : Signal { }

	/// <summary>
	/// This is the one signal here that carries a UI view object, the clicked truck slot view,
	/// rather than model data.
	/// </summary>
	public class SignalOnCityOrderDeskItemClick : Signal<TruckSlotView> { }

	public class SignalOnTruckUnlocked : Signal<Id<IOrderTruck>> { }

	public class SignalOnOrderTruckSlotLoaded : Signal {}

	/// <summary>
	/// This is a separate signal from SignalOnOrderTruckSlotLoaded, so listeners can tell the
	/// locally loaded case apart.
	/// </summary>
	public class SignalOnOrderTruckSlotLoadedLocaly : Signal { }

	/// <summary>
	/// The truck trip and new-order signals each carry a single int.
	/// </summary>
	public class SignalOnOrderTruckTripFinished : Signal<int> { }

	/// <summary>
	/// Carries the truck object whose city order was sent.
	/// </summary>
	public class SignalOnCityOrderSended : Signal<IOrderTruck> { }

	public class SignalOnNeedToGetNewOrder : Signal<int> { }

	public class SignalOnCityOrderAwardTaken : Signal { }


	public class SignalOnShowCarInTripElementsEvent : Signal { }

	public class SignalOnHideCarInTripElementsEvent : Signal { }

	public class SignalOnResultArrivedAnimationEndsEvent : Signal { }

	public class SignalOnGetNewOrderAnimationEndsEvent : Signal { }

	public class SignalOnHideOrderDeskPanelView : Signal { }
}
