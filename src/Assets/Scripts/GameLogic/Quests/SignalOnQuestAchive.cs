namespace AllaVex.GameLogic.Quests
{
    using strange.extensions.signal.impl;

    /// <summary>
    /// Все условия квеста выполнены, награду можно забрать.
    /// </summary>
    public class SignalOnQuestAchive : Signal<IQuest>
    {
    }
}
