/*
 * Completes a tutorial step when the given agricultural field finishes a harvest, or passes the
 * pre-activation check if the field is already Empty. SetBuildingModel must be called before the
 * check or Activate, since both dereference the stored field.
 */
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.AgriculturalFields;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl.AgriculturalFields;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    public class TutorialActionCropsHarvested : TutorialAction
    {
        private IAgriculturalField _building;

        public void SetBuildingModel(IAgriculturalField model)
        {
            _building = model;
        }

        public override bool PreActivateIsCompletedCheck()
        {
            if (ParentFunc != null && ParentFunc.Invoke())
                return true;
            
            return _building.CurrentState == AgriculturalFieldState.Empty;
        }

        public override void Activate()
        {
            base.Activate();
            _building.OnHarvestEnded.RemoveListener(OnHarvestEnded);
            _building.OnHarvestEnded.AddListener(OnHarvestEnded);
        }

        private void OnHarvestEnded(bool obj)
        {
            // The handler unsubscribes itself before completing; the bool it receives is not used.
            _building.OnHarvestEnded.RemoveListener(OnHarvestEnded);
            DoCompleteAction();
        }
    }
}
