namespace Assets.Scripts.GameLogic.TutorialSystem.commands
{
    //#####################################################################################
    // farm
    //farm_tutotial_11 отправляем первый заказ но оставляем его на складе на 20 секунд(подлетающий задороченный)
    //#####################################################################################
    public class StepCommandFarmSendFirstOrder : StepCommandBase
    {
        /// <summary>
        /// StepType is the only override here; Execute and completion are inherited from
        /// StepCommandBase as they are.
        /// </summary>
        public override api.StepType StepType
        {
            get { return api.StepType.Farm_SendFirstOrder; }
        }
    }
}
