/*
 * Tutorial step command whose only member returns StepType.ClaimSecondLevelAward; all execution
 * and completion behaviour is inherited unchanged from StepCommandBase.
 */
namespace Assets.Scripts.GameLogic.TutorialSystem.commands
{
    //#####################################################################################
    //tutotial_XX claim second level award
    //#####################################################################################

    public class StepCommandClaimSecondLevelAward : StepCommandBase
    {
        public override api.StepType StepType
        {
            get { return api.StepType.ClaimSecondLevelAward; }
        }
    }
}
