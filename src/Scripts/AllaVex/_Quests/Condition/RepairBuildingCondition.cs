/*
 * Tracks a quest condition that is met when a particular building type is repaired. The balance
 * data entry "value_1" sets the building type id. After StartEvaluateCondition, each
 * SignalOnBuildingRepaired dispatch is compared with it, and the first match sets IsAchived and
 * removes the listener. Progress is reported as 0 or 1 out of 1.
 */
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.Quests;
using AllaVex.GameLogic.Utilities;
using AllaVex.GameLogic.Utilites;
using strange.extensions.injector.api;

public class RepairBuildingCondition : Condition, IRepairBuildingCondition
{
    [Inject]
    public IGameManager jGameManager { get; set; }

    public Id<IMapObjectType> BuildingToRepairID { get; set; }

    [Inject]
    public SignalOnBuildingRepaired jSignalOnBuildingRepaired { get; set; }

    public override string Description
    {
        get
        {
            return LocalizationUtils.SafeFormat(base.Description, LocalizationUtils.GetBuildingText(BuildingToRepairID));
        }
    }

    /// <summary>
    /// Reads the intercity road's object type id from the global city map through the game manager.
    /// </summary>
    public Id<IMapObjectType> GetRoadID()
    {
        return jGameManager.GlobalCityMap.IntercityRoad.ObjectTypeID;
    }

    public override void InitServerBalanceData()
    {
        int result;
        if (int.TryParse(SerializebleKeyValuePair.GetValue(ServerParams, "value_1"), out result))
            BuildingToRepairID = new Id<IMapObjectType>(result);
    }

    public override void InitFromPrototype(ICondition condition)
    {
        base.InitFromPrototype(condition);
        var origCondition = condition as IRepairBuildingCondition;
        if (origCondition != null) 
            BuildingToRepairID = origCondition.BuildingToRepairID;
    }

    protected override ICondition GetNewConditionInstance { get { return jInjectionBinder.GetInstance<IRepairBuildingCondition>(); } }

    protected override void CopyMembers(ICondition target)
    {
        base.CopyMembers(target);
        var result = target as IRepairBuildingCondition;
        if (result == null) return;
        result.BuildingToRepairID = BuildingToRepairID;
    }

    public override Requirement GetConditionRequirement()
    {
        // Passes the building type id, a target of 1, and a current value of 1 or 0 depending on
        // IsAchived.
        return new Requirement(BuildingToRepairID.Value, 1, IsAchived ? 1 : 0);
    }

    public override void StartEvaluateCondition()
    {
        jSignalOnBuildingRepaired.AddListener(OnBuildingRepaired);
    }

    public void OnBuildingRepaired(Id<IMapObjectType> repairedBuildingID, Id<IMapObject> mapID)
    {
        // Only the building type is compared. The map object id of the repaired instance is not
        // read, so any building of that type counts.
        if ((Id<IMapObjectType>)repairedBuildingID == (Id<IMapObjectType>)BuildingToRepairID)
        {
            IsAchived = true;
            // Unlike the counting conditions, this handler dispatches no achievement update
            // signal.
            jSignalOnBuildingRepaired.RemoveListener(OnBuildingRepaired);
        }
    }

    public override void InitLocalStateData()
    {
    }
}
