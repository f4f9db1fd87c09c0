/*
 * Tracks a quest condition that is met once the city has been renamed RenamesNeed times. The
 * target comes from the balance parameter value_1 or from a prototype. Saved progress comes from
 * the state parameter with the same key and is capped at the target. After StartEvaluateCondition,
 * each rename signal with a non-empty name adds one, and InitLocalStateData lifts the count to the
 * city statistics. CheckForAchiev caps the count, sets IsAchived and unsubscribes; until then,
 * every counted rename dispatches an achievement update.
 */
using AllaVex.Engine.UI.Extensions.UISignals;
using AllaVex.GameLogic.Quests;
using AllaVex.GameLogic.Utilites;
using AllaVex.GameLogic.Utilities;
using UnityEngine;

/// <summary>
/// Условие: переименовать город заданное количество раз.
/// </summary>
public class CityRenamedCondition : Condition, ICityRenamedCondition
{
    private int _renamesCount;

    public int RenamesNeed { get; set; }

    [Inject]
    public SignalOnNeedToRenameCity jSignalOnNeedToRenameCity { get; set; }
    [Inject]
    public OnAchievementUpdateSignal jOnAchievementUpdateSignal { get; set; }

    public override string Description
    {
        get { return LocalizationUtils.SafeFormat(base.Description, _renamesCount, RenamesNeed); }
    }

    public override void InitServerBalanceData()
    {
        int result;
        if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"), out result))
            RenamesNeed = result;
    }

    public override void InitServerStatesData()
    {
        base.InitServerStatesData();
        int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"), out _renamesCount);
        if (_renamesCount > RenamesNeed)
            _renamesCount = RenamesNeed;
    }

    public override void InitFromPrototype(ICondition condition)
    {
        base.InitFromPrototype(condition);
        var origCondition = condition as ICityRenamedCondition;
        if (origCondition != null)
            RenamesNeed = origCondition.RenamesNeed;
    }

    protected override ICondition GetNewConditionInstance { get { return jInjectionBinder.GetInstance<ICityRenamedCondition>(); } }

    protected override void CopyMembers(ICondition target)
    {
        base.CopyMembers(target);
        var result = target as ICityRenamedCondition;
        if (result == null) return;
        result.RenamesNeed = RenamesNeed;
    }

    public override Requirement GetConditionRequirement()
    {
        // Passes 0, the target and the current rename count.
        return new Requirement(0, RenamesNeed, _renamesCount);
    }

    public override void StartEvaluateCondition()
    {
        jSignalOnNeedToRenameCity.AddListener(OnCityRenamed);
    }

    private void OnCityRenamed(string cityName)
    {
        // A null or empty name is ignored, so it neither counts nor dispatches an update.
        if (string.IsNullOrEmpty(cityName))
            return;

        _renamesCount++;

        if (!CheckForAchiev())
            jOnAchievementUpdateSignal.Dispatch(this);
    }

    private bool CheckForAchiev()
    {
        if (_renamesCount >= RenamesNeed)
        {
            _renamesCount = RenamesNeed;
            IsAchived = true;
            jSignalOnNeedToRenameCity.RemoveListener(OnCityRenamed);
            return true;
        }

        return false;
    }

    public override void InitLocalStateData()
    {
        // The larger of the saved count and the statistics wins: saved 1 and statistics 3 give 3,
        // which with a target of 2 is cut to 2 and marked achieved.
        _renamesCount = Mathf.Max(_renamesCount, CityStatistics.CityRenamesCount);
        CheckForAchiev();
    }
}
