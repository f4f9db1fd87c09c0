/*
 * Tutorial step command that only supplies the Farm_QuestBuildingFast step type.
 */
namespace Assets.Scripts.GameLogic.TutorialSystem.commands
{
    public class StepCommandFarmQuestBuildingFast : StepCommandBase
    {
        public override api.StepType StepType
        {
            get { return api.StepType.Farm_QuestBuildingFast; }
        }
    }
}
