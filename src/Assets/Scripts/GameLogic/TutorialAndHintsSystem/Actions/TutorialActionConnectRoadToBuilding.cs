/*
 * Completes a tutorial step once the map object identified by TargetMapObjectID becomes connected
 * to the general road, or passes the pre-activation check if that object is already connected.
 */
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using Assets.LanraRa.Utilities;
using global::Assets.LanraRa.Utilities;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    public class TutorialActionConnectRoadToBuilding : TutorialAction
    {
        public Id<IMapObject> TargetMapObjectID;

        [Inject] public SignalOnBuildingRoadConnectionChanged jSignalOnBuildingRoadConnectionChanged { get; set; }
        public override bool PreActivateIsCompletedCheck()
        {
            if (ParentFunc != null && ParentFunc.Invoke())
                return true;
            // Looks the object up through the map view of this action's business sector and reads
            // its model's IsConnectedToGeneralRoad flag.
            return jGameManager.GetMapView(SectorID.GetBusinessSectorId()).GetMapObjectById(TargetMapObjectID).MapObjectModel.IsConnectedToGeneralRoad;
        }
        
        
        public override void Activate()
        {
            base.Activate();
            jSignalOnBuildingRoadConnectionChanged.AddListener(OnBuildingRoadConnectionChanged);
        }

        private void OnBuildingRoadConnectionChanged(IMapObject mapObjectWithChangedConnection)
        {
            // Both the id and the new connected state must match, so events for other objects or a
            // disconnection leave the step active.
            if (mapObjectWithChangedConnection.MapID == TargetMapObjectID && mapObjectWithChangedConnection.IsConnectedToGeneralRoad)
            {
                DoCompleteAction();
            }
        }

        public override void DoCompleteAction(bool isCancel = false)
        {
            // Unsubscribing here covers completion from the handler as well as from any other
            // caller.
            jSignalOnBuildingRoadConnectionChanged.RemoveListener(OnBuildingRoadConnectionChanged);
            base.DoCompleteAction(isCancel);
        }
    }
}
