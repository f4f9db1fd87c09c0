/*
 * Industrial tutorial step command whose only member returns
 * StepType.Industrial_FirstOrderCutScene; all execution and completion behaviour is inherited
 * unchanged from StepCommandBase.
 */
namespace Assets.Scripts.GameLogic.TutorialSystem.commands
{

    //#####################################################################################
    // Industrial
    //Шаг tutotial_03 Показываем игроку катсцену как начать заказ
    //#####################################################################################

    public class StepCommandIndustrialFirstOrderCutScene : StepCommandBase
    {
        public override api.StepType StepType
        {
            get { return api.StepType.Industrial_FirstOrderCutScene; }
        }
    }
}
