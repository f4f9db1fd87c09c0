/*
 * Farm tutorial step command whose only member returns StepType.Farm_FirstOrderCutScene; all
 * execution and completion behaviour is inherited unchanged from StepCommandBase.
 */
namespace Assets.Scripts.GameLogic.TutorialSystem.commands
{
    //#####################################################################################
    // farm
    //Шаг tutotial_03 Показываем игроку катсцену как начать заказ
    //#####################################################################################

    public class StepCommandFarmFirstOrderCutScene : StepCommandBase
    {
        public override api.StepType StepType
        {
            get { return api.StepType.Farm_FirstOrderCutScene; }
        }
    }
}
