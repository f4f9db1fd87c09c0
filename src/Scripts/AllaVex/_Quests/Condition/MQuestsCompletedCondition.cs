/*
 * Counts completed quests toward a target read from the server balance parameters and marks the
 * condition achieved when the count reaches it. The saved count comes from server state, clamped
 * to the target. InitLocalStateData raises it to the number of locally stored quests in the
 * Completed state if that is larger. StartEvaluateCondition subscribes to the quest-complete
 * signal. Each completion adds one and dispatches an achievement update until the target is
 * reached; then the count is pinned to the target and the listener removed.
 */
using System.Linq;
using AllaVex.GameLogic.Quests;
using AllaVex.GameLogic.Utilites;
using AllaVex.GameLogic.Utilities;
using UnityEngine;

/// <summary>
/// Условие: выполнить (забрать награду) заданное количество квестов.
/// </summary>
public class MQuestsCompletedCondition : Condition, IQuestsCompletedCondition
{
    /// <summary>
    /// Progress toward CountOfCompletedQuests, kept at or below it by the clamps in
    /// InitServerStatesData and CheckForAchiev.
    /// </summary>
    private int _completedQuestsCount;

    public int CountOfCompletedQuests { get; set; }

    [Inject]
    public IUserQuestData jUserQuestData { get; set; }

    [Inject]
    public SignalOnQuestComplete jSignalOnQuestComplete { get; set; }

    [Inject]
    public OnAchievementUpdateSignal jOnAchievementUpdateSignal { get; set; }

    public override string Description
    {
        get
        {
            return LocalizationUtils.SafeFormat(base.Description, _completedQuestsCount, CountOfCompletedQuests);
        }
    }

    public override void InitServerBalanceData()
    {
        int result;
        if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"), out result))
            CountOfCompletedQuests = result;
    }

    public override void InitServerStatesData()
    {
        base.InitServerStatesData();
        // On a failed parse TryParse sets the count to 0.
        int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"), out _completedQuestsCount);
        if (_completedQuestsCount > CountOfCompletedQuests)
            _completedQuestsCount = CountOfCompletedQuests;
    }

    public override void InitFromPrototype(ICondition condition)
    {
        base.InitFromPrototype(condition);
        var origCondition = condition as IQuestsCompletedCondition;
        if (origCondition != null)
            CountOfCompletedQuests = origCondition.CountOfCompletedQuests;
    }

    protected override ICondition GetNewConditionInstance { get { return jInjectionBinder.GetInstance<IQuestsCompletedCondition>(); } }

    protected override void CopyMembers(ICondition target)
    {
        base.CopyMembers(target);
        var result = target as IQuestsCompletedCondition;
        if (result == null) return;
        result.CountOfCompletedQuests = CountOfCompletedQuests;
    }

    public override Requirement GetConditionRequirement()
    {
        return new Requirement(0, CountOfCompletedQuests, _completedQuestsCount);
    }

    public override void StartEvaluateCondition()
    {
        // Subscribes even if already achieved; the next completion then passes CheckForAchiev,
        // which removes the listener again.
        jSignalOnQuestComplete.AddListener(OnQuestComplete);
    }

    private void OnQuestComplete(IQuest quest, Transform view)
    {
        _completedQuestsCount++;

        if (!CheckForAchiev())
            jOnAchievementUpdateSignal.Dispatch(this);
    }

    private bool CheckForAchiev()
    {
        if (_completedQuestsCount >= CountOfCompletedQuests)
        {
            // Pins the count to the target, so an overshoot from the local raise shows as the
            // target.
            _completedQuestsCount = CountOfCompletedQuests;
            IsAchived = true;
            jSignalOnQuestComplete.RemoveListener(OnQuestComplete);
            return true;
        }

        return false;
    }

    public override void InitLocalStateData()
    {
        int completedLocally = jUserQuestData.UserQuestsData.Count(q => q.QuestState == UserQuestStates.Completed);
        // Takes the larger source, e.g. 3 from the server and 5 completed locally gives 5; neither
        // source lowers the count.
        _completedQuestsCount = Mathf.Max(_completedQuestsCount, completedLocally);
        CheckForAchiev();
    }
}
