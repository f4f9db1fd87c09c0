/*
 * Tracks a quest goal of collecting a total amount of taxes, adding each collected amount from the
 * city's TaxesCollected event after StartEvaluateCondition. The target comes from balance data or
 * a prototype, and saved progress comes from server state. CheckForComplete clamps progress at the
 * target, marks the goal achieved, detaches the listener and dispatches an update on every call.
 */
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.Quests;
using AllaVex.GameLogic.Utilites;
using AllaVex.GameLogic.Utilities;
using strange.extensions.injector.api;

public class CollectTaxesCondition : Condition, ICollectTaxesCondition
{
    public int CollectTaxesNeed { get; set; }

    private int _collectTaxesCount;

    public CollectTaxesCondition()
    {

    }

    [Inject]
    public OnAchievementUpdateSignal jOnAchievementUpdateSignal { get; set; }

    public override string Description {
        get { return LocalizationUtils.SafeFormat(base.Description, _collectTaxesCount, CollectTaxesNeed); }
    }

    public override void InitServerBalanceData()
    {
        int value;

        if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"), out value))
            CollectTaxesNeed = value;
    }

    public override void InitServerStatesData()
    {
        base.InitServerStatesData();
        // int.TryParse sets the count to 0 when value_1 is missing or not numeric; the same key as
        // the balance target is read here, then clamped to CollectTaxesNeed.
        int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"), out _collectTaxesCount);
        if (_collectTaxesCount > CollectTaxesNeed) 
            _collectTaxesCount = CollectTaxesNeed;
    }

    public override void InitFromPrototype(ICondition condition)
    {
        base.InitFromPrototype(condition);
        var cond = condition as ICollectTaxesCondition;

        if (cond != null)
            CollectTaxesNeed = cond.CollectTaxesNeed;
    }

    protected override ICondition GetNewConditionInstance
    {
        get { return jInjectionBinder.GetInstance<ICollectTaxesCondition>(); }
    }

    protected override void CopyMembers(ICondition target)
    {
        base.CopyMembers(target);

        var cond = target as ICollectTaxesCondition;

        if (cond == null)
            return;

        cond.CollectTaxesNeed = CollectTaxesNeed;
    }

    public override Requirement GetConditionRequirement()
    {
        return new Requirement(0, CollectTaxesNeed, _collectTaxesCount);
    }

    public override void StartEvaluateCondition()
    {
        jPlayerProfile.UserCity.CityTaxes.TaxesCollected.AddListener(TaxesCollected);
    }

    void TaxesCollected(int coins)
    {
        // Counts coins, not collection events: needing 500, collections of 300 and 250 give 550,
        // which CheckForComplete clamps to 500 before marking the goal achieved.
        _collectTaxesCount += coins;
        CheckForComplete();
    }

    void CheckForComplete()
    {
        if (_collectTaxesCount >= CollectTaxesNeed)
        {
            _collectTaxesCount = CollectTaxesNeed;
            IsAchived = true;
            jPlayerProfile.UserCity.CityTaxes.TaxesCollected.RemoveListener(TaxesCollected);
        }
        jOnAchievementUpdateSignal.Dispatch(this);
    }

    public override void InitLocalStateData()
    {
        // Resets progress to 0; a CollectTaxesNeed of 0 or less is achieved at once by this check.
        _collectTaxesCount = 0;
        CheckForComplete();
    }
}
