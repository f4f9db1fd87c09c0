namespace AllaVex.GameLogic.Quests
{
    using strange.extensions.signal.impl;

    /// <summary>
    /// Квесты игрока загружены с сервера и инициализированы.
    /// </summary>
    public class SignalOnQuestsLoaded : Signal
    {
    }
}
