/*
 * Tracks a quest condition that is met once the business sector Sector is among the player's
 * available sectors. The sector id comes from the balance parameter value_1 or from a prototype,
 * and it fills the description text. Evaluation checks the profile at once and otherwise listens
 * for sector-list updates. Each time, it reads the profile rather than the list the signal
 * carries.
 */
using System.Collections.Generic;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.GameLogic.Quests;
using AllaVex.GameLogic.Utilites;
using AllaVex.GameLogic.Utilities;

/// <summary>
/// Условие: открыть определённый бизнес-сектор.
/// </summary>
public class MCertainSectorOpenedCondition : Condition, ICertainSectorOpenedCondition
{
    public Id<IBusinessSector> Sector { get; set; }

    [Inject]
    public OnAchievementUpdateSignal jOnAchievementUpdateSignal { get; set; }
    [Inject]
    public SignalOnUserBusinessSectorsUpdate jSignalOnUserBusinessSectorsUpdate { get; set; }

    public override string Description
    {
        get
        {
            return LocalizationUtils.SafeFormat(base.Description, LocalizationUtils.GetSectorTypeText(Sector));
        }
    }

    public override void InitServerBalanceData()
    {
        int result;
        if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"), out result))
            Sector = new Id<IBusinessSector>(result);
    }

    public override void InitFromPrototype(ICondition condition)
    {
        base.InitFromPrototype(condition);
        var origCondition = condition as ICertainSectorOpenedCondition;
        if (origCondition != null)
            Sector = origCondition.Sector;
    }

    protected override void CopyMembers(ICondition target)
    {
        base.CopyMembers(target);
        var result = target as ICertainSectorOpenedCondition;
        if (result == null) return;
        result.Sector = Sector;
    }

    protected override ICondition GetNewConditionInstance { get { return jInjectionBinder.GetInstance<ICertainSectorOpenedCondition>(); } }

    public override Requirement GetConditionRequirement()
    {
        // Passes the sector id value (0 while unset), a target of 1, and 1 or 0 for the achieved
        // state.
        return new Requirement(Sector == null ? 0 : Sector.Value, 1, IsAchived ? 1 : 0);
    }

    private bool IsSectorOpened
    {
        get
        {
            return Sector != null && jPlayerProfile.AvailableBusinessSectors != null &&
                   jPlayerProfile.AvailableBusinessSectors.Contains(Sector);
        }
    }

    /// <summary>
    /// The list argument is never read, which lets InitLocalStateData pass null. When the sector is
    /// open, this marks the condition achieved, removes the listener and dispatches an update, even
    /// if the condition was already achieved.
    /// </summary>
    public void OnSectorsUpdated(List<Id<IBusinessSector>> sectors)
    {
        if (IsSectorOpened)
        {
            IsAchived = true;
            jSignalOnUserBusinessSectorsUpdate.RemoveListener(OnSectorsUpdated);
            jOnAchievementUpdateSignal.Dispatch(this);
        }
    }

    public override void StartEvaluateCondition()
    {
        // An already open sector completes the condition with no subscription and no update
        // dispatched.
        if (IsSectorOpened)
        {
            IsAchived = true;
            return;
        }

        jSignalOnUserBusinessSectorsUpdate.AddListener(OnSectorsUpdated);
    }

    public override void InitLocalStateData()
    {
        OnSectorsUpdated(null);
    }
}
