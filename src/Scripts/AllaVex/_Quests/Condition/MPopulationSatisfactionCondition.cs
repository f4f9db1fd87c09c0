/*
 * Tracks a quest condition that is met once the total happiness percent reaches SatisfyLevel,
 * which is set from the balance parameter value_1 or from a prototype. No progress is stored:
 * CurrentSatisfaction reads the happiness data capped at the level, and after achievement it
 * reports the full level. CheckForAchiev compares the live percent, sets IsAchived and
 * unsubscribes from satisfaction updates.
 */
using AllaVex.GameLogic.BuildingSystem.Happiness;
using AllaVex.GameLogic.Quests;
using AllaVex.GameLogic.ServerCommunication.Controllers;
using AllaVex.GameLogic.Utilites;
using AllaVex.GameLogic.Utilities;
using UnityEngine;

/// <summary>
/// Условие: достичь заданного уровня удовлетворённости горожан (в процентах).
/// </summary>
public class MPopulationSatisfactionCondition : Condition, IPopulationSatisfactionCondition
{
    public int SatisfyLevel { get; set; }

    [Inject]
    public IHappinessData jHappinessData { get; set; }
    [Inject]
    public UpdatePopulationSatisfactionSignal jUpdatePopulationSatisfactionSignal { get; set; }
    [Inject]
    public OnAchievementUpdateSignal jOnAchievementUpdateSignal { get; set; }

    private int CurrentSatisfaction
    {
        // With a level of 80, a percent of 65 shows 65 and a percent of 90 shows 80. Once
        // achieved, a drop to 50 still shows 80.
        get { return IsAchived ? SatisfyLevel : Mathf.Min(jHappinessData.TotalHappinessPercent, SatisfyLevel); }
    }

    public override string Description
    {
        get { return LocalizationUtils.SafeFormat(base.Description, CurrentSatisfaction, SatisfyLevel); }
    }

    public override void InitServerBalanceData()
    {
        int result;
        if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"), out result))
            SatisfyLevel = result;
    }

    public override void InitFromPrototype(ICondition condition)
    {
        base.InitFromPrototype(condition);
        var origCondition = condition as IPopulationSatisfactionCondition;
        if (origCondition != null)
            SatisfyLevel = origCondition.SatisfyLevel;
    }

    protected override ICondition GetNewConditionInstance { get { return jInjectionBinder.GetInstance<IPopulationSatisfactionCondition>(); } }

    protected override void CopyMembers(ICondition target)
    {
        base.CopyMembers(target);
        var result = target as IPopulationSatisfactionCondition;
        if (result == null) return;
        result.SatisfyLevel = SatisfyLevel;
    }

    public override Requirement GetConditionRequirement()
    {
        return new Requirement(0, SatisfyLevel, CurrentSatisfaction);
    }

    public override void StartEvaluateCondition()
    {
        // Subscribes only while the level is unmet, so a level already reached never adds a
        // listener.
        if (!CheckForAchiev())
            jUpdatePopulationSatisfactionSignal.AddListener(OnSatisfactionUpdated);
    }

    /// <summary>
    /// The passed happiness data is not read; CheckForAchiev uses the injected jHappinessData
    /// instead.
    /// </summary>
    private void OnSatisfactionUpdated(IHappinessData happinessData)
    {
        // Each update below the level dispatches an achievement update; the update that reaches
        // the level only marks achievement.
        if (!CheckForAchiev())
            jOnAchievementUpdateSignal.Dispatch(this);
    }

    private bool CheckForAchiev()
    {
        if (jHappinessData.TotalHappinessPercent >= SatisfyLevel)
        {
            IsAchived = true;
            jUpdatePopulationSatisfactionSignal.RemoveListener(OnSatisfactionUpdated);
            return true;
        }

        return false;
    }

    public override void InitLocalStateData()
    {
        // Re-checks the live percent after local state loads, which can mark achievement and drop
        // a listener.
        CheckForAchiev();
    }
}
