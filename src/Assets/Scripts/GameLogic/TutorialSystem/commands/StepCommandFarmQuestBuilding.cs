/*
 * Farm tutorial step command whose only member returns StepType.Farm_QuestBuilding; all execution
 * and completion behaviour is inherited unchanged from StepCommandBase.
 */
namespace Assets.Scripts.GameLogic.TutorialSystem.commands
{
    //#####################################################################################
    // farm
    //Шаг tutotial_05 Заставляем игрока построить здание(attract задротки)
    //#####################################################################################

    public class StepCommandFarmQuestBuilding : StepCommandBase
    {
        public override api.StepType StepType
        {
            get { return api.StepType.Farm_QuestBuilding; }
        }
    }
}
