/*
 * Marks a quest condition achieved once the player's hard currency reaches a target read from the
 * server balance parameters. The target can also be copied from a prototype or onto a new
 * instance. Progress is not stored: it is read live from the player profile and capped at the
 * target. InitLocalStateData and StartEvaluateCondition both run the check. If the target is not
 * yet met, StartEvaluateCondition subscribes to the hard-currency signal, and each change rechecks
 * and dispatches an achievement update until the target is reached, when the listener is removed.
 */
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.GameLogic.Quests;
using AllaVex.GameLogic.Utilites;
using AllaVex.GameLogic.Utilities;
using UnityEngine;

/// <summary>
/// Условие: накопить заданное количество премиум монет (хард валюты).
/// </summary>
public class MPremiumGoldGainedCondition : Condition, IPremiumGoldGainedCondition
{
    public int CountPremiumGoldToAchieve { get; set; }

    [Inject]
    public OnAchievementUpdateSignal jOnAchievementUpdateSignal { get; set; }
    [Inject]
    public SignalOnHardCurrencyStateChanged jSignalOnHardCurrencyStateChanged { get; set; }

    private int CurrentPremiumGold
    {
        // Once achieved, progress shows the full target even if currency was spent later;
        // otherwise it is the balance capped at the target, e.g. 350 held against 200 shows 200.
        get { return IsAchived ? CountPremiumGoldToAchieve : Mathf.Min(jPlayerProfile.PlayerResources.HardCurrency, CountPremiumGoldToAchieve); }
    }

    public override string Description
    {
        get { return LocalizationUtils.SafeFormat(base.Description, CurrentPremiumGold, CountPremiumGoldToAchieve); }
    }

    public override void InitServerBalanceData()
    {
        int result;
        // A missing or non-numeric value_1 leaves the target as it was.
        if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"), out result))
            CountPremiumGoldToAchieve = result;
    }

    public override void InitFromPrototype(ICondition condition)
    {
        base.InitFromPrototype(condition);
        var origCondition = condition as IPremiumGoldGainedCondition;
        if (origCondition != null)
            CountPremiumGoldToAchieve = origCondition.CountPremiumGoldToAchieve;
    }

    protected override ICondition GetNewConditionInstance { get { return jInjectionBinder.GetInstance<IPremiumGoldGainedCondition>(); } }

    protected override void CopyMembers(ICondition target)
    {
        base.CopyMembers(target);
        var result = target as IPremiumGoldGainedCondition;
        if (result == null) return;
        result.CountPremiumGoldToAchieve = CountPremiumGoldToAchieve;
    }

    public override Requirement GetConditionRequirement()
    {
        return new Requirement(0, CountPremiumGoldToAchieve, CurrentPremiumGold);
    }

    public override void StartEvaluateCondition()
    {
        // Subscribes only while unmet; a successful check has already removed the listener.
        if (!CheckForAchiev())
            jSignalOnHardCurrencyStateChanged.AddListener(OnHardCurrencyChanged);
    }

    private void OnHardCurrencyChanged(int value)
    {
        // The change that meets the target dispatches no update; it only sets IsAchived.
        if (!CheckForAchiev())
            jOnAchievementUpdateSignal.Dispatch(this);
    }

    private bool CheckForAchiev()
    {
        if (jPlayerProfile.PlayerResources.HardCurrency >= CountPremiumGoldToAchieve)
        {
            IsAchived = true;
            jSignalOnHardCurrencyStateChanged.RemoveListener(OnHardCurrencyChanged);
            return true;
        }

        return false;
    }

    public override void InitLocalStateData()
    {
        CheckForAchiev();
    }
}
