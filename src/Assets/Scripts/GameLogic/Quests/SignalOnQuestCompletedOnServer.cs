namespace AllaVex.GameLogic.Quests
{
    using System.Collections.Generic;
    using strange.extensions.signal.impl;

    /// <summary>
    /// Сервер подтвердил сбор награды за квест и вернул выданные награды.
    /// </summary>
    public class SignalOnQuestCompletedOnServer : Signal<IQuest, List<IAwardAction>>
    {
    }
}
