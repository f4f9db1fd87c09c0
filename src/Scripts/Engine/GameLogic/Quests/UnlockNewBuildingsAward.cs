/*
 * Quest award that unlocks a building. InitServerData reads the building id from value_1. Execute
 * flags every matching entry in the player's unlock list and announces each one through
 * SignalOnBuildingUnlocked.
 */
using Newtonsoft.Json;
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.DevelompentBranches;
using strange.extensions.injector.api;
using AllaVex.GameLogic.Quests;
using AllaVex.GameLogic.Utilities;
using UnityEngine;

public class UnlockNewBuildingsAward : AwardAction, IUnlockNewBuildingsAward
{
    #region Api functions

    public int BuildingID
    {
        get;
        set;
    }

    [Inject]
    public IUserUnlockBuildings jUserUnlockBuildings { get; set; }

    [Inject]
    public IInjectionBinder jInjectionBinder { get; set; }

    [Inject]
    public SignalOnBuildingUnlocked SignalOnBuildingUnlocked { get; set; }

    public override void Execute()
    {
        base.Execute();

        // If no entry matches, nothing changes and no signal is sent. Duplicate entries with the
        // same id are each flagged, and each one dispatches the signal.
        foreach (IUserUnlockBuilding unlockBulding in jUserUnlockBuildings.UserUnlockBuildingsList)
        {
            if (unlockBulding.BuildingId == BuildingID)
            {
                unlockBulding.IsUnlocked = true;
                SignalOnBuildingUnlocked.Dispatch(BuildingID);
            }
        }
    }

    public override void InitServerData()
    {
        base.InitServerData();
        // int.Parse throws when value_1 is absent or not a number.
        BuildingID = int.Parse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"));
    }

    public override string GetAwardDescriptionText(IAwardActionDescription baseDescription)
    {
        // The raw numeric id fills {0} in the description template.
        return string.Format(baseDescription.Description, BuildingID);
    }

    #endregion
}
