/*
 * Tracks items bought at the auction toward a target count from the server balance parameters.
 * Saved progress comes from server state, clamped to the target, and InitLocalStateData raises it
 * to CityStatistics.AuctionPurchasedItemsCount when that is larger. After StartEvaluateCondition
 * subscribes to the trade-purchased signal, each purchase adds the lot's amount and runs the
 * check. An achievement update is dispatched every time, including on the purchase that meets the
 * target.
 */
using Assets.Scripts.Engine.UI.Extensions.Trade.signals;
using AllaVex.GameLogic.Auction;
using AllaVex.GameLogic.Utilities;

public class AuctionPurchaseCondition : AllaVex.GameLogic.Quests.Condition, IAuctionPurchaseCondition
{
    #region Api Functions

    /// <summary>
    /// Progress in purchased items rather than lots, pinned to PurchasesCount once reached.
    /// </summary>
    private int _purchasesCount;

    [Inject]
    public TradePurchasedSignal jTradePurchasedSignal { get; set; }

    [Inject]
    public OnAchievementUpdateSignal jOnAchievementUpdateSignal { get; set; }

    public int PurchasesCount
    {
        get;
        set;
    }

    public override void InitServerBalanceData()
    {
        int outValue;
        if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"), out outValue))
        {
            PurchasesCount = outValue;
        }
    }

    public override void InitServerStatesData()
    {
        base.InitServerStatesData();
        // A failed parse sets progress to 0 before the clamp.
        int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"), out _purchasesCount);
        if (_purchasesCount > PurchasesCount)
        {
            _purchasesCount = PurchasesCount;
        }
    }

    public override void InitFromPrototype(AllaVex.GameLogic.Quests.ICondition condition)
    {
        base.InitFromPrototype(condition);
        IAuctionPurchaseCondition typedCondition = condition as IAuctionPurchaseCondition;
        if (typedCondition != null)
        {
            PurchasesCount = typedCondition.PurchasesCount;
        }
    }

    protected override AllaVex.GameLogic.Quests.ICondition GetNewConditionInstance
    {
        get
        {
            return jInjectionBinder.GetInstance<IAuctionPurchaseCondition>();
        }
    }

    protected override void CopyMembers(AllaVex.GameLogic.Quests.ICondition target)
    {
        base.CopyMembers(target);
        IAuctionPurchaseCondition typedTarget = target as IAuctionPurchaseCondition;
        if (typedTarget == null)
        {
            return;
        }
        typedTarget.PurchasesCount = this.PurchasesCount;
    }

    public override AllaVex.GameLogic.Quests.Requirement GetConditionRequirement()
    {
        return new AllaVex.GameLogic.Quests.Requirement(0, PurchasesCount, _purchasesCount);
    }

    public override void StartEvaluateCondition()
    {
        jTradePurchasedSignal.AddListener(PurchaseComplete);
    }

    private void PurchaseComplete(ILot lot)
    {
        // Adds the lot's amount, so one lot of 5 items against a target of 3 gives 5, which
        // CheckForUnlock pins to 3.
        _purchasesCount += lot.Amount;
        CheckForUnlock();

        // Dispatched after the check, whether or not the target was reached.
        jOnAchievementUpdateSignal.Dispatch(this);
    }

    private void CheckForUnlock()
    {
        if (_purchasesCount >= PurchasesCount)
        {
            _purchasesCount = PurchasesCount;
            IsAchived = true;
            jTradePurchasedSignal.RemoveListener(PurchaseComplete);
        }
    }

    public override void InitLocalStateData()
    {
        // Local statistics only raise progress, never lower it.
        if (CityStatistics.AuctionPurchasedItemsCount > _purchasesCount)
        {
            _purchasesCount = CityStatistics.AuctionPurchasedItemsCount;
        }
        CheckForUnlock();
    }

    #endregion Api Functions
}
