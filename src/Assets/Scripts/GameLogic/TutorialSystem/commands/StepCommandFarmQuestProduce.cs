/*
 * Farm tutorial step command whose only member returns StepType.Farm_QuestProduce; all execution
 * and completion behaviour is inherited unchanged from StepCommandBase.
 */
namespace Assets.Scripts.GameLogic.TutorialSystem.commands
{
    //#####################################################################################
    // farm
    //Шаг farm_tutotial_04 Заставляем игрока рабоать(подсвечиваем здание)
    //#####################################################################################


    public class StepCommandFarmQuestProduce : StepCommandBase
    {
        public override api.StepType StepType
        {
            get { return api.StepType.Farm_QuestProduce; }
        }
    }
}
