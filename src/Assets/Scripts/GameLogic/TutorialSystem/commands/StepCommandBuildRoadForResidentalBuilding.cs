/*
 * Tutorial step command whose only member returns StepType.BuildRoadForResidentalBuilding; all
 * execution and completion behaviour is inherited unchanged from StepCommandBase.
 */
namespace Assets.Scripts.GameLogic.TutorialSystem.commands
{
    //#####################################################################################
    //tutotial_19 Building road for residental buildind step
    //#####################################################################################

    public class StepCommandBuildRoadForResidentalBuilding : StepCommandBase
    {
        public override api.StepType StepType
        {
            get { return api.StepType.BuildRoadForResidentalBuilding; }
        }
    }
}
