/*
 * Builds the user's quest list and a quest-by-id lookup from the deserialized available and
 * part-available lists plus the injected balance data, then counts quests by sector and state.
 * InitUserQuest needs QuestBalanceData injected and the JSON lists already filled. It merges in a
 * fixed order: available quests first, then part-available entries, then prototype data, then
 * balance quests the user lacks, and at the end each quest's own InitUserQuest.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;

namespace AllaVex.GameLogic.Quests
{
    public class UserQuestData : IUserQuestData
    {
        [Inject] public IQuestBalanceData QuestBalanceData { get; set; }

        /// <summary>
        /// Lookup for GetQuestById, kept in step with UserQuestsData only through AddQuest, so
        /// quests added to the list any other way cannot be found by id.
        /// </summary>
        Dictionary<Assets.LanraRa.Utilities.Id<IQuest>, IQuest> _questsCache = new Dictionary<Assets.LanraRa.Utilities.Id<IQuest>, IQuest>();

        [JsonProperty("available")] List<IQuest> _avaliableQuests = new List<IQuest>();

        [JsonProperty("part_available")] List<IQuest> _partAvaliableQuests = new List<IQuest>();

        public UserQuestData()
        {
            UserQuestsData = new List<IQuest>();
        }

        public List<IQuest> UserQuestsData { get; set; }

        public void InitUserQuest()
        {
            UserQuestsData.Clear();
            _questsCache.Clear();

            //Add available quests
            for (int i = 0; i < _avaliableQuests.Count; i++)
            {
                IQuest curQuest = _avaliableQuests[i];
                AddQuest(curQuest);
            }

            //Add part available quests
            foreach (IQuest partQuest in _partAvaliableQuests)
            {
                // Only the part entry's state changes here; when it merges into an existing quest,
                // just its conditions are copied and the existing state stays.
                partQuest.QuestState = UserQuestStates.Unavailable;
                IQuest existingQuest = GetQuestById(partQuest.QuestId);
                if (existingQuest == null)
                {
                    AddQuest(partQuest);
                }
                else
                {
                    // An id present in both lists gets one quest with both sets of conditions,
                    // e.g. 1 available condition plus 2 partial ones gives 3.
                    existingQuest.UnlockConditions.AddRange(partQuest.UnlockConditions);
                }
            }

            foreach (IQuest quest in UserQuestsData)
            {
                // Linear search per quest; a quest with no matching prototype keeps only its
                // deserialized data.
                IQuest questPrototype = QuestBalanceData.QuestBalance.Find(curr => quest.QuestId == curr.QuestId);

                if (questPrototype != null)
                {
                    quest.InitFromPrototype(questPrototype);
                }
            }

            // Balance quests the user has no record of are added as Unavailable, so the list
            // covers every balance quest.
            foreach (IQuest newQuestData in QuestBalanceData.QuestBalance)
            {
                IQuest result = GetQuestById(newQuestData.QuestId);
                if (result != null) continue;

                newQuestData.QuestState = UserQuestStates.Unavailable;

                AddQuest(newQuestData);
            }

            // Runs last so every quest, including those just added from balance, is set up after
            // all merging.
            foreach (IQuest userQuest in UserQuestsData)
            {
                userQuest.InitUserQuest();
            }
        }

        void AddQuest(IQuest quest)
        {
            UserQuestsData.Add(quest);
            // A repeated id adds a second list entry, but the cache then points only at the later
            // one.
            _questsCache[quest.QuestId] = quest;
        }

        public IQuest GetQuestById(Assets.LanraRa.Utilities.Id<IQuest> id)
        {
            IQuest res;
            if (_questsCache.TryGetValue(id, out res))
                return res;

            return null;
        }

        /// <summary>
        /// Counts quests in the sector that are Avaliable or InProgress; 0 when the list is null.
        /// </summary>
        public int GetActiveQuestsCount(BusinessSectorsTypes sectorType)
        {
            int count = 0;

            if (UserQuestsData != null)
            {
                for (int i = 0; i < UserQuestsData.Count; i++)
                {
                    IQuest item = UserQuestsData[i];
                    if (item.BusinessSector == sectorType)
                    {
                        if (item.QuestState == UserQuestStates.Avaliable || item.QuestState == UserQuestStates.InProgress)
                        {
                            count++;
                        }
                    }
                }
            }

            return count;
        }

        /// <summary>
        /// Counts only Achived quests in the sector, with the same null guard.
        /// </summary>
        public int GetAchievedQuestsCount(BusinessSectorsTypes sectorType)
        {
            int count = 0;

            if (UserQuestsData != null)
            {
                for (int i = 0; i < UserQuestsData.Count; i++)
                {
                    IQuest item = UserQuestsData[i];
                    if (item.BusinessSector == sectorType)
                    {
                        if (item.QuestState == UserQuestStates.Achived)
                        {
                            count++;
                        }
                    }
                }
            }

            return count;
        }      
    }
}
