/*
 * Marks a quest goal done once another quest, identified by QuestId, is in the Achived or
 * Completed state in the user's quest data. After StartEvaluateCondition each quest achievement
 * triggers a fresh lookup, and InitLocalStateData runs the same lookup once at load.
 */
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.Quests;
using AllaVex.GameLogic.Utilites;
using AllaVex.GameLogic.Utilities;
using strange.extensions.injector.api;

public class CertainQuestDoneCondition : Condition, ICertainQuestDoneCondition
{
    public CertainQuestDoneCondition()
    {
        
    }
    public Id <IQuest> QuestId { get; set; }

    [Inject]
    public IUserQuestData jUserQuestData { get; set; }

    [Inject]
    public OnAchievementUpdateSignal jOnAchievementUpdateSignal { get; set; }

    [Inject]
    public SignalOnQuestAchive SignalOnQuestAchive { get; set; }

    public override string Description {
        get { return LocalizationUtils.SafeFormat(base.Description, LocalizationUtils.GetQuestText(QuestId)); }
    }

    public override void InitServerBalanceData()
    {
        int value;

        if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"), out value))
            QuestId = new Id<IQuest>(value);
    }

    public override void InitFromPrototype(ICondition condition)
    {
        base.InitFromPrototype(condition);

        var cond = condition as ICertainQuestDoneCondition;

        if (cond != null)
            QuestId = cond.QuestId;
    }

    protected override void CopyMembers(ICondition target)
    {
        base.CopyMembers(target);

        var cond = target as ICertainQuestDoneCondition;

        if (cond == null)
            return;

        cond.QuestId = QuestId;
    }

    protected override ICondition GetNewConditionInstance {
        get { return jInjectionBinder.GetInstance<ICertainQuestDoneCondition>(); }
    }

    public override Requirement GetConditionRequirement()
    {
        // Progress is binary: 1 of 1 when achieved, otherwise 0 of 1.
        return new Requirement(QuestId.Value, 1, IsAchived ? 1 : 0);
    }

    public override void StartEvaluateCondition()
    {
        SignalOnQuestAchive.AddListener(OnQuestAchive);
    }

    void OnQuestAchive(IQuest quest)
    {
        // The passed quest is ignored and state comes from looking up QuestId, which is why
        // InitLocalStateData can pass null.
        var questData = jUserQuestData.UserQuestsData.Find(q => q.QuestId == QuestId);
        // A missing entry for the quest leaves the condition unachieved.
        IsAchived = questData != null && (questData.QuestState == UserQuestStates.Achived || questData.QuestState == UserQuestStates.Completed);
        if (IsAchived)
        {
            SignalOnQuestAchive.RemoveListener(OnQuestAchive);
        }
        // Dispatched on every check, achieved or not.
        jOnAchievementUpdateSignal.Dispatch(this);
    }

    public override void InitLocalStateData()
    {
        OnQuestAchive(null);
    }
}
