namespace Assets.Scripts.GameLogic.TutorialSystem.commands
{
    //#####################################################################################
    // farm
    //Шаг farm_tutotial_01 Показываем игроку квест. Подлетает кнопка квестов(подсветить кнопку квестов и надпись что нас поздравили)
    //#####################################################################################

    public class StepCommandFarmShowQuest : StepCommandBase
    {
        /// <summary>
        /// StepType is the only override here; Execute and completion are inherited from
        /// StepCommandBase as they are.
        /// </summary>
        public override api.StepType StepType
        {
            get { return api.StepType.Farm_ShowQuest; }
        }
    }
}
