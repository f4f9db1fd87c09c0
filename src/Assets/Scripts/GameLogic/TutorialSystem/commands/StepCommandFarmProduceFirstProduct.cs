/*
 * Farm tutorial step command whose only member returns StepType.Farm_ProduceFirstProduct; all
 * execution and completion behaviour is inherited unchanged from StepCommandBase.
 */
namespace Assets.Scripts.GameLogic.TutorialSystem.commands
{
    //#####################################################################################
    // farm
    //Шаг tutotial_07 Заставляем игрока произвестие первый продукт(подсвечиваем здание)
    //#####################################################################################
    public class StepCommandFarmProduceFirstProduct : StepCommandBase
    {
        public override api.StepType StepType
        {
            get { return api.StepType.Farm_ProduceFirstProduct; }
        }
    }
}
