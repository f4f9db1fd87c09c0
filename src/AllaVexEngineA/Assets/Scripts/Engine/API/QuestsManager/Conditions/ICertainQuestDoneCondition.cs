#region using

using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.Quests;

#endregion

public interface ICertainQuestDoneCondition : ICondition
{
    /// <summary>
    /// Квест, который нужно выполнить.
    /// </summary>
    Id<IQuest> QuestId
    {
        get;
        set;
    }
}
