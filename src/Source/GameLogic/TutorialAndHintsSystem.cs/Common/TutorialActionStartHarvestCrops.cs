/*
 * Completes a tutorial step when the given field's harvest ends. Activate subscribes once to that
 * field's own harvest-ended signal, so AgriculturalField must be set before activation; the
 * signal's bool value is ignored.
 */
using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api.AgriculturalFields;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
    public class TutorialActionStartHarvestCrops : TutorialAction
    {
        public IAgriculturalField AgriculturalField;

        public override void Activate()
        {
            base.Activate();

            AgriculturalField.OnHarvestEnded.AddOnce(OnHarvestEnded);
        }

        void OnHarvestEnded(bool obj)
        {
            DoCompleteAction();
        }
    }
}
