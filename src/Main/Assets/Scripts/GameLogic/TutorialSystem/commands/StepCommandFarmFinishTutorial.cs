/*
 * Tutorial step command bound to Farm_FinishTutorial; all execution and completion come from
 * StepCommandBase.
 */
using Assets.Scripts.GameLogic.TutorialSystem.api;

namespace Assets.Scripts.GameLogic.TutorialSystem.commands
{
    public class StepCommandFarmFinishTutorial : StepCommandBase
    {
        public override StepType StepType
        {
            get { return StepType.Farm_FinishTutorial; }
        }
    }
}
