/*
 * Industrial tutorial step command whose only member returns
 * StepType.Industrial_ProduceFirstProduct; all execution and completion behaviour is inherited
 * unchanged from StepCommandBase.
 */
namespace Assets.Scripts.GameLogic.TutorialSystem.commands
{

    //#####################################################################################
    // industrial
    //Шаг tutotial_07 Заставляем игрока произвестие первый продукт(подсвечиваем здание)
    //#####################################################################################
    public class StepCommandIndustrialProduceFirstProduct : StepCommandBase
    {
        public override api.StepType StepType
        {
            get { return api.StepType.Industrial_ProduceFirstProduct; }
        }
    }
}
