/*
 * Industrial tutorial step command whose only member returns StepType.Industrial_QuestProduce; all
 * execution and completion behaviour is inherited unchanged from StepCommandBase.
 */
namespace Assets.Scripts.GameLogic.TutorialSystem.commands
{
    //#####################################################################################
    // industrial
    //farm_tutotial_04 Заставляем игрока рабоать(подсвечиваем здание)
    //#####################################################################################

    public class StepCommandIndustrialQuestProduce : StepCommandBase
    {
        public override api.StepType StepType
        {
            get { return api.StepType.Industrial_QuestProduce; }
        }
    }
}
