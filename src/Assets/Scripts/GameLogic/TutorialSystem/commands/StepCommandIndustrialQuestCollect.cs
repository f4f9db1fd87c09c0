/*
 * Tutorial step command that only supplies the Industrial_QuestCollect step type.
 */
namespace Assets.Scripts.GameLogic.TutorialSystem.commands
{
    public class StepCommandIndustrialQuestCollect : StepCommandBase
    {
        public override api.StepType StepType
        {
            get { return api.StepType.Industrial_QuestCollect; }
        }
    }
}
