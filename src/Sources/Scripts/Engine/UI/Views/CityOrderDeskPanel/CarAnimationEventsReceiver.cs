/*
 * Relays animation events for the order desk car: each public method dispatches its own signal
 * field, so other code reacts to the car's trip and order animations by listening to those fields.
 * Unity animation events can call parameterless public methods like these by name.
 */
using AllaVex.GameLogic.Orders;
using strange.extensions.mediation.impl;

namespace Assets.Scripts.Engine.UI.Views.CityOrderDeskPanel
{
    public class CarAnimationEventsReceiver : View
    {
        public SignalOnShowCarInTripElementsEvent SignalOnShowCarInTripElementsEvent = new SignalOnShowCarInTripElementsEvent();
        public SignalOnHideCarInTripElementsEvent SignalOnHideCarInTripElementsEvent = new SignalOnHideCarInTripElementsEvent();
        public SignalOnResultArrivedAnimationEndsEvent SignalOnResultArrivedAnimationEndsEvent = new SignalOnResultArrivedAnimationEndsEvent();
        public SignalOnGetNewOrderAnimationEndsEvent SignalOnGetNewOrderAnimationEndsEvent = new SignalOnGetNewOrderAnimationEndsEvent();

        public void ShowCarInTripElements()
        {
            SignalOnShowCarInTripElementsEvent.Dispatch();
        }

        public void HideCarInTripElements()
        {
            SignalOnHideCarInTripElementsEvent.Dispatch();
        }

        public void OnResultArrivedAnimationEnds()
        {
            SignalOnResultArrivedAnimationEndsEvent.Dispatch();
        }

        public void OnGetNewOrderAnimationEnds()
        {
            SignalOnGetNewOrderAnimationEndsEvent.Dispatch();
        }
    }
}
