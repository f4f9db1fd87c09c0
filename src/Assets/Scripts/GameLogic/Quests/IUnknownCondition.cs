namespace AllaVex.GameLogic.Quests
{
    /// <summary>
    /// Условие квеста неизвестного клиенту типа (пришло с сервера, но клиент его не умеет проверять).
    /// </summary>
    public interface IUnknownCondition : ICondition
    {
    }
}
