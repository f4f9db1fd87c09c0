/*
 * Farm tutorial step command whose only member returns StepType.Farm_QuestCollect; all execution
 * and completion behaviour is inherited unchanged from StepCommandBase.
 */
namespace Assets.Scripts.GameLogic.TutorialSystem.commands
{
    //#####################################################################################
    // farm
    //Шаг farm_tutotial_06 Заставляем игрока собрать урожай(подлетающий задротка)
    //#####################################################################################

    public class StepCommandFarmQuestCollect : StepCommandBase
    {
        public override api.StepType StepType
        {
            get { return api.StepType.Farm_QuestCollect; }
        }
    }
}
