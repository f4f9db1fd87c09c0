/*
 * Industrial tutorial step command whose only member returns StepType.Industrial_QuestAward; all
 * execution and completion behaviour is inherited unchanged from StepCommandBase.
 */
namespace Assets.Scripts.GameLogic.TutorialSystem.commands
{
    //#####################################################################################
    // industrial
    //Шаг tutotial_09 Заставляем игрока открыть награду(подсвечиваем кнопку с наградой)
    //#####################################################################################

    public class StepCommandIndustrialQuestAward : StepCommandBase
    {
        public override api.StepType StepType
        {
            get { return api.StepType.Industrial_QuestAward; }
        }
    }
}
