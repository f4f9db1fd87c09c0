/*
 * Completes a tutorial step when crops start growing on the given agricultural field.
 * SetBuildingModel must run before the check and Activate, which both dereference the field.
 */
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.AgriculturalFields;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.impl.AgriculturalFields;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    public class TutorialActionPlantCrops : TutorialAction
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
            
            // Any state other than Empty, such as a growing stage, counts as already planted.
            return _building.CurrentState != AgriculturalFieldState.Empty;
        }

        public override void Activate()
        {
            base.Activate();
            _building.OnGrowingStart.RemoveListener(OnGrowingStart);
            _building.OnGrowingStart.AddListener(OnGrowingStart);
        }

        private void OnGrowingStart()
        {
            // Removing itself keeps later growth starts from reaching this step again.
            _building.OnGrowingStart.RemoveListener(OnGrowingStart);
            DoCompleteAction();
        }
    }
}
