/*
 * Completes a tutorial step when the order truck at a configured index finishes its trip. If that
 * truck has already returned with its reward, the step counts as done before activation.
 */
using AllaVex.GameLogic.CityOrderDesk;
using AllaVex.GameLogic.Orders;
using strange.extensions.injector.api;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
	public class TutorialActionWaitForOrderTruck : TutorialAction
	{
		private int m_TruckPosition;

		[Inject]public SignalOnOrderTruckTripFinished jSignalOnOrderTruckTripFinished {get;set;}
        [Inject] public ICityOrderDesk                jCityOrderDesk               { get; set; }
        
        /// <summary>
        /// Must be called before the completion check or activation, since both rely on this index.
        /// </summary>
        public void  SetParams(int truckIndex) { m_TruckPosition = truckIndex; }

        public override bool PreActivateIsCompletedCheck()
	    {
            if ( ParentFunc != null && ParentFunc() == true ) { return true; }

            // The stored index selects the truck directly from the desk's list.
            IOrderTruck orderTruck = jCityOrderDesk.OrderTrucks[m_TruckPosition];

            return orderTruck.CurrentStatus == TruckStatus.ReturnedWithReward;
	    }

		public override void Activate()
		{
			base.Activate();

		    // Removing before adding keeps repeated activation to a single subscription.
		    jSignalOnOrderTruckTripFinished.RemoveListener(OnOrderTruckTripFinished);
            jSignalOnOrderTruckTripFinished.AddListener(OnOrderTruckTripFinished);
		}

		private void OnOrderTruckTripFinished(int truckIndex)
		{
		    // The signal fires for every truck. Other indices leave the listener in place, and
		    // only the configured one ends the step.
		    if ( truckIndex == m_TruckPosition )
		    {
		        jSignalOnOrderTruckTripFinished.RemoveListener(OnOrderTruckTripFinished);
		        DoCompleteAction(false);
		    }
		}
	}
}
