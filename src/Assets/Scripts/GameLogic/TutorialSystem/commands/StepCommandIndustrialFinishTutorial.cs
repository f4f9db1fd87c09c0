/*
 * Industrial tutorial step command whose only member returns StepType.Industrial_FinishTutorial;
 * all execution and completion behaviour is inherited unchanged from StepCommandBase.
 */
namespace Assets.Scripts.GameLogic.TutorialSystem.commands
{
    //#####################################################################################
    // industrial
    //Шаг tutotial_14 закончили обучение
    //#####################################################################################

    public class StepCommandIndustrialFinishTutorial : StepCommandBase
    {
        public override api.StepType StepType
        {
            get { return api.StepType.Industrial_FinishTutorial; }
        }
    }
}
