/*
 * Tracks a quest condition that is met once the building type UnlockedBuildingID is unlocked for
 * the user. The id comes from the balance parameter value_1 or from a prototype, and it also feeds
 * the description text. The unlock is checked against the user's unlock list when evaluation
 * starts and when local state is initialized; otherwise the condition waits for the
 * building-unlocked signal. A match sets IsAchived and drops the listener, and only the signal
 * path dispatches an achievement update.
 */
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.DevelompentBranches;
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.GameLogic.Quests;
using AllaVex.GameLogic.Utilites;
using AllaVex.GameLogic.Utilities;

/// <summary>
/// Условие: открыть (разблокировать) постройку заданного типа.
/// </summary>
public class MBuildingUnlockedCondition : Condition, IBuildingUnlockedCondition
{
    public Id<IMapObjectType> UnlockedBuildingID { get; set; }

    [Inject]
    public IUserUnlockBuildings jUserUnlockBuildings { get; set; }
    [Inject]
    public SignalOnBuildingUnlocked jSignalOnBuildingUnlocked { get; set; }
    [Inject]
    public OnAchievementUpdateSignal jOnAchievementUpdateSignal { get; set; }

    public override string Description
    {
        get { return LocalizationUtils.SafeFormat(base.Description, LocalizationUtils.GetBuildingText(UnlockedBuildingID)); }
    }

    public override void InitServerBalanceData()
    {
        int result;
        if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"), out result))
            UnlockedBuildingID = new Id<IMapObjectType>(result);
    }

    public override void InitFromPrototype(ICondition condition)
    {
        base.InitFromPrototype(condition);
        var origCondition = condition as IBuildingUnlockedCondition;
        if (origCondition != null)
            UnlockedBuildingID = origCondition.UnlockedBuildingID;
    }

    protected override ICondition GetNewConditionInstance { get { return jInjectionBinder.GetInstance<IBuildingUnlockedCondition>(); } }

    protected override void CopyMembers(ICondition target)
    {
        base.CopyMembers(target);
        var result = target as IBuildingUnlockedCondition;
        if (result == null) return;
        result.UnlockedBuildingID = UnlockedBuildingID;
    }

    public override Requirement GetConditionRequirement()
    {
        // Passes the building id value (0 while unset), a target of 1, and 1 or 0 for the achieved
        // state.
        return new Requirement(UnlockedBuildingID == null ? 0 : UnlockedBuildingID.Value, 1, IsAchived ? 1 : 0);
    }

    private bool IsBuildingUnlocked
    {
        get
        {
            // True only when an id is set, the list is present and it has an entry for this id
            // flagged as unlocked; an entry that is still locked does not count.
            return UnlockedBuildingID != null && jUserUnlockBuildings.UserUnlockBuildingsList != null &&
                   jUserUnlockBuildings.UserUnlockBuildingsList.Exists(b => b.BuildingId == UnlockedBuildingID && b.IsUnlocked);
        }
    }

    public override void StartEvaluateCondition()
    {
        if (IsBuildingUnlocked)
        {
            IsAchived = true;
            return;
        }

        jSignalOnBuildingUnlocked.AddListener(OnBuildingUnlocked);
    }

    private void OnBuildingUnlocked(Id<IMapObjectType> buildingId)
    {
        // Signals for other building types leave the listener in place.
        if (buildingId != UnlockedBuildingID)
            return;

        IsAchived = true;
        jSignalOnBuildingUnlocked.RemoveListener(OnBuildingUnlocked);
        jOnAchievementUpdateSignal.Dispatch(this);
    }

    public override void InitLocalStateData()
    {
        // Skipped once achieved. A found unlock also removes any listener that
        // StartEvaluateCondition added.
        if (!IsAchived && IsBuildingUnlocked)
        {
            IsAchived = true;
            jSignalOnBuildingUnlocked.RemoveListener(OnBuildingUnlocked);
        }
    }
}
