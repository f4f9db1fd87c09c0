/*
 * Quest balance data: the list of quests, per-level data in the nested QuestLevelDataContainer
 * type, and a lookup of one quest by identifier.
 */
namespace AllaVex.GameLogic.Quests
{
    using System.Collections.Generic;
    using Assets.LanraRa.Utilities;
    using StartApplicationSequence.Models.api;

    public interface IQuestBalanceData : IGameBalanceData
    {
        List<IQuest> QuestBalance { get; set; }
        List<QuestBalanceData.QuestLevelDataContainer> QuestLevelsData { get; set; }

        IQuest GetQuest(Id<IQuest> questId);
    }
}
