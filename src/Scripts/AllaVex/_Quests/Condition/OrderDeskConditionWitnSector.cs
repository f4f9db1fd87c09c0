/*
 * Tracks a quest condition that is met once a set number of orders has been sent for one business
 * sector. Balance data gives the target in "value_1" and the sector in "value_2", and state data
 * restores progress from "value_1". After StartEvaluateCondition, orders from
 * SignalOnSectorsOrderSended count only when their sector matches SectorID.
 * SignalOnCityOrderAwardTaken counts only when SectorID equals Id 1. Either path increments the
 * count, and once the target is met CheckForUnlock clamps the count, sets IsAchived and
 * unsubscribes both handlers before the achievement signal is dispatched.
 */
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.OrderDesk;
using AllaVex.GameLogic.Orders;
using AllaVex.GameLogic.Quests;
using AllaVex.GameLogic.Utilities;
using AllaVex.GameLogic.Utilites;
using UnityEngine;
using strange.extensions.injector.api;

public class OrderDeskConditionWitnSector : Condition, IOrderDeskConditionWitnSector
{
    private int _completeCount;

    [Inject]
    public OnAchievementUpdateSignal jOnAchievementUpdateSignal { get; set; }
    [Inject]
    public SignalOnCityOrderAwardTaken jSignalOnCityOrderAwardTaken { get; set; }
    [Inject]
    public SignalOnSectorsOrderSended jSignalOnSectorsOrderSended { get; set; }

    public int OrdersCompletedCount { get; set; }
    public Id<IBusinessSector> SectorID { get; set; }

    public override string Description
    {
        get
        {
            // The third format argument is the localized text for SectorID, passed after the
            // current count and the target.
            return LocalizationUtils.SafeFormat(base.Description, _completeCount,
                OrdersCompletedCount, LocalizationUtils.GetSectorTypeText(SectorID));
        }
    }

    protected override ICondition GetNewConditionInstance { get { return jInjectionBinder.GetInstance<IOrderDeskConditionWitnSector>(); } }

    public override void InitServerBalanceData()
    {
        int result;
        if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"), out result))
            OrdersCompletedCount = result;

        // If "value_2" does not parse, SectorID keeps its previous value.
        if(int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_2"), out result))
            SectorID = new Id<IBusinessSector>(result);
    }

    public override void InitServerStatesData()
    {
        base.InitServerStatesData();
        // If parsing fails, TryParse sets _completeCount to 0.
        int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"), out _completeCount);
    }

    public override void InitFromPrototype(ICondition condition)
    {
        base.InitFromPrototype(condition);
        var origCondition = condition as IOrderDeskConditionWitnSector;
        if (origCondition != null)
        {
            OrdersCompletedCount = origCondition.OrdersCompletedCount;
            SectorID = origCondition.SectorID;
        }
    }

    protected override void CopyMembers(ICondition target)
    {
        base.CopyMembers(target);
        var result = target as IOrderDeskConditionWitnSector;
        if (result == null) return;
        result.OrdersCompletedCount = OrdersCompletedCount;
        result.SectorID = SectorID;
    }

    public override Requirement GetConditionRequirement()
    {
        return new Requirement(0, OrdersCompletedCount, _completeCount);
    }

    public override void StartEvaluateCondition()
    {
        jSignalOnSectorsOrderSended.AddListener(OrderComplete);
        jSignalOnCityOrderAwardTaken.AddListener(OnCityOrderAwardTaken);
    }

    private void OnCityOrderAwardTaken()
    {
        // City order awards count only for a condition whose SectorID is Id 1. For any other
        // sector, this signal is ignored.
        if(SectorID!=new Id<IBusinessSector>(1))
            return;

        _completeCount++;
        if (CheckForUnlock())
            jOnAchievementUpdateSignal.Dispatch(this);
    }

    private void OrderComplete(IOrderSlot order, Id<IBusinessSector> sectorID)
    {
        // Orders for other sectors leave the count unchanged. For example, with SectorID 2, an
        // order from sector 3 is skipped.
        if(sectorID!=SectorID)
            return;

        _completeCount++;
        if (CheckForUnlock())
            jOnAchievementUpdateSignal.Dispatch(this);
    }

    private bool CheckForUnlock()
    {
        if (_completeCount >= OrdersCompletedCount)
        {
            _completeCount = OrdersCompletedCount;
            IsAchived = true;

            // Both subscriptions made in StartEvaluateCondition are removed, so nothing counts
            // after the target is met.
            jSignalOnSectorsOrderSended.RemoveListener(OrderComplete);
            jSignalOnCityOrderAwardTaken.RemoveListener(OnCityOrderAwardTaken);
            return true;
        }
        return false;
    }

    public override void InitLocalStateData()
    {
    }
}
