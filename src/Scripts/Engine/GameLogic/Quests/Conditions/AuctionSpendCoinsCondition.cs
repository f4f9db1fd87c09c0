/*
 * Quest condition met once the player has spent a target number of coins buying auction lots.
 * Target and progress are read from the params list like the other auction conditions, and local
 * progress adds the city's recorded auction spending. StartEvaluateCondition listens to the
 * trade-purchased signal, so each bought lot's current price is added. CheckForComplete clamps to
 * the target, marks the condition achieved, stops listening, and dispatches the update signal on
 * every call.
 */
using Assets.LanraRa.Utilities;
using Assets.Scripts.Engine.UI.Extensions.Trade.signals;
using AllaVex.GameLogic.Auction;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using AllaVex.GameLogic.Utilities;
using Newtonsoft.Json;
using strange.extensions.injector.api;

public class AuctionSpendCoinsCondition : AllaVex.GameLogic.Quests.Condition, IAuctionSpendCoinsCondition
{
    #region Api Functions

    [Inject]
    public OnAchievementUpdateSignal jOnAchievementUpdateSignal { get; set; }

    [Inject]
    public TradePurchasedSignal jTradePurchasedSignal { get; set;  }

    public int SpendCoinsCount
    {
        get;
        set;
    }

    public override void InitServerBalanceData()
    {
        // A missing or non-numeric value_1 leaves SpendCoinsCount unchanged.
        int outValue;
        if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"), out outValue))
        {
            SpendCoinsCount = outValue;
        }
    }
    private int _spendCount;

    public override void InitServerStatesData()
    {
        base.InitServerStatesData();
        // Progress falls back to 0 when parsing fails and is capped at the target.
        int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"), out _spendCount);

        if (_spendCount > SpendCoinsCount)
        {
            _spendCount = SpendCoinsCount;
        }
    }
    public override void InitFromPrototype(AllaVex.GameLogic.Quests.ICondition condition)
    {
        base.InitFromPrototype(condition);
        // Only the target is copied, so progress stays with each instance.
        IAuctionSpendCoinsCondition typedCondition = condition as IAuctionSpendCoinsCondition;
        if (typedCondition != null)
        {
            SpendCoinsCount = typedCondition.SpendCoinsCount;
        }
    }
    protected override AllaVex.GameLogic.Quests.ICondition GetNewConditionInstance
    {
        get
        {
            return jInjectionBinder.GetInstance<IAuctionSpendCoinsCondition>();
        }
    }

    protected override void CopyMembers(AllaVex.GameLogic.Quests.ICondition target)
    {
        base.CopyMembers(target);
        IAuctionSpendCoinsCondition typedTarget = target as IAuctionSpendCoinsCondition;
        if (typedTarget == null)
        {
            return;
        }
        typedTarget.SpendCoinsCount = this.SpendCoinsCount;
    }

    public override AllaVex.GameLogic.Quests.Requirement GetConditionRequirement()
    {
        return new AllaVex.GameLogic.Quests.Requirement(0, SpendCoinsCount, _spendCount);
    }

    public override void StartEvaluateCondition()
    {
        jTradePurchasedSignal.AddListener(PurchaseComplete);
    }


    private void PurchaseComplete(ILot lot)
    {
        // Example: with a target of 1000 and progress of 900, a purchase at price 150 gives 1050,
        // which is clamped to 1000.
        _spendCount += lot.CurrentPrice;
        CheckForComplete();
    }

    private void CheckForComplete()
    {
        if (_spendCount >= SpendCoinsCount)
        {
            _spendCount = SpendCoinsCount;
            IsAchived = true;
            // Removing the listener after achievement keeps later purchases from touching the
            // clamped value.
            jTradePurchasedSignal.RemoveListener(PurchaseComplete);
        }

        jOnAchievementUpdateSignal.Dispatch(this);
    }

    public override void InitLocalStateData()
    {
        // Adds onto the server-restored count instead of replacing it.
        _spendCount += CityStatistics.AuctionSpendCoins;
        CheckForComplete();
    }

    #endregion Api Functions
}
