/*
 * Condition met once a research count reaches ReserchesCount, read from server parameter
 * "value_1". The count starts from CityStatistics.ResearchCount and rises by one on each
 * crystal-collect signal. Every step dispatches an achievement update; reaching the target marks
 * the condition achieved and stops listening.
 */
using Assets.Scripts.Engine.UI.Views;
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.GameLogic.Quests;
using AllaVex.GameLogic.ServerCommunication.Models.Api;
using AllaVex.GameLogic.Utilities;

public class ResearchCondition : Condition, IResearchCondition
{
    /// <summary>
    /// Current progress, reported as the third requirement value.
    /// </summary>
    private int _researchesCount;

    [Inject]
    public OnAchievementUpdateSignal jOnAchievementUpdateSignal { get; set; }
    
    [Inject]
    public SignalOnCrystalCollect jSignalOnCrystalCollect { get; set; }
    
    [Inject]
    public IServerCommunicator jServerCommunicator { get; set; }
    
    public int ReserchesCount { get; set; }

    public override void InitServerBalanceData()
    {
        int researchesCount;
        
        if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"), out researchesCount))
        {
            ReserchesCount = researchesCount;
        }
    }

    public override void InitServerStatesData()
    {
        base.InitServerStatesData();

        // Takes the count from city statistics rather than from the server parameters.
        _researchesCount = CityStatistics.ResearchCount;
    }

    public override void InitFromPrototype(ICondition condition)
    {
        base.InitFromPrototype(condition);

        IResearchCondition researchCondition = condition as IResearchCondition;

        if (researchCondition != null)
        {
            ReserchesCount = researchCondition.ReserchesCount;
        }
    }

    protected override ICondition GetNewConditionInstance
    {
        get { return jInjectionBinder.GetInstance<IResearchCondition>(); }
    }

    protected override void CopyMembers(ICondition target)
    {
        base.CopyMembers(target);

        IResearchCondition researchCondition = target as IResearchCondition;

        if (researchCondition == null)
        {
            return;
        }

        researchCondition.ReserchesCount = ReserchesCount;
    }

    public override Requirement GetConditionRequirement()
    {
        return new Requirement(0, ReserchesCount, _researchesCount);
    }

    /// <summary>
    /// Only attaches the listener; it does not check the current count.
    /// </summary>
    public override void StartEvaluateCondition()
    {
        jSignalOnCrystalCollect.AddListener(ResearchComplete);
    }

    public override void InitLocalStateData()
    {
        // Starts one below the city count because ResearchComplete adds one; e.g. ResearchCount 3
        // with target 3 gives 2, then 3, which is achieved.
        _researchesCount = CityStatistics.ResearchCount - 1;
        ResearchComplete();
    }

    /// <summary>
    /// Sends the update even when the target is not yet reached.
    /// </summary>
    private void ResearchComplete()
    {
        _researchesCount++;

        if (_researchesCount >= ReserchesCount)
        {
            IsAchived = true;
            jSignalOnCrystalCollect.RemoveListener(ResearchComplete);
        }

        jOnAchievementUpdateSignal.Dispatch(this);
    }
}
