/*
 * Condition met once the city's power station reaches Level, read from "value_1". It checks the
 * global city map's power station when evaluation starts, when local state is set, and whenever a
 * power station map object at or above Level finishes building. Once met it stops listening.
 */
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using AllaVex.GameLogic.Common.Controllers.Signals;
using AllaVex.GameLogic.GameManager.Models.api;
using AllaVex.GameLogic.Quests;
using AllaVex.GameLogic.Utilities;

public class UpgradePowerStationCondition : Condition, IUpgradePowerStationCondition
{
    [Inject]
    public IGameManager jGameManager { get; set; }

    [Inject]
    public SignalOnMapObjectBuildFinished jOnMapObjectBuildingFinishedSignal { get; set; }
    
    [Inject]
    public OnAchievementUpdateSignal jOnAchievementUpdateSignal { get; set; }

    protected override ICondition GetNewConditionInstance
    {
        get { return jInjectionBinder.GetInstance<IUpgradePowerStationCondition>(); }
    }

    public override void InitLocalStateData()
    {
        CheckForAchieve();
    }

    public override void InitServerBalanceData()
    {
        int level;
        
        if (int.TryParse(SerializebleKeyValuePair.GetValue( ServerParams, "value_1"),out level))
        {
            Level = level;
        }
    }

    public override void InitFromPrototype(ICondition condition)
    {
        base.InitFromPrototype(condition);

        IUpgradePowerStationCondition powerStaiton = condition as IUpgradePowerStationCondition;

        if (powerStaiton != null)
        {
            Level = powerStaiton.Level;
        }
    }

    protected override void CopyMembers(ICondition target)
    {
        base.CopyMembers(target);

        IUpgradePowerStationCondition powerStaiton = target as IUpgradePowerStationCondition;

        if (powerStaiton == null)
        {
            return;
        }

        powerStaiton.Level = Level;
    }

    public override Requirement GetConditionRequirement()
    {
        // Reads the live station level on every call instead of storing it.
        return new Requirement( 0, Level, jGameManager.GlobalCityMap.PowerStation.Level);
    }

    /// <summary>
    /// Listens only while unmet; removing before adding leaves a single registration after repeated
    /// calls.
    /// </summary>
    public override void StartEvaluateCondition()
    {
        if (!CheckForAchieve())
        {
            jOnMapObjectBuildingFinishedSignal.RemoveListener(OnBuidingUpdate);
            jOnMapObjectBuildingFinishedSignal.AddListener(OnBuidingUpdate);
        }
    }

    /// <summary>
    /// Ignores other map object types and power station builds below Level. If a qualifying build
    /// does not yet meet the check, an update is sent; once met, it returns without one.
    /// </summary>
    private void OnBuidingUpdate(IMapObject mapObject)
    {
        if (mapObject.MapObjectType == MapObjectintTypes.PowerStation && mapObject.Level >= Level)
        {
            if (CheckForAchieve())
            {
                return;
            }

            jOnAchievementUpdateSignal.Dispatch(this);
        }
    }

    private bool CheckForAchieve()
    {
        if (jGameManager.GlobalCityMap.PowerStation.Level >= Level)
        {
            IsAchived = true;
            jOnMapObjectBuildingFinishedSignal.RemoveListener(OnBuidingUpdate);

            return true;
        }

        return false;
    }
}
