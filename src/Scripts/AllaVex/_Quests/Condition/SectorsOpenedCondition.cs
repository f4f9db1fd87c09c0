/*
 * Tracks a quest condition that is met once the player has at least a target number of business
 * sectors available. The target comes from the balance data entry "value_1". Progress is always
 * read live from jPlayerProfile.AvailableBusinessSectors.Count rather than stored.
 * InitLocalStateData checks immediately, and StartEvaluateCondition re-checks on every
 * SignalOnUserBusinessSectorsUpdate.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.GameLogic.Quests;
using AllaVex.GameLogic.Utilities;
using AllaVex.GameLogic.Utilites;
using UnityEngine;
using strange.extensions.injector.api;
using Assets.LanraRa.Utilities;

public class MSectorsOpenedCondition : Condition, ISectorsOpenedCondition
{
    public int CountOpenedSectors { get; set; }

    [Inject]
    public OnAchievementUpdateSignal jOnAchievementUpdateSignal { get; set; }
    [Inject]
    public SignalOnUserBusinessSectorsUpdate jSignalOnUserBusinessSectorsUpdate { get; set; }

    public override string Description
    {
        get
        {
            return LocalizationUtils.SafeFormat(base.Description, jPlayerProfile.AvailableBusinessSectors.Count,
                CountOpenedSectors);
        }
    }

    public override void InitServerBalanceData()
    {
        int result;
        if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"), out result))
            CountOpenedSectors = result;
    }

    public override void InitFromPrototype(ICondition condition)
    {
        base.InitFromPrototype(condition);
        var origCondition = condition as ISectorsOpenedCondition;
        if (origCondition != null)
        {
            CountOpenedSectors = origCondition.CountOpenedSectors;
        }
    }

    protected override void CopyMembers(ICondition target)
    {
        base.CopyMembers(target);
        var result = target as ISectorsOpenedCondition;
        if (result == null) return;
        result.CountOpenedSectors = CountOpenedSectors;
    }

    protected override ICondition GetNewConditionInstance { get { return jInjectionBinder.GetInstance<ISectorsOpenedCondition>(); } }

    public override Requirement GetConditionRequirement()
    {
        return new Requirement(0, CountOpenedSectors, jPlayerProfile.AvailableBusinessSectors.Count);
    }

    /// <summary>
    /// The sectors list is never read, which is why InitLocalStateData can pass null.
    /// </summary>
    public void OnNewSectorOpened(List<Id<IBusinessSector>> sectors)
    {
        // With a target of 3 and 3 available sectors, the condition is achieved and the listener
        // is removed. With 2 sectors it stays pending and dispatches an achievement update, so
        // updates are sent only while the condition is unmet.
        if (CountOpenedSectors <= jPlayerProfile.AvailableBusinessSectors.Count)
        {
            IsAchived = true;
            jSignalOnUserBusinessSectorsUpdate.RemoveListener(OnNewSectorOpened);
        }
        else
        {
            jOnAchievementUpdateSignal.Dispatch(this);
        }
    }

    public override void StartEvaluateCondition()
    {
        jSignalOnUserBusinessSectorsUpdate.AddListener(OnNewSectorOpened);
    }

    public override void InitLocalStateData()
    {
        // Runs the same check without a signal, so a target already met when state loads is marked
        // achieved straight away.
        OnNewSectorOpened(null);
    }
}
