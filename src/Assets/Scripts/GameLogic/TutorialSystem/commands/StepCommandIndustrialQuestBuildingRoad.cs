/*
 * Industrial tutorial step command whose only member returns
 * StepType.Industrial_QuestBuildingRoad; all execution and completion behaviour is inherited
 * unchanged from StepCommandBase.
 */
namespace Assets.Scripts.GameLogic.TutorialSystem.commands
{
    //#####################################################################################
    // Industrial
    //Шаг tutotial_08 Заставляем игрока построить дорогу(подлетающий задротка)
    //#####################################################################################

    public class StepCommandIndustrialQuestBuildingRoad : StepCommandBase
    {
        public override api.StepType StepType
        {
            get { return api.StepType.Industrial_QuestBuildingRoad; }
        }
    }
}
