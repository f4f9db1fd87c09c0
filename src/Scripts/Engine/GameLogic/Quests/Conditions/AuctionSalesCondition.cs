/*
 * Quest condition met once the player has sold a target number of items at auction. It has the
 * same setup as the other auction conditions, but it counts each sold lot's Amount rather than its
 * price. Its local progress overwrites the server value with the city statistic, and it dispatches
 * the achievement update only from the sale handler.
 */
using Newtonsoft.Json;
using Assets.LanraRa.Utilities;
using UnityEngine;
using strange.extensions.injector.api;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.Utilities;
using Assets.Scripts.Engine.UI.Extensions.Trade.signals;
using AllaVex.GameLogic.Auction;

public class AuctionSalesCondition : AllaVex.GameLogic.Quests.Condition, IAuctionSalesCondition
{
    #region Api Functions

    private int _salesCount;

    [Inject]
    public TradeSaledSignal jTradeSaledSignal { get; set; }

    [Inject]
    public OnAchievementUpdateSignal jOnAchievementUpdateSignal { get; set; }

    public int SalesCount
    {
        get;
        set;
    }

    public override void InitServerBalanceData()
    {
        int outValue;
        // Keeps the earlier SalesCount when value_1 is absent or non-numeric.
        if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"), out outValue))
        {
            SalesCount = outValue;
        }
    }

    public override void InitServerStatesData()
    {
        base.InitServerStatesData();
        // A failed parse leaves progress at 0, and the result is capped at SalesCount.
        int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"), out _salesCount);
        if (_salesCount > SalesCount)
        {
            _salesCount = SalesCount;
        }
    }

    public override void InitFromPrototype(AllaVex.GameLogic.Quests.ICondition condition)
    {
        base.InitFromPrototype(condition);
        IAuctionSalesCondition typedCondition = condition as IAuctionSalesCondition;
        if (typedCondition != null)
        {
            SalesCount = typedCondition.SalesCount;
        }
    }
    protected override AllaVex.GameLogic.Quests.ICondition GetNewConditionInstance
    {
        get
        {
            return jInjectionBinder.GetInstance<IAuctionSalesCondition>();
        }
    }

    protected override void CopyMembers(AllaVex.GameLogic.Quests.ICondition target)
    {
        base.CopyMembers(target);
        IAuctionSalesCondition typedTarget = target as IAuctionSalesCondition;
        if (typedTarget == null)
        {
            return;
        }
        typedTarget.SalesCount = this.SalesCount;
    }

    public override AllaVex.GameLogic.Quests.Requirement GetConditionRequirement()
    {
        return new AllaVex.GameLogic.Quests.Requirement(0, SalesCount, _salesCount);
    }

    public override void StartEvaluateCondition()
    {
        jTradeSaledSignal.AddListener(SaleComplete);
    }

    private void SaleComplete(ILot lot)
    {
        // Example: with a target of 10 and progress of 8, a lot of 3 items gives 11, which is
        // clamped to 10 and marked achieved.
        _salesCount += lot.Amount;
        CheckForUnlock();

        // Sent after the check, so listeners see the clamped count and the achieved flag.
        jOnAchievementUpdateSignal.Dispatch(this);
    }

    private void CheckForUnlock()
    {
        // Once the target is reached, the listener is removed so later sales no longer change the
        // count.
        if (_salesCount >= SalesCount)
        {
            _salesCount = SalesCount;
            IsAchived = true;
            jTradeSaledSignal.RemoveListener(SaleComplete);
        }
    }

    public override void InitLocalStateData()
    {
        // Replaces any server-restored value with the statistic, and no update signal is sent from
        // here.
        _salesCount = CityStatistics.AuctionSellItemsCount;
        CheckForUnlock();
    }

    #endregion Api Functions
}
