namespace Assets.Scripts.GameLogic.TutorialSystem.commands
{
    //#####################################################################################
    // farm
    //Шаг tutotial_09 Заставляем игрока открыть награду(подсвечиваем кнопку с наградой)
    //#####################################################################################

    public class StepCommandFarmQuestAward : StepCommandBase
    {
        /// <summary>
        /// StepType is the only override; Execute and completion are inherited from StepCommandBase
        /// as they are.
        /// </summary>
        public override api.StepType StepType
        {
            get { return api.StepType.Farm_QuestAward; }
        }
    }
}
