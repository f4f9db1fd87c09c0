/*
 * Completes a tutorial step when the building assigned to ProductionBuilding finishes a produce
 * slot. One handler listens to both the factory and the mine slot-finished signals. The
 * pre-activation check passes when that building already has products to collect.
 */
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
#region Using

using global::AllaVex.GameLogic.TutorialAndHintsSystem.Common;
using global::AllaVex.GameLogic.BuildingSystem.MapObjects.Controllers.Factories;
using global::AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.Production;
using global::Assets.Scripts.GameLogic.BuildingSystem.MapObjects.Controllers;

#endregion

public class TutorialActionFinishFactoryOrMineProduction : TutorialAction
{
    public IProductionBuilding ProductionBuilding;

    [Inject] public SignalFactoryProduceSlotFinished jSignalFactoryProduceSlotFinished { get; set; }
    [Inject] public SignalOnMineProduceSlotFinished jSignalOnMineProduceSlotFinished { get; set; }


    public override bool PreActivateIsCompletedCheck()
    {
        if (ParentFunc != null && ParentFunc.Invoke())
            return true;

        // A null ProductionBuilding makes the check false rather than throwing.
        return ProductionBuilding != null && ProductionBuilding.HasProductsToCollect;
    }

    public override void Activate()
    {
        base.Activate();
        jSignalFactoryProduceSlotFinished.RemoveListener(OnFinished);
        jSignalFactoryProduceSlotFinished.AddListener(OnFinished);
        jSignalOnMineProduceSlotFinished.RemoveListener(OnFinished);
        jSignalOnMineProduceSlotFinished.AddListener(OnFinished);
    }

    public void OnFinished(Id<IMapObject> mapID)
    {
        // Slot-finished events from other buildings are ignored. OnFinished reads
        // ProductionBuilding without a null check, so it must be set before a signal arrives.
        if (ProductionBuilding.MapID == mapID)
        {
            jSignalFactoryProduceSlotFinished.RemoveListener(OnFinished);
            jSignalOnMineProduceSlotFinished.RemoveListener(OnFinished);
            DoCompleteAction();
        }
    }
}
