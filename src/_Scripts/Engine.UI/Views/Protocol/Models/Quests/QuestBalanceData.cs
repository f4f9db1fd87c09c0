/*
 * Holds the quest prototypes loaded from the server, plus a list of each quest's business sector
 * and unlock level sorted by level. LoadData fills both inside the server callback and then passes
 * itself to the caller's callback, so QuestBalance and QuestLevelsData are only complete once that
 * callback runs.
 */
namespace AllaVex.GameLogic.Quests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Assets.LanraRa.Utilities;
    using Assets.LanraRa.Utilities.DataManager.Models.api;
    using BuildingSystem.City.Models.Api;
    using GameLogic.Common.Controllers.Signals;
    using GameLogic.ServerCommunication.Models.Api;
    using GameLogic.StartApplicationSequence.Models.api;
    using Newtonsoft.Json;

    public class QuestBalanceData : IQuestBalanceData
    {
        public QuestBalanceData()
        {
        }

        [JsonProperty("quests")] public List<IQuest> QuestBalance { get; set; }

        /// <summary>
        /// One entry per loaded quest: its business sector and the unlock level found by
        /// GetUserLevelForQuest.
        /// </summary>
        [Serializable]
        public struct QuestLevelDataContainer
        {
            public BusinessSectorsTypes QuestSectorType;
            public int QuestLevel;

            public QuestLevelDataContainer(BusinessSectorsTypes type, int lvl)
            {
                this.QuestSectorType = type;
                this.QuestLevel = lvl;
            }
        }

        public List<QuestLevelDataContainer> QuestLevelsData { get; set; }

        /// <summary>
        /// Returns null when no prototype has the id.
        /// </summary>
        public IQuest GetQuest(Id<IQuest> questId)
        {
            return QuestBalance.Find(curr => curr.QuestId == questId);
        }

        public string DataHash { get; set; }

        public void LoadData(IServerCommunicator serverCommunicator, ILocalDataManager localDataManager, Action<IGameBalanceData> callback)
        {
            // Recreated on each load so a repeated load does not append to earlier entries.
            QuestLevelsData = new List<QuestLevelDataContainer>();

            serverCommunicator.LoadQuestBalanceData(this, (data =>
            {
                QuestBalance = data.QuestBalance;

                foreach (IQuest quest in QuestBalance)
                {
                    quest.InitServerData();
                    QuestLevelsData.Add(new QuestLevelDataContainer(quest.BusinessSector, GetUserLevelForQuest(quest.UnlockConditions)));
                }

                // Sorts by ascending level, keeping load order among equal levels; e.g. levels 5,
                // 0, 3 become 0, 3, 5.
                QuestLevelsData = QuestLevelsData.OrderBy(o => o.QuestLevel).ToList();
                callback(this);
            }));
        }

        /// <summary>
        /// Takes UserLevelToAchive from the last UserLevelAchived condition in the list, or 0 when
        /// there is none.
        /// </summary>
        private int GetUserLevelForQuest(List<ICondition> conditions)
        {
            int level = 0;
            foreach (ICondition condition in conditions)
            {
                if (condition.ConditionType == ConditionTypes.UserLevelAchived)
                {
                    level = ((UserLevelAchivedCondition) condition ).UserLevelToAchive;
                }
            }

            return level;
        }
    }
}
