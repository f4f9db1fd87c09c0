/*
 * Completes a tutorial step when a building of type MapObjectTypeToRepair is repaired, as reported
 * by the repair signal. The pre-activation check looks for an unlocked object of that type, either
 * the global map's intercity road or an object on this action's business sector map. Activate
 * subscribes the handler, and DoCompleteAction removes it.
 */
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
using global::AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using global::Assets.Scripts.Engine.Analytics;
using global::Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    public class TutorialActionRepairBuildingAction : TutorialAction
    {
        public Id<IMapObjectType> MapObjectTypeToRepair;
        [Inject] public SignalOnRepairBuildingAction jSignalOnRepairBuildingAction { get; set; }

        public override bool PreActivateIsCompletedCheck()
        {
            if (ParentFunc != null && ParentFunc.Invoke())
                return true;

            switch (SectorID)
            {
                // In C# a default label runs only when no case matches, so placing it first does
                // not shadow the Global case.
                default:
                {
                    foreach (var mapObjectView in jGameManager.GetMapView(SectorID.GetBusinessSectorId()).Objects)
                    {
                        if (mapObjectView.MapObjectModel != null &&
                            mapObjectView.MapObjectModel.ObjectTypeID == MapObjectTypeToRepair)
                        {
                            // Models of this type are cast to IMapBuilding. For example, with two
                            // matching views where the first is locked and the second is not, the
                            // loop skips the first and returns true on the second.
                            if (!(mapObjectView.MapObjectModel as IMapBuilding).IsLocked) return true;
                        }
                    }

                    break;
                }
                case BusinessSectorsTypes.Global:
                {
                    if (MapObjectTypeToRepair == jGameManager.GlobalCityMap.IntercityRoad.ObjectTypeID &&
                        !jGameManager.GlobalCityMap.IntercityRoad.IsLocked) return true;
                    break;
                }
            }

            return false;
        }

        public override void DoCompleteAction(bool isCancel = false)
        {
            jSignalOnRepairBuildingAction.RemoveListener(OnRepairBuilding);
            base.DoCompleteAction(isCancel);
        }

        void OnRepairBuilding(IMapBuilding repairedBuilding)
        {
            // Matching is by type only, so repairing any building of that type completes the step.
            if (repairedBuilding.ObjectTypeID == MapObjectTypeToRepair)
            {
                DoCompleteAction();
            }
        }


        public override void Activate()
        {
            base.Activate();
            jSignalOnRepairBuildingAction.RemoveListener(OnRepairBuilding);
            jSignalOnRepairBuildingAction.AddListener(OnRepairBuilding);
        }
    }
}
