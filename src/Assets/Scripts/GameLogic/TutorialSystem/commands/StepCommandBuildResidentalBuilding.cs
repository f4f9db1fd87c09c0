/*
 * Tutorial step command whose only member returns StepType.BuildResidentalBuilding; all execution
 * and completion behaviour is inherited unchanged from StepCommandBase.
 */
namespace Assets.Scripts.GameLogic.TutorialSystem.commands
{
    //#####################################################################################
    //tutotial_17 Building residental buildind step
    //#####################################################################################

    public class StepCommandBuildResidentalBuilding : StepCommandBase
    {
        public override api.StepType StepType
        {
            get { return api.StepType.BuildResidentalBuilding; }
        }
    }
}
