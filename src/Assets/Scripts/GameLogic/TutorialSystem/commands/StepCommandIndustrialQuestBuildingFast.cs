/*
 * Tutorial step command that only supplies the Industrial_QuestBuildingFast step type, nothing
 * more.
 */
namespace Assets.Scripts.GameLogic.TutorialSystem.commands
{
    public class StepCommandIndustrialQuestBuildingFast : StepCommandBase
    {
        public override api.StepType StepType
        {
            get { return api.StepType.Industrial_QuestBuildingFast; }
        }
    }
}
