/*
 * Industrial tutorial step command whose only member returns
 * StepType.Industrial_FirstOpenOrderDesk; all execution and completion behaviour is inherited
 * unchanged from StepCommandBase.
 */
namespace Assets.Scripts.GameLogic.TutorialSystem.commands
{

    //#####################################################################################
    // industrial
    //Шаг tutotial_02 Показываем как открыть заказ(подсветить заказ, attract задротки)
    //#####################################################################################

    public class StepCommandIndustrialFirstOpenOrderDesk : StepCommandBase
    {
        public override api.StepType StepType
        {
            get { return api.StepType.Industrial_FirstOpenOrderDesk; }
        }
    }
}
