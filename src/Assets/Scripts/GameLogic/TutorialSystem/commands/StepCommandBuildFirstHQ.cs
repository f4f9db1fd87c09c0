/*
 * Tutorial step command that only supplies the BuildFirstHQ step type.
 */
namespace Assets.Scripts.GameLogic.TutorialSystem.commands
{
    public class StepCommandBuildFirstHQ : StepCommandBase
    {
        public override api.StepType StepType
        {
            get { return api.StepType.BuildFirstHQ; }
        }
    }
}
