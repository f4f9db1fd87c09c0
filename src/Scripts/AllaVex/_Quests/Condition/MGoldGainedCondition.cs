/*
 * Tracks a quest condition that is met once the player's soft currency reaches CountGoldToAchieve,
 * which is set from the balance parameter value_1 or from a prototype. No progress is stored:
 * CurrentGold reads the live balance capped at the target, and after achievement it reports the
 * full target. CheckForAchiev compares the balance itself, sets IsAchived and unsubscribes from
 * currency changes.
 */
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.GameLogic.Quests;
using AllaVex.GameLogic.Utilites;
using AllaVex.GameLogic.Utilities;
using UnityEngine;

/// <summary>
/// Условие: накопить заданное количество монет (софт валюты).
/// </summary>
public class MGoldGainedCondition : Condition, IGoldGainedCondition
{
    public int CountGoldToAchieve { get; set; }

    [Inject]
    public OnAchievementUpdateSignal jOnAchievementUpdateSignal { get; set; }
    [Inject]
    public SignalOnSoftCurrencyStateChanged jSignalOnSoftCurrencyStateChanged { get; set; }

    private int CurrentGold
    {
        // With a target of 1000, a balance of 400 shows 400 and a balance of 1500 shows 1000. Once
        // achieved, spending down to 200 still shows 1000.
        get { return IsAchived ? CountGoldToAchieve : Mathf.Min(jPlayerProfile.PlayerResources.SoftCurrency, CountGoldToAchieve); }
    }

    public override string Description
    {
        get { return LocalizationUtils.SafeFormat(base.Description, CurrentGold, CountGoldToAchieve); }
    }

    public override void InitServerBalanceData()
    {
        int result;
        if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"), out result))
            CountGoldToAchieve = result;
    }

    public override void InitFromPrototype(ICondition condition)
    {
        base.InitFromPrototype(condition);
        var origCondition = condition as IGoldGainedCondition;
        if (origCondition != null)
            CountGoldToAchieve = origCondition.CountGoldToAchieve;
    }

    protected override ICondition GetNewConditionInstance { get { return jInjectionBinder.GetInstance<IGoldGainedCondition>(); } }

    protected override void CopyMembers(ICondition target)
    {
        base.CopyMembers(target);
        var result = target as IGoldGainedCondition;
        if (result == null) return;
        result.CountGoldToAchieve = CountGoldToAchieve;
    }

    public override Requirement GetConditionRequirement()
    {
        return new Requirement(0, CountGoldToAchieve, CurrentGold);
    }

    public override void StartEvaluateCondition()
    {
        // Subscribes only while the target is unmet, so a condition met at start never listens.
        if (!CheckForAchiev())
            jSignalOnSoftCurrencyStateChanged.AddListener(OnSoftCurrencyChanged);
    }

    /// <summary>
    /// The signal's value is ignored; the balance is read again from the player profile.
    /// </summary>
    private void OnSoftCurrencyChanged(int value)
    {
        // An update is dispatched only while the target is unmet; reaching it just sets IsAchived
        // and unsubscribes.
        if (!CheckForAchiev())
            jOnAchievementUpdateSignal.Dispatch(this);
    }

    private bool CheckForAchiev()
    {
        if (jPlayerProfile.PlayerResources.SoftCurrency >= CountGoldToAchieve)
        {
            IsAchived = true;
            jSignalOnSoftCurrencyStateChanged.RemoveListener(OnSoftCurrencyChanged);
            return true;
        }

        return false;
    }

    public override void InitLocalStateData()
    {
        CheckForAchiev();
    }
}
