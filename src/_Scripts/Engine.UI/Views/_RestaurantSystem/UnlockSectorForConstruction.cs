/*
 * Condition met once Amount sub-sectors are unlocked. Amount comes from the balance key "value_1",
 * and the current count comes from server state or CityStatistics. Each sub-sector unlock signal
 * adds one, and the count is clamped to Amount when the target is met. Description puts current
 * and target into the localized text.
 */
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.GameLogic.Quests;
using AllaVex.GameLogic.Utilites;
using AllaVex.GameLogic.Utilities;

public class UnlockSectorForConstruction : Condition, IUnlockSectorForConstruction
{

    private int _currentUnlockedSubSectors;

    public int Amount { get; set; }

    [Inject]
    public OnAchievementUpdateSignal jOnAchievementUpdateSignal { get; set; }
    
    [Inject]
    public SignalOnSubSectorUnlocked jSignalOnSubSectorUnlocked { get; set; }

    public override string Description
    {
        get
        {
            // Formats current then target, e.g. 2 and 5.
            return LocalizationUtils.SafeFormat(base.Description, _currentUnlockedSubSectors, Amount);
        }
    }

    public override void InitServerBalanceData()
    {
        int amount;
        
        if (int.TryParse(SerializebleKeyValuePair.GetValue( ServerParams, "value_1"), out amount))
        {
            Amount = amount;
        }
    }

    public override void InitServerStatesData()
    {
        base.InitServerStatesData();

        // Reads the current count from the same "value_1" key; if it does not parse, TryParse sets
        // the field to 0.
        int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"),
            out _currentUnlockedSubSectors);
    }

    public override void InitFromPrototype(ICondition condition)
    {
        base.InitFromPrototype(condition);

        IUnlockSectorForConstruction unlockSectorForConstruction = condition as IUnlockSectorForConstruction;

        if (unlockSectorForConstruction != null)
        {
            Amount = unlockSectorForConstruction.Amount;
        }
    }

    protected override ICondition GetNewConditionInstance
    {
        get { return jInjectionBinder.GetInstance<IUnlockSectorForConstruction>(); }
    }

    protected override void CopyMembers(ICondition target)
    {
        base.CopyMembers(target);

        IUnlockSectorForConstruction unlockSectorForConstruction = target as IUnlockSectorForConstruction;

        if (unlockSectorForConstruction == null)
        {
            return;
        }

        unlockSectorForConstruction.Amount = Amount;
    }

    public override Requirement GetConditionRequirement()
    {
        return new Requirement(0, Amount, _currentUnlockedSubSectors);
    }

    public override void StartEvaluateCondition()
    {
        jSignalOnSubSectorUnlocked.AddListener(SubSectorUnlocked);
    }

    /// <summary>
    /// Sends an achievement update only while the target is unmet. Reaching it clamps, achieves and
    /// detaches without an update; e.g. Amount 5 with count 4 becomes 5 and is achieved with no
    /// dispatch.
    /// </summary>
    private void SubSectorUnlocked()
    {
        _currentUnlockedSubSectors++;

        if (!CheckForUnlock())
        {
            jOnAchievementUpdateSignal.Dispatch(this);
        }
    }

    /// <summary>
    /// Clamps so progress never shows beyond the target, e.g. 7 of 5 becomes 5 of 5.
    /// </summary>
    private bool CheckForUnlock()
    {
        if (_currentUnlockedSubSectors >= Amount)
        {
            _currentUnlockedSubSectors = Amount;
            IsAchived = true;
            jSignalOnSubSectorUnlocked.RemoveListener(SubSectorUnlocked);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Seeds from city statistics and may achieve at once, without an update dispatch.
    /// </summary>
    public override void InitLocalStateData()
    {
        _currentUnlockedSubSectors = CityStatistics.UnlockedSubSectors;
        CheckForUnlock();
    }
}
