namespace AllaVex.GameLogic.Quests
{
    using strange.extensions.signal.impl;

    /// <summary>
    /// Квест начат: стал доступен и перешёл в выполнение.
    /// </summary>
    public class SignalOnQuestStart : Signal<IQuest>
    {
    }
}
