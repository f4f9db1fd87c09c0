/*
 * Industrial tutorial step command whose only member returns StepType.Industrial_SendSecondOrder;
 * all execution and completion behaviour is inherited unchanged from StepCommandBase.
 */
namespace Assets.Scripts.GameLogic.TutorialSystem.commands
{
    //#####################################################################################
    // industrial
    //farm_tutotial_12 отправляем заказ(объясняем подсвечиваем кнопку продать)
    //#####################################################################################

    public class StepCommandIndustrialSendSecondOrder : StepCommandBase
    {
        public override api.StepType StepType
        {
            get { return api.StepType.Industrial_SendSecondOrder; }
        }
    }
}
