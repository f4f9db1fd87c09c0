/*
 * Farm tutorial step command whose only member returns StepType.Farm_SendSecondOrder; all
 * execution and completion behaviour is inherited unchanged from StepCommandBase.
 */
namespace Assets.Scripts.GameLogic.TutorialSystem.commands
{
    //#####################################################################################
    // farm
    //Шаг tutotial_12 отправляем заказ(объясняем подсвечиваем кнопку продать)
    //#####################################################################################

    public class StepCommandFarmSendSecondOrder : StepCommandBase
    {
        public override api.StepType StepType
        {
            get { return api.StepType.Farm_SendSecondOrder; }
        }
    }
}
