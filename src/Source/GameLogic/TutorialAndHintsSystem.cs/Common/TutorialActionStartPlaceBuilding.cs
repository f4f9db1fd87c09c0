/*
 * Completes a tutorial step once the player moves a map object during placement. The pre-check
 * counts the step as done while the construction controller reports a free area. Otherwise
 * Activate listens for the move signal, the first move of any object completes the step, and
 * DoCompleteAction removes the listener.
 */
using AllaVex.GameLogic.BuildingSystem.CityMap.Controllers;
using AllaVex.GameLogic.BuildingSystem.CityMap.Models.Api;
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    public class TutorialActionStartPlaceBuilding : TutorialAction
    {
        [Inject]
        public IConstructionController jConstructionController { get; set; }
        [Inject]
        public SignalMoveMapObjectView jSignalMoveMapObjectView { get; set; }

        public override bool PreActivateIsCompletedCheck()
        {
            if (ParentFunc != null && ParentFunc())
                return true;

        
            return jConstructionController.IsAreaFree;
        }

        public override void Activate()
        {
            base.Activate();

            // Removing before adding keeps a repeated Activate from subscribing twice.
            jSignalMoveMapObjectView.RemoveListener(OnMapObjectMove);
            jSignalMoveMapObjectView.AddListener(OnMapObjectMove);
        }

        public override void DoCompleteAction(bool isCancel = false)
        {
            jSignalMoveMapObjectView.RemoveListener(OnMapObjectMove);
            base.DoCompleteAction(isCancel);
        }
    
        void OnMapObjectMove(Vector2F newPos, IMapObject obj)
        {
            DoCompleteAction();
        }
    }
}
