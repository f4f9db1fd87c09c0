/*
 * Quest condition met once the player has earned a target number of coins from auction sales. The
 * target comes from the params list, and InitLocalStateData seeds progress from saved city
 * statistics. StartEvaluateCondition subscribes to the trade-sold signal, so each sale's price is
 * added. CheckForComplete clamps progress to the target, marks the condition achieved,
 * unsubscribes, and dispatches the achievement update signal on every call.
 */
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.PlayerProfile.Models.Api;
using Newtonsoft.Json;
using strange.extensions.injector.api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Impl;
using AllaVex.GameLogic.Utilities;
using Assets.Scripts.Engine.UI.Extensions.Trade.signals;
using AllaVex.GameLogic.Auction;

public class AuctionGetCoinsCondition : AllaVex.GameLogic.Quests.Condition, IAuctionGetCoinsCondition
{
    #region Api Functions

    [Inject]
    public OnAchievementUpdateSignal jOnAchievementUpdateSignal { get; set; }

    [Inject]
    public TradeSaledSignal jTradeSaledSignal { get; set;  }

    public int GetCoinsCount
    {
        get;
        set;
    }

    public override void InitServerBalanceData()
    {
        // If value_1 is missing or not a number, the previous target is kept.
        int outValue;
        if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"), out outValue))
        {
            GetCoinsCount = outValue;
        }
    }
    private int _getCount;

    public override void InitServerStatesData()
    {
        base.InitServerStatesData();
        // TryParse writes 0 on failure, so unparsable progress starts at zero; values above the
        // target are clamped to it.
        int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"), out _getCount);

        if (_getCount > GetCoinsCount)
        {
            _getCount = GetCoinsCount;
        }
    }
    public override void InitFromPrototype(AllaVex.GameLogic.Quests.ICondition condition)
    {
        base.InitFromPrototype(condition);
        IAuctionGetCoinsCondition typedCondition = condition as IAuctionGetCoinsCondition;
        if (typedCondition != null)
        {
            GetCoinsCount = typedCondition.GetCoinsCount;
        }
    }
    protected override AllaVex.GameLogic.Quests.ICondition GetNewConditionInstance
    {
        get
        {
            return jInjectionBinder.GetInstance<IAuctionGetCoinsCondition>();
        }
    }

    protected override void CopyMembers(AllaVex.GameLogic.Quests.ICondition target)
    {
        base.CopyMembers(target);
        IAuctionGetCoinsCondition typedTarget = target as IAuctionGetCoinsCondition;
        if (typedTarget == null)
        {
            return;
        }
        typedTarget.GetCoinsCount = this.GetCoinsCount;
    }

    public override AllaVex.GameLogic.Quests.Requirement GetConditionRequirement()
    {
        // The first slot is 0 here, where the building condition passes its building type.
        return new AllaVex.GameLogic.Quests.Requirement(0, GetCoinsCount, _getCount);
    }

    public override void StartEvaluateCondition()
    {
        jTradeSaledSignal.AddListener(SellComplete);
    }

    private void SellComplete(ILot lot)
    {
        // Example: with a target of 500 and progress of 450, a lot sold for 80 makes 530, which
        // CheckForComplete clamps to 500 and marks achieved.
        _getCount += lot.CurrentPrice;
        CheckForComplete();
    }


    private void CheckForComplete()
    {
        if (_getCount >= GetCoinsCount)
        {
            _getCount = GetCoinsCount;
            IsAchived = true;
            jTradeSaledSignal.RemoveListener(SellComplete);
        }

        // Runs on every check, whether or not the target is reached, so progress displays refresh
        // after each sale and after local init.
        jOnAchievementUpdateSignal.Dispatch(this);
    }

    public override void InitLocalStateData()
    {
        // Adds to whatever InitServerStatesData left rather than replacing it.
        _getCount += CityStatistics.AuctionEarnedCoins;

        CheckForComplete();
    }

    #endregion Api Functions
}
