/*
 * Farm tutorial step command whose only member returns StepType.Farm_QuestBuildingRoad; all
 * execution and completion behaviour is inherited unchanged from StepCommandBase.
 */
namespace Assets.Scripts.GameLogic.TutorialSystem.commands
{
    //#####################################################################################
    // farm
    //farm_tutotial_08 Заставляем игрока построить дорогу(подлетающий задротка)
    //#####################################################################################

    public class StepCommandFarmQuestBuildingRoad : StepCommandBase
    {
        public override api.StepType StepType
        {
            get { return api.StepType.Farm_QuestBuildingRoad; }
        }
    }
}
