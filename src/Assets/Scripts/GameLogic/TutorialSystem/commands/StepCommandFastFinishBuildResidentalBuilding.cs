/*
 * Tutorial step command whose only member returns StepType.FastFinishBuildResidentalBuilding; all
 * execution and completion behaviour is inherited unchanged from StepCommandBase.
 */
namespace Assets.Scripts.GameLogic.TutorialSystem.commands
{
    //#####################################################################################
    //tutotial_20.2 Фастим постройку ResidentalBuilding
    //#####################################################################################

    public class StepCommandFastFinishBuildResidentalBuilding : StepCommandBase
    {
        public override api.StepType StepType
        {
            get { return api.StepType.FastFinishBuildResidentalBuilding; }
        }
    }
}
