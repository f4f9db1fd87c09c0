/*
 * Industrial tutorial step command whose only member returns
 * StepType.Industrial_CollectFirstProduct; all execution and completion behaviour is inherited
 * from StepCommandBase.
 */
namespace Assets.Scripts.GameLogic.TutorialSystem.commands
{
    //#####################################################################################
    // industrial
    //Шаг tutotial_08 Собираем первый продукт
    //#####################################################################################

    public class StepCommandIndustrialCollectFirstProduct : StepCommandBase
    {
        public override api.StepType StepType
        {
            get { return api.StepType.Industrial_CollectFirstProduct; }
        }
    }
}
