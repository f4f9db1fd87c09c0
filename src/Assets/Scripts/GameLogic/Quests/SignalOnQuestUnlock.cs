namespace AllaVex.GameLogic.Quests
{
    using strange.extensions.signal.impl;

    /// <summary>
    /// Все условия открытия квеста выполнены, квест стал доступен.
    /// </summary>
    public class SignalOnQuestUnlock : Signal<IQuest>
    {
    }
}
