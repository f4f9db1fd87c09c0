/*
 * Tutorial step that completes when the speed-up button is showing at the moment the fast-finish
 * signal arrives for the building held in MapObjectView. It counts as already done when that
 * building is constructed.
 */
namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    using Assets.LanraRa.UtilitesEngine.CustomDebugging.Models.api;
    using Assets.Scripts.Engine.BuildingSystem.CityMap;
    using Assets.Scripts.Engine.BuildingSystem.MapObjects;
    using GameLogic.BuildingSystem.CityMap.Controllers;
    using GameLogic.BuildingSystem.CityMap.Models.Api;
    using GameLogic.BuildingSystem.MapObjects.Models.api;
    using UnityEngine;

    public class TutorialActionBuildingFastFinishButtonActivated : TutorialAction
    {
        [Inject]
        public SignalOnFastFinishButtonActivated jSignalOnFastFinishButtonActivated { get; set; }

        public override bool PreActivateIsCompletedCheck()
        {
            if (ParentFunc!=null&&ParentFunc())
            {
                return true;
            }
            
            return MapObjectView!=null&&MapObjectView.MapObjectModel.IsConstructed;
        }
        
        public override void Activate()
        {
            base.Activate();
            // Removing the handler first keeps repeated activations from adding it twice.
            jSignalOnFastFinishButtonActivated.RemoveListener(OnFastFinishButtonActivated);
            jSignalOnFastFinishButtonActivated.AddListener(OnFastFinishButtonActivated);
        }

        public override void DoCompleteAction(bool isCancel = false)
        {
            jSignalOnFastFinishButtonActivated.RemoveListener(OnFastFinishButtonActivated);
            base.DoCompleteAction(isCancel);
        }

        #region Method callbacks
        public void OnFastFinishButtonActivated(MapObjectView obj)
        {
            // Signals for other buildings are ignored.
            if (MapObjectView!=obj)
            {
                return;
            }
            
            // Completes only if the speed-up button is active in the hierarchy when the signal
            // arrives.
            if (obj.ProgressBarComponent.ConstructionProgressBar.SpeedUpButton.gameObject.activeInHierarchy)
            {
                DoCompleteAction();
            }
        }
        #endregion
    }
}
