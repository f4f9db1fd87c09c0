/*
 * Tracks a quest condition that is met once CoinsAmount coins have been collected from buildings
 * of BuildingTypeId; an unset or 0 type accepts any building. The balance parameters give the type
 * in value_1 and the amount in value_2. Saved progress is read from the state parameter value_2
 * and capped at the amount. After StartEvaluateCondition, each coin-collect tap on a matching
 * building adds that building's bank, and InitLocalStateData raises the total to the city
 * statistics. CheckForAchiev caps the total, sets IsAchived and unsubscribes; until then, every
 * counted tap dispatches an achievement update.
 */
using Assets.LanraRa.Utilities;
using AllaVex.Engine.UI.Views.WorldSpaceUI;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.Quests;
using AllaVex.GameLogic.Utilites;
using AllaVex.GameLogic.Utilities;
using UnityEngine;

/// <summary>
/// Условие: собрать заданное количество монет с построек указанного типа
/// (тип 0 - с любых построек, приносящих монеты).
/// </summary>
public class MCollectCoinsFromCommercialBuildingsCondition : Condition, ICollectCoinsFormCommercialBuildingsCondition
{
    private int _collectedCoins;

    public Id<IMapObjectType> BuildingTypeId { get; set; }

    public int CoinsAmount { get; set; }

    [Inject]
    public SignalOnDwellingHouseCoinAttentionTap jSignalOnDwellingHouseCoinAttentionTap { get; set; }
    [Inject]
    public OnAchievementUpdateSignal jOnAchievementUpdateSignal { get; set; }

    private bool IsAnyBuilding
    {
        get { return BuildingTypeId == null || BuildingTypeId.Value == 0; }
    }

    public override string Description
    {
        get
        {
            // The any-building text gets the collected and target coins; the typed text also gets
            // the building name as a third argument.
            return IsAnyBuilding
                ? LocalizationUtils.SafeFormat(base.Description, _collectedCoins, CoinsAmount)
                : LocalizationUtils.SafeFormat(base.Description, _collectedCoins, CoinsAmount, LocalizationUtils.GetBuildingText(BuildingTypeId));
        }
    }

    public override void InitServerBalanceData()
    {
        int result;
        if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"), out result))
            BuildingTypeId = new Id<IMapObjectType>(result);

        if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_2"), out result))
            CoinsAmount = result;
    }

    public override void InitServerStatesData()
    {
        base.InitServerStatesData();
        int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_2"), out _collectedCoins);
        if (_collectedCoins > CoinsAmount)
            _collectedCoins = CoinsAmount;
    }

    public override void InitFromPrototype(ICondition condition)
    {
        base.InitFromPrototype(condition);
        var origCondition = condition as ICollectCoinsFormCommercialBuildingsCondition;
        if (origCondition != null)
        {
            BuildingTypeId = origCondition.BuildingTypeId;
            CoinsAmount = origCondition.CoinsAmount;
        }
    }

    protected override ICondition GetNewConditionInstance { get { return jInjectionBinder.GetInstance<ICollectCoinsFormCommercialBuildingsCondition>(); } }

    protected override void CopyMembers(ICondition target)
    {
        base.CopyMembers(target);
        var result = target as ICollectCoinsFormCommercialBuildingsCondition;
        if (result == null) return;
        result.BuildingTypeId = BuildingTypeId;
        result.CoinsAmount = CoinsAmount;
    }

    public override Requirement GetConditionRequirement()
    {
        // IsAnyBuilding guards the Value access, so an unset type reports 0.
        return new Requirement(IsAnyBuilding ? 0 : BuildingTypeId.Value, CoinsAmount, _collectedCoins);
    }

    public override void StartEvaluateCondition()
    {
        jSignalOnDwellingHouseCoinAttentionTap.AddListener(OnCoinsCollected);
    }

    private void OnCoinsCollected(IDwellingHouseMapObject building)
    {
        // The type filter runs first. A building with an empty or negative bank adds nothing and
        // dispatches nothing.
        if (!IsAnyBuilding && building.ObjectTypeID != BuildingTypeId)
            return;

        if (building.Bank <= 0)
            return;

        // With a target of 100, 80 collected and a bank of 30, the total reaches 110 and
        // CheckForAchiev cuts it to 100.
        _collectedCoins += building.Bank;

        if (!CheckForAchiev())
            jOnAchievementUpdateSignal.Dispatch(this);
    }

    private bool CheckForAchiev()
    {
        if (_collectedCoins >= CoinsAmount)
        {
            _collectedCoins = CoinsAmount;
            IsAchived = true;
            jSignalOnDwellingHouseCoinAttentionTap.RemoveListener(OnCoinsCollected);
            return true;
        }

        return false;
    }

    public override void InitLocalStateData()
    {
        int collected = 0;
        if (CityStatistics.CollectedCoinsData != null)
        {
            // Any-building conditions use the commercial-building total; typed conditions look up
            // this type in the per-type data.
            if (IsAnyBuilding)
                collected = CityStatistics.TotalCollectCommercialBuilingCoins;
            else
                CityStatistics.CollectedCoinsData.TryGetValue(BuildingTypeId, out collected);
        }

        // The larger of the saved and statistical totals is kept, so progress never drops here.
        _collectedCoins = Mathf.Max(_collectedCoins, collected);
        CheckForAchiev();
    }
}
