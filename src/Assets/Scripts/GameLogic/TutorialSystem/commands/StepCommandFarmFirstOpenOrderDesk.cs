/*
 * Farm tutorial step command whose only member returns StepType.Farm_FirstOpenOrderDesk; all
 * execution and completion behaviour is inherited unchanged from StepCommandBase.
 */
namespace Assets.Scripts.GameLogic.TutorialSystem.commands
{
    //#####################################################################################
    // farm
    //Шаг tutotial_02 Показываем как открыть заказ(подсветить заказ, attract задротки)
    //#####################################################################################

    public class StepCommandFarmFirstOpenOrderDesk : StepCommandBase
    {
        public override api.StepType StepType
        {
            get { return api.StepType.Farm_FirstOpenOrderDesk; }
        }
    }
}
