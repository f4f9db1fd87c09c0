/*
 * Tracks a quest condition that is met once a set number of sector orders has been sent. The
 * target comes from the balance data entry "value_1". Progress comes from the state data entry
 * "value_1", or from counting each SignalOnSectorsOrderSended dispatch after
 * StartEvaluateCondition subscribes. When the count reaches the target, it is clamped to the
 * target, IsAchived is set, the listener is removed and OnAchievementUpdateSignal is dispatched
 * with this condition.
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

public class OrderDeskCondition : Condition, IOrderDeskCondition
{
    private int _completeCount;

    [Inject]
    public SignalOnSectorsOrderSended jSignalOnSectorsOrderSended { get; set; }
    [Inject]
    public OnAchievementUpdateSignal jOnAchievementUpdateSignal { get; set; }

    public int OredersCompletedCount { get; set; }

    public override string Description
    {
        get
        {
            return LocalizationUtils.SafeFormat(base.Description, _completeCount,
                OredersCompletedCount);
        }
    }
    public override void InitServerBalanceData()
    {
        int result;
        if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"), out result))
            OredersCompletedCount = result;
    }

    public override void InitServerStatesData()
    {
        base.InitServerStatesData();
        // If parsing fails, TryParse sets _completeCount to 0, so progress restarts from zero.
        int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"), out _completeCount);
    }

    public override void InitFromPrototype(ICondition condition)
    {
        base.InitFromPrototype(condition);
        var origCondition = condition as IOrderDeskCondition;
        if (origCondition != null)
        {
            // Only the target is copied from the prototype, so each instance keeps its own
            // progress.
            OredersCompletedCount = origCondition.OredersCompletedCount;
        }
    }

    protected override void CopyMembers(ICondition target)
    {
        base.CopyMembers(target);
        var result = target as IOrderDeskCondition;
        if (result == null) return;
        result.OredersCompletedCount = OredersCompletedCount;
    }

    protected override ICondition GetNewConditionInstance { get { return jInjectionBinder.GetInstance<IOrderDeskCondition>(); } }

    public override Requirement GetConditionRequirement()
    {
        return new Requirement(0, OredersCompletedCount, _completeCount);
    }

    public override void StartEvaluateCondition()
    {
        jSignalOnSectorsOrderSended.AddListener(OrderComplete);
    }

    private void OrderComplete(IOrderSlot order, Id<IBusinessSector> sectorID)
    {
        // Every sent order counts, whatever its sector. Progress is compared with the target only
        // here, when an order arrives, and not when evaluation starts.
        _completeCount++;
        if (CheckForUnlock())
            jOnAchievementUpdateSignal.Dispatch(this);
    }

    private bool CheckForUnlock()
    {
        if (_completeCount >= OredersCompletedCount)
        {
            // Clamping means that if a target of 3 is passed with 4 orders, progress reads 3 of 3.
            // Removing the listener stops any further counting.
            _completeCount = OredersCompletedCount;
            IsAchived = true;
            jSignalOnSectorsOrderSended.RemoveListener(OrderComplete);
            return true;
        }
        return false;
    }

    public override void InitLocalStateData()
    {
    }
}
