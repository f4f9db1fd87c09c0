/*
 * Industrial tutorial step command whose only member returns StepType.Industrial_QuestBuilding;
 * all execution and completion behaviour is inherited unchanged from StepCommandBase.
 */
namespace Assets.Scripts.GameLogic.TutorialSystem.commands
{
    //#####################################################################################
    // industrial
    //Шаг tutotial_05 Заставляем игрока построить здание(attract задротки)
    //#####################################################################################

    public class StepCommandIndustrialQuestBuilding : StepCommandBase
    {
        public override api.StepType StepType
        {
            get { return api.StepType.Industrial_QuestBuilding; }
        }
    }
}
