/*
 * Completes a tutorial step when the given agricultural field finishes growing, or passes the
 * pre-activation check when the field is already in state Progress3. SetBuildingModel has to run
 * first, because the check, Activate and the handler all use the stored field.
 */
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.AgriculturalFields;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl.AgriculturalFields;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    public class TutorialActionCropsReadyToHarvest : TutorialAction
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
            
            return _building.CurrentState == AgriculturalFieldState.Progress3;
        }

        public override void Activate()
        {
            base.Activate();
            _building.OnFinishGrowing.RemoveListener(OnFinishGrowing);
            _building.OnFinishGrowing.AddListener(OnFinishGrowing);
        }

        private void OnFinishGrowing(BuildingSystem.MapObjects.Models.api.Factories.IProducingItemData obj)
        {
            // Removed before completing, so a later growth cycle on the same field does not reach
            // this step again; the produced item data is ignored.
            _building.OnFinishGrowing.RemoveListener(OnFinishGrowing);
            DoCompleteAction();
        }
    }
}
