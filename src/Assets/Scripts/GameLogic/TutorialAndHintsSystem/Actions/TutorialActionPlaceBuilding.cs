/*
 * Completes a tutorial step once the building being placed sits on a free area, as reported by the
 * construction controller. The pre-activation check passes if the area is already free; otherwise
 * every map-object move is re-checked until one leaves the area free.
 */
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using AllaVex.GameLogic.BuildingSystem.CityMap.Controllers;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
using global::Assets.LanraRa.Utilities;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    public class TutorialActionPlaceBuilding : TutorialAction
    {
        [Inject] public IConstructionController jConstructionController { get; set; }

        [Inject] public SignalMoveMapObjectView jSignalMoveMapObjectView { get; set; }

        public override void Activate()
        {
            base.Activate();
            jSignalMoveMapObjectView.RemoveListener(OnMapObjectMove);
            jSignalMoveMapObjectView.AddListener(OnMapObjectMove);
        }

        public override void DoCompleteAction(bool isCancel = false)
        {
            jSignalMoveMapObjectView.RemoveListener(OnMapObjectMove);
            base.DoCompleteAction(isCancel);
        }

        public override bool PreActivateIsCompletedCheck()
        {
            if (ParentFunc != null && ParentFunc.Invoke())
                return true;
            return jConstructionController.IsAreaFree;
        }

        void OnMapObjectMove(Vector2F newPos, IMapObject obj)
        {
            // The new position and the moved object are not inspected; only the controller's
            // IsAreaFree decides.
            if (jConstructionController.IsAreaFree)
                DoCompleteAction();
        }
    }
}
