namespace AllaVex.GameLogic.Quests
{
    using strange.extensions.signal.impl;
    using UnityEngine;

    /// <summary>
    /// Игрок забрал награду за квест (Transform - элемент UI, с которого летит награда).
    /// </summary>
    public class SignalOnQuestComplete : Signal<IQuest, Transform>
    {
    }
}
