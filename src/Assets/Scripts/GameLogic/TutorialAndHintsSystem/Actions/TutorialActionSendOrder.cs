/*
 * Completes a tutorial step when an order is sent from this action's business sector; orders sent
 * from other sectors leave the step active.
 */
#region Using

using global::AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using global::AllaVex.GameLogic.Orders;
using global::AllaVex.GameLogic.BuildingSystem.City.Models.Api;

#endregion

public class TutorialActionSendOrder : TutorialAction
{
    [Inject] public SignalOnSectorsOrderSended jSignalOnSectorsOrderSended { get; set; }

    public override void Activate()
    {
        base.Activate();
        // Removing first keeps at most one registration if Activate runs again.
        jSignalOnSectorsOrderSended.RemoveListener(OnOrderSended);
        jSignalOnSectorsOrderSended.AddListener(OnOrderSended);
    }

    private void OnOrderSended(global::AllaVex.GameLogic.OrderDesk.IOrderSlot sendedOrderSlot,
        Assets.LanraRa.Utilities.Id<global::AllaVex.GameLogic.BuildingSystem.City.Models.Api.IBusinessSector>
            sectorID)
    {
        if (sectorID == SectorID.GetBusinessSectorId())
        {
            // The listener is removed both here and in DoCompleteAction, so it is gone whether the
            // step ends through this handler or through another path.
            jSignalOnSectorsOrderSended.RemoveListener(OnOrderSended);
            DoCompleteAction();
        }
    }

    public override void DoCompleteAction(bool isCancel = false)
    {
        jSignalOnSectorsOrderSended.RemoveListener(OnOrderSended);

        base.DoCompleteAction(isCancel);
    }
}
